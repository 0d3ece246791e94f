/*
 * Every few seconds makes one randomly chosen usable target hop in place, and hides the fever
 * background unless the whole collection is unlocked. Awake first calls
 * ItemManager.UpdateCanUseFlg and only then reads the stored unlock list. Update tracks time
 * periods. On the first tick it collects the usable children of targetObj and keeps that list.
 * Each tick then plays a jump on one entry using DOTween.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class BackGroundController : MonoBehaviour {
	public GameObject targetObj;
    public GameObject backFeverObj;
	private List<GameObject> targetList = new List<GameObject>();

    void Awake() {
        SingletonMonoBehaviour<ItemManager>.Instance.UpdateCanUseFlg();
        List<bool> unlockList = SingletonMonoBehaviour<StorageManager>.Instance.loadUserCollectionAll().unlockList;

        // The first locked entry hides backFeverObj and stops the scan. If the list is empty, the
        // object stays active.
        for(int i = 0; i < unlockList.Count; i++) {
            if(unlockList[i] == false) {
                backFeverObj.SetActive(false);
                break;
            }
        }
    }

    void Update () {
        float interval = 4.0f;
        // A tick fires on the frame where the rounded period count goes up. For example, Time.time
        // 6.1 gives round(1.525)=2, while the previous frame at 5.9 gives round(1.475)=1.
        int nowPeriodCount = Mathf.RoundToInt (Time.time / interval);
        int oldPeriodCount = Mathf.RoundToInt ((Time.time - Time.deltaTime) / interval);
        if (oldPeriodCount < nowPeriodCount) {
            // 期間が経過した
            if(targetList.Count == 0) {
                // This list is built only while it is empty, so it is filled once and reused on
                // later ticks.
                foreach (Transform target in targetObj.transform) {
                    if(target.gameObject.GetComponent<TargetController>().targetData.canUse) {
                        targetList.Add(target.gameObject);
                    }
                }
            }    
            // With no usable target there is nothing to hop.
            if (targetList.Count == 0) return;
            #region dotween
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to Count-1.
            int randomNo = Mathf.FloorToInt(UnityEngine.Random.Range(0,targetList.Count));
            // The jump targets the object's current local position: height 100, two hops, over 0.5
            // s. The object lands where it started.
            targetList[randomNo].transform.DOLocalJump(targetList[randomNo].transform.localPosition, 100, 2, 0.5f)
                .SetEase(Ease.Linear);
            #endregion
        }
    }
}
