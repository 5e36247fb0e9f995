/*
 * Runs a course of child checkpoints one at a time. The first unpassed checkpoint in list order is
 * the active CurrentCheckpoint. Start finds the airplane and calls Init, which rebuilds the list
 * from child Checkpoint components, numbers them, subscribes to their trigger events and hides
 * them; after an optional delay the first one is shown. Entering a checkpoint leads to
 * MarkAsPassed, and Update leads to MarkAsMissed when the IsTargetTransformBehind check on the
 * airplane returns false. Both paths set the checkpoint's Passed flag, hide it, select the next
 * one and raise an event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dordevel.InGameEnvironments
{
    public class CheckpointManager : Singleton<CheckpointManager>
    {
        #region Inspector variables

        [Header("General settings")] 
        [SerializeField] private int passedPoints;
        [SerializeField] private int missedPoints;
        
        [Header("Delay start")]
        [SerializeField] private bool delayStartEnabled = true;
        [SerializeField] private int delayStart = 2;
        
        [Header("Randomizer")]
        [SerializeField] private CheckpointPathGenerator pathGenerator;
        [SerializeField] private bool useRandomGenerator;
        [SerializeField] private int randomPointsCount = 10;
        [SerializeField] private int randomPointsToClimb = 4;

        [Header("Others")] 
        [SerializeField] private List<Checkpoint> checkpointList;
        private Transform airplaneTransform;
        private Coroutine delayStartCoroutine;
        private CheckpointSwapper checkpointSwapper;
        private bool currentCheckpointMissed;
        #endregion

        #region Properties
        
        public event CheckpointActionEventHandler CheckpointPassed;
        public event CheckpointActionEventHandler CheckpointMissed;
        /// <summary>
        /// MarkAsMissed also sets Passed, so this counts every resolved checkpoint, while
        /// passedPoints counts only real passes.
        /// </summary>
        public int TotalPointsDone => checkpointList.Count(x => x.Passed);
        /// <summary>
        /// A fraction and not a percent: 3 passed of 10 gives 0.3. With an empty list this is 0f/0,
        /// which is NaN.
        /// </summary>
        public float TotalPointsDoneInPercentage => (float)passedPoints / TotalPointsCount;
        public int TotalPointsCount => checkpointList.Count;
        public List<Checkpoint> AllCheckpointList => checkpointList;
        /// <summary>
        /// Builds a new list on every read.
        /// </summary>
        public List<Checkpoint> RemainingCheckpointList => checkpointList.Where(x => !x.Passed).ToList();
        public int CheckpointsLeft => checkpointList.Count(x => !x.Passed);
        public bool IsAllCheckpointsArePassed => CheckpointsLeft == 0;
        public GameObject CurrentCheckpoint { get; private set; }
        
        #endregion
        
        /// <summary>
        /// Runs in the editor and refills the list from child checkpoints, taking the generator
        /// from this object if none is assigned.
        /// </summary>
        private void OnValidate()
        {
            checkpointList = GetComponentsInChildren<Checkpoint>().ToList();

            if (pathGenerator == null)
            {
                pathGenerator = GetComponent<CheckpointPathGenerator>();
            }
        }
        
        #region MonoBehaviour methods
        
        private void Awake()
        {
            checkpointSwapper = GetComponent<CheckpointSwapper>();
            if (useRandomGenerator)
            {
                // If no generator is assigned, the list becomes null here.
                checkpointList = pathGenerator?.GetRandomPathWithClimbing(randomPointsToClimb, randomPointsCount);
            }
            
            if (checkpointSwapper != null && PlayerProfile.Instance != null)
            {
                checkpointSwapper.SwapCheckpoints(PlayerProfile.Instance.CurrentSettings.CheckpointType);
            }
        }
            
        private void Start()
        {
            if (GameInstance.Instance != null && GameInstance.Instance.AirplanePawn != null)
            {
                airplaneTransform = GameInstance.Instance.AirplanePawn.transform;
            }
            Init();
        }
        
        /// <summary>
        /// Does nothing until a checkpoint has been selected and an airplane was found.
        /// </summary>
        private void Update()
        {
            if (CurrentCheckpoint == null || airplaneTransform == null)
            {
                return;
            }

            currentCheckpointMissed = 
                !CurrentCheckpoint.transform.IsTargetTransformBehind(airplaneTransform);
            
            if (currentCheckpointMissed)
            {
                MarkAsMissed(CurrentCheckpoint);
            }
        }

        /// <summary>
        /// Removes the handlers that Init added, so destroyed checkpoints do not call back into
        /// this manager.
        /// </summary>
        private void OnDestroy()
        {

            foreach (Checkpoint checkpoint in checkpointList)
            {
                checkpoint.OnTriggerEnterEvent -= MarkAsPassed;
            }
        }
        #endregion

        #region Class methods

        private void Init()
        {
            checkpointList = GetComponentsInChildren<Checkpoint>().ToList();
            // With no children, nothing is numbered or delayed and CurrentCheckpoint stays null,
            // so Update does nothing.
            if (checkpointList.Count == 0)
            {
                return;
            }

            // Ids follow child order starting at 0, so the third child gets id 2.
            int id = 0;
            foreach (Checkpoint checkpoint in checkpointList)
            {
                checkpoint.Init(id);
                checkpoint.OnTriggerEnterEvent += MarkAsPassed;
                // Hidden until SelectNextCheckpoint shows it.
                checkpoint.gameObject.SetActive(false);
                id++;
            }

            passedPoints = 0;
            missedPoints = 0;
            
            GetComponent<CheckpointTunnels>()?.InstanceTriggers();

            // With the delay off, Init selects nothing, and every checkpoint stays hidden until
            // SelectNextCheckpoint or MoveToPlayerPosition is called.
            if (delayStartEnabled)
            {
                // Stops an earlier delay so that a repeated Init does not run two at once.
                if (delayStartCoroutine != null)
                {
                    StopCoroutine(delayStartCoroutine);
                }
                delayStartCoroutine = StartCoroutine(DelayStart(delayStart));
            }
        }

        /// <summary>
        /// Takes object to fit the event handler type. An argument that is not a Checkpoint makes
        /// the cast throw, and null returns early.
        /// </summary>
        public void MarkAsPassed(object thatCheckpoint)
        {
            Checkpoint checkpoint = (Checkpoint)thatCheckpoint;

            if (checkpoint == null)
            {
                return;
            }

            passedPoints++;
            checkpoint.MarkAsPassed(true);
            checkpoint.gameObject.SetActive(false);
            // Must run before SelectNextCheckpoint: earlier checkpoints that are still active are
            // flagged first, so the selection skips them.
            DisableMissedCheckpoints(checkpoint);

            SelectNextCheckpoint();

            AcceptAnalytics.Instance.CheckpointPassed(checkpoint, TotalPointsCount);
            CheckpointPassed?.Invoke(this);
        }

        public void MarkAsMissed(GameObject thatGameObject)
        {
            Checkpoint checkpoint = thatGameObject.GetComponent<Checkpoint>();
            if (checkpoint == null)
            {
                return;
            }

            missedPoints++;
            checkpoint.MarkAsPassed(true);
            checkpoint.gameObject.SetActive(false);

            SelectNextCheckpoint();
            CheckpointMissed?.Invoke(this);
        }

        /// <summary>
        /// Method for selecting current target checkpoint
        /// </summary>
        public void SelectNextCheckpoint()
        {
            // Returns null once every checkpoint is flagged, which clears CurrentCheckpoint and
            // stops the checks in Update.
            Checkpoint checkpoint = GetNextCheckpoint();
            if (checkpoint != null)
            {
                CurrentCheckpoint = checkpoint.gameObject;
            }
            else
            {
                CurrentCheckpoint = null;
            }
            
            CurrentCheckpoint?.SetActive(true);
        }

        /// <summary>
        /// Method for getting first available checkpoint
        /// </summary>
        /// <returns>not yet passed checkpoint object</returns>
        private Checkpoint GetNextCheckpoint()
        {
            return checkpointList.FirstOrDefault(x => !x.Passed);
        }
        
        /// <summary>
        /// Walks the list in order up to the given checkpoint. Each earlier checkpoint that is
        /// still active counts as missed and is flagged and hidden. For a list A, B, C with A
        /// active and B entered, missedPoints rises by 1 and A is hidden. If the checkpoint is not
        /// in the list, every active checkpoint is treated this way.
        /// </summary>
        private void DisableMissedCheckpoints(Checkpoint currentCheckpoint)
        {
            foreach (Checkpoint checkpoint in checkpointList)
            {
                if (checkpoint == currentCheckpoint)
                {
                    return;
                }
                
                if (checkpoint.gameObject.activeSelf)
                {
                    missedPoints++;
                    checkpoint.MarkAsPassed(true);
                    checkpoint.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows the next checkpoint, then moves this object, and with it the child checkpoints, to
        /// the airplane, facing the airplane's forward.
        /// </summary>
        public void MoveToPlayerPosition()
        {
            SelectNextCheckpoint();
            Transform playerAirplaneTransform = GameInstance.Instance.AirplanePawn.transform;
            transform.position = playerAirplaneTransform.position;
            transform.rotation = Quaternion.LookRotation(playerAirplaneTransform.forward, 
                Vector3.up);
            // Rebuilds the angles as (old z, old y, 0), so (10, 90, 5) becomes (5, 90, 0), keeping
            // the yaw.
            transform.eulerAngles = transform.eulerAngles.y * Vector3.up +
                                    transform.eulerAngles.z * Vector3.right;
        }

        private void SetCheckpointsActive(bool isActive)
        {
            foreach (Checkpoint checkpoint in AllCheckpointList)
            {
                checkpoint.gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// Hides all checkpoints, waits the given seconds in scaled game time, then shows the first
        /// unpassed one.
        /// </summary>
        private IEnumerator DelayStart(int aDelayValue)
        {
            SetCheckpointsActive(false);
            yield return new WaitForSeconds(aDelayValue);
            SelectNextCheckpoint();
        }
        #endregion
    }
}
