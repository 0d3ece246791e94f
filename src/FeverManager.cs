/*
 * Runs fever time. IsFever is true while feverStartTime is nonzero, and getFeverBonus returns the
 * fever rate then. resetFeverChanceAtRandom rolls a chance and shows the TV button.
 * DispFeverChance pauses and opens the offer canvas. PlayMovieFeverChance plays a reward movie,
 * and closing it starts FeverFlow. FeverFlow runs the start countdown, which sets feverStartTime.
 * It then waits until 4.5 s remain, plays the end countdown and clears feverStartTime.
 */
using UnityEngine;
using System.Collections;

public class FeverManager : SingletonMonoBehaviour<FeverManager> {

	public GameObject tvChanceObj;
	public GameObject tvFeverObj;
	public GameObject btnTvObj;
	public GameObject feverObj;
	public GameObject canvasFeverChanceObj;
	public GameObject feverCountStartObj;
	public GameObject feverTextStartObj;
	public GameObject feverCountEndObj;
	public GameObject feverTextEndObj;
	public Canvas tipsCanvas;
	public bool isFeverChanceAvailable; // フィーバーチをアンスロックしたかどうか
	public bool isFeverChance; // フィーバーチが抽選されたかどうか
	/// <summary>
	/// Percentage compared with an integer roll from 0 to 99. A rate of 30 succeeds on rolls 0–30,
	/// which is 31 of 100 values.
	/// </summary>
	public float feverChanceRate;
	public float feverDuration;
	/// <summary>
	/// Time.time when fever began, set after the start countdown. Zero means no fever.
	/// </summary>
	public float feverStartTime;
	public float feverBonusRate;

	private Animator countAnime;

	void Start()
	{
	}

	void Update()
	{
	}

	public bool IsFever() {
		return feverStartTime == 0 ? false : true;
	}

	public float getFeverBonus() {
		return IsFever() ? feverBonusRate : 1f;
	}
	
	public void resetFeverChanceAtRandom() {
		// No chance is rolled during fever. The chance is also forced off when offline or when no
		// reward movie is prepared.
		isFeverChance = !IsFever() && this.feverChanceRate >= Random.Range(0, 100);
        // オフラインならフィーバータイムを無効にする
		if (Application.internetReachability == NetworkReachability.NotReachable
            || !AdfurikunManager.Instance.isPreparedMovieReward()) {
			isFeverChance = false;
		}
		this.tvChanceObj.SetActive(isFeverChance);
		this.btnTvObj.SetActive(isFeverChance);
		if (isFeverChance) {
			AudioManager.Instance.ControllSE("Chime", "Play");
		}
	}

	public void DispFeverChance(){
		if (!this.isFeverChanceAvailable) {
			return;
		}
		AudioManager.Instance.ControllSE("Tap01", "Play");
		PauseManager.Instance.Pause();
		this.canvasFeverChanceObj.GetComponent<Canvas> ().enabled = true;
	}

	public void PlayMovieFeverChance(){
		AudioManager.Instance.ControllSE("Tap02", "Play");

		// onFinish removes this listener, along with every other listener on both movie events, so
		// each close starts FeverFlow once.
		AdfurikunManager.Instance.onMovieClose.AddListener(() => {
			StartCoroutine(FeverFlow());
			this.canvasFeverChanceObj.GetComponent<Canvas>().enabled = false;
			onFinish();
			return;
		});

		// Sound is muted for the movie and turned back on in onFinish.
		AudioManager.Instance.VolumeOff();
		AdfurikunManager.Instance.moviePlay();
	}
	
	public void HiddenCanvasFeverChance(){
		AudioManager.Instance.ControllSE("Tap02", "Play");
		PauseManager.Instance.Restart();
		this.canvasFeverChanceObj.GetComponent<Canvas> ().enabled = false;
	}

	IEnumerator FeverFlow(){
		this.tvChanceObj.SetActive(false);
		this.tvFeverObj.SetActive(true);
		this.feverObj.SetActive(true);
		this.tipsCanvas.enabled = false;
		// Also plays the Tap02 sound and restarts the pause set by DispFeverChance.
		HiddenCanvasFeverChance();
		yield return StartCoroutine(CountForStart());
		// Starts at the full duration so the loop is entered, then is recomputed each frame. For
		// example, with start 100 and duration 20 the loop exits once Time.time reaches 115.5.
		float feverRestTime = this.feverDuration;
		while (feverRestTime > 4.5) {
			feverRestTime = this.feverStartTime + this.feverDuration - Time.time;
			yield return null;
		}
		yield return StartCoroutine(CountForEnd());
		this.feverCountEndObj.SetActive(false);
		this.tvFeverObj.SetActive(false);
		this.feverObj.SetActive(false);
		this.feverStartTime = 0;
		this.tipsCanvas.enabled = true;
		AudioManager.Instance.PlayBGM("Normal");
	}

	IEnumerator CountForStart(){
		PauseManager.Instance.Pause();
		this.feverCountStartObj.SetActive(true);
		AudioManager.Instance.ControllSE("CountDown", "Play");
		// Waits until the animator's first state has played once through, that is, normalizedTime
		// reaches 1.
		while (feverCountStartObj.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).normalizedTime < 1.0f) {
			yield return null;
		}
		this.feverCountStartObj.SetActive(false);
		PauseManager.Instance.Restart();
		AudioManager.Instance.PlayBGM("Fever");
		// Fever and its bonus begin only after the countdown, so the countdown does not use up
		// feverDuration.
		this.feverStartTime = Time.time;
		this.feverTextStartObj.SetActive(true);
		while (feverTextStartObj.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).normalizedTime < 1.0f) {
			yield return null;
		}
		this.feverTextStartObj.SetActive(false);
	}

	IEnumerator CountForEnd(){
		this.feverCountEndObj.SetActive(true);
		while (feverCountEndObj.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).normalizedTime < 1.0f) {
			yield return null;
		}
		this.feverCountEndObj.SetActive(false);
		// The game pauses for the end text while feverStartTime is still set; FeverFlow clears it
		// afterwards.
		PauseManager.Instance.Pause();
		this.feverTextEndObj.SetActive(true);
		while (feverTextEndObj.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).normalizedTime < 1.0f) {
			yield return null;
		}
		this.feverTextEndObj.SetActive(false);
		PauseManager.Instance.Restart();
	}

	// イベント登録解除・再生終了時および閉じた際の処理
	void onFinish() {
		// スクリーン方向をポートレートにしておかないと2回目以降の再生でレスポンスが動画再生時の方向（landscapeか否か）に引きずられる
		Screen.orientation = ScreenOrientation.Portrait;
		AudioManager.Instance.VolumeOn();
		removeAllListener();
	}
	
	void removeAllListener(){
		AdfurikunManager.Instance.onMovieFinishedPlaying.RemoveAllListeners();
		AdfurikunManager.Instance.onMovieClose.RemoveAllListeners();
	}
}
