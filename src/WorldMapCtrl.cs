using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The world map: its stage buttons and landmarks. Each stage of StageDataMgr.LstGameStage has
/// its button in its node under _stageButtonRoot (a boss stage's node also holds its floating
/// icon), named after the stage number ("1-1", "2-10", "1-MiniBoss"),
/// with the bonus stage button "BonusStage" (holding "Seed" and "Lock") and the marks "Star0..2"
/// and "Citizen0..2" inside. NowSelectedStageButton is the button of the stage Pimm stands on
/// (the one gamepad focus returns to when a window closes). Clouds hide the districts not reached
/// yet, and the KO Cafe opens once enough stages are cleared.
/// </summary>
public class WorldMapCtrl : MonoBehaviour
{
    [Serializable]
    public class DistrictCloud
    {
        public string DistrictName;
        public GameObject Cloud;
    }

    public static WorldMapCtrl Instance { get; private set; }

    [SerializeField]
    private Transform _stageButtonRoot;

    [SerializeField]
    private DistrictCloud[] _districtClouds;

    [SerializeField]
    private GameObject _koCafe;

    /// <summary>
    /// How many stages must be cleared (WorldProgression) before the KO Cafe opens.
    /// </summary>
    [SerializeField]
    private int _koCafeOpenProgression = 1;

    private Dictionary<string, UIStageObj> _stageObjs;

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

    /// <summary>
    /// The button of the stage Pimm stands on, or null when there is none.
    /// </summary>
    public Button NowSelectedStageButton
    {
        get
        {
            UIStageObj stage = GetUIStageObjByStageNum(StageDataMgr.Instance.CurrentStageString);
            return stage != null && stage.btn_Stage != null ? stage.btn_Stage.GetComponent<Button>() : null;
        }
    }

    /// <summary>
    /// The stage objects of every stage the map shows, in play order.
    /// </summary>
    public IEnumerable<UIStageObj> AllStageObjs
    {
        get
        {
            BuildStageObjs();
            return _stageObjs.Values;
        }
    }

    /// <summary>
    /// The objects of the stage with that number, or null for a stage the map does not show.
    /// </summary>
    public UIStageObj GetUIStageObjByStageNum(string stageNumber)
    {
        if (string.IsNullOrEmpty(stageNumber))
        {
            return null;
        }
        BuildStageObjs();
        UIStageObj stage;
        return _stageObjs.TryGetValue(stageNumber, out stage) ? stage : null;
    }

    /// <summary>
    /// Opens the KO Cafe once enough stages are cleared.
    /// </summary>
    public void CheckKOCafe()
    {
        if (_koCafe != null)
        {
            _koCafe.SetActive(StageDataMgr.Instance.WorldProgression >= _koCafeOpenProgression);
        }
    }

    /// <summary>
    /// A district stays under its cloud until its first stage is open (reached by the player's
    /// progress, and the district's unlock earned).
    /// </summary>
    public void CheckCloud()
    {
        if (_districtClouds == null)
        {
            return;
        }

        List<GameStage> stages = StageDataMgr.Instance.LstGameStage;
        foreach (var district in _districtClouds)
        {
            if (district == null || district.Cloud == null)
            {
                continue;
            }

            int firstStageIdx = stages.FindIndex(s => s.DistrictName == district.DistrictName);
            bool reached = firstStageIdx >= 0 && !stages[firstStageIdx].Locked;
            district.Cloud.SetActive(!reached);
        }
    }

    private void BuildStageObjs()
    {
        if (_stageObjs != null)
        {
            return;
        }

        _stageObjs = new Dictionary<string, UIStageObj>();
        if (_stageButtonRoot == null)
        {
            return;
        }

        // The stage buttons, each in its stage's node under the root.
        var buttons = new Dictionary<string, Transform>();
        foreach (Button stageButton in _stageButtonRoot.GetComponentsInChildren<Button>(true))
        {
            if (!buttons.ContainsKey(stageButton.name))
            {
                buttons.Add(stageButton.name, stageButton.transform);
            }
        }

        foreach (GameStage gameStage in StageDataMgr.Instance.LstGameStage)
        {
            if (gameStage.Stage == null || _stageObjs.ContainsKey(gameStage.Stage.StageNumber))
            {
                continue;
            }

            Transform button;
            if (!buttons.TryGetValue(gameStage.Stage.StageNumber, out button))
            {
                continue;
            }

            UIStageObj stageObj = new UIStageObj();
            stageObj.data = gameStage;
            stageObj.btn_Stage = button.gameObject;
            stageObj.btn_BonusStage = FindChild(button, "BonusStage");
            stageObj.btn_BonusStage_SeedObj = FindChild(button, "BonusStage/Seed");
            stageObj.btn_BonusStage_LockObj = FindChild(button, "BonusStage/Lock");
            for (int i = 0; i < 3; i++)
            {
                stageObj.arrStar[i] = FindChild(button, "Star" + i);
                stageObj.arrCitizen[i] = FindChild(button, "Citizen" + i);
            }
            _stageObjs.Add(gameStage.Stage.StageNumber, stageObj);
        }
    }

    private static GameObject FindChild(Transform parent, string path)
    {
        Transform child = parent.Find(path);
        return child != null ? child.gameObject : null;
    }
}
