/*
 * Tilts an image each LateUpdate to match the airplane's roll, using the airplane transform found
 * once in Start.
 */
using UnityEngine;
using Dordevel.PlayerScripts;

namespace Dordevel.UserInterface.Sensors
{
	public class GyroscopeAirplaneSensor : MonoBehaviour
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
				Debug.LogErrorFormat("The field RotatingImage is null in {0} component on {1} GameObject", nameof(GyroscopeAirplaneSensor), this.name);
			}
		}

		private void LateUpdate()
		{
			if (rotatingImage != null && airplaneTransform != null)
			{
				// Keeps the sign of the roll, so a Z angle of 30 turns the image 30 degrees
				// counterclockwise; the world X and Y angles become zero.
				rotatingImage.transform.eulerAngles = Vector3.forward * airplaneTransform.eulerAngles.z;
			}
		}
		#endregion /MonoBehaviour
	}
}
