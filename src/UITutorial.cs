/*
 * Drives the tutorial overlay: message dialogs with speaker portraits, hint bar, finger and tap
 * icons, and progress counters. Other code shows a dialog with BtnMsg or PauseBtnMsg. Confirming
 * it runs ClickBtnMsg, which calls CloseBtnMsg 0.1 s later. CloseBtnMsg reads the current stage ID
 * and the string ID of the text just shown, then either queues the next dialog or starts the next
 * gameplay step. So the tutorial advances through StageDataMgr.NowStageID and the lab_BtnMsg text.
 * The counter groups are found under UILifeMeter's hierarchy in OnEnable, so that object must
 * already exist when this one is enabled.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// UI教學模式
/// </summary>
public partial class UITutorial : MonoBehaviour
{
    /// <summary>
    /// Singleton handle set in Awake; if several instances wake, the last one assigned wins, and
    /// every static caller, including this class's own Instance.BtnMsg calls, goes through it.
    /// </summary>
    public static UITutorial Instance { get; private set; }

    /// <summary>
    /// Root window; TutorialMsg and BtnMsg activate it, and nothing in this class deactivates it.
    /// </summary>
    [SerializeField]
    public GameObject win_Tutorial;
    
    [SerializeField]
    public GameObject grp_TutorialRoot;

    [SerializeField]
    public GameObject btn_Click;
    
    [SerializeField]
    public Text lab_Msg;
    
    [SerializeField]
    public Text lab_Msg_back;
    
    [SerializeField]
    RectTransform pic_FingerTap;
    
    [SerializeField]
    public GameObject pic_circle;
    
    [SerializeField]
    public GameObject pic_Arrow_Up;
    
    [SerializeField]
    public GameObject pic_Arrow_Right;
    
    [SerializeField]
    public GameObject pic_Arrow_Left;
    
    [SerializeField]
    public GameObject pic_FingerDragIcon;
    
    [SerializeField]
    public GameObject pic_TapRepeatly;
    
    [SerializeField]
    public GameObject grp_Msg;
    
    [SerializeField]
    public GameObject btn_Msg;
    
    [SerializeField]
    TextMeshProUGUI lab_BtnMsg;
    
    [SerializeField]
    TextMeshProUGUI lab_BtnMsg_back;
    
    [SerializeField]
    GameObject pic_DialogFrom;
    
    [SerializeField]
    GameObject pic_Pimm;
    
    [SerializeField]
    GameObject pic_GrandPa;
    
    [SerializeField]
    GameObject pic_Enemy;
    
    [SerializeField]
    GameObject grp_HintBar;
    
    [SerializeField]
    GameObject txt_Hint;
    
    /// <summary>
    /// The four counter groups and their texts are serialized, but OnEnable overwrites them with
    /// objects found under UILifeMeter, so inspector values are replaced on every enable.
    /// </summary>
    [SerializeField]
    public GameObject grp_SwipeCounter;
    
    [SerializeField]
    Text txt_SwipeCount;
    
    [SerializeField]
    public GameObject grp_PerfectAttackCounter;

    [SerializeField]
    Text txt_PerfectAttackCount;
    
    [SerializeField]
    public GameObject grp_KOCounter;

    [SerializeField]
    Text txt_KOCount;
    
    /// <summary>
    /// Set in OnEnable to the same "Counter Objects/tapCounter" child as grp_PerfectAttackCounter,
    /// so combo and perfect-attack counts write to one text object.
    /// </summary>
    [SerializeField]
    public GameObject grp_ComboCounter;

    [SerializeField]
    Text txt_ComboCount;

    /// <summary>
    /// True between PauseBtnMsg and the confirming click; tells ClickBtnMsg that it must restore
    /// the tutorial time scale.
    /// </summary>
    bool IsPause;

    /// <summary>
    /// Runs before OnEnable and Start, so Instance is available once this object has woken.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }
    
    protected virtual void OnEnable()
    {
        // Listeners are added on every enable and cleared in OnDisable; without that pairing, each
        // re-enable would stack another Click/ClickBtnMsg call per press.
        btn_Click.GetComponent<Button>().onClick.AddListener(() => {
            Click(btn_Click);
        });
        btn_Msg.GetComponent<Button>().onClick.AddListener(() => {
            ClickBtnMsg(btn_Msg);
        });
        
        // Each counter group is looked up by a fixed child path, and its "keyflag/keyInt" Text
        // holds the count; Find returns null if a path is renamed, and the following GetComponent
        // call then throws.
        grp_SwipeCounter = UILifeMeter.Instance.gameObject.transform.Find("Counter Objects/swipeCounter").gameObject;
        txt_SwipeCount = grp_SwipeCounter.transform.Find("keyflag/keyInt").GetComponent<Text>();
        grp_PerfectAttackCounter = UILifeMeter.Instance.gameObject.transform.Find("Counter Objects/tapCounter").gameObject;
        txt_PerfectAttackCount = grp_PerfectAttackCounter.transform.Find("keyflag/keyInt").GetComponent<Text>();
        grp_KOCounter = UILifeMeter.Instance.gameObject.transform.Find("Counter Objects/KOCounter").gameObject;
        txt_KOCount = grp_KOCounter.transform.Find("keyflag/keyInt").GetComponent<Text>();
        grp_ComboCounter = UILifeMeter.Instance.gameObject.transform.Find("Counter Objects/tapCounter").gameObject;
        txt_ComboCount = grp_ComboCounter.transform.Find("keyflag/keyInt").GetComponent<Text>();
    }

    /// <summary>
    /// RemoveAllListeners also drops any listeners added to these buttons by other code, not only
    /// the two added in OnEnable.
    /// </summary>
    protected virtual void OnDisable()
    {
        btn_Click.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Msg.GetComponent<Button>().onClick.RemoveAllListeners();
    }
    
    /// <summary>
    /// Applies the language layout once at start; callers must call UpdateTextLanguage again after
    /// a language change or controller connection change.
    /// </summary>
    void Start()
    {
        UpdateTextLanguage();
    }

    /// <summary>
    /// Sets the continue-button caption and adjusts line spacing per language; the caption gets a
    /// sprite prefix only when a controller is connected.
    /// </summary>
    public void UpdateTextLanguage()
    {
        TextMeshProUGUI tx_BtnMsg_01 = btn_Msg.transform.Find("lab_Continue").GetComponent<TextMeshProUGUI>();
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            tx_BtnMsg_01.text = "<sprite=3> " + StringDataMgr.Instance.GetString("Str_TutMsg_01");
        }
        else
        {
            tx_BtnMsg_01.text = StringDataMgr.Instance.GetString("Str_TutMsg_01");
        }

        // CJK and Russian get negative spacing. Example: Japanese ends with both labels at -23,
        // Korean gives lab_BtnMsg -23 but leaves the hint at -15, and Chinese or Russian keep both
        // at -15.
        if (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.TRADITIONAL_CHINESE ||
        StringDataMgr.Instance.CurrentLanguage == LANGUAGE.SIMPLIFIED_CHINESE ||
            StringDataMgr.Instance.CurrentLanguage == LANGUAGE.RUSSIAN ||
            StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE ||
            StringDataMgr.Instance.CurrentLanguage == LANGUAGE.KOREAN)
        {
            lab_BtnMsg.lineSpacing = -15f;
            txt_Hint.GetComponent<TextMeshProUGUI>().lineSpacing = -15f;
            
            if(StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE)
            {
                txt_Hint.GetComponent<TextMeshProUGUI>().lineSpacing = -23f;
                lab_BtnMsg.lineSpacing = -23f;
            }
            if (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.KOREAN)
            {
                lab_BtnMsg.lineSpacing = -23f;
            }
        }
        else
        {
            // Every other language resets to 9 for the dialog text and 0 for the hint, undoing any
            // earlier negative values.
            lab_BtnMsg.lineSpacing = 9f;
            txt_Hint.GetComponent<TextMeshProUGUI>().lineSpacing = 0f;
        }
    }

    /// <summary>
    /// Hides by squashing X scale to 0 instead of deactivating, so the tutorial objects stay active
    /// and their scripts keep running while nothing is visible.
    /// </summary>
    public void EnableTutorialUI(bool open)
    {
        if(open)
        {
            grp_TutorialRoot.GetComponent<RectTransform>().transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            grp_TutorialRoot.GetComponent<RectTransform>().transform.localScale = new Vector3(0, 1, 1);
        }        
    }
    
    /// <summary>
    /// Writes the same text to both labels so they stay identical; CloseBtnMsg calls this with an
    /// empty string to clear them.
    /// </summary>
    public void TutorialMsg(string msg)
    {
        win_Tutorial.SetActive(true);
        lab_Msg.text = msg;
        lab_Msg_back.text = msg;
    }

    /// <summary>
    /// Shows the message dialog with its continue button; confirming it (ClickBtnMsg) closes it
    /// and CloseBtnMsg picks the next step from this text.
    /// </summary>
    public void BtnMsg(string msg)
    {
        // Turns on the window and the dialog group; Update keeps btn_Msg selected for as long as
        // grp_Msg stays active.
        win_Tutorial.SetActive(true);
        grp_Msg.SetActive(true);
        lab_BtnMsg.text = msg;
        lab_BtnMsg_back.text = msg;
    }

    /// <summary>
    /// Schedules the freeze 0.05 s later, so the dialog is shown while the game is still running;
    /// the confirm click is ignored until DoPause has fired.
    /// </summary>
    public void PauseBtnMsg(string msg)
    {
        this.SetDelayCall(0.05f, DoPause);

        BtnMsg(msg);

        // Marks that the next confirm must restore the tutorial time scale to 1.
        IsPause = true;
    }

    void DoPause()
    {
        // Skips the freeze if a DoPause call is still registered as pending.
        if (this.HasDelayCall(DoPause))
            return;

        Timer.SetTutorialTimeScale(0f);
    }

    /// <summary>
    /// Picks the speaker portrait, then shows the text as a pausing dialog.
    /// </summary>
    public void PauseBtnMsg(eDialogCharacter who, string msg)
    {
        // Once WorldProgression is above 0, the requested speaker is ignored and PIMM is always
        // shown.
        bool stage = StageDataMgr.Instance.WorldProgression > 0;

        if (stage)
            who = eDialogCharacter.PIMM;

        // All four portraits are cleared first, so only one can appear; a speaker other than PIMM
        // or GRANDPA leaves the dialog with no portrait, and pic_Enemy is never turned on by this
        // class.
        pic_DialogFrom.SetActive(false);
        pic_Pimm.SetActive(false);
        pic_GrandPa.SetActive(false);
        pic_Enemy.SetActive(false);

        if (who == eDialogCharacter.PIMM)
        {
            pic_DialogFrom.SetActive(true);
            pic_Pimm.SetActive(true);
        }

        if (who == eDialogCharacter.GRANDPA)
        {
            pic_DialogFrom.SetActive(true);
            pic_GrandPa.SetActive(true);
        }

        PauseBtnMsg(msg);
    }

    /// <summary>
    /// Same portrait selection as the pausing overload, but the game keeps running while the dialog
    /// is open.
    /// </summary>
    public void BtnMsg(eDialogCharacter who, string msg)
    {
        bool stage = StageDataMgr.Instance.WorldProgression > 0;

        if (stage)
            who = eDialogCharacter.PIMM;

        pic_DialogFrom.SetActive(false);
        pic_Pimm.SetActive(false);
        pic_GrandPa.SetActive(false);
        pic_Enemy.SetActive(false);

        if (who == eDialogCharacter.PIMM)
        {
            pic_DialogFrom.SetActive(true);
            pic_Pimm.SetActive(true);
        }

        if (who == eDialogCharacter.GRANDPA)
        {
            pic_DialogFrom.SetActive(true);
            pic_GrandPa.SetActive(true);
        }

        BtnMsg(msg);
    }

    /// <summary>
    /// 按下點擊後，關閉顯示
    /// </summary>
    public void ClickBtnMsg(GameObject btn)
    {
        // Ignores the press while a pause from PauseBtnMsg is still pending, so the time scale
        // cannot be restored before the freeze is applied and then left at 0.
        if (this.HasDelayCall(DoPause))
            return;

        if(IsPause)
        {
            Timer.SetTutorialTimeScale(1f);

            IsPause = false;
        }
        
        // In the COUNTER_AND_ATK tutorial state, the global Time.timeScale is also forced to 1, on
        // top of the tutorial time scale.
        if(NewTutorialMgr.Instance.CurrentState == eTutorialState.COUNTER_AND_ATK)
        {
            Time.timeScale = 1.0f;
        }

        // Invoke runs on scaled time, so CloseBtnMsg fires only once Time.timeScale is above 0.
        Invoke("CloseBtnMsg", 0.1f);
    }

    /// <summary>
    /// Tutorial state machine: the pair (NowStageID, string ID of the dialog just confirmed)
    /// selects the next action. Stages and IDs that are not listed do nothing.
    /// </summary>
    void CloseBtnMsg()
    {
        // Clears the plain message labels and hides the dialog before the next step runs, so a
        // step that opens another BtnMsg shows it fresh.
        UITutorial.Instance.TutorialMsg(string.Empty);
        grp_Msg.SetActive(false);

        string stage = StageDataMgr.Instance.NowStageID;
        // The text is read after grp_Msg was hidden, but the label still holds the last message;
        // GetStringID maps that displayed text back to its string ID, so the branch depends on the
        // text that was shown.
        string scrTutMsg = lab_BtnMsg.text;

        switch (stage)
        {
            #region Stage1-1_1
            // Intro chain: Str_Tut1-1_1 to _2 to _3 are chained dialogs from GRANDPA; _3 hands
            // over to the regular attack demo, which leads to _4 and _5.
            case "StageTut1-1_1":

                switch (StringDataMgr.Instance.GetStringID(scrTutMsg))
                {
                    case "Str_Tut1-1_1":
                        Instance.BtnMsg(eDialogCharacter.GRANDPA, StringDataMgr.Instance.GetString("Str_Tut1-1_2"));
                        break;

                    case "Str_Tut1-1_2":
                        Instance.BtnMsg(eDialogCharacter.GRANDPA, StringDataMgr.Instance.GetString("Str_Tut1-1_3"));
                        break;

                    case "Str_Tut1-1_3":
                        TutorialMgr.Instance.CallPimmRegularAtkDemo();
                        break;

                    // Starts the combo exercise: tap hand at (200,-130), hint text (controller
                    // variant when a pad is connected), chain reset, and counter shown as "0/10".
                    case "Str_Tut1-1_4":
                        UITutorialHand.Instance.CallTapping(new Vector2(200, -130));
                        string str_HintA = StringDataMgr.Instance.GetString("Str_TutHint_01");
                        if (GlobalManager.Instance.IsConnectXBoxController())
                            str_HintA = StringDataMgr.Instance.GetString("Str_TutHint_01_Con");
                        Instance.OpenHint(str_HintA);
                        
                        //Combo出現次數計算
                        ChainMgrPhase4.Instance.ResetChain();
                        // Subscribes each time this step is confirmed, so showing Str_Tut1-1_4
                        // twice registers ComboResetCheck twice.
                        PrototypePhase4Manager.ResetComboEvent += TutorialMgr.Instance.ComboResetCheck;
                        TutorialMgr.Instance.ComboCount = 0;
                        Instance.UpdateComboCount();

                        break;

                    // Switches to StageTut1-1_2 before spawning, so the next confirmed dialog is
                    // dispatched to that stage's block.
                    case "Str_Tut1-1_5":
                        StageDataMgr.Instance.NowStageID = "StageTut1-1_2";
                        // Idles and hides every current enemy, then empties the list, so the
                        // spawns below start from no enemies.
                        for (int i = 0; i < PrototypePhase4Manager.Instance.LstEnemySet.Count; i++)
                        {
                            PrototypePhase4Manager.Instance.LstEnemySet[i].ToIdle();
                            PrototypePhase4Manager.Instance.LstEnemySet[i].gameObject.SetActive(false);
                        }
                        PrototypePhase4Manager.Instance.LstEnemySet.Clear();

                        // Three IDs are queued and three spawn calls follow, one per B locator.
                        PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_OnlyAttack_Sml");
                        PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_OnlyAttack_Med");
                        PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_OnlyAttack_Lrg");
                        PrototypePhase4Manager.Instance.SpawnNextEnemyByID(eLocatorType.B_1);
                        PrototypePhase4Manager.Instance.SpawnNextEnemyByID(eLocatorType.B_2);
                        PrototypePhase4Manager.Instance.SpawnNextEnemyByID(eLocatorType.B_3);

                        Instance.grp_ComboCounter.SetActive(false);
                        // Raises the chain limit to 20 for the next stage.
                        ChainMgrPhase4.Instance.MaxChainCount = 20;

                        UILetterBox.Instance.Active();
                        // Hooks the wind-up event to the swipe-counter step, then triggers the
                        // first outer enemy attack.
                        TutorialMgr.EnemyWindUpBEvent += TutorialMgr.Instance.CallSwipeCounterB;
                        PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay();
                        break;
                }

           
                break;
            #endregion

            #region Stage1-1_2
            // Counter lesson: _6 starts the three-counter drill, and _7 moves on to the
            // multi-enemy stage.
            case "StageTut1-1_2":


                switch (StringDataMgr.Instance.GetStringID(scrTutMsg))
                {
                    case "Str_Tut1-1_6":
                        TutorialMgr.Instance.SuccessCounterCount = 0;
                        UITutorial.Instance.UpdateSwipeCount();
                        PrototypePhase4Manager.Instance.CurrentEnemyInA.ToIdle();
                        // The next attack waits 3 s, which gives time to read the hint shown right
                        // after.
                        this.SetDelayCall(3f, PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay);
                        string str_HintB = StringDataMgr.Instance.GetString("Str_TutHint_02");
                        if (GlobalManager.Instance.IsConnectXBoxController())
                            str_HintB = StringDataMgr.Instance.GetString("Str_TutHint_02_Con");
                        Instance.OpenHint(str_HintB);
                        break;

                    // The same reset pattern as Str_Tut1-1_5: change the stage ID, then clear
                    // enemies.
                    case "Str_Tut1-1_7":
                        StageDataMgr.Instance.NowStageID = "StageTut1-1_3";

                        for (int i = 0; i < PrototypePhase4Manager.Instance.LstEnemySet.Count; i++)
                        {
                            PrototypePhase4Manager.Instance.LstEnemySet[i].ToIdle();
                            PrototypePhase4Manager.Instance.LstEnemySet[i].gameObject.SetActive(false);
                        }
                        PrototypePhase4Manager.Instance.LstEnemySet.Clear();
                        
                        // Six IDs are queued, two of each size, but only three are spawned here.
                        PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_OnlyMulti_Sml");
                        PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_OnlyMulti_Med");
                        PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_OnlyMulti_Lrg");
                        PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_OnlyMulti_Sml");
                        PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_OnlyMulti_Med");
                        PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_OnlyMulti_Lrg");
                        PrototypePhase4Manager.Instance.SpawnNextEnemyByID(eLocatorType.B_1);
                        PrototypePhase4Manager.Instance.SpawnNextEnemyByID(eLocatorType.B_2);
                        PrototypePhase4Manager.Instance.SpawnNextEnemyByID(eLocatorType.B_3);
                        
                        // Spawns the crowd and disables UI input, then starts the multi-attack
                        // demo 1 s later.
                        CrowdEnemyManager.Get().SpawnEnemiesAll();
                        HamsterdamUGUIManager.Get().DiableUIInput();

                        UILetterBox.Instance.Active();
                        this.SetDelayCall(1.0f, TutorialMgr.Instance.MultiAttackDemo);
                        break;
                }

                break;
            #endregion

            #region Stage1-1_3
            // Two independent checks: _7.2 starts the multi-counter drill ("0/3"), and _8 starts
            // the combined attack-and-counter demo.
            case "StageTut1-1_3":

                string scrTutMsgStr = StringDataMgr.Instance.GetStringID(scrTutMsg);
                if (scrTutMsgStr == "Str_Tut1-1_7.2")
                {
                    TutorialMgr.Instance.SuccessMultiCounterCount = 0;
                    Instance.UpdateMultiSwipeCount();
                    PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay();
                }

                if(scrTutMsgStr == "Str_Tut1-1_8")
                {
                    TutorialMgr.Instance.AttackAndCountetrDemo();
                }

                break;
            #endregion

            #region Stage1-1_4
            case "StageTut1-1_4":

                switch (StringDataMgr.Instance.GetStringID(scrTutMsg))
                {
                    // End of the first tutorial: rewards, dummy strategy, world progression check,
                    // and the stage-clear screen, in that order.
                    case "Str_Tut1-1_10":
                        PrototypePhase4Manager.Instance.CheckChallengeRewardCitizens();
                        GameplayStrategy.Get().SwitchToDummy();
                        StageDataMgr.Instance.CheckWorldProgression();

                        // 完成第一幕 Phase4 測試關
                        UIFighterResult.Instance.StageClearUIOpen();

                        break;
                }

                break;
            #endregion

            #region Stage1-3_1
            // Perfect-attack lesson: _1 starts the demo, _2 starts the drill, _3 shows _4 from
            // PIMM, and _4 moves on to StageTut1-3_2.
            case "StageTut1-3_1":

                // In this scene, no dialog in this stage advances the tutorial.
                if (SceneManager.GetActiveScene().name == "CoreMechanicPhase4_testRunnerStage")
                    return;

                string scrTutMsgStr2 = StringDataMgr.Instance.GetStringID(scrTutMsg);
                if (scrTutMsgStr2 == "Str_Tut1-3_1")
                {
                    TutorialMgr.Instance.CallPimmRegularAtkDemo();
                }
                else if (scrTutMsgStr2 == "Str_Tut1-3_2")
                {
                    // Subscribes the counter, resets it, and shows "0/5" through the shared tap
                    // counter text.
                    TutorialMgr.CheckPimmPerfectAttackEvent += TutorialMgr.Instance.PerfectAttackCounter;
                    TutorialMgr.Instance.PerfectAttackCount = 0;
                    Instance.UpdatePerfectAttackCount();
                    UITutorialHand.Instance.CallTapping(new Vector2(200, -130));
                    string str_HintC = StringDataMgr.Instance.GetString("Str_TutHint_03");
                    if (GlobalManager.Instance.IsConnectXBoxController())
                        str_HintC = StringDataMgr.Instance.GetString("Str_TutHint_03_Con");
                    Instance.OpenHint(str_HintC);
                }
                else if (scrTutMsgStr2 == "Str_Tut1-3_3")
                {
                    Instance.BtnMsg(eDialogCharacter.PIMM, StringDataMgr.Instance.GetString("Str_Tut1-3_4"));
                }
                else if (scrTutMsgStr2 == "Str_Tut1-3_4")
                {
                    // Switches the stage before the demo, so dialogs raised by it are dispatched
                    // to StageTut1-3_2.
                    StageDataMgr.Instance.NowStageID = "StageTut1-3_2";
                    ChainMgrPhase4.Instance.ClearResourceCount();
                    UIKOResource.Instance.grp_KOIcon.SetActive(true);
                    TutorialMgr.Instance.CallPimmRegularAtkDemo();
                }

                break;
            #endregion

            #region Stage1-3_2
            case "StageTut1-3_2":

                string scrTutMsgStr3 = StringDataMgr.Instance.GetStringID(scrTutMsg);
                // _5 triggers the next attack, and _6 runs the same stage-clear sequence as
                // Str_Tut1-1_10.
                if (scrTutMsgStr3 == "Str_Tut1-3_5")
                {
                    PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay();
                }
                else if (scrTutMsgStr3 == "Str_Tut1-3_6")
                {
                    PrototypePhase4Manager.Instance.CheckChallengeRewardCitizens();
                    GameplayStrategy.Get().SwitchToDummy();
                    StageDataMgr.Instance.CheckWorldProgression();

                    // 完成第一幕 Phase4 測試關
                    UIFighterResult.Instance.StageClearUIOpen();
                }

                break;
            #endregion

            #region Stage2-1_1
            // Charge-attack lesson. _2 unlocks input and charging, then shows _3 as a pausing
            // dialog. _3 runs the demo, _4 sets up the drill, and _5 ends it.
            case "StageTut2-1_1":

                string scrTutMsgStr4 = StringDataMgr.Instance.GetStringID(scrTutMsg);

                if (scrTutMsgStr4 == "Str_Tut2-1_2")
                {
                    TutorialMgr.Instance.LockInput = false;
                    TutorialMgr.Instance.LockPimmCharging = false;

                    Instance.PauseBtnMsg(eDialogCharacter.PIMM, StringDataMgr.Instance.GetString("Str_Tut2-1_3"));
                }
                else if (scrTutMsgStr4 == "Str_Tut2-1_3")
                {
                    TutorialMgr.Instance.CallPimmChargeAtkDemo();
                }
                else if (scrTutMsgStr4 == "Str_Tut2-1_4")
                {
                    // Three IDs are queued, but enemies are spawned only at B_1 and B_3; the B_2
                    // slot is filled by the enemy currently at A.
                    PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_2-1_BlockSml");
                    PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_2-1_BlockMed");
                    PrototypePhase4Manager.Instance.LstEnemyID.Add("Tut_2-1_BlockMed");
                    PrototypePhase4Manager.Instance.SpawnNextEnemyByID(eLocatorType.B_1);
                    PrototypePhase4Manager.Instance.SpawnNextEnemyByID(eLocatorType.B_3);
                    CrowdEnemyManager.Get().SpawnEnemiesAll();

                    EnemyCtrlPhase4 tempA = PrototypePhase4Manager.Instance.CurrentEnemyInA;

                    // The enemy at A gets B_2 as its origin, is stored in arrEnemy[1], and then
                    // returns to B, so index 1 refers to it.
                    PrototypePhase4Manager.Instance.CurrentEnemyInA.OriginTransform = LocatorManager.Get().GetLocator(eLocatorType.B_2);
                    PrototypePhase4Manager.Instance.arrEnemy[1] = PrototypePhase4Manager.Instance.CurrentEnemyInA;
                    PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();

                    // After 0.5 s, the enemy at index 1, the one just moved, attacks.
                    this.SetDelayCall(0.5f, () =>
                    {
                        TutorialMgr.Instance.SpecificOuterEnemyAttack(1);
                    });

                    // Each time _4 is confirmed, one more ChargeAttackCounter handler is added.
                    TutorialMgr.PimmChargeAttackEvent += TutorialMgr.Instance.ChargeAttackCounter;
                }
                else if (scrTutMsgStr4 == "Str_Tut2-1_5")
                {
                    // Releases the forced attacker (-1) and the attack lock, so normal attack
                    // order resumes.
                    PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
                    TutorialMgr.Instance.SpecificNextEnemyAttackIdx = -1;
                    TutorialMgr.Instance.LockNextEnemyAttack = false;

                    PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay();

                    // The stage ID changes after the attack call, and the KO icon is shown for the
                    // next stage.
                    StageDataMgr.Instance.NowStageID = "StageTut2-1_2";
                    UIKOResource.Instance.grp_KOIcon.SetActive(true);
                }

                break;
            #endregion

            #region 穿插關卡說明教學
            // In this stage, every confirmed dialog opens the mini-boss hint, whatever its text.
            case "StageMiniB001":
                UITutorialOtherStage.Instance.OpenMiniBoss1TutorialHint();
                break;
            #endregion
        }
    }

    /// <summary>
    /// Starts the next outer attack right away, but hides btn_Click only 0.1 s later on scaled
    /// time.
    /// </summary>
    private void Click(GameObject btn)
    {
        Invoke("CloseBtn", 0.1f);
        PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay();
    }

    private void CloseBtn()
    {
        btn_Click.SetActive(false);
    }

    /// <summary>
    /// Coordinates are local to the icon's parent; z is always 0.
    /// </summary>
    public void OpenFingerTap(float x,float y)
    {
        pic_FingerTap.transform.localPosition = new Vector3(x, y, 0);
        pic_FingerTap.gameObject.SetActive(true);
    }

    public void CloseFingerTap() {
        pic_FingerTap.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same placement rule as OpenFingerTap.
    /// </summary>
    public void OpenTapRepeatly(float x, float y)
    {
        pic_TapRepeatly.transform.localPosition = new Vector3(x, y, 0);
        pic_TapRepeatly.gameObject.SetActive(true);
    }
    public void CloseTapRepeatly()
    {
        pic_TapRepeatly.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing while the success or fail result screen is showing, so a hint cannot appear
    /// over a result.
    /// </summary>
    public void OpenHint(string hintString)
    {
        if (UIFighterResult.Instance.grp_SuccessUIObj.activeSelf)
            return;

        if (UIFighterResult.Instance.grp_FailUIObj.activeSelf)
            return;

        txt_Hint.GetComponent<TextMeshProUGUI>().text = hintString;
        grp_HintBar.SetActive(true);
        txt_Hint.SetActive(true);

        // Extra spacing applies only in StageTut1-3_1 for Chinese or Japanese, and Japanese also
        // gets font size 20. Nothing in this class resets these values, so later hints keep them.
        if (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.TRADITIONAL_CHINESE ||
            StringDataMgr.Instance.CurrentLanguage == LANGUAGE.SIMPLIFIED_CHINESE ||
            StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE)
        {
            if (StageDataMgr.Instance.NowStageID == "StageTut1-3_1")
            {
                txt_Hint.GetComponent<TextMeshProUGUI>().characterSpacing = 1.5f;
                if (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE)
                    txt_Hint.GetComponent<TextMeshProUGUI>().fontSize = 20f;
            }
        }
    }

    /// <summary>
    /// Hides only the bar; txt_Hint stays active, and OpenHint turns it on again.
    /// </summary>
    public void CloseHint()
    {
        grp_HintBar.SetActive(false);
    }

    /// <summary>
    /// Each Update*Count method shows its group and writes "count/target". Example:
    /// SuccessCounterCount 2 gives "2/3".
    /// </summary>
    public void UpdateSwipeCount()
    {
        grp_SwipeCounter.SetActive(true);
        txt_SwipeCount.text = TutorialMgr.Instance.SuccessCounterCount.ToString() + "/3";
    }

    public void UpdateMultiSwipeCount()
    {
        grp_SwipeCounter.SetActive(true);
        txt_SwipeCount.text = TutorialMgr.Instance.SuccessMultiCounterCount.ToString() + "/3";
    }

    /// <summary>
    /// Uses the swipe counter text with a target of 6.
    /// </summary>
    public void UpdateTogetherTestCount()
    {
        grp_SwipeCounter.SetActive(true);
        txt_SwipeCount.text = TutorialMgr.Instance.SuccessTogetherCounterCount.ToString() + "/6";
    }

    public void UpdatePerfectAttackCount()
    {
        grp_PerfectAttackCounter.SetActive(true);
        txt_PerfectAttackCount.text = TutorialMgr.Instance.PerfectAttackCount.ToString() + "/5";
    }

    public void UpdateKOCount()
    {
        grp_KOCounter.SetActive(true);
        txt_KOCount.text = TutorialMgr.Instance.TutorialKODeadCount.ToString() + "/3";
    }

    /// <summary>
    /// Writes to the same text as the perfect-attack counter (see grp_ComboCounter).
    /// </summary>
    public void UpdateComboCount()
    {
        grp_ComboCounter.SetActive(true);
        txt_ComboCount.text = TutorialMgr.Instance.ComboCount.ToString() + "/10";
    }

    /// <summary>
    /// The charge variants share the perfect-attack text and differ only in target: 5, 1 (SML), 2
    /// (MED) or 3 (LRG). Example: ChargeAtkCount 1 with MED gives "1/2".
    /// </summary>
    public void UpdateChargeAttackCount()
    {
        grp_PerfectAttackCounter.SetActive(true);
        txt_PerfectAttackCount.text = TutorialMgr.Instance.ChargeAtkCount.ToString() + "/5";
    }

    public void UpdateChargeAttackCount_SML()
    {
        grp_PerfectAttackCounter.SetActive(true);
        txt_PerfectAttackCount.text = TutorialMgr.Instance.ChargeAtkCount.ToString() + "/1";
    }

    public void UpdateChargeAttackCount_MED()
    {
        grp_PerfectAttackCounter.SetActive(true);
        txt_PerfectAttackCount.text = TutorialMgr.Instance.ChargeAtkCount.ToString() + "/2";
    }

    public void UpdateChargeAttackCount_LRG()
    {
        grp_PerfectAttackCounter.SetActive(true);
        txt_PerfectAttackCount.text = TutorialMgr.Instance.ChargeAtkCount.ToString() + "/3";
    }

    /// <summary>
    /// While the dialog is open, every frame forces selection back to btn_Msg, so a controller
    /// submit always hits the confirm button. Clearing the selection first makes Select apply even
    /// when another object holds it.
    /// </summary>
    void Update()
    {
        if (Instance.grp_Msg.activeSelf && EventSystem.current.currentSelectedGameObject != btn_Msg)
        {
            EventSystem.current.SetSelectedGameObject(null);
            btn_Msg.GetComponent<Button>().Select();
        }
    }
}
