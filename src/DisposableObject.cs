/*
 * Public trigger handlers that each take the entering Collider and handle scooter pickup,
 * cage-unlock animations, switches between gameplay strategies and a mini-boss phase advance. Most
 * of them disable this object's own Collider first, so each fires once. The TriggerMessenger is
 * required on the object and is looked up in children in Awake when not assigned in the inspector.
 */
using DG.Tweening;
using Manager.State;
using UnityEngine;

[RequireComponent(typeof(TriggerMessenger))]
public class DisposableObject : MonoBehaviour
{
  [SerializeField] private TriggerMessenger _triggerMessenger;

  private bool _lockEnterTrigger_EncounterEnterFighter = false;

  private void Awake()
  {
    if (_triggerMessenger == null)
    {
      _triggerMessenger = GetComponentInChildren<TriggerMessenger>();
    }
  }

  public void EnterTrigger_RideScooter(Collider other)
  {
    // Collider and messenger are turned off before the scooter check, so this trigger stays off
    // even when the player already has a scooter.
    this.GetComponent<Collider>().enabled = false;
    _triggerMessenger.enabled = false;

    PlayerCtrlRunnerExt rccr = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>();
    // An already attached scooter is kept; this one stays where it is.
    if (rccr.ScooterAnimator != null)
    {
      return;
    }
    rccr.ScooterAnimator = this.GetComponent<Animator>();
    // Parenting to the player's world joint with zeroed local position and rotation makes the
    // scooter follow the player graphics.
    Transform scooterAttatchPoint = rccr.transform.Find("PlayerGraphics/Pim_WorldJoint");
    this.transform.SetParent(scooterAttatchPoint);
    this.transform.localPosition = Vector3.zero;
    this.transform.localRotation = Quaternion.identity;
    PlayerCtrlPhase4.Instance.AM.SetInteger(HashIDs.ActingTag, 0);
  }

  public void EnterTrigger_DoUnlockCageAnimation(Collider other)
  {
    Animator animator = GetComponentInChildren<Animator>();
    if (animator != null)
    {
      animator.SetTrigger(HashIDs.DoUnlockCage);
    }
  }

  public void EnterTrigger_PlayerDoUnlockCageAnimation(Collider other)
  {
    this.GetComponent<Collider>().enabled = false;
    PlayerCtrlTransitionExt ptc = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlTransitionExt>();
    ptc.Animator.SetTrigger(HashIDs.DoUnlockCage);
    ptc.Scooter.Animator.SetTrigger(HashIDs.DoUnlockCage);
  }

  public void EnterTrigger_DoUnlockToRunnerAnimation(Collider other)
  {
    this.GetComponent<Collider>().enabled = false;
    PlayerCtrlTransitionExt canim = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlTransitionExt>();
    canim.Animator.SetTrigger(HashIDs.DoUnlockToRunner);
    canim.Scooter.Animator.SetTrigger(HashIDs.DoUnlockToRunner);
    Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoUnlockToRunner);
  }

  public void EnterTrigger_SwitchToRunner(Collider other)
  {
    this.GetComponent<Collider>().enabled = false;
    GameplayStrategy.Get().SwitchToRunner();
  }

  public void EnterTrigger_EncounterEnterFighter(Collider other)
  {
    // Does nothing in the two test scenes named here.
    if (Application.loadedLevelName == "CoreMechanicPhase4_testRunnerStage" || Application.loadedLevelName == "CoreMechanicPhase4_testTransition")
    {
      return;
    }
    // The lock flag and the disabled collider stop a second entry before Destroy takes effect at
    // the end of the frame.
    if (_lockEnterTrigger_EncounterEnterFighter)
    {
      return;
    }
    // Only a collider with PlayerCtrlRunnerExt in its parents starts the switch.
    PlayerCtrlRunnerExt rccr = other.GetComponentInParent<PlayerCtrlRunnerExt>();
    if (rccr == null)
    {
      return;
    }

    this.GetComponent<Collider>().enabled = false;
    _triggerMessenger.enabled = false;
    _lockEnterTrigger_EncounterEnterFighter = true;
    GameplayStrategy.Get().SwitchToPrototypePhase4();
    GameObject.Destroy(this.gameObject);
  }

  public void EnterTrigger_SecondMiniBossGoToNextPhase(Collider other)
  {
    // Ignored unless the current strategy is the second mini boss fight; no collider is disabled
    // here, so it can fire on every entry.
    if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.SECOND_MINI_BOSS_FIGHT)
    {
      return;
    }
    SecondMiniBossFightStrategy.TryGoToNextPhaseEvent.TryInvoke();
  }
}
