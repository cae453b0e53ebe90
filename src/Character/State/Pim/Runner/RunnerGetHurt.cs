/*
 * Runs the runner's hurt state. Entering sets ToGetHit on the character animator and, if present,
 * the scooter animator, then starts the hurt invincibility process. Exiting clears both flags.
 * Each physics step re-checks the floor, and the state moves to RunnerFall only when ground is
 * found far below.
 */
using UnityEngine;
using Lean;
using DG.Tweening;
using Ellerel.Utility.CustomStructure;

namespace Character.State.Pim.Runner
{
    public class RunnerGetHurt : BaseRunnerStateOfPim
    {
        public RunnerGetHurt() : base() { }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();
            _controller.AM.SetBool(HashIDs.ToGetHit, true);
            if (_runnerExtCtrl.ScooterAnimator)
                _runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.ToGetHit, true);
            _runnerExtCtrl.DoHurtInvincibleProcess();
        }

        internal override void OnExit()
        {
            base.OnExit();
            _controller.AM.SetBool(HashIDs.ToGetHit, false);
            if (_runnerExtCtrl.ScooterAnimator)
                _runnerExtCtrl.ScooterAnimator.SetBool(HashIDs.ToGetHit, false);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            CheckFallingProcess();
        }

        private void CheckFallingProcess()
        {
            float checkDistance = 0;
            var collider = CheckFloorDistance(out checkDistance);
            if (collider == null)
            {
                _runnerExtCtrl.RelocateStandPoint();
            }
            else
            {
                // Falls only when the floor is farther than body height plus 5, e.g. height 2
                // needs more than 7. No floor hit, or a nearer floor, just relocates the stand
                // point.
                if (checkDistance > _bodyCollider.height + 5f)
                {
                    SetState(typeof(RunnerFall));
                }
                else
                {
                    _runnerExtCtrl.RelocateStandPoint();
                }
            }
        }
    }
}
