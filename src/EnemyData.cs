/*
 * Holds one enemy's settings as public fields: identity and type, HP and knockout count, costume,
 * weapon with its armed level and re-arm time range, damage values per kind of hit, attack
 * probabilities, debuff settings, dizzy time range and lists of pattern names. EnemyDataMgr keeps
 * these objects in dic_EnemyData, keyed by enemy ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyData
{
    public string EnemyID;
    public eEnemyType EnemyType;
    public int MaxHP;
    public float HPBarScale;
    public int HowManyKOToDead;
    public eCostumeType CostumeType;
    public string CostumeMaterial;
    public eWeaponType Weapon;
    public int ArmedLevel;
    public bool CanBlock;
    public float ChanceToSpawnWeapon;
    public float ReArmTimer_Min;
    public float ReArmTimer_Max;
    public float DmgFromExecution;
    public float DmgFromPushCounter;
    public float DmgFromLastMultiWindup;
    public float DmgFromNormal;
    public float DmgFromPerfectTimed;
    public float DmgFromTIA;

    public bool RunAway;
    public string ThrownObject;
    public int HealAmount;

    public int NormalDmg;
    public int TIADmg;
    public int SpecialDmg;

    public bool HasArmor;
    public int SpawnedLevel;
    public float RegularAtkProbability;
    public float MultiRegularAtkProbability;
    public float SpecialAtkProbability;
    /// <summary>
    /// SpecialAbility is the only numeric field given a non-zero default, 1.
    /// </summary>
    public float SpecialAbility = 1;
    public eDebuffType DebuffType;
    public float DebuffStrength;
    public float DebuffDuration;
    public bool DebuffByRegularAttack;

	public float RegularCounterTimeBoxSpeed_Normal;
	public float RegularCounterTimeBoxSpeed_Difficult;

    public float DizzyTime_Min;
    public float DizzyTime_Max;


    /// <summary>
    /// The three lists start empty rather than null.
    /// </summary>
    public List<string> LstTIAPattern = new List<string>();
    public List<string> LstTIAPattern_SortenTIAItem = new List<string>();
    public List<string> LstSpecialPattern = new List<string>();
}
