/*
 * Shows a paged, sortable list of the player's items and sends the selected one to the SyvoDex
 * deposit through SyvoDexUIManager, which owns the item lists, the slot counts and the deposit
 * request. Create builds the window; Awake sets labels and ten reusable bars; Start builds the
 * category and sort pull-downs, then Init refreshes player status and fills the list before
 * SetFocus wires controller navigation. Every list change (category, sort, filter, page, inventory
 * switch, deposit) rebuilds m_SelectList and ends in UpdateBar, which redraws the page and
 * reselects a bar. Clicks on child buttons run one at a time through OnClickTask, gated by
 * isTaskRun and manager.IsWait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SyvoDexDepositWindow : UiPanelControl
{
    private SyvoDexUIManager manager;

    [SerializeField]
    private UILabel m_LeftTitleLabel;

    [SerializeField]
    private UILabel m_CategoryButtonLabel;

    [SerializeField]
    private UILabel m_CloseButtonLabel;

    [SerializeField]
    private UILabel m_DepositCountTextLabel;

    [SerializeField]
    private UILabel m_UseSlotLabel;

    [SerializeField]
    private UILabel m_LimitLabel;

    [SerializeField]
    private UILabel m_DepositSlashLabel;

    [SerializeField]
    private UILabel m_InventoryChageTextLabel;

    [SerializeField]
    private UILabel m_InventoryChageButtonLabel;

    [SerializeField]
    private UILabel m_CategoryTextLabel;

    [SerializeField]
    private GameObject m_CategoryButtonObj;

    [SerializeField]
    private UISprite m_CategoryButtonBack;

    [SerializeField]
    private UILabel m_SortButtonLabel;

    [SerializeField]
    private UILabel m_SortTextLabel;

    [SerializeField]
    private GameObject m_SortButtonObj;

    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_SendButtonLabel;

    [SerializeField]
    private GameObject m_SendButtonObj;

    [SerializeField]
    private UISlicedSprite m_SendBack;

    [SerializeField]
    private UILabel m_SendLabel;

    [SerializeField]
    private GameObject m_CloseButtonObj;

    [SerializeField]
    private BarPageControl m_BarPageCtrl;

    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;

    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    [SerializeField]
    private Camera m_BarScrollCamera;

    [SerializeField]
    private UICamera m_BarScrollUICamera;

    [SerializeField]
    private UIViewport m_DraggableCamera;

    /// <summary>
    /// The ten pooled bars from CreateBar; UpdateBar fills them from the current page of
    /// m_SelectList instead of creating new ones.
    /// </summary>
    private List<ItemInfoBar> m_BarList;

    private GameObject m_BarPrefab;

    /// <summary>
    /// Items for the current category or filter, already sorted; bar i on page p shows element (p -
    /// 1) * MAX_BAR_COUNT + i.
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_SelectList;

    [SerializeField]
    private UIGrid m_CategoryGrid;

    [SerializeField]
    private TweenScale m_TweenScale;

    [SerializeField]
    private BoxCollider m_CategoryFullCollider;

    private CategoryBar[] m_CategoryBarArray;

    [SerializeField]
    private UIGrid m_SortGrid;

    [SerializeField]
    private TweenScale m_SortTweenScale;

    [SerializeField]
    private BoxCollider m_SortFullCollider;

    private CategoryBar[] m_SortBarArray;

    /// <summary>
    /// Bars per page, and the size of the bar pool.
    /// </summary>
    private readonly int MAX_BAR_COUNT = 10;

    /// <summary>
    /// A page needs at least this many items for its bars to be draggable in the scroll panel;
    /// shorter pages stay fixed.
    /// </summary>
    private readonly int DRAGGABLE_BAR_COUNT = 4;

    /// <summary>
    /// A bar's position in this array becomes its CategoryNo, which CategoryRefine casts to
    /// ItemKind, so the order must match that enum; the eighth entry is only shown when the new
    /// sort filter is enabled.
    /// </summary>
    private string[] m_CategoryNames = new string[8]
    {
        StringTable.GetStringTable(217),
        StringTable.GetStringTable(218),
        StringTable.GetStringTable(219),
        StringTable.GetStringTable(220),
        StringTable.GetStringTable(221),
        StringTable.GetStringTable(222),
        StringTable.GetStringTable(223),
        StringTable.GetStringTable(4684)
    };

    /// <summary>
    /// The saved sort setting is used both as a SortKind and as an index here, so it must stay in
    /// 0..2.
    /// </summary>
    private readonly string[] m_SortNames = new string[3]
    {
        StringTable.GetStringTable(4690),
        StringTable.GetStringTable(4691),
        StringTable.GetStringTable(4692)
    };

    private readonly int NON_TRADE_BAN_LEVEL = 4;

    /// <summary>
    /// PlayerPrefs key holding the sort kind between sessions; Start reads it and Close writes it.
    /// </summary>
    private readonly string SORT_SETTING_KEY = "ItemBagSortSetting";

    /// <summary>
    /// Handler names are given to the pull-down bars as strings; SelectSortBar and CategoryRefine
    /// have no other reference, so renaming either method breaks the pull-downs.
    /// </summary>
    private readonly string SORT_BAR_EVENT_METHOD_NAME = "SelectSortBar";

    private readonly string EVENT_METHOD_NAME = "CategoryRefine";

    private readonly string CREATE_BAR_PREFAB_NAME = "ui/GuildWindow/GuildItemBar";

    private readonly Color32 OFF_BUTTON_COLOR = new Color32(141, 141, 141, byte.MaxValue);

    private readonly Color32 ON_BUTTON_COLOR = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

    /// <summary>
    /// NGUI colour tag put in front of the slot labels to draw them red when the deposit is full.
    /// </summary>
    private readonly string LIMIT_DEPOSIT_COLOR = "[FF0000]";

    /// <summary>
    /// Index range of the item bars inside focusList, set by GetFocusObjList; entries from
    /// bar_list_count_end on are excluded from default cursor movement.
    /// </summary>
    private int bar_list_count_start = -1;

    private int bar_list_count_end = -1;

    /// <summary>
    /// True while the list shows the bag; ChangeInventory flips it and passes it to
    /// manager.DepositInit.
    /// </summary>
    private bool m_dispInventoryIsBag = true;

    private ItemInfoBar m_SelectBar;

    private InventoryListResponsePacket.Bag? m_SelectBag;

    /// <summary>
    /// Absolute index in m_SelectList of the selected bar, for example bar 4 on page 3 gives 24;
    /// UpdateBar uses it to restore the selection after a reload.
    /// </summary>
    private int m_SelectBagPegeNum;

    private SyvoDexUIManager.ItemKind m_NowDispKind;

    private SortFilterUtil.SortKind m_NowSortKind;

    private Action<GameConstants.WindowResult> m_Result;

    private UIFocusableComponent m_FocusCom;

    private UIFocusableComponent m_PullDownFocusCom;

    private UIFocusableComponent m_DetailFocusCom;

    private UIFocusableComponent m_SortPullDownForcusCom;

    private bool m_useNewFilterSort;

    private ItemSortFilterWindow.SortFilterSettings m_sortFilterSettings;

    /// <summary>
    /// True while Init waits on the network; bar clicks from the scroll panel are ignored
    /// meanwhile.
    /// </summary>
    private bool m_isUpdateInfo;

    /// <summary>
    /// Set while an OnClickTask runs so a second click cannot start another; the task clears it
    /// through its result callback.
    /// </summary>
    private bool isTaskRun;

    private List<GameObject> focusList;

    private List<GameObject> item_detail_list;

    private GameObject[] a_page_ctrl;

    /// <summary>
    /// Loads the window prefab under the 2D UI root and gives it the manager and the callback that
    /// Close later calls with CANCEL.
    /// </summary>
    public static SyvoDexDepositWindow Create(Action<GameConstants.WindowResult> res)
    {
        SyvoDexDepositWindow component = CommonApiBase.CreateUi("UI Root (2D)", "ui/SyvoDex/SyvoDexDepositWindow").GetComponent<SyvoDexDepositWindow>();
        component.manager = SyvoDexUIManager.inst;
        component.m_Result = res;
        CommonApiBase.AddDeleteUIObject(component.gameObject);
        return component;
    }

    /// <summary>
    /// Sets static texts, loads the bar prefab and sizes both full-screen colliders to the UI root,
    /// so that while a pull-down is open a click anywhere outside it reaches the collider instead
    /// of the controls below.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_TitleLabel.text = StringTable.GetStringTable(6037);
        m_SendButtonLabel.text = StringTable.GetStringTable(6026);
        m_BarList = new List<ItemInfoBar>();
        m_BarPrefab = (GameObject)Resources.Load(CREATE_BAR_PREFAB_NAME);
        m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];
        m_CategoryFullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
        m_SortBarArray = new CategoryBar[m_SortNames.Length];
        m_SortFullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
        m_LeftTitleLabel.text = StringTable.GetStringTable(6036);
        m_CloseButtonLabel.text = StringTable.GetStringTable(2);
        m_CategoryTextLabel.text = StringTable.GetStringTable(216);
        m_CategoryButtonLabel.text = StringTable.GetStringTable(217);
        m_InventoryChageTextLabel.text = StringTable.GetStringTable(1675);
        m_InventoryChageButtonLabel.text = StringTable.GetStringTable(1673);
        m_SortTextLabel.text = StringTable.GetStringTable(231);
        m_ItemDescPanel.SetDescText(StringTable.GetStringTable(6038));
        // The draggable viewport takes its source camera and size from the main 2D UI camera; if
        // that camera is not found the viewport keeps its own settings.
        GameObject gameObject = GameObject.Find("UI Root (2D)");
        if (gameObject != null)
        {
            Transform transform = gameObject.transform.Find("Camera");
            if (transform != null)
            {
                Camera component = transform.gameObject.GetComponent<Camera>();
                m_DraggableCamera.sourceCamera = component;
                m_DraggableCamera.fullSize = component.orthographicSize / component.rect.height;
            }
        }
        CreateBar();
        // A page change invalidates the selection, since the selected bar object will show a
        // different item.
        m_BarPageCtrl.UpdateFunc = delegate
        {
            if (m_SelectBar != null)
            {
                m_SelectBar.ChangeColor(false);
                m_SelectBar = null;
            }
            m_SelectBag = null;
            UpdateBar();
        };
        m_ScrollBarPanel.BarClickFunc = delegate(GameObject bar)
        {
            if (!m_isUpdateInfo)
            {
                ClickBar(bar);
            }
        };
        m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_BAG);
        if (m_useNewFilterSort)
        {
            m_sortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.Bag);
        }
    }

    /// <summary>
    /// Runs as a coroutine so it can wait for Init; focus is set up only after the list is loaded,
    /// because SetFocus needs the bars in their final active state.
    /// </summary>
    private IEnumerator Start()
    {
        // Negative counts mean the manager has no deposit limit to show, so the count text and
        // slash are blanked and only the number labels keep their prefab text.
        if (manager.DepositUseSlot >= 0 && manager.DepositLimit >= 0)
        {
            m_DepositCountTextLabel.text = StringTable.GetStringTable(6042);
            m_UseSlotLabel.text = manager.DepositUseSlot.ToString();
            m_LimitLabel.text = manager.DepositLimit.ToString();
        }
        else
        {
            m_DepositCountTextLabel.text = string.Empty;
            m_DepositSlashLabel.text = string.Empty;
        }
        int num = PlayerPrefs.GetInt(SORT_SETTING_KEY, 0);
        m_NowSortKind = (SortFilterUtil.SortKind)num;
        m_SortButtonLabel.text = m_SortNames[num];
        CategoryBarCreate();
        m_TweenScale.enabled = false;
        m_TweenScale.Reset(false);
        m_CategoryFullCollider.enabled = false;
        CreateSortBar();
        m_SortTweenScale.enabled = false;
        m_SortTweenScale.Reset(false);
        m_SortFullCollider.enabled = false;
        // The category bar array was sized for all eight names, but only the first seven are
        // filled when the new filter sort is off.
        m_CategoryButtonBack.transform.parent.gameObject.GetComponent<UIButton>().UpdateColor(true, true);
        yield return Init();
        SetFocus();
        if (m_DetailFocusCom != null)
        {
            m_DetailFocusCom.enabled = false;
        }
        m_TweenScale.gameObject.SetActive(false);
        CheckSendButtonActive();
    }

    /// <summary>
    /// The send button is disabled when nothing is selected, when a trade ban is active, or when
    /// the deposit is full; full counts only when both numbers are known. Example: 20 used of 20
    /// disables it and tints all three count labels red, while 19 of 20 with a selection enables
    /// it.
    /// </summary>
    private void CheckSendButtonActive()
    {
        bool flag = NetManager.inst.banTradeLostHour != 0;
        bool flag2 = m_SelectBar == null;
        bool flag3 = manager.DepositUseSlot >= manager.DepositLimit && manager.DepositUseSlot >= 0 && manager.DepositLimit >= 0;
        if (flag2 || flag || flag3)
        {
            m_SendButtonObj.GetComponent<Collider>().enabled = false;
            m_SendBack.color = OFF_BUTTON_COLOR;
            m_SendLabel.color = OFF_BUTTON_COLOR;
            if (flag3)
            {
                m_UseSlotLabel.text = LIMIT_DEPOSIT_COLOR + m_UseSlotLabel.text;
                m_DepositSlashLabel.text = LIMIT_DEPOSIT_COLOR + m_DepositSlashLabel.text;
                m_LimitLabel.text = LIMIT_DEPOSIT_COLOR + m_LimitLabel.text;
            }
        }
        else
        {
            m_SendButtonObj.GetComponent<Collider>().enabled = true;
            m_SendBack.color = ON_BUTTON_COLOR;
            m_SendLabel.color = ON_BUTTON_COLOR;
        }
    }

    /// <summary>
    /// Reloads player status from the server, then rebuilds the list. The category button and bar
    /// clicks are blocked until the data is ready, so no selection can be made against the old
    /// list.
    /// </summary>
    public IEnumerator Init()
    {
        m_CategoryButtonObj.GetComponent<Collider>().enabled = false;
        if (m_DetailFocusCom != null)
        {
            m_DetailFocusCom.enabled = false;
        }
        CommonUtilBase.CreateConnectDialog();
        m_isUpdateInfo = true;
        yield return NetManager.inst.ExchangePacket(delegate(ChrStatResponsePacket obj)
        {
            PlayerController.inst.playerStatus.UpdateStatus(obj);
        }, new ChrStatRequestPacket());
        LoadSelectList();
        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeColor(false);
        }
        m_SelectBar = null;
        m_SelectBag = null;
        // True keeps the scroll position and moves the selection to the stored index, so a refresh
        // does not jump back to the top.
        UpdateBar(true);
        m_CategoryButtonObj.GetComponent<Collider>().enabled = true;
        m_isUpdateInfo = false;
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// With the new filter active the list comes from CreateFilterList; otherwise from the manager
    /// for the current category, sorted by the current sort kind.
    /// </summary>
    private void LoadSelectList()
    {
        if (m_useNewFilterSort && m_NowDispKind == SyvoDexUIManager.ItemKind.SORT_FILTER)
        {
            CreateFilterList();
            m_CategoryButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
        }
        else
        {
            m_SelectList = manager.GetItemBagInfos(m_NowDispKind);
            SortFilterUtil.ExecSortItem(ref m_SelectList, m_NowSortKind);
        }
        m_BarPageCtrl.CalcMaxPage(m_SelectList.Count, MAX_BAR_COUNT);
        // A shorter list can remove the current page. Example: 21 items give 3 pages; after one
        // deposit 20 items give 2, so page 3 becomes page 2.
        if (m_BarPageCtrl.NowPage > m_BarPageCtrl.MaxPage)
        {
            m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;
        }
    }

    /// <summary>
    /// Creates the bar pool once; each bar is named "ItemBar", which the focus submit handler
    /// checks, and gets drag contents so dragging it scrolls the panel.
    /// </summary>
    private void CreateBar()
    {
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            ItemInfoBar component = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<ItemInfoBar>();
            component.gameObject.name = "ItemBar";
            UIDragPanelContents uIDragPanelContents = component.gameObject.AddComponent<UIDragPanelContents>();
            uIDragPanelContents.draggablePanel = m_ScrollBarPanel.draggablePanel;
            m_ScrollBarPanel.AddBar(component.gameObject);
            component.gameObject.SetActive(false);
            m_BarList.Add(component);
        }
        m_ScrollBarPanel.BarRoot.Reposition();
    }

    /// <summary>
    /// Fills the ten bars from the page starting at index num. Example: page 2 of 14 items gives
    /// num 10 and four items left, which meets DRAGGABLE_BAR_COUNT, so those bars can drag. Bars
    /// past the end of the list are hidden, except that an empty list shows bar 0 in off mode as a
    /// placeholder and clears the selected bar.
    /// </summary>
    private void UpdateBar(bool scrollHold = false)
    {
        int num = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
        bool flag = m_SelectList.Count - num >= DRAGGABLE_BAR_COUNT;
        m_BarPageCtrl.CalcMaxPage(m_SelectList.Count, MAX_BAR_COUNT);
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            int num2 = num + i;
            m_BarList[i].gameObject.GetComponent<UIDragPanelContents>().enabled = flag;
            if (num2 < m_SelectList.Count)
            {
                m_BarList[i].gameObject.SetActive(true);
                ItemElement itemElement = GlobalResources.instance.itemData.find(m_SelectList[num2].itemNo);
                if (itemElement != null)
                {
                    m_BarList[i].SetBag(m_SelectList[num2]);
                    m_BarList[i].SetLabel(itemElement.JpNameWithColor, string.Empty);
                    // Weapons, armour and usable items get the "S" mark when the player's shortcut
                    // set holds that unique item; for weapons and armour the shortcut is only
                    // looked up if the item type allows shortcuts. Any other item clears the mark.
                    if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
                    {
                        bool equipMark = (itemElement.isShortCut > 0) ? ShortCutManager.m_inst.myCharaShortcut.IsShortCut(m_SelectList[num2].itemUniqueNo) : false;
                        m_BarList[i].IsEquip = false;
                        m_BarList[i].BuffEffectLayer = AvabelLayerMask.inst.UI_EFFECT;
                        m_BarList[i].SetEquipMark(equipMark, "S", new Color32(0, 200, byte.MaxValue, byte.MaxValue), new Color32(0, 0, byte.MaxValue, byte.MaxValue));
                    }
                    else if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.USE && itemElement.isShortCut > 0)
                    {
                        bool equipMark2 = ShortCutManager.m_inst.myCharaShortcut.IsShortCut(m_SelectList[num2].itemUniqueNo);
                        m_BarList[i].SetEquipMark(equipMark2, "S", new Color32(0, 200, byte.MaxValue, byte.MaxValue), new Color32(0, 0, byte.MaxValue, byte.MaxValue));
                    }
                    else
                    {
                        m_BarList[i].SetEquipMark(false, string.Empty, Color.white, Color.white);
                    }
                }
            }
            else if (num2 == 0)
            {
                m_BarList[i].gameObject.SetActive(true);
                m_BarList[i].SetOffMode();
                m_SelectBar = null;
            }
            else
            {
                m_BarList[i].gameObject.SetActive(false);
            }
        }
        // Bar visibility has just changed, so the focus links are rebuilt to point at the bars
        // still active.
        update_button_link();
        int i2 = 0;
        // Without scrollHold the first bar is selected and the scroll sits near the top.
        float scrollValue = 0.001f;
        if (scrollHold && m_SelectList.Count > 0)
        {
            if (flag)
            {
                scrollValue = m_ScrollBarPanel.ScrollBar.scrollValue;
            }
            i2 = m_SelectBagPegeNum % MAX_BAR_COUNT;
            // The stored index is past the end when the last item was removed. Example: 11 items,
            // index 10 selected (page 2, bar 0); after a reload to 10 items the page is clamped to
            // 1, index 9 on that page is selected and the scroll jumps to the end because the lost
            // item opened its page.
            if (m_SelectList.Count - 1 < m_SelectBagPegeNum)
            {
                if (i2 == 0)
                {
                    scrollValue = 1f;
                }
                int val = Mathf.Clamp(m_SelectList.Count - num, 0, MAX_BAR_COUNT);
                i2 = val - 1;
            }
        }
        // Selecting goes through ClickBar, so its guards apply; an off-mode bar 0 on an empty list
        // leaves nothing selected.
        ClickBar(m_BarList[i2].gameObject);
        m_ScrollBarPanel.ScrollReset();
        m_ScrollBarPanel.ScrollBar.scrollValue = scrollValue;
    }

    /// <summary>
    /// Switching category always returns to page 1 and drops the selection, because indexes into
    /// the old list no longer apply.
    /// </summary>
    private void ChangeCategory(SyvoDexUIManager.ItemKind kind)
    {
        m_NowDispKind = kind;
        m_BarPageCtrl.CalcMaxPage(manager.GetItemBagInfosCount(m_NowDispKind), MAX_BAR_COUNT);
        m_BarPageCtrl.NowPage = 1;
        m_SelectList = manager.GetItemBagInfos(m_NowDispKind);
        SortFilterUtil.ExecSortItem(ref m_SelectList, m_NowSortKind);
        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeColor(false);
        }
        m_SelectBar = null;
        m_SelectBag = null;
        UpdateBar();
    }

    /// <summary>
    /// Choosing the sort already in use does nothing; otherwise the same list is re-sorted and
    /// shown from page 1.
    /// </summary>
    private void ChangeSort(SortFilterUtil.SortKind kind)
    {
        if (m_NowSortKind != kind)
        {
            m_NowSortKind = kind;
            m_BarPageCtrl.CalcMaxPage(m_SelectList.Count, MAX_BAR_COUNT);
            m_BarPageCtrl.NowPage = 1;
            SortFilterUtil.ExecSortItem(ref m_SelectList, m_NowSortKind);
            if (m_SelectBar != null)
            {
                m_SelectBar.ChangeColor(false);
            }
            m_SelectBar = null;
            m_SelectBag = null;
            UpdateBar();
        }
    }

    /// <summary>
    /// Ignored while the manager or a click task is busy, and for off-mode bars or items missing
    /// from the item data. The page-absolute index is recorded for UpdateBar's scroll hold.
    /// </summary>
    private void ClickBar(GameObject obj)
    {
        if (!manager.IsWait && !isTaskRun)
        {
            ItemInfoBar component = obj.GetComponent<ItemInfoBar>();
            if (!(component == null) && !component.IsOffMode)
            {
                ItemElement itemElement = GlobalResources.instance.itemData.find(component.Bag.itemNo);
                if (itemElement != null)
                {
                    manager.IsWait = true;
                    if (m_SelectBar != null)
                    {
                        m_SelectBar.ChangeColor(false);
                    }
                    component.ChangeColor(true);
                    m_SelectBag = component.Bag;
                    m_SelectBar = component;
                    for (int i = 0; i < MAX_BAR_COUNT; i++)
                    {
                        if (m_BarList[i] == component)
                        {
                            m_SelectBagPegeNum = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT + i;
                            break;
                        }
                    }
                    manager.IsWait = false;
                }
            }
        }
    }

    /// <summary>
    /// Toggles the source inventory, waits for the manager to load it, then reapplies the filter or
    /// the category so the list and page reset against the new data.
    /// </summary>
    public IEnumerator ChangeInventory()
    {
        m_dispInventoryIsBag = !m_dispInventoryIsBag;
        yield return manager.DepositInit(m_dispInventoryIsBag);
        if (m_useNewFilterSort && m_NowDispKind == SyvoDexUIManager.ItemKind.SORT_FILTER)
        {
            ChangeSortFilter(m_sortFilterSettings);
        }
        else
        {
            ChangeCategory(m_NowDispKind);
        }
        if (m_dispInventoryIsBag)
        {
            m_InventoryChageButtonLabel.text = StringTable.GetStringTable(1673);
        }
        else
        {
            m_InventoryChageButtonLabel.text = StringTable.GetStringTable(1674);
        }
    }

    /// <summary>
    /// Builds the category pull-down. Without the new filter sort the last name is left out, so its
    /// bar is never created. Each bar reports back by calling CategoryRefine on this object.
    /// </summary>
    public void CategoryBarCreate()
    {
        List<GameObject> list = new List<GameObject>();
        GameObject original = (GameObject)Resources.Load("ui/ItemBag/PullDownBar");
        int num = m_CategoryBarArray.Length;
        if (!m_useNewFilterSort)
        {
            num--;
        }
        for (int i = 0; i < num; i++)
        {
            m_CategoryBarArray[i] = CommonApiBase.CreatePreUI(original, m_CategoryGrid.transform).GetComponent<CategoryBar>();
            m_CategoryBarArray[i].CategoryNo = i;
            m_CategoryBarArray[i].CategoryName = m_CategoryNames[i];
            m_CategoryBarArray[i].transform.parent = m_CategoryGrid.transform;
            m_CategoryBarArray[i].transform.localPosition = Vector3.zero;
            m_CategoryBarArray[i].transform.localScale = Vector3.one;
            m_CategoryBarArray[i].eventReceiver = base.gameObject;
            m_CategoryBarArray[i].callWhenSelected = EVENT_METHOD_NAME;
            list.Add(m_CategoryBarArray[i].gameObject);
        }
        m_PullDownFocusCom = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
        m_CategoryGrid.Reposition();
    }

    /// <summary>
    /// Picking an entry closes the pull-down by toggling it again. The sort-filter entry opens the
    /// filter window instead of reloading a category; the list is rebuilt when that window returns.
    /// </summary>
    private void CategoryRefine(CategoryBar bar)
    {
        m_CategoryButtonLabel.text = bar.CategoryName;
        CategoryOpen();
        if (m_useNewFilterSort)
        {
            if (bar.CategoryNo == (int)SyvoDexUIManager.ItemKind.SORT_FILTER)
            {
                m_NowDispKind = SyvoDexUIManager.ItemKind.SORT_FILTER;
                SortFilterClick();
                return;
            }
            ChangeCategory((SyvoDexUIManager.ItemKind)bar.CategoryNo);
        }
        else
        {
            ChangeCategory((SyvoDexUIManager.ItemKind)bar.CategoryNo);
        }
    }

    private void InventoryChenge(CategoryBar bar)
    {
        manager.DepositInit(true);
        ChangeCategory(m_NowDispKind);
    }

    /// <summary>
    /// Builds the three sort entries the same way as the category pull-down, each calling
    /// SelectSortBar on selection.
    /// </summary>
    public void CreateSortBar()
    {
        List<GameObject> list = new List<GameObject>();
        GameObject original = (GameObject)Resources.Load("ui/ItemBag/PullDownBar");
        int num = m_SortBarArray.Length;
        for (int i = 0; i < num; i++)
        {
            m_SortBarArray[i] = CommonApiBase.CreatePreUI(original, m_SortGrid.transform).GetComponent<CategoryBar>();
            m_SortBarArray[i].CategoryNo = i;
            m_SortBarArray[i].CategoryName = m_SortNames[i];
            m_SortBarArray[i].transform.parent = m_SortGrid.transform;
            m_SortBarArray[i].transform.localPosition = Vector3.zero;
            m_SortBarArray[i].transform.localScale = Vector3.one;
            m_SortBarArray[i].eventReceiver = base.gameObject;
            m_SortBarArray[i].callWhenSelected = SORT_BAR_EVENT_METHOD_NAME;
            list.Add(m_SortBarArray[i].gameObject);
        }
        m_SortPullDownForcusCom = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
        m_SortGrid.Reposition();
    }

    private void SelectSortBar(CategoryBar bar)
    {
        m_SortButtonLabel.text = bar.CategoryName;
        SortOpen();
        ChangeSort((SortFilterUtil.SortKind)bar.CategoryNo);
    }

    /// <summary>
    /// This window is hidden while the filter window is open and shown again only from its
    /// callback, which then applies the returned settings.
    /// </summary>
    public void SortFilterClick()
    {
        base.gameObject.SetActive(false);
        ItemSortFilterWindow.CreateNameSearch(delegate(ItemSortFilterWindow.SortFilterSettings ret)
        {
            base.gameObject.SetActive(true);
            ChangeSortFilter(ret);
        }, m_sortFilterSettings, SortFilterUtil.ItemSortFilterUI.Bag);
    }

    /// <summary>
    /// Stores the returned settings so later inventory switches and reloads reuse them, then
    /// rebuilds the list from page 1 with no selection.
    /// </summary>
    private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
    {
        m_sortFilterSettings = settings;
        m_CategoryButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
        CreateFilterList();
        m_BarPageCtrl.CalcMaxPage(m_SelectList.Count, MAX_BAR_COUNT);
        m_BarPageCtrl.NowPage = 1;
        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeColor(false);
        }
        m_SelectBar = null;
        m_SelectBag = null;
        UpdateBar();
    }

    /// <summary>
    /// Each call flips the category pull-down. While open, the bar-list camera drops to depth 0 and
    /// takes events only from layer 0, so the list cannot be clicked through it. The list camera is
    /// only restored when the sort pull-down is also closed, because both share it.
    /// </summary>
    public void CategoryOpen()
    {
        m_TweenScale.gameObject.SetActive(true);
        m_TweenScale.Toggle();
        if (!m_CategoryFullCollider.enabled)
        {
            m_PullDownFocusCom.gameObject.SetActive(true);
            UIFocusManager.RequestFocus(m_PullDownFocusCom);
            m_CategoryFullCollider.enabled = true;
            m_BarScrollCamera.depth = 0f;
            m_BarScrollUICamera.eventReceiverMask = 1;
        }
        else
        {
            m_PullDownFocusCom.gameObject.SetActive(false);
            m_CategoryFullCollider.enabled = false;
            if (!m_SortFullCollider.enabled)
            {
                m_BarScrollCamera.depth = 5f;
                m_BarScrollUICamera.eventReceiverMask = 1 << AvabelLayerMask.inst.UI;
            }
        }
    }

    /// <summary>
    /// Mirrors CategoryOpen for the sort pull-down; the list camera is only restored when the
    /// category pull-down is also closed.
    /// </summary>
    public void SortOpen()
    {
        m_SortTweenScale.gameObject.SetActive(true);
        m_SortTweenScale.Toggle();
        if (!m_SortFullCollider.enabled)
        {
            m_SortPullDownForcusCom.gameObject.SetActive(true);
            UIFocusManager.RequestFocus(m_SortPullDownForcusCom);
            m_SortFullCollider.enabled = true;
            m_BarScrollCamera.depth = 0f;
            m_BarScrollUICamera.eventReceiverMask = 1;
        }
        else
        {
            m_SortPullDownForcusCom.gameObject.SetActive(false);
            m_SortFullCollider.enabled = false;
            if (!m_CategoryFullCollider.enabled)
            {
                m_BarScrollCamera.depth = 5f;
                m_BarScrollUICamera.eventReceiverMask = 1 << AvabelLayerMask.inst.UI;
            }
        }
    }

    /// <summary>
    /// Clicks on disabled buttons and clicks during a running task or a manager wait are dropped;
    /// isTaskRun is set before the coroutine starts and cleared by its callback.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if (!isTaskRun && !manager.IsWait && component.GetComponent<Collider>().enabled)
        {
            isTaskRun = true;
            StartCoroutine(OnClickTask(delegate(bool result)
            {
                isTaskRun = result;
            }, component));
        }
    }

    /// <summary>
    /// Builds the filtered list from all items, whatever the current category: each bag is wrapped
    /// with its item element, filtered and ordered by the filter settings, then unwrapped through
    /// metaData. The final ExecSortItem runs last, so the sort pull-down decides the order shown.
    /// </summary>
    private void CreateFilterList()
    {
        List<InventoryListResponsePacket.Bag> itemBagInfos = new List<InventoryListResponsePacket.Bag>();
        itemBagInfos.AddRange(manager.GetItemBagInfos(SyvoDexUIManager.ItemKind.ALL));
        List<SortFilterUtil.SortItemInfo> list = new List<SortFilterUtil.SortItemInfo>();
        foreach (InventoryListResponsePacket.Bag item in itemBagInfos)
        {
            list.Add(new SortFilterUtil.SortItemInfo(item.index, item.itemElement, item));
        }
        SortFilterUtil.ExecFilterSort(ref list, m_sortFilterSettings);
        m_SelectList = new List<InventoryListResponsePacket.Bag>();
        foreach (SortFilterUtil.SortItemInfo item2 in list)
        {
            InventoryListResponsePacket.Bag? bag = item2.metaData as InventoryListResponsePacket.Bag?;
            if (bag.HasValue)
            {
                m_SelectList.Add(bag.Value);
            }
        }
        SortFilterUtil.ExecSortItem(ref m_SelectList, m_NowSortKind);
    }

    /// <summary>
    /// Saves the sort choice, reports CANCEL to the creator and destroys the window at once; the
    /// back key takes the same path.
    /// </summary>
    private void Close()
    {
        CommonUtilBase.DeleteConnectDialog();
        PlayerPrefs.SetInt(SORT_SETTING_KEY, (int)m_NowSortKind);
        CommonApi.ActionInspectionNotifyStart();
        m_Result(GameConstants.WindowResult.CANCEL);
        UnityEngine.Object.DestroyImmediate(base.gameObject);
    }

    public override void OnBackKey()
    {
        Close();
    }

    /// <summary>
    /// Builds two focus groups: the main one over buttons, bars, page controls and the description
    /// panel, and a detail one over the description panel and the send button. Submitting on an
    /// item bar moves the cursor into the detail group; cancelling there disables it and returns to
    /// the main group.
    /// </summary>
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
        m_FocusCom.onSubmitKeyAction = delegate(GameObject obj)
        {
            if (obj != null && obj.name == "ItemBar")
            {
                m_DetailFocusCom.enabled = true;
                m_DetailFocusCom.SelectReset();
                m_DetailFocusCom.SelectObjectWithCheck(item_detail_list[1]);
            }
        };
        m_FocusCom.disableDefaultLRMove = true;
        m_FocusCom.SetCancelButtonChange(m_CloseButtonObj);
        // Default cursor movement is turned off for objects after the bars in focusList; those
        // move only by the explicit links from update_button_link.
        m_FocusCom.defaultMoveIgnoreCond = delegate(GameObject _selobj)
        {
            int num2 = focusList.IndexOf(_selobj);
            return bar_list_count_end <= num2;
        };
        update_button_link();
        m_DetailFocusCom = UIFocusableComponent.CreateAndSetFocus(GetDetailFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
        m_DetailFocusCom.onCancelKeyAction = delegate
        {
            m_DetailFocusCom.enabled = false;
        };
        m_DetailFocusCom.disableDefaultMove = true;
        m_DetailFocusCom.enableDisabledColMove = true;
        // The detail group has two explicit links, each sending every direction to the other of
        // its first two objects.
        m_DetailFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(item_detail_list[0], item_detail_list[1], item_detail_list[1], item_detail_list[1], item_detail_list[1]));
        m_DetailFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(item_detail_list[1], item_detail_list[0], item_detail_list[0], item_detail_list[0], item_detail_list[0]));
    }

    /// <summary>
    /// Called from UpdateBar before SetFocus has created m_FocusCom, so it returns early until
    /// then. It finds the last active bar to link the page controls to, then links the category,
    /// sort, close, page and send controls to each other and to the first bar.
    /// </summary>
    private void update_button_link()
    {
        if (!(null == m_FocusCom))
        {
            m_FocusCom.ResetItemLinkElem();
            GameObject uP = null;
            GameObject left = null;
            foreach (ItemInfoBar mBar in m_BarList)
            {
                if (null != mBar && null != mBar.gameObject && mBar.gameObject.activeInHierarchy)
                {
                    if (null == uP)
                    {
                        uP = (left = mBar.gameObject);
                    }
                    else
                    {
                        left = mBar.gameObject;
                    }
                }
            }
            UIFocusableItemLinkUtility.FormatPageCtrl(m_FocusCom, left, m_CategoryButtonObj, a_page_ctrl);
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CategoryButtonObj, a_page_ctrl[1], m_BarList[0].gameObject, m_SortButtonObj, null));
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_SortButtonObj, a_page_ctrl[1], m_BarList[0].gameObject, null, m_CategoryButtonObj));
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CloseButtonObj, a_page_ctrl[1], m_CategoryButtonObj, null, a_page_ctrl[1]));
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(a_page_ctrl[1], m_SortButtonObj, m_SortButtonObj, m_SendButtonObj, a_page_ctrl[0]));
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_SendButtonObj, m_SortButtonObj, a_page_ctrl[1], m_CloseButtonObj, a_page_ctrl[1]));
        }
    }

    /// <summary>
    /// Orders the focus objects and records where the bars sit: with two buttons first and ten
    /// bars, they occupy indexes 2 to 11 and bar_list_count_end is 12. The page control objects are
    /// kept in a_page_ctrl, whose first two entries the links use.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.Add(m_CategoryButtonObj);
        list.Add(m_SortButtonObj);
        bar_list_count_start = list.Count;
        foreach (ItemInfoBar mBar in m_BarList)
        {
            list.Add(mBar.gameObject);
        }
        bar_list_count_end = list.Count;
        List<GameObject> focusObjList = m_BarPageCtrl.GetFocusObjList();
        list.AddRange(focusObjList);
        list.AddRange(m_ItemDescPanel.GetFocusObjList());
        list.Add(m_SendButtonObj);
        list.Add(m_CloseButtonObj);
        a_page_ctrl = focusObjList.ToArray();
        focusList = list;
        return list;
    }

    /// <summary>
    /// Returns a copy of the description panel's focus objects with the send button added last;
    /// SetFocus links the first two entries of item_detail_list.
    /// </summary>
    private List<GameObject> GetDetailFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        item_detail_list = new List<GameObject>(m_ItemDescPanel.GetFocusObjList());
        item_detail_list.Add(m_SendButtonObj);
        list.AddRange(item_detail_list);
        return list;
    }

    private void OnDisable()
    {
        StopCoroutine("OnClickTask");
    }

    /// <summary>
    /// Handles a child click by object name. The deposit runs as a separate coroutine that is not
    /// awaited, so isTaskRun clears right after it starts; its callback reloads the list, updates
    /// the used-slot count, redraws from the first bar and rechecks the send button.
    /// </summary>
    private IEnumerator OnClickTask(Action<bool> result, GameObject component)
    {
        switch (component.name)
        {
            case "SendButton":
                if (m_SelectBag.HasValue)
                {
                    StartCoroutine(manager.ItemDepositTask(m_SelectBag.Value, delegate
                    {
                        LoadSelectList();
                        m_UseSlotLabel.text = manager.DepositUseSlot.ToString();
                        UpdateBar();
                        CheckSendButtonActive();
                    }));
                }
                break;
            case "CloseButton":
                Close();
                break;
            case "InventoryChangeButton":
                yield return ChangeInventory();
                break;
            // The two pull-downs share the list camera, so one cannot be opened while the other is
            // open.
            case "CategoryButton":
                if (!m_SortFullCollider.enabled)
                {
                    CategoryOpen();
                }
                break;
            case "CategoryCollider":
                // A click on the full-screen collider closes the pull-down only once its scale
                // tween has finished and disabled itself.
                if (!m_TweenScale.enabled)
                {
                    CategoryOpen();
                }
                break;
            case "SortButton":
                if (!m_CategoryFullCollider.enabled)
                {
                    SortOpen();
                }
                break;
            case "SortCollider":
                if (!m_SortTweenScale.enabled)
                {
                    SortOpen();
                }
                break;
        }
        // Clears isTaskRun through the callback from OnChildClick, after an awaited case has
        // finished.
        result(false);
        yield break;
    }
}
