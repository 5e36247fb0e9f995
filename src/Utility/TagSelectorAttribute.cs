/*
 * Marker PropertyAttribute placed on serialized string fields such as the camera's target tag.
 */
using UnityEngine;

namespace Dordevel.Utility
{
    public class TagSelectorAttribute : PropertyAttribute
    {
        public bool UseDefaultTagFieldDrawer = false;
    }
}
