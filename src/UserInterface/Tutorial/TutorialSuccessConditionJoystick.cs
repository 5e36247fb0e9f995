/*
 * Tutorial step that succeeds when the cabin's right joystick passes a threshold on the chosen
 * axis. OnEnable fetches the joystick, enables it, anchors this overlay to the joystick's parent,
 * starts the animations and copies the handle sprite. LateUpdate then tests the joystick every
 * frame and raises SuccessEvent on each frame the test holds, not just once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface.Tutorial
{
	/// <summary>
	/// RequireComponent makes Unity add an Animation together with this component, so the lookup in
	/// OnValidate can find one.
	/// </summary>
	[RequireComponent(typeof(Animation))]
	public class TutorialSuccessConditionJoystick : TutorialSucessConditionFloat
	{
		[Header("General settings")]
		[SerializeField]
		private Joystick targetJoystick = null;

		[SerializeField]
		private EJoystickAxis targetAxis;

		[SerializeField]
		protected Animation animation = null;
		[SerializeField]
		protected Animator animatorController = null;

		[Header("View settings")]
		[SerializeField]
		private RectTransform tutorialTransform = null;
		[SerializeField]
		private Image handleImage = null;

		public override event ConditionEventHandler SuccessEvent = null;

		#region MonoBehaviour
		/// <summary>
		/// In the editor the animations are kept from running on their own; OnEnable is where they
		/// start.
		/// </summary>
		private void OnValidate()
		{
			if (animation == null)
			{
				animation = GetComponent<Animation>();
			}
			else
			{
				animation.playAutomatically = false;
			}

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
			if (Singleton<AirplaneCabin>.Instance != null)
			{
				// The joystick is fetched again on every enable, overriding any joystick set in
				// the Inspector.
				targetJoystick = Singleton<AirplaneCabin>.Instance.RightJoystick;
			}

			SetTargetEnabled(true);

			UpdateTutorialItems((RectTransform)targetJoystick.transform.parent);

			if (animation != null)
			{
				animation.Play();
			}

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

		#region Condition methods
		protected override bool CheckConditions()
		{
			switch (targetAxis)
			{
				case EJoystickAxis.Horizontal:
				{
					return CheckConditions(targetJoystick.Horizontal);
				}
				case EJoystickAxis.Vertical:
				{
					return CheckConditions(targetJoystick.Vertical);
				}
				default:
				{
					// Any other axis value requires both axes to pass; with absolute values and
					// More than 0.5, the input (0.6, 0.2) fails.
					return CheckConditions(targetJoystick.Vertical) &&
					CheckConditions(targetJoystick.Horizontal);
				}
			}
		}
		#endregion /Condition methods

		public override void SetTargetEnabled(bool isEnabled)
		{
			if (targetJoystick != null)
			{
				targetJoystick.enabled = isEnabled;
			}
		}

		protected override void UpdateView()
		{
			Image targetImage = targetJoystick.handle.GetComponent<Image>();
			if (handleImage == null || targetImage == null)
			{
				return;
			}

			handleImage.sprite = targetImage.sprite;
		}
	}
}
