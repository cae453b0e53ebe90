/*
 * Shows the coin and star counts from StageDataMgr and runs one shared message window in several
 * layouts: message only with a close button, OK only, or OK and NO with custom labels, font size
 * and button width. The OK and NO callbacks wait in ClickOkEvent and ClickNoEvent until a button
 * press consumes them. At startup it also sorts the screen aspect ratio into NowResolution and may
 * change the CanvasScaler reference resolution.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIHeader : MonoBehaviour {

    public static UIHeader Instance { get; private set; }

    [SerializeField]
    public Text lab_Coin;

    [SerializeField]
    public GameObject win_Msg;
    [SerializeField]
    private Text lab_Msg;
    [SerializeField]
    private GameObject btn_CloseMsg;
    [SerializeField]
    private GameObject btn_OK;
    [SerializeField]
    private TextMeshProUGUI lab_OKBtn;
    [SerializeField]
    private GameObject btn_NO;
    [SerializeField]
    private TextMeshProUGUI lab_NoBtn;

    /// <summary>
    /// Callbacks for the next OK or NO press; both are cleared whenever one of the window's buttons
    /// closes it.
    /// </summary>
    public System.Action ClickOkEvent = null;
    public System.Action ClickNoEvent = null;

    [SerializeField]
    private Text lab_MyCitizensNow;

    [SerializeField]
    private Text lab_MyStarsNow;

    /// <summary>
    /// Set by CheckResolution in Start, and left unchanged when the aspect ratio matches none of
    /// 4:3, 16:9 or 16:10.
    /// </summary>
    public eResolutionType NowResolution;

    #region MonoBehaviour

    /// <summary>
    /// Listeners are added on each enable and removed in OnDisable, so re-enabling does not stack
    /// handlers.
    /// </summary>
    protected virtual void OnEnable() {
        btn_OK.GetComponent<Button>().onClick.AddListener(() => { ClickMsgOK(btn_OK); });
        btn_NO.GetComponent<Button>().onClick.AddListener(() => { ClickMsgNO(btn_NO); });
        btn_CloseMsg.GetComponent<Button>().onClick.AddListener(() => { ClickCloseMsg(btn_CloseMsg); });
    }

    protected virtual void OnDisable() {
        btn_OK.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_NO.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_CloseMsg.GetComponent<Button>().onClick.RemoveAllListeners();
    }

    private void Awake() {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        CheckResolution();

        UpdateCoin();

    }

    // Update is called once per frame
    void Update () {
		
	}
    #endregion

    public void UpdateMyStars()
    {
        lab_MyStarsNow.text = StageDataMgr.Instance.CurrentStarCount.ToString();
    }

    public void UpdateCoin() {
        lab_Coin.text = StageDataMgr.Instance.CurrentCollectSeedsCount.ToString();
    }

    /// <summary>
    /// Message-only layout: the close button is the only way out, and this overload sets no
    /// callbacks.
    /// </summary>
    public void OpenMSG(string msg) {
        btn_CloseMsg.SetActive(true);  
        win_Msg.SetActive(true);
        lab_Msg.fontSize = 45;
        lab_Msg.text = msg;
        btn_OK.SetActive(false);
        btn_NO.SetActive(false);
    }

    /// <summary>
    /// Single OK button centred at x 0; the font size and the close button keep whatever earlier
    /// calls set.
    /// </summary>
    public void OpenMSG(string msg, System.Action OkEvent) {
        win_Msg.SetActive(true);
        lab_Msg.text = msg;
        btn_OK.transform.localPosition = new Vector3(0, -150, 0);
        btn_OK.SetActive(true);
        ClickOkEvent = OkEvent;
        btn_NO.SetActive(false);
    }

    /// <summary>
    /// These variants call the five-argument form first, then override its font size of 50, its
    /// button width of 200, or both.
    /// </summary>
    public void OpenMSG(string msg, int fontSize, string OkText, System.Action OkEvent, string NoText, System.Action NoEvent) {
        OpenMSG(msg, OkText, OkEvent, NoText, NoEvent);
        lab_Msg.fontSize = fontSize;
    }

    public void OpenMSG(string msg, string OkText, System.Action OkEvent, string NoText, System.Action NoEvent, float BtnWidth) {
        OpenMSG(msg, OkText, OkEvent, NoText, NoEvent);
        btn_OK.GetComponent<LayoutElement>().preferredWidth = BtnWidth;
        btn_NO.GetComponent<LayoutElement>().preferredWidth = BtnWidth;
    }

    public void OpenMSG(string msg, int fontSize, string OkText, System.Action OkEvent, string NoText, System.Action NoEvent, float BtnWidth) {
        OpenMSG(msg, OkText, OkEvent, NoText, NoEvent);
        lab_Msg.fontSize = fontSize;
        btn_OK.GetComponent<LayoutElement>().preferredWidth = BtnWidth;
        btn_NO.GetComponent<LayoutElement>().preferredWidth = BtnWidth;
    }

    /// <summary>
    /// Base two-button layout: OK sits at x -150, the message font is 50 and both buttons are 200
    /// wide.
    /// </summary>
    public void OpenMSG(string msg, string OkText, System.Action OkEvent, string NoText, System.Action NoEvent) {
        win_Msg.SetActive(true);
        lab_Msg.text = msg;
        lab_Msg.fontSize = 50;
        btn_OK.transform.localPosition = new Vector3(-150, -150, 0);
        btn_OK.SetActive(true);
        lab_OKBtn.text = OkText;
        ClickOkEvent = OkEvent;
        ClickNoEvent = NoEvent;
        btn_NO.SetActive(true);
        lab_NoBtn.text = NoText;
        btn_OK.GetComponent<LayoutElement>().preferredWidth = 200f;
        btn_NO.GetComponent<LayoutElement>().preferredWidth = 200f;
    }

    /// <summary>
    /// The callback is copied and both fields cleared before it runs, so a callback that opens a
    /// new message keeps the callbacks that message just set.
    /// </summary>
    private void ClickMsgOK(GameObject btn) {
        win_Msg.SetActive(false);
        if (ClickOkEvent != null) {
            System.Action action = ClickOkEvent;
            ClickOkEvent = null;
            ClickNoEvent = null;
            action.Invoke();
        }
    }

    private void ClickMsgNO(GameObject btn) {
        win_Msg.SetActive(false);
        if (ClickNoEvent != null) {
            System.Action action = ClickNoEvent;
            ClickOkEvent = null;
            ClickNoEvent = null;
            action.Invoke();
        }
    }

    /// <summary>
    /// Closes without running either callback.
    /// </summary>
    private void ClickCloseMsg(GameObject btn) {
        win_Msg.SetActive(false);
        ClickOkEvent = null;
        ClickNoEvent = null;
    }

    /// <summary>
    /// Compares width over height within 0.01: 1024x768 gives 1.333 (4:3), 1920x1080 gives 1.778
    /// (16:9) and 1920x1200 gives 1.6 (16:10). The targets lie far enough apart that at most one
    /// check passes. Only 4:3 and 16:10 change the CanvasScaler reference resolution, and only when
    /// the parameter flag is on and this object has a CanvasScaler.
    /// </summary>
    private void CheckResolution()
    {
        float ratio = (float)Screen.width / (float)Screen.height;
        if (System.Math.Abs(ratio - 4.0f / 3.0f) < 0.01)
        {
            NowResolution = eResolutionType.eRESOLUTION_4X3;
            if (HamsterdamParameter.Instance.UsingParam.EnableCanvasScalerChange)
            {
                CanvasScaler scale = this.gameObject.GetComponent<CanvasScaler>();
                if (scale != null)
                {
                    scale.referenceResolution = new Vector2(1080, 810);
                }
            }
        }

        if (System.Math.Abs(ratio - 16.0f / 9.0f) < 0.01)
        {
            NowResolution = eResolutionType.eRESOLUTION_16X9;
        }
        if (System.Math.Abs(ratio - 16.0f / 10.0f) < 0.01)
        {
            NowResolution = eResolutionType.eRESOLUTION_16X10;
            if (HamsterdamParameter.Instance.UsingParam.EnableCanvasScalerChange)
            {
                CanvasScaler scale = this.gameObject.GetComponent<CanvasScaler>();
                if (scale != null)
                {
                    scale.referenceResolution = new Vector2(1040, 650);
                }
            }
        }
    }
}
