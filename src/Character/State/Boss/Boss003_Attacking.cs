using UnityEngine;
using Ellerel.CustomCamera;
using Ellerel.Character.CustomStructure;
namespace Character.State.Boss
{
    /// <summary>
    /// Boss 003 state for its big regular attack; hit and end animation events decide when the next
    /// wind-up is allowed.
    /// </summary>
    public class Boss003_Attacking : BaseStateOfBoss003
    {
        /// <summary>
        /// 紀錄玩家的 PlayerCtrlExt 組件,magic class
        /// </summary>
        private PlayerCtrlBossFightExt _playerCtrlExt;


        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            // 預設不能進入 windUp 狀態 (除非 B5 動畫事件再更新回來)
            _controller.IsAbleToRegularWindUp = false;
            _playerCtrlExt = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlBossFightExt>();
            //設定 父類別 controller 的 event delegation
            _controller.DoGetHitByBombEvent += DoGetHitByBombEventHandler;
            _controller.RegularAttackEnd_AnimEvent += RegularAttackEnd_AnimHandler;
            _controller.RegularAttackHitPim_AnimEvent += RegularAttackHitPim_AnimHandler;
        }

        internal override void OnExit()
        {
            base.OnExit();
            _playerCtrlExt = null;
            //設定 父類別 controller 的 event delegation
            _controller.DoGetHitByBombEvent -= DoGetHitByBombEventHandler;
            _controller.RegularAttackEnd_AnimEvent -= RegularAttackEnd_AnimHandler;
            _controller.RegularAttackHitPim_AnimEvent -= RegularAttackHitPim_AnimHandler;
        }

        #region delegation, get hit

        private void DoGetHitByBombEventHandler()
        {
            // Counts bomb hits on the controller; GenericType 0 selects the bomb-hit variant
            // before the get-hit trigger fires.
            _controller.GetHitByBomb++;
            _controller.Animator.SetInteger(HashIDs.GenericType, 0);
            _controller.Animator.SetTrigger(HashIDs.DoGetHitNow);
        }

        /// <summary>
        /// 當 Pimm 被 Boss 003 的大動作攻擊到時的 delegation
        /// </summary>
        /// <param name="e">動畫事件的參數</param>
        private void RegularAttackHitPim_AnimHandler(AnimationEvent e)
        {
            // 當 PIM 被攻擊到，Boss 003 可以進入 windUp 狀態
            _controller.IsAbleToRegularWindUp = true;
            // Effect planes are hidden before the hit plane is marked, so only the planes of this
            // attack remain flagged.
            BossFightObjects.Get().DeactivateAllEffectPlane();

            //取得所有已攻擊的攻擊類別，並從中尋找 Pimm 所處的 plane 位置即可，
            int atkType = _controller.Animator.GetInteger(HashIDs.GenericType);
            // The animator's GenericType integer must match an eBoss001AttackType value; it names
            // which plane now holds the boss hand.
            eBoss001AttackType eAtkType = atkType.ParseEnum<eBoss001AttackType>();
            BossFightManager.Get().SetPlaneStatus(eAtkType, eBossFightPlaneStatus.HAS_BOSS_HAND);

            // 如果 PIM 所處的區塊被 Boss 攻擊的話，就扣血
            if (BossFightManager.Get().IsPlaneAttacked(_playerCtrlExt.CurrentLocIndex))
            {
                _playerCtrlExt.DoGetBossRegularHit(HamsterdamParameter.Instance.UsingParam.ThirdBossFightParameter.StompDamage);
            }
        }

        /// <summary>
        /// 當 Pimm 脫離 boss 003 的大動作攻擊的 delegation
        /// </summary>
        /// <param name="e">動畫事件的參數</param>
        private void RegularAttackEnd_AnimHandler(AnimationEvent e)
        {
            // 攻擊結束，Boss 003 可以進入 windUp 狀態
            _controller.IsAbleToRegularWindUp = true;
        }
        #endregion
    }



}
