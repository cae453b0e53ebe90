/*
 * Binds one instantiated stage button to its StageData. Init caches the label and adds a click
 * listener. A click stores the stage ID in StageDataMgr, sets the menu's progress flag and loads
 * the play scene.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UIStageBtnObject
{
	public GameObject grp_Stage;
	public Text lab_Name;

	public StageData ThisStageDada;

	private void OnDestroy()
	{
		grp_Stage.GetComponent<Button>().onClick.RemoveAllListeners();
	}

	public void Init(GameObject Obj, StageData data)
	{
		ThisStageDada = data;
		grp_Stage = Obj;
		lab_Name = Obj.transform.Find("lab_Name").GetComponent<Text>();
		grp_Stage.GetComponent<Button>().onClick.AddListener(() => { ClickStage(grp_Stage); });
	}

	public void ClickStage(GameObject btn)
	{
		Debug.Log(ThisStageDada.StageID);
		SceneMenuMgr.Instance.testNewWorldProgress = true;
		StageDataMgr.Instance.NowStageID = ThisStageDada.StageID;
		LoadSceneManager.Instance.LoadScene("CoreMechanicPhase4");
	}
}
