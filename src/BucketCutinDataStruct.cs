/*
 * Asset type, created from the editor's Create menu, that links an item to its success cut-in and
 * to miss cut-ins for four directions. ItemManager finds an entry by the tag of that item's
 * entity.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BucketCutin", menuName = "バケツ-カットインデータ")]
public class BucketCutinDataStruct : ScriptableObject
{
    [Tooltip("アイテム名")] public string label;

    [Tooltip("カットインが起きるアイテム")] public ItemDataStruct reactionItem;
    [Tooltip("ミス(後)のGameObject")] public GameObject missCutinB;
    [Tooltip("ミス(前)のGameObject")] public GameObject missCutinF;
    [Tooltip("ミス(左)のGameObject")] public GameObject missCutinL;
    [Tooltip("ミス(右)のGameObject")] public GameObject missCutinR;
    [Tooltip("成功時のGameObject")] public GameObject successCutin;

}
