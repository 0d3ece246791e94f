/*
 * Asset type, created from the editor's Create menu, describing one target object: its price,
 * rarity, images and tweet texts, plus an optional evolved form and a reaction item and cut-in.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Target", menuName = "ターゲットデータ")]
public class TargetDataStruct : ScriptableObject
{
    [Tooltip("アイテム名")] public string label;

    [Tooltip("ID")] public int id;
    [Tooltip("レアリティ")] public Rarity rarity;
    [Tooltip("オブジェ種別")] public TargetType targetType;
    [Tooltip("重さ")] public string weight;
    [Tooltip("値段")] public int price;
    [Tooltip("説明文")] [Multiline] public string description;
    [Tooltip("アンロックされているか")] public bool isUnlockDefault;
    /// <summary>
    /// ItemManager.UpdateCanUseFlg overwrites this flag at runtime.
    /// </summary>
    [Tooltip("ゲーム中に使えるか")] public bool canUse;
    /// <summary>
    /// ItemManager reads evolutionData only when isEvolution is true, and then it must not be null.
    /// Owning the evolved target makes this one unusable.
    /// </summary>
    [Tooltip("進化するか")] public bool isEvolution;
    [Tooltip("進化後のデータ")] public TargetDataStruct evolutionData;
    [Tooltip("カットインが起きるアイテム")] public ItemDataStruct reactionItem;
    [Tooltip("カットインのデータ")] public CutinDataStruct reactionCutin;

    [Tooltip("自分自身のGameObject")] public GameObject entity;
    [Tooltip("メイン画像")] public Sprite mainImage;
    [Tooltip("サムネイル(シルエット)")] public Sprite thumbLock;
    [Tooltip("サムネイル")] public Sprite thumb;
    [Tooltip("ツイート進化文")] [Multiline] public string tweetEVText;
    [Multiline] [Tooltip("ツイート文")] public string tweetText;

}
