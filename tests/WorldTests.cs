// Out of area, camera, object pool, ocean, random motion and singletons.
using System.Collections.Generic;
using System.Linq;
using Dordevel;
using Dordevel.InGameEnvironments;
using Dordevel.PlayerScripts;
using Dordevel.UserInterface;
using Dordevel.Utility;
using MeldaniaPlay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorldTests : EngineTest
{
    [Fact]
    public void LeavingTheAreaCountsDownWhitensClearsOnReturnAndRespawnsAtZero()
    {
        Make<AcceptAnalytics>("Game", typeof(PlayerProfile));
        // The area spans 100 units centred on the origin, so the plane is outside at x = 200 and
        // inside at the origin.
        var (area, plane) = Area();
        Image white = null;
        EngineHost.Build(() =>
        {
            var screen = new GameObject("WhiteScreen", typeof(Image), typeof(WhiteScreenUiController));
            white = new GameObject("White", typeof(Image)).GetComponent<Image>();
            white.transform.SetParent(screen.transform);
            // The inspector fills both images: its own, and the white one below it.
            EngineHost.CallEditorMessage(screen.GetComponent<WhiteScreenUiController>(), "OnValidate");
            plane.AddComponent<AirplanePawn>();
            EngineHost.SetField(plane.GetComponent<AirplanePawn>(), "currentMovementStateId", EMovementStateID.Grounded);
            var checkpoints = new GameObject("Checkpoints", typeof(CheckpointManager));
            var checkpoint = new GameObject("Checkpoint0", typeof(Checkpoint));
            checkpoint.transform.SetParent(checkpoints.transform);
            // The only checkpoint stands at (0, 10, 60); the respawn expected below lands 20 units
            // short of it along z.
            checkpoint.transform.position = new Vector3(0, 10, 60);
        });
        Image main = GameObject.Find("WhiteScreen").GetComponent<Image>();
        var counts = new List<int>();
        // Each countdown tick is recorded with the seconds it reports.
        area.CountdownUpdate += (sender, seconds) => counts.Add(seconds);
        EngineHost.Step();

        plane.transform.position = new Vector3(200, 10, 0);
        EngineHost.RunSeconds(3);
        // Three seconds outside the area give the ticks 5, 4 and 3, and leave the white screen
        // partly faded in, with alpha between near zero and 0.9.
        Assert.Equal(new[] { 5, 4, 3 }, counts);
        Assert.InRange(main.color.a, 0.001f, 0.9f);

        plane.transform.position = Vector3.zero;
        EngineHost.RunSeconds(2);
        // Back inside the area, no tick is added, the screen fades back below 0.2 alpha, and the
        // white child is hidden.
        Assert.Equal(3, counts.Count);
        Assert.InRange(main.color.a, 0f, 0.2f);
        Assert.False(white.gameObject.activeSelf);

        plane.transform.position = new Vector3(200, 10, 0);
        EngineHost.RunSeconds(6);
        // Leaving again restarts the count at 5. After six seconds it reaches 0, and with the
        // default settings the plane is respawned near the checkpoint instead of failing the
        // level.
        Assert.Equal(new[] { 5, 4, 3, 5, 4, 3, 2, 1, 0 }, counts);
        Assert.True(plane.transform.position == new Vector3(0, 10, 40));
        Assert.True(Logged("Respawned near checkpoint Checkpoint0"));
        Assert.False(Logged("level_failed"));
    }

    [Fact]
    public void OutOfAreaAtZeroFailsTheLevelWhenTheSettingsSaySo()
    {
        Make<AcceptAnalytics>("Game", typeof(PlayerProfile));
        // With the GameOver handler, reaching 0 logs a level failure with the reason OutOfArea.
        EngineHost.SetField(PlayerProfile.Instance.CurrentSettings, "outOfPlayableAreaHandler", EOutOfPlayableArea.GameOver);
        var (area, plane) = Area();
        EngineHost.Step();

        plane.transform.position = new Vector3(200, 10, 0);
        EngineHost.RunSeconds(6);

        Assert.True(Logged("level_failed: LevelName(id) = , reason = OutOfArea"));
    }

    [Fact]
    public void CameraFollowsTheTaggedTargetFromAboveAndBehind()
    {
        GameObject target = null;
        // The camera finds its target by the Player tag, and the plane is the only tagged object.
        EngineHost.Build(() => target = new GameObject("Plane") { tag = "Player" });
        var camera = Make<CameraController>("Camera");
        // The target at x = 5 is turned 90 degrees to face +x, so "behind" means toward -x.
        target.transform.position = new Vector3(5, 0, 0);
        target.transform.rotation = Quaternion.Euler(0, 90, 0);

        EngineHost.Step(150);

        // After 150 steps the camera has settled 8 units behind the target and 10 above it, at
        // (-3, 10, 0). It looks along (5, 0, 0) - (-3, 10, 0) = (8, -10, 0).
        Assert.True((camera.transform.position - new Vector3(-3, 10, 0)).magnitude < 0.01f);
        Assert.True((camera.transform.forward - new Vector3(8, -10, 0).normalized).magnitude < 0.01f);
    }

    [Fact]
    public void PoolHandsOutFreeInstancesAndTakesThemBack()
    {
        ObjectPool pool = Pool(2);

        GameObject first = pool.GetNewGameObject(), second = pool.GetNewGameObject();
        Assert.NotSame(first, second);
        Assert.True(first.activeSelf && second.activeSelf);
        // Hiding a handed-out object deactivates it and frees it, so the next request returns that
        // same object.
        pool.HideGameObject(first);

        Assert.False(first.activeSelf);
        Assert.Same(first, pool.GetNewGameObject());
    }

    [Fact]
    public void PoolGrowsByOneWhenAllAreInUse()
    {
        ObjectPool pool = Pool(2);
        // With no container set, the pool holds its instances itself.
        Assert.Equal(2, pool.transform.childCount);

        // The third request finds both instances taken, makes a new one, and hands it out active.
        var taken = new[] { pool.GetNewGameObject(), pool.GetNewGameObject(), pool.GetNewGameObject() };
        Assert.Equal(3, taken.Distinct().Count());
        Assert.True(taken[2].activeSelf);
        foreach (GameObject item in taken)
        {
            pool.HideGameObject(item);
        }

        // Hidden objects stay under the pool, so the instance made on demand becomes its third
        // child.
        Assert.Equal(3, pool.transform.childCount);
    }

    [Fact]
    public void OceanDemoRidesTheSurfaceAndCapsuleWritesDisplacedVolume()
    {
        Make<OceanRenderer>("Ocean");
        var floater = Make<OceanHeightDemo>("Floater");
        var capsule = Make<InteractCapsule>("Capsule", typeof(Renderer));
        // The floater starts at height 10, so riding the surface means it has to move to the
        // sampled height.
        floater.transform.position = new Vector3(3, 10, 7);
        capsule._shader = new Shader();
        capsule.transform.localScale = new Vector3(2, 1, 2);
        // The capsule is placed and stepped once, then lowered by 0.1; the second step measures
        // the volume displaced by that move.
        capsule.transform.position = new Vector3(0, 1, 0);
        EngineHost.Step();

        capsule.transform.position = new Vector3(0, 0.9f, 0);
        EngineHost.Step();

        Vector3 position = floater.transform.position;
        // The floater's y must match the height the first shape sampler returns at the floater's
        // own position.
        Assert.Equal(OceanRenderer.Instance.Builder._shapeWDCs[0].GetHeight(ref position), floater.transform.position.y, 4);
        // The expected displaced volume is 0.1 · π / 4 after the 0.1 drop between the two steps.
        Assert.Equal(0.1f * Mathf.PI / 4f, capsule.GetComponent<Renderer>().material.GetFloat("_displacedVPerLod"), 4);
    }

    [Fact]
    public void RandomMotionStaysOnItsAxisWithinTheAmplitude()
    {
        var motion = Make<RandomMotion>("Buoy");
        motion.transform.position = new Vector3(1, 2, 3);
        // Around the start height of 2, an amplitude of 2 keeps y within 0 to 4.
        motion._amplitude = 2f;
        var heights = new List<float>();

        for (int i = 0; i < 300; i++)
        {
            EngineHost.Step();
            Vector3 position = motion.transform.position;
            // x and z stay exactly at 1 and 3 on every step; only y moves.
            Assert.True(position.x == 1 && position.z == 3);
            heights.Add(position.y);
        }

        Assert.InRange(heights.Min(), 0f, 4f);
        Assert.InRange(heights.Max(), 0f, 4f);
        // Over 300 steps, y must move by more than 0.1.
        Assert.True(heights.Max() - heights.Min() > 0.1f);
    }

    [Fact]
    public void SingletonKeepsTheFirstInstanceAndTesterLogsItsLifecycle()
    {
        EngineHost.RegisterScenes(("A", () => new GameObject("First", typeof(SingletonTester))), ("B", () => new GameObject("Third", typeof(SingletonTester))));
        EngineHost.LoadFirstScene();
        // A second instance made after the first one is destroyed in the next step and logs its
        // own destruction.
        var second = Make<SingletonTester>("Second");
        EngineHost.Step();
        Assert.True(second == null);
        Assert.Equal("First", SingletonTester.Instance.name);
        Assert.True(Logged("Second SingletonTester destroyed on Second"));

        // Loading B removes First, and Third from scene B becomes the instance.
        SceneManager.LoadScene("B");
        EngineHost.Step();
        Assert.Equal("Third", SingletonTester.Instance.name);
        // The log prefix "Dordevel.SingletonTester, " is 26 characters long, so Substring(26)
        // keeps only the method name; the distinct names are sorted for comparison.
        string[] calls = Log.Where(line => line.StartsWith("Dordevel.SingletonTester, ")).Select(line => line.Substring(26)).Distinct().OrderBy(call => call).ToArray();
        Assert.Equal(new[] { "Awake()", "OnDisable()", "OnEnable()", "OnLevelWasLoaded()", "Start()" }, calls);
    }

    /// <summary>A 100 m playable area at the origin with a kinematic, tagged plane inside it.</summary>
    private static (PlayableArea, GameObject) Area()
    {
        PlayableArea area = null;
        GameObject plane = null;
        EngineHost.Build(() =>
        {
            area = new GameObject("Area", typeof(PlayableArea)).GetComponent<PlayableArea>();
            // The BoxCollider is fetched, not added, so PlayableArea brings it along with itself.
            area.GetComponent<BoxCollider>().size = new Vector3(100, 100, 100);
            plane = new GameObject("Airplane", typeof(Rigidbody), typeof(BoxCollider)) { tag = "Player" };
            // A kinematic body is not moved by physics, so only the test places the plane.
            plane.GetComponent<Rigidbody>().isKinematic = true;
        });
        return (area, plane);
    }

    private static ObjectPool Pool(int aSize)
    {
        ObjectPool pool = null;
        EngineHost.Build(() =>
        {
            var prefab = new GameObject("Item");
            // The prefab stays inactive, so pooled copies start hidden until they are handed out.
            prefab.SetActive(false);
            pool = new GameObject("Pool", typeof(ObjectPool)).GetComponent<ObjectPool>();
            EngineHost.SetField(pool, "prefabGameObject", prefab);
            // No containerTransform is set, so the pool keeps its instances as its own children.
            EngineHost.SetField(pool, "poolSize", aSize);
        });
        return pool;
    }
}
