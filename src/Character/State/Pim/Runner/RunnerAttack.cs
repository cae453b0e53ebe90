/*
 * Handles Pim's tap attack on a runner enemy. After entry it raises ToRegularAttack on Pim's
 * animator and on the scooter animator when present. It then parries the current target enemy and
 * clears the target, so one tap hits that enemy once. Leaving a Platform-tagged collider during
 * the attack switches to RunnerFall.
 */
using UnityEngine;

namespace Character.State.Pim.Runner
{
    public class RunnerAttack : BaseRunnerStateOfPim
    {
        public RunnerAttack()
        {
        }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();
            DoAttackProcess();
        }


        internal override void OnExit()
        {
            base.OnExit();
        }

        private void DoAttackProcess()
        {
			_controller.AM.SetBool(HashIDs.ToRegularAttack, true);

            if(_runnerExtCtrl.ScooterAnimator) {
                _runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.ToRegularAttack, true);
            }

            if(_runnerExtCtrl.ScooterAnimator) {
                _runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.ToRegularAttack, true);
            }

            // With no target, the attack animation still plays but no enemy is parried.
            if (_runnerExtCtrl.CurrentTargetEnemy != null) {
                _runnerExtCtrl.CurrentTargetEnemy.GetParryFromPim();
                _runnerExtCtrl.ClearCurrentTargetEnemy();
            }
        }


        protected override void ExitPlatformProcess(Collider other) {
            if (!other.CompareTag("Platform")) {
                return;
            }

            SetState(typeof(RunnerFall));
        }
    }
}
