/*
 * Xunit tests of the title scene, each running on the data folder and captured output that Harness
 * sets up. They drive the player with text commands and inspect the scene objects and the
 * StorageManager, ItemManager, LoginManager and AudioManager singletons directly. Several tests
 * call Start more than once. The data folder survives between those calls, so saved values such as
 * the give time or high score carry into the next launch, which is how later days and returning
 * visits are set up.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : Harness
{
    private static StorageManager Storage { get { return StorageManager.Instance; } }

    /// <summary>
    /// A window counts as shown when its Canvas component is enabled, whether or not its object is
    /// active.
    /// </summary>
    private static bool Shown(string canvasObject) { return GameObject.Find(canvasObject).GetComponent<Canvas>().enabled; }

    /// <summary>
    /// Day thumbnails are children of Thumbnails named by their day number, so day 1 is the child
    /// "1".
    /// </summary>
    private static Transform Day(int day) { return GameObject.Find("Thumbnails").transform.FindChild(day.ToString()); }

    [Fact]
    public void FirstLaunchGivesDayOneBonusAndLaterVisitRollsTheInterstitial()
    {
        Start();
        Run("wait 1.5");
        string printed = Printed();
        Assert.Contains("[sound] BGMTitle", printed);
        Assert.Contains("[ad] header banner shown", printed);
        Assert.Contains("[sign-in] not available here", printed);
        Assert.Equal("0", TextOf("HighScoreText"));
        Assert.True(Shown("LoginBonusWindow"));
        Assert.Contains("ユーチューバー", TextOf("TodayText"));
        Assert.Contains("まるお", TextOf("NextText"));
        Assert.True(Day(1).FindChild("GetText").GetComponent<Text>().enabled);
        Assert.True(Day(1).FindChild("CheckMark").GetComponent<Image>().enabled);
        Assert.False(Day(2).FindChild("CheckMark").GetComponent<Image>().enabled);
        // Collection id 33 is unlocked and the give index moves to 1 after the first bonus.
        Assert.True(Storage.loadUserCollection(33));
        Assert.Equal(1, Storage.loadGiveIndex());

        Storage.saveHighscore(1234567);
        // The debug scene's button reloads the title, which must show the saved score with
        // thousands separators.
        Run("scene debug_scene", "click BtnGoTitle", "wait 1");
        Assert.Equal("1,234,567", TextOf("HighScoreText"));
        Assert.Contains("[ad] settings loaded", Printed());
    }

    [Fact]
    public void NextDayGivesTheNextTargetOnce()
    {
        Start();
        // Moving the last give time back a day and starting again on the same folder simulates
        // logging in the next day.
        Storage.saveGiveTime(DateTime.Now.AddDays(-1));
        Start();
        Run("wait 1.5");
        Assert.True(Storage.loadUserCollection(34));
        Assert.Equal(2, Storage.loadGiveIndex());
        Assert.Contains("まるお", TextOf("TodayText"));
        Assert.Contains("明日は「<color=yellow>TAKUMI", TextOf("NextText"));
        Assert.True(Day(2).FindChild("GetText").GetComponent<Text>().enabled);
        Assert.True(Day(1).FindChild("CheckMark").GetComponent<Image>().enabled);
        Assert.False(Day(1).FindChild("GetText").GetComponent<Text>().enabled);

        // All three given: no more windows, whatever the day.
        Storage.saveGiveIndex(3);
        Storage.saveGiveTime(DateTime.Now.AddDays(-1));
        Start();
        Run("wait 1.5");
        Assert.False(Shown("LoginBonusWindow"));
    }

    [Fact]
    public void BonusDayStartsAtFiveInTheMorning()
    {
        Start();
        // This gives the latest 5:00 boundary. At 03:00 on the 10th, minus 5 hours is 22:00 on the
        // 9th, giving 05:00 on the 9th. At 07:00 on the 10th it gives 05:00 on the 10th.
        DateTime dayStart = DateTime.Now.AddHours(-5).Date.AddHours(5);
        Storage.saveGiveTime(dayStart.AddMinutes(-1));
        // A give time one minute before the boundary means a bonus is due, and one minute after
        // means it is not.
        Assert.True(LoginManager.Instance.hasBonus());
        Storage.saveGiveTime(dayStart.AddMinutes(1));
        Assert.False(LoginManager.Instance.hasBonus());
    }

    [Fact]
    public void BonusWindowClosesAndTweetsTheUnlockedTarget()
    {
        Start();
        Run("wait 1.5");
        Printed();
        Run("click BtnTweetUnlock", "wait 0.2");
        string printed = Printed();
        Assert.Contains("[analytics] tweet LOGINBONUS", printed);
        Assert.Contains("ユーチューバーをアンロックした！", printed);
        // The image path sits between "[image " and the next "]", so "[image /tmp/a.png]" yields
        // "/tmp/a.png".
        string image = printed.Split("[image ")[1].Split(']')[0];
        Assert.True(File.Exists(image));
        Run("click BtnLBClose");
        Assert.False(Shown("LoginBonusWindow"));
    }

    [Fact]
    public void StartAndCollectionEachLoadTheirSceneOnce()
    {
        Start();
        Run("click BtnStart", "click BtnStart");
        // Only one analytics line is allowed, so the second click must not start the game again.
        Assert.Single(Printed().Split('\n'), l => l.Contains("[analytics] game start"));
        Run("wait 0.1");
        Assert.Equal("game_scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Run("scene title_scene", "click BtnCollection", "click BtnCollection", "wait 0.1");
        Assert.Single(Printed().Split('\n'), l => l.Contains("[analytics] user collection"));
        Assert.Equal("user_collection_scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TitleButtonsTweetRankAndLink()
    {
        Start();
        Run("click BtnTweet", "click BtnRanking", "click BtnMoreGames");
        string printed = Printed();
        Assert.Contains("[share Twitter] 最高スコア【0】", printed);
        // Unlike the unlock tweet, the plain score tweet carries no image.
        Assert.DoesNotContain("[image", printed);
        Assert.Contains("[leaderboard] show", printed);
        Assert.Contains("[url] open http://games.example/more", printed);
    }

    [Fact]
    public void MuteStopsMusicAndEffectsUntilSwitchedBack()
    {
        Start();
        Run("click BtnMute", "wait 0.1");
        Assert.Equal("MuteOn", GameObject.Find("BtnMute").GetComponent<Image>().sprite.name);
        // Muting must stop the music and also silence effects played afterwards, which would
        // otherwise print a sound line.
        Assert.False(AudioManager.Instance.IsPlayingBGM());
        Printed();
        AudioManager.Instance.ControllSE("Tap01", "Play");
        Assert.DoesNotContain("[sound]", Printed());
        Run("click BtnMute", "wait 0.1");
        Assert.Equal("MuteOff", GameObject.Find("BtnMute").GetComponent<Image>().sprite.name);
        Assert.True(AudioManager.Instance.IsPlayingBGM());
    }

    [Fact]
    public void HelpShowsThePageInViewWithNextAndBackOnlyWherePagesFollow()
    {
        Start();
        Run("click BtnHelp");
        Assert.Equal("HelpPage1 BtnHelpNext BtnHelpClose", HelpOnScreen());
        Run("click BtnHelpNext");
        Assert.Equal("HelpPage2 BtnHelpNext BtnHelpBack BtnHelpClose", HelpOnScreen());
        Run("click BtnHelpNext");
        Assert.Equal("HelpPage3 BtnHelpBack BtnHelpClose", HelpOnScreen());
        Printed();
        Run("click BtnHelpNext");
        // Clicking a button that is not on screen still counts as a successful command, but it
        // prints this message.
        Assert.Contains("no button BtnHelpNext on the screen", Printed());
        Run("click BtnHelpBack", "click BtnHelpBack");
        // Two Backs from page 3 return to page 1, and reopening help after Close starts on page 1
        // again.
        Assert.Equal("HelpPage1 BtnHelpNext BtnHelpClose", HelpOnScreen());
        Run("click BtnHelpClose");
        Assert.Equal(string.Empty, HelpOnScreen());
        Run("click BtnHelp");
        Assert.Equal("HelpPage1 BtnHelpNext BtnHelpClose", HelpOnScreen());
    }

    /// <summary>The help page and its buttons that the screen shows, by name.</summary>
    private static string HelpOnScreen()
    {
        // The && binds tighter than ||, so only BtnHelp lines exclude the title's own "BtnHelp:"
        // button. A kept line such as "BtnHelpNext: ..." yields "BtnHelpNext". A kept line without
        // a colon would make Substring throw.
        return string.Join(" ", Play.ScreenText().Split('\n').Select(line => line.Trim())
            .Where(line => line.StartsWith("HelpPage") || line.StartsWith("BtnHelp") && !line.StartsWith("BtnHelp:"))
            .Select(line => line.Substring(0, line.IndexOf(':'))));
    }

    [Fact]
    public void BackgroundHopsAUsableTargetAndHidesFeverUntilAllUnlocked()
    {
        Start();
        Assert.False(GameObject.Find("BackGround").transform.FindChild("BackFever").gameObject.activeSelf);
        // The usable targets are gathered before waiting, so the check compares against the state
        // at scene start.
        Transform[] usable = GameObject.Find("BackTargets").transform.Cast<Transform>()
            .Where(t => t.GetComponent<TargetController>().targetData.canUse).ToArray();
        Run("wait 2.1");
        // After the wait, exactly one usable target is raised above y 0, and every other target
        // stays at 0.
        Assert.Single(usable, t => t.localPosition.y > 0);
        Assert.All(GameObject.Find("BackTargets").transform.Cast<Transform>().Except(usable), t => Assert.Equal(0f, t.localPosition.y));

        UserCollectionData all = StorageManager.Instance.loadUserCollectionAll();
        // Marking every entry unlocked and reloading the title must bring the fever background up.
        all.unlockList = all.unlockList.ConvertAll(b => true);
        StorageManager.Instance.saveUserCollectionAll(all);
        Run("scene title_scene");
        Assert.True(GameObject.Find("BackFever").activeSelf);
    }

    [Fact]
    public void CameraAndCanvasFitTheDesignToTheScreen()
    {
        Start(width: 1080, height: 1920);
        Rect rect = Find<Camera>().rect;
        // For a 1080x1920 screen the view is letterboxed: 0.078 + 0.844 + 0.078 = 1 of the height,
        // with full width.
        Assert.Equal(0f, rect.x, 3);
        Assert.Equal(0.078f, rect.y, 3);
        Assert.Equal(1f, rect.width, 3);
        Assert.Equal(0.844f, rect.height, 3);
        // CanvasScaler uses 0 to match width in portrait and 1 to match height in landscape.
        Assert.Equal(0f, Find<CanvasScaler>().matchWidthOrHeight);
        Start(width: 1920, height: 1080);
        Assert.Equal(1f, Find<CanvasScaler>().matchWidthOrHeight);
        Assert.Equal(4.8f, Find<Camera>().orthographicSize, 3);
        // In landscape the bars move to the sides, so the viewport no longer starts at x 0.
        Assert.True(Find<Camera>().rect.x > 0);
    }

    [Fact]
    public void SecondRunKeepsTheSavedData()
    {
        Start();
        Run("wait 1.5");
        Storage.saveHighscore(900);
        Storage.saveTotalPoint(450);
        Start();
        Run("wait 1.5");
        Assert.Equal("900", TextOf("HighScoreText"));
        Assert.Equal(450, Storage.loadTotalPoint());
        Assert.True(Storage.loadUserCollection(33));
        // A second launch on the same day shows no bonus window and leaves the give index at 1.
        Assert.False(Shown("LoginBonusWindow"));
        Assert.Equal(1, Storage.loadGiveIndex());
    }

    [Fact]
    public void CollectionIsOneListByPositionStartingFromTheDefaults()
    {
        Start();
        var list = Storage.loadUserCollectionAll().unlockList;
        Assert.Equal(ItemManager.Instance.getUserCollectionList().Count, list.Count);
        Assert.True(list[0]);
        // The list is indexed by id minus one, so id 33 is index 32, and saving id 20 sets index
        // 19.
        Assert.True(list[32]);
        Assert.False(list[19]);
        Storage.saveUserCollection(20, true);
        Assert.True(Storage.loadUserCollectionAll().unlockList[19]);
        ItemManager.Instance.UpdateCanUseFlg();
        // UpdateCanUseFlg must run before canUse reflects the newly saved unlock.
        Assert.True(ItemManager.Instance.getTargetDataById(20).canUse);
        Assert.False(ItemManager.Instance.getItemDataById(4).canUse);
    }
}
