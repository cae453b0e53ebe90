/*
 * The first boss's stunned window, in which the player may strike it. Entry enables player regular
 * attacks, shows the HP bar and dizzy stars, clears planes and bomb throwing, and schedules a
 * timed revive. Damage goes through ReduceHPHandler, which can stop at the fury or super-fury gate
 * and revive early into that mode. At zero HP, HPOverHandler cancels the revive and starts the
 * execution. The player's last-hit animation event then drives the KO, the rewards and the delayed
 * game-end sequence. OnExit undoes the visuals and input changes and restores bomb throwing.
 */
using System;

using UnityEngine;

using Ellerel.CustomCamera;
using Ellerel.Parameter.CustomStructure;

namespace Character.State.Boss
{
    public class Boss001_BeatUp : BaseStateOfBoss001
    {
        private PlayerCtrlBossFightExt _playerCtrlExt;
        private Boss1Structure _usingParam;
        
        // Expected
        private float _expectedHpDeadline = 1f;
        
        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            _usingParam = HamsterdamParameter.Instance.UsingParam.Boss1Parameter;
            
            _controller.IsAbleToRegularWindUp = false;
            // This is the only place that grants regular attacks; every revive path and OnExit set
            // it back to false.
            _controller.IsAbleToBeRegularAttack = true;
            
            // Resume stays false while stunned; the revive methods set it true to let the animator
            // leave the beat-up pose.
            _controller.Animator.SetBool(HashIDs.Resume, false);
            _controller.Animator.SetInteger(HashIDs.GenericType, (int) eBoss001AttackType.BEATUP);
            
            _playerCtrlExt = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlBossFightExt>();
            PlayerCtrlPhase4.Instance.UnlockRegularAttack();
            
            FMODAudioManager.Get().PlayLoopSound("boss.general.stars_dizzy");
            _controller.ActivateDizzyStar();
            _controller.CitizenDoNext();
            
            _controller.UnregisterTimer();
            _controller.GoHpBar.SetActive(true);
            
            BossFightObjects.Get().DeactivateAllEffectPlane();
            BossFightManager.Get().CleanPlaneStatus();
            // Bombs are stopped for the whole stun; OnExit re-enables throwing.
            BossFightManager.Get().StopBoss001ThrowingBomb();

            float hpPercent = _controller.HpCtrl.NowHP / _controller.HpCtrl.MaxHP;
            _expectedHpDeadline = Mathf.Clamp01(hpPercent - 0.33333334f);
            _expectedHpDeadline = (_expectedHpDeadline <= 0.15f) ? 0f : _expectedHpDeadline;

            // If nothing else ends the stun first, ReviveToIdleState runs after
            // ReviveLatencyInBeatUpState.
            this.SetDelayCall(HamsterdamParameter.Instance.UsingParam.Boss1Parameter.ReviveLatencyInBeatUpState, ReviveToIdleState);
            
            // Reset hit count
            _controller.ResetHitByBombProcess();

            // This subscription is what starts the KO sequence once the player's execution
            // animation lands its last hit.
            _playerCtrlExt.LastHitAnimEvent += LastHitAnimHandler;
        }

        internal override void OnExit()
        {
            base.OnExit();

            // Cancels a pending timed revive when the state is left by another path before it
            // fires.
            this.RemoveDelayCall(ReviveToIdleState);
            
            _controller.DeactivateDizzyStar();
            
            _controller.IsAbleToBeRegularAttack = false;
            _controller.GoHpBar.SetActive(false);
            _controller.Animator.SetBool(HashIDs.Resume, false);
            _controller.Animator.SetInteger(HashIDs.GenericType, 0);

            CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoNext);
            
            _playerCtrlExt.LastHitAnimEvent -= LastHitAnimHandler;
            
            // Undoes the DisableThrowBehaviour that a third bomb hit applies in Idle or Attacking.
            BossFightObjects.Get().EnableThrowBehaviour();
            
            FMODAudioManager.Get().StopLoopSound("boss.general.stars_dizzy");
        }

        protected override void ReduceHPHandler(int reduceValue)
        {
            // This is the HP that would remain after the hit, and it is passed to the fury checks
            // below.
            float currentHpPercent = _controller.HpCtrl.NowHP - reduceValue;

            // When IsSuperFuryMode holds for float.MinValue, the damage applies in full and no
            // gate is tested.
            if (_controller.IsSuperFuryMode(float.MinValue))
            {
                _controller.HpCtrl.ReduceHP(reduceValue);
            }
            else if (_controller.IsFuryMode(currentHpPercent) && !_controller.IsInFuryMode)
            {
                _controller.SetHPRatio(_usingParam.FuryModeGate);
                ReviveToIdleStateWithFuryMode();
            }
            else if (_controller.IsSuperFuryMode(currentHpPercent) && !_controller.IsInSuperFuryMode)
            {
                _controller.SetHPRatio(_usingParam.SuperFuryModeGate);
                ReviveToIdleStateWithSuperFuryMode();
            }
            else
            {
                _controller.HpCtrl.ReduceHP(reduceValue);
            }
        }

        /// <summary>
        /// Called by the timed delay. It picks the mode from the boss's current HP through the
        /// controller's checks, and only regular mode also moves the boss music to section 2.
        /// </summary>
        private void ReviveToIdleState()
        {
            this.RemoveDelayCall(ReviveToIdleState);

            // Once the game has ended, no revive happens and the boss stays down.
            if (PrototypePhase4Manager.Instance.IsGameEnd)
            {
                return;
            }
            
            PlayerCtrlBossFightExt playerCtrlExt = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlBossFightExt>();
            playerCtrlExt.EnterBossFightIdle();
            _controller.IsAbleToBeRegularAttack = false;
            _controller.Animator.SetBool(HashIDs.Resume, true);

            if (_controller.IsSuperFuryMode(float.MinValue))
            {
                _controller.EnableSuperFuryMode();
            }
            else if (_controller.IsFuryMode(float.MinValue))
            {
                _controller.EnableFuryMode();
            }
            else
            {
                _controller.EnableRegularMode();
                FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 2f);
            }
        }

        private void ReviveToIdleStateWithFuryMode()
        {
            // Cancels the scheduled timed revive, because this revive happens early and must not
            // be followed by a second one.
            this.RemoveDelayCall(ReviveToIdleState);

            if (PrototypePhase4Manager.Instance.IsGameEnd)
            {
                return;
            }
            PlayerCtrlBossFightExt playerCtrlExt = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlBossFightExt>();
            playerCtrlExt.EnterBossFightIdle();
            _controller.IsAbleToBeRegularAttack = false;
            _controller.Animator.SetBool(HashIDs.Resume, true);
            _controller.EnableFuryMode();
        }

        private void ReviveToIdleStateWithSuperFuryMode()
        {
            this.RemoveDelayCall(ReviveToIdleState);

            if (PrototypePhase4Manager.Instance.IsGameEnd)
            {
                return;
            }
            PlayerCtrlBossFightExt playerCtrlExt = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlBossFightExt>();
            playerCtrlExt.EnterBossFightIdle();
            _controller.IsAbleToBeRegularAttack = false;
            _controller.Animator.SetBool(HashIDs.Resume, true);
            _controller.EnableSuperFuryMode();
        }
        
        /// <summary>
        /// Zero HP ends the stun. The revive is cancelled, Resume is held false, the player
        /// animator gets ToExecu and the camera plays BossLastHit. The player's last-hit event then
        /// reaches LastHitAnimHandler.
        /// </summary>
        protected override void HPOverHandler()
        {
            base.HPOverHandler();
            
            this.RemoveDelayCall(ReviveToIdleState);
            _controller.Animator.SetBool(HashIDs.Resume, false);
            PlayerCtrlPhase4.Instance.AM.SetBool(HashIDs.ToExecu, true);
            CameraCtrl.Get().Animator.SetTrigger("BossLastHit");
        }

        private static Action tp;
        

        /// <summary>
        /// Runs on the player's last-hit animation event. It triggers the boss KO, records
        /// achievements, and spawns a seed explosion at the boss's Head rig. It also schedules
        /// AddSeedsReward with the argument 50.
        /// </summary>
        private void LastHitAnimHandler(AnimationEvent e)
        {
            _controller.Animator.SetTrigger(HashIDs.DoBeKO);
            
            AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE01", 1);
            
            // Create seed explosion
            RigDictionary rigDictionary = _controller.GetComponentInChildren<RigDictionary>();

            PrototypePhase4Manager.Instance.CreateSeedExplosion(rigDictionary.FindRigTransformByName("Head"), Vector3.zero, false);

            this.SetDelayCall(0.02f, AddSeedsReward, 50);
            AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE04", 50);
            
            // Two seconds after the last hit the game is marked ended and the end event is raised.
            // One second later, three seconds in total, the stage-clear UI opens. Prototype
            // progression checks run only when ProgressPrototype is set.
            this.SetDelayCall(2f, () =>
            {
                PrototypePhase4Manager.Instance.IsGameEnd = true;
                PrototypePhase4Manager.Instance.CallGameEndEvent();
                PlayerCtrlPhase4.Instance.StopPlayerIdleTimer();
                _controller.Animator.SetInteger(HashIDs.GenericType, (int) eBoss001AttackType.BEATUP);
                FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 4f);
                this.SetDelayCall(1f, () =>
                {
                    if (SceneMenuMgr.Instance.ProgressPrototype)
                    {
                        PrototypePhase4Manager.Instance.CheckChallengeRewardCitizens();
                        StageDataMgr.Instance.CheckWorldProgression();
                    }
                    
                    UIFighterResult.Instance.StageClearUIOpen();
                    BossFightManager.OnGameClearEvent?.Invoke();
                });
            });
        }

        private void AddSeedsReward()
        {
            // Each call adds one to the collected-seed counter in the UI.
            UICollectedSeed.Get().Plus(1);
        }

        protected override void HPChangedHandler(float HPChangeValue)
        {
            base.HPChangedHandler(HPChangeValue);

            if (_controller.IsDead)
            {
                return;
            }
            
            float hpPercent = _controller.HpCtrl.NowHP / _controller.HpCtrl.MaxHP;
            if (hpPercent <= 0.0)
            {
            }
        }
    }
}
