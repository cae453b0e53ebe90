/*
 * Precomputes Animator parameter and tag hashes into static properties, so callers can pass ints
 * instead of strings to an Animator. The first HashIDs component to run Awake fills the properties
 * and creates a string-to-hash cache; later instances return early and change nothing. GetHashId
 * hashes any other string on demand and caches it. SetParameter picks the Animator setter from how
 * a value's text parses. Both static methods work on shared static state, and GetHashId needs
 * Awake to have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HashIDs : MonoBehaviour
{
	/// <summary>
	/// Does no setup. Values come from Awake, and until the first Awake runs, every property below
	/// reads 0.
	/// </summary>
	public HashIDs()
	{
	}

	/// <summary>
	/// Hashed from "Attack", without the Tag suffix; StanceTag, ActingTag and MovingTag drop the
	/// suffix the same way. Like every property here, its setter is private, so only this class
	/// assigns it.
	/// </summary>
	public static int AttackTag
	{
		get;
		private set;
	}

	public static int StanceTag
	{
		get;
		private set;
	}

	public static int ActingTag
	{
		get;
		private set;
	}

	public static int MovingTag
	{
		get;
		private set;
	}

	/// <summary>
	/// Unlike the four tags above, this hashes the full name "DodgingTag", so the matching name in
	/// the animator must include the suffix.
	/// </summary>
	public static int DodgingTag
	{
		get;
		private set;
	}

	/// <summary>
	/// Animator.StringToHash gives the same int for the same string, so after Awake this equals
	/// GetHashId("DoIdle").
	/// </summary>
	public static int DoIdle
	{
		get;
		private set;
	}

	public static int DoNext
	{
		get;
		private set;
	}

	public static int DoBeKO
	{
		get;
		private set;
	}

	public static int Resume
	{
		get;
		private set;
	}

	/// <summary>
	/// Reset and DoReset hash the different strings "Reset" and "DoReset", so they name two
	/// separate animator entries; Skip and DoSkip differ the same way.
	/// </summary>
	public static int Reset
	{
		get;
		private set;
	}

	public static int DoReset
	{
		get;
		private set;
	}

	public static int Skip
	{
		get;
		private set;
	}

	public static int DoSkip
	{
		get;
		private set;
	}

	/// <summary>
	/// IdleType, PimIdleType, EnemyIdleType and EnemyFloatIdleType each hash their own name, so
	/// they are four distinct hashes.
	/// </summary>
	public static int IdleType
	{
		get;
		private set;
	}

	public static int GenericType
	{
		get;
		private set;
	}

	public static int GenericFloatType
	{
		get;
		private set;
	}

	public static int AttackLevel
	{
		get;
		private set;
	}

	public static int AttackProgress
	{
		get;
		private set;
	}

	public static int DoAdditiveAnim
	{
		get;
		private set;
	}

	public static int DoAdditiveAnimReset
	{
		get;
		private set;
	}

	/// <summary>
	/// Distinct from DoRegularAttack, which hashes "DoRegularAttack".
	/// </summary>
	public static int ToRegularAttack
	{
		get;
		private set;
	}

	public static int CommonAnimSpeed
	{
		get;
		private set;
	}

	public static int NormalizedTime
	{
		get;
		private set;
	}

	public static int AdditiveGenericType
	{
		get;
		private set;
	}

	/// <summary>
	/// Set in Awake's Player &amp; Enemy section, like the hashes declared above it.
	/// </summary>
	public static int DoPimGetHit
	{
		get;
		private set;
	}

	public static int ToExecutionLocator
	{
		get;
		private set;
	}

	public static int DoExecution
	{
		get;
		private set;
	}

	public static int DoPushAndCounter
	{
		get;
		private set;
	}

	public static int ToBreakAtk
	{
		get;
		private set;
	}

	public static int ToDodge
	{
		get;
		private set;
	}

	public static int ToGetParried
	{
		get;
		private set;
	}

	public static int ToMultiParry
	{
		get;
		private set;
	}

	public static int ToGetPushAndCounter
	{
		get;
		private set;
	}

	/// <summary>
	/// Hashed from "EnemyType", set in the Player &amp; Enemy section of Awake.
	/// </summary>
	public static int EnemyType
	{
		get;
		private set;
	}

	public static int ToGetHit
	{
		get;
		private set;
	}

	public static int DoSlide
	{
		get;
		private set;
	}

	public static int ToSlide
	{
		get;
		private set;
	}

	public static int DoParry
	{
		get;
		private set;
	}

	public static int DoThrow
	{
		get;
		private set;
	}

	public static int DoBePushed
	{
		get;
		private set;
	}

	public static int DoTIAAttack
	{
		get;
		private set;
	}

	public static int DoTIAInitial
	{
		get;
		private set;
	}

	public static int DoTIAAttackFail
	{
		get;
		private set;
	}

	public static int DoPushAndCounterInA
	{
		get;
		private set;
	}

	public static int DoMultiParryFail
	{
		get;
		private set;
	}

	public static int DoDodge
	{
		get;
		private set;
	}

	public static int InputDirection
	{
		get;
		private set;
	}

	public static int GetHitType
	{
		get;
		private set;
	}

	public static int LockThrowing
	{
		get;
		private set;
	}

	public static int FailAttack
	{
		get;
		private set;
	}

	public static int PerfectAttack
	{
		get;
		private set;
	}

	public static int ToDizzyState
	{
		get;
		private set;
	}

	public static int ToIdleState
	{
		get;
		private set;
	}

	public static int ToBlockingState
	{
		get;
		private set;
	}

	public static int IsInBlockingEnter
	{
		get;
		private set;
	}

	public static int ToBlockingAttack
	{
		get;
		private set;
	}

	public static int ToBlockingBroken
	{
		get;
		private set;
	}

	public static int ToBlockingPush
	{
		get;
		private set;
	}

	public static int MedBlockingDisarmedProgress
	{
		get;
		private set;
	}

	public static int DoReArm
	{
		get;
		private set;
	}

	public static int DoFighterEntry
	{
		get;
		private set;
	}

	public static int DoFighterExit
	{
		get;
		private set;
	}

	public static int DoCelebrate
	{
		get;
		private set;
	}

	/// <summary>
	/// Hashed from "ToExecu"; ToExecuDead and ToExecuSurvive are separate strings, so their hashes
	/// are separate too.
	/// </summary>
	public static int ToExecu
	{
		get;
		private set;
	}

	public static int IsExecutionInner
	{
		get;
		private set;
	}

	/// <summary>
	/// ToCharging, ChargingTrigger, ToFullCharged and ToChargeAttack are set one after another in
	/// Awake.
	/// </summary>
	public static int ToCharging
	{
		get;
		private set;
	}

	public static int ChargingTrigger
	{
		get;
		private set;
	}

	public static int ToFullCharged
	{
		get;
		private set;
	}

	public static int ToChargeAttack
	{
		get;
		private set;
	}

	public static int PimIdleType
	{
		get;
		private set;
	}

	public static int ToBackToB
	{
		get;
		private set;
	}

	public static int ToGetMultiParried
	{
		get;
		private set;
	}

	public static int ToSpecialAttack
	{
		get;
		private set;
	}

	/// <summary>
	/// Distinct from DoRegularWindUp, which is set near the end of Awake.
	/// </summary>
	public static int ToRegularWindUp
	{
		get;
		private set;
	}

	public static int DoGetHitNow
	{
		get;
		private set;
	}

	public static int DoTransition
	{
		get;
		private set;
	}

	public static int DoGetHurtCounter
	{
		get;
		private set;
	}

	public static int DoTimedInputAttack
	{
		get;
		private set;
	}

	public static int DoGetSequentialPushAndCounter
	{
		get;
		private set;
	}

	public static int DoLastHit
	{
		get;
		private set;
	}

	public static int DoLastCrush
	{
		get;
		private set;
	}

	public static int EnemyIdleType
	{
		get;
		private set;
	}

	public static int EnemyFloatIdleType
	{
		get;
		private set;
	}

	public static int HurtIntensity
	{
		get;
		private set;
	}

	public static int HurtOrgan
	{
		get;
		private set;
	}

	public static int IsOuter
	{
		get;
		private set;
	}

	public static int ToExecuDead
	{
		get;
		private set;
	}

	public static int ToExecuSurvive
	{
		get;
		private set;
	}

	/// <summary>
	/// One of the three hashes Awake sets under its Runner heading, with IsDashing and
	/// RunningSpeedMultiplier.
	/// </summary>
	public static int IsSliding
	{
		get;
		private set;
	}

	public static int IsDashing
	{
		get;
		private set;
	}

	public static int RunningSpeedMultiplier
	{
		get;
		private set;
	}

	/// <summary>
	/// First of the hashes Awake sets under its Scene heading; that group runs through
	/// DoUnlockToRunner.
	/// </summary>
	public static int GlobalTimeScaleFactor
	{
		get;
		private set;
	}

	public static int ExecutionFinishingTimeScaleFactor
	{
		get;
		private set;
	}

	public static int FighterSceneExitTimeScaleFactor
	{
		get;
		private set;
	}

	public static int DoCombatSuccess
	{
		get;
		private set;
	}

	public static int DoCombatFail
	{
		get;
		private set;
	}

	public static int DoUnlockCage
	{
		get;
		private set;
	}

	public static int DoUnlockToRunner
	{
		get;
		private set;
	}

	/// <summary>
	/// Fall and Jump are set at the start of Awake's Player &amp; Enemy list, although they are
	/// declared beside the Character hashes.
	/// </summary>
	public static int Fall
	{
		get;
		private set;
	}

	public static int Jump
	{
		get;
		private set;
	}

	/// <summary>
	/// Set under Awake's Character heading, along with HitGround, DoDash, VerticalSpeed and the
	/// runner idle types.
	/// </summary>
	public static int DoCrash
	{
		get;
		private set;
	}

	public static int DoBumpHead
	{
		get;
		private set;
	}

	public static int VerticalSpeed
	{
		get;
		private set;
	}

	public static int HitGround
	{
		get;
		private set;
	}

	public static int DoSkid
	{
		get;
		private set;
	}

	public static int ToForceFall
	{
		get;
		private set;
	}

	public static int DoDash
	{
		get;
		private set;
	}

	public static int DoAdvanceIdle
	{
		get;
		private set;
	}

	public static int RunnerDefaultType
	{
		get;
		private set;
	}

	public static int RunnerAdvanceIdleType
	{
		get;
		private set;
	}

	public static int GenericAnimType
	{
		get;
		private set;
	}

	public static int DoPositiveReaction
	{
		get;
		private set;
	}

	public static int DoGetHitByBoss
	{
		get;
		private set;
	}

	/// <summary>
	/// Set near the end of Awake, after the Character group, with DoGetHitByBoss.
	/// </summary>
	public static int DoB2P3Ending
	{
		get;
		private set;
	}

	/// <summary>
	/// DoMove, DoRegularAttack and DoRegularWindUp are the last three values Awake sets.
	/// </summary>
	public static int DoMove
	{
		get;
		private set;
	}

	public static int DoRegularAttack
	{
		get;
		private set;
	}

	public static int DoRegularWindUp
	{
		get;
		private set;
	}

	/// <summary>
	/// Unlike DoMove, this is set at the start of Awake's Player &amp; Enemy list, beside RunToIdle
	/// and IdleToRun.
	/// </summary>
	public static int MoveSpeed
	{
		get;
		private set;
	}

	public static int RunToIdle
	{
		get;
		private set;
	}

	public static int IdleToRun
	{
		get;
		private set;
	}

	public static int ThrowType
	{
		get;
		private set;
	}

	public static int IsInCombat
	{
		get;
		private set;
	}

	public static int AttackType
	{
		get;
		private set;
	}

	public static int AttackHeavy
	{
		get;
		private set;
	}

	public static int IsHitTrigger
	{
		get;
		private set;
	}

	public static int AttackTrigger
	{
		get;
		private set;
	}

	public static int CounterTrigger
	{
		get;
		private set;
	}

	public static int HeavyAttackType
	{
		get;
		private set;
	}

	public static int HeavyAttackMethod
	{
		get;
		private set;
	}

	/// <summary>
	/// Hashed from "CounterByPimTrigger" and set in the attack group of Awake.
	/// </summary>
	public static int CounterByPimTrigger
	{
		get;
		private set;
	}

	public static int IsWindUpHeavyAttack
	{
		get;
		private set;
	}

	public static int DoHeavyAttackTrigger
	{
		get;
		private set;
	}

	public static int IsHitToInsideTrigger
	{
		get;
		private set;
	}

	public static int IsDodging
	{
		get;
		private set;
	}

	public static int DodgeTrigger
	{
		get;
		private set;
	}

	public static int GotHitHighTrigger
	{
		get;
		private set;
	}

	public static int DownTrigger
	{
		get;
		private set;
	}

	public static int AttackFailureTrigger
	{
		get;
		private set;
	}

	/// <summary>
	/// IsHitHigh and GotHitHighTrigger hash different strings, so they are two separate hashes.
	/// </summary>
	public static int IsHitHigh
	{
		get;
		private set;
	}

	public static int IsDownTrigger
	{
		get;
		private set;
	}

	public static int IsUpTrigger
	{
		get;
		private set;
	}

	/// <summary>
	/// Last property declared here; it is set in Awake right before DodgeTrigger.
	/// </summary>
	public static int IsDodgedTrigger
	{
		get;
		private set;
	}

	/// <summary>
	/// Hashes only once, on the first instance. A second HashIDs that wakes later finds ms_Instance
	/// set and returns, so the static values from the first run stay in place.
	/// </summary>
	private void Awake()
	{
		if (ms_Instance != null)
		{
			return;
		}
		ms_Instance = this;

		// Created only here, so a GetHashId call made before the first Awake finds a null map and
		// throws.
		HashIdMap = new Dictionary<string, int>();
		// Player & Enemy
		Fall = Animator.StringToHash("Fall");
		Jump = Animator.StringToHash("Jump");
		MoveSpeed = Animator.StringToHash("MoveSpeed");
		RunToIdle = Animator.StringToHash("RunToIdle");
		IdleToRun = Animator.StringToHash("IdleToRun");
		
		IsDodging = Animator.StringToHash("IsDodging");
		IsHitHigh = Animator.StringToHash("IsHitHigh");
		
		IsDownTrigger  = Animator.StringToHash("IsDownTrigger");
		IsUpTrigger  = Animator.StringToHash("IsUpTrigger");
		
		IsDodgedTrigger = Animator.StringToHash("IsDodgedTrigger");
		DodgeTrigger = Animator.StringToHash("DodgeTrigger");
		GotHitHighTrigger = Animator.StringToHash("GotHitHighTrigger");
		DownTrigger = Animator.StringToHash("DownTrigger");
		AttackFailureTrigger = Animator.StringToHash("AttackFailureTrigger");
		ThrowType = Animator.StringToHash("ThrowType");
		IsInCombat = Animator.StringToHash("IsInCombat");
		
		AttackType = Animator.StringToHash("AttackType");
		AttackHeavy = Animator.StringToHash("AttackHeavy");
		IsHitTrigger = Animator.StringToHash("IsHitTrigger");
		AttackTrigger = Animator.StringToHash("AttackTrigger");
		HeavyAttackType = Animator.StringToHash("HeavyAttackType");
		HeavyAttackMethod = Animator.StringToHash("HeavyAttackMethod");
		CounterByPimTrigger = Animator.StringToHash("CounterByPimTrigger");
		IsWindUpHeavyAttack = Animator.StringToHash("IsWindUpHeavyAttack");
		DoHeavyAttackTrigger = Animator.StringToHash("DoHeavyAttackTrigger");
		IsHitToInsideTrigger = Animator.StringToHash("IsHitToInsideTrigger");
		AttackTag = Animator.StringToHash("Attack");
		StanceTag = Animator.StringToHash("Stance");
		ActingTag = Animator.StringToHash("Acting");
		MovingTag = Animator.StringToHash("Moving");
		DodgingTag = Animator.StringToHash("DodgingTag");
		DoPimGetHit = Animator.StringToHash("DoPimGetHit");
		ToExecutionLocator = Animator.StringToHash("ToExecutionLocator");
		DoExecution = Animator.StringToHash("DoExecution");
		DoPushAndCounter = Animator.StringToHash("DoPushAndCounter");
		Skip = Animator.StringToHash("Skip");
		DoSkip = Animator.StringToHash("DoSkip");
		
		Reset = Animator.StringToHash("Reset");
		DoReset = Animator.StringToHash("DoReset");
		DoIdle = Animator.StringToHash("DoIdle");
		DoNext = Animator.StringToHash("DoNext");
		DoBeKO = Animator.StringToHash("DoBeKO");
		Resume = Animator.StringToHash("Resume");
		IdleType = Animator.StringToHash("IdleType");
		GenericType = Animator.StringToHash("GenericType");
		GenericFloatType = Animator.StringToHash("GenericFloatType");
		AttackLevel = Animator.StringToHash("AttackLevel");
		AttackProgress = Animator.StringToHash("AttackProgress");
		DoAdditiveAnim = Animator.StringToHash("DoAdditiveAnim");
		DoAdditiveAnimReset = Animator.StringToHash("DoAdditiveAnimReset");
		ToRegularAttack = Animator.StringToHash("ToRegularAttack");
		CommonAnimSpeed = Animator.StringToHash("CommonAnimSpeed");
		NormalizedTime = Animator.StringToHash("NormalizedTime");
		AdditiveGenericType = Animator.StringToHash("AdditiveGenericType");
		
		ToGetHit = Animator.StringToHash("ToGetHit");
		ToBreakAtk = Animator.StringToHash("ToBreakAtk");
		ToDodge = Animator.StringToHash("ToDodge");
		ToGetParried = Animator.StringToHash("ToGetParried");
		ToMultiParry = Animator.StringToHash("ToMultiParry");
		ToGetPushAndCounter = Animator.StringToHash("ToGetPushAndCounter");
		DoSlide = Animator.StringToHash("DoSlide");
		ToSlide = Animator.StringToHash("ToSlide");
		DoParry = Animator.StringToHash("DoParry");
		DoThrow = Animator.StringToHash("DoThrow");
		DoBePushed = Animator.StringToHash("DoBePushed");
		DoTIAAttack = Animator.StringToHash("DoTIAAttack");
		DoTIAInitial = Animator.StringToHash("DoTIAInitial");
		DoTIAAttackFail = Animator.StringToHash("DoTIAAttackFail");
		DoPushAndCounterInA = Animator.StringToHash("DoPushAndCounterInA");
		DoMultiParryFail = Animator.StringToHash("DoMultiParryFail");
		DoDodge = Animator.StringToHash("DoDodge");
		EnemyType = Animator.StringToHash("EnemyType");
		ToDizzyState = Animator.StringToHash("ToDizzyState");
		ToIdleState = Animator.StringToHash("ToIdleState");
		IsInBlockingEnter = Animator.StringToHash("IsInBlockingEnter");
		ToBlockingState = Animator.StringToHash("ToBlockingState");
		ToBlockingAttack = Animator.StringToHash("ToBlockingAttack");
		ToBlockingBroken = Animator.StringToHash("ToBlockingBroken");
		ToBlockingPush = Animator.StringToHash("ToBlockingPush");
		MedBlockingDisarmedProgress = Animator.StringToHash("AttackProgress");
		DoReArm = Animator.StringToHash("DoReArm");
		DoFighterEntry = Animator.StringToHash("DoFighterEntry");
		DoFighterExit = Animator.StringToHash("DoFighterExit");
		DoCelebrate = Animator.StringToHash("DoCelebrate");
		ToExecu = Animator.StringToHash("ToExecu");
		IsExecutionInner = Animator.StringToHash("IsExecutionInner");
		
		ToCharging = Animator.StringToHash("ToCharging");
		ChargingTrigger = Animator.StringToHash("ChargingTrigger");
		ToFullCharged = Animator.StringToHash("ToFullCharged");
		ToChargeAttack = Animator.StringToHash("ToChargeAttack");
		PimIdleType = Animator.StringToHash("PimIdleType");

		InputDirection = Animator.StringToHash("InputDirection");
		GetHitType = Animator.StringToHash("GetHitType");
		LockThrowing = Animator.StringToHash("LockThrowing");
		FailAttack = Animator.StringToHash("FailAttack");
		PerfectAttack = Animator.StringToHash("PerfectAttack");
		
		
		ToGetMultiParried = Animator.StringToHash("ToGetMultiParried");
		ToSpecialAttack = Animator.StringToHash("ToSpecialAttack");
		ToRegularWindUp = Animator.StringToHash("ToRegularWindUp");
		ToBackToB = Animator.StringToHash("ToBackToB");
		DoGetHitNow = Animator.StringToHash("DoGetHitNow");
		DoTransition = Animator.StringToHash("DoTransition");
		DoGetHurtCounter = Animator.StringToHash("DoGetHurtCounter");
		DoTimedInputAttack = Animator.StringToHash("DoTimedInputAttack");
		DoGetSequentialPushAndCounter = Animator.StringToHash("DoGetSequentialPushAndCounter");
		DoLastHit = Animator.StringToHash("DoLastHit");
		DoLastCrush = Animator.StringToHash("DoLastCrush");
		EnemyIdleType = Animator.StringToHash("EnemyIdleType");
		EnemyFloatIdleType = Animator.StringToHash("EnemyFloatIdleType");
		HurtIntensity = Animator.StringToHash("HurtIntensity");
		HurtOrgan = Animator.StringToHash("HurtOrgan");
		IsOuter = Animator.StringToHash("IsOuter");
		ToExecuDead = Animator.StringToHash("ToExecuDead");
		ToExecuSurvive = Animator.StringToHash("ToExecuSurvive");
		
		// Runner
		IsSliding = Animator.StringToHash("IsSliding");
		IsDashing = Animator.StringToHash("IsDashing");
		RunningSpeedMultiplier = Animator.StringToHash("RunningSpeedMultiplier");
		
		// Scene
		GlobalTimeScaleFactor = Animator.StringToHash("GlobalTimeScaleFactor");
		ExecutionFinishingTimeScaleFactor = Animator.StringToHash("ExecutionFinishingTimeScaleFactor");
		FighterSceneExitTimeScaleFactor = Animator.StringToHash("FighterSceneExitTimeScaleFactor");
		DoCombatSuccess = Animator.StringToHash("DoCombatSuccess");
		DoCombatFail = Animator.StringToHash("DoCombatFail");
		DoUnlockCage = Animator.StringToHash("DoUnlockCage");
		DoUnlockToRunner = Animator.StringToHash("DoUnlockToRunner");
		
		// Character
		HitGround = Animator.StringToHash("HitGround");
		DoDash = Animator.StringToHash("DoDash");
		DoAdvanceIdle = Animator.StringToHash("DoAdvanceIdle");
		DoCrash = Animator.StringToHash("DoCrash");
		DoBumpHead = Animator.StringToHash("DoBumpHead");
		VerticalSpeed = Animator.StringToHash("VerticalSpeed");
		DoSkid = Animator.StringToHash("DoSkid");
		ToForceFall = Animator.StringToHash("ToForceFall");
		RunnerDefaultType = Animator.StringToHash("RunnerDefaultType");
		RunnerAdvanceIdleType = Animator.StringToHash("RunnerAdvanceIdleType");
		GenericAnimType = Animator.StringToHash("GenericAnimType");
		DoPositiveReaction = Animator.StringToHash("DoPositiveReaction");
		
		DoGetHitByBoss = Animator.StringToHash("DoGetHitByBoss");
		DoB2P3Ending = Animator.StringToHash("DoB2P3Ending");
		DoMove = Animator.StringToHash("DoMove");
		DoRegularAttack = Animator.StringToHash("DoRegularAttack");
		DoRegularWindUp = Animator.StringToHash("DoRegularWindUp");
		

	}

	/// <summary>
	/// Returns the hash for any name, computing it on the first request and caching it. For
	/// example, GetHashId("Jump") stores and returns the same int as Jump, and a second call reads
	/// the stored value. The map only grows, by one entry per distinct string.
	/// </summary>
	public static int GetHashId(string id)
	{
		if (!HashIdMap.ContainsKey(id)) {
			HashIdMap.Add(id, Animator.StringToHash(id));
		}
		return HashIdMap[id];
	}

	/// <summary>
	/// Chooses the Animator call from the text of value rather than its type. The value is turned
	/// into a string and tried as an int, then a float, then a bool, then the words TriggerOff and
	/// TriggerOn, compared without regard to case. value must not be null, because ToString is
	/// called on it.
	/// </summary>
	public static void SetParameter(Animator animator, string name, object value)
	{
		string strValue = value.ToString();
		int intValue = -1;
		bool isInt = int.TryParse(strValue, out intValue);
		float floatValue = -1;
		bool isFloat = float.TryParse(strValue, out floatValue);
		bool boolValue = false;
		bool isBool = bool.TryParse(strValue, out boolValue);
		bool isTriggerOn = String.Compare(strValue, "TriggerOn", true) == 0;
		bool isTriggerOff = String.Compare(strValue, "TriggerOff", true) == 0;
		// The int test comes first, so any text that parses as an int sets an integer parameter. A
		// float 1f prints as "1" and goes to SetInteger, while 2.5f prints as "2.5" and reaches
		// SetFloat. Booleans print as "True" or "False" and fail both number parses.
		if (isInt) {
			animator.SetInteger(name, intValue);
		}
		else if (isFloat) {
			animator.SetFloat(name, floatValue);
		}
		else if (isBool) {
			animator.SetBool(name, boolValue);
		}
		else if (isTriggerOff) {
			animator.ResetTrigger(name);
		}
		else if (isTriggerOn) {
			animator.SetTrigger(name);
		}
		else {
			// Text that matches none of the forms, such as "abc", leaves the animator unchanged
			// and only writes log lines.
			Debug.Log("Why?");
			Debug.Log("Try set parameter: " + name + ":" + value);
		}
	}

	/// <summary>
	/// Shared by every caller of GetHashId. It holds only the names requested through that method,
	/// not the properties set in Awake.
	/// </summary>
	private static IDictionary<string, int> HashIdMap;

	/// <summary>
	/// Set by the first HashIDs to wake; once it is set, later Awake calls return early.
	/// </summary>
	private static HashIDs ms_Instance;
}
