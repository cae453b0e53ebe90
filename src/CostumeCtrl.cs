/*
 * Switches a character between costume sets, each a serialized pairing of a costume type with a
 * CostumeStructure that owns a root object and renderers grouped by part. SwitchCostume picks the
 * first pair whose type matches, hides every defined root, shows the chosen one and raises
 * SwitchCostumeEvent. SetArmorStage and SetCostumeMaterial act on that chosen structure, so
 * SetCostumeMaterial needs a costume to be chosen first. SetCostumeMaterial looks up per-enemy
 * material names and puts them on the head, body and armor renderers, and CostumeStructure answers
 * part queries through eBitCostumePart flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 衣服的父類檔
/// </summary>
public class CostumeCtrl : MonoBehaviour
{
    /// <summary>
    /// 當變更服裝時的監聽事件
    /// </summary>
    public Action SwitchCostumeEvent;
    [ContextMenuItem("Debug_SwitchCostume", "Debug_SwitchCostume")]
    [SerializeField]
    private eCostumeType _currentType;
    [SerializeField]
    private int _currentArmorStage;
    [SerializeField]
    private CostumeStructurePair[] _defines;
    private CostumeStructure _currentCostume;

    /// <summary>
    /// 切換角色服裝
    /// </summary>
    /// <param name="type"></param>
    public void SwitchCostume(eCostumeType type)
    {
        // Only the first pair with a matching type is used; later pairs of the same type are never
        // reached.
        foreach (CostumeStructurePair data in _defines)
        {
            if (data.CostumeType != type)
            {
                continue;
            }

            _currentType = type;
            _currentCostume = data.CostumeStructure;
            // All roots, the chosen one included, are hidden before the chosen root is shown,
            // leaving only the chosen root active.
            DeactiveAllCostume();
            ActiavteCostume();
            if (SwitchCostumeEvent != null)
            {
                SwitchCostumeEvent();
            }
            return;
        }

        // A missing NONE entry is expected, since GetCurrentCostume tries it as its first
        // fallback, so it is not logged.
        if (type == eCostumeType.NONE)
        {
            return;
        }

        Debug.LogWarning(gameObject + " doesn't find the costume: " + type);
    }

    /// <summary>
    /// 切換mat
    /// </summary>
    public void SetCostumeMaterial()
    {
        // Needs an EnemyCtrlPhase4 on the same object and an entry for its ID in the enemy data
        // table.
        string enemyID = gameObject.GetComponent<EnemyCtrlPhase4>().EnemyID;
        string costumeMat = EnemyDataMgr.Instance.dic_EnemyData[enemyID].CostumeMaterial;

        if (costumeMat == string.Empty)
        {
            return;
        }

        //取得目標角色的材質
        List<string> matPath = new List<string>();
        // The field is a comma-separated list: the first name is the body material and an optional
        // second is the armor material, so "a,b" gives both and "a" leaves armor null.
        matPath.AddRange(costumeMat.Split(','));

        var main = CostumeMaterialDescription.Get();
        // Initial must come before the lookups and Destroy follows them; the found materials are
        // kept in locals.
        main.Initial();
        Material body = main.GetCostumeMaterial(matPath[0]);
        Material armor = matPath.Count == 1 ? null : main.GetCostumeMaterial(matPath[1]);
        main.Destroy();

        //更換情緒頭及身體的材質
        List<Renderer> headAndBody = new List<Renderer>();
        headAndBody.AddRange(_currentCostume.GetMeshes(eBitCostumePart.HEAD));
        headAndBody.AddRange(_currentCostume.GetMeshes(eBitCostumePart.BODY));

        for (int index = 0; index < headAndBody.Count; index++)
        {
            // A null body material leaves each renderer's current material in place.
            headAndBody[index].material = body == null ? headAndBody[index].material : body;
        }

        //更換頭盔及身體護甲的材質
        List<Renderer> armors = new List<Renderer>();
        armors.AddRange(_currentCostume.GetMeshes(eBitCostumePart.ARMOR));

        for (int index = 0; index < armors.Count; index++)
        {
            // Renderer.materials returns a copy of the array, so the edits go into this copy and
            // are written back below; changing the returned array alone would not affect the
            // renderer.
            Material[] materials = armors[index].materials;

            for (int subIndex = 0; subIndex < armors[index].materials.Length; subIndex++)
            {
                //有名子帶有Armor或者Amor的就替換armor的材質
                if (armors[index].materials[subIndex].name.Contains("Armor") || armors[index].materials[subIndex].name.Contains("Amor"))
                {
                    materials[subIndex] = armor == null ? materials[subIndex] : armor;
                }
                //否則就替換body的材質
                else
                {
                    materials[subIndex] = body == null ? materials[subIndex] : body;
                }
            }

            armors[index].materials = materials;
        }

        // Raised so listeners react to a material change the same way as to a costume switch.
        if (SwitchCostumeEvent != null)
        {
            SwitchCostumeEvent();
        }
    }

    /// <summary>
    /// 取得服裝狀態，用於在場景轉換中傳遞狀態
    /// </summary>
    /// <returns></returns>
    public eCostumeType GetCurrentCostumeType()
    {
        return _currentType;
    }

    /// <summary>
    /// 設定目前護甲裝備數(前提是該衣服有護甲,反之則不生效，請為裝備護甲的衣服加上護甲Mesh)
    /// </summary>
    /// <param name="stage"></param>
    public void SetArmorStage(int stage)
    {
        if (_currentCostume == null || _currentCostume.Armors.Length == 0)
        {
            return;
        }

        Renderer[] armors = _currentCostume.Armors;

        foreach (Renderer armor in armors)
        {
            armor.enabled = false;
        }

        // Stage is 1-based: with three armor renderers, stage 2 enables index 1, while stage 0 or
        // anything above 3 leaves all armors hidden and keeps the previously stored stage.
        int armorIndex = stage - 1;

        if (armorIndex < 0 || armorIndex >= armors.Length)
        {
            return;
        }

        armors[armorIndex].enabled = true;
        _currentArmorStage = stage;
    }

    public void ActiavteCostume()
    {
        if (_currentCostume != null)
        {
            _currentCostume.Actiavte();
        }
    }

    public void DeactiveCostume()
    {
        if (_currentCostume != null)
        {
            _currentCostume.Deactivate();
        }
    }

    /// <summary>
    /// Hides every defined costume, not just the current one.
    /// </summary>
    public void DeactiveAllCostume()
    {
        foreach (CostumeStructurePair data in _defines)
        {
            data.CostumeStructure.Deactivate();
        }
    }

    /// <summary>
    /// 取得目前使用的衣服結構體(為取得gameObject，請自行使用gameObject後續才有其他動作，千萬不要修改returnValue的gameObject，ex:OnDestory)
    /// </summary>
    /// <returns></returns>
    public CostumeStructure GetCurrentCostume()
    {
        // Falls back first to a NONE costume and then to a CANAL costume when none is chosen; each
        // fallback works only if _defines has a pair of that type, and otherwise a log asks for a
        // default.
        if (_currentCostume == null)
        {
            SwitchCostume(eCostumeType.NONE);
        }
        else
        {
            return _currentCostume;
        }
        if (_currentCostume == null)
        {
            SwitchCostume(eCostumeType.CANAL);
        }
        else
        {
            return _currentCostume;
        }

        if (_currentCostume == null)
        {
            Debug.Log(gameObject.name + " need to at least set a defualt costume.");
        }

        return _currentCostume;
    }

    /// <summary>
    /// Reached from the inspector context menu on _currentType, it reapplies the serialized type
    /// and armor stage.
    /// </summary>
    private void Debug_SwitchCostume()
    {
        SwitchCostume(_currentType);
        SetArmorStage(_currentArmorStage);
    }

    public void Debug_SwitchNextCostume()
    {
        // If the current type is not found, the index stays 0 and the next costume is the second
        // entry.
        int currentCostumeIndex = 0;

        for (int index = 0; index < _defines.Length; index++)
        {
            var costumeData = _defines[index];

            if (costumeData.CostumeType == _currentType)
            {
                currentCostumeIndex = index;
                break;
            }
        }

        currentCostumeIndex++;
        // Wraps to the first entry: with three defines and the current one at index 2, the next
        // index is 3, which becomes 0.
        currentCostumeIndex = currentCostumeIndex >= _defines.Length ? 0 : currentCostumeIndex;
        _currentType = _defines[currentCostumeIndex].CostumeType;
        SwitchCostume(_currentType);
    }

    #region -- Properties --
    public eCostumeType CurrentType
    {
        get { return _currentType; }
    }

    public int CurrentArmorStage
    {
        get { return _currentArmorStage; }
    }


    /// <summary>
    /// Returns the serialized array itself, so changes made through it alter this component's
    /// definitions.
    /// </summary>
    public CostumeStructurePair[] Defines
    {
        get { return _defines; }
    }
    #endregion
}

/// <summary>
/// 衣服類型與衣服結構體兼衣服動畫的關聯表
/// </summary>
[Serializable]
public class CostumeStructurePair
{
    [SerializeField]
    private eCostumeType _costumeType;
    [SerializeField]
    private CostumeStructure _costumeStructure;
    [SerializeField]
    private RuntimeAnimatorController _usingController;

    public eCostumeType CostumeType
    {
        get { return _costumeType; }
    }

    public CostumeStructure CostumeStructure
    {
        get { return _costumeStructure; }
    }

    /// <summary>
    /// 此服裝使用的特製化AnimatorController，用於讓跟服裝相連結的動作，可以針對服裝做出不同的動作。
    /// ex:服裝1跑步揮手，服裝2跑步扶眼鏡，如果放在main AnimatorController會導致一些狀態或blendtree混淆
    /// </summary>
    public RuntimeAnimatorController UsingController
    {
        get { return _usingController; }
    }
}

/// <summary>
/// 衣服結構體，用來集中管理一組衣服的Mesh構造
/// </summary>
[Serializable]
public class CostumeStructure
{
    [SerializeField]
    private GameObject _root;
    [SerializeField]
    private Renderer _eyes;
    [SerializeField]
    private Renderer _head;
    [SerializeField]
    private Renderer _body;
    [SerializeField]
    private Renderer[] _armors;
    [SerializeField]
    private Renderer[] _others;

    #region -- API --

    /// <summary>
    /// 啟用此衣服
    /// </summary>
    public void Actiavte()
    {
        if (_root != null)
        {
            _root.SetActive(true);
        }
    }

    /// <summary>
    /// 關閉此衣服
    /// </summary>
    public void Deactivate()
    {
        if (_root != null)
        {
            _root.SetActive(false);
        }
    }

    /// <summary>
    /// 確認此衣服是否有啟用中
    /// </summary>
    /// <returns></returns>
    public bool IsActivated()
    {
        return _root.activeSelf;
    }

    /// <summary>
    /// True only when every bit of bitType is set in bitMask, so a combined flag passed as bitType
    /// requires all its parts.
    /// </summary>
    private bool BitCheck(eBitCostumePart bitMask, eBitCostumePart bitType)
    {
        return (bitMask & bitType) == bitType;
    }

    /// <summary>
    /// 取得服裝裡的所有Mesh，有效BitMask請參照定義
    /// </summary>
    /// <param name="bitMask">BitMask</param>
    /// <returns></returns>
    public Renderer[] GetMeshes(eBitCostumePart bitMask)
    {
        // Collects parts in a fixed order: eyes, head, body, then every armor and every other
        // renderer, so HEAD|ARMOR with two armors returns the head followed by both armors. Single
        // parts are skipped when unassigned, while the armor and other arrays are copied as they
        // are.
        IList<Renderer> result = new List<Renderer>();

        if (BitCheck(bitMask, eBitCostumePart.EYES) && _eyes != null)
        { result.Add(_eyes); }

        if (BitCheck(bitMask, eBitCostumePart.HEAD) && _head != null)
        { result.Add(_head); }

        if (BitCheck(bitMask, eBitCostumePart.BODY) && _body != null)
        { result.Add(_body); }

        if (BitCheck(bitMask, eBitCostumePart.ARMOR))
        {
            foreach (Renderer renderer in _armors)
            {
                result.Add(renderer);
            }
        }

        if (BitCheck(bitMask, eBitCostumePart.OTHERS))
        {
            foreach (Renderer renderer in _others)
            {
                result.Add(renderer);
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// 添加Mesh到服裝裡(目前只有OTHERS可以用)
    /// </summary>
    /// <param name="r">欲添加的Mesh</param>
    /// <param name="bitMask">BitMask</param>
    /// <returns>False代表AddError</returns>
    public bool AddMesh(Renderer r, eBitCostumePart bitMask)
    {
        if (r == null)
        {
            return false;
        }

        // Only the OTHERS flag is accepted, and a renderer already present is rejected so it is
        // not listed twice.
        if (BitCheck(bitMask, eBitCostumePart.OTHERS))
        {
            if (_others.Contains(r))
            {
                return false;
            }

            // The serialized array is rebuilt with the new renderer appended at the end.
            IList<Renderer> list = _others.ToList();
            list.Add(r);
            _others = list.ToArray();
            return true;
        }

        return false;
    }
    #endregion

    /// <summary>
    /// Exposes the live array, which SetArmorStage indexes by stage.
    /// </summary>
    public Renderer[] Armors
    {
        get { return _armors; }
    }
}
