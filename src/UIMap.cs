using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The world map's windows (the stage and bonus stage information) and its progress marks.
/// IintProgress locks the stages past the player's progress and shows each stage's stars and
/// saved citizens; CheckStaticStageReward shows each reached stage's bonus stage with its seed
/// reward, locked until all its bonus objectives are done.
/// When the map opens it reads the player's progress from the save and marks the map; choosing an
/// open stage's button shows its entry panel (win_StageInfo) and its Play button loads the scene of
/// the stage (a boss stage the scene of its boss). A district's first stage stays locked until the
/// district's unlock is earned: its stars (XML_World) or the saved unlock.
/// Pimm stands on the stage last played; he walks (MapPimmRunningCtrl.MovingToStage) to the stage
/// that a win opened when the map opens, and to a stage chosen on the map. While he walks the
/// map's buttons wait (MapPimmRunningCtrl.IsRunning).
/// </summary>
public class UIMap : MonoBehaviour
{
    public static UIMap Instance { get; private set; }

    public GameObject win_StageInfo;
    public GameObject win_BonusStageInfo;
    public Text lab_StageName;
    public Text lab_StageGoals;
    public GameObject btn_StagePlay;
    public GameObject btn_StageClose;

    private GameStage _chosenStage;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        foreach (UIStageObj stageObj in WorldMapCtrl.Instance.AllStageObjs)
        {
            GameStage gameStage = stageObj.data;
            stageObj.btn_Stage.GetComponent<Button>().onClick.AddListener(() => ClickStage(gameStage));
        }
        btn_StagePlay.GetComponent<Button>().onClick.AddListener(ClickPlay);
        btn_StageClose.GetComponent<Button>().onClick.AddListener(() => win_StageInfo.SetActive(false));

        IintProgress();
        CheckStaticStageReward();
        WorldMapCtrl.Instance.CheckKOCafe();
        WorldMapCtrl.Instance.CheckCloud();
        MapPimmRunningCtrl.Instance.InitPimmPosition();
        MapPimmRunningCtrl.Instance.UpdatePimmEquipment();
        // The stage opened by the last win is shown open now: Pimm walks there from the stage he
        // won, and the map takes input again once he stands on it.
        StageDataMgr stageData = StageDataMgr.Instance;
        if (stageData.IsUnlockNextStage && !stageData.LstGameStage[stageData.WorldProgression].Locked)
        {
            MapPimmRunningCtrl.Instance.MovingToStage(stageData.LstGameStage[stageData.WorldProgression].Stage.StageNumber);
        }
        stageData.IsUnlockNextStage = false;
    }

    /// <summary>
    /// Reads back what the game saves: progress, seeds, each stage's stars and challenge codes,
    /// the items bought and equipped, and the new-item marks.
    /// </summary>
    public static void LoadProgress()
    {
        StageDataMgr stageData = StageDataMgr.Instance;
        stageData.WorldProgression = HamsterSave.GetInt("WorldProgression");
        stageData.CurrentCollectSeedsCount = HamsterSave.GetInt("CurrentCollectSeedsCount");
        int stars = 0;
        for (int i = 0; i < stageData.LstGameStage.Count; i++)
        {
            GameStage gameStage = stageData.LstGameStage[i];
            gameStage.GetStar = HamsterSave.GetInt($"GameStage{i}Star");
            gameStage.StageGoalDigitCode = HamsterSave.GetString($"GameStage{i}CLGCode", "000");
            gameStage.BonusObjectiveDigitCode = HamsterSave.GetString($"GameStage{i}_BNOCode", "000");
            stars += gameStage.GetStar;
        }
        stageData.CurrentStarCount = stars;

        ItemDataMgr items = ItemDataMgr.Instance;
        foreach (ItemData item in items.dic_ItemData.Values)
        {
            item.IsBuy = HamsterSave.GetInt(item.ItemID) == 1;
            item.IsEquiped = false;
        }
        for (int k = 0; k < items.NowEquiped.Length; k++)
        {
            ItemData equipped;
            items.dic_ItemData.TryGetValue(HamsterSave.GetString($"EquippedItem{k}"), out equipped);
            items.NowEquiped[k] = equipped;
            if (equipped != null)
            {
                equipped.IsEquiped = true;
            }
        }
        items.ShowNewItemIDList = HamsterSave.GetString("ShowNewItemIDList");
    }

    /// <summary>
    /// A locked stage, or any while Pimm walks, does nothing; an open one becomes the current stage
    /// and shows its entry panel with its name and goals, and Pimm walks to it.
    /// </summary>
    public void ClickStage(GameStage gameStage)
    {
        if (gameStage.Locked || UIProgressMenu.Instance.IsOtherUIOpen() || MapPimmRunningCtrl.Instance.IsRunning)
        {
            return;
        }

        _chosenStage = gameStage;
        StageDataMgr.Instance.CurrentStageString = gameStage.Stage.StageNumber;
        StageDataMgr.Instance.NowStageID = gameStage.Stage.StageID;
        lab_StageName.text = gameStage.Stage.StageNumber;
        lab_StageGoals.text = string.Join("\n", StageDataMgr.Instance.GetNowStageGoalString(1),
            StageDataMgr.Instance.GetNowStageGoalString(2), StageDataMgr.Instance.GetNowStageGoalString(3));
        win_StageInfo.SetActive(true);
        if (MapPimmRunningCtrl.Instance.currentPimmStageString != gameStage.Stage.StageNumber)
        {
            MapPimmRunningCtrl.Instance.MovingToStage(gameStage.Stage.StageNumber);
        }
        Debug.Log("Stage " + gameStage.Stage.StageNumber + " (" + gameStage.Stage.StageID + ") chosen");
    }

    /// <summary>
    /// Enters the chosen stage: it becomes the stage played and the last one played, and the scene
    /// of its type loads; a fighter stage (not a tutorial lesson) opens with the fighter entry.
    /// </summary>
    private void ClickPlay()
    {
        if (_chosenStage == null)
        {
            return;
        }

        StageDataMgr.Instance.CurrentPlayStage = _chosenStage;
        HamsterSave.SetString("LatestPlayedStageString", _chosenStage.Stage.StageNumber);
        HamsterSave.Save(false);
        win_StageInfo.SetActive(false);
        GlobalManager.Instance.DoingFighterEntry = _chosenStage.Stage.StageType == STAGE_TYPE.FIGHTER
            && !_chosenStage.Stage.StageID.StartsWith("StageTut");
        LoadSceneManager.Instance.LoadScene(SceneOfStage(_chosenStage.Stage));
    }

    public static string SceneOfStage(StageData stage)
    {
        switch (stage.StageType)
        {
            case STAGE_TYPE.RUNNER:
                return "CoreMechanicPhase4_testRunnerStage";
            case STAGE_TYPE.BOSS:
                // The stage's UsingID names its boss: the runner boss, the third boss and the first
                // mini boss fight in their own scenes.
                switch (stage.UsingID)
                {
                    case "Boss002": return "CoreMechanicPhase4_testRunnerBoss";
                    case "Boss003": return "CoreMechanicPhase4_testFighterBoss_3";
                    case "MiniBoss001": return "CoreMechanicPhase4_MiniBoss_1";
                    default: return "CoreMechanicPhase4_testFighterBoss";
                }
            default:
                return "CoreMechanicPhase4";
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Marks the map from the saved progress (the debug reset and unlock write the save, then call
    /// this).
    /// </summary>
    public void IintProgress()
    {
        LoadProgress();
        UIHeader.Instance.UpdateMyStars();
        var stages = StageDataMgr.Instance.LstGameStage;
        string open = string.Empty, locked = string.Empty;
        for (int i = 0; i < stages.Count; i++)
        {
            GameStage gameStage = stages[i];
            // The next stage, when it is a district's first, waits for the district's unlock: its
            // stars (XML_World), or the unlock kept in the save ("UnlockWorld2" for World002).
            DistrictData district = StageDataMgr.Instance.dic_DistrictData[gameStage.DistrictName];
            bool districtLocked = gameStage.IsFirstStageInDistrict && StageDataMgr.Instance.CurrentStarCount < district.ConditionNumber
                && HamsterSave.GetInt("UnlockWorld" + int.Parse(district.DistrictID.Substring(5))) != 1;
            gameStage.Locked = i > StageDataMgr.Instance.WorldProgression || (i == StageDataMgr.Instance.WorldProgression && districtLocked);
            if (gameStage.Locked) locked += " " + gameStage.Stage.StageNumber;
            else open += " " + gameStage.Stage.StageNumber;

            UIStageObj stageObj = WorldMapCtrl.Instance.GetUIStageObjByStageNum(gameStage.Stage.StageNumber);
            if (stageObj == null)
            {
                continue;
            }

            Button button = stageObj.btn_Stage != null ? stageObj.btn_Stage.GetComponent<Button>() : null;
            if (button != null)
            {
                button.interactable = !gameStage.Locked;
            }

            for (int k = 0; k < 3; k++)
            {
                SetActive(stageObj.arrStar[k], !gameStage.Locked && k < gameStage.GetStar);
                SetActive(stageObj.arrCitizen[k], !gameStage.Locked && IsDigitDone(gameStage.BonusObjectiveDigitCode, k));
            }
        }
        Debug.Log("World progression " + StageDataMgr.Instance.WorldProgression + ": open" + open + "; locked" + locked);
    }

    public void CheckStaticStageReward()
    {
        foreach (GameStage gameStage in StageDataMgr.Instance.LstGameStage)
        {
            UIStageObj stageObj = WorldMapCtrl.Instance.GetUIStageObjByStageNum(gameStage.Stage.StageNumber);
            if (stageObj == null)
            {
                continue;
            }

            bool showBonus = gameStage.Stage.HasBonusStage && !gameStage.Locked;
            bool bonusLocked = !AllDigitsDone(gameStage.BonusObjectiveDigitCode);
            SetActive(stageObj.btn_BonusStage, showBonus);
            SetActive(stageObj.btn_BonusStage_SeedObj, showBonus && !bonusLocked);
            SetActive(stageObj.btn_BonusStage_LockObj, showBonus && bonusLocked);
        }
    }

    private static bool IsDigitDone(string digitCode, int index)
    {
        return digitCode != null && index < digitCode.Length && digitCode[index] == '1';
    }

    private static bool AllDigitsDone(string digitCode)
    {
        return !string.IsNullOrEmpty(digitCode) && digitCode.IndexOf('0') < 0;
    }

    private static void SetActive(GameObject go, bool active)
    {
        if (go != null)
        {
            go.SetActive(active);
        }
    }
}
