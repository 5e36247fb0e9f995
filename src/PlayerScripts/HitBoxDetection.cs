using UnityEngine;
using Dordevel.Utility;

namespace Dordevel.PlayerScripts
{
    /// <summary>
    /// Class component attached to child objects and needed to detect collision with other objects
    /// </summary>
    public class HitBoxDetection : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField, TagSelector] private string detectCollisionsWithTag;

        /// <summary>
        /// Event to notify parent object that a collision was detected 
        /// </summary>
        public event AirplaneActionEventHandler CollisionEnterEvent;


        #region Class methods

        /// <summary>
        /// When this object collide with another
        /// </summary>
        /// <param name="collision">collision information</param>
        private void OnCollisionEnter(Collision collision)
        {
            // Only the first contact point is used; thisCollider is the collider belonging to this
            // object, not the other one.
            Collider thisCollider = collision.contacts[0].thisCollider;
            GameObject childEquipment = thisCollider.gameObject;
            // Only colliders tagged with the configured tag react; other contacts are ignored.
            if (childEquipment == null || !thisCollider.CompareTag(detectCollisionsWithTag))
            {
                return;
            }

            //release chassis
            childEquipment.transform.SetParent(null);
            // The detached part gets its own Rigidbody so it falls apart from the plane; a part
            // that hits again keeps the one it has.
            Rigidbody partRigidbody = childEquipment.GetComponent<Rigidbody>();
            if (partRigidbody == null)
            {
                partRigidbody = childEquipment.AddComponent<Rigidbody>();
            }
            partRigidbody.useGravity = true;

            //notify parent about collision 
            CollisionEnterEvent?.Invoke(this);

            //logging
            Debug.LogFormat("Collision {0} with {1}", childEquipment.name, collision.transform.name);
        } 
        #endregion
    }
}
