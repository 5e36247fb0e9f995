// Stands in for MeldaniaPlay's OceanRenderer, an outside ocean rendering package: the scene's ocean, its LOD count and a height query; the surface is a sea level plus a simple wave, nothing is rendered.
using UnityEngine;

namespace MeldaniaPlay
{
    public class OceanRenderer : MonoBehaviour
    {
        [SerializeField] private float seaLevel = 0f;
        [SerializeField] private float waveAmplitude = 0.5f;
        [SerializeField] private float waveLength = 20f;
        [SerializeField] private float waveSpeed = 1f;
        [SerializeField] private int lodCount = 4;
        [Tooltip("Footprint size served by LOD 0; each further LOD serves twice the size")]
        [SerializeField] private float lod0Size = 4f;

        private static OceanRenderer instance;
        private OceanBuilder builder;

        /// <summary>The ocean in the scene, null when there is none.</summary>
        public static OceanRenderer Instance => instance != null ? instance : (instance = FindObjectOfType<OceanRenderer>());

        public OceanBuilder Builder => builder ??= new OceanBuilder(this);

        /// <summary>-1 without an ocean, else the finest LOD whose size covers the footprint, at most the last one.</summary>
        public static int SuggestCollisionLOD(Rect footprint)
        {
            OceanRenderer ocean = Instance;
            if (ocean == null) return -1;
            float size = Mathf.Max(footprint.width, footprint.height);
            int lod = 0;
            for (float lodSize = ocean.lod0Size; lodSize < size && lod < ocean.lodCount - 1; lodSize *= 2f) lod++;
            return lod;
        }

        /// <summary>The surface height at x, z now: sea level plus a wave travelling along both axes.</summary>
        private float HeightAt(float x, float z)
        {
            float k = 2f * Mathf.PI / waveLength, t = Time.time * waveSpeed;
            return seaLevel + waveAmplitude * 0.5f * (Mathf.Sin(k * x + t) + Mathf.Sin(k * z + t));
        }

        public class OceanBuilder
        {
            public readonly WaveCollisionShape[] _shapeWDCs;
            public int CurrentLodCount => _shapeWDCs.Length;

            internal OceanBuilder(OceanRenderer ocean)
            {
                _shapeWDCs = new WaveCollisionShape[System.Math.Max(ocean.lodCount, 1)];
                for (int i = 0; i < _shapeWDCs.Length; i++) _shapeWDCs[i] = new WaveCollisionShape(ocean);
            }
        }

        /// <summary>The height query of one LOD; every LOD reads the same plain surface.</summary>
        public class WaveCollisionShape
        {
            private readonly OceanRenderer ocean;

            internal WaveCollisionShape(OceanRenderer ocean) => this.ocean = ocean;

            /// <summary>The surface height under the position; the position itself is left as it is.</summary>
            public float GetHeight(ref Vector3 position) => ocean.HeightAt(position.x, position.z);
        }
    }
}
