/*
 * Animator state behaviour that writes a configured set of parameters to the animator that enters
 * the state. Subclasses can call SetParameters with a different animator. Bools, then triggers,
 * then integers, then floats are applied, with each array in its stored order.
 */
using Ellerel.Animation.CustomStructure;
using UnityEngine;

public class SetParameterState : BaseAnimationState
{
    [Tooltip("A simple state will only set parameters at OnStateEnter")]
    [SerializeField]
    protected CustomParameterStructure parameters;

    /// <summary>
    /// Not serialized and not assigned in this class, so it stays false unless a subclass sets it.
    /// </summary>
    protected bool printLog;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        SetParameters(animator);
    }

    /// <summary>
    /// If two entries of one kind share a name, the later one wins, because each is written in
    /// turn.
    /// </summary>
    protected void SetParameters(Animator animator)
    {
        foreach (var boolPara in parameters.Bools)
        {
            if (printLog == true)
            {
                Debug.Log(animator.name + " Set " + boolPara.Name + " -> " + boolPara.Value);
            }

            animator.SetBool(boolPara.Name, boolPara.Value);
        }

        foreach (var triggerPara in parameters.Triggers)
        {
            if (printLog == true)
            {
                Debug.Log(animator.name + "Set " + triggerPara.Name + " -> " + triggerPara.Value);
            }

            // A trigger entry set to false clears a pending trigger instead of firing it.
            if (triggerPara.Value == true)
            {
                animator.SetTrigger(triggerPara.Name);
            }
            else
            {
                animator.ResetTrigger(triggerPara.Name);
            }
        }

        foreach (var intPara in parameters.Ints)
        {
            if (printLog == true)
            {
                Debug.Log(animator.name + "Set " + intPara.Name + " -> " + intPara.Value);
            }

            animator.SetInteger(intPara.Name, intPara.Value);
        }

        foreach (var floatPara in parameters.Floats)
        {
            if (printLog == true)
            {
                Debug.Log(animator.name + "Set " + floatPara.Name + " -> " + floatPara.Value);
            }

            animator.SetFloat(floatPara.Name, floatPara.Value);
        }
    }
}
