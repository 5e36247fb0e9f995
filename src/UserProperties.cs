using System;
using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// Properties of the player kept between sessions, saved to PlayerPrefs on every change.
	/// </summary>
	[Serializable]
	public class UserProperties
	{
		#region Properties

		public int SessionNumber; // used for de-serialisation from JSON

		#endregion

		#region Class methods

		public void IncrementSessionNumber()
		{
			SessionNumber++;
			Save();
		}

		#endregion

		#region Save,Load

		public void Save()
		{
			PlayerPrefs.SetString("UserProperties", JsonUtility.ToJson(this));
			PlayerPrefs.Save();
		}

		public static UserProperties Load()
		{
			string propertiesData = PlayerPrefs.GetString("UserProperties");
			if (String.IsNullOrEmpty(propertiesData))
			{
				return new UserProperties();
			}
			return JsonUtility.FromJson<UserProperties>(propertiesData);
		}

		#endregion
	}
}
