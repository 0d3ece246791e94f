/*
 * A singleton that owns the collection screen's texts. Callers fill the public disp fields, then
 * call one of the Update methods to write them into the matching Text objects. A coroutine started
 * in Start refreshes the point total every 1.5 s. It also rebuilds the unlock alert from the two
 * availability dictionaries, which DataLoader instances write on their own polls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UCTextManager : SingletonMonoBehaviour<UCTextManager> {

    // ********** Obj **********
    // key
    public GameObject remainPointTextObj;
    public GameObject alertUnlockTextObj;

	// detail
    public GameObject detailIdObj;
    public GameObject detailLabelObj;
    public GameObject detailDataObj;
    public GameObject detailDescriptionObj;
	
	// cutin
    public GameObject cutinIdObj;
    public GameObject cutinLabelObj;
    public GameObject cutinDescriptionObj;
		
	// unlock
    public GameObject unlockTopicObj;
    public GameObject unlockMessageObj;
		
	// evolution
    public GameObject evolutionTopicObj;
    public GameObject evolutionMessageObj;
		
	// hint
    public GameObject hintTopicObj;
    public GameObject hintMessageObj;
		
	// result
    public GameObject resultTextObj;

    // ********** Data **********
	// 共通
	public string dispId;
	public string dispLabel;
	public Rarity dispRarity;
	public string dispDescription;

	public string tweetText;

	// Detail
	public string dispType;
	public string dispPoint;
	public string dispWeighit;
	public string dispHitCount;
	public float dispBonusRate;

	// Unlock
	public int dispPrice;

	// Evolution
	public string dispBeforeLabel;

	/// <summary>
	/// Keyed by entry id. True means that entry is locked and its unlock is currently available.
	/// </summary>
	public Dictionary<int, bool> bulletUnlockAvailableDict = new Dictionary<int, bool>();
	public Dictionary<int, bool> targetUnlockAvailableDict = new Dictionary<int, bool>();

	void Start () {
		StartCoroutine ("RefreshPointAndAlert");
	}
	
	void Update () {
	}

	// アンロックできるバレット・ターゲットが1つでもあれば、表示させる
	private void UpdateAlertUnlock() {
		// ContainsValue scans every value. An empty dictionary gives false, which clears the
		// alert.
		bool isExistBulletAvailable = bulletUnlockAvailableDict.ContainsValue(true);
		bool isExistTargetAvailable = targetUnlockAvailableDict.ContainsValue(true);

        if(!isExistBulletAvailable && !isExistTargetAvailable) {
            alertUnlockTextObj.GetComponent<Text>().text = string.Empty;
            return;
        }

        // The wording depends on which kinds have an available unlock: items and objects together,
        // items only, or objects only.
        string typeStr =
            isExistBulletAvailable && isExistTargetAvailable ? "アイテムと\nオブジェが"
                : isExistBulletAvailable                     ? "アイテムが\n"
                : "オブジェが\n";

        alertUnlockTextObj.GetComponent<Text>().text = "※アンロックできる" + typeStr + "あります";
	}

    private IEnumerator RefreshPointAndAlert() {
        while(true) {
            // 現在の所持ポイントを表示
            remainPointTextObj.GetComponent<Text>().text = string.Format("{0:#,##0}", SingletonMonoBehaviour<StorageManager>.Instance.loadTotalPoint()) + "P";
            UpdateAlertUnlock();

            yield return new WaitForSeconds(1.5f);
        }
    }

    #region データ反映
    /// <summary>
    /// The disp fields are read at call time, so they must be set before this call.
    /// </summary>
    public void UpdateDetailText(Category category) {
		detailIdObj.GetComponent<Text>().text = "No." + dispId;
		detailLabelObj.GetComponent<Text>().text = dispLabel;
		detailDataObj.GetComponent<Text>().text = getDataText(category);
		detailDescriptionObj.GetComponent<Text>().text = dispDescription;
    }

	public void UpdateCutinText() {
		cutinIdObj.GetComponent<Text>().text = "No." + dispId;
		cutinLabelObj.GetComponent<Text>().text = dispLabel;
		// "F1" always shows one decimal, so a rate of 2 reads as 2.0 and 1.25 as 1.3.
		cutinDescriptionObj.GetComponent<Text>().text = "スコアボーナス：×" + dispBonusRate.ToString("F1") + "\n\n" + dispDescription;
	}

	private string getDataText(Category category) {
		string str = string.Empty;

		// Only bullet and target have a layout; any other category yields an empty string.
		switch(category) {
			case Category.bullet:
				str =
					"レア度" + "\t" + "：" + "\u3000" + convertRarityToStars(dispRarity) + "\n" +
					"タイプ" + "\t" + "：" + "\u3000" + dispType + "\n" +
					"重さ"   + "\t" + "\t" + "：" + "\u3000" + dispWeighit + "\n"+
					"ポイント" + "：" + "\u3000" + dispPoint + "P";
				break;
			case Category.target:
				str =
					"レア度" + "\t" + "：" + "\u3000" + convertRarityToStars(dispRarity) + "\n" +
					"タイプ" + "\t" + "：" + "\u3000" + dispType + "\n" +
					"重さ"   + "\t" + "\t" + "：" + "\u3000" + dispWeighit + "\n" +
					"撃退数" + "\t" + "：" + "\u3000" + dispHitCount;
				break;
		}

		return str;
	}

	public void UpdateUnlockText() {
		// Topic lines join the id and label with a full-width space, the same format used by the
		// evolution and hint views.
		unlockTopicObj.GetComponent<Text>().text = "No." + dispId + "\u3000" + dispLabel;
        unlockMessageObj.GetComponent<Text>().text =
            "必要ポイント：" +  dispPrice + "P\n" +
            "ポイントを消費してアンロックしますか？";
	}

	public void UpdateEvolutionText() {
		evolutionTopicObj.GetComponent<Text>().text = "No." + dispId + "\u3000" + dispLabel;
        // The evolution text uses dispBeforeLabel twice, so it must name the target being evolved
        // from.
        evolutionMessageObj.GetComponent<Text>().text =
            "必要ポイント：" +  dispPrice + "P\n" +
            "ポイントを消費して" + dispBeforeLabel + "を進化させますか？\n" +
            "※" + dispBeforeLabel + "は出現しなくなります";
	}

	public void UpdateHintTargetText() {
		hintTopicObj.GetComponent<Text>().text = "No." + dispId + "\u3000" + dispLabel;
        // This hint reuses dispBeforeLabel to name the entry whose cutin still has to be seen.
        hintMessageObj.GetComponent<Text>().text =
            "必要ポイント：" +  dispPrice + "P\n" +
            "まだアンロックできません\n" +
            "※ゲームをプレイして、" + dispBeforeLabel + "のカットインを見よう！";
	}

    public void UpdateHintTargetLoginBonusText() {
        hintTopicObj.GetComponent<Text>().text = "No." + dispId + "\u3000" + dispLabel;
        // The login bonus hint shows no price, since those targets are granted rather than bought.
        hintMessageObj.GetComponent<Text>().text =
            "まだアンロックされていません\n" +
            "※明日以降もログインしてアンロックしよう！\n";
    }

	public void UpdateHintCutinText() {
		hintTopicObj.GetComponent<Text>().text = "No." + dispId + "\u3000" + dispLabel;
        hintMessageObj.GetComponent<Text>().text =
            "まだアンロックされていません\n";
	}

    public void UpdatePointShortText() {
		hintTopicObj.GetComponent<Text>().text = "No." + dispId + "\u3000" + dispLabel;
        // This view writes to the same hint objects as the other hints, with a points shortage
        // message.
        hintMessageObj.GetComponent<Text>().text =
            "必要ポイント：" +  dispPrice + "P\n\n" +
            "所持ポイントが不足しています！";
    }

	public void UpdateResultText(string label) {
        // The label is wrapped in a Unity rich text colour tag, so the Text needs rich text
        // enabled for the tag to render.
        string msg = "「<color=yellow>" + label + "</color>」が出てくるようになった！";
		resultTextObj.GetComponent<Text>().text = msg;
	}
    #endregion

	/// <summary>
	/// Maps rarity one to four to that many stars. Any other value gives an empty string.
	/// </summary>
	private string convertRarityToStars(Rarity rarity) {
		string str =
			rarity == Rarity.one   ? "★" :
			rarity == Rarity.two   ? "★★" :
			rarity == Rarity.three ? "★★★" :
			rarity == Rarity.four  ? "★★★★" :
			string.Empty;
		return str;
	}
}
