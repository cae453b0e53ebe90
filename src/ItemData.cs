/*
 * Serializable item record. Its ItemDataForm constructor copies ID, type, name, description and
 * price and clears the bought and equipped flags. It leaves UnlockStage, Customization and
 * IconName unset and IsLock at its default of true.
 */
using UnityEngine;

[System.Serializable]
public class ItemData
{
    public string ItemID;
    public ItemType Type;
    public string ItemName;
    public string Description;
    public int    Price;
    public string UnlockStage;
    public bool IsLock = true;
    public string Customization;
    public string IconName;
    
	public bool IsBuy;//Already buy item,but not equid
	public bool IsEquiped;

	public ItemData()
	{
	}
	
	public ItemData(ItemDataForm data)
	{
		ItemID = data.ItemID;
		Type = data.Type;
		ItemName = data.ItemName;
		Description = data.Description;
		Price = data.Price;
		IsBuy = false;
		IsEquiped = false;
	}

}
