/*
 * Drives the runner's jump. Entering blocks further jumps, clears the fall and landing animator
 * flags, and switches the scooter loop to airborne. After entry, JumpUpProcess tweens the
 * JumpLocator up by JumpHeight, capped by any ceiling hit above, then holds for
 * JumpFloatingDuration before setting Resume. _jumpTweening holds whichever stage is active so
 * OnExit can kill it. While rising, swipe down can force a fall, swipe left or dash tries a dash
 * attack, and solid Terrain overhead ends the jump in RunnerFall.
 */
using UnityEngine;
using DG.Tweening;
using Lean;
using Ellerel.Utility.CustomStructure;

namespace Character.State.Pim.Runner
{
    public class RunnerJumpUp : BaseRunnerStateOfPim
    {

        private Tween _jumpTweening;

        public RunnerJumpUp() : base() { }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            _runnerExtCtrl.IsJumpAble = false;
            // A placeholder tween keeps _jumpTweening non-null, so OnExit can Kill it even if the
            // jump never started.
            _jumpTweening = EllerelExtensions.CreateDummyTween();

            _runnerExtCtrl.ResetAllIgnoreCollider();
            _controller.AM.SetBool(HashIDs.Fall, false);
            _controller.AM.SetBool(HashIDs.HitGround, false);
            // Drops any DoSkip trigger still pending from an earlier state.
            _controller.AM.ResetTrigger(HashIDs.DoSkip);
            _controller.AM.SetBool(HashIDs.Jump, true);
            _controller.AM.SetFloat(HashIDs.VerticalSpeed, 1);

            if (_runnerExtCtrl.ScooterAnimator)
                _runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.Jump, true);

            if (_runnerExtCtrl.ScooterAnimator)
                _runnerExtCtrl.ScooterAnimator.SetFloat(HashIDs.VerticalSpeed, 1);

            FMODAudioManager.Get().SetParameter(_usingFMODDesc.RunnerParams.ScooterLoopEvent, "Air", 1.0f);

            // Swipe up is not subscribed here and OnSwipeUp is empty, so no second jump starts
            // mid-air.
            _runnerExtCtrl.OnSwipeLeftEvent += OnSwipeLeft;
            _runnerExtCtrl.OnSwipeDownEvent += OnSwipeDown;

            LeanTouch.OnFingerSwipeLeft += OnSwipeLeft;
            LeanTouch.OnFingerSwipeDown += OnSwipeDown;
            GamepadController.DoRunnerSlideEvent += OnSwipeDown;

            _runnerExtCtrl.DoDashEvent += DoDashHandler;
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();

            JumpUpProcess();
            _runnerExtCtrl.IsOnPlatform = false;
            _controller.AM.SetFloat(HashIDs.GenericAnimType, 0);
        }

        internal override void OnExit()
        {
            base.OnExit();
            _jumpTweening.Kill();

            _runnerExtCtrl.OnSwipeLeftEvent -= OnSwipeLeft;
            _runnerExtCtrl.OnSwipeDownEvent -= OnSwipeDown;

            LeanTouch.OnFingerSwipeLeft -= OnSwipeLeft;
            LeanTouch.OnFingerSwipeDown -= OnSwipeDown;
            GamepadController.DoRunnerSlideEvent -= OnSwipeDown;
            _runnerExtCtrl.DoDashEvent -= DoDashHandler;

            // Resume is forced true on exit because a killed tween chain never reaches the
            // callback that would set it.
            _controller.AM.SetBool(HashIDs.Resume, true);
            if (_runnerExtCtrl.ScooterAnimator)
                _runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.Resume, true);

        }

        protected override void OnSwipeUp(LeanFinger finger)
        {

        }

        protected override void OnSwipeDown(LeanFinger finger)
        {
            float floorDis;
            CheckFloorDistance(out floorDis);
            // Force-fall is allowed only when the floor is more than body height + 2 below, e.g.
            // height 2 needs over 4.
            if (floorDis > _bodyCollider.height + 2f)
                TryForceFall();
        }

        protected override void OnSwipeLeft(LeanFinger finger)
        {
            // With testNewRunner set, left swipe does nothing; the DoDashEvent path still dashes.
            if (SceneMenuMgr.Instance.testNewRunner) return;

            TryDashAttack();
        }

        protected override void OnSwipeRight(LeanFinger finger)
        {

        }

        private void JumpUpProcess()
        {
            _runnerExtCtrl.SetRotationVector(new Vector3(0, 1, 0));

            // Resume stays false while rising and floating; the final callback sets it back.
            _controller.AM.SetBool(HashIDs.Resume, false);
            if (_runnerExtCtrl.ScooterAnimator)
                _runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.Resume, false);

            var jumpLocal = _runnerExtCtrl.JumpLocator;
            var bodyLocalPos = _bodyCollider.transform.localPosition;
            var bodyLocalUp = _bodyCollider.transform.up;
            // The goal is the body's local position pushed along its up vector, e.g. (0,1,0) +
            // (0,1,0)·4 = (0,5,0) for a JumpHeight of 4.
            var localJumpGoal = bodyLocalPos + bodyLocalUp * _usingParams.JumpHeight;

            var topPoint = GetTopPoint();
            if (topPoint != null)
            {
                // Magnitudes are compared, not heights: a ceiling at local (0,3,0) beats the
                // (0,5,0) goal, which then becomes (0,3,0).
                if (topPoint.Value.magnitude < localJumpGoal.magnitude)
                {
                    Debug.Log("localJumpGoal: " + localJumpGoal);
                    Debug.Log("topPoint.Value: " + topPoint.Value);
                    localJumpGoal = topPoint.Value;
                }
            }

            CitizenFollowManager.Get().PlayeyActiveRecord(Ellerel.Utility.CustomStructure.ePlayerRecordAnimationType.JUMP);

            // Tweens the locator's local position. On completion, _jumpTweening is replaced by a
            // delayed placeholder whose callback sets Resume on both animators.
            _jumpTweening = DOTween.To(() => jumpLocal.localPosition,
                          l => jumpLocal.localPosition = l,
                          localJumpGoal,
                          _usingParams.JumpUpDuration)
                                    .SetEase(_usingParams.JumpUpAnimCurve)
                                    .OnUpdate(() =>
                                    {
                                    })
                                    .OnComplete(() =>
                                    {
                                        _jumpTweening = EllerelExtensions.CreateDummyTween().SetDelay(_usingParams.JumpFloatingDuration).OnComplete(() =>
                                        {
                                            _controller.AM.SetBool(HashIDs.Resume, true);
                                            if (_runnerExtCtrl.ScooterAnimator)
                                                _runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.Resume, true);
                                        });
                                    })
                                    .Play();
        }

        protected override void EnterDirectionProcess(Collider other)
        {
            // Only Terrain-layer colliders above the body can end the jump. A PlatformInfo with
            // PermeableFromBelow lets the player pass through.
            if (other.gameObject.layer != LayerMask.NameToLayer("Terrain"))
                return;

            if (IsOtherOnPlayerTop(other))
            {
                var platformInfo = other.gameObject.GetComponent<PlatformInfo>();
                if (platformInfo == null || !platformInfo.PermeableFromBelow)
                {
                    // GenericAnimType 1 is set before RunnerFall; OnPostEnter had set it to 0 for
                    // a normal jump.
                    _controller.AM.SetFloat(HashIDs.GenericAnimType, 1f);
                    SetState(typeof(RunnerFall));
                }
            }
        }

        private bool IsOtherOnPlayerTop(Collider other)
        {
            RaycastHit[] hits;
            Vector3 rayVector = _bodyCollider.transform.position;
            // Casts up through all default layers and keeps the hit whose collider is the one
            // touched.
            hits = Physics.RaycastAll(rayVector, _bodyCollider.transform.up, 1000f, Physics.DefaultRaycastLayers);
            RaycastHit selectedHit = new RaycastHit();

            foreach (var hit in hits)
            {
                if (hit.collider == other)
                {
                    selectedHit = hit;
                    break;
                }
            }

            if (selectedHit.collider != null)
            {

                // 為了處理與平台離太遠 player 會升錯，雖然不知道為什麼要先做 localJumpGoal ... ，而不是直接向上升 ...
                if (Mathf.Abs(_bodyCollider.transform.position.y - selectedHit.point.y) <= 6f)
                {
                    // Places the locator at the hit point minus twice the collider center, e.g.
                    // hit y 10 and center (0,1,0) give y 8. Beyond 6 units the locator stays put,
                    // but true is still returned.
                    Vector3 localPos = selectedHit.point;
                    localPos -= _bodyCollider.center * 2f;
                    _runnerExtCtrl.JumpLocator.position = localPos;
                }
                return true;
            }
            return false;
        }

        private Vector3? GetTopPoint()
        {
            // Casts from the body collider's center straight up, on the Default layer only, for up
            // to 1000 units.
            var pos = _bodyCollider.transform.position + _bodyCollider.center;
            var ray = new Ray(pos, _bodyCollider.transform.up);
            RaycastHit rh;
            Physics.Raycast(ray, out rh, 1000, LayerMask.GetMask("Default"));

            Vector3? retVal = null;
            if (rh.collider != null)
            {
                // Converts the world hit into the locator's local space by moving the locator
                // there, reading localPosition, then restoring it. No hit returns null.
                var lpos = _runnerExtCtrl.JumpLocator.position;
                _runnerExtCtrl.JumpLocator.position = rh.point;
                retVal = _runnerExtCtrl.JumpLocator.localPosition;
                _runnerExtCtrl.JumpLocator.position = lpos;
            }
            return retVal;
        }

        private void SkipThisState()
        {
            _controller.AM.SetTrigger(HashIDs.DoSkip);
            if (_runnerExtCtrl.ScooterAnimator)
                _runnerExtCtrl.ScooterAnimator.SetTrigger(HashIDs.DoSkip);
        }

        private void DoDashHandler()
        {
            TryDashAttack();
        }

    }
}
