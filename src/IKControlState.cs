/*
 * Drives a named IK control on an enemy while the animator is in this state. The control is
 * activated on entry when this state is enabled, switched on or off during updates as a chosen
 * condition changes, and deactivated immediately on exit. Conditions come from a static table of
 * predicates keyed by situation. The last result is cached, so Activate or Deactivate is called
 * only when the result changes.
 */
using Ellerel.Animation.CustomStructure;
using System;
using System.Collections.Generic;
using UnityEngine;

public class IKControlState : BaseAnimationState
{
    /// <summary>
    /// Shared by every instance. NONE is always true, which keeps the IK active; the other entry is
    /// true while the player is not in Idle.
    /// </summary>
    private static IDictionary<CustomLogicSituation, Func<bool>> situations = new Dictionary<CustomLogicSituation, Func<bool>>()
    {
        { CustomLogicSituation.NONE, () => true },
        { CustomLogicSituation.PIM_IS_NOT_IN_IDLE_STATE, IsPimNotInIdleState }
    };


    [SerializeField]
    private string _iKName;
    [SerializeField]
    private CustomLogicSituation _customLogicSituation;

    private IKControls _iKControls = null;
    private IKControl _currentIk = null;

    /// <summary>
    /// Null means no condition has been checked since entry, so the first update always applies its
    /// result.
    /// </summary>
    private bool? _prevConditionResult;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        var charCtrl = animator.GetComponentInParent<EnemyCtrlPhase4>();

        if (charCtrl == null)
        {
            Debug.LogError("animator: " + animator.name + " doesn't have a CharacterCtrl.");
            return;
        }

        // Reset on each entry so a result cached during an earlier visit cannot suppress the first
        // update.
        _prevConditionResult = null;
        _iKControls = charCtrl.IKControls;
        _currentIk = _iKControls.GetIKControl(_iKName);

        if (_enable)
        {
            _currentIk.Activate();
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);
        
        if (_enable == false)
        {
            return;
        }

        // Example: results true, true, false call Activate on the first update, nothing on the
        // second and Deactivate on the third.
        if (_prevConditionResult.HasValue && _prevConditionResult.Value == situations[_customLogicSituation].Invoke())
        {
            return;
        }

        _prevConditionResult = situations[_customLogicSituation].Invoke();

        if (_prevConditionResult == false)
        {
            _currentIk.Deactivate();
        }
        else if (_prevConditionResult == true)
        {
            _currentIk.Activate();
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        // _iKControls is set only when entry found an enemy controller, so this guard skips exit
        // after a failed entry.
        if (_iKControls == null)
        {
            return;
        }

        _currentIk.DeactiveImmediately();
    }

    private static bool IsPimNotInIdleState()
    {
        return PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.Idle>() == false;
    }
}
