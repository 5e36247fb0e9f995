/*
 * Fills a scroll view with level tiles for one section of the level database. Start passes that
 * section's list to Init. Init returns old tiles to the object pool, takes a pooled object for
 * each level in ascending ID order, parents it under the scroll content and initializes its tile.
 * While building, the view is moved once to the first level the player has not completed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Dordevel.Utility;

namespace Dordevel.LevelManagment
{
    [RequireComponent(typeof(ObjectPool), typeof(ScrollRect))]
    public class LevelSelectionScrollView : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private ELevelSectionId sectionId;
        [SerializeField] LevelManagerScriptableObject levelsManager;
        [SerializeField] ObjectPool objectPool;
        [SerializeField] RectTransform targetTransform;

        private ScrollRect scrollRect;

        #region Unity methods and functions

        private void Awake()
        {
            // Cached in Awake so it is set before Start calls Init.
            scrollRect = GetComponent<ScrollRect>();
        }
        private void Start()
        {
            if (levelsManager != null)
            {
                // Without a database there are no tiles. Init also returns right after clearing
                // when the database is missing, even for a list passed in directly.
                Init(levelsManager.GetLevelParameters(sectionId));
            }
        }

        private void OnValidate()
        {
            if (levelsManager == null)
            {
                Debug.LogErrorFormat("LevelsManager field is empty on: {0} GameObject", name);
            }
            if (objectPool == null)
            {
                objectPool = GetComponent<ObjectPool>();
            }
            if (targetTransform == null)
            {
                // Defaults the tile parent to the scroll view's content, which is also where Clear
                // looks for tiles to return.
                targetTransform = GetComponent<ScrollRect>().content;
            }
        }

        #endregion

        #region methods

        public void Init(List<PlayableLevelParameters> levelsList)
        {
            // Runs first, so tiles from an earlier call go back to the pool before new ones are
            // taken.
            Clear();

            if (levelsManager == null)
            {
                return;
            }

            // Sorting by ID makes the tile order independent of the list order in the asset. The
            // sort is lazy and runs when the loop starts.
            var sortedParameters = levelsList.OrderBy(x => x.ID);

            LevelSelectionItem levelSelectionScript;
            var isScrollRectSet = false;
            foreach (var levelParameters in sortedParameters)
            {
                var levelItemGameObject = objectPool.GetNewGameObject();

                levelItemGameObject.SetActive(true);
                levelItemGameObject.transform.SetParent(targetTransform);
                levelSelectionScript = levelItemGameObject.GetComponent<LevelSelectionItem>();

                if (levelSelectionScript != null)
                {
                    levelSelectionScript.Init(levelParameters);
                }

                //проверяем для того, что бы сместить позицию ScrollRect к самому первому неоткрытому уровню
                if (!isScrollRectSet && Singleton<PlayerProfile>.Instance?.LevelProgress.WasLevelCompleted(levelParameters.ID) != true)
                {
                    // With no profile, the null-conditional yields null, which is not true, so the
                    // first tile is chosen. With a profile, the first uncompleted level in ID
                    // order is chosen.
                    isScrollRectSet = true;
                    scrollRect.SetItemAsActive((RectTransform)levelSelectionScript.transform);
                }
            }
        }
        private void Clear()
        {
            // Without the includeInactive argument, this finds only active tiles, so hidden pool
            // objects are skipped.
            var levelItems = targetTransform.GetComponentsInChildren<LevelSelectionItem>();
            foreach (var item in levelItems)
            {
                item.Clear();
                // Deactivating hands the object back, since the pool treats any inactive object as
                // free.
                objectPool.HideGameObject(item.gameObject);
            }
        }

        #endregion
    }
}
