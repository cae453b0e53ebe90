using DG.Tweening;
using UnityEngine;

/// <summary>
/// The item pages of the success screen: one page per item the stage unlocked.
/// </summary>
public partial class UIFighterResult
{
    /// <summary>
    /// Shows the unlocked item at that index of the stage's unlock list: its icon pops in, then
    /// the page's buttons answer (going to the shop waits for the pop to finish). Prev and Next
    /// stay available: Prev leads back to the previous item or the challenge page, Next to the
    /// next item or out of the screen after the last one.
    /// </summary>
    private void ShowUnlockItem(int itemIdx)
    {
        var unlockItems = ItemDataMgr.Instance.CurrentStageUnlockItems;
        if (itemIdx < 0 || itemIdx >= unlockItems.Count)
        {
            return;
        }

        _currentShowItemIdx = itemIdx;
        ItemData item = unlockItems[itemIdx];

        grp_challengePage.SetActive(false);
        grp_NewItemPage.SetActive(true);

        lab_ItemName.text = StringDataMgr.Instance.GetString("Str_It_" + item.ItemID);
        pic_Item.sprite = ItemDataMgr.Instance.GetItemIcon(item.IconName);

        btn_Prev.SetActive(true);
        btn_ControllerPrev.SetActive(true);
        btn_Next.SetActive(true);
        btn_ControllerNext.SetActive(true);
        btn_GoToShop.SetActive(true);

        _autoTransitionComplete = false;
        pic_Item.transform.DOKill();
        pic_Item.transform.localScale = Vector3.zero;
        pic_Item.transform.DOScale(Vector3.one, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            _autoTransitionComplete = true;
        });
    }
}
