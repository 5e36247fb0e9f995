/*
 * Runs a tutorial as a sequence of child pages shown one at a time. The next page is the first
 * one, in child order, that is not marked done. A page signals completion through its TutorialDone
 * event, after which the controller hides it and shows the next. When no undone page is left, the
 * controller raises OnTutorialCompletedEvent, which marks the tutorial done and reports to
 * analytics. Subscriptions last from OnEnable to OnDisable, and the object is moved to the last
 * sibling so it draws above other UI under the same parent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Dordevel.UserInterface.Tutorial
{
    public class TutorialUiController : Singleton<TutorialUiController>
    {
        [Header("General settings")]
        [SerializeField] private bool beginTutorialOnAwake;
        [SerializeField] private bool tutorialIsDone;
        [Header("Debug info: ")]
        [SerializeField] private TutorialUiPage currentTutorialPage;
        [SerializeField] private TutorialUiPage[] tutorialPages;
        public UnityEvent OnTutorialCompletedEvent;

        #region Properties

        public bool TutorialIsDone => tutorialIsDone;
        public TutorialUiPage CurrentTutorialPage => currentTutorialPage;

        #endregion

        #region Unity methods

        protected override void Awake()
        {
            // Pages start hidden, so only the page picked by ShowNextTutorialPage becomes visible.
            HideAllPages();
            if (beginTutorialOnAwake)
            {
                ShowNextTutorialPage();
            }
        }
        private void OnEnable()
        {
            Subscribe();
            transform.SetAsLastSibling();
        }
        private void OnDisable()
        {
            Unsubscribe();
        }
        private void OnValidate()
        {
            // Collected in the editor only, so a page added at runtime is not part of the
            // sequence.
            tutorialPages = GetComponentsInChildren<TutorialUiPage>();
        }

        #endregion

        #region methods

        public TutorialUiPage GetNextTutorialPage()
        {
            // Returns null when every page is done, which ShowNextTutorialPage and
            // TutorialPageDone treat as the end of the tutorial.
            return tutorialPages.FirstOrDefault(x => !x.IsDone);
        }
        public void ShowNextTutorialPage()
        {
            currentTutorialPage = GetNextTutorialPage();

            if (currentTutorialPage != null)
            {
                // Activation runs the page's OnEnable, which clears its done flag and shows its
                // text.
                currentTutorialPage.gameObject.SetActive(true);

                Singleton<AcceptAnalytics>.Instance?.TutorialPageOpened(name, currentTutorialPage.name);
            }

            // Moved to the last sibling again so the newly shown page draws on top.
            transform.SetAsLastSibling();
        }
        public void HideAllPages()
        {
            foreach (var page in tutorialPages)
            {
                page.gameObject.SetActive(false);
            }
        }

        #endregion

        #region EventSubscription

        private void Subscribe()
        {
            foreach (var page in tutorialPages)
            {
                if (page != null)
                {
                    // One handler serves all pages; the sender tells which page finished.
                    page.TutorialDone += TutorialPageDone;
                }
            }
            OnTutorialCompletedEvent.AddListener(TutorialCompleted);
        }
        private void Unsubscribe()
        {
            foreach (var page in tutorialPages)
            {
                if (page != null)
                {
                    page.TutorialDone -= TutorialPageDone;
                }
            }
            OnTutorialCompletedEvent.RemoveListener(TutorialCompleted);
        }
        private void TutorialPageDone(object sender)
        {
            var tutorialPage = (MonoBehaviour)sender;
            if (tutorialPage != null)
            {
                // Deactivating the page runs its OnDisable, which drops the page's own
                // subscriptions. The controller's subscription stays.
                tutorialPage.gameObject.SetActive(false);

                Singleton<AcceptAnalytics>.Instance?.TutorialPageCompleted(name, tutorialPage.name);
            }

            ShowNextTutorialPage();

            // Example: with three pages, finishing the second leaves the third as next, so the
            // tutorial is marked not done again. After the third, no page remains and completion
            // fires.
            if (currentTutorialPage != null)
            {
                tutorialIsDone = false;
                currentTutorialPage.enabled = true;
            }
            else
            {
                // Completion goes through the UnityEvent, so TutorialCompleted and any inspector
                // listeners run together.
                OnTutorialCompletedEvent?.Invoke();
            }
        }
        private void TutorialCompleted()
        {
            tutorialIsDone = true;
            
            Singleton<AcceptAnalytics>.Instance?.TutorialCompleted(name);
        }
        #endregion



    }
}
