/*
 * Plays full-screen cut-ins as DOTween sequences under parentObj. Each Disp method sets
 * isCutinPlaying and cutinType, spawns the instance, and stores any pending score or bonus. It
 * then plays a sequence that ends in a Finish callback. That callback destroys everything under
 * parentObj and applies the stored value through a UserStateManager coroutine. It then raises the
 * success or miss event. During fever every timing is halved and the tutorial check is skipped.
 * Only one cut-in's values are held at a time, so a new Disp call overwrites them.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class CutinManager : SingletonMonoBehaviour<CutinManager> {
	
	/// <summary>
	/// Every cut-in and appearance effect is parented here, and each Finish method destroys all of
	/// its children.
	/// </summary>
	public GameObject parentObj;
	public GameObject appearanceEffectObj;
	public GameObject coverEffectObj;
	public GameObject cutinMissObj;
	public GameObject bonusTextObj;
	public GameObject scoreTextObj;
	public GameObject nearMissObj;
	/// <summary>
	/// Text object from the last dispScoreAndBonusText call. moveScoreAndBonusText and resetTextObj
	/// act on it, so one of those calls must come first.
	/// </summary>
	private GameObject textObj;

	public GameObject tutorialCutinObj;

	private GameObject cutinInstance;	// 画面上に表示されているカットインのインスタンス
	public bool isCutinPlaying;			// カットインが再生中かどうか
	private string cutinType;			// 再生中のカットインの種類
	private long addPoint;				// カットイン再生後に加算するポイント
	private float addBonusRate;			// カットイン再生後に加算するボーナスのレート

	/// <summary>
	/// Local position captured before the punch tween, and restored after the text fades out.
	/// </summary>
	private Vector3 startPos;

	/// <summary>
	/// The success event follows bucket and target cut-ins; the miss event follows miss and
	/// near-miss cut-ins.
	/// </summary>
	[SerializeField] public UnityEngine.Events.UnityEvent finishSuccessCutinEvent;
	[SerializeField] public UnityEngine.Events.UnityEvent finishMissCutinEvent;

	void Start () {
	}

	void Update () {
		
	}
	

	/// <summary>
	/// Skips PlayCutin and does its own fade-in with a 20-unit drop. Outside fever the fade takes
	/// 0.5 s, the drop 1 s and the pause 0.1 s before finishing; in fever each is halved.
	/// </summary>
	public void DispCutinMiss() {
		this.isCutinPlaying = true;
		this.cutinType = "Miss";
		this.cutinInstance = Instantiate(this.cutinMissObj);
		this.cutinInstance.transform.SetParent(this.parentObj.transform, false);
		Sequence mySequence = DOTween.Sequence();
		if (FeverManager.Instance.IsFever()) {
			mySequence
				.Append(this.cutinInstance.GetComponent<Image>().DOFade(1, 0.25f))
				.Join(this.cutinInstance.transform.DOLocalMoveY(-20, 0.5f)).SetEase(Ease.OutBounce)
				.AppendInterval(0.05f)
				.AppendCallback(this.FinishMissCutin);
		} else {
			mySequence
				.Append(this.cutinInstance.GetComponent<Image>().DOFade(1, 0.5f))
				.Join(this.cutinInstance.transform.DOLocalMoveY(-20, 1f)).SetEase(Ease.OutBounce)
				.AppendInterval(0.1f)
				.AppendCallback(this.FinishMissCutin);
		}
	}

	public void DispCutinNearMiss(GameObject cutinObj) {
		this.isCutinPlaying = true;
		this.cutinType = "NearMiss";
		this.cutinInstance = Instantiate(cutinObj);
		this.cutinInstance.transform.SetParent(this.parentObj.transform, false);
		GameObject nearMissInstance = Instantiate(this.nearMissObj);
		// Nested under the cut-in so it moves with it and is destroyed with it.
		nearMissInstance.transform.SetParent(this.cutinInstance.transform, false);
		TweenCallback callbackMethod = new TweenCallback(FinishMissCutin);
		PlayCutin(callbackMethod);
	}
	

	public void DispCutinBucket(string bulletTag) {
		ItemDataStruct targetBullet = SingletonMonoBehaviour<ItemManager>.Instance.getItemDataByTagName(bulletTag);
		// Points are computed when the cut-in starts but are only added in FinishBucketCutin. F0
		// shows them with no decimals, for example 120 becomes "+120".
		this.addPoint = UserStateManager.Instance.getPointWithBonus(targetBullet.point);
		BucketCutinDataStruct bucketCutinData = SingletonMonoBehaviour<ItemManager>.Instance.getBucketCutinDataByTagName(bulletTag);
		this.isCutinPlaying = true;
		this.cutinType = "Bucket";
		this.cutinInstance = Instantiate(bucketCutinData.successCutin);
		this.cutinInstance.transform.SetParent(this.parentObj.transform, false);
		this.scoreTextObj.GetComponent<Text>().text = "+" + this.addPoint.ToString("F0");
		dispScoreAndBonusText(this.scoreTextObj);
		TweenCallback callbackMethod = new TweenCallback(FinishBucketCutin);
		PlayCutin(callbackMethod);
	}
	

	public void DispCutinTarget (CutinDataStruct cutinData) {
		this.addBonusRate = cutinData.bonusRate;
		this.isCutinPlaying = true;
		this.cutinType = "Target";
		this.cutinInstance = Instantiate(cutinData.entity);
		this.cutinInstance.transform.SetParent(this.parentObj.transform, false);
		// F1 keeps one decimal, so a rate of 2 shows as "×2.0".
		this.bonusTextObj.GetComponent<Text>().text = "×" + this.addBonusRate.ToString("F1");
		dispScoreAndBonusText(this.bonusTextObj);
		TweenCallback callbackMethod = new TweenCallback(FinishTargetCutin);
		PlayCutin(callbackMethod);
	}

	/// <summary>
	/// In normal play the cut-in scales Y to 1 over 0.2 s, then spawns the appearance effect and
	/// fades the cover. It shakes for 0.5 s and runs the tutorial check. After a 0.5 s hold it
	/// flies to world Y 4000 over 0.5 s, and after 0.1 s more the callback fires.
	/// </summary>
	private void PlayCutin(TweenCallback callbackMethod){
		if (FeverManager.Instance.IsFever()) {
			PlayCutinInFever(callbackMethod);
		} else {
			GameObject coverEffectInstance = Instantiate(this.coverEffectObj);
			coverEffectInstance.transform.SetParent(this.cutinInstance.transform, false);
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(
						/*登場カットイン*/
						this.cutinInstance.transform.DOScaleY(1, 0.2f)
					)
					.AppendCallback(() => DispAppearanceEffect())
					.Join(coverEffectInstance.GetComponent<Image>().DOFade(0, 0.1f))

					.Append(this.cutinInstance.transform.DOShakePosition(0.5f, 50, 10, 90, false))
					.AppendCallback(() => DispCutinTutorial())
					.AppendInterval(0.5f)
					.Append(this.cutinInstance.transform.DOMoveY(4000, 0.5f, false).SetEase(Ease.InBack))
					.AppendInterval(0.1f)
					.AppendCallback(callbackMethod);
		}
	}

	/// <summary>
	/// Same timeline at half length, about 0.9 s instead of 1.8 s. It has no DispCutinTutorial
	/// step, so the tutorial never starts during fever.
	/// </summary>
	private void PlayCutinInFever(TweenCallback callbackMethod){
		GameObject coverEffectInstance = Instantiate(this.coverEffectObj);
		coverEffectInstance.transform.SetParent(this.cutinInstance.transform, false);
		Sequence mySequence = DOTween.Sequence();
		mySequence.Append(
					/*登場カットイン*/
					this.cutinInstance.transform.DOScaleY(1, 0.1f)
				)
				.AppendCallback(() => DispAppearanceEffect())
				.Join(coverEffectInstance.GetComponent<Image>().DOFade(0, 0.05f))

				.Append(this.cutinInstance.transform.DOShakePosition(0.25f, 50, 10, 90, false))
				.AppendInterval(0.25f)
				.Append(this.cutinInstance.transform.DOMoveY(4000, 0.25f, false).SetEase(Ease.InBack))
				.AppendInterval(0.05f)
				.AppendCallback(callbackMethod);
	}
	

	private void DispAppearanceEffect() {
		GameObject appearanceEffectInstance = Instantiate(this.appearanceEffectObj);
		appearanceEffectInstance.transform.SetParent(this.parentObj.transform, false);
	}
	


	private void FinishBucketCutin() {
		this.isCutinPlaying = false;
		foreach (Transform child in this.parentObj.transform) {
			Destroy(child.gameObject);
		}
		// The score coroutine runs on this object after the children are cleared.
		StartCoroutine(UserStateManager.Instance.AddScore(this.addPoint));
		finishSuccessCutinEvent.Invoke();
	}

	private void FinishTargetCutin() {
		this.isCutinPlaying = false;
		foreach (Transform child in this.parentObj.transform) {
			Destroy(child.gameObject);
		}
		StartCoroutine(UserStateManager.Instance.AddCutinBonus(this.addBonusRate));
		finishSuccessCutinEvent.Invoke();
	}

	private void FinishMissCutin() {
		this.isCutinPlaying = false;
		foreach (Transform child in this.parentObj.transform) {
			Destroy(child.gameObject);
		}
		finishMissCutinEvent.Invoke();
	}


/*カットインでのチュートリアル表示*/
	private void DispCutinTutorial() {
		bool isCutinTutorialCompleted = StorageManager.Instance.loadTutorialCompleted(StorageKeyName.TUTORIAL_CUTIN_COMPLETED);

		// Runs only for target cut-ins, and only until the completion flag has been saved.
		if (!isCutinTutorialCompleted && cutinType == "Target") {
			StartCoroutine(CutinTutorial());
		}
	}

	IEnumerator CutinTutorial() {
		DOTween.PauseAll(); /*カットイン停止時に、操作説明が表示されてしまうのを抑止するため*/
		// The sequence is: hide, wait 0.5 s, show for at least 1 s, then wait for a left click or
		// tap. Then it hides, saves the flag, waits 0.5 s and resumes every tween.
		tutorialCutinObj.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		tutorialCutinObj.SetActive(true);
		yield return new WaitForSeconds(1.0f);

		while (!Input.GetMouseButtonDown(0)) {
			yield return null;
		}
		tutorialCutinObj.SetActive(false);
		bool isComplete = true;
		StorageManager.Instance.saveTutorialCompleted(StorageKeyName.TUTORIAL_CUTIN_COMPLETED, isComplete);
		yield return new WaitForSeconds(0.5f);

		DOTween.PlayAll(); /*再生停止していたTweenを再開*/
	}

/*ボーナス・加算ポイントの表示（演出制御）*/
	public void dispScoreAndBonusText(GameObject textObjForDisp) {
		this.textObj = textObjForDisp;
		this.startPos = textObj.transform.localPosition;
		Sequence mySequence = DOTween.Sequence();
		// Both tweens start together: a 40-unit upward punch over 0.5 s and a 0.1 s fade-in.
		mySequence.Join(textObj.transform.DOPunchPosition(new Vector3(0, 40, 0), 0.5f, 20, 0).SetEase(Ease.Linear))
			.Join(this.textObj.GetComponent<Text>().DOFade(1, 0.1f));
	}

	public void moveScoreAndBonusText() {
		Sequence mySequence = DOTween.Sequence();
		// Drops to local Y -10 while fading out over 0.5 s, then resetTextObj puts the text back
		// at startPos for the next use.
		mySequence.Append(textObj.transform.DOLocalMoveY(-10, 0.5f))
				  .Join(this.textObj.GetComponent<Text>().DOFade(0, 0.5f))
				  .AppendCallback(resetTextObj);

		textObj.transform.localPosition = this.startPos;
	}

	private void resetTextObj() {
		textObj.transform.localPosition = this.startPos;
	}
}
