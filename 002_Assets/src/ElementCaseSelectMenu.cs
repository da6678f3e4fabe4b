/*
 * A paged selection panel for the element case. InitInfo builds a flat list of entries from
 * ElementCaseManager: an optional empty slot, the stored items filtered by the chosen pull-down
 * category, and an optional capacity-expansion entry. PageUpdateTask turns one page of that list
 * into bars, after requesting missing weapon or cloth details through the manager. Clicks on
 * buttons and bars arrive through OnChildClick and are routed by object name or by the attached
 * ElementItemInfoBar. In Npc mode a bar hands its entry to the callback given to Create and
 * changes the manager's state; in Main mode it fills the right-hand detail view, and the expansion
 * entry runs a shop purchase and item use before reinitialising the owning screen. m_backEventSkip
 * is raised during these steps so the back key cannot close the panel part-way.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Child controls report their clicks to this panel through OnChildClick; Awake attaches the
/// components that do this routing.
/// </summary>
public class ElementCaseSelectMenu : UiPanelControl {
    /// <summary>
    /// Chosen by whoever calls InitInfo. Npc adds the empty head entry and sends bar clicks to
    /// item-select states, while Main shows a clicked item in the detail view and auto-selects the
    /// first bar.
    /// </summary>
    public enum MenuMode {
        Npc,
        Main
    }

    [SerializeField]
    private UILabel m_leftTitleLabel;

    [SerializeField]
    private UILabel m_rightTitleLabel;

    [SerializeField]
    private UILabel m_closeButtonLabel;

    [SerializeField]
    private UILabel m_amountLabel;

    [SerializeField]
    private UILabel m_descMessageButtonLabel;

    [SerializeField]
    private ItemDescPanel m_itemDescPanel;

    [SerializeField]
    private ScrollBarPanel m_ScrollBarPanel;

    [SerializeField]
    private BarPageControl m_BarPageCtrl;

    [SerializeField]
    private UIButton m_descMessageButton;

    [SerializeField]
    private UITextButton m_detailButton;

    [SerializeField]
    private UITextButton m_synthesisButton;

    //右側メッセージボタン
    [SerializeField]
    private GameObject m_descMessageButton2;

    [SerializeField]
    private GameObject m_buttonMode1;

    [SerializeField]
    private GameObject m_buttonMode2;

    [SerializeField]
    private GameObject m_synthesisMode;

    [SerializeField]
    private GameObject m_detailMode;

    [SerializeField]
    private ItemBarBase m_itemBar;

    [SerializeField]
    private ItemDescPanel m_detailDescPanel;

    [SerializeField]
    private PullDownListButton m_PullDownListButton;

    /// <summary>
    /// Set once a page has been rebuilt; Update consumes it to scroll the list back to the top.
    /// </summary>
    private bool m_scrollBarReset = false;
    /// <summary>
    /// While true, OnBackKey ignores the back key. It is raised during list building, server
    /// requests and open sub-windows.
    /// </summary>
    private bool m_backEventSkip = false;

    /// <summary>
    /// Callback supplied to Create. It is invoked with the chosen entry before the panel switches
    /// to an NPC item-select state, so it must be non-null whenever Npc mode can be clicked.
    /// </summary>
    private Action<ElementCaseManager.ElementItemInfo> m_Result;
    /// <summary>
    /// Mixed list of ElementItemInfo and ExpandInfo entries in display order; PageUpdateTask tells
    /// the two types apart with as casts.
    /// </summary>
    private List<object> m_ElementItemMetaList = new List<object>();

    private MenuMode m_MenuMode;

    /// <summary>
    /// Bars of the current page, filled by the CreateAndSetBar callbacks and used for recolouring
    /// and for the focus order.
    /// </summary>
    private List<ItemBarBase> m_BarList = new List<ItemBarBase>();

    /// <summary>
    /// The focus component currently attached; each SetFocus call replaces it.
    /// </summary>
    private UIFocusableComponent m_focusCom;

    private ItemSortFilterWindow.SortFilterSettings m_elementSortFilterSettings;
    
    /// <summary>
    /// Pull-down category that decides the filter in InitInfo; it starts as ALL in Awake.
    /// </summary>
    private ElementCaseManager.PullDownCategory m_NowCategory;

    /// <summary>
    /// While set, OnClickTask ignores every further click.
    /// </summary>
    private OkWindowExec m_okWindow;

    /// <summary>
    /// Marker type for the capacity-expansion entry in m_ElementItemMetaList; only its type is ever
    /// checked.
    /// </summary>
    class ExpandInfo {
        public int dummy { get; set; }
    }
    /// <summary>
    /// Instantiates the prefab under the UI root and stores the callback. InitInfo still has to be
    /// started to fill the list.
    /// </summary>
    public static ElementCaseSelectMenu Create(Action<ElementCaseManager.ElementItemInfo> in_result) {
        var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ElementCase/ElementCaseSelectMenu");
        var component = obj.GetComponent<ElementCaseSelectMenu>();
        component.m_Result = in_result;
        return component;
    }

    protected override void Awake(){
        base.Awake();

        // Clicks on the close button's parent object and on the description button are routed to
        // this panel's OnChildClick, which matches them by GameObject name.
        m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_descMessageButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        m_detailButton.SetPanelControl(this);
        m_synthesisButton.SetPanelControl(this);

        //「水晶取り出し」
        m_descMessageButton2.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        m_leftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5511);//ゴミ箱
        m_rightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4499);//属性追加
        m_closeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);//閉じる
        m_amountLabel.text = string.Empty;//all
        m_descMessageButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5512);//水晶取り出し
        m_detailButton.label_text = StringTable.GetStringTable((StringTable.TableData)4531);//アイテム詳細ボタン
        m_synthesisButton.label_text = StringTable.GetStringTable((StringTable.TableData)4532);//水晶点し合成ボタン

        m_itemBar.NormalMode();
        // Because the pager calls PageUpdate, moving to another page rebuilds the bars for that
        // page.
        m_BarPageCtrl.UpdateFunc = PageUpdate;

        // These defaults apply until InitInfo loads the saved settings, which it does only when
        // the new filter-sort is enabled.
        m_elementSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();

        m_NowCategory = ElementCaseManager.PullDownCategory.ALL;
    }

    void Start()
    {
        // Without the new filter-sort the pull-down is not set up here, and InitInfo destroys it
        // instead.
        if (ElementCaseManager.inst.IsUseNewFilterSort)
        {
            // Display names are taken from the CatNameDic values in that dictionary's enumeration
            // order.
            var pullDownNameList = new List<string>();
            foreach (var nameInfo in ElementCaseManager.inst.CatNameDic.Values)
            {
                pullDownNameList.Add(nameInfo);
            }

            m_PullDownListButton.Init(pullDownNameList,
                (str) =>
                {
                    // The chosen label is mapped back to the first dictionary entry whose name
                    // equals it; a label that matches nothing falls back to ALL.
                    var cat = ElementCaseManager.PullDownCategory.ALL;
                    foreach (var nameInfo in ElementCaseManager.inst.CatNameDic.GetEnumerable())
                    {
                        if (nameInfo.Value == str)
                        {
                            cat = nameInfo.Key;
                            break;
                        }
                    }
                    m_NowCategory = cat;
                    // SORT_FILTER opens the sort/filter window, which rebuilds the list through
                    // ChangeSortFilter when it closes. Every other category rebuilds the list
                    // immediately in the current mode.
                    if (m_NowCategory == ElementCaseManager.PullDownCategory.SORT_FILTER)
                    {
                        SortFilterClick();
                    }
                    else
                    {
                        StartCoroutine(InitInfo(m_MenuMode));
                    }
                });
            m_PullDownListButton.PermitSameSelect = true;
        }
    }

    void Update() {
        // The reset is deferred from PageUpdateTask to the next Update so that it applies to the
        // newly created bars. ForceUpdate makes the zero value take effect at once.
        if (m_scrollBarReset == true) {
            m_scrollBarReset = false;

            m_ScrollBarPanel.ScrollBar.scrollValue = 0.0f;
            m_ScrollBarPanel.ScrollBar.ForceUpdate();
        }

    }

    /// <summary>
    /// Rebuilds the entry list and shows page 1. The method itself never waits, so it finishes
    /// inside the StartCoroutine call that starts it; bar creation runs separately in
    /// PageUpdateTask.
    /// </summary>
    public IEnumerator InitInfo(MenuMode mode) {
        if (ElementCaseManager.inst.IsUseNewFilterSort)
        {
            // The saved settings are reloaded on every call, which replaces anything
            // ChangeSortFilter stored with what LoadItemSortFilterSettings returns. Under
            // SORT_FILTER the pull-down caption is derived from these settings.
            m_elementSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.ElementCase_Element);
            if (m_NowCategory == ElementCaseManager.PullDownCategory.SORT_FILTER)
            {
                m_PullDownListButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_elementSortFilterSettings);
            }
        }
        else if(m_PullDownListButton != null)
        {
            // The null check matters on later calls: once the pull-down has been destroyed, Unity
            // compares it equal to null, so it is not destroyed again.
            Destroy(m_PullDownListButton.gameObject);
        }

        // ボタン配置を有効化/無効化
        m_buttonMode2.SetActive(mode == MenuMode.Main);
        // The second layout is shown in Main mode and the first in Npc mode, so exactly one of the
        // two is active.
        m_buttonMode1.SetActive(!m_buttonMode2.activeSelf);

        // Every rebuild returns the right side to the synthesis view, the same state the
        // SynthesisButton sets.
        m_synthesisMode.SetActive(true);
        m_detailMode.SetActive(false);

        m_MenuMode = mode;

        m_backEventSkip = true;
        m_itemDescPanel.DescText = ElementCaseManager.inst.GetTotalAddStatusString();
        m_amountLabel.text = StringTable.GetStringTable((StringTable.TableData)4501);//【ALL】
        // After the ALL caption the label shows the stored count over the capacity, for example "
        // 12/30" for 12 items in a case of 30.
        m_amountLabel.text += string.Format(" {0}/{1}", ElementCaseManager.inst.ElementItemList.Length, ElementCaseManager.inst.ElementItemListCapacity);

        m_ElementItemMetaList.Clear();

        //容量拡張ボタン
        if (m_MenuMode == MenuMode.Npc && ElementCaseManager.inst.ElementItemList.Length < ElementCaseManager.inst.ElementItemListCapacity) {
            m_ElementItemMetaList.Add(new ElementCaseManager.ElementItemInfo());
        }

        //フィルタソートあり時
        if (ElementCaseManager.inst.IsUseNewFilterSort)
        {
            // filter stays null for any category not handled below, and the unfiltered list is
            // used in that case.
            ItemSortFilterWindow.SortFilterSettings filter = null;
            //一時的なソートフィルタ設定を使用
            if (m_NowCategory == ElementCaseManager.PullDownCategory.SORT_FILTER)
            {
                filter = m_elementSortFilterSettings;
            }
            //全て
            else if (m_NowCategory == ElementCaseManager.PullDownCategory.ALL)
            {
                filter = new ItemSortFilterWindow.SortFilterSettings();
                filter.SetFilterAllON();
            }
            //武器
            else if (m_NowCategory == ElementCaseManager.PullDownCategory.WEAPON)
            {
                filter = new ItemSortFilterWindow.SortFilterSettings();
                filter.SetFilterAllOFF();
                filter.WeaponFilterFlg = true;
            }
            //防具
            else if (m_NowCategory == ElementCaseManager.PullDownCategory.ARMOR)
            {
                filter = new ItemSortFilterWindow.SortFilterSettings();
                filter.SetFilterAllOFF();
                filter.ClothFilterFlg = true;
            }
            //属性ソート固定
            else if (m_NowCategory == ElementCaseManager.PullDownCategory.FIX_ELEMENT_SORT)
            {
                // Both weapons and armour pass this filter, sorted in ascending order by their
                // fixed element.
                filter = new ItemSortFilterWindow.SortFilterSettings();
                filter.SetFilterAllOFF();
                filter.WeaponFilterFlg = true;
                filter.ClothFilterFlg = true;
                filter.SortMode = ItemSortFilterWindow.SortFilterSettings.SortKind.FixElement_Asc;
            }

            //フィルタリングあり
            if (filter != null)
            {
                var elementItemList = ElementCaseManager.inst.CreateElementItemFilterList(filter);
                m_ElementItemMetaList.AddRange(elementItemList);
            }
            else
            {
                m_ElementItemMetaList.AddRange(ElementCaseManager.inst.ElementItemList);
            }
        }
        else
        {
            m_ElementItemMetaList.AddRange(ElementCaseManager.inst.ElementItemList);
        }

        //拡張ボタンの配置条件
        if (m_MenuMode == MenuMode.Npc || m_MenuMode == MenuMode.Main) {
            if (ElementCaseManager.inst.ElementItemListCapacity < ElementCaseUtil.GetElementCaseLimitExtend()) {
                m_ElementItemMetaList.Add(new ExpandInfo());
            }
        }

        // The page count is based on every entry, so the empty head entry and the expansion entry
        // each take a slot on their page.
        m_BarPageCtrl.CalcMaxPage(m_ElementItemMetaList.Count, ElementCaseManager.DISP_MAX);
        m_BarPageCtrl.NowPage = 1;

        PageUpdate(1);


        // InitInfo lowers the flag here, but PageUpdateTask raises it again for the duration of
        // its own requests.
        m_backEventSkip = false;

        yield break;
    }

    /// <summary>
    /// Pager callback; every call starts a new PageUpdateTask coroutine.
    /// </summary>
    private void PageUpdate(int page) {
        StartCoroutine(PageUpdateTask(page));
    }

    private IEnumerator PageUpdateTask(int page){
        // Index of the page's first entry; with a DISP_MAX of 10, page 3 starts at index 20.
        var add_index = (page - 1) * ElementCaseManager.DISP_MAX;

        // The old bars and the references to them are discarded before anything is requested.
        m_ScrollBarPanel.AllBarDestroy();
        m_BarList.Clear();

        CommonUtilBase.CreateConnectDialog();
        m_backEventSkip = true;

        //アイテム詳細を取得する
        for (int i = 0; i < ElementCaseManager.DISP_MAX; ++i)
        {
            var index = i + add_index;
            if (index >= m_ElementItemMetaList.Count) {
                break;
            }

            var element_iteminfo = m_ElementItemMetaList[index] as ElementCaseManager.ElementItemInfo;
            // Only real items, meaning ItemNo is not 0, whose details are still marked empty are
            // requested, one after another in list order. When enable is false, the entry's weapon
            // and cloth details are left unset.
            if (element_iteminfo != null && element_iteminfo.ItemNo != 0 && element_iteminfo.isEmptyItemInfo == true)
            {
                yield return ElementCaseManager.inst.GetItemUniqueInfo((enable, weapon_packet, cloth_packet) => {
                    if (enable == true) {
                        element_iteminfo.WeaponInfo = weapon_packet;
                        element_iteminfo.ClothInfo = cloth_packet;
                    }
                }, element_iteminfo.Bag.Value);
            }

        }

        m_backEventSkip = false;
        CommonUtilBase.DeleteConnectDialog();


        // The second pass builds the bars in list order. bar_index is the slot on the page, not
        // the position in the whole list.
        for (int i = 0; i < ElementCaseManager.DISP_MAX; ++i) {
            var index = i + add_index;
            if (index >= m_ElementItemMetaList.Count) {
                break;
            }

            var element_iteminfo = m_ElementItemMetaList[index] as ElementCaseManager.ElementItemInfo;
            if (element_iteminfo != null) {
                // An ItemNo of 0 selects the null bar; any other value gets the full item bar.
                if (element_iteminfo.ItemNo == 0) {
                    CreateNullBar(element_iteminfo, i);
                }
                else {
                    CreateElementBar(element_iteminfo, i);
                }
            }

            // For the two entry types that InitInfo adds, only one of the two casts succeeds, so
            // each entry produces a single bar.
            var expand_info = m_ElementItemMetaList[index] as ExpandInfo;
            if (expand_info != null) {
                CreateExpandBar(i);
            }

        }

        m_scrollBarReset = true;

        // Focus is rebuilt here because the set of bars has changed.
        SetFocus();

        yield break;

    }

    /// <summary>
    /// Creates one bar for a stored item, showing weapon or cloth details when they were fetched.
    /// The bar is tagged with ElementItemInfoBar so a click can find its entry.
    /// </summary>
    private void CreateElementBar(ElementCaseManager.ElementItemInfo elementItemInfo, int bar_index) {
        m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>((bar, idx) => {
            bar.SetItem(elementItemInfo.Bag.Value);
            bar.SetItemIconEnable(true);

            if (elementItemInfo.WeaponInfo != null) {
                bar.SetWeaponUniqueInfo(elementItemInfo.Bag.Value, elementItemInfo.WeaponInfo);
            }
            else if (elementItemInfo.ClothInfo != null && elementItemInfo.ItemElement.itemsubKind != 4) {
                bar.SetClothUniqueInfo(elementItemInfo.Bag.Value, elementItemInfo.ClothInfo);
            }

            // The object name is prefixed with the bar kind and the page slot, for example "1:3:"
            // followed by the prefab name. Null bars use "0:" and expansion bars use "2:".
            bar.gameObject.name = "1:" + bar_index.ToString() + ":" + bar.gameObject.name;
            bar.gameObject.AddComponent<ElementItemInfoBar>().ElementItemInfo = elementItemInfo;

            // Adds the element suffix to the name and sets the crystal icon.
            ElementCaseUtil.ChangeElementBar(bar, elementItemInfo.ElementCaseItemInfo);


        }, (list) => {
            m_BarList.AddRange( list.ToArray());
        }, 1, ItemBarBase.ResPath, this);

        //属性解放画面の場合、左側リストの先頭アイテムを選択状態にする
        if (m_MenuMode == MenuMode.Main && m_BarList.Count >= 1) {
            OnChildClick(m_BarList[0].gameObject);
        }
    }

    private void CreateNullBar(ElementCaseManager.ElementItemInfo elementItemInfo, int bar_index) {
        m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>((bar, idx) => {
            bar.NameLabel.text = StringTable.GetStringTable((StringTable.TableData)5513);//ゴミ箱
            bar.NameLabel.transform.localPosition = new Vector3(-138, 12, -1);
            bar.gameObject.name = "0:" + bar_index.ToString() + ":" + bar.gameObject.name;
            bar.gameObject.AddComponent<ElementItemInfoBar>().ElementItemInfo = elementItemInfo;
            bar.SetItemIconEnable(false);
        }, (list) => {
            m_BarList.AddRange(list.ToArray());
        }, 1, ItemBarBase.ResPath, this);
    }

    private void CreateExpandBar(int bar_index) {
        m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>((bar, idx) => {
            // The caption is prefixed with NGUI colour markup.
            bar.NameLabel.text = "[FFFF00]" + StringTable.GetStringTable((StringTable.TableData)4503);
            bar.NameLabel.transform.localPosition = new Vector3(-111, 12, -1);

            bar.KeySprite.transform.localPosition = new Vector3(-127, 0, -1);
            bar.KeySprite.enabled = true;
            bar.gameObject.name = "2:" + bar_index.ToString() + ":" + bar.gameObject.name;
            bar.SetItemIconEnable(false);

            // A Type of Expand routes clicks to the purchase branch of OnClickTask;
            // ElementItemInfo stays null for this bar.
            var script = bar.gameObject.AddComponent<ElementItemInfoBar>();
            script.ElementItemInfo = null;
            script.Type = ElementItemInfoBar.BarType.Expand;

        }, (list) => {
            m_BarList.AddRange(list.ToArray());
        }, 1, ItemBarBase.ResPath, this);
    }

    //precondition -> 上記のcoroutine終了時
    private void WindowClose() {
        // Closing is left to the manager's state machine; this method does not destroy the panel
        // itself.
        ElementCaseManager.inst.ChangeState(ElementCaseManager.State.Close);
    }

    /// <summary>
    /// The Create callback receives the entry first, and the manager switches state afterwards.
    /// </summary>
    private void ChangeElementCaseInItemSelectWindow(ElementCaseManager.ElementItemInfo elementItemInfo) {
        m_Result(elementItemInfo);
        ElementCaseManager.inst.ChangeState(ElementCaseManager.State.NpcElementCaseInItemSelect);
    }

    /// <summary>
    /// Picks which screen to reinitialise after a successful expansion, based on the mode passed to
    /// InitInfo.
    /// </summary>
    private void ChangeReInitReInitMainWindow() {
        //属性追加画面からの再入場ならNPCの再初期化
        if (m_MenuMode == MenuMode.Npc) {
            ElementCaseManager.inst.ChangeState(ElementCaseManager.State.ReInitNpcMain);
        }
        //属性解放画面からの再入場ならメインメニューの再初期化
        else {
            ElementCaseManager.inst.ChangeState(ElementCaseManager.State.ReInitMainMenuMain);
        }
    }

    private void ChangeRestoreItemSelectWindow(ElementCaseManager.ElementItemInfo elementItemInfo) {
        m_Result(elementItemInfo);
        ElementCaseManager.inst.ChangeState(ElementCaseManager.State.NpcRestoreItemSelect);
    }

    /// <summary>
    /// Uses the purchased expansion item on the server and waits half a second with the connect
    /// dialog still shown. It then either reports an error or reinitialises the owning screen. The
    /// expansion click hid the panel, and it is shown again on both paths.
    /// </summary>
    private IEnumerator ItemUseTask(InventoryListResponsePacket.Bag bag) {
        CommonUtilBase.CreateConnectDialog();

        var result = InventoryUseResponsePacket.Result.OK;
        yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>((obj) => {
            result = obj.inResult;
        }, new InventoryUseRequestPacket(bag.itemUniqueNo, true));

        //エフェクトというかくそみたいな待受
        yield return new WaitForSeconds(0.5f);
        CommonUtilBase.DeleteConnectDialog();

        if (result != InventoryUseResponsePacket.Result.OK) {
            // A generic error text is used by default, and a specific one when the server reports
            // NG_MAX_EXPAND.
            var err_msg = StringTable.GetStringTable((StringTable.TableData)324);
            if (result == InventoryUseResponsePacket.Result.NG_MAX_EXPAND) {
                err_msg = StringTable.GetStringTable((StringTable.TableData)340);
            }

            // On the error path, the back key and the panel's visibility come back only after the
            // error window is answered.
            OkWindowExec.Create((res) => {
                m_backEventSkip = false;
                gameObject.SetActive(true);
            }, StringTable.GetStringTable((StringTable.TableData)313), err_msg, true, false);
        }
        else {
            m_backEventSkip = false;
            gameObject.SetActive(true);
            ChangeReInitReInitMainWindow();
        }
    }

    public override void OnChildClick(GameObject component) {
        // Clicks are handled in a coroutine that runs on CommonUtilBase, so the waits in the
        // expansion branch continue even though that branch deactivates this GameObject, and a
        // deactivated GameObject cannot run its own coroutines.
        CommonUtilBase.StartCoroutine(OnClickTask(component));
    }
    private IEnumerator OnClickTask(GameObject component) {
        if (m_okWindow != null) {
            yield break;
        }

        // Buttons are matched by GameObject name, so renaming them in the prefab silently disables
        // these cases.
        switch (component.name) {
            case "CloseButton":
                WindowClose();
                break;
            case "DescMessageButton":
                m_backEventSkip = true;
                m_okWindow = OkWindowExec.CreateLabelScrollMenu((ret) => {
                    m_backEventSkip = false;
                }, StringTable.GetStringTable((StringTable.TableData)5512), StringTable.GetStringTable((StringTable.TableData)5514) + "\n");

                break;
            case "SynthesisButton":
                m_synthesisMode.SetActive(true);
                m_detailMode.SetActive(false);
                m_rightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4499);
                break;
            case "DetailButton":
                m_synthesisMode.SetActive(false);
                m_detailMode.SetActive(true);
                m_rightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5511);
                break;
        }

        // Any clicked object that carries an ElementItemInfoBar is also handled as a list bar,
        // after the name switch above.
        var elementBar = component.GetComponent<ElementItemInfoBar>();
        if (elementBar != null) {

            if (elementBar.Type == ElementItemInfoBar.BarType.ElementItem) {
                //属性のみボタン
                if (m_MenuMode == MenuMode.Npc) {
                    // ItemNo 0 is the empty slot and leads to putting an item into the case; any
                    // other entry leads to restoring it.
                    if (elementBar.ElementItemInfo.ItemNo == 0) {
                        ChangeElementCaseInItemSelectWindow(elementBar.ElementItemInfo);
                    }
                    else {
                        ChangeRestoreItemSelectWindow(elementBar.ElementItemInfo);
                    }
                }
                else if (m_MenuMode == MenuMode.Main) {
                    var elementItemInfo = elementBar.ElementItemInfo;

                    // The entry is null only on bars created without one. The description is built
                    // from the full item together with the manager's character and item status
                    // packets.
                    if (elementItemInfo != null) {

                        //アイテム詳細を作る
                        var desc_info = ItemDescription.CreateDescription(elementItemInfo.ToFullItem(),
                            ElementCaseManager.inst.ChrStatPacket,
                            ElementCaseManager.inst.ItemStatusListPacket, true);
                        
                        m_detailDescPanel.DescText = desc_info.desc + "\n";
                        m_itemBar.NormalMode();
                        m_itemBar.SetItem(elementItemInfo.Bag.Value);

                        if (elementItemInfo.WeaponInfo != null) {
                            m_itemBar.SetWeaponUniqueInfo(elementItemInfo.Bag.Value, elementItemInfo.WeaponInfo);
                        }
                        else if (elementItemInfo.ClothInfo != null && elementItemInfo.ItemElement.isAccessory == false) {
                            m_itemBar.SetClothUniqueInfo(elementItemInfo.Bag.Value, elementItemInfo.ClothInfo);
                        }
                        
                    }

                    //バーを黒くする
                    foreach (var tmpBar in m_BarList) {
                        tmpBar.ChangeNormalColor();
                    }

                    var itemBar = elementBar.GetComponent<ItemBarBase>();
                    if (itemBar != null) {
                        itemBar.ChangeSelectColor();
                    }
                }
            }
            else if (elementBar.Type == ElementItemInfoBar.BarType.Expand) {
                //所持限界突破アイテムID
                var itemNo = GlobalResources.instance.constData.Find(GameConstants.ELEMENTCASE_LIMIT_EXTEND_ITEM).value;
                //所持限界突破アイテム
                var item = GlobalResources.instance.itemData.find(int.Parse(itemNo[0]));
                // When the platform setting IgnoreACShop is off, the purchase flow runs; otherwise
                // only a message naming the item is shown.
                if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
                {
                    m_backEventSkip = true;
                    gameObject.SetActive(false);
                    //前回のアイテム使用時間と
                    //現在時刻を比較
                    var waitTime = ElementCaseManager.inst.ExpandItemUseTime.AddSeconds(3) - DateTime.Now;
                    //差分が正の数なら3秒以内の可能性が高
                    if (waitTime.TotalSeconds > 0)
                    {
                        CommonUtilBase.CreateConnectDialog();
                        //差分が3秒以上開いてたら3秒
                        //（ラグで時刻取得ミスり、前回より古い時刻の可能性や、
                        //クライアント側の時刻が狂ってる可能性、
                        //再起動直後で前回の時刻が未登録の可能性があるので3秒に設定しておく）
                        float wait_sec = Mathf.Min(3, (float)waitTime.TotalSeconds);
                        yield return new WaitForSeconds(wait_sec);
                    }

                    // The callback deletes the connect dialog whether or not one was created
                    // above. On success, the use time is stored before the use request is sent; on
                    // cancel, the panel and the back key are restored.
                    AcShopItemBuyMenu.Create((res, bag) => {
                        CommonUtilBase.DeleteConnectDialog();
                        if (res == true) {
                            //前回使った時刻（成功に関わらず）を保存しておく
                            ElementCaseManager.inst.ExpandItemUseTime = DateTime.Now;
                            CommonUtilBase.StartCoroutine(ItemUseTask(bag));
                        }
                        else {
                            m_backEventSkip = false;
                            gameObject.SetActive(true);
                        }
                    }, item.itemNo, IndividualWebItemBuyDialog.ProductSituationCodeType.inventory_expand, StringTable.GetStringTable((StringTable.TableData)5511));
                }
                else
                {
                    yield return OkWindowExec.Create((flag) => { }, StringTable.GetStringTable((StringTable.TableData)4498), string.Format(StringTable.GetStringTable((StringTable.TableData)4504) , item.jpName));
                }
            }
        }

        yield break;
    }

    /// <summary>
    /// Hides this panel while the sort/filter window is open. The window receives the current
    /// settings, and its result reaches ChangeSortFilter after the panel is shown again.
    /// </summary>
    public void SortFilterClick()
    {
        gameObject.SetActive(false);
        ItemSortFilterWindow.CreateCrystalCase((ret) =>
        {
            gameObject.SetActive(true);
            this.ChangeSortFilter(ret);
        },
            m_elementSortFilterSettings,
            SortFilterUtil.ItemSortFilterUI.ElementCase_Element
            );
    }

    /// <summary>
    /// Stores the settings and rebuilds the list in the current mode.
    /// </summary>
    void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
    {
        m_elementSortFilterSettings = settings;
        StartCoroutine(InitInfo(m_MenuMode));
    }


    /// <summary>
    /// Unless an operation holds m_backEventSkip, the back key closes the whole case through
    /// WindowClose.
    /// </summary>
    public override void OnBackKey() {
        if (m_backEventSkip == true) {
            return;
        }

        WindowClose();
    }

    /// <summary>
    /// The order of the returned objects is the focus order: pull-down, page bars, pager, the
    /// buttons, then both description panels. The pull-down is queried only when the new
    /// filter-sort is on, because InitInfo destroys it otherwise.
    /// </summary>
    public GameObject[] GetFocusObjList() {
        List<GameObject> retList = new List<GameObject>();

        if (ElementCaseManager.inst.IsUseNewFilterSort)
        {
            retList.AddRange(m_PullDownListButton.GetFocusObjList());
        }
        
        foreach (var item in m_BarList) {
            retList.Add(item.gameObject);
        }

        retList.AddRange(m_BarPageCtrl.GetFocusObjList());

        retList.Add(m_closeButtonLabel.transform.parent.gameObject);
        retList.Add(m_descMessageButton.gameObject);
        retList.Add(m_detailButton.gameObject);
        retList.Add(m_synthesisButton.gameObject);

        //右側水晶取り出し、アイテム詳細リストを追加
        retList.Add(m_descMessageButton2.gameObject);
        retList.AddRange(m_itemDescPanel.GetFocusObjList());
        retList.AddRange(m_detailDescPanel.GetFocusObjList());
        
        return retList.ToArray();
    }

    private void SetFocus() {
        // The new focus component is created before the old one is destroyed, so only one is ever
        // kept in m_focusCom.
        var focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        if (m_focusCom != null) {
            Destroy(m_focusCom.gameObject);
        }

        m_focusCom = focusCom;
    }
}
