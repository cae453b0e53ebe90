using System;

/// <summary>
/// The second mini-boss fight: a run in phases A_1, B_1, B_2, C_1, D_1 and E_1. A phase trigger on
/// the track (TryGoToNextPhaseEvent) moves the fight to the next phase, and the track goes on
/// with that phase's chunks. In the last phase, E_1, the player cannot jump, slide or skid.
/// </summary>
public class SecondMiniBossFightStrategy : TestRunnerStrategy
{
    private static readonly eSecondMiniBossPhase[] PHASE_ORDER = new eSecondMiniBossPhase[] {
        eSecondMiniBossPhase.A_1,
        eSecondMiniBossPhase.B_1,
        eSecondMiniBossPhase.B_2,
        eSecondMiniBossPhase.C_1,
        eSecondMiniBossPhase.D_1,
        eSecondMiniBossPhase.E_1,
    };

    public static Action TryGoToNextPhaseEvent;

    private eSecondMiniBossPhase _currentPhase = eSecondMiniBossPhase.NONE;

    public override eStrategy StrategyEnumId
    {
        get { return eStrategy.SECOND_MINI_BOSS_FIGHT; }
    }

    internal override void OnEnter()
    {
        base.OnEnter();
        TryGoToNextPhaseEvent += GoToNextPhase;
        SetPhase(PHASE_ORDER[0]);
    }

    internal override void OnExit()
    {
        TryGoToNextPhaseEvent -= GoToNextPhase;
        _currentPhase = eSecondMiniBossPhase.NONE;
        base.OnExit();
    }

    public eSecondMiniBossPhase GetCurrentPhase()
    {
        return _currentPhase;
    }

    private void GoToNextPhase()
    {
        int index = Array.IndexOf(PHASE_ORDER, _currentPhase);
        if (index < 0 || index + 1 >= PHASE_ORDER.Length)
        {
            return;
        }
        SetPhase(PHASE_ORDER[index + 1]);
    }

    private void SetPhase(eSecondMiniBossPhase phase)
    {
        _currentPhase = phase;
        SceneObjectManager.Get().UseSecondMiniBossPhaseChunks(phase);
    }
}
