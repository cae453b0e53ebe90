using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 換上去的物件
/// </summary>
public class ModelLook
{
    /// <summary>
    /// 帽子
    /// </summary>
    public GameObject HatObject;
    /// <summary>
    /// 眼鏡
    /// </summary>
    public GameObject GlassesObject;
    /// <summary>
    /// 手套
    /// </summary>
    public GameObject GlovesObject;
    /// <summary>
    /// 手套(右手)
    /// </summary>
    public GameObject RightHandGloveObject;
    /// <summary>
    /// 衣服 貼圖名稱
    /// </summary>
    public string JacketTextureName = string.Empty;
    public Dictionary<ItemType, GameObject> dic_Type2Object;

    /// <summary>
    /// Only hat, glasses and gloves get entries; the shirt is a texture, so callers must not index
    /// this map with the shirt type. The fields are still null here, so every entry starts out
    /// null.
    /// </summary>
    public ModelLook()
    {
        dic_Type2Object = new Dictionary<ItemType, GameObject>();
        dic_Type2Object.Clear();

        dic_Type2Object.Add(ItemType.HAT, HatObject);
        dic_Type2Object.Add(ItemType.GLASSES, GlassesObject);
        dic_Type2Object.Add(ItemType.GLOVES, GlovesObject);
    }

}
