/*
 * A button that asks the main menu controller to show airplane selection, and does nothing without
 * a controller instance. It can also move itself last among its siblings on Awake.
 */
namespace Dordevel.UserInterface.MainMenu
{
    using UnityEngine;

    public class OpenAirplaneSelectionUiButton : MonoBehaviour
    {
        [SerializeField] private bool setAsLastSiblingOnAwake = true;

        private void Awake()
        {
            if (setAsLastSiblingOnAwake)
            {
                transform.SetAsLastSibling();
            }
        }

        public void OnButtonPressedEventHandler()
        {
            MainMenuUiController.Instance?.OpenAirplaneSelectionPanel();
        }
    }
}
