/*
 * Three BaseStrategy states for the third boss: a runner phase, the main boss phase, and a
 * mini-boss fight. Each OnEnter sets up the same pieces. It starts the FMOD boss music with a
 * stage-specific Boss_Stage_Section value and prepares the life meter, input effects and scene
 * objects. It fires the class's static enter event and subscribes handlers to external static
 * events. Each OnExit removes those handlers and destroys what the stage spawned. The main boss
 * phase hands off to the runner phase through GameplayStrategy, behind a black fade. That hand-off
 * happens when the phase-one-complete event fires or the test Space key is pressed.
 */
using Lean;


using UnityEngine;

using DG.Tweening;

using Ellerel.CustomCamera;
using Ellerel.Parameter.CustomStructure;
using Ellerel.Utility.CustomStructure;

public class ThirdBossFight_RunnerStageStrategy : BaseStrategy
{
    /// <summary>
    /// This static event fires near the end of OnEnter, after the player, scooter and boss are
    /// placed.
    /// </summary>
    public static System.Action OnEnterThirdBossFight_RunnerStageStrategyEvent;

    /// <summary>
    /// A pooled scooter parented under the player; OnExit destroys it.
    /// </summary>
    private GameObject _goScooter;
    private PlayerCtrlRunnerExt _runnerExt;
    private Boss003RunnerPhaseCtrl _bossCtrl;

    internal override void OnEnter()
    {
        base.OnEnter();

        _runnerExt = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>();
        _runnerExt.FixedWorldJointLocalPos = new Vector3(0f, 0f, 0f);

        CurvedWorldParam param = HamsterdamParameter.Instance.UsingParam.CurvedWorldParams.Boss03Phase02;
        CurvedWorld_Assistant.SetParams(param);

        UILifeMeter.Instance.Init();
        UILifeMeter.Instance.SwitchToLifeMeter();
        // The HP value is pushed to the meter 0.1 s after Init and SwitchToLifeMeter, through a
        // delayed call owned by this strategy.
        this.SetDelayCall(0.1f, () =>
        {
            UILifeMeter.Instance.SetPimmHP(PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP);
        });

        UIBossHP.Instance.Set2ndBar(1f);

        UIExecution.Instance.DisableDragExecuBtn();
        UIKOResource.Instance.grp_KOIcon.SetActive(false);

        FMODAudioManager.Get().Initial();
        {
            FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent);
            FMODAudioManager.Get().SetMainlyBossMusic(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent);
            // Section 2 marks the runner phase. The main phase and mini boss use 1, and the
            // game-over handlers use 6, 5 and 4.
            FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 2f);

            FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.BossAmbienceEvent);
        }
        HamsterdamUGUIManager.Get().EnableInputEffects();
        HamsterdamUGUIManager.Get().EnableTIASwipeEffect();
        SceneObjectManager.Get().Initial();
        {
            GameObject goScene = SceneObjectManager.Get().DoThirdBossFightRunnerStageProcess();
            goScene.transform.localPosition = Vector3.zero;
        }
        Transform playerLocator = LocatorManager.Get().GetLocator(eLocatorType.THIRD_BOSS_FIGHT_RUNNER_PHASE_PLAYER_LOCATOR);
        // Passing false keeps the player's local values relative to the new locator, and those
        // values are then zeroed.
        PlayerCtrlPhase4.Instance.transform.SetParent(playerLocator, false);
        PlayerCtrlPhase4.Instance.transform.localPosition = Vector3.zero;

        PlayerCtrlPhase4.Instance.AM.transform.localPosition = Vector3.zero;

        _goScooter = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.RUNNER_SCOOTER_OBJECT);
        // SetParent without a second argument keeps the world position, so the scooter's
        // localPosition is reset afterwards.
        _goScooter.transform.SetParent(PlayerCtrlPhase4.Instance.transform);
        _goScooter.transform.localPosition = Vector3.zero;

        CameraCtrl.Get().SetRootToThirdBossRunnerPhaseLocator(false);

        CameraCtrlRunnerExt.Get().Initial();
        CurvedWorld_Assistant.SetEnable(false);

        GameObject goBoss = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.THIRD_BOSS_RUNNER_PHASE);
        goBoss.transform.SetParent(RotateSceneManager.Get().Root);

        // The pooled boss carries both controllers; Boss003Ctrl is switched off and
        // Boss003RunnerPhaseCtrl is kept.
        goBoss.GetComponent<Boss003Ctrl>().enabled = false;
        _bossCtrl = goBoss.GetComponent<Boss003RunnerPhaseCtrl>();
        (_bossCtrl.transform).localRotation = Quaternion.identity;

        if (OnEnterThirdBossFight_RunnerStageStrategyEvent != null)
            OnEnterThirdBossFight_RunnerStageStrategyEvent();

        BlackBlockerEffect.Get().Initial();

        _runnerExt.Animator.SetBool("IsBossStage", true);
        if (_runnerExt.ScooterAnimator != null)
            _runnerExt.ScooterAnimator.SetBool("IsBossStage", true);

        // Every += here has a matching -= in OnExit. If OnEnter runs twice without an OnExit
        // between them, each handler will fire twice per event.
        PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent += GameOverFMODMusicEventHandler;

        PrototypePhase4Manager.GameEndEvent += GameEndHandler;

        // The pause binding is added only if a controller is connected at entry, and OnExit checks
        // the connection again before removing it.
        if (GlobalManager.Instance.IsConnectXBoxController())
            GamepadController.OnPressButtonStart += UIPauseMenu.Instance.OpenPauseMenu;
    }

    internal override void OnExit()
    {
        base.OnExit();

        _runnerExt.Animator.SetBool("IsBossStage", false);

        if (_runnerExt.ScooterAnimator != null)
            _runnerExt.ScooterAnimator.SetBool("IsBossStage", false);

        // The pooled scooter and boss are destroyed here, not handed back to the pool.
        GameObject.Destroy(_goScooter);
        GameObject.Destroy(_bossCtrl.gameObject);

        SceneObjectManager.Get().CleanSceneObject();

        // Get() can return null during teardown, so the UI calls are guarded.
        if (HamsterdamUGUIManager.Get() != null)
        {
            HamsterdamUGUIManager.Get().DisableInputEffects();
            HamsterdamUGUIManager.Get().DisableTIAInputEffects();
            HamsterdamUGUIManager.Get().DisableTIASwipeEffect();
        }

        FMODAudioManager.Get().StopAllLoopSound();

        CurvedWorld_Assistant.SetEnable(true);

        // Reset is fired only if it is not already pending on the camera Animator.
        if (!CameraCtrl.Get().Animator.GetBool(HashIDs.Reset))
            CameraCtrl.Get().Animator.SetTrigger(HashIDs.Reset);

        CameraCtrl.Get().SetNonAnimationCamera(0.5f);

        if (CameraCtrlRunnerExt.Get() != null)
            CameraCtrlRunnerExt.Get().enabled = false;

        // The player stays parented to the runner-phase locator; only its world position is reset.
        PlayerCtrlPhase4.Instance.transform.position = Vector3.zero;

        PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent -= GameOverFMODMusicEventHandler;

        PrototypePhase4Manager.GameEndEvent -= GameEndHandler;

        if (GlobalManager.Instance.IsConnectXBoxController())
            GamepadController.OnPressButtonStart -= UIPauseMenu.Instance.OpenPauseMenu;
    }

    public override void Update()
    {
        base.Update();

        // The height sync runs every frame before the keyboard-test check, so it runs in normal
        // play too.
        _runnerExt.SyncHeightPosition();

        // With test keys enabled, R restarts the stage and Space jumps to the beat-up stage.
        if (!SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION)
            return;

        if (Input.GetKeyDown(KeyCode.R))
            UIPauseMenu.Instance.ClickRestart();

        if (Input.GetKeyDown(KeyCode.Space))
        {
            GameplayStrategy.Get().SwitchToThirdBossBeatUpStage();
        }
    }

    private void GameOverFMODMusicEventHandler()
    {
        FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent);
        FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 6f);
    }

    private void GameEndHandler()
    {
        // When the game ends, the rotating scene stops spinning and stops attacking.
        RotateSceneManager.Get().StopSelfSpin();
        RotateSceneManager.Get().StopAttacking();
    }

    public override eStrategy StrategyEnumId
    {
        get { return eStrategy.THIRD_BOSS_FIGHT_RUNNER_STAGE; }
    }
}

public class ThirdBossFightStrategy : BaseStrategy
{
    public static System.Action OnEnterThirdBossFightStrategyEvent;
    private PlayerCtrl3rdBossFightExt _playerExtCtrl;

    internal override void OnEnter()
    {
        base.OnEnter();

        _playerExtCtrl = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrl3rdBossFightExt>();

        // The stage timer starts here, and the mini-boss strategy starts it the same way.
        Timer.SetStartTimer();

        FMODAudioManager.Get().Initial();
        {
            FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent);
            FMODAudioManager.Get().SetMainlyBossMusic(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent);
            FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 1f);

            FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.BossAmbienceEvent);
        }

        UILifeMeter.Instance.Init();
        UILifeMeter.Instance.SwitchToLifeMeter();

        UIBossHP.Instance.Set2ndBar(1f);

        UIBossSwipeHint.Get().Initial();

        SceneObjectManager.Get().Initial();
        SceneObjectManager.Get().DoThirdBossFightProcess();

        // The runner camera extension is off for this phase. The runner strategy calls its Initial
        // when it takes over.
        CameraCtrlRunnerExt.Get().enabled = false;

        CurvedWorldParam param = HamsterdamParameter.Instance.UsingParam.CurvedWorldParams.Boss03Phase01;
        CurvedWorld_Assistant.SetParams(param);

        HamsterdamUGUIManager.Get().EnableInputEffects();
        HamsterdamUGUIManager.Get().EnableTIASwipeEffect();

        // Initial runs before InitialCages; the mini-boss strategy keeps the same order after
        // setting its cage parameters.
        ThirdBossFightObjects.Get().Initial();
        ThirdBossFightObjects.Get().InitialCages();

        UIExecution.Instance.DisableDragExecuBtn();

        if (UIKOResource.Instance != null)
            UIKOResource.Instance.grp_KOIcon.SetActive(false);

        if (OnEnterThirdBossFightStrategyEvent != null)
            OnEnterThirdBossFightStrategyEvent();

        PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent += GameOverFMODMusicEventHandler;

        // Completing phase one calls GoToNextPhase, which moves to the runner stage.
        ThirdBossFightManager.OnThirdBossFightPhaseOneCompleteEvent += GoToNextPhase;

        if (GlobalManager.Instance.IsConnectXBoxController())
            GamepadController.OnPressButtonStart += UIPauseMenu.Instance.OpenPauseMenu;

        // Both no-miss flags start true when this phase is entered.
        StageDataMgr.Instance.NoMissHamsterInBoss3Phase1 = true;
        StageDataMgr.Instance.NoMissHamsterInBoss3Phase2 = true;
    }

    internal override void OnExit()
    {
        base.OnExit();

        UIBossSwipeHint.Get().Destroy();

        FMODAudioManager.Get().StopAllLoopSound();
        PlayerRigParticles.DeactivateEffects(HamsterdamDefine.RE_RUNNING_LINE);

        // The player returns to the default PLAYER_LOCATOR. SetParent keeps its world position, so
        // its localPosition is then zeroed.
        var playerLocator = LocatorManager.Get().GetLocator(eLocatorType.PLAYER_LOCATOR);
        PlayerCtrlPhase4.Instance.transform.SetParent(playerLocator);
        PlayerCtrlPhase4.Instance.transform.localPosition = Vector3.zero;

        ThirdBossFightObjects.Get().StopFallingProcess(false);
        _playerExtCtrl.KillMoveTween();

        if (CameraCtrlRunnerExt.Get() != null)
            CameraCtrlRunnerExt.Get().enabled = false;

        ThirdBossFightManager.Get().ResetBoss003Animation();
        ThirdBossFightManager.Get().StopBoss003Attacking();
        // The boss is found through the Boss003Ctrl singleton and destroyed once its animation is
        // reset and its attacks have stopped.
        GameObject.Destroy(Boss003Ctrl.Get().gameObject);

        ThirdBossFightObjects.Get().Destroy();
        HamsterdamUGUIManager.Get().DisableInputEffects();
        HamsterdamUGUIManager.Get().DisableTIAInputEffects();
        HamsterdamUGUIManager.Get().DisableTIASwipeEffect();

        PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent -= GameOverFMODMusicEventHandler;

        ThirdBossFightManager.OnThirdBossFightPhaseOneCompleteEvent -= GoToNextPhase;

        if (GlobalManager.Instance.IsConnectXBoxController())
            GamepadController.OnPressButtonStart -= UIPauseMenu.Instance.OpenPauseMenu;
    }

    public override void Update()
    {
        base.Update();

        if (!SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION)
            return;

        if (Input.GetKeyDown(KeyCode.R))
            UIPauseMenu.Instance.ClickRestart();

        if (Input.GetKeyDown(KeyCode.Space))
        {
            GoToNextPhase();
        }
    }

    private void GoToNextPhase()
    {
        // Unsubscribing first means a later phase-one-complete event cannot start a second
        // transition. Space in test mode still calls this method directly.
        ThirdBossFightManager.OnThirdBossFightPhaseOneCompleteEvent -= GoToNextPhase;

        BlackBlockerEffect.Get().Initial();
        BlackBlockerEffect.Get().SetCamera(ThirdBossFightObjects.Get().UsingCamera);
        // The blocker starts transparent on the boss-fight camera, is activated, and then fades
        // in.
        BlackBlockerEffect.Get().SetAlpha(0f);
        BlackBlockerEffect.Get().Activate();
        BlackBlockerEffect.Get().FadeIn(1f, 0.5f);
        // After 0.5 s the strategy switches to the runner stage, and the blocker then fades out
        // with 0.25.
        this.SetDelayCall(0.5f, () =>
        {
            GameplayStrategy.Get().SwitchToThirdBossRunnerStage();

            BlackBlockerEffect.Get().FadeOut(0.25f);
        });
    }

    private void GameOverFMODMusicEventHandler()
    {
        FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent);
        // Section 5 is set with SetParameter on the main music event, not with
        // SetParameterOnMainBossMusic.
        FMODAudioManager.Get().SetParameter(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent, "Boss_Stage_Section", 5f);
    }

    public override eStrategy StrategyEnumId
    {
        get { return eStrategy.THIRD_BOSS_FIGHT; }
    }
}

public class ThirdMiniBossFightStrategy : BaseStrategy
{
    public static System.Action OnEnterThirdMiniBossFightStrategyEvent;
    /// <summary>
    /// Read at entry. StartThrowingBombDelay is used later, when MiniBossStageStart begins the
    /// fight.
    /// </summary>
    private ThirdMiniBossFightStructure _usingParam;

    internal override void OnEnter()
    {
        base.OnEnter();
        {
            _usingParam = HamsterdamParameter.Instance.UsingParam.ThirdMiniBossFightParameter;

            Timer.SetStartTimer();

            FMODAudioManager.Get().Initial();
            {
                FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent);
                FMODAudioManager.Get().SetMainlyBossMusic(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent);
                FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 1f);

                // The mini boss uses its own ambience event on top of the shared main boss music.
                FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MiniBossAmbienceEvent);
            }

            UICageKeyCount.Get().Deactive();

            UILifeMeter.Instance.Init();
            UILifeMeter.Instance.SwitchToLifeMeter();

            SceneObjectManager.Get().Initial();
            SceneObjectManager.Get().DoThirdMiniBossFightProcess();

            CameraCtrlRunnerExt.Get().enabled = false;

            CurvedWorldParam param = HamsterdamParameter.Instance.UsingParam.CurvedWorldParams.Boss03Phase01;
            CurvedWorld_Assistant.SetParams(param);

            HamsterdamUGUIManager.Get().EnableInputEffects();
            HamsterdamUGUIManager.Get().EnableTIASwipeEffect();

            // The cage count and spawn-type ratio are assigned before Initial and InitialCages are
            // called.
            ThirdBossFightObjects.Get().TotalCageSlots = _usingParam.TotalCageAmounts;
            ThirdBossFightObjects.Get().CustomSpawnCageTypeRatio = _usingParam.FirstStageSpawnCageTypeRatio;
            ThirdBossFightObjects.Get().Initial();
            ThirdBossFightObjects.Get().InitialCages();

            ThirdMiniBossFightManager.Get().Initial();

            // This starts a chain: a fade from black, then CountDownProcess after 1 s, then the
            // fighter-entry panel's countdown, and finally MiniBossStageStart.
            FadeInStartProcess();

            UIExecution.Instance.DisableDragExecuBtn();

            if (UIKOResource.Instance != null)
                UIKOResource.Instance.grp_KOIcon.SetActive(false);


            if (OnEnterThirdMiniBossFightStrategyEvent != null)
                OnEnterThirdMiniBossFightStrategyEvent();

            PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent += GameOverFMODMusicEventHandler;

            if (GlobalManager.Instance.IsConnectXBoxController())
                GamepadController.OnPressButtonStart += UIPauseMenu.Instance.OpenPauseMenu;
        }
    }

    internal override void OnExit()
    {
        base.OnExit();

        // Cancels CountDownProcess if the stage exits within the first second. After that,
        // MiniBossStageStart's own strategy check covers a late callback.
        this.RemoveDelayCall(CountDownProcess);

        FMODAudioManager.Get().StopAllLoopSound();

        Transform playerLocator = LocatorManager.Get().GetLocator(eLocatorType.PLAYER_LOCATOR);
        // PlayerCtrlPhase4.Instance is null-checked here and again before unsubscribing.
        if (PlayerCtrlPhase4.Instance != null)
        {
            PlayerCtrlPhase4.Instance.transform.SetParent(playerLocator);
            PlayerCtrlPhase4.Instance.transform.localPosition = Vector3.zero;
        }

        if (CameraCtrlRunnerExt.Get() != null)
            CameraCtrlRunnerExt.Get().enabled = false;

        ThirdBossFightObjects.Get().Destroy();

        if (HamsterdamUGUIManager.Get() != null)
        {
            HamsterdamUGUIManager.Get().DisableInputEffects();
            HamsterdamUGUIManager.Get().DisableTIAInputEffects();
            HamsterdamUGUIManager.Get().DisableTIASwipeEffect();
        }

        if (PlayerCtrlPhase4.Instance != null)
        {
            PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent -= GameOverFMODMusicEventHandler;
        }

        if (GlobalManager.Instance.IsConnectXBoxController())
            GamepadController.OnPressButtonStart -= UIPauseMenu.Instance.OpenPauseMenu;
    }

    public override void Update()
    {
        base.Update();

        if (!SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION)
            return;

        if (Input.GetKeyDown(KeyCode.R))
            UIPauseMenu.Instance.ClickRestart();

        // Q and W reset the second or third phase gate index to 0 and restart bomb throwing.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            ThirdMiniBossFightManager.Get().SecondPhaseCageGateIndex = 0;
            ThirdMiniBossFightManager.Get().RestartBombThrowing();
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            ThirdMiniBossFightManager.Get().ThirdPhaseCageGateIndex = 0;
            ThirdMiniBossFightManager.Get().RestartBombThrowing();
        }
    }

    private void FadeInStartProcess()
    {
        BlackBlockerEffect.Get().Initial();
        // The blocker starts fully opaque and fades out with 0.5, uncovering the scene.
        BlackBlockerEffect.Get().SetAlpha(1f);
        BlackBlockerEffect.Get().Activate();
        BlackBlockerEffect.Get().FadeOut(0.5f);

        this.SetDelayCall(1f, CountDownProcess);
    }

    private void CountDownProcess()
    {
        UIFighterEntryPanel.Get().DoStartCountingByAnimator(MiniBossStageStart);
    }

    private void MiniBossStageStart()
    {
        // The panel's callback can arrive after the active strategy has changed; in that case the
        // fight is not started.
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_MINI_BOSS_FIGHT)
        {
            return;
        }

        // The fight starts with 0 for the first argument and the configured bomb delay for the
        // second.
        ThirdMiniBossFightManager.Get().StartMiniBossFight(0f, _usingParam.StartThrowingBombDelay);

        PlayerCtrlPhase4.Instance.AM.SetFloat(HashIDs.PimIdleType, 1f);

        UITutorialOtherStage.Instance.OpenMiniBoss3TutorialHint();
    }

    private void GameOverFMODMusicEventHandler()
    {
        FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent);
        // Game over sets section 4 on the main music event.
        FMODAudioManager.Get().SetParameter(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent, "Boss_Stage_Section", 4f);
    }

    public override eStrategy StrategyEnumId
    {
        get { return eStrategy.THIRD_MINI_BOSS_FIGHT; }
    }
}
