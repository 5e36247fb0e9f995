/*
 * Fades a full-screen image toward white while the player is outside the playable area, and back
 * out when they return. Awake finds the PlayableArea, and the component subscribes to its three
 * events while enabled. Leaving starts a filling coroutine whose target alpha rises with each
 * countdown update, and returning starts a clearing coroutine that fades from full opacity. Both
 * coroutines share currentAlphaValue and targetAlpha, and each Begin method stops the running
 * coroutine before starting its own. SetAlphaLevel applies the alpha and shows the white child
 * image only near full opacity.
 */
namespace Dordevel.UserInterface
{
    using System.Collections;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using Dordevel.InGameEnvironments;

    public class WhiteScreenUiController : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private Image mainImage = default;
        [SerializeField] private Image whiteScreenImage = default;

        private float targetAlpha = 0f;
        private bool arePlayerOutOfArea = false;
        private float currentAlphaValue = 0f;

        private PlayableArea playableArea;

        private void Awake()
        {
            playableArea = FindObjectOfType<PlayableArea>();

            // As the first sibling it draws beneath the other UI elements under the same parent.
            transform.SetAsFirstSibling();
            SetAlphaLevel(0f);
        }

        private void OnEnable()
        {
            // With no PlayableArea in the scene nothing is subscribed, so the overlay stays at the
            // zero alpha set in Awake.
            if (playableArea != null)
            {
                playableArea.PlayerOutOfArea += BeginFillingWhiteScreen;
                playableArea.PlayerReturnToArea += BeginClearingWhiteScreen;
                playableArea.CountdownUpdate += UpdateTargetAlpha;
            }
        }

        private void OnDisable()
        {
            if (playableArea != null)
            {
                playableArea.PlayerOutOfArea -= BeginFillingWhiteScreen;
                playableArea.PlayerReturnToArea -= BeginClearingWhiteScreen;
                playableArea.CountdownUpdate -= UpdateTargetAlpha;
            }
        }

        private void OnValidate()
        {
            if (mainImage == null)
            {
                mainImage = GetComponent<Image>();
            }

            if (whiteScreenImage == null)
            {
                // Its own image is the main one, so the white one is looked for below it.
                whiteScreenImage = GetComponentsInChildren<Image>().FirstOrDefault(x => x.gameObject != gameObject);
            }
        }

        private void BeginFillingWhiteScreen(object aSender)
        {
            arePlayerOutOfArea = true;
            // The target starts at 0, so the overlay stays clear until the first countdown update
            // raises it.
            targetAlpha = 0f;

            StopAllCoroutines();
            StartCoroutine(FillingCoroutine());
        }

        private IEnumerator FillingCoroutine()
        {
            transform.SetAsFirstSibling();
            currentAlphaValue = 0f;

            while (arePlayerOutOfArea)
            {
                SetAlphaLevel(currentAlphaValue);
                // Each step closes a deltaTime fraction of the gap, for example from 0 toward 0.6
                // with a deltaTime of 0.02 it moves to 0.012.
                currentAlphaValue = Mathf.Lerp(currentAlphaValue, targetAlpha, Time.deltaTime);
                yield return new WaitForSeconds(Time.deltaTime);
            }
        }

        private void UpdateTargetAlpha(object aSender, int aNewValue)
        {
            // Fraction of the countdown already used: with SecondsToReturn 5 and aNewValue 2 this
            // gives 0.6.
            targetAlpha = (playableArea.SecondsToReturn - aNewValue) / playableArea.SecondsToReturn;
        }

        private void BeginClearingWhiteScreen(object aSender)
        {
            arePlayerOutOfArea = false;
            targetAlpha = 0f;

            StopAllCoroutines();
            StartCoroutine(ClearingCoroutine());
        }

        private IEnumerator ClearingCoroutine()
        {
            transform.SetAsFirstSibling();
            // Clearing always starts from full opacity, whatever alpha the filling had reached.
            currentAlphaValue = 1f;

            while (currentAlphaValue > 0f)
            {
                SetAlphaLevel(currentAlphaValue);
                currentAlphaValue = Mathf.Lerp(currentAlphaValue, targetAlpha, Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }

        private void SetAlphaLevel(float aValue)
        {
            aValue = Mathf.Clamp(aValue, 0f, 1f);

            Color color = mainImage.color;
            color.a = aValue;

            mainImage.color = color;
            // The white child appears only from alpha 0.9 upward.
            whiteScreenImage.gameObject.SetActive(aValue >= 0.9f);
        }
    }
}
