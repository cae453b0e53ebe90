using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop's item page: what it shows for one item of the current category (ShowItemInfo) or for
/// the category's empty option, wearing nothing in that slot (ShowDefaultItem).
/// </summary>
public partial class UIShop
{
    /// <summary>
    /// Shows the item: its name, description, icon, price, place in the list, lock and new marks;
    /// Pimm tries it on; and the action button fits its state (locked: none, not bought: buy,
    /// bought: equip, equipped: the equipped mark). Buying is greyed out when the seeds are short.
    /// </summary>
    void ShowItemInfo(ItemData item)
    {
        NowShowItem = item;
        CurrentIdx = CurrentItemList.IndexOf(item);

        UpdateModelLook(item);

        lab_ItemName.text = StringDataMgr.Instance.GetString("Str_It_" + item.ItemID);
        lab_ItemDescription.text = item.Description;
        pic_ItemIcon.sprite = ItemDataMgr.Instance.GetItemIcon(item.IconName);
        lab_ItemCount.text = string.Format("{0}/{1}", CurrentIdx + 1, CurrentItemList.Count);
        lab_Price.text = item.Price.ToString();

        pic_Lock.SetActive(item.IsLock);
        pic_New.SetActive(ItemDataMgr.Instance.ShowNewItemIDList.Contains(item.ItemID));

        bool canAfford = item.Price <= StageDataMgr.Instance.CurrentCollectSeedsCount;
        btn_Buy.SetActive(!item.IsLock && !item.IsBuy);
        btn_Buy.GetComponent<Button>().interactable = canAfford;
        lab_Buy.color = canAfford ? enableColor : disableColor;
        pic_PurchaseText.color = canAfford ? enableColor : disableColor;

        btn_Equip.SetActive(!item.IsLock && item.IsBuy && !item.IsEquiped);
        grp_Equipped.SetActive(!item.IsLock && item.IsBuy && item.IsEquiped);
        Debug.Log(string.Format("Shop: {0} {1}, price {2}, seeds {3}{4}", item.ItemID, lab_ItemCount.text, item.Price,
            StageDataMgr.Instance.CurrentCollectSeedsCount,
            item.IsLock ? ", locked" : item.IsEquiped ? ", equipped" : item.IsBuy ? ", bought" : canAfford ? ", for sale" : ", too few seeds"));
    }

    /// <summary>
    /// Shows the empty option of the category: its default icon, no price, and Pimm without
    /// anything in that slot. Equip (which clears the slot) is offered while the slot holds an
    /// item; otherwise the option shows as equipped.
    /// </summary>
    void ShowDefaultItem(ItemType type)
    {
        NowShowItem = null;
        CurrentIdx = -1;

        EquipedModelLook();
        TakeOffSlot(type);

        int typeIndex = (int)type;
        lab_ItemName.text = string.Empty;
        lab_ItemDescription.text = string.Empty;
        if (pic_DefaultItemIcon != null && typeIndex < pic_DefaultItemIcon.Length)
        {
            pic_ItemIcon.sprite = pic_DefaultItemIcon[typeIndex];
        }
        lab_ItemCount.text = string.Format("0/{0}", CurrentItemList.Count);
        lab_Price.text = string.Empty;

        pic_Lock.SetActive(false);
        pic_New.SetActive(false);

        bool slotHoldsItem = ItemDataMgr.Instance.NowEquiped[typeIndex] != null;
        btn_Buy.SetActive(false);
        btn_Equip.SetActive(slotHoldsItem);
        grp_Equipped.SetActive(!slotHoldsItem);
    }

    /// <summary>
    /// Hides what Pimm wears in the slot (the shirt goes back to his own jacket).
    /// </summary>
    void TakeOffSlot(ItemType type)
    {
        if (type == ItemType.SHIRT)
        {
            GameObject player = PimmModel.transform.Find("PlayerGraphics/Meshes/Default/Pim_Mesh").gameObject;
            player.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_DiffuseTexture", InitJacket);
            CurrentModelLook.JacketTextureName = string.Empty;
            return;
        }

        GameObject worn;
        if (CurrentModelLook.dic_Type2Object.TryGetValue(type, out worn) && worn != null)
        {
            worn.SetActive(false);
        }
        if (type == ItemType.GLOVES && CurrentModelLook.RightHandGloveObject != null)
        {
            CurrentModelLook.RightHandGloveObject.SetActive(false);
        }
    }
}
