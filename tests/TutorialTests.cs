// The tutorial pages and their success conditions.
using System;
using System.Linq;
using Dordevel;
using Dordevel.Audio;
using Dordevel.UserInterface;
using Dordevel.UserInterface.Sockets;
using Dordevel.UserInterface.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : EngineTest
{
    [Fact]
    public void TutorialShowsItsPagesInOrderOnTheBoardComputerAndCompletes()
    {
        // Analytics and the player profile share one object, made before the tutorial so the page
        // events below show up in the log.
        Make<AcceptAnalytics>("Game", typeof(PlayerProfile));
        TutorialUiController tutorial = null;
        Toggle engine = null;
        EngineHost.Build(() =>
        {
            engine = Cabin();
            tutorial = new GameObject("Tutorial", typeof(RectTransform), typeof(TutorialUiController)).GetComponent<TutorialUiController>();
            Page(tutorial, "Welcome", "txtTutorial001");
            // Only the Engine page has a success condition, a toggle that must be on; the other
            // two pages close on a touch or a click.
            EngineHost.SetField(Page(tutorial, "Engine", "txtTutorial002", typeof(TutorialSuccessConditionToggle)).GetComponent<TutorialSuccessConditionToggle>(), "targetValue", true);
            Page(tutorial, "Fly", "txtTutorial005");
            // beginTutorialOnAwake makes the first page show on the first step with no further
            // call.
            EngineHost.SetField(tutorial, "beginTutorialOnAwake", true);
            EngineHost.CallEditorMessage(tutorial, "OnValidate");
        });
        // The board computer's Text is taken before the first step, and its text changes as the
        // shown page changes.
        Text board = GameObject.Find("BoardComputer").GetComponent<Text>();
        EngineHost.Step();
        Assert.Equal("Welcome", Shown(tutorial));
        Assert.Equal("Switch the engine on with the toggle.", board.text);

        EngineHost.Touch();
        EngineHost.Step();
        Assert.Equal("Engine", Shown(tutorial));
        Assert.Equal("Push the thrust slider up to gain power.", board.text);
        // A touch does not close a page that has a success condition, so the tutorial stays on
        // Engine.
        EngineHost.Touch();
        EngineHost.Step();
        Assert.Equal("Engine", Shown(tutorial));

        // Switching the engine on meets the condition, and the tutorial moves on to Fly in the
        // next step.
        engine.isOn = true;
        EngineHost.Step();
        Assert.Equal("Fly", Shown(tutorial));
        EngineHost.Click();
        EngineHost.Step();
        // After the last page no child is active, so Shown returns an empty string, and the
        // tutorial reports itself done.
        Assert.Equal("", Shown(tutorial));
        Assert.True(tutorial.TutorialIsDone);
        // Each of the three pages logs one opening and one completion, and the tutorial logs its
        // own completion once.
        Assert.Equal(3, Count("tutorial_page_opened"));
        Assert.Equal(3, Count("tutorial_page_completed"));
        Assert.Equal(1, Count("tutorial_completed"));
    }

    [Fact]
    public void TouchHeldOverSeveralFramesClosesOneTapPage()
    {
        TutorialUiController tutorial = null;
        EngineHost.Build(() =>
        {
            tutorial = new GameObject("Tutorial", typeof(RectTransform), typeof(TutorialUiController)).GetComponent<TutorialUiController>();
            Page(tutorial, "Welcome", "txtTutorial001");
            Page(tutorial, "Fly", "txtTutorial005");
            EngineHost.SetField(tutorial, "beginTutorialOnAwake", true);
            EngineHost.CallEditorMessage(tutorial, "OnValidate");
        });
        EngineHost.Step();
        // A touch held over three frames counts as one tap: only Welcome closes, and Fly stays
        // shown.
        EngineHost.Touch(3);
        EngineHost.Step(3);
        Assert.Equal("Fly", Shown(tutorial));
    }

    [Fact]
    public void TogglePageThatAsksForOffPassesOnlyWhenOff()
    {
        Toggle toggle = null;
        TutorialSuccessConditionToggle condition = null;
        EngineHost.Build(() =>
        {
            toggle = Control<Toggle>("Toggle");
            toggle.targetGraphic = toggle.gameObject.AddComponent<Image>();
            condition = new GameObject("Condition", typeof(RectTransform), typeof(TutorialSuccessConditionToggle)).GetComponent<TutorialSuccessConditionToggle>();
            // targetValue is never set, so this condition waits for the toggle to be off. Turning
            // the toggle on does not pass; turning it back off does.
            EngineHost.SetField(condition, "targetToggle", toggle);
        });

        Assert.Equal(new[] { false, true }, Passes(condition, () => toggle.isOn = true, () => toggle.isOn = false));
    }

    /// <summary>
    /// Each row gives the expected result for 0.2, 0.5 and -0.8 against the target 0.5. None never
    /// passes, Equals passes only at 0.5, and More passes only for -0.8, because its absolute value
    /// 0.8 exceeds 0.5.
    /// </summary>
    [Theory]
    [InlineData(EComparisonOperator.None, false, false, false)]
    [InlineData(EComparisonOperator.More, false, false, true)]
    [InlineData(EComparisonOperator.MoreOrEquals, false, true, true)]
    [InlineData(EComparisonOperator.Equals, false, true, false)]
    [InlineData(EComparisonOperator.Less, true, false, false)]
    [InlineData(EComparisonOperator.LessOrEquals, true, true, false)]
    public void SliderConditionComparesWithItsOperator(EComparisonOperator anOperator, bool below, bool equal, bool above)
    {
        Slider slider = null;
        TutorialSuccessConditionSlider condition = null;
        EngineHost.Build(() =>
        {
            slider = Control<Slider>("Slider");
            slider.handleRect = (RectTransform)new GameObject("Handle", typeof(RectTransform)).transform;
            condition = Condition<TutorialSuccessConditionSlider>("targetSlider", slider, anOperator);
        });
        // minValue is lowered after Build so the slider can hold -0.8; with Unity's default
        // minimum of 0 that value would be clamped.
        slider.minValue = -1f;

        // Taken as absolute values, so -0.8 lies above 0.5.
        Assert.Equal(new[] { below, equal, above }, Passes(condition, () => slider.value = 0.2f, () => slider.value = 0.5f, () => slider.value = -0.8f));
    }

    /// <summary>
    /// Each row gives the result for the handle moved by 50 to the right, up, and diagonally.
    /// Horizontal passes when x moves, Vertical when y moves, and Both only on the diagonal move.
    /// </summary>
    [Theory]
    [InlineData(EJoystickAxis.Horizontal, true, false, true)]
    [InlineData(EJoystickAxis.Vertical, false, true, true)]
    [InlineData(EJoystickAxis.Both, false, false, true)]
    public void JoystickConditionReadsItsAxis(EJoystickAxis anAxis, bool right, bool up, bool diagonal)
    {
        Joystick joystick = null;
        TutorialSuccessConditionJoystick condition = null;
        EngineHost.Build(() =>
        {
            joystick = Control<Joystick>("Joystick");
            // The handle is parented to the joystick, and each move changes its anchoredPosition.
            joystick.handle = (RectTransform)new GameObject("Handle", typeof(RectTransform)).transform;
            joystick.handle.SetParent(joystick.transform, false);
            condition = Condition<TutorialSuccessConditionJoystick>("targetJoystick", joystick, EComparisonOperator.More);
            EngineHost.SetField(condition, "targetAxis", anAxis);
        });

        Assert.Equal(new[] { right, up, diagonal }, Passes(condition,
            () => joystick.handle.anchoredPosition = new Vector2(50, 0),
            () => joystick.handle.anchoredPosition = new Vector2(0, 50),
            () => joystick.handle.anchoredPosition = new Vector2(50, 50)));
    }

    /// <summary>Whether the condition reports success in the frame after each move.</summary>
    private static bool[] Passes(TutorialSuccessCondition aCondition, params Action[] moves)
    {
        // successes keeps growing across moves, so each move is judged against the count taken
        // just before it. If the first move fires once, the second move passes only if the count
        // rises from 1 to 2.
        int successes = 0;
        aCondition.SuccessEvent += sender => successes++;
        return moves.Select(move =>
        {
            int before = successes;
            move();
            // One step after each move gives the condition a frame to check its target and raise
            // SuccessEvent.
            EngineHost.Step();
            return successes > before;
        }).ToArray();
    }

    private static T Control<T>(string aName) where T : Component
    {
        var control = new GameObject(aName, typeof(RectTransform), typeof(T));
        // The control gets a parent named after it plus "Socket"; that parent is where Cabin adds
        // ToggleSocket or BoardComputerSocket.
        control.transform.SetParent(new GameObject(aName + "Socket", typeof(RectTransform)).transform, false);
        return control.GetComponent<T>();
    }

    private static T Condition<T>(string aField, Component aTarget, EComparisonOperator anOperator) where T : Component
    {
        var condition = new GameObject("Condition", typeof(RectTransform), typeof(T)).GetComponent<T>();
        EngineHost.SetField(condition, aField, aTarget);
        EngineHost.SetField(condition, "targetOperator", anOperator);
        // Every slider and joystick condition here compares against 0.5.
        EngineHost.SetField(condition, "targetValue", 0.5f);
        return condition;
    }

    /// <summary>
    /// Lists the names of the tutorial's active children in order, comma-joined; an empty string
    /// means no page is shown.
    /// </summary>
    private static string Shown(Component aTutorial) => string.Join(",", aTutorial.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));

    private static GameObject Page(Component aTutorial, string aName, string aTextId, params Type[] aCondition)
    {
        // The components come in this order: RectTransform, then any condition type, then
        // TutorialUiPage. A page's condition therefore sits on the page object itself.
        var page = new GameObject(aName, aCondition.Prepend(typeof(RectTransform)).Append(typeof(TutorialUiPage)).ToArray());
        page.transform.SetParent(aTutorial.transform, false);
        EngineHost.SetField(page.GetComponent<TutorialUiPage>(), "tutorialTextId", aTextId);
        // OnValidate runs after tutorialTextId is set, as the inspector would run it.
        EngineHost.CallEditorMessage(page.GetComponent<TutorialUiPage>(), "OnValidate");
        return page;
    }

    /// <summary>A cabin with the engine toggle and the board computer; returns the toggle.</summary>
    private static Toggle Cabin()
    {
        var cabin = new GameObject("Cabin", typeof(RectTransform), typeof(AudioSource), typeof(EngineAudioController));
        var toggle = Control<Toggle>("EngineToggle");
        // The toggle needs a target graphic, given here as an Image on its own object.
        toggle.targetGraphic = toggle.gameObject.AddComponent<Image>();
        toggle.transform.parent.gameObject.AddComponent<ToggleSocket>();
        // Each socket is moved under the cabin with its control inside it.
        toggle.transform.parent.SetParent(cabin.transform, false);
        var board = Control<BoardComputer>("BoardComputer");
        board.gameObject.AddComponent<Text>();
        board.transform.parent.gameObject.AddComponent<BoardComputerSocket>();
        board.transform.parent.SetParent(cabin.transform, false);
        // AirplaneCabin is added once both sockets are in place, and only the engine toggle socket
        // is set by hand.
        var script = cabin.AddComponent<AirplaneCabin>();
        EngineHost.SetField(script, "engineToggleSocket", toggle.transform.parent.GetComponent<ToggleSocket>());
        // OnValidate runs on every MonoBehaviour in the cabin and its children once the hierarchy
        // is complete, so each one can find its references among them.
        foreach (MonoBehaviour component in cabin.GetComponentsInChildren<MonoBehaviour>())
        {
            EngineHost.CallEditorMessage(component, "OnValidate");
        }
        return toggle;
    }
}
