/*
 * Picks which enemy IDs a battle spawns and maps enemy settings to equipment and names.
 * GetBattleEnemyID reads the stage's battle entry from StageDataMgr and draws IDs from its
 * appearance table. It then moves special enemies near the end of the list and applies the demo
 * and tutorial overrides from SceneMenuMgr. The weapon lookup reads the shared dic_EnemyData
 * table, so that table must hold the enemy's ID before it is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyDataMgr
{
    /// <summary>
    /// Created lazily by the Instance getter on first read; the constructor does no work.
    /// </summary>
    private static EnemyDataMgr _Instance = null;

    /// <summary>
    /// Only read in this class; a missing enemy ID makes GetCurrentWeaponEquipmentType throw
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<string, EnemyData> dic_EnemyData = new Dictionary<string, EnemyData>();

    public static EnemyDataMgr Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new EnemyDataMgr();
                if (_Instance == null)
                    return null;
            }
            return _Instance;
        }
    }

    public EnemyDataMgr()
    {
    }

    /// <summary>
    /// Draws EnemyCount IDs with replacement by roulette wheel: a float between 0 and the sum of
    /// Percent is matched against running sums. With percents 50, 30 and 20 and a draw of 65, the
    /// sums go 50 then 80, so the second ID is added. An empty chance list adds nothing, so the
    /// result can be shorter than EnemyCount.
    /// </summary>
    public List<string> GetBattleEnemyID_OLD(string StageID)
    {
        List<string> lstEnemyID = new List<string>();
        string battleType = StageDataMgr.Instance.dic_StageData[StageID].UsingID;
        for (int k = 0; k < StageDataMgr.Instance.dic_BattleData[battleType].EnemyCount; k++)
        {
            float totalChance = 0.0f;
            for (int i = 0; i < StageDataMgr.Instance.dic_BattleData[battleType].LstEnemyAppearChance.Count; i++)
            {
                totalChance += StageDataMgr.Instance.dic_BattleData[battleType].LstEnemyAppearChance[i].Percent;
            }

            float randomValue = UnityEngine.Random.Range(0.0f, totalChance);
            float ReferenceValue = 0;
            for (int j = 0; j < StageDataMgr.Instance.dic_BattleData[battleType].LstEnemyAppearChance.Count; j++)
            {
                ReferenceValue += StageDataMgr.Instance.dic_BattleData[battleType].LstEnemyAppearChance[j].Percent;
                if (randomValue <= ReferenceValue)
                {
                    lstEnemyID.Add(StageDataMgr.Instance.dic_BattleData[battleType].LstEnemyAppearChance[j].EnemyID);
                    break;
                }
            }
        }
        return lstEnemyID;
    }

    /// <summary>
    /// Draws without replacement from a pool that holds each ID (int)Percent times, so 12.7 gives
    /// 12 copies and anything under 1 gives none. When the pool runs out it is refilled from
    /// EnemyArrayFull, so each full cycle matches the ratios exactly. With A at 2, B at 1 and
    /// EnemyCount 4, the first three picks are two A and one B in random order, and the fourth
    /// comes from the refilled pool.
    /// </summary>
    public List<string> GetBattleEnemyID(string StageID)
    {
        List<string> lstEnemyID = new List<string>();
        string battleType = StageDataMgr.Instance.dic_StageData[StageID].UsingID;

        // 處理機率，並以一維陣列實作:
        List<string> enemyArray = new List<string>();
        for (int i = 0; i < StageDataMgr.Instance.dic_BattleData[battleType].LstEnemyAppearChance.Count; i++)
        {
            for (int j = 0; j < (int)StageDataMgr.Instance.dic_BattleData[battleType].LstEnemyAppearChance[i].Percent; j++)
            {
                enemyArray.Add(StageDataMgr.Instance.dic_BattleData[battleType].LstEnemyAppearChance[i].EnemyID);
            }
        }

        List<string> EnemyArrayFull = new List<string>();
        EnemyArrayFull.AddRange(enemyArray);

        for (int k = 0; k < StageDataMgr.Instance.dic_BattleData[battleType].EnemyCount; k++)
        {
            // If the pool is still empty after refilling, Random.Range(0, 0) returns 0 and
            // indexing the list throws ArgumentOutOfRangeException.
            if (enemyArray.Count <= 0)
                enemyArray.AddRange(EnemyArrayFull);

            // 隨機抓取位置並 切割:
            int randomValue = UnityEngine.Random.Range(0, enemyArray.Count);
            lstEnemyID.Add(enemyArray[randomValue]);
            enemyArray.RemoveAt(randomValue);
        }

        // IDs starting with "Special" are pulled out, keeping their order, and put back as one
        // block near the end.
        List<string> tempSpecial = new List<string>();
        for (int k = 0; k < lstEnemyID.Count; k++)
        {
            if (lstEnemyID[k].StartsWith("Special"))
                tempSpecial.Add(lstEnemyID[k]);
        }
        for (int k = 0; k < tempSpecial.Count; k++)
        {
            // Remove deletes only the first match per call; tempSpecial holds every occurrence, so
            // duplicates are all removed.
            lstEnemyID.Remove(tempSpecial[k]);
        }

        // The int overload excludes its upper bound, so rand is 0 or 1 and the block lands before
        // the last one or the last two regular IDs. With five regular IDs the block is inserted at
        // index 4 or 3; with fewer regular IDs the index is clamped to 0.
        int rand = UnityEngine.Random.Range(0, 2);
        int oIndex = 1;
        if (rand % 2 == 0)
            oIndex = 1;
        else
            oIndex = 2;
        int index = lstEnemyID.Count - oIndex;
        if (index < 0)
            index = 0;
        lstEnemyID.InsertRange(index, tempSpecial);

        // In demo mode the drawn list is replaced by up to the first three IDs of the "DemoBattle"
        // entry, in table order, and E3_DEMO_SpawnIdx ends equal to that count.
        if (SceneMenuMgr.Instance.E3_DEMO)
        {
            SceneMenuMgr.Instance.E3_DEMO_SpawnIdx = 0;
            lstEnemyID.Clear();
            for (int k = 0; k < 3; k++)
            {
                if (k < StageDataMgr.Instance.dic_BattleData["DemoBattle"].LstEnemyAppearChance.Count)
                    lstEnemyID.Add(StageDataMgr.Instance.dic_BattleData["DemoBattle"].LstEnemyAppearChance[k].EnemyID);
            }
            SceneMenuMgr.Instance.E3_DEMO_SpawnIdx += lstEnemyID.Count;
        }

        // 如果是教學關(Stage: 1-1 1st battle)要強制使用 MOKJIN ENEMY waepon model
        if (SceneMenuMgr.Instance.TestUsingMOKUJINinTutorial && StageDataMgr.Instance.CurrentStageString == "1-1")
        {
            // Runs after the demo override, so demo IDs get the suffix too.
            for (int i = 0; i < lstEnemyID.Count; i++)
                lstEnemyID[i] = lstEnemyID[i] + "_MKJ";
        }

        return lstEnemyID;
    }

    /// <summary>
    /// Maps the enemy's table weapon and its current ArmedState to an equipment type. Level 0 is
    /// NONE. For board, sewer cover, pan and riot shield, higher levels give less broken pieces,
    /// while both bottle levels give the same complete bottle. Any level or weapon not listed falls
    /// through to NONE, so a PAN at level 3 gives MEDIUM_PAN and at level 4 gives NONE.
    /// </summary>
    public eEnemyEquipmentType GetCurrentWeaponEquipmentType(EnemyCtrlPhase4 enemy)
    {
        eWeaponType weaponType = dic_EnemyData[enemy.EnemyID].Weapon;
        int weaponArmedLevel = enemy.ArmedState;
        switch (weaponType)
        {
            case eWeaponType.BEER:
                switch (weaponArmedLevel)
                {
                    case 0:
                        return eEnemyEquipmentType.NONE;
                    case 1:
                        return eEnemyEquipmentType.SMALL_COMPLETE_BEER_BOTTLE;
                    case 2:
                        return eEnemyEquipmentType.SMALL_COMPLETE_BEER_BOTTLE;
                }
                break;
            case eWeaponType.CHAMPAGNE:
                switch (weaponArmedLevel)
                {
                    case 0:
                        return eEnemyEquipmentType.NONE;
                    case 1:
                        return eEnemyEquipmentType.SMALL_COMPLETE_CHAMPANE_BOTTLE;
                    case 2:
                        return eEnemyEquipmentType.SMALL_COMPLETE_CHAMPANE_BOTTLE;
                }
                break;
            case eWeaponType.BAT:
                switch (weaponArmedLevel)
                {
                    case 0:
                        return eEnemyEquipmentType.NONE;
                    case 1:
                        return eEnemyEquipmentType.MEDIUM_BAT;
                }
                break;
            case eWeaponType.BOARD:
                switch (weaponArmedLevel)
                {
                    case 0:
                        return eEnemyEquipmentType.NONE;
                    case 1:
                        return eEnemyEquipmentType.MEDIUM_BROKEN_BOARD;
                    case 2:
                        return eEnemyEquipmentType.MEDIUM_BOARD;
                }
                break;
            case eWeaponType.PAN:
                switch (weaponArmedLevel)
                {
                    case 0:
                        return eEnemyEquipmentType.NONE;
                    case 1:
                        return eEnemyEquipmentType.MEDIUM_DESTROYED_PAN;
                    case 2:
                        return eEnemyEquipmentType.MEDIUM_BROKEN_PAN;
                    case 3:
                        return eEnemyEquipmentType.MEDIUM_PAN;
                }
                break;
            case eWeaponType.GARBAGE_CAN_LID:
                switch (weaponArmedLevel)
                {
                    case 0:
                        return eEnemyEquipmentType.NONE;
                    case 1:
                        return eEnemyEquipmentType.LARGE_GARBAGE_CAN_LID;                        
                }
                break;
            case eWeaponType.SEWER_COVER:
                switch (weaponArmedLevel)
                {
                    case 0:
                        return eEnemyEquipmentType.NONE;
                    case 1:
                        return eEnemyEquipmentType.LARGE_BROKEN_SEWER_COVER;
                    case 2:
                        return eEnemyEquipmentType.LARGE_SEWER_COVER;
                }
                break;
            case eWeaponType.RIOT_SHIELD:
                switch (weaponArmedLevel)
                {
                    case 0:
                        return eEnemyEquipmentType.NONE;
                    case 1:
                        return eEnemyEquipmentType.LARGE_HEAVY_BROKEN_RIOT_SHIELD;
                    case 2:
                        return eEnemyEquipmentType.LARGE_BROKEN_RIOT_SHIELD;
                    case 3:
                        return eEnemyEquipmentType.LARGE_RIOT_SHIELD;
                }
                break;
        }
        return eEnemyEquipmentType.NONE;
    }

    /// <summary>
    /// Only the bat, board, pan, lid, sewer cover and riot shield types have an object name;
    /// bottles and any other type give an empty string.
    /// </summary>
    public string GetDummyWeaponObjName(eWeaponType weaponType)
    {
        switch (weaponType)
        {
            case eWeaponType.GARBAGE_CAN_LID:
                return "Lrg_Canal_GarbageCanLid";
            case eWeaponType.SEWER_COVER:
                return "Lrg_Redlight_SewerCover";
            case eWeaponType.RIOT_SHIELD:
                return "Lrg_Marlo_RiotShield";
            case eWeaponType.BAT:
                return "Med_Canal_Bat_mesh";
            case eWeaponType.BOARD:
                return "Med_Redlight_Board_mesh";
            case eWeaponType.PAN:
                return "Med_Marlos_Pan_mesh";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Types other than the three sizes log an error and return an empty string.
    /// </summary>
    public string GetEnemyNameByType(eEnemyType type)
    {
        switch (type)
        {
            case eEnemyType.LARGE:
                return ("Bunny");
            case eEnemyType.MEDIUM:
                return ("Weasel");
            case eEnemyType.SMALL:
                return ("Mouse");
            default:
                Debug.LogError("No this enemy name: " + type);
                return string.Empty;
        }
    }

    public string GetEnemyName(string nickName)
    {
        // Matching is case-insensitive through ToLower; a null nickName throws
        // NullReferenceException, and unknown prefixes log an error and return an empty string.
        switch(nickName.ToLower())
        {
            case "lrg":
                return StringDataMgr.Instance.GetString("Str_BUNNY");
            case "med":
                return StringDataMgr.Instance.GetString("Str_WEASEL");
            case "sml":
                return StringDataMgr.Instance.GetString("Str_MOUSE");
            default:
                Debug.LogError("No this enemy name: " + nickName);
                return string.Empty;
        }       
    }

}
