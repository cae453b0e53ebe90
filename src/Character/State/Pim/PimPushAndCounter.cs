/*
 * Drives Pim's push-and-counter exchange with the current target enemy. Entering locks attacks,
 * clears the get-hit flag and pending triggers, and subscribes to the controller's timed-input
 * events. Post-enter marks the enemy as no longer counterable and switches to the animation
 * camera, and a LARGE enemy also starts the camera's sequential push-and-counter animation. Each
 * successful timed-input step picks an AttackType from the widget that succeeded and fires
 * DoTIAAttack. Full success resumes the enemy, with extra steps for BOSS and LARGE, and exiting
 * unsubscribes, restores the execution UI and releases the camera.
 */
using Ellerel.CustomCamera;
using Ellerel.UI.CustomStructure;
using UnityEngine;

namespace Character.State.Pim
{
    public class PimPushAndCounter : BaseStateOfPim
    {
        public PimPushAndCounter()
        {
        }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            _isAttackLock = true;
            _controller.AM.SetBool(HashIDs.ToGetHit, false);
            // Unity triggers stay set until an animator state consumes them, so a parry, throw or
            // multi-parry-fail queued earlier would otherwise fire during this state.
            _controller.AM.ResetTrigger(HashIDs.DoParry);
            _controller.AM.ResetTrigger(HashIDs.DoThrow);
            _controller.AM.ResetTrigger(HashIDs.DoMultiParryFail);

            _controller.TimedInputProgressSuccessEvent += TimedInputProgressSuccessHandler;
            _controller.TimedInputSuccessEvent += TimedInputSuccessHandler;
        }


        internal override void OnPostEnter() {
            base.OnPostEnter();

            // With no target enemy, post-enter does nothing more: the camera is left as it was and
            // the animator's EnemyType is not updated.
            if (PrototypePhase4Manager.Instance.CurrentTargetEnemy == null) {
                return;
            }

            EnemyCtrlPhase4 enemy = PrototypePhase4Manager.Instance.CurrentTargetEnemy;
            enemy.IsAbleToBeCounter = false;

            // The camera is taken with this state as owner, and OnExit releases it with the same
            // owner.
            CameraCtrl.Get().SetAnimationCamera(0.05f, this);

            // Only a LARGE enemy drives the camera's push-and-counter sequence, with AttackType
            // set to -1. Other enemy types leave the camera animator untouched.
            if (enemy.EnemyType == eEnemyType.LARGE) {
                CameraCtrl.Get().Animator.SetInteger(HashIDs.AttackType, -1);
                CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoGetSequentialPushAndCounter);
                CameraCtrl.Get().Animator.SetInteger(HashIDs.EnemyType, (int)enemy.EnemyType);
            }

            _controller.AM.SetInteger(HashIDs.EnemyType, (int)enemy.EnemyType);
        }

        internal override void OnExit()
        {
            base.OnExit();

            RemoveAllEventHandler();
            UIExecution.Instance.EnableDragExecuBtn();
            UIExecution.Instance.SetActiveExecutionUIandIcon(true);
            // The animation camera locked on entry is released with the state (as PimExecution does).
            CameraCtrl.Get().SetNonAnimationCamera(0.3f, this);
        }


        private void RemoveAllEventHandler()
        {
            _controller.TimedInputProgressSuccessEvent -= TimedInputProgressSuccessHandler;
            _controller.TimedInputSuccessEvent -= TimedInputSuccessHandler;
        }


        private void TimedInputSuccessHandler()
        {
            EnemyCtrlPhase4 enemy = PrototypePhase4Manager.Instance.CurrentTargetEnemy;
            // Only LARGE and BOSS targets react to full timed-input success. A MEDIUM enemy, any
            // other type, or no target returns without resuming anything.
            if(enemy == null || (enemy.EnemyType != eEnemyType.LARGE && enemy.EnemyType != eEnemyType.BOSS)) {
                return;
            }

            if(enemy.EnemyType == eEnemyType.BOSS) {
                // A BOSS resumes both Pim and the enemy at once, at AttackLevel 2.
                _controller.AM.SetBool(HashIDs.Resume, true);
                _controller.AM.SetInteger(HashIDs.AttackLevel, 2);

                enemy.AM.SetBool(HashIDs.Resume, true);
                enemy.AM.SetInteger(HashIDs.AttackLevel, 2);
            }
            else if (enemy.EnemyType == eEnemyType.LARGE) {
                // For a LARGE enemy the finishing attack (AttackType 999) fires half a second
                // later through a delayed call tied to this state, while the enemy resumes
                // immediately below.
                this.SetDelayCall(0.5f, () => {
                    _controller.AM.SetInteger(HashIDs.AttackType, 999);
                    _controller.AM.SetTrigger(HashIDs.DoTIAAttack);
                });
            }

            // Reached for both BOSS and LARGE. It also turns off the enemy's regular-attack flag.
            enemy.AM.SetBool(HashIDs.Resume, true);
            enemy.AM.SetBool(HashIDs.ToRegularAttack, false);
        }


        private void TimedInputProgressSuccessHandler(BaseIAWidget widget) {
            // Progress on a straight-line animation or train widget changes nothing and fires no
            // attack.
            if (widget is SimpleAnimStraightLine || widget is UITrain) {
                return;
            }

            EnemyCtrlPhase4 enemy = PrototypePhase4Manager.Instance.CurrentTargetEnemy;
            if(enemy == null) {
                Debug.Log("Dunno which enemy is current targeting.");
                return;
            }

            // Progress on a BOSS fires nothing here; a BOSS is driven only by the full-success
            // handler.
            if(enemy.EnemyType == eEnemyType.BOSS) {
                return;
            }

            // For a MEDIUM enemy, AttackType comes from whichever button widget succeeded. Any
            // other widget leaves the previous AttackType in place, but the trigger below still
            // fires.
            if (enemy.EnemyType == eEnemyType.MEDIUM) {
                if(widget is RhythmButton) {
                    RhythmButton rhythmButton = widget as RhythmButton;
                    if(rhythmButton != null) {
                        _controller.AM.SetInteger(HashIDs.AttackType, rhythmButton.AttackType);
                    }
                }
                else if(widget is RailRoadButton) {
                    RailRoadButton railRoadButton = widget as RailRoadButton;
                    if (railRoadButton != null) {
                        _controller.AM.SetInteger(HashIDs.AttackType, railRoadButton.AttackType);
                    }
                }
                else if(widget is MimicRhythmButton) {
                    MimicRhythmButton mimicButton = widget as MimicRhythmButton;
                    _controller.AM.SetInteger(HashIDs.AttackType, mimicButton.AttackType);
                }
            }
            else if (enemy.EnemyType == eEnemyType.LARGE) {
                // For a LARGE enemy the swipe direction sets AttackType: NONE 0, down 1, left 2,
                // up 3. For example, a left swipe sets 2 before DoTIAAttack fires. Other swipe
                // types, or a widget that is not a swipe area, keep the previous value.
                PreciseSwipeArea swipeArea = widget as PreciseSwipeArea;
                if(swipeArea != null) {
                    if(swipeArea.SwipeType == ePreciseSwipeType.NONE) {
                        _controller.AM.SetInteger(HashIDs.AttackType, 0);
                    }
                    else if(swipeArea.SwipeType == ePreciseSwipeType.SWIPE_DOWN) {
                        _controller.AM.SetInteger(HashIDs.AttackType, 1);
                    }
                    else if (swipeArea.SwipeType == ePreciseSwipeType.SWIPE_LEFT) {
                        _controller.AM.SetInteger(HashIDs.AttackType, 2);
                    }
                    else if (swipeArea.SwipeType == ePreciseSwipeType.SWIPE_UP) {
                        _controller.AM.SetInteger(HashIDs.AttackType, 3);
                    }
                }
            }

            // Fires for every widget that passed the filters above, including enemy types not
            // handled above, so each progress step plays one attack and resumes the enemy.
            _controller.AM.SetTrigger(HashIDs.DoTIAAttack);
            enemy.AM.SetBool(HashIDs.Resume, true);
        }
	}
}
