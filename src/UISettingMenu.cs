using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
#if UNITY_SWITCH
using VacuumShaders.CurvedWorld;
#else
using VacuumShaders;
#endif
using UnityEngine.UI;
using Lean;

public partial class UISettingMenu : MonoBehaviour
{
    #region Parameter
    [SerializeField]
    public GameObject win_SettingMenu;
    [SerializeField]
    GameObject Controller_MenuButton;
    [SerializeField]
    public Slider sli_SFX;
    [SerializeField]
    Slider sli_Music;

    [SerializeField]
    GameObject grp_LanguageSelect;
    [SerializeField]
    GameObject btn_PreLanguage;
    [SerializeField]
    GameObject btn_NextLanguage;
    [SerializeField]
    TextMeshProUGUI lab_CurrentLanguage;

    [SerializeField]
    TMP_InputField ipt_InputField;
    [SerializeField]
    GameObject btn_SubmitCode;
    [SerializeField]
    GameObject grp_UnlockSuccess;
    [SerializeField]
    GameObject grp_UnlockFail;
    [SerializeField]
    GameObject grp_UnlockUsed;

    [SerializeField]
    GameObject btn_Close;
    [SerializeField]
    GameObject btn_Credits;
    [SerializeField]
    GameObject grp_ControllerMap;
    [SerializeField]
    GameObject grp_Xbox;
    [SerializeField]
    GameObject grp_Switch;
    [SerializeField]
    GameObject grp_Analog;
    [SerializeField]
    GameObject grp_Motion;

    [SerializeField]
    TextMeshProUGUI lab_Title;
    [SerializeField]
    TextMeshProUGUI lab_SFX;
    [SerializeField]
    TextMeshProUGUI lab_Music;
    [SerializeField]
    TextMeshProUGUI lab_TutorialIconDisplay;
    [SerializeField]
    TextMeshProUGUI lab_Joycon;
    [SerializeField]
    TextMeshProUGUI lab_Controller;
    [SerializeField]
    TextMeshProUGUI lab_Language;
    [SerializeField]
    TextMeshProUGUI lab_ViewCredits;
    [SerializeField]
    TextMeshProUGUI lab_Back;
    [SerializeField]
    TextMeshProUGUI lab_Select;
    [SerializeField]
    TextMeshProUGUI lab_ControllerMap;
    [SerializeField]
    TextMeshProUGUI lab_Credits;
    [SerializeField]
    TextMeshProUGUI lab_XboxControllerLabel;
    [SerializeField]
    TextMeshProUGUI lab_XboxActivateKO;
    [SerializeField]
    TextMeshProUGUI lab_XboxPauseMenu;
    [SerializeField]
    TextMeshProUGUI lab_XboxGoodieBag;
    [SerializeField]
    TextMeshProUGUI lab_XboxAttack;
    [SerializeField]
    TextMeshProUGUI lab_XboxLStick;
    [SerializeField]
    TextMeshProUGUI lab_XboxBack;
    [SerializeField]
    TextMeshProUGUI lab_NSControllerLabel;
    [SerializeField]
    TextMeshProUGUI lab_NSActivateKO;
    [SerializeField]
    TextMeshProUGUI lab_NSPauseMenu;
    [SerializeField]
    TextMeshProUGUI lab_NSGoodieBag;
    [SerializeField]
    TextMeshProUGUI lab_NSAttack;
    [SerializeField]
    TextMeshProUGUI lab_NSLStick;
    [SerializeField]
    TextMeshProUGUI lab_JCControllerLabel;
    [SerializeField]
    TextMeshProUGUI lab_JCHold;
    [SerializeField]
    TextMeshProUGUI lab_JCAttack;
    [SerializeField]
    TextMeshProUGUI lab_JCCharged;
    [SerializeField]
    TextMeshProUGUI lab_JCKO;
    [SerializeField]
    TextMeshProUGUI lab_JCCounter;
    [SerializeField]
    TextMeshProUGUI lab_JCGoodieBag;
    [SerializeField]
    TextMeshProUGUI lab_NSBack;
    [SerializeField]
    TextMeshProUGUI lab_AnalogControlL;
    [SerializeField]
    TextMeshProUGUI lab_ControllerMapR;

    string[] strLanguage = {"English", "繁體中文", "简体中文", "Français", "Deutsch", "Italiano", "Polski", "Português", "Русский", "Español", "日本語", "한국어"};
    int currentLanguageIdx = 0;

	[SerializeField]
	GameObject grp_Video;
    [SerializeField]
    GameObject[] btn_Resolution;
    [SerializeField]
    GameObject[] btn_ResolutionOutline;
    int CurrentResolutionIdx;
    [SerializeField]
    GameObject[] btn_Quality;
    [SerializeField]
    GameObject[] btn_QualityOutline;
    int CurrentQualityIdx;
    #endregion

    #region Property

    public static UISettingMenu Instance { get; private set; }

    #endregion

    #region UnityAPI
    private void Awake()
	{
		Instance = this;
	}

	protected virtual void OnEnable()
	{
		btn_Close.GetComponent<Button>().onClick.AddListener(() =>
        { 
			ClickClose(btn_Close);
        });
		btn_Credits.GetComponent<Button>().onClick.AddListener(() =>
        {
            ClickCredits(btn_Credits);
        });

		sli_SFX.onValueChanged.AddListener(SFXChanged);
		sli_Music.onValueChanged.AddListener(MusicChanged);

		btn_PreLanguage.GetComponent<Button>().onClick.AddListener(()=> 
		{
			ClickPreLanguage(btn_PreLanguage);
		});
		btn_NextLanguage.GetComponent<Button>().onClick.AddListener(() =>
		{
			ClickNextLanguage(btn_NextLanguage);
		});

        btn_SubmitCode.GetComponent<Button>().onClick.AddListener(() => 
        {
            ClickSubmitCode(btn_SubmitCode);
        });

        for (int i = 0; i < btn_Resolution.Length; i++)
        {
            GameObject btn = btn_Resolution[i];
            btn.GetComponent<Button>().onClick.AddListener(() =>
            {
                ClickResolution(btn);
            });
        }

        for (int i = 0; i < btn_Quality.Length; i++)
        {
            GameObject btn = btn_Quality[i];
            btn.GetComponent<Button>().onClick.AddListener(() =>
            {
                ClickQuality(btn);
            });
        }
        LeanTouch.OnFingerUp += OnFingerUp;
    }

    protected virtual void OnDisable()
	{
		btn_Close.GetComponent<Button>().onClick.RemoveAllListeners();
		btn_Credits.GetComponent<Button>().onClick.RemoveAllListeners();
		sli_SFX.onValueChanged.RemoveAllListeners();
		sli_Music.onValueChanged.RemoveAllListeners();
		btn_PreLanguage.GetComponent<Button>().onClick.RemoveAllListeners();
		btn_NextLanguage.GetComponent<Button>().onClick.RemoveAllListeners();
		btn_SubmitCode.GetComponent<Button>().onClick.RemoveAllListeners();
		LeanTouch.OnFingerUp -= OnFingerUp;

		this.RemoveDelayCall(CloseUnlockUsed);
		this.RemoveDelayCall(CloseUnlockSuccess);
        this.RemoveDelayCall(CloseUnlockFail);
	}

    void OnDestroy()
    {
        GamepadController.OnPressButtonB -= ClickClose;
        GamepadController.OnPressButtonY -= ClickCredits;
        GamepadController.OnPressButtonX -= ClickControllerMap;
        GamepadController.OnLeftStickLeftEvent -= ClickLeft;
        GamepadController.OnLeftStickRightEvent -= ClickRight;

    }


    void Start()
    {
        sli_SFX.value = HamsterSave.GetFloat("SfxSettingValue");
        sli_Music.value = HamsterSave.GetFloat("MusicSettingValue");

        // 如果有XBox手把，就顯示提示
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            Controller_MenuButton.SetActive(true);
        }
    }

    public void UpdateTextLanguage()
    {
        lab_Title.text = StringDataMgr.Instance.GetString("Str_Setting_01");
        lab_SFX.text = StringDataMgr.Instance.GetString("Str_Setting_02");
        lab_Music.text = StringDataMgr.Instance.GetString("Str_Setting_03");
        lab_TutorialIconDisplay.text = StringDataMgr.Instance.GetString("Str_Setting_06");
        lab_Joycon.text = StringDataMgr.Instance.GetString("Str_Setting_07");
		lab_Controller.text = StringDataMgr.Instance.GetString("Str_Setting_08");
		lab_Language.text = StringDataMgr.Instance.GetString("Str_Setting_04");
		lab_ViewCredits.text = StringDataMgr.Instance.GetString("Str_Setting_05");
        lab_ViewCredits.fontSize = StringDataMgr.Instance.CurrentLanguage == LANGUAGE.GERMAN ? 22 : 28;

        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            lab_Back.text = "<sprite index=2> " + StringDataMgr.Instance.GetString("Str_Map_06");
            lab_Select.text = "<sprite index=3> " + StringDataMgr.Instance.GetString("Str_Button_01");
        }

        lab_ControllerMap.text = "<sprite index=5> " + StringDataMgr.Instance.GetString("Str_Setting_09");
        lab_Credits.text = "<sprite index=4> " + StringDataMgr.Instance.GetString("Str_Setting_05");

        lab_XboxControllerLabel.text = StringDataMgr.Instance.GetString("Str_Setting_09");
        lab_XboxActivateKO.text = "<sprite=33> +    <sprite=34> " + StringDataMgr.Instance.GetString("Str_ConMap_12");
        lab_XboxPauseMenu.text = "<sprite=30> " + StringDataMgr.Instance.GetString("Str_ConMap_13");
        lab_XboxGoodieBag.text = "<sprite=4> " + StringDataMgr.Instance.GetString("Str_ConMap_07");
        lab_XboxAttack.text =  "<sprite=5> " + StringDataMgr.Instance.GetString("Str_ConMap_03") + "/" +
                        StringDataMgr.Instance.GetString("Str_Name_MOVE04");
        lab_XboxLStick.text = "<sprite=44>\n" + StringDataMgr.Instance.GetString("Str_ConMap_09") + "    <sprite=47>";
        lab_XboxBack.text = "<sprite index=2> " + StringDataMgr.Instance.GetString("Str_Map_06");

        lab_NSControllerLabel.text = StringDataMgr.Instance.GetString("Str_ConMap_10");
        lab_NSActivateKO.text = StringDataMgr.Instance.GetString("Str_ConMap_12");
        lab_NSPauseMenu.text = StringDataMgr.Instance.GetString("Str_ConMap_13");
        lab_NSGoodieBag.text = "<sprite=5> " + StringDataMgr.Instance.GetString("Str_ConMap_07");
        lab_NSAttack.text = "<sprite=4> " + StringDataMgr.Instance.GetString("Str_ConMap_03") + "/" +
                        StringDataMgr.Instance.GetString("Str_Name_MOVE04");
        lab_NSLStick.text = "<sprite=44>\n" + StringDataMgr.Instance.GetString("Str_ConMap_09") + "    <sprite=47>";

        lab_JCControllerLabel.text = StringDataMgr.Instance.GetString("Str_ConMap_01");
        lab_JCHold.text = StringDataMgr.Instance.GetString("Str_ConMap_02");
        lab_JCAttack.text = StringDataMgr.Instance.GetString("Str_ConMap_03") + "\n" + StringDataMgr.Instance.GetString("Str_ConMap_04");
        lab_JCCharged.text = StringDataMgr.Instance.GetString("Str_Name_MOVE04") + "\n" +
                        StringDataMgr.Instance.GetString("Str_ConMap_05");
        lab_JCKO.text = StringDataMgr.Instance.GetString("Str_InLevel_02") + "\n" + StringDataMgr.Instance.GetString("Str_ConMap_06");
        lab_JCCounter.text = StringDataMgr.Instance.GetString("Str_ConMap_09") + "\n" +
                        StringDataMgr.Instance.GetString("Str_ConMap_08");
        lab_JCGoodieBag.text = StringDataMgr.Instance.GetString("Str_ConMap_07") + "\n" +
                               StringDataMgr.Instance.GetString("Str_ConMap_08");

        lab_JCAttack.fontSize = StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE? 18f : 22f;
        lab_JCCharged.fontSize = StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE ? 18f : 22f;
        lab_JCKO.fontSize = StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE ? 18f : 22f;
        lab_JCCounter.enableWordWrapping = StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE ? false : true;
        lab_JCCounter.fontSize = StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE ? 18f : 22f;
        lab_JCGoodieBag.enableWordWrapping = StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE ? false : true;
        lab_JCGoodieBag.fontSize = StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE ? 18f : 22f;

        lab_NSBack.text = "<sprite index=2> " + StringDataMgr.Instance.GetString("Str_Map_06");

        lab_AnalogControlL.text = "<sprite index=8> " + StringDataMgr.Instance.GetString("Str_ConMap_10");
        lab_ControllerMapR.text = "<sprite index=9> " + StringDataMgr.Instance.GetString("Str_ConMap_11");
    }

    void SFXChanged(float value)
    {
        FMODAudioManager.Get().SetSfxVolume(value);

    }

    void MusicChanged(float value)
    {
        FMODAudioManager.Get().SetMusicVolume(value);
    }

    void ClickLeft()
    {
        if (EventSystem.current.currentSelectedGameObject != grp_LanguageSelect)
        {
            return;
        }
        ClickPreLanguage(null);

    }
    void ClickPreLanguage(GameObject btn)
    {
        if(currentLanguageIdx == 0)
        {
            currentLanguageIdx = strLanguage.Length - 1;
        }
        else
        {
            currentLanguageIdx--;
        }
        lab_CurrentLanguage.text = strLanguage[currentLanguageIdx];
        StringDataMgr.Instance.SetLanguage((LANGUAGE)currentLanguageIdx);
        UpdateTextLanguage();
        UIProgressMenu.Instance.UpdateTextLanguage();
    }

    void ClickRight()
    {
        if (EventSystem.current.currentSelectedGameObject != grp_LanguageSelect)
        {
            return;
        }
        ClickNextLanguage(null);
    }
    void ClickNextLanguage(GameObject btn)
    {
        if(currentLanguageIdx == strLanguage.Length - 1)
        {
            currentLanguageIdx = 0;
        }
        else
        {
            currentLanguageIdx++;
        }
        lab_CurrentLanguage.text = strLanguage[currentLanguageIdx];
        StringDataMgr.Instance.SetLanguage((LANGUAGE)currentLanguageIdx);
        UpdateTextLanguage();
        UIProgressMenu.Instance.UpdateTextLanguage();
    }

    void ClickSubmitCode(GameObject btn)
    {
        if (KSBackerItemRedeemCode.Contains(ipt_InputField.text))
        {
            if (ItemDataMgr.Instance.ShowKickstarterItem)
            {
                grp_UnlockUsed.SetActive(true);
                this.RemoveDelayCall(CloseUnlockUsed);
                this.SetDelayCall(2, CloseUnlockUsed);
            }
            else
            {
                ItemDataMgr.Instance.UnlockKickstartersItem();
                grp_UnlockSuccess.SetActive(true);
                this.RemoveDelayCall(CloseUnlockSuccess);
                this.SetDelayCall(2, CloseUnlockSuccess);
            }
        }
        else
        {
            grp_UnlockFail.SetActive(true);
            this.RemoveDelayCall(CloseUnlockFail);
            this.SetDelayCall(2, CloseUnlockFail);
        }
    }

    void CloseUnlockSuccess()
    {
        ipt_InputField.text = string.Empty;
        grp_UnlockSuccess.SetActive(false);
    }

    void CloseUnlockUsed()
    {
        ipt_InputField.text = string.Empty;
        grp_UnlockUsed.SetActive(false);
    }

    void CloseUnlockFail()
    {
        ipt_InputField.text = string.Empty;
        grp_UnlockFail.SetActive(false);
    }

    /// <summary>
    /// Opens the menu showing the current language; with a controller, B closes it, Y opens the
    /// credits, X the controller map and the left stick changes language (ClickClose removes them).
    /// </summary>
    public void OpenSettingMenu()
    {
        win_SettingMenu.SetActive(true);

        currentLanguageIdx = (int)StringDataMgr.Instance.CurrentLanguage;
        lab_CurrentLanguage.text = strLanguage[currentLanguageIdx];
        UpdateTextLanguage();

        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            GamepadController.OnPressButtonB += ClickClose;
            GamepadController.OnPressButtonY += ClickCredits;
            GamepadController.OnPressButtonX += ClickControllerMap;
            GamepadController.OnLeftStickLeftEvent += ClickLeft;
            GamepadController.OnLeftStickRightEvent += ClickRight;
        }
    }

    public void ClickClose()
    {
        ClickClose(null);
    }
    void ClickClose(GameObject btn)
    {
        win_SettingMenu.SetActive(false);

        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            GamepadController.OnPressButtonB -= ClickClose;
            GamepadController.OnPressButtonY -= ClickCredits;
            GamepadController.OnPressButtonX -= ClickControllerMap;
            GamepadController.OnLeftStickLeftEvent -= ClickLeft;
            GamepadController.OnLeftStickRightEvent -= ClickRight;
            WorldMapCtrl.Instance.NowSelectedStageButton.Select();
        }
        UIProgressMenu.Instance.EnableControllerEvent();
        HamsterSave.Save(false);
	}

    public void ClickCredits()
    {
        ClickCredits(null);
    }
    void ClickCredits(GameObject btn)
    {
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            GamepadController.OnPressButtonB -= ClickClose;
            GamepadController.OnPressButtonY -= ClickCredits;
            GamepadController.OnPressButtonX -= ClickControllerMap;
        }
        MapCreditsCtrl.Instance.OpenCredits();
        EventSystem.current.SetSelectedGameObject(null);

    }

    public void ClickControllerMap()
    {
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            GamepadController.OnPressButtonB -= ClickClose;
            GamepadController.OnPressButtonY -= ClickCredits;
            GamepadController.OnPressButtonX -= ClickControllerMap;
        }
        OpenControllerMap();
    }
    void OpenControllerMap()
    {
        grp_ControllerMap.SetActive(true);
        EventSystem.current.SetSelectedGameObject(null);

        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            GamepadController.OnPressButtonB += CloseControllerMap;
        }
        grp_Xbox.SetActive(true);
        grp_Switch.SetActive(false);
    }
    /// <summary>
    /// Back from the controller map to the settings menu, whose controller buttons come back.
    /// </summary>
    void CloseControllerMap()
    {
        grp_ControllerMap.SetActive(false);

        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            GamepadController.OnPressButtonB -= CloseControllerMap;
            GamepadController.OnPressButtonB += ClickClose;
            GamepadController.OnPressButtonY += ClickCredits;
            GamepadController.OnPressButtonX += ClickControllerMap;
        }
    }
    void OpenSwitchAnalogControls()
    {
        grp_Motion.SetActive(false);
        grp_Analog.SetActive(true);
    }

    void OpenSwitchMotionControls()
    {
        grp_Motion.SetActive(true);
        grp_Analog.SetActive(false);
    }

    void ClickResolution(GameObject btn)
    {
        int idx = Array.IndexOf(btn_Resolution, btn);
        for (int i = 0; i < btn_ResolutionOutline.Length; i++)
        {
            btn_ResolutionOutline[i].SetActive(false);

        }
        btn_ResolutionOutline[idx].SetActive(true);
        CurrentResolutionIdx = idx+1;
        switch ((eQualityLevel)CurrentResolutionIdx)
        {
            case eQualityLevel.LOW:
                QualitySelector.ChangeOneThirdResolution();
                break;
            case eQualityLevel.MEDIUM:
                QualitySelector.ChangeTwoThirdsResolution();
                break;
            case eQualityLevel.HIGH:
            default:
                QualitySelector.ChangeThreeThirdsResolution();
                break;
        }
    }

    void ClickQuality(GameObject btn)
    {
        int idx = Array.IndexOf(btn_Quality, btn);
        for (int i = 0; i < btn_QualityOutline.Length; i++)
        {
            btn_QualityOutline[i].SetActive(false);

        }
        btn_QualityOutline[idx].SetActive(true);
        CurrentQualityIdx = idx+1;
        switch ((eQualityLevel)CurrentQualityIdx)
        {
            case eQualityLevel.LOW:
                QualitySettings.SetQualityLevel(2);
                break;
            case eQualityLevel.MEDIUM:
                QualitySettings.SetQualityLevel(1);
                break;
            case eQualityLevel.HIGH:
            default:
                QualitySettings.SetQualityLevel(0);
                break;
        }

    }

    void OnFingerUp(LeanFinger finger)
	{
	}
	#endregion

	#region Interface

	#endregion
}
