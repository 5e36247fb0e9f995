/*
 * Serializable description of one playable level: its id, the localization key for its name, scene
 * path, star requirement, icon and random generator settings. All of these are read-only apart
 * from the default-name reset.
 */
using UnityEngine;
using Dordevel.Utility;

namespace Dordevel.LevelManagment
{
    /// <summary>
    /// Параметры карты, на которой можно играть
    /// </summary>
    [System.Serializable]
    public class PlayableLevelParameters
    {
        [Header("General settings")]
        [SerializeField] private int id;
        [SerializeField, Tooltip("Translated text ID, wich contains in translations.txt (Localization plugin)")]
        private string levelNameId;
        [SerializeField, SceneSelector] private string scenePath;
        /// <summary>
        /// Compared with the player's total stars in level selection. A negative value shows the
        /// level as coming soon.
        /// </summary>
        [SerializeField] private int starsToOpen;
        [Header("View settings")]
        [SerializeField] private Sprite icon;
        [Space]
        [SerializeField] private LevelRandomGeneratorParameters randomGeneratorParameters;

        #region properties

        public int ID => id;
        public Sprite Icon => icon;
        public int StarsToOpen => starsToOpen;
        public string ScenePath => scenePath;
        /// <summary>
        /// Looked up through the localizer on every read, so it follows the current language.
        /// </summary>
        public string SceneName => Localizator.localized(levelNameId);
        public LevelRandomGeneratorParameters RandomGeneratorParameters => randomGeneratorParameters;
        #endregion

        public void ResetNameAsDefault()
        {
            if (string.IsNullOrEmpty(levelNameId))
            {
                // Only an empty key is replaced, and the format pads the id to at least three
                // digits: id 7 gives "txtLevelName007".
                levelNameId = string.Format("txtLevelName{0:000}", ID);
            }
        }
    }
}
