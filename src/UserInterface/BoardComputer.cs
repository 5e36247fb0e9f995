using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface
{
    /// <summary>
    /// Cabin display showing one message at a time for a given number of seconds.
    /// </summary>
    public class BoardComputer : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private Text displayText;

        private Coroutine clearTextCoroutine;

        #region Unity Methods

        private void Awake()
        {
            if (displayText == null)
            {
                displayText = GetComponentInChildren<Text>();
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// A new message replaces the shown one and restarts the timer.
        /// </summary>
        public void DisplayText(string aText, float aSeconds)
        {
            if (clearTextCoroutine != null)
            {
                StopCoroutine(clearTextCoroutine);
            }

            displayText.text = aText;
            clearTextCoroutine = StartCoroutine(ClearTextAfter(aSeconds));
        }

        private IEnumerator ClearTextAfter(float aSeconds)
        {
            yield return new WaitForSeconds(aSeconds);
            displayText.text = string.Empty;
            clearTextCoroutine = null;
        }

        #endregion
    }
}
