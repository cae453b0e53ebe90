/*
 * Runs the main menu screen. Awake registers the singleton, hides the menu window and the quit
 * button, shows the background and writes the version label. Start then does one of two things: it
 * opens the language picker and stores a flag, or it shows the controller tip and hides it after
 * four seconds. After that it shows quit and fills every label from the string table. The Play
 * listener added in OnEnable sets the scene-manager and stage flags, shows the loading page and,
 * one second later, loads the world map scene held in _SceneName.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public partial class UIMenu_Stable : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is null until a menu instance has awakened.
    /// </summary>
    public static UIMenu_Stable Instance { get; private set; }

    [SerializeField]
    public GameObject win_MainMenu;
    [SerializeField]
    private GameObject pic_BG;
    [SerializeField]
    private Text lab_verLabel;

    //Menu Button
    [SerializeField] public GameObject btn_Play;
    [SerializeField] private GameObject btn_Quit;

    //Multi Language
    [SerializeField] private TextMeshProUGUI lab_Play;
    [SerializeField] private TextMeshProUGUI lab_Quit;

    //Tool Tip Recommend
    [SerializeField] public GameObject ControllerRecommend;
    [SerializeField] private TextMeshProUGUI lab_ControllerRecommended;
    [SerializeField] public GameObject JoyconRecommend;
    [SerializeField] private TextMeshProUGUI lab_JoyconRecommend;
    [SerializeField] public Button btn_JoyconContinue;
    [SerializeField] private TextMeshProUGUI lab_JoyconContinue;

    /// <summary>
    /// Carries the scene name from LoadScene to the delayed DelayLoadLevel call a second later.
    /// </summary>
    string _SceneName;

    //Button Click Event
    protected virtual void OnEnable()
    {
        // Listeners are added on every enable. OnDisable removes them all, so disabling and
        // re-enabling does not stack duplicate Play or Quit handlers.
        btn_Play.GetComponent<Button>().onClick.AddListener(() => { ClickPlay(btn_Play); });
        btn_Quit.GetComponent<Button>().onClick.AddListener(() => { ClickQuitGame(btn_Quit); });
    }

    protected virtual void OnDisable()
    {
        btn_Play.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Quit.GetComponent<Button>().onClick.RemoveAllListeners();
        // RemoveAllListeners drops only listeners added from code, not persistent ones set in the
        // Inspector. The Joycon button has none added here, but any runtime listeners on it are
        // cleared as well.
        btn_JoyconContinue.onClick.RemoveAllListeners();
    }

    private void Awake()
    {
        Instance = this;

        win_MainMenu.SetActive(false);
        pic_BG.SetActive(true);

        // Quit stays hidden until Start has finished the language setup.
        btn_Quit.SetActive(false);

        // The version label is optional; without it only the text assignment is skipped.
        if (lab_verLabel != null)
        {
            lab_verLabel.text = "Ver: " + HamsterdamDefine.GetVersionString();
        }
    }

    private void Start()
    {

        //-----Multi Language Setting-----//

        if (HamsterSave.GetInt("FirstLanguageSelect") == 0)
        {
            // A stored 0 means the picker has not been shown yet. The flag is set to 1 right after
            // opening it, so every later launch takes the tip branch instead.
            UILanguageSetting.Instance.UIOpen();
            HamsterSave.SetInt("FirstLanguageSelect", 1);
        }
        else
        {
            ControllerRecommend.SetActive(true);
            // CloseRecommend hides both the controller and the Joycon tips, even though only the
            // controller tip was shown here.
            this.SetDelayCall(4f, CloseRecommend) ;
        }
        //--------------------------------//

        btn_Quit.SetActive(true);

        // Fills every label with the current language. It is public, so it can be called again
        // after the language changes.
        UpdateTextLanguage();
    }

    /// <summary>
    /// 開始遊戲
    /// </summary>
    /// <param name="btn"></param>
    private void ClickPlay(GameObject btn)
    {
        // Once the loading page is up, further Play clicks do nothing, so the scene load cannot
        // start twice.
        if (UILoadingPage.Instance.win_LoadingPage.activeSelf == true)
        {
            return;
        }

        Timer.DropAllRegisters();

        SceneMenuMgr.Instance.ProgressPrototype = true;
        StageDataMgr.Instance.RunnerBossStage = false;

        SceneMenuMgr.Instance.testMap = true;
        SceneMenuMgr.Instance.testNewRunner = true;
        SceneMenuMgr.Instance.EnterMapFromMainMenu = true;

        // Play always starts the run at the fixed stage id "Stage000".
        StageDataMgr.Instance.NowStageID = "Stage000";

        LoadScene("CoreMechanicPhase4_3DWorldMap");
    }

    /// <summary>
    /// 離開遊戲
    /// </summary>
    /// <param name="btn"></param>
    private void ClickQuitGame(GameObject btn)
    {
        Application.Quit();
    }

    /// <summary>
    /// UI page to LoadScene
    /// </summary>
    /// <param name="SceneName"></param>
    private void LoadScene(string SceneName)
    {
        // Showing the loading page first is what arms the activeSelf guard in ClickPlay.
        UILoadingPage.Instance.Active();
        _SceneName = SceneName;

        // The one-second delay leaves the loading page on screen before LoadSceneManager takes
        // over.
        this.SetDelayCall(1f, DelayLoadLevel);
    }

    /// <summary>
    /// Reads _SceneName at call time, so it loads whatever the last LoadScene stored.
    /// </summary>
    private void DelayLoadLevel()
    {
        //Loading Scene
        LoadSceneManager.Instance.LoadScene(_SceneName);
    }

    /// <summary>
    /// Hides the controller tips shown at start.
    /// </summary>
    public void CloseRecommend()
    {
        // Both tips are hidden even if only one was active.
        ControllerRecommend.SetActive(false);
        JoyconRecommend.SetActive(false);
    }

    public void UpdateTextLanguage()
    {
        lab_Play.text = StringDataMgr.Instance.GetString("Str_Map_01");
        lab_Quit.text = StringDataMgr.Instance.GetString("Str_Pause_02");
        lab_ControllerRecommended.text = StringDataMgr.Instance.GetString("Str_Intro_01");
        lab_JoyconRecommend.text = StringDataMgr.Instance.GetString("Str_Intro_02");
        lab_JoyconContinue.text = "<sprite=3\t> " + StringDataMgr.Instance.GetString("Str_TutMsg_01");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
