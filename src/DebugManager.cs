/*
 * Offers four debug actions on the PlayerPrefs data: wipe everything, write the serialized point
 * as the total, unlock every collection entry, or restore ItemManager's default flags. Each action
 * reaches StorageManager or ItemManager through Instance, so those managers must exist in the
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Debug scene actions on the saved data, called through BtnDebugController.
/// </summary>
public class DebugManager : SingletonMonoBehaviour<DebugManager>
{
    [SerializeField] private long point;

    public void ExecInitializeAll()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    public void ExecPointUpdate()
    {
        SingletonMonoBehaviour<StorageManager>.Instance.saveTotalPoint(point);
    }

    public void ExecCheatConf()
    {
        UserCollectionData data = SingletonMonoBehaviour<StorageManager>.Instance.loadUserCollectionAll();
        // ConvertAll keeps the list length and turns every entry true.
        data.unlockList = data.unlockList.ConvertAll(isUnlock => true);
        SingletonMonoBehaviour<StorageManager>.Instance.saveUserCollectionAll(data);
    }

    public void ResetCheatConf()
    {
        List<bool> defaults = SingletonMonoBehaviour<ItemManager>.Instance.getUserCollectionList();
        SingletonMonoBehaviour<StorageManager>.Instance.saveUserCollectionAll(new UserCollectionData { unlockList = defaults });
    }
}
