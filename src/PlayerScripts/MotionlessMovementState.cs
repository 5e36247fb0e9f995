/*
 * Used as the state with no control. Move and Rotate do nothing and Reason never switches, so the
 * pawn stays here until ChangeMovementState is called from elsewhere.
 */
using System;
using UnityEngine;

namespace Dordevel.PlayerScripts
{
    [Serializable]
    public class MotionlessMovementState : MovementStateBase
    {
        public override void Init(AirplanePawn aContext)
        {
            base.Init(aContext);
            StateId = EMovementStateID.Motionless;
        }

        public override void Reason()
        {
            base.Reason();
        }

        public override void Move(float aThrustValue)
        {
            //lose pawn control by unknown reason
        }

        public override void Rotate(Vector3 rotationValues)
        {
            //lose pawn control by unknown reason
        }
    }

}
