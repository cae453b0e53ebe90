/*
 * Drives the player character through the third boss fight and the third mini boss fight, where
 * the player hops between grid cages instead of walking. Move requests arrive either as direct
 * Move* calls or as an eBossStageInput stored in PlayerInput. LateUpdate consumes that value once
 * per frame and records it as LastPlayerInput, and Update clears the record when the
 * same-direction delay runs out. The Move* calls find a target cage with TestCageByRayCast, then
 * either tween to it and parent the player to it (boss fight) or teleport along a fixed column
 * grid (mini boss fight). Static strategy events, subscribed in Awake and removed in OnDestroy,
 * set the state machine, animator controller and start cage for each fight.
 */
using DG.Tweening;
using Ellerel.Character.CustomStructure;
using System;
using UnityEngine;

/// <summary>
/// Extends BaseCharacterCtrl; _animator comes from the base class and is reassigned in Awake.
/// </summary>
public class PlayerCtrl3rdBossFightExt : BaseCharacterCtrl
{
    // README: 由於 Cage 是一層層往上跳的, 所以有可能因為玩家瞬間點擊導致跳太多層了, 這個延遲設計就是用來解除這個情況
    public static readonly float SAME_DIRECTION_SNAP_DELAY = 0.1f;
    /// <summary>
    /// Number of LateUpdate frames of mini boss auto-climb between forward raycasts that refresh
    /// _standPlatformIndex; at 60 fps that is about six refreshes per second.
    /// </summary>
    private static readonly int UPDATE_STAND_INDEX_FRAME = 10;
    /// <summary>
    /// DoHurtBlink stops once its counter exceeds this, so a blink run calls DoHurtBlink 21 times.
    /// </summary>
    private static readonly int BLINKING_TIMES = 20;
    /// <summary>
    /// Each blink step multiplies the gap by this, so gaps grow from 0.03 s to 0.0345, 0.0397 and
    /// so on; GetHurtInvincibleDuration applies it again.
    /// </summary>
    private static readonly float GROW_FACTOR = 1.15f;

    // 可攀爬到哪個 Cage (Range: 0 - 11)
    private int _highestClimbCageIndex = 9;
    /// <summary>
    /// Only read through EnableMoveVertical; nothing in this class assigns it, so it stays true.
    /// </summary>
    private bool _enableMoveVertical = true;

    /// <summary>
    /// Controllers the strategy handlers put on _animator: the default one for the boss fight, the
    /// phase 3 one for the beat-up phase, and the mini boss one for the mini boss fight.
    /// </summary>
    [SerializeField]
    private RuntimeAnimatorController _defaultAnimatorController;
    [SerializeField]
    private RuntimeAnimatorController _phase3AnimatorController;
    [SerializeField]
    private RuntimeAnimatorController _3rdMiniBosstAnimatorController;

    /// <summary>
    /// Both cached in Awake; the strategy handlers set states on _csm and disable _targetFacing
    /// after clearing its target.
    /// </summary>
    private CharacterStateMachine _csm;
    private TargetFacing _targetFacing;

    /// <summary>
    /// Invoked by PlatformBreakHurt with the configured StompDamage; when null, no damage is
    /// reported.
    /// </summary>
    public Action<float> DoGetBossRegularHitEvent;
    private PlayerCtrlPhase4 _playerCtrl;
    private CharacterAnimationStateInfo _charAnimInfo;
    private CostumeCtrl _costumeCtrl;
    /// <summary>
    /// Blink step counter and current gap between steps; StartHurtBlink resets them and
    /// StopHurtBlink does not, so GetHurtInvincibleDuration still sees the last run's values.
    /// </summary>
    private int _accuBlinkingTime = 0;
    private float _accuBlinkingDelayTime = 0.03f;

    /// <summary>
    /// Most recent position tween; it starts as a dummy tween from Awake so IsPlaying and Kill can
    /// be called before any real move.
    /// </summary>
    private Tween _moveTween;
    /// <summary>
    /// Index of the cage the player counts as standing on, as returned by
    /// ThirdBossFightObjects.GetPlatformIndex; MoveToPlatform(int) also uses it to pick the trail
    /// direction.
    /// </summary>
    private int _standPlatformIndex;

    public Action DizzyLastHitCutsceneEvent;
    public Action Boss03Ph03ExecutionEvent;
    /// <summary>
    /// Increased by DoDizzyLastHitCutscene and exposed as BeenCrushCount.
    /// </summary>
    private int _beenCrushCount;

    /// <summary>
    /// Set by LockPlayerInput and only read through LockInput; nothing in this class clears it.
    /// </summary>
    private bool _lockInput;

    /// <summary>
    /// The capsule sits on the animator object and the mini boss handler makes it taller. Only the
    /// mini boss handler creates the three box triggers, so until then they are null and the null
    /// checks in MiniBossMoveUp and IsAbleToMoveDown let movement through.
    /// </summary>
    private CapsuleCollider _collider;
    private BoxCollider _stopMoveUpTrigger;
    private BoxCollider _stopMoveDownTrigger;
    private BoxCollider _autoMoveUpTrigger;

    //<--- Inputting
    private int _accuUpdateStandIndexFrames;
    /// <summary>
    /// _playerInput is the pending request consumed by the next LateUpdate; _lastPlayerInput is
    /// what LateUpdate consumed last, kept until the snap delay expires or a caller resets it.
    /// </summary>
    private eBossStageInput _lastPlayerInput;
    private eBossStageInput _playerInput;

    /// <summary>
    /// Seconds left before _lastPlayerInput is cleared; it counts down every Update and keeps going
    /// below zero.
    /// </summary>
    private float _sameDirectionSnapDelay;
    //--->

    //<--- Debugging
    private bool debug_drawMovingRay = true;
    /// <summary>
    /// Far-off start values keep the gizmo out of view until the first raycast stores real points.
    /// </summary>
    private Vector3 debug_rayStartPoint = new Vector3(50000f, 50000f, 50000f);
    private Vector3 debug_rayEndPoint = new Vector3(50000f, 50000f, 50000f);
    //--->

    protected override void Awake()
    {
        base.Awake();

        this._costumeCtrl = GetComponent<CostumeCtrl>();
        this._csm = GetComponent<CharacterStateMachine>();
        this._playerCtrl = GetComponent<PlayerCtrlPhase4>();
        this._animator = GetComponentInChildren<Animator>();
        // The capsule is looked up on the animator's GameObject, not on the root.
        this._collider = _animator.GetComponent<CapsuleCollider>();
        this._targetFacing = GetComponentInChildren<TargetFacing>();
        this._charAnimInfo = GetComponentInChildren<CharacterAnimationStateInfo>();
        this._moveTween = HamsterdamExtensions.CreateDummyTween();

        // Static events outlive this object, so each subscription here is matched by an
        // unsubscription in OnDestroy.
        ThirdBossFightStrategy.OnEnterThirdBossFightStrategyEvent += this.OnEnterThirdBossFightStrategyHandler;
        ThirdMiniBossFightStrategy.OnEnterThirdMiniBossFightStrategyEvent += this.OnEnterThirdMiniBossFightStrategyHandler;
        ThirdBossFight_BeatUpStageStrategy.OnEnterThirdBossFightStrategyBeatUpPhaseEvent += this.OnEnterThirdBossFightStrategyBeatUpPhaseHandler;
    }

    protected override void Start()
    {
        base.Start();
        
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        ThirdBossFightStrategy.OnEnterThirdBossFightStrategyEvent -= this.OnEnterThirdBossFightStrategyHandler;
        ThirdMiniBossFightStrategy.OnEnterThirdMiniBossFightStrategyEvent -= this.OnEnterThirdMiniBossFightStrategyHandler;
        ThirdBossFight_BeatUpStageStrategy.OnEnterThirdBossFightStrategyBeatUpPhaseEvent -= this.OnEnterThirdBossFightStrategyBeatUpPhaseHandler;            
    }

    /// <summary>
    /// Probes upward for a neighbouring cage and clicks it. Returns true only when the hit cage is
    /// a BLOCK, and false both for other cage types and when nothing is hit. The ray is 12 units in
    /// the mini boss fight; otherwise it is 0, which TestCageByRayCast turns into 13. A hit also
    /// queues BREAK_UP_CRATE and arms the snap delay at 0.05 s, half of SAME_DIRECTION_SNAP_DELAY.
    /// </summary>
    public bool TryMotionClickUpCage()
    {
        bool canBreak = false;
        float rayFix = GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT ? 12 : 0;
        BossFightCageCtrl cage = TestCageByRayCast(Vector3.up, rayFix);
        if (cage != null)
        {
            canBreak = cage.Type == eBossFightCage.BLOCK;
            // ClickOnce runs for any cage found, not only for blocks.
            cage.ClickOnce();
            // LateUpdate's switch has no case for BREAK_* values, so the next LateUpdate only
            // moves this into _lastPlayerInput and does not move the player.
            _playerInput = eBossStageInput.BREAK_UP_CRATE;
            this.SameDirectionSnapDelay = SAME_DIRECTION_SNAP_DELAY / 2.0f;
        }
        return canBreak;
    }

    /// <summary>
    /// Same as TryMotionClickUpCage, but probes to the left and queues BREAK_LEFT_CRATE.
    /// </summary>
    public bool TryMotionClickLeftCage()
    {
        bool canBreak = false;
        float rayFix = GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT ? 12 : 0;
        BossFightCageCtrl cage = TestCageByRayCast(Vector3.left, rayFix);
        if (cage != null)
        {
            canBreak = cage.Type == eBossFightCage.BLOCK;
            cage.ClickOnce();
            _playerInput = eBossStageInput.BREAK_LEFT_CRATE;
            this.SameDirectionSnapDelay = SAME_DIRECTION_SNAP_DELAY / 2.0f;
        }
        return canBreak;
    }
    /// <summary>
    /// Same as TryMotionClickUpCage, but probes downward and queues BREAK_DOWN_CRATE.
    /// </summary>
    public bool TryMotionClickDownCage()
    {
        bool canBreak = false;
        float rayFix = GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT ? 12 : 0;
        BossFightCageCtrl cage = TestCageByRayCast(Vector3.down, rayFix);
        if (cage != null)
        {
            canBreak = cage.Type == eBossFightCage.BLOCK;
            cage.ClickOnce();
            _playerInput = eBossStageInput.BREAK_DOWN_CRATE;
            this.SameDirectionSnapDelay = SAME_DIRECTION_SNAP_DELAY / 2.0f;
        }
        return canBreak;
    }
    /// <summary>
    /// Same as TryMotionClickUpCage, but probes to the right and queues BREAK_RIGHT_CRATE.
    /// </summary>
    public bool TryMotionClickRightCage()
    {
        bool canBreak = false;
        float rayFix = GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT ? 12 : 0;
        BossFightCageCtrl cage = TestCageByRayCast(Vector3.right, rayFix);
        if (cage != null)
        {
            canBreak = cage.Type == eBossFightCage.BLOCK;
            cage.ClickOnce();
            _playerInput = eBossStageInput.BREAK_RIGHT_CRATE;
            this.SameDirectionSnapDelay = SAME_DIRECTION_SNAP_DELAY / 2.0f;
        }
        return canBreak;
    }

    /// <summary>
    /// Same probe and click as TryMotionClickUpCage, but leaves PlayerInput and the snap delay
    /// untouched, so LastPlayerInput is not affected.
    /// </summary>
    public bool TryClickUpCage()
    {
        bool canBreak = false;
        float rayFix = GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT ? 12 : 0;
        BossFightCageCtrl cage = TestCageByRayCast(Vector3.up, rayFix);
        if (cage != null)
        {
            canBreak = cage.Type == eBossFightCage.BLOCK;
            cage.ClickOnce();
        }
        return canBreak;
    }
    /// <summary>
    /// Left-facing counterpart of TryClickUpCage.
    /// </summary>
    public bool TryClickLeftCage()
    {
        bool canBreak = false;
        float rayFix = GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT ? 12 : 0;
        BossFightCageCtrl cage = TestCageByRayCast(Vector3.left, rayFix);
        if (cage != null)
        {
            canBreak = cage.Type == eBossFightCage.BLOCK;
            cage.ClickOnce();
        }
        return canBreak;
    }
    /// <summary>
    /// Downward counterpart of TryClickUpCage.
    /// </summary>
    public bool TryClickDownCage()
    {
        bool canBreak = false;
        float rayFix = GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT ? 12 : 0;
        BossFightCageCtrl cage = TestCageByRayCast(Vector3.down, rayFix);
        if (cage != null)
        {
            canBreak = cage.Type == eBossFightCage.BLOCK;
            cage.ClickOnce();
        }
        return canBreak;
    }
    /// <summary>
    /// Right-facing counterpart of TryClickUpCage.
    /// </summary>
    public bool TryClickRightCage()
    {
        bool canBreak = false;
        float rayFix = GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT ? 12 : 0;
        BossFightCageCtrl cage = TestCageByRayCast(Vector3.right, rayFix);
        if (cage != null)
        {
            canBreak = cage.Type == eBossFightCage.BLOCK;
            cage.ClickOnce();
        }
        return canBreak;
    }

    protected override void Update()
    {
        // README: Snap 的設計應該是一次就能跳很多層, 難以控制. 所以改成延遲一陣子
        float oldDelay = _sameDirectionSnapDelay;
        this._sameDirectionSnapDelay -= Time.deltaTime;
        // Clears the last input only on the frame the timer crosses from positive to zero or
        // below. Example: set to 0.05 s at 60 fps (about 0.0167 s per frame), it reads about
        // 0.033, then 0.017, then about 0 on the third or fourth Update, which clears it once.
        // Later frames start below zero and do nothing.
        if (oldDelay > 0 && _sameDirectionSnapDelay <= 0.0f)
        {
            this._lastPlayerInput = eBossStageInput.NONE;
        }

        //<--- 測試用代碼, 用鍵盤來控制牠上下左右
        if (!SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION)
        {
            return;
        }
        // Arrow keys call the Move* methods directly and bypass PlayerInput and LateUpdate.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            MoveUp();
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            MoveRight();
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            MoveDown();
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            MoveLeft();
        }
        //--->
    }

    /// <summary>
    /// Runs the mini boss auto-climb first, then performs at most one queued move request per
    /// frame.
    /// </summary>
    protected override void LateUpdate()
    {
        base.LateUpdate();
        BossFightCageCtrl cage = null;

        // Mini boss fight only: the player rises each frame unless a BLOCK cage is directly ahead
        // along the camera's normalized move direction.
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT)
        {
            // While the manager moves the player to the centre, this return also skips the input
            // handling below, so a queued PlayerInput stays pending.
            if (ThirdMiniBossFightManager.Get().HasLockInputAndMoveToCenter)
            {
                return;
            }
            Vector3 dir = ThirdMiniBossFightManager.Get().CameraMove.normalized;
            float Fix = 0.5f;
            // A 0.5-unit ray, so only a block right at the probe's start point stops the climb.
            BossFightCageCtrl forward = TestCageByRayCast(dir, Fix);
            if (forward == null || forward.Type != eBossFightCage.BLOCK)
            {
                Vector3 pos = this.transform.position;
                // Only y changes, by CameraMoveSpeed times the frame time, whatever the camera
                // direction's other components are.
                pos.y += ThirdMiniBossFightManager.Get().CameraMoveSpeed * Time.deltaTime;
                this.transform.position = pos;
                // Zeroes the animator child's local offset so the model sits exactly on the moved
                // root.
                this._animator.transform.localPosition = Vector3.zero;
                this._accuUpdateStandIndexFrames++;
                // Every UPDATE_STAND_INDEX_FRAME frames of climbing, a 5-unit forward ray
                // refreshes the stand index. The -8.5 z offset cancels the default 8.5 in
                // TestCageByRayCast, so this ray starts 6 units above the player's root.
                if (_accuUpdateStandIndexFrames >= UPDATE_STAND_INDEX_FRAME)
                {
                    this._accuUpdateStandIndexFrames = 0;
                    cage = TestCageByRayCast(Vector3.forward, 5, new Vector3(0f, 0f, -8.5f));
                    if (cage != null)
                    {
                        // If the ray hits nothing, the old index is kept.
                        this._standPlatformIndex = ThirdBossFightObjects.Get().GetPlatformIndex(cage);
                    }
                }
            }
           
        }

        // 只吃積攢起來的輸入
        if (_playerInput == eBossStageInput.NONE)
        {
            return;
        }

        // TWO_STEP values call the same Move* method twice in one frame. Values without a case,
        // such as the BREAK_* ones, fall to default and do nothing.
        switch (_playerInput)
        {
            case eBossStageInput.MOVE_LEFT_ONE_STEP: MoveLeft(); break;
            case eBossStageInput.MOVE_LEFT_TWO_STEP: MoveLeft(); MoveLeft(); break;
            case eBossStageInput.MOVE_RIGHT_ONE_STEP: MoveRight(); break;
            case eBossStageInput.MOVE_RIGHT_TWO_STEP: MoveRight(); MoveRight(); break;
            case eBossStageInput.MOVE_UP_ONE_STEP: MoveUp(); break;
            case eBossStageInput.MOVE_UP_TWO_STEP: MoveUp(); MoveUp(); break;
            case eBossStageInput.MOVE_DOWN_ONE_STEP: MoveDown(); break;
            case eBossStageInput.MOVE_DOWN_TWO_STEP: MoveDown(); MoveDown(); break;
            default: break;
        }

        // Runs for every non-NONE input, including unhandled ones, so LastPlayerInput always names
        // the last consumed request.
        _lastPlayerInput = _playerInput;
        _playerInput = eBossStageInput.NONE;
    }

    /// <summary>
    /// In the mini boss fight this delegates to MiniBossMoveUp. Otherwise it probes 13 units up,
    /// hands any cage found to MoveToPlatform and plays the move animation. GenericType encodes
    /// direction for the animator: 0 left, 1 up, 2 right, 3 down, the same in every Move* method.
    /// </summary>
    public void MoveUp()
    {
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT)
        {
            MiniBossMoveUp();
            return;
        }
        
        BossFightCageCtrl cage = TestCageByRayCast(Vector3.up);
        if (cage != null)
        {
            MoveToPlatform(cage, eMoveDirection.UP);
            _animator.SetTrigger(HashIDs.DoMove);
            _animator.SetInteger(HashIDs.GenericType, 1);
        }        
    }

    /// <summary>
    /// Downward counterpart of MoveUp, with GenericType 3.
    /// </summary>
    public void MoveDown()
    {
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT)
        {
            MiniBossMoveDown();
            return;
        }
        
        BossFightCageCtrl cage = TestCageByRayCast(Vector3.down);
        if (cage != null)
        {
            MoveToPlatform(cage, eMoveDirection.DOWN);
            _animator.SetTrigger(HashIDs.DoMove);
            _animator.SetInteger(HashIDs.GenericType, 3);
        }
    }

    /// <summary>
    /// Right-facing counterpart of MoveUp, with GenericType 2.
    /// </summary>
    public void MoveRight()
    {
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT)
        {
            MiniBossMoveRight();
            return;
        }
        
        BossFightCageCtrl cage = TestCageByRayCast(Vector3.right);
        if (cage != null)
        {
            MoveToPlatform(cage, eMoveDirection.RIGHT);
            _animator.SetTrigger(HashIDs.DoMove);
            _animator.SetInteger(HashIDs.GenericType, 2);
        }
    }

    /// <summary>
    /// Left-facing counterpart of MoveUp, with GenericType 0.
    /// </summary>
    public void MoveLeft()
    {
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT)
        {
            MiniBossMoveLeft();
            return;
        }
        
        BossFightCageCtrl cage = TestCageByRayCast(Vector3.left);
        if (cage != null)
        {
            MoveToPlatform(cage, eMoveDirection.LEFT);
            _animator.SetTrigger(HashIDs.DoMove);
            _animator.SetInteger(HashIDs.GenericType, 0);
        }
    }

    /// <summary>
    /// Restarts the blink loop. It cancels any pending step, forces meshes visible so the first
    /// toggle hides them, resets the counter and the 0.03 s gap, then runs the first step
    /// immediately.
    /// </summary>
    public void StartHurtBlink()
    {
        this.RemoveDelayCall(DoHurtBlink);
        this.ShowMeshes();

        this._accuBlinkingTime = 0;
        this._accuBlinkingDelayTime = 0.03f;
        this.DoHurtBlink();
    }

    /// <summary>
    /// Cancels the pending step and leaves the costume visible; DoHurtBlink also calls this when a
    /// run ends.
    /// </summary>
    public void StopHurtBlink()
    {
        this.RemoveDelayCall(DoHurtBlink);
        this.ShowMeshes();
    }

    /// <summary>
    /// One blink step: toggles visibility based on whether the costume is activated, then schedules
    /// itself after a gap grown by GROW_FACTOR. The counter runs 1 to 21, and on the 21st call it
    /// exceeds BLINKING_TIMES and stops. That happens after 20 scheduled gaps totalling 0.03 ×
    /// (1.15 + … + 1.15^20), about 3.5 s.
    /// </summary>
    private void DoHurtBlink()
    {
        if (this._costumeCtrl.GetCurrentCostume().IsActivated())
        {
            this.HideMeshes();
        }
        else
        {
            this.ShowMeshes();
        }
        
        this._accuBlinkingTime += 1;
        // The gap grows before it is used for scheduling, so the first scheduled gap is already
        // 0.0345 s.
        this._accuBlinkingDelayTime *= GROW_FACTOR;
        if (this._accuBlinkingTime > BLINKING_TIMES)
        {
            this.StopHurtBlink();
            return;
        }
        this.SetDelayCall(this._accuBlinkingDelayTime, DoHurtBlink);
    }

    private void ShowMeshes()
    {
        // DoHurtBlink reads the activation state to choose the next toggle, so activation must
        // change together with mesh visibility.
        this._costumeCtrl.GetCurrentCostume().Actiavte();
        this._costumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.ALL).ForEach((mesh) =>
        {
            mesh.gameObject.SetActive(true);
        });
    }

    private void HideMeshes()
    {
        this._costumeCtrl.GetCurrentCostume().Deactivate();
        this._costumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.ALL).ForEach((mesh) =>
        {
            mesh.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Multiplies the current gap by GROW_FACTOR once per counted step. Right after StartHurtBlink
    /// the counter is 1 and the gap 0.0345, giving 0.0345 × 1.15 ≈ 0.0397; with the counter at 0
    /// the gap is returned unchanged.
    /// </summary>
    public float GetHurtInvincibleDuration()
    {
        float rsult = this._accuBlinkingDelayTime;
        for (int i = 0; i < this._accuBlinkingTime; i++)
        {
            rsult *= GROW_FACTOR;
        }
        return rsult;
    }

    /// <summary>
    /// Cast ray around to find avaliable cage ahead
    /// </summary>
    /// <param name="maxDistance">0 uses the default distance of 13 units</param>
    private BossFightCageCtrl TestCageByRayCast(Vector3 direction, float maxDistance = 0,  Vector3? startOffset = null)
    {
        // Zero means the 13-unit default, so a caller cannot ask for a zero-length ray.
        maxDistance = maxDistance == 0 ? 13.0f : maxDistance;
        // The ray starts 6 units up and 8.5 along z from the player's root; callers pass a -8.5 z
        // offset to cancel the z part.
        Vector3 startPoint = this.transform.position + new Vector3(0f, 6f, 8.5f);
        if (startOffset.HasValue)
        {
            startPoint += startOffset.Value;
        }
        Ray raycast = new Ray(startPoint, direction);

        BossFightCageCtrl currentCtrl = null;
        // When the player is parented, the cage found from its grandparent upward is skipped, so
        // the ray does not return the platform the player stands on.
        if (this.transform.parent != null)
        {
            currentCtrl = this.transform.parent.parent.GetComponentInParent<BossFightCageCtrl>();
        }
        BossFightCageCtrl targetCtrl = null;
        // Layer mask -5 has every bit set except bit 2, Unity's Ignore Raycast layer.
        RaycastHit[] hits = Physics.RaycastAll(raycast, maxDistance, -5);
        // RaycastAll does not sort results by distance, so this takes the first qualifying hit in
        // array order.
        foreach (RaycastHit hit in hits)
        {
            BossFightCageCtrl ctrl = hit.collider.GetComponentInParent<BossFightCageCtrl>();
            if (ctrl != null && ctrl != currentCtrl)
            {
                targetCtrl = ctrl;
                break;
            }
        }

        // Stored for OnDrawGizmos.
        this.debug_rayStartPoint = startPoint;
        this.debug_rayEndPoint = startPoint + direction * maxDistance;
        // In the boss fight, a ray whose end point reaches y 50 finds nothing. For an upward
        // 13-unit ray from a root at y 31, the end is 31 + 6 + 13 = 50, so the cutoff applies.
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_BOSS_FIGHT && debug_rayEndPoint.y >= 50 )
        {
            targetCtrl = null;
        }
        return targetCtrl;
    }

    /// <summary>
    /// Editor gizmo for the last probe: a red line, a yellow start sphere and a green end sphere.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (debug_drawMovingRay)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(this.debug_rayStartPoint, this.debug_rayEndPoint);

            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(this.debug_rayStartPoint, 2.5f);

            Gizmos.color = Color.green;
            Gizmos.DrawSphere(this.debug_rayEndPoint, 2.5f);
        }
    }

    /// <summary>
    /// Boss fight move to a cage found by raycast. It closes the door of the cage being left, picks
    /// the new stand index, tweens to the cage's ClimbLocator in 0.03 s, and on completion parents
    /// the player to it. The direction only orients the trail effect.
    /// </summary>
    private void MoveToPlatform(BossFightCageCtrl ctrl, eMoveDirection moveDirection)
    {
        if (ctrl == null)
        {
            return;
        }

        if (ctrl.Type == eBossFightCage.BLOCK)
        {
            return;
        }

        // 把以前的 Door 關上
        BossFightCageCtrl prevPlatform = null;
        // Unparented players look up the previous cage by stored index; parented ones use the cage
        // above their grandparent transform, as in TestCageByRayCast.
        if (this.transform.parent == null)
        {
            prevPlatform = ThirdBossFightObjects.Get().GetPlatform(_standPlatformIndex);
        }
        else
        {
            prevPlatform = this.transform.parent.parent.GetComponentInParent<BossFightCageCtrl>();
        }
        if (prevPlatform != null)
        {
            prevPlatform.TryCloseDoor();
        }

        // player站在捉籠平台的切換
        int index = ThirdBossFightObjects.Get().GetPlatformIndex(ctrl);
        // Cages outside 0 to _highestClimbCageIndex - 1 are accepted only while falling, and then
        // the stand index comes from FallingIndex. With the default 9, index 9 is refused unless
        // that cage is falling; an index of -1 is handled the same way.
        if (index < 0 || index >= this._highestClimbCageIndex)
        {
            if (!ctrl.IsFalling)
            {
                return;
            }
            this._standPlatformIndex = ctrl.FallingIndex;
        }
        else
        {
            this._standPlatformIndex = index;
        }

        FMODAudioManager.Get().PlayOneShot(FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.MovementWooshEvent);
        PlayerRigParticles.ActivateEffects(HamsterdamDefine.RE_RUNNING);

        Vector3 targetPos = ctrl.ClimbLocator.position;
        // Stored in _moveTween so MoveToPlatform(int) will not start while this plays and
        // KillMoveTween can stop it.
        _moveTween = DOTween.To(() => this.transform.position, value => this.transform.position = value, targetPos, 0.03f)
            .OnComplete(() =>
            {
                PlayerRigParticles.DeactivateEffects(HamsterdamDefine.RE_RUNNING);

                // If the strategy changed during the tween, the player is neither attached nor
                // able to free a citizen.
                if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_BOSS_FIGHT &&
                    GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_MINI_BOSS_FIGHT)
                {
                    return;
                }

                if (ctrl != null)
                {
                    //<--- 如果是有魔虫則解救他, 而且同時打開門
                    if (ctrl.Type == eBossFightCage.HAS_CITIZEN)
                    {
                        // The type changes before the door opens and before CollectCitizen, so
                        // reaching the same cage again does not collect its citizen a second time.
                        ctrl.SetType(eBossFightCage.RELEASE_CITIZEN, false);

                        ctrl.TryOpenDoor();
                        ThirdBossFightManager.Get().CollectCitizen();

                        _animator.SetTrigger(HashIDs.DoUnlockCage);
                    }
                    //--->
                    ctrl.AttachObject(this.transform);
                    _animator.transform.localPosition = Vector3.zero;
                    _animator.transform.localRotation = Quaternion.identity;
                }

                // The trail is hidden 0.05 s after arrival.
                this.SetDelayCall(0.05f, () =>
                 {

                     PlayerRigParticles.DeactivateEffects(HamsterdamDefine.RE_RUNNING_LINE);
                 });


            })
            ;

        //Hardcode 旋轉設定, 用尾線作出方向效果, 等速度省的好調整
        if (moveDirection != eMoveDirection.NONE)
        {
            float rotation = 0;
            // Maps direction to a z rotation for the trail: RIGHT 0, DOWN -90, LEFT -180, UP -270;
            // NONE skips this block.
            rotation = moveDirection == eMoveDirection.LEFT ? -180 : rotation;
            rotation = moveDirection == eMoveDirection.UP ? -270 : rotation;
            rotation = moveDirection == eMoveDirection.RIGHT ? 0 : rotation;
            rotation = moveDirection == eMoveDirection.DOWN ? -90 : rotation;

            // All running-line effects get the same local offset and rotation and are switched on;
            // the delayed call scheduled on completion switches them off.
            GameObject[] effects = PlayerRigParticles.GetEffects(HamsterdamDefine.RE_RUNNING_LINE);
            foreach (GameObject effect in effects)
            {
                effect.transform.localPosition = new Vector3(0, 2.5f, 0);
                effect.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, rotation));
                effect.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Index-based move, also used by TryUpdateCurrentAttachedCage. It is ignored while a move
    /// tween plays or when index is outside 0 to _highestClimbCageIndex - 1. With snap it attaches
    /// immediately; otherwise it tweens in 0.1 s to the platform position shifted -8.5 on z and
    /// attaches on completion.
    /// </summary>
    internal void MoveToPlatform(int index, bool snap = false)
    {
        if (_moveTween.IsPlaying())
        {
            return;
        }

        if (index < 0 || index >= this._highestClimbCageIndex)
        {
            return;
        }

        BossFightCageCtrl ctrl = ThirdBossFightObjects.Get().GetPlatform(index);
        Vector3 targetPos = ThirdBossFightObjects.Get().GetPlatformPosition(index) + new Vector3(0f, 0f, -8.5f);
        // With no cage at that index, snap still teleports to the computed position without
        // attaching; without snap nothing happens and the stand index is unchanged.
        if (ctrl == null)
        {
            if (snap)
            {
                this.transform.position = targetPos;
                this._animator.transform.localPosition = Vector3.zero;
            }
            return;
        }

        if (ctrl.Type == eBossFightCage.BLOCK)
        {
            return;
        }

        eMoveDirection direction = eMoveDirection.NONE;
        // Integer division by 3, so a difference of 3 or more counts as vertical. Example from
        // index 4: target 7 gives 3/3 = 1, UP; target 1 gives DOWN; target 5 gives 0, RIGHT;
        // target 3 gives LEFT; target 4 itself gives RIGHT.
        int cageOffset = Mathf.Abs(index - this._standPlatformIndex) / 3;
        if (cageOffset >= 1)
        {
            if (index - this._standPlatformIndex > 0)
            {
                direction = eMoveDirection.UP;
            }
            else
            {
                direction = eMoveDirection.DOWN;
            }
        }
        else
        {
            if (index < this._standPlatformIndex)
            {
                direction = eMoveDirection.LEFT;
            }
            else
            {
                direction = eMoveDirection.RIGHT;
            }
        }

        // Updated before the tween starts, so StandPlatformIndex already names the destination
        // during the move.
        this._standPlatformIndex = index;

        // Snap skips the tween, the citizen release and the trail effect.
        if (snap)
        {
            ctrl.AttachObject(this.transform);
            _animator.transform.localPosition = Vector3.zero;
            _animator.transform.localRotation = Quaternion.identity;
            return;
        }

        // Unlike the raycast overload, this one has no strategy check, no sound and no
        // running-effect handling.
        _moveTween = DOTween.To(() => this.transform.position, value => this.transform.position = value, targetPos, 0.1f)
            .OnComplete(() =>
            {
                if (ctrl != null)
                {
                    //<--- 如果是有魔虫則解救他, 而且同時打開門
                    if (ctrl.Type == eBossFightCage.HAS_CITIZEN)
                    {
                        ctrl.SetType(eBossFightCage.RELEASE_CITIZEN, false);

                        ctrl.TryOpenDoor();
                        ThirdBossFightManager.Get().CollectCitizen();

                        _animator.SetTrigger(HashIDs.DoUnlockCage);
                    }
                    //--->
                    ctrl.AttachObject(this.transform);
                    _animator.transform.localPosition = Vector3.zero;
                    _animator.transform.localRotation = Quaternion.identity;
                }

                this.SetDelayCall(0.05f, () =>
                {

                    PlayerRigParticles.DeactivateEffects(HamsterdamDefine.RE_RUNNING_LINE);
                });


            })
            ;

        // HC: 尾線作出方向
        if (direction != eMoveDirection.NONE)
        {
            float rotation = 0;
            rotation = direction == eMoveDirection.LEFT ? -180 : rotation;
            rotation = direction == eMoveDirection.UP ? -270 : rotation;
            rotation = direction == eMoveDirection.RIGHT ? 0 : rotation;
            rotation = direction == eMoveDirection.DOWN ? -90 : rotation;

            GameObject[] effects = PlayerRigParticles.GetEffects(HamsterdamDefine.RE_RUNNING_LINE);
            foreach (GameObject effect in effects)
            {
                effect.transform.localPosition = new Vector3(0, 2.5f, 0);
                effect.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, rotation));
                effect.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Stops any move in progress; a killed tween does not run its OnComplete, so the player is not
    /// attached to the target cage.
    /// </summary>
    public void DoDeadHandler()
    {
        this._moveTween.Kill();
    }

    public void KillMoveTween()
    {
        this._moveTween.Kill();
    }
    
    /// <summary>
    /// Counts the hit in BeenCrushCount and raises DizzyLastHitCutsceneEvent through TryInvoke.
    /// </summary>
    public void DoDizzyLastHitCutscene()
    {
        this._beenCrushCount += 1;
        HamsterdamExtensions.TryInvoke(DizzyLastHitCutsceneEvent);
    }

    public void LockPlayerInput()
    {
        _lockInput = true;
    }

    /// <summary>
    /// Upward move is refused while the stop-up trigger exists and IsVisibleFrom(Camera.main)
    /// returns false. A 12-unit probe must then find a cage for the move; the tutorial hint closes
    /// whether or not one was found.
    /// </summary>
    private void MiniBossMoveUp()
    {
        if (_stopMoveUpTrigger != null && !this._stopMoveUpTrigger.IsVisibleFrom(Camera.main))
        {
            return;
        }
        
        Vector3 direction = new Vector3(0f, 1f, 0f);
        BossFightCageCtrl cage = TestCageByRayCast(direction, 12);
        if (cage != null)
        {
            MiniBossMoveToPlatform(cage, direction);
            _animator.SetTrigger(HashIDs.DoMove);
            _animator.SetInteger(HashIDs.GenericType, 1);
        }
        
        UITutorialOtherStage.Instance.CloseMiniBoss3TutorialHint();
    }
    
    /// <summary>
    /// Same as MiniBossMoveUp, but gated by IsAbleToMoveDown.
    /// </summary>
    private void MiniBossMoveDown()
    {
        if (!IsAbleToMoveDown())
        {
            return;
        }
        
        Vector3 direction = new Vector3(0f, -1f, 0f);
        BossFightCageCtrl cage = TestCageByRayCast(direction, 12);
        if (cage != null)
        {
            MiniBossMoveToPlatform(cage, direction);
            _animator.SetTrigger(HashIDs.DoMove);
            _animator.SetInteger(HashIDs.GenericType, 3);
        }
        
        UITutorialOtherStage.Instance.CloseMiniBoss3TutorialHint();
    }
    
    /// <summary>
    /// Horizontal mini boss moves have no trigger gate: a 12-unit probe to the right, then the
    /// move.
    /// </summary>
    private void MiniBossMoveRight()
    {
        Vector3 direction = new Vector3(1f, 0f, 0f);
        BossFightCageCtrl cage = TestCageByRayCast(direction, 12);
        if (cage != null)
        {
            MiniBossMoveToPlatform(cage, direction);
            _animator.SetTrigger(HashIDs.DoMove);
            _animator.SetInteger(HashIDs.GenericType, 2);
        }
        
        UITutorialOtherStage.Instance.CloseMiniBoss3TutorialHint();
    }
    
    private void MiniBossMoveLeft()
    {
        Vector3 direction = new Vector3(-1f, 0f, 0f);
        BossFightCageCtrl cage = TestCageByRayCast(direction, 12);
        if (cage != null)
        {
            MiniBossMoveToPlatform(cage, direction);
            _animator.SetTrigger(HashIDs.DoMove);
            _animator.SetInteger(HashIDs.GenericType, 0);
        }
        
        UITutorialOtherStage.Instance.CloseMiniBoss3TutorialHint();
    }

    /// <summary>
    /// Mini boss move: the cage only validates the move and sets the stand index, and the player is
    /// not parented to it. Position jumps instantly by CageOffset.x along direction, and horizontal
    /// moves snap x to one of three columns: -13, 0 or 13.
    /// </summary>
    private void MiniBossMoveToPlatform(BossFightCageCtrl ctrl, Vector3 direction)
    {
        if (ctrl == null)
        {
            return;
        }
        
        if (ctrl.Type == eBossFightCage.BLOCK)
        {
            return;
        }
        
        // player站在捉籠平台的切換
        _standPlatformIndex = ThirdBossFightObjects.Get().GetPlatformIndex(ctrl); 
        FMODAudioManager.Get().PlayOneShot(FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.MovementWooshEvent);

        // Vertical moves also use the x component of CageOffset as their step.
        Vector3 targetPos = this.transform.position + direction * ThirdBossFightObjects.Get().CageOffset.x;
        if (Mathf.Abs(direction.x) > 0)
        {
            // Thresholds at ±6.5 pick the nearest column. If CageOffset.x were 13, moving right
            // from x 0 gives 13, and moving right from x 13 gives 26, which snaps back to 13, so
            // the player stays in the outer column.
            if (targetPos.x < -6.5)
            {
                targetPos.x = -13;
            }
            else if (targetPos.x > 6.5)
            {
                targetPos.x = 13;
            }
            else
            {
                targetPos.x = 0;
            }           
        }
        
        this.transform.position = targetPos;
        this._animator.transform.localPosition = Vector3.zero;
         
        this.SetDelayCall(0.05f, () =>
        { 
            PlayerRigParticles.DeactivateEffects(HamsterdamDefine.RE_RUNNING_LINE);
        });

        //Hardcode 旋轉設定, 用尾線作出方向效果, 等速度省的好調整
        float rotation = 0;
        // Later lines win, but an axis-aligned direction matches only one, giving the same angles
        // as MoveToPlatform.
        rotation = direction.x < 0f ? -180 : rotation;
        rotation = direction.y > 0f ? -270 : rotation;
        rotation = direction.x > 0f ? 0 : rotation;
        rotation = direction.y < 0f ? -90 : rotation;

        GameObject[] effects = PlayerRigParticles.GetEffects(HamsterdamDefine.RE_RUNNING_LINE);
        foreach (GameObject effect in effects)
        {
            effect.transform.localPosition = new Vector3(0, 2.5f, 0);
            effect.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, rotation));
            effect.SetActive(true);
        }
    }
    
    /// <summary>
    /// Reports stomp damage through DoGetBossRegularHitEvent, then only logs a warning if the cage
    /// has no platform index.
    /// </summary>
    public void PlatformBreakHurt(BossFightCageCtrl cageCtrl)
    {
        if (this.DoGetBossRegularHitEvent != null)
        {
            this.DoGetBossRegularHitEvent.Invoke(HamsterdamParameter.Instance.UsingParam.ThirdBossFightParameter.StompDamage);

        }
        int index = ThirdBossFightObjects.Get().GetPlatformIndex(cageCtrl);
        if (index == -1)
        {
            Debug.LogWarning("Pim is falling from a null platform?");
            return;
        }
    }

    /// <summary>
    /// Re-reads the stand index from the cage on the player's grandparent transform; does nothing
    /// when unparented or when that object has no BossFightCageCtrl.
    /// </summary>
    public void TryUpdateCurrentStandPlatformIndex()
    {
        Transform parent = this.transform.parent;
        if (parent == null || parent.parent == null)
        {
            return;
        }

        BossFightCageCtrl ctrl = parent.parent.GetComponent<BossFightCageCtrl>();
        if (ctrl == null)
        {
            return;
        }

        this._standPlatformIndex = ThirdBossFightObjects.Get().GetPlatformIndex(ctrl);
    }

    /// <summary>
    /// Re-runs MoveToPlatform(int) on the stored index without snap, so it tweens back onto that
    /// cage and reattaches. The same tween, range and BLOCK guards apply, and equal indexes give a
    /// RIGHT trail.
    /// </summary>
    public void TryUpdateCurrentAttachedCage()
    {
        this.MoveToPlatform(this._standPlatformIndex);
    }

    /// <summary>
    /// Boss fight setup: idle state, default controller, targeting off, and the player starts
    /// attached to platform B_2, which is emptied first.
    /// </summary>
    private void OnEnterThirdBossFightStrategyHandler()
    {
        this._csm.SetState(new Character.State.Pim.BossFight.ThirdBossFightIdle());
        this._animator.runtimeAnimatorController = this._defaultAnimatorController;
        this._targetFacing.SetTarget(null);
        this._targetFacing.SetIsTargeting(false);
        this._targetFacing.enabled = false;
        BossFightCageCtrl ctrl = ThirdBossFightObjects.Get().GetPlatform(eBossFightPlane.B_2);
        this._standPlatformIndex = ThirdBossFightObjects.Get().GetPlatformIndex(ctrl);
        ctrl.SetType(eBossFightCage.EMPTY, false);
        ctrl.AttachObject(this.transform);
        this._animator.transform.localPosition = Vector3.zero;
        this._animator.transform.localRotation = Quaternion.identity;

    }

    /// <summary>
    /// Mini boss setup: creates three 5-unit child box triggers placed above, below and under the
    /// player, enlarges the capsule, and swaps the controller.
    /// </summary>
    private void OnEnterThirdMiniBossFightStrategyHandler()
    {
        this._csm.SetState(new Character.State.Pim.BossFight.ThirdBossFightIdle());

        GameObject gObj = new GameObject("StopMoveUpTrigger@3rdMiniBoss");
        gObj.transform.SetParent(this.transform);
        this._stopMoveUpTrigger = gObj.AddComponent<BoxCollider>();
        this._stopMoveUpTrigger.isTrigger = true;
        this._stopMoveUpTrigger.center = new Vector3(0f, 15f, 10f);
        this._stopMoveUpTrigger.size = new Vector3(5f, 5f, 5f);
        
        gObj = new GameObject("StopMoveDownTrigger@3rdMiniBoss");
        gObj.transform.SetParent(this.transform);
        this._stopMoveDownTrigger = gObj.AddComponent<BoxCollider>();
        this._stopMoveDownTrigger.isTrigger = true;
        this._stopMoveDownTrigger.center = new Vector3(0f, -10f, 10f);
        this._stopMoveDownTrigger.size = new Vector3(5f, 5f, 5f);
        
        gObj = new GameObject("ClimbUpTrigger@3rdMiniBoss");
        gObj.transform.SetParent(this.transform);
        this._autoMoveUpTrigger = gObj.AddComponent<BoxCollider>();
        this._autoMoveUpTrigger.isTrigger = true;
        this._autoMoveUpTrigger.center = new Vector3(0f, -6.5f, 0f);
        this._autoMoveUpTrigger.size = new Vector3(5f, 5f, 5f);

        if (this._collider != null)
        {
            this._collider.height = 7.0f;
            this._collider.center = new Vector3(this._collider.center.x, this._collider.center.y + 2f, this._collider.center.z);
        }
        
        this._animator.runtimeAnimatorController = this._3rdMiniBosstAnimatorController;
        this._targetFacing.SetTarget(null);
        this._targetFacing.SetIsTargeting(false);
        this._targetFacing.enabled = false;
        
        BossFightCageCtrl ctrl = ThirdBossFightObjects.Get().GetPlatform(eBossFightPlane.B_2);
        this._standPlatformIndex = ThirdBossFightObjects.Get().GetPlatformIndex(ctrl);
        ctrl.SetType(eBossFightCage.EMPTY, false);
        ctrl.AttachObject(this.transform);
        // SetParent(null) keeps the world position reached by attaching, but the player no longer
        // follows the cage; LateUpdate then moves the root itself.
        this.transform.SetParent(null);
        this._animator.transform.localPosition = Vector3.zero;
        this._animator.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// The beat-up phase only swaps the state and controller; the stand cage and parenting are left
    /// as they are.
    /// </summary>
    private void OnEnterThirdBossFightStrategyBeatUpPhaseHandler()
    {
        this._csm.SetState(new Character.State.Pim.BossFight.ThirdBossFightBeatUpPhaseIdle());
        this._animator.runtimeAnimatorController = this._phase3AnimatorController;
    }

    /// <summary>
    /// True unless the stop-down trigger exists and IsVisibleFrom(Camera.main) returns false, so it
    /// is true until the mini boss handler has created the trigger.
    /// </summary>
    public bool IsAbleToMoveDown()
    {
        if (_stopMoveDownTrigger != null && !this._stopMoveDownTrigger.IsVisibleFrom(Camera.main))
        {
            return false;
        }
        return true;
    }

    public bool LockInput
    {
        get
        {
            return _lockInput;
        }
    }

    public Animator Animator
    {
        get
        {
            return _animator;
        }
    }

    public int BeenCrushCount
    {
        get
        {
            return _beenCrushCount;
        }
    }

    public CharacterStateMachine StateMachine
    {
        get
        {
            return this._csm;
        }
    }

    public int StandPlatformIndex
    {
        get
        {
            return this._standPlatformIndex;
        }
    }

    public bool EnableMoveVertical
    {
        get
        {
            return this._enableMoveVertical;
        }
    }

    /// <summary>
    /// Setting a value queues it for the next LateUpdate and replaces any request still pending.
    /// </summary>
    public eBossStageInput PlayerInput
    {
        get
        {
            return this._playerInput;
        }
        set
        {
            this._playerInput = value;
        }
    }

    /// <summary>
    /// Cleared by Update when the snap delay runs out.
    /// </summary>
    public eBossStageInput LastPlayerInput
    {
        get
        {
            return this._lastPlayerInput;
        }
        set
        {
            this._lastPlayerInput = value;
        }
    }

    /// <summary>
    /// Exclusive upper bound for both MoveToPlatform overloads; only falling cages may exceed it,
    /// and only in the raycast overload.
    /// </summary>
    public int HighestClimbCageIndex
    {
        get
        {
            return this._highestClimbCageIndex;
        }
        set
        {
            this._highestClimbCageIndex = value;
        }
    }

    /// <summary>
    /// A positive value restarts the countdown after which Update clears LastPlayerInput; zero or
    /// less does nothing until a positive value is set again.
    /// </summary>
    public float SameDirectionSnapDelay
    {
        get
        {
            return this._sameDirectionSnapDelay;
        }
        set
        {
            this._sameDirectionSnapDelay = value;
        }
    }
}
