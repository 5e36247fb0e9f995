/*
 * Shows how many checkpoints are left as three-digit text, redrawn when the checkpoint manager
 * reports a checkpoint passed or missed. Handlers are attached in OnEnable and detached in
 * OnDisable, so a disabled counter gets no events.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.InGameEnvironments;

namespace Dordevel.UserInterface.Sensors
{
	public class CheckpointCounter : MonoBehaviour
	{
		[Header("General Settings")]
		[SerializeField]
		private Text counterText = null;

		#region MonoBehaviour
		private void OnValidate()
		{
			if (counterText == null)
			{
				counterText = GetComponent<Text>();
			}
		}

		private void OnEnable()
		{
			if (Singleton<CheckpointManager>.Instance != null)
			{
				Singleton<CheckpointManager>.Instance.CheckpointMissed += UpdateCounterText;
				Singleton<CheckpointManager>.Instance.CheckpointPassed += UpdateCounterText;

				// Draws the current count at once instead of waiting for the first event; the
				// sender argument is ignored.
				UpdateCounterText(null);
			}
		}

		private void OnDisable()
		{
			if (Singleton<CheckpointManager>.Instance != null)
			{
				Singleton<CheckpointManager>.Instance.CheckpointMissed -= UpdateCounterText;
				Singleton<CheckpointManager>.Instance.CheckpointPassed -= UpdateCounterText;
			}
		}
		#endregion /MonoBehaviour

		private void UpdateCounterText(object aSender)
		{
			if (counterText != null)
			{
				// "000" pads to three digits, so 7 shows as 007, while 1234 keeps all four.
				counterText.text = string.Format("{0:000}", Singleton<CheckpointManager>.Instance.CheckpointsLeft);
			}
		}
	}
}
