/*
 * Turns a needle image clockwise in proportion to the airplane's thrusters power, recomputed every
 * LateUpdate from the airplane found once in Start.
 */
using UnityEngine;
using Dordevel.PlayerScripts;

namespace Dordevel.UserInterface.Sensors
{
	public class SpeedometerAirplaneSensor : MonoBehaviour
	{
		[Header("General Settings")]
		[SerializeField]
		private UnityEngine.UI.Image arrowImage = null;

		[Header("Rotation settings")]
		[SerializeField]
		private float minRotationZ = 0.0f;
		[SerializeField]
		private float maxRotationZ = 230.0f;

		[Header("Debug")]
		[SerializeField]
		private float newRotationZ = 0.0f;

		private float thrusterValue = 0.0f;

		private AirplanePawn airplanePawn = null;

		private void Start()
		{
			if (Singleton<GameInstance>.Instance != null)
			{
				airplanePawn = Singleton<GameInstance>.Instance.AirplanePawn;
			}
		}

		private void LateUpdate()
		{
			if (airplanePawn == null)
			{
				return;
			}

			thrusterValue = airplanePawn.ThrustersPower;

			// Power scales the full sweep: 0.5 with a maximum of 230 gives 115 degrees, while 1.2
			// would give 276 and is clamped to 230.
			newRotationZ = thrusterValue * maxRotationZ;
			newRotationZ = Mathf.Clamp(newRotationZ, minRotationZ, maxRotationZ);

			arrowImage.transform.eulerAngles = -Vector3.forward * newRotationZ;
		}
	}
}
