/*
 * Runs the play screen of a slingshot-style game. Each round spawns random targets and a bullet.
 * The player drags downward from the press point to aim an arrow while a gauge oscillates, and on
 * release a physics force is applied whose angle and strength come from the arrow and the gauge.
 * In flight, Update scales the bullet by depth, adds wind and moves its shadow. CutinManager
 * events call ReadyToLaunch on success or StartFailureCoroutine on a miss; a miss spends a life
 * and either starts the next round or shows the result view. The PauseManager flag gates Update,
 * so the tutorial and failure coroutines pause around their waits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Main : MonoBehaviour {
    public Canvas canvasPlay;
    public Canvas canvasResult;
    public GameObject resultBtnObj;
    public GameObject arrowObj;
    public GameObject cursorObj;
    public GameObject gaugeObj;
    public GameObject launchPadObj;
    public GameObject targetObj;
    public GameObject bulletObj;
    public GameObject stampObj;
    public GameObject shadowBulletObj;
    public GameObject shadowTargetObj;
    public GameObject nextImageObj;
	
	// TutorialObject
	public GameObject tutorialWindObj;
	public GameObject tutorialDragObj;
	public GameObject tutorialGaugeObj;
	public GameObject tutorialScoreObj;
	public GameObject tutorialFinalScoreObj;
	public GameObject tutorialUnlockObj;
	public GameObject btnTutorialSkipObj;
	
	// AlertUnlockObject
	public GameObject alertUnlockObj;
	
	// AnimationObject
	public Animator rubberAnime;
	
	/// <summary>
	/// The current round's bullet. IsLaunched tells idle from launched by its layer, "BulletIdle"
	/// versus "BulletLaunched", which Launch switches.
	/// </summary>
	private GameObject bulletInstance;
	private GameObject shadowInstance;
	
	// Gui
	private Vector3 cursorStartRectPosition;
    private Vector3 arrowStartEulerAngles;
    private Vector3 dragStartPosition;
    private Vector3 bulletStartScale;

    /// <summary>
    /// Ranges from 0 to 1, driven by the gauge sine in Dragging, and is read once in Launch to
    /// scale both angle and force.
    /// </summary>
    private float launchPower = 0f;
    /// <summary>
    /// Set only while the current drag is long enough and points downward; releasing the button
    /// launches only if it is still set.
    /// </summary>
    private Boolean isDragStarted = false;
    /// <summary>
    /// Once set, later taps on the title or collection buttons return early, so a scene load is
    /// requested only once.
    /// </summary>
    private Boolean isSceneTransition = false;
	
	// パラメータ
    public float maxDeg;
    public float launchAngleX;
	public float speed;
	public float guageSpeed;
    /// <summary>
    /// Recomputed for every bullet in resetBulletAtRandom, so higher-point bullets make the gauge
    /// cycle faster.
    /// </summary>
    private float guageSpeedCorrected;
	public float gravityCorrected;
	public float mimDrag;
	public int targetNum;
	public float angleCorrect;
	public float speedCorrect;
    public float rateComboRecover;
    public float rateGrantPoint;
    /// <summary>
    /// Compared against an integer from 0 to 99, so a value of 30 means 31 of 100 draws pick the
    /// bullet from the current targets' reaction items.
    /// </summary>
    public float ratePrimarySelection;
    /// <summary>
    /// The targets and bullet for the coming round are drawn one round ahead; ReadyToLaunch
    /// consumes them and then draws the following pair.
    /// </summary>
    private List<TargetDataStruct> nextTargetDataList;
    private ItemDataStruct nextBulletData;

    public void GoToDebug() {
    }

    /// <summary>
    /// The listeners are registered and the first next-data pair is drawn before ReadyToLaunch,
    /// because ReadyToLaunch spawns from nextTargetDataList and nextBulletData.
    /// </summary>
    void Start() {
		Time.timeScale = 1f;
		SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("Normal");
		SingletonMonoBehaviour<ItemManager>.Instance.UpdateCanUseFlg();
		SingletonMonoBehaviour<AdfurikunManager>.Instance.hideFooterBanner();
		cursorStartRectPosition = cursorObj.GetComponent<RectTransform>().anchoredPosition;
		arrowStartEulerAngles = arrowObj.transform.localEulerAngles;
		Physics.gravity = new Vector3(0, gravityCorrected, 0);
		SingletonMonoBehaviour<CutinManager>.Instance.finishSuccessCutinEvent.AddListener(ReadyToLaunch);
		SingletonMonoBehaviour<CutinManager>.Instance.finishMissCutinEvent.AddListener(StartFailureCoroutine);
		SingletonMonoBehaviour<UserStateManager>.Instance.updateHighScoreEvent.AddListener(StampForhighScore);		SingletonMonoBehaviour<UserStateManager>.Instance.ResetAll();
        nextTargetDataList   = GetNextTargetData(targetNum);
        nextBulletData       = GetNextBulletData();
        ReadyToLaunch();
		
		// Only the first play shows the tutorial, and StartTutorial saves completion before its
		// first page, so skipping also counts as done.
		if (!SingletonMonoBehaviour<StorageManager>.Instance.loadTutorialCompleted(StorageKeyName.TUTORIAL_START_COMPLETED)) {
			StartCoroutine("StartTutorial");
		}
    }
	
	// チュートリアル
	public void SkipStartTutorial() {
		// Stopping by name works because Start launched the coroutine by the same string name.
		StopCoroutine("StartTutorial");
		tutorialWindObj.SetActive(false);
		tutorialDragObj.SetActive(false);
		tutorialGaugeObj.SetActive(false);
		tutorialScoreObj.SetActive(false);
		btnTutorialSkipObj.SetActive(false);
		SingletonMonoBehaviour<PauseManager>.Instance.Restart();
	}
	/// <summary>
	/// Each page waits for a fresh click. WaitForSeconds always resumes on a later frame, so the
	/// click that closed the previous page cannot also close the next one.
	/// </summary>
	private IEnumerator StartTutorial() {
		SingletonMonoBehaviour<PauseManager>.Instance.Pause();
		bool isComplete = true;
		SingletonMonoBehaviour<StorageManager>.Instance.saveTutorialCompleted(StorageKeyName.TUTORIAL_START_COMPLETED, isComplete);

		tutorialWindObj.SetActive(false);
		tutorialDragObj.SetActive(false);
		tutorialGaugeObj.SetActive(false);
		tutorialScoreObj.SetActive(false);

		yield return new WaitForSeconds(0.5f);
		btnTutorialSkipObj.SetActive(true);

		tutorialWindObj.SetActive(true);
		yield return new WaitForSeconds(0.01f);
		while (!Input.GetMouseButtonDown(0)) { yield return null; }
		
		tutorialWindObj.SetActive(false);
		tutorialDragObj.SetActive(true);
		yield return new WaitForSeconds(0.01f);
		while (!Input.GetMouseButtonDown(0)) { yield return null; }
		
		tutorialDragObj.SetActive(false);
		tutorialGaugeObj.SetActive(true);
		yield return new WaitForSeconds(0.01f);
		while (!Input.GetMouseButtonDown(0)) { yield return null; }
		
		tutorialGaugeObj.SetActive(false);
		tutorialScoreObj.SetActive(true);
		yield return new WaitForSeconds(0.01f);
		while (!Input.GetMouseButtonDown(0)) { yield return null; }

		tutorialScoreObj.SetActive(false);
		btnTutorialSkipObj.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		SingletonMonoBehaviour<PauseManager>.Instance.Restart();
	}

	/// <summary>
	/// True only when a bullet exists and its layer is no longer "BulletIdle".
	/// </summary>
	public bool IsLaunched() {
		return (bulletInstance && bulletInstance.layer != LayerMask.NameToLayer("BulletIdle"));
	}

    void Update() {
		Boolean isLaunched = IsLaunched();
		// The fever chance and the animator flags are set before the pause check, so they keep
		// tracking the bullet state even while paused.
		SingletonMonoBehaviour<FeverManager>.Instance.isFeverChanceAvailable = !isLaunched;
		rubberAnime.SetBool("IsDrag", (isDragStarted && !isLaunched));
		rubberAnime.SetBool("IsLaunched", isLaunched);
		// Bulletが無ければreturn || Pausingならreturn
		if (!bulletInstance || SingletonMonoBehaviour<PauseManager>.Instance.isPause) return;

		if (!isLaunched) {
			// リセットの時間的カウント
			float resetSpan     = 2.5f; //カットインの周期
			// JumpCutinChanceTarget fires once per 2.5-second cycle, on the frame that IsNextCycle
			// detects.
			if (IsNextCycle(resetSpan)) {
				JumpCutinChanceTarget();
            }

			SingletonMonoBehaviour<WindManager>.Instance.UpdateWindAtInterval();

			// A press records the start point and clears the flag, holding drives Dragging, and a
			// release launches only if the drag qualified.
			if (Input.GetMouseButtonDown(0)) {
				isDragStarted = false;
				dragStartPosition = Input.mousePosition;
			}
			if (Input.GetMouseButton(0)) {
				Dragging();
			}
			if (isDragStarted && Input.GetMouseButtonUp(0)) {
				isDragStarted = false;
				Launch();
			}
		}else {
			// Grows the bullet with depth: at z 0 it is 1.4 times its start scale, and at z 50 it
			// is 2.4 times (1.4 + 50 × 4 / 200).
			bulletInstance.transform.localScale = bulletStartScale * (1.4f + bulletInstance.transform.localPosition.z * 4.0f / 200.0f);
			SetSortingLayer();
			AddWindForce();
			MoveShadow();
		} 
	}

	/// <summary>
	/// Undoes a drag that fell back under the threshold: the arrow and cursor snap back, and the
	/// bullet returns to the pad after a 0.2-second pause.
	/// </summary>
	private void ResetDrag() {
		SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Drag", "Stop");
		arrowObj.transform.localEulerAngles = arrowStartEulerAngles;
		cursorObj.GetComponent<RectTransform>().anchoredPosition = cursorStartRectPosition;
		// The sequence targets the bullet transform so that DOKill in Launch also completes it.
		Sequence launchPadAnime = DOTween.Sequence().SetTarget(bulletInstance.transform);
		launchPadAnime.AppendInterval(0.2f);
		launchPadAnime.Append(bulletInstance.transform.DOLocalMove(launchPadObj.transform.position, 0.2f));
	}
	private void Dragging() {
		Vector3 drag = dragStartPosition - Input.mousePosition;
		// The drag vector is start minus current, so a negative y means the pointer moved above
		// the press point.
		if (drag.magnitude < mimDrag || drag.y < 0) {
			if (isDragStarted) {
				isDragStarted = false;
				ResetDrag();
			}
			return;
        }
		isDragStarted = true;
		// Only the first qualifying frame finds the bullet exactly on the pad, so the drag sound
		// and lowering tween start once per drag.
		if (bulletInstance.transform.localPosition == launchPadObj.transform.position) {
			SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Drag", "Play");
			// 飛ばすオブジェクトを下げる
			bulletInstance.transform.DOLocalMoveY(-1.1f, 0.4f).SetEase(Ease.InOutQuad);
		}

		// 矢印を回す
		float rotation = Mathf.Rad2Deg * (Mathf.Atan2(drag.y, drag.x) - Mathf.PI / 2);
		float correctedRotation;
		if (rotation < -maxDeg){
			correctedRotation = -maxDeg;
		} else if (rotation > maxDeg){
			correctedRotation = maxDeg;
		}else {
			correctedRotation = rotation;
		}

		arrowObj.transform.localEulerAngles = new Vector3(arrowStartEulerAngles.x, arrowStartEulerAngles.y, correctedRotation);

		// ゲージをループさせる
		// ついでにlaunchPowerを更新
		launchPower = Mathf.Sin(Time.time * guageSpeedCorrected + Mathf.PI) / 2 + 0.5f;
		Vector3 cursorPosition = cursorStartRectPosition;
		cursorPosition.y += launchPower * (gaugeObj.GetComponent<RectTransform>().rect.height - cursorObj.GetComponent<RectTransform>().rect.height);
		cursorObj.GetComponent<RectTransform>().anchoredPosition = cursorPosition;
    }

	private void Launch() {
		// DOKill(true) first completes any pending lower or return tween, so the position is
		// settled before physics takes over.
		bulletInstance.transform.DOKill(true);
        // Euler z lies in 0–360, so a negative arrow angle reads near 360. The signed angle is
        // divided by 5: 30 gives 6, and 330 (that is, −30) gives 354.
        float launchDeg = arrowObj.transform.localEulerAngles.z < 180.0f ? arrowObj.transform.localEulerAngles.z / 5.0f : 360.0f - (360.0f - arrowObj.transform.localEulerAngles.z) / 5.0f;

		// Pitch rises with launchPower × angleCorrect, and yaw is the negated arrow angle.
		launchPadObj.transform.localEulerAngles = new Vector3(-launchAngleX - launchPower * angleCorrect, -launchDeg, 0);
        // Applied only once, along the pad's new forward vector, with magnitude speed +
        // launchPower × speedCorrect.
        Vector3 scaledforce = launchPadObj.transform.forward * (speed + launchPower * speedCorrect);
        bulletInstance.GetComponent<Rigidbody>().AddForce(scaledforce);
        bulletInstance.GetComponent<Rigidbody>().useGravity = true;

		bulletInstance.layer = LayerMask.NameToLayer("BulletLaunched");	

		SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Drag", "Stop");
		SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Launch01", "Play");
	}
	private void SetSortingLayer() {
		var bulletZ = bulletInstance.transform.position.z;
		// Past world z −10 the bullet moves to the sorting layer shared with targets.
		if (bulletZ < -10f) {
			bulletInstance.GetComponent<SpriteRenderer>().sortingLayerName = "BulletIdle";
		}else {
			bulletInstance.GetComponent<SpriteRenderer>().sortingLayerName = "BulletAndTarget";
		}
	}
	private void AddWindForce() {
		// Multiplying by 60 × deltaTime keeps the per-second push the same at any frame rate. The
		// torque opposes horizontal velocity, so sideways drift also spins the bullet.
		float windForceX = SingletonMonoBehaviour<WindManager>.Instance.windPower * 1.1f * 60f * Time.deltaTime;
		Vector3 windForceDestination = new Vector3(windForceX, 0f, 0f);
		bulletInstance.GetComponent<Rigidbody>().AddForce(windForceDestination);
		bulletInstance.GetComponent<Rigidbody>().AddTorque(new Vector3(0, 0, - bulletInstance.GetComponent<Rigidbody>().velocity.x));
	}
	private void MoveShadow() {
		if (!shadowInstance) return;
		// The shadow keeps the bullet's x and z, and its y rises from −1.1 by z / 8.
		shadowInstance.transform.localPosition = new Vector3(bulletInstance.transform.localPosition.x, -1.1f + bulletInstance.transform.localPosition.z / 8f, bulletInstance.transform.localPosition.z);
	}
	
	/// <summary>
	/// During fever a miss costs no life and the next round starts at once.
	/// </summary>
	public void StartFailureCoroutine() {
		if (SingletonMonoBehaviour<FeverManager>.Instance.IsFever()) {
			ReadyToLaunch();
		}else{
			StartCoroutine(Failure());
		}
	}
	/// <summary>
	/// The life is spent first, and IsAlive then decides between a combo-recover lottery with a new
	/// round and the result view; both branches pause around their wait.
	/// </summary>
	public IEnumerator Failure() {
		SingletonMonoBehaviour<UserStateManager>.Instance.DecrementLife();
		if (SingletonMonoBehaviour<UserStateManager>.Instance.IsAlive()) {
			//生きてる、余裕がある
			SingletonMonoBehaviour<PauseManager>.Instance.Pause();
			yield return StartCoroutine(SingletonMonoBehaviour<RewardChanceManager>.Instance.LotteryComboRecover());
			SingletonMonoBehaviour<PauseManager>.Instance.Restart();
			ReadyToLaunch();
		} else {
			//死んだ
			SingletonMonoBehaviour<PauseManager>.Instance.Pause();
			yield return StartCoroutine(DispResultView());
			SingletonMonoBehaviour<PauseManager>.Instance.Restart();
		}
    }

	/// <summary>
	/// True on the frame where the rounded Time.time / span increases. With a span of 2.5, going
	/// from 3.74 to 3.76 rounds 1 then 2, so cycles tick at 1.25, 3.75, 6.25 seconds and so on.
	/// </summary>
	private bool IsNextCycle(float resetSpan) {
		var count = Mathf.RoundToInt(Time.time / resetSpan);
		var countPreviousFrame = Mathf.RoundToInt((Time.time - Time.deltaTime) / resetSpan);
		return (count > countPreviousFrame);
	}
	/// <summary>
	/// Targets are built before the bullet because resetTargetAtRandom compares against
	/// nextBulletData, and the new target list is drawn before the new bullet because
	/// GetNextBulletData reads it.
	/// </summary>
	public void ReadyToLaunch() {
        arrowObj.transform.localEulerAngles = arrowStartEulerAngles;
		cursorObj.GetComponent<RectTransform>().anchoredPosition = cursorStartRectPosition;
		resetTargetAtRandom();
		nextTargetDataList = GetNextTargetData(targetNum);
		resetBulletAtRandom();
        nextBulletData = GetNextBulletData();

		nextImageObj.GetComponent<Image>().sprite = nextBulletData.mainImage;

        SingletonMonoBehaviour<FeverManager>.Instance.resetFeverChanceAtRandom();
		Boolean isTutorial = false;
        StartCoroutine(SingletonMonoBehaviour<WindManager>.Instance.resetWind(isTutorial));
		SingletonMonoBehaviour<TextManager>.Instance.ResetTips();
	}

	/// <summary>
	/// Each target's "ShadowTarget" child is re-parented under shadowTargetObj while keeping its
	/// world position. An appear sound plays for the last target that reacts to this round's bullet
	/// and carries one of three tags.
	/// </summary>
	private void resetTargetAtRandom() {
		DestroyChildObject(targetObj);
		DestroyChildObject(shadowTargetObj);
		string seNum = string.Empty;
        foreach (TargetDataStruct td in nextTargetDataList) {
			var instance = Instantiate(td.entity);
			instance.transform.SetParent(targetObj.transform, false);
			instance.name = td.name;
			var shadowTargetChildObj = instance.transform.FindChild("ShadowTarget").gameObject;
         	shadowTargetChildObj.name = td.name;
         	var lPos = shadowTargetChildObj.transform.position;
         	shadowTargetChildObj.transform.SetParent(shadowTargetObj.transform, false);
         	shadowTargetChildObj.transform.position = lPos;
			
			if (td.reactionItem != nextBulletData) continue;
			seNum = instance.tag == "Hikakin" ? "HikakinAppear" : instance.tag == "Gucci" ? "GucciAppear" : instance.tag == "Silkroad" ? "SilkAppear" : seNum;
		}
		if (seNum != string.Empty) {
			SingletonMonoBehaviour<AudioManager>.Instance.ControllSE(seNum, "Play");	
		}
	}

	/// <summary>
	/// The gauge speed scales by 1 + point / 850, so an 850-point bullet doubles it.
	/// </summary>
	private void resetBulletAtRandom() {
		DestroyChildObject(bulletObj);
		bulletInstance                      = Instantiate(nextBulletData.entity);
		bulletInstance.transform.SetParent(bulletObj.transform, false);
		bulletInstance.transform.localPosition = launchPadObj.transform.position;
		bulletInstance.name                 = nextBulletData.name;
		bulletStartScale                    = bulletInstance.transform.localScale;
		guageSpeedCorrected                 = guageSpeed * (1f + nextBulletData.point / 850f);
		
		shadowInstance                      = Instantiate(shadowBulletObj);
		shadowInstance.transform.SetParent(bulletObj.transform, false);
		shadowInstance.transform.localPosition  = launchPadObj.transform.position;
	}

    /// <summary>
    /// Targets whose reaction item has the same name as the bullet hop twice, 0.5 units high, over
    /// 0.5 seconds.
    /// </summary>
    private void JumpCutinChanceTarget() {
        foreach (Transform targetTransform in targetObj.transform) {
            if (targetTransform.tag == "ShadowTarget") continue;
            ItemDataStruct targetingItemData = SingletonMonoBehaviour<ItemManager>.Instance.getTargetDataByTagName(targetTransform.tag).reactionItem;
            if (targetingItemData.name != bulletInstance.name) continue;

            targetTransform.transform.DOLocalJump(targetTransform.transform.localPosition, 0.5f, 2, 0.5f).SetEase(Ease.Linear);
        }
    }

    /// <summary>
    /// Picks distinct random indices by rejection. The count is capped at the number of usable
    /// targets so the loop can end, and an empty pool returns an empty list.
    /// </summary>
    private List<TargetDataStruct> GetNextTargetData(int targetNum) {
        var calledList = new List<TargetDataStruct>();
		var targetDataArray = new List<TargetDataStruct>(SingletonMonoBehaviour<ItemManager>.Instance.getTargetDatasAtUseble());
		var calledTargetNumList = new List<int>();

		targetNum = targetNum < targetDataArray.Count ? targetNum : targetDataArray.Count;
		var i = 0;
		
		while (i < targetNum) {
			// Random.Range with integer arguments excludes the upper bound, so the index runs from
			// 0 to Count − 1.
			var targetIndex   = Mathf.FloorToInt(UnityEngine.Random.Range(0, targetDataArray.Count));
			
			if (calledTargetNumList.Contains(targetIndex)) continue;
			i++;
			
			calledTargetNumList.Add(targetIndex); //同じターゲットが出ない用
			calledList.Add(targetDataArray[targetIndex]);
		}

		return calledList;
    }

    private ItemDataStruct GetNextBulletData(){
		var isAdoptionFromTargetList = ratePrimarySelection >= UnityEngine.Random.Range(0, 100);
		var itemList = new List<ItemDataStruct>();
		
		if (isAdoptionFromTargetList) {
			foreach (var targetData in nextTargetDataList) {
				var itemData = targetData.reactionItem;
				if (itemData.canUse) {
					itemList.Add(itemData);
				}
			}
		}
		// Falls back to every usable item when the target-based draw was skipped or found no
		// usable item.
		itemList = itemList.Count == 0 ? SingletonMonoBehaviour<ItemManager>.Instance.getItemDatasAtUseble() : itemList;

		// ターゲットリストから抽出できなかった場合、使用済みアイテムリストから抽出
		var itemIndex     = Mathf.FloorToInt(UnityEngine.Random.Range(0, itemList.Count));
        return itemList[itemIndex];
    }
	
	/// <summary>
	/// Destroy is deferred to the end of the frame, so DetachChildren empties the parent at once
	/// and new children become its only children.
	/// </summary>
	public void DestroyChildObject(GameObject parentObj) {
		foreach (Transform child in parentObj.transform){
			Destroy(child.gameObject);
        }
        parentObj.transform.DetachChildren();
    }

    /// <summary>
    /// The stamp and buttons stay hidden until CalculateResult finishes; the high-score event may
    /// re-enable the stamp during it. The ad coroutine runs without being awaited.
    /// </summary>
    public IEnumerator DispResultView()
    {
		SingletonMonoBehaviour<AdfurikunManager>.Instance.showFooterBanner();
        canvasPlay.enabled = false;
        canvasResult.enabled = true;
		stampObj.GetComponent<Image>().enabled = false;
		resultBtnObj.SetActive(false);
		yield return StartCoroutine(SingletonMonoBehaviour<UserStateManager>.Instance.CalculateResult());

        //インタースティシャル広告の表示
        StartCoroutine(showIntersAdCoroutine());
		AlertUnlockIsAvailable();
		resultBtnObj.SetActive(true);

		if (!SingletonMonoBehaviour<StorageManager>.Instance.loadTutorialCompleted(StorageKeyName.TUTORIAL_RESULT_COMPLETED)) {
			StartCoroutine(this.ResultTutorial());
		}
    }

	/// <summary>
	/// Unlike the start tutorial, completion is saved only after both pages are dismissed.
	/// </summary>
	private IEnumerator ResultTutorial() {
		tutorialFinalScoreObj.SetActive(false);
		tutorialUnlockObj.SetActive(false);

		tutorialFinalScoreObj.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		while (!Input.GetMouseButtonDown(0)) { yield return null; }

		tutorialFinalScoreObj.SetActive(false);
		tutorialUnlockObj.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		while (!Input.GetMouseButtonDown(0)) { yield return null; }

		tutorialUnlockObj.SetActive(false);

		bool isComplete = true;
		SingletonMonoBehaviour<StorageManager>.Instance.saveTutorialCompleted(StorageKeyName.TUTORIAL_RESULT_COMPLETED, isComplete);
		
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// The test on each entry fails when no next locked entry exists, so the alert shows only if
	/// the saved points reach an existing price.
	/// </summary>
	private void AlertUnlockIsAvailable() {
		var totalPoint = SingletonMonoBehaviour<StorageManager>.Instance.loadTotalPoint();
		ItemDataStruct nextItem = SingletonMonoBehaviour<ItemManager>.Instance.getNextLockItemData();
		TargetDataStruct nextTarget = SingletonMonoBehaviour<ItemManager>.Instance.getNextLockTargetData();
		var canItemUnLock = (nextItem && totalPoint >= nextItem.price);
		var canTargetUnLock = (nextTarget && totalPoint >= nextTarget.price);
		if (canItemUnLock || canTargetUnLock) {
			alertUnlockObj.SetActive(true);
		}else{
			alertUnlockObj.SetActive(false);
		}
	}
	
	/// <summary>
	/// Runs from UserStateManager's high-score event, registered in Start.
	/// </summary>
	private void StampForhighScore() {
		SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Stamp", "Play");
		stampObj.GetComponent<Image>().enabled = true;
	}
	
    public void HiddenResultView()
    {
        canvasPlay.enabled = true;
		resultBtnObj.SetActive(false);
        canvasResult.enabled = false;
    }

    /// <summary>
    /// Starts a new run in the same scene with a fresh user state, without reloading.
    /// </summary>
    public void Retry()
    {
		//タップ音
		SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Tap02", "Play");
		HiddenResultView();
		
		//ゲームの最初からやり直すときの初期化
		SingletonMonoBehaviour<UserStateManager>.Instance.ResetAll();
		
		//GA、Retry
		GAUtility.logEventAtRetry();

		SingletonMonoBehaviour<AdfurikunManager>.Instance.hideFooterBanner();

		ReadyToLaunch();
	}

    public void GoToTitle()
    {
		if (isSceneTransition) return;
		isSceneTransition = true;

		//タップ音
		SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Tap02", "Play");
		//ゲームの最初からやり直すときの初期化
		SingletonMonoBehaviour<UserStateManager>.Instance.ResetAll();
		SceneManager.LoadSceneAsync("title_scene");
    }


    public void GotoUserCollectionScene()
    {
		if (isSceneTransition) return;
		isSceneTransition = true;

		//タップ音
		SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Tap02", "Play");

		SingletonMonoBehaviour<AdfurikunManager>.Instance.showFooterBanner();

		GAUtility.logEventAtUserCollection();

        SceneManager.LoadSceneAsync("user_collection_scene");
    }

	public void Tweet() {
		SingletonMonoBehaviour<TweetManager>.Instance.postFromResult(SingletonMonoBehaviour<UserStateManager>.Instance.resultFinalScore);
	}

    /// <summary>
    /// After the config JSON loads, an interstitial shows only when the time since the last one
    /// exceeds adinter_time2 seconds and a 1-in-adinter_step2 roll succeeds; a step of 3 means
    /// Random.Range(0, 3) == 0, a one-in-three chance. The show time is saved afterwards.
    /// </summary>
    private IEnumerator showIntersAdCoroutine()
    {
        IEnumerator ie = SingletonMonoBehaviour<AdfurikunManager>.Instance.asyncLoadjson();
        yield return StartCoroutine(ie);

        JsonData jd = (JsonData)ie.Current;

        DateTime adinterTime = SingletonMonoBehaviour<StorageManager>.Instance.loadAdinter2Time();
        DateTime nowTime     = DateTime.Now;
        TimeSpan elapsed     = nowTime - adinterTime;

        // The step2 > 0 check runs before the roll, so a zero step never shows an ad.
        if (elapsed > new TimeSpan(0, 0, jd.adinter_time2) && jd.adinter_step2 > 0 && UnityEngine.Random.Range(0, jd.adinter_step2) == 0)
        {
            yield return new WaitForSeconds(0.5f);
            SingletonMonoBehaviour<AdfurikunManager>.Instance.showAdfurikunIntersAd(0);
            // 広告表示する時刻を記憶
            SingletonMonoBehaviour<StorageManager>.Instance.saveAdinter2Time(System.DateTime.Now);
        }
    }
}
