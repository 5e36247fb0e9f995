using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// The saved list of LevelProgress entries. JsonUtility cannot write a bare list, so the list is
	/// wrapped in this class. A level has an entry once it was finished.
	/// </summary>
	[Serializable]
	public class LevelProgressContainer
	{
		#region Properties

		public List<LevelProgress> Levels = new List<LevelProgress>(); // used for de-serialisation from JSON

		public int TotalStars => Levels.Sum(x => x.StarsEarned);

		#endregion

		#region Class methods

		public bool WasLevelCompleted(int anId)
		{
			return Levels.Any(x => x.LevelId == anId);
		}

		public int GetEarnedStars(int anId)
		{
			LevelProgress levelProgress = Levels.FirstOrDefault(x => x.LevelId == anId);
			return levelProgress != null ? levelProgress.StarsEarned : 0;
		}

		public void SetEarnedStars(int anId, int aCount)
		{
			LevelProgress levelProgress = Levels.FirstOrDefault(x => x.LevelId == anId);
			if (levelProgress == null)
			{
				levelProgress = new LevelProgress { LevelId = anId, StarsEarned = aCount };
				Levels.Add(levelProgress);
			}
			levelProgress.StarsEarned = Mathf.Max(levelProgress.StarsEarned, aCount);
			Save();
		}

		#endregion

		#region Save,Load

		public void Save()
		{
			PlayerPrefs.SetString("LevelProgress", JsonUtility.ToJson(this));
			PlayerPrefs.Save();
		}

		public static LevelProgressContainer Load()
		{
			string progressData = PlayerPrefs.GetString("LevelProgress");
			if (String.IsNullOrEmpty(progressData))
			{
				return new LevelProgressContainer();
			}
			return JsonUtility.FromJson<LevelProgressContainer>(progressData);
		}

		#endregion
	}
}
