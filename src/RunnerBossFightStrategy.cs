using System;

using Ellerel.CustomCamera;

using UnityEngine;

public class RunnerBossFightStrategy : TestRunnerStrategy
{
	// ***************************************************
	// Public Property
	// ***************************************************     
	public override eStrategy StrategyEnumId { get { return eStrategy.RUNNER_BOSS_FIGHT; } }


	#region 【StateMachineによるBoss実装】
	private CharacterStateMachine _statemachine;
    /// <summary>
    /// Static, so a value assigned here chooses the starting phase for every later fight until it
    /// is changed.
    /// </summary>
    public static Type EnterState = typeof( Manager.State.RunnerBoss_Phase1);
	#endregion

	// ***************************************************
	// Public Method
	// ***************************************************     

	public RunnerBossFightStrategy() { }

	internal override void OnEnter()
	{
		base.OnEnter();
		Timer.SetStartTimer ();

		HamsterdamUGUIManager.Get().EnableInputEffects();
		HamsterdamUGUIManager.Get().EnableTIASwipeEffect();

        //カメラセットアップ
        CameraCtrl.Get().SetRunnerBossCamera(0.5f, null);

        // Always uses the Boss02Phase01 curved-world settings, whatever EnterState is.
        var param = HamsterdamParameter.Instance.UsingParam.CurvedWorldParams.Boss02Phase01;
        CurvedWorld_Assistant.SetParams(param);

        // Subscribing before the delayed creation call makes sure the spawn event is caught.
        PrototypePhase4Manager.EnemySpawnCompleteEvent += BossCreatedComplete;
        this.SetDelayCall(1f, PrototypePhase4Manager.Instance.CreateRunnerBoss);
    }

	internal override void OnExit()
	{
		base.OnExit();
        FMODAudioManager.Get().StopAllLoopSound();
        
        // UI effects are disabled only when the UI manager still exists.
        if (HamsterdamUGUIManager.Get() != null)
        {
            HamsterdamUGUIManager.Get().DisableInputEffects();
            HamsterdamUGUIManager.Get().DisableTIAInputEffects();
            HamsterdamUGUIManager.Get().DisableTIASwipeEffect();
        }
        
        // Removing a handler that is not attached is a no-op for C# events, so this is harmless
        // after BossCreatedComplete has already unsubscribed.
        PrototypePhase4Manager.EnemySpawnCompleteEvent -= BossCreatedComplete;        
    }

    protected override void PlayLoopMusic()
    {
        FMODAudioManager.Get().Initial();
        FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.MainMusicEvent);
        FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().RunnerParams.ScooterLoopEvent);
        FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().RunnerParams.AmbienceOfStartEvent);
        FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.BossAmbienceEvent);
    }

    private void BossCreatedComplete(EnemyCtrlPhase4 EC)
    {
        // _statemachine stays null until the boss spawns, and the Space key in Update relies on
        // it.
        _statemachine = PrototypePhase4Manager.Instance.StateMachine;
        _statemachine.SetState(EnterState);
        EC.gameObject.SetActive(false);

        // The HP bar starts at 100 and is set to 85 for Phase2 or 60 for Phase3; Phase1 leaves the
        // bar untouched.
        if (EnterState == typeof(Manager.State.RunnerBoss_Phase2))
        {
            UIBossHP.Instance.Init(100);
            UIBossHP.Instance.SetHP(85);
        }

        if (EnterState == typeof(Manager.State.RunnerBoss_Phase3))
        {
            UIBossHP.Instance.Init(100);
            UIBossHP.Instance.SetHP(60);
        }

        // Unsubscribes so a later spawn does not restart the state machine.
        PrototypePhase4Manager.EnemySpawnCompleteEvent -= BossCreatedComplete;
    }


	public override void Update()
	{
		base.Update ();

		//Phase Reset
		if (!SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION) return;
		if (Input.GetKeyDown (KeyCode.R))
		{
			UIPauseMenu.Instance.ClickRestart (null);
		}

		if (Input.GetKeyDown (KeyCode.Space)) 
		{
            // Space cycles the phases 1 to 2 to 3 and back to 1. A state not in this list gives
            // index -1, which becomes 0, i.e. Phase1.
            var states = new Type[] { typeof(Manager.State.RunnerBoss_Phase1), typeof(Manager.State.RunnerBoss_Phase2), typeof(Manager.State.RunnerBoss_Phase3) };
            int index = Array.IndexOf(states, _statemachine.GetCurrentState().GetType());
            index = index + 1 >= states.Length ? 0 : index + 1;
            _statemachine.SetState(states[index]);
        }
	}
    
	/// <summary>
	/// The empty body replaces the parent's camera setup; the boss camera is set in OnEnter
	/// instead.
	/// </summary>
	protected override void SetRunnerCamera()
	{
		//--- 親クラスのカメラ処理実装を省略 ---
	}
    
    protected override void SetRunnerEnemies()
    {
        //--- 敵の生成処理を省略 ---
    }

	// Bossの場合追加の演出は必要なし
	protected override void GameEndHandler()
	{
		base.GameEndHandler ();
    }

	public override void DoCountDownProcess()
	{
		//--- カウントダウンの実装を省略 ---
	}

	protected override float GetCountDownTime()
	{
		// Gives a countdown length of zero for this strategy.
		return 0f;
	}
	protected override void DoCountDownEndProcess()
	{
	}
}
