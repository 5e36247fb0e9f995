using System;

namespace Dordevel
{
	/// <summary>
	/// LevelProgress is a class that holds information of stars gained on the level with specific id.
	/// </summary>
	[Serializable]
	public class LevelProgress
	{
		#region Properties

		/// <summary>
		/// JsonUtility serializes public fields, so these names must match the JSON keys.
		/// </summary>
		public int LevelId; // used for de-serialisation from JSON
		public int StarsEarned; // used for de-serialisation from JSON

		#endregion
	}
}
