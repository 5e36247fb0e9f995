/*
 * Makes the camera follow a tagged object from above and behind it. Each LateUpdate it eases
 * toward an offset point and then, if lookAtTarget is set, turns to face the target. The target is
 * looked up once in Awake; without a target, the camera does not move.
 */
using UnityEngine;

namespace Dordevel.Utility
{
    public class CameraController : MonoBehaviour
    {
        [Header("Target settings")]
        [SerializeField, TagSelector] private string targetTag = "Player";
        [SerializeField] private float movingSpeed = 5;
        [SerializeField] private bool lookAtTarget = true;
        [Header("Offset settings")]
        [SerializeField] private float upwardOffset = 10;
        [SerializeField] private float forwardOffset = -8;

        private Transform targetTransform;
        private Vector3 targetPosition;

        #region UnityMethods

        private void Awake()
        {
            var targetGameObject = GameObject.FindGameObjectWithTag(targetTag);
            if (targetGameObject != null)
            {
                targetTransform = targetGameObject.transform;
            }
        }
        /// <summary>
        /// LateUpdate runs after the target has moved in its own Update, so the camera follows the
        /// position from this frame.
        /// </summary>
        private void LateUpdate()
        {
            UpdatePosition();
            UpdateRotation();
        }

        #endregion

        #region methods

        private void UpdatePosition()
        {
            if (targetTransform == null)
            {
                return;
            }

            // Example: a target at the origin facing +Z, with the default offsets, gives (0, 10,
            // -8). The point turns with the target's heading.
            targetPosition = targetTransform.position + Vector3.up * upwardOffset + targetTransform.forward * forwardOffset;
            // Uses the frame time, so the easing does not scale with frame rate; a factor above 1
            // overshoots because the lerp is unclamped.
            transform.position = Vector3.LerpUnclamped(transform.position, targetPosition, Time.deltaTime * movingSpeed);
        }
        private void UpdateRotation()
        {
            if (!lookAtTarget || targetTransform == null)
            {
                return;
            }
            // Runs after the position update, so the camera aims from where it is this frame.
            transform.LookAt(targetTransform.position);
        }

        #endregion

    }
}
