/*
 * Tests the coin store scene by staging game objects by hand, opening the scene, tapping or
 * pressing escape and advancing the host clock, then checking colliders, animator flags, labels
 * and saved coins. In the purchase tests, the purchasing and ad fakes are primed before
 * StoreAssets, and the buttons are built before Open. Results are read back through the Coins
 * property and player prefs.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The coin store in the game (build index 2).</summary>
public class StoreTests : SceneTest
{
    public StoreTests() : base(2) { }

    /// <summary>
    /// Builds a pack button whose child 0 holds the price sprite and text, child 1 a tinted sprite
    /// and child 2 the countdown text; the "price" preset makes any later label change visible.
    /// Pack 1 is the free pack, and packs 2 to 4 map to the paid products below.
    /// </summary>
    GameObject StorePack(int pack)
    {
        GameObject button = Stage("Pack " + pack);
        button.Add<BoxCollider2D>();
        button.Add<AudioFromAnim>();
        button.At(0).Add<SpriteRenderer>();
        button.At(0).Add<EasyFontTextMesh>().Text = "price";
        button.At(1).Add<SpriteRenderer>();
        button.At(2).Add<EasyFontTextMesh>();
        ProductButton product = button.Add<ProductButton>();
        product.storePack = pack;
        product.coinSound = new AudioClip { name = "Coin" };
        return button;
    }

    [Fact]
    public void InTheGameTheCoinBarOpensTheStoreAndItsBackButtonClosesIt()
    {
        GameObject ads = Stage("Advertisements");
        ads.At(1, 0).Add<BoxCollider2D>();
        ads.At(2, 0).Add<BoxCollider2D>();
        ads.At(2).SetActive(false);
        ads.At(4);
        GameObject store = Stage("Store", false);
        store.At(0);
        // The back button's collider starts disabled, so the check after the first tap shows that
        // opening the store enables it.
        store.At(1).Add<CircleCollider2D>().enabled = false;
        store.At(1).Add<AudioFromAnim>();
        store.At(1).Add<StoreBackButton>().advertisements = ads;
        GameObject bar = Stage("Coin Bar");
        bar.Add<BoxCollider2D>();
        bar.Add<AudioFromAnim>();
        // Both children are scaled to 2 so the later assertion shows the tap resets child 1 to
        // unit scale.
        bar.At(1).transform.localScale = bar.At(2).transform.localScale = new Vector3(2, 2, 2);
        CoinBarGamePlay gamePlay = bar.Add<CoinBarGamePlay>();
        gamePlay.store = store;
        gamePlay.advertisements = ads;
        Open();

        Tap(bar);
        Assert.True(store.activeSelf && store.Is("Fade In") && store.Is("Grow", 1) && store.At(1).Tappable());
        Assert.False(ads.At(1, 0).Tappable());
        Assert.True(ads.At(2, 0).Tappable());
        Assert.Equal(Vector3.one, bar.At(1).transform.localScale);
        // Firing the SetBooleanFalse animation event must clear the bar's Enter flag.
        Host.Fire(bar, "SetBooleanFalse");
        Assert.False(bar.Is("Enter"));

        Tap(store.At(1));
        Assert.False(store.Is("Fade In") || store.Is("Grow", 0) || store.At(1).Tappable());
        Assert.True(ads.At(1, 0).Tappable());
        // The store is still active at 0.9 s and inactive at 1.05 s, which brackets its hide
        // delay.
        Host.Run(0.9f);
        Assert.True(store.activeSelf);
        Host.Run(0.15f);
        Assert.False(store.activeSelf);

        // The store is reactivated by hand before the second round, and escape must close it the
        // same way the back button does.
        store.SetActive(true);
        Tap(bar);
        Escape();
        Assert.False(store.Is("Fade In") || store.At(1).Tappable());
        Assert.True(ads.At(1, 0).Tappable());
        Host.Run(1.05f);
        Assert.False(store.activeSelf);
    }

    [Fact]
    public void TheBalanceLabelFollowsTheCoinsUpTo9999AndTheIconFollowsItsWidth()
    {
        Coins = 12;
        GameObject label = Stage("Quantity");
        label.Add<EasyFontTextMesh>();
        label.Add<QuantityText>();
        GameObject icon = Stage("Icon");
        icon.transform.localPosition = new Vector3(3, 1, 0);
        icon.Add<IconCoins>().QuantityCoins = label;
        Open();
        Host.Step();
        Assert.Equal("12", label.Text());
        Coins = 1234;
        Host.Step();
        Assert.Equal("1234", label.Text());
        // With four digits the icon sits two character widths left of its staged x of 3, while y
        // stays at 1; x is compared to 4 decimal places.
        Assert.Equal(3 - 2 * EasyFontTextMesh.CharacterWidth, icon.transform.localPosition.x, 4);
        Assert.Equal(1f, icon.transform.localPosition.y);
        // 12000 is clamped to "9999", and the label changes here without a Host.Step.
        Coins = 12000;
        Assert.Equal("9999", label.Text());
        // An inactive label keeps its old text, and reactivating it shows the current balance.
        label.SetActive(false);
        Coins = 5;
        Assert.Equal("9999", label.Text());
        label.SetActive(true);
        Assert.Equal("5", label.Text());
    }

    [Theory]
    [InlineData(2, "coins_450_id", 450)]
    [InlineData(3, "coins_800_id", 800)]
    [InlineData(4, "coins_1500_id", 1500)]
    public void APaidCoinPackShowsItsPriceAndCreditsItsCoinsOnce(int pack, string product, int coins)
    {
        // Each case sets a price such as "$2.99" for pack 2, and the expected 7 + coins shows the
        // purchase adds to the existing balance rather than replacing it.
        UnityPurchasing.OfferForTest(product, "$" + pack + ".99");
        UnityPurchasing.PayForTest(true);
        StoreAssets();
        GameObject button = StorePack(pack);
        Open();
        Assert.Equal("$" + pack + ".99", button.At(0).Text());
        Coins = 7;
        Tap(button);
        Assert.Equal(7 + coins, Coins);
    }

    [Fact]
    public void AnUnpaidPurchaseCreditsNothingAndAProductTheStoreCantSellShowsADash()
    {
        // PayForTest is not called and only coins_450_id is offered, so pack 3 has no product and
        // shows "-". Neither tap credits coins, and no coin_currency_ID key is written.
        UnityPurchasing.OfferForTest("coins_450_id", "$0.99");
        StoreAssets();
        GameObject offered = StorePack(2);
        GameObject missing = StorePack(3);
        Open();
        Assert.Equal("-", missing.At(0).Text());
        Tap(offered);
        Tap(missing);
        Assert.Equal(0, Coins);
        Assert.False(EncryptedPlayerPrefs.HasKey("coin_currency_ID"));
    }

    [Fact]
    public void WithoutAdsTheFreeCoinsComeEveryFourHoursWithACountdown()
    {
        // NoMoreAds set to 1 puts pack 1 in its timed mode, which hides the price sprite and shows
        // the countdown child.
        EncryptedPlayerPrefs.SetInt("NoMoreAds", 1);
        StoreAssets();
        GameObject button = StorePack(1);
        Open();
        Assert.False(button.At(0).Get<SpriteRenderer>().enabled);
        Assert.True(button.At(2).activeSelf);
        Tap(button);
        Assert.Equal(10, Coins);
        Assert.False(button.Tappable());
        // FinalTime is saved as an invariant-culture string about four hours after the claim.
        DateTime final = DateTime.Parse(PlayerPrefs.GetString("FinalTime"), CultureInfo.InvariantCulture);
        Assert.InRange(final - DateTime.Now, TimeSpan.FromHours(3.99), TimeSpan.FromHours(4));
        Host.Run(1.1f);
        // After 1.1 s the countdown starts with "3h, 59m, 5", and child 1 is tinted gray at 127.
        Assert.StartsWith("3h, 59m, 5", button.At(2).Text());
        Assert.Equal((Color)new Color32(127, 127, 127, 255), button.At(1).Get<SpriteRenderer>().color);

        // A second claim inside the four hours gives nothing, even with the button forced on.
        button.Get<BoxCollider2D>().enabled = true;
        Tap(button);
        Assert.Equal(10, Coins);
    }

    [Fact]
    public void FreeCoinsUnlockOnceTheStoredWaitHasPassed()
    {
        EncryptedPlayerPrefs.SetInt("NoMoreAds", 1);
        // FinalTime lies one minute in the past and the collider is disabled beforehand, so one
        // step after Open must re-enable the button and restore the white tint.
        PlayerPrefs.SetString("FinalTime", DateTime.Now.AddMinutes(-1).ToString(CultureInfo.InvariantCulture));
        StoreAssets();
        GameObject button = StorePack(1);
        button.Get<BoxCollider2D>().enabled = false;
        Open();
        Host.Step();
        Assert.True(button.Tappable());
        Assert.Equal(Color.white, button.At(1).Get<SpriteRenderer>().color);
        Tap(button);
        Assert.Equal(10, Coins);
    }

    [Theory]
    [InlineData(ShowResult.Finished, 10)]
    [InlineData(ShowResult.Skipped, 0)]
    public void WithAdsTheFreeCoinsComeOnlyFromAFinishedAd(ShowResult result, int coins)
    {
        StoreAssets();
        GameObject button = StorePack(1);
        Open();
        Assert.True(button.At(0).Get<SpriteRenderer>().enabled);
        Assert.False(button.At(2).activeSelf);
        // The tap before any ad is ready credits nothing.
        Tap(button);
        Assert.Equal(0, Coins);
        // Once the rewardedVideo ad is ready, Finished credits 10 coins and Skipped credits 0.
        // Either way the ad is no longer ready afterwards, and sound 4 plays one one-shot only
        // when coins were given.
        Advertisement.ReadyForTest("rewardedVideo", result);
        Tap(button);
        Assert.Equal(coins, Coins);
        Host.Run(0.15f);
        Assert.Equal(coins > 0 ? 1 : 0, Sound(4).oneShots.Count);
        Assert.False(Advertisement.IsReady("rewardedVideo"));
    }

    [Fact]
    public void OfflineEveryPackOnlyShowsAMessage()
    {
        UnityPurchasing.OfferForTest("coins_450_id", "$0.99");
        UnityPurchasing.PayForTest(true);
        Advertisement.ReadyForTest("rewardedVideo", ShowResult.Finished);
        StoreAssets();
        GameObject free = StorePack(1);
        GameObject paid = StorePack(2);
        Open();
        // Reachability is cut after Open, so both packs refuse even with an ad ready and payment
        // primed, and each tap shows one dialog.
        Application.internetReachability = NetworkReachability.NotReachable;
        Tap(free);
        Tap(paid);
        Assert.Equal(0, Coins);
        Assert.Equal(2, DeviceDialog.shown.Count);
        Assert.Equal("You need to be connected to the internet.", Dialog);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NoAdsBuysAdRemovalAndShrinksOnceGranted(bool paid)
    {
        UnityPurchasing.OfferForTest("nomoreads_id", "$1.99");
        UnityPurchasing.PayForTest(paid);
        StoreAssets();
        GameObject button = Stage("No Ads");
        button.Add<CapsuleCollider2D>();
        button.Add<NoAds>();
        Open();
        // Grow is set before the tap; a paid purchase saves NoMoreAds as 1 and leaves the button
        // untappable with Grow cleared, while an unpaid one changes none of these.
        button.Anim().SetBool("Grow", true);
        Tap(button);
        Assert.Equal(paid ? 1 : 0, EncryptedPlayerPrefs.GetInt("NoMoreAds"));
        Assert.Equal(!paid, button.Tappable());
        Assert.Equal(!paid, button.Is("Grow"));
    }
}
