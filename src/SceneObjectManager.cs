using System;
using System.Collections.Generic;
using Ellerel.Manager.CustomStructure;
using Ellerel.Utility.CustomStructure;
using UnityEngine;

/// <summary>
/// Builds the scenery of each kind of stage under SceneObjectRoot: the battle plane of a fight
/// (chosen by the stage's BackgroundID), the fixed sets of the boss fights, the transition street
/// with its cages and triggers, and the track of a runner stage.
/// A runner track is a line of chunk prefabs along +Z (the way the player runs): once StartRunning
/// is called, the next chunk is placed ahead whenever the player comes within _spawnAheadDistance
/// of the track's end, and chunks left far behind are removed. The chunks come from the stage's
/// runner data (chunk names looked up in _runnerChunkMatch), or from the boss chunk sets in the
/// runner boss fight and the second mini-boss fight. When CallFinalChunk is set, the next chunk
/// placed is the final one (the track's end, or the bridge to the boss's next phase) and
/// AlreadyFinalChunk becomes true.
/// </summary>
public class SceneObjectManager : MonoBehaviour
{
    [Serializable]
    public class BackgroundPrefab
    {
        public string BackgroundID;
        public GameObject Prefab;
    }

    private static SceneObjectManager ms_Instance;

    [SerializeField]
    private Transform _sceneObjectRoot;

    [Header("Fights")]
    [SerializeField]
    private GameObject _defaultBattlePlanePrefab;
    [SerializeField]
    private BackgroundPrefab[] _battleBackgrounds;
    [SerializeField]
    private GameObject _firstMiniBossFightScene;
    [SerializeField]
    private GameObject _thirdBossFightScene;
    [SerializeField]
    private GameObject _thirdBossFightRunnerStageScene;
    [SerializeField]
    private GameObject _thirdMiniBossFightScene;

    [Header("Transition")]
    [SerializeField]
    private SpawningTransitionSceneObjects _transitionObjects;

    [Header("Runner")]
    [SerializeField]
    private RunnerChunkMatchDescription _runnerChunkMatch;
    [SerializeField]
    private RunnerBossChunkStructure _runnerBossChunks;
    [SerializeField]
    private SecondMiniBossChunkStructure _secondMiniBossChunks;
    [SerializeField]
    private float _chunkLength = 60f;
    [SerializeField]
    private float _spawnAheadDistance = 120f;
    [SerializeField]
    private float _keepBehindDistance = 60f;

    public bool CallFinalChunk;
    public bool AlreadyFinalChunk;

    public List<GameObject> RunnerBossTracks_Left = new List<GameObject>();
    public List<GameObject> RunnerBossTracks_Center = new List<GameObject>();
    public List<GameObject> RunnerBossTracks_Right = new List<GameObject>();

    private readonly List<GameObject> _chunks = new List<GameObject>();
    private readonly List<GameObject> _transitionSpawned = new List<GameObject>();
    private readonly List<GameObject> _transitionCages = new List<GameObject>();
    private GameObject[] _runtimeChunkPrefabs = new GameObject[0];
    private GameObject _finalChunkPrefab;
    private int _nextRuntimeChunk;
    private float _trackEndZ;
    private bool _isRunning;

    public static SceneObjectManager Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<SceneObjectManager>();
        }
        if (ms_Instance == null)
        {
            ms_Instance = new GameObject("SceneObjectManager").AddComponent<SceneObjectManager>();
        }
        return ms_Instance;
    }

    public Transform SceneObjectRoot
    {
        get
        {
            if (_sceneObjectRoot == null)
            {
                _sceneObjectRoot = new GameObject("SceneObjectRoot").transform;
                _sceneObjectRoot.SetParent(transform, false);
            }
            return _sceneObjectRoot;
        }
    }

    private void Awake()
    {
        if (ms_Instance == null)
        {
            ms_Instance = this;
        }
    }

    private void OnDestroy()
    {
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    /// <summary>
    /// Gets ready for a new stage: no track running, no final chunk called.
    /// </summary>
    public void Initial()
    {
        _isRunning = false;
        CallFinalChunk = false;
        AlreadyFinalChunk = false;
        SceneObjectRoot.gameObject.SetActive(true);
    }

    #region Stage scenery

    public GameObject GetDefaultBattlePlanePrefab()
    {
        return _defaultBattlePlanePrefab;
    }

    /// <summary>
    /// The battle plane of the current stage's background (the default plane when the stage or
    /// its background is unknown).
    /// </summary>
    public void DoCoreCombatProcess()
    {
        CleanSceneObject();

        GameObject prefab = _defaultBattlePlanePrefab;
        StageData stage;
        if (StageDataMgr.Instance != null && StageDataMgr.Instance.NowStageID != null
            && StageDataMgr.Instance.dic_StageData.TryGetValue(StageDataMgr.Instance.NowStageID, out stage)
            && _battleBackgrounds != null)
        {
            foreach (var background in _battleBackgrounds)
            {
                if (background != null && background.Prefab != null && background.BackgroundID == stage.BackgroundID)
                {
                    prefab = background.Prefab;
                    break;
                }
            }
        }
        Spawn(prefab, Vector3.zero);
    }

    public void DoFirstMiniBossFightProcess()
    {
        CleanSceneObject();
        Spawn(_firstMiniBossFightScene, Vector3.zero);
    }

    public void DoThirdBossFightProcess()
    {
        CleanSceneObject();
        Spawn(_thirdBossFightScene, Vector3.zero);
    }

    public GameObject DoThirdBossFightRunnerStageProcess()
    {
        CleanSceneObject();
        return Spawn(_thirdBossFightRunnerStageScene, Vector3.zero);
    }

    public void DoThirdMiniBossFightProcess()
    {
        CleanSceneObject();
        Spawn(_thirdMiniBossFightScene, Vector3.zero);
    }

    /// <summary>
    /// The street between a fight and a run: its triggers and a row of cages, spaced along +Z.
    /// </summary>
    public void DoTransitionProcess()
    {
        CleanTransitionSpawningObjects();
        if (_transitionObjects == null)
        {
            return;
        }

        SpawnTransitionObject(_transitionObjects.TriggerPlayerDoUnlockAnim);
        SpawnTransitionObject(_transitionObjects.TriggerDoUnlockToRunnerAnim);
        SpawnTransitionObject(_transitionObjects.TriggerSwitchToRunnerStrategy);

        for (int i = 0; i < _transitionObjects.SpawnPlaneAfterHowManyCitizen; i++)
        {
            GameObject cage = ObjectPoolManager.Get().GetObjectForType(eObjetPoolType.CAGE_TRANSITION);
            cage.transform.SetParent(SceneObjectRoot, false);
            cage.transform.localPosition = _transitionObjects.SpawnFirstCageLocalPosition
                + Vector3.forward * (_transitionObjects.DistanceBetweenEachCage * i);
            _transitionCages.Add(cage);
        }
    }

    public void CleanTransitionSpawningObjects()
    {
        foreach (var go in _transitionSpawned)
        {
            if (go != null)
            {
                Destroy(go);
            }
        }
        _transitionSpawned.Clear();

        foreach (var cage in _transitionCages)
        {
            if (cage != null)
            {
                ObjectPoolManager.Get().PoolObject(eObjetPoolType.CAGE_TRANSITION, cage);
            }
        }
        _transitionCages.Clear();
    }

    /// <summary>
    /// Removes all scenery and stops the track.
    /// </summary>
    public void CleanSceneObject()
    {
        _isRunning = false;
        Transform root = SceneObjectRoot;
        for (int i = root.childCount - 1; i >= 0; i--)
        {
            Destroy(root.GetChild(i).gameObject);
        }
        _chunks.Clear();
        _transitionSpawned.Clear();
        _transitionCages.Clear();
    }

    public void ShowSceneObject()
    {
        SceneObjectRoot.gameObject.SetActive(true);
    }

    public void HideSceneObject()
    {
        SceneObjectRoot.gameObject.SetActive(false);
    }

    public void Debug_Activate()
    {
        ShowSceneObject();
    }

    public void Debug_Deactivate()
    {
        HideSceneObject();
    }

    #endregion

    #region Runner track

    /// <summary>
    /// Lays the first chunk of the current runner stage and gets its chunk list ready.
    /// </summary>
    public void DoRunnerProcess()
    {
        CleanSceneObject();
        CallFinalChunk = false;
        AlreadyFinalChunk = false;

        GameObject firstChunk = null;
        eStrategy strategy = GameplayStrategy.Get() != null && GameplayStrategy.Get().GetCurrentStrategy() != null
            ? GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId
            : eStrategy.DUMMY;

        if (strategy == eStrategy.RUNNER_BOSS_FIGHT && _runnerBossChunks != null)
        {
            firstChunk = _runnerBossChunks.Phase1ChunkFirstChunk;
            _runtimeChunkPrefabs = _runnerBossChunks.Phase1RunnTimeChunk ?? new GameObject[0];
            _finalChunkPrefab = _runnerBossChunks.Bridge1;
        }
        else if (strategy == eStrategy.SECOND_MINI_BOSS_FIGHT && _secondMiniBossChunks != null)
        {
            firstChunk = _secondMiniBossChunks.FirstChunk;
            _runtimeChunkPrefabs = new GameObject[0];
            _finalChunkPrefab = null;
        }
        else
        {
            List<GameObject> stageChunks = GetStageRunnerChunks();
            if (stageChunks.Count > 0)
            {
                firstChunk = stageChunks[0];
                _finalChunkPrefab = stageChunks.Count > 1 ? stageChunks[stageChunks.Count - 1] : null;
                int runtimeCount = Mathf.Max(0, stageChunks.Count - 2);
                _runtimeChunkPrefabs = stageChunks.GetRange(1, runtimeCount).ToArray();
            }
            else
            {
                _runtimeChunkPrefabs = new GameObject[0];
                _finalChunkPrefab = null;
            }
        }

        _nextRuntimeChunk = 0;
        _trackEndZ = 0f;
        if (firstChunk != null)
        {
            AppendChunk(firstChunk);
        }
    }

    /// <summary>
    /// The second mini-boss fight moved to another phase: the track goes on with that phase's
    /// chunks.
    /// </summary>
    public void UseSecondMiniBossPhaseChunks(eSecondMiniBossPhase phase)
    {
        if (_secondMiniBossChunks == null || _secondMiniBossChunks.PhaseChunkSetting == null)
        {
            return;
        }
        _runtimeChunkPrefabs = _secondMiniBossChunks.GetChunks(phase) ?? new GameObject[0];
        _nextRuntimeChunk = 0;
        // The last phase's last chunk ends the track (its end point shows the result): it is laid when the fight
        // calls for the final chunk.
        if (phase == eSecondMiniBossPhase.E_1 && _runtimeChunkPrefabs.Length > 1)
        {
            _finalChunkPrefab = _runtimeChunkPrefabs[_runtimeChunkPrefabs.Length - 1];
            Array.Resize(ref _runtimeChunkPrefabs, _runtimeChunkPrefabs.Length - 1);
        }
    }

    public void StartRunning()
    {
        _isRunning = true;
    }

    public GameObject GetRunnerBossPhase2ChunkPrefab()
    {
        return _runnerBossChunks != null ? _runnerBossChunks.Phase2Chunk : null;
    }

    public GameObject GetRunnerBossPhase3ChunkPrefab()
    {
        return _runnerBossChunks != null ? _runnerBossChunks.Phase3Chunk : null;
    }

    /// <summary>
    /// Puts the prefab in place of the chunk at that index of the track (0 is the oldest chunk
    /// still laid), and the track goes on with that prefab. For the runner boss the final chunk
    /// becomes the bridge after phase 2 (none after phase 3).
    /// </summary>
    public void ReplaceChunk(int index, GameObject prefab)
    {
        if (prefab == null)
        {
            return;
        }

        if (index >= 0 && index < _chunks.Count)
        {
            GameObject old = _chunks[index];
            Vector3 localPosition = old != null ? old.transform.localPosition : Vector3.zero;
            if (old != null)
            {
                Destroy(old);
            }
            GameObject replacement = Spawn(prefab, localPosition);
            _chunks[index] = replacement;
        }

        _runtimeChunkPrefabs = new GameObject[] { prefab };
        _nextRuntimeChunk = 0;
        if (_runnerBossChunks != null)
        {
            if (prefab == _runnerBossChunks.Phase2Chunk)
            {
                _finalChunkPrefab = _runnerBossChunks.Bridge2;
            }
            else if (prefab == _runnerBossChunks.Phase3Chunk)
            {
                _finalChunkPrefab = null;
            }
        }
    }

    private void Update()
    {
        if (!_isRunning || PlayerCtrlPhase4.Instance == null)
        {
            return;
        }

        float playerZ = PlayerCtrlPhase4.Instance.transform.position.z;

        while (playerZ + _spawnAheadDistance > _trackEndZ && !AlreadyFinalChunk)
        {
            GameObject next = NextChunkPrefab();
            if (next == null)
            {
                break;
            }
            AppendChunk(next);
        }

        while (_chunks.Count > 1 && _chunks[0] != null
            && _chunks[0].transform.position.z + _chunkLength < playerZ - _keepBehindDistance)
        {
            Destroy(_chunks[0]);
            _chunks.RemoveAt(0);
        }
    }

    private GameObject NextChunkPrefab()
    {
        if (CallFinalChunk && _finalChunkPrefab != null)
        {
            AlreadyFinalChunk = true;
            return _finalChunkPrefab;
        }
        if (_runtimeChunkPrefabs == null || _runtimeChunkPrefabs.Length == 0)
        {
            return null;
        }

        GameObject next = _runtimeChunkPrefabs[_nextRuntimeChunk % _runtimeChunkPrefabs.Length];
        _nextRuntimeChunk++;
        return next;
    }

    private void AppendChunk(GameObject prefab)
    {
        GameObject chunk = Spawn(prefab, new Vector3(0f, 0f, _trackEndZ));
        _chunks.Add(chunk);
        _trackEndZ += _chunkLength;
    }

    private List<GameObject> GetStageRunnerChunks()
    {
        List<GameObject> result = new List<GameObject>();
        StageDataMgr stages = StageDataMgr.Instance;
        StageData stage;
        RunnerData runner;
        if (_runnerChunkMatch == null || stages == null || stages.NowStageID == null
            || !stages.dic_StageData.TryGetValue(stages.NowStageID, out stage)
            || stage.UsingID == null || !stages.dic_RunnerData.TryGetValue(stage.UsingID, out runner))
        {
            return result;
        }

        foreach (string chunkName in runner.Chunks)
        {
            GameObject prefab = _runnerChunkMatch.GetPrefab(chunkName.Trim());
            if (prefab != null)
            {
                result.Add(prefab);
            }
            else
            {
                Debug.LogWarning("No runner chunk named " + chunkName);
            }
        }
        return result;
    }

    #endregion

    private void SpawnTransitionObject(CustomPrefabLocalPosition item)
    {
        if (item == null || item.Prefab == null)
        {
            return;
        }
        _transitionSpawned.Add(Spawn(item.Prefab, item.LocalPosition));
    }

    private GameObject Spawn(GameObject prefab, Vector3 localPosition)
    {
        GameObject go = prefab != null ? Instantiate(prefab) : new GameObject("SceneObject");
        go.transform.SetParent(SceneObjectRoot, false);
        go.transform.localPosition = localPosition;
        return go;
    }
}
