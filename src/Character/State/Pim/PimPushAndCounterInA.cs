/*
 * Runs while Pim pushes and counters the enemy standing in A. FailAttack is raised for the whole
 * state and cleared on exit. Get-hit and two animation events are subscribed on enter and removed
 * on exit. The first animation event makes the enemy in A play a get-hit reaction and blocks it
 * from being push-countered again. The end event clears only that flag, so it is still cleared if
 * the first event never arrived.
 */
using UnityEngine;

namespace Character.State.Pim
{
    public class PimPushAndCounterInA : BaseStateOfPim
    {
        public PimPushAndCounterInA() { }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            _controller.AM.SetBool(HashIDs.FailAttack, true);
            _controller.GetHitEvent += DoGetHit;
            _controller.EnemyGetPushAndCounterAnimEvent += EnemyGetPushAndCounterAnimHandler;
            _controller.EnemyGetPushAndCounter_EndAnimEvent += EnemyGetPushAndCounter_EndAnimHandler;
        }


        internal override void OnPostEnter()
        {
            base.OnPostEnter();
        }


        internal override void OnExit()
        {
            base.OnExit();
            _controller.AM.SetBool(HashIDs.FailAttack, false);
            _controller.GetHitEvent -= DoGetHit;
            _controller.EnemyGetPushAndCounterAnimEvent -= EnemyGetPushAndCounterAnimHandler;
            _controller.EnemyGetPushAndCounter_EndAnimEvent -= EnemyGetPushAndCounter_EndAnimHandler;
        }


        private void EnemyGetPushAndCounterAnimHandler(UnityEngine.AnimationEvent e)
        {
            EnemyCtrlPhase4 enemy = PrototypePhase4Manager.Instance.CurrentEnemyInA;
            // A missing enemy is logged as an error here, while the end handler returns quietly.
            if(enemy == null) {
                Debug.LogError("PimPushAndCounterInA but current enemy in A is null.");
                return;
            }

            enemy.IsAbleToPushCounterInA = false;
            enemy.AM.SetFloat(HashIDs.HurtOrgan, 0);
            enemy.AM.SetFloat(HashIDs.HurtIntensity, 1);
            enemy.AM.SetInteger(HashIDs.GenericType, 1);
            enemy.AM.SetTrigger(HashIDs.DoGetHitNow);
		}


        private void EnemyGetPushAndCounter_EndAnimHandler(UnityEngine.AnimationEvent e)
        {
            EnemyCtrlPhase4 enemy = PrototypePhase4Manager.Instance.CurrentEnemyInA;
            if (enemy == null) {
                return;
            }
            enemy.IsAbleToPushCounterInA = false;
        }
    }
}
