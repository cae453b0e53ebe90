/*
 * Shows a paged tutorial window built from a serialized tutorial description. Active opens it at
 * page 0, and SetInfo fills the title, content, page counter and first image of a page. The arrow
 * buttons step the page index through SetInfo. When a page has several images, the ImageSwitch
 * coroutine cycles them and is stopped by name on each page change and on disable. Continue either
 * just hides the window or shows the loading page and loads a scene after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISimplifiedTutorial : MonoBehaviour
{
    #region Event
    #endregion

    #region Parameter
    public static UISimplifiedTutorial Instance { get; private set; }
    [SerializeField] SimplifiedTutorialDescription SimplifiedTutorialData;
    [SerializeField] GameObject win_SimplifiedTutorial;
    [SerializeField] Text lab_Title;
    [SerializeField] Image pic_TutorialImage;
    [SerializeField] Text lab_Content;
    [SerializeField] GameObject btn_Left;
    [SerializeField] GameObject btn_Right;
    [SerializeField] Text lab_Page;
    [SerializeField] GameObject btn_Continue;


    private int PageCounts;
    private int CurrentPageIdx;
    private int CurrentImageIdx;
    string _SceneName;

    #endregion

    #region Property

    #endregion

    #region UnityAPI
    protected virtual void OnEnable()
    {
        btn_Left.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickLeft(btn_Left);
        });
        btn_Right.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickRight(btn_Right);
        });
        btn_Continue.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickContinue(btn_Continue);
        });

    }

    protected virtual void OnDisable()
    {
        btn_Left.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Right.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Continue.GetComponent<Button>().onClick.RemoveAllListeners();

        // The string overload of StopCoroutine only stops coroutines started by name, which is why
        // ImageSwitch is always started with its name.
        StopCoroutine("ImageSwitch");
    }
    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        // SetInfo's page label and arrow visibility depend on this count.
        PageCounts = SimplifiedTutorialData.usingTutorial.Length;
    }

    public void Active()
    {
        win_SimplifiedTutorial.SetActive(true);
        SetInfo(0);
    }

    void SetInfo(int idx)
    {
        StopCoroutine("ImageSwitch");
        CurrentPageIdx = idx;
        CurrentImageIdx = 0;
        lab_Title.text = SimplifiedTutorialData.GetTutorialData(idx).Title;
        lab_Content.text = SimplifiedTutorialData.GetTutorialData(idx).Content;
        // Shows a one-based page number, e.g. idx 2 of 5 pages gives "3/5".
        lab_Page.text = (idx+1).ToString() + "/" + PageCounts;
        pic_TutorialImage.sprite = SimplifiedTutorialData.GetTutorialData(idx).ImageList[CurrentImageIdx];
        bool showLeftButton = CurrentPageIdx == 0 ? false : true;
        btn_Left.SetActive(showLeftButton);
        // On the last page the right arrow gives way to Continue; a single-page tutorial hides
        // both arrows and shows Continue.
        bool showRightButton = CurrentPageIdx == PageCounts - 1 ? false : true;
        btn_Right.SetActive(showRightButton);
        btn_Continue.SetActive(!showRightButton);

        // Single-image pages keep the sprite set above and start no cycling.
        if (SimplifiedTutorialData.GetTutorialData(CurrentPageIdx).ImageList.Length > 1)
        {
            StopCoroutine("ImageSwitch");
            StartCoroutine("ImageSwitch");
        }
    }
    IEnumerator ImageSwitch()
    {
        yield return new WaitForSeconds(SimplifiedTutorialData.GetTutorialData(CurrentPageIdx).ImageSwitchFrequency);

        // Wraps back to the first image, e.g. with 3 images the order is 0, 1, 2, 0.
        CurrentImageIdx = CurrentImageIdx == SimplifiedTutorialData.GetTutorialData(CurrentPageIdx).ImageList.Length - 1 ? 0 : CurrentImageIdx + 1;
        pic_TutorialImage.sprite = SimplifiedTutorialData.GetTutorialData(CurrentPageIdx).ImageList[CurrentImageIdx];
        // Restarting itself makes the cycle loop, with one wait per image.
        StartCoroutine("ImageSwitch");
    }


    void ClickLeft(GameObject btn)
    {
        SetInfo(CurrentPageIdx - 1);
    }
    void ClickRight(GameObject btn)
    {
        SetInfo(CurrentPageIdx + 1);

    }
    void ClickContinue(GameObject btn)
    {
        // In this scene, Continue only closes the window and loads nothing.
        if (Application.loadedLevelName == "NewWorldProgression")
        {
            StopCoroutine("ImageSwitch");
            win_SimplifiedTutorial.SetActive(false);
            return;
        }

        if (SceneMenuMgr.Instance.DoTutorialBeforeDemoScene)
        {
            SceneMenuMgr.Instance.E3_DEMO = true;
            StageDataMgr.Instance.NowStageID = "StageDemo";
            LoadScene("CoreMechanicPhase4");
        }
        else
        {
            LoadScene("NewWorldProgression");
        }

    }
    public void LoadScene(string SceneName)
    {
        UILoadingPage.Instance.Active();
        // The delayed call takes no argument, so the target scene is kept here for DelayLoadLevel.
        _SceneName = SceneName;
        this.SetDelayCall(1, DelayLoadLevel);
    }

    private void DelayLoadLevel()
    {
        LoadSceneManager.Instance.LoadScene(_SceneName);
    }
    void Update()
    {
    }
    #endregion

    #region Interface
    #endregion


}
