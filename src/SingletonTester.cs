/*
 * Logs each Unity lifecycle callback it receives, tagged with its type, so the order in which they
 * run on a Singleton subclass can be read in the console.
 */
using UnityEngine;

namespace Dordevel
{
	public class SingletonTester : Singleton<SingletonTester>
	{
		void OnLevelWasLoaded(int level)
		{
			Debug.LogFormat ("{0}, OnLevelWasLoaded()", typeof(SingletonTester));
		}

		protected override void Awake()
		{
			// The base setup runs before this log line.
			base.Awake ();
			Debug.LogFormat ("{0}, Awake()", typeof(SingletonTester));
		}

		void OnEnable()
		{
			Debug.LogFormat ("{0}, OnEnable()", typeof(SingletonTester));
		}

		void OnDisable()
		{
			Debug.LogFormat ("{0}, OnDisable()", typeof(SingletonTester));
		}

		void Start()
		{
			Debug.LogFormat ("{0}, Start()", typeof(SingletonTester));
		}
	}
}
