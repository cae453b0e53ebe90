/*
 * Animator state behaviour that, after the base entry handling, plays the dizzy-stars one-shot
 * event named in the FMOD combat parameters.
 */
using UnityEngine;

public class EnemyEnterDizzyState : BaseAnimationState
{
	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter (animator, stateInfo, layerIndex);


        string evt = FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.DizzyStarsAppearEvent;
        FMODAudioManager.Get().PlayOneShot(evt);


	}
}
