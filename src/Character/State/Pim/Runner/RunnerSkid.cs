/*
 * Runs a skid as a variant of RunnerIdle, keeping its input, falling and platform handling. After
 * entry it fires DoSkid on the character and, if present, scooter animators, clears any pending
 * DoSkip, and starts the speed skid. TrySkid is emptied so no second skid begins.
 */
using UnityEngine;

namespace Character.State.Pim.Runner
{
    public class RunnerSkid : RunnerIdle
    {
        public RunnerSkid() : base() { }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();

            DoSkid();
        }

        protected override void TrySkid() { }

        internal override void OnExit()
        {
            base.OnExit();
        }

        private void DoSkid()
        {
            _controller.AM.SetTrigger(HashIDs.DoSkid);
            if (_runnerExtCtrl.ScooterAnimator)
                _runnerExtCtrl.ScooterAnimator.SetTrigger(HashIDs.DoSkid);

            _controller.AM.ResetTrigger(HashIDs.DoSkip);
            if (_runnerExtCtrl.ScooterAnimator)
                _runnerExtCtrl.ScooterAnimator.ResetTrigger(HashIDs.DoSkip);

            _runnerExtCtrl.DoSpeedSkid(() =>
            {
                SkidComplete();
            });
        }

        private void SkidComplete()
        {
            // The skid callback may arrive after a transition, so DoSkip fires only if this state
            // is still current.
            if (!_stateMachine.EqualCurrentState(this))
                return;

            _controller.AM.SetTrigger(HashIDs.DoSkip);
            if (_runnerExtCtrl.ScooterAnimator)
                _runnerExtCtrl.ScooterAnimator.SetTrigger(HashIDs.DoSkip);
        }
    }
}
