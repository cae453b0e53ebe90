/*
 * Moves a Unity camera rig between locator transforms in two ways: it snaps its own transform to a
 * new parent, or it tweens an inner root node with DOTween until the node matches a target and
 * then reparents it there. One instance is kept in a static field that Get returns, and Initial
 * records the starting parent, local pose and field of view once a camera is assigned. An object
 * passed as register acts as a lock: while a holder exists, SetAnimationCamera refuses to run, and
 * SetNonAnimationCamera runs only for that same holder. Zoom and reparent tweens share the
 * position tweener, so starting one kills the other; the animation and zoom paths turn battle
 * panning off, while Initial and the non-animation path turn it back on.
 */
using UnityEngine;
using DG.Tweening;

namespace Ellerel.CustomCamera
{
    public class CameraCtrl : BaseCharacterCtrl
    {
        /// <summary>
        /// Set in Awake or by Get and cleared in OnDestroy; Get rebuilds it whenever it is null.
        /// </summary>
        private static CameraCtrl Instance;
        [SerializeField] private Camera _mainCamera = null;
        /// <summary>
        /// Inner node that the tweens move; after each completed move it is a child of the target
        /// with zero local position and rotation.
        /// </summary>
        [SerializeField] private Transform _cameraRootNode = null;
        [SerializeField] private Transform _nonAnimationRoot = null;
        [SerializeField] private Transform _animationRoot = null;
        [SerializeField] private Transform _runnerLocator = null;
        [SerializeField] private Transform _runnerBossPhase1Locator = null;
        [SerializeField] private Transform _runnerBossPhase2Locator = null;
        [SerializeField] private Transform _runnerBossPhase3Locator = null;
        [SerializeField] private Transform _transitionLocator = null;
        [SerializeField] private Transform _thirdBossRunnerPhaseLocator = null;

        /// <summary>
        /// Local pose given to the root node and the animator transform after every reparent or
        /// reset.
        /// </summary>
        private static Vector3      DEFAULT_LOCAL_POSTION       = Vector3.zero;
        private static Quaternion   DEFAULT_LOCAL_ROTATION      = Quaternion.identity;

        internal Camera             Camera                      { get { return _mainCamera; } }
        internal Transform          RunnerLocator               { get { return _runnerLocator; } }
        internal Transform          CameraRootNode              { get { return _cameraRootNode; } }

        private Transform           _defaultLocator             = null;
        /// <summary>
        /// Snapshot of this transform's parent and local pose, taken in Initial; SetRootToDefault
        /// restores from it and does nothing while it is null.
        /// </summary>
        private Ellerel.Utility.CustomStructure.LazyTransformData _defaultLocalTransform = null;
        public Transform            DefaultLocator              { get { return _defaultLocator; } }

        private Tweener _tweenPos = null;
        private Tweener _tweenRot = null;

        /// <summary>
        /// Holder of the animation lock, or null when the camera is free; compared by reference.
        /// </summary>
        private object  _animCameraLocker   = null;
        private bool    _initialized        = false;
        private bool    _destroyed          = false;
        /// <summary>
        /// Extra field of view added in InitialCameraFov and DOFieldOfView; setting it alone does
        /// not change the camera.
        /// </summary>
        private float   _offsetFov          = 0.0f;
        /// <summary>
        /// Replaced in Initial with the camera's own field of view, so 35 holds only until
        /// initialization.
        /// </summary>
        private float   _baseFov            = 35.0f;
        /// <summary>
        /// Parent captured in Start and used to put the rig back when the far-locator debug toggle
        /// is disabled.
        /// </summary>
        private Transform _debugDefaultTransitionLocator = null; 

        public Animator Animator            { get { return _animator; } }
        public float                MainCameraFov               { get { return _mainCamera.fieldOfView; } }

        /// <summary>
        /// base.Awake runs first; the two guards skip registration if the object is already
        /// destroyed, using Unity's overloaded null test on this.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (_destroyed)
                return;

            if (this == null)
                return;

            Instance = this;
            Initial();
        }

        /// <summary>
        /// Clearing Instance lets the next Get find or create a fresh controller.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _destroyed = true;
            Instance = null;
        }



        protected override void Start()
        {
            base.Start();
            _debugDefaultTransitionLocator = _transitionLocator; 

            // The debug toggle handlers reparent only in the test runner and runner boss fight
            // strategies, keeping the local pose (worldPositionStays false); in other strategies
            // they do nothing.
            Temp_DebugFarCameraLocatorToggle.ToggleEnableEvents += () =>
            {
                if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.TEST_RUNNER ||
                    GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.RUNNER_BOSS_FIGHT)
                {
                    var locator = GameObject.Find("Temp_FarTransitionCameraRig").transform;
                    transform.SetParent(locator, false);
                } 
            };
            Temp_DebugFarCameraLocatorToggle.ToggleDisableEvents += () => 
            {
                if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.TEST_RUNNER ||
                    GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.RUNNER_BOSS_FIGHT)
                {

                    transform.SetParent(_debugDefaultTransitionLocator, false);
                }
            };
        }

        /// <summary>
        /// Runs once. Without a camera it returns before setting _initialized, so a later call can
        /// still initialize.
        /// </summary>
        private void Initial()
        {
            if (_initialized)
               return;

            if (_mainCamera == null)
                return;

            _initialized = true;
            _animCameraLocker = null;
            _baseFov = _mainCamera.fieldOfView;

            // Must be read before anything reparents this transform, because SetRootToDefault
            // returns to it.
            _defaultLocator = transform.parent;
            _defaultLocalTransform = new Ellerel.Utility.CustomStructure.LazyTransformData(transform);
            // camera root.
            _cameraRootNode.transform.parent = _nonAnimationRoot;
            _cameraRootNode.transform.localPosition = DEFAULT_LOCAL_POSTION;
            _cameraRootNode.transform.localRotation = DEFAULT_LOCAL_ROTATION;

            // Re-enables battle panning, which the animation and zoom paths disable.
            Ellerel.Utility.CameraPanningInBattle.Get().enabled = true;
        }

        /** Tween methods */

        public void DynamicZoomCameraRoot(Vector3 targetPos, Vector3 lookAtPoint, float duration, object register = null, System.Action callback = null)
        {
            // Moves the root node in world space to targetPos over duration and aims the camera at
            // lookAtPoint every frame. A non-null register replaces the current lock holder, and
            // completion clears the lock before callback runs.
            if (register != null)
                _animCameraLocker = register;

            Ellerel.Utility.CameraPanningInBattle.Get().enabled = false;

            // Killing the previous position tween stops a running reparent or zoom; a killed tween
            // does not fire its OnComplete, so that earlier move's callback never runs.
            if(_tweenPos != null)
                _tweenPos.Kill();

            _tweenPos = DOTween.To(() => _cameraRootNode.transform.position, x => _cameraRootNode.transform.position = x, targetPos, duration)
                .SetAutoKill(true)
                .OnUpdate(() =>
                {
                    _mainCamera.transform.LookAt(lookAtPoint);
                    // Each frame the end value is reset with the remaining time and the tween
                    // restarts from the current value; for example, with a duration of 0.5 and
                    // 0.02 s elapsed, the tween gets 0.48 s toward targetPos. Within the last 0.01
                    // s no reset is made, so the tween can finish.
                    float remainingTime = _tweenPos.Duration(true) - _tweenPos.Elapsed(true);
                    if (remainingTime <= 0.01f)
                        return;

                    _tweenPos.ChangeEndValue(targetPos, remainingTime, true);
                })
                .OnComplete(() =>
                {
                    _animCameraLocker = null;
                    callback?.Invoke();
                });
        }

        /// <summary>
        /// With a register, only the current holder may release the lock and proceed; any other
        /// register returns at once. Without a register, the move happens only when no lock is
        /// held. After the root lands on the non-animation root, the animator gets the Reset
        /// trigger and panning resumes.
        /// </summary>
        public void SetNonAnimationCamera(float duration = 0.1f, object register = null)
        {
            if (register != null)
            {
                if (_animCameraLocker == register)
                {
                    _animCameraLocker = null;
                }
                else
                    return;
            }

            if (_animCameraLocker != null)
                return;

            StartTweenCameraParent(_nonAnimationRoot, duration, () =>
            {
                _animator.SetTrigger(HashIDs.Reset);
                Ellerel.Utility.CameraPanningInBattle.Get().enabled = true;
            });
        }

        public void SetAnimationCamera(float duration = 0.1f, object register = null)

        {
            // The lock is checked before it is taken, so a second owner cannot take over. Without
            // a register the lock stays free, and a later non-animation call can proceed.
            if (_animCameraLocker != null)
                return;

            if (register != null)
                _animCameraLocker = register;

            // Panning is turned off, and both the animated transform and the animation root are
            // zeroed before the tween, so the animation plays from the root's own pose.
            Ellerel.Utility.CameraPanningInBattle.Get().enabled = false;

            // camera
            _animator.transform.localPosition = DEFAULT_LOCAL_POSTION;
            _animator.transform.localRotation = DEFAULT_LOCAL_ROTATION;
            // camera root
            _animationRoot.transform.localPosition = DEFAULT_LOCAL_POSTION;
            _animationRoot.transform.localRotation = DEFAULT_LOCAL_ROTATION;

            StartTweenCameraParent(_animationRoot, duration);
        }

        /// <summary>
        /// Unlike the animation paths, this ignores the lock and leaves panning unchanged.
        /// </summary>
        public void SetRunnerCamera(float duration = 0.1f, System.Action callback = null)
        {
            StartTweenCameraParent(_runnerLocator, duration,
                () =>
                {
                    callback?.Invoke();
                });
        }

        public void SetRunnerBossCamera(float duration = 0.1f, System.Action callback = null)
        {
            var targetLocator = _runnerLocator;

            // The checks run in order and a later match overwrites an earlier one. Phase 3 and the
            // second mini boss strategy both pick the Boss02Phase03Locators camera locator, and
            // the strategy check wins over any phase. With no match the runner locator is used.
            if (PrototypePhase4Manager.Instance.StateMachine.IsInState<global::Manager.State.RunnerBoss_Phase1>())
            {
                targetLocator = _runnerBossPhase1Locator;
            }

            if (PrototypePhase4Manager.Instance.StateMachine.IsInState<global::Manager.State.RunnerBoss_Phase2>())
            {
                targetLocator = _runnerBossPhase2Locator;
            }

            if (PrototypePhase4Manager.Instance.StateMachine.IsInState<global::Manager.State.RunnerBoss_Phase3>())
            {
                targetLocator = Boss02Phase03Locators.Get().CameraLocator;
            }

            if(GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.SECOND_MINI_BOSS_FIGHT)
            {
                targetLocator = Boss02Phase03Locators.Get().CameraLocator;
            }

            StartTweenCameraParent(targetLocator, duration,
                () =>
                {
                    callback?.Invoke();
                });
        }

        public void SetSecondMiniBossCamera(float duration = 0.1f, System.Action callback = null)
        {

            // Snaps instead of tweening: the rig is reparented at once, keeping its world pose
            // during SetParent, then its local pose is zeroed; callback runs after duration
            // seconds through SetDelayCall.
            var targetLocator = Boss02Phase03Locators.Get().CameraLocator;

            // Snap to target
            transform.SetParent(targetLocator);
            this.transform.localPosition = DEFAULT_LOCAL_POSTION;
            this.transform.localRotation = DEFAULT_LOCAL_ROTATION; 


            this.SetDelayCall(duration, () =>
                {
                    callback.TryInvoke();
                });
        }

        public void SetRootToDefault()
        {
            if(_defaultLocalTransform == null)
            {
                return;
            }

            // worldPositionStays is false, so the restored parent's space is used and the stored
            // local pose is then applied on top of it.
            this.transform.SetParent(_defaultLocalTransform.Parent, false);
            _defaultLocalTransform.SetLocalTransform(transform); 

        }

        /// <summary>
        /// These setters only reparent, with no tween. worldPositionStay true keeps the current
        /// world pose; false keeps the local pose, so the rig jumps to the new parent.
        /// </summary>
        public void SetRootToRunnerLocator(bool worldPositionStay)
        {
            this.transform.SetParent(_runnerLocator, worldPositionStay);
        }

        public void SetRootToTransitionLocator(bool worldPositionStay)
        {
            this.transform.SetParent(_transitionLocator, worldPositionStay);
        }

        public void SetRootToBossFightLocator(bool worldPositionStay)
        {
            // Boss locators come from LocatorManager by type rather than from serialized fields.
            var bossLocator = LocatorManager.Get().GetLocator(eLocatorType.BOSS_FIGHT_CAMERA_LOCATOR);
            this.transform.SetParent(bossLocator, worldPositionStay);
        }

        public void SetRootToFirstMiniBossFightLocator(bool worldPositionStay)
        {
            var bossLocator = LocatorManager.Get().GetLocator(eLocatorType.FIRST_MINI_BOSS_CAMERA_LOCATOR);
            this.transform.SetParent(bossLocator, worldPositionStay);
        }

        public void SetRootToThirdBossRunnerPhaseLocator(bool worldPositionStay)
        {
            this.transform.SetParent(_thirdBossRunnerPhaseLocator, worldPositionStay);
        }

        public void Activate()
        {
            this.gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Tweens the root node's world position and rotation toward to, then parents it there with
        /// a zero local pose. Each tween has its own completion, and only the second one to finish
        /// gets past the handler's checks.
        /// </summary>
        private void StartTweenCameraParent(Transform to, float duration, System.Action callback = null)
        {
            if(_tweenPos != null)
                _tweenPos.Kill();

            if(_tweenRot != null)
                _tweenRot.Kill();

            // P&R done complete
            bool bTweenPosComplete = false;
            // Captured by the handler below; each OnComplete sets its own flag before calling it.
            bool bTweenRotComplete = false;

            System.Action OnCompleteHandler = () =>
            {
                if (!bTweenPosComplete)
                    return;

                if (!bTweenRotComplete)
                    return;

                // Reparenting with a zero local pose keeps the root attached to to, so later
                // motion of to carries the camera along.
                _cameraRootNode.transform.parent = to;
                _cameraRootNode.transform.localPosition = DEFAULT_LOCAL_POSTION;
                _cameraRootNode.transform.localRotation = DEFAULT_LOCAL_ROTATION;
                DOTween.Kill(_tweenPos);
                DOTween.Kill(_tweenRot);
                callback?.Invoke();
            };

            // Both tweens follow to while it moves, using the same retargeting as the zoom; the
            // rotation end value is the target's Euler angles, read again every frame.
            _tweenPos = DOTween.To(() => _cameraRootNode.transform.position, x => _cameraRootNode.transform.position = x, to.transform.position, duration)
                .SetAutoKill(true)
                .OnUpdate(() =>
                {
                    var remainingTime = _tweenPos.Duration(true) - _tweenPos.Elapsed(true);
                    if (remainingTime <= 0.01f)
                        return;

                    _tweenPos.ChangeEndValue(to.transform.position, remainingTime, true);
                });
            _tweenRot = DOTween.To(() => _cameraRootNode.transform.rotation, x => _cameraRootNode.transform.rotation = x, to.transform.rotation.eulerAngles, duration)
                .SetAutoKill(true)
                .OnUpdate(() =>
                {
                    var remainingTime = _tweenRot.Duration(true) - _tweenRot.Elapsed(true);
                    if (remainingTime <= 0.01f)
                        return;

                    _tweenRot.ChangeEndValue(to.transform.rotation.eulerAngles, remainingTime, true);
                });

            _tweenPos.OnComplete(() =>
            {
                bTweenPosComplete = true;
                OnCompleteHandler();
            });
            _tweenRot.OnComplete(() =>
            {
                bTweenRotComplete = true;
                OnCompleteHandler();
            });
        }

        /// <summary>
        /// Tweens Camera.main, not the serialized camera, to fov plus the current offset; for
        /// example, fov 40 with offset 5 ends at 45.
        /// </summary>
        public void DOFieldOfView(float fov, float duration)
        {
            Camera.main.DOFieldOfView(fov + _offsetFov, duration);
        }
        
        public void ResetAllAnimatorParameter()
        {
            // Sets Resume to true and clears each listed trigger, so no queued transition fires
            // later; the triggers mix string names and HashIDs.
            _animator.SetBool(HashIDs.Resume, true);
            _animator.ResetTrigger("ToDefault");
            _animator.ResetTrigger("BossLaydown");
            _animator.ResetTrigger("BossLastHit");
            _animator.ResetTrigger("ToBreakAttack");
            _animator.ResetTrigger("DoPreDetach");
            _animator.ResetTrigger("DoDetach");
            _animator.ResetTrigger("DoScaffoldPushAway");
            _animator.ResetTrigger("DoDizzyLastHit");
            _animator.ResetTrigger(HashIDs.ToRegularAttack);
            _animator.ResetTrigger(HashIDs.DoDodge);
            _animator.ResetTrigger(HashIDs.DoTimedInputAttack);
            _animator.ResetTrigger(HashIDs.DoPushAndCounter);
            _animator.ResetTrigger(HashIDs.DoCombatFail);
            _animator.ResetTrigger(HashIDs.DoUnlockCage);
            _animator.ResetTrigger(HashIDs.DoUnlockToRunner);
            _animator.ResetTrigger(HashIDs.DoGetSequentialPushAndCounter);
            _animator.ResetTrigger(HashIDs.FailAttack);
            _animator.ResetTrigger(HashIDs.ToDodge);
            _animator.ResetTrigger(HashIDs.Reset);
            _animator.ResetTrigger(HashIDs.DoNext);
            _animator.ResetTrigger(HashIDs.DoGetHitNow);
            _animator.ResetTrigger(HashIDs.DoPimGetHit);
            _animator.ResetTrigger(HashIDs.DoExecution);
            _animator.ResetTrigger(HashIDs.DoTransition);
            _animator.ResetTrigger(HashIDs.DoFighterEntry);
            _animator.ResetTrigger(HashIDs.DoFighterExit);
            _animator.ResetTrigger(HashIDs.DoCelebrate);
        }

        public void InitialCameraFov()
        {
            // Applies base plus offset at once; for example, base 35 and offset 5 gives 40.
            _mainCamera.fieldOfView = _baseFov + _offsetFov;
        }

        public void SetOffsetFov(float fov)
        {
            _offsetFov = fov;
        }

        public static CameraCtrl Get()
        {
            // Returns the live instance. Otherwise it finds the singleton GameObject by name,
            // creating it if absent, and adds a new controller to it.
            if(Instance == null)
            {
               GameObject go = GameObject.Find(HamsterdamDefine.SINGLETON_NAME);
               if (go == null)
               {
                  go = new GameObject();
                  go.name = HamsterdamDefine.SINGLETON_NAME;
               }
               // AddComponent runs Awake, which also assigns Instance and calls Initial. A new
               // component has no camera assigned, so Initial returns early in both calls.
               Instance = go.AddComponent<CameraCtrl>();
               Instance.Initial();
            }

            return Instance;
        }
    }
}
