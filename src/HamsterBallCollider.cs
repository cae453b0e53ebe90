/*
 * Trigger on a rolling hamster ball in the runner boss stages. Colliders on the NPC layer are
 * ignored, a collider named Bridge counts as a bump, and other objects that are not the player or
 * Football are blasted apart. Bumps before the parameter's bridge count schedule a boss restart
 * after 3 s; the final bump breaks the bridge, enables the end point and particles, and sets the
 * boss HP bar for the current phase. Start caches the player runner and, only in phase 1, the
 * parent's enemy runner.
 */
using UnityEngine;
using Manager.State;

public class HamsterBallCollider : MonoBehaviour
{
  [SerializeField] private Animator _bossAnimator;

  public Animator BossAnimator { get { return _bossAnimator; } set { _bossAnimator = value; } }
  private PlayerCtrlRunnerExt PCR;
  private EnemyCtrlRunnerExt ECR;
  /// <summary>
  /// Counts bridge hits by this ball and is compared with Phase1_BridgeCount to decide when the
  /// bridge breaks.
  /// </summary>
  private int BumpBridgeTimes = 0;

  // Start is called before the first frame update
  void Start()
  {
    PCR = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>();
    if (PrototypePhase4Manager.Instance.StateMachine.IsInState<RunnerBoss_Phase1>())
    {
      // ECR is set only when Start runs in phase 1, and every later use of it is guarded by a
      // phase 1 check.
      ECR = transform.parent.gameObject.GetComponent<EnemyCtrlRunnerExt>();
    }
  }

  public void OnTriggerEnter(Collider other)
  {
    if (other.gameObject.layer == LayerMask.NameToLayer("NPC"))
    {
      return;
    }

    //是否為橋
    if (other.gameObject.name == "Bridge")
    {
      if (PrototypePhase4Manager.Instance.StateMachine.IsInState<RunnerBoss_Phase1>())
      {
        ECR.StopMoving();
        if (_bossAnimator != null)
        {
          _bossAnimator.SetTrigger("DoAnimCrashFirstBridge");
        }
      }
      // Example: with Phase1_BridgeCount at 3, bumps 1 and 2 schedule the restart, and bump 3 and
      // any later bump take the breaking branch.
      BumpBridgeTimes++;
      //尚未破FINAL CHUNK
      if (BumpBridgeTimes < HamsterdamParameter.Instance.UsingParam.Phase1_BridgeCount)
      {
        // The restart only moves the enemy while still in phase 1.
        this.SetDelayCall(3.0f, BossStarRuning);
      }
      //已經破FINAL CHUNK
      else
      {
        SceneObjectManager.Get().AlreadyFinalChunk = true;
        // Relies on a fixed hierarchy: EndPointCollider beside the bridge,
        // bridgeDestructionParticles one level higher, and the intact and broken meshes under
        // New_Bridge.
        other.transform.parent.transform.Find("EndPointCollider").gameObject.SetActive(true);
        other.transform.parent.transform.parent.transform.Find("bridgeDestructionParticles").gameObject.SetActive(true);
        other.gameObject.transform.Find("New_Bridge/w2_10_bridge").gameObject.SetActive(false);
        GameObject brokenBridge = other.gameObject.transform.Find("New_Bridge/w2_10_bridge_broken").gameObject;
        brokenBridge.SetActive(true);
        // An existing EquipmentBoom marks the bridge as already blown, so the blast, crash sound
        // and HP update happen once.
        if (brokenBridge.GetComponent<EquipmentBoom>() == null)
        {
          brokenBridge.AddComponent<EquipmentBoom>();
          ParameterDescription parameter = HamsterdamParameter.Instance.UsingParam;
          // Each axis of the blast force is drawn from its own min/max range in the parameters.
          float random_x = Random.RandomRange(parameter.RandomExplosionForce_X_Min, parameter.RandomExplosionForce_X_Max);
          float random_y = Random.RandomRange(parameter.RandomExplosionForce_Y_Min, parameter.RandomExplosionForce_Y_Max);
          float random_z = Random.RandomRange(parameter.RandomExplosionForce_Z_Min, parameter.RandomExplosionForce_Z_Max);
          brokenBridge.GetComponent<EquipmentBoom>().Boom(new Vector3(random_x, random_y, random_z), parameter.BrokenPiecesMass, parameter.BrokenPiecesDisappearTimer);

          //FMOD BridgeCrashEvent
          FMODAudioManager.Get().PlayOneShot(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.BridgeCrashEvent);

          if (PrototypePhase4Manager.Instance.StateMachine.IsInState<RunnerBoss_Phase1>())
          {
            // The HP bar is set to 85 in phase 1 and to 60 in phase 2, where the phase-2 boss also
            // switches to its stop idle.
            UIBossHP.Instance.SetHP(85.0f);
          }
          if (PrototypePhase4Manager.Instance.StateMachine.IsInState<RunnerBoss_Phase2>())
          {
            UIBossHP.Instance.SetHP(60.0f);
            Boss002Phase002Ctrl.Get().Animator.SetFloat(HashIDs.IdleType, (float)AnimEnum.RunnerBoss2IdleType.STOP);
          }
        }
      }
    }
    else if (!other.CompareTag("Player") && !other.gameObject.name.StartsWith("Football"))
    {
      // The layer change runs on every hit, even for objects that were already blasted.
      other.gameObject.SetLayerRecursive(LayerMask.NameToLayer("Default"));

      // Same once-only guard as the bridge; the tube-hit sound plays only in phase 1, and the mass
      // here is fixed at 100 rather than taken from BrokenPiecesMass.
      if (other.gameObject.GetComponent<EquipmentBoom>() == null)
      {
        if (PrototypePhase4Manager.Instance.StateMachine.IsInState<RunnerBoss_Phase1>())
        {
          ECR.DoFMODHamsterBallHitTube();
        }
        other.gameObject.AddComponent<EquipmentBoom>();

        ParameterDescription parameter = HamsterdamParameter.Instance.UsingParam;
        float random_x = Random.RandomRange(parameter.RandomExplosionForce_X_Min, parameter.RandomExplosionForce_X_Max);
        float random_y = Random.RandomRange(parameter.RandomExplosionForce_Y_Min, parameter.RandomExplosionForce_Y_Max);
        float random_z = Random.RandomRange(parameter.RandomExplosionForce_Z_Min, parameter.RandomExplosionForce_Z_Max);
        other.gameObject.GetComponent<EquipmentBoom>().Boom(new Vector3(random_x, random_y, random_z), 100f, HamsterdamParameter.Instance.UsingParam.BrokenPiecesDisappearTimer);
      }
    }
  }

  private void PimmStop()
  {
    PCR.StopMoving();
  }

  private void PimmKeepRuning()
  {
    PCR.StartMoving();
  }


  private void BossStarRuning()
  {
    if (PrototypePhase4Manager.Instance.StateMachine.IsInState<RunnerBoss_Phase1>())
    {
      ECR.StartMoving();
    }
  }

  // Update is called once per frame
  void Update()
  {

  }
}
