/*
 * Lists revival item stacks as selectable bars and shows the selected item's name, icon and
 * description in a detail pane. The choice is returned through a callback. Create builds the
 * window and stores the items and the initial selection. Awake loads the bar prefab and sets up
 * focus on the two buttons. Start then creates one bar per item, applies the initial selection and
 * adds the bars to focus control. Each bar receives this object and SelectExec's name so it can
 * call back into it. Enter returns the current selection, while Close and Back return null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 蘇生アイテム選択肢画面
/// </summary>
public class RevivalItemSelectBagWindow : UiPanelControl
{
    /// <summary>
    /// Revival mode ties the window's lifetime to the RevivalItemUseDialog passed to Create; Normal
    /// mode has no such link.
    /// </summary>
    public enum Mode
    {
        Normal,
        Revival,
    }

    [SerializeField]
    UILabel BagTitleLabel;

    [SerializeField]
    UILabel CloseButtonLabel;

    [SerializeField]
    UIGrid m_Grid;

    [SerializeField]
    UIDraggablePanel m_ParentDraggablePanel;

    [SerializeField]
    UILabel DetailTitleLabel;

    [SerializeField]
    UILabel EnterButtonLabel;

    [SerializeField]
    UILabel ItemDetailLabel;

    [SerializeField]
    UILabel ItemNameLabel;

    [SerializeField]
    UISprite ItemTexture;

    [SerializeField]
    UIPanel DetailParentPanel;

    [SerializeField]
    GameObject DetailWindowObj;

    [SerializeField]
    UISprite FrameTexture;

    private List<RevivalItemBar> barList;

    GameObject barPrefab;

    InventoryListResponsePacket.Bag[] revivalItems;

    InventoryListResponsePacket.Bag? selectItem;

    /// <summary>
    /// Method name handed to each bar. Renaming SelectExec without changing this string breaks
    /// selection from the bars.
    /// </summary>
    readonly string SELECT_METHOD_NAME = "SelectExec";

    RevivalItemUseDialog dialog;

    System.Action<InventoryListResponsePacket.Bag?> result;

    /// <summary>
    /// Reset values for the detail panel, restored on each selection so that a previous item's
    /// scroll position does not carry over.
    /// </summary>
    readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-12.5f, -55.0f, 0.0f);

    readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 450.0f, 320.0f);

    private UIFocusableComponent m_FocusCom;

    private Mode numMode = Mode.Normal;

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="res">返り値</param>
    /// <returns>生成元</returns>
    public static RevivalItemSelectBagWindow Create(System.Action<InventoryListResponsePacket.Bag?> res, InventoryListResponsePacket.Bag[] in_revivalItems, InventoryListResponsePacket.Bag? in_selectItem, RevivalItemUseDialog in_dialog, Mode mode)
    {
        RevivalItemSelectBagWindow retValue = CommonApiBase.CreateUi(GameConstants.STATIC_UI_ROOT_PATH + "/GameSystemPanel/AnchorCenter", "ui/ReturnHomePointDialog/RevivalItemSelectBagWindow").GetComponent<RevivalItemSelectBagWindow>();

        // Init runs before dialog and mode are assigned. Init does not read either of them, and
        // Start and Update run only later.
        retValue.Init(res, in_revivalItems, in_selectItem);
        retValue.dialog = in_dialog;
        retValue.numMode = mode;

        return retValue;
    }

    /// <summary>
    /// 画面構築
    /// </summary>
    /// <param name="res">返り値</param>
    /// <param name="in_revivalItems">蘇生アイテム一覧</param>
    /// <param name="in_selectItem">選択中のアイテム</param>
    void Init(System.Action<InventoryListResponsePacket.Bag?> res, InventoryListResponsePacket.Bag[] in_revivalItems, InventoryListResponsePacket.Bag? in_selectItem)
    {
        result = res;

        revivalItems = in_revivalItems;

        selectItem = in_selectItem;

        BagTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.REVIVALITEM_WINDOW_TITLE);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
        DetailTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DETAIL);
        EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.USE);
    }

    protected override void Awake()
    {
        base.Awake();
        // If the prefab fails to load, Start creates no bars, and the detail pane is never filled.
        barPrefab = (Resources.Load("ui/ReturnHomePointDialog/RevivalItemBar") as GameObject);
        barList = new List<RevivalItemBar>();
        // barList is still empty here, so focus covers only Close and Enter until Start adds the
        // bars.
        SetFocus();
    }

    private void Start()
    {
        if (barPrefab != null)
        {
            foreach (InventoryListResponsePacket.Bag bag in revivalItems)
            {
                GameObject bar = CommonApiBase.CreatePreUI(barPrefab, m_Grid.transform);
                if (bar != null)
                {
                    UIDragPanelContents tmpS = bar.AddComponent<UIDragPanelContents>();
                    tmpS.draggablePanel = m_ParentDraggablePanel;

                    RevivalItemBar tmp = bar.GetComponent<RevivalItemBar>();
                    tmp.SetInfo(gameObject, SELECT_METHOD_NAME, bag);

                    barList.Add(tmp);

                    // With no initial selection, the first bag is selected, and SelectExec stores
                    // it. Later bags then fall to the unique-number comparison and stay
                    // unselected. For example, with three bags and none given, the first stays
                    // highlighted. With a selection given, only the bar with the same unique
                    // number is selected. If none matches, the detail pane stays empty.
                    if (!selectItem.HasValue)
                    {
                        SelectExec(bag);
                    }
                    else if (selectItem.HasValue)
                    {
                        if (selectItem.Value.itemUniqueNo == bag.itemUniqueNo)
                        {
                            SelectExec(bag);
                        }
                    }
                }
            }
            // The grid is laid out once, after all bars exist.
            m_Grid.Reposition();
        }

        // バーの生成が終わった後に使用してフォーカス制御
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    private void Update()
    {
        if (numMode == Mode.Revival)
        {
            // A destroyed Unity object compares equal to null, so this closes the window once the
            // owning dialog is gone, without calling result.
            if (dialog == null)
            {
                Destroy(gameObject);
            }
        }
    }
    /// <summary>
    /// アイテム選択
    /// </summary>
    /// <param name="inBag">選択アイテム</param>
    void SelectExec(InventoryListResponsePacket.Bag inBag)
    {
        selectItem = inBag;

        foreach (RevivalItemBar bar in barList)
        {
            // Each bar compares the selected unique number with its own to set its highlight.
            bar.BackColorCheck(inBag.itemUniqueNo);
        }

        SetDetailInfo();
    }

    /// <summary>
    /// ディテール情報の生成
    /// </summary>
    void SetDetailInfo()
    {
        // Needs selectItem to have a value; this method is called only from SelectExec, which sets
        // it first.
        ItemElement itemEle = GlobalResources.instance.itemData.find(selectItem.Value.itemNo);

        ItemNameLabel.text = itemEle.jpName;

        AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, itemEle.iconPath);
        FrameTexture.atlas = ItemTexture.atlas;

        string descString = string.Empty;

        string keyEffect = itemEle.jpDescription;

        // A non-empty description is wrapped in newlines. With the newline added below, a one-line
        // description becomes newline, text, newline, newline, then the status text.
        if (keyEffect != string.Empty)
        {
            descString = "\n" + keyEffect + "\n";
        }
        else
        {
            descString = keyEffect;
        }

        // The status text is built from the item table entry alone, with the other four arguments
        // null.
        descString = descString + "\n" +
            ItemBagUIManager.ItemStatusText(itemEle,
                                             null, null, null, null);

        ItemDetailLabel.text = descString;

        // 詳細説明の生成
        // 初期化
        DetailParentPanel.transform.localPosition = DEFAULT_PANEL_POS;
        DetailParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;

        // スクロールしなくてもいい時はスクロールさせない
        if ((ItemDetailLabel.relativeSize.y * ItemDetailLabel.transform.localScale.y)
            <= (DetailWindowObj.transform.localScale.y - 10)) 
        {
            // The window's collider is turned off when the scaled label height fits within the
            // window height minus 10, which disables scrolling. For example, a window scale of 300
            // fits labels up to 290 high.
            DetailWindowObj.GetComponent<Collider>().enabled = false;
        }
        else
        {
            DetailWindowObj.GetComponent<Collider>().enabled = true;
        }
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "EnterButton":
                {
                    // Returns the current selection, which is null if no bar was ever selected.
                    result(selectItem);
                    Destroy(this.gameObject);
                }
                break;
            case "CloseButton":
                {
                    // Close returns null, leaving the caller's current item unchanged.
                    result(null);
                    Destroy(this.gameObject);
                }
                break;
        }
    }

    public override void OnBackKey()
    {
        // Back behaves like Close.
        result(null);
        Destroy(this.gameObject);
    }
    /// <summary>
    /// フォーカス制御の追加に伴う処理
    /// </summary>
    private void SetFocus()
    {
        // The component is kept so that Start can hand it the full list once the bars exist.
        m_FocusCom =UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor,
               gameObject);
    }

    /// <summary>
    /// フォーカス制御対象のリストを返す
    /// </summary>
    /// <returns>フォーカス制御対象のリスト</returns>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        foreach (RevivalItemBar bar in barList)
        {
            list.Add(bar.gameObject);
        }
        // Bars come first, then Close, then Enter, which fixes the cursor order.
        list.Add(CloseButtonLabel.transform.parent.gameObject);
        list.Add(EnterButtonLabel.transform.parent.gameObject);
        return list;
    }
}
