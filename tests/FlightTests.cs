/*
 * Builds small flight scenes through the Level helper. It checks how AirplanePawn moves between
 * the grounded, flying, gliding and motionless states, how cabin UI controls and GameSettings
 * steer it, and how crashes and fuel use break it. Level.Build runs its setup inside
 * EngineHost.Build, so components wake only after every object and the optional callback are in
 * place. Tests then set inputs and move time forward with Step or RunSeconds. The Level instance
 * holds the objects it created, and its Pass, Miss and Crashable methods also serve the checkpoint
 * tests.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Dordevel;
using Dordevel.Audio;
using Dordevel.InGameEnvironments;
using Dordevel.PlayerScripts;
using Dordevel.PlayerScripts.InputHandlers;
using Dordevel.UserInterface;
using Dordevel.UserInterface.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A level scene as example/Program.cs builds it: game object, pawn, optional cabin, checkpoint manager.</summary>
public sealed class Level
{
    public AirplanePawn Pawn;
    public Toggle Engine;
    public Slider Thrust;
    public Joystick Stick;
    public CheckpointManager Manager;
    /// <summary>
    /// Checkpoints in creation order; point i sits at (0, 10 + 10i, 100 + 100i) under the manager.
    /// </summary>
    public List<Checkpoint> Points = new List<Checkpoint>();

    public static Level Build(int checkpoints = 0, bool cabin = false, Action<Level> more = null)
    {
        var l = new Level();
        EngineHost.Build(() =>
        {
            new GameObject("GameInstance", typeof(AcceptAnalytics), typeof(PlayerProfile), typeof(GameState));
            var pawn = new GameObject("Airplane", typeof(Rigidbody), typeof(BoxCollider), typeof(AirplanePawn), typeof(FuelLevel));
            pawn.tag = "Player";
            l.Pawn = pawn.GetComponent<AirplanePawn>();
            // Without the cabin the pawn is kinematic, so it stays where a test puts it instead of
            // falling.
            pawn.GetComponent<Rigidbody>().isKinematic = !cabin;
            if (cabin)
            {
                pawn.AddComponent<TouchScreenInputHandler>();
                pawn.AddComponent<AirplaneController>();
                // A 4 by 1 by 4 box centred at y 0.5 rests its base at y 0, the top of the runway
                // built below.
                pawn.transform.position = new Vector3(0, 0.5f, 0);
                pawn.GetComponent<BoxCollider>().size = new Vector3(4, 1, 4);
                EngineHost.SetField(l.Pawn, "currentMovementStateId", EMovementStateID.Grounded);
                // The grounded state gets a max speed of 20 and the flying and gliding states 30;
                // all three get a thrusterLerpStep of 0.05.
                foreach (var (state, speed) in new[] { ("groundedState", 20f), ("flyingState", 30f), ("glidingState", 30f) })
                {
                    EngineHost.SetField(Get(l.Pawn, state), "maxSpeed", speed);
                    EngineHost.SetField(Get(l.Pawn, state), "thrusterLerpStep", 0.05f);
                }
                Runway();
                var cab = new GameObject("Cabin", typeof(RectTransform), typeof(AudioSource), typeof(EngineAudioController));
                l.Stick = (Joystick)Control(cab, typeof(JoystickSocket), typeof(Joystick));
                // The joystick's handle is a child RectTransform made here, and tests give stick
                // input by moving its anchoredPosition.
                l.Stick.handle = new GameObject("Handle", typeof(RectTransform)).GetComponent<RectTransform>();
                l.Stick.handle.SetParent(l.Stick.transform, false);
                l.Thrust = (Slider)Control(cab, typeof(SliderSocket), typeof(Slider));
                l.Engine = (Toggle)Control(cab, typeof(ToggleSocket), typeof(Toggle));
                Control(cab, typeof(BoardComputerSocket), typeof(BoardComputer)).gameObject.AddComponent<Text>();
                var script = cab.AddComponent<AirplaneCabin>();
                // The cabin script is pointed at the socket holding the engine toggle, which is
                // the toggle's parent made by Control.
                EngineHost.SetField(script, "engineToggleSocket", l.Engine.transform.parent.GetComponent<ToggleSocket>());
                // OnValidate runs on every behaviour in the cabin, sockets and controls included,
                // before any of them wakes.
                foreach (Component c in cab.GetComponentsInChildren<MonoBehaviour>())
                {
                    EngineHost.CallEditorMessage(c, "OnValidate");
                }
            }
            l.Manager = new GameObject("Checkpoints").AddComponent<CheckpointManager>();
            for (int i = 0; i < checkpoints; i++)
            {
                var point = new GameObject("Checkpoint" + i, typeof(Checkpoint));
                // The BoxCollider is fetched, not added, so it comes with the Checkpoint
                // component; 10 by 10 by 1 makes it thin along the flight path.
                point.GetComponent<BoxCollider>().size = new Vector3(10, 10, 1);
                point.transform.SetParent(l.Manager.transform);
                point.transform.position = new Vector3(0, 10 + i * 10, 100 + i * 100);
                l.Points.Add(point.GetComponent<Checkpoint>());
            }
            // The manager is validated after its points are parented, and the callback runs after
            // that, so callbacks see a complete level and can still set fields before Awake.
            EngineHost.CallEditorMessage(l.Manager, "OnValidate");
            more?.Invoke(l);
        });
        return l;
    }

    /// <summary>
    /// Makes a socket object under the cabin with the control as its child and returns the control
    /// component.
    /// </summary>
    private static Component Control(GameObject cabin, Type socket, Type control)
    {
        var s = new GameObject(control.Name + "Socket", typeof(RectTransform), socket);
        s.transform.SetParent(cabin.transform, false);
        var c = new GameObject(control.Name, typeof(RectTransform), control);
        c.transform.SetParent(s.transform, false);
        return c.GetComponent(control);
    }

    public static void Runway()
    {
        // A 40 by 1 by 4000 box centred at (0, -0.5, 1900): its top is at y 0 and it runs from z
        // -100 to z 3900.
        var runway = new GameObject("Runway").AddComponent<BoxCollider>();
        runway.size = new Vector3(40, 1, 4000);
        runway.transform.position = new Vector3(0, -0.5f, 1900);
    }

    /// <summary>A part under the pawn with the given tag; HitBoxDetection watches "Chassis". The pawn falls onto the runway.</summary>
    public void Crashable(string partTag)
    {
        Runway();
        // The pawn becomes non-kinematic at height 3 so that it falls, and the part one unit below
        // its centre hits the runway first; only a part whose tag matches the watched Chassis tag
        // breaks the plane.
        Pawn.GetComponent<Rigidbody>().isKinematic = false;
        Pawn.transform.position = new Vector3(0, 3, 0);
        var part = new GameObject("Chassis", typeof(BoxCollider)) { tag = partTag };
        part.transform.SetParent(Pawn.transform, false);
        part.transform.localPosition = new Vector3(0, -1, 0);
        EngineHost.SetField(Pawn.gameObject.AddComponent<HitBoxDetection>(), "detectCollisionsWithTag", "Chassis");
    }

    public void Pass(int i)
    {
        // Being 0.2 short of the centre along z puts the pawn inside the checkpoint's box, which
        // is 1 deep, and this counts as a pass.
        Pawn.transform.position = Points[i].transform.position - new Vector3(0, 0, 0.2f);
        EngineHost.Step();
    }

    public void Miss(int i)
    {
        // Being 20 above and 5 beyond the centre puts the pawn outside the box, which is 10 high,
        // and already past the point in z; the tests expect this to count as a miss.
        Pawn.transform.position = Points[i].transform.position + new Vector3(0, 20, 5);
        EngineHost.Step();
    }

    public static object Get(object target, string field) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// Smallest difference between two angles in degrees, from 0 to 180; adding 540 keeps the C#
    /// remainder positive. For a = 345 and b = -15: 360 % 360 = 0, plus 540 is 540, % 360 is 180,
    /// minus 180 is 0, so they match.
    /// </summary>
    public static float Angle(float a, float b) => Math.Abs(((a - b) % 360 + 540) % 360 - 180);
}

public class FlightTests : EngineTest
{
    [Fact]
    public void CabinControlsTakeThePlaneFromGroundToFlightAndGlide()
    {
        var l = Level.Build(cabin: true);
        EngineHost.Step();
        Assert.Equal(EMovementStateID.Grounded, l.Pawn.CurrentMovementState.StateId);
        l.Engine.isOn = true;
        l.Thrust.value = 1;
        // Three seconds of full thrust are expected to lift the plane off and carry it more than
        // 20 units down the runway.
        EngineHost.RunSeconds(3);
        Assert.Equal(EMovementStateID.Flying, l.Pawn.CurrentMovementState.StateId);
        Assert.True(l.Pawn.transform.position.z > 20);
        // Pulling the handle 50 units down raises the nose: forward.y above 0.05 and height over 5
        // after three more seconds.
        l.Stick.handle.anchoredPosition = new Vector2(0, -50);
        EngineHost.RunSeconds(3);
        Assert.True(l.Pawn.transform.forward.y > 0.05f && l.Pawn.transform.position.y > 5);
        // Switching the engine off is expected to reach the glide state within two steps.
        l.Engine.isOn = false;
        EngineHost.Step(2);
        Assert.Equal(EMovementStateID.Gliding, l.Pawn.CurrentMovementState.StateId);
    }

    [Fact]
    public void PlaneOutOfFuelInTheAirGlidesDownToMotionless()
    {
        // The glide carries it past the runway, onto a field.
        var l = Level.Build(cabin: true, more: x =>
        {
            // The field's top is at y 0 and it spans z 3900 to 43900, starting where the runway
            // ends, so the long glide lands on solid ground.
            var field = new GameObject("Field").AddComponent<BoxCollider>();
            field.size = new Vector3(40, 20, 40000);
            field.transform.position = new Vector3(0, -10, 23900);
        });
        l.Engine.isOn = true;
        l.Thrust.value = 1;
        EngineHost.RunSeconds(3);
        l.Stick.handle.anchoredPosition = new Vector2(0, -50);
        EngineHost.RunSeconds(1);
        l.Stick.handle.anchoredPosition = Vector2.zero;
        // Out of fuel with the engine still on; the thrust slider pulled down lets it sink.
        EngineHost.SetField(l.Pawn.GetComponent<FuelLevel>(), "currentLevel", 0.01f);
        l.Thrust.value = 0;
        var states = new List<EMovementStateID> { l.Pawn.CurrentMovementState.StateId };
        // Up to 3000 steps record each change of state and stop at Motionless; the sequence must
        // be exactly flying, gliding, grounded, motionless.
        for (int i = 0; i < 3000 && states[^1] != EMovementStateID.Motionless; i++)
        {
            EngineHost.Step();
            if (l.Pawn.CurrentMovementState.StateId != states[^1])
            {
                states.Add(l.Pawn.CurrentMovementState.StateId);
            }
        }
        Assert.Equal(new[] { EMovementStateID.Flying, EMovementStateID.Gliding, EMovementStateID.Grounded, EMovementStateID.Motionless }, states);
    }

    [Fact]
    public void GlidingWithTheEngineOnHoldsTheSpeedOfItsThrust()
    {
        var pawn = Make<AirplanePawn>("Airplane");
        // Make gives a bare pawn with no level, and 500 units of height keep it in the air for all
        // 50 steps.
        pawn.transform.position = new Vector3(0, 500, 0);
        pawn.ChangeMovementState(EMovementStateID.Gliding);
        pawn.EngineIsEnabled = true;
        pawn.ThrustersPower = 0.5f;
        for (int i = 0; i < 50; i++)
        {
            // Move gets 0.5 on each step, and the forward velocity is expected to settle at 0.5,
            // the thrust power given.
            pawn.CurrentMovementState.Move(0.5f);
            EngineHost.Step();
        }
        Assert.Equal(EMovementStateID.Gliding, pawn.CurrentMovementState.StateId);
        Assert.Equal(0.5f, pawn.GetComponent<Rigidbody>().velocity.z, 3);
    }

    /// <summary>
    /// Bit flags packed into one int test argument and read back with &amp;: Broken 1, NoFuel 2,
    /// Ground 4.
    /// </summary>
    private const int Broken = 1, NoFuel = 2, Ground = 4;

    /// <summary>
    /// Each row gives the start state, engine switch, thrust, flags and the state expected after
    /// one step. Thrust of 0.8 takes off or keeps flying, but 0.79 does not. A broken plane goes
    /// motionless from the ground or in flight. No fuel stops a grounded plane but makes a flying
    /// one glide. A glide ends on the ground or at 0.8 thrust, and Motionless stays put.
    /// </summary>
    [Theory]
    [InlineData(EMovementStateID.Grounded, true, 0.8f, 0, EMovementStateID.Flying)]
    [InlineData(EMovementStateID.Grounded, true, 0.79f, 0, EMovementStateID.Grounded)]
    [InlineData(EMovementStateID.Grounded, false, 0f, Broken, EMovementStateID.Motionless)]
    [InlineData(EMovementStateID.Grounded, true, 1f, NoFuel, EMovementStateID.Motionless)]
    [InlineData(EMovementStateID.Flying, true, 1f, 0, EMovementStateID.Flying)]
    [InlineData(EMovementStateID.Flying, false, 1f, 0, EMovementStateID.Gliding)]
    [InlineData(EMovementStateID.Flying, true, 0.79f, 0, EMovementStateID.Gliding)]
    [InlineData(EMovementStateID.Flying, true, 1f, NoFuel, EMovementStateID.Gliding)]
    [InlineData(EMovementStateID.Flying, false, 0f, Broken, EMovementStateID.Motionless)]
    [InlineData(EMovementStateID.Gliding, false, 0f, 0, EMovementStateID.Gliding)]
    [InlineData(EMovementStateID.Gliding, false, 0f, Ground, EMovementStateID.Grounded)]
    [InlineData(EMovementStateID.Gliding, true, 0.8f, 0, EMovementStateID.Flying)]
    [InlineData(EMovementStateID.Motionless, true, 1f, 0, EMovementStateID.Motionless)]
    public void MovementStateChanges(EMovementStateID from, bool engine, float power, int flags, EMovementStateID to)
    {
        var pawn = Make<AirplanePawn>("Airplane");
        // Kinematic, so gravity cannot change the state before the single step; isGrounded is
        // written directly instead.
        pawn.GetComponent<Rigidbody>().isKinematic = true;
        pawn.ChangeMovementState(from);
        pawn.EngineIsEnabled = engine;
        pawn.ThrustersPower = power;
        pawn.IsBroken = (flags & Broken) != 0;
        pawn.HasNoFuel = (flags & NoFuel) != 0;
        EngineHost.SetField(pawn, "isGrounded", (flags & Ground) != 0);
        EngineHost.Step();
        Assert.Equal(to, pawn.CurrentMovementState.StateId);
    }

    [Theory]
    [InlineData(100f, 5f, false)]
    [InlineData(900f, 5f, true)]
    [InlineData(900f, -5f, false)]
    public void PitchIsMirroredAboveHeightLimitWhileClimbing(float height, float climb, bool mirrored)
    {
        var pawn = Make<AirplanePawn>("Airplane");
        pawn.transform.position = new Vector3(0, height, 0);
        pawn.GetComponent<Rigidbody>().velocity = new Vector3(0, climb, 10);
        // A positive x rotation pitches the nose down in Unity, so forward.y > 0 means the input
        // was reversed; the rows expect this at height 900 while climbing, but not at 100 or while
        // descending.
        pawn.CurrentMovementState.Rotate(new Vector3(1, 0, 0));
        Assert.Equal(mirrored, pawn.transform.forward.y > 0);
    }

    [Theory]
    [InlineData(false, 1f, -15f)]
    [InlineData(true, 0.5f, 7.5f)]
    public void StickPitchFollowsSettingsInversionAndSensitivity(bool inverted, float sensitivity, float pitch)
    {
        // Holding the stick 50 down for 300 steps settles pitch at -15 with sensitivity 1, or at
        // 7.5 when inverted at 0.5; Angle is used because eulerAngles reports -15 as 345.
        PlayerPrefs.SetString("GameSettings", $"{{\"verticalInversionOnRightJoystick\":{(inverted ? "true" : "false")},\"rightJoystickSensitivity\":{sensitivity},\"speedMultiply\":1}}");
        var l = Level.Build(cabin: true, more: x =>
        {
            EngineHost.SetField(x.Pawn, "currentMovementStateId", EMovementStateID.Flying);
            x.Pawn.transform.position = new Vector3(0, 100, 0);
            x.Pawn.GetComponent<Rigidbody>().isKinematic = true;
            x.Pawn.EngineIsEnabled = true;
            x.Pawn.ThrustersPower = 1;
        });
        l.Engine.isOn = true;
        l.Thrust.value = 1;
        l.Stick.handle.anchoredPosition = new Vector2(0, -50);
        EngineHost.Step(300);
        Assert.Equal(EMovementStateID.Flying, l.Pawn.CurrentMovementState.StateId);
        Assert.True(Level.Angle(l.Pawn.transform.eulerAngles.x, pitch) < 0.5f, l.Pawn.transform.eulerAngles.ToString());
    }

    [Theory]
    [InlineData("Chassis", true)]
    [InlineData("Untagged", false)]
    public void TaggedPartHitDetachesAndBreaksThePlane(string partTag, bool broken)
    {
        int events = 0;
        var l = Level.Build(more: x => x.Crashable(partTag));
        var part = l.Pawn.transform.Find("Chassis");
        // Counting IsBrokenEvent calls checks that it fires once on a break and never for an
        // untagged part.
        l.Pawn.IsBrokenEvent += sender => events++;
        EngineHost.RunSeconds(1.5f);
        Assert.Equal(broken, l.Pawn.IsBroken);
        Assert.Equal(broken ? 1 : 0, events);
        // A break detaches the part from the pawn and gives it its own Rigidbody.
        Assert.Equal(broken, part.parent == null && part.GetComponent<Rigidbody>() != null);
    }

    [Fact]
    public void DetachedPartThatHitsAgainKeepsItsRigidbody()
    {
        GameObject part = null;
        EngineHost.Build(() =>
        {
            Level.Runway();
            part = new GameObject("Chassis", typeof(BoxCollider), typeof(Rigidbody), typeof(HitBoxDetection)) { tag = "Chassis" };
            part.transform.position = new Vector3(0, 2, 0);
            EngineHost.SetField(part.GetComponent<HitBoxDetection>(), "detectCollisionsWithTag", "Chassis");
        });
        // A lone part that already has a Rigidbody drops onto the runway at 5 units per second
        // with gravity off; the hit must turn gravity on and must not add a second Rigidbody.
        part.GetComponent<Rigidbody>().useGravity = false;
        part.GetComponent<Rigidbody>().velocity = new Vector3(0, -5, 0);
        EngineHost.RunSeconds(1);
        Assert.True(part.GetComponent<Rigidbody>().useGravity);
        Assert.Single(part.GetComponents<Rigidbody>());
    }

    [Fact]
    public void FuelDrainsWhileEngineRunsAndRunsOutOnce()
    {
        int events = 0;
        // Ten separate sprites, so the level the gauge picks can be identified by reference.
        var sprites = new Sprite[10];
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i] = new Sprite();
        }
        Image gauge = null;
        var l = Level.Build(more: x =>
        {
            // Capacity 1 at full thrust is expected to empty in about a second, as the 0.3 second
            // step below shows.
            EngineHost.SetField(x.Pawn.GetComponent<FuelLevel>(), "capacity", 1f);
            gauge = new GameObject("Gauge", typeof(Image)).GetComponent<Image>();
            var sensor = gauge.gameObject.AddComponent<Dordevel.UserInterface.Sensors.FuelGaugeAirplaneSensor>();
            EngineHost.SetField(sensor, "fuelIndicator", gauge);
            EngineHost.SetField(sensor, "levelSprites", sprites);
        });
        var fuel = l.Pawn.GetComponent<FuelLevel>();
        l.Pawn.IsBrokenEvent += sender => events++;
        l.Pawn.ThrustersPower = 1;
        // Five steps with full thrust but the engine off are expected to use no fuel.
        EngineHost.Step(5);
        Assert.Equal(1f, fuel.FuelLevelInPercentage);
        l.Pawn.EngineIsEnabled = true;
        // 0.3 seconds with the engine on leaves 0.7 and sprite 6 of 0 to 9; one second more
        // empties the tank, selects sprite 0 and sets HasNoFuel.
        EngineHost.RunSeconds(0.3f);
        Assert.Equal(0.7f, fuel.FuelLevelInPercentage, 3);
        Assert.Same(sprites[6], gauge.sprite);
        EngineHost.RunSeconds(1);
        Assert.True(l.Pawn.HasNoFuel);
        Assert.Same(sprites[0], gauge.sprite);
        // Refuelled a little and emptied again: still one break.
        EngineHost.SetField(fuel, "currentLevel", 0.1f);
        EngineHost.RunSeconds(1);
        Assert.Equal(1, events);
    }
}
