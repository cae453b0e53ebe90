/*
 * Drives the shop window: item-type tabs, left/right browsing through each type's items with an
 * empty option, buying with collected seeds, and equipping, all previewed on a 3D character model.
 * On first open, InitPimmModel clones every hat, glasses and glove prefab onto the model's bones,
 * hidden. After that, changing the look only toggles children found by each item's Customization
 * name and swaps the jacket texture. ItemDataMgr.NowEquiped, indexed by tab, is the shared record
 * of what is worn: EquipedModelLook redraws the model from it, and UpdateModelLook lays one
 * previewed item over that. Opening and closing swap animator controllers, hook or unhook gamepad
 * handlers and raise the static enter/exit events; closing restores the worn look and, on the test
 * map, saves it.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System;
using TMPro;

public partial class UIShop : MonoBehaviour
{
    /// <summary>
    /// Raised through TryInvoke in UIOpen(true) once the first tab is shown; ExitShopUIEvents is
    /// raised in UIOpen(false) after the worn look and the map animator are back.
    /// </summary>
    public static Action EnterShopUIEvents;
    public static Action ExitShopUIEvents;
    /// <summary>
    /// Set in Awake to the instance that wakes last.
    /// </summary>
    public static UIShop Instance { get; private set; }

    [SerializeField]
    public GameObject win_Shop, btn_Back, btn_Left;
    [SerializeField]
    public TextMeshProUGUI lab_ItemCount;
    [SerializeField]
    public GameObject btn_Right, PimmModel;
    /// <summary>
    /// btn_ItemType and pic_SelectedMarker are read by the same tab index, and that index is also
    /// cast to ItemType and used as the slot in ItemDataMgr.NowEquiped, so their orders must line
    /// up; pic_NewItemNotification follows the same order by hard-coded positions.
    /// </summary>
    [SerializeField]
    public GameObject[] btn_ItemType;
    [SerializeField]
    public GameObject[] pic_SelectedMarker;
    [SerializeField]
    public GameObject[] pic_NewItemNotification;
    [SerializeField]
    public TextMeshProUGUI lab_ItemName;
    [SerializeField]
    public Image pic_ItemIcon;
    [SerializeField]
    public GameObject pic_New, pic_Lock;
    [SerializeField]
    public TextMeshProUGUI lab_Price, lab_ItemDescription;
    [SerializeField]
    public GameObject btn_Equip;
    [SerializeField]
    public TextMeshProUGUI lab_Equip;
    [SerializeField]
    public Image pic_EquipText;
    [SerializeField]
    public GameObject grp_Equipped;
    [SerializeField]
    public TextMeshProUGUI lab_Equipped;
    [SerializeField]
    public GameObject btn_Buy;
    [SerializeField]
    public TextMeshProUGUI lab_Buy;
    [SerializeField]
    public Image pic_PurchaseText;
    [SerializeField]
    public TextMeshProUGUI lab_Msg;
    [SerializeField]
    public Sprite[] pic_DefaultItemIcon;
    [SerializeField]
    private GameObject Controller_Button;
    [SerializeField]
    private TextMeshProUGUI lab_PreNext;
    [SerializeField]
    private TextMeshProUGUI lab_Back;
    /// <summary>
    /// Put on the model's PlayerGraphics Animator when the shop opens; mapPimmAnimatorController
    /// replaces it on the same Animator when the shop closes.
    /// </summary>
    [SerializeField]
    private RuntimeAnimatorController shopPimmAnimatorController;
    [SerializeField]
    private RuntimeAnimatorController mapPimmAnimatorController;

    /// <summary>
    /// 換上並顯示的模型外觀
    /// </summary>
    ModelLook CurrentModelLook = new ModelLook();
    /// <summary>
    /// 當前頁面的ItemTable
    /// </summary>
    List<ItemData> CurrentItemList = new List<ItemData>();

    /// <summary>
    /// Item in the detail panel; ClickBuy and the item branch of ClickEquip act on it, and the
    /// arrows read its Type when stepping to the empty option.
    /// </summary>
    ItemData NowShowItem;
    /// <summary>
    /// Jacket texture read from the model's material once in InitPimmModel; EquipedModelLook puts
    /// it back whenever no shirt is equipped.
    /// </summary>
    Texture2D InitJacket;
    Color enableColor = new Color(1, 1, 1, 1);
    Color disableColor = new Color(118 / 255f, 118 / 255f, 118 / 255f, 1);

    /// <summary>
    /// Lets InitPimmModel clone the accessories only once per component, since every UIOpen call
    /// goes through it.
    /// </summary>
    bool _initializedPimmModel;
    /// <summary>
    /// Selected tab index, kept between 0 and 3 by L1/R1 navigation.
    /// </summary>
    int currentPageIdx = 0;
    /// <summary>
    /// Position in CurrentItemList of the shown entry; the arrow and equip code reads -1 as the
    /// empty option that sits before the first item.
    /// </summary>
    int CurrentIdx = 0;    //當前位置(Index)

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Runs first, so a pending unlocked item opens the shop at once; the controller hint
        // button is switched on here only while a controller is connected.
        CheckIsDirectlyShowingUnlockItem();
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            Controller_Button.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the button and hint labels from StringDataMgr each time the shop opens, so a language
    /// change shows on the next open. The sprite-tag prefixes are TextMeshPro inline sprites drawn
    /// before the text. The back label only gets its text while a controller is connected.
    /// </summary>
    void UpdateTextLanguage()
    {
        lab_Equip.text = StringDataMgr.Instance.GetString("Str_Store_03");
        lab_Equipped.text = StringDataMgr.Instance.GetString("Str_Store_01");
        lab_Buy.text = StringDataMgr.Instance.GetString("Str_Store_02");
        lab_PreNext.text = @"<sprite index=43> " + StringDataMgr.Instance.GetString("Str_Store_06");
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            lab_Back.text = @"<sprite index=2> " + StringDataMgr.Instance.GetString("Str_Map_06");
        }

        //注意這一款有日文，所以設定日文
        if (StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE)
        {
            // A negative line spacing pulls the item name's lines closer together for Japanese
            // text.
            lab_ItemName.lineSpacing = -20;
        }
    }

    /// <summary>
    /// Registers the click handlers each time the component is enabled; OnDisable removes them, so
    /// toggling the object does not stack duplicate listeners.
    /// </summary>
    protected virtual void OnEnable()
    {
        btn_Back.GetComponent<Button>().onClick.AddListener(() => { ClickBack(btn_Back); });
        btn_Buy.GetComponent<Button>().onClick.AddListener(() => { ClickBuy(btn_Buy); });
        btn_Equip.GetComponent<Button>().onClick.AddListener(() => { ClickEquip(btn_Equip); });
        for (int i = 0; i < btn_ItemType.Length; i++)
        {
            // Copy taken for the lambda: capturing btn_ItemType[i] would read i after the loop
            // ends, when it equals the array length.
            var btn = btn_ItemType[i];
            btn_ItemType[i].GetComponent<Button>().onClick.AddListener(() => { ClickItemType(btn); });
        }
        btn_Left.GetComponent<Button>().onClick.AddListener(() => { ClickLeft(btn_Left); });
        btn_Right.GetComponent<Button>().onClick.AddListener(() => { ClickRight(btn_Right); });

        // Subscribed here and removed in OnDisable, so the static LeanTouch event does not keep
        // calling this component while it is disabled.
        Lean.LeanTouch.OnFingerUp += OnFingerUp;
    }

    protected virtual void OnDisable()
    {
        // RemoveAllListeners clears the listeners added at runtime in OnEnable; listeners set up
        // in the Inspector are persistent and stay.
        btn_Back.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Buy.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Equip.GetComponent<Button>().onClick.RemoveAllListeners();
        for (int i = 0; i < btn_ItemType.Length; i++)
        {
            var btn = btn_ItemType[i];
            btn_ItemType[i].GetComponent<Button>().onClick.RemoveAllListeners();
        }
        btn_Left.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_Right.GetComponent<Button>().onClick.RemoveAllListeners();

        Lean.LeanTouch.OnFingerUp -= OnFingerUp;
    }

    private void OnFingerUp(Lean.LeanFinger finger)
    {
    }

    /// <summary>
    /// Unhooks the gamepad handlers in case the object is destroyed while the shop is open;
    /// removing a handler that was never added has no effect on a C# delegate.
    /// </summary>
    private void OnDestroy()
    {
        GamepadController.OnPressButtonB -= ClickBack;
        GamepadController.OnPressL1 -= ClickL1;
        GamepadController.OnPressR1 -= ClickR1;
        GamepadController.OnLeftStickLeftEvent -= ClickLeft;
        GamepadController.OnLeftStickRightEvent -= ClickRight;
    }

    //Button Event
    private void ClickBack()
    {
        // Overload with no parameters for GamepadController.OnPressButtonB, which passes no
        // button.
        ClickBack(null);
    }
    private void ClickBack(GameObject btn)
    {
        UIOpen(false);
    }

    //Open UI
    public void UIOpen(bool open)
    {
        // Runs before either branch, so the cloned accessories and InitJacket exist for both;
        // after the first call it returns at once.
        InitPimmModel();

        win_Shop.SetActive(open);
        if (open)   //開啟UI
        {
            //父UI的關閉由UIHeader觸發
            //換上店內的動作
            UpdateTextLanguage();
            PimmModel.transform.Find("PlayerGraphics").GetComponent<Animator>().runtimeAnimatorController = shopPimmAnimatorController;
            //刷新解鎖項目
            ItemDataMgr.Instance.CheckItemUnlock();
            UIHeader.Instance.UpdateCoin();
            // Always starts on the first tab, which also shows that tab's equipped item or the
            // empty option; CheckIsDirectlyShowingUnlockItem switches tabs after this method
            // returns.
            ClickItemType(btn_ItemType[0]);
            HamsterdamExtensions.TryInvoke(EnterShopUIEvents);

            MapCitizensManager.Instance.Change();

            // Gamepad handlers are hooked only when a controller is connected at open time; the
            // close branch unhooks them under the same check.
            if (GlobalManager.Instance.IsConnectXBoxController())
            {
                GamepadController.OnPressButtonB += ClickBack;
                GamepadController.OnPressL1 += ClickL1;
                GamepadController.OnPressR1 += ClickR1;
                GamepadController.OnLeftStickLeftEvent += ClickLeft;
                GamepadController.OnLeftStickRightEvent += ClickRight;
            }
            // The progress menu's controller events stay off while the shop is open and are turned
            // back on in the close branch.
            UIProgressMenu.Instance.DisableControllerEvent();
        }
        else    //關閉UI
        {
            //換上地圖中的動作
            EquipedModelLook();
            PimmModel.transform.Find("PlayerGraphics").GetComponent<Animator>().runtimeAnimatorController = mapPimmAnimatorController;
            HamsterdamExtensions.TryInvoke(ExitShopUIEvents);
            // On the test map, each NowEquiped slot is written to HamsterSave under EquippedItem0,
            // EquippedItem1 and so on, with an empty slot stored as an empty string; Save(false)
            // is called once after the loop.
            if (SceneMenuMgr.Instance.testMap)
            {
                for (int equip = 0; equip < ItemDataMgr.Instance.NowEquiped.Length; equip++)
                {
                    string equippedItemId = string.Empty;
                    if (ItemDataMgr.Instance.NowEquiped[equip] != null)
                    {
                        equippedItemId = ItemDataMgr.Instance.NowEquiped[equip].ItemID;
                    }
                    HamsterSave.SetString(string.Concat("EquippedItem", equip), equippedItemId);
                }
                HamsterSave.Save(false);
            }

            // Update pim equipment
            MapPimmRunningCtrl.Instance.UpdatePimmEquipment();

            if (GlobalManager.Instance.IsConnectXBoxController())
            {
                GamepadController.OnPressButtonB -= ClickBack;
                GamepadController.OnPressL1 -= ClickL1;
                GamepadController.OnPressR1 -= ClickR1;
                GamepadController.OnLeftStickLeftEvent -= ClickLeft;
                GamepadController.OnLeftStickRightEvent -= ClickRight;
                // Select back to now selected stage button
                WorldMapCtrl.Instance.NowSelectedStageButton.Select();
            }
            UIProgressMenu.Instance.EnableControllerEvent();
        }
    }

    // Controller L1 button
    void ClickL1()
    {
        // On the first tab L1 does nothing; it does not wrap around.
        if (currentPageIdx == 0)
        {
            return;
        }
        ClickItemType(btn_ItemType[currentPageIdx - 1]);
    }

    // Controller R1 button
    void ClickR1()
    {
        // R1 stops at tab index 3 and does not wrap around.
        if (currentPageIdx == 3)
        {
            return;
        }
        ClickItemType(btn_ItemType[currentPageIdx + 1]);
    }

    /// <summary>
    /// The button's position in btn_ItemType becomes both the page index and the ItemType. The
    /// marker moves, both arrows are re-enabled, and CurrentItemList is refilled with that type's
    /// items. The panel then shows the item worn in that slot, or the default entry when the slot
    /// is empty, so each tab opens on what is worn.
    /// </summary>
    void ClickItemType(GameObject btn)
    {
        int TypeIndex = btn_ItemType.IndexOf(btn);
        currentPageIdx = TypeIndex;

        for (int i = 0; i < pic_SelectedMarker.Length; i++)
        {
            pic_SelectedMarker[i].SetActive(false);
        }
        pic_SelectedMarker[TypeIndex].SetActive(true);
        btn_Left.GetComponent<Button>().interactable = true;
        btn_Right.GetComponent<Button>().interactable = true;

        CurrentItemList.Clear();
        CurrentItemList.AddRange(ItemDataMgr.Instance.GetItemList((ItemType)TypeIndex));

        //檢查是否有已經裝備的東東
        if (ItemDataMgr.Instance.NowEquiped[TypeIndex] == null)
        {
            ShowDefaultItem((ItemType)TypeIndex);
        }
        else
        {
            ShowItemInfo(ItemDataMgr.Instance.NowEquiped[TypeIndex]);
        }
    }

    //點擊左箭頭
    private void ClickLeft()
    {
        ClickLeft(null);
    }

    /// <summary>
    /// Steps backward through the cycle: empty option, item 0 through the last item, then empty
    /// again. Example with three items: from index 0 it goes to the empty option, from -1 it wraps
    /// to index 2, and from 2 it goes to index 1.
    /// </summary>
    private void ClickLeft(GameObject btn)
    {
        if (CurrentIdx == 0)    //往前一格->變成空選項
        {
            // The empty option's type comes from the displayed item, so NowShowItem must already
            // be set.
            ShowDefaultItem(NowShowItem.Type);
        }
        else if (CurrentIdx == -1)  //往前一格->逆繞回來
        {
            ShowItemInfo(CurrentItemList[CurrentItemList.Count - 1]);
        }
        else
        {
            ShowItemInfo(CurrentItemList[CurrentIdx - 1]);
        }
    }

    //點擊右箭頭
    private void ClickRight()
    {
        ClickRight(null);
    }

    /// <summary>
    /// Steps forward through the same cycle. With three items: from -1 the test -1 &gt;= 2 fails
    /// and index 0 is shown; from 2 the test 2 &gt;= 2 holds and the empty option follows. With an
    /// empty list Count - 1 is -1, so every press shows the empty option.
    /// </summary>
    private void ClickRight(GameObject btn)
    {
        if (CurrentIdx >= CurrentItemList.Count - 1)    //往前一格->繞回來
        {
            ShowDefaultItem(NowShowItem.Type);
        }
        else
        {
            ShowItemInfo(CurrentItemList[CurrentIdx + 1]);
        }
    }

    //購買
    void ClickBuy(GameObject btn)
    {
        if (NowShowItem == null)
        {
            return;
        }
        // A price equal to the seed count is allowed: 100 seeds buy a 100-seed item and leave 0.
        // At a price of 101 the method returns without setting any message.
        if (NowShowItem.Price > StageDataMgr.Instance.CurrentCollectSeedsCount)
        {
            return;
        }

        //扣錢
        StageDataMgr.Instance.CurrentCollectSeedsCount = StageDataMgr.Instance.CurrentCollectSeedsCount - NowShowItem.Price;
        // The header coin display is refreshed right after the seed count changes; the purchase
        // then ends by equipping the item through ClickEquip.
        UIHeader.Instance.UpdateCoin();

        //標記已購買
        ItemDataMgr.Instance.dic_ItemData[NowShowItem.ItemID].IsBuy = true;

        //存到SecreData裡面
        if (SceneMenuMgr.Instance.testMap)
        {
            // Test-map builds store the new seed total and a 1 under the item's ItemID; nothing is
            // saved by this method otherwise.
            HamsterSave.SetInt("CurrentCollectSeedsCount", StageDataMgr.Instance.CurrentCollectSeedsCount);
            HamsterSave.SetInt(NowShowItem.ItemID, 1);
            HamsterSave.Save(false);
        }

        //觸發穿戴的事件
        ClickEquip(null);
    }

    //裝備
    void ClickEquip(GameObject btn)
    {
        // CurrentIdx -1 means the empty option is shown, so equipping it clears the slot. The
        // slot's type is taken from the first entry of CurrentItemList, so the tab must hold at
        // least one item.
        if (CurrentIdx == -1)   //換成空物件
        {
            var ItemType = CurrentItemList[0].Type;
            if (ItemDataMgr.Instance.NowEquiped[((int)ItemType)] != null)
            {
                ItemDataMgr.Instance.NowEquiped[((int)ItemType)].IsEquiped = false;
            }
            ItemDataMgr.Instance.NowEquiped[((int)ItemType)] = null;
            ShowDefaultItem(ItemType);
        }
        else
        {
            // The old item's IsEquiped flag is cleared before the slot is overwritten, and the new
            // item's flag is set last, so equipping the item already worn still ends with it
            // flagged.
            if (ItemDataMgr.Instance.NowEquiped[((int)NowShowItem.Type)] != null)
            {
                ItemDataMgr.Instance.NowEquiped[((int)NowShowItem.Type)].IsEquiped = false;
            }
            ItemDataMgr.Instance.NowEquiped[(int)NowShowItem.Type] = NowShowItem;
            ItemDataMgr.Instance.dic_ItemData[NowShowItem.ItemID].IsEquiped = true;
            // Redrawn through ShowItemInfo so the panel shows the new equipped state.
            ShowItemInfo(NowShowItem);
        }
    }

    /// <summary>
    /// 重置服飾的時候 沒有隨著角色動起來 所以有加入這段fix
    /// </summary>
    private void CheckClothComponent(GameObject obj)
    {
        // Only reached for objects found through GetComponentsInChildren<Cloth>, so the check
        // passes there. InitPimmModel runs once, so each cloth object receives the component only
        // once.
        if (obj.GetComponent<Cloth>() != null)
        {
            var fix = obj.AddComponent<ClothFix>();
        }
    }

    /// <summary>
    /// 初始化商店模型相關衣物(都是Deactive狀態)
    /// </summary>
    void InitPimmModel()
    {
        if (_initializedPimmModel)
        {
            return;
        }
        _initializedPimmModel = true;

        // The model is looked up by its scene path and replaces whatever was assigned to PimmModel
        // in the Inspector.
        PimmModel = GameObject.Find("ModelRoot/Player_ph4").gameObject;

        List<ItemData> item_list = new List<ItemData>();
        item_list.AddRange(ItemDataMgr.Instance.GetItemList(ItemType.HAT));
        item_list.AddRange(ItemDataMgr.Instance.GetItemList(ItemType.GLASSES));
        // Hats and glasses both hang from the Head bone, at zero local position and rotation and
        // unit scale.
        for (int i = 0; i < item_list.Count; i++)
        {
            var prefab = ItemDataMgr.Instance.GetItemPrefab(item_list[i].Customization);
            if (prefab == null)
            {
                Debug.LogError("NULL");
            }
            GameObject cloneItem = GameObject.Instantiate(prefab) as GameObject;
            cloneItem.transform.SetParent(PimmModel.GetComponentInChildren<RigDictionary>().FindRigTransformByName("Head"));
            cloneItem.transform.localPosition = Vector3.zero;
            cloneItem.transform.localRotation = Quaternion.Euler(Vector3.zero);
            cloneItem.transform.localScale = new Vector3(1, 1, 1);
            // Dropping Unity's "(Clone)" suffix makes the clone's name equal the prefab's, which
            // is the name the later transform.Find(Customization) calls search for.
            cloneItem.name = cloneItem.name.Replace("(Clone)", string.Empty);

            var lst = cloneItem.GetComponentsInChildren<Cloth>();
            for (int j = 0; j < lst.Length; j++)
            {
                CheckClothComponent(lst[j].gameObject);
            }

            // Every clone starts hidden; EquipedModelLook and UpdateModelLook only toggle them
            // from then on.
            cloneItem.SetActive(false);
        }

        item_list.Clear();
        item_list.AddRange(ItemDataMgr.Instance.GetItemList(ItemType.GLOVES));
        // Each glove item gets two clones from one prefab. The left one sits on the LeftHand bone
        // unchanged; the right one sits on the RightHand bone, rotated (0, 180, 180) and scaled -1
        // on X to mirror the same mesh.
        for (int i = 0; i < item_list.Count; i++)
        {
            var prefab = ItemDataMgr.Instance.GetItemPrefab(item_list[i].Customization);
            GameObject cloneItemL = GameObject.Instantiate(prefab) as GameObject;
            cloneItemL.transform.SetParent(PimmModel.GetComponentInChildren<RigDictionary>().FindRigTransformByName("LeftHand"));
            cloneItemL.transform.localPosition = Vector3.zero;
            cloneItemL.transform.localRotation = Quaternion.Euler(Vector3.zero);
            cloneItemL.transform.localScale = new Vector3(1, 1, 1);
            cloneItemL.name = cloneItemL.name.Replace("(Clone)", string.Empty);

            var lstl = cloneItemL.GetComponentsInChildren<Cloth>();
            for (int j = 0; j < lstl.Length; j++)
            {
                CheckClothComponent(lstl[j].gameObject);
            }

            cloneItemL.SetActive(false);

            GameObject cloneItemR = GameObject.Instantiate(prefab) as GameObject;
            cloneItemR.transform.SetParent(PimmModel.GetComponentInChildren<RigDictionary>().FindRigTransformByName("RightHand"));
            cloneItemR.transform.localPosition = Vector3.zero;
            cloneItemR.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 180));
            cloneItemR.transform.localScale = new Vector3(-1, 1, 1);
            cloneItemR.name = cloneItemR.name.Replace("(Clone)", string.Empty);

            var lstr = cloneItemR.GetComponentsInChildren<Cloth>();
            for (int j = 0; j < lstr.Length; j++)
            {
                CheckClothComponent(lstr[j].gameObject);
            }

            cloneItemR.SetActive(false);
        }

        GameObject Player = PimmModel.transform.Find("PlayerGraphics/Meshes/Default/Pim_Mesh").gameObject;
        // Renderer.material gives this renderer's own material instance, the same one the look
        // methods later change, so reading it here captures the model's starting jacket texture.
        Material PlayerMat = Player.GetComponent<SkinnedMeshRenderer>().material;
        //記住初始衣服
        InitJacket = (Texture2D)PlayerMat.GetTexture("_DiffuseTexture");

        // Shows what is already equipped as soon as the clones exist.
        EquipedModelLook();
    }

    /// <summary>
    /// 顯示穿戴外觀(關掉現有的、顯示正確的)(注意本函式不會改變道具選擇)
    /// </summary>
    void EquipedModelLook()
    {
        // Slots 0 to 2 are mesh accessories tracked in CurrentModelLook.dic_Type2Object; slot 3,
        // the shirt, is handled after the loop as a texture. For a worn slot, the shown object is
        // hidden and the new one is found by Customization under its bone. For an empty slot, the
        // shown object is hidden and its record cleared.
        for (int i = 0; i < 3; i++)
        {
            if (ItemDataMgr.Instance.NowEquiped[i] != null)
            {
                //關掉現有的
                if (CurrentModelLook.dic_Type2Object[((ItemType)i)] != null)
                {
                    CurrentModelLook.dic_Type2Object[((ItemType)i)].SetActive(false);
                    // Gloves also have a right-hand object kept outside the dictionary, so it is
                    // hidden together with the left one.
                    if (i == 2)
                    {
                        CurrentModelLook.RightHandGloveObject.SetActive(false);
                    }
                }
                //換上指定的
                if (i == 0 || i == 1)//head
                {
                    GameObject head = PimmModel.GetComponentInChildren<RigDictionary>().FindRigTransformByName("Head").gameObject;
                    // An empty Customization, or no matching child under the bone, leaves the slot
                    // showing nothing, since its old object was already hidden.
                    if (ItemDataMgr.Instance.NowEquiped[i].Customization != string.Empty)
                    {
                        if (head.transform.Find(ItemDataMgr.Instance.NowEquiped[i].Customization) != null)
                        {
                            GameObject headObject = head.transform.Find(ItemDataMgr.Instance.NowEquiped[i].Customization).gameObject;
                            headObject.gameObject.SetActive(true);
                            CurrentModelLook.dic_Type2Object[((ItemType)i)] = headObject;
                        }
                    }
                }
                if (i == 2)//glove
                {
                    GameObject LeftHand = PimmModel.GetComponentInChildren<RigDictionary>().FindRigTransformByName("LeftHand").gameObject;
                    if (ItemDataMgr.Instance.NowEquiped[i].Customization != string.Empty)
                    {
                        if (LeftHand.transform.Find(ItemDataMgr.Instance.NowEquiped[i].Customization) != null)
                        {
                            GameObject Glove = LeftHand.transform.Find(ItemDataMgr.Instance.NowEquiped[i].Customization).gameObject;
                            Glove.gameObject.SetActive(true);
                            CurrentModelLook.dic_Type2Object[ItemDataMgr.Instance.NowEquiped[i].Type] = Glove;

                            // These IDs are right-hand-only gloves. The left clone is still
                            // recorded so it can be hidden later, but it is switched off again at
                            // once, leaving only the right clone shown below.
                            if (ItemDataMgr.Instance.NowEquiped[i].ItemID == "GLOVE_007" ||
                                ItemDataMgr.Instance.NowEquiped[i].ItemID == "GLOVE_010" ||
                                ItemDataMgr.Instance.NowEquiped[i].ItemID == "GLOVE_012" ||
                                ItemDataMgr.Instance.NowEquiped[i].ItemID == "GLOVE_013" ||
                                ItemDataMgr.Instance.NowEquiped[i].ItemID == "GLOVE_023")
                            {
                                //右手手套
                                Glove.gameObject.SetActive(false);
                            }
                        }
                    }

                    GameObject RightHand = PimmModel.GetComponentInChildren<RigDictionary>().FindRigTransformByName("RightHand").gameObject;
                    if (ItemDataMgr.Instance.NowEquiped[i].Customization != string.Empty)
                    {
                        if (RightHand.transform.Find(ItemDataMgr.Instance.NowEquiped[i].Customization) != null)
                        {
                            GameObject Glove = RightHand.transform.Find(ItemDataMgr.Instance.NowEquiped[i].Customization).gameObject;
                            Glove.gameObject.SetActive(true);
                            CurrentModelLook.RightHandGloveObject = Glove;
                        }
                    }
                }
            }
            else //關掉現有的就好
            {
                if (CurrentModelLook.dic_Type2Object[((ItemType)i)] != null)
                {
                    CurrentModelLook.dic_Type2Object[((ItemType)i)].SetActive(false);
                    CurrentModelLook.dic_Type2Object[((ItemType)i)] = null;
                    if (i == 2)
                    {
                        CurrentModelLook.RightHandGloveObject.SetActive(false);
                        CurrentModelLook.RightHandGloveObject = null;
                    }
                }
            }
        }

        //衣服的貼圖
        GameObject Player = PimmModel.transform.Find("PlayerGraphics/Meshes/Default/Pim_Mesh").gameObject;
        Material PlayerMat = Player.GetComponent<SkinnedMeshRenderer>().material;
        // With a shirt equipped but no texture found, the material keeps its current texture; with
        // no shirt, the texture saved in InitJacket comes back.
        if (ItemDataMgr.Instance.NowEquiped[3] != null)
        {
            Texture2D ShirtTex = ItemDataMgr.Instance.GetJacketTexture(ItemDataMgr.Instance.NowEquiped[3].Customization);
            if (ShirtTex != null)
            {
                PlayerMat.SetTexture("_DiffuseTexture", ShirtTex);
                CurrentModelLook.JacketTextureName = ItemDataMgr.Instance.NowEquiped[3].Customization;
            }
        }
        else
        {
            PlayerMat.SetTexture("_DiffuseTexture", InitJacket);
        }
    }
    /// <summary>
    /// 更換模型外觀
    /// </summary>
    /// <param name="item"></param>
    void UpdateModelLook(ItemData item)
    {
        //先換成指定外觀
        EquipedModelLook();

        // Resetting to the worn look first means only the previewed item's type differs from what
        // is equipped. Each case hides the equipped object of that type and shows the preview in
        // its place. For SHIRT the texture changes only when one is found, and the next
        // EquipedModelLook call restores the worn shirt or InitJacket.
        switch (item.Type)
        {
            case ItemType.HAT:
                {
                    //關掉現有的
                    if (CurrentModelLook.dic_Type2Object[((ItemType)item.Type)] != null)
                    {
                        CurrentModelLook.dic_Type2Object[((ItemType)item.Type)].SetActive(false);
                    }
                    //換上指定的
                    GameObject head = PimmModel.GetComponentInChildren<RigDictionary>().FindRigTransformByName("Head").gameObject;
                    if (item.Customization != string.Empty)
                    {
                        if (head.transform.Find(item.Customization) != null)
                        {
                            GameObject headObject = head.transform.Find(item.Customization).gameObject;
                            headObject.gameObject.SetActive(true);
                            CurrentModelLook.dic_Type2Object[((ItemType)item.Type)] = headObject;
                        }
                    }
                }
                break;
            case ItemType.GLASSES:
                {
                    //關掉現有的
                    if (CurrentModelLook.dic_Type2Object[((ItemType)item.Type)] != null)
                    {
                        CurrentModelLook.dic_Type2Object[((ItemType)item.Type)].SetActive(false);
                    }
                    //換上指定的
                    GameObject head = PimmModel.GetComponentInChildren<RigDictionary>().FindRigTransformByName("Head").gameObject;
                    if (item.Customization != string.Empty)
                    {
                        if (head.transform.Find(item.Customization) != null)
                        {
                            GameObject headObject = head.transform.Find(item.Customization).gameObject;
                            headObject.gameObject.SetActive(true);
                            CurrentModelLook.dic_Type2Object[((ItemType)item.Type)] = headObject;
                        }
                    }
                }
                break;
            case ItemType.GLOVES:
                {
                    //關掉現有的
                    if (CurrentModelLook.dic_Type2Object[((ItemType)item.Type)] != null)
                    {
                        CurrentModelLook.dic_Type2Object[((ItemType)item.Type)].SetActive(false);
                        CurrentModelLook.RightHandGloveObject.SetActive(false);
                    }
                    //換上指定的
                    GameObject LeftHand = PimmModel.GetComponentInChildren<RigDictionary>().FindRigTransformByName("LeftHand").gameObject;
                    if (item.Customization != string.Empty)
                    {
                        if (LeftHand.transform.Find(item.Customization) != null)
                        {
                            GameObject Glove = LeftHand.transform.Find(item.Customization).gameObject;
                            Glove.gameObject.SetActive(true);
                            CurrentModelLook.dic_Type2Object[((ItemType)item.Type)] = Glove;

                            // Same right-hand-only IDs as in EquipedModelLook; the two lists must
                            // match.
                            if (item.ItemID == "GLOVE_007" || item.ItemID == "GLOVE_010" || item.ItemID == "GLOVE_012" || item.ItemID == "GLOVE_013" || item.ItemID == "GLOVE_023")
                            {
                                //右手手套
                                Glove.gameObject.SetActive(false);
                            }
                        }
                    }
                    GameObject RightHand = PimmModel.GetComponentInChildren<RigDictionary>().FindRigTransformByName("RightHand").gameObject;
                    if (item.Customization != string.Empty)
                    {
                        if (RightHand.transform.Find(item.Customization) != null)
                        {
                            GameObject Glove = RightHand.transform.Find(item.Customization).gameObject;
                            Glove.gameObject.SetActive(true);
                            CurrentModelLook.RightHandGloveObject = Glove;
                        }
                    }
                }
                break;
            case ItemType.SHIRT:
                {
                    Texture2D ShirtTex = ItemDataMgr.Instance.GetJacketTexture(item.Customization);
                    if (ShirtTex != null)
                    {
                        GameObject Player = PimmModel.transform.Find("PlayerGraphics/Meshes/Default/Pim_Mesh").gameObject;
                        Material PlayerMat = Player.GetComponent<SkinnedMeshRenderer>().material;
                        PlayerMat.SetTexture("_DiffuseTexture", ShirtTex);
                        CurrentModelLook.JacketTextureName = item.Customization;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Called from Start. When ItemDataMgr names an item to show, the shop opens, which selects the
    /// first tab. Only after that does it switch to the item's tab by type index and display the
    /// item, so the order of these calls matters. The name must be a key in dic_ItemData.
    /// </summary>
    void CheckIsDirectlyShowingUnlockItem()
    {
        if (ItemDataMgr.Instance.ShowUnlockItemInShop != string.Empty)
        {
            UIOpen(true);
            ItemData item = ItemDataMgr.Instance.dic_ItemData[ItemDataMgr.Instance.ShowUnlockItemInShop];
            int TypeIndex = ((int)item.Type);

            ClickItemType(btn_ItemType[TypeIndex]);
            ShowItemInfo(item);
        }
    }

    /// <summary>
    /// Hides every new-item badge, then turns on each one whose category entry is in
    /// ShowNewItemIDList, mapping HAT, GLASSES, GLOVE and SHIRT to badges 0 to 3. It then has the
    /// progress menu refresh its store button's new icon.
    /// </summary>
    void CheckNewItemNotificationOnItemTypeBtn()
    {
        for (int i = 0; i < pic_NewItemNotification.Length; i++)
        {
            pic_NewItemNotification[i].SetActive(false);
        }
        if (ItemDataMgr.Instance.ShowNewItemIDList.Contains("HAT"))
        {
            pic_NewItemNotification[0].SetActive(true);
        }
        if (ItemDataMgr.Instance.ShowNewItemIDList.Contains("GLASSES"))
        {
            pic_NewItemNotification[1].SetActive(true);
        }
        if (ItemDataMgr.Instance.ShowNewItemIDList.Contains("GLOVE"))
        {
            pic_NewItemNotification[2].SetActive(true);
        }
        if (ItemDataMgr.Instance.ShowNewItemIDList.Contains("SHIRT"))
        {
            pic_NewItemNotification[3].SetActive(true);
        }

        UIProgressMenu.Instance.CheckNewIconOnStoreBtn();
    }

    void Update()
    {
    }
}
