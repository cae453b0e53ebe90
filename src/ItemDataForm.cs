/*
 * Serializable subset of item fields that ItemData's constructor copies.
 */
using UnityEngine;

[System.Serializable]
public class ItemDataForm
{
    public string ItemID;
    public ItemType Type;
    public string ItemName;
    public string Description;
    public int    Price;
}
