/*
 * Runner enemy jump state. On entry it plays a type-specific jump sound, then tweens JumpLocator
 * up to a goal one jump height plus a random offset above the body, clamped by any Default-layer
 * ceiling. It then holds for a floating delay and returns to EnemyRunnerIdle. _jumpTweening always
 * holds the current tween: first a dummy, then the rise, then the float delay. This lets OnExit
 * kill whichever one is running before it plays the landing sound. Terrain touched during the jump
 * is checked for lying above the body, and JumpLocator is snapped under it when close.
 */
using DG.Tweening;
using Ellerel.Utility.CustomStructure;
using System;
using UnityEngine;
using Ellerel.Parameter.CustomStructure;

namespace Character.State.Enemy
{
    public class EnemyRunnerJumpUp : BaseRunnerStateOfEnemy
    {
        private Tween _jumpTweening;
        private FMODAudioDescription _usingFMODDesc;

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            _usingFMODDesc = FMODAudioManager.GetDefaultDesc();
            // A dummy tween, so OnExit has something to kill even before the jump tween exists.
            _jumpTweening = HamsterdamExtensions.CreateDummyTween();

            //跳動音效
            if (_runnerExtCtrl.RunnerEnemyType == eRunnerEnemyType.JAILER)
            {
                FMODAudioManager.Get().PlayOneShot(_usingFMODDesc.RunnerParams.LargeCarJumpUpEvent);
            }
            else if (_runnerExtCtrl.RunnerEnemyType == eRunnerEnemyType.NORMAL)
            {
                FMODAudioManager.Get().PlayOneShot(_usingFMODDesc.RunnerParams.SmallCarJumpUpEvent);
            }

        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();
            JumpUpProcess();
            // Cleared after the jump starts; EnemyRunnerIdle sets it back to true on entry.
            _runnerExtCtrl.IsOnPlatform = false;
        }

        internal override void OnExit()
        {
            base.OnExit();

            // Kills the rise or the floating delay, so an early exit does not later call SetState.
            _jumpTweening.Kill();

            //落地音效

            if (_runnerExtCtrl.RunnerEnemyType == eRunnerEnemyType.JAILER)
            {
                FMODAudioManager.Get().PlayOneShot(_usingFMODDesc.RunnerParams.LargeCarLandEvent);
            }
            else if (_runnerExtCtrl.RunnerEnemyType == eRunnerEnemyType.NORMAL)
            {
                FMODAudioManager.Get().PlayOneShot(_usingFMODDesc.RunnerParams.SmallCarLandEvent);
            }
        }

        private void JumpUpProcess()
        {
            _runnerExtCtrl.SetRotationVector(new Vector3(0, 1, 0));

            Transform jumpLocator = _runnerExtCtrl.JumpLocator;
            Transform playerTf = _bodyCollider.transform;
            float randomY = UnityEngine.Random.Range(-8f, 2f);
            // Example: local position (0,0,0), up (0,1,0), JumpHeight 10 and randomY -3 give a
            // goal of (0,7,0). randomY ranges from -8 to 2.
            Vector3 localJumpGoal = playerTf.localPosition + playerTf.up * _usingParams.JumpHeight + new Vector3(0, randomY, 0);
            Vector3? topPoint = GetTopPoint();

            if (topPoint != null)
            {
                // Magnitudes are compared, so a ceiling point closer to the local origin than the
                // goal replaces it.
                if (topPoint.Value.magnitude < localJumpGoal.magnitude)
                {
                    Debug.Log("localJumpGoal: " + localJumpGoal);
                    Debug.Log("topPoint.Value: " + topPoint.Value);
                    localJumpGoal = topPoint.Value;
                }
            }

            _jumpTweening = DOTween.To(() =>
            {
                return jumpLocator.localPosition;
            },
            localPos =>
            {
                jumpLocator.localPosition = localPos;
            }, localJumpGoal, _usingParams.JumpUpDuration).OnUpdate(() =>
            {
                 
            }).OnComplete(() =>
            {
                // The finished rise is replaced by a delayed dummy tween, which returns to idle
                // after JumpFloatingDuration.
                _jumpTweening = HamsterdamExtensions
                .CreateDummyTween()
                .SetDelay(_usingParams.JumpFloatingDuration)
                .OnComplete(() =>
                {
                    SetState(typeof(EnemyRunnerIdle));
                });

            }).SetEase(_usingParams.JumpUpAnimCurve).Play();
        }

        /// <summary>
        /// Only Terrain-layer colliders are handled. For one above the body, a PlatformInfo marked
        /// PermeableFromBelow ends the handling.
        /// </summary>
        protected override void EnterDirectionProcess(Collider other)
        {
            if (other.gameObject.layer != LayerMask.NameToLayer("Terrain"))
            {
                return;
            }

            Vector3 bodyPos = _bodyCollider.transform.position + _bodyCollider.center;

            //跳到平台上
            if (IsOtherOnPlayerTop(other))
            {
                PlatformInfo plat = other.gameObject.GetComponent<PlatformInfo>();
                if (plat != null && plat.PermeableFromBelow)
                    return;
            }
            else //碰撞平台
            {
            }
        }

        /// <summary>
        /// Casts up from the body on every layer except 2, Unity's Ignore Raycast layer, and
        /// returns true if other is among the hits. When that hit point is within 6 units of the
        /// body in y, JumpLocator is moved to the point minus twice the capsule center.
        /// </summary>
        private bool IsOtherOnPlayerTop(Collider other)
        {
            Vector3 tPos = _bodyCollider.transform.position;
            RaycastHit[] hits = Physics.RaycastAll(tPos, _bodyCollider.transform.up, 1000, ~(1 << 2));
            RaycastHit hit = new RaycastHit();
            foreach(var h in hits)
            {
                if(h.collider == other)
                {
                    hit = h;

                    break;
                }
            }
            if(hit.collider != null)
            {
                //高度
                if(Mathf.Abs(_bodyCollider.transform.position.y - hit.point.y) <= 6)
                {
                    Vector3 worldPos = hit.point;
                    worldPos -= _bodyCollider.center * 2f; 

                    _runnerExtCtrl.JumpLocator.position = worldPos;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Casts up from the capsule center on the Default layer and converts the hit into
        /// JumpLocator's parent-local space, the same way GetFallingLocPoint does in the idle
        /// state. Returns null when nothing is hit.
        /// </summary>
        private Vector3? GetTopPoint()
        {
            Ray ray = new Ray(_bodyCollider.transform.position + _bodyCollider.center, _bodyCollider.transform.up);
            Physics.Raycast(ray,out RaycastHit hit, 1000, 1 << LayerMask.NameToLayer("Default"));
            Vector3? vec = null;
            if (hit.collider != null)
            {
                Vector3 localPos = _runnerExtCtrl.JumpLocator.position;
                _runnerExtCtrl.JumpLocator.position = hit.point;
                vec = _runnerExtCtrl.JumpLocator.localPosition;
                _runnerExtCtrl.JumpLocator.position = localPos;
            }
            return vec;
        }

        private void SkipThisState()
        {

        }
    }

}
