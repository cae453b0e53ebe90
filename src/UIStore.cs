/*
 * Runs the item store window. Opening it rebuilds one grid of UIItemObject slots per item type
 * from ItemDataMgr. A slot click, handled in UIItemObject, fills NowShowItem and the detail panel,
 * and the Buy and Equip buttons act on NowShowItem. Buying deducts seeds from StageDataMgr and
 * then equips the item at once; equipping rebuilds every grid and reselects the item. The buy
 * button's red tint, set when a slot is shown, is also what ClickBuy checks to refuse a purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using DG.Tweening;

public class UIStore : MonoBehaviour
{

	[SerializeField]
	public Sprite[] arrBG;
	[SerializeField]
	private GameObject SlotPrefeb;

	[SerializeField]
	public GameObject win_Store;
	[SerializeField]
	public Text lab_ItemName;
	[SerializeField]
	public Text lab_Content, lab_Msg;
	[SerializeField]
	public GameObject btn_Back;

	[SerializeField]
	public GameObject btn_Equip;
	[SerializeField]
	public Text lab_Equip;

	[SerializeField]
	public GameObject btn_Buy;
	[SerializeField]
	public Text lab_Price;

	[SerializeField]
	private GameObject grp_JacketGridPanel, grp_GlovesGridPanel, grp_SpectaclesGridPanel, grp_ScrollsPanel;
	/// <summary>
	/// Indexed by (int)ItemType. Each list must exist before the first rebuild, and CreateItem
	/// refills the list for a type on every rebuild.
	/// </summary>
	[SerializeField]
	public List<UIItemObject>[] arrUIList = new List<UIItemObject>[4];

	public UIItemObject NowShowItem;
	public static UIStore Instance { get; private set; }

	private void Awake()
	{
		//設定傳遞用參數
		Instance = this;

		arrUIList[0] = new List<UIItemObject>();
		arrUIList[1] = new List<UIItemObject>();
		arrUIList[2] = new List<UIItemObject>();
		arrUIList[3] = new List<UIItemObject>();
	}

	void Start()
	{

	}

	protected virtual void OnEnable()
	{
		// Listeners are added on enable and all removed on disable, so toggling the object doesn't
		// stack duplicate handlers. Each handler runs only if NewTutorialMgr allows that button.
		btn_Back.GetComponent<Button>().onClick.AddListener(() => { if (NewTutorialMgr.Instance.BtnCheck(btn_Back)) ClickBack(btn_Back); });

		btn_Buy.GetComponent<Button>().onClick.AddListener(() => { if (NewTutorialMgr.Instance.BtnCheck(btn_Buy)) ClickBuy(btn_Buy); });

		btn_Equip.GetComponent<Button>().onClick.AddListener(() => { if (NewTutorialMgr.Instance.BtnCheck(btn_Equip)) ClickEquip(btn_Equip); });
	}

	protected virtual void OnDisable()
	{
		btn_Back.GetComponent<Button>().onClick.RemoveAllListeners();

		btn_Buy.GetComponent<Button>().onClick.RemoveAllListeners();

		btn_Equip.GetComponent<Button>().onClick.RemoveAllListeners();
	}

	private void ClickBuy(GameObject btn)
	{
		if (NowShowItem == null)
			return;

		if (NowShowItem.ThisItemDada.Price > StageDataMgr.Instance.CurrentCollectSeedsCount)
			return;

		// ClickItem tints the button red when the item is unaffordable or when a previous item is
		// still unbought, so this check also refuses the second case.
		if (btn_Buy.GetComponent<Image>().color == new Color(1, 0, 0))
			return;

		//扣錢
		StageDataMgr.Instance.CurrentCollectSeedsCount = StageDataMgr.Instance.CurrentCollectSeedsCount - NowShowItem.ThisItemDada.Price;
		UIHeader.Instance.UpdateCoin();

		// Marks the item as bought in the shared dictionary. ClickEquip then equips it and
		// rebuilds the grids so the slot backgrounds show the new state.
		ItemDataMgr.Instance.dic_ItemData[NowShowItem.ThisItemDada.ItemID].IsBuy = true;
		int ItemIdx = ItemDataMgr.Instance.GetItemIdx(NowShowItem.ThisItemDada);
		ItemType itemType = NowShowItem.ThisItemDada.Type;

		ClickEquip(null);

		if (NewTutorialMgr.Instance.CurrentState == eTutorialState.SHOP)
		{
			UITutorial.Instance.CloseFingerTap();
			UITutorial.Instance.BtnMsg("Items give Pimm new abilities.\nTry them all out to do better in the\ngame and find gear that fits your\nplaystyle.");
		}
	}

	private void ClickEquip(GameObject btn)
	{
		// Only one item per type can be equipped, so the previous holder of this type's slot is
		// cleared first.
		if (ItemDataMgr.Instance.NowEquiped[(int)NowShowItem.ThisItemDada.Type] != null)
			ItemDataMgr.Instance.NowEquiped[(int)NowShowItem.ThisItemDada.Type].IsEquiped = false;

		ItemDataMgr.Instance.NowEquiped[(int)NowShowItem.ThisItemDada.Type] = NowShowItem.ThisItemDada;
		ItemDataMgr.Instance.dic_ItemData[NowShowItem.ThisItemDada.ItemID].IsEquiped = true;

		int ItemIdx = ItemDataMgr.Instance.GetItemIdx(NowShowItem.ThisItemDada);
		ItemType itemType = NowShowItem.ThisItemDada.Type;

		// The rebuild replaces every UIItemObject, so the item is reselected by its index in its
		// type's new list. Because that slot is a new object, ClickItem's already-shown check
		// passes and the detail panel refreshes.
		RefreshStoreData();
		arrUIList[(int)itemType][ItemIdx].ClickItem(null);
	}

	private void ClickBack(GameObject btn)
	{
		UIOpen(false);
		// In the SHOP tutorial step, leaving the store restores the tutorial window and its
		// messages and moves on to the next step.
		if (NewTutorialMgr.Instance.CurrentState == eTutorialState.SHOP)
		{
			UITutorial.Instance.win_Tutorial.transform.localScale = new Vector3(1, 1, 1);
			UITutorial.Instance.lab_Msg.enabled = true;
			UITutorial.Instance.lab_Msg_back.enabled = true;
			UITutorial.Instance.CloseFingerTap();
			NewTutorialMgr.Instance.DoTutorial(eTutorialState.CLICK_PLAY_Round2);
		}
	}

	public void UIOpen(bool open)
	{
		win_Store.SetActive(open);
		if (open)
		{
			// Unlock state is updated before the rebuild so slot colours and "?" labels use it.
			// The detail panel is reset and both action buttons stay hidden until a slot is
			// clicked.
			ItemDataMgr.Instance.CheckItemUnlock();
			RefreshStoreData();
			UIHeader.Instance.UpdateCoin();
			lab_ItemName.text = "Store";
			lab_Content.text = "See anything \nyou like?";
			lab_Msg.text = string.Empty;
			btn_Buy.SetActive(false);
			btn_Equip.SetActive(false);
		}
	}

	public void DoBuyItemTutorial()
	{
		// Points the tutorial at the first slot of the type-3 list and stops all four grids from
		// scrolling while the finger is shown.
		NewTutorialMgr.Instance.TargetBtn = arrUIList[3][0].grp_Item;
		UITutorial.Instance.OpenFingerTap(210, 0);
		grp_JacketGridPanel.transform.parent.GetComponent<ScrollRect>().enabled = false;
		grp_GlovesGridPanel.transform.parent.GetComponent<ScrollRect>().enabled = false;
		grp_SpectaclesGridPanel.transform.parent.GetComponent<ScrollRect>().enabled = false;
		grp_ScrollsPanel.transform.parent.GetComponent<ScrollRect>().enabled = false;
	}

	public void RefreshStoreData()
	{
		CreateItem(ItemType.HAT, grp_JacketGridPanel);
		CreateItem(ItemType.GLASSES, grp_GlovesGridPanel);
		CreateItem(ItemType.GLOVES, grp_SpectaclesGridPanel);
		CreateItem(ItemType.SHIRT, grp_ScrollsPanel);
	}

	private void CreateItem(ItemType type, GameObject grp)
	{
		ClearChild(grp);
		List<ItemData> LstdItemData = ItemDataMgr.Instance.GetItemList(type);
		Rect r = grp.GetComponent<RectTransform>().rect;
		// Grid height is 160 per item at the current width; for example, 5 items give 800.
		grp.GetComponent<RectTransform>().sizeDelta = new Vector2(r.width, LstdItemData.Count * 160);

		arrUIList[(int)type].Clear();
		for (int i = 0; i < LstdItemData.Count; i++)
		{
			GameObject clone = Instantiate(SlotPrefeb);
			clone.name = "grp_Item" + (i + 1);
			clone.transform.SetParent(grp.transform);
			clone.transform.localScale = new Vector3(1f, 1f, 1f);

			UIItemObject Obj = new UIItemObject();
			Obj.Init(clone);
			Obj.SetData(LstdItemData[i]);
			arrUIList[(int)type].Add(Obj);
		}
	}

	private void ClearChild(GameObject group)
	{
		if (group.transform.childCount > 0)
		{
			// Children are gathered before any Destroy call. Destroy takes effect at the end of
			// the frame, so the old slots still exist for the rest of this call.
			List<GameObject> LstChild = new List<GameObject>();
			foreach (Transform t in group.transform)
			{
				LstChild.Add(t.gameObject);
			}

			while (LstChild.Count > 0)
			{
				GameObject d = LstChild[0];
				LstChild.Remove(d);
				Destroy(d);
			}
		}
	}
	// Update is called once per frame
	void Update()
	{

	}
}
