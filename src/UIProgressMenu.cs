/*
 * Runs the world-map menu bar. Buttons and gamepad buttons open the shop, achievements, move list
 * and setting menu, back returns to the menu scene, and two test-only buttons reset or unlock all
 * saved progress. Each open path first checks that the map character is not running and no stage
 * unlock is under way, and most also check that no other window is open (IsOtherUIOpen). It then
 * removes the gamepad handlers with DisableControllerEvent before opening a window, and that
 * window gives control back by calling EnableControllerEvent. Scene changes show the loading page
 * and load the stored _SceneName one second later.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class UIProgressMenu : MonoBehaviour
{

    /// <summary>
    /// Start shows only one of these three groups, choosing by whether a controller is connected.
    /// </summary>
    [SerializeField] GameObject Switch_grp_Menubutton;
    [SerializeField] GameObject Xbox_grp_Menubutton;
    [SerializeField] GameObject Mobile_grp_Menubutton;

    [SerializeField] GameObject btn_Back;

    [SerializeField] public GameObject btn_Store;
    [SerializeField] TextMeshProUGUI lab_Store;
    [SerializeField] public GameObject btn_Achievement;
    [SerializeField] TextMeshProUGUI lab_Achievement;
    [SerializeField] public GameObject btn_MoveList;
    [SerializeField] TextMeshProUGUI lab_MoveList;

    [SerializeField] TextMeshProUGUI lab_Back_Xbox;
    [SerializeField] TextMeshProUGUI lab_Store_Xbox;
    [SerializeField] TextMeshProUGUI lab_Achievement_Xbox;
    [SerializeField] TextMeshProUGUI lab_MoveList_Xbox;
    [SerializeField] TextMeshProUGUI lab_Option_Xbox;

    [SerializeField] TextMeshProUGUI lab_Back_NS;
    [SerializeField] TextMeshProUGUI lab_Store_NS;
    [SerializeField] TextMeshProUGUI lab_Achievement_NS;
    [SerializeField] TextMeshProUGUI lab_MoveList_NS;
    [SerializeField] TextMeshProUGUI lab_Option_NS;

    /// <summary>
    /// Shown while ItemDataMgr.ShowNewItemIDList is non-empty; see CheckNewIconOnStoreBtn.
    /// </summary>
    [SerializeField] public GameObject pic_NewItem;

    [SerializeField] GameObject btn_Setting;

    [SerializeField] GameObject btn_DebugSetting;

    [SerializeField] GameObject grp_Setting;

    [SerializeField] public GameObject btn_UnlockAllProgression;

    [SerializeField] public GameObject btn_ResetProgression;

    /// <summary>
    /// Target scene that LoadScene stores for DelayLoadLevel to load after the delay.
    /// </summary>
    private string _SceneName;

    public static UIProgressMenu Instance
    {
        get; private set;
    }

    protected virtual void OnEnable()
    {

        // Listeners are added on every enable and all removed in OnDisable, so they do not pile
        // up.
        btn_Back.GetComponent<Button>().onClick.AddListener(delegate () { ClickBack(btn_Back); });
        btn_Store.GetComponent<Button>().onClick.AddListener(delegate () { ClickStore(btn_Store); });
        btn_Achievement.GetComponent<Button>().onClick.AddListener(delegate () { ClickAchievement(btn_Achievement); });
        btn_MoveList.GetComponent<Button>().onClick.AddListener(delegate () { ClickMoveList(btn_MoveList); });
        btn_Setting.GetComponent<Button>().onClick.AddListener(delegate () { ClickSetting(btn_Setting); });
        btn_DebugSetting.GetComponent<Button>().onClick.AddListener(delegate () { ClickDebugSetting(btn_Setting); });

        btn_ResetProgression.GetComponent<Button>().onClick.AddListener(delegate () { ClickResetProgress(btn_ResetProgression); });
        btn_UnlockAllProgression.GetComponent<Button>().onClick.AddListener(delegate () { ClickUnlockAllProgress(btn_UnlockAllProgression); });

        // In stable builds the unlock-all button is hidden. The reset button stays visible and is
        // guarded by testMap in ClickResetProgress instead.
        if (SceneMenuMgr.Instance.STABLE_BUILD_FEATURE == true)
        {
            btn_UnlockAllProgression.SetActive(false);
        }

        // The debug button's visibility follows the static SHOW_DEBUG_PANEL flag on every enable.
        btn_DebugSetting.SetActive(SceneMenuMgr.SHOW_DEBUG_PANEL);

    }

    protected virtual void OnDisable()
    {

        btn_Back.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Store.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Achievement.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_MoveList.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Setting.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_DebugSetting.GetComponent<Button>().onClick.RemoveAllListeners();

        btn_ResetProgression.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_UnlockAllProgression.GetComponent<Button>().onClick.RemoveAllListeners();

        // The gamepad events are static, so the handlers are also removed here to stop them
        // calling into a disabled menu.
        DisableControllerEvent();
    }

    private void OnDestroy()
    {
        DisableControllerEvent();
    }

    /// <summary>
    /// Each call adds every handler once. It must be paired with DisableControllerEvent, or a
    /// second call subscribes the same handler again and one press fires it twice. Windows such as
    /// UIMoveList call this from their close path.
    /// </summary>
    public void EnableControllerEvent()
    {
        GamepadController.OnPressButtonY += ClickStore;
        GamepadController.OnPressButtonX += ClickAchievement;
        GamepadController.OnPressButtonOption += ClickMoveList;
        GamepadController.OnPressButtonStart += ClickSetting;
        GamepadController.OnPressButtonB += ClickBack;
    }
    /// <summary>
    /// Removing a handler that is not subscribed does nothing, so OnDisable, OnDestroy and each
    /// click path can all call this.
    /// </summary>
    public void DisableControllerEvent()
    {
        GamepadController.OnPressButtonY -= ClickStore;
        GamepadController.OnPressButtonX -= ClickAchievement;
        GamepadController.OnPressButtonOption -= ClickMoveList;
        GamepadController.OnPressButtonStart -= ClickSetting;
        GamepadController.OnPressButtonB -= ClickBack;
    }

    void Awake()
    {

        Instance = this;

        // Item data loads only when the dictionary is empty: the manager is initialised and the
        // item XML parsed. A later scene that finds it filled reuses it.
        if (ItemDataMgr.Instance.dic_ItemData.Count == 0)
        {
            ItemDataMgr.Instance.Init();
            new XmlLoader("XML_Item", XmlAnalyze.Instance.XML_ItemData_Analyze);
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        // 商店有沒有需要選的商品
        if (ItemDataMgr.Instance.ShowUnlockItemInShop == string.Empty)
        {
            // Gamepad input starts only when no shop item is waiting to be shown; otherwise it
            // stays off here.
            EnableControllerEvent();
        }
        CheckNewIconOnStoreBtn();

        // The first group is hidden unconditionally, and the controller check then picks between
        // the other two.
        Switch_grp_Menubutton.SetActive(false);
        if (GlobalManager.Instance.IsConnectXBoxController() == true)
        {
            Mobile_grp_Menubutton.SetActive(false);
            Xbox_grp_Menubutton.SetActive(true);
        }
        else
        {
            Mobile_grp_Menubutton.SetActive(true);
            Xbox_grp_Menubutton.SetActive(false);
        }

        UpdateTextLanguage();
    }


    public void UpdateTextLanguage()
    {
        lab_Store.text = StringDataMgr.Instance.GetString("Str_Map_04");
        lab_Achievement.text = StringDataMgr.Instance.GetString("Str_Map_02");
        lab_MoveList.text = StringDataMgr.Instance.GetString("Str_Map_03");

        // Each label starts with a sprite tag for its button icon. The two label sets use
        // different sprite indices for the same action, e.g. Store uses index 4 in one set and 5
        // in the other.
        lab_Back_Xbox.text = "<sprite index=2> " + StringDataMgr.Instance.GetString("Str_Map_06");
        lab_Store_Xbox.text = "<sprite index=4> " + StringDataMgr.Instance.GetString("Str_Map_04");
        lab_Achievement_Xbox.text = "<sprite index=5> " + StringDataMgr.Instance.GetString("Str_Map_02");
        lab_MoveList_Xbox.text = "<sprite index=29> " + StringDataMgr.Instance.GetString("Str_Map_03");
        lab_Option_Xbox.text = "<sprite index=30> " + StringDataMgr.Instance.GetString("Str_Map_07");

        lab_Back_NS.text = "<sprite index=2> " + StringDataMgr.Instance.GetString("Str_Map_06");
        lab_Store_NS.text = "<sprite index=5> " + StringDataMgr.Instance.GetString("Str_Map_04");
        lab_Achievement_NS.text = "<sprite index=4> " + StringDataMgr.Instance.GetString("Str_Map_02");
        lab_MoveList_NS.text = "<sprite index=0> " + StringDataMgr.Instance.GetString("Str_Map_03");
        lab_Option_NS.text = "<sprite index=1> " + StringDataMgr.Instance.GetString("Str_Map_07");
    }

    /// <summary>
    /// True when any of the six listed windows is active in the hierarchy. All parameterless
    /// gamepad handlers check it first, and so do the button overloads of setting, store and
    /// achievement.
    /// </summary>
    public bool IsOtherUIOpen() {
        if (UIShop.Instance.win_Shop.activeInHierarchy)
        {
            return true;
        }
        if (UIMap.Instance.win_StageInfo.activeInHierarchy)
        {
            return true;
        }
        if (UIMap.Instance.win_BonusStageInfo.activeInHierarchy)
        {
            return true;
        }
        if (UIAchievement.Instance.win_Achievement.activeInHierarchy)
        {
            return true;
        }
        if (UIMoveList.Instance.win_MoveList.activeInHierarchy)
        {
            return true;
        }
        if (UISettingMenu.Instance.win_SettingMenu.activeInHierarchy)
        {
            return true;
        }
        return false;
    }


    public void CheckNewIconOnStoreBtn()
    {
        if (ItemDataMgr.Instance.ShowNewItemIDList != string.Empty)
        {
            pic_NewItem.SetActive(true);
        }
        else
        {
            pic_NewItem.SetActive(false);
        }
    }

    #region Click Button
    /// <summary>
    /// The gamepad path checks the guards, unhooks the controller, then calls the button overload,
    /// which repeats the checks and opens the setting menu.
    /// </summary>
    void ClickSetting()
    {
        if(IsOtherUIOpen()) {
            return;
        }
        if (MapPimmRunningCtrl.Instance.IsRunning == true || StageDataMgr.Instance.IsUnlockNextStage == true)
        {
            return;
        }
        DisableControllerEvent();
        ClickSetting(null);
    }
    void ClickSetting(GameObject btn)
    {
       
        if(IsOtherUIOpen()) {
            return;
        }
        if (MapPimmRunningCtrl.Instance.IsRunning == true || StageDataMgr.Instance.IsUnlockNextStage == true)
        {
            return;
        }

        DisableControllerEvent();
        UISettingMenu.Instance.OpenSettingMenu();
    }

    void ClickDebugSetting(GameObject btn)
    {
        if (MapPimmRunningCtrl.Instance.IsRunning == true || StageDataMgr.Instance.IsUnlockNextStage == true)
        {
            return;
        }

        // Toggles the debug panel. It skips IsOtherUIOpen and leaves the controller handlers in
        // place.
        grp_Setting.SetActive(!grp_Setting.activeSelf);
    }
    // 返回大地圖首頁
    void ClickBack()
    {
        if(IsOtherUIOpen()) {
            return;
        }
        if (MapPimmRunningCtrl.Instance.IsRunning == true || StageDataMgr.Instance.IsUnlockNextStage == true)
        {
            return;
        }

        // The button overload checks only the running and unlock guard, so an open window blocks
        // the gamepad back press but not a click on the back button.
        ClickBack(null);
    }
    void ClickBack(GameObject btn)
    {
        if (MapPimmRunningCtrl.Instance.IsRunning == true || StageDataMgr.Instance.IsUnlockNextStage == true)
        {
            return;
        }

        // Back works only in the world-map scene, matched by name; elsewhere nothing happens.
        // Timers are dropped and the pending shop item cleared before the scene changes.
        if (Application.loadedLevelName == "CoreMechanicPhase4_3DWorldMap")
        {
            Timer.DropAllRegisters();

            ItemDataMgr.Instance.ShowUnlockItemInShop = string.Empty;

            LoadScene("MenuScene");
        }
    }

    // UI-Store開啟商店UI
    void ClickStore()
    {
        if(IsOtherUIOpen()) {
            return;
        }
        if (MapPimmRunningCtrl.Instance.IsRunning == true || StageDataMgr.Instance.IsUnlockNextStage == true)
        {
            return;
        }

        // The handlers are not removed here; the button overload removes them after its own
        // checks.
        ClickStore(null);
    }

    void ClickStore(GameObject btn)
    {
        if (MapPimmRunningCtrl.Instance.IsRunning == true || StageDataMgr.Instance.IsUnlockNextStage == true)
        {
            return;
        }

        if (IsOtherUIOpen()) {
            return;
        }

        DisableControllerEvent();
        UIShop.Instance.UIOpen(true);
    }

    // UI-Achievement開啟成就UI
    void ClickAchievement()
    {
        
        if(IsOtherUIOpen()) {
            return;
        }

        if (MapPimmRunningCtrl.Instance.IsRunning == true || StageDataMgr.Instance.IsUnlockNextStage == true)
        {
            return;
        }
        

        DisableControllerEvent();
        // Handlers are removed before the overload runs, and the overload removes them again
        // before opening the achievement window.
        ClickAchievement(null);
    }

    void ClickAchievement(GameObject btn)
    {
        if(IsOtherUIOpen()) {
            return;
        }

        if (MapPimmRunningCtrl.Instance.IsRunning == true || StageDataMgr.Instance.IsUnlockNextStage == true)
        {
            return;
        }
        DisableControllerEvent();
        UIAchievement.Instance.UIOpen();
    }

    // UI-MoveList開啟移動列表UI
    void ClickMoveList()
    {
        if(IsOtherUIOpen()) {
            return;
        }

        if (MapPimmRunningCtrl.Instance.IsRunning == true || StageDataMgr.Instance.IsUnlockNextStage == true)
        {
            return;
        }
        // The button overload skips IsOtherUIOpen. It unhooks the controller before
        // UIMoveList.UIOpen, which then hooks its own B handler.
        ClickMoveList(null);
    }
    void ClickMoveList(GameObject btn)
    {
        if (MapPimmRunningCtrl.Instance.IsRunning == true || StageDataMgr.Instance.IsUnlockNextStage == true)
        {
            return;
        }
        DisableControllerEvent();
        UIMoveList.Instance.UIOpen();
    }

    /// <summary>
    /// ClickResetProgress()
    /// Click on Reset progression button.
    /// 重置進度.
    /// </summary>
    /// <param name="btn"></param>
    void ClickResetProgress(GameObject btn)
    {
        // Reset requires testMap on, no stage unlock under way and the map character not running.
        // DoResetProgression is passed to the confirmation message as its callback.
        if (!SceneMenuMgr.Instance.testMap || StageDataMgr.Instance.IsUnlockNextStage == true)
        {
            return;
        }
        if (MapPimmRunningCtrl.Instance.IsRunning == true)
        {
            return;
        }

        UIHeader.Instance.OpenMSG("Are you sure you\nwant to reset?", DoResetProgression);
    }

    /// <summary>
    /// Writes defaults into HamsterSave for audio, tutorial flags, progression counters, stage
    /// results, equipment, purchases and stats. It mirrors the values held in memory by
    /// StageDataMgr, ItemDataMgr and AchievementDataMgr, saves once, then refreshes the map.
    /// </summary>
    public void DoResetProgression()
    {
        HamsterSave.SetFloat("MusicSettingValue", 1f);
        HamsterSave.SetInt("HasDefaultMusicVolum", 1);
        HamsterSave.SetFloat("SfxSettingValue", 1f);
        HamsterSave.SetInt("HasDefaultSfxVolum", 1);
        HamsterSave.SetInt("Has view 03_aftertutorial", 0);
        HamsterSave.SetInt("Has view 02_beforetutorial", 0);

        HamsterSave.SetInt("WorldProgression", 0);
        HamsterSave.SetInt("CurrentSaveCitizensCount", 0);
        // A reset starts the player with 50 seeds, not 0.
        HamsterSave.SetInt("CurrentCollectSeedsCount", 50);
        HamsterSave.SetInt("TotalKeyCount", 0);
        HamsterSave.SetInt("UnlockWorld2", 0);
        HamsterSave.SetInt("UnlockWorld3", 0);
        HamsterSave.SetInt("TeachSwipe", 0);
        HamsterSave.SetInt("TeachLrgTIA", 0);
        HamsterSave.SetInt("TeachTrail", 0);
        HamsterSave.SetInt("TeachFrantic", 0);

        StageDataMgr.Instance.AlreadyTeachSwipePattern = false;
        StageDataMgr.Instance.AlreadyTeachLrgTIAPattern = false;
        StageDataMgr.Instance.AlreadyTeachTrailPattern = false;
        StageDataMgr.Instance.AlreadyTeachFranticButton = false;

        HamsterSave.SetInt("Test_InfinityHp", 0);

        // The saved and current stage both become 1-1, and the map character moves to that stage's
        // button.
        HamsterSave.SetString("LatestPlayedStageString", "1-1");
        StageDataMgr.Instance.CurrentStageString = "1-1";
        MapPimmRunningCtrl.Instance.SetPimmOnStageBtn(StageDataMgr.Instance.CurrentStageString);

        for (int i = 0; i < StageDataMgr.Instance.LstGameStage.Count; ++i)
        {
            // Keys come from the stage's list index; stage 0 uses GameStage0Star,
            // GameStage0CLGCode and GameStage0_BNOCode. Stars go to 0 and both code strings to
            // "000", in the save and in memory.
            string save_key_stage_star = $"GameStage{i}" + "Star";
            HamsterSave.SetInt(save_key_stage_star, 0);
            StageDataMgr.Instance.LstGameStage[i].GetStar = 0;

            string save_key_stage_digit = $"GameStage{i}" + "CLGCode";
            HamsterSave.SetString(save_key_stage_digit, "000");
            StageDataMgr.Instance.LstGameStage[i].StageGoalDigitCode = "000";

            string save_key_bonus_stage_digit = $"GameStage{i}" + "_BNOCode";
            HamsterSave.SetString(save_key_bonus_stage_digit, "000");
            StageDataMgr.Instance.LstGameStage[i].BonusObjectiveDigitCode = "000";
        }

        // 確保 Player 配裝是全空
        for (int k = 0; k < ItemDataMgr.Instance.NowEquiped.Length; ++k)
        {
            // Clears one saved slot key per NowEquiped entry, e.g. EquippedItem0. The NowEquiped
            // array itself is not touched.
            HamsterSave.SetString($"EquippedItem{k}", string.Empty);
        }

        // 確保所有商品都未購買
        for (int k = 0; k < ItemDataMgr.Instance.NowEquiped.Length; ++k)
        {
            foreach (string item_id in ItemDataMgr.Instance.dic_ItemData.Keys)
            {
                // Each item's bought flag goes to false, and its save key, which is the item id,
                // goes to 0.
                ItemDataMgr.Instance.dic_ItemData[item_id].IsBuy = false;
                HamsterSave.SetInt(item_id, 0);
            }
        }
        HamsterSave.SetString("ShowNewItemIDList", string.Empty);
        ItemDataMgr.Instance.ShowKickstarterItem = false;

        #region 道中商店解鎖
        // The save key is the enum member's name, so renaming that member changes the key and
        // leaves the old saved value behind.
        string item_type = Enum.GetName(typeof(eDLCType), eDLCType.KICKSTARTER_SET);
        HamsterSave.SetInt(item_type, 0);
        #endregion



        // 確保成就全解鎖也被清掉
        foreach (string achievement_id in AchievementDataMgr.Instance.dic_AchievementData.Keys)
        {
            // In-memory counters are zeroed before InitEachAchievementValue runs.
            AchievementDataMgr.Instance.dic_AchievementData[achievement_id].CurrentValue = 0;
        }
        AchievementDataMgr.Instance.InitEachAchievementValue();     // 僅重置Achievement相關的持久資料

        // 確保數據統計全解鎖也被清掉
        foreach (StatsData statsData in AchievementDataMgr.Instance.dic_StatsData.Values)
        {
            statsData.CurrentValue = 0;
        }
        AchievementDataMgr.Instance.InitEachStatsValue();     // 僅重置Stats相關的持久資料

        // One save call commits every key set above, before the map refresh that follows.
        HamsterSave.Save(false);

        // Rebuilds the map's progress view and world-map checks from the reset values.
        UIMap.Instance.IintProgress();
        UIMap.Instance.CheckStaticStageReward();
        WorldMapCtrl.Instance.CheckKOCafe();
        WorldMapCtrl.Instance.CheckCloud();
    }

    /// <summary>
    /// ClickUnlockAllProgress()
    /// Click on Unlock progression button.
    /// 解鎖進度.
    /// </summary>
    /// <param name="btn"></param>
    void ClickUnlockAllProgress(GameObject btn)
    {
        // Only testMap gates this; OnEnable also hides the button in stable builds.
        if (!SceneMenuMgr.Instance.testMap)
        {
            return;
        }
        if (MapPimmRunningCtrl.Instance.IsRunning == true || StageDataMgr.Instance.IsUnlockNextStage == true)
        {
            return;
        }

        UIHeader.Instance.OpenMSG("Are you sure you\nwant to unlock\nall button?", DoUnlockProgression);
    }

    private void DoUnlockProgression()
    {
        // WorldProgression is set to the number of stages, the current stage to 3-10, and the map
        // character moves to that button.
        HamsterSave.SetInt("WorldProgression", StageDataMgr.Instance.LstGameStage.Count);
        HamsterSave.SetInt("UnlockWorld2", 1);
        HamsterSave.SetInt("UnlockWorld3", 1);
        // Seeds and keys are set to fixed values (9000 and 99), not added to the current totals.
        HamsterSave.SetInt("CurrentCollectSeedsCount", 9000);
        HamsterSave.SetInt("TotalKeyCount", 99);
        HamsterSave.SetString("LatestPlayedStageString", "3-10");
        StageDataMgr.Instance.CurrentStageString = "3-10";
        MapPimmRunningCtrl.Instance.SetPimmOnStageBtn(StageDataMgr.Instance.CurrentStageString);
        HamsterSave.Save(false);

        UIMap.Instance.IintProgress();
        UIMap.Instance.CheckStaticStageReward();
        WorldMapCtrl.Instance.CheckKOCafe();
        WorldMapCtrl.Instance.CheckCloud();
    }

    #endregion

    #region 場景切換
    void LoadScene(string SceneName)
    {
        // The loading page shows at once and the scene loads one second later. _SceneName holds
        // the target until then, so a second call within that second replaces it.
        UILoadingPage.Instance.Active();
        _SceneName = SceneName;
        this.SetDelayCall(1f, DelayLoadLevel);
    }

    void DelayLoadLevel()
    {
        LoadSceneManager.Instance.LoadScene(_SceneName);
    }

    #endregion



    // Update is called once per frame
    void Update()
    {

    }
}
