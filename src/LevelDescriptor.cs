/*
 * Asset describing one level: the scene to load, a boss flag and a name key.
 */
using UnityEngine;

public class LevelDescriptor : ScriptableObject
{
    [SerializeField]
    public bool isBossLevel = false;

    [SerializeField]
    public string sceneName = string.Empty;

    [SerializeField]
    public string levelNameKey = string.Empty;
}
