/*
 * Slides a scale image up with the airplane's world height. Start looks up the airplane once, and
 * each LateUpdate turns its Y position into a clamped local offset for the image. If no airplane
 * exists at Start, the sensor does nothing.
 */
using UnityEngine;
using Dordevel.PlayerScripts;

namespace Dordevel.UserInterface.Sensors
{
	public class AltimeterAirplaneSensor : MonoBehaviour
	{
		[Header("General Settings")]
		[SerializeField]
		private UnityEngine.UI.Image scaleImage = null;
		[SerializeField]
		private float maxPositionY = 730.0f;

		[Header("Scale Image Settings")]
		[SerializeField]
		private float minPositionY = 0.0f;
		[SerializeField]
		private float scaleStep = 50.0f;

		private float airplanePositionY = 0.0f;
		private float currentLocalPositionY = 0.0f;

		private Transform airplaneTransform = null;

		private void Start()
		{
			if (Singleton<GameInstance>.Instance != null &&
				Singleton<GameInstance>.Instance.AirplanePawn != null)
			{
				airplaneTransform = Singleton<GameInstance>.Instance.AirplanePawn.transform;
			}
		}

		private void LateUpdate()
		{
			if (airplaneTransform == null)
			{
				return;
			}

			airplanePositionY = airplaneTransform.position.y;

			// Gives scaleStep units per 100 of height: with 50, a height of 300 gives 150, and
			// 2000 gives 1000, which the clamp then cuts to 730.
			currentLocalPositionY = scaleStep * airplanePositionY / 100;
			currentLocalPositionY = Mathf.Clamp(currentLocalPositionY, minPositionY, maxPositionY);

			if (scaleImage != null)
			{
				scaleImage.transform.localPosition = Vector3.up * currentLocalPositionY;
			}
		}
	}
}
