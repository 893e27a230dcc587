/*
 * Keeps this object resting on the terrain surface by casting a ray down from above it each frame.
 */
using UnityEngine;

public class AdjustShadowHeight : MonoBehaviour
{
    private int layerCollisions;
    private Transform tr;

    void Awake()
    {
        tr = transform;
        layerCollisions = (1 << (LayerMask.NameToLayer("Terrain")));
    }

    void Update()
    {
        Vector3 pos = tr.position;
        pos.y += 20f;
        RaycastHit hit;
        if (Physics.Raycast(pos, -Vector3.up, out hit, 120f, layerCollisions))
        {
            // The ray starts 20 above, so removing the hit distance lands on the hit point: at y 5
            // over terrain at 0 the ray starts at 25, hits at 25 and y becomes 0.
            pos.y -= hit.distance;
            tr.position = pos;
        }
    }
}
