/*
 * Starts a regular A wind-up from the inner idle. The base call reuses every InnerIdle
 * subscription, and this state then raises the attack and push-counter flags, sets the attack
 * type, enables the collider buttons and faces the player's locator.
 */
using UnityEngine;

namespace Character.State.Enemy {
    public class EnemyRegularWindupA : InnerIdle {
        #region Override
        internal override void OnEnter(BaseStateMachine sm) {
            // base.OnEnter sets IsInAttackAct from the previous state, so the assignment of true
            // below must come after it.
            base.OnEnter(sm);

            this._controller.IsInAttackAct = true;
            this._controller.IsAbleToPushCounterInA = true;

            _controller.CurrentAttackType = eEnemyAttackType.REGULAR_ATTACK_A;

            this._controller.ActivateColliderButtons();
            this._controller.AM.SetBool(HashIDs.Resume, true);

            //舉重選 玩家看到紅光要A還是B
            if( this._controller.EnemyType == eEnemyType.LARGE ) {
                // Random.Range with int bounds excludes the upper bound, so large enemies get 0 or
                // 1 as the animator float.
                var selectIdx = Random.Range(0, 2);
                this._controller.AM.SetFloat(HashIDs.GenericFloatType, (float) selectIdx);
            }

            if( PrototypePhase4Manager.Instance.SpeciakAttackEnemy == this._controller ) {
                PrototypePhase4Manager.Instance.ClearSpecialAttackEnemy();
            }

            var tempLocator = LocatorManager.Get().GetLocator(eLocatorType.PLAYER_LOCATOR);

            DoFaceTargetInstantly(tempLocator);
            ChainMgrPhase4.Instance.ChainTimeOutDisable();

            if( SceneMenuMgr.Instance.TestFocusPCOnArmorEnemy && this._controller.CurrentLevel > 0 ) {
                this.SetDelayCall(0.5f, this._controller.OpenTIAPattern);
                Debug.Log("this.SetDelayCall(0.5f, this._controller.OpenPushAndCounterIAPattern);");
            }

            if( TutorialMgr.EnemyWindUpAEvent != null ) {
                TutorialMgr.EnemyWindUpAEvent();
            }
        }

        /// <summary>
        /// The steps that use the controller run before base.OnExit because InnerIdle.OnExit sets
        /// _controller to null.
        /// </summary>
        internal override void OnExit() {
            this._controller.IsInAttackAct = false;
            UITelegraph.UnRegister(this._controller);
            UIThrowBtn.Instance.CloseAllBtn();
            base.OnExit();
        }
        #endregion
    }
}
