/*
 * Drives a boss-thrown projectile through DOTween flights: from its launch point toward a player
 * lane locator, then onto the player, back to the boss, or bouncing past the lane. The caller sets
 * FinishCallback, picks the visible model with SetProjectileType, then starts the sequence with
 * FlyingToPlane. All flights share one _tweener, killed before each new tween, and store their
 * curve set in _currentFlyingData. The tween moves the root while the set's HeightCurve lifts
 * _heightRoot. Landing chains into BounceAway, a dodge switches to FlyingToBoss, and each branch
 * ends by destroying the object.
 */
using System;
using UnityEngine;

using DG.Tweening;
using Ellerel.Utility.CustomStructure;

public class BombCtrl : BaseCharacterCtrl
{
    [SerializeField]
    private Transform _moveRoot; // 移動

    [SerializeField]
    private Transform _heightRoot;

    [SerializeField]
    private GameObject _regularBomb;

    [SerializeField]
    private GameObject _lShapeObject;
    [SerializeField]
    private GameObject _tShapeObject;

    [SerializeField]
    private GameObject _trailRendererObject;

    [SerializeField]
    private SimpleFlyingCurveData _flyingToPlaneData;
    [SerializeField]
    private SimpleFlyingCurveData _bounceAwayData;
    [SerializeField]
    private SimpleFlyingCurveData _flyingToBossData;

    [Header("Mini Boss Flying Curves")]
    [SerializeField]
    private SimpleFlyingCurveData _miniBossflyingToPlaneData;

    private Tweener _tweener;
    private TrailRenderer _trailRenderer;

    /// <summary>
    /// Unit vector from the launch point, after FromOffset, to the plane goal. BounceAway reuses it
    /// to push the bomb 70 units past the goal along the same line.
    /// </summary>
    private Vector3 _direction = Vector3.zero; // 射出方向
    private eBossProjectileType _flyingObjectType = eBossProjectileType.BOMB;

    /// <summary>
    /// FlyingToPlane invokes this on a player hit and when the plane flight completes; the boss and
    /// bounce flights never invoke it.
    /// </summary>
    private Action _finishCallback;

    private SimpleFlyingCurveData _currentFlyingData;
    private GameObject _currentFlyingObject;

    [SerializeField]
    private HitEffectEventData _onHitPimmEffect;

    private FMODAudioDescription _usingFMODDesc;

    protected override void Awake()
    {
        _usingFMODDesc = FMODAudioManager.GetDefaultDesc();

        _trailRenderer = _trailRendererObject.GetComponent<TrailRenderer>();

        // Each Initial installs a destroy callback, which the assignments below replace.
        _flyingToBossData.Initial(gameObject);
        _flyingToPlaneData.Initial(gameObject);
        _miniBossflyingToPlaneData.Initial(gameObject);

        // Landing on the lane without a hit bounces the bomb away instead of destroying it.
        _flyingToPlaneData.CompleteCallback = ()=>{
            BounceAway();
            FMODAudioManager.Get().PlayOneShot(_usingFMODDesc.FirstBossFightParams.BombsBounceEvent);
        };
        _miniBossflyingToPlaneData.CompleteCallback = ()=>{
            BounceAway();
            FMODAudioManager.Get().PlayOneShot(_usingFMODDesc.FirstBossFightParams.BombsBounceEvent);
        };

        // Reaching the boss damages it, then removes the bomb.
        _flyingToBossData.CompleteCallback = ()=>{
            Boss001Ctrl.Get().DoGetHitByBomb(null);
            Destroy(gameObject);
        };

        // Gives _tweener a value before the first flight calls Kill on it.
        _tweener = HamsterdamExtensions.CreateDummyTween();
    }

    protected override void Start()
    {
    }
    protected override void OnDestroy()
    {
    }

    /// <summary>
    /// L and T shapes show their matching objects; bombs and unknown types show the regular bomb.
    /// </summary>
    public void SetProjectileType(eBossProjectileType type)
    {
        _flyingObjectType = type;

        switch(type)
        {
            case eBossProjectileType.L_SHAPE_OBJECT:
                ShowLShapeObject();
                break;
            case eBossProjectileType.T_SHAPE_OBJECT:
                ShowTShapeObject();
                break;
            case eBossProjectileType.BOMB:
                ShowRegularBomb();
                break;

            default:
                ShowRegularBomb();
                break;
        }
    }

    /// <summary>
    /// Each Show method activates one model, hides the other two, and records it as the object the
    /// flights spin.
    /// </summary>
    public void ShowRegularBomb()
    {
        _currentFlyingObject = _regularBomb;

        _regularBomb.SetActive(true);
        _lShapeObject.SetActive(false);
        _tShapeObject.SetActive(false);
    }

    public void ShowLShapeObject()
    {
        _currentFlyingObject = _lShapeObject;

        _regularBomb.SetActive(false);
        _lShapeObject.SetActive(true);
        _tShapeObject.SetActive(false);
    }

    public void ShowTShapeObject()
    {
        _currentFlyingObject = _tShapeObject;

        _regularBomb.SetActive(false);
        _lShapeObject.SetActive(false);
        _tShapeObject.SetActive(true);
    }

    public void FlyingToPlane(Transform goal, Vector3? assignPosition = null)
    {
        // The first mini boss fight uses its own plane curve set; every other strategy uses the
        // default one.
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.FIRST_MINI_BOSS_FIGHT)
            _currentFlyingData = _miniBossflyingToPlaneData;
        else
            _currentFlyingData = _flyingToPlaneData;

        _currentFlyingData.Goal = goal;
        var data = _currentFlyingData;

        // A supplied position only seeds the start height from the curve at progress 0; its value
        // is not read.
        if (assignPosition != null && assignPosition.HasValue)
        {
            float height = data.HeightCurve.Evaluate(0.0f);
            _heightRoot.localPosition = Vector3.up * height;
        }

        // FromOffset shifts the start each time a flight begins, and the direction is measured
        // after the shift.
        transform.position += data.FromOffset;
        _direction = (data.Goal.position - transform.position).normalized;
        // The integer Random.Range excludes its max, so each axis component is -1 or 0; the spin
        // is 5 to 10 degrees per update.
        Vector3 rndAxis = new Vector3(UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1));
        float rndValue = UnityEngine.Random.Range(5f, 10f);
        bool triggerTopFlyingBomb = false;
        float recordHeight = float.MinValue;
        _tweener.Kill();
        // The tween moves only the root, and height is added separately on _heightRoot, so the
        // visible arc combines both.
        _tweener = DOTween.To(
            () => { 
                return transform.position; 
            },
            (Vector3 value) => { 
                transform.position = value;
            },
            data.Goal.position + data.GoalOffset, // goal
            data.Duration
        )
        .SetUpdate(false)
        .SetEase(data.MoveCurve)
        .OnUpdate(()=>{
            // Height, spin and hit checks are skipped while the game is paused.
            if (Time.timeScale == 0.0f)
                return;

            float height = data.HeightCurve.Evaluate(_tweener.ElapsedPercentage(true));
            _heightRoot.localPosition = Vector3.up * height;
            _trailRendererObject.transform.position = _heightRoot.position;

            // The first sample that stops rising marks the apex and plays the on-top sound once;
            // samples 0, 2, 3, 2.9 trigger it at 2.9.
            if (height > recordHeight)
            {
                recordHeight = height;
            }
            else if (!triggerTopFlyingBomb) // top
            {
                triggerTopFlyingBomb = true;
                FMODAudioManager.Get().PlayOneShot(_usingFMODDesc.FirstBossFightParams.BombsFlyingOnTopEvent);
            }

            Transform t = _currentFlyingObject.transform;
            t.Rotate(rndAxis, rndValue);

            // From 95% progress on, each update checks whether the player stands at this bomb's
            // target locator; otherwise the flight runs to completion.
            if (_tweener.ElapsedPercentage(true) >= 0.95f)
            {
                PlayerCtrlBossFightExt playerExt = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlBossFightExt>();
                int idx = playerExt.CurrentLocIndex;

                if (!PlayerCtrlPhase4.Instance.IsInState<DummyState>() &&
                    BossFightManager.Get().GetMoveLocatorByIndex(idx,0) == _currentFlyingData.Goal)
                {
                    if(_flyingObjectType == eBossProjectileType.BOMB)    // 命中
                    {
                        // Invincibility only skips this frame, so the check repeats on later
                        // updates until the tween ends.
                        if (PlayerCtrlPhase4.Instance.IsInvincible == true)
                            return;
                        
                        // Killing the tween here stops OnComplete from firing, so no bounce
                        // follows and FinishCallback runs only once.
                        _tweener.Kill();

                        _finishCallback.TryInvoke();

                        if( _onHitPimmEffect != null )
                        {
                            RigDictionary rig = PlayerCtrlPhase4.Instance.AM.GetComponent<RigDictionary>();
                            HamsterdamEffects.Get().EnableOnceParticle(_onHitPimmEffect, rig);
                        }

                        // Animatior SetTrigger, 动画中，其他时间线很多，不要动其他状态的beginner帧,最好相应的Antic状态帧数，防止拉伸
                        PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.DoGetHitNow);
                        PlayerCtrlPhase4.Instance.AM.SetInteger(HashIDs.GenericType, 1);

                        PlayerCtrlPhase4.Instance.GetHit( null, ePimmGetHitType.GET_HIT_BY_BOMB_1ST_BOSS );

                        float bombDemage = 0.00f;
                        // BOSS_FIGHT reads main boss damage; any other strategy reads the mini
                        // boss value.
                        if(GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.BOSS_FIGHT)
                        {
                            bombDemage = HamsterdamParameter.Instance.UsingParam.Boss1Parameter.BombDamage;
                        }
                        else
                        {
                            bombDemage = HamsterdamParameter.Instance.UsingParam.FirstMiniBossFightParameter.BombDamage;
                        }
                        PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(bombDemage, 0f);
                        FMODAudioManager.Get().PlayOneShot(_usingFMODDesc.FirstBossFightParams.BombsExplosionEvent);
                        // Unity defers Destroy to the end of the frame, so the invincibility call
                        // below still runs.
                        Destroy(gameObject);

                        //修改受傷無敵的時間
                        if(GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.BOSS_FIGHT)
                        {
                            PlayerCtrlPhase4.Instance.EnableInvincible(HamsterdamParameter.Instance.UsingParam.Boss1Parameter.PimmGetHitInvincibilityTime);
                        }
                        else
                        {
                            PlayerCtrlPhase4.Instance.EnableInvincible(HamsterdamParameter.Instance.UsingParam.FirstMiniBossFightParameter.GetHitInvincibilityTime);
                        }

                        return;
                    }


                    // 躲掉.
                    PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.Jump);
                    // L and T shaped projectiles at the player's locator also reach this point,
                    // and they are redirected to the boss, which kills the plane tween.
                    FlyingToBoss();
                }
            }
        })
        .OnComplete(()=>{
            // Landing without a hit or dodge: the finish callback runs, then the plane set's
            // callback starts BounceAway.
            _finishCallback.TryInvoke();
            data.CompleteCallback();
        });
    }

    void FlyingToBoss()
    {
        // The boss transform is the goal, but its position is read only once, when the tween is
        // created.
        _currentFlyingData = _flyingToBossData;

        _currentFlyingData.Goal = Boss001Ctrl.Get().transform;
        var data = _currentFlyingData;

        transform.position += data.FromOffset;

        Vector3 rndAxis = new Vector3(UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1));
        float rndValue = UnityEngine.Random.Range(5f, 10f);
        _tweener.Kill();
        _tweener = DOTween.To(
            () => {
                return transform.position;
            },
            (Vector3 value) => {
                transform.position = value;
            },
            data.Goal.position + data.GoalOffset, // goal
            data.Duration
        )
        .SetUpdate(false)
        .SetEase(data.MoveCurve)
        .OnUpdate(()=>{
            if (Time.timeScale == 0.0f)
                return;

            float height = data.HeightCurve.Evaluate(_tweener.ElapsedPercentage(true));
            _heightRoot.localPosition = Vector3.up * height;
            _trailRendererObject.transform.position = _heightRoot.position;

            Transform t = _currentFlyingObject.transform;
            t.Rotate(rndAxis, rndValue);

        })
        .OnComplete(()=>{
            // This is the callback set in Awake, which damages the boss and destroys the bomb.
            data.CompleteCallback();
        });
    }

    void BounceAway()
    {
        // The bounce reuses the active plane goal; with a goal at (5,0,0) and _direction (0,0,1),
        // the target is (5,0,70).
        _currentFlyingData = _bounceAwayData;

        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.FIRST_MINI_BOSS_FIGHT)
            _currentFlyingData.Goal = _miniBossflyingToPlaneData.Goal;
        else
            _currentFlyingData.Goal = _flyingToPlaneData.Goal;
        var data = _currentFlyingData;

        // This flight has no spin and no pause check, and it destroys the object directly instead
        // of calling the set's CompleteCallback.
        _tweener.Kill();
        _tweener = DOTween.To(
            () => {
                return transform.position;
            },
            (Vector3 value) => {
                transform.position = value;
            },
            data.Goal.position + _direction*70.0f, // goal
            data.Duration
        )
        .SetEase(data.MoveCurve)
        .OnUpdate(()=>{
            float height = data.HeightCurve.Evaluate(_tweener.ElapsedPercentage(true));
            _heightRoot.localPosition = Vector3.up * height;
            _trailRendererObject.transform.position = _heightRoot.position;
        })
        .OnComplete(()=>{
            Destroy(gameObject);
        })
        ;
        // Each bounce sets this achievement value to 1.
        AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE10", 1);

    }

    public Action FinishCallback
    {
        get {   return _finishCallback;         }
        set {   _finishCallback = value;        }
    }


}
