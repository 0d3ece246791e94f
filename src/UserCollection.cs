/*
 * Runs a collection screen: a tapped list button's DataLoader says whether a bullet, target or
 * cutin was picked, and the matching Assort method chooses one panel (detail, unlock, evolution or
 * hint) from ownership, stored points and evolution links. Values are written into UCTextManager's
 * shared fields before one of its Update methods is called to render them, and ownership and
 * points are read and written through StorageManager. The last bullet or target picked is kept in
 * the focus fields so ExecUnlock, the result panel and TweetUnlock act on it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System.Xml.Serialization;

public class UserCollection : MonoBehaviour
{
    /// <summary>
    /// Detail panel shared by bullets and targets; its background tint is switched per kind, and
    /// only one of the two thumbnail Images is enabled at a time.
    /// </summary>
    public GameObject detailObj;
    public GameObject bulletThumbObj;
    public GameObject targetThumbObj;
    /// <summary>
    /// Shown on a target's detail only while its evolved form is not owned; its click handler is
    /// rebuilt each time the detail opens.
    /// </summary>
    public GameObject btnEvolutionObj;

    public GameObject detailCutinObj;
    public GameObject cutinThumbObj;

    public GameObject unlockObj;
    public GameObject unlockThumbObj;

    public GameObject evolutionObj;
    public GameObject beforeThumbObj;
    public GameObject afterThumbObj;

    /// <summary>
    /// Hint panel reused for point shortage, missing earlier form, login bonus and cutin hints; its
    /// thumbnail always gets the locked image.
    /// </summary>
    public GameObject hintObj;
    public GameObject hintThumbObj;

    public GameObject resultObj;
    public GameObject resultBulletThumbObj;
    public GameObject resultTargetThumbObj;

    /// <summary>
    /// Opaque tints for the detail panel background, one for bullets and one for targets.
    /// </summary>
    Color32 colorBullet = new Color32(255, 230, 170, 255);
    Color32 colorTarget = new Color32(200, 230, 255, 255);

    /// <summary>
    /// Set only by the bullet and target Assort methods and read by ExecUnlock, DispUnlockResult
    /// and TweetUnlock; a cutin tap leaves them on the previous bullet or target, and before any
    /// tap focusCategory is bullet, the enum's zero value.
    /// </summary>
    Category focusCategory;
    ItemDataStruct focusBulletData;
    TargetDataStruct focusTargetData;

    /// <summary>
    /// Set once by GoToTitle so repeated taps start only one scene load; nothing here clears it.
    /// </summary>
    bool isSceneTransition = false;

    public void GoToDebug(){
    }
    private void Awake()
    {
        AudioManager.Instance.PlayBGM("Title");
    }

    void Start()
    {
    }

    void Update()
    {

    }

    //リストのボタンを押したとき
    public void SelectThumb(GameObject btnObj)
    {
        AudioManager.Instance.ControllSE("Tap01", "Play");

        // The button's DataLoader holds the category plus a data field per kind; only the field
        // matching the category is read.
        Category category = btnObj.GetComponent<DataLoader>().category;
        switch (category)
        {
            case Category.bullet:
                ItemDataStruct bulletData = btnObj.GetComponent<DataLoader>().bulletData;
                AssortDispBullet(bulletData);
                break;
            case Category.target:
                TargetDataStruct targetData = btnObj.GetComponent<DataLoader>().targetData;
                AssortDispTarget(targetData);

                break;
            case Category.cutin:
                CutinDataStruct cutinData = btnObj.GetComponent<DataLoader>().cutinData;
                AssortDispCutin(cutinData);
                break;
        }

    }

    //弾のボタンが押されたとき
    void AssortDispBullet(ItemDataStruct bulletData)
    {
        // Focus is recorded before a panel is chosen so a later ExecUnlock knows what to unlock.
        focusCategory = Category.bullet;
        focusBulletData = bulletData;
        // D3 pads the id to three digits, e.g. 7 becomes "007".
        UCTextManager.Instance.dispId = bulletData.id.ToString("D3");
        UCTextManager.Instance.dispLabel = bulletData.label;
        UCTextManager.Instance.dispPrice = bulletData.price;
        // Ownership is checked first; only an unowned bullet compares points with the price.
        // Example: 500 points and price 800 shows the shortage hint, while price 500 shows unlock,
        // since the test is strictly less than.
        bool userHave = StorageManager.Instance.loadUserCollection(bulletData.id);
        if (userHave)
        {
            DispBulletDetail(bulletData);
        }
        else
        {
            bool pointShort = StorageManager.Instance.loadTotalPoint() < bulletData.price;
            if (pointShort)
            {
                DispBulletPointShort(bulletData);
            }
            else
            {
                DispBulletUnlock(bulletData);
            }
        }

    }

    //的のボタンが押されたとき
    void AssortDispTarget(TargetDataStruct targetData)
    {
        // Same focus update as bullets, but dispPrice is written only for unowned targets, so an
        // owned target leaves it unchanged.
        focusCategory = Category.target;
        focusTargetData = targetData;
        UCTextManager.Instance.dispId = targetData.id.ToString("D3");
        UCTextManager.Instance.dispLabel = targetData.label;

        bool userHave = StorageManager.Instance.loadUserCollection(targetData.id);
        if (userHave)
        {
            DispTargetDetail(targetData);
        }
        else
        {
            UCTextManager.Instance.dispPrice = targetData.price;
            // Finds the target that evolves into this one; the result is tested as a bool below,
            // and false means there is no earlier form.
            TargetDataStruct beforeData = ItemManager.Instance.getTargetDatasByEvolutionData(targetData);
            //取り出した的がログインボーナスで解放されるか
            foreach (int value in LoginManager.Instance.idList)
            {
                if (targetData.id == value)
                {
                    DispTargetLoginBonusHint(targetData);
                    return;
                }
            }

            bool isEvolution = beforeData ? true : false;
            // The && short-circuit keeps beforeData from being read when there is no earlier form.
            bool beforeHave = isEvolution && StorageManager.Instance.loadUserCollection(beforeData.reactionCutin.id);
            bool pointShort = StorageManager.Instance.loadTotalPoint() < targetData.price;

            // Cleared when there is no earlier form so the previous target's label is not kept.
            UCTextManager.Instance.dispBeforeLabel = isEvolution ? beforeData.label : string.Empty;
            // Checks run in order: missing earlier form gives the hint, then point shortage, then
            // evolution if the earlier form is owned, else a plain unlock. Example: earlier form
            // owned with enough points shows evolution; no earlier form with enough points shows
            // unlock.
            if (isEvolution && !beforeHave) //進化前の的を持ってない場合
            {
                DispTargetHint(targetData);
            }
            else if (pointShort)
            {
                DispTargetPointShort(targetData);
            }
            else
            {
                if (beforeHave)
                { DispTargetEvolution(targetData, beforeData); }
                else
                { DispTargetUnlock(targetData); }
            }
        }
    }
    //カットインのボタンが押されたとき
    void AssortDispCutin(CutinDataStruct cutinData)
    {
        // Cutins set only dispId here and never touch the focus fields; an unowned cutin always
        // gets the hint, as there is no unlock path for it.
        UCTextManager.Instance.dispId = cutinData.id.ToString("D3");
        bool userHave = StorageManager.Instance.loadUserCollection(cutinData.id);
        if (userHave)
        {
            DispCutinDetail(cutinData);
        }
        else
        {
            DispCutinHint(cutinData);
        }

    }

    //弾の詳しい説明
    void DispBulletDetail(ItemDataStruct bulletData)
    {
        // Tint and thumbnail toggles are reset on every call because the same panel also shows
        // targets.
        detailObj.GetComponent<Image>().color = colorBullet;

        //thumbの反映
        bulletThumbObj.GetComponent<Image>().enabled = true;
        bulletThumbObj.GetComponent<Image>().sprite = bulletData.mainImage;
        targetThumbObj.GetComponent<Image>().enabled = false;

        //テキストの反映
        UCTextManager.Instance.dispDescription = bulletData.description; //説明文
        UCTextManager.Instance.dispRarity = bulletData.rarity; //レア度
        UCTextManager.Instance.dispType = bulletData.itemType.ToString(); //種別
        // Thousands separators and no decimals, e.g. 1234567 shows as 1,234,567 under a culture
        // using commas.
        UCTextManager.Instance.dispPoint = string.Format("{0:#,##0}", bulletData.point);
        UCTextManager.Instance.dispWeighit = bulletData.weight; //重量

        // Bullets have no evolution, so a button left active by an earlier target is hidden.
        btnEvolutionObj.SetActive(false);
        detailObj.SetActive(true);
        // All fields are filled and the panel activated before the text update runs.
        UCTextManager.Instance.UpdateDetailText(Category.bullet);
    }


    //弾の解放表示
    void DispBulletUnlock(ItemDataStruct bulletData)
    {
        // Label and price were already placed in UCTextManager by AssortDispBullet; this only adds
        // the locked thumbnail.
        unlockThumbObj.GetComponent<Image>().sprite = bulletData.thumbLock;
        UCTextManager.Instance.UpdateUnlockText();
        unlockObj.SetActive(true);
    }

    //弾の交換ポイント不足表示
    void DispBulletPointShort(ItemDataStruct bulletData)
    {
        // Shares the hint panel with the target hints; only the text update differs.
        hintThumbObj.GetComponent<Image>().sprite = bulletData.thumbLock;
        UCTextManager.Instance.UpdatePointShortText();
        hintObj.SetActive(true);
    }

    //的の詳細情報
    void DispTargetDetail(TargetDataStruct targetData)
    {
        detailObj.GetComponent<Image>().color = colorTarget;
        //thumbの反映
        bulletThumbObj.GetComponent<Image>().enabled = false;
        targetThumbObj.GetComponent<Image>().enabled = true;
        targetThumbObj.GetComponent<Image>().sprite = targetData.mainImage;

        //テキストの反映
        UCTextManager.Instance.dispDescription = targetData.description; //説明文
        UCTextManager.Instance.dispRarity = targetData.rarity; //レア度
        UCTextManager.Instance.dispType = targetData.targetType.ToString(); //種別
        UCTextManager.Instance.dispWeighit = targetData.weight.ToString(); //重量
        // F0 prints the stored count with no decimal places.
        UCTextManager.Instance.dispHitCount = StorageManager.Instance.loadHitCount(targetData.id).ToString("F0"); //ヒットカウント

        // The button shows only when the target evolves and its evolved form is not owned yet.
        bool isShowButton = targetData.isEvolution && !StorageManager.Instance.loadUserCollection(targetData.evolutionData.id);
        btnEvolutionObj.SetActive(isShowButton);
        if (isShowButton)
        {
            // Listeners are cleared first so reopening the detail does not stack handlers that
            // would all fire on one click.
            btnEvolutionObj.GetComponent<Button>().onClick.RemoveAllListeners();
            // The lambda captures this target's evolutionData, so a tap re-runs the whole target
            // decision for the evolved form.
            btnEvolutionObj.GetComponent<Button>().onClick.AddListener(() => SelectBtnEvolution(targetData.evolutionData));
        }
        detailObj.SetActive(true);


        UCTextManager.Instance.UpdateDetailText(Category.target);
    }


    //進化後へ切り替えるボタン
    void SelectBtnEvolution(TargetDataStruct evolutionTargetData)
    {
        AudioManager.Instance.ControllSE("Tap01", "Play");

        // Going through AssortDispTarget gives the evolved form the same focus update and panel
        // choice as a list tap; the detail panel is not closed here.
        AssortDispTarget(evolutionTargetData);
    }

    //的の開放表示
    void DispTargetUnlock(TargetDataStruct targetData)
    {
        // Same unlock panel as bullets; ExecUnlock uses focusCategory to tell them apart.
        unlockThumbObj.GetComponent<Image>().sprite = targetData.thumbLock;
        UCTextManager.Instance.UpdateUnlockText();
        unlockObj.SetActive(true);
    }

    void DispTargetEvolution(TargetDataStruct targetData,TargetDataStruct beforeData)
    {
        // The owned earlier form uses its normal thumbnail, the evolved form its locked one.
        beforeThumbObj.GetComponent<Image>().sprite = beforeData.thumb;
        afterThumbObj.GetComponent<Image>().sprite = targetData.thumbLock;
        UCTextManager.Instance.UpdateEvolutionText();
        evolutionObj.SetActive(true);
    }

    //取得条件のヒントを表示
    void DispTargetHint(TargetDataStruct targetData)
    {
        UCTextManager.Instance.UpdateHintTargetText();
        hintThumbObj.GetComponent<Image>().sprite = targetData.thumbLock;
        hintObj.SetActive(true);
    }

    //ログインボーナスで交換できる的を取り出してた場合
    void DispTargetLoginBonusHint(TargetDataStruct targetData)
    {
        UCTextManager.Instance.UpdateHintTargetLoginBonusText();
        hintThumbObj.GetComponent<Image>().sprite = targetData.thumbLock;
        hintObj.SetActive(true);
    }

    //獲得ポイント不足
    void DispTargetPointShort(TargetDataStruct targetData)
    {
        UCTextManager.Instance.UpdatePointShortText();
        hintThumbObj.GetComponent<Image>().sprite = targetData.thumbLock;
        hintObj.SetActive(true);
    }

    //カットインの詳細情報
    void DispCutinDetail(CutinDataStruct cutinData)
    {
        //画像の反映
        cutinThumbObj.GetComponent<Image>().sprite = cutinData.mainImage;

        //テキストの反映
        UCTextManager.Instance.dispLabel = cutinData.label;
        UCTextManager.Instance.dispDescription = cutinData.description;
        UCTextManager.Instance.dispBonusRate = cutinData.bonusRate;
        UCTextManager.Instance.dispRarity = cutinData.rarity;
        // Kept in UCTextManager so TweetCutin can read it later without the cutin data.
        UCTextManager.Instance.tweetText = cutinData.tweetText;

        //表示
        detailCutinObj.SetActive(true);
        UCTextManager.Instance.UpdateCutinText();
    }
    //カットインのに関するヒント表示
    void DispCutinHint(CutinDataStruct cutinData)
    {
        // Hides an unowned cutin's name; DispCutinDetail writes the real label when owned.
        UCTextManager.Instance.dispLabel = "？？？";
        hintThumbObj.GetComponent<Image>().sprite = cutinData.thumbLock;
        UCTextManager.Instance.UpdateHintCutinText();
        hintObj.SetActive(true);
    }


    //開放実行
    public void ExecUnlock()
    {
        AudioManager.Instance.ControllSE("Fanfare", "Play");

        //アイテムのユーザーセーブを変更
        int targetId = focusCategory == Category.bullet ? focusBulletData.id : focusTargetData.id;
        // Anything but bullet in focusCategory reads the target fields.
        int price = focusCategory == Category.bullet ? focusBulletData.price : focusTargetData.price;
        string label = focusCategory == Category.bullet ? focusBulletData.label : focusTargetData.label;

        // The entry is marked owned before points are taken; this relies on the Assort methods
        // opening the unlock or evolution panel only when points covered the price.
        StorageManager.Instance.saveUserCollection(targetId, true);

        GAUtility.logEventAtUnlock(label);

        //交換ポイント消費
        long currentPoint = StorageManager.Instance.loadTotalPoint();
        // Example: 1,200 stored points and a price of 800 leave 400.
        StorageManager.Instance.saveTotalPoint(currentPoint - price);

        // The result panel opens before the unlock panel closes.
        DispUnlockResult();
        unlockObj.SetActive(false);

    }

    void DispUnlockResult()
    {
        resultObj.SetActive(true);

        // Only the thumbnail matching the focused category is enabled, so a leftover image from
        // the other kind stays hidden.
        if (focusCategory == Category.bullet)
        {
            UCTextManager.Instance.UpdateResultText(focusBulletData.label);
            resultBulletThumbObj.GetComponent<Image>().enabled = true;
            resultBulletThumbObj.GetComponent<Image>().sprite = focusBulletData.mainImage;
            resultTargetThumbObj.GetComponent<Image>().enabled = false;
        }
        else
        {
            UCTextManager.Instance.UpdateResultText(focusTargetData.label);
            resultBulletThumbObj.GetComponent<Image>().enabled = false;
            resultTargetThumbObj.GetComponent<Image>().enabled = true;
            resultTargetThumbObj.GetComponent<Image>().sprite = focusTargetData.mainImage;
        }
    }


    public void CloseDetail()
    {
        AudioManager.Instance.ControllSE("Tap01", "Play");

        detailObj.SetActive(false);
    }
    public void CloseDetailCutin()
    {
        AudioManager.Instance.ControllSE("Tap01", "Play");

        detailCutinObj.SetActive(false);
    }

    public void CloseUnlock()
    {
        AudioManager.Instance.ControllSE("Tap01", "Play");

        unlockObj.SetActive(false);
    }

    public void CloseEvolution()
    {
        AudioManager.Instance.ControllSE("Tap01", "Play");

        evolutionObj.SetActive(false);
    }

    public void CloseHint()
    {
        AudioManager.Instance.ControllSE("Tap01", "Play");

        hintObj.SetActive(false);
    }

    public void CloseResult()
    {
        AudioManager.Instance.ControllSE("Tap01", "Play");

        resultObj.SetActive(false);
        // Also closes the unlock and evolution panels so none of them stay open behind the result.
        unlockObj.SetActive(false);
        evolutionObj.SetActive(false);
    }

    //タイトルへ戻る
    public void GoToTitle()
    {
        // Blocks a second tap while the asynchronous load runs.
        if (!isSceneTransition)
        {
            isSceneTransition = true;

            AudioManager.Instance.ControllSE("Tap01", "Play");
            SceneManager.LoadSceneAsync("title_scene");
        }
    }

    //TweetするテキストをTweetManagerへ設定
    public void TweetCutin()
    {
        // Posts the text stored by the most recent DispCutinDetail call.
        TweetManager.Instance.postFromUserCollection(UCTextManager.Instance.tweetText);
    }
    public void TweetUnlock()
    {
        // Picks the focused bullet or target's text, the same choice ExecUnlock made, so it
        // matches the last unlock.
        string text = focusCategory == Category.bullet ? focusBulletData.tweetText : focusTargetData.tweetText;
        TweetManager.Instance.postFromUnlock(text);
    }


}
