/*
 * Swaps the gauge sprite to match the airplane's fuel level. OnEnable finds the FuelLevel
 * component on the airplane and subscribes to its change event, and OnDisable unsubscribes. The
 * sprite changes only when that event fires, not on enable.
 */
using UnityEngine;
using Dordevel.PlayerScripts;

namespace Dordevel.UserInterface.Sensors
{
	public class FuelGaugeAirplaneSensor : MonoBehaviour
	{
		[Header("General Settings")]
		[SerializeField]
		private UnityEngine.UI.Image fuelIndicator = null;

		[Header("Level settings")]
		[Tooltip("First sprite is 10%, second 20%, etc... the last one is 100%")]
		[SerializeField]
		private Sprite[] levelSprites = null;

		[Header("Debug")]
		[SerializeField]
		private int imageIndex = 0;

		private FuelLevel fuelLevel = null;

		private void OnEnable()
		{
			if (Singleton<GameInstance>.Instance != null &&
				Singleton<GameInstance>.Instance.AirplanePawn != null)
			{
				fuelLevel = Singleton<GameInstance>.Instance.AirplanePawn.GetComponent<FuelLevel>();
			}

			if (fuelLevel != null)
			{
				fuelLevel.FuelLevelChanged += UpdateFuelLevelImage;
			}
		}

		private void OnDisable()
		{
			if (fuelLevel != null)
			{
				fuelLevel.FuelLevelChanged -= UpdateFuelLevelImage;
			}
		}

		/// <summary>
		/// Reads the level from fuelLevel rather than from the event argument.
		/// </summary>
		private void UpdateFuelLevelImage(object sender, float currentValue)
		{
			// Percentage is taken as 0..1: with 10 sprites, 0.46 gives index 4 (50%).
			imageIndex = Mathf.RoundToInt(fuelLevel.FuelLevelInPercentage * levelSprites.Length) - 1;
			// Clamp maps an empty tank to the first sprite.
			imageIndex = Mathf.Clamp(imageIndex, 0, levelSprites.Length - 1);

			if (fuelIndicator != null)
			{
				fuelIndicator.sprite = levelSprites[imageIndex];
			}
		}
	}
}
