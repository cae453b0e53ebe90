using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug lookup from an animator state's hash back to its name, for the debug panels. The names
/// come from the asset at DESC_PATH (a list of state names); a hash not listed shows as its number.
/// </summary>
public class TestAnimationHashInfo : ScriptableObject
{
    public static readonly string DESC_PATH = "Descriptions/TestAnimationHashInfo";

    private static TestAnimationHashInfo ms_Instance;

    [SerializeField]
    private string[] _stateNames;

    private Dictionary<int, string> _hashToName;

    public static TestAnimationHashInfo Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = Resources.Load<TestAnimationHashInfo>(DESC_PATH);
        }
        if (ms_Instance == null)
        {
            ms_Instance = CreateInstance<TestAnimationHashInfo>();
        }
        return ms_Instance;
    }

    public string HashToString(int hash)
    {
        if (_hashToName == null)
        {
            _hashToName = new Dictionary<int, string>();
            if (_stateNames != null)
            {
                foreach (var stateName in _stateNames)
                {
                    if (!string.IsNullOrEmpty(stateName))
                    {
                        _hashToName[Animator.StringToHash(stateName)] = stateName;
                    }
                }
            }
        }

        string name;
        return _hashToName.TryGetValue(hash, out name) ? name : hash.ToString();
    }
}
