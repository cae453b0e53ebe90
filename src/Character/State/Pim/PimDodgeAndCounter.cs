/*
 * Derives from Idle, so all of Idle's input and event handling also runs here. On entry it adds a
 * listener for the push-and-counter animation event, holds the current target enemy's animator
 * with Resume false, and starts battle camera panning. Exit releases the enemy with Resume true
 * and ends the panning.
 */
using UnityEngine;

namespace Character.State.Pim
{
	public class PimDodgeAndCounter : Idle
	{	
        /// <summary>
        /// The target's animator is cached at entry, so exit resumes that same animator even if the
        /// current target changes meanwhile.
        /// </summary>
        private Animator _targetEnemyAnimator;
		
        /*
         * Entering state functions.
         */
		internal override void OnEnter( BaseStateMachine sm )
        {	
			base.OnEnter(sm);
            
            _controller.EnemyGetPushAndCounterAnimEvent += EnemyGetPushAndCounterAnimHandler;

            // CurrentTargetEnemy must be set before this state is entered, because its animator is
            // read here.
            _targetEnemyAnimator = PrototypePhase4Manager.Instance.CurrentTargetEnemy.AM;
            if( _targetEnemyAnimator != null )
            {
                _targetEnemyAnimator.SetBool( HashIDs.Resume, false );
            }
            PlayerRigParticles.DeactivateEffects( EllerelDefine.RE_RUNNING );

            Ellerel.Utility.CameraPanningInBattle.Get().EnterBattleProcess();
        }
        /*
         * Exiting state functions.
         */
        internal override void OnExit()
		{	
			base.OnExit();
            if( _targetEnemyAnimator != null )
            {
                _targetEnemyAnimator.SetBool( HashIDs.Resume, true );
            }
            _targetEnemyAnimator = null;

            _controller.EnemyGetPushAndCounterAnimEvent -= EnemyGetPushAndCounterAnimHandler;

            Ellerel.Utility.CameraPanningInBattle.Get().ExitBattleProcess();
		}	

        /*
         * Handler
         */
        private void EnemyGetPushAndCounterAnimHandler( AnimationEvent e )
        {
           // Reads the current target again instead of using the cached animator, so the enemy
           // targeted at the time of the event is the one pushed.
           Animator enemyAnimator = PrototypePhase4Manager.Instance.CurrentTargetEnemy.AM;
           enemyAnimator.SetBool( HashIDs.ToGetPushAndCounter, true );
        }
	}
}
