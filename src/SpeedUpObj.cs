/*
 * Dash pad that exists only in phase 1 of the runner boss fight and makes the player dash on
 * contact.
 */
using UnityEngine;

public class SpeedUpObj : MonoBehaviour
{
    void Start()
    {
        // Turned off first and back on only when both checks pass; nothing here re-enables it
        // later.
        base.gameObject.SetActive(false);
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId ==
            eStrategy.RUNNER_BOSS_FIGHT&&
            PrototypePhase4Manager.Instance.StateMachine.IsInState<Manager.State.RunnerBoss_Phase1>())
        {
            base.gameObject.SetActive(true);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponentInParent<PlayerCtrlRunnerExt>().DoDash();
        }
    }

    void OnTriggerStay(Collider other)
    {

    }

    void OnTriggerExit(Collider other)
    {

    }

    void Update()
    {

    }
}
