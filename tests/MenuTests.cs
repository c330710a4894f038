/*
 * Drives the menus with Program.Command strings and checks the active scene, saved prefs and which
 * objects exist. Tapping LevelN loads build index N, and scene 0 is the menu.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Levels, pause, moving between levels, options and the level select.
public class MenuTests : GameTest
{
    [Fact]
    public void LevelButtonPlaysTheLevelWithTheSavedSkinAndSkybox()
    {
        PlayerPrefs.SetInt("skybox", 1);
        PlayerPrefs.SetInt("playerMat", 10);
        Unlock(2);
        // The reloaded menu has already read 2. The check further down expects 2 again, so
        // starting the level must write the pref itself.
        PlayerPrefs.SetInt("UnlockedLevels", 0);
        // Stepping left dodges the block that ends a Level2 run left on the middle rail at about
        // 1.6 seconds.
        Do("tap Level2", "key left");
        Assert.Equal(2, Scene);
        Assert.Equal("Skybox1", RenderSettings.skybox.name);
        Assert.Equal("Skin10", Find<Renderer>("Player").material.name);
        Assert.Equal("Level 2", Text("LevelText"));
        Assert.Equal(1, Find<Text>("LevelText").color.a);
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevels"));
        Do("wait 2.9");
        // The title starts fully opaque and fades below 0.1 alpha within 2.9 seconds.
        Assert.True(Find<Text>("LevelText").color.a < 0.1f);
    }

    [Fact]
    public void PauseStopsThePlayerAndResumeGoesOn()
    {
        Do("tap Level1", "wait 0.5", "tap Pause");
        var player = GameObject.Find("Player").transform;
        float z = player.position.z;
        Do("wait 1");
        Assert.True(Shown("PauseMenu"));
        Assert.Equal(z, player.position.z);
        Do("tap Resume", "wait 0.5");
        Assert.False(Shown("PauseMenu"));
        // Moving more than 4 units in half a second shows that running went on, not just that the
        // menu closed.
        Assert.True(player.position.z > z + 4);
    }

    [Fact]
    public void NextPreviousReplayAndMainMenuDoubleNothing()
    {
        Unlock(2);
        Do("tap Level2", "key left", "wait 4", "tap Next");
        Assert.Equal(3, Scene);
        Do("key left", "wait 4", "tap Previous");
        Assert.Equal(2, Scene);
        // Winning Level2 unlocked 3, and playing an earlier level does not lower it.
        Assert.Equal(3, PlayerPrefs.GetInt("UnlockedLevels"));
        Do("key left", "wait 4", "tap Replay");
        Assert.Equal(2, Scene);
        Do("tap Pause", "tap PauseMainMenu");
        Assert.Equal(0, Scene);
        // After several level loads and a return to scene 0, each of these objects must exist
        // exactly once, so reloading the menu does not duplicate them.
        foreach (var name in new[] { "MenuManager", "MenuCanvas", "EventSystem", "AudioManager", "Banner", "LevelSelect" })
        {
            Assert.Single(Engine.Objects, o => o.name == name);
        }
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void OptionsToggleAndBackReturnsWhereTheyWereOpened()
    {
        Do("tap Options", "tap RetryDisabled");
        Assert.True(MenuManager.AutoRetry);
        Assert.True(Shown("RetryEnabled"));
        Assert.False(Shown("RetryDisabled"));
        Do("tap Back");
        Assert.True(Shown("MainMenu"));
        Assert.False(Shown("OptionsMenu"));
        Do("tap Level1", "tap Pause", "tap PauseOptions", "tap Back");
        Assert.True(Shown("PauseMenu"));
        Assert.False(Shown("MainMenu"));
    }

    [Fact]
    public void LevelSelectUnlocksUpToTheSavedLevelAndScrollsWithinBounds()
    {
        Unlock(2);
        Assert.True(Find<Button>("Level2").interactable);
        Assert.False(Find<Button>("Level3").interactable);
        var list = Find<RectTransform>("LevelList");
        Do("swipe left");
        // Each swipe shifts the list by 200. Six more left swipes would reach -1400, but the list
        // stops at -1100, and seven right swipes stop at 0.
        Assert.Equal(-200, list.anchoredPosition.x);
        Do(Enumerable.Repeat("swipe left", 6).ToArray());
        Assert.Equal(-1100, list.anchoredPosition.x);
        Do(Enumerable.Repeat("swipe right", 7).ToArray());
        Assert.Equal(0, list.anchoredPosition.x);
    }
}
