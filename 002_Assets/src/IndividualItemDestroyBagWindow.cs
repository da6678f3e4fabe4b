/*
 * Shows the bag's unlocked, unequipped items as a paged, category-filtered list so a chosen stack
 * can be dumped through the server. Init fetches the equip list and the inventory, sorts each bag
 * into per-category lists and waits for weapon and armor detail lookups to finish. It then has
 * CreateExec build up to ten bars for the current page and category. Selecting a bar feeds the
 * separate detail window, which calls DestroySelect. A successful dump either closes the window
 * with OK or reruns Init, and each error result reruns Init once the player dismisses an OK
 * dialog. Category choice, page number and the selected bag persist across reloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IndividualItemDestroyBagWindow : UiPanelControl
{
    // 共通部
    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_CategoryButtonLabel;
    [SerializeField]
    UILabel m_BackButtonLabel;

    [SerializeField]
    UILabel m_WeightLabel;
    [SerializeField]
    UILabel m_WeightTextLabel;
    [SerializeField]
    UILabel m_FrameLabel;
    [SerializeField]
    UILabel m_FrameTextLabel;

    [SerializeField]
    UILabel m_CategoryTextLabel;

    [SerializeField]
    UILabel m_PageLabel;
    [SerializeField]
    UIGrid m_BarGrid;
    [SerializeField]
    UIDraggablePanel m_DraggablePanel;
    /// <summary>
    /// Bars currently on screen; DeleteBar destroys and empties them before each rebuild.
    /// </summary>
    List<ItemInfoBar> m_BarList;
    GameObject m_BarPrefab;

    /// <summary>
    /// Filtered bag lists indexed by category number: 0 all, 1 USE, 2 WEAPON, 3 ARMOR, 4
    /// AVATAR_WEAPON, 5 AVATAR_ARMOR, 6 COLLECTION, matching the order of m_CategoryNames.
    /// </summary>
    List<List<InventoryListResponsePacket.Bag>> m_ItemInfoList;
    /// <summary>
    /// Passed to each item bar as the name of the method to call on this GameObject when the bar is
    /// picked.
    /// </summary>
    readonly string SELECT_METHOD_NAME = "SelectExec";

    [SerializeField]
    UIInput m_PageInput;

    // カテゴリー
    [SerializeField]
    UIGrid m_CategoryGrid;
    /// <summary>
    /// Passed to each category bar as the name of the method to call on this GameObject when that
    /// category is picked.
    /// </summary>
    readonly string EVENT_METHOD_NAME = "CategorySort";

    [SerializeField]
    TweenScale m_TweenScale;
    [SerializeField]
    BoxCollider m_FullCollider;

    // アイテムカテゴリー
    ItemBagUIManager.ItemCategory m_CategoryIndex;

    CategoryBar[] m_CategoryBarArray;

    /// <summary>
    /// Filled asynchronously during Init and keyed by item unique number; CreateExec looks up each
    /// weapon bar's entry here.
    /// </summary>
    CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;
    CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;
    EquipListResponsePacket m_EQListPacket;

    // そのほか
    int m_PageMax = 1;  // ページ数(_NumPageの最大値)
    /// <summary>
    /// Current page, 1-based, kept within 1..m_PageMax by CreateExec and PageUpdate.
    /// </summary>
    int m_NumPage = 1;
    /// <summary>
    /// Total weight of every known item in the bag, including equipped and locked ones, because
    /// Init adds it before any skip.
    /// </summary>
    int m_Wight;    // 重さ
    int m_Frame;    // アイテム数
    int m_FrameMaxCount; // 所持可能アイテム数

    readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, 0f, -1f);
    readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 500f, 400f);
    /// <summary>
    /// Bars per page; also used as the list count in Awake and the base for the centering clamp in
    /// DraggablePanelSet.
    /// </summary>
    readonly int MAX_BAR_COUNT = 10;

    /// <summary>
    /// Null means nothing is selected, in which case CreateExec ends up selecting the last bar it
    /// builds.
    /// </summary>
    InventoryListResponsePacket.Bag? m_SelectBag;

    IndividualItemDestroyDetailWindow m_DetailWindow;

    /// <summary>
    /// Stays null when the constant entry for the revival item number is absent.
    /// </summary>
    ItemElement m_RevivalItemEle;

    private string[] m_CategoryNames = {
        StringTable.GetStringTable(StringTable.TableData.ID_RETURN_HOMEPOINT_ITEM_LIST_CATEGORY_ALL),    // すべて
        StringTable.GetStringTable(StringTable.TableData.ID_RETURN_HOMEPOINT_ITEM_LIST_CATEGORY_CONSU),   // 消費アイテム
        StringTable.GetStringTable(StringTable.TableData.ID_RETURN_HOMEPOINT_ITEM_LIST_CATEGORY_WEAPON),  // 武器
        StringTable.GetStringTable(StringTable.TableData.ID_RETURN_HOMEPOINT_ITEM_LIST_CATEGORY_ARMOR),   // 防具
        StringTable.GetStringTable(StringTable.TableData.ID_RETURN_HOMEPOINT_ITEM_LIST_CATEGORY_DECO),    // 装飾品
        StringTable.GetStringTable(StringTable.TableData.ID_RETURN_HOMEPOINT_ITEM_LIST_CATEGORY_COMPOUND),
        StringTable.GetStringTable(StringTable.TableData.ID_RETURN_HOMEPOINT_ITEM_LIST_CATEGORY_OTHER),   // その他
    };

    System.Action<GameConstants.WindowResult> m_Result;

    UIFocusableComponent m_FocusCom;
    UIFocusableComponent m_CatFocusCom;

    /// <summary>
    /// ウィンドウ生成
    /// </summary>
    public static IndividualItemDestroyBagWindow Create(System.Action<GameConstants.WindowResult> result)
    {
        // m_Result is assigned after the UI object has been created; Awake does not read it.
        IndividualItemDestroyBagWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/ReturnHomePointDialog/IndividualItemDestroyBagWindow").GetComponent<IndividualItemDestroyBagWindow>();
        window.m_Result = result;
        return window;
    }

    protected override void Awake()
    {
        base.Awake();
        m_BarList = new List<ItemInfoBar>();
        // One prefab is shared by every bar, including the empty placeholder bar.
        m_BarPrefab = (GameObject)Resources.Load("ui/GuildWindow/GuildItemBar");

        m_ItemInfoList = new List<List<InventoryListResponsePacket.Bag>>();
        for (int i = 0; i < MAX_BAR_COUNT; ++i)
        {
            m_ItemInfoList.Add(new List<InventoryListResponsePacket.Bag>());
        }

        // One slot per category name; CategoryBarCreate fills the slots in Start.
        m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];

        m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
        m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();

        m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_RETURN_HOMEPOINT_ITEM_LIST_TITLE);
        m_CategoryButtonLabel.text = m_CategoryNames[0];
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_BACK);
        m_WeightTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_RETURN_HOMEPOINT_ITEM_LIST_WEIGHT);
        m_FrameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_RETURN_HOMEPOINT_ITEM_LIST_COUNT);
        m_CategoryTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_RETURN_HOMEPOINT_ITEM_LIST_CATEGORY);
        m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
        m_FullCollider.enabled = false;

        ConstElement constEle = GlobalResources.instance.constData.Find(GameConstants.REVIVAL_ITEM_NO);
        if(constEle != null)
        {
            // The first value of the constant entry is parsed as the item number of the item held
            // in m_RevivalItemEle.
            int itemID = int.Parse(constEle.value[0]);
            m_RevivalItemEle = GlobalResources.instance.itemData.find(itemID);
        }

        // 詳細ウィンドウ
        m_DetailWindow = IndividualItemDestroyDetailWindow.Create(this);
        // Creates both focus components here so that CategoryBarCreate in Start can hand its bars
        // to m_CatFocusCom.
        SetFocus();
    }

    IEnumerator Start()
    {
        // Runs in Start after Awake has created m_CategoryBarArray and m_CatFocusCom, both of
        // which it needs.
        CategoryBarCreate();
        m_TweenScale.enabled = false;
        m_TweenScale.Reset(false);
        m_FullCollider.enabled = false;

        yield return Init();
        
        // The category popup stays hidden until CategoryOpen reactivates it.
        CommonUtil.SetActiveRecursively(m_TweenScale.gameObject, false);
    }
    private void AllListClear()
    {
        // Only the seven category lists in use are cleared.
        for (int i = 0; i < m_CategoryNames.Length; ++i)
        {
            m_ItemInfoList[i].Clear();
        }
        
        m_WeaponUniqueInfoList.Clear();
        m_ClothUniqueInfoList.Clear();
    }

    /// <summary>
    /// ウィンドウ初期化
    /// </summary>
    public IEnumerator Init()
    {
        m_Wight = 0;	// 重さ
        m_Frame = 0;	// アイテム数(装備数は除く)
        m_FrameMaxCount = 0;    // 所持可能アイテム数

        // Weapon and armor detail dictionaries are emptied here as well, so the wait loop below
        // counts only fresh lookups.
        AllListClear();
        DraggablePanelReset();

        CommonUtil.CreateConnectDialog();
        // The equip list is used below to drop equipped weapons, armor and avatar items from every
        // category.
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((obj) => { m_EQListPacket = obj; }, new EquipListRequestPacket());
        var bags = new InventoryListResponsePacket.Bag[0];
        yield return CommonApi.GetInventoryItemListStart((obj) => {
            bags = obj.inBag;
            m_Frame = obj.inBagItemCount;
            m_FrameMaxCount = obj.inBagFrameCount;
            m_FrameLabel.text = m_Frame + "/" + m_FrameMaxCount;
        });
        // Hides the detail window for a bag of zero or one entries; CreateExec turns it back on
        // whenever the current category has items.
        if(bags.Length <= 1)
        {
            m_DetailWindow.gameObject.SetActive(false);
        }
        foreach (var item in bags)
        {
            var itemE = GlobalResources.instance.itemData.find(item.itemNo);
            if (itemE == null) continue;

            // Weight is added before the equip and lock filters, so the weight label counts items
            // that are not listed.
            m_Wight += itemE.weight * item.itemCount;
            if (itemE.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || itemE.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
            {
                if (System.Array.FindIndex(m_EQListPacket.inEquipItemList, (long id) => { return item.itemUniqueNo == id; }) >= 0)
                {
                    continue;
                }
            }
            else if ((itemE.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON || itemE.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR))
            {
                if (System.Array.FindIndex(m_EQListPacket.avatarItemList, (long id) => { return item.itemUniqueNo == id; }) >= 0)
                {
                    continue;
                }
            }

            // ロック中のアイテムはスキップ
            if(item.locked == true)
            {
                continue;
            }

            // Every surviving item goes into list 0, plus at most one kind list; any kind not
            // named in the switch appears only under the all category.
            m_ItemInfoList[0].Add(item);
            switch (itemE.itemKind)
            {
                case (byte)ItemElementBase.NewItemKind.WEAPON:
                    m_ItemInfoList[2].Add(item);
                    // The detail fetch runs as its own coroutine, and its callback fills the
                    // dictionary that the wait loop below counts.
                    StartCoroutine(CommonUtil.GetWeaponUniqueInfo(item, (weapon) =>
                    {
                        m_WeaponUniqueInfoList.Add(weapon.wepPacket.inUniqueNo, weapon);
                    }));
                    break;
                case (byte)ItemElementBase.NewItemKind.ARMOR:
                    m_ItemInfoList[3].Add(item);
                    StartCoroutine(CommonUtil.GetClothUniqueInfo(item, (cloth) =>
                    {
                        m_ClothUniqueInfoList.Add(cloth.clothPacket.inUniqueNo, cloth);
                    }));
                    break;
                case (byte)ItemElementBase.NewItemKind.USE:
                    m_ItemInfoList[1].Add(item);
                    break;
                case (byte)ItemElementBase.NewItemKind.COLLECTION:
                    m_ItemInfoList[6].Add(item);
                    break;
                case (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON:
                    m_ItemInfoList[4].Add(item);
                    break;
                case (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR:
                    m_ItemInfoList[5].Add(item);
                    break;
            }
        }
        m_WeightLabel.GetComponent<UILabel>().text = m_Wight + "/" + PlayerController.inst.playerStatus.maxWeight;

        // Blocks until every weapon and armor in the lists has a detail entry, since CreateExec
        // indexes those dictionaries directly. For example, 3 weapons and 2 armor wait until the
        // two dictionaries hold 5 entries between them.
        int waitAllNum = m_ItemInfoList[2].Count + m_ItemInfoList[3].Count;
        while (waitAllNum != m_WeaponUniqueInfoList.Count + m_ClothUniqueInfoList.Count)
        {
            yield return null;
        }
        if (m_SelectBag != null)
        {
            // Looks the previous selection up again by unique number so the detail window shows
            // refreshed data, such as a lower count after a partial dump; if the item is gone, the
            // selection becomes null.
            var selList = m_ItemInfoList[(int)m_CategoryIndex];
            int selIndex = selList.FindIndex((b) => { return b.itemUniqueNo == m_SelectBag.Value.itemUniqueNo; });
            m_SelectBag = (selIndex >= 0) ? selList[selIndex] : null;
        }
        CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);

        if (m_SelectBag != null)
        {
            m_DetailWindow.SetInfo(m_SelectBag.Value);
        }

        CommonUtil.DeleteConnectDialog();

        // Refocuses on the rebuilt list; CreateExec has already set the parts once without the
        // true flag.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }
    private void CreateExec(List<InventoryListResponsePacket.Bag> items)
    {
        DeleteBar();

        // Rounds the page count up and keeps it at least 1. For example, 23 items give 23/10 = 2,
        // the remainder 3 adds a page, so 3 pages; 0 items still give 1 page.
        m_PageMax = items.Count / MAX_BAR_COUNT;
        if ((items.Count % MAX_BAR_COUNT) > 0)
        {
            m_PageMax++;
        }
        if (m_PageMax == 0)
        {
            m_PageMax++;
        }
        // Pulls the current page back when the list has shrunk, for example after a dump empties
        // the last page.
        if (m_NumPage > m_PageMax)
        {
            m_NumPage = m_PageMax;
        }

        PageLabelUpdate();

        // An empty category still gets one placeholder bar in off mode, and the detail window is
        // hidden because there is nothing to show.
        if (items.Count <= 0)
        {
            GameObject barObj = CommonApiBase.CreatePreUI(m_BarPrefab, m_BarGrid.transform);
            ItemInfoBar infoBar = barObj.GetComponent<ItemInfoBar>();
            infoBar.SetOffMode();
            m_BarList.Add(infoBar);
            m_BarGrid.Reposition();
            m_DetailWindow.gameObject.SetActive(false);
            return;
        }
        else if(!m_DetailWindow.gameObject.activeInHierarchy)
        {
            m_DetailWindow.gameObject.SetActive(true);
        }

        // For page 3 of 23 items, startIndex is 20 and endCount is 3, so bars are built for
        // indices 20 to 22.
        int startIndex = (m_NumPage - 1) * MAX_BAR_COUNT;
        int endCount = items.Count - startIndex;
        if (endCount > MAX_BAR_COUNT)
        {
            endCount = MAX_BAR_COUNT;
        }
        for (int i = startIndex; i < startIndex + endCount; ++i)
        {
            var barObj = CommonApiBase.CreatePreUI(m_BarPrefab, m_BarGrid.transform);
            if (barObj != null)
            {
                // Lets dragging on a bar scroll the shared draggable panel.
                UIDragPanelContents page = barObj.AddComponent<UIDragPanelContents>();
                page.draggablePanel = m_DraggablePanel;
                
                ItemInfoBar infoBar = barObj.GetComponent<ItemInfoBar>();
                var itemE = GlobalResources.instance.itemData.find(items[i].itemNo);
                infoBar.WindowHalfSize = 200;
                infoBar.SetBag(items[i]);
                infoBar.SetEventReceiver(gameObject, SELECT_METHOD_NAME);
                
                if (itemE.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || itemE.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
                {
                    // EQUIP
                    var _EQ = System.Array.FindIndex(m_EQListPacket.inEquipItemList, (long id) => { return items[i].itemUniqueNo == id; }) >= 0;
                    infoBar.IsEquip = _EQ;
                    // set Mark
                    infoBar.SetEquipMark(_EQ, "E", new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));
                    // set weapon Compound Info
                    if (itemE.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
                    {
                        // The dictionary indexer relies on Init's wait loop having collected this
                        // weapon's entry.
                        infoBar.SetWeaponInfo(m_WeaponUniqueInfoList[items[i].itemUniqueNo], true);
                    }
                    else
                    {
                        infoBar.SetArmorInfo(m_ClothUniqueInfoList[items[i].itemUniqueNo], true);
                    }
                }
                else if (itemE.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON || itemE.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR)
                {
                    infoBar.SetLabel(itemE.jpName, "");
                    var _EQ = System.Array.FindIndex(m_EQListPacket.avatarItemList, (long id) => { return items[i].itemUniqueNo == id; }) >= 0;
                    infoBar.SetEquipMark(_EQ, "E", new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));
                }
                else if (itemE.itemKind == (byte)ItemElementBase.NewItemKind.USE && itemE.isShortCut > 0)
                {
                    // Shortcut-capable USE items get an S mark when they are registered as
                    // shortcuts.
                    var _SC = ShortCutManager.m_inst.myCharaShortcut.IsShortCut(items[i].itemUniqueNo);
                    infoBar.SetLabel(itemE.jpName, "");
                    infoBar.SetEquipMark(_SC, "S", new Color32(0, 200, 255, 255), new Color32(0, 0, 255, 255));
                }
                else
                {
                    infoBar.SetLabel(itemE.jpName, "");
                    infoBar.SetEquipMark(false, "", Color.white, Color.white);
                }
                m_BarList.Add(infoBar);

                // With a selection, only its matching bar is selected; with none, every bar is
                // selected in turn, so the page's last bar ends up selected.
                if (m_SelectBag != null)
                {
                    if (m_SelectBag.Value.itemUniqueNo != items[i].itemUniqueNo)
                    {
                        continue;
                    }
                }
                SelectExec(items[i]);
            }
        }
        m_BarGrid.Reposition();
        m_FocusCom.SetParts(GetFocusObjList(), false);
    }
    private void DeleteBar()
    {
        if (m_BarList != null)
        {
            for (int i = 0; i < m_BarList.Count; ++i)
            {
                // Destroys at once rather than at frame end so the grid repositions without the
                // old bars.
                Object.DestroyImmediate(m_BarList[i].gameObject);
            }
            m_BarList.Clear();
        }
    }
    private void SelectExec(InventoryListResponsePacket.Bag bag)
    {
        // Stores the selection, shows it in the detail window and lets each bar recolour its
        // background by comparing against the chosen unique number.
        m_SelectBag = bag;
        m_DetailWindow.SetInfo(bag);
        foreach (ItemInfoBar bar in m_BarList)
        {
            bar.BackColorCheck(bag.itemUniqueNo);
        }
    }
    private void PageUpdate(int in_page)
    {
        // With one page there is nothing to turn to, so the page arrows do nothing.
        if (m_PageMax <= 1)
        {
            return;
        }

        // Paging wraps: page 0 becomes the last page and m_PageMax + 1 becomes page 1.
        int tempPage = in_page;
        if (tempPage < 1)
        {
            tempPage = m_PageMax;
        }
        else if (tempPage > m_PageMax)
        {
            tempPage = 1;
        }
        m_NumPage = tempPage;

        DraggablePanelReset();
        // Clearing the selection makes CreateExec select the last bar on the new page.
        m_SelectBag = null;
        CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);
    }
    private void PageLabelUpdate()
    {
        // The label shows the localized prefix followed by current/max, for example 2/3; the input
        // box mirrors the page number.
        m_PageLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_ITEMBAG_PAGE) + m_NumPage + "/" + m_PageMax;
        m_PageInput.text = m_NumPage.ToString();
    }

    /// <summary>
    /// ドラッグパネルを初期位置に戻す
    /// </summary>
    public void DraggablePanelReset()
    {
        m_DraggablePanel.ResetPosition();
        m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        // Restores both position and clip range because DraggablePanelSet moves them in opposite
        // directions.
        m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
    }

    /// <summary>
    /// リスト内で選択中になっている項目が真ん中に表示するように調整
    /// </summary>
    public void DraggablePanelSet()
    {
        if(m_SelectBag == null)
        {
            DraggablePanelReset();
            return;
        }
        // Finds the selected bar's position on the current page; if the selection isn't on this
        // page, the panel is reset.
        int barIndex = -1;
        for(int i = 0; i < m_BarList.Count; ++i)
        {
            if(m_BarList[i].Bag.itemUniqueNo == m_SelectBag.Value.itemUniqueNo)
            {
                barIndex = i;
                break;
            }
        }
        if(barIndex < 0)
        {
            DraggablePanelReset();
            return;
        }

        // Clamps the offset to MAX_BAR_COUNT - 4 = 6 so the view does not scroll past the last
        // bars. For example, index 8 becomes 6, moving the panel up by 600 and the clip range down
        // by 600 so the visible area stays in place on screen.
        if(barIndex > MAX_BAR_COUNT - 4)
        {
            barIndex = MAX_BAR_COUNT - 4;
        }
        m_DraggablePanel.transform.localPosition = new Vector3(DEFAULT_PANEL_POS.x, DEFAULT_PANEL_POS.y + (barIndex * 100), 0f);
        m_DraggablePanel.panel.clipRange = new Vector4(DEFAULT_PANEL_CLIPRANGE.x, DEFAULT_PANEL_CLIPRANGE.y - (barIndex * 100), DEFAULT_PANEL_CLIPRANGE.z, DEFAULT_PANEL_CLIPRANGE.w);
    }

    /// <summary>
    /// カテゴリー生成
    /// </summary>
    public void CategoryBarCreate()
    {
        // Each category bar receives its index as CategoryNo, which CategorySort later turns back
        // into the category.
        GameObject barObj = (GameObject)Resources.Load("ui/ItemBag/CategoryBar");
        for (int i = 0; i < m_CategoryBarArray.Length; ++i)
        {
            m_CategoryBarArray[i] = CommonApiBase.CreatePreUI(barObj, m_CategoryGrid.transform).GetComponent<CategoryBar>();

            m_CategoryBarArray[i].CategoryNo = i;
            m_CategoryBarArray[i].CategoryName = m_CategoryNames[i];
            m_CategoryBarArray[i].transform.parent = m_CategoryGrid.transform;
            m_CategoryBarArray[i].transform.localPosition = Vector3.zero;
            m_CategoryBarArray[i].transform.localScale = Vector3.one;

            m_CategoryBarArray[i].eventReceiver = gameObject;
            m_CategoryBarArray[i].callWhenSelected = EVENT_METHOD_NAME;
        }

        m_CategoryGrid.Reposition();
        // The true flag is passed only for this first setup of the category focus targets.
        m_CatFocusCom.SetParts(GetCatFocusObjList(), true);
    }

    /// <summary>
    /// カテゴリーソート
    /// </summary>
    private void CategorySort(CategoryBar bar)
    {
        m_CategoryButtonLabel.text = bar.CategoryName;
        // The bar's number maps straight to both the category enum and the list index.
        m_CategoryIndex = (ItemBagUIManager.ItemCategory)bar.CategoryNo;

        // Calls CategoryOpen again, which toggles the popup closed after a pick.
        CategoryOpen();
        DraggablePanelReset();
        m_SelectBag = null;
        // A new category always starts at page 1 with no selection, so its last visible bar gets
        // selected.
        m_NumPage = 1;
        CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);
    }

    /// <summary>
    /// カテゴリー選択を開く
    /// </summary>
    public void CategoryOpen()
    {
        // Reactivates the popup before toggling because Start and CategotyTweenEnd leave it
        // inactive.
        CommonUtil.SetActiveRecursively(m_TweenScale.gameObject, true);
        m_TweenScale.Toggle();
        // The full-screen collider tracks the open state; clicking it (the Collider case) calls
        // CategoryOpen again and closes the popup.
        if (!m_FullCollider.enabled)
        {
            m_FullCollider.enabled = true;
        }
        else
        {
            m_FullCollider.enabled = false;
        }
        // Category focus is active only while the popup is open.
        m_CatFocusCom.enabled = m_FullCollider.enabled;
    }

    /// <summary>
    /// カテゴリーの開閉演出が終了
    /// </summary>
    public void CategotyTweenEnd()
    {
        // After the close animation, the category bars are deactivated; the collider is off at
        // that point only when the popup has just closed.
        if (!m_FullCollider.enabled)
        {
            foreach (CategoryBar bar in m_CategoryBarArray)
            {
                CommonUtil.SetActiveRecursively(bar.gameObject, false);
            }
        }
    }

    /// <summary>
    /// イベント
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "BackButton":
                // ホームに戻るか
                m_Result(GameConstants.WindowResult.CANCEL);

                DestroyImmediate(m_DetailWindow.gameObject);
                DestroyImmediate(gameObject);
                break;

            case "CategoryButton":
                CategoryOpen();
                break;

            case "LeftButton":
                PageUpdate(m_NumPage - 1);
                break;

            case "RightButton":
                PageUpdate(m_NumPage + 1);
                break;

            case "Collider":
                CategoryOpen();
                break;
        }
    }

    public override void OnChildSubmit(GameObject component)
    {
        switch (component.name)
        {
            case "PageInput":
                // Passes 1 and m_PageMax as the bounds for the typed text, then writes the
                // resulting number back into the box.
                m_NumPage = CommonUtil.StringToInt(1, m_PageMax, m_PageInput.text);
                m_PageInput.text = m_NumPage.ToString();
                // PageUpdate also wraps any page outside 1..m_PageMax and does nothing when there
                // is only one page.
                PageUpdate(m_NumPage);
                break;
        }
    }

    /// <summary>
    /// バックキー押下
    /// </summary>
    public override void OnBackKey()
    {
        // ホームに戻るか
        m_Result(GameConstants.WindowResult.CANCEL);

        // Same exit path as the BackButton click.
        DestroyImmediate(m_DetailWindow.gameObject);
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// 一括破棄選択処理
    /// </summary>
    public Coroutine DestroySelect(InventoryListResponsePacket.Bag bag, int selectNum)
    {
        // Runs the dump on this window's coroutine runner so the caller can yield on the returned
        // Coroutine.
        return StartCoroutine(destroySelect(bag, selectNum));
    }

    /// <summary>
    /// 一括破棄選択処理
    /// </summary>
    public IEnumerator destroySelect(InventoryListResponsePacket.Bag bag, int selectNum)
    {
        // 通信中
        CommonUtil.CreateConnectDialog();

        InventoryDumpResponsePacket inventoryDumpResPacket = null;
        // Sends the bag's unique number and the chosen count, narrowed to short, and keeps the
        // reply for the switch below.
        yield return NetManager.inst.ExchangePacket<InventoryDumpResponsePacket>((dst) =>
        {
            inventoryDumpResPacket = dst;
        }, new InventoryDumpRequestPacket(bag.itemUniqueNo, (short)selectNum));

        CommonUtil.DeleteConnectDialog();

        switch (inventoryDumpResPacket.inResult)
        {
            case InventoryDumpResponsePacket.Result.SUCCESS:

                // 一定以上アイテムが破棄された場合はホーム画面に戻るように
                bool returnHome = false;

                var itemE = GlobalResources.instance.itemData.find(bag.itemNo);
                // The check reduces to weight dumped >= revival item weight. For example, with a
                // revival weight of 5, dumping 3 items of weight 2 frees 6 and passes the check;
                // dumping 2 frees 4 and does not.
                if(m_Wight - (itemE.weight * selectNum) <= m_Wight - m_RevivalItemEle.weight)
                {
                    // After passing the weight check, the window returns home when the bag had a
                    // free frame or this dump used up the whole stack.
                    if(m_Frame < m_FrameMaxCount || bag.itemCount - selectNum <= 0)
                    {
                        // 確実に蘇生スオートが必要になるのでホームに戻す
                        returnHome = true;
                    }
                }

                if (returnHome)
                {
                    // Reports OK to the caller and closes, the same teardown as Back but with a
                    // different result.
                    m_Result(GameConstants.WindowResult.OK);

                    DestroyImmediate(m_DetailWindow.gameObject);
                    DestroyImmediate(gameObject);
                }
                else
                {
                    // Otherwise the list is reloaded so counts, weight and the selection reflect
                    // the dump.
                    StartCoroutine(Init());
                }
                break;

            case InventoryDumpResponsePacket.Result.NG_KEY_ITEM:
                // Each refusal shows an error dialog and reloads the list only after the player
                // closes it.
                OkWindowExec.Create((res) => {
                    StartCoroutine(Init());
                }, StringTable.GetStringTable(StringTable.TableData.ID_COMMON_ERROR_TITLE),
                StringTable.GetStringTable(StringTable.TableData.ID_ERROR_NO_DUMP_KEYITEM));
                break;
            case InventoryDumpResponsePacket.Result.NG_REVIVAL_ITEM:
                OkWindowExec.Create((res) => {
                    StartCoroutine(Init());
                }, StringTable.GetStringTable(StringTable.TableData.ID_COMMON_ERROR_TITLE),
                StringTable.GetStringTable(StringTable.TableData.ID_ERROR_NO_DUMP_REVIVALITEM));
                break;
            case InventoryDumpResponsePacket.Result.NG_COSTEM_ITEM:
                OkWindowExec.Create((res) => {
                    StartCoroutine(Init());
                }, StringTable.GetStringTable(StringTable.TableData.ID_COMMON_ERROR_TITLE),
                StringTable.GetStringTable(StringTable.TableData.ID_ERROR_NO_DUMP_COSTUME));
                break;
        }

        yield return null;
    }

    /// <summary>
    /// ウィンドウフォーカス
    /// </summary>
    void SetFocus()
    {
        // アイテム一覧フォーカス設定
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        // When CategoryButton is submitted, cursor focus is handed to the category list as the
        // popup opens.
        m_FocusCom.onSubmitKeyAction = (GameObject obj) =>
        {
            if (obj != null && obj.name == "CategoryButton")
            {
                // カテゴリー選択を開いた場合はフォーカスがカテゴリー選択のものに切り替わるように設定
                m_CatFocusCom.enabled = true;
            }
        };

        // カテゴリ選択一覧フォーカス設定
        m_CatFocusCom = UIFocusableComponent.CreateAndSetFocus(GetCatFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        // Submitting any category gives focus back to the item list.
        m_CatFocusCom.onSubmitKeyAction = (GameObject obj) =>
        {
            m_CatFocusCom.enabled = false;
        };
        // Starts disabled because the category popup starts closed.
        m_CatFocusCom.enabled = false;
    }

    /// <summary>
    /// アイテム一覧フォーカス対象リスト取得
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        var objList = new List<GameObject>();
        // Focus order runs from the category button, through the page's bars, the left arrow, page
        // input and right arrow, to the back button, then the detail window's own targets.
        objList.Add(m_CategoryButtonLabel.transform.parent.gameObject);

        // 現在ページアイテムリスト
        foreach (ItemInfoBar info in m_BarList)
        {
            objList.Add(info.gameObject);
        }

        // The arrow buttons are found by child name; these are the same names OnChildClick
        // switches on.
        objList.Add(transform.Find("LeftButton").gameObject);
        objList.Add(m_PageInput.gameObject);
        objList.Add(transform.Find("RightButton").gameObject);
        objList.Add(m_BackButtonLabel.transform.parent.gameObject);

        // アイテム数選択ウィンドウ
        if (m_DetailWindow != null)
        {
            objList.AddRange(m_DetailWindow.GetFocusObjList());
        }

        return objList;
    }

    /// <summary>
    /// カテゴリー一覧フォーカス対象リスト取得
    /// </summary>
    List<GameObject> GetCatFocusObjList()
    {
        var objList = new List<GameObject>();

        // Skips empty slots, which is what SetFocus in Awake sees before CategoryBarCreate has
        // filled the array.
        foreach (CategoryBar bar in m_CategoryBarArray)
        {
            if (bar != null)
            {
                objList.Add(bar.gameObject);
            }
        }

        return objList;
    }
}
