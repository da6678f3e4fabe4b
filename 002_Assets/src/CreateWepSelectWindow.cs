/*
 * Lets the player pick an unlocked weapon from the warehouse and bag, shown ten per page. Awake
 * creates the companion type-select window and sets up labels and focus. Init collects the weapons
 * and builds a fixed pool of MAX_BAR bars, and UpdateMatBar maps the current page onto that pool;
 * page changes call UpdateMatBar again. BarClick records the selected bar, OK hands that bar's Bag
 * to CreateWepTypeManager.ChangeTypeSelect with true, and Back destroys the bars and closes the
 * flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreateWepSelectWindow : UiPanelControl
{
    CreateWepTypeSelectWindow m_TypeSel;

    /// <summary>
    /// Name of BarClick, passed with this GameObject to each bar in SetInfo.
    /// </summary>
    private const string SELECT_METHOD_NAME = "BarClick";
    private const float WINDOW_HALF_SIZE = 200.0f;
    /// <summary>
    /// Bars per page, and also the size of the bar pool built by CreateBar.
    /// </summary>
    private const int MAX_BAR = 10;

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_OKLabel;
    [SerializeField]
    private UILabel m_BackLabel;
    [SerializeField]
    private ScrollBarPanel m_ScrollBarPanel;
    [SerializeField]
    private UIDraggablePanel m_ParentPanel;
    [SerializeField]
    private BarPageControl m_barPageControl;

    private List<CreateMaterialBar> m_MatBarList;

    /// <summary>
    /// Page-relative index of the selected bar; UpdateMatBar resets it to 0.
    /// </summary>
    private int m_NowBar;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// 大まかな生成素材情報リスト
    /// ウィンドウ上の情報とは一致しない
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_weaponList;


    protected override void Awake()
    {
        base.Awake();
        // multipleOk lets this second window be created while the current one exists.
        m_TypeSel = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateWepTypeSelectWindow", multipleOk: true).GetComponent<CreateWepTypeSelectWindow>();

        m_MatBarList = new List<CreateMaterialBar>();

        m_weaponList = new List<InventoryListResponsePacket.Bag>();

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_SELECT_MAT_TITLE);
        m_OKLabel.text = StringTable.GetStringTable(StringTable.TableData.TEXT_FREE_EXE_OK);
        m_BackLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_BTN_RETURN);

        SetFocus();
    }
    
    public void Init()
    {
        CreateWeaponList();
        CreateBar();

        // The page is reset before the page count is computed, so a re-Init starts on the first
        // page.
        m_barPageControl.NowPage = 1;
        m_barPageControl.CalcMaxPage(m_weaponList.Count, MAX_BAR);
        UpdateMatBar();

        // Assigned after the first refresh; the index argument is ignored and UpdateMatBar reads
        // the page from the control.
        m_barPageControl.UpdateFunc = (int idx) =>
        {
            UpdateMatBar();
        };
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "OKButton":
                ClickOK();
                break;
            case "BackButton":
                ClickBackButton();
                break;
        }
    }

    /// <summary>
    /// 「戻る」キーが押された時の処理
    /// ボタンが押されたときとの処理の違いは特にない
    /// </summary>
    public override void OnBackKey()
    {
        ClickBackButton();
    }

    private void ClickBackButton()
    {
        // The pooled bars are destroyed so the next Init rebuilds them.
        m_ScrollBarPanel.AllBarDestroy();
        m_MatBarList.Clear();

        GameSystem.inst.StartCoroutine(CreateWepTypeManager.inst.Close());
    }

    private void ClickOK()
    {
        InventoryListResponsePacket.Bag val = new InventoryListResponsePacket.Bag();

        // Finds the bar whose MyNo equals m_NowBar; if none matches, the empty Bag created above
        // is passed.
        foreach (var v in m_MatBarList)
        {
            if (v.MyNo == m_NowBar)
            {
                val = v.BagItem;
                break;
            }
        }
        CreateWepTypeManager.inst.ChangeTypeSelect(val, true);

        return;
    }

    private void BarClick(int in_no)
    {
        // Stored for ClickOK; every bar then recolours itself against the new number.
        m_NowBar = in_no;

        // カラー切換
        foreach (var bar in m_MatBarList)
        {
            bar.BackColorCheck(in_no);
        }
    }

    private void CreateWeaponList()
    {
        // Cleared so a repeated Init does not duplicate entries.
        if (m_weaponList.Count > 0)
        {
            m_weaponList.Clear();
        }

        // Warehouse weapons come first, then bag weapons; locked items and non-weapons are
        // skipped, and this order sets the page contents.
        InventoryListResponsePacket.Bag[] whItems = CreateWindowManager.m_inst.GetWarehouseItems();
        foreach (InventoryListResponsePacket.Bag whItem in whItems)
        {
            ItemElement whItemEle = GlobalResources.instance.itemData.find(whItem.itemNo);
            if (whItem.locked == false && whItemEle.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
            {
                m_weaponList.Add(whItem);
            }
        }
        InventoryListResponsePacket.Bag[] bgItems = CreateWindowManager.m_inst.GetBagItems();
        foreach (InventoryListResponsePacket.Bag bgItem in bgItems)
        {
            ItemElement bgItemEle = GlobalResources.instance.itemData.find(bgItem.itemNo);
            if (bgItem.locked == false && bgItemEle.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
            {
                m_weaponList.Add(bgItem);
            }
        }
    }

    private void CreateBar()
    {
        m_ScrollBarPanel.AllBarDestroy();
        m_MatBarList.Clear();

        // Builds MAX_BAR bars, gives each a drag component tied to the parent panel, then replaces
        // m_MatBarList with the created list.
        m_ScrollBarPanel.CreateAndSetBar<CreateMaterialBar>((bar, idx)=> {
            UIDragPanelContents dragComp = bar.gameObject.AddComponent<UIDragPanelContents>();
            dragComp.draggablePanel = m_ParentPanel;
        }, list=> {
            m_MatBarList = list;
        }, MAX_BAR, "ui/CreateWindow/CreateMaterialBar", this);
    }

    private void UpdateMatBar()
    {
        // With no weapons every pooled bar is hidden and the method returns before the selection
        // and focus are refreshed.
        if (m_weaponList.Count <= 0)
        {
            for (int i=0; i<m_MatBarList.Count; i++)
            {
                m_MatBarList[i].gameObject.SetActive(false);
            }
            return;
        }

        // e.g. with NowPageAsIdx 2 and 23 weapons, callCount starts at 20, bars 0–2 show weapons
        // 20–22 and bars 3–9 are hidden.
        int callCount = m_barPageControl.NowPageAsIdx * MAX_BAR;
        for (int i=0; i< m_MatBarList.Count; i++, callCount++)
        {
            if (callCount >= m_weaponList.Count)
            {
                m_MatBarList[i].gameObject.SetActive(false);
            }
            else
            {
                m_MatBarList[i].gameObject.SetActive(true);

                InventoryListResponsePacket.Bag bag_item = m_weaponList[callCount];
                ItemInfoWeaponResponsePacket bag_item_info = CreateWindowManager.m_inst.GetWeaponUniqueInfo(bag_item.itemUniqueNo);

                CommonUtilBase.WeaponUniqueInfos weaponInfo = new CommonUtilBase.WeaponUniqueInfos();
                CommonUtil.GetWeaponUniqueInfo(bag_item, bag_item_info, (CommonUtilBase.WeaponUniqueInfos arg1) =>
                {
                    weaponInfo = arg1;
                }, true);
                ItemElement weaponItemElement = GlobalResources.instance.itemData.find(bag_item.itemNo);

                //バーに情報と選択時のコールバックを登録
                    CreateMaterialBar cmb = m_MatBarList[i];
                    // The bar receives the page position i, not callCount, so BarClick and
                    // m_NowBar are page-relative; the count shown is the bag's itemCount.
                    cmb.SetInfo(gameObject, SELECT_METHOD_NAME, weaponItemElement, i, bag_item.itemCount, WINDOW_HALF_SIZE, weaponInfo.unlimitLvCharaName != string.Empty, bag_item);

                    CreateMaterialSelectWindow.WeaponItemInfo weaponItemInfo = new CreateMaterialSelectWindow.WeaponItemInfo();
                    weaponItemInfo.bag = bag_item;
                    weaponItemInfo.effect = bag_item_info;
                    cmb.SetWeaponInfo(weaponItemInfo, weaponItemElement, bag_item);
            }
        }

        //カラー切換
        foreach (var bar in m_MatBarList)
        {
            // The first bar is highlighted after every refresh, matching the reset of m_NowBar
            // below.
            bar.BackColorCheck(0);
        }

        m_NowBar = 0; // 現在選択中のバー初期化
        m_ScrollBarPanel.ScrollReset(repositionOnly: false);

        // The focus list is rebuilt from every pooled bar, hidden ones included, plus the buttons.
        m_FocusCom.SetParts(GetFocusObjList());
    }

    //マテリアルバー生成
    private void CreateMaterialBar(ItemElement ele, int index, InventoryListResponsePacket.Bag item)
    {
        CommonUtilBase.WeaponUniqueInfos weaponInfo = new CommonUtilBase.WeaponUniqueInfos();
        ItemInfoWeaponResponsePacket bag_item_info = CreateWindowManager.m_inst.GetWeaponUniqueInfo(item.itemUniqueNo);
        CommonUtil.GetWeaponUniqueInfo(item, bag_item_info, (CommonUtilBase.WeaponUniqueInfos arg1) =>
        {
            weaponInfo = arg1;
        }, true);

        //バーを生成して選択時のコールバック登録
        GameObject InfoBar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateMaterialBar", multipleOk: true);
        if (InfoBar != null)
        {
            //ドラッグ移動用コンポーネント付加
            UIDragPanelContents dragComp = InfoBar.AddComponent<UIDragPanelContents>();
            dragComp.draggablePanel = m_ParentPanel;
            
            CreateMaterialBar cmb = InfoBar.GetComponent<CreateMaterialBar>();
            cmb.SetInfo(gameObject, SELECT_METHOD_NAME, ele, index, item.itemCount, WINDOW_HALF_SIZE, weaponInfo.unlimitLvCharaName != string.Empty, item);
            
            CreateMaterialSelectWindow.WeaponItemInfo weaponItemInfo = new CreateMaterialSelectWindow.WeaponItemInfo();
            weaponItemInfo.bag = item;
            weaponItemInfo.effect = bag_item_info;
            cmb.SetWeaponInfo(weaponItemInfo, ele, item);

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
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        // Submit on a bar, named "CreateMaterialBar", moves the cursor to OK; submit on anything
        // else does nothing extra here.
        m_FocusCom.onSubmitKeyAction = (obj) => {
            if (obj != null)
            {
                switch (obj.name)
                {
                    case "CreateMaterialBar":
                        m_FocusCom.SelectObject(m_OKLabel.transform.parent.gameObject);
                        break;
                    default:
                        break;
                }
            }
        };

        // Cancel on the cursor moves focus to the Back button instead of leaving.
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(m_BackLabel.transform.parent.gameObject);
        };
    }
    private List<GameObject> GetFocusObjList()
    {
        // Cursor order: bars first, then OK and Back.
        List<GameObject> objList = new List<GameObject>();
        foreach (CreateMaterialBar bar in m_MatBarList)
        {
            objList.Add(bar.gameObject);
        }
        objList.Add(m_OKLabel.transform.parent.gameObject);
        objList.Add(m_BackLabel.transform.parent.gameObject);
        return objList;
    }
}
