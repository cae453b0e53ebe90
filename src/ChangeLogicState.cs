/*
 * Switches the parent character's logic state machine when the animator enters this state. The
 * configured name is looked up through the manager to get a full type name. An instance of that
 * type is created by reflection and replaces the current state, unless both have the same Name. An
 * unknown name or a type that isn't a BaseState logs an error and leaves the state machine as it
 * is.
 */
using UnityEngine;

public class ChangeLogicState : BaseAnimationState
{
    private static bool DebugLog = false;

    [Tooltip("A simple state will change the state of CharacterStateMachine at OnStateEnter")]
    [SerializeField]
    protected string _toStateName;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        ChangeState(animator, stateInfo);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
    }

    private void ChangeState(Animator animator, AnimatorStateInfo stateInfo)
    {
        CharacterStateMachine charStateMachine = animator.GetComponentInParent<CharacterStateMachine>();
        if (charStateMachine == null)
        {
            return;
        }

        string nextStateFullType = PrototypePhase4Manager.Instance.GetStateFullTypeByName(_toStateName);
        // An empty lookup result is treated as an unknown state name.
        if (nextStateFullType == string.Empty)
        {
            Debug.LogError("There is no state called " + _toStateName + " in the current StateNameDescription.");
            return;
        }

        // Each entry creates a fresh instance, so the type needs a public parameterless
        // constructor.
        BaseState nextState = System.Activator.CreateInstance(System.Type.GetType(nextStateFullType)) as BaseState;
        if (nextState == null)
        {
            Debug.LogError(nextStateFullType + " is not a BaseState");
            return;
        }
        
        // Re-entering the same logic state is skipped, so the running state is not replaced by a
        // new instance of itself.
        if (nextState.Name.CompareTo(charStateMachine.GetCurrentState().Name) == 0)
        {
            return;
        }

        // Extra tracing runs only when the static DebugLog is switched on and the animator belongs
        // to the player.
        if (DebugLog && animator == PlayerCtrlPhase4.Instance.AM)
        {
            Debug.Log("===");
            Debug.Log("Set state on stateMachine from " + charStateMachine.GetCurrentState().Name + " to " + nextState.Name);
            Debug.Log(DebugAnimatorInfo.Get().PimmRunnerAnimatorStateDesc.GetFullPath(stateInfo.fullPathHash));
        }
        
        charStateMachine.SetState(nextState);
    }
}
