/*
 * Reads flight input from an AirplaneCabin. Start falls back to the cabin's Instance if none is
 * assigned. ReadAxis copies the thruster slider and the right joystick, and ReadPressedButtons
 * copies the two toggle values.
 */
using UnityEngine;
using Dordevel.UserInterface;

namespace Dordevel.PlayerScripts.InputHandlers
{
    public class TouchScreenInputHandler : InputHandler
    {
        #region Inspector variables

        [Header("Input")]
        [SerializeField] private AirplaneCabin screenInput;

        #endregion

        #region Class methods

        protected void Start()
        {
            if (screenInput == null)
            {
                screenInput = AirplaneCabin.Instance;
            }
        }

        protected override void Update()
        {
            base.Update();
        }

        protected override void ReadPressedButtons()
        {
            // With no cabin, both readers return early and the previous values stay.
            if (screenInput == null)
            {
                return;
            }

            ChassisButtonClicked = screenInput.ChassisToggleValue;
            EngineButtonClicked = screenInput.EngineToggleValue;
        }

        protected override void ReadAxis()
        {
            if (screenInput == null)
            {
                return;
            }
            
            axisLeftVertical = screenInput.ThrusterSliderValue;
            axisRight = screenInput.RightJoystickValues;
        }
        #endregion
    }
}
