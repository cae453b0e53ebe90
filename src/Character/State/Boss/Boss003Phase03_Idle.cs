/*
 * Holds the boss between attack rounds in phase three. On entry it resets the camera animator,
 * hides the boss HP UI and switches on fury mode once the HP ratio has fallen to FuryModeGate.
 * OnPostEnter then starts attacking after 1.5 seconds. Each TryPopNextAttackAnimationEvent pops
 * one queued timed-input attack type and drives the camera and boss animators with it, and Pimm's
 * animator for types other than NONE and FRANTIC. The handler is subscribed in OnEnter and removed
 * in OnExit.
 */
using Ellerel.CustomCamera;
using UnityEngine;

namespace Character.State.Boss
{
    public class Boss003Phase03_Idle : BaseStateOfBoss003
    {

        private Boss003BeatUpPhaseCtrl _extCtrl;
        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            //快取一些組件
            _extCtrl = _controller.GetComponent<Boss003BeatUpPhaseCtrl>();

            //重置攻擊動作
            CameraCtrl.Get().Animator.SetTrigger(HashIDs.Reset);

            CameraCtrl.Get().DOFieldOfView(35, 0.3F);
            //取消 Hp 的 UI 顯示
            UIBossHP.Instance.Deactivate();

            // 如果尚未進入兇暴模式的話，檢查是否需要
            if (_extCtrl.IsInFuryMode == false)
            {
                HPCtrl bossHpCtrl = Boss003Ctrl.Get().HpCtrl;
                // Current HP over max HP, compared with the fury gate; this state only ever
                // switches fury on.
                float ratio = bossHpCtrl.NowHP / bossHpCtrl.MaxHP;
                //當血量比例低於兇暴門檻時進入兇暴模式
                if (ratio <= HamsterdamParameter.Instance.UsingParam.ThirdBossFightPhase3Parameter.FuryModeGate)
                {
                    _extCtrl.EnableFuryMode();
                }
            }

            _extCtrl.TryPopNextAttackAnimationEvent += TryPopNextAttackAnimationHandler;
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();
            // Scheduled after OnEnter has cached _extCtrl, which the lambda reads when it fires.
            HamsterdamExtensions.SetDelayCall(this, 1.5F, () => _extCtrl.StartAttacking());
        }

        internal override void OnExit()
        {
            base.OnExit();

            _extCtrl.TryPopNextAttackAnimationEvent -= TryPopNextAttackAnimationHandler;
        }



        private void TryPopNextAttackAnimationHandler()
        {
            // PIMM 還沒按下啟動 QTE 的按鈕，直接離開
            if (UIIAPatterns.Get().HasPatternRunning() == false)
            {
                return;
            }

            // 取出 class TimedInputAttackManager 的攻擊類型
            int attackType = TimedInputAttackManager.Get().PopQueueAttackType();
            // -1 is treated as meaning there is no queued attack type.
            if (attackType == -1)
            {
                return;
            }

            // DoNext is cleared first so a stale DoNext cannot fire alongside the new timed-input
            // attack.
            CameraCtrl.Get().Animator.ResetTrigger(HashIDs.DoNext);
            CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoTimedInputAttack);
            CameraCtrl.Get().Animator.SetInteger(HashIDs.AttackType, attackType);
            // 啟動攻擊動作,"開始"動作
            _controller.Animator.SetInteger(HashIDs.AttackType, attackType);
            _controller.Animator.SetTrigger(HashIDs.DoTimedInputAttack);

            // 如果當前的攻擊類型不是 4個 buttom 全開啟的 QTE，就讓Pimm 播放格擋動作
            if (_extCtrl.LastTIAType == Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.NONE || _extCtrl.LastTIAType == Boss003BeatUpPhaseCtrl.eBoss003Phase03TIA.FRANTIC)
            {

                // For NONE and FRANTIC the boss attacks without Pimm moving into the block-ready
                // pose.
                return;
            }




            // 啟動角色動作,"預備格擋" 動作
            PlayerCtrlPhase4.Instance.AM.SetInteger(HashIDs.AttackType, attackType);
            // Pimm receives the same attackType as the boss and camera, so all three animators
            // play matching variants.
            PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.DoTIAInitial);
        }
    }
}
