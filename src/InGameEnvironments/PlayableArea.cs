/*
 * Awake turns the box into a trigger. When the tagged object leaves it, the area raises
 * PlayerOutOfArea and restarts a one-second countdown coroutine. Entering again while flagged out,
 * or a respawn at zero, runs ReturnToArea, which stops the countdown and raises
 * PlayerReturnToArea. Two fields carry the state between these steps: isPlayerOutOfArea and the
 * handle of the running countdown.
 */
using System.Collections;
using UnityEngine;
using Dordevel.PlayerScripts;
using Dordevel.Utility;

namespace Dordevel.InGameEnvironments
{
    /// <summary>
    /// Trigger volume the player must stay in. Leaving it starts a countdown; at zero the settings'
    /// OutOfPlayableAreaHandler decides between a respawn near the current checkpoint and a failed
    /// level.
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class PlayableArea : MonoBehaviour
    {
        #region Inspector variables

        [Header("General settings")]
        [SerializeField] private float secondsToReturn = 5.0f;
        [SerializeField, TagSelector] private string targetObjectWithTag = "Player";

        [Header("Respawn settings")]
        [Tooltip("Distance before the checkpoint, so the pawn flies through it again")]
        [SerializeField] private float respawnDistanceToCheckpoint = 20.0f;

        [Header("Debug")]
        [SerializeField] private bool isPlayerOutOfArea;

        #endregion

        #region Events

        public event PlayableAreaEventHandler PlayerOutOfArea;
        public event PlayableAreaEventHandler PlayerReturnToArea;
        public event CountdownEventHandler CountdownUpdate;

        #endregion

        #region Class variables

        /// <summary>
        /// Non-null only while a countdown runs. A second exit replaces the countdown instead of
        /// starting another, and a return can stop it.
        /// </summary>
        private Coroutine countdownCoroutine;

        #endregion

        #region Properties

        public float SecondsToReturn => secondsToReturn;

        #endregion

        #region MonoBehaviour methods

        private void Awake()
        {
            GetComponent<BoxCollider>().isTrigger = true;
        }

        private void OnTriggerExit(Collider other)
        {
            // Other colliders leaving the volume are ignored.
            if (!other.CompareTag(targetObjectWithTag))
            {
                return;
            }

            isPlayerOutOfArea = true;
            PlayerOutOfArea?.Invoke(this);

            // Without this stop, two countdowns could both reach zero and both apply the outcome.
            if (countdownCoroutine != null)
            {
                StopCoroutine(countdownCoroutine);
            }
            countdownCoroutine = StartCoroutine(Countdown());
        }

        /// <summary>
        /// The pawn starts inside, and that first contact is not a return.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag(targetObjectWithTag) && isPlayerOutOfArea)
            {
                ReturnToArea();
            }
        }

        #endregion

        #region Class methods

        private void ReturnToArea()
        {
            isPlayerOutOfArea = false;
            if (countdownCoroutine != null)
            {
                StopCoroutine(countdownCoroutine);
                countdownCoroutine = null;
            }
            PlayerReturnToArea?.Invoke(this);
        }

        /// <summary>
        /// A secondsToReturn of zero or less skips the ticks and goes straight to the 0 update and
        /// the outcome.
        /// </summary>
        private IEnumerator Countdown()
        {
            // Example: 5 seconds gives 5, 4, 3, 2, 1 one second apart, then 0.
            for (int seconds = Mathf.RoundToInt(secondsToReturn); seconds > 0; seconds--)
            {
                CountdownUpdate?.Invoke(this, seconds);
                yield return new WaitForSeconds(1.0f);
            }
            // The final 0 tells listeners the countdown ended rather than stopped.
            CountdownUpdate?.Invoke(this, 0);
            // Cleared before the outcome runs, so the ReturnToArea called by a respawn does not
            // stop the coroutine that is still executing.
            countdownCoroutine = null;

            switch (PlayerProfile.Instance.CurrentSettings.OutOfPlayableAreaHandler)
            {
                case EOutOfPlayableArea.RespawnNearCheckpoint:
                    RespawnNearCheckpoint();
                    break;
                // Covers GameOver and any other value.
                default:
                    AcceptAnalytics.Instance.LevelFinishedFailed(EGameoverReason.OutOfArea);
                    break;
            }
        }

        private void RespawnNearCheckpoint()
        {
            GameObject checkpoint = CheckpointManager.Instance.CurrentCheckpoint;
            AirplanePawn airplanePawn = GameInstance.Instance.AirplanePawn;
            // Without a current checkpoint (none shown yet or all handled) there is nowhere to go.
            if (checkpoint == null)
            {
                return;
            }

            Transform checkpointTransform = checkpoint.transform;
            // Example: a checkpoint at (0, 50, 300) facing +z with the default 20 gives (0, 50,
            // 280), 20 units behind its front.
            airplanePawn.transform.position = checkpointTransform.position - checkpointTransform.forward * respawnDistanceToCheckpoint;
            // The pawn then points the way the checkpoint faces, toward it.
            airplanePawn.transform.rotation = Quaternion.LookRotation(checkpointTransform.forward);
            airplanePawn.StopMoving();
            Debug.LogFormat("Respawned near checkpoint {0}", checkpoint.name);

            // The checkpoints lie inside the area, so the pawn is back in it.
            ReturnToArea();
        }

        #endregion
    }
}
