/*
 * Each frame, moves the object vertically to the ocean height sampled from the LOD suggested for a
 * square of its x scale centred on it.
 */
using UnityEngine;

public class OceanHeightDemo : MonoBehaviour
{
    void Update()
    {
        float r = this.transform.lossyScale.x;
        int lod = MeldaniaPlay.OceanRenderer.SuggestCollisionLOD(new Rect(transform.position.x - r / 2f, transform.position.z - r / 2f, r, r));

        // Below zero means no LOD fits, so the object stays put.
        if (lod > -1)
        {
            Vector3 pos = transform.position;
            float height = MeldaniaPlay.OceanRenderer.Instance.Builder._shapeWDCs[lod].GetHeight(ref pos);
            // pos is passed by ref, so the offset uses pos.y as the call leaves it.
            transform.position += Vector3.up * (height - pos.y);
        }
    }
}
