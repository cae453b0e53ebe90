namespace Character.State.Pim.Runner
{
	using Ellerel.Character.CustomStructure;
	using Ellerel.Utility.CustomStructure;
	using UnityEngine;

	// Slider state
	public class RunnerSlide : BaseRunnerStateOfPim
	{
		/// <summary>
		/// With zero, CheckFallingProcess runs on every physics step, since the counter is past
		/// zero after one increment.
		/// </summary>
		private static int UPDATE_FALLING_FRAME = 0;

		private int			_accuCheckFallingFrame;
		private int			_delaySwipeDownFrames;

		public RunnerSlide()
		{

		}

		
		internal override void OnEnter(BaseStateMachine sm)
		{
			base.OnEnter(sm);

			this._accuCheckFallingFrame = 0;
			// Swipe-down and drag-down are ignored for the first 10 physics steps of the slide, so
			// the same gesture that started it does not also drop through a platform.
			this._delaySwipeDownFrames = 10;

			// Halving height and center keeps the bottom of the capsule in place only when the
			// center sits at half the height; OnExit doubles both, so every enter must be paired
			// with an exit.
			this._bodyCollider.height = this._bodyCollider.height / 2f;
			this._bodyCollider.center = this._bodyCollider.center / 2f;
			FMODAudioManager.Get().SetParameter(_usingFMODDesc.RunnerParams.ScooterLoopEvent,
												"Grind", 1);

			this._runnerExtCtrl.OnSwipeUpEvent 		+= this.OnSwipeUp;
			this._runnerExtCtrl.OnSwipeDownEvent 	+= this.OnSwipeDown;
			Lean.LeanTouch.OnFingerSwipeUp 			+= this.OnSwipeUp;
			Lean.LeanTouch.OnFingerSwipeDown 		+= this.OnSwipeDown;

			GamepadController.DoRunnerJumpEvent 	+= this.OnSwipeUp;
			GamepadController.DoRunnerSlideEvent 	+= this.OnSwipeDown;
			GamepadController.OnLeftStickUpEvent 	+= this.OnSwipeUp;
			GamepadController.OnLeftStickDownEvent 	+= this.OnSwipeDown;

			this._runnerExtCtrl.DoDashEvent 		+= this.DoDashHandler;
		}

		
		internal override void OnPostEnter()
		{
			base.OnPostEnter();

			this._runnerExtCtrl.IsDashAble = true; // restore dash ability from double jump
			
			// DoSlide schedules SlideComplete after DuckDuration; OnExit removes that call so it
			// does not fire in a later state.
			this.DoSlide();
		}

		
		internal override void OnExit()
		{
			base.OnExit();

			// SlideComplete returns at once unless this is still the current state.
			this.SlideComplete();

			this._controller.AM.ResetTrigger(HashIDs.DoSlide);
			if(this._runnerExtCtrl.ScooterAnimator)
			{ this._runnerExtCtrl.ScooterAnimator.ResetTrigger(HashIDs.DoSlide); }

			this._bodyCollider.height = this._bodyCollider.height*2f;
			this._bodyCollider.center = this._bodyCollider.center*2f;
			FMODAudioManager.Get().SetParameter(_usingFMODDesc.RunnerParams.ScooterLoopEvent,
												"Grind", 0);

			this._runnerExtCtrl.OnSwipeUpEvent 		-= this.OnSwipeUp;
			// Left and right handlers are removed here but never added in OnEnter; removing a
			// delegate that is not attached leaves the event unchanged.
			this._runnerExtCtrl.OnSwipeLeftEvent 	-= this.OnSwipeLeft;
			this._runnerExtCtrl.OnSwipeRightEvent 	-= this.OnSwipeRight;
			this._runnerExtCtrl.OnSwipeDownEvent 	-= this.OnSwipeDown;
			Lean.LeanTouch.OnFingerSwipeUp 			-= this.OnSwipeUp;
			Lean.LeanTouch.OnFingerSwipeLeft 		-= this.OnSwipeLeft;
			Lean.LeanTouch.OnFingerSwipeRight 		-= this.OnSwipeRight;
			Lean.LeanTouch.OnFingerSwipeDown 		-= this.OnSwipeDown;

			GamepadController.DoRunnerJumpEvent 	-= this.OnSwipeUp;
			GamepadController.DoRunnerSlideEvent 	-= this.OnSwipeDown;
			GamepadController.OnLeftStickUpEvent 	-= this.OnSwipeUp;
			GamepadController.OnLeftStickDownEvent 	-= this.OnSwipeDown;

			this._runnerExtCtrl.DoDashEvent 		-= this.DoDashHandler;

			HamsterdamExtensions.RemoveDelayCall(this, this.SlideComplete);

			// Grinding speed is set every physics step on a wire, so it is cleared here or it
			// would carry into the next state.
			this._runnerExtCtrl.HSpeeds.GrindingSpeed = 0f;
		}

		
		public override void FixedUpdate()
		{
			base.FixedUpdate();
			
			this._accuCheckFallingFrame++;
			this._delaySwipeDownFrames--;

			if(this._accuCheckFallingFrame > UPDATE_FALLING_FRAME)
			{
				// This can call SetState(RunnerFall), which is why the state is checked again
				// before the grinding speed is written.
				this.CheckFallingProcess();
				this._accuCheckFallingFrame = 0;
			}

			if(this._stateMachine.IsInState<RunnerSlide>() == false)
			{ return; }
			
			if(this._runnerExtCtrl.StandPlatformType == ePlatformType.WIRE)
			{ this._runnerExtCtrl.HSpeeds.GrindingSpeed = this._usingParams.GrindingSpeed; }
			else
			{ this._runnerExtCtrl.HSpeeds.GrindingSpeed = 0; }
		}

		
		// Override
		protected override void OnSwipeUp(Lean.LeanFinger finger)
		{
			if(this._runnerExtCtrl.IsJumpAble == false) return;

			this.TryJump();
		}


		// Override
		protected override void OnSwipeDown(Lean.LeanFinger finger)
		{
			// If it is the second MiniBossFightStrategy and the current phase is E_1, disable the original slide-down function.
			if(GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.SECOND_MINI_BOSS_FIGHT)
			{
				// The strategy id is checked first, so this cast should match; a null result would
				// throw on GetCurrentPhase.
				SecondMiniBossFightStrategy secondMiniBossFightStrategy = GameplayStrategy.Get().GetCurrentStrategy() as SecondMiniBossFightStrategy;
				if(secondMiniBossFightStrategy.GetCurrentPhase() == eSecondMiniBossPhase.E_1)
					return;
			}

			if(this._delaySwipeDownFrames > 0) return;
			
			this.TryPenetratePlatform();
		}


		// Override
		protected override void OnDragDown(Lean.LeanFinger finger)
		{
			if(this._delaySwipeDownFrames > 0) return;
			
			base.OnDragDown(finger);
		}


		private void DoSlide()
		{
			this._controller.AM.SetTrigger(HashIDs.DoSlide);
			if(this._runnerExtCtrl.ScooterAnimator)
			{ this._runnerExtCtrl.ScooterAnimator.SetTrigger(HashIDs.DoSlide); }

			// A DoSkip trigger left from an earlier slide would end the new slide at once, so it
			// is cleared before the slide plays.
			this._controller.AM.ResetTrigger(HashIDs.DoSkip);
			if(this._runnerExtCtrl.ScooterAnimator)
			{ this._runnerExtCtrl.ScooterAnimator.ResetTrigger(HashIDs.DoSkip); }

			this._controller.AM.SetBool(HashIDs.Fall, false);
			if(this._runnerExtCtrl.ScooterAnimator)
			{ this._runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.Fall, false); }

			CitizenFollowManager.Get()
				.PlayeyActiveRecord(ePlayerRecordAnimationType.SLIDE);

			HamsterdamExtensions.SetDelayCall(this, 
											  this._usingParams.DuckDuration, 
											  SlideComplete);
		}


		private void SlideComplete()
		{
			if(this._stateMachine.EqualCurrentState(this) == false)
			{ return; }

			// While the hero is still inside a hurt obstacle, standing up is put off and retried
			// every 0.05 s until it is clear.
			if(this._runnerExtCtrl.IsStayingInHurtObstacle)
			{
				HamsterdamExtensions.SetDelayCall(this, 
												  0.05f, 
												  SlideComplete);
				return;
			}

			// DoSkip is the trigger that ends the slide animation; the state change itself is left
			// to the animator side.
			this._controller.AM.SetTrigger(HashIDs.DoSkip);
			if(this._runnerExtCtrl.ScooterAnimator)
			{ this._runnerExtCtrl.ScooterAnimator.SetTrigger(HashIDs.DoSkip); }
		}


		private void CheckFallingProcess()
		{
			float	floorDistance = 0;

			// If detect no floor, means moving to fall.
			Collider	floorCol = this.CheckFloorDistance(out floorDistance);

			// No floor is handled as close enough: the stand point is moved instead of switching
			// to falling.
			if(floorCol == null) // no floor below to stay
			{
				this._runnerExtCtrl.RelocateStandPoint();

				return;
			}

			// if detect floor too far from foot, means moving to fall.
			if(floorDistance > this._bodyCollider.height + 5)
			{
				this.SetState(typeof(RunnerFall));

				return;
			}
			else // Relocate the stand point cause the floor close enough
			{
				this._runnerExtCtrl.RelocateStandPoint();

				return;
			}
		}


		protected override void ExitPlatformProcess(Collider other)
		{
			// Only leaving a collider tagged "Platform" triggers a floor check.
			if(other.CompareTag("Platform") == false) { return; }
			
			this.CheckFallingProcess();
		}


		private void DoDashHandler()
		{
			this.TryDashAttack();
		}
	}
}
