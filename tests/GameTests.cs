using System;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Harness
{
    private static StorageManager Storage { get { return StorageManager.Instance; } }
    private static UserStateManager User { get { return UserStateManager.Instance; } }

    /// <summary>A new player's game past the tutorials, with no wind for the first throw.</summary>
    private void StartGame(int seed = 1)
    {
        // Each AimFor try starts a new game, so the save folder is wiped and every try begins from
        // the same state.
        if (System.IO.Directory.Exists(dataDir)) System.IO.Directory.Delete(dataDir, true);
        Start(seed);
        Storage.saveTutorialCompleted(StorageKeyName.TUTORIAL_START_COMPLETED, true);
        Storage.saveTutorialCompleted(StorageKeyName.TUTORIAL_CUTIN_COMPLETED, true);
        Storage.saveTutorialCompleted(StorageKeyName.TUTORIAL_RESULT_COMPLETED, true);
        Run("scene game_scene", "wait 0.5");
        // Wind can change during play. It is zeroed here and before each throw so that aims found
        // by AimFor repeat.
        WindManager.Instance.windPower = 0;
        Printed();
    }

    private void StartGame(Aim aim) { StartGame(aim.seed); }

    private string Throw(float dx, float hold, float wait = 4f)
    {
        WindManager.Instance.windPower = 0;
        // Drags 150 px down and holds for the given seconds. AimFor varies this hold to reach each
        // outcome.
        Play.Drag(dx, -150, hold);
        Play.Wait(wait);
        return Printed();
    }

    private string Throw(Aim aim, float wait = 4f) { return Throw(aim.dx, aim.hold, wait); }

    private static bool WaitUntil(Func<bool> condition, float seconds = 5f)
    {
        // At most seconds × 60 frames (300 for 5 s). The last check lets a success on the final
        // frame count.
        for (int i = 0; i < seconds * 60 && !condition(); i++) Play.Frames(1);
        return condition();
    }

    private static GameObject BulletInHand { get { return GameObject.Find("Bullet").transform.Cast<Transform>().First(t => t.GetComponent<Bullet>()).gameObject; } }

    private struct Aim
    {
        public int seed;
        public float dx, hold;
    }

    /// <summary>Starts new games, trying seeds and longer holds, until a throw gives the outcome's sound.</summary>
    private Aim AimFor(string sound, float dx = 0, Func<bool> also = null)
    {
        // Up to 4 seeds × 29 holds (0.3 to 3.1 s in 0.1 steps) = 116 games. The 1.5 s wait keeps
        // each try short.
        for (int seed = 1; seed <= 4; seed++)
        {
            for (float hold = 0.3f; hold < 3.2f; hold += 0.1f)
            {
                StartGame(seed);
                if (Throw(dx, hold, 1.5f).Contains("[sound] " + sound) && (also == null || also()))
                {
                    // Replayed through StartGame(seed), which must give the same bullets and
                    // layout for the outcome to repeat.
                    return new Aim { seed = seed, dx = dx, hold = hold };
                }
            }
        }
        throw new Xunit.Sdk.XunitException("no throw gave " + sound);
    }

    [Fact]
    public void FirstPlayTutorialStepsByTapsWhilePaused()
    {
        Start();
        Run("scene game_scene", "wait 0.6");
        Assert.True(PauseManager.Instance.isPause);
        Assert.True(GameObject.Find("TutorialWind").activeSelf);
        Run("tap", "wait 0.1");
        Assert.True(GameObject.Find("TutorialDrag").activeSelf);
        Run("tap", "wait 0.1", "tap", "wait 0.1");
        Assert.True(GameObject.Find("TutorialScore").activeSelf);
        Run("tap", "wait 0.6");
        Assert.Null(GameObject.Find("TutorialScore"));
        Assert.False(PauseManager.Instance.isPause);
        Assert.True(Storage.loadTutorialCompleted(StorageKeyName.TUTORIAL_START_COMPLETED));
        Run("scene game_scene", "wait 0.6");
        Assert.Null(GameObject.Find("TutorialWind"));
    }

    [Fact]
    public void TutorialSkipHidesItAndResumes()
    {
        Start();
        Run("scene game_scene", "wait 0.6", "click BtnTutorialSkip");
        Assert.Null(GameObject.Find("TutorialWind"));
        Assert.Null(GameObject.Find("BtnTutorialSkip"));
        Assert.False(PauseManager.Instance.isPause);
    }

    [Fact]
    public void DragAimsClampsCancelsAndLaunches()
    {
        StartGame();
        Transform arrow = GameObject.Find("Arrow").transform;
        Vector2 centre = Play.Centre;
        Host.SetPointer(centre, true);
        Play.Frames(1);
        Host.SetPointer(new Vector2(centre.x - 300, centre.y - 100), true);
        Play.Frames(10);
        // The drag points about 72° from vertical (atan 300/100), but the arrow is held at 300°,
        // that is −60°.
        Assert.Equal(300f, arrow.localEulerAngles.z, 2);
        Assert.Contains("[sound] Drag", Printed());
        Assert.NotEqual(-140f, GameObject.Find("Cursor").transform.localPosition.y);
        // Moving back above the start cancels the aim: the arrow goes to 0, the bullet returns to
        // the pad, and releasing launches nothing.
        Host.SetPointer(new Vector2(centre.x, centre.y + 50), true);
        Play.Frames(30);
        Assert.Equal(0f, arrow.localEulerAngles.z);
        Assert.Equal(GameObject.Find("LaunchPad").transform.position, BulletInHand.transform.localPosition);
        Host.SetPointer(new Vector2(centre.x, centre.y + 50), false);
        Play.Frames(1);
        Assert.False(FindMain().IsLaunched());

        string next = GameObject.Find("NextImage").GetComponent<Image>().sprite.name;
        Play.Drag(0, -150, 1f);
        Assert.True(FindMain().IsLaunched());
        Assert.Contains("[sound] Launch01", Printed());
        GameObject bullet = BulletInHand;
        Play.Frames(20);
        Assert.True(bullet.transform.localPosition.z > -11f);
        Assert.True(bullet.transform.localScale.x > 0.5f * 1.18f);
        Assert.Equal(bullet.transform.localPosition.x, GameObject.FindGameObjectWithTag("Shadow").transform.localPosition.x);
        Play.Wait(4);
        // The next-item image shown before the throw names the bullet now in hand.
        Assert.StartsWith(BulletInHand.name + ".", next);

        // A drag released within 0.4 s of a cancel is not pulled back to the pad by the cancel's move.
        Host.SetPointer(centre, true);
        Play.Frames(1);
        Host.SetPointer(new Vector2(centre.x, centre.y - 100), true);
        Play.Frames(5);
        Host.SetPointer(new Vector2(centre.x, centre.y + 50), true);
        Play.Frames(1);
        Host.SetPointer(new Vector2(centre.x, centre.y + 50), false);
        Play.Frames(1);
        Play.Drag(0, -150, 0.2f);
        bullet = BulletInHand;
        // z must grow on each of 20 frames. A cancel's return move would pull it back toward the
        // pad.
        for (int i = 0; i < 20; i++)
        {
            float z = bullet.transform.localPosition.z;
            Play.Frames(1);
            Assert.True(bullet.transform.localPosition.z > z, "frame " + i);
        }
    }

    private static Main FindMain() { return Find<Main>(); }

    [Fact]
    public void BucketHitScoresTheItemPointsAndStartsACombo()
    {
        Aim hold = AimFor("Success01");
        StartGame(hold);
        int point = ItemManager.Instance.getItemDataByTagName(BulletInHand.tag).point;
        string printed = Throw(hold);
        Assert.Contains("[sound] Success01", printed);
        Assert.Equal(point, User.score);
        Assert.Equal(1, User.comboCount);
        // First hit: combo 1, bonus ×2.0, no life lost.
        Assert.Equal(2f, User.comboBonus);
        Assert.Equal(3, User.restLife);
        Assert.Equal(point.ToString(), TextOf("Score"));
        Assert.Equal("1", TextOf("ComboCount"));
        Assert.Equal("×2.0", TextOf("ComboBonus"));
    }

    [Fact]
    public void SuccessSoundAndPointsFollowComboAndBonus()
    {
        Aim hold = AimFor("Success01");
        StartGame(hold);
        User.comboCount = 10;
        User.comboBonus = 12f;
        User.cutinBonus = 1.5f;
        int point = ItemManager.Instance.getItemDataByTagName(BulletInHand.tag).point;
        Assert.Contains("[sound] Success03", Throw(hold));
        // Points use the bonus from before this hit: point × 12 × 1.5 = point × 18. Then combo 11
        // adds 2 (12 → 14).
        Assert.Equal((long)Math.Floor(point * 18f), User.score);
        Assert.Equal(14f, User.comboBonus);
    }

    [Fact]
    public void TargetHitMultipliesTheBonusAndSavesTheCutin()
    {
        Aim hold = AimFor("HitTarget0", 60);
        StartGame(hold);
        TargetDataStruct target = ItemManager.Instance.getTargetDatasAll().First(t => t.reactionItem.name == BulletInHand.name
            && GameObject.Find("Targets").transform.FindChild(t.name));
        Throw(hold);
        // Kept to two decimals, floored: a rate of 1.257 gives 1.25.
        Assert.Equal(Mathf.Floor(target.reactionCutin.bonusRate * 100) / 100, User.cutinBonus, 3);
        Assert.True(Storage.loadUserCollection(target.reactionCutin.id));
        Assert.Equal(1, Storage.loadHitCount(target.id));
        Assert.Equal("×" + User.cutinBonus.ToString("F2"), TextOf("CutinBonus"));
        Assert.Equal(3, User.restLife);
    }

    [Fact]
    public void FirstTargetHitShowsTheCutinTutorialUntilATap()
    {
        Aim hold = AimFor("HitTarget0", 60);
        StartGame(hold);
        Storage.saveTutorialCompleted(StorageKeyName.TUTORIAL_CUTIN_COMPLETED, false);
        Throw(hold, 4f);
        Assert.True(GameObject.Find("TutorialCutin").activeSelf);
        // The bonus waits for the tutorial tap.
        Assert.Equal(1f, User.cutinBonus);
        Run("tap", "wait 3");
        Assert.True(User.cutinBonus > 1f);
        Assert.True(Storage.loadTutorialCompleted(StorageKeyName.TUTORIAL_CUTIN_COMPLETED));
    }

    /// <summary>A throw at the widest angle, which lands on the floor whatever the gauge says.</summary>
    private string ThrowWide(float wait = 4f) { return Throw(300, 1f, wait); }

    [Fact]
    public void WrongItemBouncesTheTargetAndCostsALife()
    {
        // Keeps only misses where the bullet stayed above y = −1, so not a floor miss.
        Aim aim = AimFor("Miss", 60, () => BulletInHand.transform.position.y > -1f);
        StartGame(aim);
        Throw(aim);
        Assert.Equal(2, User.restLife);
        Assert.Equal(1f, User.cutinBonus);
    }

    [Fact]
    public void FloorMissAndNearMissEachCostALifeAndResetTheCombo()
    {
        StartGame();
        User.comboCount = 3;
        Assert.Contains("[sound] Miss", ThrowWide());
        Assert.Equal(2, User.restLife);
        Assert.Equal(0, User.comboCount);
        Assert.Equal("Life2", GameObject.Find("Life").GetComponent<Image>().sprite.name);

        Aim near = AimFor("NearMiss");
        StartGame(near);
        Throw(near);
        // A near miss also takes a life: 3 → 2.
        Assert.Equal(2, User.restLife);
    }

    [Fact]
    public void ComboRecoverOfferKeepsTheComboWhenWatchedAndResetsItOnCancel()
    {
        StartGame();
        RewardChanceManager.Instance.rateComboRecoverSuccess = 100;
        User.comboCount = 6;
        // Returns early so WaitUntil catches the offer while it shows.
        ThrowWide(0.1f);
        Assert.True(WaitUntil(() => RewardChanceManager.Instance.comboRecoverSuccessObj.activeSelf));
        Assert.True(PauseManager.Instance.isPause);
        Assert.Contains("6コンボ", TextOf("ComboRecoverText"));
        Run("click BtnComboRecoverPlay", "wait 0.5");
        Assert.Equal(6, User.comboCount);
        // Watching keeps the combo, but the life is still lost: 3 → 2.
        Assert.Equal(2, User.restLife);
        Assert.False(PauseManager.Instance.isPause);

        ThrowWide(0.1f);
        Assert.True(WaitUntil(() => RewardChanceManager.Instance.comboRecoverSuccessObj.activeSelf));
        Run("click BtnComboRecoverCancel", "wait 0.5");
        Assert.Equal(0, User.comboCount);
        // Cancel drops the combo to 0, and this second miss leaves 1 life.
        Assert.Equal(1, User.restLife);
        Assert.False(PauseManager.Instance.isPause);
    }

    [Fact]
    public void ComboRecoverNearMissOrOfflineResetsTheCombo()
    {
        StartGame();
        RewardChanceManager.Instance.rateComboRecoverSuccess = 0;
        RewardChanceManager.Instance.rateComboRecoverNearMiss = 100;
        User.comboCount = 6;
        Canvas offer = GameObject.Find("CanvasRewardChance").GetComponent<Canvas>();
        ThrowWide(0.1f);
        // The near-miss offer shows, closes by itself, and the combo is lost.
        Assert.True(WaitUntil(() => offer.enabled));
        Assert.True(WaitUntil(() => !offer.enabled));
        Assert.Equal(0, User.comboCount);

        StartGame();
        // Offline, no offer shows even at a rate of 100.
        Host.Offline = true;
        RewardChanceManager.Instance.rateComboRecoverSuccess = 100;
        User.comboCount = 6;
        ThrowWide();
        Assert.Equal(0, User.comboCount);
        Assert.False(GameObject.Find("CanvasRewardChance").GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void GameOverCountsTheResultSavesPointsAndStampsTheHighScore()
    {
        Aim bucket = AimFor("Success01");
        StartGame(bucket);
        Storage.saveTutorialCompleted(StorageKeyName.TUTORIAL_RESULT_COMPLETED, false);
        Storage.saveHighscore(10);
        RewardChanceManager.Instance.rateBonusPointSuccess = 100;
        Throw(bucket);
        long score = User.score;
        // First play gives ×1.01, e.g. 200 ends as 202. The three wide throws then use up all
        // lives.
        long final = (long)Math.Floor(score * 1.01f);
        ThrowWide();
        ThrowWide();
        ThrowWide(0.1f);
        Assert.True(WaitUntil(() => RewardChanceManager.Instance.bonusPointSuccessObj.activeSelf, 15f));
        string printed = Printed();
        Assert.Contains("[leaderboard] report " + final, printed);
        Assert.Equal(string.Format("{0:#,##0}", score), TextOf("ResultScore"));
        Assert.Equal("1回(×1.01)", TextOf("PlayCount"));
        Assert.Equal(string.Format("{0:#,##0}", final), TextOf("FinalScore"));
        Assert.Equal(1, Storage.loadPlayCount());
        // The old high score of 10 is beaten, so the final score is saved and stamped.
        Assert.Equal(final, Storage.loadHighscore());
        // Integer division: 202 gives 20 points.
        Assert.Equal(final / 10, Storage.loadTotalPoint());
        Assert.True(GameObject.Find("Stamp").GetComponent<Image>().enabled);

        Run("click BtnBonusPointPlay", "wait 3");
        Assert.True(FindMain().tutorialFinalScoreObj.activeSelf);
        // Reward is 500 × play count + 2,500, which is 3,000 on the first play.
        long bonus = 500 * 1 + 2500;
        Assert.Equal(final / 10 + bonus, Storage.loadTotalPoint());
        Assert.Equal(string.Format("{0:#,##0}P", final / 10 + bonus), TextOf("RemainPoint"));
        Assert.True(GameObject.Find("ResultButtons").activeSelf);

        Run("click BtnResultTweet", "wait 0.2");
        printed = Printed();
        Assert.Contains("[share Twitter] リアクションが激しすぎｗ", printed);
        Assert.Contains(".png]", printed);
        Run("click BtnRetry", "wait 0.2");
        Assert.Equal(3, User.restLife);
        Assert.Equal(0, User.score);
        Assert.Equal(string.Format("{0:#,##0}", final), TextOf("BestScore"));
        Assert.True(GameObject.Find("CanvasPlay").GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void ResultShowsTheUnlockAlertAndLeadsToTitleAndCollection()
    {
        StartGame();
        Storage.saveTotalPoint(600);
        RewardChanceManager.Instance.rateBonusPointSuccess = 0;
        RewardChanceManager.Instance.rateBonusPointNearMiss = 0;
        User.restLife = 1;
        ThrowWide(0.1f);
        Assert.True(WaitUntil(() => FindMain().canvasResult.enabled && FindMain().resultBtnObj.activeSelf, 15f));
        // 600 saved points show the unlock alert. The next StartGame wipes the save, so with 0
        // points the alert stays hidden.
        Assert.True(FindMain().alertUnlockObj.activeSelf);
        Run("click BtnResultCollection", "click BtnResultCollection", "wait 0.1");
        Assert.Equal("user_collection_scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        StartGame();
        User.restLife = 1;
        ThrowWide(0.1f);
        Assert.True(WaitUntil(() => FindMain().canvasResult.enabled && FindMain().resultBtnObj.activeSelf, 15f));
        Assert.False(FindMain().alertUnlockObj.activeSelf);
        Run("click BtnResultTitle", "wait 0.1");
        Assert.Equal("title_scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WindChangesFromComboTenWithItsSoundArrowAndText()
    {
        StartGame();
        User.comboCount = 10;
        Run("wait 6");
        Assert.Contains("[sound] Wind", Printed());
        float power = WindManager.Instance.windPower;
        // E.g. −1.5 shows "1.5M", the arrow turned 180° and WindArrow2 (1 ≤ |power| < 2).
        Assert.InRange(power, -3f, 3f);
        Assert.Equal(Mathf.Abs(power).ToString("F1") + "M", TextOf("WindText"));
        Assert.Equal(power < 0 ? 180f : 0f, GameObject.Find("WindArrow").transform.localEulerAngles.y);
        string arrow = Mathf.Abs(power) < 1 ? "WindArrow1" : Mathf.Abs(power) < 2 ? "WindArrow2" : "WindArrow3";
        Assert.Equal(arrow, GameObject.Find("WindArrow").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void WindPushesTheBulletSideways()
    {
        StartGame();
        Play.Drag(0, -150, 1f);
        WindManager.Instance.windPower = 2;
        Play.Frames(20);
        Assert.True(BulletInHand.GetComponent<Rigidbody>().velocity.x > 0.5f);
    }

    [Fact]
    public void ComboMilestoneReplacesTheTip()
    {
        Aim bucket = AimFor("Success01");
        StartGame(bucket);
        User.comboCount = 9;
        Throw(bucket);
        // Combo 9 plus this hit reaches the 10 milestone.
        Assert.Equal("<color=yellow>10コンボ！風は時々変わるから気を付けて</color>", TextOf("Tips"));
        Assert.True(GameObject.Find("ComboFeed").activeSelf);
    }

    [Fact]
    public void PauseStopsTimeUntilResumedAndLeadsToTitle()
    {
        StartGame();
        Run("click BtnPause");
        Assert.Equal(0f, UnityEngine.Time.timeScale);
        Assert.True(PauseManager.Instance.isPause);
        Assert.Contains("[ad] rect banner shown", Printed());
        float t = UnityEngine.Time.time;
        Run("wait 1");
        // With timeScale 0, Time.time stays put through the wait.
        Assert.Equal(t, UnityEngine.Time.time);
        Run("click BtnResume");
        Assert.Equal(1f, UnityEngine.Time.timeScale);
        Assert.False(PauseManager.Instance.isPause);
        Run("click BtnPause", "click BtnPauseTitle", "wait 0.1");
        Assert.Equal("title_scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FeverChanceRunsFeverWithBonusAndNoLifeLost()
    {
        StartGame();
        FeverManager.Instance.feverChanceRate = 100;
        // Rate 100 forces the chance. This wide throw costs a life (3 → 2).
        Assert.Contains("[sound] Chime", ThrowWide());
        Assert.True(GameObject.Find("BtnTv").activeSelf);
        Run("click BtnTv");
        Assert.True(GameObject.Find("CanvasFeverChance").GetComponent<Canvas>().enabled);
        Run("click BtnFeverPlay", "wait 3.5");
        Assert.True(FeverManager.Instance.IsFever());
        Assert.Equal(2f, FeverManager.Instance.getFeverBonus());
        Assert.Contains("[sound] BGMFever", Printed());
        Assert.False(GameObject.Find("CanvasTips").GetComponent<Canvas>().enabled);
        ThrowWide();
        // During fever a miss costs no life.
        Assert.Equal(2, User.restLife);
        Run("wait 20");
        Assert.False(FeverManager.Instance.IsFever());
        Assert.Contains("[sound] BGMNormal", Printed());
    }

    [Fact]
    public void FeverChanceNeedsNetworkAndCancelCloses()
    {
        StartGame();
        FeverManager.Instance.feverChanceRate = 100;
        FeverManager.Instance.resetFeverChanceAtRandom();
        Run("click BtnTv", "click BtnFeverCancel");
        Assert.False(GameObject.Find("CanvasFeverChance").GetComponent<Canvas>().enabled);
        Assert.False(PauseManager.Instance.isPause);
        Host.Offline = true;
        FeverManager.Instance.resetFeverChanceAtRandom();
        // Offline, a new roll leaves no TV button.
        Assert.Null(GameObject.Find("BtnTv"));
    }

    /// <summary>A new run where only item 1 and target 33, which reacts to it, are owned: every bullet is item 1.</summary>
    private void StartOwningOnlyItemOneAndItsTarget()
    {
        Start();
        UserCollectionData data = Storage.loadUserCollectionAll();
        // Everything is set false first, so only ids 1 and 33 are owned.
        data.unlockList = data.unlockList.ConvertAll(b => false);
        Storage.saveUserCollectionAll(data);
        Storage.saveUserCollection(1);
        Storage.saveUserCollection(33);
        Storage.saveTutorialCompleted(StorageKeyName.TUTORIAL_START_COMPLETED, true);
    }

    [Fact]
    public void MatchingTargetHopsAndPlaysItsAppearSound()
    {
        StartOwningOnlyItemOneAndItsTarget();
        Printed();
        Run("scene game_scene", "wait 0.1");
        Assert.Contains("[sound] HikakinAppear", Printed());
        // The only target is the one reacting to item 1. After 1.3 s it has hopped.
        Transform target = GameObject.Find("Targets").transform.GetChild(0);
        float y = target.localPosition.y;
        Run("wait 1.3");
        Assert.NotEqual(y, target.localPosition.y);
    }

    [Fact]
    public void ComboBonusClimbsByTierAndStopsAtOneHundred()
    {
        StartGame();
        // Totals at combo 10, 20, … 100: each hit adds its tier's step (1, 2, 5, 7, 10, 20, 50, 80, 100, 200, then 250).
        float[] expected = { 12, 35, 87, 160, 270, 500, 1030, 1850, 2950, 5000 };
        foreach (float total in expected)
        {
            for (int i = 0; i < 10; i++) User.IncrementComboCount();
            Assert.Equal(total, User.comboBonus);
        }
        // The combo stops at 100 and the bonus at 5,000, so the 101st hit changes neither.
        User.IncrementComboCount();
        Assert.Equal(100, User.comboCount);
        Assert.Equal(5000f, User.comboBonus);
    }

    [Fact]
    public void ScoreBonusAndPlayCountBonusAreClamped()
    {
        StartGame();
        User.cutinBonus = 9000f;
        CutinManager.Instance.dispScoreAndBonusText(CutinManager.Instance.bonusTextObj);
        User.StartCoroutine(User.AddCutinBonus(2f));
        Run("tap");
        // The cutin bonus is held at 9,999.
        Assert.Equal(9999f, User.cutinBonus);
        User.comboBonus = 1e20f;
        // Even with a bonus of 1e20, 100 points stay under 1e18.
        Assert.InRange(User.getPointWithBonus(100), 9.9e17, 1.0e18);
        Storage.savePlayCount(150);
        // The play count bonus is 2.5 at 150 plays and held at 999 at 200,000. The reward uses the
        // raw count: 500 × 200,000 + 2,500.
        Assert.Equal(2.5f, User.getPlayCountBonus());
        Storage.savePlayCount(200000);
        Assert.Equal(999f, User.getPlayCountBonus());
        Assert.Equal(500 * 200000L + 2500, User.getBonusPointByReward());
        User.score = 2000000000000000;
        User.StartCoroutine(User.CalculateResult());
        Run("wait 1.6");
        // 2e15 × 999 ≈ 2e18 would pass 1e18, so the final score is held just below it.
        Assert.Equal(999999999999999995, User.resultFinalScore);
    }

    [Fact]
    public void FeverChanceIsNotRolledDuringFeverOrWithoutAMovie()
    {
        StartGame();
        FeverManager fever = FeverManager.Instance;
        fever.feverChanceRate = 100;
        fever.feverStartTime = 1f;
        fever.resetFeverChanceAtRandom();
        // There is no chance once fever has started (feverStartTime nonzero), without a ready
        // movie, or at a negative rate.
        Assert.False(fever.isFeverChance);
        fever.feverStartTime = 0;
        AdfurikunManager.Instance.movieReady = false;
        fever.resetFeverChanceAtRandom();
        Assert.False(fever.isFeverChance);
        fever.feverChanceRate = -1;
        AdfurikunManager.Instance.movieReady = true;
        fever.resetFeverChanceAtRandom();
        Assert.False(fever.isFeverChance);
    }

    [Fact]
    public void MissZoneExitIsClassifiedBySideThenBackThenFrontElseAPlainMiss()
    {
        // The cases follow the rule's order: sideways speed first, then moving back, then falling
        // at the front. The last case moves forward and is a plain miss.
        var cases = new (Vector3 at, Vector3 velocity, string cutin)[]
        {
            (new Vector3(0, 0.8f, -2.5f), new Vector3(3, 0, 0), ".MissRight"),
            (new Vector3(-0.3f, 0.8f, -1.45f), new Vector3(-3, 0, 0), ".MissLeft"),
            (new Vector3(0, 0.8f, -2.5f), new Vector3(0, 0, 3), ".MissBack"),
            (new Vector3(0, 0.8f, -3.95f), new Vector3(0, -3, 0), ".MissFront"),
            (new Vector3(0, 0.8f, -3.9f), new Vector3(0, 0, -3), "CutinMiss"),
        };
        foreach (var c in cases)
        {
            StartGame();
            GameObject bullet = BulletInHand;
            // The launched layer and no gravity send the bullet through the miss zone along the
            // given path.
            bullet.layer = LayerMask.NameToLayer("BulletLaunched");
            bullet.transform.localPosition = c.at;
            bullet.GetComponent<Rigidbody>().useGravity = false;
            bullet.GetComponent<Rigidbody>().velocity = c.velocity;
            Play.Wait(0.5f);
            Transform shown = GameObject.Find("CutinParent").transform.GetChild(0);
            Assert.True(shown.name.EndsWith(c.cutin), c.cutin + " got " + shown.name + " at " + bullet.transform.position);
            // Only the four classified misses carry a NearMiss child.
            Assert.Equal(c.cutin != "CutinMiss", shown.FindChild("NearMiss") != null);
        }
    }

    [Fact]
    public void ThrowAfterABucketHitWithTheSameItemIsJudgedOnItsOwn()
    {
        StartOwningOnlyItemOneAndItsTarget();
        Run("scene game_scene", "wait 0.5");
        GameObject bullet = BulletInHand;
        bullet.layer = LayerMask.NameToLayer("BulletLaunched");
        bullet.transform.localPosition = new Vector3(0, 0.8f, -2.75f);
        bullet.GetComponent<Rigidbody>().velocity = new Vector3(0, -3, 0);
        Play.Wait(4);
        Assert.Equal(1, User.comboCount);
        string printed = ThrowWide();
        Assert.Contains("[sound] Miss", printed);
        // The earlier bucket hit with the same item must not turn this floor miss into a near
        // miss.
        Assert.DoesNotContain("[sound] NearMiss", printed);
    }
}
