/*
 * Sends gameplay analytics events to Amplitude and logs most of them to the Unity console. The
 * session-start event and the three level events are each guarded by a flag, so repeated calls are
 * ignored until the flag is cleared. Each scene load clears the level flags, and if the
 * GameInstance singleton reports the level as playable, it sends level_started at once. The
 * Amplitude client is set up only in SessionStart. Every level, checkpoint and tutorial event
 * carries the active scene name as "id".
 */
using System;
using System.Collections.Generic;
using Dordevel.InGameEnvironments;
using Dordevel.PlayerScripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Dordevel.IDChecker;

namespace Dordevel
{
	[RequireComponent(typeof(GameInstance))]
	public class AcceptAnalytics : Singleton<AcceptAnalytics>
	{
		/// <summary>
		/// Awake sets this to false and the first SessionStart sets it to true. Scene loads never
		/// reset it, so session_start is sent once per object lifetime.
		/// </summary>
		[Header("Debug Info:")] [SerializeField]
		private bool sessionStartAccepted;

		/// <summary>
		/// These three flags are cleared in OnLevelWasLoaded, which lets each level event fire once
		/// per loaded scene.
		/// </summary>
		[SerializeField] private bool levelStartedAccepted;
		[SerializeField] private bool levelFinishedSuccessfullyAccepted;
		[SerializeField] private bool levelFinishedFailedAccepted;

		/// <summary>
		/// Used only by SessionStart to initialise Amplitude with the token looked up by type.
		/// </summary>
		private readonly AnalyticsLoader analytics = new AnalyticsLoader();

		public bool LevelStartedAccepted
		{
			get { return levelStartedAccepted; }
		}

		public bool SessionStartAccepted
		{
			get { return sessionStartAccepted; }
		}

		/// <summary>
		/// Clears the session flag before base.Awake runs the Singleton setup.
		/// </summary>
		protected override void Awake()
		{
			sessionStartAccepted = false;
			base.Awake();
		}

		/// <summary>
		/// The flags must be cleared before LevelStarted is called, or its guard would still hold
		/// the previous scene's true value and skip the event.
		/// </summary>
		void OnLevelWasLoaded(int level)
		{
			levelStartedAccepted = false;
			levelFinishedSuccessfullyAccepted = false;
			levelFinishedFailedAccepted = false;

			if (Singleton<GameInstance>.Instance.IsCurrentLevelIsPlayable)
			{
				LevelStarted();
			}
		}

		#region analytics functional

		public void SessionStart()
		{
			// This reads the flag through the shared Instance rather than through this object's
			// field.
			if (AcceptAnalytics.Instance.SessionStartAccepted)
			{
				return;
			}

			analytics.InitAmplitude(DordevelIDChecker.GetTokenByType(TokenType.Amplitude));
		
			// Runs only on the first accepted call, so the stored session count rises by one per
			// session.
			PlayerProfile.Instance.UserProperties.IncrementSessionNumber();

			Amplitude.Instance.logEvent("session_start");
			Debug.LogFormat("session_started on level: {0}", SceneManager.GetActiveScene().name);

			sessionStartAccepted = true;
		}

		public void LevelStarted()
		{
			if (AcceptAnalytics.Instance.LevelStartedAccepted)
			{
				return;
			}

			Dictionary<string, object> eventParams = new Dictionary<string, object>();
			eventParams.Add("id", SceneManager.GetActiveScene().name);

			Amplitude.Instance.logEvent("level_started", eventParams);
			Debug.LogFormat("level_started: LevelName(id) = {0}", SceneManager.GetActiveScene().name);

			levelStartedAccepted = true;
		}

		/// <summary>
		/// LevelFinishedSuccessfully(3) sends {id: scene name, stars: 3}. A second call before the
		/// next scene load returns early.
		/// </summary>
		public void LevelFinishedSuccessfully(int aStarsCount)
		{
			if (levelFinishedSuccessfullyAccepted)
			{
				return;
			}

			Dictionary<string, object> eventParams = new Dictionary<string, object>();
			eventParams.Add("id", SceneManager.GetActiveScene().name);
			eventParams.Add("stars", aStarsCount);

			Amplitude.Instance.logEvent("level_finished", eventParams);
			Debug.LogFormat("level_finished: LevelName(id) = {0}, stars = {1}", SceneManager.GetActiveScene().name, aStarsCount);

			levelFinishedSuccessfullyAccepted = true;
		}

		/// <summary>
		/// The reason is sent as the enum member's name. This flag is separate from the success
		/// flag, so one level can report both outcomes.
		/// </summary>
		public void LevelFinishedFailed(EGameoverReason aReason)
		{
			if (levelFinishedFailedAccepted)
			{
				return;
			}

			Dictionary<string, object> eventParams = new Dictionary<string, object>();
			eventParams.Add("id", SceneManager.GetActiveScene().name);
			eventParams.Add("reason", aReason.ToString());

			Amplitude.Instance.logEvent("level_failed", eventParams);
			Debug.LogFormat("level_failed: LevelName(id) = {0}, reason = {1}", SceneManager.GetActiveScene().name, aReason);

			levelFinishedFailedAccepted = true;
		}

		/// <summary>
		/// These events have no guard, so every call sends one. The checkpoint ID is shifted by
		/// one, so ID 0 is reported as 1. "fps" is the reciprocal of the last frame time: a
		/// deltaTime of 0.02 s gives 50.
		/// </summary>
		public void CheckpointPassed(Checkpoint passedCheckpoint, int aTotalChekpoints)
		{
			Dictionary<string, object> eventParams = new Dictionary<string, object>();
			eventParams.Add("id", SceneManager.GetActiveScene().name);
			eventParams.Add("cid", passedCheckpoint.ID + 1);
			eventParams.Add("count", aTotalChekpoints);
			eventParams.Add("fps", 1.0f / Time.deltaTime);
			eventParams.Add("ctype", passedCheckpoint.Type.ToString());

			Amplitude.Instance.logEvent("level_checkpoint", eventParams);
		}

		/// <summary>
		/// No guard, so opening the same page twice sends two events.
		/// </summary>
		public void TutorialPageOpened(string aTutorialName, string aPageName)
		{
			Dictionary<string, object> eventParams = new Dictionary<string, object>();
			eventParams.Add("id", SceneManager.GetActiveScene().name);
			eventParams.Add("tutorialName", aTutorialName);
			eventParams.Add("tutorialPageName", aPageName);

			Amplitude.Instance.logEvent("tutorial_page_opened", eventParams);
		}

		public void TutorialPageCompleted(string aTutorialName, string aPageName)
		{
			Dictionary<string, object> eventParams = new Dictionary<string, object>();
			eventParams.Add("id", SceneManager.GetActiveScene().name);
			eventParams.Add("tutorialName", aTutorialName);
			eventParams.Add("tutorialPageName", aPageName);

			Amplitude.Instance.logEvent("tutorial_page_completed", eventParams);
		}

		/// <summary>
		/// Sends only the tutorial name with the scene id and no page name.
		/// </summary>
		public void TutorialCompleted(string aTutorialName)
		{
			Dictionary<string, object> eventParams = new Dictionary<string, object>();
			eventParams.Add("id", SceneManager.GetActiveScene().name);
			eventParams.Add("tutorialName", aTutorialName);

			Amplitude.Instance.logEvent("tutorial_completed", eventParams);
		}

		#endregion
	}
}
