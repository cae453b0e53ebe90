/*
 * Holds the item catalogue keyed by ID, four equipped slots and the live effect objects built from
 * them. InitEquipItem turns each equipped ID into a BaseEquipmentItem subclass through
 * CheckItemClass, calls its Inital and keeps it in LstEquipmentItem. DestroyEquipItem calls
 * Destroy on each of them and empties the list, so the two calls bracket a stage. Unlock state
 * comes from comparing each item's UnlockStage with stage progress, and newly unlocked IDs are
 * appended to a saved string.
 */
using UnityEngine;
using System.Collections.Generic;
using Ellerel.EquipmentItem.CustomStructure;

public class ItemDataMgr
{

    /// <summary>
    /// Created lazily by the Instance getter.
    /// </summary>
    static ItemDataMgr _Instance;
    /// <summary>
    /// Keyed by ItemID. CheckItemClass indexes it directly, so an equipped ID that is missing here
    /// throws KeyNotFoundException.
    /// </summary>
    public Dictionary<string, ItemData> dic_ItemData = new Dictionary<string, ItemData>();
    /// <summary>
    /// Four slots where null means empty. InitEquipItem and CheckIsEquipThisItem skip null entries.
    /// </summary>
    public ItemData[] NowEquiped = new ItemData[4];
    /// <summary>
    /// Resources folder prefix used for item prefabs and jacket textures.
    /// </summary>
    public static readonly string ITEM_PATH = "Item/";
    /// <summary>
    /// Resources folder prefix used for item icon sprites.
    /// </summary>
    public static readonly string ICON_PATH = "Item/Icon/";
    /// <summary>
    /// Set to 1 and 0 by the begin and end handlers of WeakKOItem and WeakExecution2EnemiesItem, so
    /// the last event to fire decides its value.
    /// </summary>
    public int ExecutionTimesParameter;
    /// <summary>
    /// Rebuilt by InitEquipItem and emptied by DestroyEquipItem.
    /// </summary>
    public List<BaseEquipmentItem> LstEquipmentItem = new List<BaseEquipmentItem>();
    /// <summary>
    /// Replaced on each call to CheckCurrentUnlockItem with the items that unlock at the given
    /// stage.
    /// </summary>
    public List<ItemData> CurrentStageUnlockItems = new List<ItemData>();
    public string ShowUnlockItemInShop = string.Empty;
    /// <summary>
    /// Item IDs concatenated with no separator by CheckCurrentUnlockItem and saved under
    /// "ShowNewItemIDList". It is only appended to, never cleared here.
    /// </summary>
    public string ShowNewItemIDList = string.Empty;

    /// <summary>
    /// Creates the single instance on first read and returns the same object afterwards.
    /// </summary>
    public static ItemDataMgr Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new ItemDataMgr();
                if (_Instance == null)
                {
                    return null;
                }
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Set from DLC ownership in Init or forced to true by UnlockKickstartersItem. GetItemList
    /// reads it to decide whether items with an empty UnlockStage are listed.
    /// </summary>
    public bool ShowKickstarterItem;

    /// <summary>
    /// Refreshes the kickstarter flag and empties the catalogue, so dic_ItemData must be filled
    /// again after this call.
    /// </summary>
    public void Init()
    {
        ShowKickstarterItem = DLCManager.Get().HasDLC(eDLCType.KICKSTARTER_SET);
        dic_ItemData.Clear();
    }

    /// <summary>
    /// Shows the kickstarter items at once and asks DLCManager to unlock the set on mobile.
    /// </summary>
    public void UnlockKickstartersItem()
    {
        ShowKickstarterItem = true;
        DLCManager.Get().Mobile_UnlockDLC(eDLCType.KICKSTARTER_SET);
    }

    /// <summary>
    /// Returns the catalogue items of one type in dictionary enumeration order. An item with a
    /// non-empty UnlockStage, including a null one, is always listed. An item with an empty
    /// UnlockStage is listed only when ShowKickstarterItem is true, because the else-if condition
    /// reduces to that flag. For example, an item with UnlockStage "" is left out while the flag is
    /// false.
    /// </summary>
    public List<ItemData> GetItemList(ItemType type)
    {
        List<ItemData> lst = new List<ItemData>();

        foreach (ItemData item in dic_ItemData.Values)
        {
            if (item.Type == type)
            {
                // null is not equal to string.Empty, so an item whose UnlockStage is null takes
                // this branch.
                if (item.UnlockStage != string.Empty)
                {
                    lst.Add(item);
                }
                else if ((item.UnlockStage == string.Empty && ShowKickstarterItem) || ShowKickstarterItem)
                {
                    lst.Add(item);
                }

            }
        }

        return lst;
    }

    /// <summary>
    /// Position of the item within its filtered type list, or -1 if the list leaves it out, such as
    /// a hidden kickstarter item.
    /// </summary>
    public int GetItemIdx(ItemData item)
    {
        List<ItemData> lst = GetItemList(item.Type);
        return lst.IndexOf(item);
    }

    /// <summary>
    /// Returns the item just before this one in its filtered type list. Returns null when it is
    /// first (index 0) or absent (index -1).
    /// </summary>
    public ItemData GetPreItem(ItemData item)
    {
        List<ItemData> lst = GetItemList(item.Type);
        int itemIdx = lst.IndexOf(item);

        if (itemIdx >= 1)
        {
            return lst[itemIdx - 1];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Rebuilds the effect objects from the equipped slots. For stage IDs starting with "StageT" it
    /// returns before clearing, so the previous list stays. Clear drops old objects without calling
    /// Destroy, so their event handlers are only removed if DestroyEquipItem ran first.
    /// </summary>
    public void InitEquipItem()
    {
        if(StageDataMgr.Instance.NowStageID.StartsWith("StageT"))
            return;
        
        LstEquipmentItem.Clear();
        for (int i = 0; i < NowEquiped.Length; ++i)
        {
            if (NowEquiped[i] != null)
            {
                CheckItemClass(NowEquiped[i].ItemID);
            }
        }
    }

    /// <summary>
    /// Maps an equipped ID to its effect class, calls Inital with that ID's catalogue entry and
    /// stores the object. Some IDs break without creating anything, and an ID that matches no case
    /// adds nothing. A class shared by several IDs, such as JCSetItem for HAT_014, GLASSES_002 and
    /// SHIRT_008, gives one separate instance per equipped ID.
    /// </summary>
    void CheckItemClass(string ItemID)
    {
        switch (ItemID)
        {
            //Hat
            case "HAT_001":
                {
                    ReduceDmgFromRegularATKItem item = new ReduceDmgFromRegularATKItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
                
            case "HAT_014":
                {
                    JCSetItem item = new JCSetItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
                
            case "HAT_007":
                {
                    IncreaseHPItem item = new IncreaseHPItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "HAT_004":
                {
                    KOsCostMoreItem item = new KOsCostMoreItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "HAT_005":
                {
                    KO2EnemiesItem item = new KO2EnemiesItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "HAT_006":
                {
                    DOTLessTimeItem item = new DOTLessTimeItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "HAT_008":
                {
                    EnemyLessWeaponItem item = new EnemyLessWeaponItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            //Glass
            case "GLASSES_002":
                {
                    JCSetItem item = new JCSetItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
                
            // This ID creates no effect object.
            case "GLASSES_001":
                break;
            case "GLASSES_003":
                {
                    GoodieBagsStayLongerItem item = new GoodieBagsStayLongerItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
                
            // This ID creates no effect object.
            case "GLASSES_004":
                break;
                
            case "GLASSES_006":
                {
                    ReduceAllDmgItem item = new ReduceAllDmgItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "GLASSES_007":
                {
                    SlowerTIAItem item = new SlowerTIAItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "GLASSES_005":
                {
                    IncreaseEnemyDmgAndStatusEffectItem item = new IncreaseEnemyDmgAndStatusEffectItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "GLASSES_008":
                {
                    LongerReArmTimeItem item = new LongerReArmTimeItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "GLASSES_009":
                {
                    ImmunityDOTItem item = new ImmunityDOTItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            //Glove
            case "GLOVE_001":
                {
                    RegenHPByKOItem item = new RegenHPByKOItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "GLOVE_002":
                {
                    NoGoodieBagsItem item = new NoGoodieBagsItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "GLOVE_003":
                {
                    FasterTIAItem item = new FasterTIAItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "GLOVE_004":
                {
                    ComboGetKOPointsItem item = new ComboGetKOPointsItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "GLOVE_005":
                {
                    ReduceDmgFromTIAItem item = new ReduceDmgFromTIAItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            // The same class as GLOVE_007, but with a 0.7 multiplier. The multiplier is set before
            // Inital so that Inital already sees it.
            case "GLOVE_006":
                {
                    LessHitsEexecutionItem item = new LessHitsEexecutionItem();
                    item.KOPointMultiplier = 0.7f;
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            // The same class as GLOVE_006, but with a 0.5 multiplier, also set before Inital.
            case "GLOVE_007":
                {
                    LessHitsEexecutionItem item = new LessHitsEexecutionItem();
                    item.KOPointMultiplier = 0.5f;
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;

            case "GLOVE_008":
                {
                    KO3EnemiesItem item = new KO3EnemiesItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;

            case "GLOVE_009":
                {
                    WeakKOItem item = new WeakKOItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
                
            //Shirt
            case "SHIRT_004":
                {
                    AlwaysDOTItem item = new AlwaysDOTItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "SHIRT_001":
                {
                    RegularAtkDmgItem item = new RegularAtkDmgItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "SHIRT_002":
                {
                    ShortenTIASequenceItem item = new ShortenTIASequenceItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "SHIRT_007":
                {
                    StoreAdditionalExecutionItem item = new StoreAdditionalExecutionItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "SHIRT_008":
                {
                    JCSetItem item = new JCSetItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "SHIRT_009":
                {
                    RegenHPOverTimeItem item = new RegenHPOverTimeItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "SHIRT_003":
                {
                    GoodieBagsHealMoreItem item = new GoodieBagsHealMoreItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "SHIRT_005":
                {
                    SlowerEnemyWindupItem item = new SlowerEnemyWindupItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            case "SHIRT_006":
                {
                    ReduceDmgFromBlockingPushItem item = new ReduceDmgFromBlockingPushItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
            // This ID creates no effect object.
            case "HAT_002":
                break;
            case "HAT_003":
                {
                    MoreHitMorePowerExecutionItem item = new MoreHitMorePowerExecutionItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);

                }
                break;
            // This ID creates no effect object.
            case "HAT_009":
                break;

            // These IDs get a plain BaseEquipmentItem, with base initialisation and no custom
            // effect class.
            case "HAT_010":
            case "HAT_011":
            case "HAT_012":
            case "HAT_013":
            case "GLASSES_010":
            case "GLASSES_011":
            case "GLASSES_012":
            case "GLASSES_013":
            case "SHIRT_010":
            case "SHIRT_011":
            case "SHIRT_012":
            case "SHIRT_013":
            case "HAT_020":
            case "HAT_021":
            case "HAT_022":
            case "HAT_023":
            case "GLASSES_020":
            case "GLASSES_021":
            case "GLASSES_022":
            case "GLASSES_023":
            case "SHIRT_020":
            case "SHIRT_021":
            case "SHIRT_022":
            case "SHIRT_023":
            case "GLOVE_010":
            case "GLOVE_011":
            case "GLOVE_012":
            case "GLOVE_013":
            case "GLOVE_020":
            case "GLOVE_021":
            case "GLOVE_022":
            case "GLOVE_023":
                {                   
                    BaseEquipmentItem item = new BaseEquipmentItem();
                    item.Inital(dic_ItemData[ItemID]);
                    LstEquipmentItem.Add(item);
                }
                break;
        }

    }

    /// <summary>
    /// Calls Destroy on each effect object so that subclasses can unsubscribe from
    /// GenericEventManager, then empties the list. Calling it on an empty list does nothing.
    /// </summary>
    public void DestroyEquipItem()
    {
        for (int i = 0; i < LstEquipmentItem.Count; ++i)
        {
            LstEquipmentItem[i].Destroy();
        }
        LstEquipmentItem.Clear();
    }

    /// <summary>
    /// Recomputes IsLock for every catalogue item in one of three ways. An empty UnlockStage
    /// unlocks the item. An UnlockStage containing "Complete" unlocks only when that stage's
    /// bonus-objective code is "111". Any other UnlockStage unlocks when its progression index is
    /// below WorldProgression.
    /// </summary>
    public void CheckItemUnlock()
    {
        foreach (ItemData item in dic_ItemData.Values)
        {
            if (item.UnlockStage == string.Empty)
            {
                item.IsLock = false;
                continue;
            }
            else if (item.UnlockStage.Contains("Complete"))
            {
                // Removing the suffix leaves the stage number to look up. For example, "X
                // (Complete Bonus Obj.)" becomes "X".
                string temp = item.UnlockStage.Replace(" (Complete Bonus Obj.)", string.Empty);
                string strBonusObjDigitCode = StageDataMgr.Instance.GetGameStageByStageNum(temp).BonusObjectiveDigitCode;

                if (strBonusObjDigitCode == "111")
                {
                    item.IsLock = false;
                }
                else
                {
                    item.IsLock = true;
                }
                continue;
            }

            // The comparison is strict. With WorldProgression 5, an index of 4 unlocks the item,
            // while an index of 5 keeps it locked.
            int stage1Idx = StageDataMgr.Instance.GetStageNumberProgressionIdx(item.UnlockStage);

            if (stage1Idx < StageDataMgr.Instance.WorldProgression)
            {
                item.IsLock = false;
            }
            else
            {
                item.IsLock = true;
            }
        }
    }

    /// <summary>
    /// Uses exact string matching, so an item whose UnlockStage carries the bonus-objective suffix
    /// does not match a plain stage number.
    /// </summary>
    List<ItemData> GetItenDataByUnlockStageNumber(string UnlockStage)
    {
        List<ItemData> lst = new List<ItemData>();
        foreach (ItemData item in dic_ItemData.Values)
        {
            if (item.UnlockStage == UnlockStage)
            {
                lst.Add(item);
            }
        }
        return lst;
    }


    /// <summary>
    /// Sets CurrentStageUnlockItems to the items that unlock at StageNumber and appends their IDs
    /// to ShowNewItemIDList. For example, items "A" and "B" add "AB". The string is saved only when
    /// at least one item matched, so a stage with no unlocks triggers no save.
    /// </summary>
    public void CheckCurrentUnlockItem(string StageNumber)
    {
        List<ItemData> tempLst = GetItenDataByUnlockStageNumber(StageNumber);

        CurrentStageUnlockItems.Clear();
        CurrentStageUnlockItems.AddRange(tempLst);

        for (int i = 0; i < tempLst.Count; ++i)
        {
            Instance.ShowNewItemIDList+=tempLst[i].ItemID;
        }

        if(tempLst.Count>0)
        {
            HamsterSave.SetString("ShowNewItemIDList",Instance.ShowNewItemIDList);
            HamsterSave.Save(false);
        }
    }

    /// <summary>
    /// Scans the four slots through Instance and stops at the first ID match. It returns false when
    /// no slot matches or all slots are empty.
    /// </summary>
    public bool CheckIsEquipThisItem(string itemID)
    {
        bool result = false;

        for (int i = 0; i < Instance.NowEquiped.Length; ++i)
        {
            if (Instance.NowEquiped[i] != null)
            {
                if (Instance.NowEquiped[i].ItemID == itemID)
                {

                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Loads a prefab from Resources under ITEM_PATH. Resources.Load returns null if nothing of
    /// that type exists at the path.
    /// </summary>
    public GameObject GetItemPrefab(string name)
    {
        return Resources.Load<GameObject>(ITEM_PATH + name);
    }

    /// <summary>
    /// Uses the same folder as GetItemPrefab and differs only in asking for a Texture2D.
    /// </summary>
    public Texture2D GetJacketTexture(string name)
    {
        return Resources.Load<Texture2D>(ITEM_PATH + name);
    }

    /// <summary>
    /// Loads the icon sprite from the Icon subfolder.
    /// </summary>
    public Sprite GetItemIcon(string name)
    {
        string itemPath = ICON_PATH + name;
        return Resources.Load<Sprite>(itemPath);
    }

    /// <summary>
    /// Adds up ExtendTIADurationRatio over the current effect objects, so an empty list gives 0.
    /// SlowerTIAItem sets 0.25 in its constructor, so with it equipped and every other item adding
    /// 0 the result is 0.25.
    /// </summary>
    public float GetExtendTIADurationRatio()
    {
        float result = 0f;
        foreach (BaseEquipmentItem item in LstEquipmentItem)
        {
            result += item.ExtendTIADurationRatio;
        }
        return result;
    }
}
