/*
 * Shows a level's star rating as a row of child images, swapping each image between an enabled and
 * a disabled sprite. The row is gathered in the editor. DisableAll resets every star, and Enable
 * then lights the first stars in order.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.LevelManagment
{
    public class LevelEarnedStars : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private Image[] starsImages;
        [Header("View Settings")]
        [SerializeField] private Sprite enabledStarSprite;
        [SerializeField] private Sprite disabledStarSprite;

        private void OnValidate()
        {
            // The images are sorted by object name, so index 0 is the image whose name sorts
            // first, whatever the hierarchy order is.
            starsImages = GetComponentsInChildren<Image>().OrderBy(x => x.name).ToArray();

            if (starsImages.Length == 0)
            {
                Debug.LogError("Stars not found");
            }
            if (enabledStarSprite == null)
            {
                Debug.LogError("EnabledStarSprite is null");
            }
            if (disabledStarSprite == null)
            {
                Debug.LogError("DisabledStarSprite is null");
            }
        }

        public void Enable(int aCount)
        {
            // The count is clamped to the number of images: with three stars, 5 becomes 3 and -1
            // becomes 0, which changes nothing. Stars past the count keep whatever sprite they had
            // before.
            aCount = Mathf.Clamp(aCount, 0, starsImages.Length);

            for (var i = 0; i < aCount; i++)
            {
                starsImages[i].sprite = enabledStarSprite;
            }
        }
        public void DisableAll()
        {
            foreach (var item in starsImages)
            {
                item.sprite = disabledStarSprite;
            }
        }

    }
}
