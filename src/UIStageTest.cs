/*
 * Wires a fixed array of stage buttons so that each one starts a stage. A click builds a stage ID
 * from the button's name, stores it in StageDataMgr and loads a test scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIStageTest : MonoBehaviour
{

	[SerializeField]
	public GameObject[] btn_Stage;

	public static UIStageTest Instance { get; private set; }

	protected virtual void OnEnable()
	{
		for (int i = 0; i < btn_Stage.Length; i++)
		{
			// The button is copied into a local so each lambda captures its own button rather than
			// the shared loop variable.
			var tempBtn = btn_Stage[i];
			btn_Stage[i].GetComponent<Button>().onClick.AddListener(() => { ClickStage(tempBtn); });
		}
	}

	protected virtual void OnDisable()
	{
		for (int i = 0; i < btn_Stage.Length; i++)
		{
			btn_Stage[i].GetComponent<Button>().onClick.RemoveAllListeners();
		}
	}

	// Use this for initialization
	void Awake()
	{
		//設定傳遞用參數
		Instance = this;
	}

	void Start()
	{
	}

	private void ClickStage(GameObject btn)
	{
		// A button named "btn_Stage3" gives the stage ID "Stage003".
		StageDataMgr.Instance.NowStageID = "Stage00" + btn.name.Replace("btn_Stage", "");
		Application.LoadLevel("CoreMechanicPhase4_testDiffEnemy");
	}
	// Update is called once per frame
	void Update()
	{

	}
}
