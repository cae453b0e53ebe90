/*
 * Moves a particle system each frame to a point: the parent's position plus an offset taken along
 * this object's own axes. At Start the particle is detached from the hierarchy, and it is
 * destroyed together with this component. When selected, a red gizmo sphere marks the target
 * point.
 */
using UnityEngine;

public class PositionConstraint : MonoBehaviour
{
    public ParticleSystem _particle;
    private Transform _parent;
    public Vector3 offset;
   
    
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position + relativePos(), 1);
    }

    Vector3 relativePos()
    {
        
        // Without a cached parent the offset is measured from the world origin.
        var parentPos = _parent == null ? Vector3.zero : _parent.position ;
        // Example: offset (0, 2, 1) puts the particle 1 unit along this object's forward and 2
        // units along its up, relative to the parent.
        return parentPos +

               transform.forward * offset.z +
               transform.right * offset.x +
               transform.up * offset.y;
    }

    
    
    void Start()
    {
        Initial();
    }

    // Update is called once per frame
    void Update()
    {
        _particle.transform.position = relativePos();
    }

    void OnDestroy()
    {
        // The particle may already have been destroyed with the scene, so both references are
        // checked first.
        if (_particle != null && _particle.gameObject != null)
        {
            Destroy(_particle.gameObject);
        }
    }

    public void Initial()
    {
        // With no parent the particle is not detached and keeps its place in the hierarchy.
        if (transform.parent == null)
        {
            return;
        }
        _parent = transform.parent;
            
        // Once detached, the particle no longer inherits the parent's movement or rotation and
        // follows only through Update.
        _particle.transform.SetParent(null);        
    }


    public void SetParticleActive(bool active)
    {
        _particle.gameObject.SetActive(active);
    }
}
