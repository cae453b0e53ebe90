/*
 * Enemy state while it is being hit. It adds DoDie, DoIdle and a special-attack-end handler on
 * entry and removes them on exit. Its DoDie marks the enemy dead, frees attack position A and
 * plays the KO trigger. Its special-attack-end handler settles the enemy at position A and applies
 * special damage to either Pimm or the special enemy.
 */
using UnityEngine;

namespace Character.State.Enemy
{
    /// <summary>
    /// 敵人遭受攻擊狀態
    /// </summary>
    public class EnemyGetHurt : BaseStateOfEnemy
    {
        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            _controller.DieEvent += DoDie;
            _controller.ToIdleEvent += DoIdle;
            // Binds this class's private SpecialAttackEndHandler rather than the base helper with
            // the same name.
            _controller.SpecialAttackEndAnimEvent += SpecialAttackEndHandler;
        }

        internal override void OnExit()
        {
            base.OnExit();

            _controller.DieEvent -= DoDie;
            _controller.ToIdleEvent -= DoIdle;
            _controller.SpecialAttackEndAnimEvent -= SpecialAttackEndHandler;
        }
        /// <summary>
        /// 死亡行為
        /// </summary>
        protected override void DoDie()
        {
            //進行死亡狀態，要將目前所點選的怪物移除
            UITelegraph.UnRegister(_controller);
            // As in EnemyAttack, dying here frees position A and does not switch to
            // EnemyDeathState.
            _controller.IsDead = true;
            //111615
            PrototypePhase4Manager.Instance.ClearCurrentEnemyInA();

            SetTrigger("DoBeKO");
        }
        /// <summary>
        /// 01016 將原本 ShortEnemy 版的動畫終點事件改成直接寫在 Enemy_Attack 的狀態類別中，
        /// 因為每一層怪都要播放的動作
        /// </summary>
        /// <param name="e"></param>
        private void SpecialAttackEndHandler(AnimationEvent e)
        {
            // Same settling steps as in EnemyAttack's handler: goal A, both sides turned toward
            // each other, awake idle pose.
            var charAnimInfo = _controller.AM.GetComponent<CharacterAnimationStateInfo>();
            charAnimInfo.SetTransitionGoal(PrototypePhase4Manager.Instance.AttackPositionA);
            _controller.FaceTarget(PlayerCtrlPhase4.Instance.gameObject);
            PlayerCtrlPhase4.Instance.FaceTarget(PrototypePhase4Manager.Instance.AttackPositionA.gameObject);
            _controller.SetEnemyIdleType(eEnemyIdleType.A_IDLE_AWAKE);

            // With a hit count of 0, Pimm takes the data-driven special damage; otherwise the
            // special enemy takes PimmAttackDamage per hit it received, for example 15 × 2 = 30.
            if (PrototypePhase4Manager.Instance.SpeciakAttackEnemy.SpecialGetHitCount == 0)
            {
                EnemyParam eParam = HamsterdamParameter.Instance.GetEnemyParam(_controller.EnemyType);
                int specialDmg = EnemyDataMgr.Instance.dic_EnemyData[_controller.EnemyID].SpecialDmg;
                _controller.SpecialAbilityCheck(eEnemyType.SMALL, ref specialDmg);
                PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(specialDmg, 0f);
            }
            else
            {
                //因為是在特殊怪物發動攻擊時才會觸發，不需要在設定類型上做判別
                int specialDmg = PlayerCtrlPhase4.Instance.PimmAttackDamage * PrototypePhase4Manager.Instance.SpeciakAttackEnemy.SpecialGetHitCount;
                PrototypePhase4Manager.Instance.SpeciakAttackEnemy.EnemyHPCtrl.ReduceHP(specialDmg, 0f);
            }

            //清空特殊怪被點了幾次
            PrototypePhase4Manager.Instance.ClearSpecialAttackEnemy();
            // The count is cleared before this enemy takes position A, so the next special attack
            // starts counting from zero.
            PrototypePhase4Manager.Instance.SetCurrentEnemyInA(_controller);
            _controller.SetLocatorState(eEnemyLocatorStatePh4.Inner);
        }
    }
}
