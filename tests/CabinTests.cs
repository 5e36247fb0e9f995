/*
 * Tests the airplane cabin UI and the settings built around it. The cabin must read engine toggle,
 * thrust slider and stick values and drive the engine sound from them. Sockets must accept only
 * objects carrying their control type, forward changes from whichever control they hold, and not
 * double their handlers when re-enabled. The tests also cover the toggle images, the four flight
 * sensors following the plane, and GameSettings being shown, saved and defaulted through
 * PlayerPrefs.
 */
using System;
using Dordevel;
using Dordevel.InGameEnvironments;
using Dordevel.UserInterface;
using Dordevel.UserInterface.Helpers;
using Dordevel.UserInterface.Sensors;
using Dordevel.UserInterface.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CabinTests : EngineTest
{
    [Fact]
    public void CabinGivesControlValuesAndDrivesEngineSound()
    {
        var l = Level.Build(cabin: true);
        var cabin = AirplaneCabin.Instance;
        var sound = cabin.GetComponent<AudioSource>();
        l.Engine.isOn = true;
        // Switching the engine on starts looping engine audio at once, with no frame step needed.
        Assert.True(cabin.EngineToggleValue && sound.isPlaying && sound.loop);
        l.Thrust.value = 0.4f;
        Assert.Equal(0.4f, cabin.ThrusterSliderValue);
        // At thrust 0.4 the engine pitch is 1.4, compared to four decimal places.
        Assert.Equal(1.4f, sound.pitch, 4);
        // Moving the stick handle to (25, -50) reads back as (0.5, -1, 0) through
        // RightJoystickValues.
        l.Stick.handle.anchoredPosition = new Vector2(25, -50);
        Assert.True(cabin.RightJoystickValues == new Vector3(0.5f, -1, 0));
        l.Engine.isOn = false;
        Assert.False(cabin.EngineToggleValue || sound.isPlaying);
        // The text is shown for 1 second, so it is present at once and cleared after 1.1 s.
        cabin.BoardComputer.DisplayText("Take off", 1);
        Assert.Equal("Take off", cabin.BoardComputer.GetComponent<Text>().text);
        EngineHost.RunSeconds(1.1f);
        Assert.Equal("", cabin.BoardComputer.GetComponent<Text>().text);
    }

    [Fact]
    public void CabinShownAgainRaisesEachChangeOnce()
    {
        var l = Level.Build(cabin: true);
        int changes = 0;
        l.Thrust.transform.parent.GetComponent<SliderSocket>().ValueChanged += (sender, value) => changes++;
        l.Engine.transform.parent.GetComponent<ToggleSocket>().ValueChanged += (sender, value) => changes++;
        // Hiding and showing the cabin must not subscribe the sockets to their controls a second
        // time, so each change still counts once.
        AirplaneCabin.Instance.gameObject.SetActive(false);
        AirplaneCabin.Instance.gameObject.SetActive(true);
        l.Thrust.value = 0.5f;
        l.Engine.isOn = true;
        Assert.Equal(2, changes);
    }

    [Fact]
    public void ControlInsertedIntoAShownSocketForwardsItsChangesAndAClearedSocketReadsEmpty()
    {
        var l = Level.Build(cabin: true);
        var sliderSocket = l.Thrust.transform.parent.GetComponent<SliderSocket>();
        var toggleSocket = l.Engine.transform.parent.GetComponent<ToggleSocket>();
        int changes = 0;
        sliderSocket.ValueChanged += (sender, value) => changes++;
        toggleSocket.ValueChanged += (sender, value) => changes++;
        var slider = new GameObject("NewSlider", typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
        var toggle = new GameObject("NewToggle", typeof(RectTransform), typeof(Toggle)).GetComponent<Toggle>();
        // Inserting into a socket that is already shown rewires it to the new control at once, so
        // the next two changes are forwarded.
        sliderSocket.Insert(slider.gameObject);
        toggleSocket.Insert(toggle.gameObject);
        slider.value = 0.5f;
        toggle.isOn = true;
        Assert.Equal(2, changes);
        // The replaced controls, still there until the frame ends, forward nothing.
        l.Thrust.value = 0.5f;
        l.Engine.isOn = true;
        Assert.Equal(2, changes);
        toggleSocket.Clear();
        // After Clear the socket reports empty, and its Value falls back to false.
        Assert.True(toggleSocket.IsEmpty);
        Assert.False(toggleSocket.Value);
    }

    [Theory]
    [InlineData(typeof(JoystickSocket), typeof(Joystick))]
    [InlineData(typeof(SliderSocket), typeof(Slider))]
    [InlineData(typeof(ToggleSocket), typeof(Toggle))]
    [InlineData(typeof(BoardComputerSocket), typeof(BoardComputer))]
    public void SocketTakesOnlyObjectsWithItsControl(Type socketType, Type control)
    {
        GameObject socket = null, held = null;
        EngineHost.Build(() =>
        {
            socket = new GameObject("Socket", typeof(RectTransform), socketType);
            held = new GameObject("Held", typeof(RectTransform), control);
            held.transform.SetParent(socket.transform, false);
            // OnValidate is invoked as the editor would, so the socket adopts the child already
            // holding its control.
            EngineHost.CallEditorMessage(socket.GetComponent(socketType), "OnValidate");
        });
        // The socket types share no common type here, so dynamic calls Insert and IsEmpty on
        // whichever one the case supplies.
        dynamic s = socket.GetComponent(socketType);
        var plain = new GameObject("Plain", typeof(RectTransform));
        s.Insert(plain);
        EngineHost.Step();
        // An object without the socket's control is rejected. After a frame it is still unparented
        // and the held control remains.
        Assert.Null(plain.transform.parent);
        Assert.True(held && !s.IsEmpty);
        var other = new GameObject("Other", typeof(RectTransform), control);
        other.transform.localPosition = new Vector3(5, 5, 0);
        s.Insert(other);
        EngineHost.Step();
        // An object with the control replaces the held one, which is destroyed by the next frame.
        // The new object is parented with its local position reset to zero.
        Assert.False(held);
        Assert.Same(socket.transform, other.transform.parent);
        Assert.True(other.transform.localPosition == Vector3.zero);
    }

    [Fact]
    public void ToggleObjectActivitySwapsOnAndOffImages()
    {
        Toggle toggle = null;
        EngineHost.Build(() =>
        {
            toggle = new GameObject("Toggle", typeof(Toggle)).GetComponent<Toggle>();
            var off = new GameObject("Background", typeof(Image));
            off.transform.SetParent(toggle.transform, false);
            new GameObject("Checkmark", typeof(Image)).transform.SetParent(off.transform, false);
            var activity = toggle.gameObject.AddComponent<ToggleObjectActivity>();
            // Reset is invoked as the editor would to set up the image references before the
            // toggle's listener is attached.
            EngineHost.CallEditorMessage(activity, "Reset");
            toggle.onValueChanged.AddListener(on => activity.OnValueChangedEventHandler());
        });
        var images = toggle.GetComponent<ToggleObjectActivity>();
        Assert.True(images.IsOffImage.enabled && !images.IsOnImage.enabled);
        toggle.isOn = true;
        Assert.True(!images.IsOffImage.enabled && images.IsOnImage.enabled);
    }

    [Fact]
    public void SensorsFollowThePlane()
    {
        // Builds an Image with the given sensor component and points that sensor's private image
        // field at it.
        Image Sensor(Type type, string field)
        {
            var image = new GameObject(type.Name, typeof(Image)).GetComponent<Image>();
            EngineHost.SetField(image.gameObject.AddComponent(type), field, image);
            return image;
        }
        Image altimeter = null, compass = null, gyroscope = null, speedometer = null;
        var l = Level.Build(more: x =>
        {
            altimeter = Sensor(typeof(AltimeterAirplaneSensor), "scaleImage");
            compass = Sensor(typeof(CompassAirplaneSensor), "rotatingImage");
            gyroscope = Sensor(typeof(GyroscopeAirplaneSensor), "rotatingImage");
            speedometer = Sensor(typeof(SpeedometerAirplaneSensor), "arrowImage");
        });
        l.Pawn.transform.position = new Vector3(0, 400, 0);
        l.Pawn.transform.rotation = Quaternion.Euler(0, 90, 10);
        l.Pawn.ThrustersPower = 0.5f;
        EngineHost.Step();
        // At height 400 the altimeter scale sits at 200, yet at 5000 it reads 730 rather than
        // 2500, so its mapping is not proportional over the whole range.
        Assert.Equal(200f, altimeter.transform.localPosition.y, 3);
        // A 90 degree yaw turns the compass to -90, a 10 degree roll turns the gyroscope to 10,
        // and half thrust puts the speedometer arrow at -115, each within 0.1 degree.
        Assert.True(Level.Angle(compass.transform.eulerAngles.z, -90) < 0.1f);
        Assert.True(Level.Angle(gyroscope.transform.eulerAngles.z, 10) < 0.1f);
        Assert.True(Level.Angle(speedometer.transform.eulerAngles.z, -115) < 0.1f);
        l.Pawn.transform.position = new Vector3(0, 5000, 0);
        EngineHost.Step();
        Assert.Equal(730f, altimeter.transform.localPosition.y, 3);
    }

    [Fact]
    public void SettingsUiShowsAndSavesSettings()
    {
        // Seeds saved settings that differ from the defaults, so the UI's initial state shows they
        // were loaded.
        PlayerPrefs.SetString("GameSettings", "{\"soundsAreEnabled\":true,\"rightJoystickSensitivity\":0.8,\"verticalInversionOnRightJoystick\":true,\"speedMultiply\":0.6,\"randomSeed\":9}");
        Toggle sounds = null, inversion = null;
        Slider sensitivity = null, speed = null;
        EngineHost.Build(() =>
        {
            new GameObject("Profile", typeof(PlayerProfile));
            var ui = new GameObject("Settings", typeof(SettingsUiController)).GetComponent<SettingsUiController>();
            sounds = new GameObject("Sounds", typeof(Toggle)).GetComponent<Toggle>();
            inversion = new GameObject("Inversion", typeof(Toggle)).GetComponent<Toggle>();
            sensitivity = new GameObject("Sensitivity", typeof(Slider)).GetComponent<Slider>();
            speed = new GameObject("Speed", typeof(Slider)).GetComponent<Slider>();
            sounds.onValueChanged.AddListener(v => ui.SoundsToggleValueChanged());
            inversion.onValueChanged.AddListener(v => ui.VerticalInversionToggleValueChanged());
            sensitivity.onValueChanged.AddListener(v => ui.RightJoystickSensitivityValueChanged());
            speed.onValueChanged.AddListener(v => ui.SpeedMutliplyValueChanged());
            foreach (var (field, control) in new (string, Component)[] { ("soundsToggle", sounds), ("verticalInversionOnRightJoystickToggle", inversion), ("rightJoystickSensitivitySlider", sensitivity), ("speedMultiplySlider", speed) })
            {
                EngineHost.SetField(ui, field, control);
            }
        });
        Assert.True(sounds.isOn && inversion.isOn);
        Assert.Equal(0.8f, sensitivity.value);
        Assert.Equal(0.6f, speed.value);
        sounds.isOn = false;
        inversion.isOn = false;
        sensitivity.value = 0.3f;
        speed.value = 0.9f;
        // Turning sounds off mutes the global listener at once.
        Assert.Equal(0f, AudioListener.volume);
        GameSettings saved = new GameSettings().Load();
        Assert.False(saved.SoundsAreEnabled || saved.VerticalInversionOnRightJoystick);
        Assert.Equal(0.3f, saved.RightJoystickSensitivity);
        Assert.Equal(0.9f, saved.SpeedMultiply);
        // The untouched seed 9 survives saving, so each change rewrites the whole settings record
        // rather than a single field.
        Assert.Equal(9, saved.RandomSeed);
    }

    [Theory]
    [InlineData(null, 0.5f, 0, ECheckpointAnimationExperiment.Enabled)]
    [InlineData("{\"rightJoystickSensitivity\":2,\"randomSeed\":7}", 2f, 7, ECheckpointAnimationExperiment.Disabled)]
    [InlineData("{\"rightJoystickSensitivity\":2}", 2f, 0, ECheckpointAnimationExperiment.Disabled)]
    public void SavedSettingsOrDefaults(string saved, float sensitivity, int seed, ECheckpointAnimationExperiment animation)
    {
        // With no saved settings, sensitivity defaults to 0.5 and the animation experiment is
        // Enabled. Both saved cases read Disabled.
        if (saved != null)
        {
            PlayerPrefs.SetString("GameSettings", saved);
        }
        var settings = new GameSettings();
        settings.Init();
        Assert.Equal(sensitivity, settings.RightJoystickSensitivity);
        Assert.Equal(animation, settings.CheckpointAnimationExperiment);
        Assert.True(settings.SoundsAreEnabled);
        if (seed == 0)
        {
            // A generated seed lies between today's day of year and 59 above it.
            Assert.InRange(settings.RandomSeed - DateTime.Now.DayOfYear, 0, 59);
        }
        else
        {
            Assert.Equal(seed, settings.RandomSeed);
        }
        // What was loaded or defaulted is saved, so the next start reads the same seed.
        Assert.Equal(settings.RandomSeed, new GameSettings().Load().RandomSeed);
    }
}
