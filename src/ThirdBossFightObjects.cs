/*
 * Owns the boss-fight cage grid: cages live in a list whose index is row × 3 + column, placed from
 * a reference point plus a column and row offset. It is a lazily created singleton that swaps in
 * its own camera on Initial and restores the old one on Destroy. Attack types map to bitmasks over
 * the first nine indices. Smashes destroy cages and leave null holes, and punches empty them. The
 * falling pass drops the nearest higher cage in each column into holes, then re-indexes the list
 * and updates the player's cage. Initial, then InitialCages, must run first.
 */
using Ellerel.Utility.CustomStructure;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ellerel.Character.CustomStructure;
using Ellerel.Parameter.CustomStructure;


public class ThirdBossFightObjects : MonoBehaviour
{

    #region 靜態欄位
    /// <summary>
    /// Set by Initial and cleared in OnDestroy, so Get recreates the object after it is destroyed.
    /// </summary>
    private static ThirdBossFightObjects ms_Instance;
    /// <summary> 預置物位置 </summary>
    private static readonly string PREFAB_PATH = "Prefab/3rdBossFightObjects";
    #endregion

    #region MonoBehaviourFunctions

    /// <summary> 作為 1 號方塊為的參考點 </summary>
    [SerializeField]
    private Transform _originReference = null;

    /// <summary> camera 實例 </summary>
    [SerializeField]
    private Camera _usingCamera = null;

    /// <summary> 平台 offset </summary>
    [Tooltip("gap of width and height")]
    [SerializeField]
    private Vector2 _offset = Vector2.zero;

    /// <summary> 一般平台的 prefab </summary>
    [SerializeField]
    private GameObject _cagePrefab = null;

    /// <summary> 第三小 Boss 平台的 prefab </summary>
    [SerializeField]
    private GameObject _miniBossCagePrefab = null;

    /// <summary> 提示方格的頂層物件 <para>所有方格都是根據它來調整高低</para> </summary>
    [SerializeField]
    private Transform _hintCubesRoot = null;

    /// <summary> 提示方格陣列 <para>從 A1, A2, A3 ... C1, C2, C3</para> </summary>
    [Tooltip("From A1, A2, A3 ... C1, C2, C3")]
    [SerializeField]
    private HintCube[] _hintCubes = null;

    /// <summary> 平台陣列 全部都需要加入控制 </summary>
    [SerializeField]
    private IList<BossFightCageCtrl> _platforms = null;

    /// <summary> 要正在掉落的平台陣列 </summary>
    [SerializeField]
    private IList<BossFightCageCtrl> _fallingPlatforms = null;
    #endregion

    #region 欄位
    /// <summary> 自訂的方格生成機率 <para>如果這個有東西 會取代 _params 裡各階段的生成機率</para></summary>
    private SpawnCageTypeRatio _customSpawnCageTypeRatio = null;
    #endregion

    #region 私有欄位
    /// <summary> 平台被摧毀 破敗中 </summary>
    private bool _isPlatformBreak = false;
    /// <summary> 是否初始化過 </summary>
    private bool _initialized = false;
    /// <summary> 備份原本的主線攝影機 切換回去才能正常看 UI </summary>
    private Camera _oldCamera;
    /// <summary> 場景上平台們的根物件 </summary>
    private Transform _cagesRoot;
    /// <summary> 固定參數 </summary>
    private ThirdBossFightStructure _params;

    /// <summary>
    /// 21 slots at three per row gives seven rows. A change through TotalCageSlots only matters the
    /// next time InitialCages runs its spawn loop.
    /// </summary>
    private int _totalCageSlots = 21;
    #endregion

    #region MonoBehaviour Functions
    /// <summary>
    /// Setup lives in Initial instead, which runs from Get or from whoever owns a scene-placed
    /// instance.
    /// </summary>
    private void Awake()
    {
    }
    #endregion

    #region 功能性函式
    /// <summary> 取得實例 沒有的話從 Resources 生成並初始化 </summary>
    public static ThirdBossFightObjects Get()
    {

        if (ms_Instance == null)
        {
            // On first use the prefab is loaded from Resources, parented under the LocatorManager
            // object and initialized before being returned.
            GameObject prefab = Resources.Load<GameObject>(PREFAB_PATH);
            GameObject instance = Instantiate(prefab);
            instance.transform.SetParent(LocatorManager.Get().transform);

            ms_Instance = instance.GetComponent<ThirdBossFightObjects>();
            ms_Instance.Initial();
        }

        return ms_Instance;
    }

    /// <summary> 初始化 </summary>
    public void Initial()
    {

        // Makes repeated calls harmless, e.g. Get calling Initial on an object its owner already
        // initialized.
        if (_initialized)
        {
            return;
        }

        _initialized = true;
        // Also registers scene-placed instances so Get returns them instead of loading a copy. The
        // rest of Initial swaps cameras, reads the parameters GetSpawnCageRatio uses and creates
        // the falling list, so InitialCages and the falling methods depend on it.
        ms_Instance = this;

        // 換成這個場景的相機
        _oldCamera = Camera.main;
        // Camera.main is saved before being disabled; Destroy re-enables the saved camera and
        // makes it current again.
        Camera.main.enabled = false;
        Camera.SetupCurrent(_usingCamera);

        // 拿到參數
        _params = HamsterdamParameter.Instance.UsingParam.ThirdBossFightParameter;

        // 初始已經寫好的平台 但是磚塊類型還是固定的
        foreach (HintCube platform in _hintCubes)
        {
            platform.Initial();
        }

        // 掉落中的方格結構
        _fallingPlatforms = new List<BossFightCageCtrl>();

    }

    public void InitialCages()
    {

        // 動態生成籠子們
        GameObject cagesRoot = new GameObject();
        cagesRoot.name = "Cage Platforms";
        cagesRoot.transform.SetParent(transform);
        _cagesRoot = cagesRoot.transform;

        _platforms = new List<BossFightCageCtrl>();

        // Spawns every slot, not just the first nine; e.g. index 7 lands in column 1, row 2 via
        // GetPlatformPosition.
        for (int i = 0; i < _totalCageSlots; i++)
        {
            GameObject cagePrefab;

            // is thirdBossFight or minibossFight
            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_BOSS_FIGHT)
            {
                cagePrefab = _cagePrefab;
            }
            else
            {
                cagePrefab = _miniBossCagePrefab;
            }

            // 生成所有的平台
            GameObject cage = Instantiate(cagePrefab);
            cage.transform.SetParent(cagesRoot.transform);

            // 放置平台 調整高低projection
            Vector3 position = GetPlatformPosition(i);
            cage.transform.position = position;

            // 初始化成一般平台
            BossFightCageCtrl cageCtrl = cage.GetComponent<BossFightCageCtrl>();
            cageCtrl.Initial();
            // Each new cage takes its type from the current spawn ratio, so the layout follows the
            // fight's phase at spawn time.
            cageCtrl.SetType(GetSpawnCageRatio());
            // The list index equals the grid index; the position, bitmask and falling code all
            // rely on this alignment.
            _platforms.Add(cageCtrl);
        }

    }

    /// <summary> 摧毀 </summary>
    public void Destroy()
    {

        // Restores the camera saved by Initial before the object goes away.
        _oldCamera.enabled = true;
        Camera.SetupCurrent(_oldCamera);

        DeactivateAllEffectCube();
        // Passing the GameObject resolves to Object.Destroy, not this parameterless method;
        // OnDestroy then clears the singleton.
        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        ms_Instance = null;
    }

    /// <summary> 踩踏 破除地板 標準的表演 </summary>
    public void BreakPlatform(eBoss003AttackType type)
    {

        // A smash covers one index from each of A, B and C, and a punch covers one cell, per
        // AttackTypeToFightPlane.
        IList<BossFightCageCtrl> platforms = GetPlatforms(AttackTypeToFightPlane(type));
        foreach (BossFightCageCtrl key in platforms)
        {

            HamsterdamEffects.Get()
                .EnableOnceParticle("BombExplosion_Particle", key.transform.position);

            key.Break();
            key.UnAttachObjects();

            int index = _platforms.IndexOf(key);
            // The slot is set to null rather than removed so indices keep matching grid positions;
            // RefilledPlatform and the falling pass treat null as a hole.
            _platforms[index] = null;

            Destroy(key.gameObject);
        }

        // Stays true until RefilledPlatform runs; IsPlatformBreak exposes it.
        _isPlatformBreak = true;
    }

    /// <summary> 敲打 破除地板 標準的表演 </summary>
    public void PunchPlatform(eBoss003AttackType type)
    {

        IList<BossFightCageCtrl> platforms = GetPlatforms(AttackTypeToFightPlane(type));
        foreach (BossFightCageCtrl key in platforms)
        {
            HamsterdamEffects.Get()
                .EnableOnceParticle("BombExplosion_Particle", key.transform.position);

            // Unlike BreakPlatform, the cage object stays in its slot and only its type becomes
            // EMPTY.
            key.HitPlayerOnThisCage();
            key.SetType(eBossFightCage.EMPTY);
        }

    }

    /// <summary> 踩踏後 刷新地板的表演</summary>
    public void RefilledPlatform()
    {

        Vector3 origin = _originReference.position;
        // Any cage still falling is stopped, with true passed as the completion flag, before holes
        // are filled.
        StopFallingProcess(true);

        for (int i = 0; i < _platforms.Count; i++)
        {
            // Only null holes get new cages; existing cages keep their type and position.
            if (_platforms[i] != null)
            {
                continue;
            }


            GameObject cagePrefab;
            // is thirdBossFight or minibossFight
            if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_BOSS_FIGHT)
            {
                cagePrefab = _cagePrefab;
            }
            else
            {
                cagePrefab = _miniBossCagePrefab;
            }
            // 生成所有的平台
            GameObject cage = Instantiate(cagePrefab);
            cage.transform.SetParent(_cagesRoot);

            // 放置平台 調整高低projection
            Vector3 position = GetPlatformPosition(i);
            cage.transform.position = position;

            // 初始化成一般平台
            BossFightCageCtrl cageCtrl = cage.GetComponent<BossFightCageCtrl>();
            cageCtrl.Initial();
            cageCtrl.SetType(GetSpawnCageRatio());
            _platforms[i] = cageCtrl;
        }

        _isPlatformBreak = false;

        // After a smash the player's cage link is left alone. For any other attack, a player with
        // no parent is reattached through TryUpdateCurrentAttachedCage.
        if (ThirdBossFightManager.Get().LastAttackType != eBoss003AttackType.SMASH_0
            && ThirdBossFightManager.Get().LastAttackType != eBoss003AttackType.SMASH_1
            && ThirdBossFightManager.Get().LastAttackType != eBoss003AttackType.SMASH_2)
        {

            PlayerCtrl3rdBossFightExt playerCtrl = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrl3rdBossFightExt>();
            if (playerCtrl.transform.parent == null)
            {
                playerCtrl.TryUpdateCurrentAttachedCage();
            }

        }

    }

    /// <summary> 踩踏後 所有地板重新塞進隨機的表演</summary>
    public void UpdatePlatform(int startIndex)
    {

        StopFallingProcess(true);

        // Negative starts are raised to 0, so -2 rerolls the whole list; a start at or past the
        // count does nothing.
        startIndex = Mathf.Max(0, startIndex);

        for (int i = startIndex; i < _platforms.Count; i++)
        {

            // Holes are skipped. Random.value lies in [0,1], so the second SetType argument is
            // true for roughly 70% of cages.
            if (_platforms[i] == null)
            {
                continue;
            }

            // 標準流程：維持層數 設定新的方格類型
            _platforms[i].SetType(GetSpawnCageRatio(), Random.value >= 0.3f);
        }

    }

    /// <summary> 根據 index 設定設定方塊類型, 若尚未設定方塊則回傳 null, 否則回傳該方塊  </summary>
    public BossFightCageCtrl SetCageType(int index, eBossFightCage type, bool initialClick = false)
    {

        // Indices at or past the count return null; the index must also be non-negative and its
        // slot non-null, since both are used directly.
        if (index >= _platforms.Count)
        {
            return null;
        }

        _platforms[index].SetType(type, initialClick);
        return _platforms[index];
    }

    /// <summary> 往下掉的方式演出 </summary>
    public void DoFallingProcess()
    {

        // Each pass starts from an empty list so cages from an earlier fall are not moved twice.
        _fallingPlatforms.Clear();

        // SWIPE_B and SWIPE_C scan columns 2, 1, 0, and every other attack scans 0, 1, 2. The scan
        // order fixes the order of _fallingPlatforms and so which cages start sooner.
        if (ThirdBossFightManager.Get().LastAttackType == eBoss003AttackType.SWIPE_B
            || ThirdBossFightManager.Get().LastAttackType == eBoss003AttackType.SWIPE_C)
        {

            DoFallingProcess(2);
            DoFallingProcess(1);
            DoFallingProcess(0);

        }
        else
        {

            DoFallingProcess(0);
            DoFallingProcess(1);
            DoFallingProcess(2);
        }

        // 決定權值 SWIPE 要快一點 : 掉落時間間隔
        float currentFallingWeight = 0.0f;
        // Start delays grow along the list: swipes add 0.01 per cage, everything else 0.05. For
        // example, four cages after a punch start at 0, 0.05, 0.10 and 0.15.
        for (int i = 0; i < _fallingPlatforms.Count; i++)
        {

            if (ThirdBossFightManager.Get().LastAttackType == eBoss003AttackType.SWIPE_A
                || ThirdBossFightManager.Get().LastAttackType == eBoss003AttackType.SWIPE_B
                || ThirdBossFightManager.Get().LastAttackType == eBoss003AttackType.SWIPE_C)
            {

                // Every falling cage gets FallingComplete as its finish callback.
                _fallingPlatforms[i].DoFalling(currentFallingWeight, true, FallingComplete);
                currentFallingWeight += 0.01f;
            }
            else
            {
                _fallingPlatforms[i].DoFalling(currentFallingWeight, false, FallingComplete);
                currentFallingWeight += 0.05f;
            }
        }

    }

    public void StopFallingProcess(bool complete = true)
    {

        // Forwards the flag to each cage in the current falling list; an empty list does nothing.
        for (int i = 0; i < _fallingPlatforms.Count; i++)
        {
            _fallingPlatforms[i].StopFalling(complete);
        }

    }

    /// <summary> 掉落完畢 結算目前玩家站的位置 </summary>
    private void FallingComplete()
    {

        // Runs once per finished cage but returns early while any listed cage still reports
        // IsFalling, so the settle step below runs once per pass.
        foreach (BossFightCageCtrl fallingPlatform in _fallingPlatforms)
        {

            if (fallingPlatform.IsFalling)
            {
                return;
            }

        }

        // Each cage moves from its old list index to its FallingIndex, with the old entry nulled
        // first. For example, a cage at 7 that fell into hole 1 leaves 7 null and fills 1.
        for (int i = 0; i < _fallingPlatforms.Count; i++)
        {
            
            BossFightCageCtrl cageCtrl = _fallingPlatforms[i];
            int originCageIndex = _platforms.IndexOf(cageCtrl);
            _platforms[originCageIndex] = null;

            _platforms[cageCtrl.FallingIndex] = cageCtrl;
        }

        PlayerCtrl3rdBossFightExt playerCtrl =
            PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrl3rdBossFightExt>();

        // The player's stand index is refreshed first, and TryRemoveBoard(true) then goes to the
        // cage at that index.
        playerCtrl.TryUpdateCurrentStandPlatformIndex();
        BossFightCageCtrl currentStandPlatform = ThirdBossFightObjects.Get()
            .GetPlatform(playerCtrl.StandPlatformIndex);
        currentStandPlatform.TryRemoveBoard(true);

    }

    /// <summary> (非主要方法) 根據 startIndex 正式往下掉, 掉落距離來至然後 index+3 方法 </summary>
    private void DoFallingProcess(int startIndex)
    {

        // Ends the column walk once the index passes the end of the list.
        if (startIndex >= _platforms.Count)
        {
            return;
        }

        BossFightCageCtrl cage = _platforms[startIndex];

        // 没有方块 || 有方块但在掉落中的方块 <= 當前要進行掉落的方塊要找到往上最近的方塊開始
        if (cage == null
            || (cage != null && cage.IsFalling))
        {

            // A hole, or a cage that is already falling, is filled by the nearest stable cage
            // above it in the same column; with none above, this slot stays as it is.
            BossFightCageCtrl fallingCage = GetNearestUpperCage(startIndex);
            if (fallingCage == null)
            {
                return;
            }

            // The chosen cage is only targeted at this slot's position and index here; it starts
            // moving when DoFalling is called on it.
            fallingCage.SetFallingGoal(GetPlatformPosition(startIndex));
            fallingCage.SetFallingIndex(startIndex);

            _fallingPlatforms.Add(fallingCage);
        }

        // 繼續處理上一層
        if (startIndex < _platforms.Count)
        {
            // Climbs the column by 3 per call; e.g. column 1 visits 1, 4, 7 … 19 with 21 slots.
            DoFallingProcess(startIndex + 3);
            return;
        }

    }

    /// <summary> 傳回給定 X 行 往上方塊 offset == 3 表示 index 比方說由 3 開始會被紀錄 6 9 ... </summary>
    private BossFightCageCtrl GetNearestUpperCage(int index)
    {

        // Steps up by 3, skipping holes and falling cages, and returns null when nothing stable
        // remains above.
        while (index < _platforms.Count)
        {

            // 沒位置跳下個位置
            if (_platforms[index] == null)
            {
                index = index + 3;
                continue;
            }
            // 位置有東西 但是正在掉落 跳下個位置
            else if (_platforms[index].IsFalling)
            {
                index = index + 3;
                continue;
            }

            return _platforms[index];
        }

        return null;

    }

    public BossFightCageCtrl GetPlatform(eBossFightPlane bitMask)
    {

        // Only indices 0–8 are tested, with bit i standing for _platforms[i]. The lowest set bit
        // wins, and a mask with none of these bits falls back to _platforms[0].
        for (int i = 0; i < 9; i++)
        {

            int platformKey = 1 << i;

            if (!BitCheck(bitMask, platformKey))
            {
                continue;
            }

            return _platforms[i];
        }

        return _platforms[0];
    }

    public BossFightCageCtrl GetPlatform(int index)
    {
        // A hole returns null.
        return _platforms[index];
    }

    public int GetPlatformIndex(BossFightCageCtrl cageCtrl)
    {

        for (int i = 0; i < _platforms.Count; i++)
        {

            if (_platforms[i] != cageCtrl)
            {
                continue;
            }

            // Matches by reference and returns -1 when the cage is not in the list.
            return i;
        }

        // error
        return -1;
    }

    public IList<BossFightCageCtrl> GetPlatforms(eBossFightPlane bitMask)
    {

        IList<BossFightCageCtrl> getPlatforms = new List<BossFightCageCtrl>();

        // Results come in ascending index order and include null entries for holes the mask
        // covers.
        for (int i = 0; i < 9; i++)
        {

            int platformKey = 1 << i;

            if (!BitCheck(bitMask, platformKey))
            {
                continue;
            }

            getPlatforms.Add(_platforms[i]);
        }

        return getPlatforms;
    }

    public eBoss003AttackType? GetPunchType(BossFightCageCtrl cageCtrl)
    {
        return GetPunchType(GetPlatformIndex(cageCtrl));
    }

    public eBoss003AttackType? GetPunchType(int index)
    {

        // Indices 0–2 map to PUNCH_A, 3–5 to PUNCH_B and 6–8 to PUNCH_C. A -1 from
        // GetPlatformIndex, or anything above 8, gives null.
        switch (index)
        {

            case 0:
                return eBoss003AttackType.PUNCH_A_0;
            case 1:
                return eBoss003AttackType.PUNCH_A_1;
            case 2:
                return eBoss003AttackType.PUNCH_A_2;
            case 3:
                return eBoss003AttackType.PUNCH_B_0;
            case 4:
                return eBoss003AttackType.PUNCH_B_1;
            case 5:
                return eBoss003AttackType.PUNCH_B_2;
            case 6:
                return eBoss003AttackType.PUNCH_C_0;
            case 7:
                return eBoss003AttackType.PUNCH_C_1;
            case 8:
                return eBoss003AttackType.PUNCH_C_2;
        }

        return null;
    }

    /// <summary> 設定提示方塊群的高度 </summary>
    public void SetHintCubeRoot(int floor)
    {

        // Negative floors are clamped to 0; e.g. floor 2 lifts the hint cubes by 2 × _offset.y.
        floor = Mathf.Clamp(floor, 0, int.MaxValue);
        _hintCubesRoot.localPosition = new Vector3(0.0f, _offset.y * floor, 0.0f);

    }

    /// <summary> 輕微危險的效果 </summary>
    public void ShowDangerEffect(eBoss003AttackType type)
    {

        // Starts the looping hint sound, then shows the swipe hint UI for this attack.
        FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().FirstBossFightParams.LightedHintSquareEvent);

        UIBossSwipeHint.Get().ShowHintEffect(type);
    }

    /// <summary> 中等危險的效果 </summary>
    public void ShowVeryDangerEffect(eBoss003AttackType type)
    {
    }

    public void ShowVeryDangerEffect(eBoss003AttackType type, float duration)
    {
        ShowVeryDangerEffect(type);

        // After the given number of seconds, the hint cubes for this attack's cells are switched
        // off.
        this.SetDelayCall(duration, delegate ()
        {
            DeactivateEffectCube(type);
        });
    }

    public void DeactivateEffectCube(eBoss003AttackType type)
    {

        // Hint cubes use the same bit-to-index mapping as the cages, so the cubes switched off
        // match the attacked cells.
        IList<HintCube> cubes = GetCubesByAttackType(type);
        foreach (HintCube key in cubes)
        {
            key.DeactivateAllEffectCube();
        }
    }

    public void DeactivateAllEffectCube()
    {

        foreach (HintCube key in _hintCubes)
        {
            key.DeactivateAllEffectCube();
        }
    }
    #endregion

    #region 私有函式
    private bool BitCheck(eBossFightPlane bitMask, eBossFightPlane bitType)
    {

        // True only when every bit of bitType is also set in bitMask.
        return (bitMask & bitType) == bitType;
    }

    private bool BitCheck(eBossFightPlane bitMask, int bit)
    {

        // Same test on the integer value, used with single-bit 1 << i keys.
        return ((int)bitMask & bit) == bit;
    }

    private IList<HintCube> GetCubesByAttackType(eBoss003AttackType type)
    {

        return GetPlanes(AttackTypeToFightPlane(type));
    }

    private IList<HintCube> GetPlanes(eBossFightPlane bitMask)
    {

        IList<HintCube> getPlatforms = new List<HintCube>();

        for (int i = 0; i < 9; i++)
        {

            int platformKey = 1 << i;

            if (!BitCheck(bitMask, platformKey))
            {
                continue;
            }

            // The index lines up only if _hintCubes holds at least nine entries in A1 … C3 order.
            getPlatforms.Add(_hintCubes[i]);
        }

        return getPlatforms;
    }

    /// <summary> 取得某個平台應該在的位置 </summary>
    public Vector3 GetPlatformPosition(int platformIndex)
    {

        Vector3 origin = _originReference.position;

        // Column = index % 3 and row = index / 3. For example, index 7 gives origin.x + _offset.x
        // and origin.y + 2 × _offset.y, with z unchanged.
        Vector3 position = new Vector3(origin.x + _offset.x * (platformIndex % 3),
                                        origin.y + _offset.y * Mathf.FloorToInt(platformIndex / 3),
                                        origin.z);

        return position;
    }

    private SpawnCageTypeRatio GetSpawnCageRatio()
    {

        // Priority is the custom ratio first, then fury mode → Phase1SpawnRatio, then phase 2 →
        // Phase2SpawnRatio, else Phase3SpawnRatio.
        if (_customSpawnCageTypeRatio != null)
        {
            return _customSpawnCageTypeRatio;
        }

        if (ThirdBossFightManager.Get().IsFuryMode)
        {
            return _params.Phase1SpawnRatio;
        }

        if (ThirdBossFightManager.Get().IsPhase2Mode)
        {
            return _params.Phase2SpawnRatio;
        }

        return _params.Phase3SpawnRatio;
    }

    private eBossFightPlane AttackTypeToFightPlane(eBoss003AttackType type)
    {

        // A punch maps to one cell, a smash to one cell from each of A, B and C (e.g. SMASH_1 →
        // A_2, B_2, C_2), and a swipe to all three cells of one letter.
        switch (type)
        {
            case eBoss003AttackType.PUNCH_A_0:
                {
                    return eBossFightPlane.A_1;
                }
            case eBoss003AttackType.PUNCH_A_1:
                {
                    return eBossFightPlane.A_2;
                }
            case eBoss003AttackType.PUNCH_A_2:
                {
                    return eBossFightPlane.A_3;
                }
            case eBoss003AttackType.PUNCH_B_0:
                {
                    return eBossFightPlane.B_1;
                }
            case eBoss003AttackType.PUNCH_B_1:
                {
                    return eBossFightPlane.B_2;
                }
            case eBoss003AttackType.PUNCH_B_2:
                {
                    return eBossFightPlane.B_3;
                }
            case eBoss003AttackType.PUNCH_C_0:
                {
                    return eBossFightPlane.C_1;
                }
            case eBoss003AttackType.PUNCH_C_1:
                {
                    return eBossFightPlane.C_2;
                }
            case eBoss003AttackType.PUNCH_C_2:
                {
                    return eBossFightPlane.C_3;
                }
            case eBoss003AttackType.SMASH_0:
                {
                    return eBossFightPlane.A_1 | eBossFightPlane.B_1 | eBossFightPlane.C_1;
                }
            case eBoss003AttackType.SMASH_1:
                {
                    return eBossFightPlane.A_2 | eBossFightPlane.B_2 | eBossFightPlane.C_2;
                }
            case eBoss003AttackType.SMASH_2:
                {
                    return eBossFightPlane.A_3 | eBossFightPlane.B_3 | eBossFightPlane.C_3;
                }
            case eBoss003AttackType.SWIPE_A:
                {
                    return eBossFightPlane.A_1 | eBossFightPlane.A_2 | eBossFightPlane.A_3;
                }
            case eBoss003AttackType.SWIPE_B:
                {
                    return eBossFightPlane.B_1 | eBossFightPlane.B_2 | eBossFightPlane.B_3;
                }
            case eBoss003AttackType.SWIPE_C:
                {
                    return eBossFightPlane.C_1 | eBossFightPlane.C_2 | eBossFightPlane.C_3;
                }
        }

        // Any other attack type falls back to A_1 alone.
        return eBossFightPlane.A_1;
    }

    public IList<BossFightCageCtrl> WIP_PimCanMoveCages()
    {

        PlayerCtrl3rdBossFightExt playerCtrl =
            PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrl3rdBossFightExt>();

        IList<BossFightCageCtrl> moveable = new List<BossFightCageCtrl>();
        // Flood fill from the player's cell across indices 0–8; the player's own cage is added
        // first without a type check.
        int playerIndex = playerCtrl.StandPlatformIndex;

        moveable.Add(GetPlatform(playerIndex));

        // Left and right steps are skipped at row edges (index % 3 of 0 has no left, 2 no right);
        // e.g. from 4 the fill tries 3, 5, 1 and 7.
        if (playerIndex % 3 > 0)
        {
            WIP_CheckMoveable(playerIndex - 1, moveable);
        }

        if (playerIndex % 3 < 2)
        {
            WIP_CheckMoveable(playerIndex + 1, moveable);
        }

        WIP_CheckMoveable(playerIndex - 3, moveable);
        WIP_CheckMoveable(playerIndex + 3, moveable);

        return moveable;
    }

    private void WIP_CheckMoveable(int platformIndex, IList<BossFightCageCtrl> moveable)
    {

        // Up and down steps of ±3 that leave 0–8 stop here.
        if (platformIndex < 0 || platformIndex >= 9)
        {
            return;
        }

        BossFightCageCtrl cage = _platforms[platformIndex];
        // A BLOCK cage stops the fill and is not added.
        if (cage.Type == eBossFightCage.BLOCK)
        {
            return;
        }

        // 曾經掃過了 Recursive call have been completed
        if (moveable.Contains(cage))
        {
            return;
        }

        // The Contains check above ends branches already visited, so the recursion cannot cycle
        // and each cage is added once.
        moveable.Add(cage);

        // 找上下左右 Recursive call
        if (platformIndex % 3 > 0)
        {
            WIP_CheckMoveable(platformIndex - 1, moveable);
        }

        if (platformIndex % 3 < 2)
        {
            WIP_CheckMoveable(platformIndex + 1, moveable);
        }

        WIP_CheckMoveable(platformIndex - 3, moveable);
        WIP_CheckMoveable(platformIndex + 3, moveable);

    }
    #endregion

    #region 屬性或索引器
    /// <summary> 籠子間的偏差值 </summary>
    public Vector2 CageOffset
    {

        get
        {
            return _offset;
        }
    }

    /// <summary> 場景中 要使用的攝影機 </summary>
    public Camera UsingCamera
    {

        get
        {
            return _usingCamera;
        }
    }

    /// <summary> 是否平台正處於 被 踩踏中 勿讓玩家任意操作使其進入不合理的狀態 </summary>
    public bool IsPlatformBreak
    {

        get
        {
            return _isPlatformBreak;
        }
    }

    /// <summary> 要生成的 cage 數量 </summary>
    public int TotalCageSlots
    {

        get
        {
            return _totalCageSlots;
        }

        set
        {
            // Only the next InitialCages call reads the new count.
            _totalCageSlots = value;
        }
    }

    public SpawnCageTypeRatio CustomSpawnCageTypeRatio
    {

        get
        {
            return _customSpawnCageTypeRatio;
        }

        set
        {
            // A non-null value overrides the phase ratios for every later spawn and reroll; null
            // returns to the phase ratios.
            _customSpawnCageTypeRatio = value;
        }
    }
    #endregion


}
