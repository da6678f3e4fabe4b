/*
 * Shows a paged list of item bars so the user can pick one item from a list the caller supplies.
 * Init or InitMsgWnd stores the list, the callback and the labels, and then InitTask runs.
 * InitTask fills two dictionaries with unique info for weapons and for armor that is neither
 * accessory nor jewel, both keyed by itemUniqueNo. It then creates MAX_BAR_COUNT bars once, and
 * UpdateBar refills them for each page. A bar click goes through m_BarClickFunc, which moves the
 * highlight and calls SetDesc. OK and Back both report the selected item to m_ReturnFunc and
 * differ only in the bool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemSelectWindow : UiPanelControl
{
    /// <summary>
    /// Sets both the number of bar objects created and the page size. For example, page index 2
    /// starts at list index 20.
    /// </summary>
    protected const int MAX_BAR_COUNT = 10;

    [SerializeField]
    protected UILabel m_LeftTitleLabel;
    [SerializeField]
    protected UILabel m_RightTitleLabel;
    [SerializeField]
    protected UILabel m_BackButtonLabel;
    [SerializeField]
    protected UILabel m_OKButtonLabel;
    [SerializeField]
    protected BarPageControl m_BarPageCtrl;
    [SerializeField]
    protected ScrollBarPanel m_ScrollBarPanel;
    [SerializeField]
    protected ItemDescPanel m_ItemDescPanel;
    [SerializeField]
    protected DispItemBarBase m_DispItemBarBase;

    //メッセージウィンドウ用
    [SerializeField]
    protected UILabel m_LeftMsgLabel;
    [SerializeField]
    protected UILabel m_RightMsgLabel;

    /// <summary>
    /// GetItemUniInfo is the only code that fills these dictionaries. UpdateBar indexes them
    /// directly for weapons and for armor that is neither accessory nor jewel, so those items must
    /// have entries. SetDesc uses ContainsKey instead.
    /// </summary>
    protected CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WepUniDict; // ユニークアイテム（アイテムユニークNo対応ディクショナリ）
    protected CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniDict; // ユニークアイテム（アイテムユニークNo対応ディクショナリ）

    protected List<InventoryListResponsePacket.Bag> m_DispItemList;
    protected List<ItemBarBase> m_BarList;

    /// <summary>
    /// UpdateBar resets this to the first bar each time it runs. The default click handler recolors
    /// it before replacing it, so it must be set before any bar is clicked.
    /// </summary>
    protected ItemBarBase m_NowSelectBar;

    /// <summary>
    /// ボタンを押したときに返すアクション
    /// 返り値はbool:ok押下でtrue,InventoryListResponsePacket.Bag:選択されてるアイテム
    /// </summary>
    protected Action<bool, InventoryListResponsePacket.Bag> m_ReturnFunc;

    /// <summary>
    /// OnBackKey ignores the back key while this is false. InitTask clears it around building the
    /// bars.
    /// </summary>
    protected bool m_isBackKey;
    protected Action<GameObject> m_BarClickFunc;

    /// <summary>
    /// Lets a caller set the callback directly, for example after the parameterless Create.
    /// </summary>
    public System.Action<bool, InventoryListResponsePacket.Bag> RetAction
    {
        set
        {
            m_ReturnFunc = value;
        }
    }

    /// <summary>
    /// Replaces the default handler set in Awake. A replacement takes over recoloring and the call
    /// to SetDesc.
    /// </summary>
    public System.Action<GameObject> BarClickFunc
    {
        set
        {
            m_BarClickFunc = value;
        }
    }

    private EquipListResponsePacket m_EqListPacket;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Awake creates the collections so that Init can refill them. UpdateFunc refills the bars on
    /// every page change. SetFocus runs here while m_BarList is still empty, and InitTask later
    /// replaces the focus parts.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_DispItemList = new List<InventoryListResponsePacket.Bag>();
        m_BarList = new List<ItemBarBase>();
        m_WepUniDict = new CompactDictionary<long,ItemInfoWeaponResponsePacket>();
        m_ClothUniDict = new CompactDictionary<long,ItemInfoClothingResponsePacket>();
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            UpdateBar();
        };
        m_BarClickFunc = (obj) =>
        {
            m_NowSelectBar.ChangeNormalColor();
            ItemBarBase bar = obj.GetComponent<ItemBarBase>();
            bar.ChangeSelectColor();
            m_NowSelectBar = bar;
            SetDesc();
        };

        SetFocus();

        m_isBackKey = true;
    }

    public static ItemSelectWindow Create(Action<bool, InventoryListResponsePacket.Bag> func, List<InventoryListResponsePacket.Bag> dispItemList, EquipListResponsePacket eqListPacket, string title, string backBtnLabel, string okBtnLabel)
    {
        ItemSelectWindow wnd = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/ItemSelectWindow").GetComponent<ItemSelectWindow>();
        wnd.Init(func, dispItemList, eqListPacket ,title, backBtnLabel, okBtnLabel);
        return wnd;
    }

    /// <summary>
    /// 初期化していない状態のアイテム選択ウィンドウを作成
    /// </summary>
    /// <returns></returns>
    public static ItemSelectWindow Create()
    {
        return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/ItemSelectWindow").GetComponent<ItemSelectWindow>();
    }

    /// <summary>
    /// 初期化していない状態のアイテム選択ウィンドウ(メッセージパネル付き)を作成。
    /// </summary>
    /// <returns></returns>
    public static ItemSelectWindow CreateMsgWnd()
    {
        // Loads a different prefab, which is meant for InitMsgWnd.
        return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/ItemSelectMsgWindow").GetComponent<ItemSelectWindow>();
    }

    /// <summary>
    /// Keeps the caller's list itself rather than a copy, so later changes to that list show up at
    /// the next UpdateBar.
    /// </summary>
    public virtual void Init(Action<bool, InventoryListResponsePacket.Bag> func, List<InventoryListResponsePacket.Bag> dispItemList, EquipListResponsePacket eqListPacket, string title, string backBtnLabel, string okBtnLabel)
    {
        m_ReturnFunc = func;
        m_DispItemList = dispItemList;
        m_LeftTitleLabel.text = title;
        m_BackButtonLabel.text = backBtnLabel;
        m_OKButtonLabel.text = okBtnLabel;
        m_EqListPacket = eqListPacket;
        StartCoroutine(this.InitTask());
    }

    /// <summary>
    /// メッセージ欄つきのアイテムセレクトワインドウ初期化
    /// </summary>
    /// <param name="func"></param>
    /// <param name="dispItemList"></param>
    /// <param name="title"></param>
    /// <param name="backBtnLabel"></param>
    /// <param name="okBtnLabel"></param>
    /// <param name="leftMsg"></param>
    /// <param name="rightMsg"></param>
    public virtual void InitMsgWnd(Action<bool, InventoryListResponsePacket.Bag> func, List<InventoryListResponsePacket.Bag> dispItemList,
        string title, string backBtnLabel, string okBtnLabel,string leftMsg,string rightMsg)
    {
        m_ReturnFunc = func;
        m_DispItemList = dispItemList;
        m_LeftTitleLabel.text = title;
        m_BackButtonLabel.text = backBtnLabel;
        m_OKButtonLabel.text = okBtnLabel;
        if (m_LeftMsgLabel != null)
        {
            m_LeftMsgLabel.text = leftMsg;
        }
        if (m_RightMsgLabel != null)
        {
            m_RightMsgLabel.text = rightMsg;
        }
        StartCoroutine(this.InitTask());
    }

    /// <summary>
    /// The order of steps matters. The page resets to 1, then the dictionaries are filled before
    /// CreateBar, because UpdateBar reads them. Focus parts are set only after the bars exist.
    /// </summary>
    protected virtual IEnumerator InitTask()
    {
        CommonUtilBase.CreateConnectDialog();
        m_isBackKey = false;

        m_BarPageCtrl.NowPage = 1;
        m_BarPageCtrl.MaxPage = 1;
        GetItemUniInfo();
        CreateBar();

        m_isBackKey = true;
        CommonUtilBase.DeleteConnectDialog();

        m_FocusCom.SetParts(GetFocusObjList(), true);

        yield break;
    }

    /// <summary>
    /// Each item gets an entry in at most one dictionary. Weapons go to m_WepUniDict, armor that is
    /// neither accessory nor jewel goes to m_ClothUniDict, and all other items get no entry.
    /// </summary>
    protected virtual void GetItemUniInfo()
    {
        m_WepUniDict.Clear();
        m_ClothUniDict.Clear();
        foreach (var itemBag in m_DispItemList)
        {
            //ユニークアイテム取得開始
            ItemElement itemEle = GlobalResources.instance.itemData.find(itemBag.itemNo);
            if (itemEle.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
            {
                m_WepUniDict.Add(itemBag.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(itemBag));
                continue;
            }

            if (itemEle.itemKind == (int)ItemElementBase.NewItemKind.ARMOR && itemEle.itemsubKind != (int)ItemElementBase.NewItemSubKind.ACCESSORY && itemEle.itemsubKind != (int)ItemElementBase.NewItemSubKind.JEWEL)
            {
                m_ClothUniDict.Add(itemBag.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(itemBag));
                continue;
            }
        }
    }

    /// <summary>
    /// Destroys the old bars and creates MAX_BAR_COUNT new ones. The list callback stores them in
    /// m_BarList, and the maximum page is then computed from the item count.
    /// </summary>
    protected virtual void CreateBar()
    {
        m_ScrollBarPanel.AllBarDestroy();
        m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>((bar, idx) =>
        {
        }, list =>
        {
            m_BarList = list;
        }, MAX_BAR_COUNT, ItemBarBase.ResPath, this);

        m_BarPageCtrl.CalcMaxPage(m_DispItemList.Count, MAX_BAR_COUNT);
        UpdateBar();
    }

    /// <summary>
    /// Bar i on page index p shows item p*10+i. With 13 items, page index 1 fills bars 0 to 2 with
    /// items 10 to 12 and hides bars 3 to 9. Each branch advances the index exactly once: the
    /// weapon and armor branches use continue, so they skip the increment at the bottom.
    /// </summary>
    protected virtual void UpdateBar()
    {
        int dispListidx = 0;
        dispListidx = m_BarPageCtrl.NowPageAsIdx * MAX_BAR_COUNT;

        foreach (var bar in m_BarList)
        {
            if (dispListidx < m_DispItemList.Count)
            {
                ItemElement ele = GlobalResources.instance.itemData.find(m_DispItemList[dispListidx].itemNo);
                bar.gameObject.SetActive(true);
                //全部ノーマルカラーにしてから
                bar.ChangeNormalColor();
                bar.SetItem(m_DispItemList[dispListidx]);

                if(m_EqListPacket != null)
                {
                    // An item is marked as equipped when its unique number appears in either
                    // inEquipItemList or avatarItemList.
                    var findIdx = System.Array.FindIndex(m_EqListPacket.inEquipItemList, uniqueNo => uniqueNo == m_DispItemList[dispListidx].itemUniqueNo);
                    if(findIdx < 0)
                    {
                        findIdx = System.Array.FindIndex(m_EqListPacket.avatarItemList, uniqueNo => uniqueNo == m_DispItemList[dispListidx].itemUniqueNo);
                    }
                    
                    bar.Emark.enabled = findIdx>= 0;
                }

                if (ele.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
                {
                    bar.SetWeaponUniqueInfo(m_DispItemList[dispListidx], m_WepUniDict[m_DispItemList[dispListidx].itemUniqueNo]);
                    dispListidx++;
                    continue;
                }

                if (ele.itemKind == (int)ItemElementBase.NewItemKind.ARMOR && ele.itemsubKind != (int)ItemElementBase.NewItemSubKind.ACCESSORY && ele.itemsubKind != (int)ItemElementBase.NewItemSubKind.JEWEL)
                {
                    bar.SetClothUniqueInfo(m_DispItemList[dispListidx], m_ClothUniDict[m_DispItemList[dispListidx].itemUniqueNo]);
                    dispListidx++;
                    continue;
                }

            }
            else
            {
                bar.gameObject.SetActive(false);
            }
            dispListidx++;
        }

        //選択解除
        m_ScrollBarPanel.ScrollReset(false);
        m_BarList[0].ChangeSelectColor();
        m_NowSelectBar = m_BarList[0];
        SetDesc();
    }

    public override void OnChildClick(GameObject component)
    {

        // Every bar object shares the name ItemBarBase, so the clicked object itself is passed on
        // to identify which bar was clicked.
        switch (component.name)
        {
            case "OKButton":
                ClickOK();
                break;
            case "BackButton":
                ClickBack();
                break;
            case "ItemBarBase":
                ClickBar(component);
                break;
        }
    }

    public override void OnBackKey()
    {
        if (m_isBackKey)
        {
            ClickBack();
        }
    }

    /// <summary>
    /// OK and Back both pass the selected bar's item, and only the bool tells the caller which
    /// button was pressed.
    /// </summary>
    protected virtual void ClickOK()
    {
        m_ReturnFunc(true, m_NowSelectBar.ItemInfo);
    }

    protected virtual void ClickBack()
    {
        m_ReturnFunc(false, m_NowSelectBar.ItemInfo);
    }

    protected virtual void ClickBar(GameObject component)
    {
        m_BarClickFunc(component);
    }

    /// <summary>
    /// The info bar and unique info update at once. The right title and the description change only
    /// when the SetDescription coroutine calls back.
    /// </summary>
    protected virtual void SetDesc()
    {
        m_DispItemBarBase.SetItemInfo(m_NowSelectBar.ItemInfo);
        if (m_WepUniDict.ContainsKey(m_NowSelectBar.ItemInfo.itemUniqueNo))
        {
            m_DispItemBarBase.SetWeaponUniInfo(m_NowSelectBar.ItemInfo, m_WepUniDict[m_NowSelectBar.ItemInfo.itemUniqueNo]);
        }
        else if (m_ClothUniDict.ContainsKey(m_NowSelectBar.ItemInfo.itemUniqueNo))
        {
            m_DispItemBarBase.SetClothUniInfo(m_NowSelectBar.ItemInfo, m_ClothUniDict[m_NowSelectBar.ItemInfo.itemUniqueNo]);
        }
        
        ///アイテム名と説明は非同期
        StartCoroutine( ItemDescription.SetDescription( m_NowSelectBar.ItemInfo , 0 , (arg1)=>
        {
            m_RightTitleLabel.text = arg1.name;
            m_ItemDescPanel.DescText = arg1.desc;
        }));
    }

    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    /// <summary>
    /// Builds the focus list in this order: the bars, the page controls, Back, the description
    /// panel's parts, then OK. SetFocus in Awake calls this while m_BarList is still empty.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        foreach (var bar in m_BarList)
        {
            list.Add(bar.gameObject);
        }
        list.AddRange(m_BarPageCtrl.GetFocusObjList());
        list.Add(m_BackButtonLabel.transform.parent.gameObject);
        list.AddRange(m_ItemDescPanel.GetFocusObjList());
        list.Add(m_OKButtonLabel.transform.parent.gameObject);

        return list;
    }
}
