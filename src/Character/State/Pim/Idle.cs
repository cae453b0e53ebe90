/*
 * Idle state of the player character, and the base class of PimDodgeAndCounter and PimParryA.
 * OnEnter attaches its handlers to controller events, to the static gamepad and motion-charge
 * events, and to LeanTouch finger events, and OnExit removes the same set. The handlers drive the
 * player Animator with parameters, triggers and direct Play calls, and set the manager's current
 * target enemy. When SceneMenuMgr.TestBlockingState is on, entry replays input that is already
 * held, and exit clears the charge timer, the charging particle and the charging animator bools.
 */
using UnityEngine;
using DG.Tweening;
using Lean;

namespace Character.State.Pim
{
	public class Idle : BaseStateOfPim
	{	
        /*
         * Entering state functions.
         */
		internal override void OnEnter( BaseStateMachine sm )
		{	
			base.OnEnter(sm);

			// Clears the inherited attack lock on every entry, so each visit to Idle, or to a
			// state derived from it, starts unlocked.
			_isAttackLock = false;

			// Each += in OnEnter has a matching -= in OnExit. Without the removal, a handler stays
			// attached after the state ends, and a second entry would attach it twice, so it would
			// fire twice.
			_controller.FaceTargetEvent += DoFaceTarget;
			_controller.GetHitEvent += DoGetHit;
			_controller.ThrowBEvent += DoThrowB;
            _controller.MultiThrowBEvent += DoMultiThrowB;
			_controller.KickProjectileEvent += DoKickProjectile;

            // 新手新增 - 拖曳攻擊成功事件
            _controller.TimedInputProgressSuccessEvent += TimedInputProgressSuccessHandler;

            // GamepadController and LeanTouch events are static, so these subscriptions outlive
            // this state instance unless OnExit removes them.
            GamepadController.OnChargingStartEvent += ControllerChargingStart;
            GamepadController.OnChargingEndEvent += ControllerChargingEnd;

            GamepadController.OnMotionChargingStartEvent += MotionChargingStartHandler;
            GamepadController.OnMotionChargingEndEvent += MotionChargingEndHandler;
            GamepadController.MotionTriggerChargeAttackEvent += MotionTriggerChargeAttack;
            MotionChargeController.Get().MotionChargingProgressEvent += MotionChargingProgressHandler;

            LeanTouch.OnFingerSwipeRight += OnSwipeRight;
           
            LeanTouch.OnFingerDown += OnPressStart;
            LeanTouch.OnFingerUp += OnPressUp;

        	// 戰鬥結束
			if( PrototypePhase4Manager.Instance.IsGameEnd  &&  PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP > 0 )
			{
				// Runs only when the game has ended and the player's HP is still above zero. The
				// celebration exit is scheduled at 1 s and the stage-clear UI at 2.5 s, which is
				// 1.5 s after the celebration starts.
				EllerelExtensions.SetDelayCall( this, 1f, PlayerCtrlPhase4.Instance.DoFighterExit_Celebrate, 0, false );
				EllerelExtensions.SetDelayCall( this, 2.5f, UIFighterResult.Instance.StageClearUIOpen, 0, false );
			}

            // PimParryA derives from Idle and runs this OnEnter too, so it is excluded here. A
            // finger or button that is already held on entry fired its down event before these
            // handlers were attached, so that input is replayed by hand.
            if( SceneMenuMgr.Instance.TestBlockingState && !( PlayerCtrlPhase4.Instance.IsInState<PimParryA>() ) )
            {
                // The press is replayed only for exactly one finger that is not over GUI.
                if( LeanTouch.Fingers.Count == 1 && !LeanTouch.GuiInUse )
                {
                    OnPressStart( LeanTouch.Fingers[ 0 ] );
                }               

                // A held gamepad charge button wins over motion charging. Motion charging is
                // replayed only when the input controller exists and motion input is enabled.
                if( GamepadController.Get().GetInputController() != null && GamepadController.Get().GetInputController().HoldingChargeButton )
                {
                    ControllerChargingStart();
                }
                else if( GamepadController.Get().GetInputController() != null && GamepadController.Get().GetInputController().MotionCharging && MotionController.Get().isMotionEnable() )
                {
                    MotionChargingStartHandler();
                }
                    
            }  

			// Turns the running effect off on entry, so the effect is not shown while in Idle.
			PlayerRigParticles.DeactivateEffects( EllerelDefine.RE_RUNNING );
		}
        /*
         * Exiting state functions.
         */
		internal override void OnExit()
		{	
			base.OnExit();

            // Ends any motion charge on every exit, whether or not one was started, and does this
            // before the handlers are detached.
            MotionChargingEndHandler();

			_controller.FaceTargetEvent -= DoFaceTarget;
			_controller.GetHitEvent -= DoGetHit;
			_controller.ThrowBEvent -= DoThrowB;
            _controller.MultiThrowBEvent -= DoMultiThrowB;
			_controller.KickProjectileEvent -= DoKickProjectile;

            _controller.TimedInputProgressSuccessEvent -= TimedInputProgressSuccessHandler;

            GamepadController.OnChargingStartEvent -= ControllerChargingStart;
            GamepadController.OnChargingEndEvent -= ControllerChargingEnd;

            GamepadController.OnMotionChargingStartEvent -= MotionChargingStartHandler;
            GamepadController.OnMotionChargingEndEvent -= MotionChargingEndHandler;
            GamepadController.MotionTriggerChargeAttackEvent -= MotionTriggerChargeAttack;
            MotionChargeController.Get().MotionChargingProgressEvent -= MotionChargingProgressHandler;

            LeanTouch.OnFingerSwipeRight -= OnSwipeRight;
            LeanTouch.OnFingerDown -= OnPressStart;
            LeanTouch.OnFingerUp -= OnPressUp;

            // Mirrors the TestBlockingState replay in OnEnter. The timer and particle are always
            // reset, but the animator charging bools are cleared only when IsCharging was set.
            if( SceneMenuMgr.Instance.TestBlockingState )
            {
                PlayerCtrlPhase4.Instance.ChargeTimer = 0.0f;
                PlayerCtrlPhase4.Instance.DisableChargingParticle();

                if( PlayerCtrlPhase4.Instance.IsCharging )
                {
                    PlayerCtrlPhase4.Instance.IsCharging = false;
                    _controller.AM.SetBool( HashIDs.ToCharging, false );
                    _controller.AM.SetBool( HashIDs.ToFullCharged, false );
                }
                
            }
		}

        /*
         * Controller 
         */
        private void ControllerChargingStart()
        {
            // The gamepad charge button is handled as a finger press with no finger.
            OnPressStart( null );
        }

        private void ControllerChargingEnd()
        {
            // Releasing the charge button runs the base-class release with no finger, then may
            // turn the release into an attack.
            base.OnPressUp( null );
            TryDoAttackInChargingEndCase();
        }

        private void TryDoAttackInChargingEndCase()
        {
            // Returns early when the controller or its GameObject is missing. Unity's == null
            // check is also true for destroyed objects, so a late event after teardown does
            // nothing.
            if( _controller == null || _controller.gameObject == null )
                return;
            
            // Outside TestBlockingState a release attacks. In that mode the release only ends the
            // charge.
            if( !SceneMenuMgr.Instance.TestBlockingState )
                TryDoAttack( null );        
        }
      

        /*
         * 攻擊成功事件
         */
        private void TimedInputProgressSuccessHandler( BaseIAWidget widget )
        {            
            // Runs when a timed-input widget succeeds. It plays the block against
            // SpeciakAttackEnemy in the direction that enemy's type requires.
            EnemyCtrlPhase4 specialEnemy = PrototypePhase4Manager.Instance.SpeciakAttackEnemy;
            if( specialEnemy == null )
            {
                Debug.Log( "Can't find specialAttackEnemy" );
                return;
            }
            // 設定格擋方向
            int inputDirection = 0;
            // The chained ternaries change the value only on the line that matches: LARGE gives
            // UP, MEDIUM gives LEFT, SMALL gives RIGHT. Any other type leaves the value at 0. This
            // is the same mapping that CanDoBreakAtk enforces.
            inputDirection = specialEnemy.EnemyType == eEnemyType.LARGE ? (int)( eInputDirection.UP ) : inputDirection;
            inputDirection = specialEnemy.EnemyType == eEnemyType.MEDIUM ? (int)( eInputDirection.LEFT ) : inputDirection;
            inputDirection = specialEnemy.EnemyType == eEnemyType.SMALL ? (int)( eInputDirection.RIGHT ) : inputDirection;
            // 設定格鎖定對象 

            PrototypePhase4Manager.Instance.ClearCurrentTargetEnemy();
            // The old target is cleared before the new one is set. The enemy's Resume is then set
            // to false, which holds its animator during the block.
            PrototypePhase4Manager.Instance.SetCurrentTargetEnemy( specialEnemy );
            specialEnemy.AM.SetBool( HashIDs.Resume, false );
            // The player turns to the fixed POSITION_A locator, not to the enemy's own transform.
            Transform fixPosA = LocatorManager.Get().GetLocator( eLocatorType.POSITION_A );
            DoFaceTargetInstantly( fixPosA );
            // 播放格檔
            _controller.AM.SetInteger( HashIDs.InputDirection, inputDirection );
            SetBool( HashIDs.ToBreakAtk, true );
            PlayerCtrlPhase4.Instance.PlayerIdleTimer();

            // SpeciakAttackEnemy is read again here. The normalized-time effect is stopped before
            // the success tap effect plays.
            EnemyCtrlPhase4 bossForSuccessfulTap = PrototypePhase4Manager.Instance.SpeciakAttackEnemy;
            bossForSuccessfulTap.StopNormalizedTimeEffect();
            bossForSuccessfulTap.SuccessfulTapEffect();
        }

        /*
        * 格擋
        */
        private void DoBreakAtk( eInputDirection inputDirection )
		{
            // The tutorial gate runs first. In the SPECIAL_ATK tutorial a wrong direction returns
            // at once. A right direction reports success to the tutorial, even though the game-end
            // and CanDoBreakAtk checks below can still reject the block.
            if( NewTutorialMgr.Instance.CurrentState == eTutorialState.SPECIAL_ATK )
            {
                if( !NewTutorialMgr.Instance.CanDoBreakAtk_Tutorial( inputDirection ) )
                    return;

                NewTutorialMgr.Instance.TeachBreakSuccess();
            }

			if( PrototypePhase4Manager.Instance.IsGameEnd )
				return;

            if( !CanDoBreakAtk( inputDirection ) ) return;
            
            // Any enemy standing in position A is told to dodge before the block is played.
            if( PrototypePhase4Manager.Instance.CurrentEnemyInA != null )
            {
                PrototypePhase4Manager.Instance.CurrentEnemyInA.Dodge();
            }

            // 設定格鎖定對象 
            EnemyCtrlPhase4 specialEnemy = PrototypePhase4Manager.Instance.SpeciakAttackEnemy;
            PrototypePhase4Manager.Instance.ClearCurrentTargetEnemy();
            PrototypePhase4Manager.Instance.SetCurrentTargetEnemy( specialEnemy );
            specialEnemy.AM.SetBool( HashIDs.Resume, false );

            Transform fixPosA = LocatorManager.Get().GetLocator( eLocatorType.POSITION_A );
            DoFaceTargetInstantly( fixPosA );

            // 播放格檔
            _controller.AM.SetInteger( HashIDs.InputDirection, (int)inputDirection );
            SetBool( HashIDs.ToBreakAtk, true );
            PlayerCtrlPhase4.Instance.PlayerIdleTimer();

            EnemyCtrlPhase4 bossForSuccessfulTap = PrototypePhase4Manager.Instance.SpeciakAttackEnemy;
            bossForSuccessfulTap.StopNormalizedTimeEffect();
            bossForSuccessfulTap.SuccessfulTapEffect();
        }

        /// <summary>
        /// Returns false while a brick is being thrown, when there is no special enemy, or when
        /// that enemy cannot be countered. It also returns false when the direction does not match
        /// the enemy type, for example a MEDIUM enemy with UP. Enemy types other than these three
        /// accept any direction.
        /// </summary>
        private bool CanDoBreakAtk( eInputDirection inputDirection )
        {
            if( BrickDetect.Instance.IsThrowBrickNow ) return false;            
            EnemyCtrlPhase4 specialEnemy = PrototypePhase4Manager.Instance.SpeciakAttackEnemy;
            if( specialEnemy == null ) return false;  
            if( !( specialEnemy.IsAbleToBeCounter ) ) return false;                       
            // 檢查可否格檔
            if(  ( specialEnemy.EnemyType == eEnemyType.LARGE )  &&  ( inputDirection != eInputDirection.UP )  ) return false;
            if(  ( specialEnemy.EnemyType == eEnemyType.MEDIUM )  &&  ( inputDirection != eInputDirection.LEFT )  ) return false;
            if(  ( specialEnemy.EnemyType == eEnemyType.SMALL )  &&  ( inputDirection != eInputDirection.RIGHT )  ) return false;            

            return true;
        }

		/*
		 * 繞過 Idle 狀態的格檔方向函式 
		 */ 
		private void OnSwipeUp( LeanFinger finger )
		{
			DoBreakAtk( eInputDirection.UP );	
		}
        private void OnDragUp( LeanFinger finger )
        {
            DoBreakAtk( eInputDirection.UP );
        }

		private void OnSwipeLeft( LeanFinger finger )
		{
			DoBreakAtk( eInputDirection.LEFT );
		}
        private void OnDragLeft( LeanFinger finger )
        {
            DoBreakAtk( eInputDirection.LEFT );
        }

        private void OnSwipeRight( LeanFinger finger )
        {
            // The dodge happens only while the controller allows dodging a projectile.
            if( !_controller.IsAbleToDodgeProjectile ) return;

            // Switches to the animation camera at once (0 s blend). It then sets GenericType to 0
            // before firing DoDodge, on both the camera and the player animators.
            Ellerel.CustomCamera.CameraCtrl.Get().SetAnimationCamera( 0f, null );
            Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetInteger( HashIDs.GenericType, 0 );
            Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetTrigger( HashIDs.DoDodge );

            _controller.AM.SetInteger( HashIDs.GenericType, 0 );
            _controller.AM.SetTrigger( HashIDs.DoDodge );
        }
        private void OnDragRight( LeanFinger finger )
        {
            DoBreakAtk( eInputDirection.RIGHT );
        }

		/*
		 * 繞過 Idle 狀態的大絕招播放函式
		 */ 
		private void DoThrowB( EnemyCtrlPhase4 enemy )
		{
            // The pending transition goal is snapped and the player faces the enemy instantly,
            // before the throw begins.
            _charAnimInfo.SnapTransitionGoal();
			base.DoFaceTargetInstantly( enemy.OriginTransform );
            UITelegraph.UnRegister(null);

            // ToMultiParry is cleared so the animator does not take the multi-parry path alongside
            // the throw.
            _controller.AM.SetBool( HashIDs.ToMultiParry, false );
            _controller.AM.SetInteger( HashIDs.EnemyType, ( int )enemy.EnemyType );

            string stateName = string.Empty;
            // The throw clip is picked from the enemy type. Unknown types fall back to the
            // small-enemy throw.
            switch( enemy.EnemyType )
            {
                case eEnemyType.SMALL:
                    stateName = "ThrowSML";
                    break;

                case eEnemyType.MEDIUM:
                    stateName = "ThrowMED";
                    break;

                case eEnemyType.LARGE:
                    stateName = "ThrowLRG";
                    break;

                default:
                    stateName = "ThrowSML";
                    break;
            }
            // Play on layer 0 jumps straight into the named state instead of waiting for an
            // animator transition. The transition goal is set afterwards, toward the enemy's
            // origin.
            _controller.AM.Play(stateName,0);
            _charAnimInfo.SetTransitionGoal(enemy.OriginTransform);
		
            // The enemy is marked as parried before ToBeThrow runs. Telegraph registration is then
            // switched off, and PimParryA and PimParryB switch it back on in their OnExit.
            enemy.IsPimmParryMe = true;
			enemy.ToBeThrow();
            UITelegraph.DisableRegister();

            // The attack bonus points are reset only when the active parameter set asks for it.
            if( EllerelParameter.Instance.UsingParam.AttackBonusSystemParameter.ParryEnemyResetPoints  ) 
                ChainMgrPhase4.Instance.ResetAttackBonusPoint();
		}

        /*
         * Multi-parry
         */
        private void DoMultiThrowB( EnemyCtrlPhase4 enemy )
        {
            // Unlike DoThrowB, this fires a trigger instead of a direct Play. It does not snap or
            // face the enemy, and it leaves telegraph registration on.
            UITelegraph.UnRegister(null);

            _controller.AM.SetInteger( HashIDs.EnemyType, ( int )enemy.EnemyType );
            _controller.AM.SetTrigger( HashIDs.ToMultiParry );

            _charAnimInfo.SetTransitionGoal(enemy.OriginTransform);

            enemy.IsPimmParryMe = true;
            enemy.ToBeMultiParried();

            if( EllerelParameter.Instance.UsingParam.AttackBonusSystemParameter.ParryEnemyResetPoints  ) 
                ChainMgrPhase4.Instance.ResetAttackBonusPoint();
        }


        /*
         * 繞過 Idle 狀態的回擋飛彈函式
         */ 
        private void DoKickProjectile( EnemyCtrlPhase4 enemy )
        {
            // Fires the trigger by its string name, not by a HashIDs value.
            SetTrigger("DoKickProjectile");
        }
	}
}
