using System.Collections.Generic;

/// <summary>
/// A district of the world map (a row of XML_World): its stages in play order and the number of
/// stars that unlocks it.
/// </summary>
public class DistrictData
{
    public string DistrictID;
    public string DistrictName;
    public List<string> LstStageID = new List<string>();
    public DISTRICT_UNLOCK UnlockCondition;
    public int ConditionNumber;
}

/// <summary>
/// One enemy of a battle's spawn table and its share of the spawns.
/// </summary>
public class EnemyAppearChance
{
    public string EnemyID;
    public float Percent;
}

/// <summary>
/// A fighter battle (rows of XML_BattleData): how many enemies it spawns and which ones.
/// </summary>
public class BattleData
{
    public string BattleID;
    public int EnemyCount;
    public bool IsSpecialSpawningRule;
    public float ProjectileProbability;
    public List<EnemyAppearChance> LstEnemyAppearChance = new List<EnemyAppearChance>();
}

/// <summary>
/// A stage as it sits on the world map: its data, its district, and the player's progress on it.
/// The digit codes hold one character per challenge, '1' when that challenge has been cleared.
/// </summary>
public class GameStage
{
    public StageData Stage;
    public string DistrictName;
    public bool IsFirstStageInDistrict;
    public bool IsLastStageInDistrict;
    public bool Locked = true;
    public int GetStar;
    public string StageGoalDigitCode = "000";
    public string BonusObjectiveDigitCode = "000";
}
