using UnityEngine;
using Xunit;

public class DebugTests : Harness
{
    [Fact]
    public void DebugButtonsGoToScenesAndChangeTheSavedData()
    {
        Start();
        Run("wait 1.5", "scene debug_scene", "click BtnPointUpdate", "click BtnCheat");
        Assert.Equal(100000, StorageManager.Instance.loadTotalPoint());
        Assert.DoesNotContain(false, StorageManager.Instance.loadUserCollectionAll().unlockList);
        Run("click BtnGoCollection", "click BtnGoCollection", "wait 0.1");
        Assert.Equal("user_collection_scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("100,000P", TextOf("RemainPoint"));

        Run("scene debug_scene", "click BtnResetCheat");
        Assert.Equal(ItemManager.Instance.getUserCollectionList(), StorageManager.Instance.loadUserCollectionAll().unlockList);
        // Clears every saved key, so the next start acts as a first launch: login bonus shown,
        // give index 1, start tutorial in the game.
        Run("click BtnInitializeAll");
        Assert.False(PlayerPrefs.HasKey(StorageKeyName.GIVE_INDEX));
        Start();
        Run("wait 1.5");
        Assert.True(GameObject.Find("LoginBonusWindow").GetComponent<Canvas>().enabled);
        Assert.Equal(1, StorageManager.Instance.loadGiveIndex());
        Run("scene game_scene", "wait 0.6");
        Assert.True(GameObject.Find("TutorialWind").activeSelf);
    }
}
