/*
 * Runs the reward lotteries that offer a movie in exchange for restoring a lost combo or for
 * granting bonus points after a game. LotteryComboRecover and LotteryBonusPoint roll against
 * percentage rates and show a cut-in on the reward canvas. On a win they reveal a dialog and wait
 * on isFinishedRewardChance. The dialog buttons end that wait: the Cancel methods set the flag
 * directly, while the PlayMovie methods register an onMovieClose listener that sets it and then
 * restores orientation, volume and listeners. cutinInstance is shared by the cut-in, hide and
 * near-miss code.
 */
using UnityEngine;
using System.Collections;


public class RewardChanceManager : SingletonMonoBehaviour<RewardChanceManager>
{

    /// <summary>
    /// Its Canvas component is toggled instead of deactivating the object, and each cut-in is
    /// parented under its transform.
    /// </summary>
    public GameObject canvasRewardChanceObj;
    public GameObject cutinSuccessObj;
    public GameObject cutinNearMissObj;
    public GameObject comboRecoverSuccessObj;
    public GameObject bonusPointSuccessObj;
    public GameObject SkipBtnObj;

    /// <summary>
    /// Rates are percentages compared against an integer roll from 0 to 99. Each near-miss rate is
    /// stacked on its success rate, so success 10 and near-miss 20 give a 10% win and a 20% near
    /// miss.
    /// </summary>
    public float rateComboRecoverSuccess;
    public float rateComboRecoverNearMiss;
    public float rateBonusPointSuccess;
    public float rateBonusPointNearMiss;

    private GameObject cutinInstance;
    /// <summary>
    /// Cleared when a win dialog opens and set by the button and movie-close handlers;
    /// WaitForFinishRewardChance polls it.
    /// </summary>
    private bool isFinishedRewardChance;
    /// <summary>
    /// Guards the storage grant in PlayMovieBonusPoint so the points are saved once per bonus win.
    /// </summary>
    private bool isFinishedGrantPoint;

    void Start()
    {
    }

    // コンボ回復の抽選を行う
    public IEnumerator LotteryComboRecover()
    {
        // With no network or no prepared movie there is nothing to offer, so the combo is lost at
        // once, as on a plain miss.
        if (Application.internetReachability == NetworkReachability.NotReachable
            || ! SingletonMonoBehaviour<AdfurikunManager>.Instance.isPreparedMovieReward ())
        {
            SingletonMonoBehaviour<UserStateManager>.Instance.ResetComboCount();
            yield break;
        }
        int randomNum = Random.Range(0, 100);
        // Only combos above 5 qualify; a combo of 5 or less falls through to the reset at the end.
        if (SingletonMonoBehaviour<UserStateManager>.Instance.comboCount > 5)
        {
            bool isRewardSuccess = (rateComboRecoverSuccess > randomNum);
            if (isRewardSuccess)
            {
                // 抽選成功時
                isFinishedRewardChance = false;
                canvasRewardChanceObj.GetComponent<Canvas>().enabled = true;
                yield return StartCoroutine(DispAndWaitCutin(cutinSuccessObj));
                comboRecoverSuccessObj.SetActive(true);
                SingletonMonoBehaviour<TextManager>.Instance.UpdateRewardChanceText();
                // Blocks until a button handler sets the flag. The combo is left intact here: only
                // CancelMovieComboRecover resets it, and watching the movie keeps it.
                yield return StartCoroutine(WaitForFinishRewardChance());
                yield break;
            }
            bool isRewardNearMiss = (rateComboRecoverSuccess + rateComboRecoverNearMiss > randomNum);
            if (isRewardNearMiss)
            {
                // ニアミス抽選時
                canvasRewardChanceObj.GetComponent<Canvas>().enabled = true;
                // A near miss shows the other cut-in only as a tease, then hides it and loses the
                // combo like a normal miss.
                yield return StartCoroutine(DispAndWaitCutin(cutinNearMissObj));
                canvasRewardChanceObj.GetComponent<Canvas>().enabled = false;
                Destroy(cutinInstance);
                SingletonMonoBehaviour<UserStateManager>.Instance.ResetComboCount();
                yield break;
            }
        }
        SingletonMonoBehaviour<UserStateManager>.Instance.ResetComboCount();
        yield break;
    }

    // 抽選を行い当たる司令だったらカットインを表示させ、そのまま光メッセージのダイアログを表示させる
    public IEnumerator LotteryBonusPoint()
    {
        // Uses the same availability check as the combo lottery, but changes no state, so a
        // skipped lottery simply returns to CalculateResult.
        if (Application.internetReachability == NetworkReachability.NotReachable
            || ! SingletonMonoBehaviour<AdfurikunManager>.Instance.isPreparedMovieReward ())
        {
            yield break;
        }
        int randomNum = Random.Range(0, 100);
        bool isRewardSuccess = (rateBonusPointSuccess > randomNum);
        if (isRewardSuccess)
        {
            // 抽選成功時
            isFinishedRewardChance = false;
            // Re-arms the single storage grant for this win.
            isFinishedGrantPoint = false;
            canvasRewardChanceObj.GetComponent<Canvas>().enabled = true;
            yield return StartCoroutine(DispAndWaitCutin(cutinSuccessObj));
            bonusPointSuccessObj.SetActive(true);
            SingletonMonoBehaviour<TextManager>.Instance.UpdateRewardChanceText();
            yield return StartCoroutine(WaitForFinishRewardChance());
            yield break;
        }
        bool isRewardNearMiss = (rateBonusPointSuccess + rateBonusPointNearMiss > randomNum);
        if (isRewardNearMiss)
        {
            // ニアミス抽選時
            canvasRewardChanceObj.GetComponent<Canvas>().enabled = true;
            yield return StartCoroutine(DispAndWaitCutin(cutinNearMissObj));
            canvasRewardChanceObj.GetComponent<Canvas>().enabled = false;
            Destroy(cutinInstance);
            yield break;
        }
        yield break;
    }

    // 疑似抽選カットイン表示後、完了したらボタンを表示
    public IEnumerator DispAndWaitCutin(GameObject cutinObj)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Door", "Play");
        // Kept in the shared field so HiddenCanvasRewardChance or a near-miss path can destroy it
        // later.
        cutinInstance = Instantiate(cutinObj);
        cutinInstance.transform.SetParent(canvasRewardChanceObj.transform, false);
        // Sibling index 2 fixes its draw order among the canvas children, since later siblings
        // draw on top.
        cutinInstance.transform.SetSiblingIndex(2);
        bool isAnimationPlaying = true;
        while (isAnimationPlaying)
        {
            // A tap ends the wait early but leaves the cut-in on screen; it is removed later with
            // the canvas.
            if (Input.GetMouseButtonDown(0))
            {
                yield break;
            }
            // normalizedTime reaches 1 once the current state on layer 0 has played through, and
            // it is checked once per frame.
            isAnimationPlaying = (cutinInstance.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f);
            yield return null;
        }
    }

    /// <summary>
    /// Yields each frame until isFinishedRewardChance is true, which keeps the lotteries and their
    /// callers suspended while the dialog is open.
    /// </summary>
    public IEnumerator WaitForFinishRewardChance()
    {
        while (!isFinishedRewardChance)
        {
            yield return null;
        }
    }

    // コンボ回復の動画再生開始
    public void PlayMovieComboRecover()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Tap02", "Play");
        // The listener runs when the movie is closed. onFinish then removes every onMovieClose and
        // onMovieFinishedPlaying listener, so listeners do not pile up across plays.
        SingletonMonoBehaviour<AdfurikunManager>.Instance.onMovieClose.AddListener(delegate ()
        {
            HiddenCanvasRewardChance();
            isFinishedRewardChance = true;
            onFinish();
        });
        // Sound stays muted during the movie and is turned back on in onFinish.
        SingletonMonoBehaviour<AudioManager>.Instance.VolumeOff();
        SingletonMonoBehaviour<AdfurikunManager>.Instance.moviePlay();
    }

    // コンボ回復を拒否
    public void CancelMovieComboRecover()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Tap02", "Play");
        // Declining loses the combo.
        SingletonMonoBehaviour<UserStateManager>.Instance.ResetComboCount();
        HiddenCanvasRewardChance();
        isFinishedRewardChance = true;
    }

    // 采配追加の動画再生開始
    public void PlayMovieBonusPoint()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Tap02", "Play");
        // Read once so that the storage grant and the count-up after the movie use the same
        // amount.
        long addPoint = SingletonMonoBehaviour<UserStateManager>.Instance.getBonusPointByReward();
        SingletonMonoBehaviour<AdfurikunManager>.Instance.onMovieClose.AddListener(delegate () {
            StartCoroutine(AddBonusPoint(addPoint));
            onFinish();
        });
        SingletonMonoBehaviour<AudioManager>.Instance.VolumeOff();
        // 再生前にポイント付与処理
        if (!isFinishedGrantPoint)
        {
            long tmpTotalPoint = SingletonMonoBehaviour<StorageManager>.Instance.loadTotalPoint();
            long tmpLimitPoint = SingletonMonoBehaviour<UserStateManager>.Instance.limitPoint;
            // Caps the saved total at limitPoint without forming the sum first. With limit 1000,
            // total 900 and add 200, 800 < 900, so 1000 is saved; with total 500, 700 is saved.
            long finalRemainPoint = (tmpLimitPoint - addPoint < tmpTotalPoint ? tmpLimitPoint : tmpTotalPoint + addPoint);
            // 誤プレイアウトの際の考慮で再生前にストレージ保存
            SingletonMonoBehaviour<StorageManager>.Instance.saveTotalPoint(finalRemainPoint);
            isFinishedGrantPoint = true;
        }
        SingletonMonoBehaviour<AdfurikunManager>.Instance.moviePlay();
    }

    // 動画を閉じた後にポイントを加算表示する処理
    private IEnumerator AddBonusPoint(long addPoint)
    {
        // Hides the dialog first, then runs the count-up, which does not write storage because the
        // grant was already saved. Only after that does it release the waiting lottery.
        HiddenCanvasRewardChance();
        yield return StartCoroutine(SingletonMonoBehaviour<UserStateManager>.Instance.updateRemainPointForReward(addPoint));
        isFinishedRewardChance = true;
    }

    // 采配追加を拒否
    public void CancelMovieBonusPoint()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Tap02", "Play");
        // Declining grants nothing, so the saved total stays unchanged.
        HiddenCanvasRewardChance();
        isFinishedRewardChance = true;
    }

    // 再抽選の動画を見ない場合メッセージを非表示にする、もしくは
    // 動画再生終了時にメッセージを非表示にする
    public void HiddenCanvasRewardChance()
    {
        // Every path that closes the dialog calls this, so it turns off both success panels
        // whichever lottery opened them.
        Destroy(cutinInstance);
        canvasRewardChanceObj.GetComponent<Canvas>().enabled = false;
        comboRecoverSuccessObj.SetActive(false);
        bonusPointSuccessObj.SetActive(false);
    }

    private void onFinish()
    {
        // Forces portrait orientation again after the movie.
        Screen.orientation = ScreenOrientation.Portrait;
        SingletonMonoBehaviour<AudioManager>.Instance.VolumeOn();
        removeAllListener();
    }

    private void removeAllListener()
    {
        SingletonMonoBehaviour<AdfurikunManager>.Instance.onMovieFinishedPlaying.RemoveAllListeners();
        SingletonMonoBehaviour<AdfurikunManager>.Instance.onMovieClose.RemoveAllListeners();
    }
}
