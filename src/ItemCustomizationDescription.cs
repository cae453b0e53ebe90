/*
 * ScriptableObject asset, loaded lazily from Resources at DESC_PATH by Get, that looks up
 * customization prefabs, textures and icons by asset name. Each lookup scans its array and returns
 * the first match or null.
 */
using UnityEngine;

public class ItemCustomizationDescription : ScriptableObject
{
    public static readonly string DESC_PATH = "Descriptions/ItemCustomizationDescription";

    private static ItemCustomizationDescription ms_Instance;

    [Header("Item Customization setting")]
    [SerializeField]
    public GameObject[] _prefabData;

    [SerializeField]
    public Texture2D[] _textureData;

    [SerializeField]
    public Sprite[] _itemIconData;

    public void Initial()
    {

    }

    public void Destroy()
    {
        // Clearing the cache makes the next Get load the asset again.
        ms_Instance = null;
        Debug.LogError("System.GC.Collect();");
    }

    public GameObject GetHatOrEyesPrefab(string name)
    {
        foreach (GameObject ifunc in _prefabData)
        {
            // Prefab names match ignoring case; textures and icons use the case-sensitive
            // CompareTo.
            if (string.Compare(ifunc.name, name, true) == 0)
                return ifunc;
        }

        return null;
    }

    public Texture2D GetJacketTexture(string name)
    {
        // A null array element throws when its name is read.
        foreach (Texture2D ifunc in _textureData)
        {
            if (ifunc.name.CompareTo(name) == 0)
                return ifunc;
        }

        return null;
    }

    public Sprite GetItemIcon(string name)
    {
        foreach(Sprite ifunc in _itemIconData)
        {
            if (ifunc.name.CompareTo(name) == 0)
                return ifunc;
        }

        return null;
    }

    public static ItemCustomizationDescription Get()
    {
        if (ms_Instance == null)
            ms_Instance = Resources.Load<ItemCustomizationDescription>(DESC_PATH);

        return ms_Instance;
    }
}
