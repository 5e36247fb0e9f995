using UnityEngine;

namespace Dordevel
{
    public class DordevelLocator
    {
        private static DordevelPlugin _instance;

        /// <summary>
        /// The plugin is cached in a static field. The scene is searched, and an object created,
        /// only while that field is null.
        /// </summary>
        public static IDordevel getPlugin()
        {
            if (_instance == null)
            {
                _instance = Object.FindObjectOfType<DordevelPlugin>();
            }

            if (_instance == null)
            {
                var go = new GameObject("DordevelPlugin");
                // DordevelAds requires the plugin, whose Init adds DordevelAds; adding it first
                // would add a second plugin that destroys the object.
                _instance = go.AddComponent<DordevelPlugin>();
            }

            return _instance;
        }
    }
}
