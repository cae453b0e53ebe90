using System;
using UnityEngine;

/// <summary>
/// The target a character is dealing with. ChangeTarget announces the coming target
/// (onTargetWillChange, with NextTarget set) before it becomes the current one, so listeners such
/// as the character's facing can turn to it first.
/// </summary>
public class TargetComponent : MonoBehaviour
{
    public event Action<TargetComponent> onTargetWillChange;

    [SerializeField]
    private Transform _currentTarget;

    private Transform _nextTarget;

    public Transform CurrentTarget
    {
        get { return _currentTarget; }
    }

    /// <summary>
    /// The target being changed to, while onTargetWillChange runs.
    /// </summary>
    public Transform NextTarget
    {
        get { return _nextTarget; }
    }

    public void ChangeTarget(Transform next)
    {
        if (next == _currentTarget)
        {
            return;
        }

        _nextTarget = next;
        if (onTargetWillChange != null)
        {
            onTargetWillChange(this);
        }
        _currentTarget = next;
        _nextTarget = null;
    }
}
