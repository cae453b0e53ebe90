/*
 * Drives the player character's shared combat behaviour as a base state in a state machine.
 * OnEnter looks up the PlayerCtrlPhase4 controller and its CharacterAnimationStateInfo, then
 * subscribes handlers to touch, gamepad, HP and controller events. OnExit removes the same
 * handlers. Taps and gamepad or motion triggers all pass through PreCheckIsAbleToTapAttack before
 * they reach a regular attack, a push-and-counter, or a charge attack. Parry, execution, hit and
 * death events set animator parameters, the camera, enemy lists and UI, and can switch the state
 * machine to another state. OnEnter must run before any handler, because every handler reads
 * _controller.
 */
using UnityEngine;

using Ellerel.Animation.CustomStructure;
using Ellerel.CustomCamera;

namespace Character.State.Pim
{
    /// <summary>
    /// Derived states change its behaviour by overriding the virtual handlers and the
    /// IsAbleToAttack hook.
    /// </summary>
    public class BaseStateOfPim : BaseState
    {
        /// <summary>
        /// Cooldown in seconds between motion-triggered regular attacks. MotionTriggerRegularAttack
        /// loads it into _motionAttackLatency, and Update counts that down.
        /// </summary>
        private static readonly float MOTION_ATTACK_LATENCY = 0.35f;
        //--------------------
        protected bool _isAttackLock;

        protected PlayerCtrlPhase4 _controller;
        protected CharacterAnimationStateInfo _charAnimInfo;

        /// <summary>
        /// Starts at 0 and drops by Time.deltaTime every frame, so it goes negative. Only a value
        /// above 0 blocks, which means the first motion trigger always passes this check.
        /// </summary>
        private float _motionAttackLatency;

        /// <summary>
        /// Set when a charge attack is released in OnPressUp and cleared at the top of the next
        /// Update. Until then, PreCheckIsAbleToTapAttack rejects every input, so the same release
        /// can't also start a regular attack.
        /// </summary>
        private bool _skipDetectingTapForOneFrame;

        /// <summary>
        /// Holds a single enemy whose execution was deferred while an execution was already
        /// running. WaitingDoExecution reads it 0.2 s later, and a second deferral before then
        /// overwrites it.
        /// </summary>
        private EnemyCtrlPhase4 WaitingEnemy;
        //====================

        public BaseStateOfPim() { }

        internal override void OnEnter(BaseStateMachine sm)
        {
            // The lookups below read _stateMachine, so the base call has to come first.
            base.OnEnter(sm);


            _isAttackLock = true;

            _controller = _stateMachine.GetComponent<PlayerCtrlPhase4>();
            if (_controller == null)
            {
                Debug.LogError(_stateMachine.gameObject.name + " doesn't have a PlayerCtrl_Temp component.");
                // Switches to DummyState and returns before any event is subscribed.
                _stateMachine.SetState(new DummyState());
                return;
            }


            // A missing component is only logged here, but DoExecution later calls
            // SetTransitionGoal on _charAnimInfo.
            _charAnimInfo = _controller.AM.GetComponent<CharacterAnimationStateInfo>();
            if (_charAnimInfo == null)
                Debug.LogError(_stateMachine.gameObject.name + " doesn't have a CharacterAnimationStateInfo component.");


            // Each subscription here has a matching removal in OnExit. A handler added here but
            // not removed there would keep firing on a state that has already been left.
            _controller.ParryAEvent += DoParryA;
            Lean.LeanTouch.OnFingerTap += TryDoAttack;
            GamepadController.OnAttack += ControllerTriggerRegularAttack;
            GamepadController.MotionTriggerRegularAttackEvent += MotionTriggerRegularAttack;
            _controller.PimmHPCtrl.HPChangeEvent += DoHPChange;
            _controller.PimmHPCtrl.HPOverEvent += DoPimmDie;
            _controller.ExecutionEvent += DoExecution;
            _controller.TryEnterPimPushAndCounterStateEvent += TryEnterPimPushAndCounterState;
            _controller.TimedInputFailedEvent += TimedInputFailedEventHandler;
        }

        internal override void OnExit()
        {
            base.OnExit();

            // Mirrors the OnEnter subscriptions one for one and uses the same _controller
            // instance.
            _controller.ParryAEvent -= DoParryA;
            Lean.LeanTouch.OnFingerTap -= TryDoAttack;
            GamepadController.OnAttack -= ControllerTriggerRegularAttack;
            GamepadController.MotionTriggerRegularAttackEvent -= MotionTriggerRegularAttack;
            _controller.PimmHPCtrl.HPChangeEvent -= DoHPChange;
            _controller.PimmHPCtrl.HPOverEvent -= DoPimmDie;
            _controller.ExecutionEvent -= DoExecution;
            _controller.TryEnterPimPushAndCounterStateEvent -= TryEnterPimPushAndCounterState;
            _controller.TimedInputFailedEvent -= TimedInputFailedEventHandler;
        }

        public override void Update()
        {
            base.Update();

            // The countdown goes below zero with nothing to clamp it, which is harmless because
            // MotionTriggerRegularAttack only tests for a value greater than 0.
            _motionAttackLatency -= Time.deltaTime;
            // This clears the one-frame block set by a charge-attack release in the previous
            // frame.
            _skipDetectingTapForOneFrame = false;

            //KeyBoard 測試功能-----------------------------------------------
            if (SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION)
            {
                // Test keys: KeypadMinus takes 20 HP, J press and release raise the motion
                // charging start and end events, K raises the charge-attack trigger, and UpArrow
                // reports charging progress of 1.0.
                if (Input.GetKeyDown(KeyCode.KeypadMinus))
                    _controller.PimmHPCtrl.ReduceHP(20, 0);

                if (Input.GetKeyDown(KeyCode.J))
                    GamepadController.OnMotionChargingStartEvent.TryInvoke();

                if (Input.GetKeyUp(KeyCode.J))
                    GamepadController.OnMotionChargingEndEvent.TryInvoke();

                if (Input.GetKeyDown(KeyCode.K))
                    GamepadController.MotionTriggerChargeAttackEvent.TryInvoke();

                if (Input.GetKeyDown(KeyCode.UpArrow))
                    MotionChargeController.Get().MotionChargingProgressEvent.TryInvoke(1.0f);
            }
            //----------------------------------------------------------------
        }

        //=========================================================
        //被打傷廣播
        protected virtual void DoGetHit(EnemyCtrlPhase4 enemy, ePimmGetHitType eGitHitType)
        {
            // Getting hit cancels any execution that is in progress before the hit animation
            // parameters are set.
            _controller.ResetExecutionProcess();

            AudioManager.Get().PlayRndHitSound();

            // GetHitType picks the hit variant, and ToGetHit starts it. ResetAllTrigger later puts
            // GetHitType back to 0.
            _controller.AM.SetInteger(HashIDs.GetHitType, (int)eGitHitType);
            _controller.AM.SetBool(HashIDs.ToGetHit, true);

            // Under the DRUNK debuff the camera hit animation is skipped, but the character still
            // plays its hit animation.
            if (!PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.DRUNK))
            {
                CameraCtrl.Get().SetAnimationCamera(0.0f);
                CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoPimGetHit);
                CameraCtrl.Get().Animator.SetInteger(HashIDs.GenericType, (int)eGitHitType);
            }

            MaterialEffects mes = _controller.AM.GetComponent<MaterialEffects>();
            // Plays the hurt material effect only when the MaterialEffects component holds one
            // under that key.
            MaterialEffect me_hurt = mes.GetMaterialEffect(HamsterdamDefine.ME_HURT);
            if (me_hurt != null) me_hurt.PlaySimpleForward();

            // Tutorial Code WHY! @_@
            if (StageDataMgr.Instance.NowStageID == "StageT001")
            {
                // In that tutorial stage, a hit taken while input is locked completes the intro
                // after 0.5 s.
                if (TutorialMgr.Instance.LockInput)
                    this.SetDelayCall(0.5f, TutorialMgr.Instance.IntroComplete);
            }
        }

        //血量改變廣播
        protected virtual void DoHPChange(float HPChangeValue)
        {
            // The meter is given the current HP, not the change. Only a negative change shows the
            // hit portrait: -20 shows it, +10 does not.
            UILifeMeter.Instance.SetPimmHP(_controller.PimmHPCtrl.NowHP);
            if (HPChangeValue < 0)
                UILifeMeter.Instance.ShowGetHitPortrait();
        }

        //死亡廣播
        protected virtual void DoPimmDie()
        {
            // In these tutorial states, death is caught and the method returns early, so the
            // game-over steps below never run.
            if (NewTutorialMgr.Instance.CurrentState == eTutorialState.COUNTER)
            {
                UITutorial.Instance.TutorialMsg(string.Empty);
                UITutorial.Instance.PauseBtnMsg("Enemies don’t just stand \naround, they will attack. \nTap on an enem's head\nto counter their attack.");
                return;
            }
            else if (NewTutorialMgr.Instance.CurrentState == eTutorialState.BUILD_COMBO)
            {
                UITutorial.Instance.TutorialMsg(string.Empty);
                UITutorial.Instance.PauseBtnMsg("With the item equipped, Pimm\ncan chain his attacks to\nunleash deadly combinations\nand abilities. Reach a chain of\nx8 attacks!");
                return;
            }
            else if (NewTutorialMgr.Instance.CurrentState == eTutorialState.COUNTER_AND_ATK)
            {
                PrototypePhase4Manager.Instance.ClearEnemy();
                NewTutorialMgr.Instance.DoTutorial(eTutorialState.RUNNER_TEMP);
                UITutorial.Instance.TutorialMsg(string.Empty);
                UITutorial.Instance.PauseBtnMsg("The more enemies you kill, the\nmore citizens you can save.");
                return;
            }

            else if (NewTutorialMgr.Instance.CurrentState == eTutorialState.EXECUTION
                || NewTutorialMgr.Instance.CurrentState == eTutorialState.SUPER_COUNTER_MED || NewTutorialMgr.Instance.CurrentState == eTutorialState.SUPER_COUNTER_SML || NewTutorialMgr.Instance.CurrentState == eTutorialState.SUPER_COUNTER_LRG)
            {
                // In the execution and super-counter tutorial states, HP and the life meter are
                // refilled so the step can be retried.
                PlayerCtrlPhase4.Instance.PimmHPCtrl.InitHP();
                UILifeMeter.Instance.Init();
                UITutorial.Instance.TutorialMsg(string.Empty);
                UITutorial.Instance.PauseBtnMsg("Let's try again!");
                return;
            }

            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.PROTOTYPE_PHASE_4)
            {
                // The current music intensity is rounded and then raised on death. For example,
                // 0.8 rounds to 1 and is set to 3, 1.7 rounds to 2 and is set to 4, and 3 or more
                // stays as it is.
                int intensityParam = (int)Mathf.Round(FMODAudioManager.Get().GetParameterOnMainCoreFightMusic("Intensity"));
                if (intensityParam <= 1)
                {
                    FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("Intensity", 3);
                }
                else if (intensityParam == 2)
                {
                    FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("Intensity", 4);
                }
            }
            // Widens the view by 15 degrees from the main camera's current field of view.
            CurvedWorld_Assistant.SetEagleEyeFOV(Camera.main.fieldOfView + 15f);

            // IsGameEnd is also checked in PreCheckIsAbleToTapAttack, so from here on every tap or
            // trigger attack is refused.
            PrototypePhase4Manager.Instance.IsGameEnd = true;
            PrototypePhase4Manager.Instance.CallGameEndEvent();

            PlayerCtrlPhase4.Instance.StopPlayerIdleTimer();
            SetTrigger("DoBeKO");
            // The enemy in position A is sent to idle so it stops attacking the knocked-out
            // character.
            if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null)
                PrototypePhase4Manager.Instance.CurrentEnemyInA.AM.SetTrigger(HashIDs.DoIdle);
            PrototypePhase4Manager.Instance.StopWaitingNextEnemyAttack();
        }

        protected void SetTrigger(string name)
        {
            // Pending parry, kick, attack and hit parameters are cleared first, so a trigger
            // queued earlier can't fire after the new one.
            ResetAllTrigger();
            _controller.AM.SetTrigger(name);
        }

        protected void SetBool(int id, bool BoolParam)
        {
            _controller.AM.SetBool(id, BoolParam);
        }

        protected void ResetAllTrigger()
        {
            // Resets two triggers, sets two bools to false and sets GetHitType to 0. Any other
            // animator parameter is left alone.
            _controller.AM.ResetTrigger(HashIDs.DoParry);
            _controller.AM.ResetTrigger("DoKickProjectile");
            _controller.AM.SetBool(HashIDs.ToBreakAtk, false);
            _controller.AM.SetBool(HashIDs.ToRegularAttack, false);
            _controller.AM.SetInteger(HashIDs.GetHitType, 0);
        }

        //面向目標
        protected virtual void DoFaceTarget(GameObject target)
        {
            // Nothing happens if the character has no TargetFacing child or the target is null.
            TargetFacing aTarFace = _stateMachine.GetComponentInChildren<TargetFacing>();

            if (aTarFace != null && target != null)
                aTarFace.SetTarget(target.transform);
        }

        protected virtual void DoFaceTargetInstantly(Transform target)
        {
            TargetFacing aTarFace = _stateMachine.GetComponentInChildren<TargetFacing>();

            if (aTarFace != null && target != null)
            {
                aTarFace.SetTarget(target);
                // Unlike DoFaceTarget, this also calls FaceImmediately once the target is set.
                aTarFace.FaceImmediately();
            }
        }


        //執行廣播
        protected virtual void DoExecution(EnemyCtrlPhase4 enemy, GameObject ExecutionIcon)
        {
            // Returns early when executions are disabled or a special-attack enemy is already set.
            if (!PrototypePhase4Manager.Instance.CanExecution)
                return;

            if (PrototypePhase4Manager.Instance.SpeciakAttackEnemy != null)
                return;


            // When an execution is already playing, this one is retried after 0.2 s through
            // WaitingDoExecution. That retry passes a null icon, so CheckStoredExecutionProcess
            // takes its null branch.
            if (PlayerCtrlPhase4.Instance.IsInState<PimExecution>())
            {
                WaitingEnemy = enemy;
                this.SetDelayCall(0.2f, WaitingDoExecution);
                return;
            }

            
            // With a second execution enabled, CheckStoredExecutionProcess chooses which button to
            // close. Without it, executions are switched off and the main button is closed.
            if (PlayerCtrlPhase4.Instance.Enable2ndExecution)
            {
                CheckStoredExecutionProcess(ExecutionIcon);
            }
            else
            {
                PrototypePhase4Manager.Instance.CanExecution = false;
                UIExecution.Instance.ExecuBtnOpen(false);
            }
            // Windups, chain timeout, telegraph registration and throw buttons are all stopped
            // before the execution animation starts.
            PrototypePhase4Manager.Instance.StopMultiWindup();
            ChainMgrPhase4.Instance.ChainTimeOutDisable();
            UITelegraph.DisableRegister();
            UIThrowBtn.Instance.CloseAllBtn();


            //進處決動畫瞬間，其他畫面上的敵人要瞬間初始化待機
            //= 進processor的大特徵就是姿態都「固定」，不會再有大姿態動畫行為
            for (int i = 0; i < PrototypePhase4Manager.Instance.LstEnemySet.Count; i++)
            {
                // Every enemy is removed from the telegraph and has its attack and parry flags and
                // collider buttons cleared. Only living enemies other than the target are also
                // sent to idle and snapped to their local origin.
                EnemyCtrlPhase4 aEnemy = PrototypePhase4Manager.Instance.LstEnemySet[i];

                UITelegraph.UnRegister(aEnemy);

                if (aEnemy.EnemyHPCtrl.NowHP > 0 && aEnemy != enemy)
                {
                    aEnemy.ToIdle();
                    aEnemy.transform.localPosition = Vector3.zero;
                    aEnemy.AM.gameObject.transform.localPosition = Vector3.zero;
                }
                aEnemy.IsInAttackAct = false;
                aEnemy.IsPimmParryMe = false;
                aEnemy.DeactivateColliderButtons();
            }

            //幫SmontanharaA 的反撃之後的execution
            enemy.IsInAttackAct = true;
            PrototypePhase4Manager.Instance.ClearCurrentTargetEnemy();
            PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(enemy);


            enemy.DisableFartherEffect(0.3f);
            PrototypePhase4Manager.Instance.StopWaitingNextEnemyAttack();

            PrototypePhase4Manager.Instance.LstEnemyToExcu.Clear();
            // The execution list is rebuilt so that it holds only this enemy.
            PrototypePhase4Manager.Instance.LstEnemyToExcu.Add(enemy);

            CharacterAnimationStateInfo enemyAnimInfo = enemy.AM.GetComponent<CharacterAnimationStateInfo>();

            Transform playerGoal;
            // An enemy at the inner locator is executed at PLAYER_LOCATOR and moved to POSITION_A.
            // Any other enemy is executed at its own origin transform, and both sides use that
            // transform as their goal.
            if (enemy.NowLocatorState == eEnemyLocatorStatePh4.Inner)
            {
                playerGoal = LocatorManager.Get().GetLocator(eLocatorType.PLAYER_LOCATOR);
                _controller.AM.SetBool(HashIDs.IsExecutionInner, true);
                enemyAnimInfo.SetTransitionGoal(LocatorManager.Get().GetLocator(eLocatorType.POSITION_A));
                
                //InnerAttack 被處決的時候還是blocking，結果再也沒有自動醒來過
                //做個雙重保護(swerve 也一起做)
                if (enemy.AM.GetBool(HashIDs.ToBlockingState))
                {
                    // Clears the blocking state on an inner enemy that is executed while still
                    // blocking.
                    enemy.AM.SetBool(HashIDs.ToBlockingState, false);
                    enemy.AM.SetBool(HashIDs.IsInBlockingEnter, false);
                }
                //InnerAttack 被處決的時候還是blocking，結果再也沒有自動醒來過
                //做個雙重保護(swerve 也一起做)
                // 請勿輕易修改此段程式碼，有恐怖的連帶性
            }
            else
            {
                playerGoal = enemy.OriginTransform;
                _controller.AM.SetBool(HashIDs.IsExecutionInner, false);
                enemyAnimInfo.SetTransitionGoal(enemy.OriginTransform);
            }

            _charAnimInfo.SetTransitionGoal(playerGoal);
            // The root and the "PlayerGraphics" child are reset to local zero so the transition
            // starts from the goal locator. The code needs a child with that exact name, because
            // Transform.Find returns null otherwise.
            _controller.gameObject.transform.localPosition = Vector3.zero;
            _controller.gameObject.transform.localRotation = Quaternion.identity;
            _controller.gameObject.transform.Find("PlayerGraphics").gameObject.transform.localPosition = Vector3.zero;
            _controller.gameObject.transform.Find("PlayerGraphics").gameObject.transform.localRotation = Quaternion.identity;
            _controller.FaceTarget(enemy.OriginTransform.gameObject);
            _controller.AM.SetInteger(HashIDs.EnemyType, (int)enemy.EnemyType);
            _controller.AM.SetBool(HashIDs.ToExecu, true);
            // Sets the animator's enemy type and ToExecu before entering the execution state.
            _controller.EnterPimExecution();

            SetExecutionCamera(enemy);

            // The execution has begun, so the wait for a perfect timed input is cleared and the
            // attack bonus points are reset.
            PlayerCtrlPhase4.Instance.WaitingForExecutionByPerfectTIA = false;
            ChainMgrPhase4.Instance.ResetAttackBonusPoint();
        }

        //parry 廣播
        protected void DoParryA(EnemyCtrlPhase4 enemy)
        {
            // A parry is ignored while the last-hit slow motion is playing.
            if (_controller.IsDoingLastHitSlowMotion)
                return;

            DoFaceTarget(PrototypePhase4Manager.Instance.AttackPositionA.gameObject);
            UITelegraph.UnRegister();

            _controller.AM.SetInteger(HashIDs.EnemyType, (int)enemy.EnemyType);

            //check type
            string ParryType = string.Empty;
            // Maps the enemy size to an animator state name. Any size not listed falls back to the
            // small parry.
            switch (enemy.EnemyType)
            {
                case eEnemyType.SMALL:
                    ParryType = "ParrySml";
                    break;
                case eEnemyType.MEDIUM:
                    ParryType = "ParryMed";
                    break;
                case eEnemyType.LARGE:
                    ParryType = "ParryLrg";
                    break;

                default:
                    ParryType = "ParrySml";
                    break;
            }

            // Play jumps straight to the named state on layer 0 and does not wait for a
            // transition.
            _controller.AM.Play(ParryType, 0);

            enemy.IsPimmParryMe = true;
            // The enemy is marked as parried and held with Resume set to false before it runs its
            // parried reaction.
            enemy.AM.SetBool(HashIDs.Resume, false);
            enemy.DoBeParried();
            UITelegraph.DisableRegister();
            //進parry   
            _controller.CharacterStateMachine.SetState(typeof(PimParryA));

            //AttackBonusSystem
            if (HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.ParryEnemyResetPoints)
            {
                ChainMgrPhase4.Instance.ResetAttackBonusPoint();
            }
        }

        //=========================================================
        //手柄按鈕廣播
        private void MotionTriggerRegularAttack()
        {
            // Example: triggers at 0, 0.2 and 0.4 s. The first passes and sets 0.35. The second
            // finds 0.15 left and is dropped without resetting the timer. The third finds -0.05
            // and passes.
            if (_motionAttackLatency > 0.0f)
                return;

            _motionAttackLatency = MOTION_ATTACK_LATENCY;
            TryDoAttack(null);
        }

        //手柄按鈕廣播
        private void ControllerTriggerRegularAttack()
        {
            // Gamepad attacks have no cooldown. The null finger skips the GUI and goodie-bag
            // checks but adds the UIIAPatterns check.
            TryDoAttack(null);
        }

        //點擊廣播
        protected virtual void TryDoAttack(Lean.LeanFinger finger)
        {
            if (!PreCheckIsAbleToTapAttack(finger))
                return;

            // The enemy currently in position A, which may be null.
            EnemyCtrlPhase4 endemy = PrototypePhase4Manager.Instance.CurrentEnemyInA;

            // For Patch ATTACK HIT SOUND Pimm上半身Layer控制邏輯
            if (endemy != null)
            {
                // The additive upper-body layer is fully on against small enemies and off against
                // any other size. With no enemy in A, the weight is left unchanged.
                int aPimmAdditiveLayerIndex = _controller.AM.GetLayerIndex("Pim Additive Sync");
                if(endemy.EnemyType == eEnemyType.SMALL)
                    _controller.AM.SetLayerWeight(aPimmAdditiveLayerIndex, 1.0f);
                else
                    _controller.AM.SetLayerWeight(aPimmAdditiveLayerIndex, 0.0f);
            }

            //處理再A位置慧的情形
            if (endemy != null && endemy.IsAbleToPushCounterInA && endemy.IsInState<Enemy.InnerIdle>())
            {
                // Against an enemy in InnerIdle that can be push-countered in A, the tap becomes a
                // push-and-counter instead of a regular attack.
                SetState(typeof(PimPushAndCounterInA));

                _controller.AM.SetTrigger(HashIDs.DoPushAndCounterInA);

                // Resume is set from the enemy's state at this point, after the state switch.
                if (!endemy.IsInState<Enemy.InnerIdle>())
                    _controller.AM.SetBool("Resume", true);
                else
                    _controller.AM.SetBool("Resume", false);

                return;
            }

            _controller.DoRegularAttack();
        }

        void WaitingDoExecution()
        {
            // The deferred retry passes a null icon into DoExecution.
            DoExecution(WaitingEnemy, null);
        }

        protected virtual void TimedInputFailedEventHandler()
        {
            // With no current target, nothing happens. Otherwise the player's queued TIA attack is
            // cancelled and the target is told to resume and attack.
            EnemyCtrlPhase4 enemy = PrototypePhase4Manager.Instance.CurrentTargetEnemy;
            if (enemy == null)
                return;

            _controller.AM.ResetTrigger(HashIDs.DoTIAAttack);
            enemy.AM.SetBool(HashIDs.Resume, true);
            enemy.AM.SetBool(HashIDs.ToRegularAttack, true);
        }

        void CheckStoredExecutionProcess(GameObject ExecutionIcon)
        {
            // Clicking the second button closes only that button, so executions stay enabled.
            if (ExecutionIcon == UIExecution.Instance.btn_Execu_2nd)
            {
                UIExecution.Instance.ExecuBtn2ndOpen(false);
            }
            else if (ExecutionIcon == UIExecution.Instance.btn_Execu && UIExecution.Instance.HaveStoredExecution)
            {
                // The main button, or a null icon, closes the main button without clearing
                // CanExecution, but only while a stored execution exists. The main button without
                // a stored one falls through to the last branch.
                UIExecution.Instance.ExecuBtnOpen(false);
            }
            //特別狀況：奇怪的FAST PUSH 收集了Execution點數再放開SWERVE，會讓2ND_EXECUTION無法存起來，有BUG。這邊做鎖。
            else if (ExecutionIcon == null)
            {
                if (UIExecution.Instance.HaveStoredExecution)
                {
                    UIExecution.Instance.ExecuBtnOpen(false);
                }
            }
            else
            {
                // Any other icon, including the main button with nothing stored, switches
                // executions off.
                PrototypePhase4Manager.Instance.CanExecution = false;
                UIExecution.Instance.ExecuBtnOpen(false);
            }
        }

        private void SetExecutionCamera(EnemyCtrlPhase4 enemy)
        {
            // Without a camera Animator, none of the camera setup below runs.
            if (CameraCtrl.Get().Animator == null)
                return;

            CameraCtrl.Get().Animator.SetInteger("EnemyType", (int)enemy.EnemyType);
            // The inner locator and the three B locators each get their own ToExecutionLocator
            // value. An origin that matches none of them leaves the parameter as it is.
            if (enemy.NowLocatorState == eEnemyLocatorStatePh4.Inner)
            {
                CameraCtrl.Get().Animator.SetInteger("ToExecutionLocator", 1);
            }
            else if (enemy.OriginTransform == LocatorManager.Get().GetLocator(eLocatorType.B_1))
            {
                CameraCtrl.Get().Animator.SetInteger("ToExecutionLocator", 1000);
            }
            else if (enemy.OriginTransform == LocatorManager.Get().GetLocator(eLocatorType.B_2))
            {
                CameraCtrl.Get().Animator.SetInteger("ToExecutionLocator", 1100);
            }
            else if (enemy.OriginTransform == LocatorManager.Get().GetLocator(eLocatorType.B_3))
            {
                CameraCtrl.Get().Animator.SetInteger("ToExecutionLocator", 1200);
            }
            // The integers above are set before ResetAllAnimatorParameter runs, and the
            // DoExecution trigger is fired last.
            CameraCtrl.Get().SetAnimationCamera(0.1f);
            CameraCtrl.Get().ResetAllAnimatorParameter();
            CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoExecution);
        }

        void TryEnterPimPushAndCounterState(EnemyCtrlPhase4 enemy)
        {
            UITelegraph.UnRegister();
            // A new PimPushAndCounter is created only when the character isn't already in that
            // state, so repeated events don't restart it.
            if (!_controller.IsInState<PimPushAndCounter>())
                _controller.CharacterStateMachine.SetState(new PimPushAndCounter());
        }

        //============================================
        protected virtual void OnPressStart(Lean.LeanFinger finger) //充能開始
        {
            // Charging by touch only works when TestBlockingState is on.
            if (!SceneMenuMgr.Instance.TestBlockingState)
                return;

            if (TutorialMgr.Instance.LockPimmCharging)
                return;

            if (!PreCheckIsAbleToTapAttack(finger))
                return;

            // Starts a charge by setting the flag and resetting the timer that OnPressUp later
            // compares against the full threshold.
            PlayerCtrlPhase4.Instance.IsCharging = true;
            PlayerCtrlPhase4.Instance.ChargeTimer = 0;
        }

        protected virtual void OnPressUp(Lean.LeanFinger finger) //充能解開
        {
            // This may run without a live controller, so it returns early in that case.
            if (_controller == null || _controller.gameObject == null)
                return;

            if (TutorialMgr.Instance.LockPimmCharging)
                return;

            if (UILetterBox.Instance.IsLetterboxing)
                return;

            // The charging particle is turned off before the TestBlockingState check, so it goes
            // off even when charging by touch is disabled.
            PlayerCtrlPhase4.Instance.DisableChargingParticle();

            if (!SceneMenuMgr.Instance.TestBlockingState)
                return;

            // A release that fails the pre-check cancels the charge and clears both charging
            // bools.
            if (!PreCheckIsAbleToTapAttack(finger))
            {
                PlayerCtrlPhase4.Instance.IsCharging = false;
                PlayerCtrlPhase4.Instance.ChargeTimer  = 0;
                _controller.AM.SetBool(HashIDs.ToCharging, false);
                _controller.AM.SetBool(HashIDs.ToFullCharged, false);
                return;
            }

            if (!PlayerCtrlPhase4.Instance.IsCharging)
                return;

            // A release before the full-charge threshold counts as a short press: the charge is
            // cancelled and no attack fires.
            if (PlayerCtrlPhase4.Instance.ChargeTimer < HamsterdamParameter.Instance.UsingParam.PimmChargeAtkThreshold_Full)
            {
                PlayerCtrlPhase4.Instance.IsCharging = false;
                PlayerCtrlPhase4.Instance.ChargeTimer = 0.0f;
                _controller.AM.SetBool(HashIDs.ToCharging, false);
                _controller.AM.SetBool(HashIDs.ToFullCharged, false);
                return;
            }

            _controller.AM.SetBool(HashIDs.ToChargeAttack, true);
            // Blocks input until the next Update, so this release can't also count as a tap
            // attack.
            _skipDetectingTapForOneFrame = true;            
            PlayerCtrlPhase4.Instance.IsCharging = false;
            PlayerCtrlPhase4.Instance.ChargeTimer = 0.0f;
            ChainMgrPhase4.Instance.AddAttackBonusPoint(eAttackPointType.CHARGED_ATK);

            if (PlayerCtrlPhase4.Instance.CheckIsTheLastHit(eExecutionPointType.CHARGE_ATK))
            {
                // On a charged last hit, the first enemy in LstEnemySet goes to idle, player HP is
                // locked, and the zoom and slow motion start.
                EnemyCtrlPhase4 enemy = PrototypePhase4Manager.Instance.LstEnemySet[0];
                enemy.ToIdle();
                _controller.PimmHPCtrl.Lock();
                PlayerCtrlPhase4.Instance.DynamicZoomIn(null);
                PlayerCtrlPhase4.Instance.LastHitSlowMotion();
            }
        }

        protected virtual void MotionChargingStartHandler()  //充能開始
        {
            if (!SceneMenuMgr.Instance.TestBlockingState)
                return;

            if (TutorialMgr.Instance.LockPimmCharging)
                return;

            if (!PreCheckIsAbleToTapAttack(null))
                return;

            // Starts the charging animation and clears any ToChargeAttack left from an earlier
            // charge.
            _controller.AM.SetTrigger(HashIDs.ChargingTrigger);
            _controller.AM.SetBool(HashIDs.ToCharging, true);
            _controller.AM.SetBool(HashIDs.ToChargeAttack, false);
            _controller.ActiveStartChargingEffect();

            //double checking for some unintentional triggering
            MotionChargeController.Get().EnableDetecting();
        }

        protected virtual void MotionChargingEndHandler()  //充能解開
        {
            // Releasing the charge runs without guards and always clears the charging flag and
            // bool.
            PlayerCtrlPhase4.Instance.IsCharging = false;
            _controller.AM.SetBool(HashIDs.ToCharging, false);

            // 回到idle才取消，和pimm_base_layer做同步
            if (!_controller.IsInAnimationState(eAnimationStateHashType.PIM_CHARGE_ATTACK) && !_controller.IsNextInAnimationState(eAnimationStateHashType.PIM_CHARGE_ATTACK))
                _controller.AM.SetBool(HashIDs.ToFullCharged, false);

            _controller.DisableChargingParticle();

            //double checking for some unintentional triggering
            MotionChargeController.Get().DisableDetecting();
        }

        protected virtual void MotionTriggerChargeAttack()  //充能解開
        {
            if (!SceneMenuMgr.Instance.TestBlockingState)
                return;

            if (TutorialMgr.Instance.LockPimmCharging)
                return;

            // The flag is forced on so that OnPressUp runs its release path with a null finger,
            // and the ChargeTimer threshold check still applies.
            PlayerCtrlPhase4.Instance.IsCharging = true;
            OnPressUp(null);
            TryDoAttackInChargingEndCase();
            MotionChargeController.Get().DisableDetecting();
        }

        protected virtual void MotionChargingProgressHandler(float progress)
        {
            if (!SceneMenuMgr.Instance.TestBlockingState)
                return;

            if (TutorialMgr.Instance.LockPimmCharging)
                return;

            // Only progress of at least 0.99 counts: 1.0 marks a full charge, and 0.985 does
            // nothing.
            if (progress >= 0.99f)
            {
                PlayerCtrlPhase4.Instance.IsCharging = true;
                // Sets the timer to 100 so that the next OnPressUp compares 100 against
                // PimmChargeAtkThreshold_Full.
                _controller.ChargeTimer = 100;
                _controller.ChargingEffect_Full.SetActive(true);
                _controller.ChargingEffect_Charging.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
                _controller.AM.SetBool(HashIDs.ToFullCharged, true);
            }
        }

        //models behavior//
        private void TryDoAttackInChargingEndCase()
        {
            if (_controller == null || _controller.gameObject == null)
                return;

            // Starts a regular attack only when TestBlockingState is off.
            if (SceneMenuMgr.Instance.TestBlockingState == false)
            {
                TryDoAttack(null);
            }
        }

        protected bool PreCheckIsAbleToTapAttack(Lean.LeanFinger finger)
        {
            // The checks run in order, and the first one that fails refuses the attack.
            if (_skipDetectingTapForOneFrame)
                return false;

            // A null finger means the attack came from the gamepad or motion path, which is
            // refused while a UIIAPatterns pattern is running. A real finger is refused when it is
            // over the GUI.
            if (finger == null && UIIAPatterns.Get().HasPatternRunning())
                return false;

            if (finger != null && finger.IsOverGui)
                return false;

            if (_controller.IsRegularAttackLocked())
                return false;

            if (_controller.IsInState<PimExecution>())
                return false;

            if (UILetterBox.Instance.IsLetterboxing)
                return false;

            if (TutorialMgr.Instance.LockInput)
                return false;

            if (UITutorial.Instance.grp_Msg.activeSelf)
                return false;

            if (UITutorial.Instance.pic_FingerDragIcon.activeSelf)
                return false;

            if (PrototypePhase4Manager.Instance.IsGameEnd)
                return false;

            if (IsTapOnGoodieBag(finger))
                return false;

            if (_controller.HasDebuff(eDebuffType.DRUNK))
                return false;

            // A regular attack still flagged in the animator blocks another one from being queued.
            if (_controller.AM.GetBool(HashIDs.ToRegularAttack))
                return false;
            if (_controller.IsDoingLastHitSlowMotion)
                return false;

            // Refused when exactly one enemy is left, no further IDs are queued, and that enemy
            // has 0 HP.
            if (PrototypePhase4Manager.Instance.LstEnemySet.Count == 1 && PrototypePhase4Manager.Instance.LstEnemyID.Count == 0 && PrototypePhase4Manager.Instance.LstEnemySet[0].EnemyHPCtrl.NowHP == 0)
                return false;
            
            // The last check is the derived-state hook.
            if (!IsAbleToAttack())
                return false;

            return true;
        }

        protected virtual bool IsAbleToAttack()
        {
            // Derived states override this hook to forbid attacks. By default it allows them.
            return true;
        }

        private bool IsTapOnGoodieBag(Lean.LeanFinger finger)
        {
            // Gamepad and motion input has no finger, so it can never be on a goodie bag.
            if (finger == null)
                return false;

            Ray ray = finger.GetRay();

            int layer = LayerMask.NameToLayer("TouchDetector");
            // Builds a layer mask containing only the TouchDetector layer.
            int value = 1 << layer;
            RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity, value);

            if (hits.Length == 0)
                return false;

            // Checks every hit along the ray, not only the nearest, and returns true for the first
            // collider that has a GoodieBagV2Ctrl on itself or a parent.
            foreach (RaycastHit hit in hits)
            {
                if (hit.collider.GetComponentInParent<GoodieBagV2Ctrl>() != null)
                    return true;
            }

            return false;
        }
    }
}
