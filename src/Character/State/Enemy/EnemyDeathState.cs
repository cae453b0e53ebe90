/*
 * Enemy state whose enter and exit only call the base state, adding no behaviour of its own.
 */
using Ellerel.Animation;
using UnityEngine;

namespace Character.State.Enemy {
    public class EnemyDeathState : BaseState {
        #region Override
        internal override void OnEnter(BaseStateMachine sm) {
            base.OnEnter(sm);
        }

        internal override void OnExit() {
            base.OnExit();
        }
        #endregion
    }
}
