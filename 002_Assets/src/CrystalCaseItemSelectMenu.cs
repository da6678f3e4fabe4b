/*
 * Drives the crystal case screen where the player picks one bag or garage item to crystallize.
 * Awake and Start wire the labels, the scrolling bar list and the two pull-downs; InitInfo then
 * builds the item list from CrystalCaseManager, fills the visible bars and selects one. Category,
 * sort and bag/garage changes all rebuild the shared itemInfo list and redraw the bars. Clicking a
 * bar fills the detail panel and records m_selectUniqueNo, which drives bar highlighting. ClickOK
 * sends the chosen item to the server and hands control back to CrystalCaseManager through a state
 * change.
 */
using static CrystalCaseManager;
using UGUI;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class CrystalCaseItemSelectMenu : UiPanelControl
{
    [SerializeField]
    private UILabel m_leftTitleLabel;

    [SerializeField]
    private UILabel m_rightTitleLabel;

    [SerializeField]
    private UILabel m_closeButtonLabel;

    [SerializeField]
    private UILabel m_okButtonLabel;

    [SerializeField]
    private BoxCollider m_boxcolOKButton;

    [SerializeField]
    private UISprite m_spriteOKButton;

    [SerializeField]
    private UILabel m_amountLabel;

    [SerializeField]
    private UILabel m_bagOrGarageButtonLabel;

    [SerializeField]
    private UILabel m_bagOrGarageNameLabel;

    [SerializeField]
    private UILabel m_categoryNameLabel;

    [SerializeField]
    private GameObject m_itemBarBaseCreatePoint;

    /// <summary>
    /// Preview bar built in Awake under m_itemBarBaseCreatePoint; ClickBar shows the chosen item in
    /// it, or puts it in no-item mode.
    /// </summary>
    private ItemBarBase m_itemBarBaseObject;

    [SerializeField]
    private ItemDescPanel m_itemDescPanel;

    [SerializeField]
    private PullDownListButton m_PullDownListButton;

    private ItemSortFilterWindow.SortFilterSettings m_costBagSortFilterSettings;

    /// <summary>
    /// Category chosen in the first pull-down; GetSortFilterSetting turns it into filter settings
    /// when ItemInfoUpdate rebuilds the list.
    /// </summary>
    private PullDownCategory m_NowCategory;

    [SerializeField]
    private UILabel m_SortLabel;

    [SerializeField]
	private PullDownListButton m_SortPullDownButton;

    /// <summary>
    /// Sort pull-down labels; the position of a label in this list is cast straight to
    /// SortFilterUtil.SortKind, so the order here must follow the enum's numbering.
    /// </summary>
    List<string> m_SortName = null;
    SortFilterUtil.SortKind m_CurrentSortKind;

    private const string BarResourcePath = "ui/CrystalCase/CrystalItemBar";
    
    [SerializeField]
    private ScrollBarPanelInfo scrollBarPanel;

    /// <summary>
    /// Pooled scrolling bars; only a window of bars exists, and topIndex tells which itemInfo entry
    /// the first bar shows.
    /// </summary>
    private ScrollBarList<CrystalItemBar> barList;

    /// <summary>
    /// Unique number of the selected weapon or cloth; -1 until ClickBar picks an item with unique
    /// info. Bars whose entry has the same number are drawn in the select color.
    /// </summary>
    private long m_selectUniqueNo = -1;

    /// <summary>
    /// Placeholder bar shown when the list is empty; while it is set, UpdateScrollBar and
    /// UpdateScrollBarSync return at once and ClickBar clears the selection.
    /// </summary>
    private CrystalItemBar notExistItemBar = null;

    /// <summary>
    /// Current item list after category filtering and sorting; bar i on screen shows
    /// itemInfo[topIndex + i].
    /// </summary>
    private List<CostItemInfo> itemInfo;

    /// <summary>
    /// While true, OnBackKey does nothing, so the back key cannot close the window during loading
    /// or crystallizing.
    /// </summary>
    private bool m_backEventSkip = false;

    private CrystalCaseItemInfo m_selectItemInfo;
    
    /// <summary>
    /// Scroll position in bar units, kept as a float (scrollValue / barSizeOnScroll) so InitInfo
    /// with isReInit can restore the scroll.
    /// </summary>
    private float m_selectIndex = 0;

    /// <summary>
    /// True shows the bag list, false the garage (warehouse) list; also picks the InventoryType
    /// sent in ClickOK.
    /// </summary>
    private bool isBag = true;

    /// <summary>
    /// Position of the selected bar among the visible bars, reused by InitInfo to reselect it.
    /// </summary>
    private int m_selectBarIndex;

    /// <summary>
    /// First visible list index at the last UpdateScrollBar call; late unique-info callbacks
    /// compare against it to skip bars that have scrolled out.
    /// </summary>
    private int currentViewIndex;

    /// <summary>
    /// Saved in Awake so InitInfo can bring the panel back after ClickOK moves it to y 1000.
    /// </summary>
    private Vector3 basePosition;

    private UIFocusableComponent m_focusCom;
    
	public static CrystalCaseItemSelectMenu Create()
	{
		// Instantiates the panel prefab under the UI root and returns its component.
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CrystalCase/CrystalCaseItemSelectMenu").GetComponent<CrystalCaseItemSelectMenu>();
	}

    protected override void Awake()
    {
        base.Awake();
        //個別にイベントを設定.
        m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_bagOrGarageButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_okButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_leftTitleLabel.text = StringTable.GetStringTable(1752);
        m_rightTitleLabel.text = StringTable.GetStringTable(4506);
        m_closeButtonLabel.text = StringTable.GetStringTable(2);
        m_okButtonLabel.text = StringTable.GetStringTable(4506);
        m_bagOrGarageNameLabel.text = StringTable.GetStringTable(1675);
        m_bagOrGarageButtonLabel.text = StringTable.GetStringTable(1673);
        m_categoryNameLabel.text = StringTable.GetStringTable(1738);
        m_SortLabel.text = StringTable.GetStringTable(231);

        // The preview bar is placed at the create point with zero local position and unit scale so
        // it fits the layout.
        m_itemBarBaseObject = ItemBarBase.Create();
        m_itemBarBaseObject.transform.parent = m_itemBarBaseCreatePoint.transform;
        m_itemBarBaseObject.transform.localPosition = Vector3.zero;
        m_itemBarBaseObject.transform.localScale = new Vector3(1f, 1f, 1f);

        barList = new ScrollBarList<CrystalItemBar>();
        barList.Initialize(scrollBarPanel);
        // Bar clicks and scroll moves go back to ClickBar and UpdateScrollBar, which fill bars
        // from itemInfo.
        barList.BarClickFunc = ClickBar;
        scrollBarPanel.BarScrollFunc = UpdateScrollBar;
        m_costBagSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
        m_NowCategory = PullDownCategory.ALL;

        basePosition = transform.position;
    }

    void Start()
    {
        if (CrystalCaseManager.inst.IsUseNewFilterSort)
        {
            List<string> CommentList = new List<string>();

            CommentList.Add(StringTable.GetStringTable(217));
            CommentList.Add(StringTable.GetStringTable(219));
            CommentList.Add(StringTable.GetStringTable(220));
            // Only in the new filter/sort mode: the callback maps the chosen label back to a
            // PullDownCategory by searching CatNameDic values, keeps ALL when nothing matches, and
            // reloads the list.
            m_PullDownListButton.Init(CommentList, (str) =>
            {
                PullDownCategory value = PullDownCategory.ALL;

                foreach (KeyValuePair<PullDownCategory, string> cat in CrystalCaseManager.inst.CatNameDic.GetEnumerable()) {

                    if (cat.Value == str) {
                        value = cat.Key;
                        break;
                    }
                }
            
                m_NowCategory = value;

                StartCoroutine(ReLoadItemList());
            });
            // Allows choosing the current category again, which still runs the reload.
            m_PullDownListButton.PermitSameSelect = true;
        }


        m_SortName = new List<string>();
        m_SortName.Insert(0, StringTable.GetStringTable(4690));
        m_SortName.Insert(1, StringTable.GetStringTable(4691));
        m_SortName.Insert(2, StringTable.GetStringTable(4692));

        if (m_SortPullDownButton != null)
        {
            // FindIndex gives the label's position in m_SortName, and Sort skips the work when
            // that kind is already active.
            m_SortPullDownButton.Init(m_SortName, (name) =>
            {
                Sort((SortFilterUtil.SortKind)m_SortName.FindIndex(it => it.CompareTo(name) == 0));
            });
        }
    }

    /// <summary>
    /// Coroutine that (re)builds the whole screen. With isReInit false the selection, scroll, bag
    /// mode and sort label are reset; with true, the previous bar and scroll are kept.
    /// LoadUniqueInfo has to run before ClickBar because it creates m_focusCom, which ClickBar
    /// writes to.
    /// </summary>
    public IEnumerator InitInfo(bool isReInit)
    {
        if (!isReInit)
        {
            m_selectIndex = 0;
            m_selectBarIndex = 0;
            isBag = true;
            m_bagOrGarageButtonLabel.text = StringTable.GetStringTable(1673); 
            m_SortPullDownButton.ButtonLabel.text = StringTable.GetStringTable(4690);
        }

        // The case counts as full when stored crystals reach capacity; then OK is disabled and
        // bars are greyed out.
        bool isCrystalCaseMax = CrystalCaseManager.inst.CrystalItemList.Length >= CrystalCaseManager.inst.CrystalItemListCapacity;

        string colorStr = isCrystalCaseMax ? "[FF0000]" : "[FFFFFF]";
        
        m_amountLabel.text = StringTable.GetStringTable(4501);
        // UILabel color markup makes the count red when full; for example 30 stored of 30 gives a
        // red "30/30".
        m_amountLabel.text += string.Format(" {0}{1}/{2}個", colorStr, CrystalCaseManager.inst.CrystalItemList.Length, CrystalCaseManager.inst.CrystalItemListCapacity);

        if (CrystalCaseManager.inst.IsUseNewFilterSort)
        {
                m_costBagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.CrystalCase_CostBag);
        }
        else if (m_PullDownListButton != null) {
            // Without the new filter/sort mode the category pull-down is destroyed.
            UnityEngine.GameObject.Destroy(m_PullDownListButton.gameObject);
        }

        ItemInfoUpdate();

        if (itemInfo.Count > 0)
        {
            // The bar setup callback is empty; bars get their content later from
            // UpdateScrollBarSync or UpdateScrollBar.
            barList.CreateAndSetBar((CrystalItemBar bar, int index) => { }, itemInfo.Count, BarResourcePath);
            enableDecideButton(!isCrystalCaseMax);
        }
        else
        {
            CreateNoneItemBar();
        }

        m_backEventSkip = true;

        // Scrolls back to the saved m_selectIndex, clamped to at least 0.
        barList.RepositionBarCount(Math.Max(m_selectIndex, 0));
        
        yield return LoadUniqueInfo();

        // Reapplies the current sort to the list LoadUniqueInfo just rebuilt, without touching the
        // pull-down label or the scroll.
        CurrentKindSort();

        yield return UpdateScrollBarSync(barList.topIndex);

        // The list may now be shorter than before; for example with 3 visible bars a saved index
        // of 5 becomes 2.
        if ( m_selectBarIndex >= barList.listCount) {
            m_selectBarIndex = barList.listCount - 1;
        }
        ClickBar(barList.list[m_selectBarIndex].gameObject);
        m_backEventSkip = false;
        // Undoes the off-screen move done by a successful ClickOK.
        transform.SetLocalPosY(basePosition.y);
    }

    /// <summary>
    /// Rebuilds itemInfo in source order. In the new mode the list is filtered by the current
    /// category, or left unfiltered when GetSortFilterSetting returns null; otherwise it is a copy
    /// of the bag or warehouse list. Any sort has to be applied again afterwards.
    /// </summary>
    private void ItemInfoUpdate()
    {
        if (CrystalCaseManager.inst.IsUseNewFilterSort && GetSortFilterSetting() != null)
        {
            m_costBagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.CrystalCase_CostBag);
            itemInfo = new List<CostItemInfo>(CrystalCaseManager.inst.CreateBagCostItemFilterList(GetSortFilterSetting(), isBag));
        }
        else
        {
            itemInfo = new List<CostItemInfo>(isBag ? CrystalCaseManager.inst.BagCostItemList : CrystalCaseManager.inst.WareHouseCostItemList);
        }
    }

    /// <summary>
    /// Reloads the list after a category or bag/garage change, refreshes the bars and selects the
    /// first one.
    /// </summary>
    private IEnumerator ReLoadItemList() {
        
        ItemInfoUpdate();

        if (itemInfo.Count > 0)
        {
            barList.CreateAndSetBar((CrystalItemBar bar, int index) => { }, itemInfo.Count, BarResourcePath);
            bool isCrystalCaseMax = CrystalCaseManager.inst.CrystalItemList.Length >= CrystalCaseManager.inst.CrystalItemListCapacity;
            enableDecideButton(!isCrystalCaseMax);
        }
        else
        {
            CreateNoneItemBar();
        }

        UpdateScrollBar(barList.topIndex);

        yield return LoadUniqueInfo();

        ClickBar(barList.list[0].gameObject);
    }
    
    /// <summary>
    /// Shows the connect dialog, rebuilds itemInfo and requests unique weapon or cloth info for
    /// entries from barList.topIndex below barList.ViewMax that have a nonzero itemNo and no unique
    /// info yet. It then rebuilds focus handling for the current bars.
    /// </summary>
    private IEnumerator LoadUniqueInfo()
    {
        CommonUtilBase.CreateConnectDialog();
        
        m_backEventSkip = true;
        if (itemInfo != null) {
            itemInfo.Clear();
        }

        ItemInfoUpdate();
        for (int index = barList.topIndex; index < barList.ViewMax; index++)
        {
            if (itemInfo.Count > index && itemInfo[index] != null) {
                if (itemInfo[index].Bag.Value.itemNo != 0 && itemInfo[index].WeaponInfo == null && itemInfo[index].ClothInfo == null)
                {
                    CrystalCaseManager.inst.GetItemUniqueInfoNotServer((enable, wepPacket, clothPacket) => {
                        if (enable)
                        {
                            itemInfo[index].WeaponInfo = wepPacket;
                            itemInfo[index].ClothInfo = clothPacket;
                        }
                    }, itemInfo[index].Bag.Value);
                }
            }
        }

        m_backEventSkip = false;
        
        CommonUtilBase.DeleteConnectDialog();
        SetFocus();
        UpdateFocus();
        yield break;
    }

    /// <summary>
    /// Swaps the bars for a single "no item" bar, only on the first call, and always greys out OK.
    /// </summary>
    private void CreateNoneItemBar()
    {
        if (notExistItemBar == null)
        {
            barList.AllBarDestroy();
            notExistItemBar = barList.CreateAddBar(BarResourcePath);
            notExistItemBar.NoItemModeAndSetText(StringTable.GetStringTable(1747));
            barList.ScrollReset();
        }
        enableDecideButton(false);
    }

    /// <summary>
    /// Fills each visible bar from itemInfo starting at startIndex. Bars past the end of the list
    /// are skipped. Entries without unique info request it, and the callback redraws the bar only
    /// if the index is still on screen. For example, with currentViewIndex 5 and ViewMax 6, indices
    /// 5 to 10 are redrawn.
    /// </summary>
    private void UpdateScrollBar(int startIndex)
    {
        if (notExistItemBar != null)
        {
            return;
        }

        currentViewIndex = startIndex;

        bool isCrystalCaseMax = CrystalCaseManager.inst.CrystalItemList.Length >= CrystalCaseManager.inst.CrystalItemListCapacity;

        foreach (var bar in barList.list)
        {
            if (itemInfo.Count <= startIndex || itemInfo[startIndex] == null)
            {
                startIndex++;
                continue;
            }

            if (itemInfo[startIndex].WeaponInfo == null && itemInfo[startIndex].ClothInfo == null)
            {
                if (itemInfo[startIndex].Bag.Value.itemNo != 0)
                {
                    // Copies of the index and bar so the callback uses this iteration's values.
                    int index = startIndex;
                    var tempBar = bar;
                    CrystalCaseManager.inst.GetItemUniqueInfoNotServer((enable, wepPacket, clothPacket) =>
                    {
                        if (enable)
                        {
                            itemInfo[index].WeaponInfo = wepPacket;
                            itemInfo[index].ClothInfo = clothPacket;
                            if (currentViewIndex <= index && (currentViewIndex + barList.ViewMax) > index)
                            {
                                SetUniqueInfo(tempBar, index);
                            }
                        }
                    }, itemInfo[index].Bag.Value);
                }
            }

            bar.SetItem(itemInfo[startIndex].Bag.Value);
            SetUniqueInfo(bar, startIndex);

            bar.CostItemInfo = itemInfo[startIndex];
            
            if (isCrystalCaseMax)
            {
                // With a full case every bar is disabled and shows the capacity message.
                bar.DisableSelect(StringTable.GetStringTable(363));
            }
            
            startIndex++;
        }
    }

    /// <summary>
    /// Like UpdateScrollBar but shown behind the connect dialog and used during InitInfo. Its
    /// callbacks redraw their bar without checking the visible window.
    /// </summary>
    private IEnumerator UpdateScrollBarSync(int startIndex)
    {
        if (notExistItemBar != null)
        {
            yield break;
        }

        bool isCrystalCaseMax = CrystalCaseManager.inst.CrystalItemList.Length >= CrystalCaseManager.inst.CrystalItemListCapacity;

        CommonUtilBase.CreateConnectDialog();

        foreach (CrystalItemBar bar in barList.list)
        {
            if (itemInfo.Count <= startIndex)
            {
                continue;
            }
            bar.SetItem(itemInfo[startIndex].Bag.Value);
            bar.CostItemInfo = itemInfo[startIndex];

            if (isCrystalCaseMax)
            {
                bar.DisableSelect(StringTable.GetStringTable(363));
            }

            if (itemInfo[startIndex].WeaponInfo == null && itemInfo[startIndex].ClothInfo == null && itemInfo[startIndex] != null)
            {
                int index = startIndex;
                var tempBar = bar;
                CrystalCaseManager.inst.GetItemUniqueInfoNotServer((enable, wepPacket, clothPacket) =>
                {
                    if (enable)
                    {
                        itemInfo[index].WeaponInfo = wepPacket;
                        itemInfo[index].ClothInfo = clothPacket;
                        SetUniqueInfo(tempBar, index);
                    }
                }, itemInfo[index].Bag.Value);
            }
            else
            {
                SetUniqueInfo(bar, startIndex);
            }

            startIndex += 1;
        }

        CommonUtilBase.DeleteConnectDialog();
    }
    /// <summary>
    /// Paints a bar from its entry's unique info: select color when the unique number matches
    /// m_selectUniqueNo, else normal. Cloth unique info is not applied to the bar when itemsubKind
    /// is 4. Entries with neither kind of info are left as they are.
    /// </summary>
    private void SetUniqueInfo(CrystalItemBar bar, int infoIndex)
    {
        if (itemInfo[infoIndex].WeaponInfo != null)
        {
            if (itemInfo[infoIndex].WeaponInfo.inUniqueNo == m_selectUniqueNo)
            {
                bar.ChangeSelectColor();
            }
            else
            {
                bar.ChangeNormalColor();
            }
            bar.SetWeaponUniqueInfo(itemInfo[infoIndex].Bag.Value, itemInfo[infoIndex].WeaponInfo);
        }
        else if (itemInfo[infoIndex].ClothInfo != null)
        {
            if (itemInfo[infoIndex].ClothInfo.inUniqueNo == m_selectUniqueNo)
            {
                bar.ChangeSelectColor();
            }
            else
            {
                bar.ChangeNormalColor();
            }
            if (itemInfo[infoIndex].ItemElement.itemsubKind != 4)
            {
                bar.SetClothUniqueInfo(itemInfo[infoIndex].Bag.Value, itemInfo[infoIndex].ClothInfo);
            }
        }
    }

    #region onClick
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Routes button clicks by GameObject name, so the names here must match the prefab objects
    /// wired in Awake.
    /// </summary>
    private IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "BagOrGrageButton":
                StartCoroutine(SwitchBagOrGrage());
                break;
            // 閉じるボタンが押された
            case "CloseButton":
                WindowClose();
                break;
            // okボタンが押された
            case "OKButton":
                StartCoroutine(ClickOK());
                break;
        }

        yield break;
    }

    /// <summary>
    /// Makes a bar the current selection. With the placeholder bar or a null object it clears the
    /// preview, description and selection. Otherwise it fills the preview and description, records
    /// m_selectUniqueNo, the bar index and the scroll position in bar units (for example
    /// scrollValue 240 with barSizeOnScroll 80 gives 3), then repaints highlights.
    /// </summary>
    void ClickBar(GameObject selectBar)
    {
        if (notExistItemBar != null || selectBar == null)
        {
            m_itemDescPanel.DescText = string.Empty;
            m_itemBarBaseObject.NoItemMode();
            m_itemBarBaseObject.NameLabel.text = StringTable.GetStringTable(361);
            m_selectItemInfo = null;
            m_selectIndex = 0;
            m_selectBarIndex = 0;
            return;
        }

        CrystalCaseItemInfo targetInfo = null;

        CrystalItemBar selectBarButton = selectBar.GetComponent<CrystalItemBar>();
        if (selectBarButton != null)
        {
            targetInfo = selectBarButton.CostItemInfo.CrystalCaseItemInfo;
        }

        // Bars with no crystal case info cannot be selected, and the previous selection stays.
        if (targetInfo == null)
        {
            return;
        }

        m_focusCom.selectedObject = selectBar;

        m_itemBarBaseObject.NormalMode();
        m_itemBarBaseObject.SetItem(targetInfo.Bag.Value);

        if (targetInfo.WeaponInfo != null)
        {
            m_itemBarBaseObject.SetWeaponUniqueInfo(targetInfo.Bag.Value, targetInfo.WeaponInfo);
            m_selectUniqueNo = targetInfo.WeaponInfo.inUniqueNo;
        }
        else if (targetInfo.ClothInfo != null)
        {
            if (targetInfo.ItemElement.itemsubKind != 4)
            {
                m_itemBarBaseObject.SetClothUniqueInfo(targetInfo.Bag.Value, targetInfo.ClothInfo);
            }
            m_selectUniqueNo = targetInfo.ClothInfo.inUniqueNo;
        }

        // Builds the detail text from the full item and the character and item status packets held
        // by CrystalCaseManager.
        var descInfo = ItemDescription.CreateDescription(targetInfo.ToFullItem(), CrystalCaseManager.inst.ChrStatPacket, CrystalCaseManager.inst.ItemStatusListPacket, true);
        m_itemDescPanel.DescText = descInfo.desc + "\n";

        m_selectItemInfo = targetInfo;

        m_selectBarIndex = barList.FindIndex(selectBarButton);
        m_selectIndex = scrollBarPanel.ScrollBar.scrollValue / barList.barSizeOnScroll;

        UpdateSelectColor(barList.topIndex);
    }

    /// <summary>
    /// Walks the visible bars from startIndex and recolors each from its entry's unique number;
    /// entries without weapon or cloth info keep their color.
    /// </summary>
    private void UpdateSelectColor(int startIndex)
    {
        foreach (CrystalItemBar bar in barList.list)
        {
            if (itemInfo[startIndex].WeaponInfo != null)
            {
                if (itemInfo[startIndex].WeaponInfo.inUniqueNo == m_selectUniqueNo)
                {
                    bar.ChangeSelectColor(); 
                }
                else
                {
                    bar.ChangeNormalColor();
                }
            }
            else if (itemInfo[startIndex].ClothInfo != null)
            {
                if (itemInfo[startIndex].ClothInfo.inUniqueNo == m_selectUniqueNo)
                {
                    bar.ChangeSelectColor(); 
                }
                else
                {
                    bar.ChangeNormalColor();
                }
            }

            ++startIndex;
        }
    }

    // OKボタンクリック時
    private IEnumerator ClickOK()
    {
        // Nothing happens until ClickBar has chosen an item.
        if (m_selectItemInfo == null)
        {
            yield break;
        }

        m_backEventSkip = true;
        // The panel is hidden and the back key blocked while the server call runs.
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false); //UI非表示
        CommonUtilBase.CreateConnectDialog();

        ServerApiResult result = ServerApiResult.SERVER_API_RESULT_NONE;

        // 素材書込み選択. 鞄かwarehouseか.

        InventoryListResponsePacket.Bag selectBag = m_selectItemInfo.Bag.Value;
        // Asks the server to crystallize a count of 1 of the selected item by its unique number,
        // from the bag or garage depending on isBag.
        yield return CommonApi.CrystalCaseCrystallizeStart((arg1) => {
            result = arg1;
        }, selectBag.itemUniqueNo, 1, (isBag ) ? InventoryType.BAG : InventoryType.GARAGE, 0L);

        CommonUtilBase.DeleteConnectDialog();
        string title = StringTable.GetStringTable(4506);
        string msg = StringTable.GetStringTable(4508);

        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            InformTextWindow.ShowText(msg);
            CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
            // On success the children are made active again but the panel itself is deactivated
            // and moved to y 1000. Quest progress gets the item's count as a negative amount, and
            // the state change makes the manager set up the selection again.
            CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
            this.gameObject.SetActive(false);
            this.transform.SetLocalPosY(1000);
            SceneManager.questProgressManager.SetTargetItemInfo(m_selectItemInfo.Bag.Value.itemNo, -m_selectItemInfo.Bag.Value.itemCount);
            CrystalCaseManager.inst.ChangeState( CrystalCaseManager.State.ReInitNpcCrystallizeItemSelect);
        }
        else
        {
            // Known failure codes get their own message; any other result gets the generic system
            // message.
            if (result == ServerApiResult.SERVER_API_RESULT_CRYSTALCASE_ITEM_OVER) {
                msg = StringTable.GetStringTable(4530);
            }
            else if (result == ServerApiResult.SERVER_API_RESULT_CRYSTALCASE_ERROR_METEORIAL_NOT_FOUND || result == ServerApiResult.SERVER_API_RESULT_CRYSTALCASE_ERROR_ITEM)
            {
                msg = StringTable.GetStringTable(2623);
            }
            else
            {
                msg = StringTable.SystemUI1;
            }

			// The panel is shown again and the back key unblocked only when the player closes the
			// error window.
			OkWindowExec.Create(_ret =>{
                        m_backEventSkip = false;
						CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
					}, title, msg);
        
        }

    }

    /// <summary>
    /// Shows the OK button white and clickable, or grey with its collider off so clicks are
    /// ignored.
    /// </summary>
    private void enableDecideButton(bool _enable)
    {
        if (_enable)
        {
            m_okButtonLabel.color = Color.white;
            m_spriteOKButton.color = Color.white;
            m_boxcolOKButton.enabled = true;
        }
        else
        {
            m_okButtonLabel.color = Color.gray;
            m_spriteOKButton.color = Color.gray;
            m_boxcolOKButton.enabled = false;
        }
    }

    private IEnumerator SwitchBagOrGrage()
    {
        // Toggles between bag and garage and updates the button label to match.
        isBag = !isBag;
        if (isBag)
        {
            m_bagOrGarageButtonLabel.text = StringTable.GetStringTable(1673); 
        }
        else
        {
            m_bagOrGarageButtonLabel.text = StringTable.GetStringTable(1674);
        }

        itemInfo = new List<CostItemInfo>(isBag ? CrystalCaseManager.inst.BagCostItemList : CrystalCaseManager.inst.WareHouseCostItemList);

        yield return ReLoadItemList();
        // forceSort reapplies the active sort, because ReLoadItemList left the list in source
        // order.
        Sort(m_CurrentSortKind, true);
    }

    private void WindowClose()
    {
        CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.NpcMain);
    }
    #endregion

    /// <summary>
    /// Closes the window unless a load or crystallization has set m_backEventSkip.
    /// </summary>
    public override void OnBackKey()
    {
        if (m_backEventSkip)
        {
            return;
        }
        
        WindowClose();
    }

	/// <summary>
	/// Applies a sort kind chosen from the pull-down, updates its label, scrolls to the top and
	/// selects the first bar. OLDER just rebuilds the list in source order. Unless forceSort is
	/// set, choosing the current kind does nothing.
	/// </summary>
	private void Sort(SortFilterUtil.SortKind kind, bool forceSort = false)
	{
		if (m_CurrentSortKind == kind && !forceSort)
		{
			return;
		}

		m_SortPullDownButton.ButtonLabel.text = m_SortName[(int)(kind)];
		m_CurrentSortKind = kind;

		switch (m_CurrentSortKind)
		{
		case SortFilterUtil.SortKind.OLDER:
			ItemInfoUpdate();
			break;
		case SortFilterUtil.SortKind.CATEGORY:
			// CATEGORY: same kind sorts by itemNo ascending; COLLECTION kind always sorts last;
			// other kinds sort by kind number ascending.
			itemInfo.Sort((CostItemInfo a, CostItemInfo b) => {
				var aObj = a.ItemElement;
				var bObj = b.ItemElement;
				if (aObj.itemKind == bObj.itemKind) {
					return aObj.itemNo - bObj.itemNo;
				}

				if (aObj.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION) {
					return 1;
				}

				if (bObj.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION) {
					return -1;
				}
				return aObj.itemKind  - bObj.itemKind;
			});
			break;
		case SortFilterUtil.SortKind.ALPHABET_ASC:
			itemInfo.Sort((CostItemInfo a, CostItemInfo b) => {
				// The reading (hurigana) is used when it is not empty, otherwise jpName; names are
				// compared by ordinal value.
				string nameA = (a.ItemElement.hurigana != string.Empty) ? a.ItemElement.hurigana : a.ItemElement.jpName;
				string nameB = (b.ItemElement.hurigana != string.Empty) ? b.ItemElement.hurigana : b.ItemElement.jpName;

				int comp = string.Compare(nameA, nameB, StringComparison.Ordinal);

				// Equal names of the same kind are ordered by itemNo; equal names of different
				// kinds compare as equal.
				if (comp == 0 && (a.ItemElement.itemKind == b.ItemElement.itemKind))
				{
					return a.ItemElement.itemNo - b.ItemElement.itemNo;
				}

				return comp;
			});
			break;
		}

		barList.ScrollReset();
		UpdateScrollBar(barList.topIndex);
		ClickBar(barList.list[0].gameObject);
	}

    /// <summary>
    /// Same orderings as Sort but with no label update, scroll reset or reselection, for use inside
    /// InitInfo.
    /// </summary>
    private void CurrentKindSort() {
        switch (m_CurrentSortKind)
        {
            case SortFilterUtil.SortKind.OLDER:
            ItemInfoUpdate();
            break;
            case SortFilterUtil.SortKind.CATEGORY:
            itemInfo.Sort((CostItemInfo a, CostItemInfo b) =>
            {
                if (a.ItemElement.itemKind == b.ItemElement.itemKind)
                {
                    return a.ItemElement.itemNo - b.ItemElement.itemNo;
                }

                if (a.ItemElement.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION)
                {
                    return 1;
                }

                if (b.ItemElement.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION)
                {
                    return -1;
                }
                return a.ItemElement.itemKind - b.ItemElement.itemKind;
            });
            break;
            case SortFilterUtil.SortKind.ALPHABET_ASC:
            itemInfo.Sort((CostItemInfo a, CostItemInfo b) =>
            {
                string nameA = (a.ItemElement.hurigana != string.Empty) ? a.ItemElement.hurigana : a.ItemElement.jpName;
                string nameB = (b.ItemElement.hurigana != string.Empty) ? b.ItemElement.hurigana : b.ItemElement.jpName;
                int comp = string.Compare(nameA, nameB, StringComparison.Ordinal);

                if (comp == 0 && (a.ItemElement.itemKind == b.ItemElement.itemKind))
                {
                    return a.ItemElement.itemNo - b.ItemElement.itemNo;
                }

                return comp;
            });
            break;
        }
    }
    /// <summary>
    /// Turns m_NowCategory into filter settings: ALL turns every filter on, WEAPON and ARMOR turn
    /// all off and then enable only weapons or cloth. Any other category returns null, and
    /// ItemInfoUpdate then uses the unfiltered list.
    /// </summary>
    private ItemSortFilterWindow.SortFilterSettings GetSortFilterSetting()
	{
		ItemSortFilterWindow.SortFilterSettings backUpSetting = null;
		if (m_NowCategory == PullDownCategory.ALL)
		{
			backUpSetting = new ItemSortFilterWindow.SortFilterSettings();
			backUpSetting.SetFilterAllON();
		}
		else if (m_NowCategory == PullDownCategory.WEAPON)
		{
			backUpSetting = new ItemSortFilterWindow.SortFilterSettings();
			backUpSetting.SetFilterAllOFF();
			backUpSetting.WeaponFilterFlg = true;
		}
		else if (m_NowCategory == PullDownCategory.ARMOR)
		{
			backUpSetting = new ItemSortFilterWindow.SortFilterSettings();
			backUpSetting.SetFilterAllOFF();
			backUpSetting.ClothFilterFlg = true;
		}

		return backUpSetting;
	}

    /// <summary>
    /// Order here sets the cursor focus order: bag/garage button, category pull-down in the new
    /// mode, sort pull-down, bars, close, description panel, then OK.
    /// </summary>
    public GameObject[] GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();
        objList.Add(m_bagOrGarageButtonLabel.transform.parent.gameObject);
        if (CrystalCaseManager.inst.IsUseNewFilterSort)
        {
            objList.AddRange(m_PullDownListButton.GetFocusObjList());
        }
        objList.AddRange(m_SortPullDownButton.GetFocusObjList());
        objList.AddRange(barList.GetFocusList());
        objList.Add(m_closeButtonLabel.transform.parent.gameObject);
        objList.AddRange(m_itemDescPanel.GetFocusObjList());
        objList.Add(m_okButtonLabel.transform.parent.gameObject);
        return objList.ToArray();
    }

    /// <summary>
    /// フォーカスのセット
    /// </summary>
    private void SetFocus()
    {
        // Recreated after each reload, so the focus list matches the bars that exist now.
        var focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        focusCom.onSubmitKeyAction = (obj) =>
        {
            // Confirming a bar moves the cursor to OK, so a second confirm crystallizes.
            if (obj != null && obj.GetComponent<ItemBarBase>() != null)
            {
                // 移動先をOKにする
                focusCom.SelectObject(m_okButtonLabel.transform.parent.gameObject, false);
            }
        };
        m_focusCom = focusCom;
        barList.SetFocusMoveAction(m_focusCom);
    }
    /// <summary>
    /// フォーカスの状態の更新
    /// </summary>
    private void UpdateFocus()
    {
        // Clears old links and links the list's edges to the sort pull-down and the OK button so
        // cursor moves can leave the list.
        m_focusCom.ResetItemLinkElem();

        // リストの移動先のリンクをセットする
        barList.SetFocusLink(m_focusCom
            , m_SortPullDownButton.ButtonObj
            , m_okButtonLabel.transform.parent.gameObject);
    }
}
