/*
 * Turns animation events from the player character's animator into gameplay: hit reactions, HP
 * damage, hit-stop slow motion, blocking-disarm progress, charge attacks, timed-input-attack
 * damage, executions, particles and scripted boss-fight steps. Most handlers first call the base
 * class's EventPreProcess and return early when it answers false. Hit and damage handlers branch
 * on the current gameplay strategy: the first boss fight, the third boss beat-up stage, or
 * otherwise the enemy that PrototypePhase4Manager holds in position A. Event data arrives as JSON
 * in the event's stringParameter and is read with LitJson, using keys such as intensity, organ,
 * offset, damageType, rigName and name. The only state shared between handlers is one hit-stop
 * tween and its slow-motion key, the parent player controller found in Awake, and the enemy
 * waiting for execution after a perfect timed input attack.
 */
using System;
using Character.State.Boss;
using Character.State.Enemy;
using Character.State.Pim;
using DG.Tweening;
using Ellerel.CustomCamera;
using Ellerel.Parameter.CustomStructure;
using Ellerel.Utility.CustomStructure;
using LitJson;
using UnityEngine;

/// <summary>
/// Unity calls these private handlers by method name from animation events, so renaming one stops
/// any clip event that names it from reaching it.
/// </summary>
public class PimAniEventRecevier : BaseAnimationEventHandler
{
	/// <summary>
	/// Key passed to both EnableSlowMotion and DisableSlowMotion, so the slow motion requested here
	/// is released under the same key; a private object instance matches only itself by reference.
	/// </summary>
	private object _hitStopId = new object();

	/// <summary>
	/// The single hit-stop tween this receiver drives. Each new hit kills it before starting
	/// another, so at most one hit-stop ramp from here runs at a time. A plain Kill() does not fire
	/// OnComplete, so the old ramp's DisableSlowMotion is skipped and the new tween keeps updating
	/// the same key.
	/// </summary>
	private Tween _hitStopTween;

	private Tween _tempLRGProcressTween;

	/// <summary>
	/// Player controller found on a parent in Awake; handlers use it for the perfect-attack check,
	/// its Animator (AM) and the ToFullCharged flag.
	/// </summary>
	private PlayerCtrlPhase4 _controller;

	/// <summary>
	/// Set by DamageOfTIA just before a 0.8 s delayed call to PerfectTIAToExecution, which reads it
	/// when the delay ends.
	/// </summary>
	private EnemyCtrlPhase4 WaitingTExecutionEnemy;

	protected override void Awake()
	{
		base.Awake();
		// GetComponentInParent also checks this GameObject itself. It is resolved once here so
		// that every event handler can use _controller without looking it up again.
		_controller = GetComponentInParent<PlayerCtrlPhase4>();
	}

	/// <summary>
	/// Entry point for a regular attack landing. It hands the event to the hit routine for the
	/// active strategy; the matching HP loss comes from a separate ReduceEnemyHP event.
	/// </summary>
	private void HitInnerEnemy(AnimationEvent e)
	{
		if (!EventPreProcess(HitInnerEnemy, e))
		{
			return;
		}
		// The strategy is read on each event, so the same clip drives boss and normal-enemy hits
		// depending on the stage in play.
		switch (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId)
		{
		case eStrategy.BOSS_FIGHT:
			DoHitFirstBoss(e);
			break;
		case eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE:
			DoHitThirdBoss(e);
			break;
		default:
			DoHitInnerEnemy(e);
			break;
		}
	}

	private void DoHitFirstBoss(AnimationEvent e)
	{
		// Nothing happens after the game ends or while the first boss cannot take regular attacks,
		// so no hit-stop, chain or counters are added then.
		if (!PrototypePhase4Manager.Instance.IsGameEnd && Boss001Ctrl.Get().IsAbleToBeRegularAttack)
		{
			JsonData jsonData = JsonMapper.ToObject(e.stringParameter);
			float enemyInA_GetHitParam = (float)jsonData["intensity"];
			float enemyInA_HurtOrgan = (float)jsonData["organ"];
			// offset is optional and defaults to 0.
			float parameter = ((!jsonData.ContainsKey("offset")) ? 0f : ((float)jsonData["offset"]));
			// A dummy tween is created on first use so the Kill below always has an object to act
			// on.
			if (_hitStopTween == null)
			{
				_hitStopTween = HamsterdamExtensions.CreateDummyTween();
			}
			_hitStopTween.Kill();
			HitStopParamStructure hitStopParams = HamsterdamParameter.Instance.UsingParam.HitStopParams;
			// Only intensity above 0.5 picks the heavy duration: 0.5 gives the light one, 0.7 the
			// heavy one.
			float duration = ((!(enemyInA_GetHitParam > 0.5f)) ? hitStopParams.LightAttackDuration : hitStopParams.HeavyAttackDuration);
			float hitStopScale = 0f;
			// Tweens a local scale from 0 to 1 over the duration with the configured ease.
			// Independent update runs it on unscaled time, so the slow motion it drives does not
			// slow the tween itself.
			_hitStopTween = DOTween.To(() => hitStopScale, delegate(float value)
			{
				hitStopScale = value;
			}, 1f, duration).SetEase(hitStopParams.UsingEase).SetUpdate(isIndependentUpdate: true)
				.OnUpdate(delegate
				{
					// Each tween step pushes the current scale under _hitStopId.
					PrototypePhase4Manager.Instance.EnableSlowMotion(_hitStopId, hitStopScale);
				})
				.OnComplete(delegate
				{
					// Releases the slow motion when the ramp finishes normally.
					PrototypePhase4Manager.Instance.DisableSlowMotion(_hitStopId);
				});
			PrototypePhase4Manager.Instance.HitEnemyCounter++;
			// A perfect-timed hit adds a PERFECT_TIME_ATK chain point and bumps the perfect
			// counter; any other hit adds a REGULAR_ATK point.
			if (_controller.Temp_IsInPerfectAttackAnimation())
			{
				ChainMgrPhase4.Instance.AddChain(eExecutionPointType.PERFECT_TIME_ATK);
				PrototypePhase4Manager.Instance.PerfectTimeHitEnemyCounter++;
			}
			else
			{
				ChainMgrPhase4.Instance.AddChain(eExecutionPointType.REGULAR_ATK);
			}
			Boss001Ctrl.Get().Animator.SetTrigger(HashIDs.DoGetHitNow);
			Boss001Ctrl.Get().Animator.SetInteger(HashIDs.GenericType, 2);
			// HurtOrgan is jittered by a uniform random value in [-offset, offset]: organ 2 with
			// offset 0.3 gives a value between 1.7 and 2.3, and a missing offset gives Range(0,
			// 0), which is exactly 0.
			Boss001Ctrl.Get().Animator.SetFloat(HashIDs.HurtOrgan, enemyInA_HurtOrgan + UnityEngine.Random.Range(0f - parameter, parameter));
		}
	}

	private void DoHitThirdBoss(AnimationEvent e)
	{
		// Hits count only while the beat-up phase machine is in its Blocking or BeatUp state and
		// the game has not ended.
		if ((!Boss003BeatUpPhaseCtrl.Get().StateMachine.IsInState<Boss003Phase03_Blocking>() && !Boss003BeatUpPhaseCtrl.Get().StateMachine.IsInState<Boss003Phase03_BeatUp>()) || PrototypePhase4Manager.Instance.IsGameEnd)
		{
			return;
		}
		// While the boss is blocking, a hit only advances disarm progress and returns, with no
		// hit-stop, counters or chain.
		if (Boss003BeatUpPhaseCtrl.Get().StateMachine.IsInState<Boss003Phase03_Blocking>())
		{
			if (SceneMenuMgr.Instance.TestBlockingState && Boss003Ctrl.Get().Animator.GetBool(HashIDs.ToBlockingState))
			{
				// Starting from zero, about 20 perfect hits at 0.05 or about 100 regular hits at
				// 0.01 reach the break threshold of 1 in BOSS3_DisarmedProgressProcess. Progress
				// is only added when the SceneMenuMgr test flag is on and the boss animator has
				// ToBlockingState set.
				float disarmProgress = ((!_controller.Temp_IsInPerfectAttackAnimation()) ? 0.01f : 0.05f);
				eAdditiveAnimType additiveAnimType = (eAdditiveAnimType)((!_controller.Temp_IsInPerfectAttackAnimation()) ? 1100 : 1102);
				BOSS3_DisarmedProgressProcess(disarmProgress, additiveAnimType, e);
			}
			return;
		}
		JsonData jsonData = JsonMapper.ToObject(e.stringParameter);
		float enemyInA_GetHitParam = (float)jsonData["intensity"];
		float enemyInA_HurtOrgan = (float)jsonData["organ"];
		float parameter = ((!jsonData.ContainsKey("offset")) ? 0f : ((float)jsonData["offset"]));
		// Same hit-stop ramp as DoHitFirstBoss: kill the previous tween, then tween the scale from
		// 0 to 1 on unscaled time.
		if (_hitStopTween == null)
		{
			_hitStopTween = HamsterdamExtensions.CreateDummyTween();
		}
		_hitStopTween.Kill();
		HitStopParamStructure hitStopParams = HamsterdamParameter.Instance.UsingParam.HitStopParams;
		float duration = ((!(enemyInA_GetHitParam > 0.5f)) ? hitStopParams.LightAttackDuration : hitStopParams.HeavyAttackDuration);
		float hitStopScale = 0f;
		_hitStopTween = DOTween.To(() => hitStopScale, delegate(float value)
		{
			hitStopScale = value;
		}, 1f, duration).SetEase(hitStopParams.UsingEase).SetUpdate(isIndependentUpdate: true)
			.OnUpdate(delegate
			{
				PrototypePhase4Manager.Instance.EnableSlowMotion(_hitStopId, hitStopScale);
			})
			.OnComplete(delegate
			{
				PrototypePhase4Manager.Instance.DisableSlowMotion(_hitStopId);
			});
		PrototypePhase4Manager.Instance.HitEnemyCounter++;
		bool isPerfectAttack = _controller.Temp_IsInPerfectAttackAnimation();
		// RoundToInt rounds halves to the even number, so an organ value of 0.5 counts as zero and
		// 0.6 does not.
		bool isOrganZero = Mathf.RoundToInt(enemyInA_HurtOrgan) == 0;
		int reactionType = 101;
		// Chooses one of four reaction codes: regular with organ 0 gives 101, regular with any
		// other organ gives 102, perfect with organ 0 gives 103 and perfect with any other organ
		// gives 104. The initial 101 is always overwritten.
		reactionType = ((!isPerfectAttack) ? ((!isOrganZero) ? 102 : 101) : (isOrganZero ? 103 : 104));
		if (isPerfectAttack)
		{
			ChainMgrPhase4.Instance.AddChain(eExecutionPointType.PERFECT_TIME_ATK);
			PrototypePhase4Manager.Instance.PerfectTimeHitEnemyCounter++;
		}
		else
		{
			ChainMgrPhase4.Instance.AddChain(eExecutionPointType.REGULAR_ATK);
		}
		// The reaction goes to Boss003Ctrl's animator, not the beat-up phase controller's, and
		// also fires an additive animation trigger.
		Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoGetHitNow);
		Boss003Ctrl.Get().Animator.SetInteger(HashIDs.GenericType, reactionType);
		Boss003Ctrl.Get().Animator.SetTrigger(HashIDs.DoAdditiveAnim);
	}

	private void DoHitInnerEnemy(AnimationEvent e)
	{
		// Nothing happens after the game ends or when there is no live enemy in position A.
		if (PrototypePhase4Manager.Instance.IsGameEnd || PrototypePhase4Manager.Instance.CurrentEnemyInA == null || PrototypePhase4Manager.Instance.CurrentEnemyInA.IsDead)
		{
			return;
		}
		JsonData jsonData = JsonMapper.ToObject(e.stringParameter);
		float intensity = (float)jsonData["intensity"];
		float enemyInA_HurtOrgan = (float)jsonData["organ"];
		float parameter = ((!jsonData.ContainsKey("offset")) ? 0f : ((float)jsonData["offset"]));
		if (_hitStopTween == null)
		{
			_hitStopTween = HamsterdamExtensions.CreateDummyTween();
		}
		// The enemy is captured here so the tween's update callback can later detect that position
		// A now holds a different enemy.
		EnemyCtrlPhase4 currentEnemyInA = PrototypePhase4Manager.Instance.CurrentEnemyInA;
		_hitStopTween.Kill();
		HitStopParamStructure hitStopParams = HamsterdamParameter.Instance.UsingParam.HitStopParams;
		// The JSON intensity is replaced: it becomes 0, or 0.5 when the enemy is dizzy. Hit-stop
		// length and the HurtIntensity values written later use this value.
		intensity = 0f;
		if (currentEnemyInA.AM.GetBool(HashIDs.ToDizzyState))
		{
			intensity = 0.5f;
		}
		// Here 0.5 counts as heavy (>=), so a dizzy enemy gets the heavy hit-stop duration.
		float duration = ((!(intensity >= 0.5f)) ? hitStopParams.LightAttackDuration : hitStopParams.HeavyAttackDuration);
		float hitStopScale = 0f;
		_hitStopTween = DOTween.To(() => hitStopScale, delegate(float value)
		{
			hitStopScale = value;
		}, 1f, duration).SetEase(hitStopParams.UsingEase).SetUpdate(isIndependentUpdate: true)
			.OnUpdate(delegate
			{
				// If position A changes during the ramp, the tween is killed with complete: true.
				// That fires OnComplete, which releases the slow motion at once instead of leaving
				// it on for the departed enemy.
				if (currentEnemyInA != PrototypePhase4Manager.Instance.CurrentEnemyInA)
				{
					_hitStopTween.Kill(complete: true);
				}
				else
				{
					PrototypePhase4Manager.Instance.EnableSlowMotion(_hitStopId, hitStopScale);
				}
			})
			.OnComplete(delegate
			{
				PrototypePhase4Manager.Instance.DisableSlowMotion(_hitStopId);
			});
		// A HitsToTriggerPush of 0 means no threshold has been rolled yet. Random.Range on ints
		// excludes its upper bound, hence the +1: Min 3 and Max 5 give 3, 4 or 5.
		if (currentEnemyInA.HitsToTriggerPush == 0)
		{
			currentEnemyInA.HitsToTriggerPush = UnityEngine.Random.Range(HamsterdamParameter.Instance.UsingParam.HitsToTriggerPush_Min, HamsterdamParameter.Instance.UsingParam.HitsToTriggerPush_Max + 1);
		}
		// Hits are counted as blocking only once the enemy is past its blocking-enter phase;
		// during entry they fall through to the normal hit path below.
		if (currentEnemyInA.AM.GetBool(HashIDs.ToBlockingState) && !currentEnemyInA.AM.GetBool(HashIDs.IsInBlockingEnter))
		{
			currentEnemyInA.GetRegularHitInBlockingState++;
			// When the count reaches the threshold, a new threshold is rolled and the enemy pushes
			// the player back, and the hit does not feed disarm progress. This method does not
			// reset the count; DoChargeAttack sets it to 0.
			if (currentEnemyInA.GetRegularHitInBlockingState >= currentEnemyInA.HitsToTriggerPush)
			{
				currentEnemyInA.HitsToTriggerPush = UnityEngine.Random.Range(HamsterdamParameter.Instance.UsingParam.HitsToTriggerPush_Min, HamsterdamParameter.Instance.UsingParam.HitsToTriggerPush_Max + 1);
				currentEnemyInA.DoBlockingPush();
				return;
			}
			// A blocked hit plays additive type 1100, then feeds disarm progress with the regular
			// or perfect amount for this enemy type. DisarmedProgressProcess may rewrite these
			// animator values from the JSON values.
			currentEnemyInA.AM.SetTrigger(HashIDs.DoAdditiveAnim);
			currentEnemyInA.AM.SetInteger(HashIDs.AdditiveGenericType, 1100);
			currentEnemyInA.AM.SetFloat(HashIDs.HurtIntensity, intensity);
			currentEnemyInA.AM.SetFloat(HashIDs.HurtOrgan, enemyInA_HurtOrgan);
			BlockingDisArmedParameters disArmedParameters = HamsterdamParameter.Instance.UsingParam.GetDisArmedParameters(currentEnemyInA.EnemyType);
			float incrementProcess = ((!_controller.Temp_IsInPerfectAttackAnimation()) ? disArmedParameters.RegularAttackProcessValue : disArmedParameters.PerfectAttackProcessValue);
			eAdditiveAnimType type = (eAdditiveAnimType)((!_controller.Temp_IsInPerfectAttackAnimation()) ? 1100 : 1102);
			// The blocking branch returns here, so blocked hits add no hit counter, no chain point
			// and no tutorial perfect-attack callback.
			DisarmedProgressProcess(currentEnemyInA, incrementProcess, type, e);
			return;
		}
		PrototypePhase4Manager.Instance.HitEnemyCounter++;
		if (_controller.Temp_IsInPerfectAttackAnimation())
		{
			ChainMgrPhase4.Instance.AddChain(eExecutionPointType.PERFECT_TIME_ATK);
			PrototypePhase4Manager.Instance.PerfectTimeHitEnemyCounter++;
			// The tutorial callback, when one is registered, learns whether this hit was
			// perfect-timed.
			if (TutorialMgr.CheckPimmPerfectAttackEvent != null)
			{
				TutorialMgr.CheckPimmPerfectAttackEvent(obj: true);
			}
		}
		else
		{
			ChainMgrPhase4.Instance.AddChain(eExecutionPointType.REGULAR_ATK);
			if (TutorialMgr.CheckPimmPerfectAttackEvent != null)
			{
				TutorialMgr.CheckPimmPerfectAttackEvent(obj: false);
			}
		}
		Animator aM = currentEnemyInA.AM;
		// An enemy in the middle of its own attack only gets additive type 1000. ToGetHit is not
		// set, and no dizzy or counter-attack roll happens.
		if (PrototypePhase4Manager.Instance.CurrentEnemyInA.IsInAttackAct)
		{
			aM.SetTrigger(HashIDs.DoAdditiveAnim);
			aM.SetInteger(HashIDs.AdditiveGenericType, 1000);
			aM.SetFloat(HashIDs.HurtIntensity, intensity);
			aM.SetFloat(HashIDs.HurtOrgan, enemyInA_HurtOrgan);
			return;
		}
		aM.SetBool(HashIDs.ToGetHit, value: true);
		// When the attack-bonus threshold is met, the configured bonus additive hit type plays on
		// top of the normal get-hit. The flag is not cleared here.
		if (ChainMgrPhase4.Instance.MetAttackBonusThreshold)
		{
			currentEnemyInA.AM.SetTrigger(HashIDs.DoAdditiveAnim);
			currentEnemyInA.AM.SetInteger(HashIDs.AdditiveGenericType, (int)HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.BonusAdditiveGetHitType);
			currentEnemyInA.AM.SetFloat(HashIDs.HurtIntensity, intensity);
			currentEnemyInA.AM.SetFloat(HashIDs.HurtOrgan, enemyInA_HurtOrgan);
		}
		// For tutorial enemies in stages whose ID starts with StageTut1-3, with no letterbox
		// showing and the enemy not already dizzy, there is a 50% chance to make the enemy dizzy.
		if (currentEnemyInA.EnemyID.StartsWith("Tut") && StageDataMgr.Instance.NowStageID.StartsWith("StageTut1-3") && !UILetterBox.Instance.IsLetterboxing && UnityEngine.Random.value < 0.5f && !aM.GetBool(HashIDs.ToDizzyState))
		{
			DoEnemyInADizzyProcess();
		}
		// Regular attack choice 4 makes the enemy dizzy on chain counts divisible by DizzyPuncLCM,
		// and otherwise rolls for a counter wind-up. With LCM 5, chain 10 dizzies and chain 7
		// rolls. A chain count of 0 also divides evenly, and DizzyPuncLCM must not be 0 or the
		// modulo throws.
		if (_controller.AM.GetInteger("REGULAR_ATTACK_CHOICE") == 4)
		{
			int chainCount = ChainMgrPhase4.Instance.NowChainCount;
			int dizzyPunchLcm = HamsterdamParameter.Instance.UsingParam.DizzyPuncLCM;
			if (chainCount % dizzyPunchLcm == 0 && !PrototypePhase4Manager.Instance.CurrentEnemyInA.IsInAttackAct)
			{
				// Intensity 1 is written to HurtIntensity further down. MOKUJIN enemies get that
				// intensity but are never made dizzy.
				intensity = 1f;
				if (currentEnemyInA.EnemyType != eEnemyType.MOKUJIN)
				{
					DoEnemyInADizzyProcess();
				}
			}
			else
			{
				float counterInAProbability = HamsterdamParameter.Instance.UsingParam.CounterInAProbability;
				// Random.value lies in [0, 1]. An enemy flagged DontAttackInA rolls 100 instead,
				// which passes only when the probability is at least 100. A probability of 1 lets
				// every other enemy that is not dizzy wind up.
				float counterRoll = (currentEnemyInA.DontAttackInA ? 100f : UnityEngine.Random.value);
				if (counterRoll <= counterInAProbability && !aM.GetBool(HashIDs.ToDizzyState))
				{
					currentEnemyInA.RegularWindUp();
				}
			}
		}
		else if (intensity == 1f)
		{
			if (currentEnemyInA.EnemyType != eEnemyType.MOKUJIN)
			{
				DoEnemyInADizzyProcess();
			}
		}
		else
		{
			float counterInAProbability2 = HamsterdamParameter.Instance.UsingParam.CounterInAProbability;
			float counterRoll = (currentEnemyInA.DontAttackInA ? 100f : UnityEngine.Random.value);
			if (counterRoll <= counterInAProbability2 && !aM.GetBool(HashIDs.ToDizzyState))
			{
				currentEnemyInA.RegularWindUp();
			}
		}
		// These values are written after the branches above, so a dizzy punch's intensity of 1
		// reaches the animator.
		aM.SetFloat(HashIDs.HurtIntensity, intensity);
		aM.SetFloat(HashIDs.HurtOrgan, enemyInA_HurtOrgan);
		// During these tutorial states the enemy is sent back to idle 0.5 s later through
		// MakeEnemyDontAtkInA, which checks its own conditions when it runs.
		if (NewTutorialMgr.Instance.CurrentState == eTutorialState.REGULAR_ATK || NewTutorialMgr.Instance.CurrentState == eTutorialState.TIME_ATK || NewTutorialMgr.Instance.CurrentState == eTutorialState.DRAG_ICON)
		{
			Invoke("MakeEnemyDontAtkInA", 0.5f);
		}
		// This can schedule a second delayed call in addition to the tutorial one; each call runs
		// the same checks.
		if (currentEnemyInA.DontAttackInA)
		{
			Invoke("MakeEnemyDontAtkInA", 0.5f);
		}
	}

	/// <summary>
	/// Makes the enemy in position A dizzy and applies the player's flourish buffs. It is called
	/// from the regular hit path.
	/// </summary>
	private void DoEnemyInADizzyProcess()
	{
		EnemyCtrlPhase4 currentEnemyInA = PrototypePhase4Manager.Instance.CurrentEnemyInA;
		currentEnemyInA.AM.SetBool(HashIDs.ToDizzyState, value: true);
		currentEnemyInA.AM.SetFloat(HashIDs.EnemyFloatIdleType, 103f);
		// The dizzy stars open 1 s later through Invoke on the enemy component.
		currentEnemyInA.Invoke("OpenDizzyStar", 1f);
		// Random.Range on floats includes both ends. Dizzy lasts 1 s plus this roll: DizzyTime_Min
		// 2 and Max 4 give between 3 and 5 s in total.
		float b = UnityEngine.Random.Range(EnemyDataMgr.Instance.dic_EnemyData[currentEnemyInA.EnemyID].DizzyTime_Min, EnemyDataMgr.Instance.dic_EnemyData[currentEnemyInA.EnemyID].DizzyTime_Max);
		currentEnemyInA.ExitDizzyState(false, 1f + b);
		if (PlayerCtrlPhase4.Instance.FlourishRegenHPBuff > 0f)
		{
			HPCtrl pimmHPCtrl = PlayerCtrlPhase4.Instance.PimmHPCtrl;
			float regenHP = PlayerCtrlPhase4.Instance.FlourishRegenHPBuff;
			// The HEAL_ABSORB debuff scales the heal by a percentage: buff 20 with strength 50
			// heals 10.
			if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.HEAL_ABSORB))
			{
				regenHP = regenHP * PlayerCtrlPhase4.Instance.HealAbsorbStrength / 100f;
			}
			pimmHPCtrl.IncreaseHP(regenHP);
			UILifeMeter.Instance.SetPimmHP(pimmHPCtrl.NowHP);
			// The recovery particle shows only for a positive heal and is turned off 1 s later.
			if (regenHP > 0f)
			{
				HamsterdamEffects.Get().EnableEffect("HPRecover_Particle", PlayerCtrlPhase4.Instance.transform.position);
				HamsterdamExtensions.SetDelayCall(this, 1f, delegate
				{
					HamsterdamEffects.Get().DisableEffect("HPRecover_Particle");
				});
			}
		}
		// The flourish execution-point buff adds that many resource points and refreshes the KO
		// resource bar.
		if (PlayerCtrlPhase4.Instance.FlourishExecutionPointBuff > 0)
		{
			ChainMgrPhase4.Instance.AddResourceCount(PlayerCtrlPhase4.Instance.FlourishExecutionPointBuff);
			UIKOResource.Instance.UpdateResourceBar();
		}
	}

	/// <summary>
	/// Disarm progress for the third boss, with a fixed break threshold of 1 rather than a per-type
	/// threshold.
	/// </summary>
	private void BOSS3_DisarmedProgressProcess(float IncreaseAttackProgress, eAdditiveAnimType AdditiveAnimType, AnimationEvent e)
	{
		Boss003BeatUpPhaseCtrl boss = Boss003BeatUpPhaseCtrl.Get();
		ParameterDescription usingParam = HamsterdamParameter.Instance.UsingParam;
		JsonData jsonData = JsonMapper.ToObject(e.stringParameter);
		float intensity = (float)jsonData["intensity"];
		float hurtOrgan = (float)jsonData["organ"];
		float parameter = ((!jsonData.ContainsKey("offset")) ? 0f : ((float)jsonData["offset"]));
		float disarmProgress = boss.BlockingDisarmedProgress;
		disarmProgress += IncreaseAttackProgress;
		// On a break the progress resets to 0 and any overshoot is dropped: 0.98 + 0.05 = 1.03
		// still resets to 0. The animator is switched to ToBlockingBroken and out of blocking,
		// then the boss handles the break.
		if (disarmProgress >= 1f)
		{
			boss.SetBlockingIconVisible(visible: false);
			boss.BlockingDisarmedProgress = 0f;
			boss.Animator.SetBool(HashIDs.ToBlockingBroken, value: true);
			boss.Animator.SetBool(HashIDs.ToBlockingState, value: false);
			boss.DoBlockingBreak();
		}
		else
		{
			boss.BlockingDisarmedProgress = disarmProgress;
			// The bar shows what remains of the block: progress 0.3 fills it to 0.7.
			boss.BlockingProgress.fillAmount = 1f - disarmProgress / 1f;
		}
	}

	/// <summary>
	/// Shared disarm logic for regular-enemy blocking hits and for medium and full charge attacks.
	/// It adds to the enemy's progress, then either breaks the block or updates the bar and plays
	/// the blocked-hit additive animation.
	/// </summary>
	private void DisarmedProgressProcess(EnemyCtrlPhase4 currentEnemyInA, float IncreaseAttackProgress, eAdditiveAnimType AdditiveAnimType, AnimationEvent e)
	{
		ParameterDescription usingParam = HamsterdamParameter.Instance.UsingParam;
		JsonData jsonData = JsonMapper.ToObject(e.stringParameter);
		float intensity = (float)jsonData["intensity"];
		float hurtOrgan = (float)jsonData["organ"];
		float parameter = ((!jsonData.ContainsKey("offset")) ? 0f : ((float)jsonData["offset"]));
		// The attack bonus adds extra progress once, then consumes the threshold flag so the next
		// hit does not receive it.
		if (ChainMgrPhase4.Instance.MetAttackBonusThreshold)
		{
			IncreaseAttackProgress += HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.DisarmProcessValueBonus;
			ChainMgrPhase4.Instance.MetAttackBonusThreshold = false;
		}
		// MEDIUM enemies keep their progress in an animator float, other types in a field. Both
		// stores are written on both outcomes below so they stay equal.
		float disarmProgress = ((currentEnemyInA.EnemyType != eEnemyType.MEDIUM) ? currentEnemyInA.BlockingDisarmedProgress : currentEnemyInA.AM.GetFloat(HashIDs.MedBlockingDisarmedProgress));
		disarmProgress += IncreaseAttackProgress;
		// Worked case with a threshold of 1.0: progress 0.8 plus 0.25 reaches 1.05 and breaks;
		// progress 0.8 plus 0.1 gives 0.9 and the bar fills to 1 - 0.9 / 1.0 = 0.1.
		if (disarmProgress >= usingParam.GetDisArmedParameters(currentEnemyInA.EnemyType).SuccessProcessThreshold)
		{
			PrototypePhase4Manager.Instance.NumberOfBreakBlocking++;
			AchievementDataMgr.Instance.SetStatsDataValue("STATS11", 1);
			currentEnemyInA.SetBlockingIconVisible(visible: false);
			currentEnemyInA.Grp_HPBar.SetActive(value: true);
			currentEnemyInA.AM.SetFloat(HashIDs.MedBlockingDisarmedProgress, 0f);
			currentEnemyInA.BlockingDisarmedProgress = 0f;
			currentEnemyInA.AM.SetBool(HashIDs.ToBlockingBroken, value: true);
			currentEnemyInA.AM.SetBool(HashIDs.ToBlockingState, value: false);
			// DoDisarmed runs only for enemies whose ArmedState is above 0; the dummy weapon below
			// uses ArmedState 0.
			if (currentEnemyInA.ArmedState > 0)
			{
				currentEnemyInA.DoDisarmed();
			}
			TutorialMgr.Instance.DisarmedProcess();
			// The current hand weapon may be null. The MEDIUM debris and dummy weapon steps check
			// for that, and LRGShieldChipsExplosion returns on null.
			GameObject currentEquipment = currentEnemyInA.GetEquipments().HandWeapons.GetCurrentEquipment();
			if (currentEnemyInA.EnemyType == eEnemyType.MEDIUM && currentEquipment != null)
			{
				GameObject objectForType = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.MED_TIA_BROKEN_BOARD_DEBRIS_ANIM_EFFECT);
				objectForType.transform.position = currentEquipment.transform.position;
			}
			if (currentEnemyInA.EnemyType == eEnemyType.LARGE)
			{
				LRGShieldChipsExplosion(currentEquipment);
			}
			// SMALL enemies need a current hand weapon whose parent has a child named
			// BottleTrailEffect; without them this line throws.
			if (currentEnemyInA.EnemyType == eEnemyType.SMALL)
			{
				EnemyEquipments equipments = currentEnemyInA.GetEquipments();
				GameObject gameObject = equipments.HandWeapons.GetCurrentEquipment().transform.parent.transform.Find("BottleTrailEffect").gameObject;
				gameObject.SetActive(value: false);
			}
			// Only MEDIUM and LARGE map to a dummy prefab and group name. The dummy is parented at
			// the POSITION_A locator with its local pose reset, every child of its group is
			// hidden, and then only the model named for this enemy's weapon is shown.
			if (currentEnemyInA.ArmedState == 0 && currentEnemyInA.EnemyType != eEnemyType.SMALL && currentEquipment != null)
			{
				eObjetPoolType type = eObjetPoolType.NONE;
				type = ((currentEnemyInA.EnemyType != eEnemyType.MEDIUM) ? type : eObjetPoolType.MED_PROP_DUMMY_ANIM_PREFAB);
				type = ((currentEnemyInA.EnemyType != eEnemyType.LARGE) ? type : eObjetPoolType.LRG_PROP_DUMMY_ANIM_PREFAB);
				GameObject dummyWeaponAnim = ObjectPoolManager.Get().GetObjectForType(type);
				string dummyGroupName = string.Empty;
				dummyWeaponAnim.transform.SetParent(LocatorManager.Get().GetLocator(eLocatorType.POSITION_A));
				dummyWeaponAnim.transform.localPosition = Vector3.zero;
				dummyWeaponAnim.transform.localRotation = Quaternion.Euler(Vector3.zero);
				dummyGroupName = ((currentEnemyInA.EnemyType == eEnemyType.MEDIUM) ? "Med_DummyWeapon_Ani_grp" : dummyGroupName);
				dummyGroupName = ((currentEnemyInA.EnemyType == eEnemyType.LARGE) ? "Lrg_DummyWeapon_Ani_grp" : dummyGroupName);
				GameObject dummyGroup = dummyWeaponAnim.transform.Find(dummyGroupName).gameObject;
				foreach (Transform item in dummyGroup.transform)
				{
					item.gameObject.SetActive(value: false);
				}
				eWeaponType weapon = EnemyDataMgr.Instance.dic_EnemyData[currentEnemyInA.EnemyID].Weapon;
				string walkTypeName = EnemyDataMgr.Instance.GetDummyWeaponObjName(weapon);
				dummyGroup.transform.Find(walkTypeName).gameObject.SetActive(value: true);
			}
			// Random.Range(0f, 1f) can return 1.
			float dizzyRoll = UnityEngine.Random.Range(0f, 1f);
			// In this tutorial stage dizzyRoll is forced to 1, which does not pass the "less than
			// probability" check whenever the probability is at most 1, so no dizzy happens there.
			if (StageDataMgr.Instance.NowStageID.StartsWith("StageTut2-1_1"))
			{
				dizzyRoll = 1f;
			}
			// The test is strictly less than. A dizzy from a block break opens the stars at once
			// and uses the global DizzyTimer, not the per-enemy dizzy times.
			if (dizzyRoll < usingParam.ToDizzyProbability)
			{
				currentEnemyInA.AM.SetBool(HashIDs.ToDizzyState, value: true);
				currentEnemyInA.AM.SetFloat(HashIDs.EnemyFloatIdleType, 103f);
				currentEnemyInA.OpenDizzyStar();
				currentEnemyInA.ExitDizzyState(true, usingParam.DizzyTimer);
			}
			// A break returns here, so the blocked-hit additive animation below does not play.
			return;
		}
		// Below the threshold, progress is stored and the bar updated; the additive type and the
		// JSON intensity and organ then go to the enemy's animator.
		currentEnemyInA.AM.SetFloat(HashIDs.MedBlockingDisarmedProgress, disarmProgress);
		currentEnemyInA.BlockingDisarmedProgress = disarmProgress;
		currentEnemyInA.BlockingProgress.fillAmount = 1f - disarmProgress / usingParam.GetDisArmedParameters(currentEnemyInA.EnemyType).SuccessProcessThreshold;
		currentEnemyInA.AM.SetTrigger(HashIDs.DoAdditiveAnim);
		currentEnemyInA.AM.SetInteger(HashIDs.AdditiveGenericType, (int)AdditiveAnimType);
		currentEnemyInA.AM.SetFloat(HashIDs.HurtIntensity, intensity);
		currentEnemyInA.AM.SetFloat(HashIDs.HurtOrgan, hurtOrgan);
	}

	/// <summary>
	/// Gives a broken LARGE shield a burst of flying pieces. Each direct child whose name starts
	/// with chip is cloned under the same parent with the same local pose, given a Rigidbody and an
	/// EquipmentBoom, and set off with RandomBoom.
	/// </summary>
	private void LRGShieldChipsExplosion(GameObject go)
	{
		// Returns on a null object or one with no children.
		if (!(go != null) || go.transform.childCount == 0)
		{
			return;
		}
		foreach (Transform item in go.transform)
		{
			if (item.name.StartsWith("chip"))
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(item.gameObject);
				// Clones are named ExplosionChip, which does not start with chip, so even if the
				// enumeration reaches the new children they are not cloned again.
				gameObject.name = "ExplosionChip";
				gameObject.transform.SetParent(go.transform);
				gameObject.transform.localPosition = item.localPosition;
				gameObject.transform.localRotation = item.localRotation;
				gameObject.SetActive(value: true);
				gameObject.AddComponent<Rigidbody>();
				gameObject.AddComponent<EquipmentBoom>();
				gameObject.gameObject.GetComponent<EquipmentBoom>().RandomBoom();
			}
		}
	}

	/// <summary>
	/// A full charge on a blocking enemy adds FullChargeProcessValue to disarm progress. Turning
	/// BlockBreakEffect off and then on re-enables it even if it was already active, so its
	/// enable-time behaviour runs again.
	/// </summary>
	private void FullChargeAttackProcess(EnemyCtrlPhase4 currentEnemyInA, AnimationEvent e)
	{
		ParameterDescription usingParam = HamsterdamParameter.Instance.UsingParam;
		BlockingDisArmedParameters disArmedParameters = usingParam.GetDisArmedParameters(currentEnemyInA.EnemyType);
		DisarmedProgressProcess(currentEnemyInA, disArmedParameters.FullChargeProcessValue, eAdditiveAnimType.BLOCKING_STATE_GET_CHARGED, e);
		currentEnemyInA.BlockBreakEffect.SetActive(value: false);
		currentEnemyInA.BlockBreakEffect.SetActive(value: true);
	}

	/// <summary>
	/// A medium charge on a blocking enemy adds MediumChargeProcessValue to disarm progress, with
	/// no block-break effect.
	/// </summary>
	private void MediumChargeAttackProcess(EnemyCtrlPhase4 currentEnemyInA, AnimationEvent e)
	{
		ParameterDescription usingParam = HamsterdamParameter.Instance.UsingParam;
		JsonData jsonData = JsonMapper.ToObject(e.stringParameter);
		float intensity = (float)jsonData["intensity"];
		float hurtOrgan = (float)jsonData["organ"];
		float parameter = ((!jsonData.ContainsKey("offset")) ? 0f : ((float)jsonData["offset"]));
		BlockingDisArmedParameters disArmedParameters = usingParam.GetDisArmedParameters(currentEnemyInA.EnemyType);
		DisarmedProgressProcess(currentEnemyInA, disArmedParameters.MediumChargeProcessValue, eAdditiveAnimType.BLOCKING_STATE_GET_CHARGED, e);
	}

	/// <summary>
	/// Charge attack landing. The ToFullCharged flag on the player animator chooses between the
	/// full and medium values, and each path that uses the flag clears it afterwards.
	/// </summary>
	private void DoChargeAttack(AnimationEvent e)
	{
		if (EventPreProcess(DoChargeAttack, e))
		{
			// While an IA pattern is running, the charge only clears the full-charge flag.
			if (UIIAPatterns.Get().HasPatternRunning())
			{
				_controller.AM.SetBool(HashIDs.ToFullCharged, value: false);
				return;
			}
			ParameterDescription usingParam = HamsterdamParameter.Instance.UsingParam;
			JsonData jsonData = JsonMapper.ToObject(e.stringParameter);
			float enemyInA_GetHitParam = (float)jsonData["intensity"];
			float enemyInA_HurtOrgan = (float)jsonData["organ"];
			float parameter = ((!jsonData.ContainsKey("offset")) ? 0f : ((float)jsonData["offset"]));
			if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE)
			{
				Boss003BeatUpPhaseCtrl boss = Boss003BeatUpPhaseCtrl.Get();
				// The hit is ignored while Boss003 is in its blocking state and the blocking icon
				// is hidden.
				if (Boss003Ctrl.Get() != null && Boss003Ctrl.Get().IsInState<Boss003Phase03_Blocking>() && !boss.BlockingIcon.activeSelf)
				{
					return;
				}
				// Against a blocking boss, a full charge adds 0.6 progress and a medium charge
				// adds none. Two full charges reach 1.2, which breaks the block and resets
				// progress to 0.
				if (boss.Animator.GetBool(HashIDs.ToBlockingState))
				{
					if (_controller.AM.GetBool(HashIDs.ToFullCharged))
					{
						_controller.AM.SetBool(HashIDs.ToFullCharged, value: false);
						BOSS3_DisarmedProgressProcess(0.6f, eAdditiveAnimType.BLOCKING_STATE_GET_CHARGED, e);
					}
					else
					{
						BOSS3_DisarmedProgressProcess(0f, eAdditiveAnimType.BLOCKING_STATE_GET_CHARGED, e);
					}
				}
				else
				{
					// Damage is chosen from the flag before the flag is cleared on the next line;
					// swapping these two lines would always deal medium damage.
					int chargeDamage = (_controller.AM.GetBool(HashIDs.ToFullCharged) ? usingParam.ChargeAttackDamage_Full : usingParam.ChargeAttackDamage_Medium);
					_controller.AM.SetBool(HashIDs.ToFullCharged, value: false);
					Boss003Ctrl.Get().ReduceHP(chargeDamage);
				}
				ChainMgrPhase4.Instance.AddChain(eExecutionPointType.CHARGE_ATK);
				boss.Animator.SetTrigger(HashIDs.DoGetHitNow);
				// Every third-boss charge that gets past the checks adds a CHARGE_ATK chain point
				// and plays reaction code 105 on the beat-up controller's animator.
				boss.Animator.SetInteger(HashIDs.GenericType, 105);
				boss.Animator.SetTrigger(HashIDs.DoAdditiveAnim);
			}
			else
			{
				// The charge needs an enemy in position A that is not the manager's
				// SpeciakAttackEnemy; otherwise it only clears the full-charge flag.
				if (!(PrototypePhase4Manager.Instance.CurrentEnemyInA != null) || !(PrototypePhase4Manager.Instance.CurrentEnemyInA != PrototypePhase4Manager.Instance.SpeciakAttackEnemy))
				{
					_controller.AM.SetBool(HashIDs.ToFullCharged, value: false);
					return;
				}
				EnemyCtrlPhase4 currentEnemyInA = PrototypePhase4Manager.Instance.CurrentEnemyInA;
				if (currentEnemyInA.AM.GetBool(HashIDs.ToBlockingState) && !currentEnemyInA.AM.GetBool(HashIDs.IsInBlockingEnter))
				{
					// A charge on a blocking enemy resets the regular-hit count that
					// DoHitInnerEnemy uses to trigger a push.
					currentEnemyInA.GetRegularHitInBlockingState = 0;
					ChainMgrPhase4.Instance.AddChain(eExecutionPointType.CHARGE_ATK);
					if (_controller.AM.GetBool(HashIDs.ToFullCharged))
					{
						_controller.AM.SetBool(HashIDs.ToFullCharged, value: false);
						FullChargeAttackProcess(currentEnemyInA, e);
						if (TutorialMgr.PimmChargeAttackEvent != null)
						{
							TutorialMgr.PimmChargeAttackEvent();
						}
					}
					else
					{
						MediumChargeAttackProcess(currentEnemyInA, e);
					}
				}
				else
				{
					Animator aM = currentEnemyInA.AM;
					aM.SetBool(HashIDs.ToGetHit, value: true);
					// Unlike regular hits, charge hits pass the JSON intensity unchanged.
					aM.SetFloat(HashIDs.HurtIntensity, enemyInA_GetHitParam);
					aM.SetFloat(HashIDs.HurtOrgan, enemyInA_HurtOrgan);
					// Full or medium damage is read here, before the flag is cleared further down.
					// JCSetBuff 3 adds 10, and a met attack bonus adds DamageBonus and records a
					// charge big hit.
					int chargeDamage = (_controller.AM.GetBool(HashIDs.ToFullCharged) ? usingParam.ChargeAttackDamage_Full : usingParam.ChargeAttackDamage_Medium);
					if (PlayerCtrlPhase4.Instance.JCSetBuff == 3)
					{
						chargeDamage += 10;
					}
					if (ChainMgrPhase4.Instance.MetAttackBonusThreshold)
					{
						chargeDamage += (int)HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.DamageBonus;
						PrototypePhase4Manager.Instance.NumberOfChargesBigHit++;
						currentEnemyInA.AddGetChargesBigHitCount();
						AchievementDataMgr.Instance.SetStatsDataValue("STATS07");
					}
					PrototypePhase4Manager.Instance.ChargeAttackCounter++;
					AchievementDataMgr.Instance.SetStatsDataValue("STATS04");
					// The kill counters compare damage with HP before SpecialAbilityCheck, which
					// can change the damage through ref.
					if (chargeDamage >= currentEnemyInA.EnemyHPCtrl.NowHP)
					{
						PrototypePhase4Manager.Instance.ChargeAttackKillCounter++;
						if (currentEnemyInA.EnemyID.StartsWith("Special"))
						{
							PrototypePhase4Manager.Instance.ChargeAtkKillJailer = true;
						}
						AchievementDataMgr.Instance.SetStatsDataValue("STATS16");
					}
					currentEnemyInA.SpecialAbilityCheck(eEnemyType.LARGE, ref chargeDamage);
					currentEnemyInA.SetDamageLabel(eDamageLabelType.CHARGE_ATK);
					currentEnemyInA.EnemyHPCtrl.ReduceHP(chargeDamage);
					// An enemy winding up its regular attack also gets additive type 1001.
					if (currentEnemyInA.IsInState<EnemyRegularWindupA>())
					{
						currentEnemyInA.AM.SetTrigger(HashIDs.DoAdditiveAnim);
						currentEnemyInA.AM.SetInteger(HashIDs.AdditiveGenericType, 1001);
					}
					_controller.AM.SetBool(HashIDs.ToFullCharged, value: false);
					ChainMgrPhase4.Instance.AddChain(eExecutionPointType.CHARGE_ATK);
					if (currentEnemyInA.DontAttackInA)
					{
						Invoke("MakeEnemyDontAtkInA", 0.5f);
					}
				}
				// The hurt material flash plays for both blocked and unblocked charge hits.
				MaterialEffects component = currentEnemyInA.AM.GetComponent<MaterialEffects>();
				MaterialEffect materialEffect = component.GetMaterialEffect(HamsterdamDefine.ME_HURT);
				materialEffect.PlaySimpleForward();
			}
		}
	}

	/// <summary>
	/// Forwards the event to the LastHitAnimEvent delegate of a PlayerCtrlBossFightExt on the
	/// controller's GameObject, if that component and delegate exist.
	/// </summary>
	private void Boss001_LastHit(AnimationEvent e)
	{
		PlayerCtrlBossFightExt componentInChildren = _controller.GetComponent<PlayerCtrlBossFightExt>();
		if (!(componentInChildren == null) && componentInChildren.LastHitAnimEvent != null)
		{
			componentInChildren.LastHitAnimEvent(e);
		}
	}

	private void OpenAutoPerfectAttackTiming(AnimationEvent e)
	{
		// In the prototype and test-animation strategies the perfect-attack window opens only when
		// an enemy stands in position A; in other strategies it always opens.
		if ((GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.PROTOTYPE_PHASE_4 || GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.TEST_ANIMATION) && PrototypePhase4Manager.Instance.CurrentEnemyInA == null)
		{
			return;
		}
		_controller.IsPerfectAttackTiming = true;
		MaterialEffects componentInChildren = _animator.GetComponent<MaterialEffects>();
		MaterialEffect effect = componentInChildren.GetMaterialEffect(HamsterdamDefine.ME_BLINK);
		effect.PlaySimpleForward();
		RigDictionary component = GetComponent<RigDictionary>();
		// The window closes on the animator's next state change: the flag is cleared and the blink
		// effect plays backwards.
		StateChangeCallbackManager.Get().Register(_animator, delegate
		{
			_controller.IsPerfectAttackTiming = false;
			effect.PlaySimpleBackwards();
		});
	}

	/// <summary>
	/// Runs 0.5 s after being scheduled, so it checks again that the player is not executing and
	/// that the enemy in position A still exists, is still flagged DontAttackInA and has HP left.
	/// Only then does it send that enemy to idle.
	/// </summary>
	private void MakeEnemyDontAtkInA()
	{
		if (!PlayerCtrlPhase4.Instance.IsInState<PimExecution>() && !(PrototypePhase4Manager.Instance.CurrentEnemyInA == null) && PrototypePhase4Manager.Instance.CurrentEnemyInA.DontAttackInA && PrototypePhase4Manager.Instance.CurrentEnemyInA.EnemyHPCtrl.NowHP > 0f)
		{
			Animator aM = PrototypePhase4Manager.Instance.CurrentEnemyInA.AM;
			aM.SetTrigger(HashIDs.DoIdle);
		}
	}

	private void TransitionEnd(AnimationEvent e)
	{
		_controller.TransitionEndAnim();
	}

	private void PimmAttackCameraShakeEventHandler(AnimationEvent evt)
	{
		// Camera shake for a player attack plays only when the manager has a current target enemy.
		if (!(PrototypePhase4Manager.Instance.CurrentTargetEnemy == null))
		{
			CameraShakeEventHandler(evt);
		}
	}

	/// <summary>
	/// HP loss from a regular attack, sent to the routine for the current strategy. Unlike
	/// HitInnerEnemy it does not call EventPreProcess.
	/// </summary>
	private void ReduceEnemyHP(AnimationEvent e)
	{
		switch (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId)
		{
		case eStrategy.BOSS_FIGHT:
			DoReduceFirstBossHP(e);
			break;
		case eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE:
			DoReduceThirdBossHP(e);
			break;
		default:
			DoReduceEnemyHP(e);
			break;
		}
	}

	private void DoReduceFirstBossHP(AnimationEvent e)
	{
		if (!PrototypePhase4Manager.Instance.IsGameEnd && Boss001Ctrl.Get().IsAbleToBeRegularAttack && !Boss001Ctrl.Get().IsDead)
		{
			int reduceValue = 0;
			// Perfect attacks deal the chain-based perfect damage and others deal
			// PimmAttackDamage. The bonus is added before the perfect-kill check, so that check
			// sees the final damage.
			reduceValue = ((!_controller.Temp_IsInPerfectAttackAnimation()) ? PlayerCtrlPhase4.Instance.PimmAttackDamage : ChainMgrPhase4.Instance.GetPerfectAtkAdditiveDamage());
			if (ChainMgrPhase4.Instance.MetAttackBonusThreshold)
			{
				reduceValue += (int)HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.DamageBonus;
			}
			if (_controller.Temp_IsInPerfectAttackAnimation())
			{
				BonusObjectiveCheck_PerfectAtkKills(reduceValue, Boss001Ctrl.Get().HpCtrl.NowHP);
				AchievementDataMgr.Instance.SetStatsDataValue("STATS02");
			}
			Boss001Ctrl.Get().DoReduceHP(reduceValue);
		}
	}

	private void DoReduceThirdBossHP(AnimationEvent e)
	{
		// Only the BeatUp state passes. Blocking appears in the first test but the last test
		// excludes it, so a blocking boss takes no HP from regular hits. No attack bonus applies
		// here.
		if ((Boss003BeatUpPhaseCtrl.Get().StateMachine.IsInState<Boss003Phase03_Blocking>() || Boss003BeatUpPhaseCtrl.Get().StateMachine.IsInState<Boss003Phase03_BeatUp>()) && !PrototypePhase4Manager.Instance.IsGameEnd && !Boss003Ctrl.Get().IsDead && !Boss003BeatUpPhaseCtrl.Get().StateMachine.IsInState<Boss003Phase03_Blocking>())
		{
			int reduceValue = 0;
			reduceValue = ((!_controller.Temp_IsInPerfectAttackAnimation()) ? PlayerCtrlPhase4.Instance.PimmAttackDamage : ChainMgrPhase4.Instance.GetPerfectAtkAdditiveDamage());
			Boss003Ctrl.Get().ReduceHP(reduceValue);
		}
	}

	private void DoReduceEnemyHP(AnimationEvent e)
	{
		if (PrototypePhase4Manager.Instance.IsGameEnd || PrototypePhase4Manager.Instance.CurrentEnemyInA == null || PrototypePhase4Manager.Instance.CurrentEnemyInA.IsDead)
		{
			return;
		}
		EnemyCtrlPhase4 currentEnemyInA = PrototypePhase4Manager.Instance.CurrentEnemyInA;
		// A blocking enemy takes no HP from regular hits; those hits feed disarm progress in
		// DoHitInnerEnemy instead.
		if (currentEnemyInA.AM.GetBool(HashIDs.ToBlockingState))
		{
			return;
		}
		JsonData jsonData = JsonMapper.ToObject(e.stringParameter);
		ParameterDescription usingParam = HamsterdamParameter.Instance.UsingParam;
		EnemyHurtingDamageType result = EnemyHurtingDamageType.NONE;
		// damageType is optional and defaults to NONE, which is handled like REGULAR_A_DAMAGE.
		result = ((!jsonData.ContainsKey("damageType")) ? result : HamsterdamExtensions.ParseEnum<EnemyHurtingDamageType>((string)jsonData["damageType"]));
		int damage = 0;
		float dmgFromNormal = EnemyDataMgr.Instance.dic_EnemyData[currentEnemyInA.EnemyID].DmgFromNormal;
		float dmgFromPerfectTimed = EnemyDataMgr.Instance.dic_EnemyData[currentEnemyInA.EnemyID].DmgFromPerfectTimed;
		switch (result)
		{
		case EnemyHurtingDamageType.NONE:
		case EnemyHurtingDamageType.REGULAR_A_DAMAGE:
		{
			damage = ((!_controller.Temp_IsInPerfectAttackAnimation()) ? PlayerCtrlPhase4.Instance.PimmAttackDamage : ChainMgrPhase4.Instance.GetPerfectAtkAdditiveDamage());
			// The per-enemy multiplier is applied and the result truncated: base 20 with 1.5 gives
			// 30, and 7 with 0.5 gives 3. The JCSetBuff 3 bonus of 10 and the attack bonus are
			// added afterwards, without the multiplier.
			damage = ((!_controller.Temp_IsInPerfectAttackAnimation()) ? ((int)(damage * dmgFromNormal)) : ((int)(damage * dmgFromPerfectTimed)));
			if (PlayerCtrlPhase4.Instance.JCSetBuff == 3)
			{
				damage += 10;
			}
			if (ChainMgrPhase4.Instance.MetAttackBonusThreshold)
			{
				damage += (int)HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.DamageBonus;
				// The big-hit check gets the damage after the bonus and before
				// SpecialAbilityCheck, and runs before HP is reduced.
				BonusObjectiveCheck_BigHits(_controller.Temp_IsInPerfectAttackAnimation(), currentEnemyInA, damage);
			}
			if (_controller.Temp_IsInPerfectAttackAnimation())
			{
				BonusObjectiveCheck_PerfectAtkKills(damage, currentEnemyInA.EnemyHPCtrl.NowHP);
				AchievementDataMgr.Instance.SetStatsDataValue("STATS02");
			}
			break;
		}
		case EnemyHurtingDamageType.COUNTER_ATTACK_A_DAMAGE:
			// Counter-attack damage uses the normal multiplier and takes neither the set buff nor
			// the attack bonus.
			damage = (int)(usingParam.PimmCounterAttackDamage * dmgFromNormal);
			break;
		default:
			// Any other damage type logs an error and leaves damage at 0; the label, HP call and
			// hurt flash below still run.
			Debug.LogError("THIS IS NOT POSSIBLE.");
			break;
		}
		currentEnemyInA.SpecialAbilityCheck(eEnemyType.LARGE, ref damage);
		// The damage label is 1 for perfect-timed hits and 0 for all others.
		eDamageLabelType damageLabelType = (eDamageLabelType)(_controller.Temp_IsInPerfectAttackAnimation() ? 1 : 0);
		currentEnemyInA.SetDamageLabel(damageLabelType);
		currentEnemyInA.EnemyHPCtrl.ReduceHP(damage);
		MaterialEffects component = currentEnemyInA.AM.GetComponent<MaterialEffects>();
		MaterialEffect materialEffect = component.GetMaterialEffect(HamsterdamDefine.ME_HURT);
		materialEffect.PlaySimpleForward();
	}

	/// <summary>
	/// Records a big hit by attack kind. The fight counts as ended by a big hit when the damage
	/// covers the enemy's current HP, LstEnemySet holds exactly one entry and LstEnemyID is empty.
	/// </summary>
	private void BonusObjectiveCheck_BigHits(bool isPerfectAtk, EnemyCtrlPhase4 enemy, float reduceValue)
	{
		if (reduceValue >= enemy.EnemyHPCtrl.NowHP && PrototypePhase4Manager.Instance.LstEnemySet.Count == 1 && PrototypePhase4Manager.Instance.LstEnemyID.Count == 0)
		{
			PrototypePhase4Manager.Instance.BigHitEndFight = true;
		}
		if (isPerfectAtk)
		{
			PrototypePhase4Manager.Instance.NumberOfPerfectBigHit++;
			enemy.AddGetPerfectBigHitCount();
			// Perfect big hits on LARGE enemies whose ID starts with Special are also counted
			// separately.
			if (enemy.EnemyID.StartsWith("Special") && enemy.EnemyType == eEnemyType.LARGE)
			{
				PrototypePhase4Manager.Instance.PerfectBigHitOnJailerLRGCount++;
			}
			AchievementDataMgr.Instance.SetStatsDataValue("STATS06");
		}
		else
		{
			PrototypePhase4Manager.Instance.NumberOfRegularBigHit++;
			enemy.AddGetRegularBigHitCount();
			AchievementDataMgr.Instance.SetStatsDataValue("STATS05");
		}
	}

	private void BonusObjectiveCheck_PerfectAtkKills(int reduceValue, float enemyHP)
	{
		// Damage equal to HP counts: 30 damage against 30 HP is a perfect-attack kill.
		if ((float)reduceValue >= enemyHP)
		{
			PrototypePhase4Manager.Instance.PerfectAttackKillCounter++;
			AchievementDataMgr.Instance.SetStatsDataValue("STATS17");
		}
	}

	private void ChangeLogicStateEvent(AnimationEvent e)
	{
		if (EventPreProcess(ChangeLogicStateEvent, e))
		{
			// The event string goes to ChangeStateEvent unchanged.
			PlayerCtrlPhase4.Instance.ChangeStateEvent(e.stringParameter);
		}
	}

	private void FaceEnemyInA(AnimationEvent e)
	{
		if (!EventPreProcess(FaceEnemyInA, e))
		{
			return;
		}
		if (PrototypePhase4Manager.Instance.CurrentEnemyInA == null)
		{
			Debug.Log("PimAniEventReceiver @ FaceEnemyInA: CurrentEnemyInA is null");
			return;
		}
		// The enemy turns toward the player, while the player turns toward the AttackPositionA
		// object rather than toward the enemy.
		PrototypePhase4Manager.Instance.CurrentEnemyInA.FaceTarget(PlayerCtrlPhase4.Instance.gameObject);
		PlayerCtrlPhase4.Instance.FaceTarget(PrototypePhase4Manager.Instance.AttackPositionA.gameObject);
	}

	private void ActivatePlayerRigEffect(AnimationEvent e)
	{
		if (EventPreProcess(ActivatePlayerRigEffect, e))
		{
			JsonData jsonData = JsonMapper.ToObject(e.stringParameter);
			// The JSON name field selects the player rig particles to activate;
			// DeactivatePlayerRigEffect reads the same field.
			PlayerRigParticles.ActivateEffects((string)jsonData["name"]);
		}
	}

	private void DeactivatePlayerRigEffect(AnimationEvent e)
	{
		if (EventPreProcess(DeactivatePlayerRigEffect, e))
		{
			JsonData jsonData = JsonMapper.ToObject(e.stringParameter);
			PlayerRigParticles.DeactivateEffects((string)jsonData["name"]);
		}
	}

	private void EnemySpecialGetHit(AnimationEvent evt)
	{
		// Forwards the event to the player's EnemySpecialGetHitAnimEvent delegate when one is set.
		if (EventPreProcess(EnemySpecialGetHit, evt) && PlayerCtrlPhase4.Instance.EnemySpecialGetHitAnimEvent != null)
		{
			PlayerCtrlPhase4.Instance.EnemySpecialGetHitAnimEvent(evt);
		}
	}

	private void EnemyGetPushAndCounter(AnimationEvent e)
	{
		// Forwards the event to the player's EnemyGetPushAndCounterAnimEvent delegate when one is
		// set.
		if (EventPreProcess(EnemyGetPushAndCounter, e) && PlayerCtrlPhase4.Instance.EnemyGetPushAndCounterAnimEvent != null)
		{
			PlayerCtrlPhase4.Instance.EnemyGetPushAndCounterAnimEvent(e);
		}
	}

	private void EnemyGetPushAndCounterEnd(AnimationEvent e)
	{
		if (EventPreProcess(EnemyGetPushAndCounterEnd, e))
		{
		}
	}

	private void ThrowCurrentTargetEnemy(AnimationEvent evt)
	{
	}

	private void EnemyBeParryInA(AnimationEvent evt)
	{
	}

	private void BreakTapComplete(AnimationEvent evt)
	{
		if (EventPreProcess(BreakTapComplete, evt))
		{
		}
	}

	private void BreakTap1Start(AnimationEvent evt)
	{
		if (EventPreProcess(BreakTap1Start, evt))
		{
		}
	}

	/// <summary>
	/// Spawns the hit particle and plays the hit sound on the struck body. The animator is chosen
	/// by strategy, and the rig transform comes from a HitEffectEventData asset if the event
	/// carries one, otherwise from the JSON rigName.
	/// </summary>
	public override void HitEffect(AnimationEvent evt)
	{
		eStrategy strategyEnumId = GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId;
		Animator animator = null;
		EnemyCtrlPhase4 enemyCtrlPhase = null;
		if (strategyEnumId == eStrategy.BOSS_FIGHT)
		{
			animator = Boss001Ctrl.Get().Animator;
		}
		else if (strategyEnumId == eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE)
		{
			// In the beat-up stage, effects play only while the phase machine is in Blocking or
			// BeatUp.
			if (!Boss003BeatUpPhaseCtrl.Get().StateMachine.IsInState<Boss003Phase03_Blocking>() && !Boss003BeatUpPhaseCtrl.Get().StateMachine.IsInState<Boss003Phase03_BeatUp>())
			{
				return;
			}
			animator = Boss003Ctrl.Get().Animator;
		}
		else
		{
			// Normal stages use the current target enemy, not the enemy in position A, and skip it
			// when it is missing or dead.
			enemyCtrlPhase = PrototypePhase4Manager.Instance.CurrentTargetEnemy;
			if (enemyCtrlPhase == null || enemyCtrlPhase.IsDead)
			{
				return;
			}
			animator = enemyCtrlPhase.AM;
		}
		if (animator == null)
		{
			return;
		}
		// objectReferenceParameter is null when the event carries no HitEffectEventData asset; the
		// JSON path then requires rigName and may give rotation.
		HitEffectEventData hitEffectEventData = evt.objectReferenceParameter as HitEffectEventData;
		JsonData jsonData = JsonMapper.ToObject(evt.stringParameter);
		string effectName = "GetHitEffect_01";
		effectName = ((!jsonData.ContainsKey("effectName")) ? effectName : ((string)jsonData["effectName"]));
		// float.MinValue is the rotation passed on when neither the asset nor the JSON gives one.
		float rotation = float.MinValue;
		bool drawOnTop = false;
		bool isPerfectAttack = _controller.Temp_IsInPerfectAttackAnimation();
		// Perfect attacks pass a colour built from (255, 255, 0); other hits pass Color.clear.
		Color? color = (isPerfectAttack ? new Color(255f, 255f, 0f) : Color.clear);
		RigDictionary component = animator.GetComponent<RigDictionary>();
		Transform transform = null;
		GameObject gameObject = null;
		if (hitEffectEventData != null)
		{
			transform = component.FindRigTransformByName(hitEffectEventData.ParentName);
			gameObject = hitEffectEventData.particles.gameObject;
			rotation = hitEffectEventData.rotation;
			drawOnTop = hitEffectEventData.drawOnTop;
		}
		else
		{
			rotation = (jsonData.ContainsKey("rotation") ? ((float)jsonData["rotation"]) : rotation);
			transform = component.FindRigTransformByName((string)jsonData["rigName"]);
		}
		// Only normal enemies can reach this branch, since enemyCtrlPhase stays null for bosses. A
		// blocking enemy gets a clear colour plus the asset's blocked particles and blocked parent
		// rig, when an asset is present.
		if (enemyCtrlPhase != null && animator.GetBool(HashIDs.ToBlockingState))
		{
			color = Color.clear;
			gameObject = ((!(hitEffectEventData != null) || !(hitEffectEventData.blockedParticles != null)) ? gameObject : hitEffectEventData.blockedParticles.gameObject);
			transform = ((!(hitEffectEventData != null)) ? transform : component.FindRigTransformByName(hitEffectEventData.BlockedParentName));
		}
		// The bonus camera-shake state comes after the blocking override, so its bonus particle
		// prefab and sound win over everything chosen earlier.
		if (ChainMgrPhase4.Instance.MetBonusCameraShake)
		{
			color = Color.clear;
			gameObject = HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.BonusParticlePrefab;
			FMODAudioManager.Get().PlayOneShot("boss3.phase3.pimm.super_hit");
		}
		Vector3 position = ((transform != null) ? transform.position : Vector3.zero);
		// If no rig transform is found, neither the hit sound nor any particle plays.
		if (transform != null)
		{
			position = Vector3.Lerp(position, UnityEngine.Camera.main.transform.position, 0.08f);
			if (CurvedWorld_Assistant.IsCurvedWorldEnabled())
			{
				position = VacuumShaders.CurvedWorld.CurvedWorld_Controller.get.TransformPoint(position);
			}
			AudioManager.Get().PlayRndHitSound();
			// A particle object from the asset or the bonus takes priority over the named default
			// effect.
			if (gameObject != null)
			{
				HamsterdamEffects.Get().EnableOnceParticle(gameObject, transform.position, rotation, color, drawOnTop);
			}
			else
			{
				HamsterdamEffects.Get().EnableOnceParticle(effectName, transform.position, rotation, color, drawOnTop);
			}
		}
	}

	private void KickBrick(AnimationEvent evt)
	{
		if (!EventPreProcess(KickBrick, evt))
		{
			return;
		}
		// ProjectileFromPosD chooses between the projectile list and the brick list. The first
		// entry is kicked and removed, so the list must not be empty.
		if (!SceneMenuMgr.Instance.ProjectileFromPosD)
		{
			BrickDetect.Instance.LstBrickObj[0].BeKick();
			BrickDetect.Instance.LstBrickObj.RemoveAt(0);
		}
		else
		{
			BrickDetect.Instance.LstProjectileObj[0].BeKick();
			BrickDetect.Instance.LstProjectileObj.RemoveAt(0);
		}
	}

	private void ChainTimerRestart(AnimationEvent evt)
	{
		// The chain timer is not restarted while an IA pattern is running.
		if (!UIIAPatterns.Get().HasPatternRunning())
		{
			ChainMgrPhase4.Instance.ChainTimerRestart();
		}
	}

	private void OpenGameOverUI(AnimationEvent evt)
	{
		if (EventPreProcess(OpenGameOverUI, evt))
		{
			// Opens the stage-failed result screen.
			UIFighterResult.Instance.StageFailUIOpen();
		}
	}

	private void EnemyGetExecuteEvent(AnimationEvent evt)
	{
		if (!EventPreProcess(EnemyGetExecuteEvent, evt))
		{
			return;
		}
		// Applies the hit to the head of the execution list, which must not be empty. Intensity
		// and organ each get their own random jitter in [-offset, offset].
		JsonData obj = JsonMapper.ToObject(evt.stringParameter);
		float intensity = (float)obj["intensity"];
		float organ = (float)obj["organ"];
		float offset = ((!obj.ContainsKey("offset")) ? 0f : ((float)obj["offset"]));
		Animator aM = PrototypePhase4Manager.Instance.LstEnemyToExcu[0].AM;
		aM.SetBool(HashIDs.ToGetHit, value: true);
		aM.SetFloat(HashIDs.HurtIntensity, intensity + UnityEngine.Random.Range(0f - offset, offset));
		aM.SetFloat(HashIDs.HurtOrgan, organ + UnityEngine.Random.Range(0f - offset, offset));
	}

	private void EnemyGetNewExecution(AnimationEvent evt)
	{
		if (EventPreProcess(EnemyGetNewExecution, evt))
		{
			// Sets the DoGetExecution trigger on the enemy at the head of the execution list.
			PrototypePhase4Manager.Instance.LstEnemyToExcu[0].AM.SetTrigger("DoGetExecution");
		}
	}

	private void EnemyBeExecution(AnimationEvent evt)
	{
		if (EventPreProcess(EnemyBeExecution, evt))
		{
			// Kills the head of the execution list and removes it, so the next execution event
			// acts on the next enemy.
			PrototypePhase4Manager.Instance.LstEnemyToExcu[0].BeExecuteToDead();
			PrototypePhase4Manager.Instance.LstEnemyToExcu.RemoveAt(0);
		}
	}

	private void CheckNextExecu(AnimationEvent evt)
	{
		if (EventPreProcess(CheckNextExecu, evt))
		{
		}
	}

	private void JumpComplete(AnimationEvent evt)
	{
		// Requires a PlayerCtrlRunnerExt on the player's GameObject.
		PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>().EndJumpFallAnim();
	}

	private void PlayEnemyTIAEndAnimation(AnimationEvent e)
	{
		EnemyCtrlPhase4 currentTargetEnemy = PrototypePhase4Manager.Instance.CurrentTargetEnemy;
		// Sets attack type 999 and the sequential push-and-counter trigger on the current target,
		// which must exist.
		currentTargetEnemy.AM.SetInteger(HashIDs.AttackType, 999);
		currentTargetEnemy.AM.SetTrigger(HashIDs.DoGetSequentialPushAndCounter);
	}

	private void DamageOfTIA(AnimationEvent e)
	{
		if (!EventPreProcess(DamageOfTIA, e))
		{
			return;
		}
		// The TIA reward effect and the drag-execution button are enabled even when there is no
		// target enemy.
		UIKOResource.Instance.OpenTIARewardEffect();
		UIExecution.Instance.EnableDragExecuBtn();
		EnemyCtrlPhase4 currentTargetEnemy = PrototypePhase4Manager.Instance.CurrentTargetEnemy;
		if (currentTargetEnemy != null)
		{
			float dmgFromTIA = EnemyDataMgr.Instance.dic_EnemyData[currentTargetEnemy.EnemyID].DmgFromTIA;
			int damage = HamsterdamParameter.Instance.GetEnemyParam(currentTargetEnemy.EnemyType).GetTIADmgFromPimm();
			// Damage is the enemy type's TIA damage times the enemy's TIA multiplier, truncated;
			// JCSetBuff 3 then adds 25, and a perfect TIA with the damage perk multiplies by 10
			// last. Base 40 with 0.5 gives 20, plus 25 gives 45, and times 10 gives 450.
			damage = (int)(damage * dmgFromTIA);
			if (PlayerCtrlPhase4.Instance.JCSetBuff == 3)
			{
				damage += 25;
			}
			// A TIA counts as perfect when TIADegreePoint equals TIADegreeCount; the perks below
			// use the same test.
			if (PlayerCtrlPhase4.Instance.EnablePerfectTIAIncreaseDamage && TimedInputAttackManager.Get().TIADegreePoint == TimedInputAttackManager.Get().TIADegreeCount)
			{
				damage *= 10;
			}
			currentTargetEnemy.SetDamageLabel(eDamageLabelType.NORMAL);
			currentTargetEnemy.EnemyHPCtrl.ReduceHP(damage);
			// When the target dies and LstEnemySet holds one entry, the HUD is hidden, the camera
			// root and camera are reset to their local origin, the exit camera animation is
			// triggered and the exit panel opens.
			if (PrototypePhase4Manager.Instance.LstEnemySet.Count == 1 && currentTargetEnemy.EnemyHPCtrl.NowHP <= 0f)
			{
				UILifeMeter.Instance.GetUIRoot().SetActive(value: false);
				UICollectedSeed.Get().transform.parent.gameObject.SetActive(value: false);
				UIKOResource.Instance.grp_KOIcon.SetActive(value: false);
				UIExecution.Instance.dragExecuBtnCmp.transform.parent.gameObject.SetActive(value: false);
				((Component)CameraCtrl.Get().CameraRootNode).transform.localPosition = Vector3.zero;
				((Component)CameraCtrl.Get().CameraRootNode).transform.localRotation = Quaternion.identity;
				((Component)CameraCtrl.Get().Camera).transform.localRotation = Quaternion.identity;
				CameraCtrl.Get().SetAnimationCamera(0.1f);
				CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoFighterExit);
				UIFighterExitPanel.Get().UIOpen();
			}
			// A perfect TIA that leaves the target alive marks the player as waiting and queues
			// execution of that enemy 0.8 s later.
			if (PlayerCtrlPhase4.Instance.EnableExecutionForPerfectTIA && TimedInputAttackManager.Get().TIADegreePoint == TimedInputAttackManager.Get().TIADegreeCount && currentTargetEnemy.EnemyHPCtrl.NowHP > 0f)
			{
				PlayerCtrlPhase4.Instance.WaitingForExecutionByPerfectTIA = true;
				WaitingTExecutionEnemy = currentTargetEnemy;
				HamsterdamExtensions.SetDelayCall(this, 0.8f, PerfectTIAToExecution);
			}
			// The perfect-TIA heal is not scaled by the HEAL_ABSORB debuff, unlike the other heals
			// in this class.
			if (PlayerCtrlPhase4.Instance.PerfectTIARegenHPBuff > 0f && TimedInputAttackManager.Get().TIADegreePoint == TimedInputAttackManager.Get().TIADegreeCount && currentTargetEnemy.EnemyHPCtrl.NowHP > 0f)
			{
				HPCtrl pimmHPCtrl = PlayerCtrlPhase4.Instance.PimmHPCtrl;
				float perfectTIARegenHP = PlayerCtrlPhase4.Instance.PerfectTIARegenHPBuff;
				pimmHPCtrl.IncreaseHP(perfectTIARegenHP);
				UILifeMeter.Instance.SetPimmHP(pimmHPCtrl.NowHP);
			}
			if (PlayerCtrlPhase4.Instance.PerfectTIAGetKOPointsBuff > 0 && TimedInputAttackManager.Get().TIADegreePoint == TimedInputAttackManager.Get().TIADegreeCount)
			{
				// The KO points added here come from PerfectTIAGetKOPointsBuff.
				ChainMgrPhase4.Instance.AddResourceCount(PlayerCtrlPhase4.Instance.PerfectTIAGetKOPointsBuff);
				UIKOResource.Instance.UpdateResourceBar();
			}
			// In World001, a surviving target starts its delayed attack 2 s later; a dead target
			// clears DelayAttackFromBafterTIA instead.
			if (StageDataMgr.Instance.GetWorldIDByStageID() == "World001")
			{
				if (currentTargetEnemy.EnemyHPCtrl.NowHP > 0f)
				{
					HamsterdamExtensions.SetDelayCall(this, 2f, currentTargetEnemy.delayAttackInA);
				}
				else
				{
					PrototypePhase4Manager.Instance.DelayAttackFromBafterTIA = false;
				}
			}
		}
		// The TIA success heal applies whether or not a target enemy exists, and is scaled by
		// HEAL_ABSORB.
		if (!(PlayerCtrlPhase4.Instance.TIASuccessRegenHPBuff > 0f))
		{
			return;
		}
		HPCtrl pimmHPCtrl2 = PlayerCtrlPhase4.Instance.PimmHPCtrl;
		float regenHP = PlayerCtrlPhase4.Instance.TIASuccessRegenHPBuff;
		if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.HEAL_ABSORB))
		{
			regenHP = regenHP * PlayerCtrlPhase4.Instance.HealAbsorbStrength / 100f;
		}
		pimmHPCtrl2.IncreaseHP(regenHP);
		UILifeMeter.Instance.SetPimmHP(pimmHPCtrl2.NowHP);
	}

	private void PerfectTIAToExecution()
	{
		// Allows execution and runs it on the enemy stored by DamageOfTIA.
		PrototypePhase4Manager.Instance.CanExecution = true;
		PlayerCtrlPhase4.Instance.Execution(WaitingTExecutionEnemy);
	}

	private void DamageOfPushCounter(AnimationEvent e)
	{
		if (!EventPreProcess(DamageOfPushCounter, e))
		{
			return;
		}
		// A chain point is added only when the player's end-of-push-and-counter delegate is set.
		if (PlayerCtrlPhase4.Instance.EnemyGetPushAndCounter_EndAnimEvent != null)
		{
			PlayerCtrlPhase4.Instance.EnemyGetPushAndCounter_EndAnimEvent(e);
			ChainMgrPhase4.Instance.AddChain(eExecutionPointType.PUSH_AND_COUNTER);
		}
		EnemyCtrlPhase4 currentTargetEnemy = PrototypePhase4Manager.Instance.CurrentTargetEnemy;
		if (currentTargetEnemy != null)
		{
			float dmgFromPushCounter = EnemyDataMgr.Instance.dic_EnemyData[currentTargetEnemy.EnemyID].DmgFromPushCounter;
			// Damage is PimmPushAndCounterDamage times the enemy's multiplier, truncated.
			int damage = (int)(PlayerCtrlPhase4.Instance.PimmPushAndCounterDamage * dmgFromPushCounter);
			currentTargetEnemy.SetDamageLabel(eDamageLabelType.NORMAL);
			currentTargetEnemy.EnemyHPCtrl.ReduceHP(damage);
		}
		PrototypePhase4Manager.Instance.NumberOfPushAndCounters++;
		HPCtrl pimmHPCtrl = PlayerCtrlPhase4.Instance.PimmHPCtrl;
		// The heal is a fraction of max HP: 200 max HP with 0.1 heals 20, or 10 under a
		// 50-strength HEAL_ABSORB.
		float regenHP = pimmHPCtrl.MaxHP * HamsterdamParameter.Instance.UsingParam.PushAndCounterParameter.HealthHealingOfMaxHP;
		if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.HEAL_ABSORB))
		{
			regenHP = regenHP * PlayerCtrlPhase4.Instance.HealAbsorbStrength / 100f;
		}
		pimmHPCtrl.IncreaseHP(regenHP);
		UILifeMeter.Instance.SetPimmHP(pimmHPCtrl.NowHP);
	}

	private void ActiveStartChargingEffect(AnimationEvent e)
	{
		if (!EventPreProcess(ActiveStartChargingEffect, e))
		{
			return;
		}
		// The start-of-charging effect shows only while the player is charging.
		if (PlayerCtrlPhase4.Instance.IsCharging)
		{
			PlayerCtrlPhase4.Instance.ActiveStartChargingEffect();
		}
	}

	private void ActiveFullChargeEffect(AnimationEvent e)
	{
		// At full charge, while still charging, the full-charge effect is enabled and the charging
		// effect's scale is set to 3.
		if (EventPreProcess(ActiveFullChargeEffect, e) && PlayerCtrlPhase4.Instance.IsCharging)
		{
			PlayerCtrlPhase4.Instance.ChargingEffect_Full.SetActive(value: true);
			PlayerCtrlPhase4.Instance.ChargingEffect_Charging.transform.localScale = new Vector3(3f, 3f, 3f);
		}
	}

	private void DeactiveChargeEffect(AnimationEvent e)
	{
		if (EventPreProcess(DeactiveChargeEffect, e))
		{
			// Turns off the charging particles when the charged attack starts.
			PlayerCtrlPhase4.Instance.DisableChargingParticleDuringAttack();
		}
	}

	private void DoParryBEnemy(AnimationEvent e)
	{
	}

	private void DoMultiParryEnemy(AnimationEvent e)
	{
	}

	private void PimmFighterEntryReady(AnimationEvent e)
	{
		// Tells the player controller that its fighter entry animation is ready.
		PlayerCtrlPhase4.Instance.FighterEntryReady();
	}

	private void ShowScooter(AnimationEvent e)
	{
		if (EventPreProcess(ShowScooter, e))
		{
			// The scooter is optional and is shown only if the controller has one among its
			// children.
			ScooterCtrl componentInChildren = _controller.GetComponentInChildren<ScooterCtrl>();
			if (!(componentInChildren == null))
			{
				componentInChildren.ShowScooter();
			}
		}
	}

	private void Boss001s_EndingComplete(AnimationEvent e)
	{
		// Progression and challenge rewards are checked only when ProgressPrototype is set; the
		// achievement and the clear screen happen in every case.
		if (SceneMenuMgr.Instance.ProgressPrototype)
		{
			PrototypePhase4Manager.Instance.CheckChallengeRewardCitizens();
			StageDataMgr.Instance.CheckWorldProgression();
		}
		AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE01");
		UIFighterResult.Instance.StageClearUIOpen();
	}

	private void B2P3_EndingComplete(AnimationEvent evt)
	{
		// The fight is recorded as the first boss's ending records it: the goals' stars and the
		// progress, on the game's stage flow.
		if (SceneMenuMgr.Instance.ProgressPrototype)
		{
			PrototypePhase4Manager.Instance.CheckChallengeRewardCitizens();
			StageDataMgr.Instance.CheckWorldProgression();
		}
		// The clear screen and music follow 0.8 s later through B2P3EndingUI.
		HamsterdamExtensions.SetDelayCall(this, 0.8f, B2P3EndingUI);
	}

	private void B2P3EndingUI()
	{
		UIFighterResult.Instance.StageClearUIOpen();
		FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.MainMusicEvent);
		// Restarts the second boss's main music and sets its Boss_Stage_Section parameter to 4.
		FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 4f);
	}

	private void Boss00303_RestLocator(AnimationEvent e)
	{
		Transform locator = LocatorManager.Get().GetLocator(eLocatorType.PLAYER_LOCATOR);
		// With worldPositionStays false and zeroed local positions on the root and on the
		// animator's transform, the player sits exactly on the player locator.
		_controller.transform.SetParent(locator, worldPositionStays: false);
		_controller.transform.localPosition = Vector3.zero;
		_controller.AM.transform.localPosition = Vector3.zero;
	}

	private void Boss00303_FlyToAirLocator(AnimationEvent e)
	{
		ThirdBossFightPhase3Structure thirdBossFightPhase3Parameter = HamsterdamParameter.Instance.UsingParam.ThirdBossFightPhase3Parameter;
		Transform parentLocator = LocatorManager.Get().GetLocator(eLocatorType.THIRD_BOSS_FIGHT_BEATUP_PHASE_PLAYER_LOCATOR);
		// Moves the player in world space to the air locator with the configured duration and
		// curve. It stays under its old parent until the move completes, then is reparented and
		// zeroed like Boss00303_RestLocator.
		_controller.transform.DOMove(parentLocator.position, thirdBossFightPhase3Parameter.DurationTweeningInAir).SetEase(thirdBossFightPhase3Parameter.AnimCurveInAir).OnComplete(delegate
		{
			_controller.transform.SetParent(parentLocator, worldPositionStays: false);
			_controller.transform.localPosition = Vector3.zero;
			_controller.AM.transform.localPosition = Vector3.zero;
		});
	}

	private void Boss00303_TriggerBossLastHit(AnimationEvent e)
	{
		// DoNext is reset before the forced Dizzy LastHit state, so a trigger left pending cannot
		// advance the boss out of it; the camera then gets its own last-hit and DoNext triggers.
		Boss003BeatUpPhaseCtrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
		Boss003BeatUpPhaseCtrl.Get().Animator.Play("Dizzy LastHit");
		CameraCtrl.Get().Animator.SetTrigger("DoDizzyLastHit");
		CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoNext);
	}

	private void Boss00303_TriggerCitizensDoLastCrush(AnimationEvent e)
	{
		if (Boss03Phase03Citizens.Get() != null)
		{
			// Triggers the citizens' last crush only if the citizens controller exists.
			Boss03Phase03Citizens.Get().DoLastCrush();
		}
	}

	private void BreakBossTIAAttack(AnimationEvent e)
	{
		Boss003BeatUpPhaseCtrl.Get().Animator.SetTrigger(HashIDs.DoGetHitNow);
		// Sets the get-hit trigger and generic type 1 on the beat-up controller's animator.
		Boss003BeatUpPhaseCtrl.Get().Animator.SetInteger(HashIDs.GenericType, 1);
	}

	private void EnableSuperPimEffect(AnimationEvent e)
	{
		// Needs a HitEffectEventData asset on the event and a RigDictionary on the player
		// animator; otherwise it does nothing.
		HitEffectEventData hitEffectEventData = e.objectReferenceParameter as HitEffectEventData;
		if (hitEffectEventData == null)
		{
			return;
		}
		RigDictionary component = _animator.GetComponent<RigDictionary>();
		// MustHasEnemyInA requires an enemy in position A only in the prototype and test-animation
		// strategies; other strategies ignore it.
		if (!(component == null) && (!hitEffectEventData.MustHasEnemyInA || ((GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.PROTOTYPE_PHASE_4 && GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.TEST_ANIMATION) || !(PrototypePhase4Manager.Instance.CurrentEnemyInA == null))))
		{
			HamsterdamEffects.Get().EnableEffect(hitEffectEventData.name, hitEffectEventData, component);
		}
	}
}
