/*
 * Fall state, driven by a DOTween tween that moves JumpLocator down to the terrain point found by
 * a raycast from the body top. Entering clears the animator flags, sets the FMOD "Air" parameter
 * and blocks jumping. FallProcess then plays the descend clip and starts the tween, which ramps
 * VerticalSpeed toward -1. When the tween completes, a second raycast checks the landing: if the
 * body is still too far from the ground the fall restarts with a linear ease, otherwise StopFall
 * marks the runner grounded, re-enables jumping and sets Resume and HitGround. A FixedUpdate check
 * also calls StopFall when the locator height stops changing, and terrain trigger contacts near
 * the surface do the same.
 */
using UnityEngine;
using Lean;
using DG.Tweening;

namespace Character.State.Pim.Runner
{
    public class RunnerFall : BaseRunnerStateOfPim
    {
        #region Private Variables
        
        /// <summary>
        /// Set by StopFall; after that, FixedUpdate keeps relocating the stand point whenever the
        /// floor is within reach.
        /// </summary>
        private bool _updateRolocateStandPoint;

        /// <summary>
        /// Time accumulated by DescendVerticalSpeed during the tween, reset to zero at the start of
        /// each FallProcess pass.
        /// </summary>
        private float _accuInAirTime;

        /// <summary>
        /// Tween that moves JumpLocator; OnExit and StopFall kill it without completing it, so its
        /// OnComplete does not run.
        /// </summary>
        private Tweener _fallTweening;

        /// <summary>
        /// Locator height at the last step where it moved by at least 0.1 units.
        /// </summary>
        private float _recordHeight = 0f;

        /// <summary>
        /// Consecutive physics steps in which the locator height changed by less than 0.1 units.
        /// </summary>
        private int _accuRecordFrames;

        #endregion

        public RunnerFall() : base() { }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            // Clears triggers and bools left by earlier states so that the animator does not jump
            // straight out of the fall.
            _controller.AM.ResetTrigger(HashIDs.DoIdle);
            _controller.AM.ResetTrigger(HashIDs.DoSlide);
            _controller.AM.ResetTrigger(HashIDs.DoSkip);
            _controller.AM.SetBool(HashIDs.Jump, false);
            _controller.AM.SetBool(HashIDs.Fall, false);
            _controller.AM.SetBool(HashIDs.ToGetHit, false);
            _controller.AM.SetBool(HashIDs.HitGround, false);
            _controller.AM.SetBool(HashIDs.ToForceFall, false);

            _runnerExtCtrl.OnSwipeDownEvent += OnSwipeDown;
            _runnerExtCtrl.OnSwipeLeftEvent += OnSwipeLeft;
            LeanTouch.OnFingerSwipeDown += OnSwipeDown;
            LeanTouch.OnFingerSwipeLeft += OnSwipeLeft;
            GamepadController.DoRunnerSlideEvent += OnSwipeDown;
            GamepadController.OnLeftStickDownEvent += OnSwipeDown;

            // Sets the scooter loop's "Air" parameter to 1 while airborne; StopFall sets it back
            // to 0.
            FMODAudioManager.Get().SetParameter(_usingFMODDesc.RunnerParams.ScooterLoopEvent, "Air", 1);

            _runnerExtCtrl.DoDashEvent += DoDashHandler;
            // Jumping stays blocked until StopFall sets this flag back to true.
            _runnerExtCtrl.IsJumpAble = false;

            _updateRolocateStandPoint = false;
            _runnerExtCtrl.IsOnPlatform = false;
            // Seeds the stall check in FixedUpdate with the starting locator height.
            _recordHeight = _runnerExtCtrl.JumpLocator.localPosition.y;
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();

            FallProcess();
        }

        internal override void OnExit()
        {
            base.OnExit();

            _controller.AM.SetBool(HashIDs.Fall, false);
            // StopFall also runs on exit, so the audio, IsJumpAble and IsOnPlatform are always
            // restored even if the fall is left early.
            StopFall();

            _fallTweening.Kill(false);

            _runnerExtCtrl.OnSwipeUpEvent -= OnSwipeUp;
            _runnerExtCtrl.OnSwipeDownEvent -= OnSwipeDown;
            _runnerExtCtrl.OnSwipeLeftEvent -= OnSwipeLeft;
            LeanTouch.OnFingerSwipeUp -= OnSwipeUp;
            LeanTouch.OnFingerSwipeDown -= OnSwipeDown;
            LeanTouch.OnFingerSwipeLeft -= OnSwipeLeft;
            GamepadController.DoRunnerJumpEvent -= OnSwipeUp;
            GamepadController.DoRunnerSlideEvent -= OnSwipeDown;
            GamepadController.OnLeftStickUpEvent -= OnSwipeUp;
            GamepadController.OnLeftStickDownEvent -= OnSwipeDown;

            _runnerExtCtrl.DoDashEvent -= DoDashHandler;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // Once landed, stand-point relocation runs only near the floor; if the floor is more
            // than body height plus 2 below, the whole step returns early, and the stall check and
            // test keys below are skipped too.
            if (_updateRolocateStandPoint)
            {
                float floorDist = 0f;
                bool hit = CheckFloorDistance(out floorDist);
                if (floorDist > _bodyCollider.height+ 2f)
                {                   
                    return;
                }
                _runnerExtCtrl.RelocateStandPoint();
            }

            // Stall check: any change of 0.1 units or more resets the counter. Otherwise the
            // counter counts up from 0 to 6 over six still steps, and from the seventh still step
            // onward StopFall is called on every step until the height moves again.
            float locY = _runnerExtCtrl.JumpLocator.localPosition.y;
            float diff = Mathf.Abs(_recordHeight - locY);
            if (diff >= 0.1f)
            {
                _recordHeight = _runnerExtCtrl.JumpLocator.localPosition.y;
                _accuRecordFrames = 0;
            }
            else if (_accuRecordFrames > 5)
            {
                StopFall();
            }
            else
            {
                ++_accuRecordFrames;
            }

            // The S and D keys below, which stop the fall or restart it with a linear ease, work
            // only when the keyboard test flag is on.
            if (!SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION)
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                StopFall();
            }
            if (Input.GetKeyDown(KeyCode.D))
            {
                FallProcess(true);
            }

        }

        protected override void OnSwipeUp(LeanFinger finger)
        {
            if (!_runnerExtCtrl.IsJumpAble)
            {
                return;
            }

            float floorDist = 0f;
            bool hit = CheckFloorDistance(out floorDist);
            // Unlike the dash state, a jump needs the floor within one body height, not body
            // height plus 2.
            if (floorDist <= _bodyCollider.height)
            {
                TryJump();
            }
        }

        protected override void OnSwipeDown(LeanFinger finger)
        {
            TryForceFall();
        }

        protected override void OnSwipeLeft(LeanFinger finger)
        {
            // When testNewRunner is set, left swipes do nothing here.
            if (SceneMenuMgr.Instance.testNewRunner == true)
            {
                return;
            }

            TryDashAttack();
        }

        /// <summary>
        /// Empty override that ignores right swipes while falling.
        /// </summary>
        protected override void OnSwipeRight(LeanFinger finger)
        {
        }

        #region SubMethods

        void SkipThisState()
        {
            // Sent when there is no drop to animate, so both animators move past the fall.
            _controller.AM.SetTrigger(HashIDs.DoSkip);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetTrigger(HashIDs.DoSkip);
            }
        }

        void StopFall()
        {
            FMODAudioManager.Get().SetParameter(_usingFMODDesc.RunnerParams.ScooterLoopEvent, "Air", 0);

            // Marks the runner grounded and turns on per-step stand-point relocation in
            // FixedUpdate.
            _runnerExtCtrl.IsOnPlatform = true;
            _updateRolocateStandPoint = true;
            _runnerExtCtrl.RelocateStandPoint();

            _runnerExtCtrl.IsJumpAble = true;

            // Killing without completing keeps the tween's OnComplete from calling StopFall a
            // second time.
            _fallTweening.Kill(false);
            _controller.AM.SetBool(HashIDs.Resume, true);
            _controller.AM.SetBool(HashIDs.HitGround, true);

            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.Resume, true);
            }
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.HitGround, true);
            }
            CitizenFollowManager.Get().
                PlayeyActiveRecord(Ellerel.Utility.CustomStructure.ePlayerRecordAnimationType.RESUME);
            CitizenFollowManager.Get().
                PlayeyActiveRecord(Ellerel.Utility.CustomStructure.ePlayerRecordAnimationType.HIT_GROUND);

        }

        void FallProcess(bool useLinearEase = false)
        {
            // With no terrain hit, the target stays Vector3.zero in locator space.
            Transform locator = _runnerExtCtrl.JumpLocator;
            Vector3 _fallingLocPoint = Vector3.zero;
            var desPoint = GetFallingLocPoint();
            _fallingLocPoint = desPoint.HasValue ? desPoint.Value : _fallingLocPoint;

            _controller.AM.SetBool(HashIDs.Resume, false);
            _controller.AM.SetFloat(HashIDs.VerticalSpeed, 0);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.Resume, false);
            }
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetFloat(HashIDs.VerticalSpeed, 0);
            }
            _controller.AM.Play("Runner_PIM_Descend_BT", 0);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.Play("Runner_PIM_Descend_BT", 0);
            }

            // A target at or above the locator's current height means there is nothing to fall
            // through, so the animator is skipped and no tween is created.
            if (_fallingLocPoint.y >= locator.localPosition.y)
            {
                SkipThisState();
                return;
            }                
            CitizenFollowManager.Get().
                PlayeyActiveRecord(Ellerel.Utility.CustomStructure.ePlayerRecordAnimationType.FALL);
            CitizenFollowManager.Get().
                PlayeyActiveRecord(Ellerel.Utility.CustomStructure.ePlayerRecordAnimationType.RESUME);

            _accuInAirTime = 0.0f;

            var startLocPos = _controller.AM.transform.localPosition;
            float heightFactor = _usingParams.FallHeightFactor;
            float heightDiff = Vector3.Distance(startLocPos, _fallingLocPoint);
            // The duration scales with the drop relative to a jump: a distance of 3 with
            // JumpHeight 2, FallHeightFactor 1 and FallDuration 0.5 gives 3 / 2 * 1 * 0.5 = 0.75
            // seconds. The distance is measured from the animator transform's local position.
            float duration = (heightDiff / _usingParams.JumpHeight) * heightFactor * _usingParams.FallDuration;

            _fallTweening = DOTween.To(() => locator.localPosition, 
                                        localPos => locator.localPosition = localPos, 
                                        _fallingLocPoint, 
                                        duration)
                                    .OnUpdate(() => 
                                        { 
                                            // On each tween update the animator's VerticalSpeed
                                            // goes from 0 toward -1 as the time in the air
                                            // approaches FallDuration.
                                            DescendVerticalSpeed(); 
                                        })
                                    .OnComplete(() => 
                                    {
                                        // check if falling position is not on the floor
                                        desPoint = GetFallingWorldPoint();
                                        // If the body is still farther from the ground hit than
                                        // the collider centre's length (for example 1.5 against
                                        // 1), the fall starts again with a linear ease. With no
                                        // hit, or when the body is close enough, the fall stops.
                                        if (desPoint.HasValue)
                                        {
                                            float distance = Vector3.Distance(_bodyCollider.transform.position, desPoint.Value);
                                            if (distance > _bodyCollider.center.magnitude)
                                            {
                                                FallProcess(true);
                                                return;
                                            }
                                        }
                                        StopFall();
                                    })
                                    .Pause();

            // The tween is created paused so that the ease is set before it starts; a restarted
            // fall uses a linear ease, and the first one uses the FallAnimCurve from the
            // parameters.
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

        private void AscendVerticalSpeed()
        {
            _accuInAirTime += Time.deltaTime;
            float runnerSpeed = Mathf.Clamp01((_usingParams.FallDuration - _accuInAirTime) / _usingParams.FallDuration);
            _controller.AM.SetFloat(HashIDs.VerticalSpeed, runnerSpeed);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetFloat(HashIDs.VerticalSpeed, runnerSpeed);
            }
        }

        private void DescendVerticalSpeed()
        {
            _accuInAirTime += Time.deltaTime;
            // Goes linearly from 0 to -1 over FallDuration and is clamped there; for example, with
            // a FallDuration of 0.5, it is -0.5 at 0.25 seconds.
            float runnerSpeed = -Mathf.Clamp01(_accuInAirTime / _usingParams.FallDuration);
            _controller.AM.SetFloat(HashIDs.VerticalSpeed, runnerSpeed);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetFloat(HashIDs.VerticalSpeed, runnerSpeed);
            }
        }

        #endregion



        #region Event
        protected override void EnterDirectionProcess(Collider other)
        {
            // Only terrain contacts can end the fall from here, and only when IsPlaceNearSurface
            // confirms the body is at the surface.
            if (other.gameObject.layer != LayerMask.NameToLayer("Terrain"))
            {
                return;
            }

            Vector3 bodyTopPoint = _bodyCollider.transform.position + _bodyCollider.center *2.0f;
            Vector3 bodyCenter = _bodyCollider.transform.position + _bodyCollider.center;
            Vector3 footPoint = _bodyCollider.transform.position;
            bool nearSurface = IsPlaceNearSurface(other);

            if (nearSurface)
            {
                StopFall();
            }
        }

        #endregion


        #region raycast
        private Vector3? GetFallingLocPoint()
        {
            RaycastHit hit;
            // The ray starts one collider height above the body along its up axis and reaches 1000
            // units down. It is limited to the Terrain layer by shifting a bit to that layer's
            // index.
            var bodyTop = _bodyCollider.transform.position + _bodyCollider.transform.up * _bodyCollider.height;            
            Ray ray = new Ray(bodyTop, -_bodyCollider.transform.up);
            int terrainMask = LayerMask.NameToLayer("Terrain");
            int _layerMask = 1 << terrainMask;
            Physics.Raycast(ray, out hit, 1000, _layerMask);

            Vector3? rt = default(Vector3?);
            if (hit.collider != null)
            {
                // Converts the world hit point into the locator's local space by moving the
                // locator to the point, reading localPosition, and then restoring the original
                // position.
                Vector3 locPos = _runnerExtCtrl.JumpLocator.position;
                _runnerExtCtrl.JumpLocator.position = hit.point;
                rt = _runnerExtCtrl.JumpLocator.localPosition;
                _runnerExtCtrl.JumpLocator.position = locPos;
            }
            // Null when nothing is hit within range.
            return rt;            
        }

        /// <summary>
        /// Same ray as GetFallingLocPoint, but returns the hit in world space; OnComplete uses it
        /// to check the landing.
        /// </summary>
        private Vector3? GetFallingWorldPoint()
        {
            RaycastHit hit;
            var bodyTop = _bodyCollider.transform.position + _bodyCollider.transform.up * _bodyCollider.height;
            Ray ray = new Ray(bodyTop, -_bodyCollider.transform.up);
            int terrainMask = LayerMask.NameToLayer("Terrain");
            int _layerMask = 1 << terrainMask;
            Physics.Raycast(ray, out hit, 1000, _layerMask);

            if (hit.collider != null)
            {
                return hit.point;
            }
            return default(Vector3?);
        }

        private bool IsPlaceNearSurface(Collider other)
        {
            Vector3 bodyCenter = _bodyCollider.transform.position + _bodyCollider.center;
            Vector3 bodyTopPoint = _bodyCollider.transform.position + _bodyCollider.center * 2.0f;

            // HitTest for checking surface distance of bodyOwner to terrain 
            RaycastHit hit;
            // This ray starts at position plus twice the collider centre and tests all default
            // layers, not only Terrain.
            bool ray = Physics.Raycast(bodyTopPoint, -_bodyCollider.transform.up, out hit, 1000f, Physics.DefaultRaycastLayers);
            if (hit.collider == null)
            {
                // If the ray finds nothing, this counts as near the surface, so the fall stops.
                return true;
            }

            float almostSameDis = 0.1f;
            float floorDist = Vector3.Distance(hit.point, bodyCenter);
            // Near means the hit lies within the centre's length plus 0.1: with a centre of
            // (0,1,0), a hit at the feet is 1 unit away, which is under 1.1, so it counts as near.
            bool nearSurface = floorDist < (_bodyCollider.center.magnitude + almostSameDis);
            return nearSurface;
        }
        #endregion

        private void DoDashHandler()
        {
            // Lets a dash request from the runner controller start a dash attack while falling.
            TryDashAttack();
        }
    }
}
