/*
 * Controls one enemy car in this fight. Attack, spin-out and lane-pose calls go to both the
 * character animator and the car animator, and an engine-idle FMOD loop is panned by the distance
 * along z between _refPosition and the player. The loop is not created in Awake: SetEnemyType
 * should run before InitialFMODEvents so the large or small event is chosen. Until the loop
 * exists, the enable, disable, destroy and FixedUpdate sound code does nothing. DoAttackComplete
 * reports the end of an attack to the current RunnerBoss_Phase2 state.
 */
using FMODUnity;
using Ellerel.Utility.CustomStructure;
using Manager.State;
using UnityEngine;

public class Boss002Phase002EnemyCtrl : BaseCharacterCtrl
{
  [SerializeField]
  private Animator _carAnimator;

  [SerializeField]
  private Transform _refPosition;
  
  [SerializeField]
  [Header("For the once particle 'Spint Out Smoke', directly set it active")]
  private PositionConstraint _positionConstraint;
  
  /// <summary>
  /// Holds the enum's default value until SetEnemyType runs; InitialFMODEvents picks the large
  /// event only for eEnemyType.LARGE.
  /// </summary>
  private eEnemyType _enemyType;

  private FMODAudioDescription _usingFMODDesc;

  private FMOD.Studio.EventInstance? _engineInstance;
  [SerializeField]
  private string _engineFMODLargeEvent = "car.large.engine_idle";
  [SerializeField]
  private string _engineFMODSmallEvent = "car.small.engine_idle";

  public Animator Animator
  {
    get
    {
      return _animator;
    }
  }

  public Animator CarAnimator
  {
    get
    {
      return _carAnimator;
    }
  }

  public PositionConstraint PositionConstraint
  {
    get
    {
      return _positionConstraint;
    }
  }

  protected override void Awake()
  {
    base.Awake();

    _usingFMODDesc = FMODAudioManager.GetDefaultDesc();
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

    if (_engineInstance.HasValue)
    {
      _engineInstance.Value.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
      _engineInstance.Value.release();
    }
  }

  protected override void FixedUpdate()
  {
    base.FixedUpdate();

    // In any other strategy the pan is left unchanged.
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

        var enemyPosZ = _refPosition.position.z;
        var playerPosZ = PlayerCtrlPhase4.Instance.transform.position.z;
        var zDiff = Mathf.Abs(playerPosZ - enemyPosZ);

        // Same curve as the boss controller: 0 at equal z, rising to 2 at 90 units apart, and
        // negative when the car is ahead; for example, a car 45 units ahead gives -1.
        panValue = Mathf.Lerp(0f, 2f, zDiff / 90f);
        panValue = (enemyPosZ > playerPosZ) ? -panValue : panValue;

        _engineInstance.Value.setParameterValue("Pan", panValue);
      }
    }
  }

  public void SetEnemyType(eEnemyType type)
  {
    _enemyType = type;
  }

  public void InitialFMODEvents()
  {
    var path = (_enemyType == eEnemyType.LARGE) ? _engineFMODLargeEvent : _engineFMODSmallEvent;
    var eventPath = _usingFMODDesc.GetEvent(path);
    if (eventPath != null)
    {
      _engineInstance = FMODUnity.RuntimeManager.CreateInstance(eventPath);
      if (_engineInstance.HasValue)
      {
        _engineInstance.Value.set3DAttributes(gameObject.To3DAttributes());
        _engineInstance.Value.start();
        // Starts at a pan of -2; the first FixedUpdate in a runner strategy replaces it with the
        // distance-based value.
        _engineInstance.Value.setParameterValue("Pan", -2f);
      }
    }
  }

  public void DoFMODCarPushForward()
  {

  }

  private void ResetFMODCarPushForward()
  {
    if (!_engineInstance.HasValue) return;

    // Returns without effect when no engine instance was created.
    var engineParamter = "Car_Push_Forward";
    _engineInstance.Value.setParameterValue(engineParamter, 0f);
  }

  /// <summary>
  /// Both animators receive the same trigger, so the two rigs play the attack together.
  /// </summary>
  public void DoAttack()
  {
    _animator.SetTrigger("DoP2Attack");
    _carAnimator.SetTrigger("DoP2Attack");

    DoFMODCarPushForward();
  }

  public void DoAttackComplete()
  {
    var rb2State = (RunnerBoss_Phase2)PrototypePhase4Manager.Instance.StateMachine.GetCurrentState();
    rb2State.EnemyCarAttackCompleteProcess();
  }

  /// <summary>
  /// Uses a bool rather than a trigger, so spin-out stays set; nothing in this class sets it back
  /// to false.
  /// </summary>
  public void SetSpinOut()
  {
    _animator.SetBool("ToSpinOut", true);
    _carAnimator.SetBool("ToSpinOut", true);
  }

  /// <summary>
  /// As in the boss controller, the left pose fires ToTurnRight and the right pose fires
  /// ToTurnLeft, on both animators.
  /// </summary>
  public void GoLeftLanePose()
  {
    _animator.SetTrigger("ToTurnRight");
    _carAnimator.SetTrigger("ToTurnRight");
  }

  public void GoRightLanePose()
  {
    _animator.SetTrigger("ToTurnLeft");
    _carAnimator.SetTrigger("ToTurnLeft");
  }

  public void BackToDefaultPose()
  {
    _animator.SetTrigger("ToDefaultPose");
    _carAnimator.SetTrigger("ToDefaultPose");
  }
}
