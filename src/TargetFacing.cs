using UnityEngine;

/// <summary>
/// Turns a character (this transform, about the vertical axis) to face a target transform, or to
/// face away from it when inverted. SetTarget starts a turn at _turnSpeed that ends once the
/// character faces the target; with targeting on, it keeps facing the target while either moves.
/// FaceImmediately turns at once. SetTarget(null) stops turning.
/// </summary>
public class TargetFacing : MonoBehaviour
{
    public Transform target;

    /// <summary>
    /// Degrees per second.
    /// </summary>
    [SerializeField]
    private float _turnSpeed = 720f;

    [SerializeField]
    private bool _isTargeting;

    [SerializeField]
    private bool _isInverted;

    private bool _isTurning;

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
        _isTurning = newTarget != null;
    }

    public void SetIsTargeting(bool isTargeting)
    {
        _isTargeting = isTargeting;
    }

    public void SetIsInverted(bool isInverted)
    {
        _isInverted = isInverted;
    }

    public void FaceImmediately()
    {
        Quaternion goal;
        if (TryGetGoalRotation(out goal))
        {
            transform.rotation = goal;
        }
        _isTurning = false;
    }

    private void Update()
    {
        if (!_isTurning && !_isTargeting)
        {
            return;
        }

        Quaternion goal;
        if (!TryGetGoalRotation(out goal))
        {
            _isTurning = false;
            return;
        }

        transform.rotation = Quaternion.RotateTowards(transform.rotation, goal, _turnSpeed * Time.deltaTime);
        if (Quaternion.Angle(transform.rotation, goal) < 0.5f)
        {
            _isTurning = false;
        }
    }

    /// <summary>
    /// The rotation that looks at the target on the horizontal plane; false without a target or
    /// when the target stands on this character's spot.
    /// </summary>
    private bool TryGetGoalRotation(out Quaternion goal)
    {
        goal = transform.rotation;
        if (target == null)
        {
            return false;
        }

        Vector3 direction = target.position - transform.position;
        direction.y = 0f;
        if (direction.sqrMagnitude < 0.0001f)
        {
            return false;
        }
        if (_isInverted)
        {
            direction = -direction;
        }

        goal = Quaternion.LookRotation(direction, Vector3.up);
        return true;
    }
}
