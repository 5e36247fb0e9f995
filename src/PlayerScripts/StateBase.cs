/*
 * Defines the state lifecycle. Init stores the pawn as context, and the owner calls
 * DoBeforeEntering when switching in, Reason and Do each step, and DoBeforeLeaving when switching
 * out. The base enter and leave methods only log.
 */
using UnityEngine;

namespace Dordevel.PlayerScripts
{
    public abstract class StateBase
    {
        protected AirplanePawn context;
        public virtual void Init(AirplanePawn aContext)
        {
            context = aContext;
        }

        public virtual void DoBeforeEntering()
        {
            Debug.Log("State method: DoBeforeEntering()");
        }

        public virtual void Reason()
        {
        }

        public virtual void Do()
        {
        }

        public virtual void DoBeforeLeaving()
        {
            Debug.Log("State method: DoBeforeLeaving()");
        }
    }
}
