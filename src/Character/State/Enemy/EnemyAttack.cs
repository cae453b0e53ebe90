/*
 * Enemy state while an attack plays. It subscribes handlers for the end of the special attack and
 * of the regular A and B attacks, along with DoDie and DoIdle, and removes them in OnExit. The end
 * of a regular attack costs Pimm 10 HP. The end of a special attack applies damage either to Pimm
 * or to the special enemy, depending on how often that enemy was hit. After a B attack the enemy
 * either takes attack position A or walks back to its origin.
 */
using UnityEngine;
using Ellerel.CustomCamera;

namespace Character.State.Enemy
{
    /// <summary>
    /// 敵人攻擊狀態
    /// </summary>
    public class EnemyAttack : BaseStateOfEnemy
    {
        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            // This binds the private SpecialAttackEndHandler declared below, not the base-class
            // helper with the same name.
            _controller.SpecialAttackEndAnimEvent += SpecialAttackEndHandler;
            _controller.RegularAttack_A_EndAnimEvent += RegularAttack_A_EndHandler;
            _controller.RegularAttack_B_EndAnimEvent += RegularAttack_B_EndHandler;

            _controller.DieEvent += DoDie;

            _controller.ToIdleEvent += DoIdle;
        }

        internal override void OnExit()
        {
            base.OnExit();
            _controller.SpecialAttackEndAnimEvent -= SpecialAttackEndHandler;
            _controller.RegularAttack_A_EndAnimEvent -= RegularAttack_A_EndHandler;
            _controller.RegularAttack_B_EndAnimEvent -= RegularAttack_B_EndHandler;
            _controller.DieEvent -= DoDie;
            _controller.ToIdleEvent -= DoIdle;
        }

        /// <summary>
        /// 死亡行為
        /// </summary>
        protected override void DoDie()
        {
            //進行死亡狀態，要將目前所點選的怪物移除
            UITelegraph.UnRegister(_controller);
            // Unlike the base DoDie, this clears CurrentEnemyInA and does not switch to
            // EnemyDeathState, cancel a thrown brick or clear hurting effects.
            _controller.IsDead = true;
            //111615
            PrototypePhase4Manager.Instance.ClearCurrentEnemyInA();

            SetTrigger("DoBeKO");
        }

        /// <summary>
        /// 來攻擊的怪物消失但正面同時新增怪物時，所有敵人都會走回監定位置
        /// </summary>
        /// <param name="e">位置事件</param>
        private void SpecialAttackEndHandler(AnimationEvent e)
        {
            // Unlike the base handler, this version neither reparents the enemy nor opens the
            // execution UI.
            CharacterAnimationStateInfo charAnimInfo = _controller.AM.GetComponent<CharacterAnimationStateInfo>();
            charAnimInfo.SetTransitionGoal(PrototypePhase4Manager.Instance.AttackPositionA);
            _controller.FaceTarget(PlayerCtrlPhase4.Instance.gameObject);
            PlayerCtrlPhase4.Instance.FaceTarget(PrototypePhase4Manager.Instance.AttackPositionA.gameObject);
            _controller.SetEnemyIdleType(eEnemyIdleType.A_IDLE_AWAKE);

            // A count of 0 means the special enemy was not hit, so Pimm takes the special damage
            // from this enemy's data, after SpecialAbilityCheck with SMALL has had a chance to
            // adjust it.
            if (PrototypePhase4Manager.Instance.SpeciakAttackEnemy.SpecialGetHitCount == 0)
            {
                EnemyParam eParam = HamsterdamParameter.Instance.GetEnemyParam(_controller.EnemyType);
                int specialDmg = EnemyDataMgr.Instance.dic_EnemyData[_controller.EnemyID].SpecialDmg;
                _controller.SpecialAbilityCheck(eEnemyType.SMALL, ref specialDmg);
                PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(specialDmg, 0f);
            }
            //當前打到特殊怪物的次數 != 0 == 已經有扣過血條了
            else
            {
                //01016 加上特殊怪物的類型，特殊怪物放大招要扣血
                int specialDmg = PlayerCtrlPhase4.Instance.PimmAttackDamage * PrototypePhase4Manager.Instance.SpeciakAttackEnemy.SpecialGetHitCount;
                // Otherwise the special enemy takes PimmAttackDamage times its hit count; for
                // example, 20 damage with 3 hits gives 60.
                PrototypePhase4Manager.Instance.SpeciakAttackEnemy.EnemyHPCtrl.ReduceHP(specialDmg, 0f);
            }

            //清空特殊怪被點了幾次
            PrototypePhase4Manager.Instance.ClearSpecialAttackEnemy();
            // With the count cleared, this enemy becomes the occupant of position A with an Inner
            // locator.
            PrototypePhase4Manager.Instance.SetCurrentEnemyInA(_controller);
            _controller.SetLocatorState(eEnemyLocatorStatePh4.Inner);
        }

        /// <summary>
        /// 小怪使用普通 A 動作攻擊角色事件
        /// </summary>
        /// <param name="e">未知</param>
        private void RegularAttack_A_EndHandler(AnimationEvent e)
        {
            _controller.IsInAttackAct = false;

            EnemyParam eParam = HamsterdamParameter.Instance.GetEnemyParam(_controller.EnemyType);
            // A regular A attack costs Pimm a fixed 10 HP, with debuff value 0.
            PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(10, 0f);
        }

        /// <summary>
        /// 小怪使用普通 B 動作攻擊角色事件
        /// </summary>
        /// <param name="e">未知</param>
        private void RegularAttack_B_EndHandler(AnimationEvent e)
        {
            _controller.IsInAttackAct = false;
            _controller.FaceTarget(PlayerCtrlPhase4.Instance.gameObject);
            PlayerCtrlPhase4.Instance.FaceTarget(PrototypePhase4Manager.Instance.AttackPositionA.gameObject);
            _controller.SetEnemyIdleType(eEnemyIdleType.A_IDLE_AWAKE);
            EnemyParam eParam = HamsterdamParameter.Instance.GetEnemyParam(_controller.EnemyType);

            PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(10, 0f);

            // Position A holds one enemy: this one takes it when it is empty or already its own.
            // If another enemy holds A, this one walks back to OriginTransform and becomes Outer.
            if (PrototypePhase4Manager.Instance.CurrentEnemyInA == null || (PrototypePhase4Manager.Instance.CurrentEnemyInA == _controller))
            {
                _charAnimInfo.SetTransitionGoal(PrototypePhase4Manager.Instance.AttackPositionA);
                PrototypePhase4Manager.Instance.SetCurrentEnemyInA(_controller);
                _controller.SetLocatorState(eEnemyLocatorStatePh4.Inner);
            }

            else
            {
                _charAnimInfo.SetTransitionGoal(_controller.OriginTransform);
                _controller.SetLocatorState(eEnemyLocatorStatePh4.Outer);
            }
        }
    }
}
