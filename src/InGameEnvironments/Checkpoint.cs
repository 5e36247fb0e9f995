/*
 * Marks a trigger zone that reports when an object with a chosen tag enters it, and holds an id
 * and a passed flag that its owner sets. Awake puts the BoxCollider into trigger mode and caches
 * the Animator. OnEnable then turns the Animator on or off from a profile setting, if a profile
 * exists. OnTriggerEnter raises OnTriggerEnterEvent with this checkpoint as the argument, and the
 * owner responds through Init and MarkAsPassed.
 */
using System;
using UnityEngine;
using Dordevel.Utility;

namespace Dordevel.InGameEnvironments
{
    [RequireComponent(typeof(BoxCollider), typeof(Animator))]
    public class Checkpoint : MonoBehaviour
    {
        #region Inspector variables

        [Header("General settings")]
        [SerializeField] private int id;
        [SerializeField] private ECheckpointType currentType;
        [SerializeField] private bool passed;
        
        [SerializeField, TagSelector]
        private string targetObjectWithTag = "Player";

        #endregion

        #region Class variables
        private BoxCollider collider;
        private Animator animationController;
        #endregion
        
        #region Properties

        public int ID => id;
        public ECheckpointType Type => currentType;
        public bool Passed { get => passed; private set => passed = value; }
        public Vector3 Size
        {
            get
            {
                // Size can be read before Awake has run, so the collider is fetched here on
                // demand.
                if (collider == null)
                {
                    collider = GetComponent<BoxCollider>();
                }
                return collider.size;
            }
        }
        #endregion

        public event CheckpointActionEventHandler OnTriggerEnterEvent;

        #region MonoBehaviour methods

        /// <summary>
        /// Uses animationController cached in Awake, which Unity runs before OnEnable. Any other
        /// enum value leaves the Animator as it is.
        /// </summary>
        private void OnEnable()
        {
            if (PlayerProfile.Instance != null)
            {
                switch (PlayerProfile.Instance.CurrentSettings
                    .CheckpointAnimationExperiment)
                {
                    case ECheckpointAnimationExperiment.Disabled:
                        animationController.enabled = false;
                        break;
                        
                    case ECheckpointAnimationExperiment.Enabled:
                        animationController.enabled = true;
                        break;
                }
            }
        }

        private void Awake()
        {
            collider = GetComponent<BoxCollider>();
            // Trigger mode makes contacts call OnTriggerEnter and not act as solid collisions.
            collider.isTrigger = true;
            animationController = GetComponent<Animator>();
        }

        private void OnTriggerEnter(Collider other)
        {
            // Only colliders with the selected tag raise the event, and the default tag is
            // "Player".
            if (other.CompareTag(targetObjectWithTag))
            {
                OnTriggerEnterEvent?.Invoke(this);
            }
        }
        #endregion

        #region Class methods

        public void Init(int anId)
        {
            id = anId;
            // Clears the flag so a reused checkpoint starts out unpassed.
            MarkAsPassed(false);
        }

        public void MarkAsPassed(bool aValue)
        {
            Passed = aValue;
        }

        #endregion
    }
}
