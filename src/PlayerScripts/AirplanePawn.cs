/*
 * Holds the airplane's flags and values and drives a state machine over four serialized movement
 * states. Awake caches its components, clears the broken and fuel flags, gives each state this
 * pawn as context and then enters the state chosen in the inspector. Each FixedUpdate the current
 * state runs Reason, which may switch state through ChangeMovementState, and then Do runs on
 * whichever state is current. Child collision and fuel events set IsBroken or HasNoFuel and raise
 * IsBrokenEvent, and the states read those flags on their next Reason. Other code writes
 * EngineIsEnabled, ThrustersPower and the rest through the public setters.
 */
using UnityEngine;

namespace Dordevel.PlayerScripts
{
    /// <summary>
    /// Class for pawn
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class AirplanePawn : MonoBehaviour
    {
        #region Inspector variables

        [Header("Flag Statuses")]
        [SerializeField] private bool engineIsEnabled;
        [SerializeField] private bool chassisAreDown = true;
        [SerializeField] private bool isGrounded;
        [SerializeField] private bool isBroken;
        [SerializeField] private bool hasNoFuel;

        [Header("General settings")]
        [SerializeField] private EMovementStateID currentMovementStateId;
        [SerializeField] private float currentThrustersPower;
        [SerializeField] private float currentSpeedMovement;

        [Header("States settings")]
        [SerializeField] private FlyingMovementState flyingState;
        [SerializeField] private GlidingMovementState glidingState;
        [SerializeField] private GroundMovementState groundedState;
        [SerializeField] private MotionlessMovementState motionlessState;

        #endregion


        #region Events

        public event AirplaneActionEventHandler IsBrokenEvent; 
        #endregion

        #region Class variables

        private Rigidbody rigidbody;
        private HitBoxDetection hitBoxDetection;
        private FuelLevel fuelLevel;

        #endregion

        #region Properties

        public MovementStateBase CurrentMovementState { get; private set; }
        public bool EngineIsEnabled
        {
            get => engineIsEnabled;
            set => engineIsEnabled = value;
        }

        public bool ChassisAreDown
        {
            get => chassisAreDown;
            set => chassisAreDown = value;
        }

        public bool IsGrounded => isGrounded;

        public bool IsBroken
        {
            get => isBroken;
            set => isBroken = value;
        }

        public float ThrustersPower
        {
            get => currentThrustersPower;
            set => currentThrustersPower = value;
        }

        public float CurrentSpeed
        {
            get => currentSpeedMovement;
            set => currentSpeedMovement = value;
        }

        public bool HasNoFuel
        {
            get => hasNoFuel;
            set => hasNoFuel = value;
        }

        #endregion


        #region MonoBehaviour methods

        private void Awake()
        {
            Init();
        }

        private void FixedUpdate()
        {
            // Reason goes first, so after a switch, Do runs on the new state in the same step.
            CurrentMovementState?.Reason();
            CurrentMovementState?.Do();
        }

        /// <summary>
        /// Awake has cached hitBoxDetection and fuelLevel before this runs, so their events can be
        /// subscribed.
        /// </summary>
        private void OnEnable()
        {
            SubscribeEvents();
        }

        private void OnDisable()
        {
            UnsubscribeEvents();
        }

        /// <summary>
        /// Any contact that persists sets the flag, whatever it touches.
        /// </summary>
        private void OnCollisionStay(Collision collision)
        {
            isGrounded = true;
        }

        private void OnCollisionExit(Collision collision)
        {
            // Leaving any one collision clears the flag even if another contact remains, until the
            // next OnCollisionStay sets it again.
            isGrounded = false;
        }

        #endregion


        #region Class methods

        private void Init()
        {
            rigidbody = GetComponent<Rigidbody>();
            hitBoxDetection = GetComponent<HitBoxDetection>();
            fuelLevel = GetComponent<FuelLevel>();

            IsBroken = false;
            HasNoFuel = false;

            // States get their context and Rigidbody here, and this must happen before any state
            // is entered.
            flyingState.Init(this);
            glidingState.Init(this);
            groundedState.Init(this);
            motionlessState.Init(this);

            // CurrentMovementState is still null, so the early return below is skipped even when
            // the id already matches.
            ChangeMovementState(currentMovementStateId);
        }

        /// <summary>
        /// Mathod stoping movement and set zero angular velocity
        /// </summary>
        public virtual void StopMoving()
        {
            if (rigidbody != null)
            {
                rigidbody.velocity = Vector3.zero;
                rigidbody.angularVelocity = Vector3.zero;
            }
        }

        /// <summary>
        /// Method for change current movement state
        /// </summary>
        public void ChangeMovementState(EMovementStateID newMovementStateID)
        {
            // Re-selecting the current state does nothing, so its leave and enter hooks do not
            // repeat.
            if (currentMovementStateId == newMovementStateID && CurrentMovementState != null)
            {
                return;
            }

            CurrentMovementState?.DoBeforeLeaving();

            switch (newMovementStateID)
            {
                case EMovementStateID.Flying:
                    CurrentMovementState = flyingState;
                    break;
                case EMovementStateID.Grounded:
                    CurrentMovementState = groundedState;
                    break;
                case EMovementStateID.Gliding:
                    CurrentMovementState = glidingState;
                    break;
                // Every id not listed above, Motionless included, maps to the motionless state.
                default:
                    CurrentMovementState = motionlessState;
                    break;
            }

            // The stored id comes from the chosen state, so an unlisted id is saved as that
            // state's own id.
            currentMovementStateId = CurrentMovementState.StateId;
            CurrentMovementState?.DoBeforeEntering();
        }

        /// <summary>
        /// Function to subscribe events from child components
        /// </summary>
        private void SubscribeEvents()
        {
            if (hitBoxDetection != null)
            {
                hitBoxDetection.CollisionEnterEvent +=
                    ChildCollisionDetected;
            }

            if (fuelLevel != null)
            {
                fuelLevel.FuelLevelChanged +=
                    FuelLevelChanged;
            }
        }

        /// <summary>
        /// Function to unsubscribe events from child components
        /// </summary>
        private void UnsubscribeEvents()
        {
            if (hitBoxDetection != null)
            {
                hitBoxDetection.CollisionEnterEvent -=
                    ChildCollisionDetected;
            }

            if (fuelLevel != null)
            {
                fuelLevel.FuelLevelChanged -=
                    FuelLevelChanged;
            }
        }

        /// <summary>
        /// Method for processing fuel level value has changed event
        /// </summary>
        /// <param name="sender">Object who called event</param>
        /// <param name="currentValue">current fuel level value</param>
        private void FuelLevelChanged(object sender, float currentValue)
        {
            // Only a level at or below zero goes on.
            if (currentValue > 0.0f)
            {
                return;
            }

            // The event fires once per run-out, and HasNoFuel is cleared only in Init.
            if (!HasNoFuel)
            {
                HasNoFuel = true;
                IsBrokenEvent?.Invoke(this);
            }
        }

        /// <summary>
        /// Method for processing child collision enter event 
        /// </summary>
        /// <param name="sender">Object who called event</param>
        private void ChildCollisionDetected(object sender)
        {
            // No guard here, so each child collision raises the event again.
            IsBroken = true;
            IsBrokenEvent?.Invoke(this);
        }
        /// <summary>
        /// A true argument makes the body kinematic, which turns physics off.
        /// </summary>
        public void DisableRigidbody(bool isDisabled)
        {
            if (rigidbody != null)
            {
                rigidbody.isKinematic = isDisabled;
            }
        }

        #endregion
    }
}
