/*
 * Runs one fighting stage: OnEnter resets timing, picks the looping music for the current world,
 * zeroes the fight manager's achievement counters, subscribes to manager and tutorial events, and
 * then starts the attack timeline either at once or after the fighter entry or countdown finishes.
 * The timeline is a chain of delay calls. TryCallNextOuterEnemyAttack checks whether an attack may
 * start and reschedules itself. DoCallNextOuterEnemyAttack then rolls a regular, multi or special
 * attack and schedules the next try. A drunk status swaps the normal delay calls for a wave of
 * grouped wind-ups, and clearing it restores them and walks every enemy back to its origin. OnExit
 * reverses the subscriptions and removes the scheduled calls.
 */
using Character;
using Character.State.Pim;
using Character.State.Enemy;
using Ellerel.CustomCamera;
using Ellerel.Animation;
using Ellerel.Animation.CustomStructure;
using Ellerel.Manager;
using Ellerel.Manager.CustomStructure;
using Ellerel.Parameter;
using Ellerel.Parameter.CustomStructure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Strategy identified as PROTOTYPE_PHASE_4. It drives enemy attacks through delay calls on itself
/// and through one Timer group keyed by _objOrderedAttackId, and it reads and writes shared state
/// on PrototypePhase4Manager.Instance.
/// </summary>
public class PrototypePhase4Strategy : BaseStrategy
{
    //== class variable ==========
    #region class variable

    //== event ==
    public static Action OnEnterPrototypePhase4StrategyEvent;

    #endregion
    //== instance variable ==========
    #region instence variable

    private int _curEnemyIndex;
    /// <summary>
    /// Raised each time DoCallNextOuterEnemyAttack runs and lowered again by UnlockMinLatencyLock
    /// after Minimum_Outer_Attack_Latency seconds.
    /// </summary>
    private bool _minLatencyLock;
    /// <summary>
    /// Read by every tick of the wind-up action built in DoOrderedRegularAttacks; once
    /// StopMultiWindupHandler sets it, the remaining ticks of the group return without winding
    /// anyone up. DoOrderedRegularAttacks clears it when a new group starts.
    /// </summary>
    private bool _lockOrderedRegularWindup;
    /// <summary>
    /// Fetched in OnEnter and used as the source of every music and ambiance event name, so it must
    /// be set before the world switch reads it.
    /// </summary>
    private FMODAudioDescription _usingFMODDesc;
    #endregion

    /// <summary>
    /// Identity key for Timer.Register and Timer.Unregister, so StopOrderedRegularAttacks can
    /// cancel the pending wind-ups of an ordered group in one call.
    /// </summary>
    private object _objOrderedAttackId = new object();    
    /// <summary>
    /// Chooses between the two goodie bag paths in TryCallNextGoodieBag; while true,
    /// DoCallNextGoodieBagV2 runs, which is the path that reschedules the next bag.
    /// </summary>
    private bool _tempUsingGoodieBagV2 = true;

    //== callback function ==========
    #region override
    internal override void OnEnter()
    {
        base.OnEnter();
        // 重置所有物件時間
        Timer.ResetAllTimeScale();
        // Must come before the music switch below, which reads event names from this description.
        _usingFMODDesc = FMODAudioManager.GetDefaultDesc();

        SceneMenuMgr.Instance.NewPositionTest = true;
        // Starting slot of the rotating enemy index used by TryCallNextOuterEnemyAttack and
        // DoCallNextOuterEnemyAttack; those methods clamp it and wrap it before use.
        _curEnemyIndex = 1;
        // Unlocked for the fight; OnExit locks motion input again.
        MotionController.Get().MotionInputLock = false;

        //初始化FMOD事件
        FMODAudioManager.Get().Initial();

        // 音樂
        string foreverBGM = string.Empty;

        // World002 gets its own loop. World003 splits on the stage index plus one: an index of 5
        // gives 6 and picks the early-stage event, while an index of 6 gives 7 and picks the later
        // one. Every other world falls to the canal event.
        switch(StageDataMgr.Instance.GetWorldIDByStageID())
        {
            case "World002":
                foreverBGM = _usingFMODDesc.CoreCombatFMODParams.RedLightMusicEvent;
                break;
            case "World003":
                if(StageDataMgr.Instance.GetCurrentStageIdx() + 1 <= 6)
                    foreverBGM = _usingFMODDesc.CoreCombatFMODParams.MarloEarlyStagesMusicEvent;
                else
                    foreverBGM = _usingFMODDesc.CoreCombatFMODParams.MarloLaterStagesMusicEvent;
                break;
            default:
                foreverBGM = _usingFMODDesc.CoreCombatFMODParams.CanalMusicEvent;
                break;
        }

        FMODAudioManager.Get().PlayLoopSound(foreverBGM);
        
        // The same event is registered as the main fight music after it starts looping.
        FMODAudioManager.Get().SetMainCoreFightMusic(foreverBGM);

        // 設定場景曲度參數
        CurvedWorldParam curvedParam = HamsterdamParameter.Instance.UsingParam.CurvedWorldParams.UniverseFighterStages;
        CurvedWorld_Assistant.SetParams(curvedParam);
        // Provisional value based on Camera.main; it is set again further down once CameraCtrl has
        // initialised its own FOV.
        CurvedWorld_Assistant.SetEagleEyeFOV(Camera.main.fieldOfView + 15f);
        // The base scale comes from the fight parameters, and the multiplier is reset to 1 so no
        // slow motion carries over into the fight.
        Timer.SetBaseTimeScale(HamsterdamParameter.Instance.UsingParam.FightingSceneBaseTimeScale);
        Timer.SetTimeScale(1f);

        // These events are static, so every handler added here has a matching removal in OnExit;
        // without it, an exited strategy would keep receiving the calls.
        PrototypePhase4Manager.CallNextOuterEnemyAttackEvent += TryCallNextOuterEnemyAttack;
        PrototypePhase4Manager.StopWaitingNextEnemyAttackEvent += DoStopWaitingNextEnemyAttack;
        PrototypePhase4Manager.StopMultiWindupEvent += StopMultiWindupHandler;
        PrototypePhase4Manager.FailOnTimeInputAttackEvent += DoFailOnTimeInputAttack;
        TutorialMgr.CallSpecificOuterEnemyAttack += DoCallSpecificOuterEnemyAttack;

        // 初始化
        UIIAPatterns.Get().Initial();
        PlayerCtrlPhase4.Instance.SetParam();
        PlayerCtrlPhase4.Instance.PimmHPCtrl.InitHP();

        // Per-fight tracking state on the shared manager. Booleans go back to their starting value
        // and counters go to zero, so nothing from an earlier fight leaks into this one's results.
        PrototypePhase4Manager.Instance.NeverGetHit = true;
        PrototypePhase4Manager.Instance.PerfectAttackKillCounter = 0;

        // achievement.
        PrototypePhase4Manager.Instance.ChargeAttackCounter = 0;
        PrototypePhase4Manager.Instance.ChargeAttackKillCounter = 0;
        PrototypePhase4Manager.Instance.GoodieBagCounter = 0;

        PrototypePhase4Manager.Instance.NoMissGoodieBag = true;
        PrototypePhase4Manager.Instance.NoMissTIA = true;
        PrototypePhase4Manager.Instance.NoMissAttack = true;
        PrototypePhase4Manager.Instance.NeverGetStatusEffect = true;
        PrototypePhase4Manager.Instance.CompleteTime = 0;
        PrototypePhase4Manager.Instance.KOsCount = 0;
        PrototypePhase4Manager.Instance.KOKilledEnemyCount = 0;
        PrototypePhase4Manager.Instance.KilledEnemyCount = 0;
        PrototypePhase4Manager.Instance.NumberOfPushAndCounters = 0;
        PrototypePhase4Manager.Instance.NumberOfRegularBigHit = 0;
        PrototypePhase4Manager.Instance.NumberOfPerfectBigHit = 0;
        PrototypePhase4Manager.Instance.NumberOfChargesBigHit = 0;
        PrototypePhase4Manager.Instance.NumberOfBreakBlocking = 0;
        PrototypePhase4Manager.Instance.NumberOfDisarmEnemies = 0;
        // new achievement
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

        // The longest chain recorded for the fight starts again from zero.
        ChainMgrPhase4.Instance.MaxChainCount = 0;

        // The KO resource UI may not exist in the scene, so it is guarded before use here and
        // again below.
        if (UIKOResource.Instance != null) {
            UIKOResource.Instance.grp_KOIcon.SetActive(true);
        }

        // 體力槽測試
        if (SceneMenuMgr.Instance.UsingStamina) {
            // Stamina mode swaps the meter and schedules one stamina decay a second later;
            // Test_DecayStamina is scheduled only here and does not reschedule itself.
            UILifeMeter.Instance.SwitchToStaminaMeter();

            this.SetDelayCall(1f, Test_DecayStamina);
        }

        if (UIKOResource.Instance != null) {
            // The KO resource bar's maximum is the execution-resource threshold from the fight
            // parameters.
            UIKOResource.Instance.MaxResourceValue = HamsterdamParameter.Instance.UsingParam.ExecutionResourcesParameter.ExecutionResourcesThreshold;
        }

        // Progression mode equips items, rebuilds the player's material effects by destroying,
        // initialising and starting them in that order, and raises every Begin event. OnExit
        // raises the matching End events and destroys the equipment under the same flag.
        if (SceneMenuMgr.Instance.ProgressPrototype) {
            ItemDataMgr.Instance.InitEquipItem();

            var materialFX = PlayerCtrlPhase4.Instance.AM.GetComponent<MaterialEffects>();
            if(materialFX != null)
            {
                materialFX.DestroyMaterialEffects();
                materialFX.InitialMaterialEffects();
                materialFX.StartMaterialEffects();
            }

            GenericEventManager.Get().BeginLessHitsEexecutionEvents.TryInvoke();
            GenericEventManager.Get().BeginMoreHitMorePowerEexecutionEvents.TryInvoke();
            GenericEventManager.Get().BeginLessHitButWeakExecutionEvents.TryInvoke();
            GenericEventManager.Get().BeginKOsCostMoreEvent.TryInvoke();
            GenericEventManager.Get().BeginWeakKOEvents.TryInvoke();
            GenericEventManager.Get().BeginWeakExecution2EnemiesEvents.TryInvoke();
            GenericEventManager.Get().BeginGiveSeedsEvents.TryInvoke();
            GenericEventManager.Get().BeginRegenHPOverTimeEvents.TryInvoke();
        }

        // The origin is reset before its position is copied to the scene object manager, so scene
        // objects line up with the fresh origin before the core combat process starts.
        LocatorManager.Get().ResetOrigin();
        SceneObjectManager.Get().Initial();

        SceneObjectManager.Get().transform.position = LocatorManager.Get().transform.position;
        
        SceneObjectManager.Get().DoCoreCombatProcess();

        // ambiance
        var stageID = StageDataMgr.Instance.NowStageID;
        // Direct dictionary indexing throws KeyNotFoundException if the current stage has no
        // entry.
        var backgroundID = StageDataMgr.Instance.dic_StageData[stageID].BackgroundID;
        var ambianceBGM = _usingFMODDesc.GetSceneAmbianceEvent(backgroundID);
        FMODAudioManager.Get().PlayLoopSound(ambianceBGM);

        CameraCtrl.Get().SetRootToDefault();
        CameraCtrl.Get().SetNonAnimationCamera(0);

        UILifeMeter.Instance.Init();
        // This runs after the stamina branch above, so the meter ends up in life mode even when
        // stamina mode was selected.
        UILifeMeter.Instance.SwitchToLifeMeter();

        UIChaincount.Instance.ResetChain();

        HamsterdamUGUIManager.Get().EnableInputEffects();
        HamsterdamUGUIManager.Get().EnableTIASwipeEffect();

        UICageKeyCount.Get().Deactive();
        // Mirrors the stage's charge-attack setting. While this flag is true,
        // DoCallNextOuterEnemyAttack draws its waiting time from the PosB range instead of the
        // world range.
        if (StageDataMgr.Instance.GetEnableChargeAttack()) SceneMenuMgr.Instance.TestBlockingState = true; else SceneMenuMgr.Instance.TestBlockingState = false;
        PrototypePhase4Manager.Instance.StartSpawningEnemy();
        

        // 跑步
        CurvedWorld_Assistant.SetPivot(PlayerCtrlPhase4.Instance.transform);

        // With neither an entry nor a countdown pending, the attack timeline starts at once.
        // Otherwise the entry, which takes precedence, or the countdown plays, and
        // OnFighterEntryCompletHandler starts the timeline when the player raises
        // OnFighterEntryComplete.
        if (!GlobalManager.Instance.DoingFighterEntry && !GlobalManager.Instance.DoingFighterCountDown)
            SetDefaultAttackDelayCalls();
        else
            if (GlobalManager.Instance.DoingFighterEntry)
            PlayerCtrlPhase4.Instance.DoFighterEntry();
        else
            PlayerCtrlPhase4.Instance.DoFighterCountDown();

        // Notifies outside listeners that the strategy is set up.
        if (OnEnterPrototypePhase4StrategyEvent != null) {
            OnEnterPrototypePhase4StrategyEvent();
        }

        // A 4:3 resolution gets an extra 10 FOV offset; every other resolution gets 0.
        float fovValue = UIResolutionMgr.Instance.NowResolution != eResolutionType.eRESOLUTION_4X3 ? 0 : 10;
        CameraCtrl.Get().SetOffsetFov(fovValue);
        CameraCtrl.Get().InitialCameraFov();

        // Recomputed from CameraCtrl's FOV now that InitialCameraFov has run, keeping the
        // eagle-eye view 15 wider than the camera.
        CurvedWorld_Assistant.SetEagleEyeFOV(CameraCtrl.Get().MainCameraFov + 15f);

        // Drunk status start and end swap the attack delay calls; see the two drunk handlers.
        PrototypePhase4Manager.PimGetDrunkStatusEvent += PimGetDrunkStatusHandler;
        PrototypePhase4Manager.PimRemoveDrunkStatusEvent += PimRemoveDrunkStatusHandler;

        PlayerCtrlPhase4.Instance.OnFighterEntryComplete += OnFighterEntryCompletHandler;

        if(GlobalManager.Instance.IsConnectXBoxController())
        {
            // Start opens the pause menu only if a controller was connected on entry; OnExit
            // checks the connection again before removing the handler.
            GamepadController.OnPressButtonStart += UIPauseMenu.Instance.OpenPauseMenu;
        }
    }

    internal override void OnExit()
    {
        base.OnExit();

        // The delay calls removed below must cover every method OnEnter, the drunk handlers and
        // the attack flow can schedule. The timer group registered by DoOrderedRegularAttacks is
        // unregistered here too.
        Timer.ResetAllTimeScale();
        // Cancels any wind-ups still queued by DoOrderedRegularAttacks.
        StopOrderedRegularAttacks();
        UIIAPatterns.Get().Destroy();

        FMODAudioManager.Get().StopAllLoopSound();

        // Locks motion input again; OnEnter unlocked it.
        MotionController.Get().MotionInputLock = true;
        this.RemoveDelayCall(AttackInA);
        this.RemoveDelayCall(TryCallNextOuterEnemyAttack);
        this.RemoveDelayCall(Test_DecayStamina);
        this.RemoveDelayCall(TryCallNextGoodieBag);
        this.RemoveDelayCall(TryCallNextProjectileAttack);
        this.RemoveDelayCall(TryCallNextOuterEnemyRegularWindUp);


        // Removes every static subscription made in OnEnter.
        PrototypePhase4Manager.CallNextOuterEnemyAttackEvent -= TryCallNextOuterEnemyAttack;
        PrototypePhase4Manager.StopWaitingNextEnemyAttackEvent -= DoStopWaitingNextEnemyAttack;
        PrototypePhase4Manager.StopMultiWindupEvent -= StopMultiWindupHandler;
        PrototypePhase4Manager.FailOnTimeInputAttackEvent -= DoFailOnTimeInputAttack;
        TutorialMgr.CallSpecificOuterEnemyAttack -= DoCallSpecificOuterEnemyAttack;

        // Raises the End events that pair with the Begin events raised in OnEnter, then destroys
        // the equipment that OnEnter created under the same flag.
        if (SceneMenuMgr.Instance.ProgressPrototype) {
            GenericEventManager.Get().EndLessHitsEexecutionEvents.TryInvoke();
            GenericEventManager.Get().EndMoreHitMorePowerEexecutionEvents.TryInvoke();
            GenericEventManager.Get().EndLessHitButWeakExecutionEvents.TryInvoke();
            GenericEventManager.Get().EndKOsCostMoreEvent.TryInvoke();
            GenericEventManager.Get().EndWeakKOEvents.TryInvoke();
            GenericEventManager.Get().EndWeakExecution2EnemiesEvents.TryInvoke();
            GenericEventManager.Get().EndGiveSeedsEvents.TryInvoke();
            GenericEventManager.Get().EndRegenHPOverTimeEvents.TryInvoke();

            ItemDataMgr.Instance.DestroyEquipItem();
        }

        // The D_1 locator is hidden only when the locator manager has one.
        if (LocatorManager.Get().GetLocator(eLocatorType.D_1) != null) {
            LocatorManager.Get().GetLocator(eLocatorType.D_1).gameObject.SetActive(false);
        }

        if (UIKOResource.Instance != null) {
            UIKOResource.Instance.grp_KOIcon.SetActive(false);
        }

        if (UIExecution.Instance != null) {
            UIExecution.Instance.ExecuBtnOpen(false);
        }

        if (UITutorial.Instance != null) {
            UITutorial.Instance.TutorialMsg(string.Empty);
        }

        // Enemies are cleared before the input effects are switched off.
        PrototypePhase4Manager.Instance.ClearEnemy();

        if (HamsterdamUGUIManager.Get() != null) {
            HamsterdamUGUIManager.Get().DisableInputEffects();
            HamsterdamUGUIManager.Get().DisableTIAInputEffects();
            HamsterdamUGUIManager.Get().DisableTIASwipeEffect();
        }


        if (SceneMenuMgr.Instance.testNewRunner)
        {
            // Counts completed fights for the runner test mode; it grows by one on each exit while
            // the flag is on.
            SceneMenuMgr.Instance.testNewRunner_FightCount++;
        }

        // Removes the drunk-status handlers and the entry-completion handler added in OnEnter.
        PrototypePhase4Manager.PimGetDrunkStatusEvent -= PimGetDrunkStatusHandler;
        PrototypePhase4Manager.PimRemoveDrunkStatusEvent -= PimRemoveDrunkStatusHandler;

        PlayerCtrlPhase4.Instance.OnFighterEntryComplete -= OnFighterEntryCompletHandler;

        // Under the swipe-to-counter test flag, the TIA swipe effect is disabled once more, behind
        // its own null guard.
        if (SceneMenuMgr.Instance.TestUseSwipeToCounter)
        {
            if (HamsterdamUGUIManager.Get() != null)
            {
                HamsterdamUGUIManager.Get().DisableTIASwipeEffect();
            }
        }

        if(GlobalManager.Instance.IsConnectXBoxController())
        {
            GamepadController.OnPressButtonStart -= UIPauseMenu.Instance.OpenPauseMenu;
        }
    }
    #endregion

    //== private function ==========
    #region private function

    private void SetDefaultAttackDelayCalls()
    {
        // Goodie bags run when the test flag or the stage enables them; the first bag waits one
        // repeat latency, and DoCallNextGoodieBagV2 schedules each later one.
        if (SceneMenuMgr.Instance.testGoodieBag || StageDataMgr.Instance.GetEnableGoodieBag())
        {
            var RepeatTimerLatency = HamsterdamParameter.Instance.UsingParam.GoodieBagParameter.GetRepeatTimerLatency();
        
            this.SetDelayCall(RepeatTimerLatency, TryCallNextGoodieBag); // 2018/5/31 - update
        }    

        // The timer start is marked here, before the first projectile try at 3 seconds and the
        // first outer attack call through the manager one second in.
        Timer.SetStartTimer();
        this.SetDelayCall(3, TryCallNextProjectileAttack);
        // 各場景跑步之中，整個自動戰鬥stage的時間軸
        this.SetDelayCall(1f, PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay, 0);

    }

    /// <summary>
    /// Starts the attack timeline only while an entry or countdown is pending, then clears both
    /// flags so a repeated completion event cannot schedule the timeline twice.
    /// </summary>
    private void OnFighterEntryCompletHandler() {
        if (GlobalManager.Instance.DoingFighterEntry || GlobalManager.Instance.DoingFighterCountDown) {
            SetDefaultAttackDelayCalls();
            GlobalManager.Instance.DoingFighterEntry = false;
            GlobalManager.Instance.DoingFighterCountDown = false;
        }
    }

    /// <summary>
    /// A drunk status cancels the normal goodie bag, projectile and outer-attack delay calls. In
    /// their place it schedules a single grouped wind-up wave after CallNextAttackWaveLatency;
    /// within this class only this line schedules TryCallNextOuterEnemyRegularWindUp.
    /// </summary>
    private void PimGetDrunkStatusHandler()
    {
        // remove normal delay calls
        this.RemoveDelayCall(TryCallNextGoodieBag);
        this.RemoveDelayCall(TryCallNextProjectileAttack);
        this.RemoveDelayCall(TryCallNextOuterEnemyAttack);
        this.RemoveDelayCall(PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay);

        // drunk delay calls
        ParameterDescription usingParam = HamsterdamParameter.Instance.UsingParam;
        this.SetDelayCall(usingParam.DrunkStatusParameter.CallNextAttackWaveLatency, TryCallNextOuterEnemyRegularWindUp);
    }

    /// <summary>
    /// Ending the drunk status cancels the pending wave and restores the normal calls, with the
    /// first outer attack at 2 seconds instead of the 1 second used at fight start. It then stops
    /// any wind-up group still queued, and puts every enemy back in place.
    /// </summary>
    private void PimRemoveDrunkStatusHandler()
    {
        // remove drunk delay calls
        this.RemoveDelayCall(TryCallNextOuterEnemyRegularWindUp);

        if (SceneMenuMgr.Instance.testGoodieBag || StageDataMgr.Instance.GetEnableGoodieBag())
        {
            var RepeatTimerLatency = HamsterdamParameter.Instance.UsingParam.GoodieBagParameter.GetRepeatTimerLatency();
            this.SetDelayCall(RepeatTimerLatency, TryCallNextGoodieBag); // 2018/5/31 - update
        }

        this.SetDelayCall(3, TryCallNextProjectileAttack);
        this.SetDelayCall(2f, PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay, 0);

        // 停止所有多個敵人一起sneeze
        StopOrderedRegularAttacks();
        
        // 全部歸位
        var proto = PrototypePhase4Manager.Instance;
        proto.ClearCurrentEnemyInA();
        IList<EnemyCtrlPhase4> enemySet = proto.LstEnemySet;
        // Each enemy loses the hit-and-out flag set by the drunk wave and its telegraph
        // registration. It returns to idle, turns to face and target the player, drops the
        // regular-attack animator bool, and animates back to its origin transform.
        foreach (var enemy in enemySet) 
        {
            enemy.IsHitAndOut = false;
            UITelegraph.UnRegister(enemy);
            enemy.ToIdle();
            enemy.IsInAttackAct = false;
            enemy.FaceTarget(PlayerCtrlPhase4.Instance.gameObject);
            enemy.GetTargetFacing().SetIsTargeting(true);

            var antiStateTransition = enemy.AM.GetComponent<CharacterAnimationStateInfo>();
            antiStateTransition.SetTransitionGoal(enemy.OriginTransform);
            enemy.AM.SetBool(HashIDs.ToRegularAttack, false);
            // Reparenting waits for the transition to finish. The world position is kept, so the
            // enemy does not jump when its parent changes.
            enemy.DoTransition(() =>
            {
                enemy.transform.SetParent(enemy.OriginTransform, true);
            } );
        }
    }

    /// <summary>
    /// Removes DecayRate percent of the player's maximum HP in one step, logs the amount, and
    /// pushes the new HP to the life meter.
    /// </summary>
    private void Test_DecayStamina()
    {
        var parameters = HamsterdamParameter.Instance.UsingParam;
        var hpCtrl = PlayerCtrlPhase4.Instance.PimmHPCtrl;
        var decayByPercent = hpCtrl.MaxHP * (parameters.BattleStaminaParams.DecayRate / 100);
        hpCtrl.ReduceHP(decayByPercent);
        Debug.Log(decayByPercent);

        UILifeMeter.Instance.SetPimmHP(hpCtrl.NowHP);
    }

    /// <summary>
    /// 用於[注意!]第一擊延遲後發
    /// </summary>
    private void AttackInA()
    {
        // Does nothing once the game has ended; otherwise an enemy in A that is still alive starts
        // a regular wind-up.
        if (PrototypePhase4Manager.Instance.IsGameEnd)
            return;

        var proto = PrototypePhase4Manager.Instance;

        if (proto.CurrentEnemyInA != null && !proto.CurrentEnemyInA.IsDead) {
            proto.CurrentEnemyInA.RegularWindUp();
        }
    }

    /// <summary>
    /// Raised by the manager to stop a wind-up group partway. The lock makes the remaining Timer
    /// ticks return early, and slow motion owned by this strategy is turned off.
    /// </summary>
    private void StopMultiWindupHandler() {
        _lockOrderedRegularWindup = true;
        PrototypePhase4Manager.Instance.DisableSlowMotion(this);
    }

    /// <summary>
    /// Cancels the pending A-attack calls and the next outer-attack try. The outer-attack chain
    /// then stays idle until TryCallNextOuterEnemyAttack is called again, for example through
    /// CallNextOuterEnemyAttackEvent.
    /// </summary>
    public virtual void DoStopWaitingNextEnemyAttack() {
        this.RemoveDelayCall(AttackInA);
        this.RemoveDelayCall(ChkAtkInA);
        this.RemoveDelayCall(TryCallNextOuterEnemyAttack);
    }

    /// <summary>
    /// 設定依序停止時間的技能, 呼叫技能後自己決定收手時間
    /// </summary>
    /// <param name="enemies"></param>
    /// <param name="count"></param>
    /// <param name="delayTime"></param>
    private void DoOrderedRegularAttacks(IList<EnemyCtrlPhase4> enemies, int count, float delayTime, bool isHitAndOut = false) {
        // An empty list or a list shorter than count starts nothing. A call that passes resets the
        // lock and the manager's throw and hit counters, and sets TotalThrowEnemy to count.
        if (enemies.Count == 0)
            return;

        if (enemies.Count < count)
            return;

        _lockOrderedRegularWindup = false;
        PrototypePhase4Manager.Instance.AccuThrowEnemy = 0;
        PrototypePhase4Manager.Instance.AccuHitPimmEnemy = 0;
        PrototypePhase4Manager.Instance.TotalThrowEnemy = count;

        int currentIdx = 0;
        // The closure keeps currentIdx between calls, so each call winds up the next enemy in list
        // order. For count 3 and a delay of 0.4, enemy 0 goes at once, enemy 1 after 0.4 and enemy
        // 2 after 0.8; the third call reaches count and restarts slow motion.
        Action callAttackAction = () => {
            if (_lockOrderedRegularWindup)
                return;

            // The index guard keeps a tick from reading past the list if more calls arrive than
            // there are enemies.
            if (currentIdx < enemies.Count) {
                enemies[currentIdx].IsHitAndOut = isHitAndOut;
                enemies[currentIdx].RegularWindUp();
            }
            currentIdx++;

            if (currentIdx >= count) {
                // A single-enemy attack reaches count on its first call and returns here, so a
                // lone wind-up never triggers slow motion.
                if (currentIdx == 1)
                    return;

                // Any slow motion this strategy owns is stopped first, then a custom one starts
                // with the SlowdownParameters scale, duration and start delay.
                PrototypePhase4Manager.Instance.DisableSlowMotion(this);

                var parameters = HamsterdamParameter.Instance.UsingParam.SlowdownParameters;
                PrototypePhase4Manager.Instance.EnableCustomSlowMotion(this, parameters.TimeScale, parameters.Duration, parameters.StartDelay);
            }
        };
        // The first wind-up runs at once; only the rest are timed.
        callAttackAction();

        // 設定只有剩一個敵人，就不做預約攻擊的時間軸
        if (count - 1 == 0)
            return;

        // The remaining count - 1 calls go to Timer under _objOrderedAttackId with delayTime
        // between them, which lets StopOrderedRegularAttacks cancel them together.
        Timer.Register(_objOrderedAttackId, delayTime, callAttackAction, count - 1);
    }

    /// <summary>
    /// Cancels whatever part of the ordered wind-up group has not fired yet.
    /// </summary>
    private void StopOrderedRegularAttacks()
    {   
        Timer.Unregister(_objOrderedAttackId);
    }

    /// <summary>
    /// Time input failure flow. this the delay call that waits for the player to counter an attack. 
    /// If the player fails to counter, this is called.
    /// </summary>
    public void DoFailOnTimeInputAttack()
    {      
    }

    /// <summary>
    /// Global gate checked by every attack try. It fails when the game has ended, when the manager
    /// says not to call now, when there are no outer enemies or no enemies, or when the tutorial
    /// locks attacks; every failure except the tutorial lock leaves a label on the debug timeline.
    /// When this returns false, TryCallNextOuterEnemyAttack exits before rescheduling itself.
    /// </summary>
    private bool PreCheckIsAbleToCallNextAttack()
    {

        if (PrototypePhase4Manager.Instance.IsGameEnd) {
            var debugStr = "IsGameEnd == true";
            DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(25).SetBGColor(Color.green);
            return false;
        }

        if (PrototypePhase4Manager.Instance.DontCallNextEnemyAttackNow) {
            var debugStr = "DontCallNextEnemyAttackNow == true";
            DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(25).SetBGColor(Color.green);
            return false;
        }

        var proc = PrototypePhase4Manager.Instance;
        if (proc.GetOuterEnemies().Count == 0) {
            var debugStr = "There is no outer enemies.";
            DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(25).SetBGColor(Color.green);
            return false;
        }

        if (proc.LstEnemySet.Count <= 0) {
            var debugStr = "There is no enemies.";
            DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(25).SetBGColor(Color.green);
            return false;
        }

        if (TutorialMgr.Instance.LockNextEnemyAttack)
            return false;

        return true;
    }

    /// <summary>
    /// Per-moment gate. It fails while an enemy runs a special attack, a pattern runs, an attack
    /// from B is held after a TIA, or the player waits for a perfect-TIA execution. It also fails
    /// while the player is in a counter, parry or execution state, or while the enemies involved
    /// are not settled.
    /// </summary>
    private bool PostCheckIsAbleToCallNextAttack() {
      if (PrototypePhase4Manager.Instance.SpeciakAttackEnemy != null)
      {
        var debugStr = PrototypePhase4Manager.Instance.SpeciakAttackEnemy.name + " is doing a special attack";
        DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(25).SetBGColor(Color.HSVToRGB(24, 100, 84));
        return false;
      }

      if (UIIAPatterns.Get().HasPatternRunning())
      {
        var debugStr = "HasPatternRunning " + UIIAPatterns.Get().HasPatternRunning();
        DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(25).SetBGColor(Color.green);
        return false;
      }

      if (PrototypePhase4Manager.Instance.DelayAttackFromBafterTIA)
        return false;

      if (PlayerCtrlPhase4.Instance.WaitingForExecutionByPerfectTIA)
        return false;

      if (PlayerCtrlPhase4.Instance.IsInState<PimDodgeAndCounter>()
                    || PlayerCtrlPhase4.Instance.IsInState<PimPushAndCounter>()
                    || PlayerCtrlPhase4.Instance.IsInState<PimExecution>()
                    || PlayerCtrlPhase4.Instance.IsInState<PimParryA>()
                    || PlayerCtrlPhase4.Instance.IsInState<PimParryB>()
                    || PlayerCtrlPhase4.Instance.IsInState<PimParryB_Retreat>()) {
        var debugStr = "PimDodgeAndCounter == true || PimPushAndCounter == true || PimExecution == true";
        DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(25).SetBGColor(Color.green);
        return false;
      }

      if (PlayerCtrlPhase4.Instance.IsInState<PimPushAndCounterInA>())
      {
        var debugStr = "PimPushAndCounterInA == true";
        DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(25).SetBGColor(Color.green);
        return false;
      }

      PrototypePhase4Manager protoMgr = PrototypePhase4Manager.Instance;
      IList<EnemyCtrlPhase4> enemies = protoMgr.GetOuterEnemies();
      // Every outer enemy must sit in IDLE_B with no animation transition running; one enemy still
      // moving blocks the attack.
      foreach (var enemy in enemies) {
        if (!enemy.IsInAnimationState(eAnimationStateHashType.ENEMY_IDLE_B) || enemy.IsInAnimationTransition()) {
          var debugStr = "A outer enemy is not in IDLE_B or is InAnimTransition.";
          DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(25).SetBGColor(Color.green);
          return false;
        }
      }
      // The current target blocks a new attack while it is attacking or being parried.
      if (PrototypePhase4Manager.Instance.CurrentTargetEnemy != null) {
        if (PrototypePhase4Manager.Instance.CurrentTargetEnemy.IsInAttackAct) {
          var debugStr = "CurrentEnemyInA.IsInAttackAct delay";
          DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(25).SetBGColor(Color.green);
          return false;
        }
        if (PrototypePhase4Manager.Instance.CurrentTargetEnemy.IsPimmParryMe) {
          var debugStr = "CurrentEnemyInA.IsPimmParryMe delay";
          DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(25).SetBGColor(Color.green);
          return false;
        }
      }
      // An enemy in A is checked only while alive; its dizzy or idle animator bools hold the next
      // attack back.
      if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null && !PrototypePhase4Manager.Instance.CurrentEnemyInA.IsDead) {
        if (PrototypePhase4Manager.Instance.CurrentEnemyInA.AM.GetBool(HashIDs.ToDizzyState)) {
          var debugStr = "CurrentEnemyInA is Dizzy delay";
          DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(25).SetBGColor(Color.green);
          return false;
        }

        if (PrototypePhase4Manager.Instance.CurrentEnemyInA.AM.GetBool(HashIDs.ToIdleState)) {
          var debugStr = "CurrentEnemyInA is idle in A delay";
          DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(25).SetBGColor(Color.green);
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Drunk wave. It passes only the global gate, sends any enemy in A back to B, and collects the
    /// outer enemies not already attacking. It shuffles them and winds up a random group of them as
    /// hit-and-out attacks spaced by MultiWindUpGap.
    /// </summary>
    private void TryCallNextOuterEnemyRegularWindUp()
    {
        if (!PreCheckIsAbleToCallNextAttack())
            return;

        if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null)
        {
            PrototypePhase4Manager.Instance.CurrentEnemyInA.ToIdle();
            PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
        }

        var protoMgr = PrototypePhase4Manager.Instance;
        ParameterDescription usingParam = HamsterdamParameter.Instance.UsingParam;

        IList<EnemyCtrlPhase4> enemies = protoMgr.GetOuterEnemies();
        IList<EnemyCtrlPhase4> notInAttackActEnemies = new List<EnemyCtrlPhase4>();
        foreach(var enemy in enemies) {
            if (enemy.IsInAttackAct)
                continue;
            notInAttackActEnemies.Add(enemy);
        }

        notInAttackActEnemies.Shuffle();
        // count is capped at MultiWindUpCount and is passed as the group size; an empty list
        // starts nothing.
        int count = (notInAttackActEnemies.Count < usingParam.DrunkStatusParameter.MultiWindUpCount) ? notInAttackActEnemies.Count : usingParam.DrunkStatusParameter.MultiWindUpCount;
        // For example, 4 free enemies and a MultiWindUpCount of 3 give a group of 3; with no free
        // enemies nothing starts.
        if (count == 0)
            return;

        DoOrderedRegularAttacks(notInAttackActEnemies, count, usingParam.DrunkStatusParameter.MultiWindUpGap, true);
    }

    /// <summary>
    /// If either check fails, the method returns without scheduling another bag, so the repeat
    /// chain stops until the drunk-status end handler starts it again.
    /// </summary>
    private void TryCallNextGoodieBag()
    {
        if (!PreCheckIsAbleToCallNextAttack())
            return;

        // make sure no special attacke is running.
        if (UIIAPatterns.Get().HasPatternRunning()) {
            var debugStr = "HasPatternRunning " + UIIAPatterns.Get().HasPatternRunning();
            DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(25).SetBGColor(Color.green);
            return;
        }

        if (!_tempUsingGoodieBagV2)
        {
            // 禮物袋使用 DoCallNextGoodieBag
            DoCallNextGoodieBag(); // 2018/5/31 - update
        }        
        else
        {
            // 禮物袋使用 DoCallNextGoodieBag
            DoCallNextGoodieBagV2(); // 2018/5/31 - update
        }      
    }

    /// <summary>
    /// 執行道具袋
    /// </summary>
    private void DoCallNextGoodieBag()
    {
        // Starts one bag through the manager's first version; this path schedules no follow-up
        // bag.
        PrototypePhase4Manager.Instance.DoGoodieBag(); // 2018/5/31 - update
    }

    /// <summary>
    /// 執行道具袋
    /// </summary>
    private void DoCallNextGoodieBagV2()
    {
        // After the bag starts, any pending try is removed before a new one is set, so this method
        // leaves at most one TryCallNextGoodieBag pending from itself.
        PrototypePhase4Manager.Instance.DoGoodieBagV2(); // 2018/5/31 - update

        // re-launch next goodie bag anim in given time
        var RepeatTimerLatency = HamsterdamParameter.Instance.UsingParam.GoodieBagParameter.GetRepeatTimerLatency();
        this.RemoveDelayCall(TryCallNextGoodieBag);
        this.SetDelayCall(RepeatTimerLatency, TryCallNextGoodieBag); // 2018/5/31 - update
    }

    /// <summary>
    /// Scheduled 3 seconds after the timeline starts, and again when a drunk status ends; it does
    /// not reschedule itself. It runs only if both gates pass and a roll of Random.value, which
    /// lies in 0 to 1 inclusive, is at most the battle's ProjectileProbability. For example, a
    /// probability of 0.3 throws on a roll of 0.25 and does nothing on 0.4.
    /// </summary>
    private void TryCallNextProjectileAttack()
    {
        if (!PreCheckIsAbleToCallNextAttack())
            return;

        if (!PostCheckIsAbleToCallNextAttack())
            return;

        var stageId = StageDataMgr.Instance.NowStageID;
        var stageData = StageDataMgr.Instance.dic_StageData[stageId];
        var battleData = StageDataMgr.Instance.dic_BattleData[stageData.UsingID];
        float projectileProbabaility = battleData.ProjectileProbability;
        
        if (UnityEngine.Random.value <= projectileProbabaility) {
         
            // Throwing also schedules the next outer-attack try.
            DoCallProjectileAttack_Version2();
            // With an enemy in A, listeners of ThrowProjectileAttackEvent handle the rest. Without
            // one, an attack is picked for the enemy at the rotating index in the same way as in
            // DoCallNextOuterEnemyAttack.
            if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null) {
                if (PrototypePhase4Manager.ThrowProjectileAttackEvent != null) {
                    PrototypePhase4Manager.ThrowProjectileAttackEvent();
                }
            } else {
                var protoMgr = PrototypePhase4Manager.Instance;
                IList<EnemyCtrlPhase4> enemies = protoMgr.GetOuterEnemies();
                // The rotating index is clamped back to 0 first, as in TryCallNextOuterEnemyAttack.
                _curEnemyIndex = (_curEnemyIndex >= protoMgr.LstEnemySet.Count) ? 0 : _curEnemyIndex;
                EnemyCtrlPhase4 nextEnemy = protoMgr.LstEnemySet[_curEnemyIndex];
                EnemyData enemyData = EnemyDataMgr.Instance.dic_EnemyData[nextEnemy.EnemyID];

                // Regular attack probability
                float regularAtkProb = enemyData.RegularAtkProbability;
                float multiRegularAtkProb = enemyData.MultiRegularAtkProbability;
                EnemyAttackType decision = ManagerUtils.RandomDecide(regularAtkProb, multiRegularAtkProb);

                // 無視設定檔，剩一個敵人就進行單挑
                decision = (enemies.Count < HamsterdamDefine.MULTI_ENEMY_COUNT) ? EnemyAttackType.REGULAR_ATTACK : decision;

                // 一般攻擊
                if (decision == EnemyAttackType.REGULAR_ATTACK)
                {
                    // Queued actions are dropped before the single wind-up, and the wound-up
                    // enemies are recorded as the manager's current wind-ups in B.
                    ActionQueueManager.Get().DropAllActions();
                    IList<EnemyCtrlPhase4> enemyWindup = GetOuterWinupUpEnemies(1);
                    DoOrderedRegularAttacks(enemyWindup, enemyWindup.Count, 0);

                    protoMgr.CurrentWindUpInBEnemies.Clear();
                    for (int i = 0; i < enemyWindup.Count; i++) {
                        protoMgr.CurrentWindUpInBEnemies.Add(enemyWindup[i]);
                    }
                }
                // 多敵人攻擊
                else
                {
                    ParameterDescription usingParam = HamsterdamParameter.Instance.UsingParam;
                    MultiAttacks enemyRegularAttacks = usingParam.GetUsingEnemyRegularAttacks();
                    // Sets are walked from the largest enemy count down on a running probability
                    // sum, as in DoCallNextOuterEnemyAttack; sets too large for the outer enemies
                    // still add their probability.
                    IList<MultiAttackParameters> attackSets2 = enemyRegularAttacks.AttackSets.OrderByDescending(set => set.EnemiesCount).ToList();
                    float randAttack = UnityEngine.Random.Range(0f, enemyRegularAttacks.GetTotalProbability());
                    float accuProb = 0f;
                    foreach (var set in attackSets2)
                    {
                        accuProb += set.Probability;
                        if (set.EnemiesCount > enemies.Count)
                            continue;

                        if (randAttack > accuProb)
                            continue;

                        // execute this set 
                        ActionQueueManager.Get().DropAllActions();
                        IList<EnemyCtrlPhase4> enemyWindup = GetOuterWinupUpEnemies(set.EnemiesCount);
                        DoOrderedRegularAttacks(enemyWindup, enemyWindup.Count, set.GapDuration);

                        protoMgr.CurrentWindUpInBEnemies.Clear();
                        for (int i = 0; i < enemyWindup.Count; i++) {
                            protoMgr.CurrentWindUpInBEnemies.Add(enemyWindup[i]);
                        }

                        // The next try waits OverallAtkFrequency_Max plus the whole group's
                        // spread; for example, a maximum of 4 and a 3-enemy set with a gap of 0.5
                        // give 4 + 3 × 0.5 = 5.5 seconds.
                        float multiattackFrequency = usingParam.OverallAtkFrequency_Max;
                        multiattackFrequency += set.EnemiesCount * set.GapDuration;

                        this.SetDelayCall(multiattackFrequency, TryCallNextOuterEnemyAttack, 0);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 攻擊Ａ的遞補邏輯，若Ａ的敵人死亡，其它敵人會嘗試補上Ａ實施攻擊邏輯
    /// </summary>
    public void TryCallNextOuterEnemyAttack() {

        // Cancels the manager's pending time-input failure call before anything else. It then
        // checks the global gate; when the gate fails, the method returns before the reschedule
        // below, ending the chain.
        PrototypePhase4Manager.Instance.RemoveDelayCallFailOnTimeInputAttack();

        if (!PreCheckIsAbleToCallNextAttack())
            return;

        // 獨特：這邊設定時間軸自動打下一隻
        ParameterDescription usingParam = HamsterdamParameter.Instance.UsingParam;
        float waitingTime;
        var worldId = StageDataMgr.Instance.GetWorldIDByStageID();
        ProgressionFighterStructure worldData = usingParam.GetFighterParameterByWorldID(worldId);
        // The base wait is a random value in the current world's attack-frequency range. Some
        // stage IDs then override it: StageTut1-1_3 uses a fixed 5, IDs starting with StageTut1-3
        // and StageF102 double it, and StageF104 multiplies it by 1.5. For example, a roll of 3 in
        // StageF104 becomes 4.5.
        waitingTime = UnityEngine.Random.Range(worldData.OverallAtkFrequency_Min, worldData.OverallAtkFrequency_Max);

        waitingTime = StageDataMgr.Instance.NowStageID == "StageTut1-1_3" ? 5 : waitingTime;
        waitingTime = StageDataMgr.Instance.NowStageID.StartsWith("StageTut1-3") ? waitingTime*2 : waitingTime;
        waitingTime = StageDataMgr.Instance.NowStageID == "StageF102" ? waitingTime*2 : waitingTime;
        waitingTime = StageDataMgr.Instance.NowStageID == "StageF104" ? waitingTime*1.5f : waitingTime;

        // The next try is scheduled before the per-moment gate, so the chain keeps going even when
        // this attempt is blocked.
        this.SetDelayCall(waitingTime, TryCallNextOuterEnemyAttack, 0);

        // 攻擊受限或有特殊攻撃星等，就做遞延式調整
        if (!PostCheckIsAbleToCallNextAttack())
        {
            // A blocked attempt also asks for a quick retry half a second later.
            this.SetDelayCall(0.5f, TryCallNextOuterEnemyAttack, 0);
            return;
        }

        var protoMgr = PrototypePhase4Manager.Instance;
        // Clamps the rotating index into the list. If that enemy is not in the Outer locator
        // state, the index moves one step forward, wrapping to 0; only one step is taken.
        _curEnemyIndex = (_curEnemyIndex >= protoMgr.LstEnemySet.Count) ? 0 : _curEnemyIndex;

        if (protoMgr.LstEnemySet[_curEnemyIndex].NowLocatorState != eEnemyLocatorStatePh4.Outer)
        {
            _curEnemyIndex = (_curEnemyIndex + 1 >= protoMgr.LstEnemySet.Count) ? 0 : _curEnemyIndex + 1;
        }

        var stageId = StageDataMgr.Instance.NowStageID;
        var stageData = StageDataMgr.Instance.dic_StageData[stageId];
        var battleData = StageDataMgr.Instance.dic_BattleData[stageData.UsingID];
        float projectileProbabaility = battleData.ProjectileProbability;

        DoCallNextOuterEnemyAttack();
    }

    /// <summary>
    /// Throws a projectile through the manager, then schedules the next outer-attack try after a
    /// random wait in the global OverallAtkFrequency range, not the per-world range.
    /// </summary>
    private void DoCallProjectileAttack_Version2() {

        PrototypePhase4Manager.Instance.DoProjectileAttack();
        ParameterDescription usingParam = HamsterdamParameter.Instance.UsingParam;
        float waitingTime = UnityEngine.Random.Range(usingParam.OverallAtkFrequency_Min, usingParam.OverallAtkFrequency_Max);
        this.SetDelayCall(waitingTime, TryCallNextOuterEnemyAttack, 0);
    }

    /// <summary>
    /// Requires an active object named ProjectileThrower that carries EnemyCtrlPhase4;
    /// GameObject.Find returns null otherwise, and the GetComponent call on it then throws. After
    /// the throw, the next outer-attack try uses the per-world range.
    /// </summary>
    private void DoCallProjectileAttack()
    {
        UIExecution.Instance.DisableDragExecuBtn();

        var thrower = GameObject.Find("ProjectileThrower").GetComponent<EnemyCtrlPhase4>();
        thrower.ProjectileFromD();

        ParameterDescription usingParam = HamsterdamParameter.Instance.UsingParam;
        float waitingTime;
        var worldId = StageDataMgr.Instance.GetWorldIDByStageID();
        ProgressionFighterStructure worldData = usingParam.GetFighterParameterByWorldID(worldId);
        waitingTime = UnityEngine.Random.Range(worldData.OverallAtkFrequency_Min, worldData.OverallAtkFrequency_Max);

        this.SetDelayCall(waitingTime, TryCallNextOuterEnemyAttack, 0);
    }

    override public void Update()
    {
        base.Update();
        // The debug keys work only while the keyboard test switch is on. GetKey is true on every
        // frame a key is held, so each action repeats for as long as its key stays down.
        if (!SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION)
            return;

        if (UnityEngine.Input.GetKey(KeyCode.F1))
        {
            // F1 poisons the player, F2 sets every HPCtrl in the scene to 1 HP, F3 delays the A
            // attack of every enemy, F4 puts every enemy into blocking, and Q re-arms the enemy in
            // A.
            PlayerCtrlPhase4.Instance.GetPoison(eDebuffType.DOT, 50, 100);
        }
        if (UnityEngine.Input.GetKey(KeyCode.F2))
        {
            var arrHp = GameObject.FindObjectsOfType<HPCtrl>();
            arrHp.ForEach(hp => hp.SetNowHP(1));
        }
        if (UnityEngine.Input.GetKey(KeyCode.F3))
        {
            var arrHp = GameObject.FindObjectsOfType<EnemyCtrlPhase4>();
            arrHp.ForEach(enemy => enemy.delayAttackInA());
        }
        if (UnityEngine.Input.GetKey(KeyCode.F4))
        {
            var arrHp = GameObject.FindObjectsOfType<EnemyCtrlPhase4>();
            arrHp.ForEach(enemy => enemy.EnterBlockingState());
        }
        if (UnityEngine.Input.GetKey(KeyCode.Q))
        {
            var proto = PrototypePhase4Manager.Instance;
            if (proto.CurrentEnemyInA != null) {
                proto.CurrentEnemyInA.ReArm();
            }
        }       
    }

    /// <summary>
    /// Tutorial entry point that skips both gates and calls the attack step directly. An index past
    /// the end is clamped to the last enemy: with 3 enemies, 5 becomes 2, and an empty list gives
    /// -1.
    /// </summary>
    private void DoCallSpecificOuterEnemyAttack(int idx)
    {
        if (idx >= PrototypePhase4Manager.Instance.LstEnemySet.Count)
            idx = PrototypePhase4Manager.Instance.LstEnemySet.Count - 1;

        TutorialMgr.Instance.SpecificNextEnemyAttackIdx = idx;
        DoCallNextOuterEnemyAttack();
    }

    /// <summary>
    /// One attack step. It clears the parry list, raises the minimum-latency lock, picks the acting
    /// enemy, and rolls regular, multi or special from that enemy's data. It starts the chosen
    /// attack, then schedules the next TryCallNextOuterEnemyAttack and advances the rotating index.
    /// </summary>
    private void DoCallNextOuterEnemyAttack() {

        var protoMgr = PrototypePhase4Manager.Instance;
        ParameterDescription usingParam = HamsterdamParameter.Instance.UsingParam;

        PrototypePhase4Manager.Instance.ClearParryEnemyList();

        _minLatencyLock = true;
        this.SetDelayCall(usingParam.Minimum_Outer_Attack_Latency, UnlockMinLatencyLock, 0);

        // While the tutorial's index is 0 or more, it replaces the rotating index; this method
        // never resets it, so the override stays in effect each step until the tutorial changes
        // it.
        if (TutorialMgr.Instance.SpecificNextEnemyAttackIdx >= 0)
        {
            _curEnemyIndex = TutorialMgr.Instance.SpecificNextEnemyAttackIdx;
        }
        EnemyData enemyData = EnemyDataMgr.Instance.dic_EnemyData[protoMgr.LstEnemySet[_curEnemyIndex].EnemyID];

        float regularProb = enemyData.RegularAtkProbability;
        float multiRegularProb = enemyData.MultiRegularAtkProbability;
        float specialProb = enemyData.SpecialAtkProbability;
        // A SCARED player adds 0.5 to the special-attack weight before the roll.
        if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.SCARED))
            specialProb += 0.5f;

        // flows of different attack.
        EnemyAttackType decision = ManagerUtils.RandomDecide(regularProb, multiRegularProb, specialProb);

        PrototypePhase4Manager.Instance.DelayAttackFromBafterTIA = false;
        // A multi result needs at least MULTI_ENEMY_COUNT outer enemies; with fewer, it falls back
        // to a regular attack.
        if (decision == EnemyAttackType.MULTI_ATTACK)
        {
            IList<EnemyCtrlPhase4> enemies = protoMgr.GetOuterEnemies();
            if (enemies.Count < HamsterdamDefine.MULTI_ENEMY_COUNT)
                decision = EnemyAttackType.REGULAR_ATTACK;
        }

        if (decision == EnemyAttackType.SPECIAL_ATTACK)
        {
            EnemyCtrlPhase4 enemy = protoMgr.LstEnemySet[_curEnemyIndex];
            // An enemy in InnerIdle gets no special attack, and the step then starts no attack at
            // all. The special attacker is registered with the manager before any wind-up starts.
            if (!enemy.IsInState<InnerIdle>())
            {
                PrototypePhase4Manager.Instance.SetSpecialAttackEnemy(enemy); // Need this for camera and slow mahotion.
                
                if (SceneMenuMgr.Instance.TestFocusPCOnArmorEnemy)
                {
                    enemy.SpecialAttackWindup();
                }
                else if (EnemyDataMgr.Instance.dic_EnemyData[enemy.EnemyID].Weapon != eWeaponType.NONE
                && enemy.ArmedState > 0
                && enemy.CurrentLevel > 0)
                {
                    enemy.TimedInputAttack();
                }
                else
                {
                    enemy.SpecialAttackWindup();
                }

                string debugStr = "SpecialAttack in DoCallNextOuterEnemyAttack";
                DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(50).SetBGColor(Color.black);
            }
        }
        else if (decision == EnemyAttackType.REGULAR_ATTACK)
        {
            ActionQueueManager.Get().DropAllActions();
            IList<EnemyCtrlPhase4> enemyWindup = GetOuterWinupUpEnemies(1);
            // A tutorial index replaces the picked B1/B3 enemy with the enemy at that index.
            if (TutorialMgr.Instance.SpecificNextEnemyAttackIdx >= 0)
            {
                enemyWindup.Clear();
                enemyWindup.Add(PrototypePhase4Manager.Instance.LstEnemySet[TutorialMgr.Instance.SpecificNextEnemyAttackIdx]);
            }
            DoOrderedRegularAttacks(enemyWindup, enemyWindup.Count, 0);

            protoMgr.CurrentWindUpInBEnemies.Clear();
            for (int i = 0; i < enemyWindup.Count; i++) {
                PrototypePhase4Manager.Instance.CurrentWindUpInBEnemies.Add(enemyWindup[i]);
            }
            
            var stageId = StageDataMgr.Instance.NowStageID;
            var stageData = StageDataMgr.Instance.dic_StageData[stageId];
            var battleData = StageDataMgr.Instance.dic_BattleData[stageData.UsingID];
            float projectileProbabaility = battleData.ProjectileProbability;

            // Regular and multi attacks each have their own projectile roll against the battle's
            // ProjectileProbability; a hit throws and schedules another outer-attack try.
            if (UnityEngine.Random.value <= projectileProbabaility) {

                DoCallProjectileAttack_Version2();
            }
        }
        else if (decision == EnemyAttackType.MULTI_ATTACK)
        {
            IList<EnemyCtrlPhase4> enemies = protoMgr.GetOuterEnemies();
            MultiAttacks enemyRegularAttacks = usingParam.GetUsingEnemyRegularAttacks();

            var stageId = StageDataMgr.Instance.NowStageID;
            var stageData = StageDataMgr.Instance.dic_StageData[stageId];
            var battleData = StageDataMgr.Instance.dic_BattleData[stageData.UsingID];
            float projectileProbabaility = battleData.ProjectileProbability;

            if (UnityEngine.Random.value <= projectileProbabaility) {

                DoCallProjectileAttack_Version2();
            }

            BlackCornerEffect.Show();
            
            IList<MultiAttackParameters> attackSets = enemyRegularAttacks.AttackSets.OrderByDescending(set => set.EnemiesCount).ToList();
            float randAttack = UnityEngine.Random.Range(0, enemyRegularAttacks.GetTotalProbability());
            float tempProb = 0.0f;
            // The sets are tried from the largest enemy count down, adding each probability to a
            // running sum. A set is used only if enough outer enemies exist and the roll falls at
            // or below the sum. For example, with probabilities 0.2 and 0.8 and a roll of 0.5, the
            // first set is skipped and the second runs. Sets that are too large still add their
            // probability, so a high roll can match nothing. The loop stops after the first
            // matching set.
            foreach (var set in attackSets)
            {
                tempProb += set.Probability;
                if (set.EnemiesCount > enemies.Count)
                    continue;

                if (randAttack > tempProb)
                    continue;

                // execute this set 
                ActionQueueManager.Get().DropAllActions();
                IList<EnemyCtrlPhase4> enemiesWindup = GetOuterWinupUpEnemies(set.EnemiesCount);
                DoOrderedRegularAttacks(enemiesWindup, enemiesWindup.Count, set.GapDuration);

                protoMgr.CurrentWindUpInBEnemies.Clear();
                for (int i = 0; i < enemiesWindup.Count; i++) {
                    PrototypePhase4Manager.Instance.CurrentWindUpInBEnemies.Add(enemiesWindup[i]);
                }

                string debugStr = "RegularAttack in DoCallNextOuterEnemyAttack, enemiesCount: " + set.EnemiesCount + ", gap: " + set.GapDuration;
                DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(50).SetBGColor(Color.blue);
                break;
            }
        }
        else
        {
            Debug.LogError("DoCallNextOuterEnemyAttack: there is a strange probably here.");
            string debugStr = "DoCallNextOuterEnemyAttack: there is a strange probably here.";
            DebugTimeLinePanel.Get().CreateLabel(debugStr, 0).SetWidth(50).SetBGColor(Color.red);
        }  
        
        float waitingTime;
        var worldId = StageDataMgr.Instance.GetWorldIDByStageID();
        ProgressionFighterStructure worldData = usingParam.GetFighterParameterByWorldID(worldId);
        waitingTime = UnityEngine.Random.Range(worldData.OverallAtkFrequency_Min, worldData.OverallAtkFrequency_Max);

        waitingTime = StageDataMgr.Instance.NowStageID == "StageTut1-1_3" ? 5 : waitingTime;
        waitingTime = StageDataMgr.Instance.NowStageID.StartsWith("StageTut1-3") ? waitingTime*2 : waitingTime;
        waitingTime = StageDataMgr.Instance.NowStageID == "StageF102" ? waitingTime*2 : waitingTime;
        waitingTime = StageDataMgr.Instance.NowStageID == "StageF104" ? waitingTime*1.5f : waitingTime;
        // Under the blocking test flag, the whole wait above is replaced by a roll in the PosB
        // enemy range, stage overrides included.
        waitingTime = SceneMenuMgr.Instance.TestBlockingState ? UnityEngine.Random.Range(usingParam.PosB_Enemy_AtkFrequency_Min, usingParam.PosB_Enemy_AtkFrequency_Max) : waitingTime;

        this.SetDelayCall(waitingTime, TryCallNextOuterEnemyAttack, 0);

        // The index wraps at 3 rather than at the enemy count: 0, 1, 2, then back to 0.
        _curEnemyIndex = (_curEnemyIndex + 1 >= 3) ? 0 : _curEnemyIndex + 1;
        // The wait is rounded to two decimals, so 3.14159 becomes 3.14. This happens after
        // scheduling, so only the debug label sees the rounded value.
        waitingTime = Mathf.Round(waitingTime * 100) / 100;
        var debugStr2 = "DoCallNextOuterEnemyAttack by WaitingTime: " + waitingTime + ", RangeOf(OverallAtkFrequency_Min(" + usingParam.OverallAtkFrequency_Min + "), OverallAtkFrequency_Max(" + usingParam.OverallAtkFrequency_Max + "))";
        DebugTimeLinePanel.Get().CreateLabel(debugStr2, waitingTime).SetWidth(50);
    }

  /// <summary>
  /// Scheduled by DoCallNextOuterEnemyAttack to lower the minimum-latency lock after
  /// Minimum_Outer_Attack_Latency seconds.
  /// </summary>
  private void UnlockMinLatencyLock()
  {
    _minLatencyLock = false;
  }

  /// <summary>
  /// Gathers up to count outer enemies whose origin is the B_1 or B_3 locator, in the order
  /// GetOuterEnemies gives. Because the size check follows each add, a count of 0 or less returns
  /// an empty list.
  /// </summary>
  private IList<EnemyCtrlPhase4> GetOuterWinupUpEnemies(int count)
  {
        PrototypePhase4Manager protoMgr = PrototypePhase4Manager.Instance;
        IList<EnemyCtrlPhase4> enemies = protoMgr.GetOuterEnemies();
    Transform leftTransform = LocatorManager.Get().GetLocator(eLocatorType.B_1);
    Transform rightTransform = LocatorManager.Get().GetLocator(eLocatorType.B_3);
    IList<EnemyCtrlPhase4> accEnemies = new List<EnemyCtrlPhase4>();

        foreach (var enemy in enemies) {
      if (enemy.OriginTransform == leftTransform || enemy.OriginTransform == rightTransform) {
        accEnemies.Add(enemy);
      }
      if (accEnemies.Count >= count) {
        break;
      }
    }

    // 確認B1 B3 是否為空，如果為空則以B2位置的敵人上替補
    if (accEnemies.Count == 0 && enemies.Count > 0) {
      if (CrowdEnemyManager.Get().GetEnemiesCount() == 0) {
        EnemyCtrlPhase4 b2Enemy = PrototypePhase4Manager.Instance.arrEnemy[1];
        if (b2Enemy != null) {
          if (b2Enemy == PrototypePhase4Manager.Instance.CurrentEnemyInA || b2Enemy == PrototypePhase4Manager.Instance.SpeciakAttackEnemy) {
            return accEnemies;
          } else {
            // 取回敵人B2 入位 
            eLocatorType[] randomLocatorType = new eLocatorType[] { eLocatorType.B_1, eLocatorType.B_3 };
            // Shuffling the two-entry array picks B_1 or B_3 at random, and the matching manager
            // slot is 0 or 2.
            randomLocatorType.Shuffle();
            var idx = (randomLocatorType[0] == eLocatorType.B_1) ? 0 : 2;
            Transform enterTransform = LocatorManager.Get().GetLocator(randomLocatorType[0]);
            b2Enemy.transform.SetParent(enterTransform, true);
            CharacterAnimationStateInfo antiStateTransition = b2Enemy.AM.GetComponent<CharacterAnimationStateInfo>();
            antiStateTransition.SetTransitionGoal(enterTransform);
            b2Enemy.OriginTransform = enterTransform;
            b2Enemy.DoTransition(() => {
              b2Enemy.transform.localPosition = Vector3.zero;
              b2Enemy.AM.gameObject.transform.localPosition = Vector3.zero;
            });
            // The moved enemy's slot index and the manager's array are updated, but it is not
            // added to accEnemies. This call still returns an empty list, and the enemy can be
            // picked on a later call.
            b2Enemy.Idx = idx;
            // 重新設定管理Index
            PrototypePhase4Manager.Instance.arrEnemy[idx] = b2Enemy;
          }
        }
      }
    }

    return accEnemies;
  }

  /// <summary>
  /// Same check as AttackInA: nothing after the game ends, otherwise a regular wind-up for a living
  /// enemy in A. DoStopWaitingNextEnemyAttack removes any pending call to it.
  /// </summary>
  public void ChkAtkInA()
  {
    if (PrototypePhase4Manager.Instance.IsGameEnd)
      return;

      var proto = PrototypePhase4Manager.Instance;
      if (proto.CurrentEnemyInA != null && !proto.CurrentEnemyInA.IsDead) {
      proto.CurrentEnemyInA.RegularWindUp();
    }
  }

  #endregion

  //== implementation: BaseStrategy ==========
  #region BaseStrategy

  public override eStrategy StrategyEnumId
  {
    // Fixed identifier of this strategy.
    get { return eStrategy.PROTOTYPE_PHASE_4; }
  }
    #endregion


}
