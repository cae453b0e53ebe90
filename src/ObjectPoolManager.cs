using System;
using System.Collections.Generic;
using Ellerel.Utility.CustomStructure;
using UnityEngine;

/// <summary>
/// Reuses the objects the game spawns again and again (projectiles, goodie bags, hint icons,
/// particles, boss parts). Each eObjetPoolType has a prefab; GetObjectForType hands out a pooled
/// copy (active, taken out of the pool) or makes a new one, and PoolObject takes a copy back
/// (inactive, kept under the manager). A type with no prefab set gives an empty object named
/// after the type.
/// </summary>
public class ObjectPoolManager : MonoBehaviour
{
    [Serializable]
    public class PoolEntry
    {
        public eObjetPoolType Type;
        public GameObject Prefab;
        public int PreloadAmount;
    }

    private static ObjectPoolManager ms_Instance;

    [SerializeField]
    private PoolEntry[] _entries;

    private Dictionary<eObjetPoolType, Stack<GameObject>> _pooled;
    private Dictionary<GameObject, eObjetPoolType> _typeOfObject;

    public static ObjectPoolManager Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<ObjectPoolManager>();
        }
        if (ms_Instance == null)
        {
            ms_Instance = new GameObject("ObjectPoolManager").AddComponent<ObjectPoolManager>();
        }
        return ms_Instance;
    }

    private void Awake()
    {
        if (ms_Instance == null)
        {
            ms_Instance = this;
        }
        Initial();

        if (_entries == null)
        {
            return;
        }
        foreach (var entry in _entries)
        {
            if (entry == null)
            {
                continue;
            }
            for (int i = 0; i < entry.PreloadAmount; i++)
            {
                PoolObject(entry.Type, CreateObject(entry.Type));
            }
        }
    }

    private void OnDestroy()
    {
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    private void Initial()
    {
        if (_pooled != null)
        {
            return;
        }
        _pooled = new Dictionary<eObjetPoolType, Stack<GameObject>>();
        _typeOfObject = new Dictionary<GameObject, eObjetPoolType>();
    }

    /// <summary>
    /// A copy of the type's object, active and out of the pool. With onlyPooled, null when none is
    /// waiting in the pool; otherwise a new copy is made when the pool is empty.
    /// </summary>
    public GameObject GetObjectForType(eObjetPoolType type, bool onlyPooled = false)
    {
        Initial();

        Stack<GameObject> stack;
        if (_pooled.TryGetValue(type, out stack))
        {
            while (stack.Count > 0)
            {
                GameObject pooled = stack.Pop();
                if (pooled == null)
                {
                    continue;
                }
                pooled.transform.SetParent(null, false);
                pooled.SetActive(true);
                return pooled;
            }
        }

        if (onlyPooled)
        {
            return null;
        }

        GameObject created = CreateObject(type);
        created.SetActive(true);
        return created;
    }

    /// <summary>
    /// Takes back an object this manager handed out.
    /// </summary>
    public void PoolObject(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        Initial();

        eObjetPoolType type;
        if (!_typeOfObject.TryGetValue(go, out type))
        {
            Debug.LogWarning(go.name + " was not made by the object pool; it is destroyed instead.");
            Destroy(go);
            return;
        }
        PoolObject(type, go);
    }

    public void PoolObject(eObjetPoolType type, GameObject go)
    {
        if (go == null)
        {
            return;
        }
        Initial();

        _typeOfObject[go] = type;
        go.SetActive(false);
        go.transform.SetParent(transform, false);

        Stack<GameObject> stack;
        if (!_pooled.TryGetValue(type, out stack))
        {
            stack = new Stack<GameObject>();
            _pooled[type] = stack;
        }
        if (!stack.Contains(go))
        {
            stack.Push(go);
        }
    }

    private GameObject CreateObject(eObjetPoolType type)
    {
        GameObject prefab = null;
        if (_entries != null)
        {
            foreach (var entry in _entries)
            {
                if (entry != null && entry.Type == type && entry.Prefab != null)
                {
                    prefab = entry.Prefab;
                    break;
                }
            }
        }

        GameObject go;
        if (prefab != null)
        {
            go = Instantiate(prefab);
            go.name = prefab.name;
        }
        else
        {
            Debug.LogWarning("The object pool has no prefab for " + type);
            go = new GameObject(type.ToString());
        }
        _typeOfObject[go] = type;
        return go;
    }
}
