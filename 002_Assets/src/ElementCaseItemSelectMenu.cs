/*
 * Drives a Unity panel where the player picks one cost item from the bag or the garage and sends
 * it to the element case. Awake wires the labels, the preview bar and the scroll list, and Start
 * builds the category and sort pull-downs. The owner runs InitInfo, which fills itemInfo, builds
 * the bars, loads unique weapon or cloth data, applies the current sort and selects a bar. The
 * visible bars map onto itemInfo from barList.topIndex onward, so every reload or re-sort is
 * followed by a repaint and a ClickBar, and m_selectUniqueNo links the highlighted bar to the
 * preview. ClickOK sends the chosen item to the server, and m_backEventSkip blocks the back key
 * during loading and that request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Derives from UiPanelControl so child button clicks arrive in OnChildClick and the back key
/// arrives in OnBackKey.
/// </summary>
public class ElementCaseItemSelectMenu : UiPanelControl
{
    /// <summary>
    /// Prefab path used for every list bar, including the placeholder bar shown when the list is
    /// empty.
    /// </summary>
    private const string BarResourcePath = "ui/ElementCase/ElementItemBar";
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
    /// Preview bar built in Awake under m_itemBarBaseCreatePoint; ClickBar fills it with the
    /// selected item.
    /// </summary>
    private ItemBarBase m_itemBarBaseObject;
    [SerializeField]
    private ItemDescPanel m_itemDescPanel;
    [SerializeField]
    private PullDownListButton m_PullDownListButton;
    /// <summary>
    /// Saved filter settings; GetSortFilterSetting hands them out only when the category is
    /// SORT_FILTER.
    /// </summary>
    private ItemSortFilterWindow.SortFilterSettings m_costBagSortFilterSettings;
    /// <summary>
    /// Category chosen in the pull-down; starts at ALL and picks the filter in
    /// GetSortFilterSetting.
    /// </summary>
    private ElementCaseManager.PullDownCategory m_NowCategory;
    [SerializeField]
    private UILabel m_SortLabel;
    [SerializeField]
    private PullDownListButton m_SortPullDownButton;
    /// <summary>
    /// Display names indexed by (int)SortKind; Sort reads the button label from it and the sort
    /// pull-down maps a name back to a kind by its index.
    /// </summary>
    private List<string> m_SortName;
    /// <summary>
    /// Holds the enum default until Sort changes it; Sort skips the work when the kind is unchanged
    /// unless forced.
    /// </summary>
    private SortFilterUtil.SortKind m_CurrentSortKind;
    [SerializeField]
    ScrollBarPanelInfo scrollBarPanel;
    ScrollBarList<ElementItemBar> barList;
    /// <summary>
    /// Non-null while the placeholder bar is shown; UpdateScroll, UpdateScrollSync and ClickBar
    /// then treat the list as empty.
    /// </summary>
    ElementItemBar notExistItemBar;
    /// <summary>
    /// True lists the bag, false the garage (warehouse); ClickOK also turns it into the
    /// InventoryType sent to the server.
    /// </summary>
    private bool isBag = true;
    /// <summary>
    /// Working copy of the rows; bar i on screen shows itemInfo[topIndex + i].
    /// </summary>
    private List<ElementCaseManager.CostItemInfo> itemInfo;
    /// <summary>
    /// Unique number of the selected item, -1 until ClickBar picks one; bars whose weapon or cloth
    /// inUniqueNo matches get the select colour.
    /// </summary>
    private long m_selectUniqueNo = -1;
    /// <summary>
    /// While true, OnBackKey does nothing; set during loading and while the OK request runs.
    /// </summary>
    private bool m_backEventSkip = false;
    private ElementCaseManager.ElementCaseItemInfo m_selectItemInfo;
    /// <summary>
    /// Scroll position of the last selection measured in bars; InitInfo passes it to
    /// RepositionBarCount to restore the view.
    /// </summary>
    private float m_selectIndex;
    /// <summary>
    /// Position of the selected bar within barList; InitInfo clamps it and clicks that bar again.
    /// </summary>
    private int m_selectBarIndex;
    /// <summary>
    /// Top index seen by the last UpdateScroll; late callbacks compare against it so they only
    /// paint a bar that still shows their row.
    /// </summary>
    private int currentViewIndex;
    /// <summary>
    /// Position captured in Awake; InitInfo restores its y after ClickOK parks the panel at y 1000.
    /// </summary>
    private Vector3 basePosition;
    /// <summary>
    /// Focus controller rebuilt by each SetFocus, which first destroys the previous one.
    /// </summary>
    private UIFocusableComponent m_focusCom;

    public static ElementCaseItemSelectMenu Create()
    {
        // Instantiates the panel prefab under the UI root and returns its component; the caller
        // then runs InitInfo as a coroutine.
        return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ElementCase/ElementCaseItemSelectMenu").GetComponent<ElementCaseItemSelectMenu>();
    }

    protected override void Awake()
    {
        base.Awake();

        // Adds UiComponentControl to each button object so its clicks come back to OnChildClick,
        // where OnClickTask dispatches on the object's name.
        m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_bagOrGarageButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_okButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ICON_BAG_0);
        m_rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.COSTSKILL_DECIDE);
        m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
        m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COSTSKILL_DECIDE);
        m_bagOrGarageNameLabel.text = StringTable.GetStringTable(StringTable.TableData.GAMEDATA_1675);
        m_bagOrGarageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GAMEDATA_1673);
        m_categoryNameLabel.text = StringTable.GetStringTable(StringTable.TableData.GAMEDATA_1738);
        m_SortLabel.text = StringTable.GetStringTable(StringTable.TableData.STORAGE_ALIGN);

        // The preview bar sits at zero offset and unit scale under its anchor.
        m_itemBarBaseObject = ItemBarBase.Create();
        m_itemBarBaseObject.transform.parent = m_itemBarBaseCreatePoint.transform;
        m_itemBarBaseObject.transform.localPosition = Vector3.zero;
        m_itemBarBaseObject.transform.localScale = new Vector3(1, 1, 1);

        // Taps on a bar go to ClickBar, and scrolling calls UpdateScroll with the new top index.
        barList = new ScrollBarList<ElementItemBar>();
        barList.Initialize(this.scrollBarPanel);
        barList.BarClickFunc = ClickBar;
        this.scrollBarPanel.BarScrollFunc = this.UpdateScroll;

        m_costBagSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
        m_NowCategory = ElementCaseManager.PullDownCategory.ALL;

        basePosition = this.transform.position;
    }

    private void Start()
    {
        // The category pull-down exists only with the new filter/sort; otherwise InitInfo destroys
        // it.
        if (ElementCaseManager.inst.IsUseNewFilterSort)
        {
            List<string> str = new List<string>();
            str.Add(StringTable.GetStringTable(StringTable.TableData.GAMEDATA_217));
            str.Add(StringTable.GetStringTable(StringTable.TableData.GAMEDATA_219));
            str.Add(StringTable.GetStringTable(StringTable.TableData.GAMEDATA_220));

            // Maps the chosen display name back to a PullDownCategory through CatNameDic; a name
            // with no match falls back to ALL, then the list reloads and re-sorts.
            m_PullDownListButton.Init(str, (name) =>
            {
                var tmpEnum = ElementCaseManager.PullDownCategory.ALL;
                foreach (var a in ElementCaseManager.inst.CatNameDic.GetEnumerable())
                {
                    if (a.Value == name)
                    {
                        tmpEnum = a.Key;
                        break;
                    }
                }
                m_NowCategory = tmpEnum;
                StartCoroutine(ReLoadItemListAndSort());
            });

            // Lets picking the same category again still trigger a reload.
            m_PullDownListButton.PermitSameSelect = true;
        }

        // Inserting at each kind's int value only works if OLDER, CATEGORY and ALPHABET_ASC are 0,
        // 1 and 2 in this order; any gap would make Insert throw.
        m_SortName = new List<string>();
        m_SortName.Insert((int)SortFilterUtil.SortKind.OLDER, StringTable.GetStringTable(StringTable.TableData.GAMEDATA_4690));
        m_SortName.Insert((int)SortFilterUtil.SortKind.CATEGORY, StringTable.GetStringTable(StringTable.TableData.GAMEDATA_4691));
        m_SortName.Insert((int)SortFilterUtil.SortKind.ALPHABET_ASC, StringTable.GetStringTable(StringTable.TableData.GAMEDATA_4692));

        if (m_SortPullDownButton != null)
        {
            m_SortPullDownButton.Init(m_SortName, (name) =>
            {
                // Converts the picked name back to its kind through its list index, which matches
                // the order the names were inserted in.
                Sort((SortFilterUtil.SortKind)m_SortName.FindIndex(it => it.CompareTo(name) == 0));
            });
        }
    }

    /// <summary>
    /// With isReInit false, the selection, the bag/garage toggle and the button labels are reset;
    /// with true they are kept, so the list reopens where it was.
    /// </summary>
    public IEnumerator InitInfo(bool isReInit)
    {
        if (!isReInit)
        {
            m_selectIndex = 0;
            m_selectBarIndex = 0;
            isBag = true;
            m_bagOrGarageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GAMEDATA_1673);
            m_SortPullDownButton.ButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GAMEDATA_4690);
        }

        // The case counts as full when its item count reaches capacity; then the count shows in
        // red (NGUI colour tag), for example "[FF0000]10/10", the OK button is disabled and every
        // bar is greyed.
        var isElementCaseMax = ElementCaseManager.inst.ElementItemList.Length >= ElementCaseManager.inst.ElementItemListCapacity;
        string colorStr = isElementCaseMax ? "[FF0000]" : "[FFFFFF]";

        m_amountLabel.text = StringTable.GetStringTable(StringTable.TableData.GAMEDATA_4501);
        m_amountLabel.text += string.Format(" {0}{1}/{2}", colorStr, ElementCaseManager.inst.ElementItemList.Length, ElementCaseManager.inst.ElementItemListCapacity);

        // The new filter/sort loads the saved settings for this UI; otherwise the unused category
        // pull-down is removed.
        if (ElementCaseManager.inst.IsUseNewFilterSort)
        {
            m_costBagSortFilterSettings =
                SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.ElementCase_CostBag);
        }
        else
        {
            if (m_PullDownListButton != null)
            {
                Destroy(m_PullDownListButton.gameObject);
            }
        }

        ItemInfoUpdate();

        if (itemInfo.Count > 0)
        {
            // Bars are created with an empty init callback; UpdateScrollSync fills them in below.
            barList.CreateAndSetBar((bar, index) => { }, itemInfo.Count, BarResourcePath);
            enableDecideButton(!isElementCaseMax);
        }
        else
        {
            CreateNoneItemBar();
        }

        // Blocks the back key until the whole initialisation has finished.
        m_backEventSkip = true;
        // Restores the previous scroll position; Math.Max keeps it from going below 0.
        barList.RepositionBarCount(Math.Max(m_selectIndex, 0));

        // LoadUniqueInfo also rebuilds itemInfo and the focus links before the sort.
        yield return LoadUniqueInfo();

        // Reapplies the current ordering without resetting the scroll, unlike Sort.
        CurrentKindSort();

        yield return UpdateScrollSync(barList.topIndex);

        // Keeps the remembered bar inside the list, for example index 7 with 5 bars becomes 4.
        if (m_selectBarIndex >= barList.listCount)
        {
            m_selectBarIndex = barList.listCount - 1;
        }

        // Selecting the bar refreshes the preview, the description and m_selectUniqueNo.
        ClickBar(barList.list[m_selectBarIndex].gameObject);

        m_backEventSkip = false;

        // Undoes the y offset that ClickOK applies after a successful request.
        this.transform.SetLocalPosY(basePosition.y);
    }

    /// <summary>
    /// Rebuilds itemInfo as a new list, so sorting reorders only this copy; the CostItemInfo
    /// objects are shared, so unique data written onto them stays with the manager's entries.
    /// </summary>
    private void ItemInfoUpdate()
    {
        // A null setting (a category GetSortFilterSetting does not handle) falls through to the
        // plain bag or warehouse list.
        if (ElementCaseManager.inst.IsUseNewFilterSort && GetSortFilterSetting() != null)
        {
            m_costBagSortFilterSettings =
                SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.CrystalCase_CostBag);
            itemInfo = new List<ElementCaseManager.CostItemInfo>(ElementCaseManager.inst.CreateBagCostItemFilterList(GetSortFilterSetting(), isBag));
        }
        else
        {
            itemInfo = new List<ElementCaseManager.CostItemInfo>(isBag ? ElementCaseManager.inst.BagCostItemList : ElementCaseManager.inst.WareHouseCostItemList);
        }
    }

    /// <summary>
    /// Reloads and then forces a sort so the current sort kind also applies to the fresh list.
    /// </summary>
    private IEnumerator ReLoadItemListAndSort()
    {
        yield return ReLoadItemList();
        this.Sort(this.m_CurrentSortKind, true);
    }

    /// <summary>
    /// Rebuilds the bars as InitInfo does but keeps the toggles, then selects the first bar.
    /// </summary>
    private IEnumerator ReLoadItemList()
    {
        ItemInfoUpdate();

        if (itemInfo.Count > 0)
        {
            barList.CreateAndSetBar((bar, index) => { }, itemInfo.Count, BarResourcePath);
            var isElementCaseMax = ElementCaseManager.inst.ElementItemList.Length >= ElementCaseManager.inst.ElementItemListCapacity;
            enableDecideButton(!isElementCaseMax);
        }
        else
        {
            CreateNoneItemBar();
        }

        // Fills the bars first; missing unique data is requested inside UpdateScroll and
        // LoadUniqueInfo.
        UpdateScroll(barList.topIndex);
        yield return LoadUniqueInfo();
        ClickBar(barList.list[0].gameObject);
    }
        
    /// <summary>
    /// Shows the connect dialog, rebuilds itemInfo, then requests weapon or cloth data for visible
    /// rows that lack it, and finally rebuilds focus.
    /// </summary>
    private IEnumerator LoadUniqueInfo()
    {
        CommonUtilBase.CreateConnectDialog();
        m_backEventSkip = true;
        if (itemInfo != null)
        {
            itemInfo.Clear();
        }

        ItemInfoUpdate();

        for (var index = barList.topIndex; index < barList.ViewMax; index++)
        {
            if (itemInfo.Count <= index)
            {
                continue;
            }

            if (itemInfo[index] == null)
            {
                continue;
            }

            // Rows with itemNo 0 and rows that already hold weapon or cloth data are not
            // requested.
            if (itemInfo[index].Bag.Value.itemNo != 0 && itemInfo[index].WeaponInfo == null && itemInfo[index].ClothInfo == null)
            {
                ElementCaseManager.inst.GetItemUniqueInfoNotServer((enable, wepPacket, clothPacket) =>
                {
                    if (enable)
                    {
                        itemInfo[index].WeaponInfo = wepPacket;
                        itemInfo[index].ClothInfo = clothPacket;
                    }
                }, itemInfo[index].Bag.Value);
            }
        }
        m_backEventSkip = false;
        CommonUtilBase.DeleteConnectDialog();

        // SetFocus must come first, because UpdateFocus uses the m_focusCom it creates.
        SetFocus();
        UpdateFocus();
        yield break;
    }

    /// <summary>
    /// The placeholder is built only once while it exists: all bars are removed, one bar in no-item
    /// mode is added and the scroll resets. The OK button is disabled on every call.
    /// </summary>
    void CreateNoneItemBar()
    {
        if (notExistItemBar == null)
        {
            barList.AllBarDestroy();
            notExistItemBar = barList.CreateAddBar(BarResourcePath);
            notExistItemBar.NoItemModeAndSetText(StringTable.GetStringTable(StringTable.TableData.GAMEDATA_1747));
            barList.ScrollReset();
        }

        enableDecideButton(false);
    }

    /// <summary>
    /// Maps each visible bar to itemInfo[startIndex + i], for example top index 3 with 5 bars shows
    /// rows 3 to 7. Rows past the end, or null rows, leave their bar untouched but still advance
    /// the index.
    /// </summary>
    void UpdateScroll(int startIndex)
    {
        if (notExistItemBar != null)
        {
            return;
        }

        currentViewIndex = startIndex;

        var isElementCaseMax = ElementCaseManager.inst.ElementItemList.Length >= ElementCaseManager.inst.ElementItemListCapacity;

        foreach (ElementItemBar bar in barList.list)
        {
            if (itemInfo.Count <= startIndex || itemInfo[startIndex] == null)
            {
                startIndex++;
                continue;
            }

            // Rows that already hold weapon or cloth data are painted at once.
            if (!(itemInfo[startIndex].WeaponInfo == null && itemInfo[startIndex].ClothInfo == null))
            {
                bar.SetItem(itemInfo[startIndex].Bag.Value);
                SetUniqueInfo(bar, startIndex);
                bar.CostItemInfo = itemInfo[startIndex];
                if (isElementCaseMax)
                {
                    bar.DisableSelect(StringTable.GetStringTable(StringTable.TableData.ERROR_363));
                }

                startIndex++;
            }
            else
            {
                // A row with no unique data asks the manager for it; the callback fills the row
                // and repaints the bar only if the row is still in view.
                if (itemInfo[startIndex].Bag.Value.itemNo != 0)
                {
                    // Copies of the loop values, because startIndex and bar change before the
                    // callback may run.
                    int selectIndex = startIndex;
                    ElementItemBar tempBar = bar;

                    ElementCaseManager.inst.GetItemUniqueInfoNotServer((enable, wepPacket, clothPacket) =>
                    {
                        if (enable)
                        {
                            itemInfo[selectIndex].WeaponInfo = wepPacket;
                            itemInfo[selectIndex].ClothInfo = clothPacket;
                            // For example, with the view now at 10 and ViewMax 5, row 8 has
                            // scrolled away, so its reused bar is left alone.
                            if (currentViewIndex <= selectIndex && (currentViewIndex + barList.ViewMax) > selectIndex)
                            {
                                SetUniqueInfo(tempBar, selectIndex);
                            }
                        }
                    }, itemInfo[selectIndex].Bag.Value);
                }

                // The base item is shown at once; unique details arrive later through the
                // callback.
                bar.SetItem(itemInfo[startIndex].Bag.Value);
                SetUniqueInfo(bar, startIndex);
                bar.CostItemInfo = itemInfo[startIndex];
                if (isElementCaseMax)
                {
                    bar.DisableSelect(StringTable.GetStringTable(StringTable.TableData.ERROR_363));
                }

                startIndex++;
            }
        }
    }

    /// <summary>
    /// Same mapping as UpdateScroll, used by InitInfo under a connect dialog; its callbacks repaint
    /// their captured bar without checking the view, and it does not update currentViewIndex.
    /// </summary>
    IEnumerator UpdateScrollSync(int startIndex)
    {
        if (notExistItemBar != null)
        {
            yield break;
        }

        var isElementCaseMax = ElementCaseManager.inst.ElementItemList.Length >= ElementCaseManager.inst.ElementItemListCapacity;
        CommonUtilBase.CreateConnectDialog();
        foreach (ElementItemBar bar in barList.list)
        {
            if (itemInfo.Count <= startIndex)
            {
                continue;
            }

            bar.SetItem(itemInfo[startIndex].Bag.Value);
            bar.CostItemInfo = itemInfo[startIndex];
            if (isElementCaseMax)
            {
                bar.DisableSelect(StringTable.GetStringTable(StringTable.TableData.ERROR_363));
            }

            // Rows without unique data are requested and painted in the callback; the others are
            // painted straight away.
            if ((itemInfo[startIndex].WeaponInfo == null && itemInfo[startIndex].ClothInfo == null && itemInfo[startIndex] != null))
            {
                int selectIndex = startIndex;
                ElementItemBar tempBar = bar;

                ElementCaseManager.inst.GetItemUniqueInfoNotServer((enable, wepPacket, clothPacket) =>
                {
                    if (enable)
                    {
                        itemInfo[selectIndex].WeaponInfo = wepPacket;
                        itemInfo[selectIndex].ClothInfo = clothPacket;
                        SetUniqueInfo(tempBar, selectIndex);
                    }
                }, itemInfo[selectIndex].Bag.Value);
            }
            else
            {
                SetUniqueInfo(bar, startIndex);
            }

            startIndex++;
        }
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Weapon data takes priority over cloth data. Either one sets the select or normal colour by
    /// comparing inUniqueNo with m_selectUniqueNo, and cloth with sub-kind 4 gets only the colour,
    /// not the cloth details. A row with neither is left unchanged.
    /// </summary>
    void SetUniqueInfo(ElementItemBar bar, int infoIndex)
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

    /// <summary>
    /// Runs the dispatch as a coroutine on this panel.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// The bag toggle and OK run through CommonUtilBase instead of this panel; ClickOK deactivates
    /// this GameObject, and in Unity that stops coroutines started on it.
    /// </summary>
    private IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "BagOrGrageButton":
                CommonUtilBase.StartCoroutine(SwitchBagOrGrage());
                break;
            case "CloseButton":
                WindowClose();
                break;
            case "OKButton":
                CommonUtilBase.StartCoroutine(ClickOK());
                break;
        }
        yield break;
    }

    /// <summary>
    /// The placeholder or a null bar clears the preview and resets the selection state; otherwise
    /// the bar's ElementCaseItemInfo drives the preview, the description, the stored selection and
    /// the bar colours.
    /// </summary>
    void ClickBar(GameObject selectBar)
    {
        if (notExistItemBar != null | selectBar == null)
        {
            m_itemDescPanel.DescText = string.Empty;
            m_itemBarBaseObject.NoItemMode();
            m_itemBarBaseObject.NameLabel.text = StringTable.GetStringTable(StringTable.TableData.ERROR_361);
            m_selectItemInfo = null;
            m_selectIndex = 0;
            m_selectBarIndex = 0;
            return;
        }

        ElementCaseManager.ElementCaseItemInfo itemInfo = null;

        ElementItemBar itembar = selectBar.GetComponent<ElementItemBar>();
        if (itembar != null)
        {
            itemInfo = itembar.CostItemInfo.ElementCaseItemInfo;
        }

        // Objects without an ElementItemBar, or bars with no item data, leave the current
        // selection as it is.
        if (itemInfo == null)
        {
            return;
        }


        m_itemBarBaseObject.NormalMode();

        m_itemBarBaseObject.SetItem(itemInfo.Bag.Value);
        // Weapon data wins over cloth data; the stored unique number is what SetUniqueInfo and
        // UpdateSelectColor later compare against.
        if (itemInfo.WeaponInfo != null)
        {
            m_itemBarBaseObject.SetWeaponUniqueInfo(itemInfo.Bag.Value, itemInfo.WeaponInfo);
            m_selectUniqueNo = itemInfo.WeaponInfo.inUniqueNo;
        }
        else if (itemInfo.ClothInfo != null)
        {
            if (itemInfo.ItemElement.itemsubKind != 4)
            {
                m_itemBarBaseObject.SetClothUniqueInfo(itemInfo.Bag.Value, itemInfo.ClothInfo);
            }
            m_selectUniqueNo = itemInfo.ClothInfo.inUniqueNo;
        }

        var desc = ItemDescription.CreateDescription(itemInfo.ToFullItem(), ElementCaseManager.inst.ChrStatPacket, ElementCaseManager.inst.ItemStatusListPacket, true);
        m_itemDescPanel.DescText = desc.desc + "\n";

        this.m_selectItemInfo = itemInfo;
        this.m_selectBarIndex = barList.FindIndex(itembar);
        // Stored in bar units, for example scrollValue 300 over barSizeOnScroll 100 gives 3.0,
        // which InitInfo later passes to RepositionBarCount.
        this.m_selectIndex = scrollBarPanel.ScrollBar.scrollValue / barList.barSizeOnScroll;

        UpdateSelectColor(barList.topIndex);
    }

    /// <summary>
    /// Recolours the visible bars using the same topIndex + i mapping as UpdateScroll; rows without
    /// unique data keep their current colour.
    /// </summary>
    void UpdateSelectColor(int startIndex)
    {
        foreach (ElementItemBar bar in barList.list)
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

            startIndex++;
        }
    }

    /// <summary>
    /// Does nothing without a selection; otherwise it hides the panel, blocks the back key and
    /// requests that one unit of the selected item go into the case from the current inventory.
    /// </summary>
    private IEnumerator ClickOK()
    {
        if (this.m_selectItemInfo == null)
        {
            yield break;
        }

        this.m_backEventSkip = true;
        this.gameObject.SetActive(false);

        CommonUtilBase.CreateConnectDialog();
        // Starts as Server, so if the callback never sets it the failure branch runs and shows the
        // generic message.
        var result = ServerApiResult.Server;
        var selectBag = m_selectItemInfo.Bag.Value;

        yield return CommonApi.ElementCaseInStart(
            (arg1) =>
            {
                result = arg1;
            }, selectBag.itemUniqueNo, 1, isBag ? InventoryType.BAG : InventoryType.GARAGE);
        CommonUtilBase.DeleteConnectDialog();

        string title = StringTable.GetStringTable(StringTable.TableData.COSTSKILL_DECIDE);
        string msg = StringTable.GetStringTable(StringTable.TableData.GAMEDATA_5517);

        // On success the panel is parked at y 1000 until InitInfo moves it back. The quest tracker
        // is told the item count dropped by the bag amount, and the manager state changes.
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            UGUI.InformTextWindow.ShowText(msg, true);
            CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
            this.gameObject.SetActive(false);
            this.transform.SetLocalPosY(1000f);
            SceneManager.questProgressManager.SetTargetItemInfo(m_selectItemInfo.Bag.Value.itemNo, -m_selectItemInfo.Bag.Value.itemCount);
            ElementCaseManager.inst.ChangeState(ElementCaseManager.State.ReInitNpcCaseInItemSelect);
        }
        else
        {
            // Maps known failures to their own messages; any other result gets the generic system
            // text.
            if (result == ServerApiResult.ElementCaseMax)
            {
                msg = StringTable.GetStringTable(StringTable.TableData.GAMEDATA_5536);
            }
            else if (result == ServerApiResult.FriendsConditionClosed || result == ServerApiResult.FriendsConditionClosedChrStatus)
            {
                msg = StringTable.GetStringTable(StringTable.TableData.GAMEDATA_2623);
            }
            else
            {
                msg = StringTable.SystemUI1;
            }

            // Closing the dialog shows the panel again and re-enables the back key.
            OkWindowExec.Create((ret) =>
            {
                m_backEventSkip = false;
                this.gameObject.SetActive(true);
            }, title, msg);
        }
    }

    /// <summary>
    /// Disabling greys the label and sprite and turns off the collider, so the button cannot be
    /// tapped.
    /// </summary>
    void enableDecideButton(bool _enable)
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

    /// <summary>
    /// Flips between bag and garage and updates the toggle label; ReLoadItemList rebuilds itemInfo
    /// from isBag again through ItemInfoUpdate, and a forced sort follows.
    /// </summary>
    private IEnumerator SwitchBagOrGrage()
    {
        isBag = !isBag;
        if (isBag)
        {
            m_bagOrGarageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GAMEDATA_1673);
        }
        else
        {
            m_bagOrGarageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GAMEDATA_1674);
        }

        this.itemInfo = new List<ElementCaseManager.CostItemInfo>(isBag ? ElementCaseManager.inst.BagCostItemList : ElementCaseManager.inst.WareHouseCostItemList);
        yield return ReLoadItemList();
        this.Sort(this.m_CurrentSortKind, true);
    }

    /// <summary>
    /// Closing is done through a manager state change rather than destroying the panel here.
    /// </summary>
    private void WindowClose()
    {
        ElementCaseManager.inst.ChangeState(ElementCaseManager.State.NpcMain);
    }

    /// <summary>
    /// Ignored while loading or while the OK request is running.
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
    /// OLDER restores the manager's order by rebuilding the list. CATEGORY groups by item kind with
    /// COLLECTION last, and by item number within a kind. ALPHABET_ASC orders by reading, falling
    /// back to the Japanese name. The view then scrolls to the top, repaints and selects the first
    /// bar.
    /// </summary>
    void Sort(SortFilterUtil.SortKind kind, bool forceSort = false)
    {
        if (this.m_CurrentSortKind == kind && forceSort == false)
        {
            return;
        }

        this.m_SortPullDownButton.ButtonLabel.text = this.m_SortName[(int)kind];
        this.m_CurrentSortKind = kind;

        switch (this.m_CurrentSortKind)
        {
            case SortFilterUtil.SortKind.OLDER:
                ItemInfoUpdate();
                break;
            case SortFilterUtil.SortKind.CATEGORY:
                // For example, kinds 1, 3 and COLLECTION come out as 1, 3, COLLECTION whatever
                // COLLECTION's numeric value is.
                itemInfo.Sort((a, b) =>
                {
                    if (a.ItemElement.itemKind == b.ItemElement.itemKind)
                    {
                        return a.ItemElement.itemNo - b.ItemElement.itemNo;
                    }

                    if (a.ItemElement.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION)
                    {
                        return +1;
                    }

                    if (b.ItemElement.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION)
                    {
                        return -1;
                    }

                    return a.ItemElement.itemKind - b.ItemElement.itemKind;
                });
                break;
            case SortFilterUtil.SortKind.ALPHABET_ASC:
                itemInfo.Sort((a, b) =>
                {
                    // An empty hurigana falls back to jpName. Equal names are ordered by item
                    // number only when the kinds match; List.Sort is not stable, so other ties may
                    // come out in any order.
                    string A = a.ItemElement.hurigana != string.Empty ? a.ItemElement.hurigana : a.ItemElement.jpName;
                    string B = b.ItemElement.hurigana != string.Empty ? b.ItemElement.hurigana : b.ItemElement.jpName;
                    var result = string.Compare(A, B);

                    if (result == 0 && a.ItemElement.itemKind == b.ItemElement.itemKind)
                    {
                        return a.ItemElement.itemNo - b.ItemElement.itemNo;
                    }
                    return result;
                });
                break;
        }

        barList.ScrollReset();
        UpdateScroll(barList.topIndex);
        ClickBar(barList.list[0].gameObject);
    }

    /// <summary>
    /// Applies the same orderings as Sort but leaves the label, the scroll and the selection alone,
    /// so InitInfo keeps its restored scroll position.
    /// </summary>
    void CurrentKindSort()
    {
        switch (this.m_CurrentSortKind)
        {
            case SortFilterUtil.SortKind.OLDER:
                ItemInfoUpdate();
                break;
            case SortFilterUtil.SortKind.CATEGORY:
                itemInfo.Sort((a, b) =>
                {
                    if (a.ItemElement.itemKind == b.ItemElement.itemKind)
                    {
                        return a.ItemElement.itemNo - b.ItemElement.itemNo;
                    }

                    if (a.ItemElement.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION)
                    {
                        return +1;
                    }

                    if (b.ItemElement.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION)
                    {
                        return -1;
                    }

                    return a.ItemElement.itemKind - b.ItemElement.itemKind;
                });
                break;
            case SortFilterUtil.SortKind.ALPHABET_ASC:
                itemInfo.Sort((a, b) =>
                {
                    string A = a.ItemElement.hurigana != string.Empty ? a.ItemElement.hurigana : a.ItemElement.jpName;
                    string B = b.ItemElement.hurigana != string.Empty ? b.ItemElement.hurigana : b.ItemElement.jpName;
                    var result = string.Compare(A, B);

                    if (result == 0 && a.ItemElement.itemKind == b.ItemElement.itemKind)
                    {
                        return a.ItemElement.itemNo - b.ItemElement.itemNo;
                    }
                    return result;
                });
                break;
        }
    }

    /// <summary>
    /// ALL turns every filter on, WEAPON and ARMOR turn on only their own flag, and
    /// FIX_ELEMENT_SORT turns on both with the FixElement ascending sort. SORT_FILTER returns the
    /// saved settings, and any other category returns null.
    /// </summary>
    private ItemSortFilterWindow.SortFilterSettings GetSortFilterSetting()
    {
        ItemSortFilterWindow.SortFilterSettings sort = null;
        if (m_NowCategory == ElementCaseManager.PullDownCategory.SORT_FILTER)
        {
            sort = m_costBagSortFilterSettings;
        }
        else if (m_NowCategory == ElementCaseManager.PullDownCategory.ALL)
        {
            sort = new ItemSortFilterWindow.SortFilterSettings();
            sort.SetFilterAllON();
        }
        else if (m_NowCategory == ElementCaseManager.PullDownCategory.WEAPON)
        {
            sort = new ItemSortFilterWindow.SortFilterSettings();
            sort.SetFilterAllOFF();
            sort.WeaponFilterFlg = true;
        }
        else if (m_NowCategory == ElementCaseManager.PullDownCategory.ARMOR)
        {
            sort = new ItemSortFilterWindow.SortFilterSettings();
            sort.SetFilterAllOFF();
            sort.ClothFilterFlg = true;
        }
        else if (m_NowCategory == ElementCaseManager.PullDownCategory.FIX_ELEMENT_SORT)
        {
            sort = new ItemSortFilterWindow.SortFilterSettings();
            sort.SetFilterAllOFF();
            sort.WeaponFilterFlg = true;
            sort.ClothFilterFlg = true;
            sort.SortMode = ItemSortFilterWindow.SortFilterSettings.SortKind.FixElement_Asc;
        }
        return sort;
    }

    /// <summary>
    /// Focus order: bag toggle, category pull-down (new filter/sort only), bars, description panel,
    /// close, then OK.
    /// </summary>
    public GameObject[] GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        objList.Add(m_bagOrGarageButtonLabel.transform.parent.gameObject);
        if (ElementCaseManager.inst.IsUseNewFilterSort)
        {
            objList.AddRange(m_PullDownListButton.GetFocusObjList());
        }
        objList.AddRange(barList.GetFocusList());
        objList.AddRange(m_itemDescPanel.GetFocusObjList());
        objList.Add(m_closeButtonLabel.transform.parent.gameObject);
        objList.Add(m_okButtonLabel.transform.parent.gameObject);

        return objList.ToArray();
    }

    /// <summary>
    /// Replaces the previous focus controller; pressing submit on an ItemBarBase moves the focus to
    /// the OK button.
    /// </summary>
    void SetFocus()
    {
        if (m_focusCom != null)
        {
            Destroy(m_focusCom.gameObject);
        }

        var focusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);

        focusCom.onSubmitKeyAction = (obj) =>
        {
            if (obj != null && obj.GetComponent<ItemBarBase>() != null)
            {
                focusCom.SelectObject(m_okButtonLabel.transform.parent.gameObject);
            }
        };

        m_focusCom = focusCom;
        barList.SetFocusMoveAction(m_focusCom);
    }

    /// <summary>
    /// Needs m_focusCom from SetFocus; it relinks the bars to the sort button and the OK button.
    /// </summary>
    void UpdateFocus()
    {
        m_focusCom.ResetItemLinkElem();
        barList.SetFocusLink(m_focusCom, this.m_SortPullDownButton.ButtonObj, m_okButtonLabel.transform.parent.gameObject);
    }
}
