/*
 * Base for tutorial steps: subclasses check a condition on a target control, switch its
 * interactivity, raise SuccessEvent and refresh their view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface.Tutorial
{
	public abstract class TutorialSuccessCondition : MonoBehaviour
	{
		public abstract event ConditionEventHandler SuccessEvent;

		public abstract void SetTargetEnabled(bool isEnabled);

		#region Condition methods
		protected abstract bool CheckConditions();
		protected abstract void UpdateView();

		/// <summary>
		/// Takes the target's anchors with a zero offset; the cast throws unless this object has a
		/// RectTransform.
		/// </summary>
		protected void UpdateTutorialItems(RectTransform targetRectTransform)
		{
			RectTransform rectTransform = (RectTransform)transform;

			rectTransform.anchorMin = targetRectTransform.anchorMin;
			rectTransform.anchorMax = targetRectTransform.anchorMax;
			rectTransform.anchoredPosition = Vector3.zero;
		}
		#endregion /Condition methods
	}
}
