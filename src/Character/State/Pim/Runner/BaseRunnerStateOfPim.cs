/*
 * Serves as the base for Pim's runner states. Entering caches the runner extension, the body
 * capsule and its radius, the runner parameters and the default FMOD description, and subscribes
 * get-hit, slide and body-trigger events that exiting removes. Every frame it sets the scooter
 * loop's Surface parameter from the platform Pim stands on. Touch and motion input feed Try
 * methods, which check the control lock, the pause menu and boss-phase rules before switching to a
 * jump, slide, skid, dash or attack state. CheckFloorDistance casts a ray down to the terrain
 * below, and TryPenetratePlatform uses it to drop through platforms marked for sliding through
 * from the top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellerel.Parameter.CustomStructure;
using Ellerel.Utility.CustomStructure;
using Lean;
using UnityEngine;

namespace Character.State.Pim.Runner
{
    public class BaseRunnerStateOfPim : BaseStateOfPim
    {
        protected Vector3 WORLD_UP = Vector3.up;

        /// <summary>
        /// Set in OnEnter from the controller's GameObject. Most methods here use it, so they
        /// depend on OnEnter having run.
        /// </summary>
        protected PlayerCtrlRunnerExt _runnerExtCtrl;
        /// <summary>
        /// Read on enter and set back to null on exit, so it holds a value only while a runner
        /// state is active.
        /// </summary>
        protected RunnerParametersStructure _usingParams;

        /// <summary>
        /// Body capsule radius as it was when the state was entered.
        /// </summary>
        protected float _defaultColliderRaduis;
        /// <summary>
        /// First CapsuleCollider found in the controller's hierarchy. The floor raycast starts from
        /// its height.
        /// </summary>
        protected CapsuleCollider _bodyCollider;

        /// <summary>
        /// Its scooter loop event receives the Surface parameter every frame.
        /// </summary>
        protected FMODAudioDescription _usingFMODDesc;

        public BaseRunnerStateOfPim()
        {
        }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            // Both lookups run on every entry. The capsule must exist, because its radius is read
            // straight away, before any event is subscribed.
            _runnerExtCtrl = _controller.GetComponent<PlayerCtrlRunnerExt>();
            _bodyCollider = _controller.GetComponentInChildren<CapsuleCollider>();
            _defaultColliderRaduis = _bodyCollider.radius;

            // Each subscription here is mirrored in OnExit, so re-entering a runner state never
            // adds a second handler.
            _controller.GetHitEvent += DoGetHit;

            _runnerExtCtrl.DoSlideEvent += TrySlide;
            _runnerExtCtrl.OnBodyTriggerEnterEvent += OnBodyTriggerEnterHandler;
            _runnerExtCtrl.OnBodyTriggerStayEvent += OnBodyTriggerStayHandler;
            _runnerExtCtrl.OnBodyTriggerExitEvent += OnBodyTriggerExitHandler;

            _usingParams = HamsterdamParameter.Instance.UsingParam.RunnerParameters;
            _usingFMODDesc = FMODAudioManager.GetDefaultDesc();
        }

        internal override void OnExit()
        {
            base.OnExit();

            _controller.GetHitEvent -= DoGetHit;

            _runnerExtCtrl.DoSlideEvent -= TrySlide;
            _runnerExtCtrl.OnBodyTriggerEnterEvent -= OnBodyTriggerEnterHandler;
            _runnerExtCtrl.OnBodyTriggerStayEvent -= OnBodyTriggerStayHandler;
            _runnerExtCtrl.OnBodyTriggerExitEvent -= OnBodyTriggerExitHandler;

            _usingParams = null;
        }

        public override void Update()
        {
            base.Update();
            SetSurfaceFMODParameter();
        }


        private void SetSurfaceFMODParameter() {
            // WIRE maps to Surface 2, TUBE to 1, and any other platform type to 0.
            // StandPlatformType is updated by CheckFloorDistance, so the sound follows the last
            // floor found.
            if(_runnerExtCtrl.StandPlatformType == ePlatformType.WIRE) {
                FMODAudioManager.Get().SetParameter(_usingFMODDesc.RunnerParams.ScooterLoopEvent, "Surface", 2);
            }
            else if (_runnerExtCtrl.StandPlatformType == ePlatformType.TUBE) {
                FMODAudioManager.Get().SetParameter(_usingFMODDesc.RunnerParams.ScooterLoopEvent, "Surface", 1);
            }
            else {
            FMODAudioManager.Get().SetParameter(_usingFMODDesc.RunnerParams.ScooterLoopEvent, "Surface", 0);
            }
        }


        protected override void DoPimmDie()
        {
            base.DoPimmDie();
            _runnerExtCtrl.StopMoving();

            UIFighterResult.Instance.StageFailUIOpen();

            _runnerExtCtrl.ResetRunnerLayerWeight();
        }


        // 覆寫此事件，在玩家扣HP後加入UI更動
        protected override void DoHPChange(float HPChangeValue)
        {
            // The base HP-change handling is not called. The life meter is set from the
            // controller's current HP rather than from HPChangeValue.
            UILifeMeter.Instance.SetPimmHP(_controller.PimmHPCtrl.NowHP);
            UILifeMeter.Instance.ShowGetHitPortrait();
        }


        protected override void DoGetHit(EnemyCtrlPhase4 enemy, ePimmGetHitType eGitHitType)
        {
            // Any hit, whatever the enemy or hit type, sends the runner to RunnerGetHurt instead
            // of the base get-hit handling.
            SetState(typeof(RunnerGetHurt));
        }

        /* 找正下方碰撞到的Terrain */
        protected Collider CheckFloorDistance(out float distance, Collider[] ignores = null)
        {
            // Half the capsule height is the distance the caller receives whenever null is
            // returned.
            distance = _bodyCollider.height / 2;
            // The ray starts one full capsule height above the capsule transform, along its up
            // axis, and points down, so a floor right at the feet is still hit. For example, with
            // height 2 and the transform at y 0, the origin is y 2, and a floor at y 0 gives
            // distance 2.
            Vector3 origin = _bodyCollider.transform.position + _bodyCollider.transform.up * _bodyCollider.height;
            Ray ray = new Ray(origin, -_bodyCollider.transform.up);
            // NameToLayer gives a layer index, and shifting 1 by it builds a mask for that single
            // layer; for example, layer 8 gives mask 256.
            var layerMask = LayerMask.NameToLayer("Terrain");
            var mask = 1 << layerMask;

            RaycastHit[] hits;
            hits = Physics.RaycastAll(ray, 1000.0f, mask);

            // sort ray hit by distance, from close to far. UnityEngine.Physics.RaycastAll does not promise to return sorted result.
            IList<RaycastHit> orderedHits = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(hits, delegate (RaycastHit info) {
                return info.distance;
            }));

            
            // Ignored hits are collected first and removed afterwards, because removing from
            // orderedHits while looping over it would throw.
            IList<RaycastHit> ignoreHits = new List<RaycastHit>();
            if (ignores != null) {
                foreach (RaycastHit hitInfo in orderedHits) {
                    if (ignores.Contains(hitInfo.collider))
                        ignoreHits.Add(hitInfo);
                }
            }

            foreach(RaycastHit ignoreHit in ignoreHits) {
                orderedHits.Remove(ignoreHit);
            }

            // Returns null with the default distance when nothing, or only ignored colliders, is
            // hit within 1000 units.
            if (orderedHits.Count == 0) {
                return null;
            }

            RaycastHit floor = orderedHits[0];

            /** 檢查該ray是否有先碰到相同的group的floor ~ start **/
            if (_runnerExtCtrl.CheckSameGroupWithIgnoreColliders(floor.collider)) {
                // When the nearest hit shares a group with an ignored collider, every hit in that
                // group is added to the ignore list. Null is then returned, so this call reports
                // no floor and the default distance.
                foreach (RaycastHit hitInfo in orderedHits) {
                    if (_runnerExtCtrl.CheckSameGroupWithIgnoreColliders(hitInfo.collider)) {
                        _runnerExtCtrl.AddIgnoreCollider(hitInfo.collider);
                    }
                }
                return null;
            }
            /** 檢查該ray是否有先碰到相同的group的floor ~ end **/

            PlatformInfo platformInfo = floor.collider.GetComponent<PlatformInfo>();

            // StandPlatformType changes only when the hit carries PlatformInfo. Otherwise it keeps
            // its last value, which the surface sound keeps using.
            if(platformInfo != null) {
                _runnerExtCtrl.StandPlatformType = platformInfo.PlatformType;
            }

            // Distance is measured from the raised origin, not from the feet, so it includes the
            // capsule height above the transform.
            distance = Vector3.Distance(origin, floor.point);
            return floor.collider;
        }


        private void OnBodyTriggerEnterHandler(Collider other) {
            // Trigger names are matched exactly. The start collider restarts the countdown, and
            // processing continues to the checks below.
            if (other.gameObject.name == "StartTimerCollider") {
                RunnerExtendManager.Get().RestartCountDownTimer();
            }
            // 到終點了，停止捲動
            if (other.gameObject.name == "EndPointCollider" && SceneObjectManager.Get().AlreadyFinalChunk) {
                // Deactivating the end collider stops it from triggering again. In the runner boss
                // fight it moves phase 1 to phase 2, and phase 2 to phase 3 after clearing the
                // final-chunk flags. In other fights it shows the runner result instead.
                other.gameObject.SetActive(false);
                if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.RUNNER_BOSS_FIGHT) {

                    if (PrototypePhase4Manager.Instance.StateMachine.IsInState<Manager.State.RunnerBoss_Phase1>()) {
                        PrototypePhase4Manager.Instance.StateMachine.SetState(typeof(Manager.State.RunnerBoss_Phase2));
                    }
                    else if (PrototypePhase4Manager.Instance.StateMachine.IsInState<Manager.State.RunnerBoss_Phase2>()) {
                        SceneObjectManager.Get().CallFinalChunk = false;
                        SceneObjectManager.Get().AlreadyFinalChunk = false;
                        PrototypePhase4Manager.Instance.StateMachine.SetState(typeof(Manager.State.RunnerBoss_Phase3));
                    }

                }
                else {
                    _runnerExtCtrl.ShowRunnerResult();
                }
                return;
            }
            // Only Platform-tagged colliders reach the overridable enter hook.
            if (!other.CompareTag("Platform")) {
                return;
            }

            EnterDirectionProcess(other);
        }

        private void OnBodyTriggerStayHandler(Collider other) {
            if (!other.CompareTag("Platform")) {
                return;
            }
        }

        private void OnBodyTriggerExitHandler(Collider other) {
            if (!other.CompareTag("Platform")) {
                return;
            }

            ExitPlatformProcess(other);
        }

        /// <summary>
        /// Empty hooks for derived states. The base class reacts to platform entry and exit only
        /// through them.
        /// </summary>
        protected virtual void ExitPlatformProcess(Collider other) {
        }

        protected virtual void EnterDirectionProcess(Collider other) {

        }

        /// <summary>
        /// A tap attacks the runner enemy whose wind-up made it Pimm's target.
        /// </summary>
        protected override void TryDoAttack(LeanFinger finger) {
            // A locked control blocks the tap even when a target exists.
            if (_runnerExtCtrl.IsControlLock || _runnerExtCtrl.CurrentTargetEnemy == null) {
                return;
            }
            SetState(typeof(RunnerAttack));
        }


        /// <summary>
        /// These parameterless wrappers let motion and other input reuse the finger handlers, so
        /// overrides receive a null finger from these paths.
        /// </summary>
        protected void OnLeftMotionSwipeUp() {
            OnSwipeUp(null);
        }

        protected void OnRightMotionSwipeUp() {
            OnSwipeUp(null);
        }

        protected void OnLeftMotionSwipeDown() {
            OnSwipeDown(null);
        }

        protected void OnRightMotionSwipeDown() {
            OnSwipeDown(null);
        }

        protected void OnSwipeUp() {
            OnSwipeUp(null);
        }

        protected void OnSwipeRight() {
            OnSwipeRight(null);
        }

        protected void OnSwipeDown() {
            OnSwipeDown(null);
        }

        protected  void OnSwipeLeft() {
            OnSwipeLeft(null);
        }

        protected virtual void OnSwipeUp(LeanFinger finger) {
            TryJump();
        }
        protected virtual void OnDragUp(LeanFinger finger) {
            TryJump();
        }

        protected virtual void OnSwipeDown(LeanFinger finger) {
            // In phase E_1 of the second mini-boss fight, swipe-down slides are ignored. The cast
            // to SecondMiniBossFightStrategy depends on the enum check just before it.
            if(GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.SECOND_MINI_BOSS_FIGHT) {
                var currentStrategy = GameplayStrategy.Get().GetCurrentStrategy() as SecondMiniBossFightStrategy;
                if (currentStrategy.GetCurrentPhase() == eSecondMiniBossPhase.E_1) {
                    return;
                }
            }
            TrySlide();
        }
        protected virtual void OnDragDown(LeanFinger finger) {
            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.SECOND_MINI_BOSS_FIGHT) {
                var currentStrategy = GameplayStrategy.Get().GetCurrentStrategy() as SecondMiniBossFightStrategy;
                if (currentStrategy.GetCurrentPhase() == eSecondMiniBossPhase.E_1) {
                    return;
                }
            }
            TrySlide();
        }

        protected virtual void OnSwipeLeft(LeanFinger finger) {
            // With the new-runner test flag set, left swipes and drags do nothing.
            if (SceneMenuMgr.Instance.testNewRunner) {
                return;
            }
            TryDashAttack();
        }
        protected virtual void OnDragLeft(LeanFinger finger) {
            if (SceneMenuMgr.Instance.testNewRunner) {
                return;
            }
            TryDashAttack();
        }

        protected virtual void OnSwipeRight(LeanFinger finger) {
            TrySkid();
        }


        protected virtual void TryJump() {
            // Checks run in order: pause menu open, control lock, standing in a hurt obstacle,
            // runner boss phase 2, second mini-boss phase E_1. Any one of them blocks the jump
            // before the tutorial hint is closed.
            if(UIPauseMenu.Instance != null && UIPauseMenu.Instance.win_PauseMenu.activeSelf) {
                return;
            }
            if ( _runnerExtCtrl.IsControlLock) {
                return;
            }
            if (_runnerExtCtrl.IsStayingInHurtObstacle) {
                return;
            }
            if(GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.RUNNER_BOSS_FIGHT && PrototypePhase4Manager.Instance.StateMachine.IsInState<Manager.State.RunnerBoss_Phase2>()) {
                return;
            }
            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.SECOND_MINI_BOSS_FIGHT) {
                var currentStrategy = GameplayStrategy.Get().GetCurrentStrategy() as SecondMiniBossFightStrategy;
                if (currentStrategy.GetCurrentPhase() == eSecondMiniBossPhase.E_1) {
                    return;
                }
            }

            UITutorialOtherStage.Instance.CloseRunnerTutorialHint();
            SetState(typeof(RunnerJumpUp));
        }

        protected virtual void TryDashAttack() {
            if (_runnerExtCtrl.IsControlLock) {
                return;
            }
            // Resume is raised only after the dash state is set. The scooter animator is skipped
            // when it is absent, because a missing Unity object tests false.
            if (!_runnerExtCtrl.IsDashAble) {
                return;
            }

            SetState(typeof(RunnerDash));
            _controller.AM.SetBool(HashIDs.Resume, true);
            CitizenFollowManager.Get().PlayeyActiveRecord(ePlayerRecordAnimationType.RESUME);
            if(_runnerExtCtrl.ScooterAnimator ) {
                _runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.Resume, true);
            }
        }


        protected virtual void TrySkid() {
            if (_runnerExtCtrl.IsControlLock) {
                return;
            }
            // Skid follows the same boss-phase rules as jumping, but has no pause-menu or
            // hurt-obstacle check.
            if(GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.RUNNER_BOSS_FIGHT && PrototypePhase4Manager.Instance.StateMachine.IsInState<Manager.State.RunnerBoss_Phase2>()) {
                return;
            }
            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.SECOND_MINI_BOSS_FIGHT) {
                var currentStrategy = GameplayStrategy.Get().GetCurrentStrategy() as SecondMiniBossFightStrategy;
                if (currentStrategy.GetCurrentPhase() == eSecondMiniBossPhase.E_1) {
                    return;
                }
            }
            SetState(typeof(RunnerSkid));
        }

        protected virtual void TryForceFall() {
            if (_runnerExtCtrl.IsControlLock) {
                return;
            }
            SetState(typeof(RunnerForceFall));
        }


        protected virtual void TrySlide() {
            if (UIPauseMenu.Instance != null && UIPauseMenu.Instance.win_PauseMenu.activeSelf) {
                return;
            }
            if (_runnerExtCtrl.IsControlLock) {
                return;
            }
            // OnSwipeDown and OnDragDown add the E_1 check before calling this, while the
            // DoSlideEvent subscription calls it directly.
            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.RUNNER_BOSS_FIGHT && PrototypePhase4Manager.Instance.StateMachine.IsInState<Manager.State.RunnerBoss_Phase2>()) {
                return;
            }
            // Dropping through a platform takes priority over sliding. When it happens,
            // RunnerSlide is not entered and the tutorial hint stays open.
            if (TryPenetratePlatform()) {
                return;
            }
            UITutorialOtherStage.Instance.CloseRunnerTutorialHint();
            SetState(typeof(RunnerSlide));
        }

        /* @Return true if slide and penetrate a floor */
        protected virtual bool TryPenetratePlatform() {
            // Returns true only after the state has already been changed to RunnerForceFall.
            float distance = float.MaxValue;
            Collider floor = CheckFloorDistance(out distance);

            // 若正下方有地板，且距離夠近才會穿越
            if (floor != null && distance < 9f) {
                // 若pim的高度大於5，則允許穿越地板
                if (_controller.AM.transform.position.y >= 5f) {
                    // Every collider in the through-platform box is checked. Each platform marked
                    // for sliding through from the top and sitting above y 1 is added to the
                    // ignore list, and any such platform forces the fall. For example, Pim at y 6
                    // with a floor found 4 away and one qualifying platform enters RunnerForceFall
                    // and returns true.
                    BoxCollider range = _runnerExtCtrl.ThroughPlatformCollider;
                    var cols = Physics.OverlapBox(range.transform.position + range.center, range.size);
                    IList<PlatformInfo> throughPlatInfos = new List<PlatformInfo>();
                    foreach (Collider col in cols) {
                        PlatformInfo info = col.GetComponent<PlatformInfo>();
                        if(info != null && info.SlideThroughFromTop) {
                            // 只有從上面穿越的才需檢查，底部碰撞的不穿越。
                            if (info.transform.position.y > 1) {
                                _runnerExtCtrl.AddIgnoreCollider(col);
                                throughPlatInfos.Add(info);
                            }
                        }
                    }
                    if (throughPlatInfos.Count > 0)
                    {
                            SetState(typeof(RunnerForceFall));
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Crash is entered with no lock check, unlike the other Try methods.
        /// </summary>
        protected virtual void TryCrash() {
            SetState(typeof(RunnerCrashStart));
        }
    }
}
