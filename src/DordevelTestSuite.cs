/*
 * Gives lazy single access to a DordevelTestSuite: Instance returns the cached one, or else finds
 * one in the scene, or else creates one on a new GameObject kept across scene loads.
 */
using System;
using UnityEngine;

namespace Dordevel {
	public class DordevelTestSuite : MonoBehaviour {
		private static DordevelTestSuite _instance;
		public static DordevelTestSuite Instance {
			get {
				if (_instance == null) {
					_instance = FindObjectOfType<DordevelTestSuite>();
					if (_instance == null) {
						var go = new GameObject();
						DontDestroyOnLoad(go);
						_instance = go.AddComponent<DordevelTestSuite>();
					}
				}
				return _instance;
			}
		}

		public void AddButton(string title, Action callback) { }
	}
}
