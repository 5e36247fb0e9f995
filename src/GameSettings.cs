/*
 * Holds player and experiment settings and persists them as JSON, through JsonUtility, under the
 * PlayerPrefs key "GameSettings". Each public setter writes its field and then calls ApplyChanges,
 * which sets the global audio volume and saves. A change therefore takes effect and is stored in
 * one step. Init() reads the stored copy, or defaults when none exists, and copies it into this
 * object. The experiment values are read-only and change only through Init or SetDefaultValues.
 */
using UnityEngine;
using Dordevel.InGameEnvironments;
using System;

namespace Dordevel
{
	/// <summary>
	/// Pairs an experiment name with the full set of settings to use for it.
	/// </summary>
	[Serializable]
	public class ExperimentParametersContainer
	{
		public string ExperimentName;
		public GameSettings CustomGameSettings;
	}

	[Serializable]
	public class GameSettings
	{
		#region Properties

		[Header("General Settings")]
		[SerializeField] private bool soundsAreEnabled = true;

		public bool SoundsAreEnabled
		{
			get { return soundsAreEnabled; }
			set
			{
				soundsAreEnabled = value;
				ApplyChanges();
			}
		}

		[Header("Input Settings")]
		[SerializeField] private float rightJoystickSensitivity = 1;
		[SerializeField] private bool verticalInversionOnRightJoystick;

		public float RightJoystickSensitivity
		{
			get { return rightJoystickSensitivity; }
			set
			{
				rightJoystickSensitivity = value;
				ApplyChanges();
			}
		}

		public bool VerticalInversionOnRightJoystick
		{
			get { return verticalInversionOnRightJoystick; }
			set
			{
				verticalInversionOnRightJoystick = value;
				ApplyChanges();
			}
		}

		[Header("Gameplay Settings")]
		[SerializeField] private float speedMultiply = 1;
		[Tooltip("Using for pseudo-random level generation")]
		[SerializeField] private int randomSeed;

		public float SpeedMultiply
		{
			get { return speedMultiply; }
			set
			{
				speedMultiply = value;
				ApplyChanges();
			}
		}

		public int RandomSeed
		{
			get
			{
				return randomSeed;
			}
		}

		[SerializeField] private ECheckpointType checkpointType;


		public ECheckpointType CheckpointType
		{
			get
			{
				return checkpointType;
			}
		}

		[SerializeField] private EOutOfPlayableArea outOfPlayableAreaHandler;


		public EOutOfPlayableArea OutOfPlayableAreaHandler
		{
			get
			{
				return outOfPlayableAreaHandler;
			}
		}


		[SerializeField] private ECabinExperiment cabinExperiment;

		public ECabinExperiment CabinExperiment
		{
			get
			{
				return cabinExperiment;
			}
		}

		[SerializeField] private ECheckpointAnimationExperiment checkpointAnimationExperiment;

		public ECheckpointAnimationExperiment CheckpointAnimationExperiment
		{
			get
			{
				return checkpointAnimationExperiment;
			}
		}

		#endregion

		#region Save,Load,Init

		/// <summary>
		/// Load either parses saved data or builds defaults, which saves them. Init(newSettings)
		/// saves again, and the final ApplyChanges saves a third time.
		/// </summary>
		public void Init()
		{
			GameSettings newSettings = Load();
			Init(newSettings);
			ApplyChanges();
		}

		public void Init(GameSettings newSettings)
		{
			soundsAreEnabled = newSettings.SoundsAreEnabled;
			rightJoystickSensitivity = newSettings.RightJoystickSensitivity;
			verticalInversionOnRightJoystick = newSettings.VerticalInversionOnRightJoystick;
			speedMultiply = newSettings.SpeedMultiply;
			// A non-zero stored seed is kept, so levels generated from it repeat across runs. A
			// zero seed is regenerated from the clock.
			if (newSettings.RandomSeed == 0)
			{
				randomSeed = (DateTime.Now.DayOfYear + DateTime.Now.Second);
			}
			else
			{
				randomSeed = newSettings.RandomSeed;
			}
			checkpointType = newSettings.CheckpointType;
			outOfPlayableAreaHandler = newSettings.OutOfPlayableAreaHandler;
			cabinExperiment = newSettings.CabinExperiment;
			checkpointAnimationExperiment = newSettings.CheckpointAnimationExperiment;
			ApplyChanges();
		}

		public void ApplyChanges()
		{
			// This is a global setting for the whole app, not per source: 1 when sounds are on, 0
			// when off.
			AudioListener.volume = soundsAreEnabled ? 1 : 0;
			Save();
		}

		public void SetDefaultValues()
		{
			soundsAreEnabled = true;
			rightJoystickSensitivity = 0.5f;
			verticalInversionOnRightJoystick = false;
			checkpointType = ECheckpointType.Cube;
			speedMultiply = 1;
			randomSeed = (DateTime.Now.DayOfYear + DateTime.Now.Second);
			outOfPlayableAreaHandler = EOutOfPlayableArea.RespawnNearCheckpoint;
			cabinExperiment = ECabinExperiment.OldCabin;
			checkpointAnimationExperiment = ECheckpointAnimationExperiment.Enabled;
			ApplyChanges();
		}

		public void Save()
		{
			// JsonUtility writes the [SerializeField] private fields, so these fields define the
			// stored format.
			string settingsData = JsonUtility.ToJson(this);
			PlayerPrefs.SetString("GameSettings", settingsData);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Returns a new object and leaves this one unchanged. A missing key yields an empty
		/// string, which leads to defaults. SetDefaultValues also writes those defaults to
		/// PlayerPrefs.
		/// </summary>
		public GameSettings Load()
		{
			GameSettings result = new GameSettings();
			string settingsData = PlayerPrefs.GetString("GameSettings");
			if (!String.IsNullOrEmpty(settingsData))
			{
				result = JsonUtility.FromJson<GameSettings>(settingsData);
			}
			else
			{
				result.SetDefaultValues();
			}
			return result;
		}

		#endregion
	}
}
