using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CollectionTests : Harness
{
    private static StorageManager Storage { get { return StorageManager.Instance; } }

    /// <summary>A new player with the points given, in the collection scene.</summary>
    private void StartCollection(long points, params int[] owned)
    {
        Start();
        Storage.saveTotalPoint(points);
        foreach (int id in owned) Storage.saveUserCollection(id);
        Run("scene user_collection_scene", "wait 0.1");
        // Takes the output so far, so later Printed() calls hold only what the test's own steps
        // produce.
        Printed();
    }

    private static Image ImageOf(string name) { return GameObject.Find(name).GetComponent<Image>(); }

    private static bool Open(string panel) { return GameObject.Find(panel) != null; }

    [Fact]
    public void ThumbnailsShowOwnershipFingersGreyAndTheHeader()
    {
        StartCollection(450);
        // The screen does not show saved changes at once; the 3.1 s wait below shows the new total
        // only after a delay.
        Run("wait 1.6");
        Assert.Equal("Item01.thumb", ImageOf("ThumbItem01").sprite.name);
        // Item 4 costs 500 and item 16 costs 400. With 450 points, item 4 stays locked, dimmed to
        // 100/255 and without a finger, while item 16 gets a finger.
        Assert.Equal("Item04.thumbLock", ImageOf("ThumbItem04").sprite.name);
        Assert.True(GameObject.Find("ThumbItem16").transform.FindChild("Finger").gameObject.activeSelf);
        Assert.False(GameObject.Find("ThumbItem04").transform.FindChild("Finger").gameObject.activeSelf);
        Assert.Equal(100 / 255f, ImageOf("ThumbItem04").color.r, 3);
        Assert.Equal(1f, ImageOf("ThumbItem16").color.r);
        Assert.Equal("450P", TextOf("RemainPoint"));
        Assert.Equal("※アンロックできるアイテムが\nあります", TextOf("AlertUnlockText"));

        // The total is saved while the screen is open, and the header shows it with a thousands
        // separator only after the wait.
        Storage.saveTotalPoint(1234);
        Run("wait 3.1");
        Assert.Equal("1,234P", TextOf("RemainPoint"));
        Assert.Equal("※アンロックできるアイテムと\nオブジェがあります", TextOf("AlertUnlockText"));
    }

    [Fact]
    public void BulletRoutesToDetailShortageHintOrUnlockOffer()
    {
        StartCollection(450);
        Run("click ThumbItem01");
        // Bullet details are tinted green (230/255) and have no target thumbnail. Target details
        // are tinted red (200/255).
        Assert.Equal(230 / 255f, ImageOf("Detail").color.g, 3);
        Assert.Equal("Item01.mainImage", ImageOf("BulletThumb").sprite.name);
        Assert.False(ImageOf("TargetThumb").enabled);
        Assert.Equal("No.001", TextOf("DetailId"));
        Assert.Equal("レア度\t：\u3000★\nタイプ\t：\u3000文房具\n重さ\t\t：\u3000軽い\nポイント：\u3000100P", TextOf("DetailData"));
        // Owned opens the details, 500P against 450 opens the shortage hint, and 400P opens the
        // unlock offer.
        Run("click BtnCloseDetail", "click ThumbItem04");
        Assert.True(Open("Hint"));
        Assert.Equal("必要ポイント：500P\n\n所持ポイントが不足しています！", TextOf("HintMessage"));
        Run("click BtnCloseHint", "click ThumbItem16");
        Assert.True(Open("Unlock"));
        Assert.Equal("No.016\u3000給食のパン", TextOf("UnlockTopic"));
        Assert.StartsWith("必要ポイント：400P", TextOf("UnlockMessage"));
    }

    [Fact]
    public void TargetRoutesToDetailEvolutionLoginHintShortageAndOffers()
    {
        StartCollection(2800);
        Storage.incrementHitCount(18);
        Run("click ThumbTarget18");
        Assert.Equal(200 / 255f, ImageOf("Detail").color.r, 3);
        Assert.Equal("Target18.mainImage", ImageOf("TargetThumb").sprite.name);
        Assert.EndsWith("撃退数\t：\u30001", TextOf("DetailData"));
        // Target 18 evolves into 36 only once 18's reaction cutin is owned. Until then the evolve
        // button opens a hint to see that cutin in play.
        Run("click BtnEvolution");
        Assert.True(Open("Hint"));
        Assert.Equal("No.036\u3000留学生（覚醒）", TextOf("HintTopic"));
        Assert.EndsWith("※ゲームをプレイして、留学生のカットインを見よう！", TextOf("HintMessage"));
        // Login target 34 gives a come-back-tomorrow hint instead of an offer, while 26 is
        // offered.
        Run("click BtnCloseHint", "click BtnCloseDetail", "click ThumbTarget34");
        Assert.StartsWith("まだアンロックされていません\n※明日以降も", TextOf("HintMessage"));
        Run("click BtnCloseHint", "click ThumbTarget26");
        Assert.True(Open("Unlock"));

        // With the cutin owned, 2,800 points fall short of the evolution and 3,000 are enough.
        Storage.saveUserCollection(ItemManager.Instance.getTargetDataById(18).reactionCutin.id);
        Run("click BtnCloseUnlock", "click ThumbTarget36");
        Assert.EndsWith("所持ポイントが不足しています！", TextOf("HintMessage"));
        Storage.saveTotalPoint(3000);
        Run("click BtnCloseHint", "click ThumbTarget36");
        Assert.True(Open("Evolution"));
        Assert.Equal("Target18.thumb", ImageOf("BeforeThumb").sprite.name);
        Assert.Equal("Target36.thumbLock", ImageOf("AfterThumb").sprite.name);
        Assert.Contains("留学生を進化させますか？", TextOf("EvolutionMessage"));
    }

    [Fact]
    public void CutinRoutesToDetailOrMaskedHint()
    {
        StartCollection(0, 37);
        Run("click ThumbCutin37");
        CutinDataStruct cutin = ItemManager.Instance.getCutinDataById(37);
        Assert.Equal("スコアボーナス：×" + cutin.bonusRate.ToString("F1") + "\n\n" + cutin.description, TextOf("CutinDescription"));
        Assert.Equal(cutin.label, TextOf("CutinLabel"));
        Run("click BtnCloseDetailCutin", "click ThumbCutin38");
        Assert.Equal("No.038\u3000？？？", TextOf("HintTopic"));
        Assert.Equal("Cutin38.thumbLock", ImageOf("HintThumb").sprite.name);
    }

    [Fact]
    public void UnlockSavesSpendsAndTheGameThenUsesIt()
    {
        StartCollection(1000);
        Run("click ThumbItem16", "click BtnUnlock");
        Assert.Contains("[analytics] unlock 給食のパン", Printed());
        Assert.True(Storage.loadUserCollection(16));
        // 1,000 − 400 for item 16 = 600.
        Assert.Equal(600, Storage.loadTotalPoint());
        Assert.Equal("「<color=yellow>給食のパン</color>」が出てくるようになった！", TextOf("ResultText"));
        Assert.Equal("Item16.mainImage", ImageOf("ResultBulletThumb").sprite.name);
        Assert.False(Open("Unlock"));
        Run("click BtnCloseResult");
        Assert.False(Open("Result"));
        Run("scene game_scene");
        Assert.Contains(ItemManager.Instance.getItemDataById(16), ItemManager.Instance.getItemDatasAtUseble());
    }

    [Fact]
    public void EvolutionReplacesTheBaseTargetInTheGame()
    {
        // Owns id 18 + 20 = 38, so target 36 can evolve at once. 3,500 − 3,000 leaves the 500
        // checked below.
        StartCollection(3500, 18 + 20);
        Run("click ThumbTarget36", "click BtnEvolve");
        Assert.True(Storage.loadUserCollection(36));
        Assert.Equal(500, Storage.loadTotalPoint());
        Assert.Equal("Target36.mainImage", ImageOf("ResultTargetThumb").sprite.name);
        Run("click BtnCloseResult");
        Assert.False(Open("Evolution"));
        Run("scene game_scene");
        var usable = ItemManager.Instance.getTargetDatasAtUseble().Select(t => t.id).ToList();
        Assert.Contains(36, usable);
        Assert.DoesNotContain(18, usable);
    }

    [Fact]
    public void TweetsAndBackToTitleOnce()
    {
        StartCollection(1000, 37);
        Run("click ThumbCutin37", "click BtnTweetCutin", "wait 0.2");
        string printed = Printed();
        Assert.Contains("[analytics] tweet CUTIN", printed);
        Assert.Contains(ItemManager.Instance.getCutinDataById(37).tweetText, printed);
        Assert.Contains(".png]", printed);
        Run("click BtnCloseDetailCutin", "click ThumbItem16", "click BtnUnlock", "click BtnTweetUnlock", "wait 0.2");
        Assert.Contains("給食のパンが出てくるようになった！", Printed());
        // The second Back click comes before the scene changes and must play nothing: exactly one
        // tap sound.
        Run("click BtnBack", "click BtnBack", "wait 0.1");
        Assert.Equal("title_scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(1, Printed().Split("[sound] Tap01").Length - 1);
    }

    [Fact]
    public void NextLockIsTheCheapestWithTiesToTheLaterAndSkipsLoginTargets()
    {
        Start();
        ItemManager.Instance.UpdateCanUseFlg();
        ItemDataStruct bread = ItemManager.Instance.getItemDataById(16);
        ItemDataStruct tambourine = ItemManager.Instance.getItemDataById(15);
        // The next lock is the cheapest locked item. On a tie the later one (16 over 15) wins.
        Assert.Same(bread, ItemManager.Instance.getNextLockItemData());
        int price = tambourine.price;
        // Prices sit on shared data objects, so the finally restores 15's price for later tests.
        try
        {
            tambourine.price = bread.price;
            Assert.Same(bread, ItemManager.Instance.getNextLockItemData());
            tambourine.price = bread.price - 1;
            Assert.Same(tambourine, ItemManager.Instance.getNextLockItemData());
        }
        finally
        {
            tambourine.price = price;
        }
        // 26, not login target 34.
        Assert.Equal(26, ItemManager.Instance.getNextLockTargetData().id);
        foreach (ItemDataStruct item in ItemManager.Instance.getItemDatasAll()) Storage.saveUserCollection(item.id);
        ItemManager.Instance.UpdateCanUseFlg();
        Assert.Null(ItemManager.Instance.getNextLockItemData());
    }

    [Fact]
    public void FingerNeverShowsOnLoginTargetsAndWaitsForTheBaseCutinOnEvolutions()
    {
        StartCollection(100000);
        Run("wait 1.6");
        System.Func<string, bool> finger = n => GameObject.Find(n).transform.FindChild("Finger").gameObject.activeSelf;
        // With 100,000 points, the finger shows on 26, never on login target 34, and on 36 only
        // once the base's cutin is owned and the screen has refreshed.
        Assert.True(finger("ThumbTarget26"));
        Assert.False(finger("ThumbTarget34"));
        Assert.False(finger("ThumbTarget36"));
        Storage.saveUserCollection(ItemManager.Instance.getTargetDataById(18).reactionCutin.id);
        Run("wait 1.5");
        Assert.True(finger("ThumbTarget36"));
    }
}
