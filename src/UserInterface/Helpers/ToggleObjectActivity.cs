/*
 * Keeps two images in step with the Toggle on the same object, so the off image shows only while
 * the toggle is off and the on image only while it is on. Awake caches the Toggle and applies its
 * current state once, OnValueChangedEventHandler applies it again each time it is called, and
 * Reset fills in the image links from the default child hierarchy in the editor.
 */
namespace Dordevel.UserInterface.Helpers
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Toggle))]
    public class ToggleObjectActivity : MonoBehaviour
    {
        [SerializeField, Tooltip("Default name \"Background\". Means: switch Off image")]
        private Image backgroundImage = default;

        [SerializeField, Tooltip("Default name \"Checkmark\". Means: switch On image")]
        private Image checkmarkImage = default;

        private Toggle toggle = default;

        public Image IsOffImage => backgroundImage;
        public Image IsOnImage => checkmarkImage;

        private void Awake()
        {
            toggle = GetComponent<Toggle>();
            // Runs only after the toggle is cached, because the handler reads toggle.isOn.
            OnValueChangedEventHandler();
        }

        private void Reset()
        {
            if (backgroundImage == null)
            {
                if (transform.Find("Background") is Transform backgroundTransform)
                {
                    backgroundImage = backgroundTransform.GetComponent<Image>();

                    // The checkmark is searched for under Background, not under this object.
                    if (checkmarkImage == null && backgroundTransform.Find("Checkmark") is Transform checkmarkTransform)
                    {
                        checkmarkImage = checkmarkTransform.GetComponent<Image>();
                    }

                    return;
                }
            }

            Debug.LogWarningFormat("BackgroundImage component now found, on \"{0}\" GameObject. Please, set links manually", name);
        }

        public void OnValueChangedEventHandler()
        {
            if (backgroundImage != null)
            {
                backgroundImage.enabled = !toggle.isOn;
            }

            if (checkmarkImage != null)
            {
                checkmarkImage.enabled = toggle.isOn;
            }
        }
    }
}
