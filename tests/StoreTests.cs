/*
 * Tests of the store, rewarded ads and the fortune wheel, driven by messages to the Store, Wheel
 * and Game objects after a one-second start. A purchase first depends on
 * AndroidInAppPurchaseManager.PaidForTests, which the base class sets false for each test. It then
 * goes to the store's server check unless VerifyPurchase is turned off. Results show as dialogs
 * whose message the tests read. Ad outcomes follow the GAME_AD_RESULT setting.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>The store behind its purchase check, rewarded ads and the fortune wheel.</summary>
public class StoreTests : SceneTest
{
    /// <summary>
    /// The wheel's possible credit prizes. A spin must add exactly one of them.
    /// </summary>
    static readonly int[] WheelPrizes = { 100, 500, 3000, 15000, 75000 };

    static PlayerConf Boot()
    {
        Start(1f);
        return Conf;
    }

    /// <summary>
    /// The pack number is the message argument. A second of frames lets the purchase and its dialog
    /// finish.
    /// </summary>
    static void Buy(int pack)
    {
        GameObject.Find("Store").SendMessage("Purchase", pack);
        FrameDriver.Run(1f);
    }

    static string Message { get { return DialogController.Instance.DialogMessage; } }

    [Fact]
    public void AnUnpaidPurchaseFailsWithItsCode()
    {
        Boot();
        int credits = GlobalController.Instance.PlayerCredits;
        Assert.Equal(0.99f + " USD", GameObject.Find("Price1").GetComponent<StorePriceUpdater>().priceLabel.text);
        Buy(1);
        Assert.True(UIWindow.IsShown(DialogController.GENERAL_DLG));
        // With PaidForTests false the purchase fails. The message ends with code 1, the reason and
        // the SKU, and no credits are added.
        Assert.EndsWith("1 Payment not made: iap_1", Message);
        Assert.Equal(credits, GlobalController.Instance.PlayerCredits);
    }

    [Fact]
    public void AWheelSpinPaysOneOfItsPrizes()
    {
        PlayerConf conf = Boot();
        // Spins are reset to 0 so that a spin is allowed. Afterwards one spin is counted and the
        // label ends with (4/5).
        conf.NumOfSpins = 0;
        int credits = GlobalController.Instance.PlayerCredits;
        GameObject.Find("Wheel").SendMessage("ShowFortuneAds");
        FrameDriver.Run(1f);
        Assert.Contains(GlobalController.Instance.PlayerCredits - credits, WheelPrizes);
        Assert.Equal(1, (int)conf.NumOfSpins);
        Assert.True(UIWindow.IsShown(DialogController.PURCHASE_EXECUTED_DLG));
        Assert.EndsWith("(4/5)", UnityEngine.Object.FindObjectOfType<BonusWheelController>().SpinNrs.text);
    }

    [Fact]
    public void APaidPurchaseIsRefusedByTheServerCheck()
    {
        Boot();
        int credits = GlobalController.Instance.PlayerCredits;
        // A paid purchase still goes to the server check, which refuses it here, so nothing is
        // granted.
        AndroidInAppPurchaseManager.PaidForTests = true;
        Buy(2);
        Assert.True(UIWindow.IsShown(DialogController.GENERAL_DLG));
        Assert.Contains("Unable to verify purchase", Message);
        Assert.Equal(credits, GlobalController.Instance.PlayerCredits);
    }

    [Fact]
    public void BehindTheCheckAConsumedPackGrantsItsGoodsAndDisableAdsOnce()
    {
        PlayerConf conf = Boot();
        // With VerifyPurchase off the check is skipped. Packs 1 and 6 together add 10000 credits
        // and 500 gems, and each counts once in TotalPurchases.
        GameObject.Find("Store").GetComponent<AndroidStoreManager>().VerifyPurchase = false;
        AndroidInAppPurchaseManager.PaidForTests = true;
        int credits = GlobalController.Instance.PlayerCredits, gems = GlobalController.Instance.PlayerGems;
        Buy(1);
        Buy(6);
        Assert.Equal(credits + 10000, GlobalController.Instance.PlayerCredits);
        Assert.Equal(gems + 500, GlobalController.Instance.PlayerGems);
        Assert.Equal(2, ObscuredPrefs.GetInt("TotalPurchases"));

        // Pack 5 sets DisableAd and the store hides its disable-ads object. Buying it twice raises
        // TotalPurchases only from 2 to 3.
        Buy(5);
        Buy(5);
        Assert.True(conf.DisableAd);
        Assert.Equal(3, ObscuredPrefs.GetInt("TotalPurchases"));
        Assert.False(GameObject.Find("Store").GetComponent<StoreProxy>().DisableAddGO.activeSelf);
    }

    [Fact]
    public void ACheckRefusingDisableAdsClearsIt()
    {
        PlayerConf conf = Boot();
        conf.DisableAd = true;
        // A check answer marking iap_5 invalid is encrypted with QGCUtils.XORencrypt and sent
        // straight to OnIapCheck. It clears DisableAd and names the SKU in the message.
        string answer = QGCUtils.XORencrypt("{\"SKU\":\"iap_5\",\"Valid\":false}", "YOUR_IAP_CHECK_KEY");
        GameObject.Find("Store").SendMessage("OnIapCheck", new QGCIapCheckEvent(new QGCIapCheckResponse(answer, null)));
        Assert.False(conf.DisableAd);
        Assert.EndsWith("iap_5", Message);
    }

    [Fact]
    public void TheSixthSpinAndASkippedAdPayNothing()
    {
        PlayerConf conf = Boot();
        int failed = 0, skipped = 0;
        PlayMakerFSM fsm = GameObject.Find("Wheel").GetComponent<PlayMakerFSM>();
        // Join hooks a counter to the wheel FSM's failed and skipped events.
        fsm.Join(SceneBuilder.WheelAdFailed, () => failed++);
        fsm.Join(SceneBuilder.WheelAdSkipped, () => skipped++);
        int credits = GlobalController.Instance.PlayerCredits;

        // With 5 spins used, the first request fails. The count is reset and the skipped result
        // set before the second request. That request reports skipped and adds neither a spin nor
        // credits.
        conf.NumOfSpins = 5;
        GameObject.Find("Wheel").SendMessage("ShowFortuneAds");
        conf.NumOfSpins = 0;
        Environment.SetEnvironmentVariable("GAME_AD_RESULT", "Skipped");
        GameObject.Find("Wheel").SendMessage("ShowFortuneAds");
        FrameDriver.Run(1f);
        Assert.Equal(1, failed);
        Assert.Equal(1, skipped);
        Assert.Equal(0, (int)conf.NumOfSpins);
        Assert.Equal(credits, GlobalController.Instance.PlayerCredits);
    }

    [Fact]
    public void AnAdShowsEverySkipAdRestartsAndNeverWithDisableAds()
    {
        PlayerConf conf = Boot();
        GameObject.Find("Map/Level1").SendMessage("LevelClick");
        FrameDriver.Run(0.1f);
        // Each restart up to GlobalController.skipAd adds one to AdsSkipped. The restart after
        // that shows an ad, resets the count to 0 and leaves the game running.
        for (int i = 1; i <= GlobalController.skipAd; i++)
        {
            GameObject.Find("Game").SendMessage("RestartGame");
            FrameDriver.Run(0.1f);
            Assert.Equal(i, ObscuredPrefs.GetInt("AdsSkipped"));
        }
        GameObject.Find("Game").SendMessage("RestartGame");
        FrameDriver.Run(0.1f);
        Assert.Equal(0, ObscuredPrefs.GetInt("AdsSkipped"));
        Assert.NotEqual(GameState.Idle, GameController.Instance.GameState);

        // With DisableAd no ad in the main zone, while the wheel's ads stay ready.
        conf.DisableAd = true;
        Assert.True(UnityAdsManager.Instance.IsAdReady(UnityAdsManager.FORTUNE_ZONE));
        for (int i = 1; i <= GlobalController.skipAd + 1; i++)
        {
            GameObject.Find("Game").SendMessage("RestartGame");
            FrameDriver.Run(0.1f);
        }
        // With DisableAd, every restart only counts and reaches skipAd plus 1, while the fortune
        // zone still reports an ad ready.
        Assert.Equal(GlobalController.skipAd + 1, ObscuredPrefs.GetInt("AdsSkipped"));
    }
}
