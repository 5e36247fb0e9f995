/*
 * Marker PropertyAttribute placed on serialized string fields such as the level scene path.
 */
using UnityEngine;

namespace Dordevel.Utility
{
    public class SceneSelectorAttribute : PropertyAttribute
    {
        public bool UseDefaultTagFieldDrawer = false;
    }
}
