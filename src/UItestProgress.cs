/*
 * Drives a two-page stage picker. Start builds one button per district from StageDataMgr. Clicking
 * a district hides the world page and builds numbered buttons for that district's stages, each
 * wrapped in a UIStageBtnObject that starts the stage. Back returns to the world page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UItestProgress : MonoBehaviour
{
	[SerializeField]
	private GameObject WorldBtnPrefeb;
	[SerializeField]
	private GameObject StageBtnPrefeb;

	[SerializeField]
	public GameObject grp_World;
	[SerializeField]
	public GameObject WorldGridPanel;

	[SerializeField]
	public GameObject grp_Stage;
	[SerializeField]
	public Text txt_DistrictName;
	[SerializeField]
	public GameObject StageGridPanel;
	[SerializeField]
	public GameObject btn_Back;

	[SerializeField]
	public List<UIStageBtnObject> LstUIStage = new List<UIStageBtnObject>();

	public static UItestProgress Instance { get; private set; }

	// Use this for initialization
	void Awake()
	{
		//設定傳遞用參數
		Instance = this;
	}

	protected virtual void OnEnable()
	{
		// The listener is added on enable and all listeners are removed on disable, so handlers
		// don't stack.
		btn_Back.GetComponent<Button>().onClick.AddListener(() => { ClickBack(btn_Back); });
	}

	protected virtual void OnDisable()
	{
		btn_Back.GetComponent<Button>().onClick.RemoveAllListeners();
	}

	void Start()
	{
		InitWorld();
	}

	private void InitWorld()
	{
		ClearChild(WorldGridPanel);
		Rect r = WorldGridPanel.GetComponent<RectTransform>().rect;
		// Height is 160 per district; for example, 4 districts give 640.
		WorldGridPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(r.width, StageDataMgr.Instance.dic_DistrictData.Count * 160);
		foreach (DistrictData data in StageDataMgr.Instance.dic_DistrictData.Values)
		{
			GameObject clone = Instantiate(WorldBtnPrefeb);
			clone.name = "grp_World";
			clone.transform.SetParent(WorldGridPanel.transform);
			clone.transform.localScale = new Vector3(1f, 1f, 1f);
			clone.transform.Find("lab_Name").GetComponent<Text>().text = data.DistrictName;
			// The lambda captures clone, which is declared inside the loop, so each button passes
			// itself.
			clone.GetComponent<Button>().onClick.AddListener(() => { ClickWorld(clone); });
		}
	}

	public void ClickWorld(GameObject btn)
	{
		// The label text is read back as the key into dic_DistrictData, so it must stay equal to
		// the DistrictName set in InitWorld.
		string DistrictName = btn.transform.Find("lab_Name").GetComponent<Text>().text;
		WorldPageOpen(false);
		StagePageOpen(DistrictName);
	}

	private void WorldPageOpen(bool open)
	{
		grp_World.SetActive(open);
	}

	private void StagePageOpen(string DistrictName)
	{
		txt_DistrictName.text = DistrictName;
		grp_Stage.SetActive(true);
		ClearChild(StageGridPanel);
		Rect r = StageGridPanel.GetComponent<RectTransform>().rect;
		StageGridPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(r.width, StageDataMgr.Instance.dic_DistrictData[DistrictName].LstStageID.Count * 160);
		// Old wrappers are dropped along with the destroyed buttons, so the list holds only this
		// district's stages.
		LstUIStage.Clear();
		for (int i = 0; i < StageDataMgr.Instance.dic_DistrictData[DistrictName].LstStageID.Count; i++)
		{
			GameObject clone = Instantiate(StageBtnPrefeb);
			clone.name = "grp_Stage";
			clone.transform.SetParent(StageGridPanel.transform);
			clone.transform.localScale = new Vector3(1f, 1f, 1f);
			// Buttons show 1, 2, 3 and so on in the order of the district's LstStageID, and each
			// ID is resolved to its StageData through dic_StageData.
			clone.transform.Find("lab_Name").GetComponent<Text>().text = (i + 1).ToString();

			UIStageBtnObject UiStage = new UIStageBtnObject();
			StageData StageData = StageDataMgr.Instance.dic_StageData[StageDataMgr.Instance.dic_DistrictData[DistrictName].LstStageID[i]];
			UiStage.Init(clone, StageData);
			LstUIStage.Add(UiStage);
		}
	}

	public void ClickBack(GameObject btn)
	{
		WorldPageOpen(true);
		// The stage buttons stay in the hidden page until the next StagePageOpen clears them.
		grp_Stage.SetActive(false);
	}

	private void ClearChild(GameObject group)
	{
		if (group.transform.childCount > 0)
		{
			// Children are listed first and destroyed afterwards; Destroy is deferred to the end
			// of the frame.
			List<GameObject> LstChild = new List<GameObject>();
			foreach (Transform t in group.transform)
			{
				LstChild.Add(t.gameObject);
			}

			while (LstChild.Count > 0)
			{
				GameObject d = LstChild[0];
				LstChild.Remove(d);
				Destroy(d);
			}
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
}
