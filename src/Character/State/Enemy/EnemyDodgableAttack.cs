/*
 * Keeps IsInAttackAct true for exactly the time this state is active, clearing it before the base
 * exit runs.
 */
using UnityEngine;

namespace Character.State.Enemy {
    public class EnemyDodgableAttack : BaseStateOfEnemy {
        #region Override
        internal override void OnEnter(BaseStateMachine sm) {
            base.OnEnter(sm);
            this._controller.IsInAttackAct = true;
        }

        internal override void OnExit() {
            this._controller.IsInAttackAct = false;
            base.OnExit();
        }
        #endregion
    }
}
