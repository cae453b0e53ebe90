using UnityEngine;
using Ellerel.Parameter.CustomStructure;
using Ellerel.CustomCamera;

public class FirstMiniBossFightStrategy : BaseStrategy 
{
	public static System.Action OnEnterFirstMiniBossFightStrategyEvent;


	private FMODAudioDescription _usingFMODDesc;
	private FirstMiniBossFightStructure _usingParam;


	public FirstMiniBossFightStrategy()
	{
	}

	
	/// <summary>
	/// Sets up the first mini-boss fight: music, world curve, UI, camera, and the delayed start of
	/// attacks.
	/// </summary>
	internal override void OnEnter()
	{
		base.OnEnter();

		this._usingFMODDesc = FMODAudioManager.GetDefaultDesc();
		this._usingParam = HamsterdamParameter.Instance.UsingParam.FirstMiniBossFightParameter;

		Timer.SetStartTimer();

		// The audio manager is initialised before the loop sounds start playing.
		FMODAudioManager.Get().Initial();
		FMODAudioManager.Get().PlayLoopSound(this._usingFMODDesc.FirstBossFightParams.MainMusicEvent);
		FMODAudioManager.Get().SetMainlyBossMusic(this._usingFMODDesc.FirstBossFightParams.MainMusicEvent);
		// The main boss music must be registered first, because this parameter is set on whichever
		// event was registered.
		FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 1);
		FMODAudioManager.Get().PlayLoopSound(this._usingFMODDesc.FirstBossFightParams.MiniBossAmbienceEvent);

		CurvedWorldParam curveWorldParam = HamsterdamParameter.Instance.UsingParam.CurvedWorldParams.Boss01Phase01;

		CurvedWorld_Assistant.SetParams(curveWorldParam);

		// Show LifeMeter
		UILifeMeter.Instance.Init();
		UILifeMeter.Instance.SwitchToLifeMeter();

		// Set background
		SceneObjectManager.Get().DoFirstMiniBossFightProcess();

		// Set Cornered camera.
		CameraCtrl.Get().SetRootToBossFightLocator(false);
		// The boss-fight root is set first, then the first mini-boss locator is applied.
		CameraCtrl.Get().SetRootToFirstMiniBossFightLocator(false);

		// Show input effect.
		HamsterdamUGUIManager.Get().EnableInputEffects();
		// Enable swipe effect.
		HamsterdamUGUIManager.Get().EnableTIASwipeEffect();

		// Set pivot for the backgound of first Mini Boss.
		CurvedWorld_Assistant.SetPivot(LocatorManager.Get().GetLocator(eLocatorType.POSITION_A));

		UIExecution.Instance.DisableDragExecuBtn();

		if(UIKOResource.Instance != null)
		{
			// The resource maximum is set to int.MaxValue, so the KO resource never fills in this
			// fight, and its icon is hidden.
			UIKOResource.Instance.MaxResourceValue = int.MaxValue;
			UIKOResource.Instance.grp_KOIcon.SetActive(false);
		}

		if(UICageKeyCount.Get() != null)
		{ UICageKeyCount.Get().Deactive(); }

		// Two separate delays drive the opening: the boss bomb throws use the Boss1 delay and
		// latency, and the mini-boss attacks use FirstAttackDelay.
		HamsterdamExtensions.SetDelayCall(this, 
											HamsterdamParameter.Instance.UsingParam.Boss1Parameter.FirstAttackDelayTime, 
											delegate 
											{ 
												BossFightManager.Get().
													StartBoss001ThrowingBomb(0, 
													HamsterdamParameter.Instance.UsingParam.Boss1Parameter.RegularThrowingBombLatency); 
											});
		
		
		// Listeners hear of the strategy only after UI, camera and attack timers are set up.
		HamsterdamExtensions.TryInvoke(OnEnterFirstMiniBossFightStrategyEvent);

		HamsterdamExtensions.SetDelayCall(this, 
											this._usingParam.FirstAttackDelay, 
											MiniBoss001Ctrl.Get().StartThrowingAttacks);
	
		// if player resolution is 4:3, set offset.
		float offset = UIResolutionMgr.Instance.NowResolution == eResolutionType.eRESOLUTION_4X3 ? 10 : 0;
		// The offset must be set before InitialCameraFov so that the 4:3 value of 10 is part of
		// the starting FOV.
		CameraCtrl.Get().SetOffsetFov(offset);

		CameraCtrl.Get().InitialCameraFov();
		// Eagle-eye FOV is the camera FOV plus 15; a 60 degree camera gives 75.
		CurvedWorld_Assistant.SetEagleEyeFOV(CameraCtrl.Get().MainCameraFov + 15);

		PlayerCtrlPhase4.Instance.AM.transform.localPosition = Vector3.zero; // reset player position

		PrototypePhase4Manager.GameEndEvent += GameEndHandler;
		UITutorial.Instance.PauseBtnMsg(eDialogCharacter.PIMM, StringDataMgr.Instance.GetString ("Str_MiniBoss1"));

        // Unsubscription in OnExit checks the same controller condition, so if the controller
        // state changes between enter and exit, the handler can stay subscribed.
        if (GlobalManager.Instance.IsConnectXBoxController ()) {
            GamepadController.OnPressButtonStart += UIPauseMenu.Instance.OpenPauseMenu;
        }

    }

	internal override void OnExit()
	{
		base.OnExit();

		// Stops every loop sound, including the main music and the ambience started in OnEnter.
		FMODAudioManager.Get().StopAllLoopSound();

		if(HamsterdamUGUIManager.Get() != null)
		{
			HamsterdamUGUIManager.Get().DisableInputEffects();
			HamsterdamUGUIManager.Get().DisableTIAInputEffects();

			// Swipe effect disalbe.
			HamsterdamUGUIManager.Get().DisableTIASwipeEffect();
		}

		PrototypePhase4Manager.GameEndEvent -= GameEndHandler;

        if (GlobalManager.Instance.IsConnectXBoxController ()) {
            GamepadController.OnPressButtonStart -= UIPauseMenu.Instance.OpenPauseMenu;
        }
    }

	
	public override void Update()
	{
		base.Update();

		// Keyboard control
		if(SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION && Input.GetKeyDown(KeyCode.Space))
		{
			BossFightManager.Get().StopBoss001Attacking();
			MiniBoss001Ctrl.Get().StopThrowing();
			MiniBoss001Ctrl.Get().Test_CallGetHitByCitizen();
		}
	}


	private void GameEndHandler()
	{
	}

	
#region properties
	public override eStrategy StrategyEnumId
	{
		get { return eStrategy.FIRST_MINI_BOSS_FIGHT; }
	}


#endregion
}
