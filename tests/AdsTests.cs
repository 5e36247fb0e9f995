/*
 * Tests the ad plugin returned by DordevelLocator inside a simulated engine host and judges its
 * effects mostly by the log lines the test base records. The tests cover interstitials, banners,
 * rewarded video, native ads, malformed button data, SDK messages, event forwarding, and the
 * example screen across a scene change. Interstitials are checked for trying the Dordevel SDK
 * first, keeping a minimal delay, and falling back to AdMob. Time moves only where a test calls
 * EngineHost.Step or RunSeconds. Each assertion therefore depends on how many frames or seconds
 * were advanced before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dordevel;
using Dordevel.Example;
using Dordevel.IDChecker;
using GoogleMobileAds.Api;
using IDCheckerInternalDordevel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AdsTests : EngineTest
{
    /// <summary>
    /// Label text that a loaded native ad is expected to write into the Text passed to
    /// ShowNativeOn.
    /// </summary>
    private const string Button = "Play Evvovio Racing";

    /// <summary>
    /// Reads the latest log line starting with "AdMob banner '" and counts anything not ending in
    /// "hidden" as shown. It reflects the last banner message rather than querying the plugin, and
    /// assumes at least one such line has already been logged.
    /// </summary>
    private bool BannerShown => !Log.Last(line => line.StartsWith("AdMob banner '")).EndsWith("hidden");

    // Stands the app's embedded tokens in for the test; null reads the file again.
    private static void Tokens(string json) =>
        typeof(DordevelIDChecker).GetField("_tokens", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, json == null ? null : TokenInformation.ParseJSON(json));

    [Fact]
    public void InterstitialShowsDordevelAdsAndHearsItClose()
    {
        IDordevel plugin = DordevelLocator.getPlugin();
        int closed = 0;
        // Subscribes before the show, so the single close raised during the following Step is
        // counted exactly once.
        plugin.GetGameObject().GetComponent<DordevelAds>().OnAdClosed += () => closed++;
        plugin.ShowInterstitial();
        EngineHost.Step();
        Assert.Equal(1, closed);
    }

    [Fact]
    public void InterstitialWaitsMinimalDelayAndTriesDordevelAdsFirst()
    {
        IDordevel plugin = DordevelLocator.getPlugin();
        // The first show happens 1 s in. The second comes 4 s after it and is refused, so the
        // count stays 1. The third comes 5.1 s after the first and is accepted. The allowed gap
        // between shows therefore lies between 4 and 5.1 seconds.
        EngineHost.RunSeconds(1);
        plugin.ShowInterstitial();
        EngineHost.RunSeconds(4);
        plugin.ShowInterstitial();
        Assert.Equal(1, Count("Dordevel SDK ShowAd()"));
        EngineHost.RunSeconds(1.1f);
        plugin.ShowInterstitial();
        Assert.Equal(2, Count("Dordevel SDK ShowAd()"));
        // While the Dordevel SDK accepts the show, AdMob is never asked for an interstitial.
        Assert.False(Logged("AdMob interstitial show"));
    }

    [Fact]
    public void InterstitialFallsBackToAdMobWhichReloadsWhenClosed()
    {
        // The only token is AdMob_Interstitial, so the AdMob ad unit is "inter". The override sits
        // in a static field shared by every later test, which is why the finally block restores
        // it.
        Tokens("{\"AdMob_Interstitial\":\"inter\"}");
        try
        {
            IDordevel plugin = DordevelLocator.getPlugin();
            // One frame lets the first interstitial load before the show.
            EngineHost.Step();
            plugin.ShowInterstitial();
            EngineHost.Step(2);
            Assert.True(Logged("AdMob interstitial show: ad unit 'inter'"));
            Assert.True(Logged("AdMob interstitial 'inter' destroyed"));
            // Two loads means the initial load plus a reload after the shown ad closed and was
            // destroyed.
            Assert.Equal(2, Count("AdMob interstitial 'inter' loaded"));
            Assert.True(plugin.IsInterstitialLoaded);
        }
        finally
        {
            Tokens(null);
        }
    }

    [Fact]
    public void BannerFollowsCallsFocusAndDisable()
    {
        IDordevel plugin = DordevelLocator.getPlugin();
        // The banner is hidden explicitly, and regaining focus alone does not bring it back.
        plugin.HideBanner();
        EngineHost.Step();
        Assert.False(BannerShown);
        EngineHost.SetApplicationFocus(true);
        Assert.False(BannerShown);
        plugin.ShowBanner();
        // A ShowBanner call made while focus is lost takes effect only when focus returns.
        EngineHost.SetApplicationFocus(false);
        Assert.False(BannerShown);
        EngineHost.SetApplicationFocus(true);
        Assert.True(BannerShown);
        // After DisableAds, a later ShowBanner is ignored and no interstitial stays loaded.
        plugin.DisableAds();
        plugin.ShowBanner();
        Assert.False(BannerShown);
        Assert.False(plugin.IsInterstitialLoaded);
    }

    [Fact]
    public void RewardedPaysOnceAndClearsShowing()
    {
        IDordevel plugin = DordevelLocator.getPlugin();
        EngineHost.Step();
        var calls = new List<string>();
        plugin.ShowRewardedVideoAd(() => calls.Add("complete"), () => calls.Add("close"));
        // The showing flag is set as soon as the call returns. It stays set until the SDK answers
        // on the next Step, which runs the completion callback and then the close callback.
        Assert.True(plugin.IsRewardedVideoShowing);
        EngineHost.Step();
        Assert.Equal(new[] { "complete", "close" }, calls);
        Assert.False(plugin.IsRewardedVideoShowing);
    }

    [Theory]
    [InlineData("com.google.ads.mediation.adcolony.AdColonyAdapter", "adcolony")]
    [InlineData("com.vungle.mediation.VungleAdapter", "vungle")]
    [InlineData("com.google.ads.mediation.unity.UnityAdapter", "unity")]
    public void RewardedPaysOncePerShowForEachAdapter(string adapterClass, string adapter)
    {
        IDordevel plugin = DordevelLocator.getPlugin();
        // The adapter class name on the shared RewardBasedVideoAd selects which network name
        // appears in the "AdmobNetwork(...)" log line.
        RewardBasedVideoAd.Instance.SetMediationAdapterClassName(adapterClass);
        var calls = new List<string>();
        // Each of the two rounds steps once so an ad is loaded before showing, and once more for
        // the answer. Payout must stay at one "complete" per show whichever network answers.
        for (int show = 0; show < 2; show++)
        {
            EngineHost.Step();
            plugin.ShowRewardedVideoAd(() => calls.Add("complete"), () => calls.Add("close"));
            EngineHost.Step();
        }
        Assert.Equal(new[] { "complete", "close", "complete", "close" }, calls);
        Assert.Equal(2, Count("AdmobNetwork(" + adapter + ") reward show"));
        // AdColony pays on close, the others on reward.
        Assert.Equal(adapter == "adcolony", Log.FindIndex(line => line == "AdmobNetwork reward closed") < Log.FindIndex(line => line == "AdmobNetwork reward collected"));
    }

    [Fact]
    public void RewardedShowingClearsAfterTenSecondsWithoutAnswer()
    {
        IDordevel plugin = DordevelLocator.getPlugin();
        EngineHost.Step();
        // The SDK never answers this show.
        foreach (string name in new[] { "OnAdRewarded", "OnAdClosed" })
        {
            // Nulls the private backing delegates of both events, dropping every handler the
            // plugin attached, so neither reward nor close ever reaches it.
            typeof(RewardBasedVideoAd).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(RewardBasedVideoAd.Instance, null);
        }
        plugin.ShowRewardedVideoAd(null, null);
        // A second call while the first is still pending is refused with "Already showing!".
        plugin.ShowRewardedVideoAd(null, null);
        Assert.True(Logged("Already showing!"));
        // The flag is still set at 9.9 s and cleared by 10.1 s, which pins the timeout between
        // those two times.
        EngineHost.RunSeconds(9.9f);
        Assert.True(plugin.IsRewardedVideoShowing);
        EngineHost.RunSeconds(0.2f);
        Assert.False(plugin.IsRewardedVideoShowing);
    }

    [Fact]
    public void NativeFillsImageAndLabelAndClicksThroughTheSdk()
    {
        IDordevel plugin = DordevelLocator.getPlugin();
        Image icon = Make<Image>("Icon");
        Text label = Make<Text>("Label");
        // Before any frame has run no native ad is loaded, so no click action is returned.
        Assert.Null(plugin.ShowNativeOn(icon, label));
        EngineHost.Step();
        Action click = plugin.ShowNativeOn(icon, label);
        Assert.Equal(Button, label.text);
        // The icon receives the ad's own texture, 128 pixels wide, rather than keeping its
        // previous sprite.
        Assert.Equal(128, icon.sprite.texture.width);
        click();
        Assert.True(Logged("Dordevel SDK RunButtonAction()"));
    }

    [Fact]
    public void NativeShowsANewAdOncePerShowRate()
    {
        IDordevel plugin = DordevelLocator.getPlugin();
        Image icon = Make<Image>("Icon");
        Text label = Make<Text>("Label");
        EngineHost.Step();
        Action first = plugin.ShowNativeOn(icon, label);
        // The label is cleared so the test can tell whether the next call writes it again.
        label.text = "";
        EngineHost.RunSeconds(19);
        // At 19 s the cached ad and its action are reused without touching the label. At 20.1 s a
        // new action is returned and the label is rewritten, so the show rate lies between 19 and
        // 20.1 seconds.
        Assert.Same(first, plugin.ShowNativeOn(icon, label));
        Assert.Equal("", label.text);
        EngineHost.RunSeconds(1.1f);
        Assert.NotSame(first, plugin.ShowNativeOn(icon, label));
        Assert.Equal(Button, label.text);
    }

    [Theory]
    [InlineData(1080, 1920, 35, 18)]
    [InlineData(3000, 2000, 50, 25)]
    [InlineData(4000, 4000, 60, 30)]
    public void NativeLogoSizeFollowsScreen(int width, int height, int logoWidth, int logoHeight)
    {
        EngineHost.SetScreen(width, height);
        IDordevel plugin = DordevelLocator.getPlugin();
        Image icon = Make<Image>("Icon");
        EngineHost.Step();
        plugin.ShowNativeOn(icon, Make<Text>("Label"));
        Texture2D ad = icon.sprite.texture;
        // GetPixels is row-major from the bottom row. So i % width is the column and i / width is
        // the row counted from the bottom, with the top row at height - 1.
        Color[] pixels = ad.GetPixels();
        // The bottom-left pixel serves as the background colour, so the stamp must not reach it.
        Color background = pixels[0];
        // The stamped block: every pixel that differs from the ad's own colour, measured from the top-left corner.
        var changed = Enumerable.Range(0, pixels.Length).Where(i => !pixels[i].Equals(background)).ToList();
        // For 1080x1920 the stamp spans columns 0 to 34, giving 35. It covers the top 18 rows, and
        // the last assertion checks that it reaches the top row.
        Assert.Equal(logoWidth, changed.Max(i => i % ad.width) + 1);
        Assert.Equal(logoHeight, ad.height - changed.Min(i => i / ad.width));
        Assert.Equal(ad.height - 1, changed.Max(i => i / ad.width));
    }

    [Theory]
    [InlineData("{\"text\":", "Error decode json")]
    [InlineData("{\"image\":\"\"}", "ButtonText Parse Error")]
    [InlineData("{\"text\":\"Ad\"}", "ButtonImage Parse Error")]
    public void BadButtonDataLoadsNoNative(string json, string error)
    {
        IDordevel plugin = DordevelLocator.getPlugin();
        // Calls ButtonReceiver directly with each payload: truncated JSON, an object without text,
        // and one without an image. Each payload must log its own error and leave no native ad to
        // show.
        plugin.GetGameObject().GetComponent<DordevelAds>().ButtonReceiver(json);
        Assert.True(Logged(error));
        Assert.Null(plugin.ShowNativeOn(Make<Image>("Icon"), Make<Text>("Label")));
    }

    [Fact]
    public void OtherSdkMessageIsNoClose()
    {
        DordevelAds ads = DordevelLocator.getPlugin().GetGameObject().GetComponent<DordevelAds>();
        int closed = 0;
        ads.OnAdClosed += () => closed++;
        // Any message other than a close is only logged as unhandled and raises no OnAdClosed.
        ads.MessageHandler("ad_opened");
        Assert.Equal(0, closed);
        Assert.True(Logged("Unhandled message : ad_opened"));
    }

    [Fact]
    public void SendEventReachesTheSdkInOrder()
    {
        IDordevel plugin = DordevelLocator.getPlugin();
        plugin.SendEvent("a");
        plugin.SendEvent("a", "b");
        plugin.SendEvent("a", "b", "c");
        plugin.SendEvent("a", "b", "c", "d");
        plugin.SendEvent("a", "b", "c", "d", "e");
        // Substring(22) strips the "Dordevel SDK SendEvent" prefix and keeps the bracketed
        // argument list. This shows that each overload from one to five arguments forwards all its
        // arguments in call order.
        Assert.Equal(new[] { "(a)", "(a, b)", "(a, b, c)", "(a, b, c, d)", "(a, b, c, d, e)" },
            Log.Where(line => line.StartsWith("Dordevel SDK SendEvent")).Select(line => line.Substring(22)));
    }

    [Fact]
    public void ExampleScreenDrivesThePlugin()
    {
        EvvovioAdsController screen = null;
        // The first scene builds the example controller and fills its text and image fields. The
        // second scene is empty and serves only as the LoadScene target.
        EngineHost.RegisterScenes(("DordevelAdsTestScene", () =>
        {
            screen = new GameObject("Screen").AddComponent<EvvovioAdsController>();
            screen.textField = new GameObject("Text").AddComponent<Text>();
            screen.image = new GameObject("Image").AddComponent<Image>();
        }), ("DordevelAdsTestScene2", () => { }));
        EngineHost.LoadFirstScene();
        // Two frames let the plugin start and load its ads before the screen's buttons are
        // pressed.
        EngineHost.Step(2);
        screen.ShowAd();
        Assert.True(Logged("Dordevel SDK ShowAd() ready=True"));
        screen.ToggleBanned();
        Assert.Equal("Banner: False", screen.textField.text);
        Assert.False(BannerShown);
        screen.LoadButton();
        Assert.True(Logged("Loaded native!"));
        screen.RunButtonAction();
        Assert.True(Logged("Dordevel SDK RunButtonAction()"));
        screen.SendEvent();
        Assert.Equal(5, Count("Dordevel SDK SendEvent(test1"));
        // The rewarded show answers on the next Step, which writes "Rewarded!" into the screen's
        // text field.
        screen.ShowUnity();
        EngineHost.Step();
        Assert.Equal("Rewarded!", screen.textField.text);
        screen.LoadScene();
        EngineHost.Step();
        Assert.Equal("DordevelAdsTestScene2", SceneManager.GetActiveScene().name);
        // The ads object is still found by name after the scene change, so it outlives the scene
        // that created it.
        Assert.True(GameObject.Find(DordevelAds.GAME_OBJECT_NAME) != null);
    }
}
