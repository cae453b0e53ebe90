/*
 * Tracks the player's hit chain, the execution resource points it earns, and a separate attack
 * bonus meter, through one scene-wide instance set in Awake. Each AddChain raises the chain count,
 * records the best chain, cancels the pending chain break and schedules a new one, and converts
 * the hit type into resource points. ResetChain ends the chain, either from that delayed call or
 * from outside. AddAttackBonusPoint fills the bonus meter per attack type until it reaches a
 * threshold and raises two flags, which stay set until ResetAttackBonusPoint clears them. Update
 * counts the break timer down only while it is unlocked.
 */
using UnityEngine;
using DG.Tweening;
using Ellerel.Parameter;
using Ellerel.Parameter.CustomStructure;

public class ChainMgrPhase4 : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so it is only usable after this component has awoken; a later instance
	/// overwrites it.
	/// </summary>
	public static ChainMgrPhase4 Instance;
	public int NowChainCount;
	public int MaxChainCount;

	[SerializeField]
	private int _nowAttackPoint;
	[SerializeField]
	private bool _metAttackBonusThreshold;
	[SerializeField]
	private bool _metBonusCameraShake;

	/// <summary>
	/// The type of the last bonus-point attack; a different type restarts the meter and both streak
	/// counters.
	/// </summary>
	private eAttackPointType currentAttackPointType;
	private int PerfectAtkChain;
	private int MaxPerfectAtkChain;
	private int ChargeAtkChain;
	private int MaxChargeAtkChain;

	/// <summary>
	/// Seconds left before the chain breaks; only Update lowers it, and only while updateLock is
	/// false.
	/// </summary>
	private float remainingTimeToBreakChain;
	private int _nowResourceCount;

	public int NowResourceCount {
		get {
			return _nowResourceCount;
		}
	}

	public int NowAttackPoint {
		get {
			return _nowAttackPoint;
		}
		set {
			_nowAttackPoint = value;
		}
	}

	public bool MetAttackBonusThreshold {
		get {
			return _metAttackBonusThreshold;
		}
		set {
			_metAttackBonusThreshold = value;
		}
	}

	public bool MetBonusCameraShake {
		get {
			return _metBonusCameraShake;
		}
		set {
			_metBonusCameraShake = value;
		}
	}

	/// <summary>
	/// Starts locked, so the countdown does not run until the first chain timer has started.
	/// </summary>
	private bool updateLock = true;

	void Awake ()
	{
		Instance = this;
	}
	// Use this for initialization
	void Start () {
		
	}

	public void AddChain(eExecutionPointType PointType){
		// Outside NORMAL, hits chain only from ONE_HOP onwards in the enum order; earlier tutorial
		// states are ignored entirely.
		if(NewTutorialMgr.Instance.CurrentState != eTutorialState.NORMAL){
			if(NewTutorialMgr.Instance.CurrentState < eTutorialState.ONE_HOP){
				return;
			}
		}
		NowChainCount++;
		UIChaincount.Instance.AddChain(NowChainCount.ToString());
		if (NowChainCount > MaxChainCount) {
			MaxChainCount = NowChainCount;
		}
		// The stat is written only when the best chain beats the stored value, so it never goes
		// down.
		int ChainDta = AchievementDataMgr.Instance.GetCurrentStatsDataValue("STATS08");
		if (MaxChainCount > ChainDta) {
			AchievementDataMgr.Instance.SetStatsDataValue("STATS08", MaxChainCount);
		}
		// The stop comes first and cancels the pending ResetChain; the restart then schedules a
		// fresh one, so each hit gives the chain a full ChainTimeout again.
		ChainTimeOutDisable();
		ChainTimerRestart();

		AddResourceCount(GetExecutionPoint(PointType));
		UIKOResource.Instance.UpdateResourceBar();

		// The tier sound plays on every twentieth hit, for example at 20 and 40 (40 % 20 == 0),
		// but not at 21.
		if (NowChainCount > 0) {
			int isTier = NowChainCount % 20;
			if (isTier == 0) {
				FMODAudioManager.Get().PlayOneShot(FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.ReachComboTierEvent);
			}
		}
	}

	//Resource
	public void AddResourceCount(int resource) {
		if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.KO_ABSORB)) {
			//受伤减少KO临时值
			float rate = PlayerCtrlPhase4.Instance.KoAbsorbStrength / 100f;
			// Example: with resource 7 and a strength of 40, 7 * 0.4 = 2.8, which rounds to 3.
			resource = Mathf.RoundToInt(resource * rate);
		}
		_nowResourceCount += resource;
	}

	//发动终结技第一时间重置已收集值
	public void ClearResourceCount() {
		_nowResourceCount = 0;
	}

	/// <summary>
	/// Uses the first setting entry whose type matches and returns 0 if there is none. A positive
	/// buff multiplies the value and rounds up, so 5 * 1.5 = 7.5 becomes 8. TIA_COUNTER is then
	/// forced to 0, after the buff, while ShortenTIASequence is set.
	/// </summary>
	public int GetExecutionPoint(eExecutionPointType PointType) {
		ExecutionPointStructure[] ExecutionPointS = HamsterdamParameter.Instance.UsingParam.ExecutionResourcesParameter.ExecutionPointSetting;
		for (int i = 0; i < ExecutionPointS.Length; i++) {
			if (ExecutionPointS [i].type == PointType) {
				int resultPoint = ExecutionPointS[i].Point;
				if (PlayerCtrlPhase4.Instance.MoreKOPointsPerActionBuff > 0f) resultPoint = Mathf.CeilToInt(resultPoint * PlayerCtrlPhase4.Instance.MoreKOPointsPerActionBuff);
				if( PlayerCtrlPhase4.Instance.ShortenTIASequence && PointType == eExecutionPointType.TIA_COUNTER) resultPoint = 0;
				return resultPoint;
			}
		}
		return 0;
	}

	void StartWaitBreakChain()
	{
		float breakChainTime = HamsterdamParameter.Instance.UsingParam.ChainTimeout;
		updateLock = false;
		remainingTimeToBreakChain = breakChainTime;
		// Removing the call first ensures that only one delayed ResetChain is pending.
		this.RemoveDelayCall(ResetChain);
		this.SetDelayCall(breakChainTime, ResetChain);
	}

	/// <summary>
	/// Freezes the countdown at the full timeout and cancels the delayed reset without ending the
	/// chain.
	/// </summary>
	public void StopWaitBreakChain()
	{
		float breakChainTime = HamsterdamParameter.Instance.UsingParam.ChainTimeout;
		updateLock = true;
		remainingTimeToBreakChain = breakChainTime;
		this.RemoveDelayCall(ResetChain);
	}

	//call when receive a damage or the chain time is out
	public void ResetChain()
	{
		NowChainCount = 0;
		UIChaincount.Instance.ResetChain();
		DebugChainTimeOutLabel.SetTimeOut(0.0f);
		updateLock = true;
		remainingTimeToBreakChain = 0.0f;
	}

	public void ChainTimeOutDisable() {
		StopWaitBreakChain();
		DebugChainTimeOutLabel.Stop();
	}

	public void ChainTimerRestart() {
		// In the DRAG_ICON tutorial state no delayed reset is scheduled, so the chain can still
		// end through ResetChain, for example on damage, but not on time.
		if(NewTutorialMgr.Instance.CurrentState == eTutorialState.DRAG_ICON){
			return;
		}
		StartWaitBreakChain();
		DebugChainTimeOutLabel.SetTimeOut(HamsterdamParameter.Instance.UsingParam.ChainTimeout);
		DebugChainTimeOutLabel.Start();
	}

	/// <summary>
	/// Maps the exact meter values 3, 6, 9 and 0 to four damage tiers, and any other value to 0.
	/// Because reaching the threshold sets the meter to 0, the fourth tier also matches right after
	/// the threshold. For example, with 3 points per attack and a threshold of 12, successive reads
	/// give 3, 6, 9 and then 0.
	/// </summary>
	public int GetPerfectAtkAdditiveDamage()
	{
		if (NowAttackPoint == 3) {
			return HamsterdamParameter.Instance.UsingParam.PimmPerfectAttackDamage.Damage_1st;
		}
		if (NowAttackPoint == 6) {
			return HamsterdamParameter.Instance.UsingParam.PimmPerfectAttackDamage.Damage_2nd;
		}
		if (NowAttackPoint == 9) {
			return HamsterdamParameter.Instance.UsingParam.PimmPerfectAttackDamage.Damage_3rd;
		}
		if (NowAttackPoint == 0) {
			return HamsterdamParameter.Instance.UsingParam.PimmPerfectAttackDamage.Damage_4th;
		}
		return 0;
	}

	public void AddAttackBonusPoint(eAttackPointType pointType)
	{
		if (currentAttackPointType != pointType) {
			NowAttackPoint = 0;
			PerfectAtkChain = 0;
			ChargeAtkChain = 0;
		}
		currentAttackPointType = pointType;

		int point = GetAttackPoint(pointType);

		NowAttackPoint += point;
		// Points above the threshold are dropped. For example, with a threshold of 10, being at 8
		// and adding 3 gives 11, which becomes 0.
		if (NowAttackPoint >= HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.AttackBonusThreshold) {
			MetAttackBonusThreshold = true;
			MetBonusCameraShake = true;
			NowAttackPoint = 0;
			UIHitMessage.Get().ShowBigHitText();
		}

		// Streaks count consecutive attacks of one type, because any change of type resets them
		// above. The stored stat is raised only when a streak beats it.
		if (pointType == eAttackPointType.PERFECT_ATK) {
			PerfectAtkChain++;
			if (PerfectAtkChain > AchievementDataMgr.Instance.GetCurrentStatsDataValue("STATS09")) {
				AchievementDataMgr.Instance.SetStatsDataValue("STATS09", PerfectAtkChain);
			}
		}
		if (pointType == eAttackPointType.CHARGED_ATK) {
			ChargeAtkChain++;
			if (ChargeAtkChain > AchievementDataMgr.Instance.GetCurrentStatsDataValue("STATS10")) {
				AchievementDataMgr.Instance.SetStatsDataValue("STATS10", ChargeAtkChain);
			}
		}
	}

	/// <summary>
	/// Attack types other than the three listed give 0 points.
	/// </summary>
	int GetAttackPoint(eAttackPointType pointType)
	{
		if (pointType == eAttackPointType.REGULAR_ATK) {
			return HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.RegularAttackPoint;
		}
		if (pointType == eAttackPointType.PERFECT_ATK) {
			return HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.PerfectAttackPoint;
		}
		if (pointType == eAttackPointType.CHARGED_ATK) {
			return HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.ChargedAttackPoint;
		}
		return 0;
	}

	/// <summary>
	/// Clears only the bonus meter and its flags; the chain state is left as it is.
	/// </summary>
	public void ResetAttackBonusPoint()
	{
		NowAttackPoint = 0;
		MetAttackBonusThreshold = false;
		MetBonusCameraShake = false;
	}

	void Update()
	{
		if (updateLock) {
			return;
		}
		remainingTimeToBreakChain -= Time.deltaTime;
	}

	public float RemainingTimeToBreakChain {
		get {
			return remainingTimeToBreakChain;
		}
	}
}
