/*
 * Each frame, hands the capsule's shader the volume its vertical motion displaced, split evenly
 * across the ocean's current LOD count, through a material instance created at start.
 */
using UnityEngine;

public class InteractCapsule : MonoBehaviour
{
    public Shader _shader;

    float _lastY;

    Material _mat;

    // Start is called before the first frame update
    void Start()
    {
        _lastY = this.transform.position.y;

        _mat = new Material(_shader);
        this.GetComponent<Renderer>().material = _mat;
    }

    // Update is called once per frame
    void Update()
    {
        float dy = _lastY - transform.position.y;

        float rx = this.transform.lossyScale.x / 2f;
        float rz = this.transform.lossyScale.z / 2f;
        float area = Mathf.PI * rx * rz;
        // Sinking gives a positive dy over an elliptical footprint; e.g. dy 0.1, radii 1 and 0.5,
        // 4 LODs gives about 0.039.
        float displacedVPerLod = dy * area / MeldaniaPlay.OceanRenderer.Instance.Builder.CurrentLodCount;
        _mat.SetFloat("_displacedVPerLod", displacedVPerLod);

        _lastY = this.transform.position.y;
    }
}
