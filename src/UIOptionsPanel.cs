/*
 * Drives the in-game options strip: pause, home, restart and the option button. Awake stores the
 * instance and wires the buttons. Start shifts the layout for some aspect ratios and hides restart
 * on certain stages. OnDestroy resets the pause time scale and removes the listeners.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIOptionsPanel : MonoBehaviour
{
    public static UIOptionsPanel Instance { get; private set; }

    [SerializeField] private Button _pauseButton;
    [SerializeField] private RectTransform _optionsRoot;
    [SerializeField] private Button _homeButton;
    [SerializeField] private Button _optionButton;
    [SerializeField] private Button _restartButton;
    
    private Vector2 _optionsRootOriginalPosition;
    private bool _pauseToggled = false;
    private Tween _tween;

    [SerializeField]
    private GameObject _demoPauseMenu;

    void Awake()
    {
        Instance = this;

        _tween = HamsterdamExtensions.CreateDummyTween();
        _optionsRootOriginalPosition = _optionsRoot.anchoredPosition;
        _optionButton.onClick.AddListener(() => { });
        _pauseButton.onClick.AddListener(() => { PauseButtonClickHandler(); });
        // Home parks gameplay in the dummy state and drops all timers before loading. E3_DEMO
        // builds return to MenuScene, and all other builds return to the world map.
        _homeButton.onClick.AddListener(() =>
        {
            GameplayStrategy.Get().SwitchToDummy();
            Timer.DropAllRegisters();
            if (SceneMenuMgr.Instance.E3_DEMO)
                LoadSceneManager.Instance.LoadScene("MenuScene");
            else
                LoadSceneManager.Instance.LoadScene("CoreMechanicPhase4_3DWorldMap");
        });
        _restartButton.onClick.AddListener(() =>
        {
			// Restart sets the fighter countdown flag before reloading the active scene.
			GlobalManager.Instance.DoingFighterCountDown = true;
			GameplayStrategy.Get().SwitchToDummy();
            LoadSceneManager.Instance.LoadScene(SceneManager.GetActiveScene().name);
        });
    }

    void Start()
    {
        CheckUILayout();
        // Restart is hidden on stages 1-1, 1-3 and 2-1.
        if (StageDataMgr.Instance.CurrentStageString == "1-1" || StageDataMgr.Instance.CurrentStageString == "1-3" || StageDataMgr.Instance.CurrentStageString == "2-1")
            _restartButton.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // Time scale is set back to 1 so a pause active when the panel is destroyed does not carry
        // into the next scene.
        Timer.SetPauseTimeScale(1);

        _pauseButton.onClick.RemoveAllListeners();
        _homeButton.onClick.RemoveAllListeners();
        _optionButton.onClick.RemoveAllListeners();
        _restartButton.onClick.RemoveAllListeners();
    }

    private void PauseButtonClickHandler()
    {
        UIPauseMenu.Instance.OpenPauseMenu();
    }

    /// <summary>
    /// Runs only when partial UI repositioning is enabled. It moves the options root's parent up by
    /// 125 on 4:3 and by 25 on 16:10, e.g. y = -50 becomes 75 on 4:3. Other resolutions are left
    /// unchanged.
    /// </summary>
    void CheckUILayout()
    {
        if ( !HamsterdamParameter.Instance.UsingParam.EnablePartialUIPositionChange )
            return;

        switch( UIResolutionMgr.Instance.NowResolution)
        {
            case eResolutionType.eRESOLUTION_4X3:
                GameObject tr = _optionsRoot.transform.parent.gameObject;
                RectTransform rtTR = tr.gameObject.transform as RectTransform;
                Vector3 tempTROriginalPosition = rtTR.anchoredPosition;
                rtTR.anchoredPosition = new Vector2(tempTROriginalPosition.x, tempTROriginalPosition.y + 125.0f);

                break;
            case eResolutionType.eRESOLUTION_16X10:

                GameObject tr2 = _optionsRoot.transform.parent.gameObject;
                RectTransform rtTR2 = tr2.gameObject.transform as RectTransform;
                Vector3 tempTROriginalPosition2 = rtTR2.anchoredPosition;
                rtTR2.anchoredPosition = new Vector2(tempTROriginalPosition2.x, tempTROriginalPosition2.y + 25.0f);
                break;
        }
    }

    public void SetActivePanel(bool open)
    {
        // Hides or shows the whole panel object, buttons included.
        this.gameObject.SetActive(open);
    }
}
