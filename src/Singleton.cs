using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// One registered component per type. The first one awake registers itself and later ones
	/// destroy their GameObject; until one registers, Instance looks for it in the scene.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		#region Properties

		/// <summary>
		/// Subclasses that hide or skip base.Awake are still found here. A destroyed instance reads
		/// as null, so the next scene's one is found in its place.
		/// </summary>
		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
				}
				return instance;
			}
		}

		#endregion

		#region MonoBehaviour methods

		protected virtual void Awake()
		{
			if (instance == null)
			{
				instance = this as T;
			}
			else if (instance != this)
			{
				Debug.LogFormat("Second {0} destroyed on {1}", typeof(T).Name, name);
				Destroy(gameObject);
			}
		}

		#endregion
	}
}
