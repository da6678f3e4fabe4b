/*
 * Lets the player choose item amounts by moving them between a left list of owned stacks and a
 * right list of chosen stacks. Init sets up the inventory and filter pull-downs, the move mode and
 * an optional preset item list. Start then builds the list if none was given: it loads each
 * requested inventory, drops empty stacks and equipped items, and fetches the character and item
 * status data used for detail previews. After that it draws page 1. Clicking a bar moves an amount
 * to the other panel, and Update polls the filter, inventory and page controls and rebuilds the
 * left panel when any of them changes. Each rebuild takes the left amounts from m_AllItemList
 * minus the amounts held on the right, so the right panel is the record of what was chosen.
 */
using System.Collections.Generic;

using UnityEngine;

using System.Collections;

using System;

using System.Linq;


/// <summary>
/// One stack as carried by a bar. work_amount is the amount this bar currently holds; it starts at
/// the full stack amount and is moved between panels. Because this is a struct, every change has to
/// be written back to the bar's MetaData.
/// </summary>
public struct ItemConsumeInfo
    {
        public FullItemInfo stack;
        public InventoryType inventory_type;
        public int work_amount;
        public bool is_equipping;

        public ItemConsumeInfo( InventoryType inventory_type, FullItemInfo stack ) {
            this.inventory_type = inventory_type;
            this.stack = stack;
            work_amount = this.stack.item_amount;
            is_equipping = false;
        }

        /// <summary>
        /// Wraps the bag in a FullItemInfo and delegates, so work_amount comes from that info's
        /// item_amount.
        /// </summary>
        public ItemConsumeInfo( InventoryType inventory_type, InventoryListResponsePacket.Bag stack )
            : this( inventory_type, new FullItemInfo( stack ) ) {
        }
    }

public class ItemChoosePanel : MonoBehaviour
{
    [SerializeField]
    ScrollBarPanel m_LeftScrollPanel;
    [SerializeField]
    ScrollBarPanel m_RightScrollPanel;
    [SerializeField]
    PullDownListButton m_FilterMenuOption;
    [SerializeField]
    PullDownListButton m_InventoryMenuOption;
    [SerializeField]
    BarPageControl m_PageControlOption;

    [SerializeField]
    int m_PageSize = 10;

    /// <summary>
    /// One moves a single unit per click, All moves the clicked bar's whole work_amount, and
    /// UserInput asks for a count first. UserInputAndDetail has no branch of its own in
    /// ClickBarFunc, so it moves one unit.
    /// </summary>
    public enum MoveModes {
        One = 1,
        All = 2,
        UserInput = 3,
        UserInputAndDetail = 4,
    }

    public MoveModes ParamMoveMode = MoveModes.One;

    //  フィルタ情報
    public struct FilterInfo
    {
        /// <summary>
        /// The label is shown in the filter pull-down. The predicate is tested against each left
        /// entry after the chosen amounts are subtracted, and a null condition lets every entry
        /// through.
        /// </summary>
        public FilterInfo( string labelText, Predicate<ItemConsumeInfo> condition ) {
            this.labelText = labelText;
            this.condition = condition;
        }
        public string labelText;
        public Predicate<ItemConsumeInfo> condition;
    }

    /// <summary>
    /// Inventories that Start loads. The array stays empty until Init sets it, and in that case
    /// Start loads nothing.
    /// </summary>
    InventoryType[] param_use_inveS = new InventoryType[0];

    /// <summary>
    /// Master list of selectable stacks, either passed to Init or loaded in Start. Moves never
    /// change it; they only change bar metadata.
    /// </summary>
    List<ItemConsumeInfo> m_AllItemList;

    /// <summary>
    /// Filter, inventory and page last drawn through Update, compared every frame. last_page_no
    /// starts at 0, so the first Update that sees page 1 rebuilds the panel.
    /// </summary>
    FilterInfo last_filter;
    InventoryType last_inve_type;
    int last_page_no;

    /// <summary>
    /// Used only to build the item description in the count window, and null until Start's requests
    /// finish.
    /// </summary>
    ChrStatResponsePacket desc_of_chrStatPacket;
    GetItemStatusInfoListResponse desc_of_itemStatusList;

    public event Action<bool> UserInputWindowShowEvent;
    public event Action AnyListItemCountChangedEvent;
    public event Action ChosenInfoChangedEvent;

    public string LeftMsgLabelText {
        set {
            UIUtil.SetUiChildStringValue(gameObject, "LeftMsgLabel", value);
        }
    }

    /// <summary>
    /// Current metadata of every right-panel bar, giving what was chosen and in what amount.
    /// </summary>
    public ItemConsumeInfo[] GetChosenInfoList() {
        return m_RightScrollPanel.GetAllBarDataArray<ItemConsumeInfo>();
    }

    /// <summary>
    /// Start reads param_use_inveS and m_AllItemList when it begins, so this must run before that.
    /// Inventory entries are labelled with the enum name, and each pull-down entry carries its enum
    /// value or FilterInfo for the later GetSelectedBarData calls.
    /// </summary>
    public void Init( MoveModes moveMode, InventoryType[] use_inveS, FilterInfo[] filterS, List<ItemConsumeInfo> dataS = null ) {
        if (m_InventoryMenuOption != null) {
            UiListlItemParam[] invParams = new UiListlItemParam[use_inveS.Length];
            for (int i = 0; i < invParams.Length; ++i) {
                invParams[i] = new UiListlItemParam( string.Empty + use_inveS[i], use_inveS[i] );
            }
            if (m_InventoryMenuOption != null) {
                m_InventoryMenuOption.Init( invParams );
            }
        }

        UiListlItemParam[] filterParams = new UiListlItemParam[filterS.Length];
        for (int i = 0; i < filterParams.Length; ++i) {
            filterParams[i] = new UiListlItemParam( filterS[i].labelText, filterS[i] );
        }
        if (m_FilterMenuOption != null) {
            m_FilterMenuOption.Init( filterParams );
        }

        ParamMoveMode = moveMode;
        param_use_inveS = use_inveS;
        m_AllItemList = dataS;
    }

    IEnumerator Start() {
        // Each click is routed together with its owning panel, so ClickBarFunc knows which way the
        // move goes.
        m_LeftScrollPanel.BarClickAction = ( BarBase bar ) => { ClickBarFunc( m_LeftScrollPanel, bar ); };
        m_RightScrollPanel.BarClickAction = ( BarBase bar ) => { ClickBarFunc( m_RightScrollPanel, bar ); };

        //  使用するインベントリ一
        if (m_AllItemList == null) {
            CommonUtilBase.CreateConnectDialog();
            m_AllItemList = new List<ItemConsumeInfo>();
            // Each inventory request is awaited in turn while the connect dialog shows. Only
            // stacks with a positive amount are kept, tagged with the inventory they came from.
            foreach (InventoryType inve_type in param_use_inveS) {
                yield return CommonApi.ListupInventoryFullStart(
                    ( InventoryFullListResponsePacket res ) => {
                        foreach (FullItemInfo fii in res.inBag) {
                            if (fii.item_amount > 0) {
                                ItemConsumeInfo ici = new ItemConsumeInfo( inve_type, fii );
                                m_AllItemList.Add( ici );
                            }
                        }
                    }, inve_type );
            }

            //  装備状況取得
            EquipListResponsePacket eqRes = null;
            yield return CommonApi.GetEquipInfoListStart(
                ( EquipListResponsePacket res ) => {
                    eqRes = res;
                } );
            CommonUtilBase.DeleteConnectDialog();

            //  装備中のもの以外
            m_AllItemList.RemoveAll( obj => CommonUtil.CheckEquip( eqRes, obj.stack.item_uid ) );
        }

        // These two requests run whether or not a list was supplied, and the left panel is drawn
        // only after both responses arrive.
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
                ( ChrStatResponsePacket obj ) => {
                    desc_of_chrStatPacket = obj;
                }
                , new ChrStatRequestPacket() );

        yield return NetManager.inst.ExchangePacket<GetItemStatusInfoListResponse>(
                ( GetItemStatusInfoListResponse obj ) => {
                    desc_of_itemStatusList = obj;
                }
                , new GetItemStatusListRequest() );

        UpdateLeftPanel( 1 );
    }

    void ClickBarFunc( ScrollBarPanel sel_listbox, BarBase sel_bar, int? amount_option = null ) {
        bool is_event_call = false;
        // A click never leaves the bar selected. Left bars that have reached zero stay visible but
        // ignore clicks.
        sel_bar.IsSelected = false;

        ItemConsumeInfo sel_item = (ItemConsumeInfo)sel_bar.MetaData;
        if (sel_item.work_amount <= 0) return;

        // Without an explicit amount, UserInput mode opens a window that is given the bar's
        // current work_amount as its count. If the window returns OK with a positive count, this
        // method runs again with that count. The window is destroyed either way, and the show
        // event fires true before it opens and false after it closes.
        if (ParamMoveMode == MoveModes.UserInput && amount_option == null) {
            InventoryListResponsePacket.Bag bag = sel_item.stack.ToBagItem();
            bag.itemCount = sel_item.work_amount;

            //  個数選択モード
            if (UserInputWindowShowEvent != null) UserInputWindowShowEvent( true );
            ItemDetailPreviewWindow menu = null;
            menu = ItemDetailPreviewWindow.Create( ( string str, int cnt ) => {
                if (UserInputWindowShowEvent != null) UserInputWindowShowEvent( false );
                if (str == "OKButton" && cnt > 0)
                {
                    ClickBarFunc( sel_listbox, sel_bar, cnt );
                }
                Destroy( menu.gameObject );
            }, bag, ItemDescription.CreateDescription( sel_item.stack, desc_of_chrStatPacket, desc_of_itemStatusList, false ) );
            return;
        }

        // The counterpart bar is found by item_uid in the other panel. Moving right with no
        // counterpart adds a zero-amount copy. Moving left when no left bar is visible, because it
        // is filtered out or on another page, only lowers the right bar; the next left rebuild
        // works out the amount again.
        ScrollBarPanel next_listbox = sel_listbox == m_LeftScrollPanel ? m_RightScrollPanel : m_LeftScrollPanel;

        BarBase next_bar = next_listbox.FindBar( ( BarBase aaa ) =>
        {
            ItemConsumeInfo aaa_item = (ItemConsumeInfo)aaa.MetaData;
            return aaa_item.stack.item_uid == sel_item.stack.item_uid;
        } );
        if (next_bar == null && next_listbox == m_RightScrollPanel) {
            ItemConsumeInfo add_item = sel_item;
            add_item.work_amount = 0;
            next_bar = next_listbox.AddDefBar( null, add_item );
            is_event_call = true;
        }

        // In One mode, a left bar at 5 clicked once becomes 4 and the right bar goes from 0 to 1.
        // In All mode, the left bar drops to 0 and the right bar receives all 5. Writing MetaData
        // back also makes an ItemConsumeBar redraw in its next LateUpdate.
        int requested_amount = amount_option != null ? amount_option.Value : ParamMoveMode == MoveModes.All ? sel_item.work_amount : 1;
        sel_item.work_amount -= requested_amount;
        sel_bar.MetaData = sel_item;
        // Right bars that reach zero are removed, while left bars stay at zero.
        if (sel_item.work_amount == 0 && sel_listbox == m_RightScrollPanel) {
            sel_listbox.DestroyBar( sel_bar.gameObject );
            sel_listbox.ScrollReset( true );
            is_event_call = true;
        }

        if (next_bar != null) {
            ItemConsumeInfo next_item = (ItemConsumeInfo)next_bar.MetaData;
            next_item.work_amount += requested_amount;
            next_bar.MetaData = next_item;
            if (next_item.work_amount == 0 && next_listbox == m_RightScrollPanel) {
                next_listbox.DestroyBar( next_bar.gameObject );
                next_listbox.ScrollReset( true );
                is_event_call = true;
            }
        }

        // Fires only when a right bar was added or removed, not when amounts change.
        if (is_event_call && AnyListItemCountChangedEvent != null) AnyListItemCountChangedEvent();
    }

    /// <summary>
    /// Rebuilds the left panel from scratch for a 1-based page, treating InventoryType.Head as all
    /// inventories. Array.Find returns a default struct with work_amount 0 when nothing is chosen
    /// under that uid, so nothing is subtracted. Only entries that pass the filter are counted for
    /// paging.
    /// </summary>
    void UpdateLeftPanel( int page_no ) {
        ItemConsumeInfo[] right_scroll_barS = GetChosenInfoList();

        FilterInfo fi = m_FilterMenuOption.GetSelectedBarData<FilterInfo>();
        InventoryType it = m_InventoryMenuOption == null ? last_inve_type : m_InventoryMenuOption.GetSelectedBarData<InventoryType>();

        // With page size 10, page 2 covers matches 10 to 19, with the end included. Without a page
        // control the range runs past the end of the list, so page 1 shows every match.
        int page_begin_index = (page_no - 1) * m_PageSize;
        int page_end_index = page_begin_index + (m_PageControlOption == null ? m_AllItemList.Count : m_PageSize - 1);

        m_LeftScrollPanel.AllBarDestroy();

        int list_add_cnt = 0;
        foreach (ItemConsumeInfo src in m_AllItemList) {
            if (it != InventoryType.Head && src.inventory_type != it) continue;
            ItemConsumeInfo show = src;
            {
                ItemConsumeInfo sub = Array.Find( right_scroll_barS, obj => obj.stack.item_uid == src.stack.item_uid );
                show.work_amount -= sub.work_amount;
            }


            if (fi.condition == null || fi.condition( show )) {
                if (page_begin_index <= list_add_cnt && list_add_cnt <= page_end_index) {
                    m_LeftScrollPanel.AddDefBar( null, show );
                }
                ++list_add_cnt;
            }
        }
        m_LeftScrollPanel.ScrollReset( false );

        if (m_PageControlOption != null) {
            m_PageControlOption.NowPage = page_no;
            // MaxPage never drops below 1: 0 or 10 matches give 1, and 11 give 2. Setting NowPage
            // here also stops Update from seeing a page change on the next frame.
            m_PageControlOption.MaxPage = 1 + Math.Max( 0, ( list_add_cnt - 1 ) / m_PageSize );
        }

        // Fires on every rebuild, even when no counts changed.
        if (AnyListItemCountChangedEvent != null) AnyListItemCountChangedEvent();
    }

    /// <summary>
    /// A filter change is detected by delegate equality of the condition. Changing the filter or
    /// inventory restarts at page 1, while a page change alone keeps the selected page.
    /// </summary>
    void Update() {
        FilterInfo fi = m_FilterMenuOption.GetSelectedBarData<FilterInfo>();
        InventoryType it = m_InventoryMenuOption == null ? last_inve_type : m_InventoryMenuOption.GetSelectedBarData<InventoryType>();
        int page = m_PageControlOption == null ? 1 : m_PageControlOption.NowPage;

        if (( fi.condition != last_filter.condition ) || ( it != last_inve_type ) || ( page != last_page_no )) {
            if (( fi.condition != last_filter.condition ) || ( it != last_inve_type )) {
                page = 1;
            }

            last_filter = fi;
            last_inve_type = it;
            last_page_no = page;
            UpdateLeftPanel( page );

            // Fires after each rebuild started here, not after moves made in ClickBarFunc.
            if (ChosenInfoChangedEvent != null) ChosenInfoChangedEvent();
        }
    }
}
