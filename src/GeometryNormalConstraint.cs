/*
 * Places a transform on a target collider's surface with its up axis facing away from the target.
 * Each DoUpdate call casts a ray from the transform toward the target's center against the
 * "Terrain" layer, then moves the transform _boxHeight back along that ray from the hit point and
 * turns its up axis back along the ray while keeping its heading. If nothing is hit, the position
 * is taken from the target's center plus a scaled sphere radius. Callers must invoke DoUpdate,
 * since no Unity update callback does.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GeometryNormalConstraint : MonoBehaviour
{
    [SerializeField] private Collider _targetGeometry;

    private Transform _transform;
    private Transform _targetTransform;
    private float _coliderSphereRadius = 0;
    private bool _inCollider = false;
    private Ray _castRay;

    /// <summary>
    /// Distance kept between the surface point and the transform, measured back along the ray.
    /// </summary>
    [SerializeField] private float _boxHeight = 50;

    private void Awake()
    {
        _transform = transform;
    }

    private void Reset()
    {
        Awake();
    }

    public void SetSelectTransform(Transform selectTransform)
    {
        if (selectTransform == _targetTransform)
        {
            return;
        }

        _transform = selectTransform;
    }

    public void DoUpdate()
    {
        if (_targetGeometry == null)
        {
            return;
        }

        _targetTransform = _targetGeometry.transform;

        // The direction is not normalized here, so DoUpdateTransform normalizes it before scaling.
        _castRay = new Ray(_transform.position, _targetTransform.position - _transform.position);
        if (Physics.Raycast(_castRay, out var info, Mathf.Infinity, LayerMask.GetMask("Terrain")))
        {
            _inCollider = false;
            DoUpdateTransform(info);
        }
        else
        {
            _inCollider = true;
            DoUpdateTransform(info);
        }
    }

    private void DoUpdateTransform(RaycastHit info)
    {
        var target = Vector3.zero;
        if (_inCollider)
        {
            // With radius 0.5, localScale.x 20 and _boxHeight 50, the target lies 60 units from
            // the center.
            _coliderSphereRadius = (_targetGeometry as SphereCollider).radius * _targetTransform.localScale.x;
            target = _targetTransform.position + -_castRay.direction.normalized * (_boxHeight + _coliderSphereRadius);
        }
        else
        {
            target = info.point + -_castRay.direction.normalized * _boxHeight;
        }

        var currDirection = _transform.rotation;
        // The heading is the signed angle between the current rotation and the pure tilt that only
        // aligns Vector3.up with the current up.
        var q2 = Quaternion.FromToRotation(Vector3.up, _transform.up);
        var angle = Quaternion.Angle(currDirection, q2);
        var sign = Mathf.Sign(Vector3.Dot((currDirection * Vector3.forward), (q2 * Vector3.right)));
        angle *= sign;

        // Replaces the whole rotation, which drops the heading until the Rotate call below.
        _transform.rotation = Quaternion.FromToRotation(Vector3.up, -_castRay.direction);
        _transform.position = target;

        // Spin about the new local up to restore the heading measured above.
        _transform.Rotate(0, angle, 0, Space.Self);
    }

    private void OnDrawGizmos()
    {
        if (_transform == null)
        {
            return;
        }

        Gizmos.color = Color.red;
        if (!_inCollider)
        {
            Gizmos.DrawRay(_transform.position, _castRay.direction * 1000);
        }
        else
        {
            Gizmos.DrawRay(_targetTransform.position, _castRay.direction * 1000);
        }
    }
}
