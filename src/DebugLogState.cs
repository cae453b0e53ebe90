/*
 * Animator state behaviour that writes its configured text to the Unity console each time the
 * state is entered.
 */
using Ellerel.Animation.CustomStructure;
using UnityEngine;

public class DebugLogState : BaseAnimationState
{
    [Tooltip("This is just a state for printing out logs")]
    [SerializeField]
    private string _log = string.Empty;
        
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        Debug.Log(_log);
    }
}
