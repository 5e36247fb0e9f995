using UnityEngine;
using Dordevel.LevelManagment;

namespace Dordevel
{
	/// <summary>
	/// Holds the level chosen in level selection, so the loaded scene knows which level it plays.
	/// </summary>
	public class GameState : Singleton<GameState>
	{
		#region Class variables

		// Not serialized: a serialized field would never be null, and null means no level was
		// chosen.
		private PlayableLevelParameters currentLevelParameters;

		#endregion

		#region Properties

		public PlayableLevelParameters CurrentLevelParameters => currentLevelParameters;

		#endregion

		#region Class methods

		public void SetCurrentLevelParameters(PlayableLevelParameters aLevelParameters)
		{
			currentLevelParameters = aLevelParameters;
			Debug.LogFormat("Current level: {0}", aLevelParameters.ID);
		}

		#endregion
	}
}
