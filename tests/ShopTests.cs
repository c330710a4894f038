/*
 * Checks shop prices and purchases against the saved coin total, plus the banner and interstitial
 * ads, the rewarded videos and the remove-ads purchase through Purchaser. Ads and store results
 * are observed as console lines captured in output.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The shop, the ads and the remove-ads purchase.
public class ShopTests : GameTest
{
    /// <summary>
    /// Saves the coin total, then reloads the menu so the shop starts from it.
    /// </summary>
    static void Coins(int coins)
    {
        PlayerPrefs.SetInt("NormalCoins", coins);
        Unlock(1);
    }

    /// <summary>
    /// Splitting on the phrase gives one more piece than there are matches, so this counts that
    /// placement's "ad shown:" lines.
    /// </summary>
    int Ads(string placement) => output.ToString().Split("ad shown: " + placement).Length - 1;

    [Fact]
    public void BuyingDeductsTheSavedCoinsAndEquipsTheItem()
    {
        Coins(1000);
        Do("tap Shop");
        Assert.Equal("300", Text("Skybox1Price"));
        Assert.True(Shown("Skybox1Coin"));
        Assert.False(Shown("Skybox0Price"));
        // Skybox0 shows no price and Skybox1 costs 300, so 1000 coins leave 700 after buying and
        // equipping it.
        Do("tap Skybox1", "tap Buy");
        Assert.Equal("700", Text("CoinNumber"));
        Assert.Equal("Skybox1", RenderSettings.skybox.name);
        Assert.False(Shown("Skybox1Price"));
        Do("tap Skin10", "tap Buy", "tap CloseShop", "tap Level1");
        // Skin10 then took 500 of the remaining 700, and both choices carry into the level.
        Assert.Equal(200, PlayerPrefs.GetInt("NormalCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("bisBought_10"));
        Assert.Equal("Skin10", Find<Renderer>("Player").material.name);
    }

    [Fact]
    public void TooFewCoinsChangeNothingAndABoughtItemEquips()
    {
        Coins(100);
        // 100 is below the 300 price, so coins, the bought flag and the skybox stay unchanged.
        Do("tap Shop", "tap Skybox1", "tap Buy");
        Assert.Equal("100", Text("CoinNumber"));
        Assert.Equal(0, PlayerPrefs.GetInt("bisBought_1"));
        Assert.Equal("Skybox0", RenderSettings.skybox.name);
        // Once the item is marked as bought, Buy equips it without charging.
        PlayerPrefs.SetInt("bisBought_1", 1);
        Unlock(1);
        Do("tap Shop", "tap Skybox1", "tap Buy");
        Assert.Equal("Skybox1", RenderSettings.skybox.name);
        Assert.Equal(100, PlayerPrefs.GetInt("NormalCoins"));
    }

    [Fact]
    public void BannerShowsAfterALevelEndsAndHidesWhenTheNextStarts()
    {
        Unlock(2);
        Do("tap Level2");
        Assert.False(Advertisement.Banner.isShowing);
        // The unsteered Level2 run has ended in death by 2 seconds, and that brings up the banner.
        Do("wait 2");
        Assert.True(Advertisement.Banner.isShowing);
        Do("tap Pause", "tap Restart");
        Assert.False(Advertisement.Banner.isShowing);
    }

    [Fact]
    public void InterstitialShowsAfterMoreDeathsThanItsFrequency()
    {
        Unlock(2);
        // Two deaths show no interstitial. The third shows one "video" ad.
        Do("tap Level2", "wait 4", "tap Retry", "wait 4");
        Assert.Equal(0, Ads("video"));
        Do("tap Retry", "wait 4");
        Assert.Equal(1, Ads("video"));
    }

    [Fact]
    public void InterstitialShowsAfterMoreWinsThanItsFrequencyAndAWinResetsTheDeaths()
    {
        Unlock(2);
        Do("tap Level2", "wait 4", "tap Retry", "wait 4", "tap Retry", "key left", "wait 4");
        Assert.Equal(0, Ads("video"));
        // This is the third death overall but the first since the win, so no ad shows. The next
        // win, the second, shows it.
        Do("tap Replay", "wait 4");
        Assert.Equal(0, Ads("video"));
        Do("tap Retry", "key left", "wait 4");
        Assert.Equal(1, Ads("video"));
    }

    [Fact]
    public void WatchingTheEarnCoinsVideoGives500Coins()
    {
        Do("tap Shop", "tap EarnCoins");
        Coins(10);
        Do("tap Shop", "tap EarnCoins");
        Assert.True(Find<Button>("WatchEarnCoins").interactable);
        Do("tap WatchEarnCoins");
        Assert.Equal(1, Ads("rewardedVideo"));
        // The rewarded video adds 500 to the saved 10.
        Assert.Equal(510, PlayerPrefs.GetInt("NormalCoins"));
        Assert.Equal("510", Text("CoinNumber"));
        Assert.True(Shown("EarnCoinsDone"));
        Assert.False(Shown("EarnCoinsAsk"));
    }

    [Fact]
    public void WatchingTheDoubleCoinsVideoDoublesTheNextCoinsAndGivesNoOtherReward()
    {
        Do("tap Shop", "tap DoubleCoins");
        Unlock(1);
        Do("tap Shop", "tap EarnCoins");
        var earn = Find<EarnCoinsAd>("WatchEarnCoins");
        Do("tap NoEarnCoins", "tap DoubleCoins", "tap WatchDoubleCoins");
        Assert.True(Shown("DoubleCoinsDone"));
        // The double-coins video sets the bonus counter to 15.
        Assert.Equal(15, Find<MenuManager>("MenuManager").coin_bonif());
        // Passing a failed result to the earn-coins handler logs the error and grants nothing.
        earn.OnUnityAdsDidFinish("rewardedVideo", ShowResult.Failed);
        Assert.Contains("The ad did not finish due to an error.", output.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("NormalCoins"));
        Do("tap CloseShop", "tap Level1", "wait 1.1");
        // The bonus doubles the first Level1 coin to 2.
        Assert.Equal("2", Text("Coins"));
    }

    [Fact]
    public void RemoveAdsIsDeclinedByTheStoreAndRestoreIsNotSupported()
    {
        Do("tap Shop", "tap RemoveAds", "tap Restore");
        // This store declines the purchase and reports restore as unsupported on LinuxPlayer.
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'removeads', PurchaseFailureReason: PaymentDeclined", output.ToString());
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", output.ToString());
        Assert.False(PlayerPrefs.HasKey("AdsRemoved"));
    }

    [Fact]
    public void PaidPurchaseRemovesTheBannerAndTheInterstitial()
    {
        var store = Find<Purchaser>("Store");
        // An unknown product is logged and ignored. The remove-ads product is then processed.
        store.ProcessPurchase(new PurchaseEventArgs(new Product("other")));
        Assert.Contains("ProcessPurchase: FAIL. Unrecognized product: 'other'", output.ToString());
        Assert.False(PlayerPrefs.HasKey("AdsRemoved"));
        store.ProcessPurchase(new PurchaseEventArgs(new Product(Purchaser.kProductIDRemoveAds)));
        Unlock(2);
        // Three deaths and two wins would each bring an interstitial by the counts above. After
        // the purchase, neither shows and the banner stays hidden.
        Do("tap Level2", "wait 4", "tap Retry", "wait 4", "tap Retry", "wait 4", "tap Retry", "key left", "wait 4", "tap Replay", "key left", "wait 4");
        Assert.True(Shown("WinMenu"));
        Assert.False(Advertisement.Banner.isShowing);
        Assert.Equal(0, Ads("video"));
    }

    [Fact]
    public void BuyingBeforeTheStoreIsInitializedIsRefused()
    {
        // Clearing the static store controller makes Purchaser act uninitialized. GameTest
        // restores statics for the next test.
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Do("tap Shop", "tap RemoveAds");
        Assert.Contains("BuyProductID FAIL. Not initialized.", output.ToString());
    }
}
