/*
 * Boss idle state outside phase three. Entry allows the regular wind-up, clears the fight's plane
 * status and returns a living Pimm to its idle animation. While the state is active, each bomb hit
 * plays a hit reaction, and leaving the state stops the boss attack loop.
 */
using Ellerel.CustomCamera;
using UnityEngine;

namespace Character.State.Boss
{
    /// <summary>
    /// Boss 003 的閒置狀態
    /// 進入此狀態，將會設定為可已進入 regular attack
    /// </summary>
    public class Boss003_Idle : BaseStateOfBoss003
    {

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            // 設定狀態參數
            _controller.IsAbleToRegularWindUp = true;
            ThirdBossFightManager.Get().CleanPlaneStatus();

            //切回待機動畫
            if (PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP > 0)
                PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.Reset);

            _controller.DoGetHitByBombEvent += DoGetHitByBombEventHandler;
        }
        internal override void OnPostEnter()
        {
            base.OnPostEnter();
        }
        internal override void OnExit()
        {
            base.OnExit();
            // ThirdBossFightManager.Get() can return null here, so the attack loop is only stopped
            // when the manager exists.
            if (ThirdBossFightManager.Get() != null)
                ThirdBossFightManager.Get().StopBoss003Attacking();
            _controller.DoGetHitByBombEvent -= DoGetHitByBombEventHandler;

        }

        #region delegation, get hit

        private void DoGetHitByBombEventHandler()
        {
            _controller.GetHitByBomb++;
            // GenericType is set to 0 before the trigger, so the hit transition reads the intended
            // type.
            _controller.Animator.SetInteger(HashIDs.GenericType, 0);
            _controller.Animator.SetTrigger(HashIDs.DoGetHitNow);
        }

        #endregion



    }
}
