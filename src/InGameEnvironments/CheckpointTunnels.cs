using System.Collections.Generic;
using UnityEngine;

namespace Dordevel.InGameEnvironments
{
    /// <summary>
    /// Lays a tunnel trigger from each checkpoint to the next one.
    /// </summary>
    [RequireComponent(typeof(CheckpointManager))]
    public class CheckpointTunnels : MonoBehaviour
    {
        #region Inspector variables

        [Header("General settings")]
        [Tooltip("Needs a BoxCollider")]
        [SerializeField] private GameObject tunnelPrefab;

        #endregion

        #region Class methods

        /// <summary>
        /// Each tunnel is a child of the earlier checkpoint, so it shows and hides with it.
        /// </summary>
        public void InstanceTriggers()
        {
            List<Checkpoint> checkpoints = GetComponent<CheckpointManager>().AllCheckpointList;

            for (int i = 0; i < checkpoints.Count - 1; i++)
            {
                Transform fromTransform = checkpoints[i].transform;
                Vector3 gap = checkpoints[i + 1].transform.position - fromTransform.position;

                GameObject tunnel = Instantiate(tunnelPrefab, fromTransform);
                // The prefab may be stored inactive; the checkpoint alone decides visibility.
                tunnel.SetActive(true);
                tunnel.transform.position = fromTransform.position + gap / 2.0f;
                tunnel.transform.rotation = Quaternion.LookRotation(gap);

                BoxCollider trigger = tunnel.GetComponent<BoxCollider>();
                trigger.isTrigger = true;
                // As wide and high as the checkpoint, as long as the gap.
                trigger.size = new Vector3(checkpoints[i].Size.x, checkpoints[i].Size.y, gap.magnitude);
            }
        }

        #endregion
    }
}
