/*
 * First crash stage. It fires DoCrash on the character and scooter animators, stops horizontal
 * speed, makes the runner invincible, and after CrashStartHoldDuration moves to RunnerCrashInAir.
 * OnExit cancels that timer and ends invincibility, so each crash stage turns invincibility on and
 * off for its own span.
 */
using UnityEngine;

using Ellerel.CustomCamera;
using Character.State.Pim;

namespace Character.State.Pim.Runner
{
    public class RunnerCrashStart : BaseRunnerStateOfPim
    {
        public RunnerCrashStart() : base() { }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();
            _controller.AM.SetTrigger(HashIDs.DoCrash);
            if (_runnerExtCtrl.ScooterAnimator)
            {
                _runnerExtCtrl.ScooterAnimator.SetTrigger(HashIDs.DoCrash);
            }

            // Zero speed holds the runner in place for the hold duration.
            _runnerExtCtrl.HSpeeds.AbsSpeed = 0f;
            this.SetDelayCall(_usingParams.CrashStartHoldDuration, GoToCrashInAirState);
            
			_runnerExtCtrl.EnableInvincible();
        }

        internal override void OnExit()
        {
            base.OnExit();

            _runnerExtCtrl.HSpeeds.AbsSpeed = float.MinValue;
            this.RemoveDelayCall(GoToCrashInAirState);

			_runnerExtCtrl.DisableInvincible();
        }

        #region SubMethod

        void GoToCrashInAirState()
        {
            SetState(typeof(RunnerCrashInAir));
        }

        #endregion
    }
}
