/*
 * One tutorial step. When enabled, it shows its localized text on the cabin board computer and
 * listens to an optional success condition. It raises TutorialDone once finished, either by that
 * condition or, when there is none, by the next tap or left click. The page's own handler on that
 * event marks it done and fires OnPageClosed. The tutorial controller listens to the same event to
 * move on.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Dordevel.UserInterface.Tutorial
{
    public class TutorialUiPage : MonoBehaviour
    {
        [Header("Success conditions")]
        [SerializeField] private bool anyClickToSuccess;
        [SerializeField] private TutorialSuccessCondition successCondition;
        [SerializeField] private string tutorialTextId;
        [Header("Debug info:")]
        [SerializeField] private bool isDone;
        [Header("Events")]
        public UnityEvent OnPageOpened;
        public UnityEvent OnPageClosed;

        public event TutorialActionEventHandler TutorialDone;

        #region properties

        public bool IsDone => isDone;
        public string LocalizedTutorialText => Localizator.localized(tutorialTextId);

        #endregion

        #region Unity Methods

        private void Awake()
        {
            // A page without a condition is finished by any click.
            anyClickToSuccess = successCondition == null;
        }
        private void OnEnable()
        {
            // The page listens to its own event so that OnPageClosed runs however the page was
            // finished.
            TutorialDone += TutorialDoneEventHandler;
            if (successCondition != null)
            {
                successCondition.SuccessEvent += SuccessEventHandler;
                successCondition.SetTargetEnabled(true);
            }
            // Reset on every activation, so a page shown again must be finished again.
            isDone = false;

            if (Singleton<AirplaneCabin>.Instance != null && Singleton<AirplaneCabin>.Instance.BoardComputer != null)
            {
                // The text is shown only when the cabin and its board computer exist. The 10 is
                // passed to DisplayText together with the text.
                Singleton<AirplaneCabin>.Instance.BoardComputer.DisplayText(LocalizedTutorialText, 10);
            }

            OnPageOpened?.Invoke();
        }
        private void OnDisable()
        {
            TutorialDone -= TutorialDoneEventHandler;
            if (successCondition != null)
            {
                successCondition.SuccessEvent -= SuccessEventHandler;
                // Leaves the condition's target enabled only if the page was finished before it
                // was hidden.
                successCondition.SetTargetEnabled(isDone);
            }
        }
        private void OnValidate()
        {
            if (successCondition == null)
            {
                successCondition = GetComponent<TutorialSuccessCondition>();
            }
        }
        private void Update()
        {
            if (anyClickToSuccess)
            {
                // Reacts only to the first frame of the first touch or of a left mouse press, so a
                // held finger finishes the page once.
                if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
                {
                    // This fires both this page's own handler and the controller's handler, which
                    // hides the page. Marked done first, because the controller's handler can run
                    // first and would show this page again as the next undone one.
                    isDone = true;
                    TutorialDone?.Invoke(this);
                }
            }
        }
        private void TutorialDoneEventHandler(object sender)
        {
            isDone = true;

            OnPageClosed?.Invoke();
        }

        private void SuccessEventHandler(object sender)
        {
            // Marked done before the event is raised, for the same ordering reason as on the click
            // path.
            isDone = true;
            TutorialDone?.Invoke(this);
        }

        #endregion

    }
}
