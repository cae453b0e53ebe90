/*
 * Shared animator state behaviour that feeds CharacterAnimationStateInfo. On entry it resets the
 * NormalizedTime parameter and, on layer 0 only, reports the entered state's hash together with a
 * fresh custom id. On update it copies normalized time into that parameter and signals the end of
 * the animation once the value reaches 1. Root motion is skipped here unless the flag is cleared,
 * in which case the animator's deltas are applied by hand.
 */
using UnityEngine;

public class CommonAnimationState : BaseAnimationState
{
    [SerializeField]
    private bool ignoreDefaultRootMotion = true;

    protected CharacterAnimationStateInfo _charAnimInfo;

    protected CommonAnimationState()
    {

    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        // Start may already have supplied this through SetCharAnimInfo. Otherwise it is looked up
        // on the first entry and kept for later entries.
        if (_charAnimInfo == null)
        {
            _charAnimInfo = animator.GetComponent<CharacterAnimationStateInfo>();
        }

        if (_charAnimInfo == null)
        {
            Debug.LogWarning($"{animator.name}: There's no CharacterAnimationStateInfo cmp.");
            return;
        }

        // 進入下一個動畫後要清normalized timeline
        animator.SetFloat(HashIDs.NormalizedTime, 0);

        // Other layers reset the time parameter but never change the recorded entry state.
        if (layerIndex != 0)
        {
            return;
        }
    
        _charAnimInfo.SetEnterStateId(stateInfo.fullPathHash, HamsterdamDefine.NextCustomStateId());
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);
        animator.SetFloat(HashIDs.NormalizedTime, stateInfo.normalizedTime);

        // For a looping clip, normalized time keeps growing past 1, so this call repeats on every
        // update after the first loop ends.
        if (stateInfo.normalizedTime >= 1.0f)
        {
            _charAnimInfo.AnimationOverTheEnd();
        }
    }
    
    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // With the flag set, the animator's deltas are not applied by this behaviour.
        if (ignoreDefaultRootMotion)
        {
            return;
        }
        
        // The rotation delta is applied in local space before the position delta is added.
        animator.transform.Rotate(animator.deltaRotation.eulerAngles, Space.Self);
        animator.transform.position += animator.deltaPosition;
    }

    public void SetCharAnimInfo(CharacterAnimationStateInfo charAnimInfo)
    {
        _charAnimInfo = charAnimInfo;
    }
}
