/*
 * Tests how the plugin starts up, which ad placements each network enables, and how the test suite
 * object is found or made. Start-up is checked through the log lines written by the services the
 * plugin loads, after one engine step.
 */
using Dordevel;
using UnityEngine;
using Xunit;

public class PluginTests : EngineTest
{
    [Fact]
    public void PluginStartsOnceAndLoadsEverything()
    {
        DordevelPlugin first = Make<DordevelPlugin>("Plugin");
        DordevelPlugin second = Make<DordevelPlugin>("Other");
        // After one step the duplicate plugin is destroyed; Unity's overloaded == makes a
        // destroyed object compare equal to null.
        EngineHost.Step();
        Assert.True(second == null);
        Assert.Same(first, DordevelLocator.getPlugin());
        Assert.Equal(DordevelAds.GAME_OBJECT_NAME, first.name);
        Assert.NotNull(first.GetComponent<DordevelAds>());
        // The SDK init line must appear exactly once, even though two plugins were started.
        Assert.Equal(1, Count("Dordevel SDK init(showOnStart=False, token='test-dordevel-token')"));
        foreach (string line in new[] { "GDPR personalized allowed: True", "AdMob interstitial load", "AdMob banner load", "AdMob rewarded load",
            "Dordevel SDK LoadButton()", "Amplitude init: api key 'test-amplitude-key'" })
        {
            Assert.True(Logged(line), line);
        }
    }

    [Fact]
    public void NetworkSettingsFlagsByNetwork()
    {
        var admob = new NetworkSettings(AdNetwork.Admob);
        Assert.True(admob.IsEnabledForPlacement(AdPlacement.Interstitial) && admob.IsEnabledForPlacement(AdPlacement.Banner));
        // Admob enables interstitial and banner placements only.
        Assert.False(admob.IsEnabledForPlacement(AdPlacement.Rewarded) || admob.IsEnabledForPlacement(AdPlacement.Native));
        Assert.True(new NetworkSettings(AdNetwork.UnityAds).IsEnabledForPlacement(AdPlacement.Rewarded));
        Assert.True(new NetworkSettings(AdNetwork.DordevelAds).IsEnabledForPlacement(AdPlacement.Native));
        Assert.False(new NetworkSettings(AdNetwork.None).IsEnabled());
        // Empty enables nothing, the same as AdNetwork.None.
        Assert.False(NetworkSettings.Empty.IsEnabled());
        var custom = new NetworkSettings();
        custom.SetPlacement(AdPlacement.Native, true);
        Assert.True(custom.IsEnabled() && custom.IsEnabledForPlacement(AdPlacement.Native));
    }

    [Fact]
    public void TestSuiteFindsOrMakesItsObject()
    {
        DordevelTestSuite existing = Make<DordevelTestSuite>("Suite");
        Assert.Same(existing, DordevelTestSuite.Instance);
        // Once the found object is destroyed, Instance builds a new one and then keeps returning
        // it.
        Object.DestroyImmediate(existing.gameObject);
        DordevelTestSuite made = DordevelTestSuite.Instance;
        Assert.True(made != null && made != existing);
        Assert.Same(made, DordevelTestSuite.Instance);
    }
}
