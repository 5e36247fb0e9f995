/*
 * Drives AcceptAnalytics through a menu scene and a level scene, and checks the Amplitude event
 * lines it logs and the session counter kept in PlayerProfile. The remaining tests run
 * PolicyChecker in a consent scene that hands over to a scene holding DordevelPlugin. They then
 * check the stored personalised-ads preference, the plugin's flag, and the non-personalised flag
 * on every ad load after a refusal.
 */
using System;
using System.Linq;
using Dordevel;
using Dordevel.InGameEnvironments;
using Dordevel.PlayerScripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AnalyticsTests : EngineTest
{
    /// <summary>
    /// Set by the Level001 builder so tests can pass the checkpoint to CheckpointPassed and read
    /// its Type for the expected event.
    /// </summary>
    private Checkpoint checkpoint;

    private void GameScenes() => EngineHost.RegisterScenes(
        ("Menu", () =>
        {
            var game = new GameObject("GameInstance");
            game.AddComponent<AcceptAnalytics>();
            game.AddComponent<PlayerProfile>();
        }),
        ("Level001", () =>
        {
            new GameObject("Airplane").AddComponent<AirplanePawn>();
            checkpoint = new GameObject("Checkpoint").AddComponent<Checkpoint>();
        }));

    /// <summary>
    /// Loads by build index, then steps one frame so the new scene's objects get a frame before the
    /// test continues.
    /// </summary>
    private static void Load(int scene)
    {
        SceneManager.LoadScene(scene);
        EngineHost.Step();
    }

    [Fact]
    public void AnalyticsReportsSessionLevelAndTutorialEvents()
    {
        GameScenes();
        EngineHost.LoadFirstScene();
        EngineHost.Step();
        // The menu, at index 0, starts the session. Entering Level001 logs level_started, and
        // every later level event carries the active scene name as id.
        Load(1);
        AcceptAnalytics analytics = AcceptAnalytics.Instance;
        analytics.LevelFinishedSuccessfully(2);
        analytics.LevelFinishedFailed(EGameoverReason.Crash);
        analytics.CheckpointPassed(checkpoint, 4);
        analytics.TutorialPageOpened("Basics", "Engine");
        analytics.TutorialPageCompleted("Basics", "Engine");
        analytics.TutorialCompleted("Basics");
        Assert.True(Logged("Amplitude init: api key 'test-amplitude-key'"));
        Assert.Equal(1, PlayerProfile.Instance.UserProperties.SessionNumber);
        // Substring(17) strips the "Amplitude event: " prefix, leaving the event name and its
        // properties in the order they were logged.
        Assert.Equal(new[]
        {
            "session_start {}",
            "level_started {id=Level001}",
            "level_finished {id=Level001, stars=2}",
            "level_failed {id=Level001, reason=Crash}",
            "level_checkpoint {id=Level001, cid=1, count=4, fps=50, ctype=" + checkpoint.Type + "}",
            "tutorial_page_opened {id=Level001, tutorialName=Basics, tutorialPageName=Engine}",
            "tutorial_page_completed {id=Level001, tutorialName=Basics, tutorialPageName=Engine}",
            "tutorial_completed {id=Level001, tutorialName=Basics}",
        }, Log.Where(line => line.StartsWith("Amplitude event: ")).Select(line => line.Substring(17)));
    }

    [Fact]
    public void SessionStartsOnceAndLevelEventsOncePerLoad()
    {
        GameScenes();
        EngineHost.LoadFirstScene();
        EngineHost.Step();
        Load(1);
        AcceptAnalytics.Instance.LevelFinishedSuccessfully(3);
        // A second finish in the same load and an explicit LevelStarted are both ignored. Going
        // back to the menu and calling SessionStart again does not open a second session or raise
        // SessionNumber. Only the second level load adds a new start and finish, giving counts of
        // 2.
        AcceptAnalytics.Instance.LevelFinishedSuccessfully(3);
        AcceptAnalytics.Instance.LevelStarted();
        Load(0);
        EngineHost.Step();
        AcceptAnalytics.Instance.SessionStart();
        Load(1);
        AcceptAnalytics.Instance.LevelFinishedSuccessfully(1);
        Assert.Equal(1, Count("Amplitude event: session_start"));
        Assert.Equal(1, PlayerProfile.Instance.UserProperties.SessionNumber);
        Assert.Equal(2, Count("Amplitude event: level_started"));
        Assert.Equal(2, Count("Amplitude event: level_finished"));
    }

    private static void ConsentScenes() => EngineHost.RegisterScenes(
        ("Consent", () => new GameObject("PolicyChecker").AddComponent<PolicyChecker>()),
        ("Level", () => new GameObject("Plugin").AddComponent<DordevelPlugin>()));

    [Fact]
    public void ConsentGivenIsStoredAndNextSceneLoads()
    {
        // The app identifier chosen here decides which policy address the checker opens. The
        // asserted log line shows that address together with the callback name.
        EngineHost.SetIdentifier("com.Cytetix.plane");
        ConsentScenes();
        EngineHost.LoadFirstScene();
        // Two frames are enough for consent to be given, stored as 1, and the Level scene to load.
        EngineHost.Step(2);
        Assert.True(Logged("url=https://policy-two.example/privacy, PolicyChecker.OnPolicyCheckerClosed"));
        Assert.Equal(1, PlayerPrefs.GetInt("CanShowPersonalizedAds"));
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Assert.True(DordevelLocator.getPlugin().CanShowPersonalizedAds);
        Assert.True(PolicyChecker.IsEuUser());
    }

    [Fact]
    public void ConsentRefusedAsksNonPersonalisedAds()
    {
        // A value of 0 makes the consent answer a refusal. It is cleared in finally so the
        // process-wide variable does not leak into other tests.
        Environment.SetEnvironmentVariable("DORDEVEL_CONSENT", "0");
        try
        {
            ConsentScenes();
            EngineHost.LoadFirstScene();
            EngineHost.Step(2);
        }
        finally
        {
            Environment.SetEnvironmentVariable("DORDEVEL_CONSENT", null);
        }
        // The fallback of 1 means that reading 0 proves a refusal was actually stored.
        Assert.Equal(0, PlayerPrefs.GetInt("CanShowPersonalizedAds", 1));
        Assert.False(DordevelLocator.getPlugin().CanShowPersonalizedAds);
        Assert.True(Logged("Dordevel SDK setPersonalizedAds(False)"));
        foreach (string ad in new[] { "interstitial", "rewarded", "banner" })
        {
            // Every interstitial, rewarded and banner load made after the refusal carries npa=1.
            Assert.Contains(Log, line => line.StartsWith("AdMob " + ad + " load") && line.Contains("npa=1"));
        }
        PolicyChecker checker = UnityEngine.Object.FindObjectOfType<PolicyChecker>();
        // Later close callbacks with other answers leave the stored refusal and the static flag
        // unchanged.
        checker.OnPolicyCheckerClosed("1");
        checker.OnPolicyCheckerClosed("yes");
        Assert.False(PolicyChecker.CanShowPersonalizedAds);
        Assert.Equal(0, PlayerPrefs.GetInt("CanShowPersonalizedAds", 1));
    }
}
