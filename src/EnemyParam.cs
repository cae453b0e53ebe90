/*
 * Holds per-enemy settings edited in the Unity inspector: a score value, two animator controllers
 * and two sets of per-world damage numbers. The two getters ask StageDataMgr which world the
 * current stage belongs to and pick that world's value from the matching DamagePerWorld.
 * BattleEnemyID is a separate serializable record that pairs a stage ID with a list of enemy IDs.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

[System.Serializable]
public class EnemyParam
{
    public int Point;
    [SerializeField] private RuntimeAnimatorController _defaultAniController;
    [SerializeField] private RuntimeAnimatorController _weaponAniController;
    [SerializeField] private DamagePerWorld _dmgFromPimmsTIA;
    [SerializeField] private DamagePerWorld _dmgFromPimmsSpecialAtkCounter;
    

    public RuntimeAnimatorController DefaultAniController => _defaultAniController;
    public RuntimeAnimatorController WeaponAniController => _weaponAniController;
    public DamagePerWorld DmgFromPimmsTIA => _dmgFromPimmsTIA;
    public DamagePerWorld DmgFromPimmsSpecialAtkCounter => _dmgFromPimmsSpecialAtkCounter;

    /// <summary>
    /// Chooses the TIA damage for the world of the current stage. "World003" and any world ID not
    /// listed fall through to the third value, so an unknown world never throws and uses Dmg_W3.
    /// </summary>
    public int GetTIADmgFromPimm()
    {
        switch (StageDataMgr.Instance.GetWorldIDByStageID())
        {
            case "World001":
                return _dmgFromPimmsTIA.Dmg_W1;
            case "World002":
                return _dmgFromPimmsTIA.Dmg_W2;
            case "World003":
            default:
                return _dmgFromPimmsTIA.Dmg_W3;
        }
    }

    /// <summary>
    /// Same world lookup as GetTIADmgFromPimm, but reads the special-attack-counter table;
    /// unmatched world IDs also return Dmg_W3.
    /// </summary>
    public int GetSpecialAtkCounterDmgFromPimm()
    {
        switch (StageDataMgr.Instance.GetWorldIDByStageID())
        {
            case "World001":
                return _dmgFromPimmsSpecialAtkCounter.Dmg_W1;
            case "World002":
                return _dmgFromPimmsSpecialAtkCounter.Dmg_W2;
            case "World003":
            default:
                return _dmgFromPimmsSpecialAtkCounter.Dmg_W3;
        }
    }
}

/// <summary>
/// Three inspector-set integers, one per world, read only through the getters.
/// </summary>
[System.Serializable]
public class DamagePerWorld
{
    [SerializeField] private int _dmg_W1; 
    [SerializeField] private int _dmg_W2; 
    [SerializeField] private int _dmg_W3;

    public int Dmg_W1 => _dmg_W1;
    public int Dmg_W2 => _dmg_W2;
    public int Dmg_W3 => _dmg_W3;
}

[System.Serializable]
public class BattleEnemyID
{
    public string StageID;
    public List<string> LstBattleEnemyID=new List<string>(); 
}
