/*
 * Drives an enemy while it stands at the inner locator near the player. On enter it subscribes a
 * set of controller, animation and manager events; on exit it removes the same set, restores the
 * enemy time scale and drops its controller reference. While idle it polls on a configured latency
 * and, once the animator is in the default A idle, schedules a regular wind-up. Its handlers route
 * the enemy between wind-up, attack, being parried and retreating to B, and move it to OuterIdle
 * when its locator state turns Outer.
 */
using Ellerel.Animation.CustomStructure;
using Ellerel.CustomCamera;
using UnityEngine;

namespace Character.State.Enemy {
    public class InnerIdle : BaseStateOfEnemy {
        #region Override

        /// <summary>
        /// Parameter set captured on each enter; its latency and delay values time the wind-up
        /// polling.
        /// </summary>
        private ParameterDescription _usingParam;
        /// <summary>
        /// Used only as the Timer key for DelayForRegularWindUpA, so that timer can be unregistered
        /// without keeping the callback.
        /// </summary>
        private object _objDelayWindUpAObjId = new object();

        internal override void OnEnter(BaseStateMachine sm) {
            base.OnEnter(sm);

            this._usingParam = HamsterdamParameter.Instance.UsingParam;

            // The throw event is static on the manager, so every enemy in this state receives it,
            // and ManagerThrowProjectileAttackHandler filters for the current enemy in A.
            PrototypePhase4Manager.ThrowProjectileAttackEvent += this.ManagerThrowProjectileAttackHandler;

            // EnemyRegularWindupA derives from this class, so this check also runs when that state
            // enters; the flag is true only when the previous state was that wind-up.
            if( sm.CheckPreviousState<EnemyRegularWindupA>() ) {
                this._controller.IsInAttackAct = true;
            }
            else {
                this._controller.IsInAttackAct = false;
            }

            this._controller.FaceTargetEvent += this.DoFaceTarget;
            this._controller.RegularWindUpEvent += DoRegularInnerWindUp;
            this._controller.ToBeParriedEvent += DoToBeParried;
            this._controller.BackToBEvent += DoBackToB;
            this._controller.DodgeEvent += DoDodge;
            this._controller.LocatorStateChangeEvent += DoLocatorStateChangeEvent;
            this._controller.EnemyHPCtrl.HPChangeEvent += this.HPChangeEventHandler;

            this._controller.HitPimmAnimEvent += this.HitPimmHandler;
            this._controller.SpecialAttackEndAnimEvent += this.SpecialAttackEndHandler;
            this._controller.GetParriedInA_EndAnimEvent += this.GetParriedInA_EndHandler;

            this._controller.RegularWindUp_A_EndAnimEvent += this.RegularWindUp_A_EndHandler;
            this._controller.RegularAttack_A_EndAnimEvent += this.RegularAttack_A_EndHandler;
            this._controller.TimedInputAttackAEndAnimEvent += this.TimedInputAttack_A_EndHandler;
            this._controller.TryPopNextAttackAnimationEvent += this.TryPopNextAttackAnimationHandler;

            this._controller.SetLocatorState(eEnemyLocatorStatePh4.Inner);

            // Triggers are cleared first. The regular and timed attack tutorials, the counter
            // tutorial while its message shows, and the DontAttackInA flag each then force the
            // DoIdle trigger.
            this.ResetAllTrigger();
            if( NewTutorialMgr.Instance.CurrentState == eTutorialState.REGULAR_ATK ||
                NewTutorialMgr.Instance.CurrentState == eTutorialState.TIME_ATK ) {
                this.ResetAllTrigger();
                this._controller.AM.SetTrigger(HashIDs.DoIdle);
            }
            if( NewTutorialMgr.Instance.CurrentState == eTutorialState.COUNTER
             && UITutorial.Instance.grp_Msg.activeSelf   ) {
                this.ResetAllTrigger();
                this._controller.AM.SetTrigger(HashIDs.DoIdle);
            }
            // DontAttackInA is cleared in OnExit, so it holds the enemy idle for one stay in this
            // state.
            if( this._controller.DontAttackInA ) {
                this.ResetAllTrigger();
                this._controller.AM.SetTrigger(HashIDs.DoIdle);
            }

            this._controller.DisableFartherEffect(0.3f);
            // Starts the wind-up polling after the configured latency; OnExit removes it by method
            // reference.
            this.SetDelayCall(this._usingParam.EnemyCheckAbleToDoRegualrWindUpALatency, this.LoopCheckAbleToDoRegularWindUpA, -1);

            TutorialMgr.Instance.InnerIdleBlockingTutorialProcess(this._controller);
        }

        /// <summary>
        /// Does nothing while the player is in the execution state. Otherwise it schedules one
        /// wind-up attempt once the animator is in the default A idle, and the HasDelayCall check
        /// keeps repeated polls from queueing a second attempt.
        /// </summary>
        private void LoopCheckAbleToDoRegularWindUpA() {

            if( PlayerCtrlPhase4.Instance != null
             && PlayerCtrlPhase4.Instance.IsInState<Pim.PimExecution>() ) {
                return;
            }

            if( this._controller != null ) {

                if( this._controller.IsInAnimationState(eAnimationStateHashType.ENEMY_IDLE_DEFAULT_A) ) {

                    if( !this.HasDelayCall(this.TryToDoRegularWindUpA) ) {
                        this.SetDelayCall(this._usingParam.EnemyTryToDoRegualrWindUpADelay, this.TryToDoRegularWindUpA);
                    }
                }
            }
        }

        /// <summary>
        /// The state is checked again because the animator may have left the default A idle during
        /// the delay; the null check covers a call that arrives after OnExit cleared _controller.
        /// </summary>
        private void TryToDoRegularWindUpA() {

            if( this._controller == null ) {
                return;
            }

            if( this._controller.IsInAnimationState(eAnimationStateHashType.ENEMY_IDLE_DEFAULT_A) ) {
                this._controller.AM.SetBool(HashIDs.ToRegularWindUp, true);
            }
        }

        internal override void OnExit() {
            base.OnExit();

            // Pending calls are removed before the controller reference is cleared at the end of
            // this method.
            this.RemoveDelayCall(this.TryToDoRegularWindUpA);
            this.RemoveDelayCall(this.LoopCheckAbleToDoRegularWindUpA);

            // Clearing ToRegularWindUp keeps a wind-up request raised in this state from carrying
            // into the next one.
            this._controller.AM.SetBool(HashIDs.ToRegularWindUp, false);

            // Enemy time scale goes back to 1. The DelayForRegularWindUpA timer is dropped because
            // that callback reads _controller without a null check.
            Timer.SetEnemyTimeScale(1.0f);
            Timer.Unregister(this._objDelayWindUpAObjId);

            PrototypePhase4Manager.ThrowProjectileAttackEvent -= this.ManagerThrowProjectileAttackHandler;

            this._controller.FaceTargetEvent -= this.DoFaceTarget;
            this._controller.RegularWindUpEvent -= this.DoRegularInnerWindUp;
            this._controller.ToBeParriedEvent -= this.DoToBeParried;
            this._controller.BackToBEvent -= this.DoBackToB;
            this._controller.DodgeEvent -= this.DoDodge;
            this._controller.LocatorStateChangeEvent -= this.DoLocatorStateChangeEvent;
            this._controller.EnemyHPCtrl.HPChangeEvent -= this.HPChangeEventHandler;

            this._controller.HitPimmAnimEvent -= this.HitPimmHandler;
            this._controller.SpecialAttackEndAnimEvent -= this.SpecialAttackEndHandler;
            this._controller.GetParriedInA_EndAnimEvent -= this.GetParriedInA_EndHandler;

            this._controller.RegularWindUp_A_EndAnimEvent -= this.RegularWindUp_A_EndHandler;
            this._controller.RegularAttack_A_EndAnimEvent -= this.RegularAttack_A_EndHandler;
            this._controller.TimedInputAttackAEndAnimEvent -= this.TimedInputAttack_A_EndHandler;
            this._controller.TryPopNextAttackAnimationEvent -= this.TryPopNextAttackAnimationHandler;

            this._controller.DontAttackInA = false;

            // Cleared last, because every unsubscription above needs it; subclasses must finish
            // their own controller work before calling base.OnExit.
            this._controller = null;
            this._charAnimInfo = null;
        }

        /// <summary>
        /// Returning to idle also cancels a pending wind-up attempt, while the polling keeps
        /// running.
        /// </summary>
        protected override void DoIdle() {
            base.DoIdle();
            this.RemoveDelayCall(this.TryToDoRegularWindUpA);
        }

        #endregion

        #region InnerWindUp

        /// <summary>
        /// Resetting DoIdle before setting ToRegularWindUp keeps a queued idle trigger from pulling
        /// the animator back.
        /// </summary>
        private void DoRegularInnerWindUp() {

            _controller.CurrentAttackType = eEnemyAttackType.REGULAR_ATTACK_A;

            this._controller.IsInAttackAct = true;
            this._controller.ActivateColliderButtons();

            var tempLocator = LocatorManager.Get().GetLocator(eLocatorType.PLAYER_LOCATOR);
            DoFaceTargetInstantly(tempLocator);

            this._controller.AM.ResetTrigger(HashIDs.DoIdle);
            this._controller.AM.SetBool(HashIDs.ToRegularWindUp, true);
            ChainMgrPhase4.Instance.ChainTimeOutDisable();
        }

        /// <summary>
        /// Being parried adds a REGULAR_COUNTER chain point and plays GetParried directly on layer
        /// 0 instead of through a trigger, with Resume set first.
        /// </summary>
        private void DoToBeParried() {
            this._controller.IsAbleToPushCounterInA = false;

            ChainMgrPhase4.Instance.AddChain(eExecutionPointType.REGULAR_COUNTER);
            ChainMgrPhase4.Instance.ChainTimeOutDisable();

            DoFaceTarget(PlayerCtrlPhase4.Instance.gameObject);
            this._controller.AM.SetBool(HashIDs.Resume, true);
            this._controller.AM.Play("GetParried", 0);

            this._controller.IsPimmParryMe = false;

            BlackCornerEffect.Hide();
        }

        private void DoBackToB() {

            if( this._controller.IsDead ) {
                PrototypePhase4Manager.Instance.ClearCurrentEnemyInA();
                return;
            }

            // An enemy at exactly 0 HP does not retreat, but the slot stays set.
            if( this._controller.EnemyHPCtrl.NowHP == 0 ) {
                return;
            }

            // Past the guards, the enemy drops its collider buttons and telegraph, is reparented
            // to its origin transform while keeping its world pose, and gets that transform as
            // transition goal.
            this._controller.DeactivateColliderButtons();
            UITelegraph.UnRegister(this._controller);

            /////<!-- Setting ==>
            this._controller.transform.SetParent(this._controller.OriginTransform, true);

            var tempAnim = this._controller.AM.GetComponent<CharacterAnimationStateInfo>();
            tempAnim.SetTransitionGoal(this._controller.OriginTransform);

            PrototypePhase4Manager.Instance.ClearCurrentEnemyInA();
            this._controller.GetTargetFacing().SetIsTargeting(false);
            /////<!-- <== Setting


            if( this._controller.EnemyType == eEnemyType.SMALL ) {
                EnemyEquipments tempEquipmentCtrl = this._controller.GetEquipments();
                if( tempEquipmentCtrl.HandWeapons.GetCurrentEquipment() != null ) {
                    Transform bottleTrail = tempEquipmentCtrl.HandWeapons.GetCurrentEquipment().transform.parent.transform.Find("BottleTrailEffect");
                    if( bottleTrail != null ) {
                        bottleTrail.gameObject.SetActive(false);
                    }
                }
            }

            // ToRegularAttack is cleared along with the triggers so no attack from A fires after
            // the switch to the B idle.
            ResetAllTrigger();
            this._controller.AM.SetBool(HashIDs.ToBackToB, true);
            this._controller.AM.SetBool(HashIDs.ToRegularAttack, false);
            this._controller.SetEnemyIdleType(eEnemyIdleType.B_IDLE_DEFAULT);

            this._controller.SetLocatorState(eEnemyLocatorStatePh4.Outer);
        }
        private void DoDodge() {
            this.SetTrigger("DoDodge");
        }

        /// <summary>
        /// Only a change to Outer switches state; other locator changes leave the enemy here.
        /// </summary>
        private void DoLocatorStateChangeEvent() {
            if( this._controller.NowLocatorState == eEnemyLocatorStatePh4.Outer ) {
                SetState(typeof(Character.State.Enemy.OuterIdle));
            }
        }

        private void GetParriedInA_EndHandler(AnimationEvent e) {

            this._controller.IsInAttackAct = false;

            // When the parried animation ends, the first ProjectileCtrl under the projectile root
            // gets its animator speed set back to 1.
            var tempProjectileCtrl = LocatorManager.Get().GetLocator(eLocatorType.PROJETILE_ROOT).gameObject.GetComponentInChildren<ProjectileCtrl>();
            if( tempProjectileCtrl != null ) {
                tempProjectileCtrl.gameObject.GetComponent<Animator>().speed = 1;
            }

            this.checkAttackInA(false);
        }

        private void RegularWindUp_A_EndHandler(AnimationEvent e) {
            this._controller.DeactivateColliderButtons();
            UITelegraph.UnRegister(this._controller);
            UIThrowBtn.Instance.CloseAllBtn();

            this._controller.SetEnemyIdleType(eEnemyIdleType.A_IDLE_AWAKE);

            // During any tutorial the handler returns before hiding the black corner effect. Super
            // counter tutorials only disable the chain timeout, and other tutorials start the
            // regular attack unless parried. Outside tutorials no attack bool is set here.
            if( NewTutorialMgr.Instance.CurrentState != eTutorialState.NONE ) {
                if( NewTutorialMgr.Instance.CurrentState == eTutorialState.SUPER_COUNTER_MED ||
                    NewTutorialMgr.Instance.CurrentState == eTutorialState.SUPER_COUNTER_SML ||
                    NewTutorialMgr.Instance.CurrentState == eTutorialState.SUPER_COUNTER_LRG ) {
                    ChainMgrPhase4.Instance.ChainTimeOutDisable();
                }
                else if( !this._controller.IsPimmParryMe ) {
                    this._controller.AM.SetBool(HashIDs.ToRegularAttack, true);
                }
                return;
            }

            BlackCornerEffect.Hide();
        }

        private void RegularAttack_A_EndHandler(AnimationEvent e) {

            this._controller.IsInAttackAct = false;
            this._controller.IsAbleToPushCounterInA = false;

            this._controller.SetEnemyIdleType(eEnemyIdleType.A_IDLE_AWAKE);

            // A failed attack skips both the counter tutorial check and the story check.
            if( this._controller.AM.GetBool(HashIDs.FailAttack) ) {
                return;
            }

            TutorialMgr.Instance.CheckCounterAFail();
            this.checkAttackInA(true);
        }

        private void checkAttackInA(bool isRegularA_End) {

            // Example: StageTut1-1_2 matches only when called from RegularAttack_A_EndHandler with
            // true; GetParriedInA_EndHandler passes false, so that stage never matches there.
            bool isCheckStory = StageDataMgr.Instance.NowStageID == "StageTut1-1_3" ||
                                StageDataMgr.Instance.NowStageID == "StageTut1-1_4" ||
                                StageDataMgr.Instance.NowStageID == "StageF102" ||
                                StageDataMgr.Instance.NowStageID == "StageF104";

            if( isRegularA_End ) {
                isCheckStory = isCheckStory || StageDataMgr.Instance.NowStageID == "StageTut1-1_2";
            }

            // Nothing happens while the letterbox is showing. On StageTut1-1_3 the manager also
            // stops waiting and calls the next outer enemy attack two seconds later.
            if( isCheckStory && !UILetterBox.Instance.IsLetterboxing ) {
                this._controller.delayAttackInA();

                if( StageDataMgr.Instance.NowStageID == "StageTut1-1_3" ) {
                    PrototypePhase4Manager.Instance.StopWaitingNextEnemyAttack();
                    this.SetDelayCall(2f, PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay);
                }
            }
        }

        private void TimedInputAttack_A_EndHandler(AnimationEvent e) {
            this._controller.IsInAttackAct = false;
            this._controller.SetEnemyIdleType(eEnemyIdleType.A_IDLE_AWAKE);

            // The player's execution process is reset first. A drunk player sends this enemy back
            // to B, and in World001 another attack from A follows half a second later.
            PlayerCtrlPhase4.Instance.ResetExecutionProcess();
            if( PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.DRUNK) ) {
                this._controller.BackToB();
            }

            if( StageDataMgr.Instance.GetWorldIDByStageID() == "World001" ) {
                this.SetDelayCall(0.5f, this._controller.delayAttackInA);
            }
        }

        private void TryPopNextAttackAnimationHandler() {
            // A value of -1 from the queue means there is no next attack type, and nothing
            // changes.
            int tempQueueNextAttackType = TimedInputAttackManager.Get().PopQueueAttackType();
            if( tempQueueNextAttackType == -1 ) {
                return;
            }

            this._controller.AM.SetInteger(HashIDs.AttackType, tempQueueNextAttackType);
            this._controller.AM.SetTrigger(HashIDs.DoGetSequentialPushAndCounter);

            PlayerCtrlPhase4.Instance.TryEnterPimPushAndCounterState(this._controller);

            // Large enemies also drive the camera animator with generic type 1, the same attack
            // type and the large-enemy camera type.
            if( this._controller.EnemyType == eEnemyType.LARGE ) {
                CameraCtrl.Get().Animator.SetInteger(HashIDs.GenericType, 1);
                CameraCtrl.Get().Animator.SetInteger(HashIDs.AttackType, tempQueueNextAttackType);
                CameraCtrl.Get().Animator.SetInteger(HashIDs.EnemyType, ((int) eCamEnemyType.LARGE_ENEMY));
                CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoGetSequentialPushAndCounter);
            }
        }

        private void ManagerThrowProjectileAttackHandler() {

            // Only the enemy in the manager's A slot reacts, and only while it cannot
            // push-counter: it returns to idle and retries the wind-up one second later.
            if( this._controller != PrototypePhase4Manager.Instance.CurrentEnemyInA ) {
                return;
            }

            if( this._controller.IsInState<InnerIdle>() ) {
                if( !this._controller.IsAbleToPushCounterInA ) {
                    this._controller.ToIdle();

                    // Unregistering first drops any earlier timer under the same key before a new
                    // one is registered.
                    Timer.Unregister(this._objDelayWindUpAObjId);
                    Timer.Register(this._objDelayWindUpAObjId, 1f, this.DelayForRegularWindUpA);
                }
            }
        }

        private void DelayForRegularWindUpA() {
            // The delayed wind-up is skipped while the animator's ToDizzyState bool is set.
            if( this._controller.AM.GetBool(HashIDs.ToDizzyState) ) {
                return;
            }
            this._controller.AM.SetBool(HashIDs.ToRegularWindUp, true);
        }
        #endregion

        #region Normal Attack

        /// <summary>
        /// The HP bar updates only when the test flag is on. In the counter tutorial, HP at or
        /// below 90% of max advances the tutorial to COUNTER_AND_ATK; with MaxHP 200 the threshold
        /// is 180.
        /// </summary>
        private void HPChangeEventHandler(float HPChangeValue)
        {
            if (SceneMenuMgr.Instance.testEnemyHPBar == true)
            {
                this._controller.UpdateHPBar(HPChangeValue);
            }

            if (NewTutorialMgr.Instance.CurrentState == eTutorialState.COUNTER &&
                this._controller.EnemyHPCtrl.NowHP <= this._controller.EnemyHPCtrl.MaxHP * 0.9f)
            {
                NewTutorialMgr.Instance.DoTutorial(eTutorialState.COUNTER_AND_ATK);
            }
        }

        #endregion
    }
}
