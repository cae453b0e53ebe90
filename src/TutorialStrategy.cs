/*
 * Runs the tutorial stage's enemy turn order on the strategy's enter/exit lifecycle. OnEnter
 * adjusts the camera field of view for 4:3 screens and subscribes to three static
 * PrototypePhase4Manager events, and OnExit removes the same three handlers. EnemyCreatedComplete
 * resets the shared _curEnemyIndex, and the two call-next methods read and advance it through
 * LstEnemySet, wrapping to 0. The _Test variant also picks a random attack and schedules
 * DoCallNextEnemyAttack and AttackInA with SetDelayCall. DoStopWaitingNextEnemyAttack cancels
 * those pending calls.
 */
using System;
using System.Linq;
using UnityEngine;

public class TutorialStrategy : BaseStrategy
{
	/// <summary>
	/// Position in LstEnemySet of the next enemy to act; it is re-clamped to 0 before use whenever
	/// the list has shrunk below it.
	/// </summary>
	private int _curEnemyIndex = 0;

	public TutorialStrategy() : base()
	{
	}

	internal override void OnEnter()
	{
		base.OnEnter();

		SceneMenuMgr.Instance.NewPositionTest = false;

		// On 4:3 screens the offset is 10; on every other resolution it is 0.
		float eyeOffset = UIResolutionMgr.Instance.NowResolution == eResolutionType.eRESOLUTION_4X3 ? 10f : 0f;
		Ellerel.CustomCamera.CameraCtrl.Get().SetOffsetFov(eyeOffset);

		// when the resolution is 4:3 need to set camera fov
		Ellerel.CustomCamera.CameraCtrl.Get().InitialCameraFov();

		// The eagle-eye FOV is read after InitialCameraFov and is 15 wider, e.g. a main FOV of 60
		// gives 75.
		CurvedWorld_Assistant.SetEagleEyeFOV(Ellerel.CustomCamera.CameraCtrl.Get().MainCameraFov + 15f);

		PrototypePhase4Manager.EnemyCreatedEvent += EnemyCreatedComplete;
		PrototypePhase4Manager.CallNextOuterEnemyAttackEvent += DoCallNextEnemyAttack;
		PrototypePhase4Manager.StopWaitingNextEnemyAttackEvent += DoStopWaitingNextEnemyAttack;
	}

	internal override void OnExit()
	{
		base.OnExit();

		// The events are static, so a handler left attached would keep this strategy referenced
		// and keep running after exit.
		PrototypePhase4Manager.EnemyCreatedEvent -= EnemyCreatedComplete;
		PrototypePhase4Manager.CallNextOuterEnemyAttackEvent -= DoCallNextEnemyAttack;
		PrototypePhase4Manager.StopWaitingNextEnemyAttackEvent -= DoStopWaitingNextEnemyAttack;
	}

	private void EnemyCreatedComplete()
	{
		// A newly created enemy set starts the rotation from its first entry.
		_curEnemyIndex = 0;
	}

	/// <summary>
	/// Only moves _curEnemyIndex to the next enemy and starts no attack; it returns early once the
	/// game has ended or the set is empty.
	/// </summary>
	public void DoCallNextEnemyAttack()
	{
		if (PrototypePhase4Manager.Instance.IsGameEnd) return;

		PrototypePhase4Manager gameManager = PrototypePhase4Manager.Instance;
		if (gameManager.LstEnemySet.Count <= 0) return;
		// Wraps an index that is out of range because the list got shorter since the last call.
		if (_curEnemyIndex >= gameManager.LstEnemySet.Count)
		{
			_curEnemyIndex = 0;
		}

		// An enemy not in its outer state costs one extra step, so from that case the index advances by two in
		// total.
		if (gameManager.LstEnemySet[_curEnemyIndex].NowLocatorState != eEnemyLocatorStatePh4.Outer)
		{
			_curEnemyIndex = (_curEnemyIndex + 1) >= gameManager.LstEnemySet.Count ? 0 : (_curEnemyIndex + 1);
		}

		// Wraps at the end, e.g. with 3 enemies and index 2 on a non-Outer enemy: 2 → 0 by the
		// step above, then 0 → 1.
		_curEnemyIndex = (_curEnemyIndex + 1) >= gameManager.LstEnemySet.Count ? 0 : (_curEnemyIndex + 1);
	}

	public void DoCallNextEnemyAttack_Test()
	{
		if (PrototypePhase4Manager.Instance.IsGameEnd) return;

		PrototypePhase4Manager gameManager = PrototypePhase4Manager.Instance;
		if (gameManager.LstEnemySet.Count <= 0) return;
		if (_curEnemyIndex >= gameManager.LstEnemySet.Count)
		{
			_curEnemyIndex = 0;
		}

		if (gameManager.LstEnemySet[_curEnemyIndex].NowLocatorState != eEnemyLocatorStatePh4.Outer)
		{
			_curEnemyIndex = (_curEnemyIndex + 1) >= gameManager.LstEnemySet.Count ? 0 : (_curEnemyIndex + 1);
		}

		// Range(0, 100) on ints gives 0–99, so values 0–20 (21%) choose a regular windup, 21–60
		// (40%) a special windup and 61–99 (39%) the last branch.
		int tempRandom = UnityEngine.Random.Range(0, 100);
		if (tempRandom <= 20)
		{
			gameManager.LstEnemySet[_curEnemyIndex].RegularWindUp();
			if (gameManager.LstEnemySet[_curEnemyIndex].EnemyType != eEnemyType.MEDIUM)
			{
				// Each branch schedules DoCallNextEnemyAttack, so the attack chain keeps going
				// until DoStopWaitingNextEnemyAttack cancels it.
				this.SetDelayCall(6f, DoCallNextEnemyAttack);
			}
			else
			{
				// A MEDIUM enemy's regular windup waits 10 s for the next enemy, and the enemy in
				// A gets its own windup at 4 s.
				this.SetDelayCall(10f, DoCallNextEnemyAttack);
				this.SetDelayCall(4f, AttackInA);
			}
		}
		else if (tempRandom <= 60)
		{
			gameManager.LstEnemySet[_curEnemyIndex].SpecialAttackWindup();
			this.SetDelayCall(6f, DoCallNextEnemyAttack);
		}
		else
		{
			if (gameManager.LstEnemySet[_curEnemyIndex].EnemyType == eEnemyType.MEDIUM)
			{
				// A MEDIUM enemy in this branch does not attack, and the next enemy is called
				// after 3 s.
				this.SetDelayCall(3f, DoCallNextEnemyAttack);
			}
			else
			{
				gameManager.LstEnemySet[_curEnemyIndex].SpecialAttackWindup();
				this.SetDelayCall(6f, DoCallNextEnemyAttack);
			}
		}

		_curEnemyIndex = (_curEnemyIndex + 1) >= gameManager.LstEnemySet.Count ? 0 : (_curEnemyIndex + 1);
	}

	/// <summary>
	/// True when some enemy other than CurrentEnemyInA is MEDIUM; an empty list gives false.
	/// </summary>
	private bool IsAnyMedinB()
	{
		PrototypePhase4Manager gameManager = PrototypePhase4Manager.Instance;
		for (int i = 0; i < gameManager.LstEnemySet.Count; ++i)
		{
			if (gameManager.LstEnemySet[i] == gameManager.CurrentEnemyInA) continue;
			if (gameManager.LstEnemySet[i].EnemyType == eEnemyType.MEDIUM)
			{
				return true;
			}
		}
		return false;
	}

	public void MedBrickAtk()
	{
		PrototypePhase4Manager gameManager = PrototypePhase4Manager.Instance;
		for (int i = 0; i < gameManager.LstEnemySet.Count; ++i)
		{
			// CurrentEnemyInA is skipped, and the scan stops at the first other MEDIUM enemy.
			if (gameManager.LstEnemySet[i] == gameManager.CurrentEnemyInA) continue;
			if (gameManager.LstEnemySet[i].EnemyType == eEnemyType.MEDIUM)
			{
				break;
			}
		}
	}

	private void AttackInA()
	{
		if (PrototypePhase4Manager.Instance.IsGameEnd) return;

		PrototypePhase4Manager gameManager = PrototypePhase4Manager.Instance;
		// AttackInA runs 4 s after it is scheduled, so the enemy in A may be gone or dead by then.
		if (gameManager.CurrentEnemyInA != null && !gameManager.CurrentEnemyInA.IsDead)
		{
			gameManager.CurrentEnemyInA.RegularWindUp();
		}
	}

	public void DoStopWaitingNextEnemyAttack()
	{
		// Both pending delayed calls are dropped, so no windup or next-enemy call fires after a
		// stop.
		this.RemoveDelayCall(AttackInA);
		this.RemoveDelayCall(DoCallNextEnemyAttack);
	}


	public override eStrategy StrategyEnumId
	{
		get { return eStrategy.TUTORIAL; }
	}

	public override void Update()
	{
		base.Update();
	}
}
