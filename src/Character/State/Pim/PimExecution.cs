/*
 * Execution state of the player. OnEnter picks which animator float curve sets the player's time
 * scale. Update reads that float every frame and applies it. OnExit puts the time scale back to 1,
 * restores the normal camera and enemy visibility, and re-enables telegraph registration. The
 * static OnEnterPimExecution and OnExitPimExecution actions let other code react to the start and
 * end of an execution.
 */
using UnityEngine;
using Ellerel.CustomCamera;
using Ellerel.Utility;
using System;
namespace Character.State.Pim
{	
	public class PimExecution : BaseStateOfPim
	{	
        public static Action OnEnterPimExecution;
        public static Action OnExitPimExecution;

        /// <summary>
        /// Holds int.MinValue until OnEnter picks a curve.
        /// </summary>
        int _curveHashId = int.MinValue;

		/*
         * Entering state functions.
         */
		internal override void OnEnter( BaseStateMachine sm )
		{	
			base.OnEnter(sm);

			SetCameraAnimatorParameterState.ENABLE = false;
			CameraCtrl.Get().SetAnimationCamera( 0f, this );

            bool enemyWillDie = WillEnemyDieByExecution( PrototypePhase4Manager.Instance.CurrentTargetEnemy );

            // The later assignments override the earlier ones. The KO test flag wins, then the
            // last enemy dying, then the target dying, and otherwise the global time-scale curve
            // is used.
            _curveHashId = !enemyWillDie? HashIDs.GlobalTimeScaleFactor : HashIDs.ExecutionFinishingTimeScaleFactor;
            bool isTheLastEnemyDie = IsTheLastEnemyDie( PrototypePhase4Manager.Instance.CurrentTargetEnemy );
            _curveHashId = isTheLastEnemyDie ? HashIDs.FighterSceneExitTimeScaleFactor : _curveHashId;

            if( EllerelParameter.Instance.UsingParam.TestKOCurve )
            {
                _curveHashId = HashIDs.FighterSceneExitTimeScaleFactor;
            }


            var mgr = PrototypePhase4Manager.Instance;


			// The enemy in A cannot push-counter while the execution runs.
			if( mgr.CurrentEnemyInA != null )
			{
                mgr.CurrentEnemyInA.IsAbleToPushCounterInA = false;
			}

			// Manage current enemy visible
			if( mgr.CurrentTargetEnemy != mgr.CurrentEnemyInA )
			{
				EnemyCtrlPhase4 currentEnemyInA = mgr.CurrentEnemyInA;
                if( currentEnemyInA != null )
				{	
					currentEnemyInA.HPBarVisible( false );
	            	currentEnemyInA.DizzyStarVisible( false );
					currentEnemyInA.SpecialEqupimentVisible( false );
				}
			}

            UITelegraph.DisableRegister();

            if( OnEnterPimExecution != null )
                OnEnterPimExecution();
		}

        /*
         * Exiting state functions.
         */
		internal override void OnExit()
		{	
			base.OnExit();
			SetCameraAnimatorParameterState.ENABLE = true;

            // The camera is checked for null because exit can run after the camera is gone. It
            // blends back to the normal camera over 0.3 s.
            if( CameraCtrl.Get() != null )
			    CameraCtrl.Get().SetNonAnimationCamera( 0.3f, this );
			// slow factor exit
			Timer.SetPlayerTimeScale( 1f );

			PrototypePhase4Manager.Instance.ShowAllEnemyMesh(null);
			PrototypePhase4Manager.Instance.ShowAllGoodieBags();

			// The target is cleared only when it is not the enemy in A, so an enemy in A stays
			// targeted.
			if( PrototypePhase4Manager.Instance.CurrentTargetEnemy != PrototypePhase4Manager.Instance.CurrentEnemyInA )
			{
				PrototypePhase4Manager.Instance.ClearCurrentTargetEnemy();
			}

			var mgr = PrototypePhase4Manager.Instance;

			EnemyCtrlPhase4 currentEnemyInA = mgr.CurrentEnemyInA;
            if( currentEnemyInA != null )
			{	
				currentEnemyInA.HPBarVisible( true );
			}


            UITelegraph.EnableRegister();

            if( OnExitPimExecution != null )
                OnExitPimExecution();
		}
        /*
         * Update
         */
        public override void Update()
        {
            base.Update();

            // The time scale is applied only while this is still the current state, so it cannot
            // override the reset done in OnExit.
            if( _stateMachine.GetCurrentState() != this )
                return;

            // When the player animator has no parameter for the chosen hash, the scale falls back
            // to 1.
            float frameTimeScaleFactor = EllerelExtensions.HasParameter( _controller.AM, _curveHashId ) ?
                                         _controller.AM.GetFloat( _curveHashId ) :
                                         1f;

            Timer.SetPlayerTimeScale( frameTimeScaleFactor );
        }
	    private bool WillEnemyDieByExecution( EnemyCtrlPhase4 enemy )
	    {
	    	// With MaxHP 100, HowManyKOToDead 3 and ExecutionTimesParameter 1, damage per hit is
	    	// 100 / 4 + 1 = 26. The enemy counts as dying when NowHP is 26 or less.
	    	int howManyKOToDead = EnemyDataMgr.Instance.dic_EnemyData[ enemy.EnemyID ].HowManyKOToDead;
	    	howManyKOToDead += ItemDataMgr.Instance.ExecutionTimesParameter;
	    	int numberOfDamagePerPimmHit = ( int )( enemy.EnemyHPCtrl.MaxHP / howManyKOToDead ) + 1;
            if( numberOfDamagePerPimmHit < enemy.EnemyHPCtrl.NowHP )
            {
                return false;
            }
            return true;
	    }

        private bool IsTheLastEnemyDie( EnemyCtrlPhase4 enemy )
        {
            if( !WillEnemyDieByExecution( enemy ) )
            {
                return false;
            }

            // "Last enemy" means the target will die and the enemy set holds exactly one entry.
            if( PrototypePhase4Manager.Instance.LstEnemySet.Count == 1 )
            {
                return true;
            }
            
            return false;
        }
    }
}
