/*
 * Strategy for the transition run between stages. OnEnter starts SceneObjectManager's transition
 * process and running, fires the static enter event and hides the KO icon. OnExit clears the
 * objects spawned during the transition. 1.5 s after entry, a delayed call logs the player's
 * state-machine DebugName and LeanTouch.OnFingerTap as warnings.
 */
using Lean;
using UnityEngine;

public class TransitionStrategy : BaseStrategy
{
    public static System.Action OnEnterTransitionStrategyEvent;

    internal override void OnEnter()
    {
        base.OnEnter();

        SceneObjectManager.Get().DoTransitionProcess();

        SceneObjectManager.Get().StartRunning();

        if (OnEnterTransitionStrategyEvent != null)
            OnEnterTransitionStrategyEvent();

        if (UIKOResource.Instance != null)
            UIKOResource.Instance.grp_KOIcon.SetActive(false);

        this.SetDelayCall(1.5f, () =>
        {
            // Looks up CharacterStateMachine on the player when the delayed call fires, not at
            // entry.
            var charCtrl = PlayerCtrlPhase4.Instance.GetComponent<CharacterStateMachine>();

            Debug.LogWarning(charCtrl.DebugName);
            Debug.LogWarning(LeanTouch.OnFingerTap);
        });
    }

    internal override void OnExit()
    {
        base.OnExit();

        SceneObjectManager.Get().CleanTransitionSpawningObjects();
    }

    public override void Update()
    {
        base.Update();
    }

    public override eStrategy StrategyEnumId
    {
        get { return eStrategy.TRANSITION; }
    }
}
