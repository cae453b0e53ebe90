/*
 * Keeps one instance alive across scene loads and runs a one-time setup in Awake: it touches
 * several manager singletons, schedules StartCoroutineFirstTime after 0.15 s, and loads each XML
 * table whose dictionary is still empty. Start, which runs after Awake, applies the saved language
 * and refreshes text in whichever known scene is loaded.
 */
using UnityEngine;

public class GlobalManager : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// The saved "Language" integer is cast directly to the LANGUAGE enum.
		LANGUAGE lan = (LANGUAGE)HamsterSave.GetInt("Language");
		StringDataMgr.Instance.SetLanguage(lan);
		
		if(Application.loadedLevelName=="CoreMechanicPhase4_3DWorldMap")
			UIProgressMenu.Instance.UpdateTextLanguage();
		
		if(Application.loadedLevelName=="MenuScene")
			UIMenu_Stable.Instance.UpdateTextLanguage();
	}

	// Update is called once per frame
	void Update () 
	{

	}

	public LANGUAGE testLanguage;

	public static GlobalManager Instance { get; private set; }
	
	private bool _fighterEntry=false;
	public bool DoingFighterEntry
	{
		get{return _fighterEntry;}
		set{_fighterEntry=value;}
	}
	
	private bool _fighterCountDown=false;
	public bool DoingFighterCountDown
	{
		get{return _fighterCountDown;}
		set{_fighterCountDown=value;}
	}
	
	private bool _initialized=false;
	
	void Awake()
	{
		if(Instance==null)
		{
			Instance = this;
			// Lets this object and its flags survive scene changes.
			DontDestroyOnLoad(gameObject);
		}
		else if(Instance!=this)
		{
			// A later copy removes itself and returns before Initial can run again.
			Destroy(gameObject);
			return;
		}
		
		Initial();
	}

	void Initial()
	{
		// Makes sure the loading below runs at most once per instance.
		if(_initialized) return;
		_initialized=true;
		
		DLCManager.Get();
		UIIAPatterns.Get().Initial();
		EffectDescription.Get().Initial();
		Invoke("StartCoroutineFirstTime",0.15f);

		// Each table loads only when its dictionary is empty, so data already held by the static
		// managers is not loaded twice.
		if(EnemyDataMgr.Instance.dic_EnemyData.Count==0)
		{
			new XmlLoader("XML_Enemy",new DoWithTypeConvertArray(XmlAnalyze.Instance.XML_EnemyData_Analyze));
		}
		if(StageDataMgr.Instance.dic_StageData.Count==0)
		{
			new XmlLoader("XML_Stage",new DoWithTypeConvertArray(XmlAnalyze.Instance.XML_StageData_Analyze));
		}
		if(StageDataMgr.Instance.dic_DistrictData.Count==0)
		{
			new XmlLoader("XML_World",new DoWithTypeConvertArray(XmlAnalyze.Instance.XML_DistrictData_Analyze));
		}
		if(StageDataMgr.Instance.dic_BattleData.Count==0)
		{
			new XmlLoader("XML_BattleData",new DoWithTypeConvertArray(XmlAnalyze.Instance.XML_BattleData_Analyze));
		}
		if(StageDataMgr.Instance.dic_RunnerData.Count==0)
		{
			new XmlLoader("XML_RunnerData",new DoWithTypeConvertArray(XmlAnalyze.Instance.XML_RunnerData_Analyze));
		}
		if(StringDataMgr.Instance.dic_StringTable.Count==0)
		{
			new XmlLoader("XML_StringTable_Tutorial",new DoWithTypeConvertArray(XmlAnalyze.Instance.XML_StringData_Analyze));
			new XmlLoader("XML_StringTable_UI",new DoWithTypeConvertArray(XmlAnalyze.Instance.XML_StringData_Analyze));
		}
		if(AchievementDataMgr.Instance.dic_AchievementData.Count==0)
		{
			new XmlLoader("XML_Achievement",new DoWithTypeConvertArray(XmlAnalyze.Instance.XML_AchievementData_Analyze));
			// Called right after the achievement loader is created, so it relies on that load
			// having filled the data.
			AchievementDataMgr.Instance.InitEachAchievementValue();
		}
		if(AchievementDataMgr.Instance.dic_StatsData.Count==0)
		{
			new XmlLoader("XML_Stats",new DoWithTypeConvertArray(XmlAnalyze.Instance.XML_StatsData_Analyze));
			AchievementDataMgr.Instance.InitEachStatsValue();
		}
		if(AchievementDataMgr.Instance.dic_MoveData.Count==0)
		{
			new XmlLoader("XML_MoveList",new DoWithTypeConvertArray(XmlAnalyze.Instance.XML_MoveData_Analyze));
		}
	}

	/// <summary>
	/// Returns true if any joystick name is exactly 33 characters long. With no joysticks connected
	/// it returns false.
	/// </summary>
	public bool IsConnectXBoxController()
	{
		string[] temp = Input.GetJoystickNames();	
		for(int i = 0; i < temp.Length; ++i)
		{
			if(temp[i].Length == 33)
			{
				return true;
			}
		}
	
		return false;
	}
	void StartCoroutineFirstTime()
	{
	}

}
