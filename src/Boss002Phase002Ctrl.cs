/*
 * Drives the FMOD sounds and animator triggers of this boss controller. Awake creates and starts a
 * looping engine event; OnEnable restarts it, OnDisable stops it and OnDestroy stops and releases
 * it. During the runner strategies, each FixedUpdate pans the loop by the boss's z distance from
 * the player. Tube hits start a second loop that lives while hits keep coming, and an attack
 * raises the engine parameter to 1 for 2 s. DoAttackComplete passes the end of an attack to the
 * current RunnerBoss_Phase2 state.
 */
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using Ellerel.Utility.CustomStructure;
using Manager.State;
using UnityEngine;

public class Boss002Phase002Ctrl : BaseCharacterCtrl
{
  private static Boss002Phase002Ctrl ms_Instance;

  private FMODAudioDescription _usingFMODDesc;

  /// <summary>
  /// Nullable, so an instance that was never created can be told apart from one that was. Both stay
  /// null when the event lookup returns null.
  /// </summary>
  private EventInstance? _engineInstance;
  private EventInstance? _hitTubeInstance;

  /// <summary>
  /// Seconds left before the tube-hit loop is ended; it only counts down while it is above 0.
  /// </summary>
  private float _hitTubeCountDown;

  protected override void Awake()
  {
    base.Awake();

    ms_Instance = this;

    _usingFMODDesc = FMODAudioManager.GetDefaultDesc();
    // Called in Awake, so the engine loop already exists when the first OnEnable runs.
    InitialFMODEvents();
  }

  protected override void OnEnable()
  {
    base.OnEnable();

    if (_engineInstance.HasValue)
    {
      if (_engineInstance.Value.isValid())
      {
        _engineInstance.Value.start();
      }
    }
  }

  protected override void OnDisable()
  {
    base.OnDisable();

    if (_engineInstance.HasValue)
    {
      if (_engineInstance.Value.isValid())
      {
        _engineInstance.Value.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
      }
    }
  }

  protected override void Start()
  {
    base.Start();
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();

    // Both instances are stopped with fade-out and then released, after which their handles are no
    // longer usable.
    if (_engineInstance.HasValue)
    {
      _engineInstance.Value.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
      _engineInstance.Value.release();
    }

    if (_hitTubeInstance.HasValue)
    {
      _hitTubeInstance.Value.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
      _hitTubeInstance.Value.release();
    }
  }

  protected override void FixedUpdate()
  {
    base.FixedUpdate();

    // Outside the TEST_RUNNER and RUNNER_BOSS_FIGHT strategies this returns early, so the tube
    // countdown below also pauses.
    if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.TEST_RUNNER &&
      GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.RUNNER_BOSS_FIGHT)
    {
      return;
    }

    if (_engineInstance.HasValue)
    {
      if (_engineInstance.Value.isValid())
      {
        float panValue = 0;

        var enemyPosZ = gameObject.transform.position.z;
        var playerPosZ = PlayerCtrlPhase4.Instance.transform.position.z;
        var zDiff = Mathf.Abs(playerPosZ - enemyPosZ);

        // Pan grows linearly with z distance and stops at 90 units: 45 units gives 1, and 90 or
        // more gives 2. It is negated when the boss is ahead; for example, boss at z 30 and player
        // at 0 gives -0.67.
        panValue = Mathf.Lerp(0f, 2f, zDiff / 90f);
        panValue = (enemyPosZ > playerPosZ) ? -panValue : panValue;

        _engineInstance.Value.setParameterValue("Pan", panValue);
      }
    }

    // Each hit resets the countdown to 0.5 s. After 0.5 s with no hit, triggerCue lets the loop
    // play out and the instance is released, so the next hit creates a new one.
    if (_hitTubeCountDown > 0f)
    {
      // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the 0.5 s is measured in
      // physics time.
      _hitTubeCountDown -= Time.deltaTime;
      if (_hitTubeCountDown <= 0f)
      {
        if (_hitTubeInstance.HasValue)
        {
          _hitTubeInstance.Value.triggerCue();
          _hitTubeInstance.Value.release();
          _hitTubeInstance = null;
        }
      }
    }
  }

  public void InitialFMODEvents()
  {
    var path = string.Empty;
    var eventPath = string.Empty;

    path = _usingFMODDesc.SecondBossFightParams.MarloHamsterBallLoopEvent;
    // A null result skips creation and leaves _engineInstance null, so every later engine call
    // here returns without doing anything.
    eventPath = _usingFMODDesc.GetEvent(path);
    if (eventPath != null)
    {
      _engineInstance = RuntimeManager.CreateInstance(eventPath);
      if (_engineInstance.HasValue)
      {
        _engineInstance.Value.set3DAttributes(gameObject.To3DAttributes());
        _engineInstance.Value.start();
        // The push parameter starts at 0 and is raised by DoFMODCarPushForward.
        _engineInstance.Value.setParameterValue(_usingFMODDesc.SecondBossFightParams.MarloHamsterBallLoopParamater, 0f);
      }
    }
  }

  /// <summary>
  /// Every call restarts the 0.5 s countdown, but a new loop is created only when none is alive, so
  /// rapid hits share one instance.
  /// </summary>
  public void DoFMODHamsterBallHitTube()
  {
    _hitTubeCountDown = 0.5f;
    
    if (_hitTubeInstance.HasValue)
    {
      return;
    }

    var path = _usingFMODDesc.SecondBossFightParams.TubeGetHitLoopEvent;
    var eventPath = _usingFMODDesc.GetEvent(path);
    if (eventPath != null)
    {
      _hitTubeInstance = RuntimeManager.CreateInstance(eventPath);
      _hitTubeInstance.Value.set3DAttributes(gameObject.To3DAttributes());
      _hitTubeInstance.Value.start();
    }
  }

  /// <summary>
  /// Sets the parameter to 1 and reschedules its reset, so repeated pushes extend it: pushes at t=0
  /// and t=1.5 hold it at 1 until t=3.5.
  /// </summary>
  public void DoFMODCarPushForward()
  {
    if (!_engineInstance.HasValue) return;

    var engineParamter = _usingFMODDesc.SecondBossFightParams.MarloHamsterBallLoopParamater;
    _engineInstance.Value.setParameterValue(engineParamter, 1f);

    this.RemoveDelayCall(ResetFMODCarPushForward);
    this.SetDelayCall(2f, ResetFMODCarPushForward);
  }

  private void ResetFMODCarPushForward()
  {
    if (!_engineInstance.HasValue) return;

    var engineParamter = _usingFMODDesc.SecondBossFightParams.MarloHamsterBallLoopParamater;
    _engineInstance.Value.setParameterValue(engineParamter, 0f);
  }

  public void DoAttack()
  {
    _animator.SetTrigger("DoP2Attack");

    DoFMODCarPushForward();
  }

  public void DoAttackComplete()
  {
    // The current state must be RunnerBoss_Phase2, otherwise the cast throws.
    var rb2State = (RunnerBoss_Phase2)PrototypePhase4Manager.Instance.StateMachine.GetCurrentState();
    rb2State.AttackCompleteProcess();
  }

  /// <summary>
  /// GoLeftLanePose fires ToTurnRight and GoRightLanePose fires ToTurnLeft, so the animator states
  /// are named opposite to these methods.
  /// </summary>
  public void GoLeftLanePose()
  {
    _animator.SetTrigger("ToTurnRight");
  }

  public void GoRightLanePose()
  {
    _animator.SetTrigger("ToTurnLeft");
  }

  public void BackToDefaultPose()
  {
    _animator.SetTrigger("ToDefaultPose");
  }

  public static Boss002Phase002Ctrl Get()
  {
    if (ms_Instance == null)
    {
      ms_Instance = FindObjectOfType<Boss002Phase002Ctrl>();
    }

    return ms_Instance;
  }

  public Animator Animator
  {
    get
    {
      return _animator;
    }
  }
}
