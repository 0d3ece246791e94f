/*
 * Asset type, created from the editor's Create menu, describing one cut-in: its id, rarity, kind,
 * bonus rate, default unlock state, prefab and images. ItemManager looks it up by id or by its
 * entity's tag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Cutin", menuName = "カットインデータ")]
public class CutinDataStruct : ScriptableObject
{
    [Tooltip("アイテム名")] public string label;

    [Tooltip("ID")] public int id;
    [Tooltip("レアリティ")] public Rarity rarity;
    [Tooltip("アイテム種別")] public CutinType cutinType;
    [Tooltip("倍率")] public float bonusRate;
    [Tooltip("説明文")] [Multiline] public string description;
    [Tooltip("初期状態でアンロックされているか")] public bool isUnlockDefault;

    [Tooltip("自分自身のGameObject")] public GameObject entity;
    [Tooltip("メイン画像")] public Sprite mainImage;
    [Tooltip("サムネイル(シルエット)")] public Sprite thumbLock;
    [Tooltip("サムネイル")] public Sprite thumb;

    [Multiline] [Tooltip("ツイート文")] public string tweetText;

}
