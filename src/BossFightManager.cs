using System;
using System.Collections.Generic;
using UnityEngine;

using Ellerel.Character.CustomStructure;
using Ellerel.Utility.CustomStructure;

/// <summary>
/// Runs the first boss fight (and the first mini boss's throws): the state of the nine platforms
/// of the arena, the boss's repeating hand attacks, the repeating bomb throws of the projectile
/// throwers, and the flying projectiles themselves.
/// Platforms are indexed row-major like eBossFightPlane: A_1..A_3 are 0..2 (the row Pimm fights
/// on), B 3..5, C 6..8. A platform's move locator is the matching BOSS_FIGHT_* locator.
/// </summary>
public class BossFightManager : MonoBehaviour
{
    private static readonly string BOMB_PREFAB_PATH = "Prefab/BossFightBomb";
    private static readonly string CITIZEN_PREFAB_PATH = "Prefab/BossFightProjectileCitizen";

    /// <summary>
    /// Regular throws: every CITIZEN_THROW_INTERVAL-th throw is a citizen, which Pimm can catch
    /// and throw back at the boss; the others are bombs.
    /// </summary>
    private const int CITIZEN_THROW_INTERVAL = 3;

    private static readonly eLocatorType[][] MOVE_LOCATORS = new eLocatorType[][]
    {
        new[] { eLocatorType.BOSS_FIGHT_A_1, eLocatorType.BOSS_FIGHT_A_2, eLocatorType.BOSS_FIGHT_A_3 },
        new[] { eLocatorType.BOSS_FIGHT_B_1, eLocatorType.BOSS_FIGHT_B_2, eLocatorType.BOSS_FIGHT_B_3 },
        new[] { eLocatorType.BOSS_FIGHT_C_1, eLocatorType.BOSS_FIGHT_C_2, eLocatorType.BOSS_FIGHT_C_3 },
    };

    private static readonly eBoss001AttackType[] REGULAR_ATTACKS = new[]
    {
        eBoss001AttackType.RIGHT_HAND_A_0,
        eBoss001AttackType.RIGHT_HAND_A_1,
        eBoss001AttackType.LEFT_HAND_A_1,
        eBoss001AttackType.LEFT_HAND_A_2,
    };

    private static readonly eBoss001AttackType[] FURY_ATTACKS = new[]
    {
        eBoss001AttackType.RIGHT_HAND_A_0,
        eBoss001AttackType.RIGHT_HAND_A_1,
        eBoss001AttackType.LEFT_HAND_A_1,
        eBoss001AttackType.LEFT_HAND_A_2,
        eBoss001AttackType.DOUBLE_HAND_A_01,
        eBoss001AttackType.DOUBLE_HAND_A_12,
    };

    private static BossFightManager ms_Instance;

    /// <summary>
    /// Raised when the boss is beaten and the stage is cleared.
    /// </summary>
    public static Action OnGameClearEvent;

    private IList<BossFightPlaneData> _planeDatas;
    private IList<GameObject> _barriers;
    private bool _initialized;

    private bool _isRegularAttackMode;
    private float _throwingLatency;
    private float _throwerAnimatorSpeed = 1f;
    private int _regularThrowCount;

    private GameObject _bombPrefab;
    private GameObject _citizenPrefab;

    private void Awake()
    {
        ms_Instance = this;
        Initial();
        Boss001Ctrl.OnEnterFuryMode += OnEnterFuryModeHandler;
    }

    private void OnDestroy()
    {
        Boss001Ctrl.OnEnterFuryMode -= OnEnterFuryModeHandler;
        StopBoss001Attacking();
        StopBoss001ThrowingBomb();
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    /// <summary>
    /// Safe to call more than once; only the first call builds the nine platform records.
    /// </summary>
    public void Initial()
    {
        if (_initialized)
        {
            return;
        }
        _initialized = true;

        _planeDatas = new List<BossFightPlaneData>();
        for (int index = 0; index < 9; index++)
        {
            _planeDatas.Add(new BossFightPlaneData());
        }
        _barriers = new List<GameObject>();
    }

    public IList<BossFightPlaneData> PlaneDatas
    {
        get { return _planeDatas; }
    }

    // ================================================================ //
    // Platforms

    public void SetPlaneStatus(eBoss001AttackType type, eBossFightPlaneStatus status)
    {
        foreach (BossFightPlaneData data in GetPlanesByAttackType(type))
        {
            data.SetStatus(status);
        }
    }

    /// <summary>
    /// True when the boss's hand is on the platform of the front row where Pimm stands.
    /// </summary>
    public bool IsPlaneAttacked(int locIndex)
    {
        locIndex = Mathf.Clamp(locIndex, 0, 2);
        return _planeDatas[locIndex].CurrentStatus == eBossFightPlaneStatus.HAS_BOSS_HAND;
    }

    /// <summary>
    /// Takes the boss's wind-ups and hands off every platform; broken platforms stay broken.
    /// </summary>
    public void CleanPlaneBossAttackStatus()
    {
        foreach (BossFightPlaneData data in _planeDatas)
        {
            if (data.CurrentStatus == eBossFightPlaneStatus.IS_BOSS_ATTACKING ||
                data.CurrentStatus == eBossFightPlaneStatus.HAS_BOSS_HAND)
            {
                data.SetStatus(eBossFightPlaneStatus.DEFAULT);
            }
        }
    }

    public void CleanPlaneStatus()
    {
        foreach (BossFightPlaneData data in _planeDatas)
        {
            data.SetStatus(eBossFightPlaneStatus.DEFAULT);
        }
    }

    /// <summary>
    /// The spot Pimm stands on for lane index (0 left, 1 centre, 2 right) in row heightIndex
    /// (0 A, the front row; 1 B; 2 C). Out-of-range values are clamped.
    /// </summary>
    public Transform GetMoveLocatorByIndex(int index, int heightIndex)
    {
        heightIndex = Mathf.Clamp(heightIndex, 0, MOVE_LOCATORS.Length - 1);
        index = Mathf.Clamp(index, 0, MOVE_LOCATORS[heightIndex].Length - 1);
        return LocatorManager.Get().GetLocator(MOVE_LOCATORS[heightIndex][index]);
    }

    /// <summary>
    /// A barrier that fell off the arena is no longer tracked.
    /// </summary>
    public void RemoveBarrier(GameObject barrier)
    {
        _barriers.Remove(barrier);
    }

    // ================================================================ //
    // Boss hand attacks

    /// <summary>
    /// Every latency seconds the boss winds up a hand attack when it is able to. Regular mode uses
    /// single-hand attacks only; otherwise (fury) two-hand attacks are in the draw too.
    /// </summary>
    public void StartAttacking_Boss001(float latency, bool isRegularMode = false)
    {
        StopBoss001Attacking();
        _isRegularAttackMode = isRegularMode;
        this.SetDelayCall(latency, DoBoss001Attack, -1);
    }

    public void StopBoss001Attacking()
    {
        this.RemoveDelayCall(DoBoss001Attack);
    }

    private void DoBoss001Attack()
    {
        Boss001Ctrl boss = Boss001Ctrl.Get();
        if (boss == null || boss.IsDead || !boss.IsAbleToRegularWindUp)
        {
            return;
        }
        if (PrototypePhase4Manager.Instance != null && PrototypePhase4Manager.Instance.IsGameEnd)
        {
            return;
        }

        eBoss001AttackType[] choices = _isRegularAttackMode ? REGULAR_ATTACKS : FURY_ATTACKS;
        eBoss001AttackType type = choices[UnityEngine.Random.Range(0, choices.Length)];

        // Blocked until the attack's hit or end animation event, or the boss's idle, allows it.
        boss.IsAbleToRegularWindUp = false;

        // The attack states read the attack back from GenericType to find the platforms hit.
        CleanPlaneBossAttackStatus();
        SetPlaneStatus(type, eBossFightPlaneStatus.IS_BOSS_ATTACKING);
        boss.Animator.SetInteger(HashIDs.GenericType, (int)type);
        boss.Animator.SetTrigger(HashIDs.DoRegularWindUp);

        if (BossFightObjects.Get() != null)
        {
            BossFightObjects.Get().ShowDangerEffect(type);
        }
    }

    /// <summary>
    /// A fury phase opens with hand attacks only; EnableFuryThrowModeLatency seconds later the boss
    /// turns to its throwing sequence. The boss's UnregisterTimer (on its beat-up) cancels the
    /// pending switch.
    /// </summary>
    private void OnEnterFuryModeHandler()
    {
        Boss001Ctrl boss = Boss001Ctrl.Get();
        if (boss == null)
        {
            return;
        }
        boss.SetDelayCall(HamsterdamParameter.Instance.UsingParam.Boss1Parameter.EnableFuryThrowModeLatency, boss.DoEnableFuryToThrowMode);
    }

    // ================================================================ //
    // Throwing

    /// <summary>
    /// After delay seconds, one thrower throws every latency seconds, starting with a throw at
    /// once; the throwers move at their normal speed.
    /// </summary>
    public void StartBoss001ThrowingBomb(float delay, float latency)
    {
        StopBoss001ThrowingBomb();
        _throwingLatency = latency;
        _throwerAnimatorSpeed = 1f;
        _regularThrowCount = 0;
        this.SetDelayCall(delay, Delay_StartThrowingBomb);
    }

    public void StopBoss001ThrowingBomb()
    {
        this.RemoveDelayCall(Delay_StartThrowingBomb);
        this.RemoveDelayCall(DoRegularThrow);
    }

    private void Delay_StartThrowingBomb()
    {
        DoRegularThrow();
        this.SetDelayCall(_throwingLatency, DoRegularThrow, -1);
    }

    private void DoRegularThrow()
    {
        if (PrototypePhase4Manager.Instance != null && PrototypePhase4Manager.Instance.IsGameEnd)
        {
            return;
        }

        _regularThrowCount++;
        eBossProjectileType type = _regularThrowCount % CITIZEN_THROW_INTERVAL == 0
            ? eBossProjectileType.CITIZEN
            : eBossProjectileType.BOMB;
        DoThrowProjectileFull(UnityEngine.Random.Range(0, 3), type);
    }

    /// <summary>
    /// Speed of the throwers' animation for the throws that follow.
    /// </summary>
    public void SetThrowerAnimatorSpeed(float speed)
    {
        _throwerAnimatorSpeed = speed;
    }

    /// <summary>
    /// The whole throw: thrower index plays its throw animation, whose event spawns the
    /// projectile through DoThrowProjectileElement.
    /// </summary>
    public void DoThrowProjectileFull(int index, eBossProjectileType type)
    {
        if (BossFightObjects.Get() == null)
        {
            return;
        }
        BossFightObjects.Get().CallProjectileThrower(index, type, _throwerAnimatorSpeed);
    }

    /// <summary>
    /// Spawns a projectile at spawnPos and sends it to the front-row platform index (clamped to
    /// 0..2). A citizen is a BossFightProjectileCitizen; a bomb or shaped object is a BombCtrl.
    /// Returns the projectile's object.
    /// </summary>
    public GameObject DoThrowProjectileElement(int index, eBossProjectileType type, Vector3 spawnPos)
    {
        Transform goal = GetMoveLocatorByIndex(index, 0);

        if (type == eBossProjectileType.CITIZEN)
        {
            GameObject citizenObject = Instantiate(GetCitizenPrefab());
            citizenObject.transform.position = spawnPos;
            BossFightProjectileCitizen citizen = citizenObject.GetComponent<BossFightProjectileCitizen>();
            if (citizen != null)
            {
                citizen.Initial();
                citizen.FlyingToPlane(goal, spawnPos);
            }
            return citizenObject;
        }

        GameObject bombObject = Instantiate(GetBombPrefab());
        bombObject.transform.position = spawnPos;
        BombCtrl bomb = bombObject.GetComponent<BombCtrl>();
        if (bomb != null)
        {
            bomb.SetProjectileType(type);
            bomb.FlyingToPlane(goal, spawnPos);
        }
        return bombObject;
    }

    private GameObject GetBombPrefab()
    {
        if (_bombPrefab == null)
        {
            _bombPrefab = Resources.Load<GameObject>(BOMB_PREFAB_PATH);
        }
        return _bombPrefab;
    }

    private GameObject GetCitizenPrefab()
    {
        if (_citizenPrefab == null)
        {
            _citizenPrefab = Resources.Load<GameObject>(CITIZEN_PREFAB_PATH);
        }
        return _citizenPrefab;
    }

    // ================================================================ //

    private IList<BossFightPlaneData> GetPlanesByAttackType(eBoss001AttackType type)
    {
        switch (type)
        {
            case eBoss001AttackType.RIGHT_HAND_A_0: return GetPlanes(eBossFightPlane.A_1);
            case eBoss001AttackType.RIGHT_HAND_A_1: return GetPlanes(eBossFightPlane.A_2);
            case eBoss001AttackType.LEFT_HAND_A_1: return GetPlanes(eBossFightPlane.A_2);
            case eBoss001AttackType.LEFT_HAND_A_2: return GetPlanes(eBossFightPlane.A_3);
            case eBoss001AttackType.DOUBLE_HAND_A_01: return GetPlanes(eBossFightPlane.A_1 | eBossFightPlane.A_2);
            case eBoss001AttackType.DOUBLE_HAND_A_12: return GetPlanes(eBossFightPlane.A_2 | eBossFightPlane.A_3);
            default: return new List<BossFightPlaneData>();
        }
    }

    /// <summary>
    /// Bit n of the mask selects platform n.
    /// </summary>
    private IList<BossFightPlaneData> GetPlanes(eBossFightPlane bitMask)
    {
        IList<BossFightPlaneData> result = new List<BossFightPlaneData>();
        for (int index = 0; index < _planeDatas.Count; index++)
        {
            int bit = 1 << index;
            if (((int)bitMask & bit) == bit)
            {
                result.Add(_planeDatas[index]);
            }
        }
        return result;
    }

    /// <summary>
    /// The fight's manager: the scene's own, else one made on the PrototypePhase4Manager object;
    /// null when there is no such manager (e.g. while the scene is torn down).
    /// </summary>
    public static BossFightManager Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<BossFightManager>();
        }
        if (ms_Instance == null)
        {
            if (PrototypePhase4Manager.Instance == null)
            {
                return null;
            }
            ms_Instance = PrototypePhase4Manager.Instance.gameObject.AddComponent<BossFightManager>();
        }
        return ms_Instance;
    }
}
