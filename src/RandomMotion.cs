using UnityEngine;

public class RandomMotion : MonoBehaviour
{
    public Vector3 _axis = Vector3.up;

    [Range(0f, 5f)]
    public float _amplitude = 1f;
    [Range(0f, 5f)]
    public float _freq = 1f;

    Vector3 _origin;

    // Start is called before the first frame update
    void Start()
    {
        _origin = this.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // approximately zero mean and abs-val is <1
        float magnitude = 2f * (Mathf.PerlinNoise(0.5f + 0.5f * Mathf.Cos(_freq * Time.time), 0.5f + 0.5f * Mathf.Sin(_freq * Time.time)) - 0.5f);
        // Noise is sampled on a circle, so motion repeats every 2π/_freq seconds; a _freq of 0
        // holds a fixed offset.
        transform.position = _origin + _axis * _amplitude * magnitude;
    }
}
