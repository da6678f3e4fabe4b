/*
 * Lets the player pick avatar weapons and armour as recycle material by moving items between a
 * candidate list on the left and a selection list on the right, then hands the selection to
 * AvatarRecycleEnterWindow. Awake builds both scroll lists, reads the required count and wires bar
 * clicks and scroll refreshes; Start then calls Init, which filters the bag and warehouse
 * inventories. Every change goes through UpdateInfo, which rebuilds m_CurrentItems from the active
 * source, refills the visible bars from the scroll position, enables Exchange only when enough
 * items are chosen, and restores focus. Two index fields record which bar to focus after one is
 * removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarRecycleSelectWindow : UiPanelControl
{
    #region 変数
    [SerializeField]
    UILabel m_LeftTitleLabel;
    [SerializeField]
    UILabel m_RightTitleLabel;
    [SerializeField]
    UILabel m_BagNameTextLabel;
    [SerializeField]
    UILabel m_ReferencesButtonLabel;
    [SerializeField]
    UILabel m_ExchangeButtonLabel;
    [SerializeField]
    UILabel m_BackButtonLabel;
    [SerializeField]
    UILabel m_MessageTextLabel;
    [SerializeField]
    UILabel m_MaterialLabel;
    [SerializeField]
    UILabel m_MaterialCountLabel;

    [SerializeField]
    GameObject m_ExchangeButtonObj;
    [SerializeField]
    UISlicedSprite m_ExchangeButtonBack;

    #region プレイヤーと倉庫のアイテムリスト
    [SerializeField]
    ScrollBarPanelInfo m_AvatarScrollBarPanel;
    /// <summary>
    /// The bars only hold display state; UpdateAvatarPanel fills them from m_CurrentItems according
    /// to the scroll index.
    /// </summary>
    ScrollBarList<ItemInfoBar> m_AvatarBarList;
    const string barPath = "ui/AvatarRecycle/AvatarRecycleItemBar";
    /// <summary>
    /// Placeholder bar shown when the active source has no candidates. It is created once and kept
    /// until DestroyNotExistBar runs.
    /// </summary>
    ItemInfoBar m_NotExistBar;
    #endregion

    #region 選択したアイテムのリスト
    [SerializeField]
    ScrollBarPanelInfo m_SelectScrollBarPanel;
    ScrollBarList<ItemInfoBar> m_SelectBarList;
    /// <summary>
    /// Placeholder bar shown in the right list while nothing is selected.
    /// </summary>
    ItemInfoBar m_NotSelectedBar;
    #endregion

    List<InventoryListResponsePacket.Bag> m_BagAvaItems;        // プレイヤーの素材に使えるアイテム
    List<InventoryListResponsePacket.Bag> m_WareAvaItems;       // 倉庫の素材に使えるアイテム
    /// <summary>
    /// Candidates from the active source (bag or warehouse, chosen by isBagList) minus the selected
    /// items; rebuilt on every UpdateInfo.
    /// </summary>
    List<InventoryListResponsePacket.Bag> m_CurrentItems;       // 現在表示しているアイテム
    /// <summary>
    /// Items moved to the right list; its count is compared with m_RecycleNeedAvatarCount.
    /// </summary>
    List<InventoryListResponsePacket.Bag> m_SelectMaterialItems; // 選択した素材
    SpringPosition m_SpringPos;
    UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Index of the left bar to refocus after a click, or -1 for none. A click in the other list
    /// and any button click clear it.
    /// </summary>
    int leftSelectBarIndex = -1;
    /// <summary>
    /// Candidate count from the previous rebuild, used to decide when bar spacing is resized; it is
    /// -1 until the first rebuild.
    /// </summary>
    int prevCurrentItemCount = -1;
    int rightSelectBarIndex = -1;

    Action<GameConstants.WindowResult> m_Result;

    static Action<ItemInfoBar, int> gst;

    bool isBagList = true;

    /// <summary>
    /// Defaults to 5 and is overridden in Awake by RECYCLE_NEED_AVATAR_COUNT when that constant
    /// exists.
    /// </summary>
    int m_RecycleNeedAvatarCount = 5;
    #endregion


    #region 生成メソッド

    //============================================================
    public static AvatarRecycleSelectWindow Create(Action<GameConstants.WindowResult> result)
    {
        GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/AvatarRecycle/AvatarRecycleSelectWindow");

        AvatarRecycleSelectWindow window = obj.GetComponent<AvatarRecycleSelectWindow>();
        window.m_Result = result;

        return window;
    }

    //============================================================
    void Start()
    {
        // Sets this panel as panelControll on the three buttons. Start runs after Awake, so the
        // lists Init fills already exist.
        m_ReferencesButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_ExchangeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        Init();
    }

    protected override void Awake()
    {
        base.Awake();

        // リスト初期化
        m_AvatarBarList = new ScrollBarList<ItemInfoBar>();
        m_SelectBarList = new ScrollBarList<ItemInfoBar>();
        m_AvatarBarList.Initialize(m_AvatarScrollBarPanel);
        m_SelectBarList.Initialize(m_SelectScrollBarPanel);

        // アイテムリスト初期化
        m_BagAvaItems = new List<InventoryListResponsePacket.Bag>();
        m_WareAvaItems = new List<InventoryListResponsePacket.Bag>();
        m_CurrentItems = new List<InventoryListResponsePacket.Bag>();
        m_SelectMaterialItems = new List<InventoryListResponsePacket.Bag>();

        ConstElement element = GlobalResources.instance.constData.Find(GameConstants.RECYCLE_NEED_AVATAR_COUNT);
        if (element != null)
        {
            m_RecycleNeedAvatarCount = int.Parse(element.value[0]);
        }

        // 文字列を設定する
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_UI_004);
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.BOX_GAMESELECT_003);
        m_BagNameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.BAG_NAME_TEXT);
        m_ReferencesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BAG_LIST_BUTTON);
        m_ExchangeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_UI_001);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);
        m_MessageTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_UI_0005), m_RecycleNeedAvatarCount);
        m_MaterialLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_UI_0004);
        // The count label starts at 0 of the required number; UpdateInfo rewrites it with the live
        // count.
        m_MaterialCountLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.BONUS_UI_095), 0, m_RecycleNeedAvatarCount);

        m_AvatarBarList.BarClickFunc = (GameObject bar) => { BagBarSelectExec(bar); };
        // The scroll callbacks receive the new top index, so bars are refilled from the right
        // entry while scrolling.
        m_AvatarScrollBarPanel.BarScrollFunc = UpdateAvatarPanel;

        m_SelectBarList.BarClickFunc = (GameObject bar) => { SelectBarSelectExec(bar); };
        m_SelectScrollBarPanel.BarScrollFunc = UpdateSelectPanel;

        SetFocus();
    }

    /// <summary>
    /// Used after a recycle attempt. It clears the selection first so Init no longer skips those
    /// items, then reloads the inventory through the manager before rebuilding.
    /// </summary>
    IEnumerator AllInitTask()
    {
        CommonUtilBase.CreateConnectDialog();

        m_SelectMaterialItems.Clear();

        yield return CreateWindowManager.m_inst.InitExec(); // 所持アイテム取得処理

        Init();

        CommonUtilBase.DeleteConnectDialog();
    }

    void Init()
    {
        CommonUtilBase.CreateConnectDialog();

        InventoryListResponsePacket.Bag[] bagItemInfo;

        // プレイヤーの持っているアイテムで、リサイクルの素材に使えるアイテムをリストに入れる
        m_BagAvaItems.Clear();
        m_WareAvaItems.Clear();

        bagItemInfo = CreateWindowManager.m_inst.GetBagItems();

        // A bag entry passes only if both numbers are positive, it is not locked, not equipped,
        // not already selected, not itself a recycle item, and of kind avatar weapon or armour.
        for (int i = 0; i < bagItemInfo.Length; i++)
        {
            if (bagItemInfo[i].itemNo <= 0 ||
                bagItemInfo[i].itemUniqueNo <= 0 ||
                bagItemInfo[i].locked ||
                CreateWindowManager.m_inst.IsEquip(bagItemInfo[i].itemUniqueNo))
            {
                continue;
            }

            // Matching is by unique number, so an item already moved to the right list is not
            // listed twice.
            if (m_SelectMaterialItems.Exists((InventoryListResponsePacket.Bag item) => { return item.itemUniqueNo == bagItemInfo[i].itemUniqueNo; }))
            {
                // 選択リストに存在していたらadd対象外
                continue;
            }

            ItemElement itemEle = GlobalResources.instance.itemData.find(bagItemInfo[i].itemNo);
            if (itemEle.isRecycle ||
                    (itemEle.itemKind != (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON &&
                    itemEle.itemKind != (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR))
            {
                continue;
            }

            m_BagAvaItems.Add(bagItemInfo[i]);
        }

        bagItemInfo = CreateWindowManager.m_inst.GetWarehouseItems();

        // Warehouse entries use the same filter except the equip check.
        for (int i = 0; i < bagItemInfo.Length; i++)
        {
            if (bagItemInfo[i].itemNo <= 0 ||
                bagItemInfo[i].itemUniqueNo <= 0 ||
                bagItemInfo[i].locked)
            {
                continue;
            }

            if (m_SelectMaterialItems.Exists((InventoryListResponsePacket.Bag item) => { return item.itemUniqueNo == bagItemInfo[i].itemUniqueNo; }))
            {
                // 選択リストに存在していたらadd対象外
                continue;
            }

            ItemElement itemEle2 = GlobalResources.instance.itemData.find(bagItemInfo[i].itemNo);
            if (itemEle2.isRecycle ||
                    (itemEle2.itemKind != (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON &&
                    itemEle2.itemKind != (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR))
            {
                continue;
            }

            m_WareAvaItems.Add(bagItemInfo[i]);
        }

        // The bar count comes from the bag candidates. The empty lambda leaves content to
        // UpdateAvatarPanel, which runs through UpdateInfo, and CreateNoSelectedBar resets the
        // right list to its placeholder.
        m_AvatarBarList.CreateAndSetBar((ItemInfoBar bar, int i) => {}, m_BagAvaItems.Count, barPath);
        CreateNoSelectedBar();

        UpdateInfo();

        CommonUtilBase.DeleteConnectDialog();
    }

    // Updateがスクロール中にも参照されるので、スクロール位置を引数で取得する
    void UpdateAvatarPanel(int startIndex)
    {
        // Returns early when there are no candidates, so the placeholder keeps its off mode. It
        // expects at least startIndex plus the bar count entries; bar i shows entry startIndex +
        // i, so a top index of 3 with 4 bars shows entries 3 to 6.
        if (m_CurrentItems.Count <= 0) { return; }

        // Once the selection is full, every visible bar is disabled with a message;
        // BagBarSelectExec checks the same limit.
        bool fullFlg = m_SelectMaterialItems.Count >= m_RecycleNeedAvatarCount;

        for (int i = 0; i < m_AvatarBarList.list.Count; ++i)
        {
            ItemInfoBar bar = m_AvatarBarList.list[i];
            ItemElement itemEle = GlobalResources.instance.itemData.find(m_CurrentItems[startIndex].itemNo);

            bar.SetBag(m_CurrentItems[startIndex]);

            bar.SetLabel(
                itemEle.jpName,
                string.Empty);

            bar.SetEquipMark(false, string.Empty, Color.white, Color.white);

            // 必要数がリストに入っていればaddできないようにする

            if (fullFlg)
            {
                bar.DisableSelect(StringTable.GetStringTable(StringTable.TableData.RARE_ITEM_002));
            }
            else
            {
                bar.EnableSelect();
            }

            startIndex++;
        }
    }

    // Updateがスクロール中にも参照されるので、スクロール位置を引数で取得する
    void UpdateSelectPanel(int startIndex)
    {
        // Works the same way for the right list, but without the disable logic.
        if (m_SelectMaterialItems.Count <= 0) { return; }

        for (int i = 0; i < m_SelectBarList.list.Count; ++i)
        {
            ItemInfoBar bar = m_SelectBarList.list[i];
            ItemElement itemEle = GlobalResources.instance.itemData.find(m_SelectMaterialItems[startIndex].itemNo);

            bar.SetBag(m_SelectMaterialItems[startIndex]);

            bar.SetLabel(
                itemEle.jpName,
                string.Empty);

            bar.SetEquipMark(false, string.Empty, Color.white, Color.white);

            startIndex++;
        }
    }

    void UpdateCurrentItemList()
    {
        m_CurrentItems.Clear();

        List<InventoryListResponsePacket.Bag> targetList = null;
        if (isBagList)
        {
            targetList = m_BagAvaItems;
        }
        else
        {
            targetList = m_WareAvaItems;
        }

        // 素材候補一覧を作る
        foreach (InventoryListResponsePacket.Bag itemInfo in targetList)
        {
            ItemElement itemEle = GlobalResources.instance.itemData.find(itemInfo.itemNo);

            // Matching is by unique number. A selected item is hidden, but if the counts differ
            // the entry is added with the selected count subtracted; for example, 3 held and 1
            // selected shows 2.
            int selMatIndex = m_SelectMaterialItems.FindIndex((InventoryListResponsePacket.Bag it) => { return it.itemUniqueNo == itemInfo.itemUniqueNo; });
            if (selMatIndex >= 0)
            {
                // 選択したアイテムは表示しない
                if (m_SelectMaterialItems[selMatIndex].itemCount != itemInfo.itemCount)
                {
                    // 同一だけどカウントが違う場合は、カウントを分けて表示する
                    InventoryListResponsePacket.Bag bag;
                    bag = new InventoryListResponsePacket.Bag();
                    bag = itemInfo;
                    bag.itemCount -= m_SelectMaterialItems[selMatIndex].itemCount;
                    m_CurrentItems.Add(bag);
                }

                continue;
            }

            m_CurrentItems.Add(itemInfo);
        }

        // With no candidates the left list is replaced by the placeholder. Otherwise bar spacing
        // is resized when the count moves by 2 or more, or goes from 0 to 1: 5 to 3 resizes, 5 to
        // 4 does not, and on the first call prev is -1, so a count of 1 also resizes.
        if (m_CurrentItems.Count <= 0)
        {
            CreateNotExistBar();
        }
        else if (Mathf.Abs(prevCurrentItemCount - m_CurrentItems.Count) >= 2 ||
            (prevCurrentItemCount == 0 && m_CurrentItems.Count == 1))
        {
            // 要素数が2変わったらコリジョンのサイズも更新
            m_AvatarBarList.SetBarSpaceSize(barPath, m_CurrentItems.Count);
        }
        prevCurrentItemCount = m_CurrentItems.Count;
    }

    void UpdateInfo()
    {
        UpdateCurrentItemList();

        // The rebuild must come first, because both panel refreshes read the list it produces.
        UpdateAvatarPanel(m_AvatarScrollBarPanel.BarRoot.topIndex);
        UpdateSelectPanel(m_SelectScrollBarPanel.BarRoot.topIndex);

        m_MaterialCountLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.BONUS_UI_095), m_SelectMaterialItems.Count, m_RecycleNeedAvatarCount);

        // リサイクル実行可能
        if (m_SelectMaterialItems.Count >= m_RecycleNeedAvatarCount)
        {
            m_ExchangeButtonObj.GetComponent<Collider>().enabled = true;
            m_ExchangeButtonBack.color = Color.white;
            m_ExchangeButtonLabel.color = Color.white;
            m_MaterialCountLabel.color = Color.red;

            // リストの状態で非選択だとするので、
            // 選択状態をリセットする
            leftSelectBarIndex = -1;
            rightSelectBarIndex = -1;

            m_FocusCom.SelectObject(m_ExchangeButtonObj, false);
        }
        else
        {
            // Below the required count the collider is off, so the button cannot be clicked, and
            // it is greyed out.
            m_ExchangeButtonObj.GetComponent<Collider>().enabled = false;
            m_ExchangeButtonBack.color = Color.gray;
            m_ExchangeButtonLabel.color = Color.gray;
            m_MaterialCountLabel.color = Color.white;
        }

        // Runs last so the focus parts include any bars created or destroyed above.
        UpdateFocus();
    }

    void CreateNotExistBar()
    {
        // Clears all bars, then reuses or creates the placeholder, puts it in off mode and resets
        // the scroll to the top.
        m_AvatarBarList.AllBarDestroy();
        if (m_NotExistBar == null)
        {
            m_NotExistBar = CommonApiBase.CreateUi(
                m_AvatarBarList.BarRoot.name,
                barPath,
                true).GetComponent<ItemInfoBar>();
            m_NotExistBar.name = "NotExistBar";
            m_AvatarBarList.AddBar(m_NotExistBar);
        }
        m_NotExistBar.SetOffMode();
        m_NotExistBar.gameObject.SetActive(true);
        m_AvatarBarList.ScrollReset();
    }

    void DestroyNotExistBar()
    {
        // Must run before real item bars are added back, as SelectBarSelectExec and BagKindChange
        // do.
        if (m_NotExistBar != null)
        {
            m_AvatarBarList.DestroyBar(m_NotExistBar);
            m_NotExistBar = null;
        }
    }

    void CreateNoSelectedBar()
    {
        m_SelectBarList.AllBarDestroy();
        if (m_NotSelectedBar == null)
        {
            m_NotSelectedBar = CommonApiBase.CreateUi(
                m_SelectBarList.BarRoot.name,
                barPath,
                true).GetComponent<ItemInfoBar>();
            m_NotSelectedBar.name = "NonSelectBar";
            m_SelectBarList.AddBar(m_NotSelectedBar);
        }
        m_NotSelectedBar.SetOffMode();
        m_NotSelectedBar.gameObject.SetActive(true);
        m_SelectBarList.ScrollReset();
    }

    void DestroyNoSelectedBar()
    {
        if (m_NotSelectedBar != null)
        {
            m_SelectBarList.DestroyBar(m_NotSelectedBar);
            m_NotSelectedBar = null;
        }
    }

    #region プレイヤー
    // バーを選択状態にする
    void BagBarSelectExec(GameObject _bar)
    {
        // 反対側の選択解除
        rightSelectBarIndex = -1;

        // The right placeholder is removed before the limit check.
        DestroyNoSelectedBar();

        if (m_SelectMaterialItems.Count >= m_RecycleNeedAvatarCount) return;

        // リストに詰める
        ItemInfoBar bagBar = _bar.GetComponent<ItemInfoBar>();

        // The index is taken before the bar is destroyed, so UpdateFocus can focus the bar that
        // moves into its place, clamped to the last bar if the clicked bar was the end.
        leftSelectBarIndex = m_AvatarBarList.FindIndex(bagBar);
        m_AvatarBarList.DestroyBar(bagBar);
        // The bag read from the clicked bar joins the selection. The new right bar is only a
        // shell, filled by UpdateSelectPanel through UpdateInfo.
        m_SelectMaterialItems.Add(bagBar.Bag);

        // 選択リストにバーを追加
        m_SelectBarList.CreateAddBar(barPath);
        m_SelectBarList.RepositionBottom();

        UpdateInfo();
    }
    #endregion

    #region プレイヤーの素材に選択したリスト
    // バーを選択状態にする
    void SelectBarSelectExec(GameObject bar)
    {
        // 反対側の選択解除
        leftSelectBarIndex = -1;

        // The left placeholder is removed first because a candidate bar is about to be added back.
        DestroyNotExistBar();

        ItemInfoBar selectBar = bar.GetComponent<ItemInfoBar>();
        // Removal is by the bar's bag reference, and the left list gains one bar to match.
        m_SelectMaterialItems.Remove(selectBar.Bag);
        rightSelectBarIndex = m_SelectBarList.FindIndex(selectBar);
        m_SelectBarList.DestroyBar(selectBar);

        // リストの個数が０になったら表示しておく
        if (m_SelectMaterialItems.Count <= 0)
        {
            CreateNoSelectedBar();
        }

        m_AvatarBarList.CreateAddBar(barPath);
        // Keeps the left list's scroll position while adding the bar.
        m_AvatarBarList.RepositionHoldScroll();

        UpdateInfo();
    }
    #endregion

    #region ウィンドウControl系
    public override void OnChildClick(GameObject component)
    {
        // Clearing both indices means a button click keeps its own focus instead of jumping to a
        // bar.
        rightSelectBarIndex = -1;
        leftSelectBarIndex = -1;

        switch (component.name)
        {
            case "ReferencesButton":    // プレイヤー、倉庫切り替えボタン
                BagKindChange();
                m_AvatarBarList.ScrollReset();
                break;
            case "ExchangeButton":    // 交換ボタン

                // Repeats the collider check as a guard.
                if (m_SelectMaterialItems.Count < m_RecycleNeedAvatarCount)
                {
                    return;
                }

                // This window is hidden, not destroyed, while the confirmation is open, so it can
                // be shown again with its selection intact.
                gameObject.SetActive(false);


                // On CANCEL the window is shown again with the selection unchanged. On CALLPAGE it
                // is shown again and everything is reloaded through AllInitTask; StartCoroutine
                // follows SetActive(true) because a coroutine cannot start on an inactive object.
                // Any other result reports Other upward and destroys this window.
                AvatarRecycleEnterWindow.Create((GameConstants.WindowResult res) =>
                {
                    if (res == GameConstants.WindowResult.CANCEL)
                    {
                        gameObject.SetActive(true);
                    }
                    else if (res == GameConstants.WindowResult.CALLPAGE)
                    {
                        gameObject.SetActive(true);

                        StartCoroutine(AllInitTask());
                    }
                    else
                    {
                        m_Result(GameConstants.WindowResult.Other);

                        GameObject.Destroy(gameObject);
                    }
                }, m_SelectMaterialItems.ToArray());
                break;
            case "BackButton":    // 戻るボタン

                m_Result(GameConstants.WindowResult.CANCEL);

                GameObject.Destroy(gameObject);

                break;
        }
    }

    void BagKindChange()
    {
        // Toggles the source and labels the button to match, then drops the placeholder so
        // UpdateInfo can recreate it if the new source is empty.
        isBagList = !isBagList;

        if (isBagList)
        {
            m_ReferencesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BAG_LIST_BUTTON);
        }
        else
        {
            m_ReferencesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_LIST_BUTTON);
        }

        DestroyNotExistBar();

        // 全リストの表示
        UpdateInfo();
    }


    public override void OnBackKey()
    {
        if (OverlayUiPanelControl.isExist) { return; }

        m_Result(GameConstants.WindowResult.CANCEL);

        GameObject.Destroy(gameObject);
    }


    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        m_AvatarBarList.SetFocusMoveAction(m_FocusCom);
        m_SelectBarList.SetFocusMoveAction(m_FocusCom);

        UpdateFocus();
    }

    List<GameObject> GetFocusObjList()
    {
        // Focus order is the switch button, left bars, right bars, Exchange, then Back. The list
        // is rebuilt on every UpdateFocus because the bars change.
        List<GameObject> result = new List<GameObject>();

        // 初期選択
        result.Add(m_ReferencesButtonLabel.transform.parent.gameObject);

        result.AddRange(m_AvatarBarList.GetFocusList());
        result.AddRange(m_SelectBarList.GetFocusList());

        result.Add(m_ExchangeButtonObj);
        result.Add(m_BackButtonLabel.transform.parent.gameObject);
        return result;
    }

    void UpdateFocus()
    {
        GameObject selObj = m_FocusCom.selectedObject;

        m_FocusCom.SetParts(GetFocusObjList(), true);

        // After a removal the stored index may equal the list length, so it is clamped to the last
        // bar; removing the last of 4 bars leaves index 3 with 3 bars, which becomes 2. The left
        // index wins over the right, and with neither set the previously selected object is
        // reselected.
        if (leftSelectBarIndex >= 0)
        {
            // 削除対策
            if (leftSelectBarIndex >= m_AvatarBarList.listCount) leftSelectBarIndex = m_AvatarBarList.listCount - 1;

            selObj = m_AvatarBarList.GetBarObject(leftSelectBarIndex);
        }
        else if (rightSelectBarIndex >= 0)
        {
            // 削除対策
            if (rightSelectBarIndex >= m_SelectBarList.listCount) rightSelectBarIndex = m_SelectBarList.listCount - 1;

            selObj = m_SelectBarList.GetBarObject(rightSelectBarIndex);
        }

        if (selObj != null)
        {
            m_FocusCom.SelectObject(selObj, false);
        }

        UpdateFocusLink();
    }

    void UpdateFocusLink()
    {
        // Links are rebuilt after the parts change, joining both lists to the switch button and
        // the Exchange button.
        m_FocusCom.ResetItemLinkElem();
        m_AvatarBarList.SetFocusLink(m_FocusCom, m_ReferencesButtonLabel.transform.parent.gameObject, m_ExchangeButtonObj);
        m_SelectBarList.SetFocusLink(m_FocusCom, m_ReferencesButtonLabel.transform.parent.gameObject, m_ExchangeButtonObj);
    }
    #endregion
    #endregion
}
