/*
 * Shows the bonus-runner result window and handles its two exits. Active is called once the run
 * ends: it records challenge stars and seeds, and then fills and shows the window. OnEnable wires
 * the World Map and Retry buttons, and OnDisable clears them. Both click handlers stop looping
 * audio, lock the buttons, switch gameplay to the dummy state and load a scene behind the loading
 * page.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIBonusRunner : MonoBehaviour
{
    public static UIBonusRunner Instance;

    [SerializeField]
    private GameObject win_BonusRunnerResult;
    [SerializeField]
    private TextMeshProUGUI txt_stageListing;
    [SerializeField]
    private TextMeshProUGUI txt_Seeds;
    [SerializeField]
    private TextMeshProUGUI txt_SeedsCount;
    [SerializeField]
    private Button btn_WorldMap;
    [SerializeField]
    private TextMeshProUGUI txt_WorldMap;
    [SerializeField]
    private Button btn_Retry;
    [SerializeField]
    private TextMeshProUGUI txt_Retry;

    protected virtual void OnEnable()
    {
        // Listeners are added on every enable and all removed on disable, so re-enabling does not
        // stack duplicate handlers.
        btn_WorldMap.onClick.AddListener(delegate{
                ClickWorldMap();
            });
        btn_Retry.onClick.AddListener(delegate{
                ClickRetry();
            });
    }

    protected virtual void OnDisable()
    {
        btn_WorldMap.onClick.RemoveAllListeners();
        btn_Retry.onClick.RemoveAllListeners();
    }

    void Awake()
    {
        // Set in Awake so other objects can reach the window through Instance once the scene is
        // loaded.
        Instance = this;
    }

    void Start()
    {
        txt_WorldMap.text = StringDataMgr.Instance.GetString("Str_End_08");
        txt_Retry.text = StringDataMgr.Instance.GetString("Str_End_07");
    }

	/// <summary>
	/// Builds "region - label n" from a code like "1-3". The first character selects the region
	/// string, and the third gives 1 when it is '3' and 2 otherwise: "1-3" gives n = 1 and "2-1"
	/// gives n = 2. Any region digit other than 1–3 keeps "Canal". The stage string needs at least
	/// three characters.
	/// </summary>
	private string GetStageListing(){
//		1-3_Bonus
		string stageString = StageDataMgr.Instance.CurrentStageString.Replace("_Bonus", string.Empty);
		string s1 = "Canal";
		switch(stageString[0].ToString())
		{
		case "1":
			s1 = StringDataMgr.Instance.GetString("Str_StageInfo_01");
			break;
		case "2":
			s1 = StringDataMgr.Instance.GetString("Str_StageInfo_02");
			break;
		case "3":
			s1 = StringDataMgr.Instance.GetString("Str_StageInfo_03");
			break;
		}
		int s2 = stageString[2].ToString() == "3" ? 1 : 2;
		return s1 + " - " + StringDataMgr.Instance.GetString("Str_StageInfo_06") + " " + s2;
	}

    /// <summary>
    /// Opens the bonus-runner result: the stage name and the seeds collected on the run. The
    /// cleared stage is recorded as a cleared fight records it: its goals' stars and the progress
    /// on the game's stage flow, and the run's seeds join the player's seeds (kept in the save on
    /// the map flow).
    /// </summary>
    public void Active()
    {
        if (SceneMenuMgr.Instance.ProgressPrototype)
        {
            PrototypePhase4Manager.Instance.CheckChallengeRewardCitizens();
            StageDataMgr.Instance.CheckWorldProgression();
            if (SceneMenuMgr.Instance.testMap)
            {
                // The goals met now join those met before (as the fighter result keeps them), so
                // a replay gives no star twice.
                GameStage stage = StageDataMgr.Instance.CurrentPlayStage;
                string code = string.Empty;
                // Each goal digit becomes '1' if it was met before or is met now. Example: stored
                // "100" with results [false, true, false] gives "110".
                for (int i = 0; i < UIFighterResult.Instance.IsChallengeGet.Count; i++)
                    code += stage.StageGoalDigitCode[i] != '0' || UIFighterResult.Instance.IsChallengeGet[i] ? "1" : "0";
                stage.StageGoalDigitCode = code;
                // The save key is built from the stage's index in LstGameStage, e.g.
                // "GameStage4CLGCode".
                HamsterSave.SetString("GameStage" + StageDataMgr.Instance.LstGameStage.IndexOf(stage) + "CLGCode", code);
            }
        }
        StageDataMgr.Instance.CurrentCollectSeedsCount += UICollectedSeed.Get().CurrentCollected;
        // The seed total is written to the save and flushed only when testMap is on.
        if (SceneMenuMgr.Instance.testMap)
        {
            HamsterSave.SetInt("CurrentCollectSeedsCount", StageDataMgr.Instance.CurrentCollectSeedsCount);
            HamsterSave.Save(false);
        }
        txt_stageListing.text = GetStageListing();
        txt_SeedsCount.text = UICollectedSeed.Get().CurrentCollected.ToString();
        win_BonusRunnerResult.SetActive(true);
    }

    private void ClickWorldMap()
    {
        FMODAudioManager.Get().StopAllLoopSound();
        FMODAudioManager.Get().ReleaseAllLoopSound();

        // Both buttons are locked at once, so a second click cannot start another scene load.
        btn_WorldMap.interactable = false;
        btn_Retry.interactable = false;

        UILoadingPage.Instance.ActiveWithoutFadeIn();
        UILoadingPage.Instance.PlayYellowLoadingBGM();

        FMODAudioManager.Get().PlayOneShot(FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.GeneralExitButtonClickEvent);

        // The gameplay strategy and state machine are parked in the dummy state only when a
        // manager exists in the scene.
        if (PrototypePhase4Manager.Instance != null)
        {
            GameplayStrategy.Get().SwitchToDummy();
            PrototypePhase4Manager.Instance.StateMachine.SetState(typeof(DummyState));
        }

        Timer.DropAllRegisters();
        LoadSceneManager.Instance.LoadScene("CoreMechanicPhase4_3DWorldMap");
    }

    private void ClickRetry()
    {
        FMODAudioManager.Get().StopAllLoopSound();
        FMODAudioManager.Get().ReleaseAllLoopSound();

        btn_WorldMap.interactable = false;
        btn_Retry.interactable = false;

        if (PrototypePhase4Manager.Instance != null)
        {
            GameplayStrategy.Get().SwitchToDummy();
            PrototypePhase4Manager.Instance.StateMachine.SetState(typeof(DummyState));
        }

        UILoadingPage.Instance.ActiveWithoutFadeIn();
        UILoadingPage.Instance.PlayYellowLoadingBGM();
        // Retry reloads whichever scene is currently loaded.
        LoadSceneManager.Instance.LoadScene(Application.loadedLevelName);
    }

    void Update()
    {

    }
}
