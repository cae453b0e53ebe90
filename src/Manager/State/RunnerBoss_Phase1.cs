/*
 * A state that sets up the first phase of a runner boss fight and runs a countdown. OnEnter starts
 * the timer, camera, curved-world parameters, music and boss HP UI. It also caches the player's
 * runner controller and the RunnerBoss enemy, then starts the countdown. Every tick adds to the
 * recorded time spent and lowers the time left. At zero the tick stops itself, sets CallFinalChunk
 * and shows the enemy. OnExit clears the animator flags, hides the enemy, unsubscribes from the
 * restart event and cancels any pending tick, so it depends on the fields that OnEnter set.
 */
using Ellerel.CustomCamera;
using UnityEngine;
using Ellerel.Parameter.CustomStructure;

namespace Manager.State
{
    public class RunnerBoss_Phase1 : BaseState
    {
        /// <summary>
        /// Holds the seconds left in the countdown; it is reset from Phase1_TimeToBridge on every
        /// DoCountDownProcess call and never goes below zero.
        /// </summary>
        private float _amountOfTime;

        private EnemyCtrlRunnerExt ECR;
        private PlayerCtrlRunnerExt _playerRunnerExtCtrl;

        public RunnerBoss_Phase1()
        {
        }

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            Timer.SetStartTimer();

            CameraCtrl.Get().SetRunnerBossCamera(0.5f);

            Ellerel.CustomCamera.CameraCtrlRunnerExt.Get().Initial();

            CurvedWorldParam cwParam = EllerelParameter.Instance.UsingParam.CurvedWorldParams.Boss02Phase01;
            CurvedWorld_Assistant.SetParams(cwParam);

            _playerRunnerExtCtrl = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>();

            // Subscribed here and removed in OnExit, so the restart event only re-runs the
            // countdown while this state is active.
            RunnerExtendManager.Get().RunnerBossPhase1_RestartCountDownTimerEvent += DoCountDownProcess;

            // Searches only the direct children of the player's parent for one named RunnerBoss.
            ECR = PlayerCtrlPhase4.Instance.transform.parent.transform.Find("RunnerBoss").gameObject.GetComponent<EnemyCtrlRunnerExt>();

            FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.MainMusicEvent);
            FMODAudioManager.Get().SetMainlyBossMusic(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.MainMusicEvent);
            FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 1.0f);

            FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.BossAmbienceEvent);

            // Starts the first countdown; later restarts arrive through the event subscribed
            // above.
            DoCountDownProcess();
            UIBossHP.Instance.Init(100);
        }

        internal override void OnPostEnter()
        {
            base.OnPostEnter();

            _playerRunnerExtCtrl.Animator.SetBool("IsB2P1orB2P2", true);

            if (_playerRunnerExtCtrl.ScooterAnimator != null)
            {
                _playerRunnerExtCtrl.ScooterAnimator.SetBool("IsB2P1orB2P2", true);
            }
        }

        internal override void OnExit()
        {
            base.OnExit();

            _playerRunnerExtCtrl.Animator.SetBool("IsB2P1orB2P2", false);

            if (_playerRunnerExtCtrl.ScooterAnimator != null)
            {
                _playerRunnerExtCtrl.ScooterAnimator.SetBool("IsB2P1orB2P2", false);
            }

            ECR.gameObject.SetActive(false);

            RunnerExtendManager.Get().RunnerBossPhase1_RestartCountDownTimerEvent -= DoCountDownProcess;

            // Cancels a countdown that is still running if the state exits before it reaches zero.
            this.RemoveDelayCall(UpdateAmountOfTime);
        }

        public void DoCountDownProcess()
        {
            _amountOfTime = EllerelParameter.Instance.UsingParam.Phase1_TimeToBridge;
            // Each UpdateAmountOfTime call subtracts 1, so with Phase1_TimeToBridge = 30 the 30th
            // call reaches 0 and ends the countdown.
            this.SetDelayCall(1.0f, UpdateAmountOfTime, -1, true);
        }

        private void UpdateAmountOfTime()
        {
            RunnerExtendManager.Get().ResultRecord.TimeSpent++;

            // The clamp holds the value at 0 rather than letting it go negative, so the exact
            // equality check below can match; a start of 2.5 goes to 1.5, then 0.5, then clamps to
            // 0.
            _amountOfTime = Mathf.Clamp(_amountOfTime - 1.0f, 0.0f, float.MaxValue);

            if (_amountOfTime == 0)
            {
                // Removed before the end step so that no further ticks follow it.
                this.RemoveDelayCall(UpdateAmountOfTime);
                DoCountDownEndProcess();
            }
        }

        private void DoCountDownEndProcess()
        {
            SceneObjectManager.Get().CallFinalChunk = true;

            // Shows the boss object that OnExit hides again.
            ECR.gameObject.SetActive(true);
        }
    }
}
