using UnityEngine;
using UnityEngine.UI;
using TMPro;


public partial class MapCreditsCtrl : MonoBehaviour
{
    /// <summary>
    /// Each instance that wakes replaces the previous one.
    /// </summary>
    public static MapCreditsCtrl Instance { get; private set; }

    [SerializeField]
    GameObject Controller_MenuButton;

    [SerializeField]
    public GameObject win_End_Credits;

    [SerializeField]
    GameObject btn_Close;

    [SerializeField]
    TextMeshProUGUI lab_Back;

    void Awake()
    {
        Instance = this;

    }

    protected virtual void OnEnable()
    {
        // Added on enable and cleared on disable so listeners don't stack. The clear also drops
        // any other runtime listener on that button.
        btn_Close.GetComponent<Button>().onClick.AddListener(() => { ClickClose(btn_Close); });
    }

    protected virtual void OnDisable()
    {
        btn_Close.GetComponent<Button>().onClick.RemoveAllListeners();
    }

    // Use this for initialization
    void Start()
    {
        if(GlobalManager.Instance.IsConnectXBoxController())
		{
			Controller_MenuButton.SetActive (true);
		}
        UpdateTextLanguage();
    }




    void UpdateTextLanguage()
	{
        if(GlobalManager.Instance.IsConnectXBoxController())
        {
			// Prefixes sprite index 2 from the TMP sprite asset. Without a controller the label
			// keeps its serialized text.
			lab_Back.text = "<sprite index=2> " + StringDataMgr.Instance.GetString("Str_Map_06");
		}
	}




    public void OpenCredits()
	{

		if(GlobalManager.Instance.IsConnectXBoxController())
		{
            // The B button closes the credits only if a controller was connected when they opened.
            GamepadController.OnPressButtonB += ClickClose;
        }
        UpdateTextLanguage();
        win_End_Credits.SetActive (true);



    }

	/// <summary>
	/// The cast selects the GameObject overload with a null sender, so this is not a recursive
	/// call.
	/// </summary>
	public void ClickClose()
	{
		ClickClose((GameObject)null);

    }

	/// <summary>
	/// Hides the credits. With a controller, B stops closing them and the settings menu that
	/// opened them gets back the buttons it dropped in ClickCredits, as after its controller map.
	/// </summary>
	void ClickClose(GameObject btn)
	{
		win_End_Credits.SetActive(false);

		if(GlobalManager.Instance.IsConnectXBoxController())
		{
			GamepadController.OnPressButtonB -= ClickClose;
			GamepadController.OnPressButtonB += UISettingMenu.Instance.ClickClose;
			GamepadController.OnPressButtonY += UISettingMenu.Instance.ClickCredits;
			GamepadController.OnPressButtonX += UISettingMenu.Instance.ClickControllerMap;
		}
	}


    // Update is called once per frame
    void Update()
    {

    }

}
