/*
 * Editor asset that holds the playable levels in five section lists. Callers fetch one section's
 * list by its enum id, or a merged list of all levels. On every inspector change, the asset gives
 * each level that has no name id a default one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel.LevelManagment
{
    [CreateAssetMenu(fileName = "New Level DB", menuName = "Level Database", order = 52)]
    public class LevelManagerScriptableObject : ScriptableObject
    {

        [SerializeField] private List<PlayableLevelParameters> tutorialLevels;
        [SerializeField] private List<PlayableLevelParameters> inAirLevels;
        [SerializeField] private List<PlayableLevelParameters> takeOffLevels;
        [SerializeField] private List<PlayableLevelParameters> landingLevels;
        [SerializeField] private List<PlayableLevelParameters> fullRouteLevels;


        /// <summary>
        /// The list is built fresh on each read, in the fixed order tutorial, in-air, take-off,
        /// landing, full-route. Adding to the result does not change the asset.
        /// </summary>
        public List<PlayableLevelParameters> AllParameters
        {
            get
            {
                var levels = new List<PlayableLevelParameters>();
                levels.AddRange(tutorialLevels);
                levels.AddRange(inAirLevels);
                levels.AddRange(takeOffLevels);
                levels.AddRange(landingLevels);
                levels.AddRange(fullRouteLevels);
                return levels;
            }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so any change the caller makes edits the
        /// asset's data. An unknown id gets a new empty list.
        /// </summary>
        public List<PlayableLevelParameters> GetLevelParameters(ELevelSectionId aSectionId)
        {
            switch (aSectionId)
            {
                case ELevelSectionId.Tutorial: return tutorialLevels;
                case ELevelSectionId.InAir: return inAirLevels;
                case ELevelSectionId.TakeOff: return takeOffLevels;
                case ELevelSectionId.Landing: return landingLevels;
                case ELevelSectionId.FullRoute: return fullRouteLevels;
                default: return new List<PlayableLevelParameters>();
            }
        }

        private void OnValidate()
        {
            // The list from AllParameters is new, but its items are the stored objects, so the
            // name reset sticks.
            foreach (var item in AllParameters)
            {
                item.ResetNameAsDefault();
            }
        }

    }
}
