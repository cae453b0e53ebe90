/*
 * Per-animator hub that records which animator state was entered last and tells listeners about
 * it. CommonAnimationState calls SetEnterStateId on layer-0 entries and calls AnimationOverTheEnd
 * once a state's normalized time reaches 1. Start hands this component to the animator's
 * CommonAnimationState behaviour so that behaviour has it before its first entry. The class also
 * holds a transition goal transform that the rig can be snapped to, the TargetFacing reference and
 * a root-motion flag that other code reads.
 */
using UnityEngine;

public class CharacterAnimationStateInfo : MonoBehaviour
{
    /// <summary>
    /// Receives the animator, the entered state's full path hash and the custom id on every
    /// SetEnterStateId call.
    /// </summary>
    public System.Action<Animator, int, uint> EnterStateChangeEvent;
    public System.Action TransitionGoalChangedEvent;
    /// <summary>
    /// Subscribers are one-shot, because AnimationOverTheEnd drops all of them after invoking them.
    /// </summary>
    public System.Action AnimationOverEndEvent;

    [SerializeField]
    private Transform _currentGoal;
    private Animator _animator;
    private CommonAnimationState _commonAnimationState;
    private TargetFacing _targetFacing;
    private uint _customStateId;
    private bool _enableCustomRootMotion = true;

    /// <summary>
    /// int.MinValue marks that no state has been entered yet. After the first entry, Previous still
    /// holds this value.
    /// </summary>
    private int _previousEnterStateId = int.MinValue;
    private int _latestEnterStateId = int.MinValue;
    private float _latestTimeStamp = float.MinValue;

    private void Awake()
    {
        // Discards any goal assigned in the inspector, so every run starts without a goal.
        _currentGoal = null;
        _animator = GetComponent<Animator>();
        _targetFacing = GetComponent<TargetFacing>();
    }

    private void Start()
    {
        // Called in Start rather than Awake because it needs the _animator that Awake caches.
        // GetBehaviour returns the first matching behaviour, or null when there is none.
        _commonAnimationState = _animator.GetBehaviour<CommonAnimationState>();

        if (_commonAnimationState != null)
        {
            _commonAnimationState.SetAnimator(_animator);
            _commonAnimationState.SetCharAnimInfo(this);
        }
    }

    public void SetEnterStateId(int stateId, uint customId)
    {
        // Latest moves into previous before it is overwritten. For example, entering A and then B
        // leaves previous as A and latest as B.
        _previousEnterStateId = _latestEnterStateId;
        _latestEnterStateId = stateId;
        _latestTimeStamp = Time.time;
        _customStateId = customId;

        if (EnterStateChangeEvent != null)
        {
            EnterStateChangeEvent(_animator, _latestEnterStateId, _customStateId);
        }
    }

    public void SetTransitionGoal(Transform goal)
    {
        _currentGoal = goal;

        if (TransitionGoalChangedEvent != null)
        {
            TransitionGoalChangedEvent();
        }
    }

    public void SnapTransitionGoal()
    {
        if (_currentGoal != null && _animator != null)
        {
            // Moves the animator's transform rather than this component's own transform, and does
            // nothing when there is no goal.
            _animator.transform.position = _currentGoal.position;
        }
    }

    /// <summary>
    /// CommonAnimationState calls this on every update once normalized time is at or past 1, so
    /// clearing the subscribers after the first call keeps them from firing again on each frame.
    /// </summary>
    public void AnimationOverTheEnd()
    {
        if (AnimationOverEndEvent != null)
        {
            AnimationOverEndEvent();

            // 調用一次後清除
            AnimationOverEndEvent = null;
        }
    }

    /// <summary>
    /// Available from the inspector context menu; lists the target and method of each subscriber of
    /// all three events.
    /// </summary>
    [ContextMenu("Debug_PrintEvents")]
    private void Debug_PrintEvents()
    {
        if (EnterStateChangeEvent != null)
        {
            Debug.Log("EnterStateChangeEvent:");
            foreach (System.Delegate d in EnterStateChangeEvent.GetInvocationList())
            {
                Debug.Log(d.Target + ", " + d.Method);
            }
        }

        if (TransitionGoalChangedEvent != null)
        {
            Debug.Log("TransitionGoalChangedEvent:");
            foreach (System.Delegate d in TransitionGoalChangedEvent.GetInvocationList())
            {
                Debug.Log(d.Target + ", " + d.Method);
            }
        }

        if (AnimationOverEndEvent != null)
        {
            Debug.Log("AnimationOverEndEvent:");
            foreach (System.Delegate d in AnimationOverEndEvent.GetInvocationList())
            {
                Debug.Log(d.Target + ", " + d.Method);
            }
        }

        Debug.Log("----------------------------------------");
    }

    public Animator Animator
    {
        get { return _animator; }
    }

    public TargetFacing TargetFacing
    {
        get { return _targetFacing; }
    }

    public Transform CurrentGoal
    {
        get { return _currentGoal; }
    }

    public uint CustomStateId
    {
        get { return _customStateId; }
    }

    public int PreviousEnterStateId
    {
        get { return _previousEnterStateId; }
    }

    public int LatestEnterStateId
    {
        get { return _latestEnterStateId; }
    }

    public float LatestTimeStamp
    {
        get { return _latestTimeStamp; }
    }

    /// <summary>
    /// Only stored here; setting it to false has no effect in this class itself.
    /// </summary>
    public bool EnableCustomRootMotion
    {
        get
        {
            return _enableCustomRootMotion;
        }

        set
        {
            _enableCustomRootMotion = value;
        }
    }
}
