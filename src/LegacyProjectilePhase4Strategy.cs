/*
 * Runs one fight phase. OnEnter resets the stage manager's per-fight statistics and subscribes to
 * four static PrototypePhase4Manager events. It then sets up the scene, camera, UI and enemy
 * spawning, and schedules the manager's CallNextOuterEnemyAttack_Delay after one second.
 * TryCallNextOuterEnemyAttack drives the attack loop: it reschedules itself through SetDelayCall
 * and, when no readiness check holds it back, starts either a projectile throw from the D_1
 * locator or an outer-enemy attack (special, regular or multi). _curEnemyIndex is shared between
 * those two methods, and _lockOrderedRegularWindup lets StopMultiWindupEvent cut a running windup
 * sequence short. OnExit must undo the same subscriptions, delayed calls and UI changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ellerel.Parameter.CustomStructure;
using Ellerel.Manager.CustomStructure;
using Ellerel.Manager;
using Ellerel.Animation.CustomStructure;
using Ellerel.CustomCamera;

/// <summary>
/// Strategy selected by its eStrategy id; its lifecycle is OnEnter, then event-driven and delayed
/// callbacks, then OnExit.
/// </summary>
public class LegacyProjectilePhase4Strategy : BaseStrategy
{
    /// <summary>
    /// Raised as the last step of OnEnter's main setup, so subscribers see the fight fully
    /// prepared; being static, listeners need no reference to the strategy instance.
    /// </summary>
    public static Action OnEnterPrototypePhase4StrategyEvent;

    public override eStrategy StrategyEnumId => eStrategy.LEGACY_PROJECTILE_PHASE_4;

    /// <summary>
    /// Index into LstEnemySet of the enemy whose attack data is used next; set to 1 in OnEnter,
    /// wrapped against the list size in TryCallNextOuterEnemyAttack, and advanced with a wrap at 3
    /// in DoCallNextOuterEnemyAttack.
    /// </summary>
    private int _curEnemyIndex;

    /// <summary>
    /// Raised in DoCallNextOuterEnemyAttack and lowered by UnlockMinLatencyLock once
    /// Minimum_Outer_Attack_Latency has passed.
    /// </summary>
    private bool _minLatencyLock;

    /// <summary>
    /// While true, the windup closure built in DoOrderedRegularAttacks returns without acting, so
    /// its remaining delayed runs do nothing; each new sequence resets it to false.
    /// </summary>
    private bool _lockOrderedRegularWindup;

    internal override void OnEnter()
    {
        base.OnEnter();

        // The index starts at 1, so the first outer attack normally uses the second entry of
        // LstEnemySet.
        SceneMenuMgr.Instance.NewPositionTest = true;
        this._curEnemyIndex = 1;

        // The parameter sets the base speed and the scale multiplier is reset to 1, so the fight
        // starts at exactly the configured base speed.
        Timer.SetBaseTimeScale(HamsterdamParameter.Instance.UsingParam.FightingSceneBaseTimeScale);
        Timer.SetTimeScale(1f);

        // These four subscriptions are mirrored in OnExit; because the events are static, a
        // handler left subscribed would keep calling into this instance after the phase ends.
        PrototypePhase4Manager.CallNextOuterEnemyAttackEvent += TryCallNextOuterEnemyAttack;
        PrototypePhase4Manager.StopWaitingNextEnemyAttackEvent += DoStopWaitingNextEnemyAttack;
        PrototypePhase4Manager.StopMultiWindupEvent += StopMultiWindupHandler;
        PrototypePhase4Manager.FailOnTimeInputAttackEvent += DoFailOnTimeInputAttack;

        // Player parameters are applied before HP is initialized, and both happen before the life
        // meter UI reads HP further down.
        PlayerCtrlPhase4.Instance.SetParam();
        PlayerCtrlPhase4.Instance.PimmHPCtrl.InitHP();

        // Every statistic and flag for the fight is reset: counters go to zero, the "no
        // miss"/"never" flags start true so a failure can clear them, and the end-of-fight flags
        // start false.
        PrototypePhase4Manager.Instance.NeverGetHit = true;
        PrototypePhase4Manager.Instance.PerfectAttackKillCounter = 0;
        PrototypePhase4Manager.Instance.ChargeAttackCounter = 0;
        PrototypePhase4Manager.Instance.ChargeAttackKillCounter = 0;
        PrototypePhase4Manager.Instance.GoodieBagCounter = 0;
        PrototypePhase4Manager.Instance.NoMissGoodieBag = true;
        PrototypePhase4Manager.Instance.NoMissTIA = true;
        PrototypePhase4Manager.Instance.NoMissAttack = true;
        PrototypePhase4Manager.Instance.NeverGetStatusEffect = true;
        PrototypePhase4Manager.Instance.CompleteTime = 0f;
        PrototypePhase4Manager.Instance.KOsCount = 0;
        PrototypePhase4Manager.Instance.KOKilledEnemyCount = 0;
        PrototypePhase4Manager.Instance.KilledEnemyCount = 0;
        PrototypePhase4Manager.Instance.NumberOfPushAndCounters = 0;
        PrototypePhase4Manager.Instance.NumberOfRegularBigHit = 0;
        PrototypePhase4Manager.Instance.NumberOfPerfectBigHit = 0;
        PrototypePhase4Manager.Instance.NumberOfChargesBigHit = 0;
        PrototypePhase4Manager.Instance.NumberOfBreakBlocking = 0;
        PrototypePhase4Manager.Instance.NumberOfDisarmEnemies = 0;
        PrototypePhase4Manager.Instance.NoJailerEscape = true;
        PrototypePhase4Manager.Instance.KOKillJailer = false;
        PrototypePhase4Manager.Instance.ChargeAtkKillJailer = false;
        PrototypePhase4Manager.Instance.KOsOnJailerLRGCount = 0;
        PrototypePhase4Manager.Instance.PerfectBigHitOnJailerLRGCount = 0;
        PrototypePhase4Manager.Instance.KOEndFight = false;
        PrototypePhase4Manager.Instance.BigHitEndFight = false;
        PrototypePhase4Manager.Instance.KOsOnSameEnemyCount = 0;
        PrototypePhase4Manager.Instance.RegularBigHitOnSameEnemyCount = 0;
        PrototypePhase4Manager.Instance.PerfectBigHitOnSameEnemyCount = 0;
        PrototypePhase4Manager.Instance.ChargesBigHitOnSameEnemyCount = 0;
        PrototypePhase4Manager.Instance.NoMissHamster = true;
        PrototypePhase4Manager.Instance.NoHamsterLeftBehindInBoss2 = true;
        PrototypePhase4Manager.Instance.BreakAllWoodPlanks = true;
        PrototypePhase4Manager.Instance.HitEnemyCounter = 0;
        PrototypePhase4Manager.Instance.PerfectTimeHitEnemyCounter = 0;
        PrototypePhase4Manager.Instance.NumberOfTIACounter = 0;
        PrototypePhase4Manager.Instance.NumberOfPerfectTIACounter = 0;
        PrototypePhase4Manager.Instance.GetPoint = 0;
        ChainMgrPhase4.Instance.MaxChainCount = 0;

        if (UIKOResource.Instance != null)
            UIKOResource.Instance.grp_KOIcon.SetActive(true);

        // Stamina mode switches the meter and schedules Test_DecayStamina with a repeat argument
        // of -1; OnExit removes that delayed call.
        if (SceneMenuMgr.Instance.UsingStamina)
        {
            UILifeMeter.Instance.SwitchToStaminaMeter();
            this.SetDelayCall(1f, Test_DecayStamina, -1, false);
        }

        UIKOResource.Instance.MaxResourceValue = HamsterdamParameter.Instance.UsingParam.ExecutionResourcesParameter.ExecutionResourcesThreshold;

        // Items are equipped before the Begin events are raised; OnExit raises the matching End
        // events and then destroys the items.
        if (SceneMenuMgr.Instance.ProgressPrototype)
        {
            ItemDataMgr.Instance.InitEquipItem();
            GenericEventManager.Get().BeginLessHitsEexecutionEvents.TryInvoke();
            GenericEventManager.Get().BeginMoreHitMorePowerEexecutionEvents.TryInvoke();
            GenericEventManager.Get().BeginLessHitButWeakExecutionEvents.TryInvoke();
            GenericEventManager.Get().BeginWeakExecution2EnemiesEvents.TryInvoke();
            GenericEventManager.Get().BeginGiveSeedsEvents.TryInvoke();
            GenericEventManager.Get().BeginRegenHPOverTimeEvents.TryInvoke();
        }

        // The locator origin is reset first, because the scene object root is moved onto the
        // locator position before the core combat process starts.
        LocatorManager.Get().ResetOrigin();
        SceneObjectManager.Get().Initial();
        SceneObjectManager.Get().transform.position = LocatorManager.Get().transform.position;
        SceneObjectManager.Get().DoCoreCombatProcess();

        CameraCtrl.Get().SetRootToDefault();
        CameraCtrl.Get().SetNonAnimationCamera();

        // The meter choice is applied again after Init, so in stamina mode the switch made above
        // is repeated.
        UILifeMeter.Instance.Init();
        if (SceneMenuMgr.Instance.UsingStamina)
            UILifeMeter.Instance.SwitchToStaminaMeter();
        else
            UILifeMeter.Instance.SwitchToLifeMeter();

        // The current stage's UsingID keys the battle data; only a positive ProjectileProbability
        // activates the D_1 locator and creates the projectile enemy, and
        // TryCallNextOuterEnemyAttack also requires an enemy under D_1 before it throws.
        string nowWorldID = StageDataMgr.Instance.dic_StageData[StageDataMgr.Instance.NowStageID].UsingID;
        if (StageDataMgr.Instance.dic_BattleData[nowWorldID].ProjectileProbability > 0)
        {
            LocatorManager.Get().GetLocator(eLocatorType.D_1).gameObject.SetActive(true);
            PrototypePhase4Manager.Instance.CreateProjectileEnemy();
        }

        HamsterdamUGUIManager.Get().EnableInputEffects();
        UICageKeyCount.Get().Deactive();

        // Spawning starts before the first attack call is scheduled one second later.
        PrototypePhase4Manager.Instance.StartSpawningEnemy();

        CurvedWorld_Assistant.SetPivot(PlayerCtrlPhase4.Instance.transform);

        this.SetDelayCall(1f, PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay);
        OnEnterPrototypePhase4StrategyEvent?.Invoke();

        // Test runner mode seeds the key counter from the test catch count and redraws it.
        if (SceneMenuMgr.Instance.testNewRunner)
        {
            UICageKeyCount.Get().CurrentKeyCount = SceneMenuMgr.Instance.testNewRunner_CatchCount;
            UICageKeyCount.Get().MaxKeyCount = 34;
            UICageKeyCount.Get().UpdateView();
        }
    }

    /// <summary>
    /// Tears down what OnEnter set up; pending delayed calls are removed first so none fire into a
    /// finished phase.
    /// </summary>
    internal override void OnExit()
    {
        base.OnExit();

        this.RemoveDelayCall(AttackInA);
        this.RemoveDelayCall(TryCallNextOuterEnemyAttack);
        this.RemoveDelayCall(Test_DecayStamina);

        PrototypePhase4Manager.CallNextOuterEnemyAttackEvent -= TryCallNextOuterEnemyAttack;
        PrototypePhase4Manager.StopWaitingNextEnemyAttackEvent -= DoStopWaitingNextEnemyAttack;
        PrototypePhase4Manager.StopMultiWindupEvent -= StopMultiWindupHandler;
        PrototypePhase4Manager.FailOnTimeInputAttackEvent -= DoFailOnTimeInputAttack;

        // Each End event mirrors a Begin event raised in OnEnter under the same flag.
        if (SceneMenuMgr.Instance.ProgressPrototype)
        {
            GenericEventManager.Get().EndLessHitsEexecutionEvents.TryInvoke();
            GenericEventManager.Get().EndMoreHitMorePowerEexecutionEvents.TryInvoke();
            GenericEventManager.Get().EndLessHitButWeakExecutionEvents.TryInvoke();
            GenericEventManager.Get().EndWeakExecution2EnemiesEvents.TryInvoke();
            GenericEventManager.Get().EndGiveSeedsEvents.TryInvoke();
            GenericEventManager.Get().EndRegenHPOverTimeEvents.TryInvoke();
            ItemDataMgr.Instance.DestroyEquipItem();
        }

        // D_1 is deactivated only when the locator exists.
        if (LocatorManager.Get().GetLocator(eLocatorType.D_1) != null)
            LocatorManager.Get().GetLocator(eLocatorType.D_1).gameObject.SetActive(false);

        if (UIKOResource.Instance != null)
            UIKOResource.Instance.grp_KOIcon.SetActive(false);

        if (UIExecution.Instance != null)
            UIExecution.Instance.ExecuBtnOpen(false);

        if (UITutorial.Instance != null)
            UITutorial.Instance.TutorialMsg(string.Empty);

        PrototypePhase4Manager.Instance.ClearEnemy();

        HamsterdamUGUIManager.Get().DisableInputEffects();
        HamsterdamUGUIManager.Get().DisableTIAInputEffects();

        // Test runner mode counts one finished fight per exit.
        if (SceneMenuMgr.Instance.testNewRunner)
        {
            SceneMenuMgr.Instance.testNewRunner_FightCount++;
        }
    }

    /// <summary>
    /// Removes DecayRate percent of MaxHP from the player on each run, then pushes the resulting
    /// NowHP to the meter.
    /// </summary>
    private void Test_DecayStamina()
    {
        var param = HamsterdamParameter.Instance.UsingParam;
        var pimmHP = PlayerCtrlPhase4.Instance.PimmHPCtrl;
        var decayHP = pimmHP.MaxHP * (param.BattleStaminaParams.DecayRate / 100);

        pimmHP.ReduceHP(decayHP);
        Debug.Log(decayHP);
        UILifeMeter.Instance.SetPimmHP(pimmHP.NowHP);
    }

    /// <summary>
    /// Makes the enemy standing in A wind up a regular attack, unless the game has ended or that
    /// enemy is missing or dead.
    /// </summary>
    private void AttackInA()
    {
        if (PrototypePhase4Manager.Instance.IsGameEnd)
            return;

        PrototypePhase4Manager stageManager = PrototypePhase4Manager.Instance;
        if (stageManager.CurrentEnemyInA != null && !(stageManager.CurrentEnemyInA.IsDead))
        {
            stageManager.CurrentEnemyInA.RegularWindUp();
        }
    }

    /// <summary>
    /// Handles StopMultiWindupEvent: locks any running ordered windup so its pending runs become
    /// no-ops, and ends the slow motion this strategy started.
    /// </summary>
    private void StopMultiWindupHandler()
    {
        _lockOrderedRegularWindup = true;
        PrototypePhase4Manager.Instance.DisableSlowMotion(this);
    }

    /// <summary>
    /// Cancels every pending attack call; the loop resumes only when TryCallNextOuterEnemyAttack is
    /// called again, for example through CallNextOuterEnemyAttackEvent.
    /// </summary>
    public virtual void DoStopWaitingNextEnemyAttack()
    {
        this.RemoveDelayCall(AttackInA);
        this.RemoveDelayCall(ChkAtkInA);
        this.RemoveDelayCall(TryCallNextOuterEnemyAttack);
    }

    /// <summary>
    /// Winds up enemies one after another: the closure runs once at once, and SetDelayCall receives
    /// the remaining count - 1 runs spaced by delayTime. With count 3 and delay 0.4, enemy 0 winds
    /// up at once and enemies 1 and 2 follow through the delayed runs. With count 0 nothing winds
    /// up and only the throw counters are reset.
    /// </summary>
    private void DoOrderedRegularAttacks(IList<EnemyCtrlPhase4> enemies, int count, float delayTime)
    {
        if (enemies.Count < count)
        {
            Debug.Log("DoOrderedRegularAttacks: there is no enough enemies outer.");
            return;
        }

        _lockOrderedRegularWindup = false;

        // The manager's throw and hit accumulators restart for this sequence, and TotalThrowEnemy
        // records how many windups are planned.
        PrototypePhase4Manager.Instance.AccuThrowEnemy = 0;
        PrototypePhase4Manager.Instance.AccuHitPimmEnemy = 0;
        PrototypePhase4Manager.Instance.TotalThrowEnemy = count;

        // currentIdx is captured by the closure, so every delayed run advances the same counter.
        int currentIdx = 0;
        Action enemiesWindup = () =>
        {
            if (_lockOrderedRegularWindup)
                return;
            
            // Guards the indexing; currentIdx still advances, so the slowdown check is reached on
            // schedule.
            if (currentIdx < enemies.Count)
                enemies[currentIdx].RegularWindUp();
            currentIdx++;

            // Slow motion starts only on the last windup of a sequence of two or more; a single
            // windup returns here without it.
            if (currentIdx >= count)
            {
                if (currentIdx == 1)
                    // CoreMechanism: no need a slowdown effect.
                    return;

                // Existing slow motion is disabled first, so the custom one restarts with the
                // configured scale, duration and delay.
                PrototypePhase4Manager.Instance.DisableSlowMotion(this);
                var data = HamsterdamParameter.Instance.UsingParam.SlowdownParameters;
                PrototypePhase4Manager.Instance.EnableCustomSlowMotion(this, data.TimeScale, data.Duration, data.StartDelay);
            }
        };

        enemiesWindup();
        // With count 1 or less no delayed runs are scheduled.
        if (count - 1 <= 0)
            return;

        this.SetDelayCall(delayTime, enemiesWindup, count - 1);
    }

    /// <summary>
    /// Handles FailOnTimeInputAttackEvent: cancels the manager's pending failure call, rebinds the
    /// hurt state of the enemy in A, then cancels the target's parry state before clearing the
    /// target.
    /// </summary>
    public void DoFailOnTimeInputAttack()
    {
        string msg = "DoFailOnTimeInputAttack";
        DebugTimeLinePanel.Get().CreateLabel(msg, 0).SetWidth(25).SetBGColor(Color.red);

        PrototypePhase4Manager.Instance.RemoveDelayCallFailOnTimeInputAttack();

        PrototypePhase4Manager stageManager = PrototypePhase4Manager.Instance;
        if (stageManager.CurrentEnemyInA != null)
        {
            stageManager.CurrentEnemyInA.AM.Rebind_AC_HurtState();
        }

        PrototypePhase4Manager.Instance.CurrentTargetEnemy.CancelPimmParryMe();
        PrototypePhase4Manager.Instance.ClearCurrentTargetEnemy();
    }

    /// <summary>
    /// Core scheduler of outer attacks. The checks for game end, the no-call flag and an empty
    /// enemy set return without rescheduling, which stops the loop. Past them, the next call is
    /// scheduled before the readiness checks, so a check that returns early still leaves a call
    /// pending.
    /// </summary>
    public void TryCallNextOuterEnemyAttack()
    {
        PrototypePhase4Manager.Instance.RemoveDelayCallFailOnTimeInputAttack();

        if (PrototypePhase4Manager.Instance.IsGameEnd)
            return;

        if (PrototypePhase4Manager.Instance.DontCallNextEnemyAttackNow)
            return;

        PrototypePhase4Manager stageManager = PrototypePhase4Manager.Instance;
        if (stageManager.LstEnemySet.Count <= 0)
            return;

        ParameterDescription parameter = HamsterdamParameter.Instance.UsingParam;

        float nextAttackTime;
        string titleWorldID = StageDataMgr.Instance.GetWorldIDByStageID();
        ProgressionFighterStructure fightParameter = parameter.GetFighterParameterByWorldID(titleWorldID);
        // The interval is drawn from the world's fighter parameters; DRUNK divides it by 3, so a
        // range of 3 to 6 seconds becomes 1 to 2.
        nextAttackTime = UnityEngine.Random.Range(fightParameter.OverallAtkFrequency_Min, fightParameter.OverallAtkFrequency_Max);
        nextAttackTime = (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.DRUNK)) ? nextAttackTime / 3 : nextAttackTime;

        this.SetDelayCall(nextAttackTime, TryCallNextOuterEnemyAttack);

        // Each readiness check below asks for a retry and returns: 2.5 s for a running pattern, a
        // counter state or a target that is attacking or being parried; 1.5 s for push-and-counter
        // in A; 2 s for a dizzy or idle enemy in A; 1 s for a busy outer enemy.
        if (UIIAPatterns.Get().HasPatternRunning())
        {
            Debug.Log("UIIAPatterns.Get().HasPatternRunning");

            this.SetDelayCall(2.5f, TryCallNextOuterEnemyAttack);
            return;
        }

        if (PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimDodgeAndCounter>() ||
            PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimPushAndCounter>())
        {
            Debug.Log("Pim is not ready for another opposite attacking.");

            this.SetDelayCall(2.5f, TryCallNextOuterEnemyAttack);
            return;
        }

        if (PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimPushAndCounterInA>())
        {
            this.SetDelayCall(1.5f, TryCallNextOuterEnemyAttack);
            return;
        }

        // One outer enemy that is not settled in ENEMY_IDLE_B, or is mid-transition, postpones the
        // attack for everyone.
        var outEnemies = stageManager.GetOuterEnemies();
        foreach (var enemy in outEnemies)
        {
            if (!enemy.IsInAnimationState(eAnimationStateHashType.ENEMY_IDLE_B) || enemy.IsInAnimationTransition())
            {
                Debug.Log($"{enemy.name} is not in idle, delay 1 second");
                this.SetDelayCall(1f, TryCallNextOuterEnemyAttack);
                return;
            }
        }

        if (PrototypePhase4Manager.Instance.CurrentTargetEnemy != null)
        {
            if (PrototypePhase4Manager.Instance.CurrentTargetEnemy.IsInAttackAct)
            {
                this.SetDelayCall(2.5f, TryCallNextOuterEnemyAttack);

                var msg = $"CurrentEnemyInA.IsInAttackAct delay";
                DebugTimeLinePanel.Get().CreateLabel(msg, 0).SetWidth(25).SetBGColor(Color.green);

                return;
            }

            if (PrototypePhase4Manager.Instance.CurrentTargetEnemy.IsPimmParryMe)
            {
                this.SetDelayCall(2.5f, TryCallNextOuterEnemyAttack);

                var msg = $"CurrentEnemyInA.IsPimmParryMe delay";
                DebugTimeLinePanel.Get().CreateLabel(msg, 0).SetWidth(25).SetBGColor(Color.green);
                
                return;
            }
        }

        if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null && !(PrototypePhase4Manager.Instance.CurrentEnemyInA.IsDead))
        {
            if (PrototypePhase4Manager.Instance.CurrentEnemyInA.AM.GetBool(HashIDs.ToDizzyState))
            {
                this.SetDelayCall(2f, TryCallNextOuterEnemyAttack);

                var msg = $"CurrentEnemyInA is Dizzy delay";
                DebugTimeLinePanel.Get().CreateLabel(msg, 0).SetWidth(25).SetBGColor(Color.green);

                return;
            }

            if (PrototypePhase4Manager.Instance.CurrentEnemyInA.AM.GetBool(HashIDs.ToIdleState))
            {
                this.SetDelayCall(2f, TryCallNextOuterEnemyAttack);

                var msg = $"CurrentEnemyInA is idle in A delay";
                DebugTimeLinePanel.Get().CreateLabel(msg, 0).SetWidth(25).SetBGColor(Color.green);

                return;
            }
        }

        // The index is wrapped to 0 if it has run past the list. If that enemy is not in its outer
        // state, the next one is taken instead, also wrapping. Only one step is tried.
        _curEnemyIndex = (_curEnemyIndex >= stageManager.LstEnemySet.Count) ? 0 : _curEnemyIndex;
        // With three enemies, an index of 3 wraps to 0; if enemy 0 is not outer, index 1 is used
        // without being checked.
        if (stageManager.LstEnemySet[_curEnemyIndex].NowLocatorState != eEnemyLocatorStatePh4.Outer)
        {
            _curEnemyIndex = ((_curEnemyIndex + 1) >= stageManager.LstEnemySet.Count) ? 0 : _curEnemyIndex + 1;
        }

        // The projectile is chosen only when the roll passes, an enemy in A is alive and an enemy
        // sits under D_1; with probability 0.3, about three passes in ten throw when those
        // conditions hold.
        var nowStageData = StageDataMgr.Instance.dic_StageData[StageDataMgr.Instance.NowStageID];
        var nowWorldData = StageDataMgr.Instance.dic_BattleData[nowStageData.UsingID];

        var projectileProbability = nowWorldData.ProjectileProbability;
        if (UnityEngine.Random.value <= projectileProbability
            && PrototypePhase4Manager.Instance.CurrentEnemyInA != null
            && LocatorManager.Get().GetLocator(eLocatorType.D_1).GetComponentInChildren<EnemyCtrlPhase4>() != null
            && !PrototypePhase4Manager.Instance.CurrentEnemyInA.IsDead)
        {
            DoCallProjectileAttack();
        }
        else
            DoCallNextOuterEnemyAttack();
    }

    /// <summary>
    /// Requires an active object named ProjectileThrower carrying EnemyCtrlPhase4; after the throw
    /// it schedules the next call with the same drunk-adjusted random interval as
    /// TryCallNextOuterEnemyAttack.
    /// </summary>
    private void DoCallProjectileAttack()
    {
        UIExecution.Instance.DisableDragExecuBtn();
        GameObject.Find("ProjectileThrower").GetComponent<EnemyCtrlPhase4>().ProjectileFromD();

        var parameter = HamsterdamParameter.Instance.UsingParam;
        float nextTime;
        string titleWorldID = StageDataMgr.Instance.GetWorldIDByStageID();
        ProgressionFighterStructure fightParameter = parameter.GetFighterParameterByWorldID(titleWorldID);
        nextTime = UnityEngine.Random.Range(fightParameter.OverallAtkFrequency_Min, fightParameter.OverallAtkFrequency_Max);
        nextTime = (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.DRUNK)) ? nextTime / 3 : nextTime;

        this.SetDelayCall(nextTime, TryCallNextOuterEnemyAttack);
    }

    /// <summary>
    /// Picks the attack type from the chosen enemy's three probabilities, then carries it out; the
    /// special and regular branches, and a multi branch that picks no set, continue to the common
    /// rescheduling tail at the end.
    /// </summary>
    private void DoCallNextOuterEnemyAttack()
    {
        PrototypePhase4Manager stageManager = PrototypePhase4Manager.Instance;

        var parameter = HamsterdamParameter.Instance.UsingParam;
        
        // The lock is raised and its release scheduled before any attack starts.
        _minLatencyLock = true;
        this.SetDelayCall(parameter.Minimum_Outer_Attack_Latency, UnlockMinLatencyLock);

        EnemyData enemyData = EnemyDataMgr.Instance.dic_EnemyData[stageManager.LstEnemySet[_curEnemyIndex].EnemyID];
        
        var regularAttackProbability = enemyData.RegularAtkProbability;
        var multiRegularAttackProbability = enemyData.MultiRegularAtkProbability;
        var specialAttackProbability = enemyData.SpecialAtkProbability;
        var doEnemiesTypeAttack = ManagerUtils.RandomDecide(regularAttackProbability, multiRegularAttackProbability, specialAttackProbability);

        // Too few outer enemies for a multi attack turns it into a regular attack before the
        // branches are tested.
        if (doEnemiesTypeAttack == EnemyAttackType.MULTI_ATTACK)
        {
            // CoreMechanism: If the count of outer enemies is too less for MULTI_ATTACK, fallback.
            IList<EnemyCtrlPhase4> outerEnemies = stageManager.GetOuterEnemies();
            if (outerEnemies.Count < HamsterdamDefine.MULTI_ENEMY_COUNT)
                doEnemiesTypeAttack = EnemyAttackType.REGULAR_ATTACK;
        }

        // A test flag forces the special windup; otherwise enemies above level 0 use the timed
        // input attack and level 0 enemies use the special windup.
        if (doEnemiesTypeAttack == EnemyAttackType.SPECIAL_ATTACK)
        {
            if (SceneMenuMgr.Instance.TestFocusPCOnArmorEnemy)
                stageManager.LstEnemySet[_curEnemyIndex].SpecialAttackWindup();
            else
            {
                if (stageManager.LstEnemySet[_curEnemyIndex].CurrentLevel > 0)
                    stageManager.LstEnemySet[_curEnemyIndex].TimedInputAttack();
                else
                    stageManager.LstEnemySet[_curEnemyIndex].SpecialAttackWindup();
            }

            var msg = $"SpecialAttack in DoCallNextOuterEnemyAttack";
            DebugTimeLinePanel.Get().CreateLabel(msg, 0).SetWidth(50).SetBGColor(Color.black);
        }
        else if (doEnemiesTypeAttack == EnemyAttackType.REGULAR_ATTACK)
        {
            // Queued actions are dropped, then the first outer enemy standing at B_1 or B_3 winds
            // up at once, with a delay of 0.
            ActionQueueManager.Get().DropAllActions();

            IList<EnemyCtrlPhase4> outerEnemies = GetOuterWinupUpEnemies(1);
            DoOrderedRegularAttacks(outerEnemies, outerEnemies.Count, 0);

            // CurrentWindUpInBEnemies is rebuilt to hold exactly the enemies that just wound up.
            PrototypePhase4Manager.Instance.CurrentWindUpInBEnemies.Clear();
            for(int i=0;i<outerEnemies.Count;i++)
                PrototypePhase4Manager.Instance.CurrentWindUpInBEnemies.Add(outerEnemies[i]);

            // The delay uses the general OverallAtkFrequency_Max, not the world's fighter range.
            float nextTime = parameter.OverallAtkFrequency_Max;
            nextTime = (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.DRUNK)) ? nextTime / 3 : nextTime;

            this.SetDelayCall(nextTime, TryCallNextOuterEnemyAttack);
        }
        else if (doEnemiesTypeAttack == EnemyAttackType.MULTI_ATTACK)
        {
            IList<EnemyCtrlPhase4> outerEnemies = stageManager.GetOuterEnemies();

            MultiAttacks multiRegularAttackSetting = parameter.GetUsingEnemyRegularAttacks();
            // This early return skips the tail, so the index is not advanced; the call scheduled
            // by TryCallNextOuterEnemyAttack still stands.
            if (outerEnemies.Count < multiRegularAttackSetting.GetMinRequireEnemiesCount())
                return;

            BlackCornerEffect.Show();

            // Weighted pick over sets ordered by EnemiesCount, largest first; oversized sets still
            // add their weight. Example: sets (3 enemies, 0.2), (2, 0.5), (1, 0.3), two outer
            // enemies and a roll of 0.1: the first set is too large, the running total reaches 0.7
            // at the second and 0.1 <= 0.7 picks it.
            IList<MultiAttackParameters> orderedByCountDescendingList = multiRegularAttackSetting.AttackSets.OrderByDescending(set => set.EnemiesCount).ToList();
            float randomValue = UnityEngine.Random.Range(0, multiRegularAttackSetting.GetTotalProbability());
            float probAccu = 0.0f;
            foreach (MultiAttackParameters set in orderedByCountDescendingList)
            {
                probAccu += set.Probability;

                if (set.EnemiesCount > outerEnemies.Count)
                    continue;

                if (randomValue > probAccu)
                    continue;

                ActionQueueManager.Get().DropAllActions();

                // Only B_1 and B_3 enemies qualify, so fewer than EnemiesCount may wind up; the
                // sequence uses the returned count.
                IList<EnemyCtrlPhase4> winupUpEnemies = GetOuterWinupUpEnemies(set.EnemiesCount);
                DoOrderedRegularAttacks(winupUpEnemies, winupUpEnemies.Count, set.GapDuration);

                PrototypePhase4Manager.Instance.CurrentWindUpInBEnemies.Clear();
                for(int i=0;i<winupUpEnemies.Count;i++)
                    PrototypePhase4Manager.Instance.CurrentWindUpInBEnemies.Add(winupUpEnemies[i]);

                // The wait covers the whole sequence: a max of 4 with 3 enemies and a 0.5 gap
                // gives 5.5 s, or about 1.83 s when drunk.
                float nextTime = parameter.OverallAtkFrequency_Max;
                nextTime += set.EnemiesCount * set.GapDuration;
                nextTime = (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.DRUNK)) ? nextTime / 3 : nextTime;

                this.SetDelayCall(nextTime, TryCallNextOuterEnemyAttack);

                var msg = $"RegularAttack in DoCallNextOuterEnemyAttack, enemiesCount: {set.EnemiesCount}, gap: {set.GapDuration}";
                DebugTimeLinePanel.Get().CreateLabel(msg, 0).SetWidth(50).SetBGColor(Color.blue);

                return;
            }
        }
        else
        {
            Debug.LogError("DoCallNextOuterEnemyAttack: there is a strange probably here.");

            var msg = $"DoCallNextOuterEnemyAttack: there is a strange probably here.";
            DebugTimeLinePanel.Get().CreateLabel(msg, 0).SetWidth(50).SetBGColor(Color.red);
        }

        // Common tail: reschedules with a drunk-adjusted random interval from the world's fighter
        // parameters.
        float nextTimeValue;
        string titleWorldID = StageDataMgr.Instance.GetWorldIDByStageID();
        ProgressionFighterStructure fightParameter = parameter.GetFighterParameterByWorldID(titleWorldID);
        nextTimeValue = UnityEngine.Random.Range(fightParameter.OverallAtkFrequency_Min, fightParameter.OverallAtkFrequency_Max);
        nextTimeValue = (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.DRUNK)) ? nextTimeValue / 3 : nextTimeValue;
        this.SetDelayCall(nextTimeValue, TryCallNextOuterEnemyAttack);

        // The index wraps at 3 whatever the list size, so 2 becomes 0; TryCallNextOuterEnemyAttack
        // wraps it again against the real count.
        _curEnemyIndex = ((_curEnemyIndex + 1) >= 3) ? 0 : _curEnemyIndex + 1;

        // Rounded only for the debug label: 2.3456 becomes 235 / 100 = 2.35.
        nextTimeValue = Mathf.Round(nextTimeValue * 100.0f) / 100.0f;
        var msg1 = $"DoCallNextOuterEnemyAttack by WaitingTime: {nextTimeValue}, RangeOf(OverallAtkFrequency_Min({parameter.OverallAtkFrequency_Min}), OverallAtkFrequency_Max({parameter.OverallAtkFrequency_Max}))";
        DebugTimeLinePanel.Get().CreateLabel(msg1, nextTimeValue).SetWidth(50);
    }

    private void UnlockMinLatencyLock()
    {
        _minLatencyLock = false;
    }

    /// <summary>
    /// Collects, in GetOuterEnemies order, outer enemies whose origin is the B_1 or B_3 locator,
    /// stopping once count are found.
    /// </summary>
    private IList<EnemyCtrlPhase4> GetOuterWinupUpEnemies(int count)
    {
        PrototypePhase4Manager stageManager = PrototypePhase4Manager.Instance;
        var outerEnemiesWithIndex = stageManager.GetOuterEnemies();

        var B_1 = LocatorManager.Get().GetLocator(eLocatorType.B_1);
        var B_3 = LocatorManager.Get().GetLocator(eLocatorType.B_3);
        IList<EnemyCtrlPhase4> outerWindupUpEnemies = new List<EnemyCtrlPhase4>();

        foreach (var oEnemy in outerEnemiesWithIndex)
        {
            if (oEnemy.OriginTransform == B_1 || oEnemy.OriginTransform == B_3)
            {
                outerWindupUpEnemies.Add(oEnemy);
            }

            if (outerWindupUpEnemies.Count >= count)
                break;
        }

        return outerWindupUpEnemies;
    }

    /// <summary>
    /// Winds up the enemy standing in A when it is alive and the game is running;
    /// DoStopWaitingNextEnemyAttack removes pending delayed calls to it.
    /// </summary>
    public void ChkAtkInA()
    {
        if (PrototypePhase4Manager.Instance.IsGameEnd)
            return;

        PrototypePhase4Manager stageManager = PrototypePhase4Manager.Instance;
        if (stageManager.CurrentEnemyInA != null && !(stageManager.CurrentEnemyInA.IsDead))
        {
            stageManager.CurrentEnemyInA.RegularWindUp();
        }
    }
}
