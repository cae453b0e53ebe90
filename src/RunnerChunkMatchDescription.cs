/*
 * Asset of name-to-prefab entries. GetPrefab scans them in order and returns the first prefab
 * whose name compares equal, or null if none does.
 */
using UnityEngine;
using Ellerel.UI.CustomStructure;

public class RunnerChunkMatchDescription : ScriptableObject
{    
    [SerializeField]
    public CustomPatternDescription[] _data;


    public GameObject GetPrefab(string name)
    {
        foreach(var desc in _data)
        {
            if (desc.name.CompareTo(name) == 0)
            {
                return desc.prefab;
            }
        }

        return null;
    }
}
