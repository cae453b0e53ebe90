/*
 * On state entry, picks a target transform by locator type and hands it to the character's
 * TargetFacing. It also sets whether the facing persists and whether it is inverted, and can turn
 * the character at once. The player, the current goal, TargetFacing's own target and the manager's
 * current enemy are resolved directly; every other type is looked up in LocatorManager. When no
 * transform is found, the TargetFacing settings are left as they were.
 */
using UnityEngine;

public class FaceTargetState : BaseAnimationState
{
    [SerializeField]
    private bool instant = true;

    [SerializeField]
    private eLocatorType faceLocatorType;

    /// <summary>
    /// Passed to SetIsTargeting, so the facing keeps tracking the target after entry instead of
    /// applying just once.
    /// </summary>
    [SerializeField]
    private bool keepFacing;

    [SerializeField]
    private bool inverted;

    /// <summary>
    /// Refreshed on every entry, so it always refers to the component on the animator currently
    /// entering.
    /// </summary>
    private CharacterAnimationStateInfo charAnimInfo;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        charAnimInfo = animator.GetComponent<CharacterAnimationStateInfo>();

        if (charAnimInfo == null)
        {
            Debug.LogWarning("There's no CharacterAnimationStateInfo cmp on animator.");
            return;
        }

        DoFaceTarget();
    }

    private void DoFaceTarget()
    {
        Transform locator = null;
        switch (faceLocatorType)
        {
            case eLocatorType.PLAYER_TRANSFORM:
                locator = PlayerCtrlPhase4.Instance.gameObject.transform;
                break;

            case eLocatorType.CURRENT_GOAL:
                locator = charAnimInfo.CurrentGoal;
                break;

            case eLocatorType.FACE_TARGET:
                // FACE_TARGET keeps the TargetFacing's current target and only reapplies the flags
                // below to it.
                if (charAnimInfo!=null && charAnimInfo.TargetFacing)
                {
                    locator = charAnimInfo.TargetFacing.target;
                }
                
                break;
            
            case eLocatorType.CURRENT_ENEMY_LOCATOR:
                if (PrototypePhase4Manager.Instance.CurrentTargetEnemy != null)
                {
                    locator = PrototypePhase4Manager.Instance.CurrentTargetEnemy.OriginTransform;
                }
                
                break;

            default:
                locator = LocatorManager.Get().GetLocator(faceLocatorType);
                break;
        }

        // A missing locator returns before any setter is called, leaving the earlier target and
        // flags in place.
        if (locator == null)
        {
            return;
        }

        charAnimInfo.TargetFacing.SetTarget(locator);
        charAnimInfo.TargetFacing.SetIsTargeting(keepFacing);
        charAnimInfo.TargetFacing.SetIsInverted(inverted);

        // When not instant, turning toward the target is left to TargetFacing itself.
        if (instant == false)
        {
            return;
        }

        charAnimInfo.TargetFacing.FaceImmediately();
    }
}
