/*
 * Runs the boss's dizzy beat-up window in phase three. On entry it shows the boss HP bar and dizzy
 * visuals, resets Pimm's chain bonus and schedules ReleaseBeatUpState after a fury or regular
 * latency. While the state is active, ReduceHPHandler routes incoming damage. When a hit crosses
 * into fury or last-crush range, it pins HP to that mode's gate and ends the window early. The
 * pending release timer is cancelled on exit, on an early release and when Pimm's execution event
 * fires. OnExit reverses the visuals and removes the execution handler that OnEnter added.
 */
using Ellerel.CustomCamera;
using UnityEngine;


namespace Character.State.Boss
{
    public class Boss003Phase03_BeatUp : BaseStateOfBoss003
    {
        /// <summary>
        /// 快取本狀態的擴充型 controller，for magic
        /// </summary>
        private Boss003BeatUpPhaseCtrl _extCtrl;

        /// <summary>
        /// 快取 PimmCtrl 的擴充型 component，for magic
        /// </summary>
        private PlayerCtrl3rdBossFightExt _playerExtCtrl;

        /// <summary>
        /// Phase-three tuning, read from HamsterdamParameter on every entry; it supplies the dizzy
        /// revive latencies and the fury and last-crush HP gates.
        /// </summary>
        private Ellerel.Parameter.CustomStructure.ThirdBossFightPhase3Structure _usingParam;


        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
            _usingParam = HamsterdamParameter.Instance.UsingParam.ThirdBossFightPhase3Parameter;
            // 初始化 UI：顯示血條
            UIBossHP.Instance.Activate();

            // 快取一些 component，以及依當前模式設定動畫參數
            _playerExtCtrl = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrl3rdBossFightExt>();
            _extCtrl = _controller.GetComponent<Boss003BeatUpPhaseCtrl>();
            _extCtrl.Animator.SetBool(HashIDs.ToDizzyState, true);
            _extCtrl.ActivateDizzyStar();

            // 設定此狀態的動畫
            _controller.GoHpBar.transform.localPosition = new Vector3(-315.48f, 127.4f, 60);
            _controller.GoHpBar.SetActive(true);
            _extCtrl.SetBlockingIconVisible(false);
            _extCtrl.Animator.SetLayerWeight(Boss003BeatUpPhaseCtrl.ANIMTOR_DIZZY_LAYER, 1);

            // 初始化 Pimm 的 Chain Point 數值
            ChainMgrPhase4.Instance.ResetAttackBonusPoint();

            CameraCtrl.Get().Animator.SetFloat(HashIDs.IdleType, 1003);
            // Uses FuryDizzyReviveLatency when IsInFuryMode is set, otherwise
            // RegularDizzyReviveLatency.
            float releaseCoolDpwn = _extCtrl.IsInFuryMode ? _usingParam.FuryDizzyReviveLatency : _usingParam.RegularDizzyReviveLatency;
            // When this timer fires, ReleaseBeatUpState sets the animator Reset trigger. Every
            // other way out of the window removes the timer first, as OnExit, ReduceHPHandler and
            // the execution handler do.
            HamsterdamExtensions.SetDelayCall(this, releaseCoolDpwn, ReleaseBeatUpState);

            //如果之前已經處決過，代表可處決次數尚未重置，直接開啟處決用動畫參數、執行次數
            if (_extCtrl.HasLastCrush)
            {
                // A previous last crush means execution is still available, so the drag button and
                // KO icon are shown again and the KO resource is filled straight away.
                UIExecution.Instance.EnableDragExecuBtn();
                UIKOResource.Instance.grp_KOIcon.SetActive(true);
                UIKOResource.Instance.MaxResourceValue = 100;
                UIKOResource.Instance.NowResourceValue = 999;
                ChainMgrPhase4.Instance.AddResourceCount(999);      // fake
                UIKOResource.Instance.UpdateResourceValue();
            }

            // Paired with the removal in OnExit; without that removal, a later execution would
            // keep calling into this state object after it has been left.
            _playerExtCtrl.Boss03Ph03ExecutionEvent += Boss03Ph03ExecutionHandler;

        }
        internal override void OnPostEnter()
        {
            base.OnPostEnter();
        }

        internal override void OnExit()
        {
            base.OnExit();
            // Cancels the pending release so it cannot set a Reset trigger after the boss has left
            // this state.
            HamsterdamExtensions.RemoveDelayCall(this, ReleaseBeatUpState);
            #region action 1
            UIBossHP.Instance.Deactivate();
            #endregion

            #region action 2
            UIExecution.Instance.ExecuBtnOpen(false);
            #endregion

            #region action 3
            UIExecution.Instance.DisableDragExecuBtn();

            #endregion

            #region action 4
            UIKOResource.Instance.grp_KOIcon.SetActive(false);

            #endregion
            ChainMgrPhase4.Instance.ResetAttackBonusPoint();
            _extCtrl.Animator.SetBool(HashIDs.ToDizzyState, false);
            _extCtrl.DeactivateDizzyStar();

            _controller.GoHpBar.SetActive(false);
            _extCtrl.Animator.SetLayerWeight(Boss003BeatUpPhaseCtrl.ANIMTOR_DIZZY_LAYER, 0);

            _playerExtCtrl.Boss03Ph03ExecutionEvent -= Boss03Ph03ExecutionHandler;
        }

        /// <summary>
        /// 扣除一點血，此狀態下無視傷害值一律扣除一格血
        /// </summary>
        /// <param name="reduceValue">一次扣幾滴血</param>
        protected override void ReduceHPHandler(float reduceValue)
        {
            // Projected HP after this hit, used only to test the mode gates. For example, NowHP 50
            // and reduceValue 10 give 40, which IsFuryMode and IsSuperFuryMode then judge.
            float hpAfterReducing = _controller.HpCtrl.NowHP - reduceValue;
            // 如果已顯被處決，直接執行扣血
            if (_extCtrl.HasLastCrush)
            {
                // After a last crush there is no gate left to check, so the hit is applied as it
                // is.
                _controller.HpCtrl.ReduceHP(reduceValue, 0);
            }
            else if (_extCtrl.IsFuryMode(hpAfterReducing) && _extCtrl.IsInFuryMode == false)
            {
                // Entering fury: instead of taking the hit, HP is set to the FuryModeGate ratio,
                // the dizzy window ends at once and the crash cutscene plays. This is tested
                // before the last-crush gate, so while fury is inactive, a hit that qualifies for
                // both only triggers this branch.
                _controller.SetHPRatio(_usingParam.FuryModeGate);
                ReleaseBeatUpState();
                DoCrashPerformance();
            }
            else if (_extCtrl.IsSuperFuryMode(hpAfterReducing) && _extCtrl.HasLastCrush == false)
            {
                // Reached only when HasLastCrush is false. HP is pinned to LastCrushModeGate
                // instead of dropping past it, then the window ends with the crash cutscene.
                _controller.SetHPRatio(_usingParam.LastCrushModeGate);
                ReleaseBeatUpState();
                DoCrashPerformance();
            }
            // 以上都不是，就正常扣血
            else
            {
                _controller.HpCtrl.ReduceHP(reduceValue, 0);
            }
        }

        private void DoCrashPerformance()
        {
            // Undoes the Reset trigger that ReleaseBeatUpState has just set, so on the crash path
            // only that call's timer cancellation takes effect.
            _extCtrl.Animator.ResetTrigger(HashIDs.Reset);
            _extCtrl.DeactivateDizzyStar();
            var playerBossFightExt = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrl3rdBossFightExt>();
            playerBossFightExt.DoDizzyLastHitCutscene();
        }

        private void ReleaseBeatUpState()
        {
            // Removing its own delay call lets ReduceHPHandler call this directly before the timer
            // fires without the release running a second time.
            HamsterdamExtensions.RemoveDelayCall(this, ReleaseBeatUpState);
            _extCtrl.Animator.SetTrigger(HashIDs.Reset);       // 進不動畫這個trigger


        }

        private void Boss03Ph03ExecutionHandler()
        {
            // An execution takes over the boss, so the automatic release is cancelled and the drag
            // button and KO icon are hidden.
            HamsterdamExtensions.RemoveDelayCall(this, ReleaseBeatUpState);
            UIExecution.Instance.DisableDragExecuBtn();
            UIKOResource.Instance.grp_KOIcon.SetActive(false);
        }
    }
}
