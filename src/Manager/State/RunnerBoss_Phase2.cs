/*
 * Runs the second phase of a runner boss fight. On entry it swaps the scene chunk, sets the
 * camera, music and player animation, spawns the boss and three pooled enemy cars, and hooks
 * touch, gamepad and HP-over events. OnExit restores the player animation, unhooks those events
 * and destroys the boss and cars. The player moves among three lanes at local X 20, 0 and -20
 * (index 0, 1, 2), while the boss and the active car move between the same lanes on random timers
 * and aim at the player's lane. Attacks chain through delayed calls: TryCallNextAttack starts
 * BossAttack, and AttackCompleteProcess applies damage, counts the attack and, once enough attacks
 * are done, calls GoNextState to advance from STATUS_1 to STATUS_4 with a small, then medium, then
 * large car. In STATUS_4 a per-second countdown sets CallFinalChunk, after which TryCallNextAttack
 * spins out the car on its fourth call and stops attacking from the fifth.
 */
namespace Manager.State
{
    using System.Collections.Generic;
    using DG.Tweening;
    using Lean;
    using Character.State.Pim.Runner;
    using System;
    using Ellerel.CustomCamera;
    using Ellerel.Parameter.CustomStructure;
    using Ellerel.Utility.CustomStructure;
    using UnityEngine;
    /// <summary>
    /// Fields hold the fight's live state, which the delayed calls, tween callbacks and input
    /// handlers share. OnExit removes the handlers that OnEnter adds, because the input and HP
    /// events would otherwise keep calling into this object after the state ends.
    /// </summary>
    public class RunnerBoss_Phase2 : BaseState
    {
        /// <summary>
        /// Seconds left in the STATUS_4 countdown. DoCountDownProcess sets it, and
        /// UpdateAmountOfTime lowers it by one per tick, never below 0.
        /// </summary>
        float _amountOfTime = 0;
        /// <summary>
        /// Attack interval bounds, reloaded from the parameters in OnEnter and for each status in
        /// GoNextState, so these defaults are replaced before the first attack.
        /// </summary>
        float AtkFrequency_Min = 3;
        float AtkFrequency_Max = 5;
        /// <summary>
        /// Bounds in seconds for the random delay between car lane changes, read by
        /// EnemyCarRdnChangeLane. GoNextState loads the small, medium or large car values as the
        /// status advances.
        /// </summary>
        float EnemyCarChangeLaneFrequency_Min = 0.5f;
        float EnemyCarChangeLaneFrequency_Max = 1f;
        private PlayerCtrlRunnerExt PCR;
        /// <summary>
        /// Controller of the car currently in play. It starts on the small car and is switched to
        /// the medium and large cars in GoNextState. Every car attack, aim and tween acts through
        /// this reference.
        /// </summary>
        Boss002Phase002EnemyCtrl EnemyCarCtrl;
        private GameObject SMLObj;
        private GameObject MEDObj;
        private GameObject LRGObj;
        private GameObject BossObj;
        /// <summary>
        /// Set by EnableChangeLane. Only the drag path checks it, so stick input can change lanes
        /// before it is set.
        /// </summary>
        private bool _enableChangeLane = false;
        /// <summary>
        /// Fight status. GoNextState moves it forward one step at a time from STATUS_1 to STATUS_4,
        /// and most of the attack and aim logic branches on it.
        /// </summary>
        eRunnerPhase2Status CurrentPhase2Status = eRunnerPhase2Status.STATUS_1;
        /// <summary>
        /// Attacks needed to leave each of STATUS_1 to STATUS_3, and attacks finished so far in the
        /// current status. AttackCompleteProcess compares the two, and GoNextState reloads the
        /// target and resets the count.
        /// </summary>
        int TargetAttackCount = 0;
        int AttackCount = 0;
        /// <summary>
        /// True from a finger press until the first swipe it produces, so one drag changes lanes at
        /// most once.
        /// </summary>
        private bool _enableDragInput = false;
        /// <summary>
        /// Drag deltas summed since the finger went down. A swipe is read only after this sum's
        /// length reaches DRAG_INPUT_RANGE.
        /// </summary>
        private Vector2 _accuDragVector = Vector2.zero;
        private Tween _pimmMoveTween;
        private Tween _cameraMoveTween;
        private static float DRAG_INPUT_RANGE = 25f;
        /// <summary>
        /// Calls of TryCallNextAttack made after CallFinalChunk became true. The 4th call spins out
        /// the car, and the 5th and later calls stop the attacks.
        /// </summary>
        int FinalChunkAttackCount = 0;
        /// <summary>
        /// Count of STATUS_4 attacks. Every third one is a combined boss and car attack; the others
        /// are a car attack followed by a delayed boss attack.
        /// </summary>
        int Status_4_AttackTimes = 0;
        /// <summary>
        /// Player lane index: 0 is left at local X 20, 1 is center at X 0, and 2 is right at X -20.
        /// The player starts in the center lane.
        /// </summary>
        int currentLocIndex = 1;
        int _currentLocIndex { get { return currentLocIndex; } set { currentLocIndex = value; } }
        /// <summary>
        /// True from BossAttack until AttackCompleteProcess. While it is set, lane changes in
        /// STATUS_1 do not make the boss re-aim at the player.
        /// </summary>
        bool AttackLock = false;
        /// <summary>
        /// Lane X values that the last boss attack and the last car attack aimed at. The
        /// attack-complete handlers test them against the player's lane to decide whether the
        /// player was hit.
        /// </summary>
        float BossTargetPosX = 0;
        float EnemyCarTargetPosX = 0;
        /// <summary>
        /// Last lane chosen by BossRdnChangeLane. Aiming moves the boss without updating this
        /// value, so the next random move excludes this lane rather than the boss's real position.
        /// </summary>
        float BossCurrentLaneX = 0;
        Tween _bossMoveTween;
        /// <summary>
        /// Last lane chosen by EnemyCarRdnChangeLane. EnemyCarOpen and the aiming methods move the
        /// car without updating this value.
        /// </summary>
        float EnemyCarCurrentLaneX = 0;
        Tween _enemyCarXTween;

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);

            // EnableChangeLane is passed to the camera setup as a callback, and drag lane changes
            // stay off until it runs.
            CameraCtrl.Get().SetRunnerBossCamera(0.5f, EnableChangeLane);

            // 設定 彎曲屬性
            CurvedWorldParam param = HamsterdamParameter.Instance.UsingParam.CurvedWorldParams.Boss02Phase02;
            CurvedWorld_Assistant.SetParams(param);
            CurvedWorld_Assistant.SetPivot(PlayerCtrlPhase4.Instance.transform.Find("FollowingLocaotrs/Position_B2P2/CurveWorldCenter"), 0.5f);

            // Both final-chunk flags start cleared. CallFinalChunk is set again by the STATUS_4
            // countdown, and TryCallNextAttack's end-of-fight logic waits for it.
            SceneObjectManager.Get().CallFinalChunk = false;
            SceneObjectManager.Get().AlreadyFinalChunk = false;

            // 切換地圖
            SceneObjectManager.Get().ReplaceChunk(0, SceneObjectManager.Get().GetRunnerBossPhase2ChunkPrefab());

            // 將場景上的 hint logo 關閉
            CollectibleSeed[] seedList = UnityEngine.Object.FindObjectsOfType<CollectibleSeed>();
            foreach (CollectibleSeed seed in seedList)
            {
                seed.gameObject.SetActive(false);
            }

            // Each subscription here has a matching removal in OnExit. Adding one without the
            // other would leave a handler firing after the state ends.
            LeanTouch.OnFingerDown += OnFingerDown;
            LeanTouch.OnDrag += OnDrag;
            LeanTouch.OnFingerTap += OnFingerTap;

            GamepadController.OnLeftStickLeftEvent += MoveLeft;
            GamepadController.OnLeftStickRightEvent += MoveRight;

            FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.MainMusicEvent);
            FMODAudioManager.Get().SetMainlyBossMusic(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.MainMusicEvent);
            // Section value for this phase. GameOverFMODMusicEventHandler sets the same parameter
            // to 5 on game over.
            FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 2);
            FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.BossAmbienceEvent);

            // pim 換狀態
            PCR = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlRunnerExt>();
            PCR.ResetSpeedMultiplier();
            // OnExit sets RunnerDefaultType back to 0, sets the IsB2P1orB2P2 flag back to false
            // and swaps the layer weights back. The scooter animator is optional, so each call on
            // it is null-guarded.
            PCR.Animator.SetFloat(HashIDs.RunnerDefaultType, 1);
            if (PCR.ScooterAnimator != null)
            {
                PCR.ScooterAnimator.SetFloat(HashIDs.RunnerDefaultType, 1);
            }

            // B2P2 改成雙人跑法
            PCR.Animator.SetBool("IsB2P1orB2P2", true);
            if (PCR.ScooterAnimator != null)
            {
                PCR.ScooterAnimator.SetBool("IsB2P1orB2P2", true);
            }
            PlayerCtrlPhase4.Instance.AM.SetLayerWeight(1, 0f);
            PlayerCtrlPhase4.Instance.AM.SetLayerWeight(2, 1f);
            PlayerCtrlPhase4.Instance.AM.SetLayerWeight(3, 1f);
            if (PCR.ScooterAnimator != null)
            {
                PCR.ScooterAnimator.SetLayerWeight(1, 0f);
            }
            if (PCR.ScooterAnimator != null)
            {
                PCR.ScooterAnimator.SetLayerWeight(2, 1f);
            }
            if (PCR.ScooterAnimator != null)
            {
                PCR.ScooterAnimator.SetLayerWeight(3, 1f);
            }

            // 添加 boss 到場景當中
            BossObj = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.SECOND_BOSS_PHASE_TWO, false);
            BossObj.transform.SetParent(PlayerCtrlPhase4.Instance.transform.Find("FollowingLocaotrs/Position_B2P2/Marlo"));
            BossObj.transform.localPosition = Vector3.zero;
            BossObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            BossObj.SetActive(true);

            // STATUS_1 settings. GoNextState loads the matching values for the later statuses.
            TargetAttackCount = HamsterdamParameter.Instance.UsingParam.Status1_TargetAttackTimes;
            AtkFrequency_Min = HamsterdamParameter.Instance.UsingParam.Status1_AtkFrequency_Min;
            AtkFrequency_Max = HamsterdamParameter.Instance.UsingParam.Status1_AtkFrequency_Max;

            // Both handlers run on HP-over: one switches the music, and the other cancels the
            // pending attack calls and hides the boss and cars.
            PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent += GameOverFMODMusicEventHandler;
            PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent += GameOverHandler;

            // The first attack comes 7 seconds after entry. Later attacks are chained from
            // AttackCompleteProcess and GoNextState.
            float timer = 7f; // 等場景地圖、HUD等等normalize
            this.SetDelayCall(timer, TryCallNextAttack);

            // All three cars are prepared now but kept inactive. EnemyCarOpen places and activates
            // whichever car EnemyCarCtrl points at when its status begins.
            SMLObj = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.SML_SECOND_BOSS_PHASE_TWO, false);
            SMLObj.transform.SetParent(PlayerCtrlPhase4.Instance.transform.Find("FollowingLocaotrs/Position_B2P2/EnemyCars"));
            SMLObj.transform.localPosition = Vector3.zero;
            SMLObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            SMLObj.SetActive(false); // phase 最一開始需要主動把OnEnable關閉
            SMLObj.GetComponentInChildren<Boss002Phase002EnemyCtrl>(true).SetEnemyType(eEnemyType.SMALL);
            SMLObj.GetComponentInChildren<Boss002Phase002EnemyCtrl>(true).InitialFMODEvents();
            // EnemyCarCtrl starts on the small car, which STATUS_2 uses.
            EnemyCarCtrl = SMLObj.GetComponent<Boss002Phase002EnemyCtrl>();

            MEDObj = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.MED_SECOND_BOSS_PHASE_TWO, false);
            MEDObj.transform.SetParent(PlayerCtrlPhase4.Instance.transform.Find("FollowingLocaotrs/Position_B2P2/EnemyCars"));
            MEDObj.transform.localPosition = Vector3.zero;
            MEDObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            MEDObj.SetActive(false);// phase 最一開始需要主動把OnEnable關閉
            MEDObj.GetComponentInChildren<Boss002Phase002EnemyCtrl>(true).SetEnemyType(eEnemyType.LARGE);
            MEDObj.GetComponentInChildren<Boss002Phase002EnemyCtrl>(true).InitialFMODEvents();

            LRGObj = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.LRG_SECOND_BOSS_PHASE_TWO, false);
            LRGObj.transform.SetParent(PlayerCtrlPhase4.Instance.transform.Find("FollowingLocaotrs/Position_B2P2/EnemyCars"));
            LRGObj.transform.localPosition = Vector3.zero;
            LRGObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            LRGObj.SetActive(false);// phase 最一開始需要主動把OnEnable關閉
            LRGObj.GetComponentInChildren<Boss002Phase002EnemyCtrl>(true).SetEnemyType(eEnemyType.LARGE);
            LRGObj.GetComponentInChildren<Boss002Phase002EnemyCtrl>(true).InitialFMODEvents();

            // pim 執行梅卡爾攻擊必須要的路道們，因為是pool，因此需要每個phase再加入這些資訊
            SceneObjectManager.Get().RunnerBossTracks_Left.Clear();
            SceneObjectManager.Get().RunnerBossTracks_Left.Add(PlayerCtrlPhase4.Instance.transform.Find("FollowingLocaotrs/Position_B2P2/AttackHint_Left").gameObject);
            SceneObjectManager.Get().RunnerBossTracks_Center.Clear();
            SceneObjectManager.Get().RunnerBossTracks_Center.Add(PlayerCtrlPhase4.Instance.transform.Find("FollowingLocaotrs/Position_B2P2/AttackHint_Center").gameObject);
            SceneObjectManager.Get().RunnerBossTracks_Right.Clear();
            SceneObjectManager.Get().RunnerBossTracks_Right.Add(PlayerCtrlPhase4.Instance.transform.Find("FollowingLocaotrs/Position_B2P2/AttackHint_Right").gameObject);


            // pim不在奔跑狀態時，回到奔跑狀態
            if (!PCR.CharStateMachine.IsInState<RunnerIdle>())
            {
                PCR.CharStateMachine.SetState(new RunnerIdle());
            }
            // The first lane change in MoveLeft or MoveRight closes this hint again.
            UITutorialOtherStage.Instance.OpenBoss2Phase2TutorialHint();
        }

        /// <summary>
        /// Camera callback that turns on drag lane changes and stops the player's height sync.
        /// </summary>
        private void EnableChangeLane()
        {
            _enableChangeLane = true;
            PCR.SetEnableSyncHeightPosition(false);
        }


        internal override void OnPostEnter()
        {
            base.OnPostEnter();
        }

        /// <summary>
        /// Undoes OnEnter's player setup and hooks. It cancels the pending attack, countdown,
        /// lane-change and car-opening delayed calls and kills the boss and car tweens, then
        /// destroys the boss and car objects instead of hiding them.
        /// </summary>
        internal override void OnExit()
        {
            base.OnExit();

            // 離開時，重置視窗座標系同步高度為 true
            PCR.SetEnableSyncHeightPosition(true);

            PCR.Animator.SetFloat(HashIDs.RunnerDefaultType, 0);
            if (PCR.ScooterAnimator != null)
            {
                PCR.ScooterAnimator.SetFloat(HashIDs.RunnerDefaultType, 0);
            }
            PCR.Animator.SetBool("IsB2P1orB2P2", false);
            if (PCR.ScooterAnimator != null)
            {
                PCR.ScooterAnimator.SetBool("IsB2P1orB2P2", false);
            }

            PlayerCtrlPhase4.Instance.AM.SetLayerWeight(1, 1);
            PlayerCtrlPhase4.Instance.AM.SetLayerWeight(2, 0);
            PlayerCtrlPhase4.Instance.AM.SetLayerWeight(3, 0);

            if (PCR.ScooterAnimator != null)
            {
                PCR.ScooterAnimator.SetLayerWeight(1, 1);
            }
            if (PCR.ScooterAnimator != null)
            {
                PCR.ScooterAnimator.SetLayerWeight(2, 0);
            }
            if (PCR.ScooterAnimator != null)
            {
                PCR.ScooterAnimator.SetLayerWeight(3, 0);
            }

            LeanTouch.OnFingerDown -= OnFingerDown;
            LeanTouch.OnDrag -= OnDrag;
            LeanTouch.OnFingerTap -= OnFingerTap;

            GamepadController.OnLeftStickLeftEvent -= MoveLeft;
            GamepadController.OnLeftStickRightEvent -= MoveRight;

            PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent -= GameOverFMODMusicEventHandler;
            PlayerCtrlPhase4.Instance.PimmHPCtrl.HPOverEvent -= GameOverHandler;

            this.RemoveDelayCall(TryCallNextAttack);
            this.RemoveDelayCall(UpdateAmountOfTime);
            _bossMoveTween.Kill();
            _enemyCarXTween.Kill();
            this.RemoveDelayCall(BossRdnChangeLane);
            this.RemoveDelayCall(EnemyCarRdnChangeLane);
            this.RemoveDelayCall(CallEnemyCarAttack);
            this.RemoveDelayCall(EnemyCarOpen);

            if (SMLObj != null)
            {
                UnityEngine.Object.Destroy(SMLObj);
            }
            if (MEDObj != null)
            {
                UnityEngine.Object.Destroy(MEDObj);
            }
            if (LRGObj != null)
            {
                UnityEngine.Object.Destroy(LRGObj);
            }

            if (BossObj != null)
            {
                UnityEngine.Object.Destroy(BossObj);
            }

        }

        /// <summary>
        /// Game-over music: restarts the main loop and sets the boss section parameter to 5.
        /// </summary>
        private void GameOverFMODMusicEventHandler()
        {
            FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.MainMusicEvent);
            FMODAudioManager.Get().SetParameterOnMainBossMusic("Boss_Stage_Section", 5);
        }

        /// <summary>
        /// Stops the fight on HP-over with the same cancellations as OnExit, but only deactivates
        /// the boss and cars. The handlers stay subscribed until OnExit.
        /// </summary>
        private void GameOverHandler()
        {
            this.RemoveDelayCall(TryCallNextAttack);
            this.RemoveDelayCall(UpdateAmountOfTime);
            _bossMoveTween.Kill();
            _enemyCarXTween.Kill();
            this.RemoveDelayCall(BossRdnChangeLane);
            this.RemoveDelayCall(EnemyCarRdnChangeLane);
            this.RemoveDelayCall(CallEnemyCarAttack);
            this.RemoveDelayCall(EnemyCarOpen);
            if (SMLObj != null)
            {
                SMLObj.SetActive(false);
            }
            if (MEDObj != null)
            {
                MEDObj.SetActive(false);
            }
            if (LRGObj != null)
            {
                LRGObj.SetActive(false);
            }

            if (BossObj != null)
            {
                BossObj.SetActive(false);
            }
        }

        /// <summary>
        /// Starts the STATUS_4 countdown from Status4_Timer. UpdateAmountOfTime, scheduled here at
        /// 1 second, ends the countdown by removing its own delayed call.
        /// </summary>
        public void DoCountDownProcess() // 讓boss金幣數量達成條件
        {
            _amountOfTime = HamsterdamParameter.Instance.UsingParam.Status4_Timer;
            this.SetDelayCall(1, UpdateAmountOfTime, -1, true);
        }

        /// <summary>
        /// One countdown tick: it adds a second to the recorded time and lowers the timer, clamped
        /// at 0. With a timer of 2.5 the ticks give 1.5, 0.5 and then 0, so the end comes on the
        /// third tick; a timer of 0 or less ends on the first tick.
        /// </summary>
        void UpdateAmountOfTime()
        {
            RunnerExtendManager.Get().ResultRecord.TimeSpent += 1;
            _amountOfTime = Mathf.Clamp(_amountOfTime - 1, 0, float.MaxValue);
            if (_amountOfTime == 0)
            {
                this.RemoveDelayCall(UpdateAmountOfTime);
                DoCountDownEndProcess();
            }
        }

        /// <summary>
        /// TryCallNextAttack reads CallFinalChunk to begin counting its final attacks.
        /// </summary>
        void DoCountDownEndProcess()
        {
            SceneObjectManager.Get().CallFinalChunk = true;
        }

        /// <summary>
        /// A press arms drag input and clears the sum. A tap disarms it, so a quick tap never
        /// counts as a swipe.
        /// </summary>
        private void OnFingerDown(LeanFinger finger)
        {
            _accuDragVector = Vector2.zero; // init
            _enableDragInput = true;
        }

        private void OnFingerTap(LeanFinger finger)
        {
            _accuDragVector = Vector2.zero; // init
            _enableDragInput = false;
        }

        /// <summary>
        /// Turns a drag into a lane change once the summed drag reaches DRAG_INPUT_RANGE, then
        /// disarms until the next finger press.
        /// </summary>
        private void OnDrag(Vector2 deltaPosion)
        {
            if (!_enableChangeLane) { return; }

            if (!_enableDragInput) { return; }

            _accuDragVector += deltaPosion;

            if (_accuDragVector.magnitude < DRAG_INPUT_RANGE) { return; }

            float angle = Vector2.Angle(new Vector2(0, 1), _accuDragVector); // y軸為基底向量(除以兩向量長度)
            // The cross product's z equals minus the drag's x, so a drag with negative x is mapped
            // into 180–360. Example: a pure right drag (1,0) gives 90, which is a right swipe. A
            // pure left drag (-1,0) also gives 90, but z is 1, so it becomes 270, which is a left
            // swipe.
            angle = Vector3.Cross(new Vector2(0, 1), _accuDragVector).z > 0 ? 360 - angle : angle; // 從0~180是逆時針，180~360是順時針，用cross結果判定在第一、二象線象限
            // Upward (315–45) and downward (135–225) swipes do nothing. An angle exactly on a
            // border goes to the first branch that includes it, so 45, 225 and 315 do nothing and
            // 135 counts as right.
            if (angle >= 315 || angle <= 45)
            {
            }
            else if (angle >= 45 && angle <= 135) // right
            {
                this.OnSwipeRight(null);
            }
            else if (angle >= 135 && angle <= 225)
            {
            }
            else if (angle >= 225 && angle <= 315) // left
            {
                this.OnSwipeLeft(null);
            }

            // Input is disarmed whether or not a lane changed, so the rest of this drag is
            // ignored.
            _enableDragInput = false; // deactive drag
        }

        private void OnSwipeLeft(LeanFinger finger)
        {
            MoveLeft();
        }

        private void OnSwipeRight(LeanFinger finger)
        {
            MoveRight();
        }


        /// <summary>
        /// Moves the player one lane left, and is ignored while the pause menu is open or the
        /// player is already in lane 0. The index changes at once and a 0.2 s linear tween carries
        /// the animator's local X to the new lane. A second input during the tween is therefore
        /// checked against the new lane and starts from the in-between X.
        /// </summary>
        public void MoveLeft()
        {
            if (UIPauseMenu.Instance != null && UIPauseMenu.Instance.win_PauseMenu.activeSelf) { return; }

            if (_currentLocIndex <= 0) { return; } // note : left loc index is 0


            Vector3 delta = Vector3.zero;

            delta = _currentLocIndex == 0 ? new Vector3(20, 0, 0) : delta; // 可左移，因此往右移
            delta = _currentLocIndex == 2 ? new Vector3(-20, 0, 0) : delta; // 可左移，因此往左移

            PCR.Animator.SetTrigger("DoTurnLeft");
            if (PCR.ScooterAnimator != null)
            {
                PCR.ScooterAnimator.SetTrigger("DoTurnLeft");
            }

            _currentLocIndex -= 1;

            // endPos.x is delta.x + 20. From lane 1 the delta is 0, giving 20 (lane 0); from lane
            // 2 the delta is -20, giving 0 (lane 1).
            Vector3 endPos = delta + new Vector3(20, 0, 0);

            PlayerRigParticles.ActivateEffects(HamsterdamDefine.RE_RUNNING);

            float CurrentX = PCR.GetAnimator().transform.localPosition.x;
            // Killing the running tween first keeps two tweens from writing the animator's X at
            // the same time.
            _pimmMoveTween.Kill();
            _pimmMoveTween = DOTween.To(() => CurrentX, (float localpos) =>
            {
                CurrentX = localpos;
            }, endPos.x, 0.2f).SetEase(Ease.Linear).OnUpdate(() =>
            {
                PCR.GetAnimator().transform.localPosition = new Vector3(CurrentX, PCR.GetAnimator().transform.localPosition.y, PCR.GetAnimator().transform.localPosition.z);
            }
            ).OnComplete(() =>
            {
                PCR.GetAnimator().transform.localPosition = new Vector3(CurrentX, PCR.GetAnimator().transform.localPosition.y, PCR.GetAnimator().transform.localPosition.z);
                PlayerRigParticles.DeactivateEffects(HamsterdamDefine.RE_RUNNING);
                // In STATUS_1 the boss follows the player to the new lane, but not while an attack
                // is under way.
                if (!AttackLock && CurrentPhase2Status == eRunnerPhase2Status.STATUS_1)
                {
                    BossAimPimm();
                }
            });

            // The first lane change also dismisses the tutorial hint opened in OnEnter.
            UITutorialOtherStage.Instance.CloseBoss2Phase2TutorialHint();
        }

        /// <summary>
        /// Mirror of MoveLeft that moves toward lane 2, with the same pause check, immediate index
        /// change and 0.2 s tween.
        /// </summary>
        public void MoveRight()
        {
            if (UIPauseMenu.Instance != null && UIPauseMenu.Instance.win_PauseMenu.activeSelf) { return; }

            if (_currentLocIndex >= 2) { return; } // note : right loc index is 2


            Vector3 delta = Vector3.zero;

            delta = _currentLocIndex == 0 ? new Vector3(20, 0, 0) : delta; // 可右移，因此往右移
            delta = _currentLocIndex == 2 ? new Vector3(-20, 0, 0) : delta; // 可右移，因此往左移

            PCR.Animator.SetTrigger("DoTurnRight");
            if (PCR.ScooterAnimator != null)
            {
                PCR.ScooterAnimator.SetTrigger("DoTurnRight");
            }

            _currentLocIndex += 1;

            // endPos.x is delta.x - 20. From lane 0 the delta is 20, giving 0 (lane 1); from lane
            // 1 the delta is 0, giving -20 (lane 2).
            Vector3 endPos = delta + new Vector3(-20, 0, 0);

            PlayerRigParticles.ActivateEffects(HamsterdamDefine.RE_RUNNING);

            float CurrentX = PCR.GetAnimator().transform.localPosition.x;
            _pimmMoveTween.Kill();
            _pimmMoveTween = DOTween.To(() => CurrentX, (float localpos) =>
            {
                CurrentX = localpos;
            }, endPos.x, 0.2f).SetEase(Ease.Linear).OnUpdate(() =>
            {
                PCR.GetAnimator().transform.localPosition = new Vector3(CurrentX, PCR.GetAnimator().transform.localPosition.y, PCR.GetAnimator().transform.localPosition.z);
            }
            ).OnComplete(() =>
            {
                PCR.GetAnimator().transform.localPosition = new Vector3(CurrentX, PCR.GetAnimator().transform.localPosition.y, PCR.GetAnimator().transform.localPosition.z);
                PlayerRigParticles.DeactivateEffects(HamsterdamDefine.RE_RUNNING);
                if (!AttackLock && CurrentPhase2Status == eRunnerPhase2Status.STATUS_1)
                {
                    BossAimPimm();
                }
            });

            UITutorialOtherStage.Instance.CloseBoss2Phase2TutorialHint();
        }

        private void OnMotionLeftMoveLeft()
        {
            MoveLeft();
        }

        private void OnMotionRightMoveLeft()
        {
            MoveLeft();
        }

        private void OnMotionLeftMoveRight()
        {
            MoveRight();
        }

        private void OnMotionRightMoveRight()
        {
            MoveRight();
        }

        //boss double attack
        void TryCallNextAttack()
        {
            // when final chunk active, try stop mercar and boss attack
            if (SceneObjectManager.Get().CallFinalChunk)
            {
                // increase attack count by 1
                FinalChunkAttackCount++;

                // boss comes in ?
                if (FinalChunkAttackCount == 4)
                {
                    // On the 4th call after the final chunk was requested, the current car spins
                    // out and the boss gets a HamsterBallCollider. This call still goes on to a
                    // normal BossAttack.
                    EnemyCarCtrl.SetSpinOut();

                    Boss002Phase002Ctrl.Get().gameObject.AddComponent<HamsterBallCollider>();
                }

                // disable attack
                if (FinalChunkAttackCount >= 5)
                {
                    // From the 5th call on, no attack is made. The car's movement and pending
                    // attack are cancelled, and the boss goes back to random lane changes, which
                    // keep rescheduling themselves.
                    _enemyCarXTween.Kill();
                    this.RemoveDelayCall(EnemyCarRdnChangeLane);
                    this.RemoveDelayCall(CallEnemyCarAttack);

                    this.RemoveDelayCall(BossRdnChangeLane);
                    BossRdnChangeLane();

                    return;
                }
            }

            // Before the final chunk, and on its first four calls, every call starts one attack.
            BossAttack();
        }

        /// <summary>
        /// Starts one attack for the current status. The boss and car random lane changes are
        /// cancelled first so that neither moves off its aim during the attack.
        /// </summary>
        public void BossAttack()
        {
            this.RemoveDelayCall(BossRdnChangeLane);
            this.RemoveDelayCall(EnemyCarRdnChangeLane);
            if (CurrentPhase2Status == eRunnerPhase2Status.STATUS_1)
            {
                // STATUS_1: the boss attacks the player's lane alone.
                Boss002Phase002Ctrl.Get().DoAttack();
                BossAimPimm();
                PlayHintAudio();
            }
            if (CurrentPhase2Status == eRunnerPhase2Status.STATUS_2)
            {
                // STATUS_2: the boss and car attack together, aimed at different lanes by
                // BossAimPimmWithEnemy.
                Boss002Phase002Ctrl.Get().DoAttack();
                CallEnemyCarAttack();
                BossAimPimmWithEnemy();
                PlayHintAudio();
            }
            if (CurrentPhase2Status == eRunnerPhase2Status.STATUS_3)
            {
                // STATUS_3: the car goes to the player's lane at once. After 1.3 s the boss
                // attacks, and BossAimPimm then sends the boss to another lane because the car
                // already holds the player's lane.
                CallEnemyCarAttack();
                EnemyCarAimPimm();
                this.SetDelayCall(1.3f, Boss002Phase002Ctrl.Get().DoAttack);
                this.SetDelayCall(1.3f, BossAimPimm);
                this.SetDelayCall(1.3f, PlayHintAudio);
            }
            if (CurrentPhase2Status == eRunnerPhase2Status.STATUS_4)
            {
                // Example: attack counts 1 and 2 take the delayed path with a 1 s gap, count 3
                // takes the combined path, and the pattern repeats.
                Status_4_AttackTimes++;
                if (Status_4_AttackTimes % 3 == 0)
                {
                    Boss002Phase002Ctrl.Get().DoAttack();
                    CallEnemyCarAttack();
                    BossAimPimmWithEnemy();
                    PlayHintAudio();
                }
                else
                {
                    CallEnemyCarAttack();
                    EnemyCarAimPimm();
                    this.SetDelayCall(1f, Boss002Phase002Ctrl.Get().DoAttack);
                    this.SetDelayCall(1f, BossAimPimm);
                    this.SetDelayCall(1f, PlayHintAudio);
                }
            }
            // Set for every status; AttackCompleteProcess clears it.
            AttackLock = true;
        }

        /// <summary>
        /// Applies damage and the hit effect. A surviving player gets invincibility, and
        /// CheckIsPimmBeAttacked returns false during it, so boss and car hits that land close
        /// together cost HP only once.
        /// </summary>
        private void GetHitProcess(float reduceHpValue)
        {
            // reduct hp value
            PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(reduceHpValue, 0f);

            // hit effect
            PlayerCtrlPhase4.Instance.GetHit(null, ePimmGetHitType.BRICK_GET_HIT);

            // At 0 HP or below the player stops instead of getting invincibility.
            if (PlayerCtrlPhase4.Instance.PimmHPCtrl.NowHP <= 0)
            {
                PCR.StopMoving();
            }
            else
            {
                PlayerCtrlPhase4.Instance.EnableInvincible(HamsterdamParameter.Instance.UsingParam.B2P2_PimmGetHitInvincibilityTime);
            }
        }

        // 用於過場動畫每個boss到達 pim 孤照後，判斷是否需要將pim損血
        private bool CheckIsPimmBeAttacked(float AttackPosX)
        {
            if (PlayerCtrlPhase4.Instance.IsInvincible) { return false; } // 無敵狀態不被擊中
            // An attack hits only when its lane X matches the player's lane index (20 to 0, 0 to
            // 1, -20 to 2). An X outside these three values passes every check and counts as a
            // hit.
            if (AttackPosX == 20 && _currentLocIndex != 0) { return false; }
            if (AttackPosX == 0 && _currentLocIndex != 1) { return false; }
            if (AttackPosX == -20 && _currentLocIndex != 2) { return false; }
            return true;
        }


        // 完成一次攻擊後的動作，主要做的是 pim 被攻擊時的回應，以及次數累計判斷
        public void AttackCompleteProcess()
        {
            // Resolves a finished boss attack. It applies damage if BossTargetPosX is the player's
            // lane, unlocks aiming, counts the attack, and then either chains the next attack or
            // advances the status.
            if (CheckIsPimmBeAttacked(BossTargetPosX))
            {
                GetHitProcess(HamsterdamParameter.Instance.UsingParam.Phase2BossDamage);
            }
            AttackLock = false;

            bool bossTryCallNewAtk = true;

            if (CurrentPhase2Status == eRunnerPhase2Status.STATUS_1 ||
                CurrentPhase2Status == eRunnerPhase2Status.STATUS_2 ||
                CurrentPhase2Status == eRunnerPhase2Status.STATUS_3)
            {
                AttackCount += 1;
                // The car spins out one attack before the status ends. Example: with a target of
                // 6, the 5th completed attack spins out the car and the 6th calls GoNextState.
                if (CurrentPhase2Status == eRunnerPhase2Status.STATUS_2 && AttackCount == TargetAttackCount - 1)
                {
                    EnemyCarCtrl.SetSpinOut();
                }
                if (CurrentPhase2Status == eRunnerPhase2Status.STATUS_3 && AttackCount == TargetAttackCount - 1)
                {
                    EnemyCarCtrl.SetSpinOut();
                }
                // The count is checked with ==, so a target of 0 or below is never reached and the
                // status does not advance. STATUS_4 never counts attacks and ends through the
                // final-chunk path.
                if (AttackCount == TargetAttackCount)
                {
                    bossTryCallNewAtk = false;
                    GoNextState();
                }
            }

            // GoNextState schedules its own next attack, so chaining here as well would start a
            // second one.
            if (bossTryCallNewAtk)
            {
                TryCallNextAttack();
            }
        }

        // mercar attack finish callback
        // 完成一次攻擊後的動作，主要做的是 pim 被攻擊時的回應，以及次數累計判斷
        public void EnemyCarAttackCompleteProcess()
        {
            // Resolves a finished car attack. It only applies damage, scaled by the car size for
            // the status, and leaves the counts and AttackLock alone.
            if (CheckIsPimmBeAttacked(EnemyCarTargetPosX))
            {
                // get hit   
                if (CurrentPhase2Status == eRunnerPhase2Status.STATUS_2)
                {
                    GetHitProcess(HamsterdamParameter.Instance.UsingParam.SmlCarDamage);
                }
                else if (CurrentPhase2Status == eRunnerPhase2Status.STATUS_3)
                {
                    GetHitProcess(HamsterdamParameter.Instance.UsingParam.MedCarDamage);
                }
                else
                {
                    // Any other status uses the large-car damage; the large car is the one
                    // STATUS_4 uses.
                    GetHitProcess(HamsterdamParameter.Instance.UsingParam.LrgCarDamage);
                }
            }
        }

        // next status
        void GoNextState()
        {
            // Advances exactly one status and reloads its settings. Each branch schedules its own
            // next attack: 1 s after STATUS_2 starts, and 2.2 s for STATUS_3 and STATUS_4, just
            // after EnemyCarOpen has activated the new car at 2 s.
            switch (CurrentPhase2Status)
            {
                case eRunnerPhase2Status.STATUS_1:
                    {
                        CurrentPhase2Status = eRunnerPhase2Status.STATUS_2;

                        AtkFrequency_Min = HamsterdamParameter.Instance.UsingParam.Status2_AtkFrequency_Min;
                        AtkFrequency_Max = HamsterdamParameter.Instance.UsingParam.Status2_AtkFrequency_Max;

                        TargetAttackCount = HamsterdamParameter.Instance.UsingParam.Status2_TargetAttackTimes;
                        AttackCount = 0;

                        EnemyCarChangeLaneFrequency_Min = HamsterdamParameter.Instance.UsingParam.SmlCarChangeLaneFrequency_Min;
                        EnemyCarChangeLaneFrequency_Max = HamsterdamParameter.Instance.UsingParam.SmlCarChangeLaneFrequency_Max;

                        // Entering STATUS_2 starts the boss's self-rescheduling random lane
                        // changes and shows the small car at once.
                        BossRdnChangeLane();
                        EnemyCarOpen();

                        this.SetDelayCall(1f, TryCallNextAttack);
                        break;
                    }
                case eRunnerPhase2Status.STATUS_2:
                    {
                        CurrentPhase2Status = eRunnerPhase2Status.STATUS_3;

                        AtkFrequency_Min = HamsterdamParameter.Instance.UsingParam.Status3_AtkFrequency_Min;
                        AtkFrequency_Max = HamsterdamParameter.Instance.UsingParam.Status3_AtkFrequency_Max;

                        TargetAttackCount = HamsterdamParameter.Instance.UsingParam.Status3_TargetAttackTimes;
                        AttackCount = 0;

                        // The old car's tween, attack and lane timer are stopped before
                        // EnemyCarCtrl is switched, because those calls act on whichever car the
                        // field points to when they run.
                        _enemyCarXTween.Kill();
                        this.RemoveDelayCall(CallEnemyCarAttack);
                        this.RemoveDelayCall(EnemyCarRdnChangeLane);

                        EnemyCarChangeLaneFrequency_Min = HamsterdamParameter.Instance.UsingParam.MedCarChangeLaneFrequency_Min;
                        EnemyCarChangeLaneFrequency_Max = HamsterdamParameter.Instance.UsingParam.MedCarChangeLaneFrequency_Max;
                        EnemyCarCtrl = MEDObj.GetComponent<Boss002Phase002EnemyCtrl>();
                        this.RemoveDelayCall(EnemyCarOpen);
                        this.SetDelayCall(2f, EnemyCarOpen);

                        this.SetDelayCall(2.2f, TryCallNextAttack); // 跟下颜delaycall错开时间

                        break;
                    }
                case eRunnerPhase2Status.STATUS_3:
                    {
                        CurrentPhase2Status = eRunnerPhase2Status.STATUS_4;

                        AtkFrequency_Min = HamsterdamParameter.Instance.UsingParam.Status4_AtkFrequency_Min;
                        AtkFrequency_Max = HamsterdamParameter.Instance.UsingParam.Status4_AtkFrequency_Max;

                        // 讓boss準備拿heoball
                        DoCountDownProcess();

                        _enemyCarXTween.Kill();
                        this.RemoveDelayCall(CallEnemyCarAttack);
                        this.RemoveDelayCall(EnemyCarRdnChangeLane);

                        EnemyCarChangeLaneFrequency_Min = HamsterdamParameter.Instance.UsingParam.LrgCarChangeLaneFrequency_Min;
                        EnemyCarChangeLaneFrequency_Max = HamsterdamParameter.Instance.UsingParam.LrgCarChangeLaneFrequency_Max;
                        EnemyCarCtrl = LRGObj.GetComponent<Boss002Phase002EnemyCtrl>();
                        this.RemoveDelayCall(EnemyCarOpen);
                        this.SetDelayCall(2f, EnemyCarOpen);
                        // STATUS_4 plays the boss's animations at 1.5 speed, and EnemyCarOpen does
                        // the same for the large car.
                        Boss002Phase002Ctrl.Get().Animator.SetFloat(HashIDs.CommonAnimSpeed, 1.5f);

                        this.SetDelayCall(2.2f, TryCallNextAttack); // 跟下颜delaycall错开时间
                        break;
                    }
            }
        }

        // rdn - x
        float RdnChangeLaneX(float currentX)
        {
            // Picks one of the two lanes other than currentX. Example: currentX 0 leaves {20,
            // -20}, and rdn 1 returns -20. If currentX is not one of the three values, nothing is
            // removed and only 20 or 0 can be returned.
            int rdn = UnityEngine.Random.Range(0, 2); // 0 is inclusive 2 is exclusive
            List<float> xList = new List<float> { 20f, 0f, -20f };
            xList.Remove(currentX);
            return xList[rdn];
        }

        float RdnChooseLaneX()
        {
            // Each of the three lanes is equally likely, since Range(0, 3) gives 0, 1 or 2.
            int rdn = UnityEngine.Random.Range(0, 3);
            float targetX = 0;
            switch (rdn)
            {
                case 0: targetX = 20; break;
                case 1: targetX = 0; break;
                case 2: targetX = -20; break;
            }
            return targetX;
        }

        void EnemyCarOpen()
        {
            // Places the current car in a random lane, shows it and restarts its lane-change
            // timer. The pending timer is removed first so that only one chain of lane changes
            // runs.
            float newLaneX = RdnChooseLaneX();
            EnemyCarCtrl.gameObject.transform.localPosition = new Vector3(newLaneX, EnemyCarCtrl.gameObject.transform.localPosition.y, EnemyCarCtrl.gameObject.transform.localPosition.z);
            EnemyCarCtrl.gameObject.SetActive(true);
            this.RemoveDelayCall(EnemyCarRdnChangeLane);
            EnemyCarRdnChangeLane();
            if (CurrentPhase2Status == eRunnerPhase2Status.STATUS_4)
            {
                EnemyCarCtrl.Animator.SetFloat(HashIDs.CommonAnimSpeed, 1.5f);
                EnemyCarCtrl.CarAnimator.SetFloat(HashIDs.CommonAnimSpeed, 1.5f);
            }
        }

        void CallEnemyCarAttack()
        {
            // An inactive car does not attack, which covers calls made before EnemyCarOpen has run
            // for the new car.
            if (EnemyCarCtrl.gameObject.activeSelf)
            {
                EnemyCarCtrl.DoAttack();
            }
        }
        // 攻擊瞄準
        void BossAimPimm()
        {
            // Aims the boss at the player's lane, and through switchLaneRatio picks one other lane
            // by the parity of rdn, each with even chance. Example: a player in lane 1 (X 0) with
            // rdn 7 gives -20.
            int rdn = UnityEngine.Random.Range(0, 10);
            float switchLaneRatio = 0f;
            switch (_currentLocIndex)
            {
                case 0:
                    BossTargetPosX = 20;
                    switchLaneRatio = rdn % 2 == 0 ? 0 : -20;
                    break;
                case 1:
                    BossTargetPosX = 0;
                    switchLaneRatio = rdn % 2 == 0 ? 20 : -20;
                    break;
                case 2:
                    BossTargetPosX = -20;
                    switchLaneRatio = rdn % 2 == 0 ? 0 : 20;
                    break;
            }

            float tweenDuration = 0.4f;
            // STATUS_2: the car gets the other lane, so the boss and car cover two lanes.
            // BossAimPimmWithEnemy then moves the car there.
            if (CurrentPhase2Status == eRunnerPhase2Status.STATUS_2)
            {
                EnemyCarTargetPosX = switchLaneRatio;
            }
            // STATUS_3: if the car already sits at the player's X, the boss takes the other lane
            // instead of sharing that lane with the car.
            if (CurrentPhase2Status == eRunnerPhase2Status.STATUS_3)
            {
                tweenDuration = 0.2f;
                if (BossTargetPosX == EnemyCarCtrl.gameObject.transform.localPosition.x)
                {
                    BossTargetPosX = switchLaneRatio;
                }
            }
            // STATUS_4: on every third attack the car takes the other lane, as in STATUS_2.
            // Otherwise the boss avoids the car's lane, as in STATUS_3.
            if (CurrentPhase2Status == eRunnerPhase2Status.STATUS_4)
            {
                tweenDuration = 0.2f;
                if (Status_4_AttackTimes % 3 == 0) // 撞車時
                {
                    EnemyCarTargetPosX = switchLaneRatio;
                }
                else if (BossTargetPosX == EnemyCarCtrl.gameObject.transform.localPosition.x)
                {
                    BossTargetPosX = switchLaneRatio;
                }
            }
            BossTweenProcess(BossTargetPosX, tweenDuration);
        }

        /// <summary>
        /// The boss aims first so that EnemyCarTargetPosX is set before the car moves. The car
        /// moves only if it is active, taking 0.2 s in STATUS_4 and 0.4 s otherwise.
        /// </summary>
        void BossAimPimmWithEnemy()
        {
            BossAimPimm();
            // 部分阶段会发车
            if (EnemyCarCtrl.gameObject.activeSelf)
            {
                float tweenDuration = 0.4f;
                if (CurrentPhase2Status == eRunnerPhase2Status.STATUS_4)
                {
                    tweenDuration = 0.2f;
                }
                EnemyCarXTweenProcess(EnemyCarTargetPosX, tweenDuration);
                PlayHintAudio();
            }
        }

        /// <summary>
        /// Sends the car straight to the player's lane in 0.2 s and plays a hint sound.
        /// </summary>
        void EnemyCarAimPimm()
        {
            int rdn = UnityEngine.Random.Range(0, 10);
            switch (_currentLocIndex)
            {
                case 0:
                    EnemyCarTargetPosX = 20;
                    break;
                case 1:
                    EnemyCarTargetPosX = 0;
                    break;
                case 2:
                    EnemyCarTargetPosX = -20;
                    break;
            }
            float tweenDuration = 0.2f;
            EnemyCarXTweenProcess(EnemyCarTargetPosX, tweenDuration);
            PlayHintAudio();
        }
        #region make Sound
        private void PlayHintAudio()
        {
            string soundEvent = FMODAudioManager.GetDefaultDesc().SecondBossFightParams.LightedHintEvent;
            FMODAudioManager.Get().PlayOneShot(soundEvent);
        }
        #endregion
        /// <summary>
        /// Moves the boss in 0.4 s to one of the two lanes other than the last random one. It then
        /// reschedules itself after a random delay between the boss frequency bounds, and the chain
        /// runs until a RemoveDelayCall for it.
        /// </summary>
        void BossRdnChangeLane()
        {
            float tmpTargetLane = RdnChangeLaneX(BossCurrentLaneX);
            BossCurrentLaneX = tmpTargetLane;
            float tweenDuration = 0.4f;
            BossTweenProcess(tmpTargetLane, tweenDuration);

            // next change lane
            float rdnTimeSpan = UnityEngine.Random.Range(HamsterdamParameter.Instance.UsingParam.BossChangeLaneFrequency_Min, HamsterdamParameter.Instance.UsingParam.BossChangeLaneFrequency_Max);
            this.SetDelayCall(rdnTimeSpan, BossRdnChangeLane);

        }

        /// <summary>
        /// Tweens the boss's local X from its current value to TargetPosX, killing any earlier boss
        /// tween so only one writes the position. The pose faces the move: a larger X is further
        /// left (X 20 is lane 0), so a move from 0 to 20 uses GoLeftLanePose, and an equal X uses
        /// the right pose. When the tween completes the pose returns to default, and the callback,
        /// if one is given, runs after that.
        /// </summary>
        void BossTweenProcess(float TargetPosX, float duration, Action callback = null)
        {
            _bossMoveTween.Kill();
            float CurrentX = BossObj.transform.localPosition.x;
            if (CurrentX < TargetPosX)
            {
                Boss002Phase002Ctrl.Get().GoLeftLanePose();
            }
            else
            {
                Boss002Phase002Ctrl.Get().GoRightLanePose();
            }
            _bossMoveTween = DOTween.To(() => CurrentX, (float localpos) =>
            {
                CurrentX = localpos;
            }, TargetPosX, duration).SetEase(Ease.Linear).OnUpdate(() =>
            {
                // Only x is tweened; y and z are read fresh on each update.
                BossObj.transform.localPosition = new Vector3(CurrentX, BossObj.transform.localPosition.y, BossObj.transform.localPosition.z);
            }
            ).OnComplete(() =>
            {
                BossObj.transform.localPosition = new Vector3(CurrentX, BossObj.transform.localPosition.y, BossObj.transform.localPosition.z);
                Boss002Phase002Ctrl.Get().BackToDefaultPose();

                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Same self-rescheduling chain as BossRdnChangeLane but for the current car, using the
        /// per-status car frequency bounds. The pending call is removed first so that a restart
        /// never leaves two chains running.
        /// </summary>
        void EnemyCarRdnChangeLane()
        {
            float tmpTargetLane = RdnChangeLaneX(EnemyCarCurrentLaneX);
            EnemyCarCurrentLaneX = tmpTargetLane;
            float tweenDuration = 0.4f;
            EnemyCarXTweenProcess(tmpTargetLane, tweenDuration);

            // next change lane
            float rdnTimeSpan = UnityEngine.Random.Range(EnemyCarChangeLaneFrequency_Min, EnemyCarChangeLaneFrequency_Max);
            this.RemoveDelayCall(EnemyCarRdnChangeLane);
            this.SetDelayCall(rdnTimeSpan, EnemyCarRdnChangeLane);

        }

        /// <summary>
        /// Car counterpart of BossTweenProcess, acting on whichever car EnemyCarCtrl points to when
        /// it is called.
        /// </summary>
        void EnemyCarXTweenProcess(float TargetPosX, float duration, Action callback = null)
        {
            _enemyCarXTween.Kill();
            float CurrentX = EnemyCarCtrl.gameObject.transform.localPosition.x;
            if (CurrentX < TargetPosX)
            {
                EnemyCarCtrl.GoLeftLanePose();
            }
            else
            {
                EnemyCarCtrl.GoRightLanePose();
            }
            _enemyCarXTween = DOTween.To(() => CurrentX, (float localpos) =>
            {
                CurrentX = localpos;
            }, TargetPosX, duration).SetEase(Ease.Linear).OnUpdate(() =>
            {
                EnemyCarCtrl.gameObject.transform.localPosition = new Vector3(CurrentX, EnemyCarCtrl.gameObject.transform.localPosition.y, EnemyCarCtrl.gameObject.transform.localPosition.z);
            }
            ).OnComplete(() =>
            {
                EnemyCarCtrl.gameObject.transform.localPosition = new Vector3(CurrentX, EnemyCarCtrl.gameObject.transform.localPosition.y, EnemyCarCtrl.gameObject.transform.localPosition.z);
                EnemyCarCtrl.BackToDefaultPose();

                if (callback != null)
                {
                    callback();
                }
            }
            );
        }


    }
}
