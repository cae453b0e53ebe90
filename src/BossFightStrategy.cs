/*
 * Game-state strategy for the first boss fight. OnEnter unlocks motion input, starts the timer,
 * the boss music and the ambience, sets the curved-world and camera parameters, and switches the
 * UI to the life meter. After a configured delay it also starts the boss's attacks and bomb
 * throwing. OnExit locks input again, stops looping sounds, turns off input effects and removes
 * the handlers that OnEnter added, so the two calls need to stay paired. Update adds a keyboard
 * test that stops the boss and prepares its last hit.
 */
using DG.Tweening;
using Ellerel;
using Ellerel.CustomCamera;
using System;
using UnityEngine;

public class BossFightStrategy : BaseStrategy
{
    private static readonly string DEFAULT_BOSS_ID = "Boss001";

    /// <summary>
    /// Static event that OnEnter raises with false once the fight setup has run.
    /// </summary>
    public static Action<bool> OnEnterBossFightStrategyEvent;

    /// <summary>
    /// Filled in OnEnter from the default audio description; the music and ambience events are read
    /// from its FirstBossFightParams.
    /// </summary>
    private FMODAudioDescription _usingFMODDesc;

    public override eStrategy StrategyEnumId { get { return eStrategy.BOSS_FIGHT; } }

    internal override void OnEnter()
    {
        base.OnEnter();

        // This has to be assigned before the audio calls below, which all dereference it.
        _usingFMODDesc = FMODAudioManager.GetDefaultDesc();

        Timer.SetStartTimer();
        MotionController.Get().MotionInputLock = false;

        // The audio manager is initialised first. The main music is then started and also
        // registered as the main boss music, so the section parameter set next applies to that
        // same event.
        FMODAudioManager.Get().Initial();
        FMODAudioManager.Get().PlayLoopSound(_usingFMODDesc.FirstBossFightParams.MainMusicEvent);
        FMODAudioManager.Get().SetMainlyBossMusic(_usingFMODDesc.FirstBossFightParams.MainMusicEvent);
        FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 1f);
        FMODAudioManager.Get().PlayLoopSound(_usingFMODDesc.FirstBossFightParams.BossAmbienceEvent);

        Ellerel.Parameter.CustomStructure.CurvedWorldParam cwp = EllerelParameter.Instance.UsingParam.CurvedWorldParams.Boss01Phase01;
        CurvedWorld_Assistant.SetParams(cwp);

        UILifeMeter.Instance.Init();
        UILifeMeter.Instance.SwitchToLifeMeter();

        // The stage id is fixed here before the core combat process runs.
        StageDataMgr.Instance.NowStageID = "StageB001";
        SceneObjectManager.Get().DoCoreCombatProcess();

        CameraCtrl.Get().SetRootToBossFightLocator(false);

        EllerelUGUIManager.Get().EnableInputEffects();
        EllerelUGUIManager.Get().EnableTIASwipeEffect();

        CurvedWorld_Assistant.SetPivot(LocatorManager.Get().GetLocator(eLocatorType.POSITION_A));

        UIExecution.Instance.DisableDragExecuBtn();

        if (UIKOResource.Instance != null)
        {
            // The KO resource cap is raised to int.MaxValue and the KO icon is hidden, but only
            // when that UI exists in the scene.
            UIKOResource.Instance.MaxResourceValue = int.MaxValue;
            UIKOResource.Instance.grp_KOIcon.SetActive(false);
        }

        if (UICageKeyCount.Get() != null)
            UICageKeyCount.Get().Deactive();

        // Attacks begin after FirstAttackDelayTime seconds. Bomb throwing starts in the same
        // callback with zero extra delay and then repeats at RegularThrowingBombLatency.
        this.SetDelayCall(EllerelParameter.Instance.UsingParam.Boss1Parameter.FirstAttackDelayTime, () =>
        {
            BossFightManager.Get().StartAttacking_Boss001(EllerelParameter.Instance.UsingParam.Boss1Parameter.RegularAttackLatency, true);
            BossFightManager.Get().StartBoss001ThrowingBomb(0f, EllerelParameter.Instance.UsingParam.Boss1Parameter.RegularThrowingBombLatency);
        });

        OnEnterBossFightStrategyEvent?.Invoke(false);

        // A 4:3 resolution gets a field-of-view offset of 10 and every other resolution gets 0.
        // The offset is applied before InitialCameraFov, so MainCameraFov already includes it.
        Ellerel.CustomCamera.CameraCtrl.Get().SetOffsetFov(UIResolutionMgr.Instance.NowResolution != eResolutionType.eRESOLUTION_4X3 ? 0 : 10);
        CameraCtrl.Get().InitialCameraFov();
        // The eagle-eye FOV is the main camera FOV plus 15; for example, a main FOV of 60 gives
        // 75.
        CurvedWorld_Assistant.SetEagleEyeFOV(CameraCtrl.Get().MainCameraFov + 15);

        PlayerCtrlPhase4.Instance.AM.transform.localPosition = Vector3.zero;

        // OnExit removes both subscriptions, so every OnEnter must be matched by an OnExit to
        // avoid duplicate handlers.
        PrototypePhase4Manager.GameEndEvent += GameEndHandler;
        if (GlobalManager.Instance.IsConnectXBoxController() == true)
            GamepadController.OnPressButtonStart += UIPauseMenu.Instance.OpenPauseMenu;
    }

    internal override void OnExit()
    {
        base.OnExit();

        // This mirrors OnEnter: input is locked and every looping sound, including the music and
        // ambience started on entry, is stopped.
        MotionController.Get().MotionInputLock = true;

        FMODAudioManager.Get().StopAllLoopSound();

        // The UI manager is null-checked here, unlike in OnEnter, so exit still works when the UI
        // manager is gone.
        if (EllerelUGUIManager.Get() != null)
        {
            EllerelUGUIManager.Get().DisableInputEffects();
            EllerelUGUIManager.Get().DisableTIAInputEffects();
            EllerelUGUIManager.Get().DisableTIASwipeEffect();
        }

        PrototypePhase4Manager.GameEndEvent -= GameEndHandler;
        if (GlobalManager.Instance.IsConnectXBoxController() == true)
            GamepadController.OnPressButtonStart -= UIPauseMenu.Instance.OpenPauseMenu;
    }

    public override void Update()
    {
        base.Update();

        // 測試用
        if (SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION && Input.GetKeyDown(KeyCode.Space))
        {
            // In keyboard test mode, Space stops both the attack loop and the bomb loop before
            // forcing the boss's last-hit preparation.
            BossFightManager.Get().StopBoss001Attacking();
            BossFightManager.Get().StopBoss001ThrowingBomb();
            Boss001Ctrl.Get().Test_DoLastHitPrepare();
        }
    }

    private void GameEndHandler()
    {
    }
}
