/*
 * Serialized, read-only settings for random level generation: an on/off flag, a seed, and a
 * checkpoint count that defaults to 10.
 */
using UnityEngine;

namespace Dordevel.LevelManagment
{
    [System.Serializable]
    public class LevelRandomGeneratorParameters
    {
        [SerializeField] private bool useRandomGenerator;
        [SerializeField] private float seedValue;
        [SerializeField] private int checkpointCount = 10;

        #region properties

        public bool Enabled => useRandomGenerator;
        public float SeedValue => seedValue;
        public int CheckpointCount => checkpointCount;

        #endregion
    }
}
