/*
 * Singleton cockpit panel that gives other code access to the cockpit's UI sockets and their
 * current values. OnValidate fills empty socket fields from child objects in the editor, OnEnable
 * subscribes to socket ValueChanged events, and the handlers cache the toggle states and forward
 * engine and thruster changes to the EngineAudioController found on the same GameObject in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.Audio;
using Dordevel.UserInterface.Sockets;

namespace Dordevel.UserInterface
{
    public class AirplaneCabin : Singleton<AirplaneCabin>
    {
        [Header("General Sockets")]
        [SerializeField] private JoystickSocket joystickSocketRight;
        [SerializeField] private SliderSocket thrusterSliderSocket;
        [SerializeField] private BoardComputerSocket boardComputerSocket;

        [Header("Toggle input")]
        [SerializeField] private ToggleSocket chassisToggleSocket;
        [SerializeField] private ToggleSocket engineToggleSocket;

        [Header("Debug")]
        [SerializeField] private bool isDebug = true;

        private EngineAudioController engineAudioController;

        public Joystick RightJoystick => joystickSocketRight.Joystick;

        public Toggle ChassisToggle => chassisToggleSocket.Toggle;

        public Toggle EngineToggle => engineToggleSocket.Toggle;

        public Slider ThrusterSlider => thrusterSliderSocket.Slider;

        /// <summary>
        /// Returns null when no socket is assigned, whereas the other accessors dereference their
        /// socket directly.
        /// </summary>
        public BoardComputer BoardComputer => boardComputerSocket != null ? boardComputerSocket.BoardComputer : null;

        public Vector3 RightJoystickValues => joystickSocketRight.Value;

        public float ThrusterSliderValue => thrusterSliderSocket.Value;

        /// <summary>
        /// Set only by EngineButtonClicked, so it reads false until the engine toggle first reports
        /// a change.
        /// </summary>
        public bool EngineToggleValue { get; private set; }

        public bool ChassisToggleValue { get; private set; }

        protected override void Awake()
        {
            // base.Awake runs the Singleton setup first; GetComponent searches only this
            // GameObject, so the field stays null if the controller sits elsewhere.
            base.Awake();
            engineAudioController = GetComponent<EngineAudioController>();
        }

        private void OnValidate()
        {
            if (joystickSocketRight == null)
            {
                // Only empty fields are filled, taking the first matching component on this object
                // or its children; the two toggle sockets are never searched and must be assigned
                // in the inspector.
                if ((joystickSocketRight = GetComponentInChildren<JoystickSocket>()) == null)
                {
                    Debug.LogWarningFormat("joystickSocketRight is null in {0}", name);
                }
            }

            if (thrusterSliderSocket == null)
            {
                if ((thrusterSliderSocket = GetComponentInChildren<SliderSocket>()) == null)
                {
                    Debug.LogWarningFormat("thrusterSliderSocket is null in {0}", name);
                }
            }

            if (boardComputerSocket == null)
            {
                if ((boardComputerSocket = GetComponentInChildren<BoardComputerSocket>()) == null)
                {
                    Debug.LogWarningFormat("boardComputerSocket is null in {0}", name);
                }
            }
        }

        private void OnEnable()
        {
            if (chassisToggleSocket != null)
            {
                // Each socket is optional; an unassigned one sends no events to this cabin.
                chassisToggleSocket.ValueChanged += ChassisButtonClicked;
            }

            if (engineToggleSocket != null)
            {
                engineToggleSocket.ValueChanged += EngineButtonClicked;
            }

            if (thrusterSliderSocket != null)
            {
                thrusterSliderSocket.ValueChanged += ThrusterSliderValueChanged;
            }
        }

        private void ThrusterSliderValueChanged(object aSender, float aValue)
        {
            if (isDebug)
            {
                Debug.LogFormat("ThrusterSlider changed. New Value: {0}", aValue);
            }

            // The slider value becomes a pitch offset that EngineAudioController adds to its
            // minimum and clamps; the call is skipped when no controller was found.
            engineAudioController?.SetSoundPitch(aValue);
        }

        private void EngineButtonClicked(object aSender, bool aValue)
        {
            if (isDebug)
            {
                Debug.LogFormat("EngineToggleValue changed. New Value: {0}", aValue);
            }

            EngineToggleValue = aValue;

            // True starts the looping engine sound and false stops it; both calls need
            // engineAudioController to have been found in Awake.
            if (aValue)
            {
                engineAudioController.Play();
            }
            else
            {
                engineAudioController.Stop();
            }
        }

        private void ChassisButtonClicked(object aSender, bool aValue)
        {
            if (isDebug)
            {
                Debug.LogFormat("ChassisToggleValue changed. New Value: {0}", aValue);
            }

            // Only cached here; reading ChassisToggleValue is how other code learns the chassis
            // state.
            ChassisToggleValue = aValue;
        }
    }
}
