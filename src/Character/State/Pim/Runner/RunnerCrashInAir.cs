/*
 * Middle crash stage, reached from RunnerCrashStart's timer. It pins the root camera, sends DoNext
 * to both animators, moves at CrashInAirSpeed while invincible, and after CrashInAirDuration
 * switches to RunnerCrashEnd. Leaving cancels that timer, ends invincibility and tweens the camera
 * back to the runner locator over 0.2 seconds.
 */
using UnityEngine;

using Ellerel.CustomCamera;
using Character.State.Pim;

namespace Character.State.Pim.Runner
{
    public class RunnerCrashInAir : BaseRunnerStateOfPim
    {
        public RunnerCrashInAir() : base() { }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();

            CameraCtrlRunnerExt.Get().SetFixedPositionRootCamera();
            _controller.AM.SetTrigger(HashIDs.DoNext);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetTrigger(HashIDs.DoNext);
            }

            _runnerExtCtrl.HSpeeds.AbsSpeed = _usingParams.CrashInAirSpeed;
            this.SetDelayCall(_usingParams.CrashInAirDuration, GoToCrashEndState);
            
			_runnerExtCtrl.EnableInvincible();
        }

        internal override void OnExit()
        {
            base.OnExit();

            // Removing the pending call stops a late timer from forcing RunnerCrashEnd after
            // another state has taken over.
            this.RemoveDelayCall(GoToCrashEndState);
            _runnerExtCtrl.HSpeeds.AbsSpeed = float.MinValue;
            _runnerExtCtrl.DisableInvincible();

            CameraCtrlRunnerExt.Get().TweenRunnerLocatorCamera(0.2f);
        }

        #region SubMethod

        void GoToCrashEndState()
        {
            SetState(typeof(RunnerCrashEnd));
        }

        #endregion
    }
}
