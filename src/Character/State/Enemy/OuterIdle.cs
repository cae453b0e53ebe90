/*
 * Drives an enemy while it waits in the outer ring, locator state Outer. OnEnter subscribes
 * handlers to the controller's gameplay and animation events, and OnExit removes the same set, so
 * those handlers only react while this state is active. Update writes the animator's idle-type
 * float from player death, crowd membership or the enemy's HP ratio, and copies the animator's
 * global time-scale factor onto the enemy timer. The handlers start the regular wind-up, special
 * attack, timed-input attack, thrown and multi-parried paths; most move the enemy toward position
 * A, send any other enemy already there back with BackToB, and set animator parameters. Once the
 * locator state becomes Inner, the state machine switches to InnerIdle.
 */
namespace Character.State.Enemy
{
	using Ellerel.CustomCamera;
	using UnityEngine;

	/// <summary>
	/// Works through the inherited _controller and _charAnimInfo; OnExit sets both to null, so
	/// every handler here expects to run between OnEnter and OnExit.
	/// </summary>
	public class OuterIdle : BaseStateOfEnemy 
	{
		/// <summary>
		/// Chosen at random in OnEnter for crowd enemies and written to the animator on each Update
		/// while the enemy is in the crowd; otherwise unused.
		/// </summary>
		private eEnemyIdleType _eCIdleType = eEnemyIdleType.C_IDLE_01;
		/// <summary>
		/// True only while Update has set a non-1 enemy time scale, so the reset to 1 is written
		/// once rather than every frame.
		/// </summary>
		private bool _isEnemyTimeScalePushed;

		public OuterIdle()
		{
			
		}

		/// <summary>
		/// Each subscription added here has a matching removal in OnExit; a new one needs its
		/// removal there too, or handlers pile up each time the state is re-entered.
		/// </summary>
		internal override void OnEnter(BaseStateMachine sm)
		{
			base.OnEnter(sm);
			_isEnemyTimeScalePushed = false;
			_controller.IsInAttackAct = false;
			_controller.IsAbleToPushCounterInA = false;

			_controller.ToBeThrowEvent += DoToBeThrow;
			_controller.FaceTargetEvent += DoFaceTarget;
			_controller.SpecialAttackWindupEvent += DoSpecialAttackWindup;
			_controller.SpecialAttackEvent += DoSpecialAttack;
			_controller.ToBeMultiParriedEvent += DoToBeMultiParried;
			_controller.RegularWindUpEvent += DoRegularOuterWindUp;
			_controller.TimedInputAttackEvent += DoTimedInputAttackHandler;
			_controller.ForceRegularAttackInBEvent += DoForceRegularAttackInB;
			_controller.ProjectileFromDEvent += DoProjectileFromD;
			_controller.LocatorStateChangeEvent += DoLocatorStateChangeEvent;
			_controller.EnemyHPCtrl.HPChangeEvent += HPChangeEventHandler;

			_controller.HitPimmAnimEvent += HitPimmHandler;
			_controller.SpecialAttackEndAnimEvent += SpecialAttackEndHandler;
			_controller.RegularAttack_B_EndAnimEvent += RegularAttack_B_EndHandler;
			_controller.RegularWindUp_B_EndAnimEvent += RegularWindUp_B_EndHandler;
			_controller.TryPopNextAttackAnimationEvent += TryPopNextAttackAnimationHandler;

			// LocatorStateChangeEvent is already subscribed at this point, but
			// DoLocatorStateChangeEvent only reacts to Inner, so setting Outer here cannot leave
			// the state.
			_controller.SetLocatorState(eEnemyLocatorStatePh4.Outer);
			_controller.SetEnemyIdleType(eEnemyIdleType.B_IDLE_DEFAULT);
			ResetAllTrigger();
			_controller.EnableFartherEffect(0.3f,0.5f);
			_controller.HPBarVisible(false);
			_controller.DizzyStarVisible(false);

			if (CrowdEnemyManager.Get().IsInCrowdEnemy(_controller))
			{
				// Shuffling the three values and taking the first element picks one idle variant
				// at random per entry.
				var idleTypes = new[] {eEnemyIdleType.C_IDLE_01, eEnemyIdleType.C_IDLE_02, eEnemyIdleType.C_IDLE_03};
				idleTypes.Shuffle();
				_eCIdleType = idleTypes[0];
			}
		}
		/// <summary>
		/// Unsubscribing has to happen before _controller is set to null, because every removal
		/// goes through the controller.
		/// </summary>
		internal override void OnExit()
		{
			base.OnExit();
			if (_controller == null)
				return;
			// The enemy time scale is reset here regardless of _isEnemyTimeScalePushed, so a scale
			// copied by Update never outlives the state.
			Timer.SetEnemyTimeScale(1f);
			if (_controller == null)
				return;
			_controller.ToBeThrowEvent -= DoToBeThrow;
			_controller.FaceTargetEvent -= DoFaceTarget;
			_controller.SpecialAttackWindupEvent -= DoSpecialAttackWindup;
			_controller.SpecialAttackEvent -= DoSpecialAttack;
			_controller.ToBeMultiParriedEvent -= DoToBeMultiParried;
			_controller.RegularWindUpEvent -= DoRegularOuterWindUp;
			_controller.ForceRegularAttackInBEvent -= DoForceRegularAttackInB;
			_controller.TimedInputAttackEvent -= DoTimedInputAttackHandler;
			_controller.ProjectileFromDEvent -= DoProjectileFromD;
			_controller.LocatorStateChangeEvent -= DoLocatorStateChangeEvent;
			_controller.EnemyHPCtrl.HPChangeEvent -= HPChangeEventHandler;

			_controller.HitPimmAnimEvent -= HitPimmHandler;
			_controller.SpecialAttackEndAnimEvent -= SpecialAttackEndHandler;
			_controller.RegularAttack_B_EndAnimEvent -= RegularAttack_B_EndHandler;
			_controller.RegularWindUp_B_EndAnimEvent -= RegularWindUp_B_EndHandler;
			_controller.TryPopNextAttackAnimationEvent -= TryPopNextAttackAnimationHandler;
			_controller = null;
			_charAnimInfo = null;
		}

		/// <summary>
		/// Cases are checked in order: a dead player wins over crowd membership, which wins over
		/// the HP-based idle. Both early returns also skip the time-scale copying below.
		/// </summary>
		public override void Update()
		{
			base.Update();
			if (PlayerCtrlPhase4.Instance.PimmHPCtrl.IsDead())
			{
				_controller.AM.SetFloat(HashIDs.EnemyFloatIdleType, 401f);
				return;
			}
			if (CrowdEnemyManager.Get().IsInCrowdEnemy(_controller))
			{
				_controller.AM.SetFloat(HashIDs.EnemyFloatIdleType, (float)_eCIdleType);
				return;
			}
			UpdateDamageIdleState();
			var globalTimeScaleFactor = _controller.AM.GetFloat(HashIDs.GlobalTimeScaleFactor);
			// The enemy time scale is pushed while the animator reports a factor other than
			// 1, set back to 1 once the factor returns to 1; OnExit sets it back to 1.
			if (globalTimeScaleFactor != 1f)
			{
				Timer.SetEnemyTimeScale(globalTimeScaleFactor);
				_isEnemyTimeScalePushed = true;
			}
			else if (_isEnemyTimeScalePushed)
			{
				Timer.SetEnemyTimeScale(1f);
				_isEnemyTimeScalePushed = false;
			}
		}

		private void UpdateDamageIdleState()
		{
			// Normalised HP is clamped to 0..1 and then mapped in reverse onto 201..0. For
			// example, full HP gives 0, half HP gives 100.5 and zero HP gives 201.
			var ratio = _controller.EnemyHPCtrl.NowHP / _controller.EnemyHPCtrl.MaxHP;
			ratio = Mathf.Clamp01(ratio);
			ratio = Mathf.Lerp(201f, 0f, ratio);
			_controller.AM.SetFloat(HashIDs.EnemyFloatIdleType, ratio);
		}

		/// <summary>
		/// Starts a regular attack from B. It marks the attack, enables the collider buttons, faces
		/// the player and targets a regular A locator near the enemy's origin. The pending DoIdle
		/// trigger is cleared so that it cannot compete with the ToRegularWindUp bool.
		/// </summary>
		private void DoRegularOuterWindUp()
		{
			if (TutorialMgr.EnemyWindUpBEvent != null) TutorialMgr.EnemyWindUpBEvent();
			if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null && 
				!PrototypePhase4Manager.Instance.CurrentEnemyInA.IsDead)
			{
				PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
			}

			_controller.IsInAttackAct = true;
			_controller.CurrentAttackType = eEnemyAttackType.REGULAR_ATTACK_B;
			_controller.ActivateColliderButtons();
			DoFaceTarget(PlayerCtrlPhase4.Instance.gameObject);
			var atkLocator = LocatorManager.Get().TryGetRegularALocator(_controller.OriginTransform);
			_charAnimInfo.SetTransitionGoal(atkLocator);

			_controller.AM.ResetTrigger(HashIDs.DoIdle);
			_controller.AM.SetBool(HashIDs.ToRegularWindUp, true);

			// Copied to a local so that the callback, which runs when the animator reaches its
			// next state, still reaches this enemy even if OnExit has cleared _controller by then.
			var enemyCtrl = _controller;
			_controller.IsAbleToBeCounter = true;

			StateChangeCallbackManager.Get()
				.RegisterOnNextAnimState(_controller.AM, () => { enemyCtrl.IsAbleToBeCounter = false; });

			ChainMgrPhase4.Instance.ChainTimeOutDisable();
			_controller.DisableFartherEffect(0.3f);
			_controller.HPBarVisible(true);

		}

		/// <summary>
		/// Sets Resume, which DoSpecialAttackWindup clears before playing SpecialAttack_Transition.
		/// </summary>
		private void DoSpecialAttack()
		{
        	_controller.AM.SetBool(HashIDs.Resume, true);

		}

		/// <summary>
		/// Forces the enemy straight into SpecialAttack_Transition facing the player. Another
		/// living enemy in A is sent back to B first, and the execution UI is turned off.
		/// </summary>
		private void DoSpecialAttackWindup()
		{
			var phMgr = PrototypePhase4Manager.Instance;
			_controller.IsInAttackAct = true;
			_controller.CurrentAttackType = eEnemyAttackType.SPECIAL_ATTACK;

			UIExecution.Instance.DisableDragExecuBtn();
			UIExecution.Instance.SetActiveExecutionUIandIcon(false);

			if (phMgr.CurrentEnemyInA != null &&
			    phMgr.CurrentEnemyInA != _controller &&
			    !phMgr.CurrentEnemyInA.IsDead) {
				phMgr.CurrentEnemyInA.BackToB();
			}
			
			_charAnimInfo.TargetFacing.SetTarget(PlayerCtrlPhase4.Instance.transform);
			_charAnimInfo.TargetFacing.FaceImmediately();

			// The goal is the special-attack locator for the enemy's size; any other type keeps
			// its previous transition goal.
			if (_controller.EnemyType == eEnemyType.LARGE)
			{
				_charAnimInfo.SetTransitionGoal(LocatorManager.Get()
					.GetLocator(eLocatorType.LRG_ATTACK_SPECIAL_LOCATOR_0));
			}
			else if (_controller.EnemyType == eEnemyType.MEDIUM)
			{
				_charAnimInfo.SetTransitionGoal(LocatorManager.Get()
					.GetLocator(eLocatorType.MED_ATTACL_SPECIAL_LOCATOR_0));
			}
			else if (_controller.EnemyType == eEnemyType.SMALL)
			{
				_charAnimInfo.SetTransitionGoal(LocatorManager.Get()
					.GetLocator(eLocatorType.SML_ATTACL_SPECIAL_LOCATOR_0));
			}

			// All triggers and bools are cleared before Play, so no pending animator transition
			// can pull the enemy out of the forced state.
			_controller.SetTransitionCallback(null);
			_controller.AM.ResetTrigger(HashIDs.DoIdle);
			_controller.AM.ResetTrigger(HashIDs.DoReArm);
			_controller.AM.ResetTrigger(HashIDs.DoGetHitNow);
			_controller.AM.ResetTrigger(HashIDs.DoTransition);
			_controller.AM.SetBool(HashIDs.ToBackToB, false);
			_controller.AM.SetBool(HashIDs.ToSpecialAttack, false);
			_controller.AM.SetBool(HashIDs.ToRegularAttack, false);
			_controller.AM.SetBool(HashIDs.ToRegularWindUp, false);
			_controller.AM.SetBool(HashIDs.Skip, false);
			_controller.AM.SetBool(HashIDs.Resume, false);
			_controller.AM.Play("SpecialAttack_Transition", 0);

			ChainMgrPhase4.Instance.ChainTimeOutDisable();
			if (NewTutorialMgr.Instance.CurrentState == eTutorialState.SPECIAL_ATK)
			{
				NewTutorialMgr.Instance.DelayCall(1.4f, "TeachBreak");
			}

			_controller.DisableFartherEffect(0.3f);
			_controller.HPBarVisible(true);
			// When this parameter flag is on, both special attacks and timed-input attacks reset
			// the attack bonus points.
			if (HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.CounterSpecialAndTIAResetPoints)
			{
				ChainMgrPhase4.Instance.ResetAttackBonusPoint();
			}

		}
		/// <summary>
		/// Throws a brick: it sets the DoThrowBrick trigger, sends the enemy currently in A to idle
		/// and flags BrickDetect.
		/// </summary>
		private void DoProjectileAttack()
		{
			SetTrigger("DoThrowBrick");
			if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null)
			{
				PrototypePhase4Manager.Instance.CurrentEnemyInA.ToIdle();
			}
			BrickDetect.Instance.IsThrowBrickNow = true;
			_controller.DisableFartherEffect(0.3f);
		}
		private void DoProjectileFromD()
		{
			BrickDetect.Instance.IsThrowBrickNow = true;
			SetTrigger("DoThrowFromD");
		}
		/// <summary>
		/// Handles a successful counter that throws this enemy into A. It adds a regular-counter
		/// chain, sends the previous A enemy back, reparents the enemy under AttackPositionA while
		/// keeping its world position, plays BeThrow and registers it as the enemy in A.
		/// </summary>
		private void DoToBeThrow()
		{		
			ChainMgrPhase4.Instance.AddChain(eExecutionPointType.REGULAR_COUNTER);
			ChainMgrPhase4.Instance.ChainTimeOutDisable();
			if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null)
			{
				PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
			}
			_controller.transform.SetParent(PrototypePhase4Manager.Instance.AttackPositionA, true);
			_charAnimInfo.SetTransitionGoal(PrototypePhase4Manager.Instance.AttackPositionA);
			DoFaceTarget(_controller.AttackTransform.gameObject);
			_controller.AM.SetBool(HashIDs.Resume, true);
			_controller.AM.Play("BeThrow", 0);

			_controller.IsPimmParryMe = false;
			_controller.CallEnterBlockingState();

			PrototypePhase4Manager.Instance.SetCurrentEnemyInA(_controller);

			_controller.CheckB2EnemyHopping(true);
			// Only the static BlackCornerEffect call follows this line. That matters if switching
			// to Inner moves the machine to InnerIdle and OnExit clears _controller.
			_controller.SetLocatorState(eEnemyLocatorStatePh4.Inner);
			BlackCornerEffect.Hide();
		}
		/// <summary>
		/// A multi-parry leaves the enemy in the outer ring: it restores the farther effect, hides
		/// the HP bar and removes the telegraph.
		/// </summary>
		private void DoToBeMultiParried()
		{
			_controller.IsInAttackAct = false;
			ChainMgrPhase4.Instance.AddChain(eExecutionPointType.MULTI_COUNTER);
			ChainMgrPhase4.Instance.ChainTimeOutDisable();
			_controller.AM.SetBool(HashIDs.Resume, true);
			_controller.AM.Play("GetMultiParried", 0);
			_controller.IsPimmParryMe = false;

			_controller.EnableFartherEffect(0.3f, 0.5f);
			_controller.HPBarVisible(false);
			BlackCornerEffect.Hide();
			UITelegraph.UnRegister(_controller);
		}

		/// <summary>
		/// The player's idle timer is started after the switch to InnerIdle and uses nothing from
		/// this state.
		/// </summary>
		private void DoLocatorStateChangeEvent()
		{
			if (_controller.NowLocatorState == eEnemyLocatorStatePh4.Inner)
			{
				SetState(typeof(InnerIdle));
				PlayerCtrlPhase4.Instance.PlayerIdleTimer();
			}
		}

		/// <summary>
		/// Sends the same DoMultiParryFail trigger and enemy type to the player, enemy and camera
		/// animators so that the three play a matching sequence, then makes this enemy the one in A
		/// and the current target.
		/// </summary>
		private void DoPimMultiParryFail()
		{
			BlackCornerEffect.Hide();
			PlayerCtrlPhase4.Instance.ResetExecutionProcess();
			PlayerCtrlPhase4.Instance.AM.SetInteger(HashIDs.EnemyType, (int) _controller.EnemyType);
			PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.DoMultiParryFail);
			_controller.AM.SetTrigger(HashIDs.DoMultiParryFail);
			CameraCtrl.Get().SetAnimationCamera(0.01f, null);
			CameraCtrl.Get().Animator.SetInteger(HashIDs.EnemyType, (int) _controller.EnemyType);
			CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoMultiParryFail);
			PrototypePhase4Manager.Instance.SetCurrentEnemyInA(_controller);
			PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(_controller);
			_controller.SetLocatorState(eEnemyLocatorStatePh4.Inner);
		}

		/// <summary>
		/// Stops targeting, reparents the enemy under a regular A locator near its origin, and lets
		/// the animator resume into the regular attack.
		/// </summary>
		private void DoForceRegularAttackInB()
		{
			_controller.IsPimmParryMe = false;
			_controller.GetTargetFacing().SetIsTargeting(false);
			var atkLocator = LocatorManager.Get().TryGetRegularALocator(_controller.OriginTransform);
			_controller.transform.SetParent(atkLocator, true);
			_charAnimInfo.SetTransitionGoal(atkLocator);
        	_controller.AM.SetBool(HashIDs.Resume, true);
        	_controller.AM.SetBool(HashIDs.ToRegularAttack, true);

		}
		/// <summary>
		/// Starts a timed-input attack. Another living enemy in A is sent back, this enemy becomes
		/// the target, and it is reparented to POSITION_A and set to face it.
		/// </summary>
		private void DoTimedInputAttackHandler()
		{
			var enemyInA = PrototypePhase4Manager.Instance.CurrentEnemyInA;
			if (enemyInA != null &&
			    enemyInA != _controller &&
			    !enemyInA.IsDead) {
				PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
			}

			PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(_controller);

			// The delay flag is set only when the world ID equals World001.
			if (StageDataMgr.Instance.GetWorldIDByStageID() == "World001")
			{
				PrototypePhase4Manager.Instance.DelayAttackFromBafterTIA = true;
			}
			ChainMgrPhase4.Instance.ChainTimeOutDisable();
			_controller.IsInAttackAct = true;
			_controller.CurrentAttackType = eEnemyAttackType.TIMED_INPUT_ATTACK;
			// Logs when a DoIdle trigger is still pending, then clears it so that it cannot
			// override the attack.
			if (_controller.AM.GetBool(HashIDs.DoIdle))
			{
				Debug.LogError("DoIdle is true in DoTimedInputAttackHandler");
			}
			_controller.AM.ResetTrigger(HashIDs.DoIdle);
			_controller.AM.SetBool(HashIDs.Resume, false);
			_controller.AM.SetInteger(HashIDs.AttackType, 0);
			_controller.AM.SetInteger(HashIDs.EnemyType, (int) _controller.EnemyType);
			_controller.transform.SetParent(LocatorManager.Get().GetLocator(eLocatorType.POSITION_A), true);
			_charAnimInfo.SetTransitionGoal(LocatorManager.Get().GetLocator(eLocatorType.POSITION_A));
			_charAnimInfo.TargetFacing.SetTarget(LocatorManager.Get().GetLocator(eLocatorType.POSITION_A));

			UIExecution.Instance.DisableDragExecuBtn();
			UIExecution.Instance.SetActiveExecutionUIandIcon(false);
			
			_controller.EnableTrailEffect();
			// Large and medium enemies pass through DoTimedInputAttackHoldProcess with argument 1.
			// Small enemies go straight to DoTimedInputAttackProcess with 0.
			if (_controller.EnemyType == eEnemyType.LARGE || _controller.EnemyType == eEnemyType.MEDIUM)
			{
				_controller.DoTransition(DoTimedInputAttackHoldProcess, 1);
			}
			else
			{
				_controller.DoTransition(DoTimedInputAttackProcess, 0);
			}

			_controller.HPBarVisible(true);
			_controller.CheckB2EnemyHopping(false);
			if (HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.CounterSpecialAndTIAResetPoints)
			{
				ChainMgrPhase4.Instance.ResetAttackBonusPoint();
			}
		}

		/// <summary>
		/// Resumes the animator and defers DoTimedInputAttackProcess until the animator enters its
		/// next state.
		/// </summary>
		private void DoTimedInputAttackHoldProcess()
		{
			_controller.AM.SetBool(HashIDs.Resume, true);
			StateChangeCallbackManager.Get()
				.RegisterOnNextAnimState(_controller.AM, DoTimedInputAttackProcess);
		}

		/// <summary>
		/// Small enemies run the push-and-counter performance and others open the TIA pattern.
		/// After facing the player, the enemy switches to Inner.
		/// </summary>
		private void DoTimedInputAttackProcess()
		{
			UIExecution.Instance.EnableDragExecuBtn();
			if (_controller.EnemyType == eEnemyType.SMALL)
			{
				_controller.DoPushAndCounterPerformance();
			}
			else
			{
				_controller.OpenTIAPattern();
			}
			_controller.DisableTrailEffect();

			_charAnimInfo.TargetFacing.SetTarget(PlayerCtrlPhase4.Instance.transform);
			_charAnimInfo.TargetFacing.FaceImmediately();

			_controller.SetLocatorState(eEnemyLocatorStatePh4.Inner);
		}

		private void TryPopNextAttackAnimationHandler()
		{
			// A value of -1 is treated as no queued attack: it is logged and nothing is triggered.
			var attackType = TimedInputAttackManager.Get().PopQueueAttackType();
			if (attackType == -1)
			{
				Debug.Log("This should not be happening, attacktype = -1");
				return;
			}
			_controller.AM.SetInteger(HashIDs.AttackType, attackType);
			_controller.AM.SetTrigger(HashIDs.DoGetSequentialPushAndCounter);
			PlayerCtrlPhase4.Instance.TryEnterPimPushAndCounterState(_controller);
			// Only large enemies also drive the camera animator with generic type 1 and the popped
			// attack type.
			if (_controller.EnemyType == eEnemyType.LARGE)
			{
				CameraCtrl.Get().Animator.SetInteger(HashIDs.GenericType, 1);
				CameraCtrl.Get().Animator.SetInteger(HashIDs.AttackType, attackType);
				CameraCtrl.Get().Animator.SetInteger(HashIDs.EnemyType, (int) eEnemyType.LARGE);

				CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoGetSequentialPushAndCounter);
			}
		}

		/// <summary>
		/// Chooses what follows the end of a B wind-up. Hit-and-out attacks at once, a parrying
		/// enemy waits for its block, and the second-to-last throw fails the multi-parry. For
		/// example, TotalThrowEnemy 3 with AccuThrowEnemy 2 gives 3 - 2 = 1. Otherwise the enemy
		/// attacks, or it queues multiple wind-ups when DelayMultiWindup is on.
		/// </summary>
		private void RegularWindUp_B_EndHandler(AnimationEvent e)
		{
			_controller.DeactivateColliderButtons();
			UITelegraph.UnRegister(_controller);
			BlackCornerEffect.Hide();
			if (_controller.IsHitAndOut)
			{
				DoForceRegularAttackInB();
			}
			else if (_controller.IsPimmParryMe)
			{
				//doing nothing, block will eventually happen.
			}
			else if (PrototypePhase4Manager.Instance.TotalThrowEnemy > 1 &&
			         PrototypePhase4Manager.Instance.TotalThrowEnemy - PrototypePhase4Manager.Instance.AccuThrowEnemy == 1)
			{
				DoPimMultiParryFail();
				
			}
			else
			{
				if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.TEST_ANIMATION)
				{
					DoForceRegularAttackInB();
				}
				else if (!SceneMenuMgr.Instance.DelayMultiWindup)
				{
					DoForceRegularAttackInB();
					PrototypePhase4Manager.Instance.CurrentWindUpInBEnemies.Clear();
				}
				else
				{
					PrototypePhase4Manager.Instance.StopMultiWindup();
					// If enemies are already waiting, this end event returns without attacking and
					// leaves CurrentWindUpInBEnemies untouched.
					if (PrototypePhase4Manager.Instance.MultiAtkWaitingEnemies.Count > 0) return;
					// This enemy attacks now. Every other wound-up enemy that is not parrying is
					// queued in MultiAtkWaitingEnemies with its collider buttons off.
					foreach (EnemyCtrlPhase4 enemy in PrototypePhase4Manager.Instance.CurrentWindUpInBEnemies)
					{
						if (enemy == _controller)
							enemy.ForceRegularAttackInB();
                		if (enemy != _controller && !enemy.IsPimmParryMe)
                		{
							PrototypePhase4Manager.Instance.MultiAtkWaitingEnemies.Add(enemy);
							enemy.DeactivateColliderButtons();
            	        }
					}
					PrototypePhase4Manager.Instance.CurrentWindUpInBEnemies.Clear();
				}
			}
		}

		/// <summary>
		/// Hit-and-out enemies return to their origin. Any other enemy lands in A: it blocks,
		/// replaces the previous A enemy, and becomes the current target and the enemy in A.
		/// </summary>
		private void RegularAttack_B_EndHandler(AnimationEvent e)
		{
			if (_controller.IsHitAndOut)
			{
				_controller.IsInAttackAct = false;
				_controller.FaceTarget(PlayerCtrlPhase4.Instance.gameObject);
				_charAnimInfo.SetTransitionGoal(_controller.OriginTransform);
			}
			else
			{
				_controller.FaceTarget(PlayerCtrlPhase4.Instance.gameObject);
				PlayerCtrlPhase4.Instance.FaceTarget(PrototypePhase4Manager.Instance.AttackPositionA.gameObject);
				_controller.SetEnemyIdleType(eEnemyIdleType.A_IDLE_AWAKE);
				_controller.transform.SetParent(PrototypePhase4Manager.Instance.AttackPositionA, true);
				_charAnimInfo.SetTransitionGoal(PrototypePhase4Manager.Instance.AttackPositionA);
				PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(_controller);

				_controller.CallEnterBlockingState();

				if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null &&
				    PrototypePhase4Manager.Instance.CurrentEnemyInA != _controller) {
					PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
				}

				_controller.EnableFartherEffect(0.3f, 0.5f);
				PrototypePhase4Manager.Instance.SetCurrentEnemyInA(_controller);

				// The hopping check runs only when no enemies are queued for a multi-attack.
				if (PrototypePhase4Manager.Instance.MultiAtkWaitingEnemies.Count == 0)
				{
					_controller.CheckB2EnemyHopping(true);
				}

				_controller.SetLocatorState(eEnemyLocatorStatePh4.Inner);

				// CurrentEnemyInA was set to this enemy just above, so this sends it back to B,
				// then schedules the next queued attacker after MultiAttackLatency.
				if (PrototypePhase4Manager.Instance.MultiAtkWaitingEnemies.Count > 0)
				{
					PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
					var delayToAttack = HamsterdamParameter.Instance.UsingParam.EnemyMultiAttacks.MultiAttackLatency;
					this.SetDelayCall(delayToAttack, NextEnemyAttack, 0, false);
				}

				// Tutorial stages T003 and T004 pass 2 and 4 to the fail-counter check.
				if (StageDataMgr.Instance.NowStageID == "StageT003")
				{
					TutorialMgr.Instance.FailCounterCheck(2);
				}
				
				if (StageDataMgr.Instance.NowStageID == "StageT004")
				{
					TutorialMgr.Instance.FailCounterCheck(4);
				}

				TutorialMgr.Instance.CheckCounterBFail();
			}
		}

		/// <summary>
		/// Serves the queue in order: the first waiting enemy attacks and is removed. Further calls
		/// are only scheduled by later RegularAttack_B_EndHandler runs that find the queue
		/// non-empty.
		/// </summary>
		private void NextEnemyAttack()
		{
			PrototypePhase4Manager.Instance.MultiAtkWaitingEnemies[0].ForceRegularAttackInB();
			PrototypePhase4Manager.Instance.MultiAtkWaitingEnemies.RemoveAt(0);
		}
		/// <summary>
		/// The HP bar is only updated when the testEnemyHPBar flag is set.
		/// </summary>
		private void HPChangeEventHandler(float HPChangeValue)
		{
			if (SceneMenuMgr.Instance.testEnemyHPBar)
			{
				_controller.UpdateHPBar(HPChangeValue);
			}
		}
	}

}
