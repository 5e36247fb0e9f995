using UnityEngine;
using Dordevel.InGameEnvironments;
using Dordevel.LevelManagment;
using Dordevel.PlayerScripts;

namespace Dordevel
{
	/// <summary>
	/// Lives on the object that carries AcceptAnalytics and is kept across scene loads. Knows the
	/// pawn of the loaded scene, starts the analytics session and ends the level: with stars when
	/// no checkpoint is left, failed when the pawn breaks.
	/// </summary>
	public class GameInstance : Singleton<GameInstance>
	{
		#region Class variables

		private const int MaxStarsCount = 3;

		private AirplanePawn airplanePawn;
		private CheckpointManager checkpointManager;

		#endregion

		#region Properties

		/// <summary>
		/// Looked up when unknown, because scene objects read it in their Awake and OnEnable,
		/// before OnLevelWasLoaded runs here.
		/// </summary>
		public AirplanePawn AirplanePawn
		{
			get
			{
				if (airplanePawn == null)
				{
					airplanePawn = FindObjectOfType<AirplanePawn>();
				}
				return airplanePawn;
			}
		}

		public bool IsCurrentLevelIsPlayable => AirplanePawn != null;

		#endregion

		#region MonoBehaviour methods

		protected override void Awake()
		{
			base.Awake();
			if (Instance != this)
			{
				return;
			}
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// The first scene gets no OnLevelWasLoaded, so its level objects are found here.
		/// </summary>
		private void Start()
		{
			if (Instance != this)
			{
				return;
			}
			AcceptAnalytics.Instance.SessionStart();
			FindLevelObjects();
		}

		private void OnLevelWasLoaded(int level)
		{
			if (Instance != this)
			{
				return;
			}
			FindLevelObjects();
		}

		#endregion

		#region Class methods

		/// <summary>
		/// Handlers are removed before being added, so a scene seen twice subscribes once.
		/// </summary>
		private void FindLevelObjects()
		{
			airplanePawn = FindObjectOfType<AirplanePawn>();
			if (airplanePawn != null)
			{
				airplanePawn.IsBrokenEvent -= AirplaneIsBroken;
				airplanePawn.IsBrokenEvent += AirplaneIsBroken;
			}

			checkpointManager = FindObjectOfType<CheckpointManager>();
			if (checkpointManager != null)
			{
				checkpointManager.CheckpointPassed -= CheckpointHandled;
				checkpointManager.CheckpointPassed += CheckpointHandled;
				checkpointManager.CheckpointMissed -= CheckpointHandled;
				checkpointManager.CheckpointMissed += CheckpointHandled;
			}
		}

		private void CheckpointHandled(object aSender)
		{
			if (!checkpointManager.IsAllCheckpointsArePassed)
			{
				return;
			}

			// Example: 7 of 10 passed gives 2.1, so 2 stars.
			int starsCount = Mathf.RoundToInt(checkpointManager.TotalPointsDoneInPercentage * MaxStarsCount);

			// A scene started without level selection has no current level to keep stars for.
			PlayableLevelParameters levelParameters = Singleton<GameState>.Instance != null ? Singleton<GameState>.Instance.CurrentLevelParameters : null;
			if (levelParameters != null)
			{
				Singleton<PlayerProfile>.Instance.SetEarnedStarsOnLevel(levelParameters.ID, starsCount);
			}

			AcceptAnalytics.Instance.LevelFinishedSuccessfully(starsCount);
		}

		private void AirplaneIsBroken(object aSender)
		{
			AcceptAnalytics.Instance.LevelFinishedFailed(airplanePawn.HasNoFuel ? EGameoverReason.NoFuel : EGameoverReason.Crash);
		}

		#endregion
	}
}
