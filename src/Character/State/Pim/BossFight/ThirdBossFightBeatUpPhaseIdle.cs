/*
 * Pim's idle state during the beat-up phase of the third boss fight. On entry it subscribes to
 * boss-hit, execution, timed-input, touch and gamepad/motion charging events, and OnExit removes
 * each one along with any pending charge calls. A tap makes a regular attack that cycles six types
 * and feeds the bonus chain. A hold starts a charge after 0.2 s, but only while the boss is
 * blocking or being beaten up; the full-charge flag is set after a configured threshold, and
 * release fires the charge attack. Timed-input handlers drive the player, boss and camera
 * animators together: failures cost HP, and every third non-frantic success breaks the sequence.
 */
using System;
using UnityEngine;

using DG.Tweening;
using Lean;
using Character.State.Boss;
using Ellerel.CustomCamera;
using Ellerel.Parameter.CustomStructure;

using Ellerel.UI.CustomStructure;

namespace Character.State.Pim.BossFight
{
    public class ThirdBossFightBeatUpPhaseIdle : BaseThirdBossFightStateOfPim
    {
        /// <summary>
        /// TryDoAttack steps through these six AttackType values in order, wrapping after 5.
        /// </summary>
        private static int[] REGULAR_ATTACK_SEQUENCE = { 0, 1, 2, 3, 4, 5 };
        private static int[] INTRO_ATTACK_SEQUENCE = { 9, 10 };

        private int _currentAttackIndex = 0;
        private int _currentIntroAttackIndex = 0;
        /// <summary>
        /// Set by StartCharging once the hold delay has passed and the boss state allows it.
        /// OnPressUp uses it to tell a short tap from a real charge.
        /// </summary>
        private bool _startCharging;

        /// <summary>
        /// Phase-3 tuning read on entry; it supplies the failure damages, the in-air tween duration
        /// and curve, and the beat-up field of view.
        /// </summary>
        private ThirdBossFightPhase3Structure _usingParam;

        public ThirdBossFightBeatUpPhaseIdle() {}

        #region Unity && Event Methods
        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            _isAttackLock = false;

            // The camera animator is reset so the phase starts from its base camera state.
            CameraCtrl.Get().Animator.SetTrigger(HashIDs.Reset);
            _usingParam = EllerelParameter.Instance.UsingParam.ThirdBossFightPhase3Parameter;
            // Fetched before the subscriptions below; OnExit unsubscribes from this same instance,
            // so it must not be replaced while the state is active.
            _3rdBossFightExtCtrl = _controller.GetComponent<PlayerCtrl3rdBossFightExt>();
            _3rdBossFightExtCtrl.DoGetBossRegularHitEvent += DoGetBossRegularHitHandler;
            _3rdBossFightExtCtrl.Boss03Ph03ExecutionEvent += Boss03Ph03ExecutionHandler;

            _controller.TimedInputProgressSuccessEvent += TimedInputProgressSuccessHandler;
            _controller.TimedInputSuccessEvent += TimedInputSuccessHandler;

            // These are static events, so every += here is paired with a -= in OnExit. Without
            // that pairing, handlers would keep firing after the state ends.
            LeanTouch.OnFingerDown += OnPressStart;
            LeanTouch.OnFingerUp += OnPressUp;

            // Mobile or Console!
            GamepadController.OnChargingStartEvent += ControllerChargingStart;
            GamepadController.OnChargingEndEvent += ControllerChargingEnd;
            GamepadController.OnMotionChargingStartEvent += MotionChargingStartHandler;
            GamepadController.OnMotionChargingEndEvent += MotionChargingEndHandler;
            GamepadController.MotionTriggerChargeAttackEvent += MotionTriggerChargeAttack;

            // A finger already down when the state starts raises no new OnFingerDown event. A
            // single held finger that is not on the GUI is therefore treated as a fresh press.
            if (LeanTouch.Fingers.Count == 1 && LeanTouch.GuiInUse == false)
            {
                OnPressStart(LeanTouch.Fingers[0]);
            }

            // A held charge button is treated the same way. Motion charging is picked up only when
            // the input controller exists and motion input is enabled.
            if (GamepadController.Get().GetInputController().HoldingChargeButton)
            {
                ControllerChargingStart();
            }
            else if (GamepadController.Get().GetInputController() != null &&
                     GamepadController.Get().GetInputController().MotionCharging &&
                     MotionController.Get().isMotionEnable())
            {
                MotionChargingStartHandler();
            }
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();
        }

        internal override void OnExit()
        {
            base.OnExit();
            // Pending charge callbacks are cancelled so they cannot touch the animator after the
            // state ends.
            this.RemoveDelayCall(ChargingFull);
            this.RemoveDelayCall(StartCharging);
            _3rdBossFightExtCtrl.DoGetBossRegularHitEvent -= DoGetBossRegularHitHandler;
            _3rdBossFightExtCtrl.Boss03Ph03ExecutionEvent -= Boss03Ph03ExecutionHandler;
            _controller.TimedInputProgressSuccessEvent -= TimedInputProgressSuccessHandler;
            _controller.TimedInputSuccessEvent -= TimedInputSuccessHandler;

            LeanTouch.OnFingerDown -= OnPressStart;
            LeanTouch.OnFingerUp -= OnPressUp;
            GamepadController.OnChargingStartEvent -= ControllerChargingStart;
            GamepadController.OnChargingEndEvent -= ControllerChargingEnd;
            GamepadController.OnMotionChargingStartEvent -= MotionChargingStartHandler;
            GamepadController.OnMotionChargingEndEvent -= MotionChargingEndHandler;
            GamepadController.MotionTriggerChargeAttackEvent -= MotionTriggerChargeAttack;
        }
        #endregion
        /// <summary>
        /// Damages the player's HPCtrl and plays the hit reaction only while HP stays above zero. A
        /// hit that takes HP to zero or below skips the DoGetHitNow trigger.
        /// </summary>
        private void DoGetBossRegularHitHandler(float damage)
        {
            HPCtrl hpCtrl = _3rdBossFightExtCtrl.GetComponent<HPCtrl>();
            hpCtrl.ReduceHP(damage);
            if (hpCtrl.NowHP > 0)
            {
                _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.DoGetHitNow);
            }
        }
        /// <summary>
        /// Reduces the beat-up boss's HP by a fixed 999, then triggers the execution animation on
        /// the camera, the player and the boss in the same frame.
        /// </summary>
        private void Boss03Ph03ExecutionHandler()
        {
            HPCtrl hpCtrl = Boss003BeatUpPhaseCtrl.Get().GetComponent<HPCtrl>();
            hpCtrl.ReduceHP(999);
            // The camera is switched to animation camera 0 before its execution trigger is set.
            CameraCtrl.Get().SetAnimationCamera(0);
			CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoExecution);
            _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.DoExecution);
            Boss003BeatUpPhaseCtrl.Get().Animator.SetTrigger("DoGetExecution");
        }

        #region RealTimeInteractive Events Handler
        /// <summary>
        /// The branch depends on HasLastCrush. Without it, the break counter is cleared and full
        /// failure damage applies. With it, lighter damage applies with a fixed reaction type.
        /// </summary>
        protected override void TimedInputFailedEventHandler()
        {
            if (!Boss003BeatUpPhaseCtrl.Get().HasLastCrush)
            {
                Boss003BeatUpPhaseCtrl.Get().GetTIABreakCount = 0;
            }

            // The boss goes back to its regular attack in both branches.
            Boss003BeatUpPhaseCtrl.Get().Animator.SetTrigger(HashIDs.ToRegularAttack);
            
            if (!Boss003BeatUpPhaseCtrl.Get().HasLastCrush)
            {
                HPCtrl hpCtrl = _3rdBossFightExtCtrl.GetComponent<HPCtrl>();
                hpCtrl.ReduceHP(_usingParam.UniverseTIAFailedDamage);
                // The boss's current attack type is copied to the camera and the player, so their
                // hit reactions match the attack that landed.
                int atkType = Boss003BeatUpPhaseCtrl.Get().Animator.GetInteger(HashIDs.AttackType);
                CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoPimGetHit);
                CameraCtrl.Get().Animator.SetInteger(HashIDs.AttackType, atkType);
                _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.DoGetHitNow);
                _3rdBossFightExtCtrl.Animator.SetInteger(HashIDs.AttackType, atkType);
                // Example: BeenCrushCount 1 gives PimIdleType 2, and 0 gives 0. The boss and
                // camera idle types are then reset to 0.
                int idleType = _3rdBossFightExtCtrl.BeenCrushCount > 0 ? 2 : 0;
                _3rdBossFightExtCtrl.Animator.SetFloat(HashIDs.PimIdleType, idleType);
                Boss003Ctrl.Get().Animator.SetFloat("BossIdleType", 0);
                CameraCtrl.Get().Animator.SetFloat(HashIDs.IdleType, 0);
            }
            else
            {
                HPCtrl hpCtrl = _3rdBossFightExtCtrl.GetComponent<HPCtrl>();
                hpCtrl.ReduceHP(_usingParam.UniverseLighterTIAFailedDamage);
                CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoPimGetHit);
                // The lighter branch uses reaction type 401 on both the camera and the player, and
                // sets the player's idle type to 1.
                CameraCtrl.Get().Animator.SetInteger(HashIDs.AttackType, 401);
                _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.DoGetHitNow);
                _3rdBossFightExtCtrl.Animator.SetInteger(HashIDs.AttackType, 401);
                _3rdBossFightExtCtrl.Animator.SetFloat(HashIDs.PimIdleType, 1);
            }
        }

        /// <summary>
        /// Success on a FRANTIC pattern advances the boss and lifts the player to the beat-up
        /// locator. Success on any other pattern type counts toward a break.
        /// </summary>
        private void TimedInputSuccessHandler()
        {
            if (Boss003BeatUpPhaseCtrl.Get().LastTIAType == Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.FRANTIC)
            {
                Boss003BeatUpPhaseCtrl.Get().Animator.SetTrigger(HashIDs.DoNext);

                Transform parentLocator = LocatorManager.Get().GetLocator(eLocatorType.THIRD_BOSS_FIGHT_BEATUP_PHASE_PLAYER_LOCATOR);
                // The player is tweened to the locator's world position first. On completion it is
                // parented with worldPositionStays false and zeroed, as is the animator child, so
                // it sits exactly on the locator.
                _3rdBossFightExtCtrl.transform.DOMove(parentLocator.position, _usingParam.DurationTweeningInAir).SetEase(_usingParam.AnimCurveInAir).OnComplete
                (
                    () =>
                    {
                        _3rdBossFightExtCtrl.transform.SetParent(parentLocator, false);
                        _3rdBossFightExtCtrl.transform.localPosition = Vector3.zero;
                        _3rdBossFightExtCtrl.Animator.transform.localPosition = Vector3.zero;
                    }
                );

                // The jump and the idle types (player 1, boss 1, camera 1001) are set at once,
                // without waiting for the tween.
                _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.Jump);
                _3rdBossFightExtCtrl.Animator.SetFloat(HashIDs.PimIdleType, 1);
                Boss003Ctrl.Get().Animator.SetFloat("BossIdleType", 1f);
                CameraCtrl.Get().Animator.SetFloat(HashIDs.IdleType, 1001);
            }
            else
            {
                // Example: with the counter at 2, this success makes it 3, which triggers the
                // break and resets it to 0. A failure without HasLastCrush also resets it to 0.
                Boss003BeatUpPhaseCtrl.Get().GetTIABreakCount++;
                if (Boss003BeatUpPhaseCtrl.Get().GetTIABreakCount >= 3)
                {
                    Boss003BeatUpPhaseCtrl.Get().GetTIABreakCount = 0;
                    // Pending DoNext and timed-input triggers are cleared so queued steps cannot
                    // play over the break attack.
                    Boss003BeatUpPhaseCtrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
                    Boss003BeatUpPhaseCtrl.Get().Animator.ResetTrigger(HashIDs.DoTimedInputAttack);
                    _3rdBossFightExtCtrl.Animator.ResetTrigger(HashIDs.DoTIAInitial);
                    _3rdBossFightExtCtrl.Animator.ResetTrigger(HashIDs.DoTIAAttack);
                    _3rdBossFightExtCtrl.Animator.SetTrigger("DoBreakTIAAttack");
                    CameraCtrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
                    CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoTimedInputAttack);
                    CameraCtrl.Get().Animator.SetInteger(HashIDs.AttackType, 999);
                    // The camera runs its timed-input shot with AttackType 999 and tweens its
                    // field of view to BeatUpFOV over 0.1 s.
                    CameraCtrl.Get().DOFieldOfView(_usingParam.BeatUpFOV, 0.1f);
                }
            }
        }

        /// <summary>
        /// Ignored during FRANTIC patterns and for straight-line and train widgets, which return
        /// before the boss and camera advance. Any other widget type, recognised below or not, ends
        /// with the boss and camera DoNext.
        /// </summary>
        private void TimedInputProgressSuccessHandler(BaseIAWidget widget)
        {
            if (Boss003BeatUpPhaseCtrl.Get().LastTIAType == Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.FRANTIC)
            {
                return;
            }
            if (widget is SimpleAnimStraightLine || widget is UITrain)
            {
                return;
            }

            // A frantic tap only advances the player's animator; the button types below play a
            // timed attack using the widget's own AttackType.
            if (widget is FranticTapButton)
            {
                _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.DoNext);
            }
            else if (widget is RhythmButton)
            {
                _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.DoTIAAttack);
                _3rdBossFightExtCtrl.Animator.SetInteger(HashIDs.AttackType, (widget as RhythmButton).AttackType);
            }
            else if (widget is RailRoadButton)
            {
                _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.DoTIAAttack);
                _3rdBossFightExtCtrl.Animator.SetInteger(HashIDs.AttackType, (widget as RailRoadButton).AttackType);
            }
            else if (widget is MimicRhythmButton)
            {
                _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.DoTIAAttack);
                _3rdBossFightExtCtrl.Animator.SetInteger(HashIDs.AttackType, (widget as MimicRhythmButton).AttackType);
            }
            else if (widget is PreciseSwipeArea)
            {
                PreciseSwipeArea swipeArea = (widget as PreciseSwipeArea);
                // Swipe directions map to attack types 101 to 104; for example, SWIPE_LEFT gives
                // 103. Any other SwipeType leaves AttackType as it is but still triggers
                // DoTIAAttack.
                switch (swipeArea.SwipeType)
                {
                    case ePreciseSwipeType.SWIPE_UP:
                        _3rdBossFightExtCtrl.Animator.SetInteger(HashIDs.AttackType, 101);
                        break;
                    case ePreciseSwipeType.SWIPE_DOWN:
                        _3rdBossFightExtCtrl.Animator.SetInteger(HashIDs.AttackType, 102);
                        break;
                    case ePreciseSwipeType.SWIPE_LEFT:
                        _3rdBossFightExtCtrl.Animator.SetInteger(HashIDs.AttackType, 103);
                        break;
                    case ePreciseSwipeType.SWIPE_RIGHT:
                        _3rdBossFightExtCtrl.Animator.SetInteger(HashIDs.AttackType, 104);
                        break;
                }

                _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.DoTIAAttack);
            }

            // On every accepted progress step, the boss and the camera advance together.
            Boss003BeatUpPhaseCtrl.Get().Animator.SetTrigger(HashIDs.DoNext);
            CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoNext);
        }
        #endregion

        #region Attack && Charge Methods
        /// <summary>
        /// Attacking is blocked when there is no Boss003 controller or while an interactive pattern
        /// is running.
        /// </summary>
        private Boolean IsAbleToAttack()
        {
            if (Boss003Ctrl.Get() == null ||
                UIIAPatterns.Get().HasPatternRunning()
                ) { return false; }

            return true;
        }

        protected override void TryDoAttack(LeanFinger finger)
        {
            // The finger is null for gamepad and motion input, so only a real finger is checked
            // against the GUI.
            if (finger != null && finger.IsOverGui) { return; }
            if (PrototypePhase4Manager.Instance.IsGameEnd) { return; }
            if (!IsAbleToAttack())
            {
                // A blocked tap resets the attack bonus chain instead of adding to it.
                ChainMgrPhase4.Instance.ResetAttackBonusPoint();
                return;
            }
            // While ToRegularAttack is set, an attack is already under way and further taps are
            // ignored.
            if (_controller.AM.GetBool(HashIDs.ToRegularAttack)) { return; }

            Boolean isPerfectAttack = _controller.AM.GetBool(HashIDs.PerfectAttack) ?
                                      true : _controller.IsPerfectAttackTiming;
            _controller.AM.SetBool(HashIDs.ToRegularAttack, true);
            _controller.AM.SetBool(HashIDs.PerfectAttack, isPerfectAttack);
            // Each accepted tap adds one bonus point, PERFECT or REGULAR, so the chain grows on
            // every attack that is not blocked.
            if (isPerfectAttack)
            {
                ChainMgrPhase4.Instance.AddAttackBonusPoint(eAttackPointType.PERFECT_ATK);
                UIHitMessage.Get().ShowText(eHitMessage.PERFECT, true);
            }
            else
            {
                ChainMgrPhase4.Instance.AddAttackBonusPoint(eAttackPointType.REGULAR_ATK);
            }

            Int32 currentAtkIdx = 0;
            currentAtkIdx = REGULAR_ATTACK_SEQUENCE[_currentAttackIndex];
            _currentAttackIndex = _currentAttackIndex + 1 >= REGULAR_ATTACK_SEQUENCE.Length ?
                                  0 : _currentAttackIndex + 1;

            _controller.AM.SetInteger(HashIDs.AttackType, currentAtkIdx);

            if (Boss003Ctrl.Get() != null)
            {
                // While the boss is blocking or being beaten up, an additive animation with
                // GenericType 0 is layered on top of the attack.
                if (Boss003Ctrl.Get().IsInState<Boss003Phase03_Blocking>() ||
                    Boss003Ctrl.Get().IsInState<Boss003Phase03_BeatUp>())
                {
                    _controller.AM.SetInteger(HashIDs.GenericType, 0);
                    _controller.AM.SetTrigger(HashIDs.DoAdditiveAnim);
                }
            }
        }

        protected override void OnPressStart(LeanFinger finger)
        {
            // Presses are ignored while a regular attack is under way, so a tap cannot start a
            // charge mid-swing.
            if (_controller.AM.GetBool(HashIDs.ToRegularAttack)) { return; }

            PlayerCtrlPhase4.Instance.IsCharging = true;
            _3rdBossFightExtCtrl.Animator.SetBool(HashIDs.ToFullCharged, false);
            _3rdBossFightExtCtrl.Animator.SetBool(HashIDs.ToRegularAttack, false);

            // Any earlier pending StartCharging is removed first, so StartCharging runs only when
            // the press lasts 0.2 s from the latest press.
            this.RemoveDelayCall(StartCharging);
            this.SetDelayCall(0.2f, StartCharging, 50);
        }

        protected override void OnPressUp(LeanFinger finger)
        {
            PlayerCtrlPhase4.Instance.IsCharging = false;
            PlayerCtrlPhase4.Instance.DisableChargingParticle();

            this.RemoveDelayCall(StartCharging);
            this.RemoveDelayCall(ChargingFull);
            // A release before StartCharging has run, or after it declined, clears the charge
            // trigger and flag without attacking.
            if (!_startCharging)
            {
                _3rdBossFightExtCtrl.Animator.ResetTrigger("DoChargeAttack");
                _3rdBossFightExtCtrl.Animator.SetBool(HashIDs.ToFullCharged, false);
                return;
            }

            _startCharging = false;

            // The boss state is checked again on release; if the boss has left blocking or
            // beat-up, the charge is dropped.
            if (!Boss003BeatUpPhaseCtrl.Get().StateMachine.IsInState<Boss003Phase03_Blocking>() && !Boss003BeatUpPhaseCtrl.Get().StateMachine.IsInState<Boss003Phase03_BeatUp>())
            {
                _3rdBossFightExtCtrl.Animator.ResetTrigger("DoChargeAttack");
                _3rdBossFightExtCtrl.Animator.SetBool(HashIDs.ToFullCharged, false);
                return;
            }

            _3rdBossFightExtCtrl.Animator.SetTrigger("DoChargeAttack");
        }

        private void StartCharging()
        {
            // Outside the boss's blocking or beat-up states it returns without setting
            // _startCharging, so a later release will not fire a charge attack.
            if (!Boss003BeatUpPhaseCtrl.Get().StateMachine.IsInState<Boss003Phase03_Blocking>() && !Boss003BeatUpPhaseCtrl.Get().StateMachine.IsInState<Boss003Phase03_BeatUp>())
            {
                return;
            }

            this.RemoveDelayCall(StartCharging);
            _startCharging = true;
            _3rdBossFightExtCtrl.Animator.ResetTrigger("DoChargeAttack");
            _3rdBossFightExtCtrl.Animator.SetTrigger(HashIDs.ToChargeAttack);

            // Full charge is reached after PimmChargeAtkThreshold_Full seconds. OnPressUp cancels
            // this call, so a release before then leaves ToFullCharged false.
            this.SetDelayCall(EllerelParameter.Instance.UsingParam.PimmChargeAtkThreshold_Full, ChargingFull);
        }

        private void ChargingFull()
        {
            // OnPressStart, OnPressUp and the motion handlers set this back to false.
            _3rdBossFightExtCtrl.Animator.SetBool(HashIDs.ToFullCharged, true);
        }

        private void ControllerChargingStart()
        {
            // The gamepad charge button reuses the touch press path with a null finger.
            OnPressStart(null);
        }

        private void ControllerChargingEnd()
        {
            OnPressUp(null);
        }

        /// <summary>
        /// Motion charging starts exactly like a touch press: it is ignored mid-attack and
        /// StartCharging is scheduled after 0.2 s.
        /// </summary>
        protected override void MotionChargingStartHandler()
        {
            if (_controller.AM.GetBool(HashIDs.ToRegularAttack)) { return; }

            PlayerCtrlPhase4.Instance.IsCharging = true;
            _3rdBossFightExtCtrl.Animator.SetBool(HashIDs.ToFullCharged, false);
            _3rdBossFightExtCtrl.Animator.SetBool(HashIDs.ToRegularAttack, false);

            this.RemoveDelayCall(StartCharging);
            this.SetDelayCall(0.2f, StartCharging, 50);
        }

        /// <summary>
        /// Unlike OnPressUp, this always clears the charge and never fires an attack. The attack
        /// comes only from MotionTriggerChargeAttack, which must arrive before this handler,
        /// because this handler clears _startCharging.
        /// </summary>
        protected override void MotionChargingEndHandler()
        {
            PlayerCtrlPhase4.Instance.IsCharging = false;
            PlayerCtrlPhase4.Instance.DisableChargingParticle();
            this.RemoveDelayCall(StartCharging);
            this.RemoveDelayCall(ChargingFull);

            _startCharging = false;
            _3rdBossFightExtCtrl.Animator.ResetTrigger("DoChargeAttack");
            _3rdBossFightExtCtrl.Animator.SetBool(HashIDs.ToFullCharged, false);
        }

        protected override void MotionTriggerChargeAttack()
        {
            // This goes through the release path, so DoChargeAttack fires only when StartCharging
            // has already run and the boss is still blocking or being beaten up.
            OnPressUp(null);
        }
        #endregion
    }
}
