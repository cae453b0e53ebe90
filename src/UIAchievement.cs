/*
 * Builds and drives an achievements-and-statistics window. Start caches the text, icon and
 * progress objects of each serialized row, and UIOpen refreshes the localized titles, row values
 * and layout from StringDataMgr and AchievementDataMgr, then shows the window on the achievements
 * page. Rows are matched to data by index: row i reads key ACHIEVE or STATS followed by a
 * two-digit i+1. Both pages share one scroll content rect, whose height each page sets and which
 * Update scrolls with the gamepad stick. Closing plays the animator's ToOut state, hides the
 * window after a delay and removes the gamepad handlers that UIOpen added when a controller was
 * connected.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine.Events;

public class UIAchievement : MonoBehaviour {

    [SerializeField]
    private Animator UIAnimator;

    [SerializeField]
    public GameObject win_Achievement;
    [SerializeField]
    private GameObject btn_Close;
    [SerializeField]
    private TextMeshProUGUI lab_AchievementTitle;
    [SerializeField]
    private TextMeshProUGUI lab_StatsTitle;
    [SerializeField]
    private RectTransform rt_Content;
    [SerializeField]
    private GameObject btn_Achievements;
    [SerializeField]
    private GameObject btn_Stats;

    [SerializeField]
    private GameObject grp_Achievement;

    /// <summary>
    /// Cached widgets for each achievement row, filled in Start in the same order as
    /// grp_AchievementItem; entry i is later paired with key ACHIEVE(i+1).
    /// </summary>
    private List<UIAchievementContent> LstAchievementData = new List<UIAchievementContent>();

    [SerializeField]
    public GameObject[] grp_AchievementItem;

    [SerializeField]
    public GameObject grp_Stats;

    /// <summary>
    /// Cached widgets for each stats row, in the same order as grp_StatsItem; entry i is paired
    /// with key STATS(i+1).
    /// </summary>
    private List<UIStatsContent> LstStatsData = new List<UIStatsContent>();

    [SerializeField]
    public GameObject[] grp_StatsItem;

    [SerializeField]
    private GameObject Controller_Button;


    [SerializeField]
    private TextMeshProUGUI lab_Back;
    [SerializeField]
    private TextMeshProUGUI lab_StatisticsR;
    [SerializeField]
    private TextMeshProUGUI lab_AchievementL;

    /// <summary>
    /// Page currently shown in the shared content rect: 0 is achievements and 1 is stats. It starts
    /// at 0, and ClickL1 and ClickR1 read it so they do not re-select the page that is already
    /// open.
    /// </summary>
    private int currentPageIdx;

    public static UIAchievement Instance { get; private set; }
    private void Awake()
    {
        // Set in Awake so that other objects' Start methods can reach the window through Instance;
        // a second instance would replace the first.
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {

        for (int i = 0; i < grp_AchievementItem.Length; i++)
        {
            UIAchievementContent data = new UIAchievementContent();


            data.grp_Achievement = grp_AchievementItem[i];
            // Child paths must match the prefab hierarchy exactly, spaces included. Transform.Find
            // returns null for a missing path, and the GetComponent call on that null then throws.
            data.Icon = data.grp_Achievement.transform.Find("img_Achivement  Icon").GetComponent<Image>();
            data.lab_AchievementName =  data.grp_Achievement.transform.Find("grp_AchievementName/lab_AchievementName").GetComponent<TextMeshProUGUI>();
            data.txt_AchievementDesc =  data.grp_Achievement.transform.Find("grp_AchievementName/txt_AchievementDesc").GetComponent<TextMeshProUGUI>();
            data.lab_Count = data.grp_Achievement.transform.Find("grp_AchievementName/grp_AchievementStatus/lab_Count").GetComponent<TextMeshProUGUI>();
            data.lab_AchievementTier = data.grp_Achievement.transform.Find("grp_AchievementName/grp_AchievementStatus/lab_AchievementTier").GetComponent<TextMeshProUGUI>();

            // Each row has three progress markers, one per tier, in this order;
            // UpdateAchievementData turns on the first tierIdx of them.
            data.LstProgressIcon.Add( data.grp_Achievement.transform.Find("grp_AchievementProgress/img_AchievementProgressBG/img_AchievementProgress").gameObject);
            data.LstProgressIcon.Add( data.grp_Achievement.transform.Find("grp_AchievementProgress/img_AchievementProgressBG (1)/img_AchievementProgress").gameObject);
            data.LstProgressIcon.Add( data.grp_Achievement.transform.Find("grp_AchievementProgress/img_AchievementProgressBG (2)/img_AchievementProgress").gameObject);
            // Markers start hidden, so a row that UpdateAchievementData skips for lack of data
            // shows no progress.
            for(int j=0;j< data.LstProgressIcon.Count; j++)
            {
                data.LstProgressIcon[j].SetActive(false);
            }

            LstAchievementData.Add(data);
        }

        // Fills the rows once at startup; UIOpen repeats this each time the window opens, so
        // values and language stay current.
        UpdateAchievementData();


        for (int i = 0; i < grp_StatsItem.Length; i++)
        {

            UIStatsContent data = new UIStatsContent();

            data.grp_Stats = grp_StatsItem[i];
            data.lab_StatName = data.grp_Stats.transform.Find("lab_StatName").GetComponent<TextMeshProUGUI>();
            data.lab_Count = data.grp_Stats.transform.Find("lab_Count").GetComponent<TextMeshProUGUI>();

            LstStatsData.Add(data);
        }

        UpdateStatsData();



        // Shows the controller hint at startup if a controller is already connected; UIOpen and
        // ClickClose also toggle it.
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            Controller_Button.SetActive(true);
        }

    }

    /// <summary>
    /// The page tab labels carry a TextMeshPro sprite tag in front of the text. With a controller
    /// connected the back label is replaced by a different string and sprite, so that check must
    /// come after the default assignment.
    /// </summary>
    public void UpdateTextLanguage() {

        lab_AchievementTitle.text = StringDataMgr.Instance.GetString("Str_AchiUI_01");
        lab_StatsTitle.text = StringDataMgr.Instance.GetString("Str_AchiUI_03");
        lab_Back.text = StringDataMgr.Instance.GetString("Str_MV_Title");
        lab_StatisticsR.text = "<sprite index=9> " + StringDataMgr.Instance.GetString("Str_AchiUI_02");
        lab_AchievementL.text = "<sprite index=8> " + StringDataMgr.Instance.GetString("Str_AchiUI_01");

        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            lab_Back.text = "<sprite index=2> " + StringDataMgr.Instance.GetString("Str_Map_06");
        }

    }

    protected virtual void OnEnable() {
        // Listeners are added on each enable and stripped in OnDisable, so toggling the object
        // does not stack duplicate handlers; the handlers ignore the button argument.
        btn_Close.GetComponent<Button>().onClick.AddListener(() => { ClickClose(btn_Close); });
        btn_Achievements.GetComponent<Button>().onClick.AddListener(() => { ClickAchievement(btn_Achievements); });
        btn_Stats.GetComponent<Button>().onClick.AddListener(() => { ClickStats(btn_Stats); });
    }

    protected virtual void OnDisable() {
        btn_Close.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Achievements.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Stats.GetComponent<Button>().onClick.RemoveAllListeners();
    }

    private void OnDestroy() {
        // Removes the gamepad handlers that UIOpen may have added; in C#, removing a delegate that
        // was never added does nothing.
        GamepadController.OnPressButtonB -= ClickClose;
        GamepadController.OnPressL1 -= ClickL1;
        GamepadController.OnPressR1 -= ClickR1;
    }

    /// <summary>
    /// Each row's key comes from its index: row 0 gives "01" and ACHIEVE01, and row 9 gives "10"
    /// and ACHIEVE10. Rows with no AchievementData are skipped and keep whatever they showed
    /// before.
    /// </summary>
    private void UpdateAchievementData() {
        for (int i = 0; i < LstAchievementData.Count; i++) {
            string id = (i + 1).ToString();
            id = id.Length == 1 ? "0" + id : id;
            string key = "ACHIEVE" + id;
            AchievementData data = AchievementDataMgr.Instance.GetAchievementData(key);
            if (data == null) {
                continue;
            }

            LstAchievementData[i].lab_AchievementName.text = StringDataMgr.Instance.GetString( "Str_Tit_" + key);
            LstAchievementData[i].txt_AchievementDesc.text = StringDataMgr.Instance.GetString( "Str_Des_" + key   );
            int currentData = AchievementDataMgr.Instance.GetCurrentAchievementDataValue(key);
            int tierTargetData = AchievementDataMgr.Instance.GetTierTargetCount(key);

            // Below the tier target the count shows progress, so a value of 3 against a target of
            // 10 gives "3/10"; at or above the target only the raw value appears, such as "12".
            if (currentData < tierTargetData)
            {
                LstAchievementData[i].lab_Count.text = currentData.ToString() + "/" + tierTargetData.ToString();
            }
            else {
                LstAchievementData[i].lab_Count.text = currentData.ToString();
            }


            // The tier string id from AchievementDataMgr goes through GetEnglishStringID before
            // GetString, and the label gets the localized text for the resulting id.
            string Str_id = AchievementDataMgr.Instance.CheckAchievementTier(key);
            string enugsid = StringDataMgr.Instance.GetEnglishStringID(Str_id);
            LstAchievementData[i].lab_AchievementTier.text = StringDataMgr.Instance.GetString(enugsid);
            int tierIdx = AchievementDataMgr.Instance.GetAchievementTierIdx(key);//0 is not achieve; 
            // Markers with an index below tierIdx light up, so tierIdx 2 lights markers 0 and 1
            // and hides marker 2.
            for (int j = 0; j < LstAchievementData[i].LstProgressIcon.Count; j++) {
                if (j < tierIdx)
                {
                    LstAchievementData[i].LstProgressIcon[j].SetActive(true);
                }
                else {
                    LstAchievementData[i].LstProgressIcon[j].SetActive(false);
                }
            }

            // Extra case for the last marker: with tierIdx 2 and the current value at or over the
            // tier target, marker 2 is also lit, so all three show.
            if(tierIdx == 2 && AchievementDataMgr.Instance.GetCurrentAchievementDataValue(key) >= AchievementDataMgr.Instance.GetTierTargetCount(key))
            {
                LstAchievementData[i].LstProgressIcon[2].SetActive(true);
            }

            // Layout is re-tuned for the language on every refresh, so a language change takes
            // effect at the next UIOpen. Japanese, Chinese and Korean use spacing -5 instead of 5.
            VerticalLayoutGroup vertical = LstAchievementData[i].grp_Achievement.transform.Find("grp_AchievementName").GetComponent<VerticalLayoutGroup>();
            vertical.spacing = (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.SIMPLIFIED_CHINESE
                || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.TRADITIONAL_CHINESE || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.KOREAN) ? -5 : 5;

            //Line Spacing
            LstAchievementData[i].lab_AchievementName.lineSpacing = (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.KOREAN) ? -20 : 0;
            LstAchievementData[i].txt_AchievementDesc.lineSpacing = (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE || StringDataMgr.Instance.CurrentLanguage == LANGUAGE.KOREAN) ? -20 : 0;


            // Font Size
            LstAchievementData[i].lab_AchievementTier.fontSize = (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE) ? 18 : 21;

            // OverFlow
            LstAchievementData[i].lab_Count.enableWordWrapping = (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE) ? false : true;
            // Japanese turns off wrapping and left-aligns the count and tier labels and uses a
            // smaller tier font; every other language wraps and right-aligns them.
            LstAchievementData[i].lab_Count.alignment = (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE) ? TextAlignmentOptions.Left : TextAlignmentOptions.Right;
            LstAchievementData[i].lab_AchievementTier.enableWordWrapping = (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE) ? false : true;
            LstAchievementData[i].lab_AchievementTier.alignment = (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE) ? TextAlignmentOptions.Left : TextAlignmentOptions.Right;
        }
    }

    /// <summary>
    /// Uses the same index-to-key scheme as achievements, with the STATS prefix; rows without
    /// StatsData are left unchanged.
    /// </summary>
    private void UpdateStatsData() {
        for (int i = 0; i < LstStatsData.Count; i++) {
            string id = (i + 1).ToString();
            id = id.Length == 1 ? "0" + id : id;
            string key = "STATS" + id;
            StatsData data = AchievementDataMgr.Instance.GetStatsData(key);
            if (data == null) {
                continue;
            }
            LstStatsData[i].lab_StatName.text = StringDataMgr.Instance.GetString("Str_" + key);
            LstStatsData[i].lab_Count.text = AchievementDataMgr.Instance.GetCurrentStatsDataValue(key).ToString();

            // STATS01 is shown as a clock string that overwrites the plain number set just above,
            // so 3725 becomes "01:02:05".
            if (key == "STATS01")
            {
                LstStatsData[i].lab_Count.text = formatIntToTimeStr(AchievementDataMgr.Instance.GetCurrentStatsDataValue(key));
            }

        }
    }

    /// <summary>
    /// Splits a count of seconds into hours, minutes and seconds, each padded to at least two
    /// digits. For 3725, m becomes 62 and s becomes 5, then h becomes 1 and m becomes 2, giving
    /// "01:02:05". Hours have no cap, so 360000 gives "100:00:00". A negative value stays in s, so
    /// -5 prints as "00:00:-05".
    /// </summary>
    private string formatIntToTimeStr(int i)
    {
        string str = string.Empty;
        int h = 0;
        int m = 0;
        int s = 0;

        s = i;
        if (s >= 60)
        {
            m = s / 60;
            s = s % 60;
        }

        if (m >= 60)
        {
            h = m / 60;
            m = m % 60;
        }

        str = h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");
        return str;
    }


    /// <summary>
    /// Refreshes text and data before showing the window, clears the animator's ToOut flag and
    /// always starts on the achievements page. Gamepad handlers are subscribed only if a controller
    /// is connected at this moment, and ClickClose removes them under the same check.
    /// </summary>
    public void UIOpen() {
        UpdateTextLanguage();
        UpdateAchievementData();
        UpdateStatsData();
        UIAnimator.SetBool("ToOut", false);
        win_Achievement.SetActive(true);
        ClickAchievement(null);
        if (GlobalManager.Instance.IsConnectXBoxController()) {
            GamepadController.OnPressButtonB += ClickClose;
            Controller_Button.SetActive(true);
            GamepadController.OnPressL1 += ClickL1;
            GamepadController.OnPressR1 += ClickR1;
        }
    }
    /// <summary>
    /// Parameterless form used as the gamepad B handler; += and -= resolve to this same method, so
    /// unsubscribing matches the earlier subscription.
    /// </summary>
    public void ClickClose() {
        ClickClose(null);
    }
    private void ClickClose(GameObject btn) {
        // Starts the out animation and schedules UIClose 0.8 seconds later through SetDelayCall,
        // so the window is deactivated only after that delay.
        UIAnimator.SetBool("ToOut", true);
        this.SetDelayCall(0.8f, UIClose);

        if (GlobalManager.Instance.IsConnectXBoxController()) {
            GamepadController.OnPressButtonB -= ClickClose;
            Controller_Button.SetActive(false);
            GamepadController.OnPressL1 -= ClickL1;
            GamepadController.OnPressR1 -= ClickR1;
            // Returns gamepad focus to the world map's currently selected stage button.
            WorldMapCtrl.Instance.NowSelectedStageButton.Select();
        }
    }
    /// <summary>
    /// Runs after the close delay and hands controller input back to UIProgressMenu.
    /// </summary>
    private void UIClose() {
        win_Achievement.SetActive(false);
        UIProgressMenu.Instance.EnableControllerEvent();
    }

    /// <summary>
    /// L1 switches to the achievements page unless it is already shown; R1 below does the same for
    /// stats.
    /// </summary>
    private void ClickL1() {
        if (currentPageIdx == 0) {
            return;
        }
        ClickAchievement(null);
    }

    private void ClickR1() {
        if (currentPageIdx == 1) {
            return;
        }
        ClickStats(null);
    }

    private void ClickAchievement() {
        ClickAchievement(null);
    }

    /// <summary>
    /// Marks the achievements tab as held, puts the content rect back at y 0 and gives it a height
    /// of 2160, which Update uses as its scroll limit.
    /// </summary>
    private void ClickAchievement(GameObject btn) {
        currentPageIdx = 0;
        btn_Achievements.GetComponent<Button>().KeepPressed(true);
        btn_Stats.GetComponent<Button>().KeepPressed(false);
        rt_Content.anchoredPosition = new Vector2(-249, 0);
        rt_Content.sizeDelta = new Vector2(498, 2160);
        grp_Achievement.SetActive(true);
        grp_Stats.SetActive(false);
    }

    private void ClickStats() {
        ClickStats(null);
    }

    /// <summary>
    /// Stats page: same x position and top, but a height of 890, so the stick can scroll at most
    /// 890 units.
    /// </summary>
    private void ClickStats(GameObject btn) {
        currentPageIdx = 1;
        btn_Achievements.GetComponent<Button>().KeepPressed(false);
        btn_Stats.GetComponent<Button>().KeepPressed(true);
        rt_Content.anchoredPosition = new Vector2(-249, 0);
        rt_Content.sizeDelta = new Vector2(498, 890);
        grp_Achievement.SetActive(false);
        grp_Stats.SetActive(true);
    }

    /// <summary>
    /// Scrolls the shared content rect with the left stick while the window is active. Each frame
    /// the stick is held moves y by 25 on the achievements page or 15 on stats, clamped to 0
    /// through the content height; on stats at y 880, one more down frame gives 895, which is
    /// clamped to 890.
    /// </summary>
    private void Update()
    {
        if(!win_Achievement.activeSelf)
        {
            return;
        }

        float nowY = rt_Content.anchoredPosition.y;
        float speed = (grp_Achievement.activeSelf) ? 25.0f : 15.0f;

        // Down raises y, which moves the content up to reveal lower rows; Up lowers y back toward
        // 0.
        if (GamepadController.Get().GetInputController().LeftStickDown)
        {
            nowY += speed;
            nowY = Mathf.Clamp(nowY, 0.0f, rt_Content.sizeDelta.y);
            rt_Content.anchoredPosition = new Vector2(-249, nowY);
        }


        if (GamepadController.Get().GetInputController().LeftStickUp)
        {
            nowY -= speed;
            nowY = Mathf.Clamp(nowY, 0.0f, rt_Content.sizeDelta.y);
            rt_Content.anchoredPosition = new Vector2(-249, nowY);
        }


    }


}
