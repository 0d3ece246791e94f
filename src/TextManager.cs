/*
 * Writes game values into UI Text components. Update refreshes the score, cut-in bonus, combo,
 * combo bonus, remaining points and stored high score every frame from UserStateManager and
 * StorageManager, so those fields need no explicit refresh calls. The other methods are called on
 * demand: the reward dialog text when a lottery is won, the result fields one step at a time by
 * UserStateManager's result sequence, the wind label from WindManager, and a tip or combo
 * milestone line from ResetTips.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManager : SingletonMonoBehaviour<TextManager>
{

    public Text scoreTextComp;
    public Text cutinBonusTextComp;
    public Text comboCountTextComp;
    public Text comboBonusTextComp;
    public Text windTextComp;
    public Text chokeTextComp;
    public Text comboRecoverTextComp;
    public Text bonusPointTextComp;
    public Text remainPointTextComp;
    public Text bestScoreTextComp;
    public Text resultScoreTextComp;
    public Text playCountTextComp;
    public Text finalScoreTextComp;
    public Text gotPointTextComp;

    /// <summary>
    /// Tip lines that ResetTips picks at random when the combo is not at a milestone.
    /// </summary>
    private string[]
    tipsList = new string[] {
        "投げるなキケン！先生とコンパス",
        "男子は消しゴムですぐ遊ぶ",
        "黒板消しを女子に投げると？",
        "人体模型は服が欲しいらしい",
        "モナリザはギャルに憧れている",
        "オー！バリカン！カミソリ！ハラキリ！",
        "お相撲さんとお○さん",
        "カジキマグロは女好き",
        "トゲが刺さって喜ぶ人なんているの…？",
        "カットインボーナスはゲームオーバーまで続くよ！",
        "バケツ以外にも当たるものが…",
        "人体模型も筋トレするらしい",
        "留学生が進化すると…",
        "カットインを見ると進化できるぞ",
        "明日は明日の風が吹く",
        "カットインボーナスはミスしても続くよ！",
        "校長先生を指ささない",
        "五里柴木先生は見た目のわりに優しい",
        "廊下を走るとシバかれる"
    };

    void Start()
    {
    }

    void Update()
    {
        // Polls every frame instead of reacting to changes, so the high score is read from storage
        // on every frame as well.
        UpdateUserStateText();
    }

    private void UpdateUserStateText()
    {
        long iScore = SingletonMonoBehaviour<UserStateManager>.Instance.score;
        // F0 on a long gives digits with no group separators, so 1234567 shows as 1234567, unlike
        // the #,##0 format used for points and the high score below.
        string strScore = iScore.ToString("F0");
        scoreTextComp.text = strScore;
        float fCutinBonus = SingletonMonoBehaviour<UserStateManager>.Instance.cutinBonus;
        // Two decimals with a × prefix: a bonus of 1.5 shows as ×1.50.
        string strCutinBonus = "×" + fCutinBonus.ToString("F2");
        cutinBonusTextComp.text = strCutinBonus;
        int iComboCount = SingletonMonoBehaviour<UserStateManager>.Instance.comboCount;
        string strComboCount = iComboCount.ToString("F0");
        comboCountTextComp.text = strComboCount;
        float fComboBonus = SingletonMonoBehaviour<UserStateManager>.Instance.getComboBonus();
        // One decimal for the combo multiplier: 10 shows as ×10.0.
        string strComboBonus = "×" + fComboBonus.ToString("F1");
        comboBonusTextComp.text = strComboBonus;
        long iRemainPoint = SingletonMonoBehaviour<UserStateManager>.Instance.resultRemainPoint;
        // Positive values get separators and a P suffix, so 1234 shows as 1,234P; zero or a
        // negative value shows 0P.
        string strRemainPoint = (iRemainPoint > 0) ? "" + string.Format("{0:#,##0}", iRemainPoint) + "P" : "0P";
        remainPointTextComp.text = strRemainPoint;
        long iHighscore = SingletonMonoBehaviour<StorageManager>.Instance.loadHighscore();
        string strHighscore = (iHighscore > 0) ?"" + string.Format("{0:#,##0}", iHighscore) : "0";
        bestScoreTextComp.text = strHighscore;
    }

    /// <summary>
    /// Fills both reward dialogs at once from current values. RewardChanceManager calls it in the
    /// same frame it activates the win panel, so the shown combo and point amount match the values
    /// at that moment.
    /// </summary>
    public void UpdateRewardChanceText()
    {
        // コンボ回復の再抽選
        int comboCount = SingletonMonoBehaviour<UserStateManager>.Instance.comboCount;
        string strComboRecover = "コラッ、モノを投げるな！\n・・・ん？なんだ"
            + comboCount + "コンボもいったのか・・・チッ、仕方ねえな\n動画を見たらコンボを元に戻してやろう\n";
        comboRecoverTextComp.text = strComboRecover;
        // 采配追加の再抽選
        long bonusPointByReward = SingletonMonoBehaviour<UserStateManager>.Instance.getBonusPointByReward();
        string strBonusPoint = "なんだ、終わりか？\n動画を見たら" + bonusPointByReward + "ポイントをやろう\nどうだ？ん？";
        bonusPointTextComp.text = strBonusPoint;
    }

    public void UpdateWindText(string message, Color32 textColor)
    {
        windTextComp.GetComponent<Text>().text = message;
        windTextComp.GetComponent<Text>().color = textColor;
    }

    public void ResetResultText()
    {
        string blankValue = string.Empty;
        resultScoreTextComp.text = blankValue;
        playCountTextComp.text = blankValue;
        finalScoreTextComp.text = blankValue;
        gotPointTextComp.text = blankValue;
    }

    /// <summary>
    /// Keys are Score, PlayCount, FinalScore and GotPoint, and any other value changes nothing.
    /// Each case reads its result field from UserStateManager at call time, so callers must set the
    /// field first.
    /// </summary>
    public void UpdateResultText(string type)
    {
        switch (type)
        {
            case "Score":
                long resultScore = SingletonMonoBehaviour<UserStateManager>.Instance.resultScore;
                string strResultScore = string.Format("{0:#,##0}", resultScore);
                resultScoreTextComp.text = strResultScore;
                break;
            case "PlayCount":
                int resultPlayCount = SingletonMonoBehaviour<UserStateManager>.Instance.resultPlayCount;
                float playCountBonus = SingletonMonoBehaviour<UserStateManager>.Instance.getPlayCountBonus();
                // The bonus float uses default formatting: 12 plays with a bonus of 1.12 show as
                // 12回(×1.12).
                string strPlayCount = string.Format("{0:#,##0}", resultPlayCount) + "回("
                    + "×" + playCountBonus + ")";
                playCountTextComp.text = strPlayCount;
                break;
            case "FinalScore":
                long resultFinalScore = SingletonMonoBehaviour<UserStateManager>.Instance.resultFinalScore;
                string strResultFinalScore = string.Format("{0:#,##0}", resultFinalScore);
                finalScoreTextComp.text = strResultFinalScore;
                break;
            case "GotPoint":
                long resultGotPoint = SingletonMonoBehaviour<UserStateManager>.Instance.resultGotPoint;
                string strResultGotPoint = string.Format("{0:#,##0}", resultGotPoint);
                gotPointTextComp.text = strResultGotPoint;
                break;
            default:
                break;
        }
    }

    public void ResetTips()
    {
        // During fever the current line is left as it is.
        if (SingletonMonoBehaviour<FeverManager>.Instance.IsFever())
        {
            return;
        }
        // With int arguments Random.Range excludes the upper bound, so the index runs from 0 to
        // Length−1, and the floor changes nothing.
        int randomNum = Mathf.FloorToInt(Random.Range(0, tipsList.Length));
        int comboCount = SingletonMonoBehaviour<UserStateManager>.Instance.comboCount;
        string message = string.Empty;
        // Exact multiples of ten up to 100 show a yellow rich-text milestone line instead of a
        // tip. Any other count, including 0, shows the random tip.
        if (comboCount == 10)
        {
            message = "<color=yellow>10コンボ！風は時々変わるから気を付けて</color>";
        }
        else if (comboCount == 20)
        {
            message = "<color=yellow>20コンボ！ここからが真の戦い</color>";
        }
        else if (comboCount == 30)
        {
            message = "<color=yellow>30コンボ！まだまだ先を目指そう！</color>";
        }
        else if (comboCount == 40)
        {
            message = "<color=yellow>40コンボ！たくさんプレイしてくれてありがとう</color>";
        }
        else if (comboCount == 50)
        {
            message = "<color=yellow>50コンボ！やっと半分！</color>";
        }
        else if (comboCount == 60)
        {
            message = "<color=yellow>60コンボ！・・・何回くらいプレイしたの？</color>";
        }
        else if (comboCount == 70)
        {
            message = "<color=yellow>70コンボ！・・・宿題はちゃんとやったの？</color>";
        }
        else if (comboCount == 80)
        {
            message = "<color=yellow>80コンボ！・・・ヒマなの？</color>";
        }
        else if (comboCount == 90)
        {
            message = "<color=yellow>90コンボ！ここまで来たら最後までいこう！</color>";
        }
        else if (comboCount == 100)
        {
            message = "<color=yellow>100コンボ！おめでとう！参りました！</color>";
        }
        else
        {
            message = tipsList[randomNum];
        }
        chokeTextComp.text = message;
    }

}
