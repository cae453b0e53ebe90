/*
 * Runs the boss's guarding stance in phase three. OnEnter raises the blocking animator flag and
 * waits two seconds before DoBlockingProcess shows the HP bar and blocking icon, starts a
 * fury-or-regular release timer and begins listening for BlockingBreakEvent. If the guard is
 * broken, the boss switches to Boss003Phase03_BeatUp; if the timer runs out first,
 * ReleaseBlockingState returns it to Boss003Phase03_Idle. OnExit cancels both delay calls and the
 * break subscription, so nothing is left pending whenever the state is left.
 */
using Ellerel.CustomCamera;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Character.State.Boss
{
    public class Boss003Phase03_Blocking : BaseStateOfBoss003
    {
        /// <summary>
        /// 快取本狀態的擴充型 controller，for magic
        /// </summary>
        private Boss003BeatUpPhaseCtrl _extCtrl;

        /// <summary>
        /// Read on entry; supplies the fury and regular blocking revive latencies.
        /// </summary>
        private Ellerel.Parameter.CustomStructure.ThirdBossFightPhase3Structure _usingParam;

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            _usingParam = HamsterdamParameter.Instance.UsingParam.ThirdBossFightPhase3Parameter;
            // 快取一些 component，以及依當前模式設定動畫參數
            _extCtrl = _controller.GetComponent<Boss003BeatUpPhaseCtrl>();
            _extCtrl.Animator.SetBool(HashIDs.ToBlockingState, true);
            CameraCtrl.Get().Animator.SetFloat(HashIDs.IdleType, 1002);
            // Z 暈倒動畫播遇到一個定格動畫後，就會回去播防禦姿勢的第一禎，清除掉 血條、執行暈眩狀態動畫
            HamsterdamExtensions.SetDelayCall(this, 2F, DoBlockingProcess);

        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();
        }

        internal override void OnExit()
        {
            base.OnExit();
            _controller.GoHpBar.SetActive(false);
            _extCtrl.Animator.SetLayerWeight(Boss003BeatUpPhaseCtrl.ANIMTOR_BLOCKING_LAYER, 0);
            // Both removals are needed: leaving before the two-second delay leaves
            // DoBlockingProcess pending, and leaving after it leaves ReleaseBlockingState pending.
            HamsterdamExtensions.RemoveDelayCall(this, DoBlockingProcess);
            HamsterdamExtensions.RemoveDelayCall(this, ReleaseBlockingState);
            // Removing a handler that DoBlockingProcess never added has no effect, so this also
            // works when the state exits during the lead-in.
            _extCtrl.BlockingBreakEvent -= BlockingBreakHandler;
        }

        /// <summary>
        /// 進入狀態後短暫閃過一小段動畫，才進入真正的防禦狀態
        /// </summary>
        private void DoBlockingProcess()
        {
            _controller.GoHpBar.transform.localPosition = new Vector3(-315.48f, 127.4f, 60);
            _controller.GoHpBar.SetActive(true);
            _extCtrl.SetBlockingIconVisible(true);
            _extCtrl.Animator.SetLayerWeight(Boss003BeatUpPhaseCtrl.ANIMTOR_BLOCKING_LAYER, 1);

            // Defaults to the fury latency and switches to the regular one only when fury mode is
            // off.
            var releaseCoolDown = _usingParam.FuryBlockingReviveLatency;

            if (_extCtrl.IsInFuryMode == false)
            {
                releaseCoolDown = _usingParam.RegularBlockingReviveLatency;
            }

            HamsterdamExtensions.SetDelayCall(this, releaseCoolDown, ReleaseBlockingState);
            // Subscribed only here, so a break during the first two seconds after entry is not
            // handled by this state.
            _extCtrl.BlockingBreakEvent += BlockingBreakHandler;
        }

        /// <summary>
        /// 受到 pimm 的 "2100400 achi ha ketu" 攻擊抵銷時前往 beat up 狀態
        /// </summary>
        private void BlockingBreakHandler()
        {
            // The timeout is cancelled first so ReleaseBlockingState cannot later replace the
            // beat-up state with Idle.
            HamsterdamExtensions.RemoveDelayCall(this, ReleaseBlockingState);
            _extCtrl.Animator.SetBool(HashIDs.ToBlockingState, false);     // "防禦勢"動畫參數恢復
            _extCtrl.Animator.SetTrigger(HashIDs.DoNext);                  // 進不動畫這個trigger
            // A broken guard leads straight into the dizzy beat-up window.
            _extCtrl.StateMachine.SetState(new Boss003Phase03_BeatUp());
            CameraCtrl.Get().Animator.SetBool(HashIDs.ToBlockingBroken, true);
        }

        private void ReleaseBlockingState()
        {
            CameraCtrl.Get().Animator.SetFloat(HashIDs.IdleType, 1001);
            _extCtrl.Animator.SetTrigger(HashIDs.Reset);
            _extCtrl.Animator.SetBool(HashIDs.ToBlockingState, false);     // "防禦勢"動畫參數恢復
            // Timeout path: the guard ended without being broken, so the boss returns to the idle
            // state, which schedules the next attack round.
            _extCtrl.StateMachine.SetState(new Boss003Phase03_Idle());

        }
    }
}
