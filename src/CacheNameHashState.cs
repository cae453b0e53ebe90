/*
 * Records an animator state's full path hash on the parent BaseCharacterCtrl, filed under this
 * behaviour's configured state type, the first time the state is entered. Later code can then look
 * the hash up by type.
 */
using Ellerel.Animation.CustomStructure;
using UnityEngine;

public class CacheNameHashState : BaseAnimationState
{
    [SerializeField]
    private eAnimationStateHashType _thisStateType;

    private BaseCharacterCtrl _controller;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _controller = animator.GetComponentInParent<BaseCharacterCtrl>();

        if (_controller == null)
        {
            return;
        }

        // NONE means this state is not filed under any type.
        if (_thisStateType == eAnimationStateHashType.NONE)
        {
            return;
        }

        // Only the first entry stores a hash, so an existing hash for the type is never
        // overwritten.
        if (_controller.HasAnimStateHashId(_thisStateType))
        {
            return;
        }

        _controller.SetAnimStateHashId(_thisStateType, stateInfo.fullPathHash);

        return;
    }
}
