/*
 * Dodge state of the player. Entry zeroes the rig's local rotation at once and tweens its local
 * position back to the origin over 0.3 s with DOTween. It also turns on the running effect and
 * listens for hits. Exit turns the effect off and stops listening.
 */
using UnityEngine;
using DG.Tweening;

namespace Character.State.Pim
{	
	public class PimDodge : BaseStateOfPim
	{		
		/*
         * Entering state functions.
         */
		internal override void OnEnter( BaseStateMachine sm )
        {	
			base.OnEnter(sm);

            _controller.AM.transform.localRotation = Quaternion.identity;
			// The tween runs over time, so the rig can still be moving when the state has already
			// changed.
			_controller.AM.transform.DOLocalMove( Vector3.zero, 0.3f );
            
			PlayerRigParticles.ActivateEffects( EllerelDefine.RE_RUNNING );
			_controller.GetHitEvent += DoGetHit;
		}

        internal override void OnPostEnter()
        {
            base.OnPostEnter();
        }

		/*
         * Exiting state functions.
         */
        internal override void OnExit()
		{	
            base.OnExit();

			PlayerRigParticles.DeactivateEffects( EllerelDefine.RE_RUNNING );
			_controller.GetHitEvent -= DoGetHit;
		}

        /*
         * Updating state functions.
         */
        public override void Update()
        {
            base.Update();
        }
    }
}
