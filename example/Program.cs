// The start: plays Unity's part through the engine stand-in's host, with two scenes built from the project's real classes.
using System;
using System.Globalization;
using Dordevel;
using Dordevel.Audio;
using Dordevel.InGameEnvironments;
using Dordevel.PlayerScripts;
using Dordevel.PlayerScripts.InputHandlers;
using Dordevel.UserInterface;
using Dordevel.UserInterface.Sensors;
using Dordevel.UserInterface.Sockets;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The three fields are set while the level scene is built and read by Main. Main may use them
    /// only after that scene has loaded.
    /// </summary>
    private static Slider thrustSlider;
    private static Toggle engineToggle;
    private static Joystick joystick;

    public static int Main(string[] args)
    {
        // The first argument is the simulated run time in seconds, 30 when absent. The invariant
        // culture reads "12.5" the same on any locale.
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 30f;
        EngineHost.RegisterScenes(("Consent", BuildConsentScene), ("Level001", BuildLevelScene));
        EngineHost.LoadFirstScene();

        // The consent answer arrives on the next frame and loads the level at its end.
        EngineHost.Step(2);
        // GameInstance comes from the consent scene and its AirplanePawn getter looks the pawn up
        // on demand. Read after the steps above, it finds the pawn of the loaded level.
        AirplanePawn pawn = GameInstance.Instance.AirplanePawn;
        // These loggers are added next to GameInstance's own handlers. They print the count left
        // after each checkpoint.
        CheckpointManager.Instance.CheckpointPassed += sender => Debug.LogFormat("Checkpoint passed, {0} left", CheckpointManager.Instance.CheckpointsLeft);
        CheckpointManager.Instance.CheckpointMissed += sender => Debug.LogFormat("Checkpoint missed, {0} left", CheckpointManager.Instance.CheckpointsLeft);

        // The engine and throttle are driven through the same UI controls the cabin is wired to.
        engineToggle.isOn = true;
        thrustSlider.value = 1f;
        // Kept so the loop logs only state changes.
        EMovementStateID state = pawn.CurrentMovementState.StateId;
        Debug.LogFormat("State: {0}", state);
        // Counts simulated time, one frame time per step. At a frame time of 0.02 s, 30 s takes
        // 1500 steps.
        for (float t = 0; t < seconds; t += EngineHost.FrameTime)
        {
            EngineHost.Step();
            if (pawn.CurrentMovementState.StateId != state)
            {
                state = pawn.CurrentMovementState.StateId;
                Debug.LogFormat("State: {0} at {1:F1} s", state, Time.time);
                // Pulling the stick back lifts the nose once the plane flies.
                joystick.handle.anchoredPosition = state == EMovementStateID.Flying ? new Vector2(0, -50) : Vector2.zero;
            }
        }

        Console.WriteLine("Plane: {0}, height {1:F1} m, speed {2:F1} m/s, checkpoints left {3}",
            state, pawn.transform.position.y, pawn.GetComponent<Rigidbody>().velocity.magnitude, CheckpointManager.Instance.CheckpointsLeft);
        return 0;
    }

    private static void BuildConsentScene()
    {
        new GameObject("PolicyChecker").AddComponent<PolicyChecker>();
        var game = new GameObject("GameInstance");
        game.AddComponent<AcceptAnalytics>();
        game.AddComponent<PlayerProfile>();
        game.AddComponent<GameState>();
    }

    private static void BuildLevelScene()
    {
        new GameObject("DordevelPlugin").AddComponent<DordevelPlugin>();

        // A box 4000 long centred at z 1900 spans z from -100 to 3900. Its top face lies at y 0.
        var runway = new GameObject("Runway").AddComponent<BoxCollider>();
        runway.size = new Vector3(40, 1, 4000);
        runway.transform.position = new Vector3(0, -0.5f, 1900);

        var pawnObject = new GameObject("Airplane", typeof(Rigidbody), typeof(BoxCollider), typeof(AirplanePawn), typeof(FuelLevel), typeof(TouchScreenInputHandler), typeof(AirplaneController));
        pawnObject.tag = "Player";
        // With a box 1 high, the pawn's bottom rests on the runway's top at y 0.
        pawnObject.transform.position = new Vector3(0, 0.5f, 0);
        pawnObject.GetComponent<BoxCollider>().size = new Vector3(4, 1, 4);
        var pawn = pawnObject.GetComponent<AirplanePawn>();
        EngineHost.SetField(pawn, "currentMovementStateId", EMovementStateID.Grounded);
        foreach (var (state, speed) in new[] { ("groundedState", 20f), ("flyingState", 30f), ("glidingState", 30f) })
        {
            // These are private instance fields, so they are read by reflection. A name not on
            // AirplanePawn makes GetField return null and GetValue throw.
            object movementState = typeof(AirplanePawn).GetField(state, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(pawn);
            EngineHost.SetField(movementState, "maxSpeed", speed);
            EngineHost.SetField(movementState, "thrusterLerpStep", 0.01f);
        }

        var cabin = new GameObject("Cabin", typeof(RectTransform), typeof(AudioSource), typeof(EngineAudioController));
        // Each control is a child of its socket, so transform.parent reaches the socket when the
        // cabin is wired below.
        joystick = Socket<JoystickSocket>(cabin, "RightJoystick").AddComponent<Joystick>();
        joystick.handle = new GameObject("Handle", typeof(RectTransform)).GetComponent<RectTransform>();
        joystick.handle.SetParent(joystick.transform, false);
        thrustSlider = Socket<SliderSocket>(cabin, "ThrustSlider").AddComponent<Slider>();
        engineToggle = Socket<ToggleSocket>(cabin, "EngineToggle").AddComponent<Toggle>();
        var chassisToggle = Socket<ToggleSocket>(cabin, "ChassisToggle").AddComponent<Toggle>();
        chassisToggle.isOn = true;
        var boardComputer = Socket<BoardComputerSocket>(cabin, "BoardComputer");
        boardComputer.AddComponent<Text>();
        boardComputer.AddComponent<BoardComputer>();
        var cabinScript = cabin.AddComponent<AirplaneCabin>();
        // Fills AirplaneCabin's private socket fields with the sockets just built.
        foreach (var (field, socket) in new (string, Component)[] {
            ("joystickSocketRight", joystick.transform.parent.GetComponent<JoystickSocket>()),
            ("thrusterSliderSocket", thrustSlider.transform.parent.GetComponent<SliderSocket>()),
            ("engineToggleSocket", engineToggle.transform.parent.GetComponent<ToggleSocket>()),
            ("chassisToggleSocket", chassisToggle.transform.parent.GetComponent<ToggleSocket>()) })
        {
            EngineHost.SetField(cabinScript, field, socket);
        }
        // OnValidate is an editor message, so it is called by hand here. It runs after the socket
        // fields are set, so it sees them.
        foreach (Component component in cabin.GetComponentsInChildren<MonoBehaviour>())
        {
            EngineHost.CallEditorMessage(component, "OnValidate");
        }

        var checkpoints = new GameObject("Checkpoints");
        checkpoints.AddComponent<CheckpointManager>();
        // Example: Checkpoint0 sits at (0, 10, 200) and Checkpoint3 at (0, 70, 650), each 20
        // higher and 150 further.
        for (int i = 0; i < 4; i++)
        {
            var checkpoint = new GameObject("Checkpoint" + i, typeof(Checkpoint));
            checkpoint.GetComponent<BoxCollider>().size = new Vector3(30, 30, 2);
            // Parented under the manager's object, where the manager reads its checkpoints.
            checkpoint.transform.SetParent(checkpoints.transform);
            checkpoint.transform.position = new Vector3(0, 10 + i * 20, 200 + i * 150);
        }
        new GameObject("CheckpointCounter", typeof(Text), typeof(CheckpointCounter));
        EngineHost.CallEditorMessage(GameObject.Find("CheckpointCounter").GetComponent<CheckpointCounter>(), "OnValidate");
    }

    /// <summary>
    /// Builds a socket object carrying T under the cabin, with a named control object inside it,
    /// and returns the control. SetParent with false keeps local layout values.
    /// </summary>
    private static GameObject Socket<T>(GameObject cabin, string name) where T : Component
    {
        var socket = new GameObject(name + "Socket", typeof(RectTransform), typeof(T));
        socket.transform.SetParent(cabin.transform, false);
        var control = new GameObject(name, typeof(RectTransform));
        control.transform.SetParent(socket.transform, false);
        return control;
    }
}
