/*
 * Keeps achievement, stats and move records on a lazily created singleton, each kind in a public
 * dictionary keyed by ID. Achievement and stats counters are stored in HamsterSave. Other code
 * fills the dictionaries; InitEachAchievementValue and InitEachStatsValue then load each
 * CurrentValue from the save under the record's own ID. The Set methods update a counter, write it
 * back under that same key and save at once. The tier queries read an achievement's counter and
 * walk its ordered level list. Both counter kinds use the raw ID as the save key, so an
 * achievement and a stat sharing an ID would overwrite each other's saved value.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One tier of an achievement; the tier queries treat it as the current tier while the counter is
/// below its Quantity.
/// </summary>
public class AchievementLevelData
{
    public string LevelName;
    public int Quantity;
}

public class AchievementData
{
    public string AchievementID;
    public string AchievementName;
    public string IconName;
    public string Description;
    
    public int CurrentValue = 0;

    /// <summary>
    /// Tiers are expected in ascending Quantity order, because the tier queries stop at the first
    /// entry the counter has not reached.
    /// </summary>
    public List<AchievementLevelData> LstAchievementLevel = new List<AchievementLevelData>();
}

public class StatsData
{
    public string StatsID;
    public string StatsName;
    public string StringID;
    
    public int CurrentValue = 0;
}

public class MoveData
{
    public string MoveID;
    public string VideoName;
    public string TechniqueName;
    public string MoveName;
    public string MoveDescription;
}

public class AchievementDataMgr
{
	private static AchievementDataMgr _Instance = null;
	public static AchievementDataMgr Instance
	{
		get
		{
			if( _Instance == null )
			{
				_Instance = new AchievementDataMgr();
				if( _Instance == null )
				{
					return null;
				}
			}

			return _Instance;
		}
	}

    #region Achievement
    public Dictionary<string, AchievementData> dic_AchievementData = new Dictionary<string, AchievementData>();

    /// <summary>
    /// Overwrites every loaded achievement's CurrentValue with the saved integer for its
    /// AchievementID. With an empty dictionary it only logs an error, so it has to run after the
    /// data is filled.
    /// </summary>
    public void InitEachAchievementValue()
    {
	    if( dic_AchievementData.Count == 0 )
	    {
		    Debug.LogError("No Achievement data to Init!!!");
		    return;
	    }

	    foreach( AchievementData GetAchievementData in dic_AchievementData.Values )
	    {
		    GetAchievementData.CurrentValue = HamsterSave.GetInt(GetAchievementData.AchievementID);
	    }
    }

    public AchievementData GetAchievementData(string ID)
    {
        if (dic_AchievementData.ContainsKey(ID) == false)
        {
            Debug.LogError("Null AchievementData");
            return null;
        }

        return dic_AchievementData[ID];
    }

    /// <summary>
    /// Returns the name of the first tier whose Quantity the counter has not reached, or the last
    /// tier's name once all are reached. ID must be a key of dic_AchievementData. With tiers A=10,
    /// B=50 and C=100, counter 30 gives B and counter 150 gives C; an empty list gives the empty
    /// string.
    /// </summary>
    public string CheckAchievementTier(string ID)
    {
        int CurValue = GetCurrentAchievementDataValue(ID);
        AchievementData achievementData = GetAchievementData(ID);
        string retStr = string.Empty;
        for (int i = 0; i < achievementData.LstAchievementLevel.Count; i++ )
        {
            retStr = achievementData.LstAchievementLevel[i].LevelName;
            if (CurValue < achievementData.LstAchievementLevel[i].Quantity)
            {
                break;
            }
        }
        
        return retStr;
    }

    /// <summary>
    /// Same walk as CheckAchievementTier but returns the index: with the tiers above, counter 30
    /// gives 1 and counter 150 gives 2. An empty list gives 0, and so does a counter below the
    /// first Quantity.
    /// </summary>
    public int GetAchievementTierIdx(string ID)
    {
	    int CurValue = GetCurrentAchievementDataValue(ID);
	    AchievementData achievementData = GetAchievementData(ID);
	    int retIdx = 0;
	    for (int i = 0; i < achievementData.LstAchievementLevel.Count; i++ )
	    {
		    retIdx = i;
		    if (CurValue < achievementData.LstAchievementLevel[i].Quantity)
		    {
			    break;
		    }
	    }
        
	    return retIdx;
    }

    /// <summary>
    /// Same walk again, returning the Quantity of the tier being worked toward: 50 for counter 30,
    /// and 100, the last tier's own target, once every tier is passed. An empty list gives 0.
    /// </summary>
    public int GetTierTargetCount(string ID)
    {
	    int CurValue = GetCurrentAchievementDataValue(ID);
	    AchievementData achievementData = GetAchievementData(ID);
	    int RetCount = 0;
	    for (int i = 0; i < achievementData.LstAchievementLevel.Count; i++ )
	    {
		    RetCount = achievementData.LstAchievementLevel[i].Quantity;
		    if (CurValue < achievementData.LstAchievementLevel[i].Quantity)
		    {
			    break;
		    }
	    }
        
	    return RetCount;
    }

    /// <summary>
    /// An unknown ID logs an error and reads as 0 instead of throwing.
    /// </summary>
    public int GetCurrentAchievementDataValue(string ID)
    {
        if(dic_AchievementData.ContainsKey(ID) == false)
        {
            Debug.LogError("No Achievement ID : " + ID);
            return 0;
        }

        return dic_AchievementData[ID].CurrentValue;
    }

    /// <summary>
    /// Adds addValue (1 by default; a negative value subtracts) and saves at once, so every call
    /// costs a save.
    /// </summary>
    public void SetAchievementDataValue(string ID, int addValue = 1)
    {
        if (dic_AchievementData.ContainsKey(ID) == false)
        {
            Debug.LogError("No Achievement ID : " + ID);
            return;
        }

        dic_AchievementData[ID].CurrentValue += addValue;
        HamsterSave.SetInt(ID, dic_AchievementData[ID].CurrentValue);
        HamsterSave.Save(false);
    }
    #endregion

    #region Stats
    public Dictionary<string, StatsData> dic_StatsData = new Dictionary<string, StatsData>();

    public StatsData GetStatsData(string ID)
    {
        if (dic_StatsData.ContainsKey(ID) == false)
        {
            Debug.LogError("Null StatsData : " + ID);
            return null;
        }

        return dic_StatsData[ID];
    }

    public void InitEachStatsValue()
    {
	    if( dic_StatsData.Count == 0 )
	    {
		    Debug.LogError("No Stats data to Init!!!");
		    return;
	    }

	    foreach( StatsData GetStatsData in dic_StatsData.Values )
	    {
		    GetStatsData.CurrentValue = HamsterSave.GetInt(GetStatsData.StatsID);
	    }
    }

    public int GetCurrentStatsDataValue(string ID)
    {
        if (dic_StatsData.ContainsKey(ID) == false)
        {
            Debug.LogError("No Stats ID : " + ID);
            return 0;
        }

        return dic_StatsData[ID].CurrentValue;
    }

    /// <summary>
    /// Like SetAchievementDataValue, except that for three IDs the argument replaces the counter
    /// instead of adding to it. With a stored 7 and addValue 3, STATS08 becomes 3 while any other
    /// ID becomes 10.
    /// </summary>
    public void SetStatsDataValue(string ID, int addValue = 1)
    {
        if (dic_StatsData.ContainsKey(ID) == false)
        {
            Debug.LogError("No Stats ID : " + ID);
            return;
        }

        if (ID == "STATS08" || ID == "STATS09" || ID == "STATS10")
        {
            dic_StatsData[ID].CurrentValue = addValue;
        }
        else
        {
            dic_StatsData[ID].CurrentValue += addValue;
        }

        HamsterSave.SetInt(ID, dic_StatsData[ID].CurrentValue);
        HamsterSave.Save(false);
    }
    #endregion


    #region Move
    
    /// <summary>
    /// Move records are only looked up here; this class never loads or saves them.
    /// </summary>
    public Dictionary<string, MoveData> dic_MoveData = new Dictionary<string, MoveData>();

    public MoveData GetMoveData(string ID)
    {
        if (dic_MoveData.ContainsKey(ID) == false)
        {
            Debug.LogError("Null MoveData : " + ID);
            return null;
        }

        return dic_MoveData[ID];
    }
    
    #endregion
}
