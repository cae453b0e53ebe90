using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The world map's windows (the stage and bonus stage information) and its progress marks.
/// IintProgress locks the stages past the player's progress and shows each stage's stars and
/// saved citizens; CheckStaticStageReward shows each reached stage's bonus stage with its seed
/// reward, locked until all its bonus objectives are done.
/// </summary>
public class UIMap : MonoBehaviour
{
    public static UIMap Instance { get; private set; }

    public GameObject win_StageInfo;
    public GameObject win_BonusStageInfo;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void IintProgress()
    {
        var stages = StageDataMgr.Instance.LstGameStage;
        for (int i = 0; i < stages.Count; i++)
        {
            GameStage gameStage = stages[i];
            gameStage.Locked = i > StageDataMgr.Instance.WorldProgression;

            UIStageObj stageObj = WorldMapCtrl.Instance.GetUIStageObjByStageNum(gameStage.Stage.StageNumber);
            if (stageObj == null)
            {
                continue;
            }

            Button button = stageObj.btn_Stage != null ? stageObj.btn_Stage.GetComponent<Button>() : null;
            if (button != null)
            {
                button.interactable = !gameStage.Locked;
            }

            for (int k = 0; k < 3; k++)
            {
                SetActive(stageObj.arrStar[k], !gameStage.Locked && k < gameStage.GetStar);
                SetActive(stageObj.arrCitizen[k], !gameStage.Locked && IsDigitDone(gameStage.BonusObjectiveDigitCode, k));
            }
        }
    }

    public void CheckStaticStageReward()
    {
        foreach (GameStage gameStage in StageDataMgr.Instance.LstGameStage)
        {
            UIStageObj stageObj = WorldMapCtrl.Instance.GetUIStageObjByStageNum(gameStage.Stage.StageNumber);
            if (stageObj == null)
            {
                continue;
            }

            bool showBonus = gameStage.Stage.HasBonusStage && !gameStage.Locked;
            bool bonusLocked = !AllDigitsDone(gameStage.BonusObjectiveDigitCode);
            SetActive(stageObj.btn_BonusStage, showBonus);
            SetActive(stageObj.btn_BonusStage_SeedObj, showBonus && !bonusLocked);
            SetActive(stageObj.btn_BonusStage_LockObj, showBonus && bonusLocked);
        }
    }

    private static bool IsDigitDone(string digitCode, int index)
    {
        return digitCode != null && index < digitCode.Length && digitCode[index] == '1';
    }

    private static bool AllDigitsDone(string digitCode)
    {
        return !string.IsNullOrEmpty(digitCode) && digitCode.IndexOf('0') < 0;
    }

    private static void SetActive(GameObject go, bool active)
    {
        if (go != null)
        {
            go.SetActive(active);
        }
    }
}
