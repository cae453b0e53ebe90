/*
 * Looks up rig transforms by the name used in an event, scanning the serialized mappings in order.
 */
using System.Collections.Generic;
using UnityEngine;

public class RigDictionary : MonoBehaviour
{
    [SerializeField] RigMappingStructure[] _rigMapping;
    private Dictionary<string, string> _dictionary;

    public Transform FindRigTransformByName(string name)
    {
        // The first mapping with a matching name wins, so duplicates later in the array are never
        // returned, and no match gives null.
        foreach (RigMappingStructure rigMap in _rigMapping)
        {
            if (rigMap.NameInEvent == name)
            {
                return rigMap.RigTransform;
            }
        }
        return null;
    }
}

[System.Serializable]
public class RigMappingStructure
{
    [SerializeField] string _nameInEvent;
    [SerializeField] SmartTransform _rigSTransform;
    public string NameInEvent => _nameInEvent;
    public Transform RigTransform => _rigSTransform.GetTransform();
}
