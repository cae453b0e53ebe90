/*
 * Holds one store slot. Init finds the slot's child widgets and wires its click. SetData picks the
 * label and background from the item's lock, bought, equipped and price state. ClickItem writes
 * the item into UIStore's detail panel and buttons.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UIItemObject
{
	public GameObject grp_Item;
	public Text lab_Name;
	public GameObject pic_New;
	public Image pic_BG;
	public GameObject pic_Select;

	public ItemData ThisItemDada;

	private void OnDestroy()
	{
		grp_Item.GetComponent<Button>().onClick.RemoveAllListeners();
	}

	public void Init(GameObject Obj)
	{
		grp_Item = Obj;
		lab_Name = Obj.transform.Find("lab_Name").GetComponent<Text>();
		pic_BG = Obj.transform.Find("pic_BG").GetComponent<Image>();
		pic_Select = Obj.transform.Find("pic_Select").gameObject;
		pic_New = Obj.transform.Find("pic_New").gameObject;
		// The click is ignored unless NewTutorialMgr allows this slot.
		grp_Item.GetComponent<Button>().onClick.AddListener(() => { if (NewTutorialMgr.Instance.BtnCheck(grp_Item)) ClickItem(grp_Item); });
	}

	public void SetData(ItemData data)
	{
		ThisItemDada = data;
		string ItemTxt = LineFeed(data.ItemName, 6);
		lab_Name.text = ItemTxt;

		// A locked item shows a red "?" instead of its name.
		if (data.IsLock)
		{
			lab_Name.color = Color.red;
			lab_Name.text = "?";
		}
		// Background choice: arrBG[2] if bought and equipped; [1] if bought; [3] if affordable and
		// first of its type or following a bought item, with the New badge unless locked;
		// otherwise [0].
		if (data.IsBuy)
			pic_BG.sprite = data.IsEquiped ? UIStore.Instance.arrBG[2] : UIStore.Instance.arrBG[1];
		else
		{
			if (data.Price > StageDataMgr.Instance.CurrentCollectSeedsCount)
				pic_BG.sprite = UIStore.Instance.arrBG[0];
			else
			{
				if (ItemDataMgr.Instance.GetItemIdx(data) == 0 || ItemDataMgr.Instance.GetPreItem(data).IsBuy)
				{
					pic_BG.sprite = UIStore.Instance.arrBG[3];
					if (!data.IsLock)
						pic_New.SetActive(true);
					else
						pic_BG.sprite = UIStore.Instance.arrBG[0];
				}
				else
					pic_BG.sprite = UIStore.Instance.arrBG[0];
			}
		}
		pic_Select.SetActive(false);
	}

	public void ClickItem(GameObject btn)
	{
		// Clicking a locked item or the one already shown does nothing.
		if (ThisItemDada.IsLock)
			return;

		if (UIStore.Instance.NowShowItem == this)
			return;

		pic_Select.SetActive(true);
		if (UIStore.Instance.NowShowItem.pic_Select != null)
			UIStore.Instance.NowShowItem.pic_Select.SetActive(false);

		UIStore.Instance.NowShowItem = this;
		UIStore.Instance.lab_ItemName.text = ThisItemDada.ItemName;
		UIStore.Instance.lab_Content.text = LineFeed(ThisItemDada.Description, 14);
		if (ThisItemDada.IsBuy)
		{
			UIStore.Instance.btn_Equip.SetActive(true);
			UIStore.Instance.btn_Buy.SetActive(false);

			// When this is already the equipped item of its type, the button reads "Equipped" and
			// can't be pressed.
			UIStore.Instance.lab_Equip.text = ItemDataMgr.Instance.NowEquiped[(int)ThisItemDada.Type] == ThisItemDada ? "Equipped" : "Equip it!";
			UIStore.Instance.btn_Equip.GetComponent<Button>().interactable = ItemDataMgr.Instance.NowEquiped[(int)ThisItemDada.Type] == ThisItemDada ? false : true;
			UIStore.Instance.lab_Msg.text = string.Empty;
		}
		else
		{
			UIStore.Instance.btn_Equip.SetActive(false);
			UIStore.Instance.btn_Buy.SetActive(true);

			UIStore.Instance.lab_Price.text = ThisItemDada.Price.ToString();
			// The red tint marks a purchase that UIStore.ClickBuy will refuse: too few seeds, or,
			// when the item is affordable, a previous item still unbought.
			UIStore.Instance.btn_Buy.GetComponent<Image>().color = ThisItemDada.Price > StageDataMgr.Instance.CurrentCollectSeedsCount ? new Color(1, 0, 0) : new Color(1, 1, 1);
			UIStore.Instance.lab_Msg.text = ThisItemDada.Price > StageDataMgr.Instance.CurrentCollectSeedsCount ? "Come back with \nmore money" : string.Empty;
			if (UIStore.Instance.lab_Msg.text == string.Empty && ItemDataMgr.Instance.GetPreItem(ThisItemDada) != null && !ItemDataMgr.Instance.GetPreItem(ThisItemDada).IsBuy)
			{
				UIStore.Instance.lab_Msg.text = "Can't sell this yet. \nOther purchases \nare required.";
				UIStore.Instance.btn_Buy.GetComponent<Image>().color = new Color(1, 0, 0);
			}
		}

		if (NewTutorialMgr.Instance.CurrentState == eTutorialState.SHOP)
		{
			NewTutorialMgr.Instance.TargetBtn = UIStore.Instance.btn_Buy;
			UITutorial.Instance.OpenFingerTap(405, -227);
		}
	}

	private string LineFeed(string inputTxt, int length)
	{
		string str = inputTxt;
		// Inserts a line break every "length" characters, and each insert shifts later text by
		// one, hence the i - 1. With 13 characters and length 6: 13/6+1 = 3, so breaks go at
		// positions 6 and 13, giving lines of 6, 6 and 1 characters.
		int Lngth = str.Length / length + 1;
		for (int i = 1; i < Lngth; i++)
		{
			str = str.Insert(length * i + (i - 1), "\n");
		}
		return str;
	}
}
