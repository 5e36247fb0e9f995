/*
 * Shared base for movement states. It holds tuning values and the pawn's Rigidbody, fetched in
 * Init, along with the thrust easing and yaw step that subclasses reuse. Init must run before Move
 * or Rotate, because both use context and rigidbody.
 */
using UnityEngine;

namespace Dordevel.PlayerScripts
{
    public abstract class MovementStateBase : StateBase
    {
        [Header("General movement settings")]
        [SerializeField] protected float maxSpeed = 1.0f;

        [Header("General rotation settings")] 
        [SerializeField] protected float maxYawValue = 0.5f;
        
        [Header("Thruster settings")]
        [SerializeField] protected float thrusterLerpStep = 0.001f;

        protected float speedMovementMultiply = 1.0f;
        protected float rotationSensitivity = 1.0f;

        protected float currentYawValue;
        protected Rigidbody rigidbody;

        public abstract void Rotate(Vector3 rotationValues);
        
        #region Properties
        public EMovementStateID StateId { get; protected set; }
        /// <summary>
        /// For example, maxSpeed 1 with a profile multiplier of 2 gives 2.
        /// </summary>
        public float MaxSpeed => maxSpeed * speedMovementMultiply;
        #endregion
        
        /// <summary>
        /// Empty overrides replace StateBase's logging.
        /// </summary>
        public override void DoBeforeEntering()
        {
        }

        public override void DoBeforeLeaving()
        {
        }

        public override void Init(AirplanePawn aContext)
        {
            base.Init(aContext);
            rigidbody = context.GetComponent<Rigidbody>();
        }

        public virtual void Move(float aThrustValue)
        {
            //to handle animation curves
            if (!context.EngineIsEnabled)
            {
                aThrustValue = 0.0f;
            }
            // Closes a fixed fraction of the gap per call, not scaled by time: from 0 toward 1
            // with step 0.001, one call gives 0.001.
            context.ThrustersPower = Mathf.Lerp(context.ThrustersPower, aThrustValue, thrusterLerpStep);
        }
        
        protected virtual void YawRotation(float aValue)
        {
            if (aValue == 0.0f)
            {
                return;
            }
            
            // With value 1, sensitivity 1 and max 0.5, each call turns 0.5 degrees about the local
            // up axis.
            currentYawValue = Mathf.Clamp(aValue * rotationSensitivity, -maxYawValue, maxYawValue);
            context.transform.Rotate(Vector3.up, currentYawValue);
        }
    }
}
