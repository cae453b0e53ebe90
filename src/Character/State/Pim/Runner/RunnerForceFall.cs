/*
 * Forced fall, entered from a swipe down when the floor is far below. A raycast from the body
 * centre finds the terrain under the runner, and a tween driven by FallAnimCurve moves JumpLocator
 * down to it while the ForceFall clip plays. Landing through tween completion, a terrain trigger
 * contact or a failed raycast runs StopFall. StopFall restores audio and jump flags, sets Resume,
 * relocates and syncs the runner height, and then always switches to RunnerSlide.
 */
using UnityEngine;
using Lean;
using DG.Tweening;

using Character.State.Pim;

namespace Character.State.Pim.Runner
{
    public class RunnerForceFall : BaseRunnerStateOfPim
    {
        /// <summary>
        /// Tween that moves JumpLocator down; it is killed without completing on landing and on
        /// exit.
        /// </summary>
        private Tween _forceFallTweening;

        public RunnerForceFall() : base() { }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            // Clears the same animator triggers and bools as RunnerFall so that earlier states
            // cannot interrupt the forced fall.
            _controller.AM.ResetTrigger(HashIDs.DoIdle);
            _controller.AM.ResetTrigger(HashIDs.DoSlide);
            _controller.AM.ResetTrigger(HashIDs.DoSkip);
            _controller.AM.SetBool(HashIDs.Jump, false);
            _controller.AM.SetBool(HashIDs.Fall, false);
            _controller.AM.SetBool(HashIDs.ToGetHit, false);
            _controller.AM.SetBool(HashIDs.HitGround, false);
            _controller.AM.SetBool(HashIDs.ToForceFall, false);
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();

            ForceFallProcess();
        }

        internal override void OnExit()
        {
            base.OnExit();

            // Clears ToForceFall on both animators so that the forced fall does not start again
            // after the state is left.
            _controller.AM.SetBool(HashIDs.ToForceFall, false);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.ToForceFall, false);
            }
            _forceFallTweening.Kill(false);
        }

        #region Funcs

        private void StopFall()
        {
            FMODAudioManager.Get().SetParameter(_usingFMODDesc.RunnerParams.ScooterLoopEvent, "Air", 0);

            _runnerExtCtrl.IsOnPlatform = true;

            _runnerExtCtrl.IsJumpAble = true;

            // Killing without completing keeps OnComplete from running StopFall again when the
            // landing comes from a trigger contact.
            _forceFallTweening.Kill(false);
            _controller.AM.SetBool(HashIDs.Resume, true);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.Resume, true);
            }
            CitizenFollowManager.Get().
                PlayeyActiveRecord(Ellerel.Utility.CustomStructure.ePlayerRecordAnimationType.RESUME);
            CitizenFollowManager.Get().
                PlayeyActiveRecord(Ellerel.Utility.CustomStructure.ePlayerRecordAnimationType.HIT_GROUND);

            // The stand point and height are synced before the state change so that RunnerSlide
            // starts from the landed position.
            _runnerExtCtrl.RelocateStandPoint();
            _runnerExtCtrl.SyncHeightPosition();
            SetState(typeof(RunnerSlide));
        }

        void ForceFallProcess()
        {
            Transform locator = _runnerExtCtrl.JumpLocator;
            Vector3 _fallingLocPoint = Vector3.zero;
            RaycastHit hit;
            // Unlike RunnerFall, this ray starts at the body centre. It tests only the Terrain
            // layer and reaches 1000 units down.
            Ray ray = new Ray(_bodyCollider.transform.position + _bodyCollider.center
                             , -_bodyCollider.transform.up);
            int terrainMask = LayerMask.NameToLayer("Terrain");
            int _layerMask = 1 << terrainMask;
            Physics.Raycast(ray, out hit, 1000, _layerMask);
            if (hit.collider != null)
            {
                // Converts the world hit point into the locator's local space by moving the
                // locator to the point temporarily and then restoring it.
                Vector3 locPos = locator.position;
                locator.position = hit.point;
                _fallingLocPoint = locator.localPosition;
                locator.position = locPos;
            }
            else
            {
                Debug.Log($"RunnerForceFall can't find a hitpoint");
                // With no terrain below, the runner lands at once and goes straight to
                // RunnerSlide.
                StopFall();
                return;
            }

            _controller.AM.Play("ForceFall", 0);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.Play("ForceFall", 0);
            }
            CitizenFollowManager.Get().
                PlayeyActiveRecord(Ellerel.Utility.CustomStructure.ePlayerRecordAnimationType.FALL);
            CitizenFollowManager.Get().
                PlayeyActiveRecord(Ellerel.Utility.CustomStructure.ePlayerRecordAnimationType.RESUME);

            var startLocPos = _controller.AM.transform.localPosition;
            float heightFactor = _usingParams.ForceFallHeightFactor;
            float heightDiff = Vector3.Distance(startLocPos, _fallingLocPoint);
            // Same scaling as RunnerFall but with the force-fall factors: a drop of 4 with
            // JumpHeight 2, ForceFallHeightFactor 1 and ForceFallDuration 0.2 takes 4 / 2 * 1 *
            // 0.2 = 0.4 seconds.
            float duration = (heightDiff / _usingParams.JumpHeight) * heightFactor * _usingParams.ForceFallDuration;

            _forceFallTweening = DOTween.To(() => locator.localPosition,
                                        localPos => locator.localPosition = localPos,
                                        _fallingLocPoint,
                                        duration)
                                    .SetEase(_usingParams.FallAnimCurve)
                                    .OnUpdate(() =>
                                    {
                                    })
                                    .OnComplete(() =>
                                    {
                                        StopFall();
                                    })
                                    .Play();
        }
        #endregion

        #region Event
        protected override void EnterDirectionProcess(Collider other)
        {
            if (other.gameObject.layer != LayerMask.NameToLayer("Terrain"))
            {
                return;
            }

            Vector3 bodyCenter = _bodyCollider.transform.position + _bodyCollider.center;
            // Any terrain contact ends the fall early. The locator snaps to the point on the
            // collider's bounds closest to the body centre, lowered by 0.01, and the animator
            // transform takes its local position before StopFall runs.
            Vector3 closePos = other.ClosestPointOnBounds(bodyCenter);
            closePos.y -= 0.01f;
            Transform locator = _runnerExtCtrl.JumpLocator;
            locator.position = closePos;
            _controller.AM.transform.localPosition = locator.localPosition;
            StopFall();
        }

        #endregion
    }
}
