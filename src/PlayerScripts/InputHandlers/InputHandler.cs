/*
 * Base class for input sources. Every frame Update calls ReadAxis and then ReadPressedButtons,
 * which subclasses use to fill the protected axis fields and button flags. The public getters
 * expose the latest values.
 */
using UnityEngine;

namespace Dordevel.PlayerScripts.InputHandlers
{
    public abstract class InputHandler : MonoBehaviour
    {
        #region Inspector variables

        [Header("Axis Values")][SerializeField] protected Vector2 axisRight;
        [SerializeField] protected float axisLeftHorizontal;
        [SerializeField] protected float axisLeftVertical;

        #endregion

        #region Properties

        public Vector2 GetRollAndPitchAxisValues => axisRight;
        /// <summary>
        /// Thrust comes from the left vertical axis and yaw from the left horizontal axis.
        /// </summary>
        public float GetThrustAxisValue => axisLeftVertical;
        public float GetYawAxisValue => axisLeftHorizontal;

        public bool ChassisButtonClicked { get; protected set; }
        public bool EngineButtonClicked { get; protected set; }

        #endregion

        #region Class methods

        protected abstract void ReadAxis();
        protected abstract void ReadPressedButtons();

        protected virtual void Update()
        {
            ReadAxis();
            ReadPressedButtons();
        }

        #endregion
    }
}
