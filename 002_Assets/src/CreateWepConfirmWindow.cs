/*
 * Confirms changing a weapon's type. Init receives the original weapon and the chosen type entry,
 * and CreateBar builds two material bars: the original weapon and the change material defined in
 * wepTypeData. It highlights the first bar and fills the left panel with the cost, half the item's
 * cost rounded down, and the player's money. OK asks yes/no, then calls the server in a connecting
 * dialog and shows a window that depends on the returned code. Cancel and the back key go back to
 * type selection through CreateWepTypeManager. m_isClick drops extra clicks within one frame, and
 * m_isBackKey disables the back key while the OK flow runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateWepConfirmWindow : UiPanelControl
{
    /// <summary>
    /// Set by the first handled click and cleared by Update every frame, so at most one click is
    /// handled per frame.
    /// </summary>
    private bool m_isClick;

    /// <summary>
    /// Passed with this GameObject to each bar's SetInfo; ClickBar is not called directly here, so
    /// renaming it also means changing this string.
    /// </summary>
    private const string SELECT_METHOD_NAME = "ClickBar";

    private const float WINDOW_HALF_SIZE = 150.0f;

    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;
    [SerializeField]
    private DispItemBarBase m_LeftDispBar;
    [SerializeField]
    private DispItemBarBase m_RightDispBar;
    [SerializeField]
    private ScrollBarPanel m_ScrollBarPanel;
    [SerializeField]
    private UILabel m_CostLabel;
    [SerializeField]
    private UILabel m_CostValLabel;
    [SerializeField]
    private UILabel m_OKLabel;
    [SerializeField]
    private UILabel m_CancelLabel;
    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;
    [SerializeField]
    private UIDraggablePanel m_ParentPanel;
    [SerializeField]
    private UILabel m_playerMoneyTextLabel;
    [SerializeField]
    private UILabel m_playerMoneyLabel;
    [SerializeField]
    private UILabel m_playerMoneyUnitLabel;


    /// <summary>
    /// Set by Init; its itemUniqueNo goes to the server and its itemNo gives the item element, cost
    /// and left icon.
    /// </summary>
    private InventoryListResponsePacket.Bag m_SelectOrgItem;
    /// <summary>
    /// Supplies the target type through uneven_reduce and the unique number used for the left
    /// panel's weapon info.
    /// </summary>
    private InventoryListResponsePacket.Bag m_SelectTypeItem;

    private List<CreateMaterialBar> m_MatBarList;

    /// <summary>
    /// Back key is honoured only while true; ClickOK clears it for the whole dialog and server
    /// sequence.
    /// </summary>
    private bool m_isBackKey;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Divisor for the displayed cost; e.g. an item cost of 1001 gives FloorToInt(500.5) = 500.
    /// </summary>
    private readonly float COST_DIVISION_INDEX = 2.0f;


    protected override void Awake()
    {
        base.Awake();

        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_CONFIRM_LEFT_TITLE);
        m_OKLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_CONFIRM_OK_TEXT);
        m_CancelLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_CONFIRM_CANCEL_TEXT);
        m_CostLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_1001_N_0000_002_09);
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_CONFIRM_RIGHT_TITLE);
        m_playerMoneyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SALE_HAVE_COMMON_GOLD);

        m_MatBarList = new List<CreateMaterialBar>();

        m_isClick = false;
        m_isBackKey = true;

        // The bar list is still empty here, so the first focus set holds only the description
        // panel parts and the buttons; Init refreshes it.
        SetFocus();
    }

    private void Update()
    {
        // Reset every frame so the click guard only blocks repeats within the same frame.
        m_isClick = false;
    }

    public void Init(InventoryListResponsePacket.Bag orgItem, InventoryListResponsePacket.Bag selectTypeItem)
    {
        m_isBackKey = true;

        m_SelectOrgItem = orgItem;
        m_SelectTypeItem = selectTypeItem;
        // Bars must exist before the focus list is rebuilt, or they would not be reachable by
        // cursor.
        CreateBar();
        m_FocusCom.SetParts(GetFocusObjList());
    }

    public override void OnChildClick(GameObject component)
    {
        // Clicks are ignored while any connecting dialog exists, e.g. during the server call in
        // ClickOK.
        if (m_isClick || ConnectingDialogBase.Inst != null)
            return;
        m_isClick = true;

        switch(component.name)
        {
            case "OKButton":
                // Runs as a coroutine so it can wait frame by frame for the modal dialogs to
                // close.
                StartCoroutine(ClickOK());
                break;
            case "CancelButton":
                ClickCancel();
                break;
        }
    }

    public override void OnBackKey()
    {
        if (m_isBackKey == false)
            return;

        ClickCancel();
    }

    private IEnumerator ClickOK()
    {
        m_isBackKey = false;

        bool yes_no_Flag = false;
        var ynw = YesNoWindow.Create();
        ynw.SetModal();
        ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.CREATE_OK_TEXT), StringTable.GetStringTable(StringTable.TableData.CREATE_CANCEL_TEXT));
        ynw.SetText(StringTable.GetStringTable(StringTable.TableData.CREATE_CONFIRM_LEFT_TITLE), StringTable.GetStringTable(StringTable.TableData.ID_1001_N_0000_002_GRIND_YESNO));
        // The yes/no window deactivates itself when answered; m_result is read only after that.
        while(ynw.gameObject.activeSelf == true)
        {
            yield return null;
        }
        yes_no_Flag = ynw.m_result;
        Destroy(ynw.gameObject);

        if(yes_no_Flag == true)
        {
            // メイン処理開始
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            CommonUtilBase.CreateConnectDialog();
            // The lambda stores the server code; which branch runs below depends only on the value
            // left in result.
            yield return CommonApi.ChangeUnevenTypeStart((ServerApiResult arg1) =>
            {
                result = arg1;
            }, m_SelectOrgItem.itemUniqueNo, (UnevenType)m_SelectTypeItem.uneven_reduce);
            CommonUtilBase.DeleteConnectDialog();

            // OK
            if (result == ServerApiResult.ERROR_WEAPON_DELETE)
            {
                // This branch shows the returned item using the left bar's name, icon and
                // parameter text, waits for it to close, then ends the whole type-change flow.
                StStallReturnItemWindow wnd = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/StreetStall/StStallReturnItem").GetComponent<StStallReturnItemWindow>();

                ItemElement itemEle = GlobalResources.instance.itemData.find(m_SelectTypeItem.itemNo);
                ItemInfoWeaponResponsePacket wep = CreateWindowManager.m_inst.GetWeaponUniqueInfo(m_SelectTypeItem.itemUniqueNo);
                
                wnd.SetText(StringTable.GetStringTable(StringTable.TableData.JADE_CONFIRM), string.Format(StringTable.GetStringTable(StringTable.TableData.ID_1001_N_0000_002_GRIND_RETURN), m_LeftDispBar.NameLabel.text), m_LeftDispBar.NameLabel.text, 1, m_LeftDispBar.IconSprite.spriteName, itemEle, 0);
                wnd.SetItemInfo(m_SelectOrgItem, wep, itemEle, m_LeftDispBar.ParamLabel.text);
                wnd.SetModal();
                while (wnd.gameObject.activeSelf == true)
                {
                    yield return null;
                }
                Destroy(wnd.gameObject);

                // Started on GameSystem rather than on this component, so the coroutine keeps
                // running even if this window is destroyed or deactivated.
                GameSystem.inst.StartCoroutine(CreateWepTypeManager.inst.Close());
            }
            // NG
            else if (result == ServerApiResult.ERROR_WEAPON_REBUILD_FULL_STOCK)
            {
                // ウェポンストックオーバー
                OKWindow okw = OKWindow.Create();
                okw.SetModal();
                okw.SetText(StringTable.GetStringTable(StringTable.TableData.CREATE_STOCK_OVER_TITLE), StringTable.GetStringTable(StringTable.TableData.CREATE_STOCK_OVER_MSG));
                okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COM_BTN_OK));
                while (okw.gameObject.activeSelf == true)
                {
                    yield return null;
                }
                // After these message windows the screen stays open, so the player can try again.
                DestroyImmediate(okw.gameObject);
            }
            else if(result == ServerApiResult.ERROR_NOT_ENOUGH_GOLD)
            {
                // 所持金不足
                OKWindow okw = OKWindow.Create();
                okw.SetModal();
                okw.SetText(StringTable.GetStringTable(StringTable.TableData.CREATE_STOCK_OVER_TITLE), StringTable.GetStringTable(StringTable.TableData.ID_5000_W_0020_001_09));
                okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COM_BTN_OK));
                while (okw.gameObject.activeSelf == true)
                {
                    yield return null;
                }
                DestroyImmediate(okw.gameObject);
            }
            else
            {
                // エラー
                OKWindow okw = OKWindow.Create();
                okw.SetModal();
                // The same string table entry is used as both title and message.
                okw.SetText(StringTable.GetStringTable(StringTable.TableData.CREATE_STOCK_OVER_TITLE), StringTable.GetStringTable(StringTable.TableData.CREATE_STOCK_OVER_TITLE));
                okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COM_BTN_OK));
                while (okw.gameObject.activeSelf == true)
                {
                    yield return null;
                }
                DestroyImmediate(okw.gameObject);
            }
        }

        // Reached on every path, including a No answer, so the back key is always re-enabled.
        m_isBackKey = true;
        yield break;
    }

    private void ClickCancel()
    {
        // Passes an empty Bag with false; the select window's OK passes the chosen Bag with true.
        CreateWepTypeManager.inst.ChangeTypeSelect(new InventoryListResponsePacket.Bag(), false);

        return;
    }

    /// <summary>
    /// Invoked by a bar through SELECT_METHOD_NAME; every bar recolours itself against the number,
    /// and the matching bar is shown on the right.
    /// </summary>
    private void ClickBar(int in_no)
    {
        foreach (var bar in m_MatBarList)
        {
            bar.BackColorCheck(in_no);
            if(bar.MyNo == in_no)
            {
                SetRightInfo(bar);
            }
        }
    }


    private void CreateBar()
    {
        // Old bars are destroyed first so repeated Init calls do not pile up bars.
        m_ScrollBarPanel.AllBarDestroy();
        m_MatBarList.Clear();

        // 元装備
        ItemElement element_1 = GlobalResources.instance.itemData.find(m_SelectOrgItem.itemNo);
        // Index 1 is the original weapon and index 2 the change material.
        CreateMaterialBar(element_1, 1, m_SelectOrgItem);

        // 変化装備
        ItemElement element_2 = GlobalResources.instance.itemData.find(GlobalResources.instance.wepTypeData.changeItemNo);

        // 生成素材は外部データから持ってきたものに置き換え
        InventoryListResponsePacket.Bag tempBag = new InventoryListResponsePacket.Bag();
        tempBag.itemNo = GlobalResources.instance.wepTypeData.changeItemNo;
        tempBag.itemCount = GlobalResources.instance.wepTypeData.changecost;
        CreateMaterialBar(element_2, 2, tempBag);

        m_ScrollBarPanel.ScrollReset(repositionOnly: false);

        foreach (var bar in m_MatBarList)
        {
            // Every bar is checked against the first bar's number, so the first bar starts
            // highlighted.
            bar.BackColorCheck(m_MatBarList[0].MyNo);
        }

        // Needs at least one bar in the list; a bar is only added when CreateUi returned an
        // object.
        SetRightInfo(m_MatBarList[0]);
        SetLeftInfo();
    }

    private void SetLeftInfo()
    {
        var element_1 = GlobalResources.instance.itemData.find(m_SelectOrgItem.itemNo);
        
        // バーにSet(ラベル)
        int addPrice = Mathf.FloorToInt(element_1.cost / COST_DIVISION_INDEX);
        m_CostValLabel.text = CommonUtil.GetTextOfMoneyAmount(addPrice);

        int money = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<PlayerController>().playerStatus.money;
        // Money below the cost is shown in red using NGUI colour codes, and the unit "G" switches
        // back to white after itself.
        if (money < addPrice)
        {
            m_playerMoneyLabel.text = "[FF0000]" + CommonUtil.GetTextOfMoneyAmount(money);
            m_playerMoneyUnitLabel.text = "[FF0000]G[FFFFFF]";
        }
        else
        {
            m_playerMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount(money);
            m_playerMoneyUnitLabel.text = "G";
        }

        // Unique info comes from the type entry, while the cost, icon and slot bag come from the
        // original item.
        ItemInfoWeaponResponsePacket wep = CreateWindowManager.m_inst.GetWeaponUniqueInfo(m_SelectTypeItem.itemUniqueNo);
        
        CommonUtil.GetWeaponUniqueInfo(m_SelectTypeItem, wep, (CommonUtilBase.WeaponUniqueInfos arg1) =>
        {
            m_LeftDispBar.NameLabel.text = arg1.name;
            m_LeftDispBar.ElementIconPath = arg1.ElementIconPath;

            // The parameter text is computed inside the name callback, from the same type entry
            // and weapon info.
            CommonUtil.WepTypeParamCalc(m_SelectTypeItem, wep, (string arg2) =>
            {
                m_LeftDispBar.ParamLabel.text = arg2;
            });
            
            // Dereferences wep, so the manager must hold unique info for the type entry's unique
            // number.
            m_LeftDispBar.CommonParts.SetInfoEx(m_SelectOrgItem, wep.slot_cap, wep.slot_cnt, wep.slot_item_no);           

            m_LeftDispBar.SetItemIcon(element_1);
        }, true);
    }

    private void SetRightInfo(CreateMaterialBar bar)
    {
        ItemElement e = GlobalResources.instance.itemData.find(bar.BagItem.itemNo);
        m_RightDispBar.SetItemIcon(e);

        // 武器要素の確認
        StartCoroutine(ItemDescription.SetDescription(bar.BagItem, 0, (ItemDescription.ItemDescInfo arg1) =>
        {
            m_RightDispBar.NameLabel.text = arg1.name;
            m_RightDispBar.ParamLabel.text = arg1.param;
            m_RightDispBar.ItemCountLabel.text = string.Empty;
            m_RightDispBar.ElementIconPath = arg1.attIconName;
            m_RightDispBar.CommonParts.SetDescription(arg1);
            m_ItemDescPanel.DescText = arg1.desc;
        }));
    }

    //マテリアルバー生成
    private void CreateMaterialBar(ItemElement ele, int index, InventoryListResponsePacket.Bag item)
    {
        CommonUtilBase.WeaponUniqueInfos weaponInfo = new CommonUtilBase.WeaponUniqueInfos();

        ItemInfoWeaponResponsePacket bag_item_info = null;
        // Unique weapon info is fetched only for weapons; for other items weaponInfo keeps its
        // default and bag_item_info stays null.
        if (ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
        {
            bag_item_info = CreateWindowManager.m_inst.GetWeaponUniqueInfo(item.itemUniqueNo);
            CommonUtil.GetWeaponUniqueInfo(item, bag_item_info, (CommonUtilBase.WeaponUniqueInfos arg1) =>
                {
                    weaponInfo = arg1;
                }, true);
        }

        //バーを生成して選択時のコールバック登録
        GameObject InfoBar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateMaterialBar", true);
        if (InfoBar != null)
        {
            //ドラッグ移動用コンポーネント付加
            UIDragPanelContents dragComp = InfoBar.AddComponent<UIDragPanelContents>();
            dragComp.draggablePanel = m_ParentPanel;

            CreateMaterialBar cmb = InfoBar.GetComponent<CreateMaterialBar>();
            // The unlimit flag is weaponInfo.unlimitLvCharaName compared with an empty string,
            // using whatever the callback had stored by this line.
            cmb.SetInfo(gameObject, SELECT_METHOD_NAME, ele, index, CreateWindowManager.m_inst.GetPossessionNum(ele.itemNo), WINDOW_HALF_SIZE, weaponInfo.unlimitLvCharaName != string.Empty, item);

            if (ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
            {
                // Only weapon bars receive the bag plus unique info pair.
                CreateMaterialSelectWindow.WeaponItemInfo weaponItemInfo = new CreateMaterialSelectWindow.WeaponItemInfo();
                weaponItemInfo.bag = item;
                weaponItemInfo.effect = bag_item_info;
                cmb.SetWeaponInfo(weaponItemInfo, ele, item);
            }

            m_MatBarList.Add(cmb);
            m_ScrollBarPanel.AddBar(InfoBar);

            // 表示を更新し参照情報を初期化
            InfoBar.SetActive(false);
            InfoBar.SetActive(true);
        }
    }

    /// <summary>
    /// フォーカス用の登録
    /// </summary>
    private void SetFocus()
    {
        // Holds the component so Init can replace its parts later with SetParts.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor, gameObject);
        // Cancel on the cursor moves focus to the Cancel button instead of cancelling.
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(m_CancelLabel.transform.parent.gameObject);
        };
    }
    private List<GameObject> GetFocusObjList()
    {
        // Cursor order: bars, description panel parts, then OK and Cancel.
        List<GameObject> objList = new List<GameObject>();
        foreach (CreateMaterialBar bar in m_MatBarList)
        {
            objList.Add(bar.gameObject);
        }
        objList.AddRange(m_ItemDescPanel.GetFocusObjList());
        objList.Add(m_OKLabel.transform.parent.gameObject);
        objList.Add(m_CancelLabel.transform.parent.gameObject);
        return objList;
    }
}
