/*
 * Dash state. On entry it blocks further dashes, triggers DoDash on both animators, starts the
 * running particles and a speed boost, then waits for the boost callback. Swipe-up and swipe-down
 * input from the runner controller, LeanTouch and the gamepad is wired on entry and removed on
 * exit, and it routes to jump, slide or forced fall. When the boost ends while this state is still
 * current, DoSkip ends the dash animation, and the state switches to RunnerFall if the floor is
 * far below.
 */
using UnityEngine;

using Lean;

namespace Character.State.Pim.Runner
{
    public class RunnerDash : BaseRunnerStateOfPim
    {
        public RunnerDash() : base() { }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            // Each subscription here has a matching removal in OnExit; an unmatched one would keep
            // calling this state's handlers after it is left.
            _runnerExtCtrl.OnSwipeUpEvent += OnSwipeUp;
            _runnerExtCtrl.OnSwipeDownEvent += OnSwipeDown;
            LeanTouch.OnFingerSwipeUp += OnSwipeUp;
            LeanTouch.OnFingerSwipeDown += OnSwipeDown;
            GamepadController.DoRunnerJumpEvent += OnSwipeUp;
            GamepadController.DoRunnerSlideEvent += OnSwipeDown;
            GamepadController.OnLeftStickUpEvent += OnSwipeUp;
            GamepadController.OnLeftStickDownEvent += OnSwipeDown;
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();

            // Cleared before the dash starts so that no new dash can begin while this one runs.
            _runnerExtCtrl.IsDashAble = false;
            DoDash();
        }

        internal override void OnExit()
        {
            base.OnExit();

            PlayerRigParticles.DeactivateEffects(HamsterdamDefine.RE_RUNNING);

            _runnerExtCtrl.OnSwipeUpEvent -= OnSwipeUp;
            _runnerExtCtrl.OnSwipeDownEvent -= OnSwipeDown;
            LeanTouch.OnFingerSwipeUp -= OnSwipeUp;
            LeanTouch.OnFingerSwipeDown -= OnSwipeDown;
            GamepadController.DoRunnerJumpEvent -= OnSwipeUp;
            GamepadController.DoRunnerSlideEvent -= OnSwipeDown;
            GamepadController.OnLeftStickUpEvent -= OnSwipeUp;
            GamepadController.OnLeftStickDownEvent -= OnSwipeDown;
        }

        /// <summary>
        /// Jumping is allowed only while the controller's IsJumpAble flag is set.
        /// </summary>
        protected override void OnSwipeUp(Lean.LeanFinger finger)
        {
            if (!_runnerExtCtrl.IsJumpAble)
            {
                return;
            }
            TryJump();
        }

        /// <summary>
        /// Left swipes are ignored during a dash; the empty override keeps the base handler from
        /// running.
        /// </summary>
        protected override void OnSwipeLeft(LeanFinger finger)
        {
            //Prevent directly call to base
        }

        protected override void OnSwipeRight(Lean.LeanFinger finger)
        {
            base.OnSwipeRight(finger);
        }

        protected override void OnSwipeDown(Lean.LeanFinger finger)
        {
            float floorDist = 0f;
            bool hit = CheckFloorDistance(out floorDist);
            // The threshold is body height plus 2: with a collider height of 2, a floor more than
            // 4 units below gives a forced fall, and anything nearer gives a slide.
            if (floorDist > _bodyCollider.height+2f)
            {
                TryForceFall();
            }
            else 
            { 
                TrySlide();
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Runs every physics step so the stand point follows the runner during the boost.
            _runnerExtCtrl.RelocateStandPoint();
        }

        protected override void EnterDirectionProcess(Collider other)
        {
            if (other.gameObject.layer != LayerMask.NameToLayer("Terrain"))
            {
                return;
            }

            PlatformInfo platformInfo = other.GetComponent<PlatformInfo>();
            if (platformInfo != null && platformInfo.PermeableFromBelow)
            {
                return;
            }
        }

        #region HandleEvent

        void OnBodyTriggerExitHandler(Collider other)
        {
        }

        private void DoDash()
        {
            _runnerExtCtrl.SetRotationVector(new Vector3(0f, 1f, 0f));
            _controller.AM.SetTrigger(HashIDs.DoDash);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetTrigger(HashIDs.DoDash);
            }

            // Clears any DoSkip left from an earlier state so that it cannot end the dash
            // animation as soon as it starts.
            _controller.AM.ResetTrigger(HashIDs.DoSkip);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.ResetTrigger(HashIDs.DoSkip);
            }
            PlayerRigParticles.ActivateEffects(HamsterdamDefine.RE_RUNNING);

            // DashComplete is passed as the callback for when the boost finishes.
            _runnerExtCtrl.DoSpeedBoost(DashComplete);
        }

        private void DashComplete()
        {
            // The boost callback can arrive after another state has taken over; in that case it
            // does nothing.
            if (_stateMachine.EqualCurrentState(this) == false)
            {
                return;
            }

            _controller.AM.SetTrigger(HashIDs.DoSkip);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetTrigger(HashIDs.DoSkip);
            }

            PlayerRigParticles.DeactivateEffects(HamsterdamDefine.RE_RUNNING);

            float floorDist = 0f;
            bool hit = CheckFloorDistance(out floorDist);
            // Uses the same body height plus 2 threshold as OnSwipeDown. When the floor is near,
            // this method does not change state.
            if (floorDist > _bodyCollider.height+2f)
            {
                SetState(typeof(RunnerFall));
            }            
        }
        #endregion

    }
}
