/*
 * Base player state for the third boss fight. It turns touch drags and Joy-Con motion snaps into
 * one-step grid commands written to PlayerCtrl3rdBossFightExt.PlayerInput. Vertical steps are
 * accepted only while EnableMoveVertical is set. Each motion handler checks, in order, whether
 * movement is allowed, whether a cage click consumed the input, and whether a repeat delay blocks
 * it, and only then writes the step. The state also updates the life meter on HP change, ends the
 * game on death, and runs the dizzy last-hit cutscene when the controller raises that event. The
 * subscription is added in OnEnter and removed in OnExit, so the controller must be present before
 * either runs.
 */
using Character.State.Pim;
using UnityEngine;

namespace Character.State.Pim.BossFight
{
    public class BaseThirdBossFightStateOfPim : BaseStateOfPim
    {
        /// <summary>
        /// Looked up in OnEnter and used by nearly every member, so none of them may run before
        /// OnEnter.
        /// </summary>
        protected PlayerCtrl3rdBossFightExt _3rdBossFightExtCtrl = null;

        /// <summary>
        /// The total drag length needed before a drag counts as a swipe.
        /// </summary>
        private static float DRAG_INPUT_RANGE = 25f;
        /// <summary>
        /// A motion snap whose angular speed is more than 1.1 times MotionController.SNAP_THRESHOLD
        /// counts as strong. A strong snap in the same direction as the last input arms the repeat
        /// delay.
        /// </summary>
        private static float ADVANCE_MOVE_THRESHOLD = 1.1f;
        /// <summary>
        /// Armed on finger-down and cleared after one swipe or on a tap.
        /// </summary>
        private bool _enableDragInput = false;
        /// <summary>
        /// Running sum of the drag deltas in the current press.
        /// </summary>
        private Vector2 _accuDragVector = Vector2.zero;

        public BaseThirdBossFightStateOfPim() : base()
        {

        }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            _3rdBossFightExtCtrl = _controller.GetComponent<PlayerCtrl3rdBossFightExt>();
            // Paired with the removal in OnExit, so a state that has been left stops reacting to
            // the cutscene event.
            _3rdBossFightExtCtrl.DizzyLastHitCutsceneEvent += DoDizzyLastHitCutscene;
        }

        internal override void OnExit()
        {
            base.OnExit();
            _3rdBossFightExtCtrl.DizzyLastHitCutsceneEvent -= DoDizzyLastHitCutscene;
        }

        protected virtual void OnFingerDown(Lean.LeanFinger finger)
        {
            _accuDragVector = Vector2.zero;
            _enableDragInput = true;
        }

        protected virtual void OnFingerTap(Lean.LeanFinger finger)
        {
            _accuDragVector = Vector2.zero;
            _enableDragInput = false;
        }

        protected virtual void OnDrag(Vector2 deltaPosion)
        {
            // Ignores drag input until a finger-down arms it, and again after this press has
            // swiped.
            if (!_enableDragInput)
            {
                return;
            }

            _accuDragVector = _accuDragVector + deltaPosion;
            // Drag deltas add up until their total length reaches DRAG_INPUT_RANGE.
            if (_accuDragVector.magnitude < DRAG_INPUT_RANGE)
            {
                return;
            }


            float signedAngle = Vector2.Angle(new Vector2(0, 1), _accuDragVector);
            // The cross product's z sign converts the unsigned angle into a clockwise 0 to 360
            // angle, where 90 is right and 270 is left.
            signedAngle = Vector3.Cross(new Vector2(0, 1), _accuDragVector).z > 0 ? 360 - signedAngle : signedAngle;

            // Boundary angles go to the earlier branch. This path calls the finger overloads
            // directly, so it skips the EnableMoveVertical check that the parameterless up and
            // down overloads apply.
            if (signedAngle >= 315 || signedAngle <= 45)
            {
                OnSwipeUp(null);
            }
            else if (signedAngle >= 45 && signedAngle <= 135)
            {
                OnSwipeRight(null);
            }
            else if (signedAngle >= 135 && signedAngle <= 225)
            {
                OnSwipeDown(null);
            }
            else if (signedAngle >= 225 && signedAngle <= 315)
            {
                OnSwipeLeft(null);
            }

            // One swipe per press: further drag is ignored until the next finger-down.
            _enableDragInput = false;
        }

        /// <summary>
        /// Up and down swipes are dropped while vertical movement is disabled, but left and right
        /// always pass through.
        /// </summary>
        protected void OnSwipeUp()
        {
            if (!_3rdBossFightExtCtrl.EnableMoveVertical)
            {
                return;
            }

            OnSwipeUp(null);
        }


        protected void OnSwipeRight()
        {
            OnSwipeRight(null);
        }

        protected void OnSwipeDown()
        {
            if (!_3rdBossFightExtCtrl.EnableMoveVertical)
            {
                return;
            }

            OnSwipeDown(null);
        }

        protected void OnSwipeLeft()
        {
            OnSwipeLeft(null);
        }

        protected virtual void OnSwipeUp(Lean.LeanFinger finger)
        {

        }

        protected virtual void OnSwipeRight(Lean.LeanFinger finger)
        {

        }

        protected virtual void OnSwipeDown(Lean.LeanFinger finger)
        {

        }

        protected virtual void OnSwipeLeft(Lean.LeanFinger finger)
        {

        }

        /// <summary>
        /// Left step from the left Joy-Con. Either speed branch writes MOVE_LEFT_ONE_STEP. The
        /// strong branch also arms SameDirectionSnapDelay when the last input was a left step or
        /// any crate break, so a quick repeat in that direction is blocked until the delay drops to
        /// zero.
        /// </summary>
        protected void OnLeftMoveLeftStep()
        {
            if (!IsAbleToMove())
            {
                return;
            }

            // A cage click on the left takes priority over moving, and no step is written when it
            // succeeds.
            if (_3rdBossFightExtCtrl.TryMotionClickLeftCage())
            {
                return;
            }

            // While the repeat delay is running, a snap in the same direction as the last input is
            // swallowed.
            if (_3rdBossFightExtCtrl.SameDirectionSnapDelay > 0 && IsLastSwipeLeft())
            {
                return;
            }

            // Horizontal snaps are measured on the z axis of the angular velocity and vertical
            // ones on the x axis. Only the size counts, since the direction comes from the handler
            // that was called.
            float deltaAngularVelocity = Mathf.Abs(MotionController.Get().LeftJoyConAngularVelocity.z);
            // For example, a speed of 1.2 times SNAP_THRESHOLD takes the strong branch, while 1.0
            // times does not.
            if (deltaAngularVelocity / MotionController.SNAP_THRESHOLD > ADVANCE_MOVE_THRESHOLD)
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_LEFT_ONE_STEP;

                if (IsLastSwipeLeft())
                {
                    _3rdBossFightExtCtrl.SameDirectionSnapDelay = PlayerCtrl3rdBossFightExt.SAME_DIRECTION_SNAP_DELAY;
                }
            }
            else
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_LEFT_ONE_STEP;
            }
        }

        /// <summary>
        /// Same as the left-step handler above, but it reads the right Joy-Con's angular velocity.
        /// </summary>
        protected void OnRightMoveLeftStep()
        {
            if (!IsAbleToMove())
            {
                return;
            }

            if (_3rdBossFightExtCtrl.TryMotionClickLeftCage())
            {
                return;
            }

            if (_3rdBossFightExtCtrl.SameDirectionSnapDelay > 0 && IsLastSwipeLeft())
            {
                return;
            }

            float deltaAngularVelocity = Mathf.Abs(MotionController.Get().RightJoyConAngularVelocity.z);
            if (deltaAngularVelocity / MotionController.SNAP_THRESHOLD > ADVANCE_MOVE_THRESHOLD)
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_LEFT_ONE_STEP;

                if (IsLastSwipeLeft())
                {
                    _3rdBossFightExtCtrl.SameDirectionSnapDelay = PlayerCtrl3rdBossFightExt.SAME_DIRECTION_SNAP_DELAY;
                }
            }
            else
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_LEFT_ONE_STEP;
            }
        }

        /// <summary>
        /// Right step from the left Joy-Con, with a right cage click taking priority and the repeat
        /// delay checked against the last right input.
        /// </summary>
        protected void OnLeftMoveRightStep()
        {
            if (!IsAbleToMove())
            {
                return;
            }

            if (_3rdBossFightExtCtrl.TryMotionClickRightCage())
            {
                return;
            }

            if (_3rdBossFightExtCtrl.SameDirectionSnapDelay > 0 && IsLastSwipeRight()) 
            {
                return;
            }

            float deltaAngularVelocity = Mathf.Abs(MotionController.Get().LeftJoyConAngularVelocity.z);
            if (deltaAngularVelocity / MotionController.SNAP_THRESHOLD > ADVANCE_MOVE_THRESHOLD)
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_RIGHT_ONE_STEP;

                if (IsLastSwipeRight())
                {
                    _3rdBossFightExtCtrl.SameDirectionSnapDelay = PlayerCtrl3rdBossFightExt.SAME_DIRECTION_SNAP_DELAY;
                }
            }
            else
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_RIGHT_ONE_STEP;
            }
        }

        /// <summary>
        /// Right step from the right Joy-Con; otherwise it matches the handler above.
        /// </summary>
        protected void OnRightMoveRightStep()
        {
            if (!IsAbleToMove())
            {
                return;
            }

            if (_3rdBossFightExtCtrl.TryMotionClickRightCage())
            {
                return;
            }

            if (_3rdBossFightExtCtrl.SameDirectionSnapDelay > 0 && IsLastSwipeRight())
            {
                return;
            }

            float deltaAngularVelocity = Mathf.Abs(MotionController.Get().RightJoyConAngularVelocity.z);
            if (deltaAngularVelocity / MotionController.SNAP_THRESHOLD > ADVANCE_MOVE_THRESHOLD)
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_RIGHT_ONE_STEP;

                if (IsLastSwipeRight())
                {
                    _3rdBossFightExtCtrl.SameDirectionSnapDelay = PlayerCtrl3rdBossFightExt.SAME_DIRECTION_SNAP_DELAY;
                }
            }
            else
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_RIGHT_ONE_STEP;
            }
        }

        /// <summary>
        /// Up step from the left Joy-Con. It also requires EnableMoveVertical and measures the x
        /// axis.
        /// </summary>
        protected void OnLeftMoveUpStep()
        {
            if (!IsAbleToMove())
            {
                return;
            }

            if (!_3rdBossFightExtCtrl.EnableMoveVertical)
            {
                return;
            }

            if (_3rdBossFightExtCtrl.TryMotionClickUpCage())
            {
                return;
            }

            if (_3rdBossFightExtCtrl.SameDirectionSnapDelay > 0 && IsLastSwipeUp())
            {
                return;
            }

            float deltaAngularVelocity = Mathf.Abs(MotionController.Get().LeftJoyConAngularVelocity.x);
            if (deltaAngularVelocity / MotionController.SNAP_THRESHOLD > ADVANCE_MOVE_THRESHOLD)
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_UP_ONE_STEP;

                if (IsLastSwipeUp())
                {
                    _3rdBossFightExtCtrl.SameDirectionSnapDelay = PlayerCtrl3rdBossFightExt.SAME_DIRECTION_SNAP_DELAY;
                }
            }
            else
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_UP_ONE_STEP;
            }
        }


        /// <summary>
        /// Up step from the right Joy-Con; otherwise it matches the left Joy-Con version.
        /// </summary>
        protected void OnRightMoveUpStep()
        {
            if (!IsAbleToMove())
            {
                return;
            }

            if (!_3rdBossFightExtCtrl.EnableMoveVertical)
            {
                return;
            }

            if (_3rdBossFightExtCtrl.TryMotionClickUpCage())
            {
                return;
            }

            if (_3rdBossFightExtCtrl.SameDirectionSnapDelay > 0 && IsLastSwipeUp())
            {
                return;
            }

            float deltaAngularVelocity = Mathf.Abs(MotionController.Get().RightJoyConAngularVelocity.x);
            if (deltaAngularVelocity / MotionController.SNAP_THRESHOLD > ADVANCE_MOVE_THRESHOLD)
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_UP_ONE_STEP;

                if (IsLastSwipeUp())
                {
                    _3rdBossFightExtCtrl.SameDirectionSnapDelay = PlayerCtrl3rdBossFightExt.SAME_DIRECTION_SNAP_DELAY;
                }
            }
            else
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_UP_ONE_STEP;
            }
        }

        /// <summary>
        /// Down step from the left Joy-Con. It needs vertical movement to be enabled, tries a down
        /// cage click first, and measures the x axis.
        /// </summary>
        protected void OnLeftMoveDownStep()
        {
            if (!IsAbleToMove()) 
            {
                return;
            }

            if (!_3rdBossFightExtCtrl.EnableMoveVertical)
            {
                return;
            }

            if (_3rdBossFightExtCtrl.TryMotionClickDownCage())
            {
                return;
            }

            if (_3rdBossFightExtCtrl.SameDirectionSnapDelay > 0 && IsLastSwipeDown())
            {
                return;
            }

            float deltaAngularVelocity = Mathf.Abs(MotionController.Get().LeftJoyConAngularVelocity.x);
            if (deltaAngularVelocity / MotionController.SNAP_THRESHOLD > ADVANCE_MOVE_THRESHOLD)
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_DOWN_ONE_STEP;

                if (IsLastSwipeDown())
                {
                    _3rdBossFightExtCtrl.SameDirectionSnapDelay = PlayerCtrl3rdBossFightExt.SAME_DIRECTION_SNAP_DELAY;
                }
            }
            else
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_DOWN_ONE_STEP;
            }
        }


        /// <summary>
        /// Down step from the right Joy-Con; otherwise it matches the left Joy-Con version.
        /// </summary>
        protected void OnRightMoveDownStep()
        {
            if (!IsAbleToMove())
            {
                return;
            }

            if (!_3rdBossFightExtCtrl.EnableMoveVertical)
            {
                return;
            }

            if (_3rdBossFightExtCtrl.TryMotionClickDownCage())
            {
                return;
            }

            if (_3rdBossFightExtCtrl.SameDirectionSnapDelay > 0 && IsLastSwipeDown())
            {
                return;
            }

            float deltaAngularVelocity = Mathf.Abs(MotionController.Get().RightJoyConAngularVelocity.x);
            if (deltaAngularVelocity / MotionController.SNAP_THRESHOLD > ADVANCE_MOVE_THRESHOLD)
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_DOWN_ONE_STEP;

                if (IsLastSwipeDown())
                {
                    _3rdBossFightExtCtrl.SameDirectionSnapDelay = PlayerCtrl3rdBossFightExt.SAME_DIRECTION_SNAP_DELAY;
                }
            }
            else
            {
                _3rdBossFightExtCtrl.PlayerInput = eBossStageInput.MOVE_DOWN_ONE_STEP;
            }
        }

        /// <summary>
        /// True for a last input of a left step or any of the four crate breaks. After a crate
        /// break, a strong snap in any direction arms the delay, and while the delay runs, a snap
        /// in any direction is blocked.
        /// </summary>
        private bool IsLastSwipeLeft()
        {
            return _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.MOVE_LEFT_ONE_STEP
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_UP_CRATE
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_RIGHT_CRATE
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_LEFT_CRATE
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_DOWN_CRATE;
        }

        /// <summary>
        /// True for a last input of a right step or any crate break.
        /// </summary>
        private bool IsLastSwipeRight()
        {
            return _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.MOVE_RIGHT_ONE_STEP
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_UP_CRATE
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_RIGHT_CRATE
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_LEFT_CRATE
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_DOWN_CRATE;
        }

        /// <summary>
        /// True for a last input of an up step or any crate break.
        /// </summary>
        private bool IsLastSwipeUp()
        {
            return _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.MOVE_UP_ONE_STEP
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_UP_CRATE
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_RIGHT_CRATE
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_LEFT_CRATE
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_DOWN_CRATE;
        }

        /// <summary>
        /// True for a last input of a down step or any crate break.
        /// </summary>
        private bool IsLastSwipeDown()
        {
            return _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.MOVE_DOWN_ONE_STEP
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_UP_CRATE
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_RIGHT_CRATE
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_LEFT_CRATE
                || _3rdBossFightExtCtrl.LastPlayerInput == eBossStageInput.BREAK_DOWN_CRATE;
        }

        /// <summary>
        /// Movement is allowed by default; subclasses override this to block it.
        /// </summary>
        protected virtual bool IsAbleToMove()
        {
            return true;
        }

        /// <summary>
        /// The life meter is always refreshed from the current HP. The hit animation plays only for
        /// a loss, so a change of zero or a gain does not trigger it.
        /// </summary>
        protected override void DoHPChange(float HPChangeValue)
        {
            UILifeMeter.Instance.SetPimmHP(_controller.PimmHPCtrl.NowHP);

            if (HPChangeValue < 0)
            {
                _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.DoGetHitNow);
            }
        }

        /// <summary>
        /// Ends the game, plays the hit and KO animations and stops the third boss's attacks.
        /// </summary>
        protected override void DoPimmDie()
        {
            PrototypePhase4Manager.Instance.IsGameEnd = true;
            PrototypePhase4Manager.Instance.CallGameEndEvent();
            PlayerCtrlPhase4.Instance.StopPlayerIdleTimer();
            _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.DoGetHitNow);
            _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.DoBeKO);

            ThirdBossFightManager.Get().StopBoss003Attacking();

            // The mini-boss fight is stopped only while the current strategy is the third
            // mini-boss fight and its manager exists.
            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT)
            {
                if (ThirdMiniBossFightManager.Get() != null)
                {
                    ThirdMiniBossFightManager.Get().StopMiniBossFight();
                }
            }
        }

        /// <summary>
        /// Runs when the controller raises the dizzy last-hit event. It parks the player in a
        /// DummyState and plays the dizzy last-hit animation on the player and the camera. If the
        /// boss's HP ratio has fallen to the last-crush gate, it switches everything to the last
        /// crush.
        /// </summary>
        private void DoDizzyLastHitCutscene()
        {
            _3rdBossFightExtCtrl.StateMachine.SetState(new DummyState());
            // The boss and camera idle types are first set to their non-crush values; the
            // last-crush branch below overwrites them.
            Boss003Ctrl.Get().Animator.SetFloat("BossIdleType", 0f);
            Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetTrigger("DoDizzyLastHit");
            Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetFloat(HashIDs.IdleType, 0f);
            // Attack and charge triggers still queued on the player animator are cleared so they
            // cannot fire over the cutscene.
            _3rdBossFightExtCtrl.Animator.ResetTrigger(HashIDs.ToFullCharged);
            _3rdBossFightExtCtrl.Animator.ResetTrigger(HashIDs.ToRegularAttack);
            _3rdBossFightExtCtrl.Animator.ResetTrigger(HashIDs.ChargingTrigger);
            _3rdBossFightExtCtrl.Animator.ResetTrigger(HashIDs.ToChargeAttack);
            _3rdBossFightExtCtrl.Animator.ResetTrigger(HashIDs.ToCharging);
            _3rdBossFightExtCtrl.Animator.SetTrigger("DoDizzyLastHit");
            // A player who has been crushed at least once idles in the crushed-dizzy pose;
            // otherwise the plain idle is used.
            int pimIdleType = _3rdBossFightExtCtrl.BeenCrushCount > 0 ? (int)Boss003PhaseAnimationIdleType.PIM_BEEN_CRUSHED_DIZZY : (int)Boss003PhaseAnimationIdleType.IDLE;
            _3rdBossFightExtCtrl.Animator.SetFloat(HashIDs.PimIdleType, (float)pimIdleType);
            PlayerCtrlPhase4.Instance.DisableChargingParticle();

            // The boss HP bar is hidden for the cutscene whether or not the last crush follows.
            Boss003Ctrl.Get().GoHpBar.SetActive(false);
            HPCtrl BossHpCtrl = Boss003Ctrl.Get().HpCtrl;
            float HpRatio = BossHpCtrl.NowHP / BossHpCtrl.MaxHP;
            // The comparison is inclusive, so a ratio exactly equal to LastCrushModeGate also
            // starts the last crush.
            if (HpRatio <= HamsterdamParameter.Instance.UsingParam.ThirdBossFightPhase3Parameter.LastCrushModeGate)
            {
                Boss003Ctrl.Get().Animator.SetFloat("BossIdleType", 1f);
                Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetFloat(HashIDs.IdleType, 1001f);
                _3rdBossFightExtCtrl.Animator.SetFloat(HashIDs.PimIdleType, (float)Boss003PhaseAnimationIdleType.BOSS_CRUSH);
                _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.DoLastCrush);
                Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoLastCrush);
                Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoLastCrush);
                // Marks the last crush on the beat-up phase controller and on its animator.
                Boss003BeatUpPhaseCtrl.Get().HasLastCrush = true;
                Boss003BeatUpPhaseCtrl.Get().Animator.SetBool("HasLastCrush", true);
            }
        }
    }

}
