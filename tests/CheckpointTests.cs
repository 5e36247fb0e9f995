/*
 * Drives CheckpointManager and its add-on components through scenes made by Level.Build. It checks
 * which checkpoint is shown, how passes and misses are counted, and what is logged and stored when
 * a level ends or fails. It also checks how values in the GameSettings preference change
 * generated, swapped and animated checkpoints. Each test builds its scene first, then moves
 * simulated time forward with EngineHost.RunSeconds or Step. The first checkpoint is expected to
 * appear only after a start delay of between 1.5 and 2.1 seconds, so most tests run 2.1 seconds
 * before they act. Level.Pass and Level.Miss put the pawn inside or beside a checkpoint and step
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using Dordevel;
using Dordevel.Audio;
using Dordevel.InGameEnvironments;
using Dordevel.LevelManagment;
using Dordevel.UserInterface.Sensors;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CheckpointTests : EngineTest
{
    /// <summary>
    /// Visibility is the active flag of the checkpoint's own game object, which the manager is
    /// expected to switch so that one point shows at a time.
    /// </summary>
    private static bool Shown(Level l, int i) => l.Points[i].gameObject.activeSelf;

    [Fact]
    public void ManagerShowsOneCheckpointAndCountsPassesAndMisses()
    {
        // Assigned inside the builder callback so the test can read the counter's text once the
        // scene has been built.
        Text counter = null;
        var l = Level.Build(3, more: x =>
        {
            // The AudioSource read below comes from the manager's object after this controller is
            // added, and it is expected to be playing right after a pass.
            x.Manager.gameObject.AddComponent<CheckpointAudioController>();
            counter = new GameObject("Counter", typeof(Text), typeof(CheckpointCounter)).GetComponent<Text>();
            // OnValidate is called on the counter explicitly, as the editor would, before Awake
            // runs at the end of the build.
            EngineHost.CallEditorMessage(counter.GetComponent<CheckpointCounter>(), "OnValidate");
        });
        var sound = l.Manager.GetComponent<AudioSource>();
        // At 1.5 seconds the start delay has not ended, so there is no current checkpoint and the
        // first is hidden; 0.6 seconds more, 2.1 in total, shows only the first.
        EngineHost.RunSeconds(1.5f);
        Assert.Null(l.Manager.CurrentCheckpoint);
        Assert.False(Shown(l, 0));
        EngineHost.RunSeconds(0.6f);
        Assert.True(Shown(l, 0) && !Shown(l, 1) && !Shown(l, 2));
        // Passing the first point hides it, shows the second, marks the first Passed, plays the
        // sound, sets the counter to 002 and logs one checkpoint event with cid=1 and count=3.
        l.Pass(0);
        Assert.True(!Shown(l, 0) && Shown(l, 1) && l.Points[0].Passed);
        Assert.True(sound.isPlaying);
        Assert.Equal("002", counter.text);
        Assert.True(Logged("event: level_checkpoint {id=, cid=1, count=3"));
        // A miss also moves on to the next point and lowers the counter to 001, but it logs no
        // checkpoint event, so the event count stays at one.
        l.Miss(1);
        Assert.True(!Shown(l, 1) && Shown(l, 2));
        Assert.Equal("001", counter.text);
        Assert.Equal(1, Count("event: level_checkpoint"));
    }

    [Fact]
    public void SkippedCheckpointIsCountedAsMissed()
    {
        var l = Level.Build(3);
        EngineHost.RunSeconds(2.1f);
        // MarkAsPassed on the third point while the first is current is expected to count exactly
        // one miss, read from the private missedPoints field through reflection.
        l.Manager.MarkAsPassed(l.Points[2]);
        Assert.Equal(1, (int)Level.Get(l.Manager, "missedPoints"));
        Assert.True(l.Points[0].Passed && !Shown(l, 0));
        Assert.Same(l.Points[1].gameObject, l.Manager.CurrentCheckpoint);
        Assert.Equal(1, l.Manager.CheckpointsLeft);
    }

    [Fact]
    public void AllCheckpointsHandledStoresStarsForCurrentLevel()
    {
        var l = Level.Build(3);
        var level = new PlayableLevelParameters();
        // A level with id 5 is made current so its stars can be checked under that id in both the
        // profile and the saved progress container.
        EngineHost.SetField(level, "id", 5);
        GameState.Instance.SetCurrentLevelParameters(level);
        EngineHost.RunSeconds(2.1f);
        l.Pass(0);
        l.Pass(1);
        // level_finished must not appear while a checkpoint is still pending; after the last one,
        // two passes out of three give two stars.
        Assert.False(Logged("level_finished"));
        l.Miss(2);
        Assert.Equal(2, PlayerProfile.Instance.GetEarnedStarsOnLevel(5));
        Assert.Equal(2, LevelProgressContainer.Load().GetEarnedStars(5));
        Assert.True(Logged("event: level_finished {id=, stars=2}"));
    }

    [Theory]
    [InlineData(false, "Crash")]
    [InlineData(true, "NoFuel")]
    public void BrokenPlaneFailsLevelWithItsReason(bool noFuel, string reason)
    {
        var l = Level.Build(more: x =>
        {
            // In the no-fuel row, a capacity of 0.1 with the engine on runs dry within the two
            // seconds; in the crash row, the pawn drops onto the runway with a Chassis-tagged
            // part.
            if (noFuel)
            {
                EngineHost.SetField(x.Pawn.GetComponent<Dordevel.PlayerScripts.FuelLevel>(), "capacity", 0.1f);
                x.Pawn.EngineIsEnabled = true;
            }
            else
            {
                x.Crashable("Chassis");
            }
        });
        l.Pawn.ThrustersPower = 1;
        EngineHost.RunSeconds(2);
        // Exactly one level_failed event carrying the row's reason is expected, and no
        // level_finished.
        Assert.Equal(1, Count("event: level_failed {id=, reason=" + reason + "}"));
        Assert.False(Logged("level_finished"));
    }

    [Theory]
    [InlineData(ECheckpointAnimationExperiment.Disabled)]
    [InlineData(ECheckpointAnimationExperiment.Enabled)]
    public void CheckpointAnimationFollowsExperiment(ECheckpointAnimationExperiment experiment)
    {
        // The experiment is written as its integer into GameSettings before the build, so it is
        // already in place when the scene starts.
        PlayerPrefs.SetString("GameSettings", "{\"checkpointAnimationExperiment\":" + (int)experiment + "}");
        // The Animator is first set to the opposite of the expected state, so the final assertion
        // holds only if the level code changed it.
        var l = Level.Build(1, more: x => x.Points[0].GetComponent<Animator>().enabled = experiment == ECheckpointAnimationExperiment.Disabled);
        EngineHost.RunSeconds(2.1f);
        Assert.True(Shown(l, 0));
        Assert.Equal(experiment == ECheckpointAnimationExperiment.Enabled, l.Points[0].GetComponent<Animator>().enabled);
    }

    [Fact]
    public void RandomGeneratorBuildsTheSameClimbingPathForASeed()
    {
        // Builds one generated level and returns the local positions of all its checkpoints. Seed
        // 7 is stored before each build, and EngineHost.Reset between the two calls clears
        // everything else, so equal arrays show that the path depends only on the seed.
        Vector3[] Path()
        {
            PlayerPrefs.SetString("GameSettings", "{\"randomSeed\":7}");
            var l = Level.Build(more: x =>
            {
                var prefab = new GameObject("Prefab", typeof(Checkpoint));
                prefab.SetActive(false);
                EngineHost.SetField(x.Manager.gameObject.AddComponent<CheckpointPathGenerator>(), "checkpointPrefab", prefab);
                // useRandomGenerator is switched on before OnValidate runs again, so the manager
                // is validated with the generator present.
                EngineHost.SetField(x.Manager, "useRandomGenerator", true);
                EngineHost.CallEditorMessage(x.Manager, "OnValidate");
            });
            EngineHost.RunSeconds(2.1f);
            // The first generated point is expected to be named "Checkpoint 0" with a space,
            // unlike the names Level.Build gives.
            Assert.Equal("Checkpoint 0", l.Manager.CurrentCheckpoint.name);
            return l.Manager.AllCheckpointList.Select(c => c.transform.localPosition).ToArray();
        }
        Vector3[] path = Path();
        EngineHost.Reset();
        Assert.Equal(path, Path());
        Assert.Equal(10, path.Length);
        // Ten points 100 units apart in z, rising 20 per point up to the fourth and staying level
        // after that, each shifted by up to 5 in y and 30 in x: point 0 lies in y 15 to 25, and
        // points 3 to 9 lie in y 75 to 85.
        for (int i = 0; i < path.Length; i++)
        {
            Assert.Equal(100f * (i + 1), path[i].z);
            Assert.InRange(path[i].y, 20 * System.Math.Min(i + 1, 4) - 5, 20 * System.Math.Min(i + 1, 4) + 5);
            Assert.InRange(path[i].x, -30, 30);
        }
        // Different x values for the first two points show that the sideways offset varies and is
        // not fixed.
        Assert.NotEqual(path[0].x, path[1].x);
    }

    [Fact]
    public void SwapperReplacesCheckpointsWithSettingsType()
    {
        // checkpointType 1 is expected to pick the Ring prefab listed in the swapper.
        PlayerPrefs.SetString("GameSettings", "{\"checkpointType\":1}");
        var l = Level.Build(2, more: x =>
        {
            var ring = new GameObject("Ring", typeof(Checkpoint));
            EngineHost.SetField(ring.GetComponent<Checkpoint>(), "currentType", ECheckpointType.Ring);
            ring.SetActive(false);
            EngineHost.SetField(x.Manager.gameObject.AddComponent<CheckpointSwapper>(), "checkpointPrefabs", new List<Checkpoint> { ring.GetComponent<Checkpoint>() });
        });
        // One step is enough for the swap. The new points keep the old names and positions, so the
        // second stays at (0, 20, 200), and the old first point tests false because it has been
        // destroyed.
        EngineHost.Step();
        var swapped = l.Manager.AllCheckpointList;
        Assert.Equal(new[] { "Checkpoint0", "Checkpoint1" }, swapped.Select(c => c.name));
        Assert.All(swapped, c => Assert.Equal(ECheckpointType.Ring, c.Type));
        Assert.True(swapped[1].transform.position == new Vector3(0, 20, 200));
        Assert.False(l.Points[0]);
    }

    [Fact]
    public void TunnelsJoinEachCheckpointToTheNext()
    {
        var l = Level.Build(3, more: x =>
        {
            var prefab = new GameObject("Tunnel", typeof(BoxCollider));
            prefab.SetActive(false);
            EngineHost.SetField(x.Manager.gameObject.AddComponent<CheckpointTunnels>(), "tunnelPrefab", prefab);
        });
        // After one step, each checkpoint but the last gets one tunnel child. Between (0,10,100)
        // and (0,20,200) the gap is (0,10,100), so the tunnel sits at the midpoint (0,15,150),
        // faces along the gap and has a trigger box of 10 by 10 by about 100.5, the gap's length.
        EngineHost.Step();
        var tunnel = l.Points[0].transform.GetChild(0);
        var box = tunnel.GetComponent<BoxCollider>();
        Vector3 gap = new Vector3(0, 10, 100);
        Assert.True(tunnel.position == new Vector3(0, 15, 150));
        Assert.True(tunnel.forward == gap.normalized);
        Assert.True(box.isTrigger && box.size == new Vector3(10, 10, gap.magnitude));
        Assert.Equal(1, l.Points[1].transform.childCount);
        Assert.Equal(0, l.Points[2].transform.childCount);
    }

    [Fact]
    public void MoveToPlayerPositionSelectsCheckpointAndKeepsOnlyYaw()
    {
        var l = Level.Build(2, more: x => EngineHost.SetField(x.Manager, "delayStartEnabled", false));
        // Even with the start delay off, three seconds leave no current checkpoint, so
        // MoveToPlayerPosition alone selects one.
        EngineHost.RunSeconds(3);
        Assert.Null(l.Manager.CurrentCheckpoint);
        l.Pawn.transform.position = new Vector3(10, 50, 20);
        l.Pawn.transform.rotation = Quaternion.Euler(-30, 90, 0);
        // The manager takes the pawn's position and only its yaw: a 90 degree yaw with -30 pitch
        // leaves forward as Vector3.right, and the first checkpoint becomes current and shown.
        l.Manager.MoveToPlayerPosition();
        Assert.True(l.Manager.transform.position == new Vector3(10, 50, 20));
        Assert.True(l.Manager.transform.forward == Vector3.right, l.Manager.transform.forward.ToString());
        Assert.True(Shown(l, 0) && l.Manager.CurrentCheckpoint == l.Points[0].gameObject);
    }
}
