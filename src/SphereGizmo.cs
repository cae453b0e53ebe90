/*
 * Draws a sphere gizmo of the chosen color and radius at this object's position, solid or
 * wireframe depending on _wireSphere. It only draws gizmos and has no gameplay effect.
 */
using UnityEngine;

public class SphereGizmo : MonoBehaviour
{
    #region Member Variables

    [SerializeField]
    private bool _wireSphere;

    [SerializeField]
    private Color _color = Color.white;

    [SerializeField]
    private float _radius = 1;

    #endregion

    #region Unity Callback

    private void OnDrawGizmos()
    {
        Gizmos.color = _color;
        if (!_wireSphere)
        {
            Gizmos.DrawSphere(transform.position, _radius);
        }
        else
        {
            Gizmos.DrawWireSphere(transform.position, _radius);
        }
    }

    #endregion
}
