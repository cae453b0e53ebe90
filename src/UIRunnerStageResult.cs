/*
 * Shows the runner stage result screen. Active ends the game through PrototypePhase4Manager, stops
 * the player idle timer, shows the root and fills the labels from RunnerExtendManager's
 * ResultRecord. The exit button disables itself, shows the loading page, plays a sound, switches
 * gameplay to the dummy state and loads one of three scenes chosen by SceneMenuMgr flags. The
 * static instance is set in Awake and cleared in OnDestroy.
 */
using Ellerel.Manager.CustomStructure;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class UIRunnerStageResult : MonoBehaviour
{
    private static UIRunnerStageResult Instance;
    [SerializeField]
    private RectTransform _root = null;
    [SerializeField]
    private Text _collectedSeedLabel = null;
    [SerializeField]
    private Text _lostSeedLabel = null;
    [SerializeField]
    private Text _missedSeedLabel = null;
    [SerializeField]
    private Text _crashedLabel = null;
    [SerializeField]
    private Text _thingsDestroyedLabel = null;
    [SerializeField]
    private Text _timeSpentLabel = null;
    [SerializeField]
    private Button _exitButton = null;

    private void Awake()
    {
        Instance = this;
        _exitButton.onClick.AddListener(ClickExitButton);
    }
    private void OnDestroy()
    {
        // Clearing Instance makes Get return null once this screen is destroyed.
        _exitButton.onClick.RemoveAllListeners();
        Instance = null;
    }
    public void Active()
    {
        PrototypePhase4Manager.Instance.IsGameEnd = true;
        PrototypePhase4Manager.Instance.CallGameEndEvent();
        PlayerCtrlPhase4.Instance.StopPlayerIdleTimer();
        _root.gameObject.SetActive(true);
        RunnerResultRecord record = RunnerExtendManager.Get().ResultRecord;
        _collectedSeedLabel.text = $"{record.SeedsCollected}";
        _lostSeedLabel.text= $"{record.SeedLost}";
        // Missed = passed − collected − lost, e.g. 20 passed, 12 collected, 3 lost gives 5.
        _missedSeedLabel.text= $"{record.SeedPassed - record.SeedsCollected - record.SeedLost}";
        _crashedLabel.text = $"{record.Crashed}";
        _thingsDestroyedLabel.text = $"{record.ThingsDestroyed}";

        // TimeSpent is whole seconds split by integer division, e.g. 125 gives "2m 5s".
        int min = RunnerExtendManager.Get().ResultRecord.TimeSpent / 60;
        int sec = RunnerExtendManager.Get().ResultRecord.TimeSpent % 60;
        _timeSpentLabel.text = $"{min}m {sec}s";
    }
    public void Deactivate()
    {
        _root.gameObject.SetActive(false);
    }
    private void ClickExitButton()
    {
        // Disabled at once so a second click cannot start another scene load.
        _exitButton.interactable = false;
        UILoadingPage.Instance.ActiveWithoutFadeIn();
        UILoadingPage.Instance.PlayYellowLoadingBGM();
        FMODAudioManager.Get().PlayOneShot(FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.GeneralExitButtonClickEvent);
        if (PrototypePhase4Manager.Instance != null)
        {
            GameplayStrategy.Get().SwitchToDummy();
            PrototypePhase4Manager.Instance.StateMachine.SetState(typeof(DummyState));
        }
        // testMap is checked first and ProgressPrototype only when it is false; timers are dropped
        // before the map and menu loads but not in the progress branch.
        if (SceneMenuMgr.Instance.testMap)
        {
            Timer.DropAllRegisters();
            LoadSceneManager.Instance.LoadScene("CoreMechanicPhase4_3DWorldMap");
        }
        else if (SceneMenuMgr.Instance.ProgressPrototype)
        {
            PrototypePhase4Manager.Instance.StateMachine.SetState(typeof(DummyState));
            LoadSceneManager.Instance.LoadScene("ProgressionPrototype");
        }
        else
        {
            Timer.DropAllRegisters();
            LoadSceneManager.Instance.LoadScene("MenuScene");
        }
    }
    public static UIRunnerStageResult Get()
    {
        return Instance;
    }
}
