/*
 * Reports when layer 0 of an Animator starts a transition toward a new state. It polls each frame
 * and raises onTransitionStarted with the transition, current-state and next-state info, with an
 * optional debug log. Awake falls back to a child Animator when none is assigned.
 */
using System;
using UnityEngine;

public class AnimatorStateManager : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private bool debug;
    public int NextStateNameHash { get => nextStateNameHash; }
    private int nextStateNameHash;
    public event Action<AnimatorTransitionInfo, AnimatorStateInfo, AnimatorStateInfo> onTransitionStarted;

    void Awake() {
        if (_animator == null) {
            _animator = GetComponentInChildren<Animator>();
        }

        if (_animator == null) {
            Debug.LogError("Can't find Animator component.");
        }
    }

    void OnDestroy() {
        onTransitionStarted = null;
    }

    void Update() {
        var nextStateInfo = _animator.GetNextAnimatorStateInfo(0);
        // A zero hash means layer 0 is not transitioning. Storing it below resets tracking, so a
        // later transition to the same target fires again.
        if (nextStateInfo.fullPathHash != 0) {
            if (nextStateInfo.fullPathHash != nextStateNameHash) {
                if (onTransitionStarted != null || debug) {
                    var curState = _animator.GetCurrentAnimatorStateInfo(0);
                    var transInfo = _animator.GetAnimatorTransitionInfo(0);
                    if (onTransitionStarted != null)
                        onTransitionStarted(transInfo, curState, nextStateInfo);

                    if (debug)
                        Debug.Log(StringUtils.F("{0} -> {1} ({2}@{3})", curState.fullPathHash, nextStateInfo.fullPathHash, transInfo.nameHash, transInfo.normalizedTime));
                }
            }
        }
        nextStateNameHash = nextStateInfo.fullPathHash;
    }
}
