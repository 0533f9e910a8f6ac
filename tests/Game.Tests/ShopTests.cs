using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop as a player meets it: an empty paid food opens the purchase dialog, whose packs go to
/// the store of the platform; ad removal; free food from offer-wall points; the banner by mode.
/// </summary>
public class ShopTests : IDisposable
{
    /// <summary>
    /// The outer GAME_SERVER value is kept so that Dispose can put it back after each test.
    /// </summary>
    readonly string _server = Environment.GetEnvironmentVariable("GAME_SERVER");

    /// <summary>
    /// No status server answers (a closed port), so the flags a test sets are the ones the game
    /// keeps, as it does when the fetch fails.
    /// </summary>
    public ShopTests()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:9");
        // xUnit builds a new instance for every test, so this baseline of no ad type and all flags
        // off is reset before each one.
        AdController.CurrentADType = AdController.ADType.None;
        Flags(false, false, false, false);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER", _server);
    }

    /// <summary>
    /// The arguments map one to one onto the static switches read by the running game.
    /// </summary>
    static void Flags(bool offerWall, bool iAd, bool adMob, bool tapjoyBanner)
    {
        ComponentController.IsOn_OfferWall = offerWall;
        ComponentController.IsOn_iAd = iAd;
        ComponentController.IsOn_AdMob = adMob;
        ComponentController.IsOn_BannerAd = tapjoyBanner;
    }

    static GameController Game()
    {
        return GameRun.Find<GameController>();
    }

    static bool InputOn()
    {
        // Input counts as on only when both the UI and the interactive finger managers are
        // enabled.
        return Game().uiFingerManager.enabled && Game().interactiveFingerManager.enabled;
    }

    /// <summary>Starts with no ice cream, closes the promotion panel and taps IceCream: the purchase dialog.</summary>
    static string OpenShop(string platform = "Android")
    {
        string dir = GameRun.StartOn(s => s.ownIceCream = 0, platform);
        Touches.Tap("FoodMode");
        Engine.Seconds(1f);
        Touches.Tap("IceCream");
        Engine.Seconds(1f);
        Assert.Equal(GameMode.PurchaseFood, Game().gameMode);
        return dir;
    }

    [Fact]
    public void APaidPackAddsItsFoodsTakesTheAdsAwayAndIsSaved()
    {
        Flags(false, false, true, false);
        string dir = OpenShop();
        // The offer wall is off, so the free icon is hidden, and the purchase dialog keeps the
        // AdMob banner away.
        Assert.False(GameRun.Active("FreeIcon"));
        Assert.Null(Ads.Banner);

        Billing.approveNextPurchase();
        Touches.Tap("SecondIcon");
        Engine.Frames(2);

        // Exactly one request goes out, to the Android store.
        Billing.Request r = Billing.Requests.Single();
        Assert.Equal("IABAndroid", r.store);
        Assert.Equal("food.pack.medium", r.productId);
        SaveData save = GameRun.Save(dir);
        // The medium pack adds 12 of each: ice cream 0 to 12, lollipop and juice 4 to 16.
        Assert.Equal(new int[] { 12, 16, 16 }, new int[] { save.ownIceCream, save.ownLolipop, save.ownJuice });
        // The pack also removes ads, so the button goes and the banner stays away after returning
        // to Game.
        Assert.True(save.boughtAdRemove[0]);
        Assert.Equal(GameMode.Game, Game().gameMode);
        Assert.True(InputOn());
        Assert.False(GameRun.Active("BuyRemoveAdBtn"));
        Assert.Null(Ads.Banner);
    }

    [Fact]
    public void UnlimitedFoodShowsNoStockAndTakesNothing()
    {
        string dir = OpenShop("IPhonePlayer");
        Billing.approveNextPurchase();
        Touches.Tap("FourthIcon");
        Engine.Frames(2);
        // On iPhone the request goes to StoreKit.
        Assert.Equal("StoreKit food.unlimited", Billing.Requests[0].store + " " + Billing.Requests[0].productId);
        Assert.True(GameRun.Save(dir).boughtUnlimit[0]);

        Touches.Tap("FoodMode");
        Engine.Seconds(1f);
        // With unlimited food the stock label is hidden.
        Assert.False(GameRun.Active("IceCreamOwned"));
        Touches.Tap("IceCream");
        Assert.True(GameObject.FindWithTag("mainChar").animation.IsPlaying("ice_cream"));
        Engine.Seconds(4f);
        SaveData save = GameRun.Save(dir);
        // Eating takes nothing from the stock, which stays 0, yet the mood still rises above its
        // start of 60.
        Assert.Equal(0, save.ownIceCream);
        Assert.True(save.petEmotion > 60);
    }

    [Fact]
    public void AdRemovalHidesTheButtonAndNoBannerComesBack()
    {
        Flags(false, false, true, false);
        string dir = GameRun.Start();
        // At the start, AdMob is the only flag that is on, so its banner shows.
        Assert.Equal("AdMob", Ads.Banner);

        Billing.approveNextPurchase();
        Touches.Tap("BuyRemoveAdBtn");
        Engine.Frames(2);
        Assert.Equal("ads.remove", Billing.Requests.Single().productId);
        Assert.True(GameRun.Save(dir).boughtAdRemove[0]);
        Assert.False(GameRun.Active("BuyRemoveAdBtn"));
        Assert.Null(Ads.Banner);

        // Opening and closing the shop must not bring the banner back; neither must a restart.
        Touches.Tap("Shopping");
        Engine.Seconds(1f);
        Touches.Tap("Close");
        Assert.Equal(GameMode.Game, Game().gameMode);
        Assert.Null(Ads.Banner);
        GameRun.Restart(dir);
        Assert.False(GameRun.Active("BuyRemoveAdBtn"));
        Assert.Null(Ads.Banner);
    }

    [Fact]
    public void AStoreThatNeverAnswersTimesOutIntoTheCantConnectPopUp()
    {
        string dir = OpenShop();
        Billing.stopAnswering();
        Touches.Tap("FirstIcon");
        // While the store is silent, a screen blocker covers the game and both finger managers are
        // off.
        Assert.True(Game().screenBlocker.active);
        Assert.False(InputOn());

        Engine.Seconds(16f);
        // Over 16 s the request is sent three times with no answer. The blocker is then removed,
        // input returns, and the connection-failure text plus "!" is shown.
        Assert.Equal(3, Billing.Requests.Count);
        Assert.All(Billing.Requests, r => Assert.Null(r.answer));
        Assert.False(Game().screenBlocker.active);
        Assert.True(InputOn());
        Assert.Equal(GameMode.PopUp, Game().gameMode);
        Assert.Equal(TextDictionary.GetText("Main", "36_connectionFail") + "!", Game().popUpDialog.descriptionText.text);
        // Nothing was bought, so the stock stays 0.
        Assert.Equal(0, GameRun.Save(dir).ownIceCream);
    }

    [Fact]
    public void AnUnpaidPurchaseIsRetriedAsThePlatformAllowsAndACancelKeepsTheDialog()
    {
        OpenShop("IPhonePlayer");
        Touches.Tap("FirstIcon");
        Engine.Seconds(1f);
        // Unanswered store requests fail: on iPhone four failed requests are sent before the
        // pop-up appears.
        Assert.Equal(4, Billing.Requests.Count(r => r.answer == Billing.Answer.Failed));
        Assert.Equal(GameMode.PopUp, Game().gameMode);
        Assert.False(Game().screenBlocker.active);

        OpenShop();
        Touches.Tap("FirstIcon");
        Engine.Seconds(1f);
        // On Android a single request is sent.
        Assert.Single(Billing.Requests);
        Assert.Equal(GameMode.PopUp, Game().gameMode);

        OpenShop();
        // A cancel returns straight to the purchase dialog with input on and no blocker, and
        // Cancel then leaves to Game.
        Billing.cancelNextPurchase();
        Touches.Tap("ThirdIcon");
        Engine.Frames(2);
        Assert.True(InputOn());
        Assert.False(Game().screenBlocker.active);
        Assert.Equal(GameMode.PurchaseFood, Game().gameMode);
        Touches.Tap("Cancel");
        Assert.Equal(GameMode.Game, Game().gameMode);
    }

    /// <summary>A failed or a cancelled try at ad removal, then a cancelled food purchase.</summary>
    [Fact]
    public void AnUnpaidAdRemovalTryLeavesALaterCancelKeepingTheDialog()
    {
        // The failed try and the cancelled try each run in a fresh start, followed by the same
        // cancelled food purchase.
        foreach (bool cancelled in new[] { false, true })
        {
            GameRun.StartOn(s => s.ownIceCream = 0);
            if (cancelled)
            {
                Billing.cancelNextPurchase();
            }
            Touches.Tap("BuyRemoveAdBtn");
            Engine.Seconds(1f);
            // OK dismisses whatever the ad removal try left open before the food dialog is used.
            Touches.Tap("OK");
            Engine.Seconds(1f);
            Touches.Tap("FoodMode");
            Engine.Seconds(1f);
            Touches.Tap("IceCream");
            Engine.Seconds(1f);
            Billing.cancelNextPurchase();
            Touches.Tap("ThirdIcon");
            Engine.Frames(2);
            Assert.Equal(GameMode.PurchaseFood, Game().gameMode);
        }
    }

    [Fact]
    public void OfferWallPointsBecomeMealsAndAreSpent()
    {
        Flags(true, false, false, false);
        string dir = OpenShop();
        Touches.Tap("FreeIcon");
        // The free icon opens the offer wall once.
        Assert.Equal(1, TapjoyBinding.OffersShown);

        TapjoyBinding.addPointsForTest(3);
        // Eleven seconds let the game collect the 3 points, turn them into 3 ice creams, show "x3"
        // and spend the points down to 0.
        Engine.Seconds(11f);
        Assert.Equal(3, GameRun.Save(dir).ownIceCream);
        Assert.Equal("x3", Game().popUpDialog.noOfTapjoyGet.text);
        Assert.Equal(0, TapjoyBinding.Points);
    }

    /// <summary>The main scene's game controller of a first visit must not take the points of the second.</summary>
    [Fact]
    public void AfterAMiniGameRoundTripPointsAreTurnedIntoMealsOnce()
    {
        string dir = GameRun.Start();
        Touches.Tap("BubbleGame");
        Engine.Seconds(3f);
        Touches.Tap("BackMainScene");
        Engine.Seconds(3f);

        TapjoyBinding.addPointsForTest(3);
        Engine.Seconds(11f);
        // The default 4 plus 3 points gives 7. If the points were turned into meals twice the
        // count would be 10, and the live controller and the save must agree.
        Assert.Equal(7, Game().ownIceCream);
        Assert.Equal(7, GameRun.Save(dir).ownIceCream);
        Assert.Equal(0, TapjoyBinding.Points);
    }

    [Fact]
    public void TheStatusFlagsChooseTheBannerAndShopModesRemoveIt()
    {
        // With iAd, AdMob and the banner flag all on, iPhone starts with iAd.
        Flags(false, true, true, true);
        GameRun.Start("IPhonePlayer");
        Assert.Equal("iAd", Ads.Banner);
        foreach (string expected in new string[] { "AdMob", "Tapjoy", null })
        {
            // Each pass sets only the flags that pick the next expected banner: AdMob needs the
            // AdMob and banner flags, Tapjoy the banner flag alone, and null has every flag off.
            Flags(false, false, expected != "Tapjoy" && expected != null, expected != null);
            Touches.Tap("Shopping");
            Engine.Seconds(1f);
            // No ad shows while the shop is open, and at most one shows after it closes.
            Assert.Empty(Ads.Showing);
            Touches.Tap("Close");
            Assert.Equal(expected, Ads.Banner);
            Assert.True(Ads.Showing.Count <= 1);
        }
    }
}
