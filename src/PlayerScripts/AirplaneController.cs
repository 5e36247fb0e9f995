/*
 * Each frame, passes the input handler's state to the airplane pawn: chassis and engine toggles,
 * thrust for movement, and a rotation vector built from the stick axes with optional per-axis
 * inversion. Update runs these in the order read, move, rotate, and skips all of them while
 * listening is off. The handler can be swapped at runtime. Pitch inversion comes from the player's
 * settings when a profile exists.
 */
using UnityEngine;
using Dordevel.PlayerScripts.InputHandlers;

namespace Dordevel.PlayerScripts
{/// <summary>
 /// Контролер, связующий действия с пользовательского ввода с позицией пилота (AirplanePawn) 
 /// </summary>
    [RequireComponent(typeof(InputHandler), typeof(AirplanePawn))]
    public class AirplaneController : MonoBehaviour
    {
        [Header("General Settings")]
        [SerializeField] private bool isListening = true;
        [SerializeField] protected InputHandler currentInputHandler;
        [SerializeField] private bool inversePitch;
        [SerializeField] private bool inverseYaw;
        [SerializeField] private bool inverseRoll = true;
        [Header("Others")]
        protected Rigidbody rigidbody;
        protected BoxCollider collider;
        protected TouchScreenInputHandler mobileInputHandler;

        private Vector3 rotationValues;
        private AirplanePawn playerPawn;
        private GameSettings gameSettings;

        #region Properties

        public InputHandler CurrentInputHandler => currentInputHandler;
        /// <summary>
        /// True while the roll-and-pitch stick is off centre; false when no handler is set.
        /// </summary>
        public bool RotationIsActive => CurrentInputHandler && CurrentInputHandler.GetRollAndPitchAxisValues != Vector2.zero;

        #endregion

        #region Unity Methods

        private void Awake()
        {
            rigidbody = GetComponent<Rigidbody>();
            collider = GetComponent<BoxCollider>();
            playerPawn = GetComponent<AirplanePawn>();
            // Replaces whatever handler was assigned in the inspector with the touch screen
            // handler on this object.
            currentInputHandler = GetComponent<TouchScreenInputHandler>();
        }
        private void Start()
        {
            if (Singleton<PlayerProfile>.Instance != null)
            {
                gameSettings = Singleton<PlayerProfile>.Instance.CurrentSettings;
                // Overrides the inspector value of inversePitch. Yaw and roll keep their inspector
                // settings.
                inversePitch = gameSettings.VerticalInversionOnRightJoystick;
            }
        }
        private void Update()
        {
            if (!isListening)
            {
                return;
            }
            ReadPlayerActions();
            MovePawn();
            RotatePawn();
        }

        #endregion

        #region methods

        protected virtual void ReadPlayerActions()
        {
            // Writes only on a change, so the pawn's setters run once per toggle rather than every
            // frame.
            if (currentInputHandler.ChassisButtonClicked != playerPawn.ChassisAreDown)
            {
                playerPawn.ChassisAreDown = currentInputHandler.ChassisButtonClicked;
            }
            if (currentInputHandler.EngineButtonClicked != playerPawn.EngineIsEnabled)
            {
                playerPawn.EngineIsEnabled = currentInputHandler.EngineButtonClicked;
            }
        }

        protected virtual void MovePawn()
        {
            // The pawn's current movement state decides how the thrust value is applied.
            playerPawn.CurrentMovementState.Move(currentInputHandler.GetThrustAxisValue);
        }

        protected void RotatePawn()
        {
            // Stick y becomes pitch (x), the yaw axis becomes y, and stick x becomes roll (z).
            // Example: stick (0.5, -0.2) with yaw 0.1 gives (-0.2, 0.1, 0.5), and with only the
            // default roll inversion it gives (-0.2, 0.1, -0.5).
            rotationValues = new Vector3(currentInputHandler.GetRollAndPitchAxisValues.y, currentInputHandler.GetYawAxisValue, currentInputHandler.GetRollAndPitchAxisValues.x);
            if (inversePitch)
            {
                rotationValues.x = -rotationValues.x;
            }
            if (inverseYaw)
            {
                rotationValues.y = -rotationValues.y;
            }
            if (inverseRoll)
            {
                rotationValues.z = -rotationValues.z;
            }

            playerPawn.CurrentMovementState.Rotate(rotationValues);
        }

        #endregion

        #region public methods

        public void SetCurrentControlHandler(InputHandler aNewHandler)
        {
            // Logs only on an actual change. Assigning the same handler again changes nothing.
            if (currentInputHandler != aNewHandler)
            {
                Debug.Log("Handler changed");
            }

            currentInputHandler = aNewHandler;
        }
        public void Enabled(bool value)
        {
            isListening = value;
        }
        #endregion


    }

}
