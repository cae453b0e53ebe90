/*
 * Asset type that stores a serialized GameObject array, exposed read-only through Data.
 */
using UnityEngine;

public class GameObjectArrayDescription : ScriptableObject
{
    [SerializeField]
    private GameObject[] _data;
    public GameObject[] Data { get { return _data; } }
}
