/*
 * Handles rolling on the ground. Move eases CurrentSpeed toward maxSpeed and sets the horizontal
 * velocity along the nose, scaled by the axis value, while the vertical velocity comes from
 * physics. Rotate applies yaw only while the last axis value was positive. Reason moves to
 * Motionless when out of fuel or broken, and otherwise to Flying once the engine is on with enough
 * thrust.
 */
using System;
using UnityEngine;

namespace Dordevel.PlayerScripts
{
    [Serializable]
    public class GroundMovementState : MovementStateBase
    {
        [Header("General movement settings")] 
        [SerializeField] protected float minThrustValueToStartClimbing = 0.8f;
        
        // for deciding to change rotation while grounding movement
        [SerializeField] private float newVerticalAxisValue;


        private Vector3 newVelocity;
        
        public override void Init(AirplanePawn aContext)
        {
            base.Init(aContext);
            StateId = EMovementStateID.Grounded;
        }

        

        public override void Reason()
        {
            base.Reason();
            
            if (context.HasNoFuel || context.IsBroken)
            {
                context.ChangeMovementState(EMovementStateID.Motionless);
            }
            else if (context.EngineIsEnabled && context.ThrustersPower >= minThrustValueToStartClimbing)
            {
                context.ChangeMovementState(EMovementStateID.Flying);
            }
        }

        public override void Move(float axisValue)
        {
            // Stored so that Rotate, called separately, can see the last axis value.
            newVerticalAxisValue = axisValue;
            base.Move(axisValue);

            // we use CurrentSpeed variable to enable animation for more smooth changing of speed
            context.CurrentSpeed = Mathf.Lerp(context.CurrentSpeed, maxSpeed, Time.deltaTime);
            
            // A negative axis value moves the plane backward, and zero stops it.
            newVelocity = context.transform.forward * context.CurrentSpeed * axisValue;
            // Keeps the current vertical velocity so gravity still acts.
            newVelocity.y = rigidbody.velocity.y;
            rigidbody.velocity = newVelocity;
        }
        public override void Rotate(Vector3 rotationValues)
        {
            if (newVerticalAxisValue > 0.0f)
            {
                YawRotation(rotationValues.z);
            }
        }

       
    }
}
