/*
 * Drives the move-list window. It fills one labelled button per move from the string table.
 * Clicking an unlocked button shows that move's name and description and streams its clip into a
 * render texture. UIOpen shows the window and, with a controller connected, hooks the B button to
 * ClickClose. ClickClose plays the out animation and schedules UIClose one second later, which
 * resets the selection, hides the window and hands controller input back through
 * UIProgressMenu.EnableControllerEvent. ClickView, SetMoveInfo and UIClose share ViewIdx, and
 * Start must run before any clip plays because it creates the VideoPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

using UnityEngine.Video;
using System;

public class UIMoveList : MonoBehaviour
{

    /// <summary>
    /// Its "ToOut" bool drives the window's in and out animation; UIOpen clears it and ClickClose
    /// sets it.
    /// </summary>
    [SerializeField] Animator UIAnimator;

    /// <summary>
    /// UIProgressMenu.IsOtherUIOpen reads whether this is active in the hierarchy to block other
    /// menus while the move list is showing.
    /// </summary>
    [SerializeField] public GameObject win_MoveList;

    [SerializeField] GameObject btn_Close;

    [SerializeField] TextMeshProUGUI lab_Title;

    /// <summary>
    /// Buttons in move order: index i maps to move id MOVE(i+1), padded to two digits. txt_MoveName
    /// must be at least this long, since Start writes into it at the same indices.
    /// </summary>
    [SerializeField] GameObject[] btn_View;
    [SerializeField] TextMeshProUGUI[] txt_MoveName;
    [SerializeField] TextMeshProUGUI lab_TechniqueName;
    [SerializeField] TextMeshProUGUI lab_Description;


    [SerializeField] GameObject grp_ShowVideo;    
    [SerializeField] RenderTexture movieListRenderTexture;
    [SerializeField] RawImage videoRawImage;
    [SerializeField] Material nsVideoPlayerMaterial = null;
    /// <summary>
    /// Start replaces this with a player it adds to grp_ShowVideo, so any value set in the
    /// inspector is overwritten.
    /// </summary>
    [SerializeField] VideoPlayer _videoPlayer = null;

    [SerializeField] GameObject Controller_Button;
    [SerializeField] TextMeshProUGUI lab_Back;

    [SerializeField] public GameObject grp_TestVideo;
    [SerializeField] public GameObject btn_CloseVideo;


    private readonly string INITIAL_VIDEO_NAME = "Move01.mp4";
    /// <summary>
    /// Start overwrites this with the streaming-assets folder, and PlayStreamingClip builds every
    /// clip URL from it.
    /// </summary>
    [SerializeField] string PathURL = string.Empty;
    /// <summary>
    /// Index of the last clicked button, or -1 for none. ClickView uses it to ignore a repeat click
    /// on the same button, and UIClose resets it so the same move can load again after reopening.
    /// </summary>
    int ViewIdx = -1;
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other menus reach.
    /// </summary>
    public static UIMoveList Instance
    {
        get; private set;
    }


    void Awake()
    {

        Instance = this;

    }

    // Start is called before the first frame update
    void Start()
    {
        
        PathURL = Application.streamingAssetsPath;
        // The player renders into movieListRenderTexture and does not start on its own; PlayVideo
        // starts it once it is prepared.
        _videoPlayer = grp_ShowVideo.AddComponent<VideoPlayer>();
        _videoPlayer.playOnAwake = false;
        _videoPlayer.targetTexture = movieListRenderTexture;

        for (int i = 0; i < btn_View.Length; ++i)
        {
            // Rebinds each name label to the button's child at this path, replacing any label
            // assigned in the inspector.
            txt_MoveName[i] = btn_View[i].transform.Find("pic_btnTop/lab_Unlock").GetComponent<TextMeshProUGUI>();
            string idx = (i + 1).ToString();
            // Pads single digits: i = 2 gives "03" and move id "MOVE03", while i = 9 gives "10".
            idx = (idx.Length == 1) ? "0" + idx : idx;
            string move_id = "MOVE" + idx;
            txt_MoveName[i].text = StringDataMgr.Instance.GetString("Str_Name_" + move_id);

            // Buttons from index 7 on are marked locked. ClickView refuses the same indices, so
            // the two thresholds must change together.
            if(i >= 7)
            {
                btn_View[i].GetComponent<UIStateAnimator>().MarkAsLocked = true;
            }

        }

        if (GlobalManager.Instance.IsConnectXBoxController() == true)
        {
            Controller_Button.SetActive(true);
        }

        // Also fills the title and back label; its name loop repeats the one above.
        UpdateTextLanguage();
    }

    public void UpdateTextLanguage()
    {
        lab_Title.text = StringDataMgr.Instance.GetString("Str_MV_Title");
        if (GlobalManager.Instance.IsConnectXBoxController() == true)
        {
            // The back label is rewritten only while a controller is connected; otherwise it keeps
            // its previous text.
            lab_Back.text = "<sprite index=2> " + StringDataMgr.Instance.GetString("Str_Map_06");
        }
        for (int i = 0; i < btn_View.Length; ++i)
        {
            string idx = (i + 1).ToString();
            idx = (idx.Length == 1) ? "0" + idx : idx;
            string move_id = "MOVE" + idx;
            txt_MoveName[i].text = StringDataMgr.Instance.GetString("Str_Name_" + move_id);
        }
    }

    private void InitialVideoTextures(string path)
    {
    }

    void OnDestroy()
    {
        // GamepadController's event is static, so the handler is removed here in case the window
        // is destroyed while still subscribed.
        GamepadController.OnPressButtonB -= ClickClose;
    }

    protected virtual void OnEnable()
    {

        // Listeners are added on every enable and all removed in OnDisable, so they do not pile up
        // across enable cycles.
        btn_Close.GetComponent<Button>().onClick.AddListener(delegate () { ClickClose(btn_Close); });
        for (int i = 0; i < btn_View.Length; ++i)
        {
            // Each iteration captures a fresh local, so every button passes itself to ClickView
            // rather than the last one in the array.
            GameObject btn = btn_View[i];
            btn.GetComponent<Button>().onClick.AddListener(delegate () { ClickView(btn); });
        }
        btn_CloseVideo.GetComponent<Button>().onClick.AddListener(delegate () { ClickCloseVideo(btn_CloseVideo); });
    }

    protected virtual void OnDisable()
    {

        // RemoveAllListeners also drops any listener that other code put on these buttons.
        btn_Close.GetComponent<Button>().onClick.RemoveAllListeners();
        for (int i = 0; i < btn_View.Length; ++i)
        {
            GameObject btn = btn_View[i];
            btn.GetComponent<Button>().onClick.RemoveAllListeners();
        }
        btn_CloseVideo.GetComponent<Button>().onClick.RemoveAllListeners();
    }

    void OnMovieEvent(int FMVevent)
    {
    }

    void ActiveRawImage()
    {
        videoRawImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Opens the window with fresh labels; with a controller, B closes it again (ClickClose drops
    /// the handler).
    /// </summary>
    public void UIOpen()
    {
        UpdateTextLanguage();
        UIAnimator.SetBool("ToOut", false);
        win_MoveList.SetActive(true);

        if (GlobalManager.Instance.IsConnectXBoxController() == true)
        {
            GamepadController.OnPressButtonB += ClickClose;
            Controller_Button.SetActive(true);
        }
    }

    /// <summary>
    /// Parameterless form matching the gamepad event, so it can be subscribed as the B handler.
    /// </summary>
    public void ClickClose()
    {
        ClickClose(null);
    }

    void ClickClose(GameObject btn)
    {
        UIAnimator.SetBool("ToOut", true);
        // The window stays active for one more second while the out animation plays, then UIClose
        // hides it.
        this.SetDelayCall(1f, UIClose);

        if (GlobalManager.Instance.IsConnectXBoxController() == true)
        {
            // Stops listening for B so a second press does not start another close (UIOpen
            // subscribed it).
            GamepadController.OnPressButtonB -= ClickClose;
            Controller_Button.SetActive(false);
            WorldMapCtrl.Instance.NowSelectedStageButton.Select();
        }
    }
    void UIClose()
    {
        // Clearing the index means that after reopening, a click on the previously shown move
        // loads it again instead of being ignored.
        ViewIdx = -1;
        win_MoveList.SetActive(false);
        // Gives the gamepad buttons back to the progress menu, which unsubscribed them before
        // opening this window.
        UIProgressMenu.Instance.EnableControllerEvent();
        if (GlobalManager.Instance.IsConnectXBoxController() == true)
        {
            WorldMapCtrl.Instance.NowSelectedStageButton.Select();
        }

    }
    void SetMoveInfo(string moveID)
    {
        MoveData data = AchievementDataMgr.Instance.GetMoveData(moveID);
        lab_TechniqueName.text = StringDataMgr.Instance.GetString("Str_Paw_" + moveID);
        lab_Description.text = StringDataMgr.Instance.GetString("Str_Des_" + moveID);
        // For the first four moves (ViewIdx 0 to 3) with a controller connected, the key gains a
        // _Con suffix. For example, MOVE02 reads Str_Des_MOVE02_Con instead of Str_Des_MOVE02.
        // ViewIdx was already set by ClickView.
        if (ViewIdx < 4 && GlobalManager.Instance.IsConnectXBoxController() == true)
        {
            string strDesPCController = "Str_Des_" + moveID + "_Con";
            lab_Description.text = StringDataMgr.Instance.GetString(strDesPCController);
        }
        // Runs last so the spacing and font sizes match the text that was just set.
        SpecialCaseTextProcess(moveID);
    }
    void SpecialCaseTextProcess(string moveID)
    {
        if (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.TRADITIONAL_CHINESE ||
            StringDataMgr.Instance.CurrentLanguage == LANGUAGE.SIMPLIFIED_CHINESE ||
            StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE ||
            StringDataMgr.Instance.CurrentLanguage == LANGUAGE.KOREAN)
        {
            // The four listed languages get tighter line spacing. Every other language sets 0
            // explicitly, because the label keeps its last spacing across calls.
            lab_Description.lineSpacing = -25f;
        }
        else
        {
            lab_Description.lineSpacing = 0f;
        }

        if (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.TRADITIONAL_CHINESE ||
            StringDataMgr.Instance.CurrentLanguage == LANGUAGE.SIMPLIFIED_CHINESE)
        {
            if (moveID == "MOVE03")
            {
                lab_TechniqueName.fontSize = 22f;
                // Only MOVE03 in Chinese depends on SwitchHandheldMode: 19 when it is false, 22
                // when it is true.
                lab_Description.fontSize = (!SceneMenuMgr.Instance.SwitchHandheldMode) ? 19f : 22f;
            }
            else
            {
                lab_TechniqueName.fontSize = 22f;
                lab_Description.fontSize = 22f;
            }
        }
        else if (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE ||
            StringDataMgr.Instance.CurrentLanguage == LANGUAGE.KOREAN)
        {
            lab_TechniqueName.fontSize = 18f;
            lab_Description.fontSize = 16f;
        }
        else
        {
            lab_TechniqueName.fontSize = 22f;
            lab_Description.fontSize = 22f;
        }
    }
    #region 各技能詳細介紹
    void ClickView(GameObject btn)
    {
        // A click on the move already shown returns here, so its clip is not restarted.
        if (ViewIdx == Array.IndexOf(btn_View, btn))
        {
            return;
        }
        // The index is stored before the lock check, so a click on a locked button still changes
        // it. A later click on the earlier move then reloads that move.
        ViewIdx = Array.IndexOf(btn_View, btn);

        if (ViewIdx >= 7)
        {
            return;
        }


        for (int i = 0; i < btn_View.Length; ++i)
        {
            // Clears the held look on every button before marking the clicked one, so only one
            // looks pressed.
            btn_View[i].GetComponent<Button>().KeepPressed(false);
        }
        btn.GetComponent<Button>().KeepPressed(true);

        string idx = (ViewIdx + 1).ToString();
        idx = (idx.Length == 1) ? "0" + idx : idx;
        string move_id = "MOVE" + idx;
        SetMoveInfo(move_id);

        // The clip file name comes from the move's data, and looping is requested.
        PlayStreamingClip(AchievementDataMgr.Instance.GetMoveData(move_id).VideoName, true);
    }

    public void PlayStreamingClip(string videoFile, bool looping = true)
    {
        string fullpath = PathURL + "/MoveListVideo/" + videoFile;

        _videoPlayer.source = VideoSource.Url;
        // With a URL source the file is read from <streaming assets>/MoveListVideo/<VideoName>.
        _videoPlayer.url = PathURL + "/MoveListVideo/" + videoFile;

        _videoPlayer.isLooping = looping;

        // Stretch fills the whole render texture whatever the clip's aspect ratio.
        _videoPlayer.aspectRatio = VideoAspectRatio.Stretch;

        StartCoroutine(PlayVideo());

    }

    /// <summary>
    /// Polls once per frame until the clip is prepared, then plays it. The second loop only keeps
    /// the coroutine alive while the clip plays; with looping on, it runs as long as playback
    /// continues.
    /// </summary>
    IEnumerator PlayVideo()
    {
        // Prepare the VideoPlayer to load data.
        _videoPlayer.Prepare();

        while (_videoPlayer.isPrepared == false)
        {
            yield return null;
        }

        _videoPlayer.Play();

        while (_videoPlayer.isPlaying == true)
        {
            yield return null;
        }
    }

    void ClickCloseVideo(GameObject btn)
    {
        // Only hides the test video group; it does not stop _videoPlayer.
        grp_TestVideo.SetActive(false);
    }

    #endregion
    void Update()
    {
        
    }

    /// <summary>
    /// True when the event system's current selection is one of the move buttons.
    /// </summary>
    bool IsSelectViewBtn()
    {
        for(int i = 0; i < btn_View.Length; ++i)
        {
            if(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == btn_View[i])
            {
                return true;
            }
        }

        return false;
    }

    void LateUpdate()
    {
        
    }
}
