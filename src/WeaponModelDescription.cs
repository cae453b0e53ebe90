/*
 * Lazily loads one weapon-model table from Resources at PATH and caches it in a static field.
 * GetDetailsByName scans the entries in order and returns the first matching MeshMaterialPair, or
 * null if none match.
 */
using UnityEngine;
using Ellerel.Parameter.CustomStructure;

public class WeaponModelDescription : ScriptableObject
{
    private static WeaponModelDescription ms_Instance = null;
    private static readonly string PATH = "Descriptions/WeaponModelDescription";
    [SerializeField]
    private WeaponNamePartsPair[] _pairDefines;

    public MeshMaterialPair GetDetailsByName(string weaponName)
    {
        foreach( WeaponNamePartsPair pair in _pairDefines )
        {
            // Matches on string.CompareTo returning 0, which is a culture-sensitive comparison
            // rather than an ordinal one.
            if(pair.WeaponName.CompareTo( weaponName ) == 0)
            {
                return pair.MeshMaterialPair;
            }
        }
        return null;
    }

    public static WeaponModelDescription Get()
    {
        if( ms_Instance == null )
        {
            // If the load finds nothing, ms_Instance stays null and the next Get tries again.
            ms_Instance = Resources.Load<WeaponModelDescription>( PATH );
        }
        return ms_Instance;
    }
}
