/*
 * Handles an enemy during a wind-up. On enter it subscribes handlers for being thrown, being
 * parried, being sent back to B, dying, idling and the end of the A and B wind-up animations, and
 * on exit it removes the same handlers. Each outcome clears the attack flag or the UI telegraph,
 * sets the animator and the transition goal, and updates the manager's current-enemy-in-A slot.
 * When a wind-up animation ends and the player has not parried, the enemy is sent into its regular
 * attack.
 */
using UnityEngine;

namespace Character.State.Enemy {
    public class EnemyWindUp : BaseStateOfEnemy {
        #region Override
        internal override void OnEnter(BaseStateMachine sm) {
            base.OnEnter(sm);
            // Every += here has a matching -= in OnExit; a missing removal would leave the handler
            // attached, so it would run twice after the next entry.
            this._controller.ToBeThrowEvent += DoToBeThrow;
            this._controller.ToBeParriedEvent += DoToBeParried;
            this._controller.BackToBEvent += DoBackToB;
            this._controller.DieEvent += DoDie;
            this._controller.ToIdleEvent += DoIdle;

            this._controller.RegularWindUp_A_EndAnimEvent += RegularWindUp_A_EndHandler;
            this._controller.RegularWindUp_B_EndAnimEvent += RegularWindUp_B_EndHandler;
        }

        internal override void OnExit() {
            base.OnExit();
            this._controller.ToBeThrowEvent -= DoToBeThrow;
            this._controller.ToBeParriedEvent -= DoToBeParried;
            this._controller.BackToBEvent -= DoBackToB;
            this._controller.DieEvent -= DoDie;
            this._controller.ToIdleEvent -= DoIdle;

            this._controller.RegularWindUp_A_EndAnimEvent -= RegularWindUp_A_EndHandler;
            this._controller.RegularWindUp_B_EndAnimEvent -= RegularWindUp_B_EndHandler;
        }

        #endregion

        #region Private

        private void DoBackToB() {

            // A dead enemy only releases the A slot, with no change to the animator or the
            // locator.
            if( this._controller.IsDead ) {
                PrototypePhase4Manager.Instance.ClearCurrentEnemyInA();
                return;
            }

            UITelegraph.UnRegister(this._controller);
            this._controller.IsInAttackAct = false;

            /////<!-- Setting ==>
            var tempAnim = this._controller.AM.GetComponent<CharacterAnimationStateInfo>();
            tempAnim.SetTransitionGoal(this._controller.OriginTransform);

            PrototypePhase4Manager.Instance.ClearCurrentEnemyInA();
            this._controller.GetTargetFacing().SetIsTargeting(false);
            /////<!-- <== Setting

            this._controller.AM.SetBool(HashIDs.ToBackToB, true);
            this._controller.SetEnemyIdleType(eEnemyIdleType.B_IDLE_DEFAULT);

            this._controller.SetLocatorState(eEnemyLocatorStatePh4.Outer);
        }

        private void DoToBeThrow() {

            this._controller.IsInAttackAct = false;
            ChainMgrPhase4.Instance.ChainTimeOutDisable();

            // Being thrown moves the enemy to the manager's A attack position, claims the A slot
            // for it and sets its locator state to Inner.
            this._charAnimInfo.SetTransitionGoal(PrototypePhase4Manager.Instance.AttackPositionA);

            DoFaceTarget(this._controller.AttackTransform.gameObject);
            SetTrigger("ToBeThrow");
            // Clearing IsPimmParryMe here and in DoToBeParried resets the flag that both wind-up
            // end handlers test before attacking.
            this._controller.IsPimmParryMe = false;

            PrototypePhase4Manager.Instance.SetCurrentEnemyInA(this._controller);

            this._controller.SetLocatorState(eEnemyLocatorStatePh4.Inner);

            BlackCornerEffect.Hide();
        }

        private void DoToBeParried() {
            this._controller.IsInAttackAct = false;
            ChainMgrPhase4.Instance.ChainTimeOutDisable();

            DoFaceTarget(PlayerCtrlPhase4.Instance.gameObject);
            SetTrigger("ToGetParried");
            this._controller.IsPimmParryMe = false;

            BlackCornerEffect.Hide();
        }

        /// <summary>
        /// Dying marks the enemy dead before clearing the A slot, so a later DoBackToB takes its
        /// early dead branch.
        /// </summary>
        protected override void DoDie() {

            UITelegraph.UnRegister(this._controller);
            this._controller.IsDead = true;

            PrototypePhase4Manager.Instance.ClearCurrentEnemyInA();

            SetTrigger("DoBeKO");
        }


        /// <summary>
        /// When the B wind-up ends, the enemy switches to the awake A idle. Unless parried, it
        /// stops targeting, takes a regular-A locator looked up from its origin transform as
        /// transition goal and starts its regular attack.
        /// </summary>
        private void RegularWindUp_B_EndHandler(AnimationEvent e) {

            UITelegraph.UnRegister(this._controller);
            UIThrowBtn.Instance.CloseAllBtn();

            BlackCornerEffect.Hide();
            this._controller.SetEnemyIdleType(eEnemyIdleType.A_IDLE_AWAKE);

            if( !this._controller.IsPimmParryMe ) {
                this._controller.GetTargetFacing().SetIsTargeting(false);

                var tempLocator = LocatorManager.Get().TryGetRegularALocator(this._controller.OriginTransform);
                this._charAnimInfo.SetTransitionGoal(tempLocator.transform);

                this._controller.AM.SetBool(HashIDs.ToRegularAttack, true);
            }
        }

        /// <summary>
        /// The A wind-up end sets no new transition goal; unless parried it only raises
        /// ToRegularAttack, and it hides the black corner effect in both cases.
        /// </summary>
        private void RegularWindUp_A_EndHandler(AnimationEvent e) {

            UITelegraph.UnRegister(this._controller);
            UIThrowBtn.Instance.CloseAllBtn();

            this._controller.SetEnemyIdleType(eEnemyIdleType.A_IDLE_AWAKE);

            if( !this._controller.IsPimmParryMe ) {
                this._controller.AM.SetBool(HashIDs.ToRegularAttack, true);
            }

            BlackCornerEffect.Hide();
        }

        #endregion
    }
}
