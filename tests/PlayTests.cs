/*
 * Plays levels with key, swipe and wait commands and checks steering, jumping, pickups, the HUD,
 * and how a run ends. Times are seconds of game time. Level2 and Level3 runs step left to avoid
 * dying, and the death tests leave that step out.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// Playing a level.
public class PlayTests : GameTest
{
    static Transform Player => GameObject.Find("Player").transform;

    /// <summary>
    /// The assertions below show the rails are -1, 0 and 1, and the player's x is twice the rail.
    /// </summary>
    static int Rail => Find<PlayerController>("Player").rail();

    [Fact]
    public void PlayerRunsAndSteersByKeysAndSwipesWithinTheRails()
    {
        Unlock(3);
        // Two left steps from the middle stop at rail -1. Three right swipes from there stop at
        // rail 1.
        Do("tap Level3", "key left", "wait 0.2", "key left", "wait 0.2");
        Assert.Equal(-1, Rail);
        Assert.Equal(-2, Player.position.x);
        Do("swipe right", "wait 0.2", "swipe right", "wait 0.2", "swipe right", "wait 0.2");
        Assert.Equal(1, Rail);
        Assert.Equal(2, Player.position.x);
        Assert.InRange(Player.position.z, 12, 18);
    }

    [Fact]
    public void JumpPlaysItsSoundAndLandsWithDustAndDuckStandsUpAgain()
    {
        Unlock(2);
        Do("tap Level2", "key left", "wait 0.2", "key up", "wait 0.5");
        // Sounds are checked through the "sound:" lines captured from the console.
        Assert.Contains("sound: Jump", output.ToString());
        Assert.True(Player.position.y > 2);
        Do("wait 0.9");
        // 0.4 is the resting height. By 1.4 seconds the jump has landed and spawned dust.
        Assert.Equal(0.4f, Player.position.y, 2);
        Assert.True(Shown("Dust(Clone)"));
        Do("key down", "wait 0.2");
        // Ducking squashes the height below half. Within 0.7 seconds more it grows back and the
        // state returns to kStanding.
        Assert.True(Player.localScale.y < 0.5f);
        Do("wait 0.7");
        Assert.True(Player.localScale.y > 0.7f);
        Assert.Equal(PlayerController.state_t.kStanding, Find<PlayerController>("Player").state_);
    }

    [Fact]
    public void CameraAndTrailFollowThePlayer()
    {
        Do("tap Level1", "key left", "wait 1");
        var camera = GameObject.Find("Main Camera").transform.position;
        // The camera stays 5 units behind the player and follows half its sideways offset. The
        // trail stays 1 unit behind.
        Assert.Equal(Player.position.z - 5, camera.z, 3);
        Assert.Equal(Player.position.x * 0.5f, camera.x, 3);
        Assert.Equal(Player.position.z - 1, GameObject.Find("Trail").transform.position.z, 3);
    }

    [Fact]
    public void CoinCountsOneWithItsSoundAndIsGone()
    {
        Do("tap Level1", "wait 1.1");
        Assert.Equal("1", Text("Coins"));
        Assert.Contains("sound: Coin", output.ToString());
        // Level1's first coin sits at z 10. It is reached by 1.1 seconds and must be removed.
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Coin" && o.transform.position.z == 10);
    }

    [Fact]
    public void CoinCountsTwoDuringTheBonusAndNothingAtTheCap()
    {
        // One bonus level makes each coin count as two, so the first coin shows 2.
        Find<MenuManager>("MenuManager").add_coin_bonif(1);
        Do("tap Level1", "wait 1.1");
        Assert.Equal("2", Text("Coins"));
        // Puts the static counter at its cap, so further pickups must not raise it.
        LowerCoins.normalCoins_ = 999999;
        Do("wait 0.5");
        Assert.Equal("999999", Text("Coins"));
    }

    [Fact]
    public void SpecialCoinCounts()
    {
        Unlock(2);
        Do("tap Level2", "key left", "wait 3.2");
        Assert.Equal("1", Text("SpecialCoins"));
    }

    [Fact]
    public void ProgressBarFillsTowardTheFinish()
    {
        Unlock(2);
        Do("tap Level2", "key left", "wait 2");
        var bar = Find<Slider>("LevelProggressBar");
        // A maxValue of 40 with a value near 20 after 2 seconds puts the player about halfway to
        // the finish.
        Assert.Equal(40, bar.maxValue);
        Assert.InRange(bar.value, 19, 21);
    }

    [Fact]
    public void WinShowsTheRecordSavesCoinsAndSetsOffFireworks()
    {
        Unlock(2);
        // Two bonus levels double this run's coins to 6. The win uses up one of them, leaving 1 as
        // checked below, so the replay is doubled too.
        Find<MenuManager>("MenuManager").add_coin_bonif(2);
        Do("tap Level2", "key left", "wait 4");
        Assert.True(Shown("WinMenu"));
        Assert.Equal("You collected:\n6 coins and beat\nyour record\nof 0 coins!", Text("WinInfo"));
        // Full red marks the first big coin as taken. Coin2 stays dimmed at 0.2, matching the
        // saved BigCoins2 of 1.
        Assert.Equal(1, Find<Image>("Coin1").color.r);
        Assert.Equal(0.2f, Find<Image>("Coin2").color.r);
        Assert.Equal(6, PlayerPrefs.GetInt("NormalCoins"));
        Assert.Equal(6, PlayerPrefs.GetFloat("Level2"));
        Assert.Equal(1, PlayerPrefs.GetInt("BigCoins2"));
        Assert.True(Shown("Fireworks(Clone)"));
        Assert.Contains("sound: FireworksSound", output.ToString());
        Assert.True(Advertisement.Banner.isShowing);
        Assert.Equal(1, Find<MenuManager>("MenuManager").coin_bonif());
        Do("tap Replay", "key left", "wait 4");
        // Six now only equals the saved record of 6, so the replay gets the shorter message.
        Assert.Equal("You collected: \n6 coins!\n", Text("WinInfo"));
    }

    [Fact]
    public void DeathOnABlockExplodesSlowsTimeAndShowsTheCoins()
    {
        Unlock(2);
        // Without steering, the player hits the Level2 block before 1.6 seconds.
        Do("tap Level2", "wait 1.6");
        Assert.True(Shown("DeathExplosion(Clone)"));
        Assert.Contains("sound: Explosion", output.ToString());
        Assert.True(Time.timeScale < 0.5f);
        Do("wait 3");
        Assert.True(Shown("GameOverMenu"));
        Assert.Equal("But you collected:\n1 coins! :)\n", Text("GameOverInfo"));
        // Coins picked up before dying are still added to the saved total.
        Assert.Equal(1, PlayerPrefs.GetInt("NormalCoins"));
    }

    [Fact]
    public void DeathWithoutCoinsSaysSoAndAutoRetryReloadsInstead()
    {
        Unlock(3);
        Do("tap Level3", "wait 5");
        Assert.Equal("Without collecting\nany coins :(", Text("GameOverInfo"));
        MenuManager.AutoRetry = true;
        // With AutoRetry on, the next death reloads scene 3 on its own: no game-over menu, and a
        // new Player object.
        Do("tap Retry");
        var player = GameObject.Find("Player");
        Do("wait 5");
        Assert.Equal(3, Scene);
        Assert.False(Shown("GameOverMenu"));
        Assert.NotSame(player, GameObject.Find("Player"));
    }

    [Fact]
    public void TutorialTriggerSlowsTimeAndShowsItsHintUntilLeft()
    {
        Do("tap Level1", "wait 2");
        // The trigger near Level1's start slows time to 0.06 and shows the hint until the player
        // steers off.
        Assert.Equal(0.06f, Time.timeScale, 3);
        Assert.True(Shown("SwipeSide"));
        Do("key left", "wait 4");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("SwipeSide"));
    }

    [Fact]
    public void FirstTutorialHintShowsOnlyOnTheMiddleRail()
    {
        // A player already off the middle rail passes the first trigger at normal speed.
        Do("tap Level1", "key left", "wait 2");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("SwipeSide"));
    }
}
