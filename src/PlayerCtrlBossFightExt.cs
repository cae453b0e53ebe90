/*
 * Drives the player during boss fights on a grid of platforms, three columns per height row, with
 * the flat index computed as column plus row times three. Movement requests check the column
 * bounds, plane status and blocking before updating the column. Each accepted move registers the
 * new index with the platform object manager and starts a short tween toward the goal locator.
 * Completion runs through the tween or through the phase-4 controller's transition-end animation
 * event. State changes into idle, attacking, beat-up or dummy are gated on the game not having
 * ended and the player being alive; strategy-entry events reset the state machine and animator
 * controller.
 */
using System;
using DG.Tweening;
using Character.State.Pim.BossFight;
using Ellerel.Character.CustomStructure;
using UnityEngine;
using Random = UnityEngine.Random;

// ReSharper disable CheckNamespace
// ReSharper disable RedundantCast

public class PlayerCtrlBossFightExt : BaseCharacterCtrl
{
    [SerializeField] private RuntimeAnimatorController _defaultAnimatorController;
    /// <summary>
    /// Holds the snap-to-goal callback of the latest transition so the animation event can finish
    /// it; cleared after one use.
    /// </summary>
    private Action transitionEndCallback;
    
    public Action<float> DoGetBossRegularHitEvent;
    public Action<AnimationEvent> LastHitAnimEvent;
    public Action<AnimationEvent> ThrowCitizenOutAnimEvent;

    private CharacterStateMachine _csm;
    private TargetFacing _targetFacing;
    private PlayerCtrlPhase4 _playerCtrl;
    private CharacterAnimationStateInfo _charAnimInfo;
    
    private bool _isAbleToMove = true;
    private bool _isAbleClimbingFloor = false;
    
    /// <summary>
    /// Column on the current row, kept in 0..2 by the move guards; starts at 1, the centre.
    /// </summary>
    private int _currentLocIndex = 1;
    private int _currentHeightIndex = 0;
    
    /// <summary>
    /// Starts as a dummy tween so DoTransition can call Kill on it before any real move has
    /// happened.
    /// </summary>
    private Tweener _moveTween;
    
    protected override void Awake()
    {
        base.Awake();
        _csm = GetComponent<CharacterStateMachine>();
        _playerCtrl = GetComponent<PlayerCtrlPhase4>();
        _animator = GetComponentInChildren<Animator>();
        _targetFacing = GetComponentInChildren<TargetFacing>();
        _charAnimInfo = GetComponentInChildren<CharacterAnimationStateInfo>();
        _moveTween = HamsterdamExtensions.CreateDummyTween();
        
        // Subscriptions made here are removed in OnDestroy, so static strategy events do not keep
        // calling a destroyed object.
        _playerCtrl.TransitionEndAnimEvent += TransitionEndProcess;
        BossFightStrategy.OnEnterBossFightStrategyEvent += OnEnterBossFightStrategyHandler;
        FirstMiniBossFightStrategy.OnEnterFirstMiniBossFightStrategyEvent += OnEnterFirstMiniBossFightStrategyHandler;
    }
    
    protected override void Start()
    {
        base.Start();
        // Initial index is 1 + 0 * 3 = 1, the centre platform of the bottom row.
        int index = _currentLocIndex + _currentHeightIndex * 3;
        BossFightObjects.Get().ObjectOnPlatformMgr.Register(this, index);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The platform manager owner may already be gone during scene teardown, so unregistering
        // is skipped then.
        if (BossFightObjects.Get() != null)
        {
            BossFightObjects.Get().ObjectOnPlatformMgr.UnRegister(this);
        }
        _playerCtrl.TransitionEndAnimEvent -= TransitionEndProcess;
        BossFightStrategy.OnEnterBossFightStrategyEvent -= OnEnterBossFightStrategyHandler;
        FirstMiniBossFightStrategy.OnEnterFirstMiniBossFightStrategyEvent -= OnEnterFirstMiniBossFightStrategyHandler;
    }
    
    public void DoGetBossRegularHit(float damage)
    {
        if (DoGetBossRegularHitEvent != null)
        {
            DoGetBossRegularHitEvent(damage);
        }
    }
    
    /// <summary>
    /// Callers must call SetTransitionGoal first, because the tween reads its destination from
    /// CurrentGoal. The previous move tween is killed without completing, so its snap callback is
    /// dropped and only this move's callback runs.
    /// </summary>
    private void DoTransition(Action completeCallback, bool moveLeft = false)
    {
        FMODAudioManager.Get().PlayOneShot(FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.MovementWooshEvent);
        _moveTween.Kill(false);
        Transform target,goal;
        Quaternion oldLocalRotation;
        target = _animator.transform;
        goal = _charAnimInfo.CurrentGoal;
        oldLocalRotation = target.localRotation;
        // Moves position to the goal over 0.04 s while blending rotation by the tween's elapsed
        // fraction. On completion it snaps via the callback and turns off the running-line effect
        // 0.1 s later.
        _moveTween = DOTween
            .To(() => target.position, value => target.position = value, goal.position, 0.04f)
            .OnUpdate(() =>
            {
                target.localRotation = Quaternion.Lerp(oldLocalRotation,goal.localRotation,_moveTween.ElapsedPercentage(true));
            })
            .OnComplete(() =>
            {
                completeCallback();
                this.SetDelayCall(0.1f, () =>
                {
                    PlayerRigParticles.DeactivateEffects(HamsterdamDefine.RE_RUNNING_LINE);
                });
            });
        // The same callback can also be reached through TransitionEndProcess. Both paths only set
        // the animator transform to the goal's position and rotation, so running it twice gives
        // the same pose.
        transitionEndCallback = completeCallback;

        GameObject[] effects = PlayerRigParticles.GetEffects(HamsterdamDefine.RE_RUNNING_LINE);
        foreach (var particleEffect in effects)
        {
            // A negative X scale mirrors the running-line effect for leftward moves.
            particleEffect.transform.localScale = !moveLeft ? Vector3.one : new Vector3(-1, 1, 1);
            particleEffect.SetActive(true);
        }

        if (moveLeft)
        {
            _animator.SetInteger(HashIDs.GenericType, 0);
        }
        else
        {
            _animator.SetInteger(HashIDs.GenericType, 1);
        }

        // The integer overload of Random.Range excludes the upper bound, so this yields 0 or 1,
        // picking one of two move animation variants.
        float randIndex = Random.Range(0, 2);
        _animator.SetFloat(HashIDs.GenericFloatType, randIndex);
        
        _animator.SetTrigger(HashIDs.DoMove);
    }
    
    public void TransitionEndProcess()
    {
        // Outside the boss-fight and third-boss-fight strategies, the transition-end animation
        // event is ignored and any pending callback stays stored.
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.BOSS_FIGHT
            && GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.THIRD_BOSS_FIGHT)
        {
            return;
        } 
        
        if (transitionEndCallback != null)
        {
            transitionEndCallback();
            transitionEndCallback = null;
        }
    }
    
    public void EnterBossFightBeatUp()
    {
        if (PrototypePhase4Manager.Instance.IsGameEnd)
        {
            return;
        }

        if (PlayerCtrlPhase4.Instance.PimmHPCtrl.IsDead())
        {
            return;
        }
        
		// Unlike the idle and attacking entries, this sets no animator parameters.
		_csm.SetState(typeof(BossFightBeatUp));
    }
    
    public void EnterBossFightIdle()
    {
        if (PrototypePhase4Manager.Instance.IsGameEnd)
        {
            return;
        }

        if (PlayerCtrlPhase4.Instance.PimmHPCtrl.IsDead())
        {
            return;
        }        
        
        _csm.SetState(typeof(BossFightIdle));
        _animator.SetInteger(HashIDs.IdleType, 0);
        _animator.SetTrigger(HashIDs.Reset);
    }

    public void EnterDummyState()
    {
        _csm.SetState(typeof(DummyState));
    }
    
    public void EnterBossFightAttacking()
    {
        if (PrototypePhase4Manager.Instance.IsGameEnd)
        {
            return;
        }

        if (PlayerCtrlPhase4.Instance.PimmHPCtrl.IsDead())
        {
            return;
        }
        // Attacking always starts from the centre column of the current row, and the player is
        // re-registered at that index, e.g. row 1 gives 1 + 1 * 3 = 4.
        _csm.SetState(typeof(BossFightAttacking));
        MoveCenter();
        int index = _currentLocIndex + _currentHeightIndex * 3;
        
        BossFightObjects.Get().ObjectOnPlatformMgr.Register(this, index);
        _animator.SetInteger(HashIDs.IdleType, 1);
        _animator.SetTrigger(HashIDs.Reset);
        _animator.SetBool(HashIDs.ToRegularAttack, false);
        // The ToRegularAttack flag is cleared and regular attacks are locked so entering this
        // state does not carry over an earlier attack request.
        PlayerCtrlPhase4.Instance.LockRegularAttack();
    }
    
    public void MoveCenter()
    {
        // From column 1 or 2 the move is flagged as leftward; only from column 0 is it rightward.
        bool moveLeft = _currentLocIndex >= 1;
        _currentLocIndex = 1;
        var goal = BossFightManager.Get().GetMoveLocatorByIndex(_currentLocIndex, _currentHeightIndex);
        _charAnimInfo.SetTransitionGoal(goal);
        DoTransition(() =>
        {
            _animator.transform.position = goal.position;
            _animator.transform.localRotation = goal.localRotation;
        },moveLeft);
    }

    public void MoveRight()
    {
        // Column 2 is the rightmost of three, so no move is made.
        if (_currentLocIndex >= 2)
        {
            return;
        }
        
        if (BossFightObjects.Get().ObjectOnPlatformMgr.IsFalling(this))
        {
            return;
        }

        int index = _currentLocIndex + 1;
        // Despite its name, this is the flat platform index of the destination, e.g. column 2 on
        // row 1 gives 2 + 3 = 5.
        int heightIndex = index + _currentHeightIndex * 3;

        var planStatus = BossFightManager.Get().PlaneDatas[heightIndex].CurrentStatus;
        // Planes occupied by a boss hand or broken cannot be entered; the player stays in place.
        if (planStatus == eBossFightPlaneStatus.HAS_BOSS_HAND || planStatus == eBossFightPlaneStatus.PLATFORM_BREAK)
        {
            return;
        }
        
        if (BossFightObjects.Get().ObjectOnPlatformMgr.IsBlocking(heightIndex))
        {
            return;
        }
        // The column is updated before the tween runs, so later moves and CurrentLocIndex see the
        // destination immediately.
        _currentLocIndex = index;
        var goal = BossFightManager.Get().GetMoveLocatorByIndex(index, _currentHeightIndex);
        _charAnimInfo.SetTransitionGoal(goal);
        DoTransition(() =>
        {
            _animator.transform.position = goal.position;
            _animator.transform.localRotation = goal.localRotation;
        });
        // Registration happens as soon as the move starts, not when the tween finishes.
        BossFightObjects.Get().ObjectOnPlatformMgr.Register(this, heightIndex);
        UITutorialOtherStage.Instance.CloseMiniboss1TutorialHint();
    }

    public void MoveLeft()
    {
        // Column 0 is the leftmost, so there is nothing further left.
        if (_currentLocIndex <= 0)
        {
            return;
        }
        
        if (BossFightObjects.Get().ObjectOnPlatformMgr.IsFalling(this))
        {
            return;
        }
        
        int index = _currentLocIndex - 1;
        int heightIndex = index + _currentHeightIndex * 3;

        var planStatus = BossFightManager.Get().PlaneDatas[heightIndex].CurrentStatus;
        if (planStatus == eBossFightPlaneStatus.HAS_BOSS_HAND || planStatus == eBossFightPlaneStatus.PLATFORM_BREAK)
        {
            return;
        }

        if (BossFightObjects.Get().ObjectOnPlatformMgr.IsBlocking(heightIndex))
        {
            return;
        }
        
        _currentLocIndex = index;
        var goal = BossFightManager.Get().GetMoveLocatorByIndex(index, _currentHeightIndex);
        _charAnimInfo.SetTransitionGoal(goal);
        DoTransition(() =>
        {
            _animator.transform.position = goal.position;
            _animator.transform.localRotation = goal.localRotation;
        },true);
        BossFightObjects.Get().ObjectOnPlatformMgr.Register(this, heightIndex);
        /** UI/教學劇本 */
        UITutorialOtherStage.Instance.CloseMiniboss1TutorialHint();
    }

    public void FallToPlatform(int platformIndex, Action completeCallback)
    {
        // A negative index means there is no platform to land on. The player drops to y = -20 in
        // 0.3 s, waits 0.6 s, then runs the callback and re-enters attacking, which recentres and
        // re-registers.
        if (platformIndex < 0)
        {
            var goal = BossFightManager.Get().GetMoveLocatorByIndex(_currentLocIndex, _currentHeightIndex);
            var end = goal.position;
            end.y = -20;
            Transform target = _animator.transform;
            DOTween.To(() => target.position, value => target.position = value, end, 0.3f)
                .OnComplete(() =>
                {
                    this.SetDelayCall(0.6f, () =>
                    {
                        completeCallback();
                        this.EnterBossFightAttacking();
                    });
                });
        }
        else
        {
            GameObject platform = BossFightObjects.Get().GetPlatform(platformIndex);
            var end = platform.transform.position;
            Transform target = _animator.transform;
            DOTween.To(() => target.position, value => target.position = value, end, 0.3f)
                .OnComplete(() =>
                {
                    completeCallback();
                    // Converts the flat index back to grid coordinates, e.g. 5 gives column 2 and
                    // row 1. This happens only after landing.
                    _currentLocIndex = platformIndex % 3;
                    _currentHeightIndex = platformIndex / 3;
                });
        }
    }
    
    private void OnEnterBossFightStrategyHandler(bool climbingFloor)
    {
        // A new BossFightIdle instance is passed here instead of going through EnterBossFightIdle,
        // so the game-end and death checks and the idle animator triggers are skipped.
        _csm.SetState(new BossFightIdle());
        _animator.runtimeAnimatorController = _defaultAnimatorController;
        _targetFacing.SetIsTargeting(false);
		// Only the main boss-fight event carries this flag; the first mini-boss handler leaves it
		// unchanged.
		_isAbleClimbingFloor = climbingFloor;
    }
    
    private void OnEnterFirstMiniBossFightStrategyHandler()
    {
        _csm.SetState(new BossFightIdle());
        _animator.runtimeAnimatorController = _defaultAnimatorController;
        _targetFacing.SetIsTargeting(false);
    }
    
    public bool IsAbleToMove
    {
        get { return _isAbleToMove; }
        set { _isAbleToMove = value; }
    }
    
    public int CurrentLocIndex
    {
        get { return _currentLocIndex; }
    }
    
    public Animator Animator
    {
        get { return _animator; }
    }
}
