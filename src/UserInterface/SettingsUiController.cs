/*
 * Binds the settings menu widgets to the GameSettings object of the PlayerProfile singleton: each
 * time the menu is enabled it copies the stored values into the toggles and sliders, and each
 * public handler writes one widget's current value back to that same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface
{
    public class SettingsUiController : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private Toggle soundsToggle;
        [SerializeField] private Slider rightJoystickSensitivitySlider;
        [SerializeField] private Toggle verticalInversionOnRightJoystickToggle;
        [SerializeField] private Slider speedMultiplySlider;

        [Header("Experiment settings")]
        [SerializeField] private string experimentName;

        private GameSettings gameSettings;

        private void OnEnable()
        {
            Init();
        }

        private void Init()
        {
            // Fetched again on every enable so the menu edits whichever settings object the
            // profile holds now; it is assigned before the widgets are set, so change handlers
            // fired by those assignments write into this object.
            gameSettings = Singleton<PlayerProfile>.Instance.CurrentSettings;

            soundsToggle.isOn = gameSettings.SoundsAreEnabled;
            rightJoystickSensitivitySlider.value = gameSettings.RightJoystickSensitivity;
            verticalInversionOnRightJoystickToggle.isOn = gameSettings.VerticalInversionOnRightJoystick;
            speedMultiplySlider.value = gameSettings.SpeedMultiply;
        }

        /// <summary>
        /// Handlers take no arguments and read the widget directly, so they can be bound to
        /// parameterless UI events; a missing widget leaves its setting unchanged.
        /// </summary>
        public void SoundsToggleValueChanged()
        {
            if (soundsToggle != null)
            {
                gameSettings.SoundsAreEnabled = soundsToggle.isOn;
            }
        }

        public void VerticalInversionToggleValueChanged()
        {
            if (verticalInversionOnRightJoystickToggle != null)
            {
                gameSettings.VerticalInversionOnRightJoystick = verticalInversionOnRightJoystickToggle.isOn;
            }
        }

        public void SpeedMutliplyValueChanged()
        {
            if (speedMultiplySlider != null)
            {
                gameSettings.SpeedMultiply = speedMultiplySlider.value;
            }
        }

        public void RightJoystickSensitivityValueChanged()
        {
            if (rightJoystickSensitivitySlider != null)
            {
                gameSettings.RightJoystickSensitivity = rightJoystickSensitivitySlider.value;
            }
        }
    }
}
