/*
 * Handles powered flight. Each Move eases ThrustersPower and CurrentSpeed toward their targets,
 * pushes up with a force equal to the body's weight and sets the velocity along the nose. Reason
 * drops to gliding when the engine is off, the fuel is gone or thrust is low, and then to
 * motionless if the plane is broken; the broken check runs second, so it wins when both apply.
 * Rotate eases toward clamped roll and pitch targets and adds yaw only for strong input. Entering
 * the state loads the speed multiplier and sensitivity from the profile.
 */
using System;
using UnityEngine;

namespace Dordevel.PlayerScripts
{
    [Serializable]
    public class FlyingMovementState : MovementStateBase
    {
        [Header("Movement settings:")]
        [SerializeField] private float maxFlightHeight = 800.0f;
        [SerializeField] private float minThrustValueToStartGliding = 0.8f;

        [Header("Rotation settings")]
        [SerializeField] private float maxRollValue = 15.0f;
        [SerializeField] private float maxPitchValue = 15.0f;

        [Header("Debug forces:")]
        [SerializeField] protected Vector3 upForceVector;
        [SerializeField] protected Vector3 forwardForceVector;

        private float currentRollValue;
        private float currentPitchValue;

        public override void Init(AirplanePawn aContext)
        {
            base.Init(aContext);
            StateId = EMovementStateID.Flying;
        }

        public override void DoBeforeEntering()
        {
            if (PlayerProfile.Instance != null)
            {
                speedMovementMultiply = PlayerProfile.Instance.CurrentSettings.SpeedMultiply;
                rotationSensitivity = PlayerProfile.Instance.CurrentSettings.RightJoystickSensitivity;
            }
        }
        
        public override void Reason()
        {
            base.Reason();
            if (!context.EngineIsEnabled
                || context.HasNoFuel
                || context.ThrustersPower < minThrustValueToStartGliding)
            {
                context.ChangeMovementState(EMovementStateID.Gliding);
            }
            
            if (context.IsBroken)
            {
                context.ChangeMovementState(EMovementStateID.Motionless);
            }
        }

        public override void Move(float aThrustValue)
        {
            base.Move(aThrustValue);

            // we use CurrentSpeed variable to enable animation for more smooth changing of speed
            context.CurrentSpeed = Mathf.Lerp(context.CurrentSpeed, maxSpeed * context.ThrustersPower, Time.deltaTime);

            // For mass 1000 and gravity -9.81 this gives 9810 N upward, which cancels the body's
            // weight.
            upForceVector = Vector3.up * Mathf.Abs(Physics.gravity.y) * rigidbody.mass;
            forwardForceVector = context.transform.forward * context.CurrentSpeed * speedMovementMultiply;

            rigidbody.AddForce(upForceVector, ForceMode.Force);

            // With zero speed the velocity is left to physics and not set to zero.
            if (forwardForceVector.magnitude > 0)
            {
                // Velocity is replaced outright by the nose direction times speed, so any climb or
                // descent comes from the pitch.
                rigidbody.velocity = forwardForceVector;
            }
        }

        public override void Rotate(Vector3 rotationValues)
        {
            RollAndPitchRotation(rotationValues);

            // The z input drives both roll and yaw, and yaw starts only past 0.3 either way.
            if (Mathf.Abs(rotationValues.z) > 0.3f)
            {
                YawRotation(rotationValues.z);
            }
        }

        protected void RollAndPitchRotation(Vector3 inDirection)
        {
            // Above the height limit while climbing, the pitch input is flipped.
            if (context.transform.position.y >= maxFlightHeight
                && rigidbody.velocity.y > 0)
            {
                //invert pitch for impossibility of altitude gain
                inDirection.x = -inDirection.x;
            }

            // With input 0.5, max 15 and sensitivity 1 the roll is 7.5 degrees; with sensitivity 4
            // the 30 is clamped to 15.
            currentRollValue = Mathf.Clamp(inDirection.z * maxRollValue * rotationSensitivity, -maxRollValue, maxRollValue);
            currentPitchValue = Mathf.Clamp(inDirection.x * maxPitchValue * rotationSensitivity, -maxPitchValue, maxPitchValue);

            // The target keeps the current yaw and negates roll, and the Lerp closes a deltaTime
            // fraction of the gap each call.
            Quaternion rotation = Quaternion.Euler(new Vector3(currentPitchValue, context.transform.localEulerAngles.y, -currentRollValue));
            context.transform.rotation = Quaternion.Lerp(context.transform.rotation, rotation, Time.deltaTime);
        } 
    }
}
