using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dordevel.InGameEnvironments
{
    /// <summary>
    /// Replaces the child checkpoints with the prefab of the checkpoint type chosen in the settings.
    /// </summary>
    public class CheckpointSwapper : MonoBehaviour
    {
        #region Inspector variables

        [Header("General settings")]
        [Tooltip("One prefab per checkpoint type")]
        [SerializeField] private List<Checkpoint> checkpointPrefabs;

        #endregion

        #region Class methods

        /// <summary>
        /// Old checkpoints are destroyed at once, so CheckpointManager's Start reads only the new
        /// children.
        /// </summary>
        public void SwapCheckpoints(ECheckpointType aType)
        {
            Checkpoint prefab = checkpointPrefabs.FirstOrDefault(x => x != null && x.Type == aType);
            if (prefab == null)
            {
                Debug.LogErrorFormat("No checkpoint prefab of type {0} on {1}", aType, name);
                return;
            }

            foreach (Checkpoint checkpoint in GetComponentsInChildren<Checkpoint>())
            {
                if (checkpoint.Type == aType)
                {
                    continue;
                }

                Transform oldTransform = checkpoint.transform;
                GameObject newCheckpoint = Instantiate(prefab.gameObject, oldTransform.parent);
                newCheckpoint.name = checkpoint.name;
                newCheckpoint.transform.position = oldTransform.position;
                newCheckpoint.transform.rotation = oldTransform.rotation;
                newCheckpoint.transform.SetSiblingIndex(oldTransform.GetSiblingIndex());
                // The prefab may be stored inactive; the old checkpoint was active.
                newCheckpoint.SetActive(true);

                DestroyImmediate(checkpoint.gameObject);
            }
        }

        #endregion
    }
}
