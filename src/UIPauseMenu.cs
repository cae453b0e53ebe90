/*
 * Drives the in-game pause window: it opens it, fills its goal, bonus and settings tabs from the
 * current stage data, and handles Resume, Restart and Quit. OpenPauseMenu is the entry point,
 * called by the gamepad Start event, by other code through Instance, or when the application is
 * paused. Each tab handler sets currentPageIdx, which the L1 and R1 gamepad handlers read to step
 * between tabs. Opening the menu subscribes those shoulder-button handlers and removes the Start
 * handler, and every exit path unsubscribes them again. Time is frozen through a delayed call that
 * Resume cancels, and Restart and Quit leave through the loading page and a scene load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;
using Manager.State;

public class UIPauseMenu : MonoBehaviour
{
    /// <summary>
    /// Root object of the pause window; opening and resuming only toggle this object, and the tab
    /// groups below sit inside it.
    /// </summary>
    [SerializeField] public GameObject win_PauseMenu;
    [SerializeField] GameObject btn_Quit;
    [SerializeField] TextMeshProUGUI lab_Quit;
    [SerializeField] GameObject btn_Restart;
    [SerializeField] TextMeshProUGUI lab_Restart;
    [SerializeField] GameObject btn_Resume;
    [SerializeField] TextMeshProUGUI lab_Resume;
    /// <summary>
    /// Hint shown for the controller menu button; Start turns it on only when a controller is
    /// connected, and the runner test stage turns it off.
    /// </summary>
    [SerializeField] GameObject Controller_MenuButton;
    [SerializeField] TextMeshProUGUI lab_Location;
    [SerializeField] TextMeshProUGUI lab_StageNumber;
    [SerializeField] TextMeshProUGUI lab_GoalsDes;
    [SerializeField] GameObject btn_Goal;
    [SerializeField] GameObject btn_Bonus;
    [SerializeField] GameObject btn_Option;
    [SerializeField] GameObject grp_GoalPanel;
    /// <summary>
    /// Parallel to pic_ChallengeCompleted and indexed by goal position, so both arrays need at
    /// least as many entries as the stage has goals.
    /// </summary>
    [SerializeField] TextMeshProUGUI[] lab_ChallengeText;
    [SerializeField] GameObject[] pic_ChallengeCompleted;
    [SerializeField] GameObject grp_BonusPanel;
    [SerializeField] TextMeshProUGUI lab_BonusObjDes;
    [SerializeField] Image pic_ItemIcon;
    [SerializeField] TextMeshProUGUI lab_ItemCount;
    [SerializeField] TextMeshProUGUI lab_ItemName;
    /// <summary>
    /// UpdateTextLanguage writes entries 0 to 2 directly, so this array needs at least three
    /// labels, and at least as many as the stage has bonus objectives.
    /// </summary>
    [SerializeField] TextMeshProUGUI[] lab_BonusCondition;
    [SerializeField] GameObject[] pic_BonusCompleteCheck;
    /// <summary>
    /// Default reward icon taken from pic_ItemIcon in Awake, so a non-item reward can restore it
    /// after an item icon has replaced it.
    /// </summary>
    private Sprite pic_BonusGetSeed;
    [SerializeField] GameObject grp_Settings;
    [SerializeField] Slider sli_SFX;
    [SerializeField] Slider sli_Music;
    [SerializeField] TextMeshProUGUI lab_SFX;
    [SerializeField] TextMeshProUGUI lab_Music;
    [SerializeField] TextMeshProUGUI lab_Language;
    /// <summary>
    /// Index of the open tab: 0 goals, 1 bonus, 2 settings. ClickL1 and ClickR1 read it to decide
    /// which tab is next.
    /// </summary>
    private int currentPageIdx;

    /// <summary>
    /// Set in Awake, so the last pause menu to wake is the one other code reaches.
    /// </summary>
    public static UIPauseMenu Instance { get; private set; }

   

    void Awake()
    {
        Instance = this;
        // Must run before any SetBonusPanelData call, because the item branch overwrites the
        // sprite this captures.
        pic_BonusGetSeed = pic_ItemIcon.sprite;
    }

    /// <summary>
    /// Each lambda passes its own button to its handler. OnEnable runs before Start, so these
    /// listeners already exist when Start assigns the slider values.
    /// </summary>
    protected virtual void OnEnable()
    {
        btn_Quit.GetComponent<Button>().onClick.AddListener(delegate () { ClickQuit(btn_Quit); });
        btn_Restart.GetComponent<Button>().onClick.AddListener(delegate () { ClickRestart(btn_Restart); });
        btn_Resume.GetComponent<Button>().onClick.AddListener(delegate () { ClickResume(btn_Resume); });
        btn_Goal.GetComponent<Button>().onClick.AddListener(delegate () { ClickGoalTab(btn_Goal); });
        btn_Bonus.GetComponent<Button>().onClick.AddListener(delegate () { ClickBonusTab(btn_Bonus); });
        btn_Option.GetComponent<Button>().onClick.AddListener(delegate () { ClickSettingTab(btn_Option); });
        sli_SFX.onValueChanged.AddListener(SFXChanged);
        sli_Music.onValueChanged.AddListener(MusicChanged);
    }

    /// <summary>
    /// RemoveAllListeners drops only the listeners added from script, so the pairs added in
    /// OnEnable are not duplicated when the object is enabled again.
    /// </summary>
    protected virtual void OnDisable()
    {
        btn_Quit.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Restart.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Resume.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Goal.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Bonus.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Option.GetComponent<Button>().onClick.RemoveAllListeners();
        sli_SFX.onValueChanged.RemoveAllListeners();
        sli_Music.onValueChanged.RemoveAllListeners();
    }

    void Start()
    {
        // Setting a slider value fires onValueChanged when the value changes, so these two
        // assignments also push the saved volumes to the audio manager through SFXChanged and
        // MusicChanged.
        sli_SFX.value = HamsterSave.GetFloat("SfxSettingValue");
        sli_Music.value = HamsterSave.GetFloat("MusicSettingValue");
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            Controller_MenuButton.SetActive(true);
        }
        UpdateTextLanguage();
    }

    /// <summary>
    /// Rewrites every fixed label from the string table and adjusts sizes for the current language;
    /// it is public so it can be run again when the language changes.
    /// </summary>
    public void UpdateTextLanguage()
    {
        lab_GoalsDes.text = StringDataMgr.Instance.GetString("Str_StageInfo_07");
        lab_BonusObjDes.text = StringDataMgr.Instance.GetString("Str_StageInfo_08");

        lab_SFX.text = StringDataMgr.Instance.GetString("Str_Setting_02");
        lab_Music.text = StringDataMgr.Instance.GetString("Str_Setting_03");
        lab_Language.text = StringDataMgr.Instance.GetString("Str_Setting_04");

        lab_Quit.text = StringDataMgr.Instance.GetString("Str_Pause_02");
        lab_Restart.text = StringDataMgr.Instance.GetString("Str_Pause_03");
        lab_Resume.text = StringDataMgr.Instance.GetString("Str_Pause_04");
        // These font sizes are written only for the listed languages; other languages keep
        // whatever size the labels already have.
        if (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.FRENCH || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.GERMAN
            || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.ITALIAN || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.POLISH)
        {
            lab_Quit.fontSize = 20f;
            lab_Restart.fontSize = 20f;
            lab_Resume.fontSize = 20f;
        }
        // Tighter line spacing for these languages is applied to bonus labels 0 to 2 only.
        if (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.TRADITIONAL_CHINESE
            || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.SIMPLIFIED_CHINESE || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.KOREAN)
        {
            lab_BonusCondition[0].lineSpacing = -20f;
            lab_BonusCondition[1].lineSpacing = -20f;
            lab_BonusCondition[2].lineSpacing = -20f;
        }
        // Unlike the sizes above, the item name size and spacing are written for every language:
        // Japanese gets 22 and -30, every other language gets 25 and 0.
        lab_ItemName.fontSize = StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE ? 22f : 25f;
        lab_ItemName.lineSpacing = StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE ? -30f : 0f;
    }

    /// <summary>
    /// Moves one tab left. On the goal tab nothing happens, on bonus it opens goals, on settings it
    /// opens bonus.
    /// </summary>
    private void ClickL1()
    {
        switch (currentPageIdx)
        {
            case 0: return;
            case 1: ClickGoalTab(null); break;
            case 2: ClickBonusTab(null); break;
        }
    }

    /// <summary>
    /// Moves one tab right. Goals open bonus, bonus opens settings, settings stays put.
    /// </summary>
    private void ClickR1()
    {
        switch (currentPageIdx)
        {
            case 0: ClickBonusTab(null); break;
            case 1: ClickSettingTab(null); break;
            case 2: return;
        }
    }

    /// <summary>
    /// Called on a short delay from OpenPauseMenu, after the selection has been cleared.
    /// </summary>
    void SelectBtnResume()
    {
        btn_Resume.GetComponent<Button>().Select();
    }

    /// <summary>
    /// Run on a 0.05 second delay so the menu can open before time stops; ClickResume cancels it if
    /// it has not fired yet.
    /// </summary>
    void PauseTimeScale()
    {
        Timer.SetPauseTimeScale(0f);
    }

    /// <summary>
    /// Does nothing while a tutorial message is open. Otherwise it shows the window on the goal
    /// tab, or on the settings tab in the runner test stage, and fills the stage labels and both
    /// objective panels.
    /// </summary>
    public void OpenPauseMenu()
    {
        if (UITutorial.Instance.grp_Msg.activeSelf)
        {
            return;
        }

        // Clearing the selection and selecting Resume after 0.02 seconds leaves the gamepad focus
        // on Resume.
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            EventSystem.current.SetSelectedGameObject(null);
            this.SetDelayCall(0.02f, SelectBtnResume);

            // Start is unsubscribed so pressing it again cannot reopen the menu; ClickResume
            // subscribes it back.
            GamepadController.OnPressButtonStart -= Instance.OpenPauseMenu;
            // Removing before adding keeps exactly one L1 and one R1 subscription when the menu is
            // opened more than once.
            GamepadController.OnPressL1 -= ClickL1;
            GamepadController.OnPressL1 += ClickL1;
            GamepadController.OnPressR1 -= ClickR1;
            GamepadController.OnPressR1 += ClickR1;
        }

        UITutorial.Instance.EnableTutorialUI(false);

        // The runner test stage gets a settings-only menu with no tab switching.
        // ClickSettingTab(null) passes a null button, which skips that method's runner-stage
        // guard.
        if (Application.loadedLevelName == "CoreMechanicPhase4_testRunnerStage")
        {
            GamepadController.OnPressL1 -= ClickL1;
            GamepadController.OnPressR1 -= ClickR1;
            Controller_MenuButton.SetActive(false);
            win_PauseMenu.SetActive(true);
            ClickSettingTab(null);
            lab_Location.text = string.Empty;
            lab_StageNumber.text = GetBonusRunnerStageString() + "  " + StringDataMgr.Instance.GetString("Str_Map_05");
            // Cancelling first keeps repeated opens from stacking several pending time-scale
            // calls.
            this.RemoveDelayCall(PauseTimeScale);
            this.SetDelayCall(0.05f, PauseTimeScale);
            return;
        }
        // Resets to the goal tab each time, so a second open, such as one from OnApplicationPause,
        // returns to goals.
        currentPageIdx = 0;
        win_PauseMenu.SetActive(true);
        grp_GoalPanel.SetActive(true);
        grp_BonusPanel.SetActive(false);
        grp_Settings.SetActive(false);
        btn_Goal.GetComponent<Button>().KeepPressed(true);
        btn_Bonus.GetComponent<Button>().KeepPressed(false);
        btn_Option.GetComponent<Button>().KeepPressed(false);
        this.RemoveDelayCall(PauseTimeScale);
        this.SetDelayCall(0.05f, PauseTimeScale);

        // With no current stage, the window and goal tab are shown but the labels keep their
        // previous text.
        if (StageDataMgr.Instance.CurrentPlayStage == null)
        {
            return;
        }
        // The district name is trimmed and then swapped for a localized string, for example "Canal
        // District" becomes "Canal" and then Str_StageInfo_01. Names outside the three cases keep
        // the trimmed text.
        lab_Location.text = StageDataMgr.Instance.CurrentPlayStage.DistrictName.Replace(" District", string.Empty);
        switch (lab_Location.text)
        {
            case "Canal":
                lab_Location.text = StringDataMgr.Instance.GetString("Str_StageInfo_01");
                break;
            case "Red Light":
                lab_Location.text = StringDataMgr.Instance.GetString("Str_StageInfo_02");
                break;
            case "Marlo":
                lab_Location.text = StringDataMgr.Instance.GetString("Str_StageInfo_03");
                break;
        }

        lab_StageNumber.text = StageDataMgr.Instance.CurrentPlayStage.Stage.StageNumber + "  " + StringDataMgr.Instance.GetString("Str_Pause_01");
        // A stage number containing "MiniBoss" has that word replaced with the localized mini boss
        // string.
        if (lab_StageNumber.text.Contains("Mini"))
        {
            lab_StageNumber.text = lab_StageNumber.text.Replace("MiniBoss", StringDataMgr.Instance.GetString("Str_StageInfo_04"));
        }
        // For a number such as "2-10", each "10" in the label is replaced, giving "2-" followed by
        // Str_StageInfo_05.
        if (lab_StageNumber.text.Contains("-10"))
        {
            lab_StageNumber.text = lab_StageNumber.text.Replace("10", StringDataMgr.Instance.GetString("Str_StageInfo_05"));
        }

        // One row per stage goal, with goal type j and threshold j formatted together. Position j
        // of StageGoalDigitCode reading "1" shows the completed mark; for example, "101" checks
        // goals 0 and 2.
        for (int j = 0; j < StageDataMgr.Instance.CurrentPlayStage.Stage.arrStageGoal.Count; j++)
        {
            CHALLENGE_TYPE i = StageDataMgr.Instance.CurrentPlayStage.Stage.arrStageGoal[j];
            string value = StageDataMgr.Instance.CurrentPlayStage.Stage.StageGoalThreshold[j];
            string goalDesMsg = StageDataMgr.Instance.GetGoalDescriptionWithThreshold(i, value);
            lab_ChallengeText[j].text = goalDesMsg;
            if (StageDataMgr.Instance.CurrentPlayStage.StageGoalDigitCode[j].ToString() == "1")
            {
                pic_ChallengeCompleted[j].SetActive(true);
            }
            else
            {
                pic_ChallengeCompleted[j].SetActive(false);
            }
        }
        SetBonusPanelData();
    }

    /// <summary>
    /// Builds the runner bonus title from CurrentStageString after removing "_Bonus". Character 0
    /// picks the district and character 2 picks the number, so the string needs at least three
    /// characters. For example "1-3_Bonus" becomes "1-3", which gives Str_StageInfo_01 + " - " +
    /// Str_StageInfo_06 + " 1".
    /// </summary>
    string GetBonusRunnerStageString()
    {
        string result = StageDataMgr.Instance.CurrentStageString.Replace("_Bonus", string.Empty);
        string first = "Canal";
        switch (result[0].ToString())
        {
            case "1": first = StringDataMgr.Instance.GetString("Str_StageInfo_01"); break;
            case "2": first = StringDataMgr.Instance.GetString("Str_StageInfo_02"); break;
            case "3": first = StringDataMgr.Instance.GetString("Str_StageInfo_03"); break;
        }
        // Only a "3" at position 2 gives number 1; any other character gives 2.
        string number = result[2].ToString() == "3" ? "1" : "2";
        return first + " - " + StringDataMgr.Instance.GetString("Str_StageInfo_06") + " " + number;
    }

    /// <summary>
    /// Fills the bonus tab: the reward display first, then one row per bonus objective. It reads
    /// CurrentPlayStage without a null check and relies on OpenPauseMenu having returned early when
    /// it is null.
    /// </summary>
    void SetBonusPanelData()
    {
        // An item reward is a comma list whose first token is dropped. For "ITEM,a,b", "a" is
        // tried first and the first name found in dic_ItemData supplies the name and icon. If none
        // is found, both labels stay empty and the icon keeps its last sprite.
        if (StageDataMgr.Instance.CurrentPlayStage.Stage.BonusObjectiveReward.Contains("ITEM"))
        {
            lab_ItemCount.text = string.Empty;
            lab_ItemName.text = string.Empty;
            List<string> arrItemIconNames = new List<string>();
            string arrS = StageDataMgr.Instance.CurrentPlayStage.Stage.BonusObjectiveReward;
            arrItemIconNames.AddRange(arrS.Split(','));
            arrItemIconNames.RemoveAt(0);
            for (int i = 0; i < arrItemIconNames.Count; i++)
            {
                if (!ItemDataMgr.Instance.dic_ItemData.ContainsKey(arrItemIconNames[i]))
                {
                    continue;
                }

                ItemData item = ItemDataMgr.Instance.dic_ItemData[arrItemIconNames[i]];

                lab_ItemName.text = StringDataMgr.Instance.GetString("Str_It_" + item.ItemID);
                // Items whose description starts with "JC" show the fixed name "JC Set" instead of
                // their localized name.
                if (item.Description.StartsWith("JC"))
                {
                    lab_ItemName.text = "JC Set";
                }
                pic_ItemIcon.sprite = ItemDataMgr.Instance.GetItemIcon(item.IconName);
                break;
            }
        }
        else
        {
            // A reward without "ITEM" is shown as a count on the default icon, so "50" is
            // displayed as "x50".
            pic_ItemIcon.sprite = pic_BonusGetSeed;
            lab_ItemCount.text = "x" + StageDataMgr.Instance.CurrentPlayStage.Stage.BonusObjectiveReward;
            lab_ItemName.text = string.Empty;
        }

        // Same scheme as the goal rows, using BonusObjectiveDigitCode: position j reading "1"
        // shows the check for objective j.
        for (int j = 0; j < StageDataMgr.Instance.CurrentPlayStage.Stage.arrBonusObjective.Count; j++)
        {
            CHALLENGE_TYPE i = StageDataMgr.Instance.CurrentPlayStage.Stage.arrBonusObjective[j];
            string value = StageDataMgr.Instance.CurrentPlayStage.Stage.BonusObjectiveThreshold[j];
            string goalDesMsg = StageDataMgr.Instance.GetGoalDescriptionWithThreshold(i, value);
            lab_BonusCondition[j].text = goalDesMsg;
            if (StageDataMgr.Instance.CurrentPlayStage.BonusObjectiveDigitCode[j].ToString() == "1")
            {
                pic_BonusCompleteCheck[j].SetActive(true);
            }
            else
            {
                pic_BonusCompleteCheck[j].SetActive(false);
            }
        }

        // Only in Japanese is the first bonus line resized, to 20 on stage "2-9" and to 22 on
        // every other stage.
        if (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE)
        {
            lab_BonusCondition[0].fontSize = StageDataMgr.Instance.CurrentPlayStage.Stage.StageNumber == "2-9" ? 20f : 22f;
        }
    }

    /// <summary>
    /// Leaves the stage for the world map. The loading-page check ignores presses once a scene load
    /// has begun.
    /// </summary>
    void ClickQuit(GameObject btn)
    {
        if (UILoadingPage.Instance.win_LoadingPage.activeSelf)
        {
            return;
        }
        
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            GamepadController.OnPressL1 -= ClickL1;
            GamepadController.OnPressR1 -= ClickR1;
        }

        // Resets the runner boss entry state so the next boss fight begins at phase 1.
        RunnerBossFightStrategy.EnterState = typeof(RunnerBoss_Phase1);

        // Gameplay is moved to the dummy strategy and state before the scene load, as GoToScene
        // also does.
        if (PrototypePhase4Manager.Instance != null)
        {
            GameplayStrategy.Get().SwitchToDummy();
            PrototypePhase4Manager.Instance.StateMachine.SetState(typeof(DummyState));
        }
        // Clears the timer registrations and the pending shop unlock before the load.
        Timer.DropAllRegisters();
        ItemDataMgr.Instance.ShowUnlockItemInShop = string.Empty;
        UILoadingPage.Instance.ActiveWithoutFadeIn();
        UILoadingPage.Instance.PlayYellowLoadingBGM();
        LoadSceneManager.Instance.LoadScene("CoreMechanicPhase4_3DWorldMap");

    }

    /// <summary>
    /// Picks the scene to reload. The test scenes are matched first by active scene name, then boss
    /// fights by the current strategy id, and every other stage reloads the main scene. The first
    /// match wins.
    /// </summary>
    public void ClickRestart(GameObject btn = null)
    {
        if (UILoadingPage.Instance.win_LoadingPage.activeSelf)
        {
            return;
        }
        
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            GamepadController.OnPressL1 -= ClickL1;
            GamepadController.OnPressR1 -= ClickR1;
        }
        
        // Turns off the input effect overlays before the scene is reloaded.
        HamsterdamUGUIManager.Get().DisableInputEffects();
        HamsterdamUGUIManager.Get().DisableTIASwipeEffect();
        HamsterdamUGUIManager.Get().DisableTIAInputEffects();

        if (SceneManager.GetActiveScene().name == "CoreMechanicPhase4_testAnimation")
        {
            GoToScene("CoreMechanicPhase4_testAnimation");
            return;
        }
        if (SceneManager.GetActiveScene().name == "CoreMechanicPhase4_testRunnerStage")
        {
            GoToScene("CoreMechanicPhase4_testRunnerStage");
            return;
        }
        if (SceneManager.GetActiveScene().name == "CoreMechanicPhase4_testRunnerBoss")
        {
            GoToScene("CoreMechanicPhase4_testRunnerBoss");
            return;
        }
        if (SceneManager.GetActiveScene().name == "CoreMechanicPhase4_testFighterBoss")
        {
            GoToScene("CoreMechanicPhase4_testFighterBoss");
            return;
        }
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.FIRST_MINI_BOSS_FIGHT)
        {
            GoToScene("CoreMechanicPhase4_MiniBoss_1");
            return;
        }
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.SECOND_MINI_BOSS_FIGHT)
        {
            GoToScene("CoreMechanicPhase4_MiniBoss_2");
            return;
        }
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT)
        {
            GoToScene("CoreMechanicPhase4_MiniBoss_3");
            return;
        }
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_BOSS_FIGHT
            || GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_BOSS_FIGHT_RUNNER_STAGE
            || GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_BOSS_FIGHT_BEAT_UP_STAGE)
        {
            GoToScene("CoreMechanicPhase4_testFighterBoss_3");
            return;
        }
        // Ordinary stages restart with the fighter countdown; the tutorial cases below turn it off
        // again.
        GlobalManager.Instance.DoingFighterCountDown = true;
        // A tutorial stage id is reset to its first part, for example "StageTut1-1_3" becomes
        // "StageTut1-1_1", so a restart begins the tutorial from its start.
        if (StageDataMgr.Instance.NowStageID.StartsWith("StageTut1-1"))
        {
            StageDataMgr.Instance.NowStageID = "StageTut1-1_1";
            GlobalManager.Instance.DoingFighterCountDown = false;
        }
        if (StageDataMgr.Instance.NowStageID.StartsWith("StageTut1-3"))
        {
            StageDataMgr.Instance.NowStageID = "StageTut1-3_1";
            GlobalManager.Instance.DoingFighterCountDown = false;
        }
        if (StageDataMgr.Instance.NowStageID.StartsWith("StageTut2-1"))
        {
            StageDataMgr.Instance.NowStageID = "StageTut2-1_1";
            GlobalManager.Instance.DoingFighterCountDown = false;
        }
        GoToScene("CoreMechanicPhase4");
    }

    /// <summary>
    /// Shared exit for Restart: it switches gameplay to the dummy state if the phase manager
    /// exists, shows the loading page with no fade, and starts the load. The active loading page is
    /// what the click guards check.
    /// </summary>
    void GoToScene(string _specSceneName)
    {
        if (PrototypePhase4Manager.Instance != null)
        {
            GameplayStrategy.Get().SwitchToDummy();
            PrototypePhase4Manager.Instance.StateMachine.SetState(typeof(DummyState));
        }
        UILoadingPage.Instance.ActiveWithoutFadeIn();
        UILoadingPage.Instance.PlayYellowLoadingBGM();
        LoadSceneManager.Instance.LoadScene(_specSceneName);
    }

    /// <summary>
    /// Closes the menu: it restores the Start and shoulder-button subscriptions to their state
    /// before opening, re-enables the tutorial UI, and restarts time.
    /// </summary>
    void ClickResume(GameObject btn)
    {
        if (UILoadingPage.Instance.win_LoadingPage.activeSelf)
        {
            return;
        }        

        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            // OpenPauseMenu removed this handler, so adding it here leaves a single subscription.
            GamepadController.OnPressButtonStart += Instance.OpenPauseMenu;
            GamepadController.OnPressL1 -= ClickL1;
            GamepadController.OnPressR1 -= ClickR1;
        }        
        
        UITutorial.Instance.EnableTutorialUI(true);
        // Cancelling the pending pause matters when Resume is pressed within 0.05 seconds of
        // opening; otherwise the delayed call would freeze time after the menu had closed.
        this.RemoveDelayCall(PauseTimeScale);
        Timer.SetPauseTimeScale(1f);
        win_PauseMenu.SetActive(false);
    }

    /// <summary>
    /// Shows the goal tab, rebuilding the title with the same MiniBoss and "-10" replacements as
    /// OpenPauseMenu. It is ignored in the runner test stage.
    /// </summary>
    void ClickGoalTab(GameObject btn)
    {
        if (Application.loadedLevelName == "CoreMechanicPhase4_testRunnerStage")
        {
            return;
        }
        currentPageIdx = 0;
        string stageNumber = StageDataMgr.Instance.CurrentPlayStage == null ? string.Empty : StageDataMgr.Instance.CurrentPlayStage.Stage.StageNumber;
        lab_StageNumber.text = stageNumber + "  " + StringDataMgr.Instance.GetString("Str_Pause_01");
        if (lab_StageNumber.text.Contains("Mini"))
        {
            lab_StageNumber.text = lab_StageNumber.text.Replace("MiniBoss", StringDataMgr.Instance.GetString("Str_StageInfo_04"));
        }
        if (lab_StageNumber.text.Contains("-10"))
        {
            lab_StageNumber.text = lab_StageNumber.text.Replace("10", StringDataMgr.Instance.GetString("Str_StageInfo_05"));
        }
        btn_Goal.GetComponent<Button>().KeepPressed(true);
        btn_Bonus.GetComponent<Button>().KeepPressed(false);
        btn_Option.GetComponent<Button>().KeepPressed(false);
        grp_GoalPanel.SetActive(true);
        grp_BonusPanel.SetActive(false);
        grp_Settings.SetActive(false);
        // With a controller, the selection stays on Resume, Restart or Quit; any other selection,
        // such as a tab button or none, is moved to Resume.
        if (GlobalManager.Instance.IsConnectXBoxController() && EventSystem.current.currentSelectedGameObject != btn_Resume
            && EventSystem.current.currentSelectedGameObject != btn_Restart && EventSystem.current.currentSelectedGameObject != btn_Quit)
        {
            btn_Resume.GetComponent<Button>().Select();
        }
    }

    /// <summary>
    /// Same as ClickGoalTab for the bonus tab; the title suffix is Str_StageInfo_12 and the page
    /// index is 1.
    /// </summary>
    void ClickBonusTab(GameObject btn)
    {
        if (Application.loadedLevelName == "CoreMechanicPhase4_testRunnerStage")
        {
            return;
        }
        currentPageIdx = 1;
        string stageNumber = StageDataMgr.Instance.CurrentPlayStage == null ? string.Empty : StageDataMgr.Instance.CurrentPlayStage.Stage.StageNumber;
        lab_StageNumber.text = stageNumber + "  " + StringDataMgr.Instance.GetString("Str_StageInfo_12");
        if (lab_StageNumber.text.Contains("Mini"))
        {
            lab_StageNumber.text = lab_StageNumber.text.Replace("MiniBoss", StringDataMgr.Instance.GetString("Str_StageInfo_04"));
        }
        if (lab_StageNumber.text.Contains("-10"))
        {
            lab_StageNumber.text = lab_StageNumber.text.Replace("10", StringDataMgr.Instance.GetString("Str_StageInfo_05"));
        }
        btn_Goal.GetComponent<Button>().KeepPressed(false);
        btn_Bonus.GetComponent<Button>().KeepPressed(true);
        btn_Option.GetComponent<Button>().KeepPressed(false);
        grp_GoalPanel.SetActive(false);
        grp_BonusPanel.SetActive(true);
        grp_Settings.SetActive(false);
        if (GlobalManager.Instance.IsConnectXBoxController() && EventSystem.current.currentSelectedGameObject != btn_Resume
            && EventSystem.current.currentSelectedGameObject != btn_Restart && EventSystem.current.currentSelectedGameObject != btn_Quit)
        {
            btn_Resume.GetComponent<Button>().Select();
        }
    }

    /// <summary>
    /// The runner-stage guard applies only to real button clicks. Calls from code pass null, which
    /// is how that stage opens this tab.
    /// </summary>
    void ClickSettingTab(GameObject btn)
    {
        if (btn != null)
        {
            if (Application.loadedLevelName == "CoreMechanicPhase4_testRunnerStage")
            {
                return;
            }
        }
        currentPageIdx = 2;
        string stageNumber = StageDataMgr.Instance.CurrentPlayStage == null ? string.Empty : StageDataMgr.Instance.CurrentPlayStage.Stage.StageNumber;
        lab_StageNumber.text = stageNumber + "  " + StringDataMgr.Instance.GetString("Str_Map_05");
        if (lab_StageNumber.text.Contains("Mini"))
        {
            lab_StageNumber.text = lab_StageNumber.text.Replace("MiniBoss", StringDataMgr.Instance.GetString("Str_StageInfo_04"));
        }
        if (lab_StageNumber.text.Contains("-10"))
        {
            lab_StageNumber.text = lab_StageNumber.text.Replace("10", StringDataMgr.Instance.GetString("Str_StageInfo_05"));
        }
        btn_Goal.GetComponent<Button>().KeepPressed(false);
        btn_Bonus.GetComponent<Button>().KeepPressed(false);
        btn_Option.GetComponent<Button>().KeepPressed(true);
        grp_GoalPanel.SetActive(false);
        grp_BonusPanel.SetActive(false);
        grp_Settings.SetActive(true);
        if (GlobalManager.Instance.IsConnectXBoxController() && EventSystem.current.currentSelectedGameObject != btn_Resume && EventSystem.current.currentSelectedGameObject != btn_Restart && EventSystem.current.currentSelectedGameObject != btn_Quit)
        {
            btn_Resume.GetComponent<Button>().Select();
        }
    }

    /// <summary>
    /// Passes the raw slider value to the audio manager; it is also triggered by the value
    /// assignments in Start.
    /// </summary>
    void SFXChanged(float value)
    {
        FMODAudioManager.Get().SetSfxVolume(value);
    }

    void MusicChanged(float value)
    {
        FMODAudioManager.Get().SetMusicVolume(value);
    }

    /// <summary>
    /// Unity calls this with true when the application loses focus or is sent to the background, so
    /// the game returns with the menu open. A repeat call while the menu is open resets it to the
    /// goal tab.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            OpenPauseMenu();
        }
    }

    /// <summary>
    /// Empty; the menu is driven entirely by UI and gamepad events.
    /// </summary>
    void Update()
    {
    }
}
