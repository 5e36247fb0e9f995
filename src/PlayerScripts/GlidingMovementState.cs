using System;
using UnityEngine;

namespace Dordevel.PlayerScripts
{
    /// <summary>
    /// State for static gliding
    /// This is converted flying state without thrust and rotation
    /// </summary>
    [Serializable]
    public class GlidingMovementState : FlyingMovementState
    {
        [Header("General movement settings")]
        [SerializeField] private float minThrustValueToStartClimbing = 0.8f;

        public override void Init(AirplanePawn aContext)
        {
            base.Init(aContext);
            StateId = EMovementStateID.Gliding;
        }

        /// <summary>
        /// Reasoning about the current state
        /// </summary>
        public override void Reason()
        {
            base.Reason();

            // The Flying check below runs after this, so with power at threshold a grounded glider
            // goes straight back to Flying.
            if (context.IsGrounded)
            {
                context.ChangeMovementState(EMovementStateID.Grounded);
            }
            
            if (context.EngineIsEnabled && !context.HasNoFuel && context.ThrustersPower >= minThrustValueToStartClimbing)
            {
                context.ChangeMovementState(EMovementStateID.Flying);
            }
        }

        /// <summary>
        /// Mathod to move stead in a straight line
        /// </summary>
        public override void Move(float aThrustValue)
        {
            //to handle animation curves
            if (!context.EngineIsEnabled)
            {
                aThrustValue = 0.0f;
            }
            // Same thrust smoothing as the base Move, written out because base.Move here is the
            // flying override.
            context.ThrustersPower = Mathf.Lerp(context.ThrustersPower, aThrustValue, thrusterLerpStep);

            if (context.EngineIsEnabled)
            {
                forwardForceVector = context.transform.forward * maxSpeed * context.ThrustersPower;
                // Only the gap to that speed along the nose is added, so the speed holds there.
                rigidbody.AddForce(forwardForceVector - context.transform.forward * Vector3.Dot(rigidbody.velocity, context.transform.forward), ForceMode.VelocityChange);
            }
            
            // Lift scales with thrust power; at 0.5 only half of gravity is cancelled, so the
            // plane sinks.
            upForceVector = Vector3.up * Mathf.Abs(Physics.gravity.y) * rigidbody.mass * context.ThrustersPower;
            rigidbody.AddForce(upForceVector, ForceMode.Force);
        }
    }
}
