using System.Collections.Generic;
using UnityEngine;

namespace Dordevel.InGameEnvironments
{
    /// <summary>
    /// Builds a random checkpoint path under the CheckpointManager: each checkpoint a step further
    /// ahead, the first ones climbing. The same seed gives the same path.
    /// </summary>
    public class CheckpointPathGenerator : MonoBehaviour
    {
        #region Inspector variables

        [Header("General settings")]
        [SerializeField] private GameObject checkpointPrefab;

        [Header("Path settings")]
        [SerializeField] private float stepDistance = 100.0f;
        [SerializeField] private float climbHeight = 20.0f;
        [SerializeField] private float maxSideOffset = 30.0f;
        [SerializeField] private float maxHeightOffset = 5.0f;

        #endregion

        #region Class methods

        /// <summary>
        /// Positions are local to the manager, so the path starts at the manager and runs along its
        /// forward axis.
        /// </summary>
        public List<Checkpoint> GetRandomPathWithClimbing(int aPointsToClimb, int aPointsCount)
        {
            System.Random random = new System.Random(PlayerProfile.Instance.CurrentSettings.RandomSeed);
            List<Checkpoint> path = new List<Checkpoint>();
            Vector3 previousPosition = Vector3.zero;
            float height = 0.0f;

            for (int i = 0; i < aPointsCount; i++)
            {
                if (i < aPointsToClimb)
                {
                    height += climbHeight;
                }

                Vector3 position = new Vector3(
                    GetRandomOffset(random, maxSideOffset),
                    height + GetRandomOffset(random, maxHeightOffset),
                    stepDistance * (i + 1));

                GameObject checkpointGameObject = Instantiate(checkpointPrefab, transform);
                checkpointGameObject.name = string.Format("Checkpoint {0}", i);
                checkpointGameObject.transform.localPosition = position;
                // Faces the way the plane comes from the previous point.
                checkpointGameObject.transform.localRotation = Quaternion.LookRotation(position - previousPosition);
                // The prefab may be stored inactive, and the manager reads only active children.
                checkpointGameObject.SetActive(true);
                path.Add(checkpointGameObject.GetComponent<Checkpoint>());

                previousPosition = position;
            }

            Debug.LogFormat("Random path: {0} checkpoints, {1} climbing", aPointsCount, aPointsToClimb);
            return path;
        }

        private float GetRandomOffset(System.Random aRandom, float aMaxValue)
        {
            return (float)(aRandom.NextDouble() * 2.0 - 1.0) * aMaxValue;
        }

        #endregion
    }
}
