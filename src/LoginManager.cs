/*
 * A persistent singleton for login state. The first instance survives scene loads and later copies
 * destroy themselves. It holds the list of ids handed out as daily bonuses and an isFirst flag
 * that TitleSceneController clears after the first title visit. hasBonus decides whether a new
 * bonus day has started since the stored give time.
 */
using UnityEngine;
using System.Collections;
using System;

public class LoginManager : SingletonMonoBehaviour<LoginManager>
{
    /// <summary>
    /// Shifting both times back five hours moves the day rollover to 05:00 local time.
    /// </summary>
    private const int REDUCE_HOUR = -5;

    public bool isFirst = true;
    public int[] idList = { 33,34,35 };

    void Awake()
    {
        // Only the registered instance continues. A duplicate removes itself and its object before
        // logging or DontDestroyOnLoad run.
        if (this != SingletonMonoBehaviour<LoginManager>.Instance)
        {
            Destroy(this);
            Destroy(this.gameObject);
            return;
        }
        GAUtility.logEventAtBoot();
        DontDestroyOnLoad(this.gameObject);
    }

	public bool hasBonus() {
        DateTime savedTime = SingletonMonoBehaviour<StorageManager>.Instance.loadGiveTime().AddHours(REDUCE_HOUR);
        DateTime savedDate = new DateTime(savedTime.Year, savedTime.Month, savedTime.Day);
        DateTime nowTime = DateTime.Now.AddHours(REDUCE_HOUR);
        DateTime nowDate = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day);

		// Both sides are truncated to midnight, so Days counts calendar days. For example, saved
		// at 23:00 and now 04:00 the next day are the same shifted date, so there is no bonus; at
		// 05:00 the next day, Days is 1. A negative span returns false.
		TimeSpan ts = nowDate - savedDate;
        if(ts.Days > 0) {
            return true;
        }
		return false;
	}
	
	public IEnumerator download(){
		
		// The coroutine waits a random 0.2 to 1 s, then yields the float itself, which Unity
		// treats as a one-frame wait.
		float waitSec = UnityEngine.Random.Range(0.2f, 1f);

		yield return new WaitForSeconds(waitSec);

		yield return waitSec;
	}
}
