/*
 * Runs the runner stage as a strategy. OnEnter sets the time scale, starts looping audio, turns on
 * UI and managers, and starts a once-per-second countdown. In testNewRunner mode it also schedules
 * regular enemy spawns and places a goal object ahead of the player for the distance bar.
 * UpdateAmountOfTime counts down to zero and then calls DoCountDownEndProcess, while
 * GameEndHandler, subscribed in OnEnter, stops the countdown and spawning and switches the
 * ambience. OnExit undoes this setup, cancelling the same delayed calls and unsubscribing the same
 * handlers, and the virtual methods let subclasses change the music, camera, enemies or countdown
 * length.
 */
using UnityEngine;
using System;
using Ellerel.Parameter.CustomStructure;
using Ellerel.CustomCamera;
using Ellerel.Utility;
using Ellerel.Utility.CustomStructure;

public class TestRunnerStrategy : BaseStrategy
{
    #region Action Events
    #region OnEnterRunnerStrategyEvent
    /// <summary>
    /// Raised at the end of OnEnter's shared setup, after GameEndHandler is subscribed but before
    /// the testNewRunner block runs.
    /// </summary>
    public static Action OnEnterRunnerStrategyEvent;
    #endregion
    #region OnExitRunnerStrategyEvent
    public static Action OnExitRunnerStrategyEvent;
    #endregion
    #endregion
    private GameObject _goScooter;
    /// <summary>
    /// Seconds left in the countdown, set by DoCountDownProcess and lowered by one per tick in
    /// UpdateAmountOfTime.
    /// </summary>
    private float _amountOfTime;
    /// <summary>
    /// Delay between regular enemy spawns after the first, computed in SetRunnerEnemies.
    /// </summary>
    private float RegularEnemySpawnWaitingTime;
    private FMODAudioDescription _usingFMODDesc;
    private RunnerParametersStructure _usingParams;
    /// <summary>
    /// Number of regular enemies spawned so far, compared against AllRegularInRunnerCount to stop
    /// the spawn chain.
    /// </summary>
    private int CreatedEnemiesCount;

    #region Inherited virtual function:
    internal override void OnEnter()
    {
        base.OnEnter();
        Timer.SetBaseTimeScale(HamsterdamParameter.Instance.UsingParam.RunnerSceneBaseTimeScale);
        Timer.SetTimeScale(1f);
        Timer.SetStartTimer();

        ParameterDescription _usingParam = HamsterdamParameter.Instance.UsingParam;
        _usingParams = _usingParam.RunnerParameters;
        _usingFMODDesc = FMODAudioManager.GetDefaultDesc();
        PlayLoopMusic();
        HamsterdamUGUIManager.Get().EnableInputEffects();
        HamsterdamUGUIManager.Get().EnableTIASwipeEffect();

        MotionController.Get().SetSnapGates(1f, 1f, 1f, 1.25f);
        CurvedWorldParam _param = HamsterdamParameter.Instance.UsingParam.CurvedWorldParams.UniverseRunnerStages;
        CurvedWorld_Assistant.SetParams(_param);

        CitizenFollowManager.Get().Initial();
        CitizenFollowManager.Get().Activate();

        // Extend manager.
        RunnerExtendManager.Get().Activate();

        CameraPanningInBattle.Get().StopTweenCamera(false);

        if (UIKOResource.Instance != null)
        {
            UIKOResource.Instance.grp_KOIcon.SetActive(false);
        }

        // UI
        UICollectedSeed.Get().Activate();

        PlayerCtrlPhase4.Instance.SetParam();
        PlayerCtrlPhase4.Instance.PimmHPCtrl.InitHP();

        // TIMER
        DoCountDownProcess();
        SetRunnerCamera();

        SceneObjectManager.Get().Initial();
        SceneObjectManager.Get().DoRunnerProcess();
        SceneObjectManager.Get().StartRunning();

        #region Scooter
        // The scooter object is only taken from the pool in the listed scenes or in demo mode;
        // otherwise _goScooter stays unset.
        if (Application.loadedLevelName == "CoreMechanicPhase4_testRunnerStage"
          || Application.loadedLevelName == "CoreMechanicPhase4_testRunnerBoss"
          || Application.loadedLevelName == "CoreMechanicPhase4_MiniBoss_2"
          || SceneMenuMgr.Instance.E3_DEMO)
        {
            _goScooter = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.RUNNER_SCOOTER_OBJECT, false);
            // Passing false keeps the scooter's local position and rotation, so it sits at that
            // offset in the player's own frame.
            _goScooter.transform.SetParent(PlayerCtrlPhase4.Instance.transform, false);
        }
        #endregion
        PrototypePhase4Manager.GameEndEvent += GameEndHandler;

        if (OnEnterRunnerStrategyEvent != null)
        {
            OnEnterRunnerStrategyEvent();
        }

        if (SceneMenuMgr.Instance.testNewRunner)
        {
            SceneMenuMgr.Instance.testNewRunner_CatchLRGCarCount = 0;
            UICageKeyCount.Get().Deactive();
            PrototypePhase4Manager.Instance.RegularEnemiesInRunner.Clear();
            SetRunnerEnemies();

            var player = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>();

            // The goal is placed where the player would be after the whole countdown at its
            // current speed. For example, speed 10, 60 seconds and base time scale 1 put it 600
            // units along H_DIR.
            var goalPosition = PlayerCtrlPhase4.Instance.transform.position
                + PlayerCtrlRunnerExt.H_DIR * player.HSpeeds.GetCalcSpeed() * _amountOfTime *
                HamsterdamParameter.Instance.UsingParam.RunnerSceneBaseTimeScale
            ;

            // This object only gives the distance bar a world position to measure against; it is
            // not parented or pooled.
            var goalObject = new GameObject();
            goalObject.name = "PlayerChasingGoal";
            goalObject.transform.position = goalPosition;

            // The distance bar's player icon moves from the start icon to the goal icon as Pimm nears the goal.
            var distanceBar = UIRunnerDistanceBar.Get();
            distanceBar.Activate();
            var playerIcon = distanceBar.GetPlayerIcon();
            playerIcon.SetOwner(player.gameObject);
            playerIcon.SetIconRectTransforms(distanceBar.RtStartPoint, distanceBar.RtEndPoint);
            playerIcon.SetWorldTransformsMode(player.transform, goalObject.transform);
            playerIcon.EnableUpdate();
        }

        if(GlobalManager.Instance.IsConnectXBoxController())
        {
            // OnExit removes this handler under the same controller check, so the pause menu is
            // not opened by a stale subscription after the stage ends.
            GamepadController.OnPressButtonStart += UIPauseMenu.Instance.OpenPauseMenu;
        }

        if (StageDataMgr.Instance.CurrentStageString.Contains("_Bonus") == true)
        {
            UITutorialOtherStage.Instance.OpenRunnerTutorialHint();
        }
    }

    protected virtual void PlayLoopMusic()
    {
        FMODAudioManager.Get().Initial();
        FMODAudioManager.Get().PlayLoopSound(_usingFMODDesc.RunnerParams.MainMenuEvent);
        FMODAudioManager.Get().PlayLoopSound(_usingFMODDesc.RunnerParams.ScooterLoopEvent);
        FMODAudioManager.Get().PlayLoopSound(_usingFMODDesc.RunnerParams.AmbienceOfStartEvent);
        FMODAudioManager.Get().SetMainCoreFightMusic(_usingFMODDesc.RunnerParams.MainMenuEvent);
    }

    protected virtual void SetRunnerCamera()
    {
        CameraCtrl.Get().SetRunnerCamera(0.5f, null);
        CameraCtrlRunnerExt.Get().Initial();
    }

    protected virtual void SetRunnerEnemies()
    {
        var _param = HamsterdamParameter.Instance.UsingParam;
        // Total number of regular enemies for this run, picked at random between the parameter's
        // min and max.
        PrototypePhase4Manager.Instance.AllRegularInRunnerCount =
            UnityEngine.Random.Range(_param.RegularEnemy.Min_appear, _param.RegularEnemy.Max_appear)
        ;

        // The spawns are spread over a fraction of the run. For example, RunnerTime 60,
        // SpawnTimeParameter 0.5 and 5 enemies give one spawn every 6 seconds after the first.
        RegularEnemySpawnWaitingTime = _param.RunnerTime *
            _param.RegularEnemy.SpawnTimeParameter /
            PrototypePhase4Manager.Instance.AllRegularInRunnerCount
        ;

        CreatedEnemiesCount = 0;

        // The first enemy appears after a fixed 1.6 seconds, and CreateRegularEnemies then chains
        // the rest at RegularEnemySpawnWaitingTime.
        this.SetDelayCall(1.6f, CreateRegularEnemies, 0);
    }

    public virtual void DoCountDownProcess()
    {
        _amountOfTime = GetCountDownTime();
        // UpdateAmountOfTime removes this call itself when the count reaches zero; OnExit and
        // GameEndHandler remove it earlier if needed.
        this.SetDelayCall(1f, UpdateAmountOfTime, -1, true);
    }

    protected virtual float GetCountDownTime()
    {
        return HamsterdamParameter.Instance.UsingParam.RunnerTime;
    }

    protected virtual void DoCountDownEndProcess()
    {
        // In the normal runner the result screen appears as soon as time runs out; in
        // testNewRunner mode the scene object manager is told to produce the final chunk instead.
        if(!SceneMenuMgr.Instance.testNewRunner)
        {
            var player = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>();
        player.ShowRunnerResult();
        }
        else
        {
            SceneObjectManager.Get().CallFinalChunk = true;
        }
    }

    private void CreateRegularEnemies()
    {
        // Each call spawns one enemy and schedules the next, so the chain stops once
        // AllRegularInRunnerCount enemies exist or the delayed call is removed.
        var enemy = PrototypePhase4Manager.Instance.CreateRunnerEnemy(eRunnerEnemyType.REGULAR);
        PrototypePhase4Manager.Instance.RegularEnemiesInRunner.Add(enemy);
        CreatedEnemiesCount++;

        if (CreatedEnemiesCount < PrototypePhase4Manager.Instance.AllRegularInRunnerCount)
        {
            this.SetDelayCall(RegularEnemySpawnWaitingTime, CreateRegularEnemies, 0);
        }
    }

    internal override void OnExit()
    {
        base.OnExit();
        MotionController.Get().InitialGates();

        if (HamsterdamUGUIManager.Get() != null)
        {
            HamsterdamUGUIManager.Get().DisableInputEffects();
            HamsterdamUGUIManager.Get().DisableTIAInputEffects();
            HamsterdamUGUIManager.Get().DisableTIASwipeEffect();
        }

        FMODAudioManager.Get().StopLoopSound(_usingFMODDesc.RunnerParams.MainMenuEvent);
        FMODAudioManager.Get().StopLoopSound(_usingFMODDesc.RunnerParams.ScooterLoopEvent);
        FMODAudioManager.Get().StopLoopSound(_usingFMODDesc.RunnerParams.AmbienceOfStartEvent);
        // AmbienceOfEndEvent is only started by GameEndHandler, but it is stopped here on every
        // exit.
        FMODAudioManager.Get().StopLoopSound(_usingFMODDesc.RunnerParams.AmbienceOfEndEvent);
        // Both delayed calls are cancelled so neither fires after the strategy has left.
        this.RemoveDelayCall(UpdateAmountOfTime);
        this.RemoveDelayCall(CreateRegularEnemies);
        UnityEngine.Object.Destroy(_goScooter);
        if (UICollectedSeed.Get() != null)
        {
            UICollectedSeed.Get().Deactivate();
        }

        if (RunnerExtendManager.Get() != null)
        {
            RunnerExtendManager.Get().Deactivate();
        }

        if (UIJailerOutOfScreenAlarm.Get() != null)
        {
            UIJailerOutOfScreenAlarm.Get().Deactivate();
        }

        if (CitizenFollowManager.Get() != null)
        {
            CitizenFollowManager.Get().Deactivate();
        }
        PrototypePhase4Manager.GameEndEvent -= GameEndHandler;


        // Enemies in the shared list outlive this strategy, so in test mode they are destroyed and
        // the list is cleared. Null entries, such as enemies already destroyed, are skipped.
        if (SceneMenuMgr.Instance.testNewRunner)
        {
            for (int i = 0; i < PrototypePhase4Manager.Instance.RegularEnemiesInRunner.Count; i++)
            {
                if (PrototypePhase4Manager.Instance.RegularEnemiesInRunner[i] != null)
                {
                    UnityEngine.Object.Destroy(PrototypePhase4Manager.Instance.RegularEnemiesInRunner[i].gameObject);
                }
            }

            PrototypePhase4Manager.Instance.RegularEnemiesInRunner.Clear();
        }

        if (OnExitRunnerStrategyEvent != null)
        {
            OnExitRunnerStrategyEvent();
        }

        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            GamepadController.OnPressButtonStart -= UIPauseMenu.Instance.OpenPauseMenu;
        }
    }
    #endregion

    #region Internal function:

    private void UpdateAmountOfTime()
    {
        // While the debug toggle is on, the countdown freezes and TimeSpent stops increasing, yet
        // the repeating call stays scheduled.
        if (DebugInfinityTimeInRunnerToggle.Get().IsEnable)
        {
            return;
        }

        RunnerExtendManager.Get().ResultRecord.TimeSpent++;

        // The clamp keeps the value from going below zero. A starting value of 2.5 goes 1.5, then
        // 0.5, then is clamped to 0, which still ends the countdown.
        _amountOfTime = Mathf.Clamp(_amountOfTime - 1f, 0f, float.MaxValue);
        if (_amountOfTime == 0)
        {
            this.RemoveDelayCall(UpdateAmountOfTime);
            DoCountDownEndProcess();
        }
    }

    /// <summary>
    /// Stops the countdown and enemy spawning and switches from the start ambience to the end
    /// ambience. The remaining cleanup is left to OnExit.
    /// </summary>
    protected virtual void GameEndHandler()
    {
        CitizenFollowManager.Get().Deactivate();
        CitizenFollowManager.Get().DisableAllCitizens();

        this.RemoveDelayCall(UpdateAmountOfTime);
        this.RemoveDelayCall(CreateRegularEnemies);

        FMODAudioManager.Get().PlayLoopSound(_usingFMODDesc.RunnerParams.AmbienceOfEndEvent);
        FMODAudioManager.Get().StopLoopSound(_usingFMODDesc.RunnerParams.ScooterLoopEvent);
        FMODAudioManager.Get().StopLoopSound(_usingFMODDesc.RunnerParams.AmbienceOfStartEvent);
    }
    #endregion
    #region Implementation of BaseStrategy
    /// <summary>
    /// Gets the strategy enum id.
    /// </summary>
    /// <value>The strategy enum id.</value>
    public override eStrategy StrategyEnumId { get { return eStrategy.TEST_RUNNER; } }
    #endregion
}
