using UnityEngine;

public class AnimatorStateNote : BaseAnimationState
{
    [TooltipAttribute("This is just a state for taking note and tooltips.")]
    [SerializeField]
    private string _note = string.Empty;
}

/// <summary>
/// Base for animator state behaviours; callbacks do nothing by default and _animator is filled only
/// by subclasses or SetAnimator.
/// </summary>
public class BaseAnimationState : StateMachineBehaviour
{
    protected Animator _animator;
    protected bool _enable = true;

    protected BaseAnimationState()
    {
    }

    /// <summary>
    /// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    /// </summary>
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }

    /// <summary>
    /// OnStateExit is called before OnStateExit is called on any state inside this state machine
    /// </summary>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    /// <summary>
    /// OnStateMachineEnter is called when entering a statemachine via its Entry Node
    /// </summary>
    override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {

    }

    /// <summary>
    /// OnStateMachineExit is called when exiting a statemachine via its Exit Node
    /// </summary>
    override public void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {

    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }

    public void SetAnimator(Animator animator)
    {
        _animator = animator;
    }

    public bool Enable
    {
        get { return _enable; }
        set { _enable = value; }
    }



}
