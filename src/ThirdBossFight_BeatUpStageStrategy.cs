/*
 * Runs the beat-up stage of the third boss fight as a strategy. OnEnter sets up audio, camera, UI,
 * player placement and pooled objects, then subscribes to boss, player and game-end events. Each
 * time the beat-up controller raises StartAttackingStrategy, StartAttacking plays either an
 * initial timed-input attack or the next of three pattern attacks in shuffled order. Success and
 * failure handlers on the player's timed-input events remove themselves and schedule the next step
 * after a latency from the phase parameters. _currentTIAIndex and _initialTIAComplete carry that
 * progress between the delayed calls. The execution and game-end handlers cancel pending calls,
 * and OnExit removes every subscription.
 */
using System;
using Ellerel.CustomCamera;
using Ellerel.Parameter.CustomStructure;
using Ellerel.Utility.CustomStructure;
using UnityEngine;

public class ThirdBossFight_BeatUpStageStrategy : BaseStrategy
{
	/// <summary>
	/// Static event raised near the end of OnEnter, only when it has subscribers.
	/// </summary>
	public static Action OnEnterThirdBossFightStrategyBeatUpPhaseEvent;

	private Boss003BeatUpPhaseCtrl _extCtrl;

	private PlayerCtrl3rdBossFightExt _playerExtCtrl;

	/// <summary>
	/// The three pattern-attack starters. StartAttacking reshuffles them outside the last crush,
	/// and TIACompleteProcess reshuffles them after a full cycle, so the order written in OnEnter
	/// is only the starting order.
	/// </summary>
	private Action[] _attackTIAMethods;

	/// <summary>
	/// Index of the next pattern attack in _attackTIAMethods. TIACompleteProcess advances it and
	/// wraps it to 0 once it reaches the array length of 3.
	/// </summary>
	private int _currentTIAIndex;

	/// <summary>
	/// Set once the initial timed-input attack succeeds. StartAttacking reads it to choose between
	/// the initial attack and a pattern attack. Any failure and the dizzy last-hit cutscene clear
	/// it.
	/// </summary>
	private bool _initialTIAComplete;

	/// <summary>
	/// Phase parameters cached in OnEnter. They supply the attack latencies and the FOV used by the
	/// W test key.
	/// </summary>
	private ThirdBossFightPhase3Structure _usingParam;

	public override eStrategy StrategyEnumId => eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE;

	internal override void OnEnter()
	{
		base.OnEnter();
		SceneMenuMgr.Instance.testMap = true;
		SceneMenuMgr.Instance.TestBlockingState = true;
		MotionController.Get().MotionInputLock = false;
		// Assigned before any event subscription below, so a handler that fires never sees a null
		// array or parameter set.
		_attackTIAMethods = new Action[3] { DoSwipeTIAAttack, DoFranticTIAAttack, DoTimedTapTIAAttack };
		_usingParam = HamsterdamParameter.Instance.UsingParam.ThirdBossFightPhase3Parameter;
		FMODAudioManager fMODAudioManager = FMODAudioManager.Get();
		fMODAudioManager.Initial();
		fMODAudioManager.PlayLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent);
		fMODAudioManager.SetMainlyBossMusic(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent);
		// Sets the section parameter on the main boss music to 3. The game-clear handler later
		// sets it to 4 and the game-over handler sets it to 7.
		fMODAudioManager.SetParameterOnMainBossMusic("Boss_Stage_Section", 3f);
		fMODAudioManager.PlayLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.BossAmbienceEvent);
		CurvedWorldParam boss03Phase = HamsterdamParameter.Instance.UsingParam.CurvedWorldParams.Boss03Phase03;
		CurvedWorld_Assistant.SetParams(boss03Phase);
		GameObject objectForType = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.THIRD_BOSS_LAST_CRUSH_CITIZENS);
		Boss03Phase03Citizens component = objectForType.GetComponent<Boss03Phase03Citizens>();
		component.Initial();
		UILifeMeter.Instance.Init();
		UILifeMeter.Instance.SwitchToLifeMeter();
		// The life meter gets the player's current HP 0.1 s later through SetDelayCall, not
		// immediately.
		this.SetDelayCall(0.1f, delegate
		{
			UILifeMeter.Instance.SetPimmHP(PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP);
		});
		UIBossHP.Instance.Set2ndBar(0f);
		StageDataMgr.Instance.NowStageID = "StageB003";
		SceneObjectManager.Get().Initial();
		SceneObjectManager.Get().DoThirdBossFightProcess();
		CameraCtrl.Get().SetRootToDefault();
		CameraCtrl.Get().Animator.SetBool("IsBossStage", value: true);
		CameraCtrl.Get().SetAnimationCamera();
		BlackBlockerEffect.Get().Initial();
		var hamsterdamUGUIManager = HamsterdamUGUIManager.Get();
		hamsterdamUGUIManager.EnableInputEffects();
		hamsterdamUGUIManager.EnableTIASwipeEffect();
		CurvedWorld_Assistant.SetPivot(PlayerCtrlPhase4.Instance.transform, 0.5f);
		// The player is parented to its locator without keeping its world pose. Its local position
		// and rotation, and those of its AM transform, are then zeroed so the player sits exactly
		// on the locator.
		Transform locator = LocatorManager.Get().GetLocator(eLocatorType.PLAYER_LOCATOR);
		PlayerCtrlPhase4.Instance.transform.SetParent(locator, worldPositionStays: false);
		PlayerCtrlPhase4.Instance.transform.localPosition = Vector3.zero;
		PlayerCtrlPhase4.Instance.transform.localRotation = Quaternion.identity;
		PlayerCtrlPhase4.Instance.AM.transform.localPosition = Vector3.zero;
		PlayerCtrlPhase4.Instance.AM.transform.localRotation = Quaternion.identity;
		_playerExtCtrl = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrl3rdBossFightExt>();
		UIExecution.Instance.DisableDragExecuBtn();
		// Both UI singletons are null-checked, so the stage still loads when they are absent. The
		// Space test key later sets the resource maximum back to 100.
		if (UIKOResource.Instance != null)
		{
			UIKOResource.Instance.MaxResourceValue = int.MaxValue;
			UIKOResource.Instance.grp_KOIcon.SetActive(value: false);
		}
		if (UICageKeyCount.Get() != null)
		{
			UICageKeyCount.Get().Deactive();
		}
		objectForType = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.GOODIE_BAG_V2);
		// The pooled goodie bag is scaled to 1.5 and placed at (0, 0, 12). Its RecoverValue of
		// 10000 and AutoDestroyTimer of 10 are assigned after Initial().
		objectForType.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		objectForType.transform.position = new Vector3(0f, 0f, 12f);
		objectForType.SetActive(value: true);
		GoodieBagV2Ctrl goodieBag = objectForType.GetComponent<GoodieBagV2Ctrl>();
		goodieBag.Initial();
		goodieBag.RecoverValue = 10000f;
		goodieBag.AutoDestroyTimer = 10f;
		objectForType = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.THIRD_BOSS_BEATUP_PHASE);
		locator = LocatorManager.Get().GetLocator(eLocatorType.THIRD_BOSS_FIGHT_BEATUP_PHASE_BOSS_LOCATOR);
		objectForType.transform.SetParent(locator);
		objectForType.transform.localPosition = Vector3.zero;
		objectForType.transform.localRotation = Quaternion.identity;
		_extCtrl = objectForType.GetComponent<Boss003BeatUpPhaseCtrl>();
		PrototypePhase4Manager.Instance.LstEnemySet.Clear();
		// A 4:3 resolution gives a FOV offset of 10 and any other resolution gives 0. The
		// eagle-eye FOV is the main camera FOV plus 15, read after InitialCameraFov runs.
		float offsetFov = ((UIResolutionMgr.Instance.NowResolution == eResolutionType.eRESOLUTION_4X3) ? 10 : 0);
		CameraCtrl.Get().SetOffsetFov(offsetFov);
		CameraCtrl.Get().InitialCameraFov();
		CurvedWorld_Assistant.SetEagleEyeFOV(CameraCtrl.Get().MainCameraFov + 15f);
		// _extCtrl and _playerExtCtrl are assigned above, before their events are subscribed here.
		// OnExit removes each of these subscriptions again.
		_extCtrl.StartAttackingStrategy += StartAttacking;
		PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent += GameOverFMODMusicEventHandler;
		BossFightManager.OnGameClearEvent += GameClearFMODMusicEventHandler;
		PrototypePhase4Manager.GameEndEvent += GameEndHandler;
		_playerExtCtrl.DizzyLastHitCutsceneEvent += DoDizzyLastHitCutsceneHandler;
		_playerExtCtrl.Boss03Ph03ExecutionEvent += Boss03Ph03ExecutionHandler;
		if (OnEnterThirdBossFightStrategyBeatUpPhaseEvent != null)
		{
			OnEnterThirdBossFightStrategyBeatUpPhaseEvent();
		}
		// Pause on Start is wired only when a controller is connected. OnExit checks the same
		// condition before removing it.
		if (GlobalManager.Instance.IsConnectXBoxController())
		{
			GamepadController.OnPressButtonStart += UIPauseMenu.Instance.OpenPauseMenu;
		}
	}

	/// <summary>
	/// Tears the stage down. The four timed-input handlers are all removed whichever ones are
	/// attached, because removing a handler that is not attached does nothing in C#.
	/// </summary>
	internal override void OnExit()
	{
		base.OnExit();
		if (Boss03Phase03Citizens.Get() != null)
		{
			Boss03Phase03Citizens.Get().Destroy();
		}
		if (CameraCtrl.Get() != null)
		{
			CameraCtrl.Get().Animator.SetBool("IsBossStage", value: false);
		}
		_playerExtCtrl.KillMoveTween();
		// Unity's Object.Destroy takes effect at the end of the frame, so _extCtrl can still be
		// unsubscribed below in the same call.
		UnityEngine.Object.Destroy(_extCtrl.gameObject);
		FMODAudioManager.Get().StopAllLoopSound();
		MotionController.Get().MotionInputLock = true;
		if (HamsterdamUGUIManager.Get() != null)
		{
			var hamsterdamUGUIManager = HamsterdamUGUIManager.Get();
			hamsterdamUGUIManager.DisableInputEffects();
			hamsterdamUGUIManager.DisableTIAInputEffects();
			hamsterdamUGUIManager.DisableTIASwipeEffect();
		}
		_extCtrl.StartAttackingStrategy -= StartAttacking;
		_playerExtCtrl.DizzyLastHitCutsceneEvent -= DoDizzyLastHitCutsceneHandler;
		_playerExtCtrl.Boss03Ph03ExecutionEvent -= Boss03Ph03ExecutionHandler;
		PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent -= GameOverFMODMusicEventHandler;
		BossFightManager.OnGameClearEvent -= GameClearFMODMusicEventHandler;
		PrototypePhase4Manager.GameEndEvent -= GameEndHandler;
		PlayerCtrlPhase4.Instance.TimedInputSuccessEvent -= TIACompleteProcess;
		PlayerCtrlPhase4.Instance.TimedInputFailedEvent -= TIAFailedProcess;
		PlayerCtrlPhase4.Instance.TimedInputSuccessEvent -= InitialTIACompleteProcess;
		PlayerCtrlPhase4.Instance.TimedInputFailedEvent -= InitialTIAFailedProcess;
		if (GlobalManager.Instance.IsConnectXBoxController())
		{
			GamepadController.OnPressButtonStart -= UIPauseMenu.Instance.OpenPauseMenu;
		}
	}

	/// <summary>
	/// Entry point for every attack round. For example, the first boss event arrives with
	/// _initialTIAComplete false, so the initial attack runs. If it succeeds, a delayed
	/// StartAttacking call finds the flag set and runs the first shuffled pattern attack.
	/// </summary>
	private void StartAttacking()
	{
		// Outside the last crush, each round starts from index 0 with a fresh shuffle. During the
		// last crush the index is kept, so play resumes where it stopped.
		if (!Boss003BeatUpPhaseCtrl.Get().HasLastCrush)
		{
			_currentTIAIndex = 0;
			_attackTIAMethods.Shuffle();
		}
		if (_initialTIAComplete || Boss003BeatUpPhaseCtrl.Get().HasLastCrush)
		{
			// Before a pattern attack, the player is moved onto the beat-up player locator and its
			// local position and its animator's are zeroed.
			Transform locator = LocatorManager.Get().GetLocator(eLocatorType.THIRD_BOSS_FIGHT_BEATUP_PHASE_PLAYER_LOCATOR);
			_playerExtCtrl.transform.SetParent(locator, worldPositionStays: false);
			_playerExtCtrl.transform.localPosition = Vector3.zero;
			_playerExtCtrl.Animator.transform.localPosition = Vector3.zero;
			_attackTIAMethods[_currentTIAIndex]();
			PlayerCtrlPhase4.Instance.TimedInputSuccessEvent += TIACompleteProcess;
			PlayerCtrlPhase4.Instance.TimedInputFailedEvent += TIAFailedProcess;
		}
		else
		{
			DoInitialTIAAttack();
			PlayerCtrlPhase4.Instance.TimedInputSuccessEvent += InitialTIACompleteProcess;
			PlayerCtrlPhase4.Instance.TimedInputFailedEvent += InitialTIAFailedProcess;
		}
	}

	/// <summary>
	/// Each handler first removes both initial-attack handlers, so only one of success or failure
	/// acts per attack.
	/// </summary>
	private void InitialTIACompleteProcess()
	{
		PlayerCtrlPhase4.Instance.TimedInputSuccessEvent -= InitialTIACompleteProcess;
		PlayerCtrlPhase4.Instance.TimedInputFailedEvent -= InitialTIAFailedProcess;
		// Fury mode uses FuryAttackLatency and otherwise RegularAttackLatency is used. During the
		// last crush a fixed 1 s replaces both.
		float delay = ((!_extCtrl.IsInFuryMode) ? _usingParam.RegularAttackLatency : _usingParam.FuryAttackLatency);
		delay = ((!_extCtrl.HasLastCrush) ? delay : 1f);
		_initialTIAComplete = true;
		this.SetDelayCall(delay, StartAttacking);
	}

	private void InitialTIAFailedProcess()
	{
		PlayerCtrlPhase4.Instance.TimedInputSuccessEvent -= InitialTIACompleteProcess;
		PlayerCtrlPhase4.Instance.TimedInputFailedEvent -= InitialTIAFailedProcess;
		_initialTIAComplete = false;
		// A new round is scheduled only while the player's HP is above 0. At 0 nothing is
		// scheduled.
		if (PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP > 0f)
		{
			float delay = ((!_extCtrl.IsInFuryMode) ? _usingParam.RegularAttackLatency : _usingParam.FuryAttackLatency);
			delay = ((!_extCtrl.HasLastCrush) ? delay : 1f);
			this.SetDelayCall(delay, StartAttacking);
		}
	}

	/// <summary>
	/// Example with three attacks: after a success the index goes from 0 to 1, then 1 to 2, and
	/// ContinueTIAAttack is scheduled each time. From 2 to 3 it reaches the length, so the index
	/// wraps to 0, the array is reshuffled, and this method schedules nothing.
	/// </summary>
	private void TIACompleteProcess()
	{
		PlayerCtrlPhase4.Instance.TimedInputSuccessEvent -= TIACompleteProcess;
		PlayerCtrlPhase4.Instance.TimedInputFailedEvent -= TIAFailedProcess;
		PlayerCtrlPhase4.Instance.AM.SetBool(HashIDs.ToRegularAttack, value: false);
		_currentTIAIndex++;
		if (_currentTIAIndex >= _attackTIAMethods.Length)
		{
			_currentTIAIndex = 0;
			_attackTIAMethods.Shuffle();
		}
		else
		{
			float delay = ((!_extCtrl.IsInFuryMode) ? _usingParam.RegularAttackLatency : _usingParam.FuryAttackLatency);
			this.SetDelayCall(delay, ContinueTIAAttack);
		}
	}

	/// <summary>
	/// Starts the current pattern attack and re-attaches the pattern handlers. Unlike
	/// StartAttacking, it neither repositions the player nor checks the last crush.
	/// </summary>
	private void ContinueTIAAttack()
	{
		_attackTIAMethods[_currentTIAIndex]();
		PlayerCtrlPhase4.Instance.TimedInputSuccessEvent += TIACompleteProcess;
		PlayerCtrlPhase4.Instance.TimedInputFailedEvent += TIAFailedProcess;
	}

	private void TIAFailedProcess()
	{
		PlayerCtrlPhase4.Instance.TimedInputSuccessEvent -= TIACompleteProcess;
		PlayerCtrlPhase4.Instance.TimedInputFailedEvent -= TIAFailedProcess;
		PlayerCtrlPhase4.Instance.AM.SetBool(HashIDs.ToRegularAttack, value: false);
		if (PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP > 0f)
		{
			// A hit sends the next round back to the initial attack. It waits the after-hit
			// latency for fury or regular mode, or 1 s during the last crush.
			_initialTIAComplete = false;
			float delay = ((!_extCtrl.IsInFuryMode) ? _usingParam.RegularAttackLatencyAfterGetHit : _usingParam.FuryAttackLatencyAfterGetHit);
			delay = ((!_extCtrl.HasLastCrush) ? delay : 1f);
			this.SetDelayCall(delay, StartAttacking);
		}
	}

	public override void Update()
	{
		base.Update();
		// Keyboard shortcuts work only when ENABLE_KEYBOARD_TEST_FUNCTION is set. A, S, D and F
		// start the matching attack directly, and R restarts through the pause menu.
		if (!SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.A))
		{
			DoInitialTIAAttack();
		}
		if (Input.GetKeyDown(KeyCode.S))
		{
			DoSwipeTIAAttack();
		}
		if (Input.GetKeyDown(KeyCode.D))
		{
			DoTimedTapTIAAttack();
		}
		if (Input.GetKeyDown(KeyCode.F))
		{
			DoFranticTIAAttack();
		}
		if (Input.GetKeyDown(KeyCode.R))
		{
			UIPauseMenu.Instance.ClickRestart(null);
		}
		if (Input.GetKeyDown(KeyCode.Q))
		{
			// Q forces the last-crush sequence. It cancels a pending StartAttacking, detaches all
			// timed-input handlers, places the player on its locator, drives the boss, player and
			// camera animators, and sets HasLastCrush.
			this.RemoveDelayCall(StartAttacking);
			_playerExtCtrl.StateMachine.SetState(new DummyState());
			PlayerCtrlPhase4.Instance.TimedInputSuccessEvent -= TIACompleteProcess;
			PlayerCtrlPhase4.Instance.TimedInputFailedEvent -= TIAFailedProcess;
			PlayerCtrlPhase4.Instance.TimedInputSuccessEvent -= InitialTIACompleteProcess;
			PlayerCtrlPhase4.Instance.TimedInputFailedEvent -= InitialTIAFailedProcess;
			Transform locator = LocatorManager.Get().GetLocator(eLocatorType.THIRD_BOSS_FIGHT_BEATUP_PHASE_PLAYER_LOCATOR);
			_playerExtCtrl.transform.SetParent(locator, worldPositionStays: false);
			_playerExtCtrl.transform.localPosition = Vector3.zero;
			_playerExtCtrl.Animator.transform.localPosition = Vector3.zero;
			Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.Reset);
			Boss003Ctrl.Get().Animator.SetTrigger("DoDizzyLastHit");
			Boss003Ctrl.Get().Animator.SetFloat("BossIdleType", 1f);
			CameraCtrl.Get().Animator.SetFloat(HashIDs.IdleType, 1001f);
			_playerExtCtrl.Animator.SetTrigger("DoDizzyLastHit");
			_playerExtCtrl.Animator.SetFloat(HashIDs.PimIdleType, 1f);
			_playerExtCtrl.Animator.SetTrigger(HashIDs.DoLastCrush);
			Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoLastCrush);
			CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoLastCrush);
			Boss003BeatUpPhaseCtrl.Get().HasLastCrush = true;
		}
		if (Input.GetKeyDown(KeyCode.W))
		{
			// W interrupts the current timed-input attack. It cancels a pending StartAttacking,
			// detaches the handlers, resets queued animator triggers, fires the break trigger on
			// the player and moves the camera to BeatUpFOV over 0.1 s.
			this.RemoveDelayCall(StartAttacking);
			PlayerCtrlPhase4.Instance.TimedInputSuccessEvent -= TIACompleteProcess;
			PlayerCtrlPhase4.Instance.TimedInputFailedEvent -= TIAFailedProcess;
			PlayerCtrlPhase4.Instance.TimedInputSuccessEvent -= InitialTIACompleteProcess;
			PlayerCtrlPhase4.Instance.TimedInputFailedEvent -= InitialTIAFailedProcess;
			Boss003BeatUpPhaseCtrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
			Boss003BeatUpPhaseCtrl.Get().Animator.ResetTrigger(HashIDs.DoTimedInputAttack);
			PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.DoTIAInitial);
			PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.DoTIAAttack);
			PlayerCtrlPhase4.Instance.AM.SetTrigger("DoBreakTIAAttack");
			CameraCtrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
			CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoTimedInputAttack);
			CameraCtrl.Get().Animator.SetInteger(HashIDs.AttackType, 999);
			CameraCtrl.Get().DOFieldOfView(_usingParam.BeatUpFOV, 0.1f);
		}
		if (Input.GetKeyDown(KeyCode.Space))
		{
			// Space opens execution: it sets HasLastCrush, enables the drag button, shows the KO
			// icon and fills the KO resource.
			_extCtrl.HasLastCrush = true;
			UIExecution.Instance.EnableDragExecuBtn();
			UIKOResource.Instance.grp_KOIcon.SetActive(value: true);
			UIKOResource.Instance.MaxResourceValue = 100;
			UIKOResource.Instance.NowResourceValue = 999;
			ChainMgrPhase4.Instance.AddResourceCount(999);
			UIKOResource.Instance.UpdateResourceValue();
		}
	}

	private void DoDizzyLastHitCutsceneHandler()
	{
		// Clears the flag so the next StartAttacking runs the initial attack, unless HasLastCrush
		// is set, which takes the pattern path anyway.
		_initialTIAComplete = false;
	}

	private void Boss03Ph03ExecutionHandler()
	{
		// Stops the attack loop: cancels both kinds of pending delayed call and detaches every
		// timed-input handler.
		this.RemoveDelayCall(StartAttacking);
		this.RemoveDelayCall(ContinueTIAAttack);
		PlayerCtrlPhase4.Instance.TimedInputSuccessEvent -= TIACompleteProcess;
		PlayerCtrlPhase4.Instance.TimedInputFailedEvent -= TIAFailedProcess;
		PlayerCtrlPhase4.Instance.TimedInputSuccessEvent -= InitialTIACompleteProcess;
		PlayerCtrlPhase4.Instance.TimedInputFailedEvent -= InitialTIAFailedProcess;
	}

	private void DoInitialTIAAttack()
	{
		// Pending DoNext and ToRegularAttack triggers are cleared first, so a stale trigger cannot
		// fire alongside the new attack. Attack and generic types 0 then select what
		// DoTimedInputAttack plays.
		Boss003BeatUpPhaseCtrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
		Boss003BeatUpPhaseCtrl.Get().Animator.ResetTrigger(HashIDs.ToRegularAttack);
		CameraCtrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
		Boss003BeatUpPhaseCtrl.Get().Animator.SetInteger(HashIDs.AttackType, 0);
		Boss003BeatUpPhaseCtrl.Get().Animator.SetInteger(HashIDs.GenericType, 0);
		Boss003BeatUpPhaseCtrl.Get().Animator.SetTrigger(HashIDs.DoTimedInputAttack);
	}

	private void DoSwipeTIAAttack()
	{
		Boss003BeatUpPhaseCtrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
		Boss003BeatUpPhaseCtrl.Get().Animator.ResetTrigger(HashIDs.ToRegularAttack);
		CameraCtrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
		_extCtrl.OpenSwipeTIAPattern();
	}

	private void DoTimedTapTIAAttack()
	{
		Boss003BeatUpPhaseCtrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
		Boss003BeatUpPhaseCtrl.Get().Animator.ResetTrigger(HashIDs.ToRegularAttack);
		CameraCtrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
		_extCtrl.OpenTimedTapTIAPattern();
	}

	/// <summary>
	/// Unlike the swipe and timed-tap starters, this one also drives the player's animator directly
	/// before the controller opens the pattern.
	/// </summary>
	private void DoFranticTIAAttack()
	{
		Boss003BeatUpPhaseCtrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
		Boss003BeatUpPhaseCtrl.Get().Animator.ResetTrigger(HashIDs.ToRegularAttack);
		CameraCtrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
		PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.DoNext);
		PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.DoTIAAttack);
		PlayerCtrlPhase4.Instance.AM.SetInteger(HashIDs.AttackType, 201);
		_extCtrl.OpenFranticTIAPattern();
	}

	private void GameClearFMODMusicEventHandler()
	{
		FMODAudioManager fMODAudioManager = FMODAudioManager.Get();
		fMODAudioManager.PlayLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent);
		fMODAudioManager.SetParameterOnMainBossMusic("Boss_Stage_Section", 4f);
	}

	private void GameOverFMODMusicEventHandler()
	{
		FMODAudioManager fMODAudioManager = FMODAudioManager.Get();
		fMODAudioManager.PlayLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MainMusicEvent);
		fMODAudioManager.SetParameterOnMainBossMusic("Boss_Stage_Section", 7f);
	}

	/// <summary>
	/// Cancels pending delayed calls and detaches StartAttacking, so a later boss event cannot
	/// start a new round. OnExit removing StartAttacking again afterwards does nothing.
	/// </summary>
	private void GameEndHandler()
	{
		this.RemoveDelayCall(StartAttacking);
		this.RemoveDelayCall(ContinueTIAAttack);
		_extCtrl.StartAttackingStrategy -= StartAttacking;
	}
}
