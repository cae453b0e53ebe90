/*
 * Final crash stage: it stops horizontal speed, advances the character and scooter animators with
 * DoNext, and keeps the runner invincible. After CrashEndDuration a timer applies CrashReduceSpeed
 * as the running-speed offset and fires DoNext again. Nothing here switches state.
 */
using UnityEngine;

namespace Character.State.Pim.Runner
{
    public class RunnerCrashEnd : BaseRunnerStateOfPim
    {
        public RunnerCrashEnd() : base() { }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();
            _controller.AM.SetTrigger(HashIDs.DoNext);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetTrigger(HashIDs.DoNext);
            }

            _runnerExtCtrl.HSpeeds.AbsSpeed = 0f;
            // OnExit cancels this timer, so it cannot fire after the state has been left some
            // other way.
            this.SetDelayCall(_usingParams.CrashEndDuration, ExitCrashEndState);

			_runnerExtCtrl.EnableInvincible();
        }

        internal override void OnExit()
        {
            base.OnExit();

            _runnerExtCtrl.HSpeeds.AbsSpeed = float.MinValue;
            this.RemoveDelayCall(ExitCrashEndState);
            _runnerExtCtrl.DisableInvincible();
        }

        #region SubMethod
        void ExitCrashEndState()
        {
            // The reduced offset is applied only when the timer completes, so leaving the state
            // before CrashEndDuration skips it.
            _runnerExtCtrl.HSpeeds.DefaultRunningSpeedOffset = _usingParams.CrashReduceSpeed;
            _controller.AM.SetTrigger(HashIDs.DoNext);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetTrigger(HashIDs.DoNext);
            }
        }
        #endregion
    }
}
