/*
 * Runs the scripted tutorial stages of a fight by reacting to manager, player and enemy events,
 * branching on the current stage ID string. Demos are chains of timed steps: a step sets
 * HandStartPos and HandAnimationCompleteEvent, plays a hand swipe or tap, and the completion
 * callback makes an enemy act and schedules the next step. Static Action fields are hooks for
 * other code to raise on enemy wind-ups and player attacks, and handlers attached here mostly
 * remove themselves when they run, so each demo step fires once. Success counters on the shared
 * Instance advance the tutorial at fixed thresholds by showing pausing dialog messages.
 * Subscriptions are made in OnEnable and removed in OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Ellerel.CustomCamera;
using UnityEngine;

public class TutorialMgr : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the most recently awakened manager is the one reached; methods here
	/// also write their counters through it rather than through this.
	/// </summary>
	public static TutorialMgr Instance;

	/// <summary>
	/// Handlers added to this hook unsubscribe themselves on their first call, so a demo step
	/// reacts to one wind-up and ignores later ones.
	/// </summary>
	public static Action EnemyWindUpBEvent;

	public static Action EnemyWindUpAEvent;

	/// <summary>
	/// Raised with whether an attack was perfect; PerfectAttackCounter handles it and detaches
	/// itself after the fifth perfect attack.
	/// </summary>
	public static Action<bool> CheckPimmPerfectAttackEvent;

	public static Action PimmChargeAttackEvent;

	/// <summary>
	/// Invoked only through SpecificOuterEnemyAttack, whose null check makes the call a no-op when
	/// nothing is attached.
	/// </summary>
	public static Action<int> CallSpecificOuterEnemyAttack;

	public EnemyCtrlPhase4 CurrentRegularWindUpEnemy;

	/// <summary>
	/// Incremented by CheckCounter; reaching exactly 3 outside StageTut1-1_2 schedules the next
	/// dialog.
	/// </summary>
	public int ThrowBCount;

	public int MultiCounterCount;

	public int SuccessCounterCount;

	public int SuccessMultiCounterCount;

	public int SuccessTogetherCounterCount;

	public int ComboCount;

	public int PerfectAttackCount;

	public int ChargeAtkCount;

	/// <summary>
	/// Start offset for the hand swipe. Each step sets it just before the delayed
	/// CallSwipeRightHandAnimationOnEnemy, which reads the value current when it runs, so a step
	/// that overwrites it inside that delay changes where the hand starts.
	/// </summary>
	private Vector2 HandStartPos = default(Vector2);

	/// <summary>
	/// -1 means no specific next enemy attack; InnerIdleBlockingTutorialProcess puts it back to -1.
	/// </summary>
	public int SpecificNextEnemyAttackIdx = -1;

	private bool _lockNextEnemyAttack;

	private bool _lockPimmCharging;

	/// <summary>
	/// Continuation run when the hand animation ends; every demo step overwrites it, so only the
	/// most recently set continuation is passed to the hand.
	/// </summary>
	private Action HandAnimationCompleteEvent;

	/// <summary>
	/// 0 on the first Counter A demo of the combined sequence, which then moves on to the B
	/// wind-up; any later pass hands control to the player.
	/// </summary>
	private int CounterADemoCount;

	public bool LockInput;

	public int FailCounter;

	/// <summary>
	/// Enemy picked up by SetEnemyInnerIdle 0.8 s after spawning; another spawn within that window
	/// replaces it, and only the last one is switched to inner idle.
	/// </summary>
	private EnemyCtrlPhase4 TempEnemy;

	private bool Stage4End;

	public int TutorialKODeadCount;

	private int RegularAtkCount;

	/// <summary>
	/// Current hand-moving tween; it is killed before a new one is created so two tweens do not
	/// write the hand position at once.
	/// </summary>
	private Tween _handMoveTween;

	/// <summary>
	/// Recorded when the blocking enemy spawns in StageTut2-1_1 so CallBlockingExplain can cancel
	/// its pending block attack.
	/// </summary>
	private EnemyCtrlPhase4 tutorialBlockingEnemy;

	/// <summary>
	/// Counts scripted charge attacks in the charge demo; the third ends it. ChargeAtkCount
	/// separately counts the player's own charge attacks.
	/// </summary>
	private int ChatgeAtkCount;

	/// <summary>
	/// DisarmedProcess clears this through Instance before ordering a specific outer attack.
	/// </summary>
	public bool LockNextEnemyAttack
	{
		get
		{
			return _lockNextEnemyAttack;
		}
		set
		{
			_lockNextEnemyAttack = value;
		}
	}

	public bool LockPimmCharging
	{
		get
		{
			return _lockPimmCharging;
		}
		set
		{
			_lockPimmCharging = value;
		}
	}

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// PlayerCtrlPhase4.Instance must already exist when this runs; if it is null,
	/// OnFighterEntryCompletHandler is not attached for this enable.
	/// </summary>
	protected virtual void OnEnable()
	{
		PrototypePhase4Manager.EnemySpawnCompleteEvent += EnemyCreatedComplete;
		PrototypePhase4Manager.StageStartEvent += StageStart;
		PrototypePhase4Manager.ExecutionResouceFullEvent += KOResourceFull;
		PrototypePhase4Manager.FailOnTimeInputAttackEvent += DoFailOnTimeInputAttackTutorial;
		PrototypePhase4Manager.AddComboEvent += ComboCheck;
		if (PlayerCtrlPhase4.Instance != null)
		{
			PlayerCtrlPhase4.Instance.OnFighterEntryComplete += OnFighterEntryCompletHandler;
		}
	}

	/// <summary>
	/// Detaches every handler this class may attach, including the one-shot demo hooks. Removing a
	/// delegate that is not in an invocation list leaves the list unchanged, so this is correct
	/// whichever demo steps ran.
	/// </summary>
	protected virtual void OnDisable()
	{
		PrototypePhase4Manager.EnemySpawnCompleteEvent -= EnemyCreatedComplete;
		PrototypePhase4Manager.StageStartEvent -= StageStart;
		PrototypePhase4Manager.ExecutionResouceFullEvent -= KOResourceFull;
		BrickDetect.SwipeOnEvent -= SwipeTrashCan;
		PrototypePhase4Manager.FailOnTimeInputAttackEvent -= DoFailOnTimeInputAttackTutorial;
		PrototypePhase4Manager.AddComboEvent -= ComboCheck;
		PrototypePhase4Manager.ResetComboEvent -= ComboResetCheck;
		if (PlayerCtrlPhase4.Instance != null)
		{
			PlayerCtrlPhase4.Instance.OnFighterEntryComplete -= OnFighterEntryCompletHandler;
		}
		EnemyWindUpBEvent -= CallSwipeCounterB;
		EnemyWindUpAEvent -= DoWindUpADemo;
		EnemyWindUpAEvent -= DoWindUpADemo_together;
		EnemyWindUpBEvent -= CallSwipeCounterB_together;
		CheckPimmPerfectAttackEvent -= PerfectAttackCounter;
		PimmChargeAttackEvent -= ChargeAttackCounter;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Only StageF105 reacts to the fighter entry; every other stage ignores it.
	/// </summary>
	private void OnFighterEntryCompletHandler()
	{
		switch (StageDataMgr.Instance.NowStageID)
		{
		case "StageF105":
			UITutorial.Instance.PauseBtnMsg(eDialogCharacter.PIMM, StringDataMgr.Instance.GetString("Str_Tut1-5"));
			break;
		}
	}

	/// <summary>
	/// Per-stage setup when a stage begins. StageTut1-1_2 also arms CallSwipeCounterB, so the first
	/// B wind-up of that stage starts the single counter demo.
	/// </summary>
	private void StageStart()
	{
		switch (StageDataMgr.Instance.NowStageID)
		{
		case "StageTut1-1_2":
			UIKOResource.Instance.grp_KOIcon.SetActive(false);
			ChainMgrPhase4.Instance.MaxChainCount = 20;
			UILetterBox.Instance.Active();
			EnemyWindUpBEvent += CallSwipeCounterB;
			break;
		case "StageF102":
			UIKOResource.Instance.grp_KOIcon.SetActive(false);
			break;
		case "StageTut1-1_3":
			UIKOResource.Instance.grp_KOIcon.SetActive(false);
			// Zeroed before the UI refresh so the multi-swipe counter starts at 0 for this stage.
			Instance.SuccessMultiCounterCount = 0;
			UITutorial.Instance.UpdateMultiSwipeCount();
			break;
		}
	}

	/// <summary>
	/// Scheduled 1.5 s after the target enemy spawns in StageTut1-1_1; it zeroes the combo and
	/// hides the combo counter before play begins.
	/// </summary>
	private void Opening_v6()
	{
		UITutorial.Instance.BtnMsg(eDialogCharacter.PIMM, StringDataMgr.Instance.GetString("Str_Tut1-1_1"));
		Instance.ComboCount = 0;
		UITutorial.Instance.grp_ComboCounter.SetActive(false);
	}

	/// <summary>
	/// First step of the single counter demo: it unhooks itself so later B wind-ups do not restart
	/// the demo, then after 0.3 s swipes from (-300, -50) with DoCounterBDemo as the continuation.
	/// </summary>
	public void CallSwipeCounterB()
	{
		EnemyWindUpBEvent -= CallSwipeCounterB;
		HandStartPos = new Vector2(-300f, -50f);
		HandAnimationCompleteEvent = DoCounterBDemo;
		this.SetDelayCall(0.3f, CallSwipeRightHandAnimationOnEnemy);
	}

	/// <summary>
	/// Shared by several demo chains; the position and continuation come from the fields at call
	/// time, not when the delayed call was scheduled.
	/// </summary>
	private void CallSwipeRightHandAnimationOnEnemy()
	{
		UITutorialHand.Instance.CallSwiping_Right(HandStartPos, HandAnimationCompleteEvent);
	}

	private void DoCounterBDemo()
	{
		EnemyWindUpAEvent = null;
		// Plain assignment makes DoWindUpADemo the only handler on the A wind-up hook before enemy
		// 0 performs its tutorial action.
		EnemyWindUpAEvent = DoWindUpADemo;
		PrototypePhase4Manager.Instance.arrEnemy[0].TutorialSingleTap();
		// Lets the manager go on to the next enemy attack, which is expected to produce the A
		// wind-up handled by DoWindUpADemo.
		PrototypePhase4Manager.Instance.StopWaitingNextEnemyAttack();
	}

	/// <summary>
	/// Second demo step: on the A wind-up, after 0.3 s the hand swipes from (50, 0) and then
	/// DoCounterADemo counters the enemy in slot A.
	/// </summary>
	private void DoWindUpADemo()
	{
		HandStartPos = new Vector2(50f, 0f);
		HandAnimationCompleteEvent = DoCounterADemo;
		this.SetDelayCall(0.3f, CallSwipeRightHandAnimationOnEnemy);
		EnemyWindUpAEvent -= DoWindUpADemo;
	}

	private void DoCounterADemo()
	{
		PrototypePhase4Manager.Instance.CurrentEnemyInA.TutorialSingleTap();
		// The 1 s gap lets the counter play out before the letterbox lifts and the player gets the
		// message.
		this.SetDelayCall(1f, AfterCounterDemo);
	}

	private void AfterCounterDemo()
	{
		UILetterBox.Instance.Deactive();
		UITutorial.Instance.PauseBtnMsg(eDialogCharacter.GRANDPA, StringDataMgr.Instance.GetString("Str_Tut1-1_6"));
	}

	/// <summary>
	/// Counts player counters only while no letterbox is shown, so scripted demo counters never
	/// count. StageTut1-1_2 finishes at 3 and StageTut1-1_4 at 6; the equality test means counters
	/// past the threshold do not schedule the end message again.
	/// </summary>
	public void CheckCounter_v6()
	{
		if (StageDataMgr.Instance.NowStageID == "StageTut1-1_2" && !UILetterBox.Instance.IsLetterboxing)
		{
			Instance.SuccessCounterCount++;
			UITutorial.Instance.UpdateSwipeCount();
			UITutorial.Instance.CloseHint();
			if (Instance.SuccessCounterCount == 3)
			{
				// Gamepad and motion input are locked at the third success, before the 1.5 s delay
				// to the end message.
				GamepadController.Get().ControllerInputLock = true;
				MotionController.Get().MotionInputLock = true;
				this.SetDelayCall(1.5f, ToTutorial1_1_End);
			}
		}
		if (StageDataMgr.Instance.NowStageID == "StageTut1-1_4" && !UILetterBox.Instance.IsLetterboxing)
		{
			Instance.SuccessTogetherCounterCount++;
			UITutorial.Instance.UpdateTogetherTestCount();
			UITutorial.Instance.CloseHint();
			if (Instance.SuccessTogetherCounterCount == 6)
			{
				this.SetDelayCall(1.5f, ToTutorial1_4_End);
			}
		}
	}

	private void ToTutorial1_1_End()
	{
		UITutorial.Instance.PauseBtnMsg(eDialogCharacter.GRANDPA, StringDataMgr.Instance.GetString("Str_Tut1-1_7"));
	}

	/// <summary>
	/// Hooks the B wind-up before asking the manager for the next outer attack, so the handler is
	/// attached when that wind-up is raised.
	/// </summary>
	public void MultiAttackDemo()
	{
		EnemyWindUpBEvent += CallSwipeMultiAttackCounterB1;
		PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay();
	}

	/// <summary>
	/// One-shot: detaches itself, then after 0.2 s starts the first swipe on enemy 0.
	/// </summary>
	private void CallSwipeMultiAttackCounterB1()
	{
		EnemyWindUpBEvent -= CallSwipeMultiAttackCounterB1;
		this.SetDelayCall(0.2f, CallSwipeRightHandAnimationOnMultiAttackEnemy_B1);
	}

	private void CallSwipeRightHandAnimationOnMultiAttackEnemy_B1()
	{
		HandStartPos = new Vector2(-300f, -50f);
		HandAnimationCompleteEvent = DoMultiAttackCounterB1;
		UITutorialHand.Instance.CallSwiping_Right(HandStartPos, HandAnimationCompleteEvent);
	}

	/// <summary>
	/// Counters enemy 0, then 0.1 s later swipes toward enemy 2 from (100, 20) with CounterB3Enemy
	/// set for that swipe.
	/// </summary>
	private void DoMultiAttackCounterB1()
	{
		PrototypePhase4Manager.Instance.arrEnemy[0].TutorialSingleTap();
		this.SetDelayCall(0.1f, CallSwipeRightHandAnimationOnMultiAttackEnemy_B2);
	}

	private void CallSwipeRightHandAnimationOnMultiAttackEnemy_B2()
	{
		HandStartPos = new Vector2(100f, 20f);
		HandAnimationCompleteEvent = DoMultiAttackCounterB2;
		UITutorialHand.Instance.CounterB3Enemy = true;
		UITutorialHand.Instance.CallSwiping_Right(HandStartPos, HandAnimationCompleteEvent);
	}

	/// <summary>
	/// After the second counter the manager stops waiting; 2.5 s later the letterbox lifts, UI
	/// input comes back and the message appears.
	/// </summary>
	private void DoMultiAttackCounterB2()
	{
		PrototypePhase4Manager.Instance.arrEnemy[2].TutorialSingleTap();
		PrototypePhase4Manager.Instance.StopWaitingNextEnemyAttack();
		this.SetDelayCall(2.5f, MultiAttackDemoComplete);
	}

	private void MultiAttackDemoComplete()
	{
		UILetterBox.Instance.Deactive();
		HamsterdamUGUIManager.Get().EnableUIInput();
		UITutorial.Instance.PauseBtnMsg(eDialogCharacter.GRANDPA, StringDataMgr.Instance.GetString("Str_Tut1-1_7.2"));
	}

	/// <summary>
	/// Counts only in StageTut1-1_3; the third success schedules the end of the multi-attack part
	/// after 1.5 s.
	/// </summary>
	public void CheckMultiCounter_v6()
	{
		if (StageDataMgr.Instance.NowStageID == "StageTut1-1_3")
		{
			Instance.SuccessMultiCounterCount++;
			UITutorial.Instance.UpdateMultiSwipeCount();
			UITutorial.Instance.CloseHint();
			if (Instance.SuccessMultiCounterCount == 3)
			{
				this.SetDelayCall(1.5f, ToTutorial_MultiAtk_End);
			}
		}
	}

	private void ToTutorial_MultiAtk_End()
	{
		UITutorial.Instance.grp_SwipeCounter.SetActive(false);
		UITutorial.Instance.PauseBtnMsg(eDialogCharacter.GRANDPA, StringDataMgr.Instance.GetString("Str_Tut1-1_8"));
	}

	/// <summary>
	/// Starts the combined attack-and-counter demo. Each enemy's HP is reset by passing its own
	/// MaxHP back to SetMaxHP before the first scripted attack 0.4 s later.
	/// </summary>
	public void AttackAndCountetrDemo()
	{
		UILetterBox.Instance.Active();
		PrototypePhase4Manager.Instance.StopWaitingNextEnemyAttack();
		for (int i = 0; i < PrototypePhase4Manager.Instance.arrEnemy.Length; i++)
		{
			HPCtrl enemyHPCtrl = PrototypePhase4Manager.Instance.arrEnemy[i].EnemyHPCtrl;
			enemyHPCtrl.SetMaxHP(enemyHPCtrl.MaxHP);
		}
		this.SetDelayCall(0.4f, CallAttackA);
	}

	private void CallAttackA()
	{
		UITutorialHand.Instance.CallTapping(new Vector2(200f, -130f));
		PlayerCtrlPhase4.Instance.DoRegularAttack();
		// Started by name so that StopCoroutine with the same string can cancel a still running
		// copy first; Unity's string StopCoroutine only stops coroutines started by name.
		StopCoroutine("DoPimmAttackA");
		StartCoroutine("DoPimmAttackA");
	}

	/// <summary>
	/// Second attack 0.7 s after the first, then DoWindUpADemo_together becomes the only A wind-up
	/// handler.
	/// </summary>
	private IEnumerator DoPimmAttackA()
	{
		yield return new WaitForSeconds(0.7f);
		PlayerCtrlPhase4.Instance.DoRegularAttack();
		EnemyWindUpAEvent = null;
		EnemyWindUpAEvent = DoWindUpADemo_together;
	}

	private void DoWindUpADemo_together()
	{
		UITutorialHand.Instance.CloseTapping();
		HandStartPos = new Vector2(50f, 0f);
		HandAnimationCompleteEvent = DoCounterADemo_together;
		this.SetDelayCall(0.3f, CallSwipeRightHandAnimationOnEnemy);
		EnemyWindUpAEvent -= DoWindUpADemo_together;
	}

	/// <summary>
	/// The combined loop runs A counter, B wind-up, counters on enemies 0 and 2, then back to
	/// CallAttackA and a second A counter. On the first pass CounterADemoCount goes from 0 to 1 and
	/// the loop continues; on the second pass CallPlayerTryIt ends the demo.
	/// </summary>
	private void DoCounterADemo_together()
	{
		PrototypePhase4Manager.Instance.CurrentEnemyInA.TutorialSingleTap();
		if (CounterADemoCount == 0)
		{
			CounterADemoCount++;
			this.SetDelayCall(1f, CallEnemyBWindUp);
		}
		else
		{
			this.SetDelayCall(1f, CallPlayerTryIt);
		}
	}

	private void CallEnemyBWindUp()
	{
		PlayerCtrlPhase4.Instance.DoRegularAttack();
		StopCoroutine("DoPimmRegularAtkDemo_together");
		StartCoroutine("DoPimmRegularAtkDemo_together");
	}

	/// <summary>
	/// The B handler is attached between the two attacks and the outer attack is requested 0.2 s
	/// later, so the hook is in place before that wind-up.
	/// </summary>
	private IEnumerator DoPimmRegularAtkDemo_together()
	{
		yield return new WaitForSeconds(0.5f);
		PlayerCtrlPhase4.Instance.DoRegularAttack();
		EnemyWindUpBEvent += CallSwipeCounterB_together;
		yield return new WaitForSeconds(0.2f);
		PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay();
	}

	private void CallSwipeCounterB_together()
	{
		EnemyWindUpBEvent -= CallSwipeCounterB_together;
		this.SetDelayCall(0.3f, CallSwipeRightHandAnimationOnEnemy_B1);
	}

	private void CallSwipeRightHandAnimationOnEnemy_B1()
	{
		HandStartPos = new Vector2(-300f, -50f);
		HandAnimationCompleteEvent = DoCounterB1_together;
		UITutorialHand.Instance.CallSwiping_Right(HandStartPos, HandAnimationCompleteEvent);
	}

	private void DoCounterB1_together()
	{
		PrototypePhase4Manager.Instance.arrEnemy[0].TutorialSingleTap();
		this.SetDelayCall(0.2f, CallSwipeRightHandAnimationOnEnemy_B2);
	}

	private void CallSwipeRightHandAnimationOnEnemy_B2()
	{
		HandStartPos = new Vector2(100f, 20f);
		HandAnimationCompleteEvent = DoCounterB2_together;
		UITutorialHand.Instance.CounterB3Enemy = true;
		UITutorialHand.Instance.CallSwiping_Right(HandStartPos, HandAnimationCompleteEvent);
	}

	/// <summary>
	/// Closes the loop: 1.5 s after the second B counter the demo goes back to CallAttackA for the
	/// second A wind-up.
	/// </summary>
	private void DoCounterB2_together()
	{
		PrototypePhase4Manager.Instance.arrEnemy[2].TutorialSingleTap();
		PrototypePhase4Manager.Instance.StopWaitingNextEnemyAttack();
		this.SetDelayCall(1.5f, CallAttackA);
	}

	/// <summary>
	/// Switches the stage ID to StageTut1-1_4 without loading a stage, so ID checks such as
	/// CheckCounter_v6 now count together-counters. The enemy ID list is replaced with six entries,
	/// HP is reset, and the together counter is zeroed for the player's turn.
	/// </summary>
	private void CallPlayerTryIt()
	{
		UITutorialHand.Instance.CloseTapping();
		UILetterBox.Instance.Deactive();
		StageDataMgr.Instance.NowStageID = "StageTut1-1_4";
		PrototypePhase4Manager.Instance.LstEnemyID.Clear();
		PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_NoSpecial_Sml");
		PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_NoSpecial_Med");
		PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_NoSpecial_Sml");
		PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_NoSpecial_Sml");
		PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_NoSpecial_Med");
		PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_NoSpecial_Sml");
		for (int i = 0; i < PrototypePhase4Manager.Instance.arrEnemy.Length; i++)
		{
			HPCtrl enemyHPCtrl = PrototypePhase4Manager.Instance.arrEnemy[i].EnemyHPCtrl;
			enemyHPCtrl.SetMaxHP(enemyHPCtrl.MaxHP);
		}
		UITutorial.Instance.PauseBtnMsg(eDialogCharacter.GRANDPA, StringDataMgr.Instance.GetString("Str_Tut1-1_9"));
		Instance.SuccessTogetherCounterCount = 0;
		UITutorial.Instance.UpdateTogetherTestCount();
	}

	private void ToTutorial1_4_End()
	{
		UITutorial.Instance.PauseBtnMsg(eDialogCharacter.GRANDPA, StringDataMgr.Instance.GetString("Str_Tut1-1_10"));
	}

	/// <summary>
	/// Picks the controller or touch hint and shows it in the three counter stages; in any other
	/// stage nothing happens.
	/// </summary>
	public void CheckCounterAFail()
	{
		string hint = StringDataMgr.Instance.GetString("Str_TutHint_02");
		if (GlobalManager.Instance.IsConnectXBoxController())
		{
			hint = StringDataMgr.Instance.GetString("Str_TutHint_02_Con");
		}
		if (StageDataMgr.Instance.NowStageID == "StageTut1-1_2")
		{
			UITutorial.Instance.OpenHint(hint);
		}
		if (StageDataMgr.Instance.NowStageID == "StageTut1-1_3")
		{
			UITutorial.Instance.OpenHint(hint);
		}
		if (StageDataMgr.Instance.NowStageID == "StageTut1-1_4")
		{
			UITutorial.Instance.OpenHint(hint);
		}
	}

	/// <summary>
	/// Same hint and stage rules as CheckCounterAFail.
	/// </summary>
	public void CheckCounterBFail()
	{
		string hint = StringDataMgr.Instance.GetString("Str_TutHint_02");
		if (GlobalManager.Instance.IsConnectXBoxController())
		{
			hint = StringDataMgr.Instance.GetString("Str_TutHint_02_Con");
		}
		if (StageDataMgr.Instance.NowStageID == "StageTut1-1_2")
		{
			UITutorial.Instance.OpenHint(hint);
		}
		if (StageDataMgr.Instance.NowStageID == "StageTut1-1_3")
		{
			UITutorial.Instance.OpenHint(hint);
		}
		if (StageDataMgr.Instance.NowStageID == "StageTut1-1_4")
		{
			UITutorial.Instance.OpenHint(hint);
		}
	}

	/// <summary>
	/// A perfect attack advances the count and clears the guidance; at exactly 5 the handler
	/// detaches itself and the counter UI hides. Any other attack only shows the controller or
	/// touch hint.
	/// </summary>
	public void PerfectAttackCounter(bool IsPerfectAttack)
	{
		if (IsPerfectAttack)
		{
			PerfectAttackCount++;
			UITutorial.Instance.UpdatePerfectAttackCount();
			UITutorialHand.Instance.CloseTapping();
			UITutorial.Instance.CloseHint();
			if (PerfectAttackCount == 5)
			{
				CheckPimmPerfectAttackEvent -= PerfectAttackCounter;
				UITutorial.Instance.grp_PerfectAttackCounter.SetActive(false);
				UITutorial.Instance.BtnMsg(eDialogCharacter.PIMM, StringDataMgr.Instance.GetString("Str_Tut1-3_3"));
			}
		}
		else
		{
			string hint = StringDataMgr.Instance.GetString("Str_TutHint_03");
			if (GlobalManager.Instance.IsConnectXBoxController())
			{
				hint = StringDataMgr.Instance.GetString("Str_TutHint_03_Con");
			}
			UITutorial.Instance.OpenHint(hint);
		}
	}

	public void CallLockInput()
	{
		LockInput = true;
	}

	/// <summary>
	/// Counts failures until GetHitCount is reached, then resets and pauses with a message. With
	/// GetHitCount 3, the first two calls do nothing and the third shows the dialog and sets
	/// FailCounter back to 0; with 0 or less every call shows it.
	/// </summary>
	public void FailCounterCheck(int GetHitCount)
	{
		FailCounter++;
		if (FailCounter >= GetHitCount)
		{
			FailCounter = 0;
			UITutorial.Instance.PauseBtnMsg(eDialogCharacter.GRANDPA, string.Empty);
		}
	}

	/// <summary>
	/// A successful counter clears FailCounter. At exactly 3 the message is scheduled after 1.5 s,
	/// except in StageTut1-1_2, where this method takes no action at 3.
	/// </summary>
	public void CheckCounter()
	{
		ThrowBCount++;
		FailCounter = 0;
		if (ThrowBCount == 3 && StageDataMgr.Instance.NowStageID == "StageTut1-1_2")
		{
		}
		else if (ThrowBCount == 3)
		{
			this.SetDelayCall(1.5f, ToMultiAttackTutorial);
		}
	}

	private void ToMultiAttackTutorial()
	{
		UITutorial.Instance.PauseBtnMsg(eDialogCharacter.GRANDPA, string.Empty);
	}

	/// <summary>
	/// The third multi-counter schedules the next dialog after 1.5 s; later counters do not
	/// schedule it again.
	/// </summary>
	public void CheckMultiCounter()
	{
		MultiCounterCount++;
		if (MultiCounterCount == 3)
		{
			this.SetDelayCall(1.5f, ToExecutionTutorial);
		}
	}

	private void ToExecutionTutorial()
	{
		UITutorial.Instance.PauseBtnMsg(eDialogCharacter.GRANDPA, string.Empty);
	}

	public void IntroComplete()
	{
		UITutorial.Instance.PauseBtnMsg(eDialogCharacter.PIMM, string.Empty);
	}

	private void TrainingStory()
	{
		UITutorial.Instance.CloseHint();
		UITutorial.Instance.BtnMsg(eDialogCharacter.PIMM, string.Empty);
	}

	public void BackToIntroFight()
	{
		UITutorial.Instance.PauseBtnMsg(eDialogCharacter.PIMM, string.Empty);
	}

	/// <summary>
	/// Per-stage setup for each spawned enemy. In StageTut1-1_1 and StageTut1-3_1 every spawn is
	/// placed at position A, made the current A and target enemy, kept from attacking, and switched
	/// to inner idle 0.8 s later; only the matching enemy ID gets 9000 HP and the opening dialog.
	/// </summary>
	private void EnemyCreatedComplete(EnemyCtrlPhase4 EC)
	{
		GameStage currentPlayStage = StageDataMgr.Instance.CurrentPlayStage;
		switch (StageDataMgr.Instance.NowStageID)
		{
		case "StageTut1-1_1":
		{
			UIKOResource.Instance.grp_KOIcon.SetActive(false);
			// The test flag on SceneMenuMgr chooses which enemy ID counts as the opening target.
			string targetID = ((!SceneMenuMgr.Instance.TestUsingMOKUJINinTutorial) ? "Tut_NoAttack_Med" : "Tut_NoAttack_Med_MKJ");
			if (EC.EnemyID == targetID)
			{
				EC.EnemyHPCtrl.SetMaxHP(9000f);
				this.SetDelayCall(1.5f, Opening_v6);
			}
			EC.gameObject.transform.position = PrototypePhase4Manager.Instance.AttackPositionA.transform.position;
			// Each spawn overwrites the current A and target enemy, so with several spawns the
			// last one holds slot A.
			PrototypePhase4Manager.Instance.SetCurrentEnemyInA(EC);
			PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(EC);
			EC.DontAttackInA = true;
			TempEnemy = EC;
			Invoke("SetEnemyInnerIdle", 0.8f);
			break;
		}
		case "StageTut1-1_2":
			EC.EnemyHPCtrl.SetMaxHP(9000f);
			break;
		case "StageTut1-3_1":
			// In the test runner scene this stage skips all setup; Application.loadedLevelName is
			// Unity's legacy name for the loaded scene.
			if (Application.loadedLevelName == "CoreMechanicPhase4_testRunnerStage")
			{
				break;
			}
			UIKOResource.Instance.grp_KOIcon.SetActive(false);
			if (EC.EnemyID == "Tut_NoAttack_Med")
			{
				EC.EnemyHPCtrl.SetMaxHP(9000f);
				UITutorial.Instance.BtnMsg(eDialogCharacter.PIMM, StringDataMgr.Instance.GetString("Str_Tut1-3_1"));
			}
			EC.gameObject.transform.position = PrototypePhase4Manager.Instance.AttackPositionA.transform.position;
			PrototypePhase4Manager.Instance.SetCurrentEnemyInA(EC);
			PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(EC);
			EC.DontAttackInA = true;
			TempEnemy = EC;
			Invoke("SetEnemyInnerIdle", 0.8f);
			break;
		case "StageTut1-3_2":
			EC.EnemyHPCtrl.SetMaxHP(9000f);
			break;
		case "StageTut2-1_1":
			UIKOResource.Instance.grp_KOIcon.SetActive(false);
			if (EC.EnemyID == "Tut_2-1_BlockLrg")
			{
				tutorialBlockingEnemy = EC;
				UITutorial.Instance.PauseBtnMsg(eDialogCharacter.PIMM, StringDataMgr.Instance.GetString("Str_Tut2-1_1"));
				// Charging stays locked while the blocking explanation plays.
				Instance.LockPimmCharging = true;
			}
			break;
		}
	}

	/// <summary>
	/// Run by Invoke 0.8 s after a spawn, using whichever enemy TempEnemy holds by then. Only
	/// StageF006 lets that enemy attack again from slot A.
	/// </summary>
	private void SetEnemyInnerIdle()
	{
		TempEnemy.SetEnemyIdleType(eEnemyIdleType.A_IDLE_AWAKE);
		TempEnemy.SetLocatorState(eEnemyLocatorStatePh4.Inner);
		TempEnemy.HPBarVisible(true);
		if (StageDataMgr.Instance.NowStageID == "StageF006")
		{
			TempEnemy.DontAttackInA = false;
		}
	}

	/// <summary>
	/// In StageTut1-3_2, the call for the no-attack enemy queues three IDs, spawns into locators
	/// B_1, B_2 and B_3, restores the camera and UI, and starts the KO count at 0. Each later call
	/// in that stage for another enemy adds one KO, and the third shows the next message.
	/// </summary>
	public void SpecialSpawning(EnemyCtrlPhase4 enemy)
	{
		if (StageDataMgr.Instance.NowStageID == "StageTut1-3_2" && enemy.EnemyID == "Tut_NoAttack_Med")
		{
			PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_OnlyAttack_Sml");
			PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_OnlyAttack_Med");
			PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_OnlyAttack_Lrg");
			PrototypePhase4Manager.Instance.SpawnNextEnemyByID(eLocatorType.B_1);
			PrototypePhase4Manager.Instance.SpawnNextEnemyByID(eLocatorType.B_2);
			PrototypePhase4Manager.Instance.SpawnNextEnemyByID(eLocatorType.B_3);
			CameraCtrl.Get().SetRootToDefault();
			CameraCtrl.Get().SetNonAnimationCamera();
			UITutorialHand.Instance.CloseTapping();
			UILetterBox.Instance.Deactive();
			UITutorial.Instance.PauseBtnMsg(eDialogCharacter.PIMM, StringDataMgr.Instance.GetString("Str_Tut1-3_5"));
			TutorialKODeadCount = 0;
			UIKOResource.Instance.grp_KOIcon.SetActive(true);
			UIExecution.Instance.dragExecuBtnCmp.transform.parent.gameObject.SetActive(true);
			UITutorial.Instance.UpdateKOCount();
		}
		else if (StageDataMgr.Instance.NowStageID == "StageTut1-3_2")
		{
			TutorialKODeadCount++;
			UITutorial.Instance.UpdateKOCount();
			if (TutorialKODeadCount == 3)
			{
				UITutorial.Instance.PauseBtnMsg(eDialogCharacter.PIMM, StringDataMgr.Instance.GetString("Str_Tut1-3_6"));
			}
		}
	}

	/// <summary>
	/// Rewrites the caller's list in place. In StageF002 only the first large ID stays and later
	/// ones become medium, so [Lrg, Sml, Lrg, Lrg] becomes [Lrg, Sml, Med, Med].
	/// </summary>
	public void TestEnemyCheck(ref List<string> LstEnemyID)
	{
		switch (StageDataMgr.Instance.NowStageID)
		{
		case "StageF002":
		{
			bool foundFirstLarge = false;
			for (int i = 0; i < LstEnemyID.Count; i++)
			{
				if (LstEnemyID[i] == "Tut_OnlyAttack_Lrg")
				{
					if (!foundFirstLarge)
					{
						foundFirstLarge = true;
					}
					else
					{
						LstEnemyID[i] = "Tut_OnlyAttack_Med";
					}
				}
			}
			break;
		}
		case "StageF003":
		{
			bool foundFirstMultiLarge = false;
			for (int j = 0; j < LstEnemyID.Count; j++)
			{
				if (LstEnemyID[j] == "Tut_OnlyMulti_Lrg")
				{
					if (!foundFirstMultiLarge)
					{
						foundFirstMultiLarge = true;
					}
					else
					{
						// Later multi large IDs alternate by index: odd becomes medium, even
						// becomes small. Indices 0, 1, 2 all large give large, medium, small.
						LstEnemyID[j] = ((j % 2 != 0) ? "Tut_OnlyMulti_Med" : "Tut_OnlyMulti_Sml");
					}
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Starts the scripted regular-attack demo with one attack and the tap hand shown, then the
	/// repeating coroutine adds the rest.
	/// </summary>
	public void CallPimmRegularAtkDemo()
	{
		UILetterBox.Instance.Active();
		UITutorialHand.Instance.CallTapping(new Vector2(200f, -130f));
		HamsterdamUGUIManager.Get().PlayTapEchoEffect(UITutorialHand.Instance.win_HandGRP.transform.position);
		PlayerCtrlPhase4.Instance.DoRegularAttack();
		RegularAtkCount = 0;
		StopCoroutine("DoPimmRegularAtkDemo");
		StartCoroutine("DoPimmRegularAtkDemo");
	}

	/// <summary>
	/// Each pass waits 0.7 s, attacks, counts and restarts itself, so with the first attack in
	/// CallPimmRegularAtkDemo there are six attacks before the pass that sees 5 ends the demo. In
	/// StageTut1-3_2 it never ends itself; KOResourceFull stops it there.
	/// </summary>
	private IEnumerator DoPimmRegularAtkDemo()
	{
		yield return new WaitForSeconds(0.7f);
		if (RegularAtkCount == 5 && StageDataMgr.Instance.NowStageID != "StageTut1-3_2")
		{
			UILetterBox.Instance.Deactive();
			UITutorialHand.Instance.CloseTapping();
			if (StageDataMgr.Instance.NowStageID == "StageTut1-1_1")
			{
				UITutorial.Instance.BtnMsg(eDialogCharacter.GRANDPA, StringDataMgr.Instance.GetString("Str_Tut1-1_4"));
			}
			else
			{
				UITutorial.Instance.BtnMsg(eDialogCharacter.PIMM, StringDataMgr.Instance.GetString("Str_Tut1-3_2"));
			}
			yield break;
		}
		RegularAtkCount++;
		HamsterdamUGUIManager.Get().PlayTapEchoEffect(UITutorialHand.Instance.win_HandGRP.transform.position);
		PlayerCtrlPhase4.Instance.DoRegularAttack();
		// Restarting by name rather than looping keeps the newest copy reachable by the string
		// StopCoroutine calls.
		StartCoroutine("DoPimmRegularAtkDemo");
	}

	/// <summary>
	/// Only StageTut1-1_1 reacts. The combo count shows only outside the letterbox, a combo of 3
	/// clears the hand and hint, and a combo of 10 shows the next message even during a letterbox.
	/// </summary>
	private void ComboCheck(int combo)
	{
		if (StageDataMgr.Instance.NowStageID == "StageTut1-1_1")
		{
			if (!UILetterBox.Instance.IsLetterboxing)
			{
				Instance.ComboCount = combo;
				UITutorial.Instance.UpdateComboCount();
			}
			if (combo == 3 && !UILetterBox.Instance.IsLetterboxing)
			{
				UITutorialHand.Instance.CloseTapping();
				UITutorial.Instance.CloseHint();
			}
			if (combo == 10)
			{
				UITutorial.Instance.PauseBtnMsg(eDialogCharacter.GRANDPA, StringDataMgr.Instance.GetString("Str_Tut1-1_5"));
			}
		}
	}

	/// <summary>
	/// After a combo reset outside the letterbox, StageTut1-1_1 shows the tap hand and hint and
	/// zeroes the shown combo; StageTut1-1_4 shows only the hint.
	/// </summary>
	public void ComboResetCheck()
	{
		switch (StageDataMgr.Instance.NowStageID)
		{
		case "StageTut1-1_1":
			if (!UILetterBox.Instance.IsLetterboxing)
			{
				UITutorialHand.Instance.CallTapping(new Vector2(200f, -130f));
				string comboHint = StringDataMgr.Instance.GetString("Str_TutHint_01");
				if (GlobalManager.Instance.IsConnectXBoxController())
				{
					comboHint = StringDataMgr.Instance.GetString("Str_TutHint_01_Con");
				}
				UITutorial.Instance.OpenHint(comboHint);
				Instance.ComboCount = 0;
				UITutorial.Instance.UpdateComboCount();
			}
			break;
		case "StageTut1-1_4":
			if (!UILetterBox.Instance.IsLetterboxing)
			{
				string tryHint = StringDataMgr.Instance.GetString("Str_TutHint_01");
				if (GlobalManager.Instance.IsConnectXBoxController())
				{
					tryHint = StringDataMgr.Instance.GetString("Str_TutHint_01_Con");
				}
				UITutorial.Instance.OpenHint(tryHint);
			}
			break;
		}
	}

	/// <summary>
	/// When the KO resource fills, StageF006 and StageT005 pause the specific enemy in slot A
	/// unless the drag icon is already shown. In StageTut1-3_2 the regular attack demo stops and
	/// the drag-to-KO guide starts 1 s later.
	/// </summary>
	private void KOResourceFull()
	{
		switch (StageDataMgr.Instance.NowStageID)
		{
		case "StageF006":
		case "StageT005":
			if (!UITutorial.Instance.pic_FingerDragIcon.activeSelf)
			{
				EnemyCtrlPhase4 currentEnemyInA = PrototypePhase4Manager.Instance.CurrentEnemyInA;
				if (currentEnemyInA != null && currentEnemyInA.EnemyID == "Tut_OnlyAttack_MKJ")
				{
					UITutorial.Instance.TutorialMsg(string.Empty);
					currentEnemyInA.DontAttackInA = true;
					currentEnemyInA.SetEnemyIdleType(eEnemyIdleType.A_IDLE_AWAKE);
					UITutorial.Instance.PauseBtnMsg(eDialogCharacter.GRANDPA, string.Empty);
				}
			}
			break;
		case "StageTut1-3_2":
			if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null && PrototypePhase4Manager.Instance.CurrentEnemyInA.EnemyID == "Tut_NoAttack_Med")
			{
				UITutorialHand.Instance.CloseTapping();
				StopCoroutine("DoPimmRegularAtkDemo");
				this.SetDelayCall(1f, MoveHandToIcon);
			}
			break;
		}
	}

	/// <summary>
	/// On a controller the hand snaps to (200, -130) with hold prompts, the drag hint follows at 2
	/// s and CallDragKOIcon at 3 s. Otherwise the hand eases from where it is to (0, -200) over 1 s
	/// and CallDragKOIcon runs on completion.
	/// </summary>
	private void MoveHandToIcon()
	{
		UITutorialHand.Instance.win_HandGRP.SetActive(true);
		Vector2 CurrentPos = UITutorialHand.Instance.win_HandGRP.GetComponent<RectTransform>().anchoredPosition;
		if (GlobalManager.Instance.IsConnectXBoxController())
		{
			UITutorialHand.Instance.CallControllerLTRTHolding();
			UITutorialHand.Instance.SetText("                       " + StringDataMgr.Instance.GetString("Str_TutIcon_01"));
			UITutorialHand.Instance.win_HandGRP.GetComponent<RectTransform>().anchoredPosition = new Vector2(200f, -130f);
			this.SetDelayCall(2f, UITutorialHand.Instance.CallControllerDragKO);
			this.SetDelayCall(3f, CallDragKOIcon);
		}
		else
		{
			_handMoveTween.Kill();
			// The tween moves a captured local vector, and OnUpdate copies it into the hand's
			// anchoredPosition each frame.
			_handMoveTween = DOTween.To(() => CurrentPos, delegate(Vector2 localpos)
			{
				CurrentPos = localpos;
			}, new Vector2(0f, -200f), 1f).SetEase(Ease.OutQuart).OnUpdate(delegate
			{
				UITutorialHand.Instance.win_HandGRP.GetComponent<RectTransform>().anchoredPosition = CurrentPos;
			})
				.OnComplete(delegate
				{
					CallDragKOIcon();
				})
				.Play();
		}
	}

	/// <summary>
	/// The execution drag button follows the child named "Tutorial Hand" while the pressed finger
	/// eases to (100, 0) over 1 s. On completion the finger lifts and the execution runs 0.5 s
	/// later, or 1 s with a controller.
	/// </summary>
	private void CallDragKOIcon()
	{
		UIExecution.Instance.dragExecuBtnCmp.TutorialFollowObj = UITutorialHand.Instance.win_HandGRP.transform.Find("Tutorial Hand").gameObject;
		UITutorialHand.Instance.CallFingerDown();
		Vector2 CurrentPos = UITutorialHand.Instance.win_HandGRP.GetComponent<RectTransform>().anchoredPosition;
		_handMoveTween.Kill();
		_handMoveTween = DOTween.To(() => CurrentPos, delegate(Vector2 localpos)
		{
			CurrentPos = localpos;
		}, new Vector2(100f, 0f), 1f).SetEase(Ease.OutQuart).OnUpdate(delegate
		{
			UITutorialHand.Instance.win_HandGRP.GetComponent<RectTransform>().anchoredPosition = CurrentPos;
		})
			.OnComplete(delegate
			{
				float sec = 0.5f;
				if (GlobalManager.Instance.IsConnectXBoxController())
				{
					sec = 1f;
				}
				UITutorialHand.Instance.BackToFingerUp();
				UITutorialHand.Instance.SetText(StringDataMgr.Instance.GetString("Str_TutIcon_03"));
				this.SetDelayCall(sec, CallExecution_ver6);
			})
			.Play();
	}

	/// <summary>
	/// The follow target is cleared before the execution so the drag button no longer tracks the
	/// hidden hand; resources are then cleared and the bar redrawn.
	/// </summary>
	private void CallExecution_ver6()
	{
		UITutorialHand.Instance.win_HandGRP.SetActive(false);
		UIExecution.Instance.dragExecuBtnCmp.TutorialFollowObj = null;
		PlayerCtrlPhase4.Instance.Execution(PrototypePhase4Manager.Instance.CurrentEnemyInA, null);
		ChainMgrPhase4.Instance.ClearResourceCount();
		UIKOResource.Instance.UpdateResourceBar();
	}

	/// <summary>
	/// Cancels the pending delayed block attack of the recorded blocking enemy, if one was spawned,
	/// before explaining blocking.
	/// </summary>
	public void CallBlockingExplain()
	{
		if (tutorialBlockingEnemy != null)
		{
			HamsterdamExtensions.RemoveDelayCall(this, tutorialBlockingEnemy.DoBlockAttack);
		}
		UITutorial.Instance.PauseBtnMsg(eDialogCharacter.PIMM, StringDataMgr.Instance.GetString("Str_Tut2-1_2"));
	}

	public void CallPimmChargeAtkDemo()
	{
		UILetterBox.Instance.Active();
		StartCharging();
	}

	/// <summary>
	/// One charge cycle: press at (200, -130), start charging with the timer at 0, then release
	/// after 1 s, or 1.5 s with a controller, which also shows the controller charge hints.
	/// </summary>
	private void StartCharging()
	{
		float sec = 1f;
		if (GlobalManager.Instance.IsConnectXBoxController())
		{
			UITutorialHand.Instance.win_HandGRP.GetComponent<RectTransform>().anchoredPosition = new Vector2(200f, -130f);
			UITutorialHand.Instance.CallControllerCharging();
			UITutorialHand.Instance.SetText(StringDataMgr.Instance.GetString("Str_TutIcon_02"));
			this.SetDelayCall(1f, UITutorialHand.Instance.CallControllerChargeAttackHint);
			sec = 1.5f;
		}
		UITutorialHand.Instance.CallFingerDown(new Vector2(200f, -130f));
		HamsterdamUGUIManager.Get().PlayTapEchoEffect(UITutorialHand.Instance.win_HandGRP.transform.position);
		PlayerCtrlPhase4.Instance.ChargeTimer = 0f;
		PlayerCtrlPhase4.Instance.IsCharging = true;
		this.SetDelayCall(sec, DoChargeAtk);
	}

	/// <summary>
	/// Release step: stop charging and set the animator's charge-attack flag. Counts 1 and 2 start
	/// another cycle after 0.5 s; count 3 ends the demo 0.8 s later.
	/// </summary>
	private void DoChargeAtk()
	{
		UITutorialHand.Instance.BackToFingerUp();
		PlayerCtrlPhase4.Instance.IsCharging = false;
		PlayerCtrlPhase4.Instance.ChargeTimer = 0f;
		PlayerCtrlPhase4.Instance.AM.SetBool(HashIDs.ToChargeAttack, true);
		UITutorialHand.Instance.SetText(string.Empty);
		ChatgeAtkCount++;
		if (ChatgeAtkCount < 3)
		{
			this.SetDelayCall(0.5f, StartCharging);
		}
		else
		{
			UITutorialHand.Instance.CloseTapping();
			this.SetDelayCall(0.8f, AfterChargeDemo);
		}
	}

	private void AfterChargeDemo()
	{
		UITutorialHand.Instance.CloseTapping();
		UILetterBox.Instance.Deactive();
		UITutorial.Instance.PauseBtnMsg(eDialogCharacter.PIMM, StringDataMgr.Instance.GetString("Str_Tut2-1_4"));
	}

	/// <summary>
	/// Counts the player's charge attacks and refreshes the counter for the type of enemy in slot
	/// A; the large counter updates only outside the letterbox.
	/// </summary>
	public void ChargeAttackCounter()
	{
		ChargeAtkCount++;
		if (PrototypePhase4Manager.Instance.CurrentEnemyInA.EnemyType == eEnemyType.SMALL)
		{
			UITutorial.Instance.UpdateChargeAttackCount_SML();
		}
		if (PrototypePhase4Manager.Instance.CurrentEnemyInA.EnemyType == eEnemyType.MEDIUM)
		{
			UITutorial.Instance.UpdateChargeAttackCount_MED();
		}
		if (PrototypePhase4Manager.Instance.CurrentEnemyInA.EnemyType == eEnemyType.LARGE && !UILetterBox.Instance.IsLetterboxing)
		{
			UITutorial.Instance.UpdateChargeAttackCount_LRG();
		}
	}

	/// <summary>
	/// Applies only in StageTut2-1_1 with more than one enemy set, no letterbox and the counter
	/// group visible; it then zeroes the count for the type of enemy in slot A.
	/// </summary>
	public void ResetChargeAttackCountUI()
	{
		if (StageDataMgr.Instance.NowStageID != "StageTut2-1_1")
		{
			return;
		}
		if (PrototypePhase4Manager.Instance.LstEnemySet.Count == 1)
		{
			return;
		}
		if (UILetterBox.Instance.IsLetterboxing)
		{
			return;
		}
		if (!UITutorial.Instance.grp_PerfectAttackCounter.activeSelf)
		{
			return;
		}
		if (PrototypePhase4Manager.Instance.CurrentEnemyInA.EnemyType == eEnemyType.SMALL)
		{
			ChargeAtkCount = 0;
			UITutorial.Instance.UpdateChargeAttackCount_SML();
		}
		if (PrototypePhase4Manager.Instance.CurrentEnemyInA.EnemyType == eEnemyType.MEDIUM)
		{
			ChargeAtkCount = 0;
			UITutorial.Instance.UpdateChargeAttackCount_MED();
		}
		if (PrototypePhase4Manager.Instance.CurrentEnemyInA.EnemyType == eEnemyType.LARGE && !UILetterBox.Instance.IsLetterboxing)
		{
			ChargeAtkCount = 0;
			UITutorial.Instance.UpdateChargeAttackCount_LRG();
		}
	}

	/// <summary>
	/// Under the same stage, set-count and letterbox guards, a disarmed small enemy goes back to B
	/// after 1 s and outer attack 2 is ordered, a medium one orders attack 0, and a large one stops
	/// charge counting and shows the closing message.
	/// </summary>
	public void DisarmedProcess()
	{
		if (StageDataMgr.Instance.NowStageID != "StageTut2-1_1")
		{
			return;
		}
		if (PrototypePhase4Manager.Instance.LstEnemySet.Count == 1)
		{
			return;
		}
		if (UILetterBox.Instance.IsLetterboxing)
		{
			return;
		}
		if (PrototypePhase4Manager.Instance.CurrentEnemyInA.EnemyType == eEnemyType.SMALL)
		{
			UITutorial.Instance.grp_PerfectAttackCounter.SetActive(false);
			this.SetDelayCall(1f, delegate
			{
				// The enemy in slot A is read again when the delayed call runs, 1 s after the
				// disarm.
				PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
				Instance.LockNextEnemyAttack = false;
				SpecificOuterEnemyAttack(2);
			});
		}
		if (PrototypePhase4Manager.Instance.CurrentEnemyInA.EnemyType == eEnemyType.MEDIUM)
		{
			UITutorial.Instance.grp_PerfectAttackCounter.SetActive(false);
			this.SetDelayCall(1f, delegate
			{
				PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
				Instance.LockNextEnemyAttack = false;
				SpecificOuterEnemyAttack(0);
			});
		}
		if (PrototypePhase4Manager.Instance.CurrentEnemyInA.EnemyType == eEnemyType.LARGE && PrototypePhase4Manager.Instance.LstEnemySet.Count != 1)
		{
			PimmChargeAttackEvent -= ChargeAttackCounter;
			UITutorial.Instance.grp_PerfectAttackCounter.SetActive(false);
			this.SetDelayCall(1f, delegate
			{
				UITutorial.Instance.PauseBtnMsg(eDialogCharacter.PIMM, StringDataMgr.Instance.GetString("Str_Tut2-1_5"));
			});
		}
	}

	/// <summary>
	/// In any StageTut2-1 stage the pending delayed EnterBlockingState is cancelled and run at
	/// once, and the forced attack index is cleared. Only StageTut2-1_1 outside the letterbox also
	/// resets the charge count for the enemy's type.
	/// </summary>
	public void InnerIdleBlockingTutorialProcess(EnemyCtrlPhase4 enemy)
	{
		if (!StageDataMgr.Instance.NowStageID.StartsWith("StageTut2-1"))
		{
			return;
		}
		HamsterdamExtensions.RemoveDelayCall(this, enemy.EnterBlockingState);
		enemy.EnterBlockingState();
		Instance.SpecificNextEnemyAttackIdx = -1;
		if (!StageDataMgr.Instance.NowStageID.StartsWith("StageTut2-1_1") || UILetterBox.Instance.IsLetterboxing)
		{
			return;
		}
		if (enemy.EnemyType == eEnemyType.SMALL)
		{
			Instance.ChargeAtkCount = 0;
			UITutorial.Instance.UpdateChargeAttackCount_SML();
		}
		if (enemy.EnemyType == eEnemyType.MEDIUM)
		{
			Instance.ChargeAtkCount = 0;
			UITutorial.Instance.UpdateChargeAttackCount_MED();
		}
		if (enemy.EnemyType == eEnemyType.LARGE && PrototypePhase4Manager.Instance.LstEnemySet.Count != 1)
		{
			Instance.ChargeAtkCount = 0;
			UITutorial.Instance.UpdateChargeAttackCount_LRG();
		}
	}

	public void SpecificOuterEnemyAttack(int idx)
	{
		if (CallSpecificOuterEnemyAttack != null)
		{
			CallSpecificOuterEnemyAttack(idx);
		}
	}

	/// <summary>
	/// Sends the enemy in slot A back to B, if there is one, then requests the next outer attack.
	/// </summary>
	public void DoFailOnTimeInputAttackTutorial()
	{
		PrototypePhase4Manager instance = PrototypePhase4Manager.Instance;
		if (instance.CurrentEnemyInA != null)
		{
			instance.CurrentEnemyInA.BackToB();
		}
		instance.CallNextOuterEnemyAttack_Delay();
	}

	/// <summary>
	/// Runs a method on this component by name after sec seconds, so FunName must match one of its
	/// method names.
	/// </summary>
	public void DelayCall(float sec, string FunName)
	{
		Invoke(FunName, sec);
	}

	/// <summary>
	/// Shows the circle and message, allows swiping and turns on slow motion through the manager;
	/// SwipeTrashCan reverses these steps.
	/// </summary>
	public void TeachKickTrashCan()
	{
		UITutorial.Instance.pic_circle.SetActive(true);
		BrickDetect.Instance.CanNotSwipeNow = false;
		UITutorial.Instance.TutorialMsg("Timed swipe on garbage can to dodge");
		PrototypePhase4Manager.Instance.EnableSlowMotion(this, 0f);
	}

	/// <summary>
	/// Undoes the trash can prompt and detaches itself, allows the next enemy attack again, and
	/// requests it after 0.3 s.
	/// </summary>
	private void SwipeTrashCan()
	{
		UITutorial.Instance.pic_circle.SetActive(false);
		UITutorial.Instance.TutorialMsg(string.Empty);
		PrototypePhase4Manager.Instance.DisableSlowMotion(this);
		BrickDetect.SwipeOnEvent -= SwipeTrashCan;
		PrototypePhase4Manager.Instance.DontCallNextEnemyAttackNow = false;
		this.SetDelayCall(0.3f, PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay);
	}

	private void Update()
	{
	}
}
