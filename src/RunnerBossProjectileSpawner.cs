/*
 * Throws pooled projectiles (bombs, citizens, L- and T-shaped objects) at the player along
 * curve-driven DOTween paths, and sends kicked ones on to the boss or an enemy. Throws start in
 * ThrowObjectToPim or ThrowBombToPim, which pick curve data and call FlyingToPim. CollidePlayer is
 * called on contact: it kills the flight tween, then either applies bomb damage or relaunches the
 * object through FlyToBoss or FlyToEnemy. Every live flight is tracked in _tweenMap so it can be
 * killed on contact or destroy. Get creates and initialises the shared instance on first use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ellerel.Utility.CustomStructure;
using DG.Tweening;

public class RunnerBossProjectileSpawner : MonoBehaviour
{
    // event
    public System.Action ProjectileHitBossEvent;
    /// <summary>
    /// Raised after a kicked projectile finishes its flight into the enemy; ProjectileHitBossEvent
    /// is the same for the boss.
    /// </summary>
    public System.Action ProjectileHitEnemyEvents;
    /// <summary>
    /// Raised once a ThrowBombToPim group has launched its last bomb, at the same time
    /// IsThrowingBombs turns false.
    /// </summary>
    public System.Action FinishOneBombGroupEvent;

    /// <summary>
    /// When set, CollidePlayer only shows the explosion and pools the object, with no damage, sound
    /// or relaunch.
    /// </summary>
    [SerializeField]
    private bool _debug = false;

    /// <summary>
    /// Used only for a BOMB thrown with GROUND height.
    /// </summary>
    [SerializeField]
    private SimpleFlyingCurveData _flyingToPimGroundData = null;

    /// <summary>
    /// The five _flyingToPimData sets form the random pool for L, T and unlisted types; CITIZEN
    /// always uses _flyingToPimData2.
    /// </summary>
    [SerializeField]
    private SimpleFlyingCurveData _flyingToPimData = null;

    [SerializeField]
    private SimpleFlyingCurveData _flyingToPimData2 = null;

    [SerializeField]
    private SimpleFlyingCurveData _flyingToPimData3 = null;

    [SerializeField]
    private SimpleFlyingCurveData _flyingToPimData4 = null;

    [SerializeField]
    private SimpleFlyingCurveData _flyingToPimData5 = null;

    /// <summary>
    /// The three bomb sets serve LOW, MEDIUM and HIGH heights, and also form the random pools for
    /// unassigned height and for ThrowBombToPim.
    /// </summary>
    [SerializeField]
    private SimpleFlyingCurveData _bombFlyingToPimData = null;

    [SerializeField]
    private SimpleFlyingCurveData _bombFlyingToPimData2 = null;

    [SerializeField]
    private SimpleFlyingCurveData _bombFlyingToPimData3 = null;

    /// <summary>
    /// Used one per height when a BOMB is thrown with a SECOND_MINI_BOSS height.
    /// </summary>
    [SerializeField]
    private SimpleFlyingCurveData _miniBossBombFlyingToPimData = null;

    [SerializeField]
    private SimpleFlyingCurveData _miniBossBombFlyingToPimData2 = null;

    [SerializeField]
    private SimpleFlyingCurveData _miniBossBombFlyingToPimData3 = null;

    /// <summary>
    /// Shared by FlyToBoss and FlyToEnemy; its GoalOffset is a local position under the new parent.
    /// </summary>
    [SerializeField]
    private SimpleFlyingCurveData _flyingToBoss = null;

    /// <summary>
    /// Resources path that Get instantiates when no spawner already exists in the scene.
    /// </summary>
    private const string PREFAB_PATH = "prefab/RunnerBossProjectileSpawner";
    /// <summary>
    /// Cached instance from Get; cleared in OnDestroy so a later Get finds or builds a fresh one.
    /// </summary>
    private static RunnerBossProjectileSpawner ms_Instance = null;

    /// <summary>
    /// One live tween per projectile; a new flight for the same object overwrites its entry, and
    /// KillTween removes it.
    /// </summary>
    private IDictionary<RunnerBossProjectileObject, Tweener> _tweenMap;

    private bool _isThrowingBombs = false;

    /// <summary>
    /// Set from outside; every projectile hit on the boss or enemy clears it through
    /// AddHitByBombProcess.
    /// </summary>
    private bool _repeatLastEasyAttack = false;
    public bool RepeatLastEasyAttack
    {
        get
        {
            return _repeatLastEasyAttack;
        }
        set
        {
            _repeatLastEasyAttack = value;
        }
    }

    /// <summary>
    /// Target for kicked citizens; until SetThrowEnemy supplies it, FlyToEnemy does nothing.
    /// </summary>
    private Boss002Phase003EnemyCtrl _enemyExtCtrl;

    /// <summary>
    /// Counts boss and enemy hits from kicked projectiles; nothing here resets it.
    /// </summary>
    private int _debugBossGotHitCount = 0;

    public bool IsThrowingBombs
    {
        get { return _isThrowingBombs; }
    }

    public int DebugBossGotHitCount
    {
        get { return _debugBossGotHitCount; }
    }

    /// <summary>
    /// Called by Get only, once per cached instance, so the tween map exists before any throw.
    /// </summary>
    private void Initial()
    {
        _tweenMap = new Dictionary<RunnerBossProjectileObject, Tweener>();

        _flyingToPimData.Initial(gameObject);
        _flyingToPimData2.Initial(gameObject);
        _flyingToPimData3.Initial(gameObject);
        _flyingToPimData4.Initial(gameObject);
        _flyingToPimData5.Initial(gameObject);

        _bombFlyingToPimData.Initial(gameObject);
        _bombFlyingToPimData2.Initial(gameObject);
        _bombFlyingToPimData3.Initial(gameObject);

        _miniBossBombFlyingToPimData.Initial(gameObject);
        _miniBossBombFlyingToPimData2.Initial(gameObject);
        _miniBossBombFlyingToPimData3.Initial(gameObject);

        _flyingToPimData.CompleteCallback = () =>
        {
        };
    }

    /// <summary>
    /// Kill(false) stops each flight without firing its OnComplete, so no pool returns, events or
    /// achievements follow destruction.
    /// </summary>
    private void OnDestroy()
    {
        if (_tweenMap != null)
        {
            foreach (var tween in _tweenMap.Values)
            {
                if (tween != null)
                    tween.Kill(false);
            }
        }
        _tweenMap = null;
        ms_Instance = null;
    }

    /// <summary>
    /// Builds a set of candidate curves for the type and throws one projectile with the first after
    /// shuffling. Single-entry sets always give that entry. parent only supplies a start position
    /// along the player's forward axis, not a transform parent.
    /// </summary>
    public void ThrowObjectToPim(eBossProjectileType type, Transform parent = null, eRunnerBossProjectileHeight eHeight = eRunnerBossProjectileHeight.NOT_ASSIGN, ColorTwoValueAtttribute citizenColorPreset = null)
    {
        SimpleFlyingCurveData[] patterns;

        switch (type)
        {
            case eBossProjectileType.BOMB:
                // Unassigned height picks randomly among the three bomb curves; HIGH and any
                // height not listed fall through to the last else and use _bombFlyingToPimData3.
                if (eHeight == eRunnerBossProjectileHeight.NOT_ASSIGN)
                {
                    patterns = new SimpleFlyingCurveData[] { _bombFlyingToPimData, _bombFlyingToPimData2, _bombFlyingToPimData3 };
                }
                else if (eHeight == eRunnerBossProjectileHeight.GROUND)
                {
                    patterns = new SimpleFlyingCurveData[] { _flyingToPimGroundData };
                }
                else if (eHeight == eRunnerBossProjectileHeight.SECOND_MINI_BOSS_LOW)
                {
                    patterns = new SimpleFlyingCurveData[] { _miniBossBombFlyingToPimData };
                }
                else if (eHeight == eRunnerBossProjectileHeight.SECOND_MINI_BOSS_MEDIUM)
                {
                    patterns = new SimpleFlyingCurveData[] { _miniBossBombFlyingToPimData2 };
                }
                else if (eHeight == eRunnerBossProjectileHeight.SECOND_MINI_BOSS_HIGH)
                {
                    patterns = new SimpleFlyingCurveData[] { _miniBossBombFlyingToPimData3 };
                }
                else if (eHeight == eRunnerBossProjectileHeight.LOW)
                {
                    patterns = new SimpleFlyingCurveData[] { _bombFlyingToPimData };
                }
                else if (eHeight == eRunnerBossProjectileHeight.MEDIUM)
                {
                    patterns = new SimpleFlyingCurveData[] { _bombFlyingToPimData2 };
                }
                else
                {
                    patterns = new SimpleFlyingCurveData[] { _bombFlyingToPimData3 };
                }
                break;
            case eBossProjectileType.CITIZEN:
                patterns = new SimpleFlyingCurveData[] { _flyingToPimData2 };
                break;
            case eBossProjectileType.L_SHAPE_OBJECT:
            case eBossProjectileType.T_SHAPE_OBJECT:
                patterns = new SimpleFlyingCurveData[] { _flyingToPimData, _flyingToPimData2, _flyingToPimData3, _flyingToPimData4, _flyingToPimData5 };
                break;
            default:
                patterns = new SimpleFlyingCurveData[] { _flyingToPimData, _flyingToPimData2, _flyingToPimData3, _flyingToPimData4, _flyingToPimData5 };
                break;
        }

        // Shuffle is applied to the array in place, so index 0 is the chosen pattern.
        patterns.Shuffle();

        FlyingToPim(type, patterns[0], parent, citizenColorPreset);
    }


    /// <summary>
    /// Launches count bombs one after another on delayed callbacks. The first bomb waits one delay
    /// too, and IsThrowingBombs stays true until the last is thrown.
    /// </summary>
    public void ThrowBombToPim(int count = 1)
    {
        SimpleFlyingCurveData patternData = null;

        // Weighted pool: the first two bomb curves appear twice and the third once, so after
        // shuffling they cycle in a 2:2:1 ratio.
        var patterns = new SimpleFlyingCurveData[] { _bombFlyingToPimData, _bombFlyingToPimData, _bombFlyingToPimData2, _bombFlyingToPimData2, _bombFlyingToPimData3 };
        patterns.Shuffle();

        _isThrowingBombs = true;


        int accuCount = 0;
        System.Action callBack = null;
        // The callback reschedules itself until count bombs are out. With count 7 it uses shuffled
        // indices 0,1,2,3,4,0,1. A count of 0 or less still throws one bomb, because the check
        // runs after the throw.
        callBack = () =>
        {
            int index = accuCount % patterns.Length;
            accuCount += 1;

            patternData = patterns[index];
            FlyingToPim(eBossProjectileType.BOMB, patternData);

            if (accuCount >= count)
            {
                _isThrowingBombs = false;
                if (FinishOneBombGroupEvent != null)
                    FinishOneBombGroupEvent();
            }
            else
            {
                // Integer Random.Range(-1, 1) returns -1 or 0, so each delay is 0.6 or 0.7
                // seconds.
                this.SetDelayCall(0.7f + UnityEngine.Random.Range(-1, 1) * 0.1f, callBack);
            }
        };

        this.SetDelayCall(0.7f + UnityEngine.Random.Range(-1, 1) * 0.1f, callBack);
    }

    /// <summary>
    /// Takes a projectile from the pool, places it, and tweens its MoveRoot in world space toward
    /// the player. HeightRoot adds the vertical arc from HeightCurve.
    /// </summary>
    private void FlyingToPim(eBossProjectileType type, SimpleFlyingCurveData data, Transform parent = null, ColorTwoValueAtttribute citizenColorPreset = null)
    {
        var go = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.RUNNER_BOSS_PROJECTILE, false);
        var projectileObject = go.GetComponent<RunnerBossProjectileObject>();
		projectileObject.Initial(citizenColorPreset);

        // setup
        go.transform.localPosition = Vector3.zero;
        if (parent != null)
        {
            // The parent's position is projected onto the player's forward axis, so the start sits
            // on that line. The height is taken from the curve's start so the first frame matches
            // the arc.
            projectileObject.MoveRoot.position = Vector3.Project(parent.position, PlayerCtrlPhase4.Instance.transform.forward);
            var height = data.HeightCurve.Evaluate(0.0f);
            projectileObject.HeightRoot.localPosition = Vector3.up * height;
        }
        else
        {
            // With no parent, the projectile starts 150 units along world z from the player,
            // shifted by the curve's FromOffset.
            projectileObject.MoveRoot.position = PlayerCtrlPhase4.Instance.transform.position + new Vector3(0.0f, 0.0f, 150.0f) + data.FromOffset;
        }
        projectileObject.SetObject(type);

        // Each axis component is -1 or 0 from integer Range; the object spins by rndValue degrees
        // per update about that axis.
        var rndAxis = new Vector3(UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1)).normalized;
        var rndValue = UnityEngine.Random.Range(5.0f, 10.0f);

        Tweener tween = HamsterdamExtensions.CreateDummyTween();

        Vector3 offset = (PlayerCtrlPhase4.Instance.transform.position + data.GoalOffset);

        // In the second mini boss fight the goal is the player's position itself, ignoring
        // GoalOffset.
        offset = GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.SECOND_MINI_BOSS_FIGHT ? PlayerCtrlPhase4.Instance.transform.position : offset;

        tween = DOTween.To(() => projectileObject.MoveRoot.position, (value) => projectileObject.MoveRoot.position = value, offset, data.Duration)
        .SetUpdate(false)
        .SetEase(data.MoveCurve)
        .OnUpdate(() =>
        {
            if (Time.timeScale == 0.0f) // HOTween.IsPaused == true 거의 처리되지 않기에.. 수동으로 paused 상태에 대한 처리.
                return;

            // ElapsedPercentage(true) includes loops, giving 0 to 1 across the flight, so the arc
            // ends where HeightCurve ends.
            var height = data.HeightCurve.Evaluate(tween.ElapsedPercentage(true));

            projectileObject.HeightRoot.localPosition = Vector3.up * height;
            projectileObject.CurrentObject.transform.Rotate(rndAxis, rndValue);
        })
        .OnComplete(() =>
        {
            // Reaching OnComplete means the projectile passed the player without contact, since
            // CollidePlayer kills the tween first and Kill(false) skips completion.
            if (type == eBossProjectileType.CITIZEN)
                PrototypePhase4Manager.Instance.NoHamsterLeftBehindInBoss2 = false;

            if (type == eBossProjectileType.BOMB)
            {
                AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE10", 1);
            }


            // The map entry is removed before pooling so the reused object cannot be matched to
            // this dead tween.
            KillTween(projectileObject);
            projectileObject.transform.SetParent(null);
            projectileObject.Deactivate();
            ObjectPoolManager.Get().PoolObject(eObjetPoolType.RUNNER_BOSS_PROJECTILE, go);
        });
        _tweenMap[projectileObject] = tween;

    }

    /// <summary>
    /// Relaunches a kicked projectile from the player's AM transform into the boss. It tweens the
    /// local position under the boss so the goal follows the boss as it moves.
    /// </summary>
    private void FlyToBoss(RunnerBossProjectileObject projectileObject)
    {
        var data = _flyingToBoss;

        // Reparenting before setting MoveRoot.position keeps the world start point, which the
        // local-space tween then moves from.
        projectileObject.transform.SetParent(Boss002Phase003Ctrl.Get().transform);
        projectileObject.transform.localPosition = Vector3.zero;
        projectileObject.MoveRoot.position = PlayerCtrlPhase4.Instance.AM.transform.position + data.FromOffset;

        var rndAxis = new Vector3(UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1)).normalized;
        var rndValue = UnityEngine.Random.Range(5.0f, 10.0f);

        Tweener tween = HamsterdamExtensions.CreateDummyTween();

        tween = DOTween.To(() => projectileObject.MoveRoot.localPosition, (value) => projectileObject.MoveRoot.localPosition = value, data.GoalOffset, data.Duration)
        .SetUpdate(false)
        .SetEase(data.MoveCurve)
        .OnUpdate(() =>
        {
            if (Time.timeScale == 0.0f) // HOTween.IsPaused == true 거의 처리되지 않기에.. 수동으로 paused 상태에 대한 처리.
                return;

            var height = data.HeightCurve.Evaluate(tween.ElapsedPercentage(true));

            projectileObject.HeightRoot.localPosition = Vector3.up * height;

            projectileObject.CurrentObject.transform.Rotate(rndAxis, rndValue);
        })
        .OnComplete(() =>
        {
            KillTween(projectileObject);
            projectileObject.transform.SetParent(null);
            projectileObject.Deactivate();
            ObjectPoolManager.Get().PoolObject(eObjetPoolType.RUNNER_BOSS_PROJECTILE, projectileObject.gameObject);

            // The hit is counted only on arrival, after the object is back in the pool.
            AddHitByBombProcess();
            if (ProjectileHitBossEvent != null)
                ProjectileHitBossEvent();
        });
        _tweenMap[projectileObject] = tween;
    }

    /// <summary>
    /// Same flight as FlyToBoss but parented to the enemy set by SetThrowEnemy, and it returns at
    /// once if none is set.
    /// </summary>
    private void FlyToEnemy(RunnerBossProjectileObject projectileObject)
    {
        if (_enemyExtCtrl == null)
            return;

        var data = _flyingToBoss;

        projectileObject.transform.SetParent(_enemyExtCtrl.transform);
        projectileObject.transform.localPosition = Vector3.zero;
        projectileObject.MoveRoot.position = PlayerCtrlPhase4.Instance.AM.transform.position + data.FromOffset;

        var rndAxis = new Vector3(UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1)).normalized;
        var rndValue = UnityEngine.Random.Range(5.0f, 10.0f);

        Tweener tween = HamsterdamExtensions.CreateDummyTween();

        tween = DOTween.To(() => projectileObject.MoveRoot.localPosition, (value) => projectileObject.MoveRoot.localPosition = value, data.GoalOffset, data.Duration)
        .SetUpdate(false)
        .SetEase(data.MoveCurve)
        .OnUpdate(() =>
        {
            if (Time.timeScale == 0.0f) // HOTween.IsPaused == true 거의 처리되지 않기에.. 수동으로 paused 상태에 대한 처리.
                return;

            var height = data.HeightCurve.Evaluate(tween.ElapsedPercentage(true));

            projectileObject.HeightRoot.localPosition = Vector3.up * height;

            projectileObject.CurrentObject.transform.Rotate(rndAxis, rndValue);
        })
        .OnComplete(() =>
        {
            KillTween(projectileObject);
            projectileObject.transform.SetParent(null);
            projectileObject.Deactivate();
            ObjectPoolManager.Get().PoolObject(eObjetPoolType.RUNNER_BOSS_PROJECTILE, projectileObject.gameObject);

            AddHitByBombProcess();
            ProjectileHitEnemyEvents.TryInvoke();
        });
        _tweenMap[projectileObject] = tween;

        // This achievement value is set at launch, not on arrival.
        AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE19", 1);
    }

    /// <summary>
    /// Shared arrival step for boss and enemy hits: bumps the hit counter and clears
    /// RepeatLastEasyAttack.
    /// </summary>
    private void AddHitByBombProcess()
    {
        _debugBossGotHitCount++;
        _repeatLastEasyAttack = false;
    }

    private void Update()
    {
    }

    /// <summary>
    /// Entry point when a projectile touches the player. The tween is killed first so the flight's
    /// OnComplete, with its pool return and flags, never runs for a caught projectile.
    /// </summary>
    public void CollidePlayer(RunnerBossProjectileObject projectileObject)
    {
        KillTween(projectileObject);

        if (_debug == true)	// debug
        {
            HamsterdamEffects.Get().EnableOnceParticle("BombExplosion_Particle", projectileObject.MoveRoot.position);

            projectileObject.Deactivate();
            ObjectPoolManager.Get().PoolObject(eObjetPoolType.RUNNER_BOSS_PROJECTILE, projectileObject.gameObject);
            return;
        }

        // Bombs hurt the player; citizens are kicked to the enemy and L or T objects to the boss.
        // Other types are left with no tween and are not pooled here.
        switch (projectileObject.ObjectType)
        {
            case eBossProjectileType.BOMB:
                {
                    // While invincible, the bomb still plays its sound and returns to the pool,
                    // but no particle, damage or hit reaction happens.
                    if (PlayerCtrlPhase4.Instance.IsInvincible == false)
                    {
                        HamsterdamEffects.Get().EnableOnceParticle("BombExplosion_Particle", projectileObject.MoveRoot.position);

                        float dmg = 0.0f;
                        // Damage comes from the current strategy: runner boss fight, second mini
                        // boss fight, or the third mini boss parameters for any other strategy.
                        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.RUNNER_BOSS_FIGHT)
                        {
                            dmg = HamsterdamParameter.Instance.UsingParam.SecondBossFightPhase3Parameter.BombsDamageToPimm;
                        }
                        else if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.SECOND_MINI_BOSS_FIGHT)
                        {
                            dmg = HamsterdamParameter.Instance.UsingParam.SecondMiniBossFightParameter.BombDamage;
                        }
                        else
                        {
                            dmg = HamsterdamParameter.Instance.UsingParam.ThirdMiniBossFightParameter.BombDamage;
                        }

                        // The buff multiplies damage only when positive, for example 10 damage
                        // with a 0.5 buff becomes 5.
                        if (PlayerCtrlPhase4.Instance.ReduceDmgFromBossAndBombBuff > 0.0f)
                            dmg *= PlayerCtrlPhase4.Instance.ReduceDmgFromBossAndBombBuff;

                        PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(dmg);
                        PlayerCtrlPhase4.Instance.GetHit(null, ePimmGetHitType.BRICK_GET_HIT);
                        
                        // The second mini boss fight has no branch of its own here, so it uses the
                        // third mini boss invincibility time.
                        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.RUNNER_BOSS_FIGHT)
                        {
                            PlayerCtrlPhase4.Instance.EnableInvincible(HamsterdamParameter.Instance.UsingParam.SecondBossFightPhase3Parameter.B2P3_PimmGetHitInvincibilityTime);
                        }
                        else
                        {
                            PlayerCtrlPhase4.Instance.EnableInvincible(HamsterdamParameter.Instance.UsingParam.ThirdMiniBossFightParameter.GetHitInvincibilityTime);
                        }
                    }


                    FMODAudioManager.Get().PlayOneShot(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.BombExplodeEvent);
                    projectileObject.Deactivate();
                    ObjectPoolManager.Get().PoolObject(eObjetPoolType.RUNNER_BOSS_PROJECTILE, projectileObject.gameObject);
                }
                break;
            case eBossProjectileType.CITIZEN:
                {
                    projectileObject.GoCitizenStarEffect.SetActive(true);
                    FMODAudioManager.Get().PlayOneShot(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.PimKickCitizenAwayEvent);
                    FlyToEnemy(projectileObject);
                }
                break;
            case eBossProjectileType.L_SHAPE_OBJECT:
            case eBossProjectileType.T_SHAPE_OBJECT:
                {
                    projectileObject.GoCitizenStarEffect.SetActive(true);
                    FMODAudioManager.Get().PlayOneShot(FMODAudioManager.GetDefaultDesc().SecondBossFightParams.PimKickCitizenAwayEvent);
                    FlyToBoss(projectileObject);
                }
                break;
        }
    }

    /// <summary>
    /// Kills without completing and drops the map entry; projectiles with no entry are ignored.
    /// </summary>
    private void KillTween(RunnerBossProjectileObject projectileObject)
    {
        if (_tweenMap.ContainsKey(projectileObject))
        {
            if (_tweenMap[projectileObject] != null)
                _tweenMap[projectileObject].Kill(false);
            _tweenMap.Remove(projectileObject);
        }
    }

    /// <summary>
    /// Sets the target used by FlyToEnemy; without it, kicked citizens are not relaunched.
    /// </summary>
    public void SetThrowEnemy(Boss002Phase003EnemyCtrl enemyExtCtrl)
    {
        _enemyExtCtrl = enemyExtCtrl;
    }

    /// <summary>
    /// Lazy singleton: returns the cached instance, otherwise adopts one found in the scene,
    /// otherwise instantiates the prefab. Either way Initial runs exactly once for the new
    /// instance.
    /// </summary>
    public static RunnerBossProjectileSpawner Get()
    {
        if (ms_Instance != null)
            return ms_Instance;

        var instances = FindObjectOfType<RunnerBossProjectileSpawner>();
        if (instances != null)
        {
            ms_Instance = instances;

            ms_Instance.Initial();

            return ms_Instance;
        }

        var prefab = Resources.Load<GameObject>(PREFAB_PATH);
        var go = UnityEngine.Object.Instantiate<GameObject>(prefab);
        ms_Instance = go.GetComponent<RunnerBossProjectileSpawner>();

        ms_Instance.Initial();

        return ms_Instance;
    }
}
