using System;
using Ellerel.Parameter.CustomStructure;
using Ellerel.Utility.CustomStructure;
using UnityEngine;

/// <summary>
/// The second mini-boss fight: a run in phases A_1, B_1, B_2, C_1, D_1 and E_1. A phase trigger on
/// the track (TryGoToNextPhaseEvent) moves the fight to the next phase once the phase has lasted its
/// minimum stay (SecondMiniBossFightParameter's DataA..DataE), and the track goes on with that
/// phase's chunks. In the last phase, E_1, the player cannot jump, slide or skid: it is the survive
/// mode, after whose timer the mini boss is caught and the track's last chunk is laid.
/// Each phase throws its bomb-flying patterns (BombFlyingStructureA..E): after the phase's first
/// delay, each pattern of each data entry in turn is a sequence at the height of its first filled
/// slot (0 ground .. 3 high). A bomb sequence is BombComboCount throws of the mini boss (its throw
/// clip shows the bomb in hand and throws it at that height), a citizen sequence CitizensComboCount
/// citizens thrown ahead of Pimm; the first throw comes after the sequence's prepare and project
/// delays, the next ones a project gap apart, then the sequence gap and the pattern's delay (after a
/// finished entry, its delay after finishing). No run time counts down: the phases end the fight.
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

    private SecondMiniBossFightStructure _param;
    private SecondMiniBossFightBombFlyingStructure _flying;
    private float _phaseStayTime;
    private float _phaseStartTime;
    private int _dataIndex;
    private int _patternIndex;
    private eBossProjectileType _sequenceType;
    private int _sequenceHeight;
    private int _sequenceLeft;

    public override eStrategy StrategyEnumId
    {
        get { return eStrategy.SECOND_MINI_BOSS_FIGHT; }
    }

    internal override void OnEnter()
    {
        base.OnEnter();
        _param = HamsterdamParameter.Instance.UsingParam.SecondMiniBossFightParameter;
        TryGoToNextPhaseEvent += GoToNextPhase;
        SetPhase(PHASE_ORDER[0]);
    }

    internal override void OnExit()
    {
        TryGoToNextPhaseEvent -= GoToNextPhase;
        StopThrowing();
        _currentPhase = eSecondMiniBossPhase.NONE;
        base.OnExit();
    }

    public override void DoCountDownProcess()
    {
    }

    protected override void GameEndHandler()
    {
        base.GameEndHandler();
        StopThrowing();
    }

    public eSecondMiniBossPhase GetCurrentPhase()
    {
        return _currentPhase;
    }

    private void GoToNextPhase()
    {
        int index = Array.IndexOf(PHASE_ORDER, _currentPhase);
        if (index < 0 || index + 1 >= PHASE_ORDER.Length || Time.time - _phaseStartTime < _phaseStayTime)
        {
            return;
        }
        SetPhase(PHASE_ORDER[index + 1]);
    }

    private void SetPhase(eSecondMiniBossPhase phase)
    {
        _currentPhase = phase;
        SceneObjectManager.Get().UseSecondMiniBossPhaseChunks(phase);

        StopThrowing();
        SecondMiniBossStructureData data;
        switch (phase)
        {
            case eSecondMiniBossPhase.A_1: data = _param.DataA; _flying = _param.BombFlyingStructureA; break;
            case eSecondMiniBossPhase.B_1: data = _param.DataB1; _flying = _param.BombFlyingStructureB1; break;
            case eSecondMiniBossPhase.B_2: data = _param.DataB2; _flying = _param.BombFlyingStructureB2; break;
            case eSecondMiniBossPhase.C_1: data = _param.DataC; _flying = _param.BombFlyingStructureC; break;
            case eSecondMiniBossPhase.D_1: data = _param.DataD; _flying = _param.BombFlyingStructureD; break;
            default: data = _param.DataE; _flying = _param.BombFlyingStructureE; break;
        }
        _phaseStayTime = data.MinPhaseStayDuration;
        _phaseStartTime = Time.time;
        _dataIndex = 0;
        _patternIndex = 0;
        this.SetDelayCall(_flying.DelayFirstThrowing, NextPattern);
        if (phase == eSecondMiniBossPhase.E_1)
        {
            this.SetDelayCall(_param.SurviveModeTimer, EndSurviveMode);
        }
    }

    private void NextPattern()
    {
        SecondMiniBossFightBombFlyingData[] datas = _flying.BombDatas;
        if (datas == null || datas.Length == 0)
        {
            return;
        }
        _dataIndex = _dataIndex >= datas.Length ? 0 : _dataIndex;
        SecondMiniBossFightBombFlyingData current = datas[_dataIndex];
        if (_patternIndex >= current.BombThrowingPatterns.Length)
        {
            _patternIndex = 0;
            _dataIndex++;
            this.SetDelayCall(current.DelayAfterFinishThrowing, NextPattern);
            return;
        }
        var list = current.BombThrowingPatterns[_patternIndex++].GetProjectileList();
        _sequenceHeight = 0;
        while (_sequenceHeight < list.Count - 1 && list[_sequenceHeight] == eBossProjectileType.NONE)
        {
            _sequenceHeight++;
        }
        _sequenceType = list[_sequenceHeight];
        if (_sequenceType == eBossProjectileType.NONE)
        {
            this.SetDelayCall(current.DelayBetweenEachBombThrowing, NextPattern);
            return;
        }
        bool bomb = _sequenceType == eBossProjectileType.BOMB;
        _sequenceLeft = bomb ? _param.BombComboCount : _param.CitizensComboCount;
        this.SetDelayCall(bomb ? _param.PrepareBombDelayTime + _param.ProjectBombDelayTime
            : _param.PrepareCitizensDelayTime + _param.ProjectCitizensDelayTime, NextThrow);
    }

    private void NextThrow()
    {
        bool bomb = _sequenceType == eBossProjectileType.BOMB;
        if (bomb)
        {
            Animator animator = MiniBoss002Ctrl.Get().GetComponent<Animator>();
            animator.SetInteger(HashIDs.GenericType, _sequenceHeight);
            animator.SetTrigger(HashIDs.DoThrow);
        }
        else
        {
            RunnerBossProjectileSpawner.Get().ThrowObjectToPim(_sequenceType);
        }
        if (--_sequenceLeft > 0)
        {
            this.SetDelayCall(bomb ? _param.ProjectBombGapTime : _param.ProjectCitizensGapTime, NextThrow);
            return;
        }
        this.SetDelayCall((bomb ? _param.BombSequenceGapTime : _param.CitizensSequenceGapTime)
            + _flying.BombDatas[_dataIndex].DelayBetweenEachBombThrowing, NextPattern);
    }

    private void EndSurviveMode()
    {
        StopThrowing();
        MiniBoss002Ctrl.Get().DoNext();
        SceneObjectManager.Get().CallFinalChunk = true;
    }

    private void StopThrowing()
    {
        this.RemoveDelayCall(NextPattern);
        this.RemoveDelayCall(NextThrow);
        this.RemoveDelayCall(EndSurviveMode);
    }
}
