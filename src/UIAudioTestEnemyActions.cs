/*
 * Holds enemy actions the test panel wires up in the Inspector, each steering one EnemyCtrlPhase4
 * into a state. Attack actions first reconcile PrototypePhase4Manager's single CurrentEnemyInA
 * slot, sending any other occupant back with BackToB. Two static helpers serve the armed-state
 * dropdown directly.
 */
using UnityEngine;
using DG.Tweening;

public class UIAudioTestEnemyActions : MonoBehaviour
{

	/// <summary>
	/// 設定目標為 "idle state"
	/// </summary>
	public void DoDefaultIdle(EnemyCtrlPhase4 ctrl)
	{
		ctrl.ToIdle();
	}

	/// <summary>
	/// 設定目標為 "rearm state"
	/// </summary>
	public void DoReArm(EnemyCtrlPhase4 ctrl)
	{
		// Forces idle before firing the rearm trigger, whereas the static DoArm only sets the
		// trigger.
		DoDefaultIdle(ctrl);
		ctrl.AM.SetTrigger(HashIDs.DoReArm);
	}

	/// <summary>
	/// 設定目標為 "一般攻擊 state"
	/// </summary>
	public void DoRegularAttack(EnemyCtrlPhase4 ctrl)
	{
		if (ctrl.IsDead)
			return;

		if (PrototypePhase4Manager.Instance.CurrentEnemyInA == null)
		{
			// A different occupant of slot A is sent back before this enemy takes it; if this
			// enemy already holds it, nothing changes.
			PrototypePhase4Manager.Instance.SetCurrentEnemyInA(ctrl);
		}
		else
		if (PrototypePhase4Manager.Instance.CurrentEnemyInA != ctrl)
		{
			//如果不是同一個人, 需要先把他退下去
			PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
			PrototypePhase4Manager.Instance.SetCurrentEnemyInA(ctrl);
		}

		ctrl.RegularWindUp();
	}

	/// <summary>
	/// 設定目標為 "特攻 state"
	/// </summary>
	public void DoSpecialAttack(EnemyCtrlPhase4 ctrl)
	{
		if (ctrl.IsDead)
			return;

		// Sends back another occupant of slot A but does not claim the slot for this enemy.
		if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null && PrototypePhase4Manager.Instance.CurrentEnemyInA != ctrl)
			PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();

		ctrl.SpecialAttackWindup();
	}

	/// <summary>
	/// 設定目標為 "ExecutionInteraction state"
	/// </summary>
	public void DoExecution(EnemyCtrlPhase4 ctrl)
	{
		if(ctrl.IsDead)
			return;

		// Enables CanExecution before asking the player to execute this enemy.
		PrototypePhase4Manager.Instance.CanExecution = true;
		PlayerCtrlPhase4.Instance.Execution(ctrl, null);
	}
  
    /// <summary>
    /// 設定目標為 "TIA state"
    /// </summary>
    public void DoTIAAttack(EnemyCtrlPhase4 ctrl)
    {
        if (PrototypePhase4Manager.Instance.CurrentEnemyInA == null)
        {
            // Same slot handling as DoRegularAttack, but also makes this enemy the current target;
            // when it already holds slot A, neither is changed.
            PrototypePhase4Manager.Instance.SetCurrentEnemyInA(ctrl);
            PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(ctrl);
        }
        else
        if (PrototypePhase4Manager.Instance.CurrentEnemyInA != ctrl)
        {
            //如果不是同一個人, 需要先把他退下去
            PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
            PrototypePhase4Manager.Instance.SetCurrentEnemyInA(ctrl);
            PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(ctrl);
        }
        ctrl.TimedInputAttack();
    }
    /// <summary>
    /// 設定目標為 "blocking state"
    /// </summary>
    public void DoEnterBlockingState(EnemyCtrlPhase4 ctrl)
    {
        DoDefaultIdle(ctrl);
        // Enters blocking after a short delay instead of in the same call as ToIdle.
        HamsterdamExtensions.SetDelayCall(this, 0.01f, () =>
        {
            ctrl.EnterBlockingState();
        });
    }

    /// <summary>
    /// 設定目標為 "BlockingPush"
    /// </summary>
    public void DoBlockingPush(EnemyCtrlPhase4 ctrl)
    {
        ctrl.DoBlockingPush();
    }

    public static void DoArm(EnemyCtrlPhase4 ctrl)
    {
        ctrl.AM.SetTrigger(HashIDs.DoReArm);
    }

    public  static void DoUnarm(EnemyCtrlPhase4 ctrl)
    {
        // Clears ArmedState, then has the controller recheck its equipment.
        ctrl.ArmedState = 0;
        ctrl.CheckSpecialEquipments();
    }
}
