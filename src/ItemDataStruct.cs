/*
 * Asset type, created from the editor's Create menu, describing one item with its id, rarity,
 * price, point value, prefab and images.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "アイテムデータ")]
public class ItemDataStruct : ScriptableObject
{
    [Tooltip("アイテム名")] public string label;

    [Tooltip("ID")] public int id;
    [Tooltip("レアリティ")] public Rarity rarity;
    [Tooltip("アイテム種別")] public ItemType itemType;
    [Tooltip("重さ")] public string weight;
    [Tooltip("ポイント")] public int point;
    [Tooltip("値段")] public int price;
    [Multiline] [Tooltip("説明文")] public string description;
    [Tooltip("初期状態でアンロックされているか")] public bool isUnlockDefault;
    /// <summary>
    /// ItemManager.UpdateCanUseFlg rewrites this flag at runtime from the saved collection, so the
    /// inspector value is only a starting point.
    /// </summary>
    [Tooltip("ゲーム中使えるか")] public bool canUse;

    [Tooltip("自分自身のGameObject")] public GameObject entity;
    [Tooltip("メイン画像")] public Sprite mainImage;
    [Tooltip("サムネイル(シルエット)")] public Sprite thumbLock;
    [Tooltip("サムネイル")] public Sprite thumb;
    [Multiline] public string tweetText;

}
