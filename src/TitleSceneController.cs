/*
 * Runs the title scene. Start is a coroutine: it shows the high score, starts title music and
 * banners, and authenticates. Then it takes one of two paths. On the first title visit of the run,
 * it may grant the next login bonus. On later visits, it fetches ad settings and may show an
 * interstitial ad. Scene changes go through a flag so repeated taps start only one load.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System.Net.Sockets;
using System;
using System.Collections;

/// <summary>
/// Filled from JSON fetched by the ad manager. The time fields are read as seconds and the step
/// fields as one-in-N odds.
/// </summary>
[Serializable]
public class JsonData
{
    public int adinter_time1;
    public int adinter_time2;
    public int adinter_step1;
    public int adinter_step2;
}

public class TitleSceneController : MonoBehaviour {
	[SerializeField] private LBWindowController lbwc;

	[SerializeField] private GameObject btnTweetUnlockObj;
	[SerializeField] private Text highScoreText;

	private bool isSceneTransition;

	void Awake() {
		// These are set on every title load so the scene runs unpaused with vsync, whatever an
		// earlier scene left.
		QualitySettings.vSyncCount = 1;
		Time.timeScale = 1;
	}

	IEnumerator Start() {
		// "#,##0" adds thousands separators, so 1234567 shows as 1,234,567.
		highScoreText.text = string.Format("{0:#,##0}", SingletonMonoBehaviour<StorageManager>.Instance.loadHighscore());

		SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("Title");


		showBanner();

		GPGSUtility.Auth();

		// isFirst lives on the persistent LoginManager, so this branch runs only on the first
		// title visit of each app run.
		if (SingletonMonoBehaviour<LoginManager>.Instance.isFirst) {
            SingletonMonoBehaviour<LoginManager>.Instance.isFirst = false;
			// ログインボーナス初回起動
            if(SingletonMonoBehaviour<StorageManager>.Instance.loadGiveIndex()<SingletonMonoBehaviour<LoginManager>.Instance.idList.Length && SingletonMonoBehaviour<LoginManager>.Instance.hasBonus()) {
                // ボーナスタイム更新保存
                SingletonMonoBehaviour<StorageManager>.Instance.saveGiveTime(DateTime.Now);
				// The give time is saved before the window opens, so hasBonus returns false until
				// the next 05:00 rollover.
				showBonusWindow();
				// Ending here skips the ad path for this visit.
				yield break;
            }
        } else {
			// そのほか初回起動
            IEnumerator ie = SingletonMonoBehaviour<AdfurikunManager>.Instance.asyncLoadjson();
            // Yielding the started coroutine waits for it to finish. ie.Current then holds its
            // last yielded value, which is cast to JsonData.
            yield return StartCoroutine(ie);
            JsonData jd = (JsonData)ie.Current;

            DateTime adinterTime = SingletonMonoBehaviour<StorageManager>.Instance.loadAdinter1Time();
            DateTime nowTime = DateTime.Now;
            TimeSpan elapsed = nowTime - adinterTime;

            // All three conditions must hold. With adinter_time1 300 and adinter_step1 3, more
            // than five minutes must have passed since the last ad, and there is a 1-in-3 roll. A
            // step of 0 disables the ad.
            if(elapsed > new TimeSpan(0,0,jd.adinter_time1) && jd.adinter_step1 > 0 && UnityEngine.Random.Range(0, jd.adinter_step1) == 0) {
                yield return new WaitForSeconds(0.5f);
                SingletonMonoBehaviour<AdfurikunManager>.Instance.showAdfurikunIntersAd(0);
                SingletonMonoBehaviour<StorageManager>.Instance.saveAdinter1Time(DateTime.Now);
            }
        }
	}

	public void GoToDebug() {
	}

	void Update() {

	}

	private void showBonusWindow() {
		int giveIndex = SingletonMonoBehaviour<StorageManager>.Instance.loadGiveIndex();
		// The stored index selects the reward: index 0 unlocks idList[0]. The incremented value
		// then serves as both the window's day count and the new saved index.
		int unlockId = SingletonMonoBehaviour<LoginManager>.Instance.idList[giveIndex];
		bool unlockFlg = true;

        SingletonMonoBehaviour<StorageManager>.Instance.saveUserCollection(unlockId, unlockFlg);


		TargetDataStruct targetData = SingletonMonoBehaviour<ItemManager>.Instance.getTargetDataById(unlockId);

		// The lambda captures this call's targetData, so the post button refers to the target just
		// unlocked.
		btnTweetUnlockObj.GetComponent<Button>().onClick.AddListener(() => { TweetUnlock(targetData); });

		giveIndex++;

		lbwc.open(giveIndex);
		
		GAUtility.logEventAtUnlock(targetData.label);

		SingletonMonoBehaviour<StorageManager>.Instance.saveGiveIndex(giveIndex);
	}

	private void showIntersAd() {
		SingletonMonoBehaviour<AdfurikunManager>.Instance.showAdfurikunIntersAd(0);
	}

	private void showBanner() {
		SingletonMonoBehaviour<AdfurikunManager>.Instance.showHeaderBanner();
		SingletonMonoBehaviour<AdfurikunManager>.Instance.showFooterBanner();
	}

	public void showLeaderboard() {
		Social.ShowLeaderboardUI();
	}

	public void tweet() {
		SingletonMonoBehaviour<TweetManager>.Instance.postFromTitle();
	}

	public void TweetUnlock(TargetDataStruct targetData) {
		SingletonMonoBehaviour<TweetManager>.Instance.postFromLoginBonus(targetData.tweetText);
	}

	public void LinkToTortelioGames() {
		Application.OpenURL("http://games.example/more");
	}

    public void gotoGameScene() {
        // The flag is never cleared here, so only the first tap loads a scene.
        if(isSceneTransition == false) {
            isSceneTransition = true;
            SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Tap02", "Play");

            GAUtility.logEventAtGamestart();

            SceneManager.LoadSceneAsync("game_scene");
        }
    }

    public void gotoUserCollectionScene() {
        if(isSceneTransition == false) {
            isSceneTransition = true;
            SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Tap02", "Play");

            GAUtility.logEventAtUserCollection();

            SceneManager.LoadSceneAsync("user_collection_scene");
        }
    }
}
