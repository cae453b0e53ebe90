/*
 * Keeps the runner in its grounded running idle. Entering enables jump and dash, wires the same
 * handlers to swipe, touch and gamepad input, and starts a self-rescheduling call that cycles
 * advance idle animations. Exiting unwires them and stops that call and the speed-recovery tween.
 * Each physics step checks for falling. While the state is still current, it also hurts the player
 * on sewage at a fixed interval and applies grinding speed on wires.
 */
using UnityEngine;
using Lean;
using DG.Tweening;
using Ellerel.Utility.CustomStructure;
using Manager.State;

namespace Character.State.Pim.Runner
{
    public class RunnerIdle : BaseRunnerStateOfPim
    {
        /// <summary>
        /// With 0, the falling counter reaches 1 and exceeds this on every step, so falling is
        /// checked each FixedUpdate.
        /// </summary>
        private static int UPDATE_FALLING_FRAME = 0;
        /// <summary>
        /// The sewage counter must exceed 30, so the hazard fires once every 31 fixed steps.
        /// </summary>
        private static int UPDATE_SEWEGE_FRAME = 30;

        private eRunnerIdleType[] ORDER_IDLE_TYPES = new eRunnerIdleType[1];
        private float[] ORDER_ADVANCE_IDLE_TYPES = new float[] { 0f };

        private int _orderIdleIndex = 0;
        private int _accuCheckFallingFrame = 0;
        private int _accuCheckSewegeFrame = 0;
        private Tween _recoverSpeedTween = null;

        public RunnerIdle() : base() { }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            _accuCheckFallingFrame = 0;

            _runnerExtCtrl.IsDashAble = true;
            _runnerExtCtrl.IsJumpAble = true;
            FMODAudioManager.Get().SetParameter(_usingFMODDesc.RunnerParams.ScooterLoopEvent, "Air", 0.0f);

            TargetFacing targetF = _stateMachine.GetComponentInChildren<TargetFacing>();
            targetF.SetIsTargeting(false);

            // Every handler added here has a matching removal in OnExit. Without it, re-entering
            // would stack duplicate handlers that keep firing in other states.
            _runnerExtCtrl.OnSwipeUpEvent += OnSwipeUp;
            _runnerExtCtrl.OnSwipeLeftEvent += OnSwipeLeft;
            _runnerExtCtrl.OnSwipeDownEvent += OnSwipeDown;

            LeanTouch.OnFingerSwipeUp += OnSwipeUp;
            LeanTouch.OnFingerSwipeLeft += OnSwipeLeft;
            LeanTouch.OnFingerSwipeDown += OnSwipeDown;

            GamepadController.DoRunnerJumpEvent += OnSwipeUp;
            GamepadController.DoRunnerSlideEvent += OnSwipeDown;
            GamepadController.OnLeftStickUpEvent += OnSwipeUp;
            GamepadController.OnLeftStickDownEvent += OnSwipeDown;

            _runnerExtCtrl.DoPositiveActionEvent += DoPositiveActionHandler;
            _runnerExtCtrl.DoDashEvent += DoDashHandler;
            SetIdleType(eRunnerIdleType.SIDE_VIEW_DEFAULT);

            ORDER_ADVANCE_IDLE_TYPES = GetAdvanceIdleTypes();
            // The integer overload of Random.Range excludes its upper bound, so this delay is 2.
            // The callback re-arms itself with the same delay.
            this.SetDelayCall(UnityEngine.Random.Range(2, 3), SetNextAdvanceIdleTypeCallback);

            _runnerExtCtrl.HSpeeds.AbsSpeed = float.MinValue;

            _runnerExtCtrl.IsOnPlatform = true;
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();
            var collider = CheckFloorDistance(out float checkDistance); // 這段計算可以確保進到狀態後確實觸發車車升降的動作
            // Eases DefaultRunningSpeedOffset back to 0 over CrashReduceSpeedRecoverDuration.
            // OnExit kills the tween, so an unfinished recovery stops when the state is left.
            _recoverSpeedTween = DOTween.To(() => _runnerExtCtrl.HSpeeds.DefaultRunningSpeedOffset, r => _runnerExtCtrl.HSpeeds.DefaultRunningSpeedOffset = r, 0, _usingParams.CrashReduceSpeedRecoverDuration);
        }

        internal override void OnExit()
        {
            base.OnExit();
            _runnerExtCtrl.OnSwipeUpEvent -= OnSwipeUp;
            _runnerExtCtrl.OnSwipeLeftEvent -= OnSwipeLeft;
            _runnerExtCtrl.OnSwipeDownEvent -= OnSwipeDown;

            LeanTouch.OnFingerSwipeUp -= OnSwipeUp;
            LeanTouch.OnFingerSwipeLeft -= OnSwipeLeft;
            LeanTouch.OnFingerSwipeDown -= OnSwipeDown;

            GamepadController.DoRunnerJumpEvent -= OnSwipeUp;
            GamepadController.DoRunnerSlideEvent -= OnSwipeDown;
            GamepadController.OnLeftStickUpEvent -= OnSwipeUp;
            GamepadController.OnLeftStickDownEvent -= OnSwipeDown;

            _runnerExtCtrl.DoPositiveActionEvent -= DoPositiveActionHandler;
            _runnerExtCtrl.DoDashEvent -= DoDashHandler;
            // Clearing grinding speed here, and restoring the default idle type below, keeps wire
            // values from carrying into the next state.
            _runnerExtCtrl.HSpeeds.GrindingSpeed = default;
            _recoverSpeedTween.Kill();
            // Breaks the self-rescheduling chain of SetNextAdvanceIdleTypeCallback.
            this.RemoveDelayCall(SetNextAdvanceIdleTypeCallback);
            SetIdleType(eRunnerIdleType.SIDE_VIEW_DEFAULT);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            _accuCheckSewegeFrame++;
            _accuCheckFallingFrame++;
            if (_accuCheckFallingFrame > UPDATE_FALLING_FRAME)
            {
                CheckFallingProcess();
                _accuCheckFallingFrame = 0;
            }

            // CheckFallingProcess may have switched to RunnerFall, so the sewage and wire handling
            // below must not run for a state already left.
            if (!_stateMachine.IsInState<RunnerIdle>())
                return;

            if (_accuCheckSewegeFrame > UPDATE_SEWEGE_FRAME)
            {
                _accuCheckSewegeFrame = 0;
                // On sewage the player takes a brick hit, loses one collected seed, and the hurt
                // animation is recorded.
                if (_runnerExtCtrl.StandPlatformType == ePlatformType.SEWAGE_SURFACE)
                {
                    _controller.GetHit(null, ePimmGetHitType.BRICK_GET_HIT);
                    UICollectedSeed.Get().TryReduce(1);
                    CitizenFollowManager.Get().PlayeyActiveRecord(Ellerel.Utility.CustomStructure.ePlayerRecordAnimationType.HURT);
                }

            }

            // Checked every step. On a wire, the wire idle type and grinding speed are set;
            // anywhere else, grinding speed returns to default.
            if (_runnerExtCtrl.StandPlatformType == ePlatformType.WIRE)
            {
                SetIdleType(eRunnerIdleType.WIRE_DEFAULT);
                _runnerExtCtrl.HSpeeds.GrindingSpeed = _usingParams.GrindingSpeed;
            }
            else
                _runnerExtCtrl.HSpeeds.GrindingSpeed = default;
        }

        private void CheckFallingProcess()
        {
            // During the boss's second phase, the animator object's local height is forced to 0
            // and the stand point relocated. This skips the floor-distance test, so no fall can
            // start.
            if (PrototypePhase4Manager.Instance.StateMachine.IsInState<RunnerBoss_Phase2>())
            {
                var localPos = _runnerExtCtrl.GetAnimator().gameObject.transform.localPosition;
                _runnerExtCtrl.GetAnimator().gameObject.transform.localPosition = new UnityEngine.Vector3(localPos.x, 0f, localPos.z);
                _runnerExtCtrl.RelocateStandPoint();
                return;
            }

            float checkDistance = 0;

            var collider = CheckFloorDistance(out checkDistance);
            if (collider == null)
            {
                _runnerExtCtrl.RelocateStandPoint();
            }
            else
            {
                // A hit floor more than body height + 5 below starts RunnerFall. A missing or
                // nearer floor only relocates the stand point.
                if (checkDistance > _bodyCollider.height + 5f)
                {
                    SetState(typeof(RunnerFall));
                }
                else
                {
                    _runnerExtCtrl.RelocateStandPoint();
                }
            }
        }

        protected override void ExitPlatformProcess(Collider other)
        {
            base.ExitPlatformProcess(other);
            // Only leaving a collider tagged Platform triggers an immediate fall check instead of
            // waiting for the next step.
            if (!other.CompareTag("Platform")) return;

            CheckFallingProcess();
        }

        private void SetNextAdvanceIdleTypeCallback()
        {
            // The index is not reset on entry and is advanced before use, so with {0, 1} the
            // played types go 1, 0, 1. If the array shrank since the last visit, any out-of-range
            // index wraps to 0.
            _orderIdleIndex++;
            _orderIdleIndex = _orderIdleIndex >= ORDER_ADVANCE_IDLE_TYPES.Length ? 0 : _orderIdleIndex;

            // On a wire no advance idle plays, but the timer is still re-armed.
            if (_runnerExtCtrl.StandPlatformType != ePlatformType.WIRE)
                SetAdvanceIdleType(ORDER_ADVANCE_IDLE_TYPES[_orderIdleIndex]);

            this.SetDelayCall(UnityEngine.Random.Range(2, 3), SetNextAdvanceIdleTypeCallback);
        }

        private void SetIdleType(eRunnerIdleType type)
        {
            // The enum's integer value is sent as a float animator parameter, e.g. a member with
            // value 2 becomes 2f.
            float index = (int)type;
            _controller.AM.SetFloat(HashIDs.RunnerDefaultType, index);
            if (_runnerExtCtrl.ScooterAnimator)
                _runnerExtCtrl.ScooterAnimator.SetFloat(HashIDs.RunnerDefaultType, index);
        }

        private void SetAdvanceIdleType(float value)
        {
            _controller.AM.SetFloat(HashIDs.RunnerAdvanceIdleType, value);
            _controller.AM.SetTrigger(HashIDs.DoAdvanceIdle);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetFloat(HashIDs.RunnerAdvanceIdleType, value);
                _runnerExtCtrl.ScooterAnimator.SetTrigger(HashIDs.DoAdvanceIdle);
            }
        }

        private void DoPositiveActionHandler()
        {
            // Picks 0 or 1 once so both animators play the same reaction variant.
            int rand = UnityEngine.Random.Range(0, 2);
            _controller.AM.SetTrigger(HashIDs.DoPositiveReaction);
            _controller.AM.SetFloat(HashIDs.GenericAnimType, rand);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetTrigger(HashIDs.DoPositiveReaction);
                _runnerExtCtrl.ScooterAnimator.SetFloat(HashIDs.GenericAnimType, rand);
            }
        }

        private void DoDashHandler()
        {
            TryDashAttack();
        }

        /// <summary>
        /// The test-runner strategy allows types 0–2, and the boss fight allows 0–1 except in Phase
        /// 3. Every other case gets only 0, so the cycle then replays type 0.
        /// </summary>
        private float[] GetAdvanceIdleTypes()
        {
            // test scene
            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.TEST_RUNNER)
                return new float[] { 0, 1, 2 };

            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.RUNNER_BOSS_FIGHT)
            {
                if (PrototypePhase4Manager.Instance.StateMachine.IsInState<RunnerBoss_Phase3>())
                    return new float[] { 0 };

                return new float[] { 0, 1 };
            }
            return new float[] { 0 };
        }
    }
}
