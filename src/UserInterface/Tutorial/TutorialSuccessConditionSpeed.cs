/*
 * Tutorial success condition that tests the player's airplane speed with the base class's float
 * check. Every LateUpdate it checks the pawn's current speed and raises SuccessEvent on each frame
 * the check holds.
 */
using UnityEngine;
using Dordevel.PlayerScripts;

namespace Dordevel.UserInterface.Tutorial
{
    public class TutorialSuccessConditionSpeed : TutorialSucessConditionFloat
    {
        [Header("General settings")]
        [SerializeField] private AirplanePawn targetPawn;

        public override event ConditionEventHandler SuccessEvent;

        private void Start()
        {
            if (Singleton<GameInstance>.Instance != null)
            {
                // When the game instance singleton exists, its pawn replaces the inspector value.
                targetPawn = Singleton<GameInstance>.Instance.AirplanePawn;
            }
        }
        private void OnEnable()
        {
            if (Singleton<AirplaneCabin>.Instance != null)
            {
                // Turns the cabin's right joystick on whenever this condition becomes active.
                Singleton<AirplaneCabin>.Instance.RightJoystick.enabled = true;
            }
        }

        private void LateUpdate()
        {
            if (CheckConditions())
            {
                SuccessEvent?.Invoke(this);
            }
        }

        protected override bool CheckConditions()
        {
            return CheckConditions(targetPawn.CurrentSpeed);
        }

        /// <summary>
        /// Left empty, because this condition has no target to show or hide and no view to refresh.
        /// </summary>
        public override void SetTargetEnabled(bool isEnabled) { }

        protected override void UpdateView() { }
    }
}
