/*
 * Shows a score as zero-padded text in a UI element that moves itself in front of its siblings
 * each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface.MainMenu
{
	public class TopbarUiController : MonoBehaviour
	{
		[Header("General settings")]
		[SerializeField]
		private Text scoreValueText = null;

		#region MonoBehaviour
		private void OnEnable()
		{
			transform.SetAsLastSibling();
		}

		private void Reset()
		{
			if (scoreValueText == null)
			{
				if (!(scoreValueText = GetComponentInChildren<Text>()))
				{
					Debug.LogErrorFormat("ScoreValueText is null. ");
				}
			}
		}
		#endregion /MonoBehaviour

		public void UpdateScoreValue(string aValue)
		{
			if (scoreValueText == null)
			{
				return;
			}

			// Pads to at least four characters, so "7" shows as "0007" while "12345" stays as it
			// is.
			scoreValueText.text = aValue.PadLeft(4, '0');
		}
	}
}
