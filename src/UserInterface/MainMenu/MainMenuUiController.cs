/*
 * Switches the main menu between panels by activating one direct child of this object and
 * deactivating every other child. Each Open method picks its panel through HideAllExcept, except
 * the settings panel, which is only activated and leaves any panel already open visible.
 */
namespace Dordevel.UserInterface.MainMenu
{
    using UnityEngine;

    public class MainMenuUiController : Singleton<MainMenuUiController>
    {
        [Header("Links to panels")]
        [SerializeField] private GameObject mainPanelGameObject = default;

        [Space]
        [SerializeField] private GameObject otherGamesGameObject = default;
        [SerializeField] private GameObject topScoreGameObject = default;

        [Space]
        [SerializeField] private GameObject airplaneSelectionGameObject = default;
        [SerializeField] private GameObject settingsGameObject = default;

        protected override void Awake()
        {
            base.Awake();
            // At startup only the main panel is shown.
            OpenMainMenuPanel();
        }

        public void OpenMainMenuPanel() => HideAllExcept(mainPanelGameObject);

        public void OpenOtherGamesPanel() => HideAllExcept(otherGamesGameObject);

        public void OpenHightScoreTable() => HideAllExcept(topScoreGameObject);

        public void OpenAirplaneSelectionPanel() => HideAllExcept(airplaneSelectionGameObject);

        public void OpenSettingsPanel()
        {
            settingsGameObject.SetActive(true);
        }

        /// <summary>
        /// A target that is not a direct child of this transform leaves every panel hidden.
        /// </summary>
        private void HideAllExcept(GameObject targetGameObject)
        {
            foreach (Transform uiPanel in transform)
            {
                uiPanel.gameObject.SetActive(uiPanel.gameObject == targetGameObject);
            }
        }
    }
}
