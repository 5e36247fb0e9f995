/*
 * One level tile in the level selection list. Init takes a level's parameters, reads the player's
 * total and earned stars from the profile when a profile exists, and picks one of three views:
 * opened, locked or coming soon. Confirming loads the level's scene and records the level in the
 * game state. Clear empties the tile before its object goes back to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Dordevel.LevelManagment
{
    public class LevelSelectionItem : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private PlayableLevelParameters levelParameters;
        /// <summary>
        /// Init overwrites this value from the profile. The serialized value, like isOpen, is used
        /// only when there is no profile.
        /// </summary>
        [SerializeField] private int earnedStars;
        [Header("View opened level settings")]
        [SerializeField] private Image levelImage;
        [SerializeField] private Image newIconImage;
        [SerializeField] private Text levelNameText;
        [SerializeField] private LevelEarnedStars levelEarnedStars;
        [Header("View blocked level settings")]
        [SerializeField] private GameObject imageFooterGameObject;
        [SerializeField] private GameObject levelLockedGameObject;
        [SerializeField] private GameObject levelComingSoonGameObject;
        [SerializeField] private Text requiredStarsText;
        [Header("Debug settings")]
        [SerializeField] private bool isOpen;

        /// <summary>
        /// Reads through levelParameters, so it is valid only between Init and Clear.
        /// </summary>
        public int ID => levelParameters.ID;

        #region Unity Methods

        /// <summary>
        /// When requiredStarsText is unset, it is filled from the first Text under the locked
        /// overlay. Without the overlay, the method only logs.
        /// </summary>
        private void OnValidate()
        {
            if (levelLockedGameObject == null)
            {
                Debug.LogErrorFormat("LevelLockedGameObject was not set on: {0}", name);
                return;
            }
            else
            {
                if (requiredStarsText == null)
                {
                    requiredStarsText = levelLockedGameObject.GetComponentInChildren<Text>();
                }
            }
        }

        #endregion

        #region Methods

        public void Init(PlayableLevelParameters aLevelParameters)
        {
            levelParameters = aLevelParameters;
            levelImage.sprite = levelParameters.Icon;
            if (Singleton<PlayerProfile>.Instance != null)
            {
                // Example: a level that needs 12 stars is open at a total of 12 or more, and
                // closed at a total of 8.
                isOpen = Singleton<PlayerProfile>.Instance.TotalStars >= levelParameters.StarsToOpen;
                earnedStars = Singleton<PlayerProfile>.Instance.GetEarnedStarsOnLevel(levelParameters.ID);
            }

            // A negative star requirement marks the level as coming soon, whatever the player's
            // stars. Zero opens the level for any non-negative total.
            if (levelParameters.StarsToOpen >= 0)
            {
                if (isOpen)
                {
                    ViewOpened();
                }
                else
                {
                    ViewClosed();
                }
            }
            else
            {
                ViewComingSoon();
            }
        }
        public void ConfrimSelectedScene()
        {
            // Unity's LoadScene finishes in the next frame, so setting the parameters right after
            // it still happens before the new scene's objects start.
            SceneManager.LoadScene(levelParameters.ScenePath);
            Singleton<GameState>.Instance.SetCurrentLevelParameters(levelParameters);
        }
        public void Clear()
        {
            levelParameters = null;
            if (levelImage != null)
            {
                levelImage.sprite = null;
            }
            levelEarnedStars?.DisableAll();
        }

        #endregion

        #region Views

        private void ViewClosed()
        {
            levelLockedGameObject.SetActive(true);
            levelComingSoonGameObject.SetActive(false);
            imageFooterGameObject.SetActive(false);
            // isOpen is false on this path, so the new-level icon is always hidden here.
            newIconImage.enabled = isOpen && earnedStars == 0;
            // Pads the requirement to four digits: 12 shows as "0012".
            requiredStarsText.text = string.Format("{0:0000}", levelParameters.StarsToOpen);
        }
        private void ViewOpened()
        {
            imageFooterGameObject.SetActive(true);
            levelComingSoonGameObject.SetActive(false);
            levelLockedGameObject.SetActive(false);
            // The new icon marks an open level that has no stars earned yet.
            newIconImage.enabled = isOpen && earnedStars == 0;
            if (levelNameText != null)
            {
                levelNameText.text = levelParameters.SceneName;
            }
            // Enable lights only the first earnedStars stars and leaves the rest as they are. A
            // reused tile therefore relies on Clear having reset its stars.
            levelEarnedStars?.Enable(earnedStars);
        }
        private void ViewComingSoon()
        {
            levelComingSoonGameObject.SetActive(true);
            levelLockedGameObject.SetActive(false);
            imageFooterGameObject.SetActive(false);
            newIconImage.enabled = false;
        }

        #endregion
    }
}
