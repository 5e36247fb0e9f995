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
                go.AddComponent<DordevelAds>();
                _instance = go.AddComponent<DordevelPlugin>();
            }

            return _instance;
        }
    }
}
