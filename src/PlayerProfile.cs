using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// The player's saved data: settings, user properties and the stars earned per level. Each part
	/// is loaded from PlayerPrefs on Awake and saved on every change.
	/// </summary>
	public class PlayerProfile : Singleton<PlayerProfile>
	{
		#region Class variables

		private GameSettings currentSettings;
		private UserProperties userProperties;
		private LevelProgressContainer levelProgress;

		#endregion

		#region Properties

		public GameSettings CurrentSettings => currentSettings;
		public UserProperties UserProperties => userProperties;
		public LevelProgressContainer LevelProgress => levelProgress;
		public int TotalStars => levelProgress.TotalStars;

		#endregion

		#region MonoBehaviour methods

		protected override void Awake()
		{
			base.Awake();

			currentSettings = new GameSettings();
			currentSettings.Init();
			userProperties = UserProperties.Load();
			levelProgress = LevelProgressContainer.Load();
		}

		#endregion

		#region Class methods

		public int GetEarnedStarsOnLevel(int anId)
		{
			return levelProgress.GetEarnedStars(anId);
		}

		/// <summary>
		/// Keeps the best result: fewer stars than already earned change nothing.
		/// </summary>
		public void SetEarnedStarsOnLevel(int anId, int aCount)
		{
			levelProgress.SetEarnedStars(anId, aCount);
		}

		#endregion
	}
}
