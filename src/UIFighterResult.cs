/*
 * Runs the result screen shown after a fight, with a success branch and a failure branch. On a
 * win, StageClearUIOpen fills the goal page and animates the goal bar from the stars already saved
 * up to the stars now earned, saves the merged goal code, and then advances through chained delay
 * calls. ClickContinue moves from the results page to the bonus-objective page and then to one
 * page per unlocked item, and ClickBack walks the same pages backward. The flags
 * _starsShowComplete and _citizensIconShowComplete make ClickContinue wait until each reveal has
 * run. On a loss, StageFailUIOpen shows a page of tips that cycles in both directions. Every exit
 * goes through GoToScene, which unhooks the gamepad shoulder buttons, shows the loading page and
 * loads the stored scene one second later.
 */
using Manager.State;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DG.Tweening;
using TMPro;

public partial class UIFighterResult : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the component that woke last, so other scripts reach this screen through it.
    /// </summary>
    public static UIFighterResult Instance { get; private set; }

    /// <summary>
    /// Holds a tip text and a tip image path for each index; SetTip reads both, and its
    /// GameTipsCount bounds the tip cycling.
    /// </summary>
    [SerializeField]
    private GameTipsDescription _tipsData = null;

    [SerializeField]
    private GameObject win_Result = null;
    public GameObject win_ResultUIObj { get { return this.win_Result; } }

    [SerializeField]
    private GameObject btn_Prev = null;
    [SerializeField]
    private TextMeshProUGUI lab_Prev = null;

    [SerializeField]
    private GameObject btn_Next = null;
    [SerializeField]
    private TextMeshProUGUI lab_Next = null;

    /// <summary>
    /// The activeSelf of this prompt object is what the parameterless ClickBack checks, so hiding
    /// it also turns off gamepad L1 paging.
    /// </summary>
    [SerializeField]
    private GameObject btn_ControllerPrev = null;
    /// <summary>
    /// The parameterless ClickContinue checks this prompt's activeSelf, so hiding it stops R1 from
    /// advancing the pages.
    /// </summary>
    [SerializeField]
    private GameObject btn_ControllerNext = null;

    [SerializeField]
    private GameObject btn_SuccessRetry = null;
    [SerializeField]
    private TextMeshProUGUI lab_SuccessRetry = null;

    [SerializeField]
    private GameObject btn_WorldMap = null;
    [SerializeField]
    private TextMeshProUGUI lab_SuccessWorldMap = null;

    /// <summary>
    /// Start activates this prompt and its failure counterpart only when a controller is connected.
    /// </summary>
    [SerializeField]
    private GameObject Controller_SuccessMenuButton = null;

    [SerializeField]
    private GameObject grp_Success = null;
    public GameObject grp_SuccessUIObj { get { return this.grp_Success; } }

        /***************************************************
         * grp_resultsPage
         */
    [SerializeField]
    private GameObject btn_GoToShop = null;
    [SerializeField]
    private TextMeshProUGUI lab_GoToShop = null;

    [SerializeField]
    private GameObject grp_resultsPage = null;
    [SerializeField]
    private TextMeshProUGUI lab_Stage = null;
    [SerializeField]
    private TextMeshProUGUI lab_Complete = null;
    [SerializeField]
    private TextMeshProUGUI lab_Goal = null;
    /// <summary>
    /// SetGoalInfo turns on the stars the player already held before this fight, and CheckStarsOpen
    /// lights the rest as the goal bar fills.
    /// </summary>
    [SerializeField]
    private GameObject[] pic_GoalStar = new GameObject[3];
    /// <summary>
    /// SetGoalInfo reads StageGoalThreshold[i] and arrStageGoal[i] for each of these labels, so the
    /// stage data needs at least as many entries as this array has slots.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI[] lab_GoalThreshold = new TextMeshProUGUI[3];
    /// <summary>
    /// Its fill is set through GetGoalBarFillAmount to 0, 0.1, 0.5 or 1 for 0 to 3 stars, then
    /// ScoreBarShow tweens it.
    /// </summary>
    [SerializeField]
    private Image pic_GoalBar = null;
    [SerializeField]
    private Image pic_ScoreBar = null;
    [SerializeField]
    private GameObject[] pic_Marker = new GameObject[3];

        /***************************************************
         * grp_challengePage
         */
    [SerializeField]
    private GameObject grp_challengePage = null;

    [SerializeField]
    private TextMeshProUGUI lab_ChallengePageTitle = null;

    [SerializeField]
    private TextMeshProUGUI lab_ChallengePageDes = null;

    /// <summary>
    /// Start hides every key, and ShowNewComplete shows one key per bonus objective, 0.2 s apart.
    /// </summary>
    [SerializeField]
    private GameObject[] pic_Key = new GameObject[3];

    /// <summary>
    /// These are legacy UI Text components, not TextMeshPro, so the 1.2f set in UpdateTextLanguage
    /// multiplies the line height instead of adding spacing.
    /// </summary>
    [SerializeField]
    private Text[] lab_ChallengeText = new Text[3];

    /// <summary>
    /// A check mark means the bonus objective is done. OpenChallengePage marks the ones done in
    /// earlier plays, and ShowNewComplete also marks the new ones.
    /// </summary>
    [SerializeField]
    private GameObject[] pic_CheckMark = new GameObject[3];

    /// <summary>
    /// Start hides these stars in the same loop that runs over pic_CheckMark, so this array needs
    /// at least pic_CheckMark.Length entries.
    /// </summary>
    [SerializeField]
    private GameObject[] pic_Star = new GameObject[3];

    /// <summary>
    /// OpenChallengePage sets this icon only when the bonus reward is an item that is found in the
    /// item table.
    /// </summary>
    [SerializeField]
    private Image pic_RewardIcon = null;
    [SerializeField]
    private TextMeshProUGUI lab_RewardCount = null;
    [SerializeField]
    private TextMeshProUGUI lab_RewardItemName = null;
    
        //-- grp_NewItemPage
    [SerializeField]
    private GameObject grp_NewItemPage = null;
    [SerializeField]
    private TextMeshProUGUI lab_NewItemDes = null;
    [SerializeField]
    private Image pic_Item = null;
    [SerializeField]
    private TextMeshProUGUI lab_ItemName = null;

        /***************************************************
         * grp_Failure
         */
    [SerializeField]
    private GameObject grp_Failure = null;
    public GameObject grp_FailUIObj { get { return this.grp_Failure; } }

    [SerializeField]
    private TextMeshProUGUI lab_Defeat = null;

    [SerializeField]
    private TextMeshProUGUI lab_Tip = null;

    [SerializeField]
    private Image pic_TipImage = null;
    [SerializeField]
    private GameObject btn_PreTip = null;
    [SerializeField]
    private GameObject btn_NextTip = null;

    [SerializeField]
    private GameObject btn_FailBackToMap = null;
    [SerializeField]
    private TextMeshProUGUI lab_FailBackToMap = null;
    [SerializeField]
    private GameObject btn_Retry = null;
    [SerializeField]
    private TextMeshProUGUI lab_FailRetry = null;
    [SerializeField]
    private GameObject Controller_FailMenuButton = null;

    //Variate

    private bool _autoTransitionComplete = false;

    /// <summary>
    /// Only SetTip writes this field, so a later failure screen opens on the tip that was last
    /// viewed.
    /// </summary>
    private int currentTipsIdx;

    /// <summary>
    /// Filled outside this file with one entry per stage goal; true means the goal was met in this
    /// fight. ScoreBarShow compares each entry with the saved StageGoalDigitCode digit at the same
    /// index.
    /// </summary>
    public List<bool> IsChallengeGet = new List<bool>();
    /// <summary>
    /// One entry per bonus objective, true when it was met in this fight. Its Count also scales the
    /// auto-advance delay in ShowNewComplete.
    /// </summary>
    public List<bool> IsBonusGoalGet = new List<bool>();

    /***************************************************
     * grp_DemoEnd
     */
    [SerializeField]
    private GameObject grp_DemoEnd = null;

    [SerializeField]
    private GameObject btn_LetsKick = null;
    [SerializeField]
    private GameObject btn_Twitter = null;
    [SerializeField]
    private GameObject btn_FB = null;
    [SerializeField]
    private GameObject btn_IG = null;
    [SerializeField]
    private GameObject btn_WEB = null;

    /// <summary>
    /// Until AutoGotoBonusPage sets this flag, ClickContinue stops the loop sounds and then returns
    /// without changing the page.
    /// </summary>
    private bool _starsShowComplete = false;
    /// <summary>
    /// On the results page this flag picks the path. If false, ClickContinue opens the challenge
    /// page and starts its reveal; if true, the reveal already ran, so the page is just shown
    /// again, as after ClickBack.
    /// </summary>
    private bool _citizensIconShowComplete = false;

    /// <summary>
    /// Index into ItemDataMgr.Instance.CurrentStageUnlockItems of the item page being shown.
    /// ClickContinue, ClickBack and ClickGoToShop use it to find the next item, the previous item
    /// and the shop target.
    /// </summary>
    private int _currentShowItemIdx;

    /// <summary>
    /// GoToScene stores the target scene here, and DelayLoadLevel reads it after the one-second
    /// delay.
    /// </summary>
    private string _SceneName;

    private int GetNewCompleteSoundCount = 0;
    /// <summary>
    /// Number of goal stars saved before this fight. SetGoalInfo counts it and ScoreBarShow starts
    /// from it, so SetGoalInfo has to run first.
    /// </summary>
    private int AlreadyGetStarsCount = 0;

    /// <summary>
    /// Kept so that a new bar animation and OnDisable can kill the running tween and stop its
    /// update and completion callbacks.
    /// </summary>
    private Tween _scoreBarTween;

    #region MonoBehaviour

    /// <summary>
    /// Each lambda passes its own button object, so ClickRetry can tell the success-page retry from
    /// the failure-page retry by comparing references.
    /// </summary>
    protected virtual void OnEnable()
    {
        btn_Prev.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickBack(btn_Prev);
        });

        btn_Next.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickContinue(btn_Next);
        });

        btn_SuccessRetry.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickRetry(btn_SuccessRetry);
        });

        // The world-map button takes the same exit path as finishing the last page in
        // ClickContinue.
        btn_WorldMap.GetComponent<Button>().onClick.AddListener(() =>
        {
            LeaveFighterSuccess();
        });

        // The shop button only does anything on an item page; ClickGoToShop checks for that
        // itself.
        btn_GoToShop.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickGoToShop(btn_GoToShop);
        });

        btn_FailBackToMap.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickBackToMap(btn_FailBackToMap);
        });

        btn_Retry.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickRetry(btn_Retry);
        });

        btn_PreTip.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickPreTip(btn_PreTip);
        });

        btn_NextTip.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickNextTip(btn_NextTip);
        });

        btn_LetsKick.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickLetsKick(btn_LetsKick);
        });

        btn_Twitter.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickTwitter(btn_Twitter);
        });

        btn_FB.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickFB(btn_FB);
        });

        btn_IG.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickIG(btn_IG);
        });

        btn_WEB.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickWEB(btn_WEB);
        });
    }

    /// <summary>
    /// Drops the click listeners of these buttons and kills the bar tween so its callbacks no
    /// longer touch the UI.
    /// </summary>
    protected virtual void OnDisable()
    {
        btn_GoToShop.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_FailBackToMap.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Retry.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_PreTip.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_NextTip.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_LetsKick.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Twitter.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_FB.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_IG.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_WEB.GetComponent<Button>().onClick.RemoveAllListeners();

        _scoreBarTween.Kill();
    }

    void Awake()
    {
        // Assigned in Awake so that Instance is available before any Start runs.
        Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        // Default init.
        for (int i = 0; i < pic_Key.Length; i++)
        {
            // Keys start hidden and are revealed by ShowNewComplete.
            pic_Key[i].SetActive(false);
        }

        for (int i = 0; i < pic_CheckMark.Length; i++)
        {
            // Check marks and challenge stars start hidden; OpenChallengePage and ShowNewComplete
            // turn them on later.
            pic_CheckMark[i].SetActive(false);
            pic_Star[i].SetActive(false);
        }

        // The controller prompts on the success and failure menus appear only when a controller is
        // connected.
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            Controller_SuccessMenuButton.SetActive(true);
            Controller_FailMenuButton.SetActive(true);
        }

        this.UpdateTextLanguage();
    }

    /// <summary>
    /// Public so it can run again when the language changes. It fills each label from its string
    /// key, then changes font size, wrapping or line spacing for languages whose text needs
    /// different sizing.
    /// </summary>
    public void UpdateTextLanguage()
    {
        lab_Prev.text = StringDataMgr.Instance.GetString("Str_End_05");
        lab_Next.text = StringDataMgr.Instance.GetString("Str_End_06");
        lab_SuccessRetry.text = StringDataMgr.Instance.GetString("Str_End_07");
        lab_SuccessWorldMap.text = StringDataMgr.Instance.GetString("Str_End_08");
        lab_GoToShop.text = StringDataMgr.Instance.GetString("Str_End_10");
        lab_ChallengePageTitle.text = StringDataMgr.Instance.GetString("Str_StageInfo_12");
        lab_ChallengePageDes.text = StringDataMgr.Instance.GetString("Str_StageInfo_08");
        lab_NewItemDes.text = StringDataMgr.Instance.GetString("Str_End_09");
        lab_Defeat.text = StringDataMgr.Instance.GetString("Str_End_11");
        // The failure-page map and retry labels reuse the same string keys as the success-page
        // buttons.
        lab_FailBackToMap.text = StringDataMgr.Instance.GetString("Str_End_08");
        lab_FailRetry.text = StringDataMgr.Instance.GetString("Str_End_07");

        // For these four languages the retry, map and shop labels get smaller font sizes.
        if(StringDataMgr.Instance.CurrentLanguage == LANGUAGE.FRENCH || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.GERMAN
            || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.PORTUGESE_BR || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.POLISH)
        {
            lab_SuccessRetry.fontSize = 14;
            lab_SuccessWorldMap.fontSize = 14;
            lab_GoToShop.fontSize = 14;
            lab_FailBackToMap.fontSize = 15;
            lab_FailRetry.fontSize = 15;
        }

        if(StringDataMgr.Instance.CurrentLanguage == LANGUAGE.RUSSIAN)
        {
            // On a TextMeshPro label a negative lineSpacing pulls the lines closer together.
            lab_Tip.lineSpacing = -13;
        }

        if (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE)
        {
            // Japanese turns off word wrapping on the challenge description and sets its own sizes
            // for the item and reward labels.
            lab_ChallengePageDes.enableWordWrapping = false;
            lab_ChallengePageDes.fontSize = 20;
            lab_GoToShop.fontSize = 18;
            lab_NewItemDes.fontSize = 20;
            lab_ItemName.fontSize = 22;
            lab_RewardItemName.fontSize = 18;
            lab_ChallengeText[0].lineSpacing = 1.2f;
            lab_ChallengeText[1].lineSpacing = 1.2f;
            lab_ChallengeText[2].lineSpacing = 1.2f;

            lab_Tip.fontSize = 13;
            lab_Tip.lineSpacing = -10;
        }

        if (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.KOREAN)
        {
            lab_NewItemDes.fontSize = 20;

            lab_Tip.lineSpacing = -10;
        }

        // Both Chinese variants use the same larger item description and the same line-height
        // multiplier on the challenge texts.
        if (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.TRADITIONAL_CHINESE || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.SIMPLIFIED_CHINESE)
        {
            lab_NewItemDes.fontSize = 25;
            lab_ChallengeText[0].lineSpacing = 1.2f;
            lab_ChallengeText[1].lineSpacing = 1.2f;
            lab_ChallengeText[2].lineSpacing = 1.2f;
        }
    }

    /// <summary>
    /// Bound to gamepad R1 by StageClearUIOpen. It acts only while the Next controller prompt is
    /// visible, so R1 does nothing when the current page has nothing after it.
    /// </summary>
    private void ClickContinue()
    {
        if (!btn_ControllerNext.activeSelf)
            return;

        this.ClickContinue(null);
    }

	/// <summary>
	/// Advances the success flow by checking which page group is active. Loop sounds stop first, so
	/// the bar-counter or challenge-achieved loop ends even when the call then returns because a
	/// reveal has not finished.
	/// </summary>
	private void ClickContinue(GameObject btn)
    {
        FMODAudioManager.Get().StopAllLoopSound();
        FMODAudioManager.Get().ReleaseAllLoopSound();

        if (!_starsShowComplete)
        {
            return;
        }

        if (grp_resultsPage.activeSelf)
        {
            // First time through, gameplay switches to the dummy strategy and OpenChallengePage
            // starts the bonus-objective reveal. Coming back after ClickBack, the page is shown
            // again and Prev and Next are set up by hand.
            if (!_citizensIconShowComplete)
            {
                GameplayStrategy.Get().SwitchToDummy();
                grp_resultsPage.SetActive(false);
                OpenChallengePage();
            }
            else
            {
                grp_resultsPage.SetActive(false);
                grp_challengePage.SetActive(true);

                btn_Prev.SetActive(true);
                btn_ControllerPrev.SetActive(true);

                // Next is shown only when this stage unlocks items, since the challenge page is
                // otherwise the last page.
                if (ItemDataMgr.Instance.CurrentStageUnlockItems.Count > 0)
                {
                    btn_Next.SetActive(true);
                    btn_ControllerNext.SetActive(true);
                }
                else
                {
                    btn_Next.SetActive(false);
                    btn_ControllerNext.SetActive(false);
                }

            }
        }
        else if (grp_challengePage.activeSelf)
        {
            // Ignores the press until the bonus-objective reveal has finished, so it cannot be
            // skipped.
            if (!_citizensIconShowComplete)
                return;

            if (ItemDataMgr.Instance.CurrentStageUnlockItems.Count > 0)
            {
                grp_challengePage.SetActive(false);
                ShowUnlockItem(0);
            }
            else
            {
                LeaveFighterSuccess();
            }
        }
        else if (grp_NewItemPage.activeSelf)
        {
            // With two unlocked items, index 1 equals 2 - 1 and leaves the screen, while index 0
            // shows item 1.
            if (_currentShowItemIdx == ItemDataMgr.Instance.CurrentStageUnlockItems.Count - 1)
            {
                LeaveFighterSuccess();
            }
            else
            {
                ShowUnlockItem(_currentShowItemIdx + 1);
            }
        }
    }

    /// <summary>
    /// Advances the same way as pressing Next with no button object.
    /// </summary>
    private void AutoGotoNextItem()
    {
        this.ClickContinue(null);
    }

    /// <summary>
    /// Sends the player to the shop with the shown item selected. It works only from an item page,
    /// after _autoTransitionComplete is set, and while no loading page is up.
    /// </summary>
    private void ClickGoToShop(GameObject btn)
    {
        if (!grp_NewItemPage.activeSelf)
            return;

        if (!_autoTransitionComplete)
            return;

        if (UILoadingPage.Instance.win_LoadingPage.activeSelf)
            return;

        // The shop reads ShowUnlockItemInShop; StageClearUIOpen clears it, so only this path sets
        // an item.
        ItemDataMgr.Instance.ShowUnlockItemInShop = ItemDataMgr.Instance.CurrentStageUnlockItems[_currentShowItemIdx].ItemID;

        LeaveFighterSuccess();
    }

    /// <summary>
    /// Leaves the success screen. On the world-map flow (testMap) it resets the runner boss to its
    /// first phase and may play a cutscene before the map. Otherwise it goes to MenuScene. Calls
    /// while the loading page is up are ignored, which blocks a second navigation.
    /// </summary>
    private void LeaveFighterSuccess()
    {
        if (UILoadingPage.Instance.win_LoadingPage.activeSelf)
            return;

        if (SceneMenuMgr.Instance.testMap)
        {
            RunnerBossFightStrategy.EnterState = typeof(RunnerBoss_Phase1);

            string cutscene = StageDataMgr.Instance.GetAfterCutScene();
            // CompareTo returning 0 means equal strings, so an empty cutscene name goes straight
            // to the map.
            if (cutscene.CompareTo(string.Empty) == 0)
            {
                GoToScene("CoreMechanicPhase4_3DWorldMap");
            }
            else if(cutscene.CompareTo("03_aftertutorial") == 0)
            {
                // The "03_aftertutorial" cutscene plays only the first time. A saved value of 1
                // means it has been seen, and 0 is the default for a save without the key.
                int showtime = HamsterSave.GetInt("Has view 03_aftertutorial", 0);

                if (showtime == 1)
                    GoToScene("CoreMechanicPhase4_3DWorldMap");
                else
                {
                    HamsterSave.SetInt("Has view 03_aftertutorial", 1);
                    // Tells the cutscene player which scene to load when the cutscene ends, so the
                    // map still follows it.
                    CinemaDirectorObject.LoadSceneOnComplete = "CoreMechanicPhase4_3DWorldMap";
                    GoToScene(cutscene);
                }   
            }
            else
            {
                CinemaDirectorObject.LoadSceneOnComplete = "CoreMechanicPhase4_3DWorldMap";
                GoToScene(cutscene);
            }
        }
        else
        {
            this.GoToScene("MenuScene");
        }
    }

    /// <summary>
    /// The common exit path. It removes both the success and failure shoulder-button handlers;
    /// removing a delegate that was never added does nothing in C#. It then shows the loading page,
    /// which is the window the early-return guards in the click handlers test, makes the main
    /// buttons non-interactable and loads the scene after 1 s.
    /// </summary>
    private void GoToScene(string _specSceneName)
    {
        Timer.DropAllRegisters();

        GamepadController.OnPressL1 -= this.ClickBack;
        GamepadController.OnPressR1 -= this.ClickContinue;

        GamepadController.OnPressL1 -= this.ClickPreTip;
        GamepadController.OnPressR1 -= this.ClickNextTip;

        UILoadingPage.Instance.Active();
        UILoadingPage.Instance.PlayYellowLoadingBGM();

        btn_Retry.GetComponent<Button>().interactable = false;
        btn_FailBackToMap.GetComponent<Button>().interactable = false;
        btn_Prev.GetComponent<Button>().interactable = false;
        btn_Next.GetComponent<Button>().interactable = false;
        btn_SuccessRetry.GetComponent<Button>().interactable = false;
        btn_WorldMap.GetComponent<Button>().interactable = false;

        _SceneName = _specSceneName;

        // The one-second delay lets the loading page and its music start before the scene load
        // begins.
        this.SetDelayCall(1f, DelayLoadLevel);
    }

    private void DelayLoadLevel()
    {
        Timer.DropAllRegisters();
        LoadSceneManager.Instance.LoadScene(_SceneName);
    }

    /// <summary>
    /// Bound to gamepad L1 by StageClearUIOpen. It acts only while the Prev controller prompt is
    /// visible, which is never the case on the results page.
    /// </summary>
    private void ClickBack()
    {
        if (!btn_ControllerPrev.activeSelf)
            return;

        this.ClickBack(null);
    }

    /// <summary>
    /// Steps one page back. Next is shown first because every backward step leaves a page after the
    /// one now shown.
    /// </summary>
    private void ClickBack(GameObject btn)
    {
        btn_Next.SetActive(true);
        btn_ControllerNext.SetActive(true);

        if (grp_challengePage.activeSelf)
        {
            grp_resultsPage.SetActive(true);
            grp_challengePage.SetActive(false);

            // The results page is the first page, so Prev and its prompt are hidden there.
            btn_Prev.SetActive(false);
            btn_ControllerPrev.SetActive(false);
        }
        else if (grp_NewItemPage.activeSelf)
        {
            // From the first item page it returns to the challenge page and hides the shop button,
            // which belongs to item pages only.
            if (_currentShowItemIdx == 0)
            {
                grp_challengePage.SetActive(true);
                grp_NewItemPage.SetActive(false);

                btn_GoToShop.SetActive(false);
            }
            else
            {
                ShowUnlockItem(_currentShowItemIdx - 1);
            }
        }
    }

    /// <summary>
    /// Shows the challenge page, fills in the reward and the bonus-objective texts, then starts the
    /// reveal coroutine. BonusObjectiveReward is either a count or a comma list that contains
    /// "ITEM"; for example "ITEM,A,B" splits into ITEM, A and B, RemoveAt(0) leaves A and B, and
    /// the first id found in dic_ItemData sets the name and icon.
    /// </summary>
    private void OpenChallengePage()
    {
        grp_challengePage.SetActive(true);
        btn_GoToShop.SetActive(false);

        // Challenge update.
        if (StageDataMgr.Instance.CurrentPlayStage != null && StageDataMgr.Instance.CurrentPlayStage.Stage != null)
        {
            if(StageDataMgr.Instance.CurrentPlayStage.Stage.BonusObjectiveReward.Contains("ITEM"))
            {
                // In the item case the count label is blanked. If no listed id exists in the item
                // table, the name stays empty and the icon is left unchanged.
                lab_RewardCount.text = string.Empty;
                lab_RewardItemName.text = string.Empty;

                List<string> items = new List<string>();
                string input = StageDataMgr.Instance.CurrentPlayStage.Stage.BonusObjectiveReward;
                items.AddRange(input.Split(','));
                items.RemoveAt(0);

                for(int i = 0; i < items.Count; i++)
                {
                    if (ItemDataMgr.Instance.dic_ItemData.ContainsKey(items[i]))
                    {
                        ItemData item = ItemDataMgr.Instance.dic_ItemData[items[i]];

                        lab_RewardItemName.text = StringDataMgr.Instance.GetString("Str_It_" + item.ItemID);

                        // An item whose Description starts with "JC" shows the fixed text "JC Set"
                        // instead of its localized name.
                        if (item.Description.StartsWith("JC"))
                        {
                            lab_RewardItemName.text = "JC Set";
                        }

                        pic_RewardIcon.sprite = ItemDataMgr.Instance.GetItemIcon(item.IconName);

                        break;
                    }
                }
            }
            else
            {
                // A plain reward such as "50" is shown as "x50".
                lab_RewardCount.text = "x" + StageDataMgr.Instance.CurrentPlayStage.Stage.BonusObjectiveReward;
            }

            // Each objective's label comes from its type and threshold. A '1' at that position in
            // BonusObjectiveDigitCode marks an objective already done in an earlier play.
            for (int i = 0; i < StageDataMgr.Instance.CurrentPlayStage.Stage.arrBonusObjective.Count; i++)
            {
                CHALLENGE_TYPE bonusObjective = StageDataMgr.Instance.CurrentPlayStage.Stage.arrBonusObjective[i];
                string scoreThreshold = StageDataMgr.Instance.CurrentPlayStage.Stage.BonusObjectiveThreshold[i];
                string bonusDescription = StageDataMgr.Instance.GetGoalDescriptionWithThreshold(bonusObjective, scoreThreshold);
                lab_ChallengeText[i].text = bonusDescription;

                if (StageDataMgr.Instance.CurrentPlayStage.BonusObjectiveDigitCode[i].ToString() == "1")
                {
                    pic_CheckMark[i].SetActive(true);
                }
            }
        }

        // Started by method name as a string, so renaming ShowNewComplete would break this call
        // without a compile error.
        this.StartCoroutine("ShowNewComplete");
    }

    /// <summary>
    /// Reveals each bonus objective's key 0.2 s apart and counts those newly done in this fight.
    /// For example, with three objectives, saved code "100" and IsBonusGoalGet [false, true,
    /// false], objective 0 is checked as saved, objective 1 is checked and counted, objective 2
    /// stays open, and the celebration branch runs after 0.6 s.
    /// </summary>
    private IEnumerator ShowNewComplete()
    {
        for (int i = 0; i < pic_CheckMark.Length; i++)
        {
            if (pic_CheckMark[i].activeSelf)
            {
                GetNewCompleteSoundCount++;
            }
        }

        int countIdx = 0;

        //	Key	
        for (int i = 0; i < StageDataMgr.Instance.CurrentPlayStage.Stage.arrBonusObjective.Count; i++)
        {
            pic_Key[i].SetActive(true);

            // Challenge is complete
            if (StageDataMgr.Instance.CurrentPlayStage.BonusObjectiveDigitCode[i].ToString() == "1")
            {
                pic_CheckMark[i].SetActive(true);
            }
            else if (IsBonusGoalGet.Count > 0 && IsBonusGoalGet[i])
            {
                pic_CheckMark[i].SetActive(true);

                countIdx++;
            }

            yield return new WaitForSeconds(0.2f);
        }

        // With nothing new to celebrate, the screen moves on after 1.5 s. Otherwise the achieved
        // sound loops, and the auto advance waits 8 s for each entry in IsBonusGoalGet.
        if (countIdx == 0)
        {
            HamsterdamExtensions.SetDelayCall(this, 1.5f, AutoGotoNewItemPage);
        }
        else
        {
            // Set before the long wait so the player can press Continue during the celebration
            // instead of waiting for the delay.
            this._citizensIconShowComplete = true;

            string evtName = FMODAudioManager.GetDefaultDesc().ChallengeBoardFMODParams.ChallengeAchievedEvent;
            FMODAudioManager.Get().PlayLoopSound(evtName);
            this.SetDelayCall(8f * IsBonusGoalGet.Count, AutoGotoNewItemPage);
        }
    }

    /// <summary>
    /// Opens the reveal gate, then advances. ClickContinue also stops the achieved loop sound.
    /// </summary>
    private void AutoGotoNewItemPage()
    {
        this._citizensIconShowComplete = true;

        this.ClickContinue(null);
    }

    /// <summary>
    /// Entry point for a won fight. It stops the timer, binds L1 and R1 to page back and forward,
    /// hides every navigation button and the in-fight HUD, then shows the results page. SetGoalInfo
    /// must run before ScoreBarShow, which starts from the stars and bar fill that SetGoalInfo
    /// sets.
    /// </summary>
    public void StageClearUIOpen()
    {
        // With a controller connected, Start no longer opens the pause menu on this screen.
        if (GlobalManager.Instance.IsConnectXBoxController())
            GamepadController.OnPressButtonStart -= UIPauseMenu.Instance.OpenPauseMenu;

        Timer.SetStopTimer();

        GamepadController.OnPressL1 += this.ClickBack;
        GamepadController.OnPressR1 += this.ClickContinue;

        btn_Prev.SetActive(false);
        btn_ControllerPrev.SetActive(false);

        btn_Next.SetActive(false);
        btn_ControllerNext.SetActive(false);

        btn_SuccessRetry.SetActive(false);
        btn_WorldMap.SetActive(false);

        _autoTransitionComplete = false;

        UILifeMeter.Instance.GetUIRoot().SetActive(false);
        UIChaincount.Instance.GetUIRoot().SetActive(false);
        UICollectedSeed.Get().transform.parent.gameObject.SetActive(false);

        UIOptionsPanel.Instance.SetActivePanel(false);

        UITutorial.Instance.EnableTutorialUI(false);

        // Sets the fight music's "Intensity" parameter to 5 for the result screen.
        FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("Intensity", 5);

        win_Result.SetActive(true);

        grp_Success.SetActive(true);
        grp_Failure.SetActive(false);

        grp_resultsPage.SetActive(true);

        btn_GoToShop.SetActive(false);

        this.SetGoalInfo();

        this.ScoreBarShow();

        // Cleared so that only a later ClickGoToShop can choose an item for the shop.
        ItemDataMgr.Instance.ShowUnlockItemInShop = string.Empty;

        // The seeds collected in this fight join the player's seeds (spent in the shop), kept in
        // the save on the map stage flow.
        StageDataMgr.Instance.CurrentCollectSeedsCount += UICollectedSeed.Get().CurrentCollected;
        // Only the world-map flow writes the seed total to the save.
        if (SceneMenuMgr.Instance.testMap)
        {
            HamsterSave.SetInt("CurrentCollectSeedsCount", StageDataMgr.Instance.CurrentCollectSeedsCount);
            HamsterSave.Save(false);
        }

        // Achievement Update [Best Time]
        PrototypePhase4Manager.Instance.CompleteTime = Timer.GetTimerTime();
        // The completion time in seconds is cast to int, so 83.7 is stored as 83.
        AchievementDataMgr.Instance.SetStatsDataValue("STATS01", (int)PrototypePhase4Manager.Instance.CompleteTime);
    }

    /// <summary>
    /// Entry point for a lost fight. Like StageClearUIOpen it stops the timer and hides the
    /// in-fight HUD, then shows the failure page with the current tip; the gamepad shoulder
    /// buttons page through the tips until GoToScene removes them again.
    /// </summary>
    public void StageFailUIOpen()
    {
        if (GlobalManager.Instance.IsConnectXBoxController())
            GamepadController.OnPressButtonStart -= UIPauseMenu.Instance.OpenPauseMenu;

        Timer.SetStopTimer();

        GamepadController.OnPressL1 += this.ClickPreTip;
        GamepadController.OnPressR1 += this.ClickNextTip;

        UILifeMeter.Instance.GetUIRoot().SetActive(false);
        UIChaincount.Instance.GetUIRoot().SetActive(false);
        UICollectedSeed.Get().transform.parent.gameObject.SetActive(false);

        UIOptionsPanel.Instance.SetActivePanel(false);

        UITutorial.Instance.EnableTutorialUI(false);

        win_Result.SetActive(true);

        grp_Success.SetActive(false);
        grp_Failure.SetActive(true);

        // Opens on currentTipsIdx, which starts at 0 and otherwise keeps the tip viewed last.
        this.SetTip(currentTipsIdx);
    }

    /// <summary>
    /// Fills the stage title, the goal text, the stars already held, the star thresholds and the
    /// starting bar fill. It does nothing when no stage is being played.
    /// </summary>
    public void SetGoalInfo()
    {
        if (StageDataMgr.Instance.CurrentPlayStage == null)
            return;

        // "Canal District" becomes "Canal" and then the localized name. Districts other than these
        // three keep their English name without the suffix.
        string districtName = StageDataMgr.Instance.CurrentPlayStage.DistrictName.Replace(" District", string.Empty);
        switch (districtName)
        {
            case "Canal":
                districtName = StringDataMgr.Instance.GetString("Str_StageInfo_01");
                break;
            case "Red Light":
                districtName = StringDataMgr.Instance.GetString("Str_StageInfo_02");
                break;
            case "Marlo":
                districtName = StringDataMgr.Instance.GetString("Str_StageInfo_03");
                break;
        }

        lab_Stage.text = districtName + " " + StageDataMgr.Instance.CurrentStageString;
        lab_Complete.text = StringDataMgr.Instance.GetString("Str_End_01");

        // Only the first stage goal is described on this page.
        string stageDesc = StageDataMgr.Instance.GetGoalDescription(StageDataMgr.Instance.CurrentPlayStage.Stage.arrStageGoal[0]);

        lab_Goal.text = stageDesc;

        AlreadyGetStarsCount = 0;

        // Counts the '1' digits of the saved goal code; "110" gives 2, so stars 0 and 1 are shown.
        for(int i = 0; i < StageDataMgr.Instance.CurrentPlayStage.StageGoalDigitCode.Length; i++)
        {
            if (StageDataMgr.Instance.CurrentPlayStage.StageGoalDigitCode[i].ToString() == "1")
            {
                AlreadyGetStarsCount++;
            }
        }

        for (int i = 0; i < pic_GoalStar.Length; i++)
        {
            if (i < AlreadyGetStarsCount)
            {
                pic_GoalStar[i].SetActive(true);
            }
                
        }

        // Goal Star threshold.
        for (int i = 0; i < lab_GoalThreshold.Length; i++)
        {
            string threshold = StageDataMgr.Instance.CurrentPlayStage.Stage.StageGoalThreshold[i];

            // Health-remaining goals show a percent, so "75" becomes "75%".
            if (StageDataMgr.Instance.CurrentPlayStage.Stage.arrStageGoal[i] == CHALLENGE_TYPE.HEALTH_REMAIN)
            {
                threshold += "%";
            }

            lab_GoalThreshold[i].text = threshold;
        }

        // ScoreBar.
        pic_GoalBar.fillAmount = GetGoalBarFillAmount(AlreadyGetStarsCount);

    }

    /// <summary>
    /// Maps a star count to a bar fill: 1 gives 0.1, 2 gives 0.5 and 3 gives 1, while 0 and any
    /// other count give 0. These steps meet the CheckStarsOpen thresholds of 0.1, 0.5 and 0.9, so
    /// tweening to a count lights exactly that many stars.
    /// </summary>
    private float GetGoalBarFillAmount(int StarsCount)
    {
        switch(StarsCount)
        {
            case 0:
            default:
                return 0F;
            case 1:
                return 0.1F;
            case 2:
                return 0.5F;
            case 3:
                return 1F;
        }
    }

    /// <summary>
    /// Merges the saved goal code with the goals met in this fight and counts the newly earned
    /// ones. For example, saved "100" with IsChallengeGet [true, true, false] gives addCount 1 and
    /// the new code "110"; with 1 star already held the target fill is that of 2 stars, 0.5.
    /// </summary>
    private void ScoreBarShow()
    {
        int addCount = 0;

        string stageInfo = string.Empty;

        // The loop length comes from IsChallengeGet, so StageGoalDigitCode needs a digit at every
        // index of that list.
        for(int i=0; i<IsChallengeGet.Count; i++)
        {
            var exchange_bits = StageDataMgr.Instance.CurrentPlayStage.StageGoalDigitCode[i].ToString() == "0" ? false : true;

            if (IsChallengeGet[i] && !exchange_bits)
                addCount++;

            if (exchange_bits)
            {
                stageInfo += "1";
            }
            else if (IsChallengeGet[i])
            {
                // Appending the int 1 or 0 adds its digit to the string, just like the "1" branch.
                stageInfo += 1;
            }
            else
            {
                stageInfo += 0;
            }
        }

        float newFillAmount = GetGoalBarFillAmount(AlreadyGetStarsCount + addCount);

        // On the world-map flow the merged code is saved under a key built from the stage's list
        // index; index 4 gives "GameStage4CLGCode".
        if (StageDataMgr.Instance.CurrentPlayStage != null && SceneMenuMgr.Instance.testMap)
        {
            StageDataMgr.Instance.CurrentPlayStage.StageGoalDigitCode = stageInfo;

            int stageIdx = StageDataMgr.Instance.LstGameStage.IndexOf(StageDataMgr.Instance.CurrentPlayStage);
            string stageCode = "GameStage" + stageIdx.ToString() + "CLGCode";
            HamsterSave.SetString(stageCode, StageDataMgr.Instance.CurrentPlayStage.StageGoalDigitCode);
            HamsterSave.Save();
        }


        // With no new star the bar stays as it is and the screen advances after 1.5 s. Otherwise a
        // counter loop sound plays while the bar tweens for 1.5 s, and the screen advances 1 s
        // after the tween completes.
        if (addCount == 0)
        {
            HamsterdamExtensions.SetDelayCall(this, 1.5f, AutoGotoBonusPage);
        }
        else
        {
            string evt = FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.GeneralBarCounterEvent;

            FMODAudioManager.Get().PlayLoopSound(evt);

            _scoreBarTween.Kill();

            // The tween drives a captured local copy, and OnUpdate copies it onto the bar and
            // checks the star thresholds at each step.
            float CurrentFillAmount = pic_GoalBar.fillAmount;
            _scoreBarTween = DOTween.To(() => CurrentFillAmount, (localpos) => CurrentFillAmount = localpos, newFillAmount, 1.5F).SetEase(Ease.Flash).OnUpdate(() =>
                {
                    pic_GoalBar.fillAmount = CurrentFillAmount;

                    CheckStarsOpen(pic_GoalBar.fillAmount);
                })
                .OnComplete(() =>
                {
                    FMODAudioManager.Get().CueLoopSound(evt);

                    HamsterdamExtensions.SetDelayCall(this, 1f, AutoGotoBonusPage);
                });
        }
    }
    /// <summary>
    /// The first automatic step away from the results page. Since _citizensIconShowComplete is
    /// still false at that point, ClickContinue opens the challenge page.
    /// </summary>
    private void AutoGotoBonusPage()
    {
        this._starsShowComplete = true;
        this.ClickContinue(null);
    }

    /// <summary>
    /// Lights each star the first time the fill reaches its threshold and plays that star's sound.
    /// Checking activeSelf means stars already shown by SetGoalInfo stay silent and no star sounds
    /// twice, and one update can light more than one star.
    /// </summary>
    private void CheckStarsOpen(float fillAmount)
    {
        string evt = string.Empty;

        if (fillAmount >= 0.1F && pic_GoalStar[0].activeSelf == false)
        {
            pic_GoalStar[0].SetActive(true);

            evt = FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.OneStarGameResultEvent;
            FMODAudioManager.Get().PlayOneShot(evt);
        }
        if (fillAmount >= 0.5F && pic_GoalStar[1].activeSelf == false)
        {
            pic_GoalStar[1].SetActive(true);

            evt = FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.TwoStarGameResultEvent;
            FMODAudioManager.Get().PlayOneShot(evt);
        }
        if (fillAmount >= 0.9F && pic_GoalStar[2].activeSelf == false)
        {
            pic_GoalStar[2].SetActive(true);

            evt = FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.ThreeStarGameResultEvent;
            FMODAudioManager.Get().PlayOneShot(evt);
        }
    }

    /// <summary>
    /// Finds the tip's English text, maps it to its string id and shows the localized text. With a
    /// controller connected, tip 0 is replaced by its controller version. The image path is made
    /// relative to Resources, so "Assets/Resources/Tips/a.png" loads as "Tips/a".
    /// </summary>
    private void SetTip(int idx)
    {
        currentTipsIdx = idx;

        string source = _tipsData.GetData(idx).TipText;

        string key = StringDataMgr.Instance.GetEnglishStringID(source);

        lab_Tip.text = StringDataMgr.Instance.GetString(key);

        if (idx == 0 && GlobalManager.Instance.IsConnectXBoxController())
        {
            lab_Tip.text = StringDataMgr.Instance.GetString("Str_Des_MOVE01_Con");
        }

        string tipImagePath = _tipsData.GetData(idx).TipImagePath;
        tipImagePath = tipImagePath.Replace("Assets/Resources/", string.Empty);
        tipImagePath = tipImagePath.Replace(".png", string.Empty);

        pic_TipImage.sprite = Resources.Load<Sprite>(tipImagePath);
    }

    /// <summary>
    /// Gamepad L1 version, bound by StageFailUIOpen.
    /// </summary>
    private void ClickPreTip()
    {
        ClickPreTip(null);
    }

    /// <summary>
    /// Wraps backward: with 5 tips, index 0 goes to index 4.
    /// </summary>
    private void ClickPreTip(GameObject button)
    {
        if (currentTipsIdx == 0)
        {
            SetTip(_tipsData.GameTipsCount - 1);
        }
        else
        {
            SetTip(currentTipsIdx - 1);
        }
    }

    /// <summary>
    /// Gamepad R1 version, bound by StageFailUIOpen.
    /// </summary>
    private void ClickNextTip()
    {
        ClickNextTip(null);
    }

    /// <summary>
    /// Wraps forward: with 5 tips, index 4 goes back to index 0.
    /// </summary>
    private void ClickNextTip(GameObject button)
    {
        if (currentTipsIdx == _tipsData.GameTipsCount - 1)
        {
            SetTip(0);
        }
        else
        {
            SetTip(currentTipsIdx + 1);
        }
    }

    #endregion

    /// <summary>
    /// Restarts the fight from either result page and is ignored while the loading page is up. In
    /// the runner boss fight the success retry restarts from the first phase, and the failure retry
    /// resumes the state the fight was in when it was lost. Named test scenes reload themselves;
    /// every other stage reloads the main fight scene.
    /// </summary>
    public void ClickRetry(GameObject button)
    {
        if (UILoadingPage.Instance.win_LoadingPage.activeSelf)
            return;

        FMODAudioManager.Get().StopAllLoopSound();
        FMODAudioManager.Get().ReleaseAllLoopSound();

        if (HamsterdamUGUIManager.Get() != null)
        {
            HamsterdamUGUIManager.Get().DisableInputEffects();
            HamsterdamUGUIManager.Get().DisableTIASwipeEffect();
            HamsterdamUGUIManager.Get().DisableTIAInputEffects();
        }

        eStrategy strategy = GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId;
        if (strategy == eStrategy.RUNNER_BOSS_FIGHT)
        {
            if (button == btn_SuccessRetry)
            {
                RunnerBossFightStrategy.EnterState = typeof(RunnerBoss_Phase1);
            }
            else
            {
                RunnerBossFightStrategy.EnterState = PrototypePhase4Manager.Instance.StateMachine.GetCurrentState().GetType();
            }
        }

        if (PrototypePhase4Manager.Instance != null)
        {
            // Gameplay switches to the dummy strategy and state before the scene change.
            GameplayStrategy.Get().SwitchToDummy();
            PrototypePhase4Manager.Instance.StateMachine.SetState(typeof(DummyState));
        }

        if (Application.loadedLevelName == "CoreMechanicPhase4_testRunnerBoss")
        {
            this.GoToScene("CoreMechanicPhase4_testRunnerBoss");
            return;
        }

        if (Application.loadedLevelName == "CoreMechanicPhase4_testFighterBoss")
        {
            this.GoToScene("CoreMechanicPhase4_testFighterBoss");
            return;
        }

        if (Application.loadedLevelName == "CoreMechanicPhase4_MiniBoss_1")
        {
            this.GoToScene("CoreMechanicPhase4_MiniBoss_1");
            return;
        }

        if (Application.loadedLevelName == "CoreMechanicPhase4_MiniBoss_2")
        {
            this.GoToScene("CoreMechanicPhase4_MiniBoss_2");
            return;
        }

        if (Application.loadedLevelName == "CoreMechanicPhase4_MiniBoss_3")
        {
            this.GoToScene("CoreMechanicPhase4_MiniBoss_3");
            return;
        }

        if (Application.loadedLevelName == "CoreMechanicPhase4_testFighterBoss_3")
        {
            this.GoToScene("CoreMechanicPhase4_testFighterBoss_3");
            return;
        }

        if(Application.loadedLevelName == "CoreMechanicPhase4_testFighterBoss_3_RunnerPhase")
        {
            this.GoToScene("CoreMechanicPhase4_testFighterBoss_3_RunnerPhase");
            return;
        }

        // In the beat-up phase scene, a success retry starts the full boss scene again, while a
        // failure retry repeats only this phase.
        if (Application.loadedLevelName == "CoreMechanicPhase4_testFighterBoss_3_BeatupPhase")
        {
            if (button == btn_SuccessRetry)
            {
                this.GoToScene("CoreMechanicPhase4_testFighterBoss_3");
            }
            else
            {
                this.GoToScene("CoreMechanicPhase4_testFighterBoss_3_BeatupPhase");
            }

            return;
        }

        // The main fight normally starts with a countdown. Tutorial stages are reset to their "_1"
        // stage id and skip it, so "StageTut1-3" becomes "StageTut1-3_1".
        GlobalManager.Instance.DoingFighterCountDown = true;
        if(StageDataMgr.Instance.NowStageID.StartsWith("StageTut1-1"))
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

        this.GoToScene("CoreMechanicPhase4");
    }

    /// <summary>
    /// Exit from the failure page, ignored while loading. It resets the runner boss to its first
    /// phase so the next entry starts fresh, then goes to the world map on the testMap flow and to
    /// MenuScene otherwise.
    /// </summary>
    private void ClickBackToMap(GameObject button)
    {
        if (UILoadingPage.Instance.win_LoadingPage.activeSelf)
            return;

        FMODAudioManager.Get().StopAllLoopSound();
        FMODAudioManager.Get().ReleaseAllLoopSound();
        RunnerBossFightStrategy.EnterState = typeof(RunnerBoss_Phase1);

        if (PrototypePhase4Manager.Instance != null)
        {
            GameplayStrategy.Get().SwitchToDummy();
            PrototypePhase4Manager.Instance.StateMachine.SetState(typeof(DummyState));
        }


        UILoadingPage.Instance.Active();
        UILoadingPage.Instance.PlayYellowLoadingBGM();

        if (SceneMenuMgr.Instance.testMap)
        {
            this.GoToScene("CoreMechanicPhase4_3DWorldMap");
        }
        else
        {
            this.GoToScene("MenuScene");
        }
    }



    /// <summary>
    /// Opens an external web page in the system browser and then goes to the world map.
    /// </summary>
    private void ClickLetsKick(GameObject button)
    {
        Application.OpenURL("https://www.kickstarter.com/projects/example-studio/example-game/");

        this.GoToScene("CoreMechanicPhase4_3DWorldMap");
    }

    /// <summary>
    /// Opens a fixed web page in the system browser; the result screen stays as it is.
    /// </summary>
    private void ClickTwitter(GameObject button)
    {
        Application.OpenURL("https://twitter.com/ExampleGame");
    }

    /// <summary>
    /// Opens a fixed web page in the system browser; the result screen stays as it is.
    /// </summary>
    private void ClickFB(GameObject button)
    {
        Application.OpenURL("https://www.facebook.com/examplegame/");
    }

    /// <summary>
    /// Opens a fixed web page in the system browser; the result screen stays as it is.
    /// </summary>
    private void ClickIG(GameObject button)
    {
        Application.OpenURL("https://www.instagram.com/examplegame/");
    }

    /// <summary>
    /// Opens a fixed web page in the system browser; the result screen stays as it is.
    /// </summary>
    private void ClickWEB(GameObject button)
    {
        Application.OpenURL("http://www.game-site.example/");
    }


    void Update()
    {

    }
}
