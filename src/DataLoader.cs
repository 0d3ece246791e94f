/*
 * Drives one thumbnail on the collection screen. LoadData fetches the entry's data for its
 * category and picks the locked or unlocked sprite. It also works out whether the entry could be
 * unlocked now. For bullets and targets, it writes that result into UCTextManager's dictionaries,
 * which feed the shared unlock alert. PollData repeats this every 1.5 s, so changes in points or
 * unlocks show up without a scene reload.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DataLoader : MonoBehaviour {

	public GameObject unlockAvailableObj;
    public ItemDataStruct bulletData;
    public TargetDataStruct targetData;
	public CutinDataStruct cutinData;
	public Category category;
	public int id;
	public bool isUnlock;
	public bool isUnlockAvailable;

	/// <summary>
	/// Loading in Awake fills the fields before the first frame. Starting the coroutine by name
	/// allows it to be stopped by name.
	/// </summary>
	void Awake(){
        LoadData();
		StartCoroutine ("PollData");
	}

	void Update () {
	}

	private IEnumerator PollData(){
		while(true) {
            // データを読み込む
            LoadData();

            // アンロック指ボタンは、アンロックしていなくて、アンロック可能の場合に表示
            bool isDispFinger = !isUnlock && isUnlockAvailable;
            // The finger marker shows only for an entry that is still locked but can be unlocked.
            unlockAvailableObj.SetActive(isDispFinger);
			
			// アンロックできないならさらに半透明にする
			if(!isUnlockAvailable) {
				// Entries that can't be unlocked are tinted grey; the rest are drawn at full
				// colour.
				GetComponent<Image>().color = new Color32(100, 100, 100, 255);
			} else {
				GetComponent<Image>().color = new Color32(255, 255, 255, 255);
			}

			yield return new WaitForSeconds (1.5f);
		}
	}

    private void LoadData() {
		// The cutin case sets availability equal to isUnlock, so a locked cutin is always dimmed
		// and never shows the finger. This case writes no dictionary entry.
		switch(category) {
			case Category.bullet:
				bulletData = SingletonMonoBehaviour<ItemManager>.Instance.getItemDataById(id);
				isUnlock = SingletonMonoBehaviour<StorageManager>.Instance.loadUserCollection(bulletData.id);
				GetComponent<Image>().sprite = isUnlock ? bulletData.thumb : bulletData.thumbLock;
				isUnlockAvailable = isUnlockBulletAvailable(bulletData);
				// The entry is keyed by id and overwritten on every poll. True means the entry is
				// locked and affordable right now.
				SingletonMonoBehaviour<UCTextManager>.Instance.bulletUnlockAvailableDict[id] = !isUnlock && isUnlockAvailable;
				break;
			case Category.target:
				targetData = SingletonMonoBehaviour<ItemManager>.Instance.getTargetDataById(id);
				isUnlock = SingletonMonoBehaviour<StorageManager>.Instance.loadUserCollection(targetData.id);
				GetComponent<Image>().sprite = isUnlock ? targetData.thumb : targetData.thumbLock;
				isUnlockAvailable = isUnlockTargetAvailable(targetData);
				SingletonMonoBehaviour<UCTextManager>.Instance.targetUnlockAvailableDict[id] = !isUnlock && isUnlockAvailable;
				break;
			case Category.cutin:
				cutinData = SingletonMonoBehaviour<ItemManager>.Instance.getCutinDataById(id);
				isUnlock = SingletonMonoBehaviour<StorageManager>.Instance.loadUserCollection(cutinData.id);
				GetComponent<Image>().sprite = isUnlock ? cutinData.thumb : cutinData.thumbLock;
				isUnlockAvailable = isUnlock;
				break;
		}
    }

	#region アンロック可能かの判定
	// バレットをアンロック可能か ( 所持ポイントの方が価格より高いかどうか )
	private bool isUnlockBulletAvailable(ItemDataStruct bulletData) {
		// Unlocked always counts as available. Otherwise the price must not exceed the total
		// points, so price 500 with exactly 500 points gives true.
		return isUnlock ? true : bulletData.price <= SingletonMonoBehaviour<StorageManager>.Instance.loadTotalPoint();
    }

	// ターゲットをアンロック可能か
	// 1. ログインボーナスでのアンロック
	// 2. 進化によるアンロック (前提条件が満たされているかどうか)
	// 3. アンロック価格によるアンロック ( 所持ポイントの方が価格より高いかどうか )
	private bool isUnlockTargetAvailable(TargetDataStruct targetData) {
		// The checks run in order: already unlocked, login bonus id, evolution prerequisite, then
		// price. The first check that decides returns.
		if(isUnlock) {
			return true;
		}

		// Targets handed out by the login bonus can't be bought, so any id in LoginManager.idList
		// reports unavailable.
		int[] idList = SingletonMonoBehaviour<LoginManager>.Instance.idList;
		for(int i=0; i<idList.Length; i++) {
			if(idList[i] == targetData.id) {
				return false;
			}
		}

		// If the target evolves from another, that predecessor's reaction cutin must already be in
		// the collection. Without one, it falls through to the price check.
		TargetDataStruct beforeTarget = SingletonMonoBehaviour<ItemManager>.Instance.getTargetDatasByEvolutionData(targetData);
		if(beforeTarget != null && !SingletonMonoBehaviour<StorageManager>.Instance.loadUserCollection(beforeTarget.reactionCutin.id)) {
			return false;
		}

		return targetData.price <= SingletonMonoBehaviour<StorageManager>.Instance.loadTotalPoint();
	}
    #endregion
}
