/*
 * Base state for regular enemies on the phase-four stage. OnEnter finds the EnemyCtrlPhase4 on the
 * state machine's object, falling back to DummyState when it is missing. It then subscribes the
 * shared DoDie and DoIdle handlers, which OnExit removes. The helpers handle animator trigger
 * clearing, turning toward a target, applying a landed hit to Pimm, and settling an enemy at
 * attack position A after a special attack, including reflected damage to the special enemy.
 * Derived states attach some of these handlers to the controller's events.
 */
using UnityEngine;

namespace Character.State.Enemy
{
    /// <summary>
    /// 專門用來給StateMachine使用的State架構
    /// </summary>
    public class BaseStateOfEnemy : BaseState
    {
        /// <summary>
        /// 狀態控制物件
        /// </summary>
        protected EnemyCtrlPhase4 _controller;

        /// <summary>
        /// 此狀態機主人身上的動畫機狀態資訊
        /// </summary>
        protected CharacterAnimationStateInfo _charAnimInfo;

        #region 狀態生命週期函式
        /// <summary>
        /// 進入這個狀態時候會自動呼叫一次本函式，
        /// 進入後執行的參數改在這裡設定
        /// </summary>
        internal override void OnEnter(BaseStateMachine sm)
        {
            //紀錄自己是誰
            base.OnEnter(sm);

            #region 設定控制器相關函式及參數
            // Every later step reads this controller, so it is resolved first.
            _controller = _stateMachine.GetComponent<EnemyCtrlPhase4>();

            //沒有找到控制器元件，防呆
            if (_controller == null)
            {
                Debug.LogError(_stateMachine.gameObject.name + " doesn't have a EnemyCtrlPhase4 component.");
                // Falls back to DummyState and returns before any event is subscribed.
                _stateMachine.SetState(new DummyState());
                return;
            }

            // A missing CharacterAnimationStateInfo is only logged; entry continues with
            // _charAnimInfo left null.
            _charAnimInfo = _controller.AM.GetComponent<CharacterAnimationStateInfo>();

            if (_charAnimInfo == null)
            {
                Debug.LogError(_stateMachine.gameObject.name + " doesn't have a CharacterAnimationStateInfo component.");
            }

            //設定共用事件
            _controller.DieEvent += DoDie;

            //設定共用事件
            _controller.ToIdleEvent += DoIdle;
            #endregion
        }
        /// <summary>
        /// 離開這個狀態時呼叫，狀態設定復原為初始
        /// </summary>
        internal override void OnExit()
        {
            base.OnExit();

            // Mirrors the two subscriptions made in OnEnter.
            _controller.DieEvent -= DoDie;
            _controller.ToIdleEvent -= DoIdle;
        }
        /// <summary>
        /// 跟著Unity周期呼叫
        /// </summary>
        public override void Update()
        {
            base.Update();
        }

        #endregion

        /// <summary>
        /// 呼叫所有動畫參數的 trigger 之前都要先把所有 trigger，清空
        /// </summary>
        /// <param name="name"></param>
        protected void SetTrigger(string name)
        {
            // Clearing first leaves only the new trigger pending, so a leftover trigger or bool
            // cannot send the animator down another transition.
            ResetAllTrigger();
            _controller.AM.SetTrigger(name);
        }

        /// <summary>
        /// 清除所有入大大動作、大大動作後、動畫移動..等多個動畫參數
        /// </summary>
        protected void ResetAllTrigger()
        {

           
            //閃躲
            _controller.AM.ResetTrigger("DoDodge");
            //重複受擊
            _controller.AM.ResetTrigger(HashIDs.DoGetHurtCounter);
            //到達idle
            _controller.AM.ResetTrigger(HashIDs.DoIdle);
            // DoDodge is reset by name while the others use cached hash IDs; the Animator accepts
            // both forms.
            _controller.AM.ResetTrigger(HashIDs.ToGetParried);

            // The three bools are cleared too, so this also drops any held hit, wind-up or
            // multi-parry flags.
            _controller.AM.SetBool(HashIDs.ToGetHit, false);
            _controller.AM.SetBool(HashIDs.ToRegularWindUp, false);
            _controller.AM.SetBool(HashIDs.ToGetMultiParried, false);
        }

        /// <summary>
        /// 快取 Enemy 的 component，選定要注視的目標後，開啟 component 注視的功能
        /// </summary>
        /// <param name="target">要注視目標</param>
        protected virtual void DoFaceTarget(GameObject target)
        {
            // Looked up in the children on every call; if either the component or the target is
            // missing, nothing happens.
            TargetFacing targetFacing = _stateMachine.GetComponentInChildren<TargetFacing>();

            if (targetFacing != null && target != null)
            {
                targetFacing.SetTarget(target.transform);
            }
        }

        /// <summary>
        /// 快取 Enemy 的 component，選定要注視的目標後，開啟 component 注視的功能
        /// </summary>
        /// <param name="target">要注視目標</param>
        protected virtual void DoFaceTargetInstantly(Transform target)
        {
            TargetFacing targetFacing = _stateMachine.GetComponentInChildren<TargetFacing>();

            if (targetFacing != null && target != null)
            {
                targetFacing.SetTarget(target);
                // Same as DoFaceTarget, but FaceImmediately then turns the enemy to the target at
                // once.
                targetFacing.FaceImmediately();
            }
        }


        /// <summary>
        /// Enemy 普通攻動作，命中角色時的動作
        /// </summary>
        /// <param name="e">動畫事件傳入的參數</param>
        protected virtual void HitPimmHandler(AnimationEvent e)
        {
            // A hit flagged as failed in the animator does nothing: no poison and no GetHit.
            if (_controller.AM.GetBool(HashIDs.FailAttack))
                return;

            BlackCornerEffect.Hide();
            // Enemy data is looked up by EnemyID; only enemies whose data sets
            // DebuffByRegularAttack poison Pimm.
            EnemyData eData = EnemyDataMgr.Instance.dic_EnemyData[_controller.EnemyID];
            if (eData != null && eData.DebuffByRegularAttack)
            {
                // 觸發中毒狀態
                PlayerCtrlPhase4.Instance.GetPoison(eData.DebuffType, eData.DebuffStrength, eData.DebuffDuration);
            }

            // The animation event's int parameter, parsed as ePimmGetHitType, selects Pimm's hit
            // reaction, so each clip chooses it in its own event.
            int getHitType = e.intParameter;
            PlayerCtrlPhase4.Instance.GetHit(_controller, getHitType.ParseEnum<ePimmGetHitType>());
        }

        /// <summary>
        /// Idle事件處理
        /// </summary>
        protected virtual void DoIdle()
        {
            // ResetAllTrigger also resets DoIdle, which is why DoIdle is set only after it.
            ResetAllTrigger();
            //回到idle就會自動離開防禦狀態，依照定義防禦成功會強制進入OnIdle事件，而離開防禦狀態就會回到idle
            _controller.AM.SetBool(HashIDs.ToBlockingState, false);
            _controller.AM.SetBool(HashIDs.IsInBlockingEnter, false);
            _controller.AM.SetTrigger(HashIDs.DoIdle);
            _controller.IsInAttackAct = false;
            //101014 回到起始狀態的時候要停用事物，並且關閉電報系統的輸出，要廢棄掉由外部觸發的 OnIdle,因為進入 Idle 代表一此擊動作的結束
            _controller.DeactivateColliderButtons();
            UITelegraph.UnRegister(_controller);
        }


        /// <summary>
        /// 01016 將原本 ShortEnemy 版的動畫終點事件改成直接寫在 Enemy_Attack 的狀態類別中，
        /// 因為每一層怪都要播放的動作
        /// 0600計時類怪物攻擊時PIM技能失效，怪物技攻擊完重算計時。
        /// 0600擊殺計時類怪怪角色技能重新計時
        /// </summary>
        /// <param name="e"></param>
        protected void SpecialAttackEndHandler(AnimationEvent e)
        {
            // The execution UI opens once a special attack has finished.
            UIExecution.Instance.EnableDragExecuBtn();
            UIExecution.Instance.SetActiveExecutionUIandIcon(true);

            //將怪物移到攻擊位置 A
            (_controller.transform).SetParent(PrototypePhase4Manager.Instance.AttackPositionA, true);

            // The transition goal, facing and awake idle pose place this enemy at position A
            // facing Pimm, with Pimm turned toward A.
            CharacterAnimationStateInfo charAnimInfo = _controller.AM.GetComponent<CharacterAnimationStateInfo>();
            charAnimInfo.SetTransitionGoal(PrototypePhase4Manager.Instance.AttackPositionA);
            _controller.FaceTarget(PlayerCtrlPhase4.Instance.gameObject);
            PlayerCtrlPhase4.Instance.FaceTarget(PrototypePhase4Manager.Instance.AttackPositionA.gameObject);
            _controller.SetEnemyIdleType(eEnemyIdleType.A_IDLE_AWAKE);

            // 特殊怪已被攻擊過時，將反射的傷害扣在特殊怪身上
            if (PrototypePhase4Manager.Instance.SpeciakAttackEnemy.SpecialGetHitCount != 0)
            {
                // 在 _controller.SpecialAbilityCheck 中，增加怪物反射的傷害至 specialDMG
                int specialDmg = HamsterdamParameter.Instance.GetEnemyParam(_controller.EnemyType).GetSpecialAtkCounterDmgFromPimm();
                // SpecialAbilityCheck can change specialDmg through the ref parameter before the
                // damage is applied.
                _controller.SpecialAbilityCheck(eEnemyType.LARGE, ref specialDmg);
                PrototypePhase4Manager.Instance.SpeciakAttackEnemy.SetDamageLabel(eDamageLabelType.NORMAL);    //由於大型特殊怪被PIM攻擊，表示該一擊被玩家反射，所以設為 NORMAL label
                PrototypePhase4Manager.Instance.SpeciakAttackEnemy.EnemyHPCtrl.ReduceHP(specialDmg, 0f); //0,無debuff
                // If the special enemy is the only one left in LstEnemySet and this damage has
                // brought it to 0 HP or below, the stage ends. The HUD parts are hidden, the
                // camera rig is reset to its local origin, and the fighter-exit animation and
                // panel start.
                if (PrototypePhase4Manager.Instance.LstEnemySet.Count == 1 && PrototypePhase4Manager.Instance.SpeciakAttackEnemy.EnemyHPCtrl.NowHP <= 0)
                {
                    UILifeMeter.Instance.GetUIRoot().SetActive(false);
                    UICollectedSeed.Get().transform.parent.gameObject.SetActive(false);
                    UIKOResource.Instance.grp_KOIcon.SetActive(false);
                    UIExecution.Instance.dragExecuBtnCmp.transform.parent.gameObject.SetActive(false);
                    Ellerel.CustomCamera.CameraCtrl.Get().CameraRootNode.transform.localPosition = Vector3.zero;
                    Ellerel.CustomCamera.CameraCtrl.Get().CameraRootNode.transform.localRotation = Quaternion.identity;
                    Ellerel.CustomCamera.CameraCtrl.Get().Camera.transform.localRotation = Quaternion.identity;
                    Ellerel.CustomCamera.CameraCtrl.Get().SetAnimationCamera(0.1F);
                    Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoFighterExit);
                    UIFighterExitPanel.Get().UIOpen();
                }
            }

            //清空特殊怪被點了幾次
            PrototypePhase4Manager.Instance.ClearSpecialAttackEnemy();

            //將當前的怪物設定到targetActiveEnemy
            if (_controller != null)
            {
                // This block makes this enemy the current target and the occupant of A, and sets
                // its locator to Inner.
                PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(_controller);

                //現況：限制怪物靠PIM跟靠他的角度
                _controller.EnableFartherEffect(0.3f, 0.5f);

                PrototypePhase4Manager.Instance.SetCurrentEnemyInA(_controller);

                _controller.CheckB2EnemyHopping(false);
                _controller.SetLocatorState(eEnemyLocatorStatePh4.Inner);
            }
        }

        /// <summary>
        /// 死亡行為
        /// </summary>
        protected virtual void DoDie()
        {
            //進行死亡狀態，要將目前所點選的怪物移除
            UITelegraph.UnRegister(_controller);
            // IsDead is set before the KO trigger and the switch to EnemyDeathState.
            _controller.IsDead = true;

            // SetTrigger clears every other trigger and flag first, so DoBeKO is the only pending
            // transition.
            SetTrigger("DoBeKO");

            //瞬間騰空 : 最下面的 if 條件, 附帶的 brick 被擲出來
            if (BrickDetect.Instance.IsThrowBrickNow)
            {
                // If a brick is being thrown when the enemy dies, the throw is cancelled: the
                // global flag is cleared and this enemy's brick count is reset to 0.
                BrickDetect.Instance.IsThrowBrickNow = false;
                _controller.BrickBeDealCount = 0;
            }

            //Clear burning effect
            _controller.ClearHurtingEffect();
            // The switch to EnemyDeathState comes last, after the animator and effects have been
            // set.
            SetState(typeof(EnemyDeathState));
        }
    }
}
