/*
 * Tutorial step that succeeds when the cabin's thruster slider satisfies the float comparison.
 * Awake fetches the slider. OnEnable makes it interactable, anchors this overlay to the slider's
 * parent, starts the animator and copies the handle sprite. LateUpdate raises SuccessEvent on
 * every frame the comparison holds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface.Tutorial
{
	public class TutorialSuccessConditionSlider : TutorialSucessConditionFloat
	{
		[Header("General settings")]
		[SerializeField]
		private Slider targetSlider = null;

		[Header("View settings")]
		[SerializeField]
		private RectTransform tutorialTransform = null;
		[SerializeField]
		private Animator animatorController = null;
		[SerializeField]
		private Image handleImage = null;

		public override event ConditionEventHandler SuccessEvent = null;

		#region MonoBehaviour
		/// <summary>
		/// Awake runs before this object's first OnEnable, so the slider is in place when OnEnable
		/// uses it.
		/// </summary>
		private void Awake()
		{
			if(Singleton<AirplaneCabin>.Instance != null)
			{
				targetSlider = Singleton<AirplaneCabin>.Instance.ThrusterSlider;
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

			UpdateTutorialItems((RectTransform)targetSlider.transform.parent);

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
			// The raw slider value goes in; with valueIsAbs left on, negative slider values count
			// by their magnitude.
			return CheckConditions(targetSlider.value);
		}
		#endregion /Condition Methods

		public override void SetTargetEnabled(bool isEnabled)
		{
			targetSlider.interactable = isEnabled;
		}

		protected override void UpdateView()
		{
			// The sprite of the real handle is copied so the overlay's handle looks the same.
			Image targetImage = targetSlider.handleRect.GetComponent<Image>();

			if (handleImage == null || targetImage == null)
			{
				return;
			}

			handleImage.sprite = targetImage.sprite;
		}
	}
}
