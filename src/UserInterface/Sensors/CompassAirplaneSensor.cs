/*
 * Turns a dial image each LateUpdate against the airplane's heading, read from the airplane
 * transform found once in Start.
 */
using UnityEngine;
using Dordevel.PlayerScripts;

namespace Dordevel.UserInterface.Sensors
{
	public class CompassAirplaneSensor : MonoBehaviour
	{
		[Header("General Settings")]
		[SerializeField]
		private UnityEngine.UI.Image rotatingImage = null;

		private Transform airplaneTransform = null;

		private void Start()
		{
			if (Singleton<GameInstance>.Instance != null &&
				Singleton<GameInstance>.Instance.AirplanePawn != null)
			{
				airplaneTransform = Singleton<GameInstance>.Instance.AirplanePawn.transform;
			}
		}

		#region MonoBehaviour
		/// <summary>
		/// Only logs when the image is unassigned; it does not look the image up.
		/// </summary>
		private void OnValidate()
		{
			if (rotatingImage == null)
			{
				Debug.LogErrorFormat("The field RotatingImage is null in {0} component on {1} GameObject", nameof(CompassAirplaneSensor), this.name);
			}
		}

		private void LateUpdate()
		{
			if (rotatingImage != null && airplaneTransform != null)
			{
				// The yaw is negated, so a heading of 90 gives a Z angle of -90 and turns the dial
				// clockwise; the world X and Y angles are set to zero.
				rotatingImage.transform.eulerAngles = -Vector3.forward * airplaneTransform.eulerAngles.y;
			}
		}
		#endregion /MonoBehaviour
	}
}
