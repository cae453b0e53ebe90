/*
 * Measures a planet's radius once in Awake by casting a ray down onto its own collider, and
 * derives the perimeter as 2πr.
 */
using UnityEngine;

public class PlanetInfo : MonoBehaviour
{
    private float _radius;
    public float Radius { get { return _radius; } }
    private float _perimeter;
    public float Perimeter { get { return _perimeter; } }

    void Awake()
    {
        var mf = GetComponent<MeshFilter>();

        RaycastHit hit;
        var col = GetComponent<Collider>();
        float d = col.bounds.size.magnitude;
        var r = new Ray(transform.position + transform.up * d, -transform.up);
        // The ray starts one bounds diagonal above the pivot and ends at it; a miss leaves both
        // values at 0.
        if (col.Raycast(r, out hit, d))
            _radius = Vector3.Distance(hit.point, transform.position);

        _perimeter = 3.1415927f * _radius * 2; 
    }
}
