/*
 * Drives a runner-stage enemy: each physics step it pushes the root along +Z, snaps the animated
 * body to a hidden locator kept on the ground by raycasts, and pans a looping FMOD engine sound by
 * Z distance to the player. Awake builds the locator and gathers components; Start waits 0.8 s,
 * then enters EnemyRunnerIdle and creates the engine sound. Movement runs only between StartMoving
 * and StopMoving, and only under the TEST_RUNNER or RUNNER_BOSS_FIGHT strategy. Collider, jump and
 * parry calls are forwarded to public Action fields, and boss types get their own speed ranges and
 * FMOD events.
 */
using System;
using FMOD.Studio;
using FMODUnity;
using Manager.State;
using UnityEngine;
using Character.State.Enemy;
using Ellerel.Character.CustomStructure;
using Ellerel.Parameter.CustomStructure;
using DG.Tweening;

/// <summary>
/// 角色逻辑控制器 - &quot;敌人 - runner&quot;
/// </summary>
public class EnemyCtrlRunnerExt : BaseCharacterCtrl
{
    /// <summary>
    /// Selects the engine sound, the speed range and whether jumping and the pass effect apply;
    /// BOSS_CAR and BOSS_HAMSTERBALL take the boss paths.
    /// </summary>
    public eRunnerEnemyType RunnerEnemyType;

    private CharacterStateMachine _charStateMachine;

    private static readonly Vector3 V_DIR = new Vector3(0, 1, 0);
    /// <summary>
    /// Forward axis: MovingPlayer moves the root only along world +Z.
    /// </summary>
    public static readonly Vector3 H_DIR = new Vector3(0, 0, 1);

    private PlayerRunnerHSpeed _hSpeeds = new PlayerRunnerHSpeed();
    // v speed object
    private PlayerRunnerVSpeed _vSpeeds = new PlayerRunnerVSpeed();

    private Vector3 _prevColliderPosition = Vector3.zero;

    #region public 成员

    /// <summary>
    /// 身体碰撞体碰撞触发事件
    /// </summary>
    public System.Action<Collider> OnBodyTriggerEnterEvent;
    /// <summary>
    /// 身体碰撞体停留触发事件
    /// </summary>
    public System.Action<Collider> OnBodyTriggerStayEvent;
    /// <summary>
    /// 身体碰撞体碰撞触发事件
    /// </summary>
    public System.Action<Collider> OnBodyTriggerExitEvent;

    /// <summary>
    /// 执行跳跃的事件
    /// </summary>
    public System.Action DoJumpEvent;

    #endregion public 成员

    #region private 成员

    /// <summary>
    /// 停在后方的轴心位置
    /// </summary>
    [SerializeField]
    private PlayerRunnerBelowRaycast _belowRaycast;

    /// <summary>
    /// 正在使用的速度动画的 tween
    /// </summary>
    private Tween _speedTween;

    /// <summary>
    /// 隐藏的座标
    /// </summary>
    private Transform _hideJumpLocator;

    private bool _isOnPlatform;

    private ePlatformType _standPlatformType;

    private RunnerParametersStructure _runnerParams;

    [SerializeField]
    private string _engineFMODLargeEvent = string.Empty;
    [SerializeField]
    private string _engineFMODSmallEvent = string.Empty;


    private EnemyCtrlPhase4 _EC;

    protected CapsuleCollider _bodyCollider;


    #endregion private 成员

    /// <summary>
    /// Seconds left before the tube-hit loop is ended; every hit sets it back to 0.5.
    /// </summary>
    private float _hitTubeCountDown;

    private FMODAudioDescription _usingFMODDesc;

    /// <summary>
    /// Stays null until InitialFMODEvents finds an event for this enemy type, and also when the
    /// event lookup returns null.
    /// </summary>
    private EventInstance? _engineInstance;

    /// <summary>
    /// Exists only while tube hits keep arriving; FixedUpdate releases it and sets it back to null
    /// after 0.5 s without a hit.
    /// </summary>
    private EventInstance? _hitTubeInstance;


    #region Unity lifecycle

    protected override void Awake()
    {
        base.Awake();

        _charStateMachine = GetComponent<CharacterStateMachine>();
        // _animator comes from the first Animator among the children; its transform is the body
        // that movement, locator snapping and tilting act on.
        _animator = GetComponentInChildren<Animator>();

        _usingFMODDesc = FMODAudioManager.GetDefaultDesc();

        _bodyCollider = GetComponentInChildren<CapsuleCollider>();

        // The object named RunnerBoss skips this lookup, so _EC stays null there; PassShow reads
        // _EC.
        if (gameObject.name != "RunnerBoss")
        {
            _EC = GetComponentInChildren<EnemyCtrlPhase4>();
        }


        // The locator is created at runtime as a child of this root; HideAndDontSave keeps it out
        // of the hierarchy and out of saved scenes, and MovingPlayer copies its local position
        // onto the animated body every step.
        var hideLocator = new GameObject();
        hideLocator.name = "HideJumpLocator";
        hideLocator.hideFlags = HideFlags.HideAndDontSave;
        hideLocator.transform.SetParent(transform);
        _hideJumpLocator = hideLocator.transform;


    }

    protected override void Start()
    {
        base.Start();
        // Cached here because DoSpeedBoost reads it, so the parameter singleton has to be ready by
        // Start.
        _runnerParams = HamsterdamParameter.Instance.UsingParam.RunnerParameters;


        // The engine sound is created inside ToEnemyRunnerIdle, so there is no engine loop during
        // these first 0.8 s.
        this.SetDelayCall(0.8f, ToEnemyRunnerIdle);
    }

    protected override void OnDestroy()
    {
        // Each FMOD instance that was created is stopped with fade-out and released when the enemy
        // is destroyed.
        if (_engineInstance != null)
        {
            _engineInstance.Value.stop(STOP_MODE.ALLOWFADEOUT);
            _engineInstance.Value.release();
        }

        if (_hitTubeInstance != null)
        {
            _hitTubeInstance.Value.stop(STOP_MODE.ALLOWFADEOUT);
            _hitTubeInstance.Value.release();
        }

    }


    #endregion

    public void DoJump()
    {
        DoJumpEvent.TryInvoke();
    }

    #region 供 Animation Event 呼叫

    private void ToEnemyRunnerIdle()
    {
        // Enters the idle state and disables the Animator on the EnemyGraphics child; Find returns
        // null when that child is missing, so the prefab has to contain it.
        _charStateMachine.SetState(new EnemyRunnerIdle());
        gameObject.transform.Find("EnemyGraphics").GetComponent<Animator>().enabled = false;

        InitialFMODEvents();
    }



    public void InitialFMODEvents()
    {
        // Regular runners: JAILER uses the large engine event and NONE the small one; nothing is
        // created when the description returns null for the name.
        if (RunnerEnemyType == eRunnerEnemyType.JAILER
        || RunnerEnemyType == eRunnerEnemyType.NONE)
        {
            string enemyEvent = RunnerEnemyType == eRunnerEnemyType.JAILER ? _engineFMODLargeEvent
            : _engineFMODSmallEvent;


            string tep = _usingFMODDesc.GetEvent(enemyEvent);
            if (tep != null)
            {
                _engineInstance = FMODUnity.RuntimeManager.CreateInstance(tep);
                if (_engineInstance.HasValue)
                {
                    _engineInstance.Value.set3DAttributes(RuntimeUtils.To3DAttributes(this.gameObject));
                    _engineInstance.Value.start();
                    // Pan starts at -2, one end of the -2 to 2 range that FixedUpdate later sets
                    // from distance.
                    _engineInstance.Value.setParameterValue("Pan", -2f);
                }
            }
        }
        else
        {
            // Boss戰
            string targetEnemyEvent = string.Empty;
            // Any type other than JAILER, NONE, BOSS_CAR and BOSS_HAMSTERBALL reaches this branch
            // and creates no engine sound.
            string bossEngineEvent = string.Empty;


            // The car's event follows its visible model: an active EnemyCar_Sml child under the
            // HamsterBallCollider selects the small event, otherwise the large one is used.
            if (RunnerEnemyType == eRunnerEnemyType.BOSS_CAR)
            {
                // get enemycar
                var hamsterBallCollider = GetComponentInChildren<HamsterBallCollider>();
                var carSml = hamsterBallCollider.transform.Find("EnemyCar_Sml").gameObject;
                var isSmall = carSml.activeSelf;
                targetEnemyEvent = isSmall == false ? _engineFMODLargeEvent
                : _engineFMODSmallEvent;
                bossEngineEvent = _usingFMODDesc.GetEvent(targetEnemyEvent);
                if (bossEngineEvent != null)
                {

                    // before engine call stop if the instance has been created    
                    if (this._engineInstance != null)
                    {
                        this._engineInstance.Value.stop(STOP_MODE.ALLOWFADEOUT);
                    }


                    _engineInstance = FMODUnity.RuntimeManager.CreateInstance(bossEngineEvent);
                    if (_engineInstance.HasValue)
                    {
                        this._engineInstance.Value.set3DAttributes(RuntimeUtils.To3DAttributes(this.gameObject));
                        this._engineInstance.Value.start();
                        this._engineInstance.Value.setParameterValue("Pan", -2f);
                    }
                }
            }
            else if (RunnerEnemyType == eRunnerEnemyType.BOSS_HAMSTERBALL)
            {
                // The hamster ball has its own loop event; its loop parameter starts at 0 and
                // DoFMODCarPushForward raises it to 1.
                targetEnemyEvent = _usingFMODDesc.SecondBossFightParams.MarloHamsterBallLoopEvent;
                bossEngineEvent = _usingFMODDesc.GetEvent(targetEnemyEvent);
                if (bossEngineEvent != null)
                {
                    _engineInstance = FMODUnity.RuntimeManager.CreateInstance(bossEngineEvent);
                    if (_engineInstance.HasValue)
                    {
                        _engineInstance.Value.set3DAttributes(RuntimeUtils.To3DAttributes(this.gameObject));
                        this._engineInstance.Value.start();
                        this._engineInstance.Value.setParameterValue(_usingFMODDesc.SecondBossFightParams.MarloHamsterBallLoopParamater, 0);
                    }
                }
            }
        }

    }



    #endregion

    public void StartMoving()
    {
        _stopMoving = false;


        // Turns the animated body -50 degrees around Y when movement begins; StopMoving leaves
        // that rotation in place.
        _animator.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, -50, 0));
    }

    /// <summary>
    /// Starts true, so the enemy stays put until StartMoving is called.
    /// </summary>
    private bool _stopMoving = true;
    public void StopMoving()
    {
        _stopMoving = true;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // Under any other strategy the method returns here and skips movement, panning and the
        // tube-hit countdown.
        eStrategy currentStrategyId = GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId;
        if (currentStrategyId != eStrategy.TEST_RUNNER)
        {
            if (currentStrategyId != eStrategy.RUNNER_BOSS_FIGHT)
            {
                return;
            }
        }

        if (_stopMoving == false)
        {
            MovingPlayer();
        }

        if (_engineInstance != null)
        {
            if (_engineInstance.Value.isValid() == true)
            {
                float distance = 0;
                float jailerOrCarDistancePlayer;
                // Holds this enemy's body-collider Z; jailerPositionZ below holds the player's Z.
                float playerPositionZ = this._bodyCollider.transform.position.z;
                float maxDistance;

                // Only JAILER, NONE and BOSS_CAR are panned; the hamster ball loop keeps whatever
                // pan it has.
                if (RunnerEnemyType == eRunnerEnemyType.JAILER
                || RunnerEnemyType == eRunnerEnemyType.NONE
                || RunnerEnemyType == eRunnerEnemyType.BOSS_CAR)
                {
                    float jailerPositionZ = PlayerCtrlPhase4.Instance.transform.position.z;
                    jailerOrCarDistancePlayer = Mathf.Abs(jailerPositionZ -
                    playerPositionZ);

                    maxDistance = 90;

                    // Mathf.Lerp clamps its fraction to 0..1, so the pan magnitude grows linearly
                    // to 2 at a 90-unit gap and stays there; a 45-unit gap gives 1.
                    distance = Mathf.Lerp(0, 2, jailerOrCarDistancePlayer / maxDistance);

                    // The sign turns negative when the enemy is ahead of the player in Z: enemy at
                    // 100 and player at 55 give -1.
                    distance = playerPositionZ > jailerPositionZ ? -distance : distance;

                    _engineInstance.Value.setParameterValue("Pan", distance);
                }
            }
        }

        // Tube-hit loop countdown: when 0.5 seconds pass with no new hit, triggerCue lets the
        // event finish, and the instance is released and cleared.
        if (_hitTubeCountDown > 0)
        {
            // Inside FixedUpdate Time.deltaTime equals the fixed timestep, so the 0.5 s is counted
            // in physics steps.
            this._hitTubeCountDown -= Time.deltaTime;
            if (_hitTubeCountDown <= 0)
            {
                if (this._hitTubeInstance != null)
                {
                    this._hitTubeInstance.Value.triggerCue();
                    this._hitTubeInstance.Value.release();
                    this._hitTubeInstance = null;
                }
            }
        }
    }

    public void DoFMODHamsterBallHitTube()
    {
        // Every hit restarts the 0.5 s countdown, but the loop instance is created only on the
        // first hit of a burst, so quick repeated hits extend one sound.
        _hitTubeCountDown = 0.5f;
        if (this._hitTubeInstance != null)
        {
            return;
        }

        string targetEnemyEvent = _usingFMODDesc.SecondBossFightParams.TubeGetHitLoopEvent;
        string bossEngineEvent = _usingFMODDesc.GetEvent(targetEnemyEvent);
        if (bossEngineEvent != null)
        {
            _hitTubeInstance = FMODUnity.RuntimeManager.CreateInstance(bossEngineEvent);
            this._hitTubeInstance.Value.set3DAttributes(RuntimeUtils.To3DAttributes(this.gameObject));
            this._hitTubeInstance.Value.start();
        }
    }

    public void DoFMODCarPushForward()
    {
        if (_engineInstance == null)
        {
            return;
        }

        // The hamster ball drives its loop parameter and every other type drives Car_Push_Forward;
        // both are set to 1 here.
        string forwardParam = RunnerEnemyType == eRunnerEnemyType.BOSS_HAMSTERBALL ?
        _usingFMODDesc.SecondBossFightParams.MarloHamsterBallLoopParamater :
        "Car_Push_Forward";

        this._engineInstance.Value.setParameterValue(forwardParam, 1);
        // Cancelling the pending reset before scheduling a new one makes the parameter fall back
        // to 0 one second after the last push, not the first.
        this.RemoveDelayCall(this.ResetFMODCarPushForward);
        this.SetDelayCall(1f, this.ResetFMODCarPushForward);
    }

    /// <summary>
    /// Scheduled only by DoFMODCarPushForward; it picks the same parameter and sets it back to 0.
    /// </summary>
    private void ResetFMODCarPushForward()
    {
        if (_engineInstance == null)
        {
            return;
        }

        string forwardParam = RunnerEnemyType == eRunnerEnemyType.BOSS_HAMSTERBALL ?
        _usingFMODDesc.SecondBossFightParams.MarloHamsterBallLoopParamater :
        "Car_Push_Forward";
        this._engineInstance.Value.setParameterValue(forwardParam, 0f);
    }






    #region 私有成员

    private RaycastHit hit;
    private bool JumpLock;
    private bool IsPimmPass;

    private void CheckJump()
    {
        // Boss variants never jump.
        if (RunnerEnemyType == eRunnerEnemyType.BOSS_HAMSTERBALL || RunnerEnemyType == eRunnerEnemyType.BOSS_CAR)
        {
            return;
        }

        // The mask has only the Terrain layer bit set, so the cast ignores every other layer.
        int layerIndex = LayerMask.NameToLayer("Terrain");
        int layermask = 1 << layerIndex;
        // The cast starts 5 units ahead of the animated body in Z and looks 15 units straight up
        // for Terrain.
        var castOrigin = this._animator.transform.position + new Vector3(0f, 0f, 5f);

        if (Physics.Raycast(castOrigin, Vector3.up, out hit, 15.0f, layermask)) // 跳起来，和Player对齐没有敌人在上面在跳
        {
            // The float overload of Random.Range includes both ends; with JumpingProbability 0.3,
            // about 30% of rolls that pass the cast trigger a jump.
            float Value = UnityEngine.Random.Range(0.0f, 1.0f);
            if (Value <= HamsterdamParameter.Instance.UsingParam.JumpingProbability)
            {
                // JumpLock stays true until UnlockJump runs JumpingCheckTime seconds later.
                JumpLock = true;

                this.SetDelayCall(HamsterdamParameter.Instance.UsingParam.JumpingCheckTime, UnlockJump);

                DoJump();
            }
        }
    }

    private void UnlockJump()
    {
        JumpLock = false;
    }


    private void MovingPlayer()
    {
        ParameterDescription parameter = HamsterdamParameter.Instance.UsingParam;

        // A new multiplier between the Jailer minimum and maximum is rolled every physics step, so
        // the speed varies from step to step.
        float speedMultiplier = UnityEngine.Random.Range(parameter.Jailer.Min_SpeedMultiplier,
        parameter.Jailer.Max_SpeedMultiplier);

        var additionalReduceMulity = 1f;

        // Outside the boss fight, once the enemy's Z falls behind the player's, its speed is
        // scaled down and PassShow runs a single time, guarded by IsPimmPass.
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.RUNNER_BOSS_FIGHT)
        {
            if (this.gameObject.transform.position.z <
                PlayerCtrlPhase4.Instance.gameObject.transform.position.z)
            {
                additionalReduceMulity = HamsterdamParameter.Instance.UsingParam.SlowDownMultiplierWhenPimmPass;
                // 展示 Pimm pass
                if (IsPimmPass == false) // 第一次
                {
                    PassShow();
                }
            }
        }

        // Bosses override both factors: their own min/max range, no pass slow-down, and a fixed
        // PimmSpeedMultiplier while the manager is in RunnerBoss_Phase2 or RunnerBoss_Phase3.
        if (RunnerEnemyType == eRunnerEnemyType.BOSS_HAMSTERBALL
            || RunnerEnemyType == eRunnerEnemyType.BOSS_CAR)
        {
            speedMultiplier = UnityEngine.Random.Range(parameter.RunnerBoss.Min_SpeedMultiplier,
            parameter.RunnerBoss.Max_SpeedMultiplier);

            additionalReduceMulity = 1f;

            if (PrototypePhase4Manager.Instance.StateMachine.IsInState<Manager.State.RunnerBoss_Phase2>() || PrototypePhase4Manager.Instance.StateMachine.IsInState<Manager.State.RunnerBoss_Phase3>())
            {
                speedMultiplier = HamsterdamParameter.Instance.UsingParam.PimmSpeedMultiplier;
            }
        }


        // Example: calc speed 20, a 0.02 s step, multiplier 1.1 and reduce 0.5 move the root 0.22
        // units along +Z.
        Vector3 mov = H_DIR * _hSpeeds.GetCalcSpeed() * Time.deltaTime * speedMultiplier * additionalReduceMulity;

        _prevColliderPosition = _animator.transform.position;

        // The body is set to the locator each step, so the ground height written by
        // RelocateStandPoint reaches the visuals here.
        this._animator.transform.localPosition = this.JumpLocator.localPosition;

        transform.position += mov;
    }


    private void PassShow()
    {
        IsPimmPass = true;

        // Scales the parent of collider button 0 by 1.5 on X; this reads _EC, which Awake leaves
        // unset on the object named RunnerBoss.
        if (HamsterdamParameter.Instance.UsingParam.EnableScaleHeadWhenPimmPass)
        {
            // 金剛腿

            this._EC.GetColliderButtons(0).gameObject.transform.parent.gameObject.transform.localScale = new Vector3(1.5f, 1f, 1f);

        }

        if (HamsterdamParameter.Instance.UsingParam.EnableSlideDustWhenPimmPass)
        {
            // 粒子效果
            GameObject vfx_instant = (GameObject)UnityEngine.Object.Instantiate(HamsterdamEffects.Get().GetEffectPrefab("SlideDust_Particle"));
            // The dust is parented to the animated body, 3 units along its local X with identity
            // rotation and unit scale, and is not removed here.
            vfx_instant.transform.parent = this._animator.gameObject.transform;
            vfx_instant.transform.localPosition = new Vector3(3f, 0f, 0);
            vfx_instant.transform.localRotation = Quaternion.Euler(Vector3.zero);
            vfx_instant.transform.localScale = new Vector3(1f, 1f, 1f);
        }



    }

    #endregion 私有成员

    /// <summary>
    /// 依据Raycast点设定Locator位置
    /// </summary>
    public void RelocateStandPoint()
    {
        // During boss phase 3 the locator stays where it is.
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.RUNNER_BOSS_FIGHT
        && PrototypePhase4Manager.Instance.StateMachine.IsInState<RunnerBoss_Phase3>())
        {
            return;
        }

        Vector3? hitPoint = _belowRaycast.GetHitPoint();
        if (hitPoint == null)
        {
            // With no ground below, the locator and the tilt are left unchanged.
            return;
        }

        Vector3 prevLocalPosition = JumpLocator.localPosition;

        // 依據碰撞的停止位置更新Locator位置
        JumpLocator.position = hitPoint.Value;

        // Reading back the local position after setting the world position puts the hit point in
        // root space; only its Y is kept, and X and Z become 0.
        Vector3 localPosition = JumpLocator.localPosition;

        // y方向上的位置套用成跳躍前的位置，但要保留x方向上讓角色能在Line上滑動
        JumpLocator.localPosition = new Vector3(0, localPosition.y, 0);

        if (_belowRaycast.Hitted == false)
        {
            Debug.Log("Hitted == false");
        }

        // Points the joint's up halfway between the animated body's up vector and the ground
        // normal.
        SetRotationVector(Vector3.Lerp(this._animator.transform.up, _belowRaycast.GetHitPointNormal(), 0.5f));
    }


    public void SetRotationVector(Vector3 upVector)
    {
        // Find returns null when the animated body has no Sml_WorldJoint child.
        var targetJoint = this._animator.transform.Find("Sml_WorldJoint");

        targetJoint.up = upVector;


    }

    #region Enemy3 Boost速度控制相關

    /// <summary>
    /// 開始Boost相關效果
    /// </summary>
    public void DoBoost()
    {
        DoSpeedBoost(DashComplete);
    }

    /// <summary>
    /// 執行衝刺時的速度相關效果
    /// </summary>
    public void DoSpeedBoost(Action completeCallback = null)
    {
        // Kills any running boost first, so two tweens never write DashSkidSpeed at once.
        DoResetSpeedTween();
        // 加速時間
        float increaseDuration = _runnerParams.DashDuration;

        // The duration actually used is a random 0.11 to 0.13 s, replacing the parameter value
        // read above.
        increaseDuration = UnityEngine.Random.Range(0.11f, 0.13f);

        float increaseSpeed = _runnerParams.DashIncreaseSpeed;
        var reduceValue = UnityEngine.Random.Range(-20f, 0f);
        // Peak speed is DashIncreaseSpeed lowered by up to 20; for example, 60 with a roll of -5
        // gives 55.
        increaseSpeed += reduceValue;

        // 減速時間
        float deceaseDuration = _runnerParams.DashDeceaseDuration;
        // The drop back to 0 takes a random 0.7 to 0.9 s, replacing the parameter value.
        deceaseDuration = UnityEngine.Random.Range(0.7f, 0.9f);

        // Two chained tweens: rise to the peak, then fall to 0 when the rise completes.
        // completeCallback runs only after the fall ends, and killing either tween early through
        // DoResetSpeedTween skips the callback.
        _speedTween = DOTween.To(() => { return _hSpeeds.DashSkidSpeed; }, speed => { _hSpeeds.DashSkidSpeed = speed; }, increaseSpeed, increaseDuration)
         .OnComplete(
             () =>
             {
                 _speedTween = DOTween.To(() => { return _hSpeeds.DashSkidSpeed; }, speed => { _hSpeeds.DashSkidSpeed = speed; }, 0f, deceaseDuration)
                 .OnComplete(
                     () =>
                     {
                         DoResetSpeedTween();
                         if (completeCallback != null)
                         {
                             completeCallback();
                         }
                     }
                 );
             }
         );
    }


    public void DoResetSpeedTween()
    {
        _speedTween.Kill();
    }

    #endregion Enemy3 Boost速度控制相關

    /// <summary>
    /// 衝刺完成
    /// </summary>
    private void DashComplete()
    {
    }


    #region 觸發事件

    /// <summary>
    /// 有物體進入角色Body碰撞體
    /// </summary>
    /// <param name="other"></param>
    public void OnBodyTriggerEnter(Collider other)
    {
        // Forwards to whatever subscribed; with no subscriber the trigger is ignored. The stay and
        // exit handlers below work the same way.
        if (OnBodyTriggerEnterEvent != null)
        {
            OnBodyTriggerEnterEvent(other);
        }
    }

    /// <summary>
    /// 有物體停留在角色Body碰撞體
    /// </summary>
    /// <param name="other"></param>
    public void OnBodyTriggerStay(Collider other)
    {
        if (OnBodyTriggerStayEvent != null)
        {
            OnBodyTriggerStayEvent(other);
        }
    }

    /// <summary>
    /// 有物體離開角色Body碰撞體
    /// </summary>
    /// <param name="other"></param>

    public void OnBodyTriggerExit(Collider other)
    {
        if (OnBodyTriggerExitEvent != null)
        {
            OnBodyTriggerExitEvent(other);
        }
    }



    #endregion 觸發事件

    #region public getter setter

    /// <summary>
    /// 水平方向的速度
    /// </summary>
    public PlayerRunnerHSpeed HSpeeds
    {
        get { return _hSpeeds; }
    }

    /// <summary>
    /// 垂直方向的速度結構
    /// </summary>
    public PlayerRunnerVSpeed VSpeeds
    {
        get { return _vSpeeds; }
    }

    /// <summary>
    /// 動畫Clip的來源座標
    /// </summary>
    public Transform JumpLocator { get => _hideJumpLocator; }

    public bool IsOnPlatform
    {
        get => _isOnPlatform;
        set => _isOnPlatform = value;
    }

    /// <summary>
    /// Each is null until the matching sound is created, and the tube-hit one returns to null when
    /// its loop ends.
    /// </summary>
    public EventInstance? EngineInstance { get => _engineInstance; }
    public EventInstance? HitTubeInstance { get => _hitTubeInstance; }

    public ePlatformType StandPlatformType { get => _standPlatformType; set => _standPlatformType = value; }

    #endregion public getter setter


    #region BossCat



    /// <summary>
    /// The windup, attack and parry hooks in this region use the same pattern: each forwards to its
    /// Action field and does nothing when that field is null.
    /// </summary>
    public void OnEnterWindUpTrigger(Collider other)
    {
        if (OnEnterWindUpTriggerEvent != null)
        {
            OnEnterWindUpTriggerEvent(other);
        }
    }


    public System.Action<Collider> OnEnterWindUpTriggerEvent;


    public void OnEnterAttackTrigger(Collider other)
    {
        if (OnEnterAttackTriggerEvent != null)
        {
            OnEnterAttackTriggerEvent(other);
        }
    }


    public System.Action<Collider> OnEnterAttackTriggerEvent;

    public void OnExitAttackTrigger(Collider other)
    {
        if (OnExitAttackTriggerEvent != null)
        {
            OnExitAttackTriggerEvent(other);
        }
    }


    public System.Action<Collider> OnExitAttackTriggerEvent;



    public void GetParryFromPim()
    {
        if (GetParryFromPimEvent != null)
        {
            GetParryFromPimEvent();
        }
    }

    public Animator Animator => this._animator;

    public System.Action GetParryFromPimEvent;



    #endregion





    /// <summary>
    /// Inspector references exposed read-only through the properties below.
    /// </summary>
    [SerializeField]
    RunnerEnemyInfoObjects _infoObjects;
    [SerializeField]
    Transform _playerParriedLocator;
    public RunnerEnemyInfoObjects InfoObjects => this._infoObjects;
    public Transform PlayerParriedLocator => this._playerParriedLocator;
}
