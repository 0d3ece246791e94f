using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// The saved collection: one flag per entry, by position (items, then targets, then cut-ins).
/// </summary>
public class UserCollectionData
{
    public List<bool> unlockList;
}

/// <summary>
/// Saved data on PlayerPrefs. Every save is written at once, so a closed app keeps it.
/// </summary>
public class StorageManager : SingletonMonoBehaviour<StorageManager>
{
    /// <summary>
    /// Stands for a time never saved: far enough back that a login bonus is due and any ad
    /// interval has passed.
    /// </summary>
    private static readonly DateTime NEVER = new DateTime(2000, 1, 1);

    public bool loadTutorialCompleted(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    public void saveTutorialCompleted(string key, bool isComplete)
    {
        saveInt(key, isComplete ? 1 : 0);
    }

    public long loadTotalPoint()
    {
        return loadLong(StorageKeyName.TOTAL_POINT);
    }

    public void saveTotalPoint(long point)
    {
        saveLong(StorageKeyName.TOTAL_POINT, point);
    }

    /// <summary>
    /// First filled from ItemManager's defaults; entries added to the data later take their
    /// defaults too.
    /// </summary>
    public UserCollectionData loadUserCollectionAll()
    {
        List<bool> defaults = SingletonMonoBehaviour<ItemManager>.Instance.getUserCollectionList();
        string saved = PlayerPrefs.GetString(StorageKeyName.USER_COLLECTION, string.Empty);
        List<bool> unlockList = saved.Select(c => c == '1').ToList();
        unlockList.AddRange(defaults.Skip(unlockList.Count));
        return new UserCollectionData { unlockList = unlockList };
    }

    public void saveUserCollectionAll(UserCollectionData data)
    {
        PlayerPrefs.SetString(StorageKeyName.USER_COLLECTION, string.Concat(data.unlockList.Select(b => b ? '1' : '0')));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Ids run 1, 2, 3 … in list order, so id N is entry N-1.
    /// </summary>
    public bool loadUserCollection(int id)
    {
        return loadUserCollectionAll().unlockList[id - 1];
    }

    public void saveUserCollection(int id, bool isUnlock = true)
    {
        UserCollectionData data = loadUserCollectionAll();
        data.unlockList[id - 1] = isUnlock;
        saveUserCollectionAll(data);
    }

    public int loadHitCount(int id)
    {
        return PlayerPrefs.GetInt(StorageKeyName.HIT_COUNT + id, 0);
    }

    public void incrementHitCount(int id)
    {
        saveInt(StorageKeyName.HIT_COUNT + id, loadHitCount(id) + 1);
    }

    public int loadPlayCount()
    {
        return PlayerPrefs.GetInt(StorageKeyName.PLAY_COUNT, 0);
    }

    public void savePlayCount(int playCount)
    {
        saveInt(StorageKeyName.PLAY_COUNT, playCount);
    }

    public long loadHighscore()
    {
        return loadLong(StorageKeyName.HIGHSCORE);
    }

    public void saveHighscore(long score)
    {
        saveLong(StorageKeyName.HIGHSCORE, score);
    }

    public int loadGiveIndex()
    {
        return PlayerPrefs.GetInt(StorageKeyName.GIVE_INDEX, 0);
    }

    public void saveGiveIndex(int index)
    {
        saveInt(StorageKeyName.GIVE_INDEX, index);
    }

    public DateTime loadGiveTime() { return loadTime(StorageKeyName.GIVE_TIME); }
    public void saveGiveTime(DateTime time) { saveTime(StorageKeyName.GIVE_TIME, time); }
    public DateTime loadAdinter1Time() { return loadTime(StorageKeyName.ADINTER1_TIME); }
    public void saveAdinter1Time(DateTime time) { saveTime(StorageKeyName.ADINTER1_TIME, time); }
    public DateTime loadAdinter2Time() { return loadTime(StorageKeyName.ADINTER2_TIME); }
    public void saveAdinter2Time(DateTime time) { saveTime(StorageKeyName.ADINTER2_TIME, time); }

    private void saveInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    // PlayerPrefs holds no long, so longs and times are kept as invariant strings.
    private long loadLong(string key)
    {
        long value;
        return long.TryParse(PlayerPrefs.GetString(key, "0"), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    private void saveLong(string key, long value)
    {
        PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    private DateTime loadTime(string key)
    {
        return PlayerPrefs.HasKey(key) ? new DateTime(loadLong(key)) : NEVER;
    }

    private void saveTime(string key, DateTime time)
    {
        saveLong(key, time.Ticks);
    }
}
