/*
 * Tutorial step that succeeds when the cabin's engine or chassis toggle, picked in Awake by
 * tutorialTarget, reaches targetValue. OnEnable makes the toggle interactable, anchors the overlay
 * to its parent, starts the animator and copies the toggle's sprites. LateUpdate raises
 * SuccessEvent on each frame the state matches.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.UserInterface.Helpers;

namespace Dordevel.UserInterface.Tutorial
{
	public class TutorialSuccessConditionToggle : TutorialSuccessConditionBool
	{
		[Header("General settings")]
		[SerializeField]
		private ETutorialToggleTarget tutorialTarget = ETutorialToggleTarget.EngineToggle;
		[SerializeField]
		private Toggle targetToggle = null;

		[Header("View settings")]
		[SerializeField]
		private RectTransform tutorialTransform = null;
		[SerializeField]
		private Animator animatorController = null;

		[Header("Images settings")]
		[SerializeField]
		private Image backgroundImage = null;
		[SerializeField]
		private Image isOnImage = null;
		[SerializeField]
		private Image isOffImage = null;

		public override event ConditionEventHandler SuccessEvent = null;

		private enum ETutorialToggleTarget
		{
			EngineToggle,
			ChassisToggle
		}

		#region MonoBehaviour
		/// <summary>
		/// Awake runs before this object's first OnEnable, so the chosen toggle is set by the time
		/// OnEnable needs it.
		/// </summary>
		private void Awake()
		{
			// Without a cabin, targetToggle keeps whatever the Inspector set.
			if (Singleton<AirplaneCabin>.Instance != null)
			{
				switch (tutorialTarget)
				{
					case ETutorialToggleTarget.EngineToggle:
					{
						targetToggle = Singleton<AirplaneCabin>.Instance.EngineToggle;
						break;
					}
					case ETutorialToggleTarget.ChassisToggle:
					{
						targetToggle = Singleton<AirplaneCabin>.Instance.ChassisToggle;
						break;
					}
					default:
					{
						break;
					}
				}
			}
		}

		private void OnValidate()
		{
			if (animatorController == null)
			{
				animatorController = GetComponent<Animator>();
			}
			else
			{
				animatorController.enabled = false;
			}
		}

		private void OnEnable()
		{
			SetTargetEnabled(true);

			UpdateTutorialItems((RectTransform)targetToggle.transform.parent);

			if (animatorController != null)
			{
				animatorController.enabled = true;
			}

			UpdateView();
		}

		private void LateUpdate()
		{
			if (CheckConditions())
			{
				SuccessEvent?.Invoke(this);
			}
		}
		#endregion /MonoBehaviour

		#region Condition Methods
		protected override bool CheckConditions()
		{
			// With targetValue true, success holds while the toggle is on, and a toggle already in
			// that state succeeds on the first LateUpdate.
			return targetToggle.isOn == targetValue;
		}
		#endregion /Condition Methods

		public override void SetTargetEnabled(bool isEnabled)
		{
			targetToggle.interactable = isEnabled;
		}

		protected override void UpdateView()
		{
			if (targetToggle == null)
			{
				return;
			}

			// Copies the sprite of the toggle's target graphic so the overlay's background looks
			// like the real control.
			Image targetImage = targetToggle.targetGraphic.GetComponent<Image>();

			if (backgroundImage != null && targetImage != null)
			{
				backgroundImage.sprite = targetImage.sprite;
			}

			// The on and off sprites come from a ToggleObjectActivity on the toggle; without one,
			// those two images keep their own sprites.
			ToggleObjectActivity toggleObjectActivity = targetToggle.GetComponent<ToggleObjectActivity>();
			if(toggleObjectActivity == null)
			{
				return;
			}

			isOnImage.sprite = toggleObjectActivity.IsOnImage.sprite;
			isOffImage.sprite = toggleObjectActivity.IsOffImage.sprite;
		}
	}
}
