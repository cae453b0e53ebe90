/*
 * Runner enemy idle state. It keeps the enemy moving on its platform and checks on fixed ticks for
 * lost floor, tweening the enemy down to the terrain below when needed. It also sets grinding
 * speed on wires and hands off to EnemyRunnerJumpUp when the controller raises its jump event.
 * Entry starts a tween that returns the running speed offset to 0, plus a repeating delayed call
 * for idle types; exit kills the tweens, cancels the delayed call and unsubscribes. A fall chains
 * further falls until the body is close to the terrain point, and then StopFall restores the
 * on-platform state.
 */
using DG.Tweening;
using Ellerel.Utility.CustomStructure;
using Lean;
using System;
using UnityEngine;

namespace Character.State.Enemy
{
    public class EnemyRunnerIdle : BaseRunnerStateOfEnemy
    {
        /// <summary>
        /// Left at the default 0, so the falling check in FixedUpdate runs on every tick.
        /// </summary>
        private static int UPDATE_FALLING_FRAME;
        private static int UPDATE_SEWEGE_FRAME = 30;

        /// <summary>
        /// Has one entry, so the idle cycle index always wraps back to 0.
        /// </summary>
        private eRunnerIdleType[] ORDER_IDLE_TYPES = new eRunnerIdleType[1];
        private int _orderIdleIndex;

        private int _accuCheckFallingFrame = 0;
        private int _accuCheckSewegeFrame = 0;

        private Tween _recoverSpeedTween;
        private float _accuInAirTime;
        /// <summary>
        /// Null until the first fall. While this tween is active, further falling checks are
        /// skipped.
        /// </summary>
        private Tweener _fallTweening;

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            _accuCheckFallingFrame = 0;
            _runnerExtCtrl.StartMoving();

            var targetFacing = _stateMachine.GetComponentInChildren<TargetFacing>();
            targetFacing.SetIsTargeting(false);

            LeanTouch.OnFingerSwipeUp +=  OnSwipeUp;
            _runnerExtCtrl.DoJumpEvent += DoJumpHandler;

            SetIdleType(eRunnerIdleType.SIDE_VIEW_DEFAULT);

            // The int overload of Random.Range excludes its max, so the delay is 2. The callback
            // reschedules itself until OnExit removes it.
            this.SetDelayCall(UnityEngine.Random.Range(2, 3), SetNextIdleTypeCallback);

            _runnerExtCtrl.HSpeeds.AbsSpeed = float.MinValue;
            _runnerExtCtrl.IsOnPlatform = true;
        }

        private void OnSwipeUp(LeanFinger finger)
        {
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();

            // Called for its side effect of updating StandPlatformType; the distance is not used.
            CheckFloorDistance(out float distance);

            // Eases DefaultRunningSpeedOffset from its current value to 0 over
            // CrashReduceSpeedRecoverDuration. The tween is killed in OnExit.
            _recoverSpeedTween = DOTween.To(() =>
            {
                return _runnerExtCtrl.HSpeeds.DefaultRunningSpeedOffset;
            },
            offset =>
            {
                _runnerExtCtrl.HSpeeds.DefaultRunningSpeedOffset = offset;
            }, 0f, _usingParams.CrashReduceSpeedRecoverDuration);
        }

        internal override void OnExit()
        {
            base.OnExit();
            // Stopping the fall tween here keeps its completion from calling FallProcess or
            // StopFall after the state is left.
            _fallTweening.Kill();

            LeanTouch.OnFingerSwipeUp -=  OnSwipeUp;
            _runnerExtCtrl.DoJumpEvent -= DoJumpHandler;
            // Grinding speed is cleared so a wire speed set in FixedUpdate does not carry into the
            // next state.
            _runnerExtCtrl.HSpeeds.GrindingSpeed = 0;
            _recoverSpeedTween.Kill();
            this.RemoveDelayCall(SetNextIdleTypeCallback);

            SetIdleType(eRunnerIdleType.SIDE_VIEW_DEFAULT);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            _runnerExtCtrl.RelocateStandPoint();

            _accuCheckSewegeFrame++;
            _accuCheckFallingFrame++;

            if (_accuCheckFallingFrame > UPDATE_FALLING_FRAME)
            {
                CheckFallingProcess();
                _accuCheckFallingFrame = 0;
            }

            // The earlier steps of this tick can leave the machine in another state, so wire
            // handling only runs while the state is still idle.
            if (!_stateMachine.IsInState<EnemyRunnerIdle>())
            {
                return;
            }

            // StandPlatformType comes from CheckFloorDistance. On a wire the grinding speed is
            // applied every tick; elsewhere it is 0.
            if (_runnerExtCtrl.StandPlatformType == ePlatformType.WIRE)
            {
                SetIdleType(eRunnerIdleType.WIRE_DEFAULT);

                _runnerExtCtrl.HSpeeds.GrindingSpeed = _usingParams.GrindingSpeed;
            }
            else
            {
                _runnerExtCtrl.HSpeeds.GrindingSpeed = 0;
            }
        }

        /// <summary>
        /// Falls only when no fall is running and the floor is more than the body height plus 2
        /// below the ray start. For example, a height of 2 falls at a distance over 4, which is
        /// more than 2 below the transform.
        /// </summary>
        private void CheckFallingProcess()
        {
            if (_fallTweening != null && _fallTweening.IsActive())
            {
                return;
            }

            float distance = 0;

            CheckFloorDistance(out distance);

            if (distance > _bodyCollider.height + 2f)
            {
                FallProcess();

            }
            else
            {
                _runnerExtCtrl.RelocateStandPoint();
            }
        }

        /// <summary>
        /// Tweens JumpLocator's local position toward the terrain point below, with a duration
        /// proportional to the height. Example: a height of 10, JumpHeight 5, FallHeightFactor 1
        /// and FallDuration 0.5 give 10/5*1*0.5 = 1. With no terrain below, the destination stays
        /// at zero.
        /// </summary>
        private void FallProcess(bool useLinearEase = false)
        {
            Transform jumpLocator = _runnerExtCtrl.JumpLocator;
            Vector3 destination = Vector3.zero;
            Vector3? vec = GetFallingLocPoint();
            destination = vec.HasValue ? vec.Value : destination;

            _accuInAirTime = 0f;

            Vector3 controllerLocalPos = _controller.AM.transform.localPosition;


            float fallheightFactor = _usingParams.FallHeightFactor;
            float absHeight = Vector3.Distance(controllerLocalPos, destination);
            float duration = absHeight / _usingParams.JumpHeight * fallheightFactor * _usingParams.FallDuration;


            // Created paused so the ease can be chosen before Play.
            _fallTweening = DOTween.To(() =>
            {
                return jumpLocator.localPosition;
            },
            localPos =>
            {
                jumpLocator.localPosition = localPos;
            }, destination, duration).OnUpdate(() =>
            {

            }).OnComplete(() =>
            {
                 // On completion the terrain point is cast again. If the body is still farther
                 // from it than the length of the capsule center, another fall starts with linear
                 // ease; otherwise the fall stops.
                 vec = GetFallingWorldPoint();
                if (vec.HasValue)
                {
                    float distance = Vector3.Distance(_bodyCollider.transform.position, vec.Value);
                    if (distance > _bodyCollider.center.magnitude)
                    {
                        FallProcess(true);
                        return;
                    }
                }
                StopFall();
            }).Pause();

            if (useLinearEase)
            {
                _fallTweening.SetEase(Ease.Linear);
            }
            else
            {
                _fallTweening.SetEase(_usingParams.FallAnimCurve);
            }
            
            _fallTweening.Play();

        }

        /// <summary>
        /// Converts the terrain hit below into JumpLocator's parent-local space. It moves the
        /// locator to the hit, reads localPosition and puts the locator back, so the locator ends
        /// where it started.
        /// </summary>
        private Vector3? GetFallingLocPoint()
        {
            Vector3 rayPoint =
            _bodyCollider.transform.position
            + _bodyCollider.transform.up * _bodyCollider.height;

            Ray topRay = new Ray(rayPoint, -_bodyCollider.transform.up);

            int targetLayer = LayerMask.NameToLayer("Terrain");
            int layerMask = 1 << targetLayer;

            Physics.Raycast(topRay, out RaycastHit info, 1000, layerMask);
            Vector3? vec = null;
            // A missed Raycast leaves the hit info's collider null, which means there is no point.
            if (info.collider != null)
            {
                Vector3 localPos = _runnerExtCtrl.JumpLocator.position;
                _runnerExtCtrl.JumpLocator.position = info.point;
                vec = _runnerExtCtrl.JumpLocator.localPosition;
                _runnerExtCtrl.JumpLocator.position = localPos;
            }
            return vec;
        }

        /// <summary>
        /// Same cast as GetFallingLocPoint, but returns the world-space hit, or null.
        /// </summary>
        private Vector3? GetFallingWorldPoint()
        {
            Vector3 rayPoint =
            _bodyCollider.transform.position
            + _bodyCollider.transform.up * _bodyCollider.height;

            Ray topRay = new Ray(rayPoint, -_bodyCollider.transform.up);

            int targetLayer = LayerMask.NameToLayer("Terrain");
            int layerMask = 1 << targetLayer;

            Physics.Raycast(topRay, out RaycastHit info, 1000, layerMask);
            if (info.collider != null)
            {
                return info.point;
            }
            return null;
        }

        /// <summary>
        /// Marks the enemy as on a platform again, snaps it to the stand point, kills the tween and
        /// refreshes StandPlatformType.
        /// </summary>
        private void StopFall()
        {
            _runnerExtCtrl.IsOnPlatform = true;

            _runnerExtCtrl.RelocateStandPoint();

            _fallTweening.Kill();

            CheckFloorDistance(out float distance);

        }

        /// <summary>
        /// Leaving a platform checks for falling at once, without waiting for the FixedUpdate
        /// counter.
        /// </summary>
        protected override void ExitPlatformProcess(Collider other)
        {
            base.ExitPlatformProcess(other);
            if (!other.CompareTag("Platform"))
            {
                return;
            }
            CheckFallingProcess();
        }

        #region Idle Action

        /// <summary>
        /// Advances and wraps the idle index, and leaves the idle type alone on wires, where
        /// FixedUpdate sets it. It then schedules itself again with the same delay.
        /// </summary>
        private void SetNextIdleTypeCallback()
        {
            _orderIdleIndex++;
            _orderIdleIndex = _orderIdleIndex >= ORDER_IDLE_TYPES.Length ? 0 : _orderIdleIndex;
            
            if (_runnerExtCtrl.StandPlatformType != ePlatformType.WIRE)
            {
                SetIdleType(ORDER_IDLE_TYPES[_orderIdleIndex]);
            }

            this.SetDelayCall(UnityEngine.Random.Range(2, 3), SetNextIdleTypeCallback);
        }

        private void SetIdleType(eRunnerIdleType type)
        {
            float value = (int)type;
        }

        #endregion

        #region Jump Action

        private void DoPositiveActionHandler()
        {
            int index = UnityEngine.Random.Range(0, 2);
        }
        #endregion
        /// <summary>
        /// Subscribed to the controller's jump event in OnEnter. Switching to EnemyRunnerJumpUp
        /// runs this state's OnExit, which removes the subscription.
        /// </summary>
        public void DoJumpHandler()
        {
            SetState(typeof(EnemyRunnerJumpUp));
        }
    }
}
