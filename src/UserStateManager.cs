/*
 * Holds the state of a run and of its result screen as public fields that other managers read and
 * write directly. Score, cut-in bonus and point gains are applied by coroutines that count the
 * shown value up in steps, can be skipped with a tap, and finish by assigning the exact target.
 * CalculateResult drives the end of a run in order: snapshot the score, increment and save the
 * play count, apply the play-count bonus and report, add and save points, update the high score,
 * then await the bonus-point lottery. Fever suspends combo resets and life loss.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UserStateManager : SingletonMonoBehaviour<UserStateManager>
{

    public GameObject addScoreTextObj;
    public GameObject addBonusTextObj;
    public long score;
    public int comboCount;
    public float comboBonus;
    public float cutinBonus;
    public int restLife;
    public long resultScore;
    public int resultPlayCount;
    public long resultFinalScore;
    public long resultGotPoint;
    public long resultRemainPoint;
    public GameObject comboFeedObj;
    public UnityEngine.Events.UnityEvent updateHighScoreEvent;
    /// <summary>
    /// Caps: the combo stops at 100, the cut-in bonus at 9999 and the play-count bonus at 999.
    /// limitScore and limitFinalScore bound scores, and limitPoint bounds the saved point total.
    /// </summary>
    private int limitComboCount = 100;
    private float limitCutinBonus = 9999f;
    private float limitPlayCountBonus = 999f;
    private long limitScore = 999999999999999995;
    private long limitFinalScore = 999999999999999995;
    public long limitPoint = 999999999999999999;

    void Start()
    {
    }

    void Update()
    {
    }

    public float getComboBonus()
    {
        return comboBonus;
    }

    public void ResetAll()
    {
        ResetScore();
        ResetComboCount();
        ResetCutinBonus();
        ResetRestLife();
    }

    public void ResetScore()
    {
        score = 0;
    }

    /// <summary>
    /// Multiplies by the floored total bonus and the fever bonus, then floors and caps the result:
    /// 100 points at a total of 2.5 and a fever bonus of 1 give 250.
    /// </summary>
    public long getPointWithBonus(long point)
    {
        float feverBonus = SingletonMonoBehaviour<FeverManager>.Instance.getFeverBonus();
        long resultPoint = (long)Mathf.Floor(point * getTotalBonusRate() * feverBonus);
        resultPoint = (long)Mathf.Min(resultPoint, limitScore);
        return resultPoint;
    }

    /// <summary>
    /// A zero gain returns before moving the text or playing the roll sound.
    /// </summary>
    public IEnumerator AddScore(long scoreForAdd)
    {
        if (scoreForAdd == 0)
        {
            yield break;
        }
        // The target is fixed and clamped first, so the loop below only drives the display and the
        // final assignment lands exactly on it.
        long scoreAfter = score + scoreForAdd;
        scoreAfter = (long)Mathf.Min(scoreAfter, limitScore);

        // カットイン画面スコア移動
        SingletonMonoBehaviour<CutinManager>.Instance.moveScoreAndBonusText();

        // ScoreからtargetScoreまでを数値アニメーションしていく
        // durationはDOTweenのdurationと合わせておく
        float duration = 0.5f;
        // 数値アニメーションのタイミングごとの間隔
        float timeSpan = 0.01f;
        // アニメーション高速化のため1回あたりの加点
        long modNumSpan = (long)Mathf.Ceil(scoreForAdd / (duration / timeSpan));
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("RollCount", "Play");

        // Each tick adds one step, which is the gain spread over 0.5/0.01 = 50 ticks and rounded
        // up, so 1234 gives 25. The loop stops once the remainder is no more than a step, or on a
        // tap.
        bool isPlayingRollCount = true;
        while (isPlayingRollCount)
        {
            // timeSpanで数値をアップデートしていく
            yield return new WaitForSeconds(timeSpan);
            score += modNumSpan;
            scoreForAdd -= modNumSpan;
            isPlayingRollCount = (scoreForAdd > modNumSpan);
            if (Input.GetMouseButtonDown(0))
            {
                isPlayingRollCount = false;
            }
        }
        score = scoreAfter;
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("RollCount", "Stop");
    }

    public void ResetCutinBonus()
    {
        cutinBonus = 1.00f;
    }

    public IEnumerator AddCutinBonus(float bonusRateForAdd)
    {
        // A factor of exactly 1 leaves the bonus unchanged, so the animation is skipped.
        if (bonusRateForAdd == 1)
        {
            yield break;
        }
        // 小数点2桁以下切り捨て
        float cutinBonusAfter = Mathf.Floor((cutinBonus) * bonusRateForAdd * 100) / 100;
        // Example: 1.50 × 1.2 gives 1.80 after flooring to two decimals, and that is then capped
        // at limitCutinBonus.
        cutinBonusAfter = Mathf.Min(cutinBonusAfter, limitCutinBonus);

        float diffBonusRate = cutinBonusAfter - cutinBonus;

        // カットイン画面ボーナス移動
        SingletonMonoBehaviour<CutinManager>.Instance.moveScoreAndBonusText();

        // 数値アニメーション
        float duration = 0.5f;
        float timeSpan = 0.01f;

        // The step is in hundredths over 50 ticks, rounded up: a difference of 0.30 gives
        // ceil(30/50)/100 = 0.01 per tick.
        float modNumSpan = Mathf.Ceil(diffBonusRate * 100 / (duration / timeSpan)) / 100;
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("RollCount", "Play");

        bool isPlayingRollCount = true;
        while (isPlayingRollCount)
        {
            yield return new WaitForSeconds(timeSpan);
            cutinBonus += modNumSpan;
            diffBonusRate -= modNumSpan;
            isPlayingRollCount = (diffBonusRate > modNumSpan);
            if (Input.GetMouseButtonDown(0))
            {
                isPlayingRollCount = false;
            }
        }
        // Snaps to the exact target after the count-up ends or is skipped by a tap.
        cutinBonus = cutinBonusAfter;
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("RollCount", "Stop");
    }

    public void ResetComboCount()
    {
        // In fever a miss keeps the combo and its bonus.
        if (!SingletonMonoBehaviour<FeverManager>.Instance.IsFever())
        {
            comboFeedObj.SetActive(false);
            comboCount = 0;
            comboBonus = 1.0f;
        }
    }

    public void IncrementComboCount()
    {
        comboFeedObj.SetActive(true);
        // Below the cap the new count's increment is added. Going from 9 to 10 adds 2, and combos
        // 1–9 add 1 each, so the bonus is 10 after nine combos from a reset value of 1. At the cap
        // the count stays 100 and the bonus stops growing.
        if (comboCount < limitComboCount)
        {
            comboFeedObj.transform.DOShakeScale(1.0f, 1.0f, 10, 45);
            comboCount++;
            float addComboBonus = GetAddComboBonus(comboCount);
            comboBonus += addComboBonus;
        }
        else
        {
            comboCount = limitComboCount;
        }
    }


    /// <summary>
    /// コンボ数に応じた加算ボーナス値を返す
    /// 10, 20, 30, 40, 50, 60, 70, 80, 90, 100でコンボ欄を増やし、倍率を上げる
    /// </summary>
    private float GetAddComboBonus(int comboNum)
    {
        // Bands of ten. Only the count of exactly 100 reaches the 250 branch, since
        // IncrementComboCount never passes a higher count.
        float addComboBonus = 
            (comboNum < 10) ? 1 :
            (comboNum < 20) ? 2 :
            (comboNum < 30) ? 5 :
            (comboNum < 40) ? 7 :
            (comboNum < 50) ? 10 :
            (comboNum < 60) ? 20 :
            (comboNum < 70) ? 50 :
            (comboNum < 80) ? 80 :
            (comboNum < 90) ? 100 :
            (comboNum < 100) ? 200 : 250;
        return addComboBonus;
    }

    public float getTotalBonusRate()
    {
        // Floors to two decimals: a cut-in bonus of 1.25 and a combo bonus of 3 give 3.75.
        float totalBonus = Mathf.Floor(cutinBonus * getComboBonus() * 100) / 100;
        return totalBonus;
    }

    public void ResetRestLife()
    {
        restLife = 3;
    }

    public void DecrementLife()
    {
        // Lives are not lost during fever.
        if (!SingletonMonoBehaviour<FeverManager>.Instance.IsFever())
        {
            restLife -= 1;
        }
    }

    public bool IsAlive()
    {
        // ライフが0の時にゲームオーバー
        return (restLife > 0) ? true : false;
    }

    /// <summary>
    /// プレイ回数に応じたボーナスを返す
    /// </summary>
    public float getPlayCountBonus()
    {
        int playCount = SingletonMonoBehaviour<StorageManager>.Instance.loadPlayCount();
        // One percent per stored play: 50 plays give 1.5, and the 999 cap is reached at 99800
        // plays.
        float bonus = 1f + ((float)playCount / 100);
        return Mathf.Min(bonus, limitPlayCountBonus);
    }

    /// <summary>
    /// 獲得ポイントを計算する際に、最終スコアの10分の1の値を返す
    /// </summary>
    public long GetGotPoint()
    {
        // resultFinalScore/10 is long division, so the floor is already applied, e.g. 12345 gives
        // 1234, and no float rounding touches large scores.
        return resultFinalScore/10;
    }

    /// <summary>
    /// 動画視聴の報酬として付与するボーナスポイントを返す
    /// </summary>
    public long getBonusPointByReward()
    {
        int playCount = SingletonMonoBehaviour<StorageManager>.Instance.loadPlayCount();
        // The reward grows by 500 per stored play on top of 2500, so 10 plays give 7500.
        // CalculateResult saves the incremented play count before the lottery runs, so the current
        // game is counted.
        long baseValue = 500;
        // プレイ回数に応じた値にする（+2500ポイントをオプションで付与）
        return baseValue * playCount + 2500;
    }

    /// <summary>
    /// ゲームの結果を順番にアップデートし、結果表示を行う関数
    /// </summary>
    public IEnumerator CalculateResult()
    {
        // Loads the stored point total into resultRemainPoint and clears the result texts before
        // the timed steps start.
        ResetResultData();

        yield return new WaitForSeconds(0.5f);
        // 獲得スコア
        resultScore = score;
        SingletonMonoBehaviour<TextManager>.Instance.UpdateResultText("Score");
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Drum", "Play");

        yield return new WaitForSeconds(0.5f);
        // プレイ回数
        resultPlayCount = SingletonMonoBehaviour<StorageManager>.Instance.loadPlayCount() + 1;
        // The incremented count is saved before the final-score step, so getPlayCountBonus there
        // already includes this game.
        SingletonMonoBehaviour<StorageManager>.Instance.savePlayCount(resultPlayCount);
        SingletonMonoBehaviour<TextManager>.Instance.UpdateResultText("PlayCount");
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Drum", "Play");

        // The final score compares against limitFinalScore divided by the bonus, so an over-cap
        // product is never formed. Below the cap, a score of 1000 with a bonus of 1.05 gives 1050.
        yield return new WaitForSeconds(0.5f);
        // 最終スコア
        resultFinalScore = (resultScore > limitFinalScore/getPlayCountBonus()) ? limitFinalScore : (long)Mathf.Floor(resultScore * getPlayCountBonus());
        SingletonMonoBehaviour<TextManager>.Instance.UpdateResultText("FinalScore");
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Drum", "Play");
        // Reports the final score to the leaderboard before any points are added.
        ReportScore(resultFinalScore);

        yield return new WaitForSeconds(0.5f);
        // 獲得ポイント加算
        yield return StartCoroutine(updateRemainPoint(GetGotPoint()));
        SingletonMonoBehaviour<TextManager>.Instance.UpdateResultText("GotPoint");

        yield return new WaitForSeconds(0.5f);
        // Compared once the final score is known. The stored high score is overwritten before the
        // event fires half a second later.
        if (resultFinalScore > SingletonMonoBehaviour<StorageManager>.Instance.loadHighscore())
        {
            // ハイスコア更新時
            SingletonMonoBehaviour<StorageManager>.Instance.saveHighscore(resultFinalScore);
            yield return new WaitForSeconds(0.5f);
            updateHighScoreEvent.Invoke();
        }
        yield return new WaitForSeconds(0.5f);
        // The sequence ends only when the bonus lottery returns, which on a win means after the
        // dialog is closed.
        yield return StartCoroutine(SingletonMonoBehaviour<RewardChanceManager>.Instance.LotteryBonusPoint());
    }

    public IEnumerator updateRemainPoint(long addPoint)
    {
        // 加点分が0の場合はスキップ
        if (addPoint == 0)
        {
            yield break;
        }

        // 獲得前待機
        yield return new WaitForSeconds(0.5f);
        // 取得予定値を設定（上限超えてる場合は不足分のみを表示）
        long diffFromLimit = limitPoint - resultRemainPoint;
        // Clamps the gain to the room left below limitPoint, so the remaining points plus the gain
        // stop at that limit.
        resultGotPoint = (addPoint < diffFromLimit) ? addPoint : diffFromLimit;
        SingletonMonoBehaviour<TextManager>.Instance.UpdateResultText("GotPoint");

        // 表示待機
        yield return new WaitForSeconds(0.5f);
        // 実際に加点後のポイント
        long finalRemainPoint = resultRemainPoint + resultGotPoint;
        // 加点後のポイントを保存
        SingletonMonoBehaviour<StorageManager>.Instance.saveTotalPoint(finalRemainPoint);

        // ポイントカウント数値アニメーション ////////////////////////////////////

        // durationはDOTweenのdurationと合わせておく
        float duration = 1.0f;
        // 数値アニメーションのタイミングごとの間隔
        float timeSpan = 0.01f;
        // 1回あたりの加点
        long modNumSpan = (long)Mathf.Ceil(resultGotPoint / (duration / timeSpan));
        // Storage is written before the count-up, so skipping it with a tap still leaves the full
        // total saved. The step is the gain over 100 ticks, rounded up, so 105 gives 2 per tick.
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("RollCount", "Play");

        bool isPlayingRollCount = true;
        while (isPlayingRollCount)
        {
            // timeSpanで数値をアップデートしていく
            yield return new WaitForSeconds(timeSpan);
            resultRemainPoint += modNumSpan;
            resultGotPoint -= modNumSpan;
            SingletonMonoBehaviour<TextManager>.Instance.UpdateResultText("GotPoint");
            isPlayingRollCount = (resultGotPoint > modNumSpan);
            if (Input.GetMouseButtonDown(0))
            {
                isPlayingRollCount = false;
            }
        }
        // Snaps to the saved total and clears the pending gain before the last text refresh.
        resultRemainPoint = finalRemainPoint;
        resultGotPoint = 0;
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("RollCount", "Stop");
        SingletonMonoBehaviour<TextManager>.Instance.UpdateResultText("GotPoint");
    }

    /// <summary>
    /// Runs the same count-up as updateRemainPoint but writes no storage, because
    /// PlayMovieBonusPoint saves the granted total before the movie plays.
    /// </summary>
    public IEnumerator updateRemainPointForReward(long addPoint)
    {
        // 加点分が0の場合はスキップ
        if (addPoint == 0)
        {
            yield break;
        }

        // 獲得前待機
        yield return new WaitForSeconds(0.5f);
        // 取得予定値を設定（上限超えてる場合は不足分のみを表示）
        long diffFromLimit = limitPoint - resultRemainPoint;
        resultGotPoint = (addPoint < diffFromLimit) ? addPoint : diffFromLimit;
        SingletonMonoBehaviour<TextManager>.Instance.UpdateResultText("GotPoint");

        // 表示待機
        yield return new WaitForSeconds(0.5f);
        // 実際に加点後のポイント
        long finalRemainPoint = resultRemainPoint + resultGotPoint;

        // ポイントカウント数値アニメーション ////////////////////////////////////

        // durationはDOTweenのdurationと合わせておく
        float duration = 1.0f;
        // 数値アニメーションのタイミングごとの間隔
        float timeSpan = 0.01f;
        // 1回あたりの加点
        long modNumSpan = (long)Mathf.Ceil(resultGotPoint / (duration / timeSpan));
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("RollCount", "Play");

        bool isPlayingRollCount = true;
        while (isPlayingRollCount)
        {
            // timeSpanで数値をアップデートしていく
            yield return new WaitForSeconds(timeSpan);
            resultRemainPoint += modNumSpan;
            resultGotPoint -= modNumSpan;
            SingletonMonoBehaviour<TextManager>.Instance.UpdateResultText("GotPoint");
            isPlayingRollCount = (resultGotPoint > modNumSpan);
            if (Input.GetMouseButtonDown(0))
            {
                isPlayingRollCount = false;
            }
        }
        resultRemainPoint = finalRemainPoint;
        resultGotPoint = 0;
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("RollCount", "Stop");
        SingletonMonoBehaviour<TextManager>.Instance.UpdateResultText("GotPoint");
    }

    private void ResetResultData()
    {
        resultScore = 0;
        resultPlayCount = 0;
        resultFinalScore = 0;
        resultGotPoint = 0;
        // Starts from the stored total so that the count-up adds onto the points already saved.
        resultRemainPoint = SingletonMonoBehaviour<StorageManager>.Instance.loadTotalPoint();
        SingletonMonoBehaviour<TextManager>.Instance.ResetResultText();
    }

    private void ReportScore(long _score)
    {
        // The callback ignores the success flag.
        Social.ReportScore(_score, GPGSIds.leaderboard_high_score, success => {
        });
    }

}
