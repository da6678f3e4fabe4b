/*
 * Lets the player pick one repair item from their inventory. Init keeps only the Bags whose itemNo
 * is in the DUNGEON_POINT_REPAIR_ITEM constant list and merges Bags with the same itemNo by adding
 * up itemCount. It then creates one bar per merged item in the scroll panel and selects the first
 * bar. Clicking a bar moves the selection and refreshes the icon, the name and a description that
 * loads asynchronously. OK passes the selected Bag to the select action and Back calls the back
 * action; both clear the bars first and then destroy the menu immediately, so both actions must be
 * set before either button is pressed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// DP修理アイテム選択
/// </summary>
public class DPRepairItemSelectMenu : UiPanelControl
{
    // アイテム選択用バー管理パネル
    [SerializeField]
    private ScrollBarPanel m_ScrollBarPannel;
    // アイテムの説明表記用ラベル
    [SerializeField]
    private UILabel m_DescLabel;
    // リストのタイトル表記用ラベル
    [SerializeField]
    private UILabel m_LeftTitleLabel;
    // 選択したアイテム名のタイトル表記用ラベル
    [SerializeField]
    private UILabel m_RightTitleLabel;
    // 戻るボタンのラベル
    [SerializeField]
    private UILabel m_BackButtonLabel;
    // 選択するボタンのラベル
    [SerializeField]
    private UILabel m_SelectButtonLabel;
    // 現在の選択したアイテムのラベル
    [SerializeField]
    private UILabel m_ItemNameLabel;
    // 現在選択しているアイテムのアイコン
    [SerializeField]
    private UISprite m_IconSprite;
    // 現在選択しているアイテムの枠
    [SerializeField]
    private UISprite m_IconWaku;
    // アイテム選択用バーのプレハブ
    [SerializeField]
    private GameObject m_BarPrefab;

    /// <summary>
    /// Set true in Awake; OnBackKey acts only while it is true.
    /// </summary>
    private bool m_IsBackKey;
    // アイテム選択用バーの配列
    private List<EvolutionDungeonItemBar> m_ItemBarList;
    // 現在選択しているアイテム
    private EvolutionDungeonItemBar m_NowSelectBar;

    // 選択時の処理
    private System.Action<InventoryListResponsePacket.Bag> m_SelectAction;
    // 戻る処理
    private System.Action m_BackAction;

    /// <summary>
    /// Created in Awake before any bar exists; Init refills its targets once the bars are built.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_IsBackKey = true;
        // Must exist before SetFocus, whose GetFocusObjList walks this list; the list is still
        // empty here, so focus starts on the fixed objects only.
        m_ItemBarList = new List<EvolutionDungeonItemBar>();
        SetText();
        SetFocus();
    }

    /// <summary>
    /// 文字のセット
    /// </summary>
    private void SetText()
    {
        // 選択ボタン
        m_SelectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TXT_LABEL_OK);
        // リストのタイトル
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TXT_LABEL_EVO_ITEM_SELECT);
        // 戻るボタン
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DP_REPAIR_CANCEL);
    }

    /// <summary>
    /// アイテム選択バーの初期化
    /// </summary>
    /// <param name="bagItemList">所持アイテムリスト</param>
    public void Init(List<InventoryListResponsePacket.Bag> bagItemList)
    {
        // Clearing the selection lets CreateBar select the first bar it creates.
        m_NowSelectBar = null; // 前回の状態をキャンセル
        // アイテム選択バーを生成
        CreateBar(bagItemList);
        // Replaces the focus targets with a list that now includes the new bars.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    /// <summary>
    /// 戻る処理のセット
    /// </summary>
    /// <param name="backAction">戻る時の処理</param>
    public void SetBackAction(System.Action backAction)
    {
        this.m_BackAction = backAction;
    }

    /// <summary>
    /// 選択処理のセット
    /// </summary>
    /// <param name="selectAction">選択時の処理</param>
    public void SetSelectAction(System.Action<InventoryListResponsePacket.Bag> selectAction)
    {
        this.m_SelectAction = selectAction;
    }

    /// <summary>
    /// 選択バーの生成
    /// </summary>
    private void CreateBar(List<InventoryListResponsePacket.Bag> bagItemList)
    {
     
        // アイテムリスト作成
        var itemList = new List<int>();
        // The value[0] of each constant entry is parsed as a repair item number; entries whose
        // value[0] is null are skipped.
        List<ConstElement> constList = GlobalResources.instance.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
        if (constList != null)
        {
            for (int i = 0; i < constList.Count; ++i)
            {
                if (constList[i].value[0] != null)
                {
                    itemList.Add(int.Parse(constList[i].value[0]));
                }
            }
        }

        // 同名のものがあったらアイテムの数だけ合計してリストに入れる
        CompactDictionary<int,InventoryListResponsePacket.Bag> saveItems = new CompactDictionary<int, InventoryListResponsePacket.Bag>();
        // Example: Bags {itemNo 5, count 2} and {itemNo 5, count 3}, with 5 in the list, become
        // one entry for itemNo 5 with itemCount 5; Bags whose number is not listed are dropped.
        foreach (var bagItem in bagItemList)
        {
            foreach (var itemNo in itemList)
            {
                if (itemNo == bagItem.itemNo)
                {
                    if (saveItems.ContainsKey(bagItem.itemNo))
                    {
                        // 同名のものがあるなら数を追加
                        var bag = saveItems[bagItem.itemNo];
                        bag.itemCount += bagItem.itemCount;
                        // The updated Bag is written back under the same key.
                        saveItems[bagItem.itemNo] = bag;
                    }
                    else
                    {
                        // The first Bag seen for an itemNo becomes the stored entry that later
                        // counts are added to.
                        saveItems.Add(bagItem.itemNo, bagItem);
                    }
                }
            }
        }
        // 本生成処理
        foreach (var bagItem in saveItems.Values)
        {
            // Every merged entry already matched the list, so this loop creates its bar when it
            // reaches the matching number.
            foreach (var itemNo in itemList)
            {
                if (itemNo == bagItem.itemNo)
                {
                    // Each bar is created from the prefab path, added to the scroll panel with
                    // this menu, tracked in m_ItemBarList and given its merged Bag.
                    var itemBarOfCpt = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/EvolutionDungeonItemBar", true).GetComponent<EvolutionDungeonItemBar>();//インスタンス化
                    m_ScrollBarPannel.AddBar(itemBarOfCpt.gameObject, this);//バーの追加と各セット
                    this.m_ItemBarList.Add(itemBarOfCpt);
                    itemBarOfCpt.Item = bagItem;
                    // 最初のバーを選択状態にする
                    if (m_NowSelectBar == null)
                    {
                        // Only the first bar created is selected here; its icon, names and
                        // description fill the detail area.
                        m_NowSelectBar = itemBarOfCpt;
                        itemBarOfCpt.Select();
                        // アイテム情報取得
                        var itemData = GlobalResources.instance.itemData.find(m_NowSelectBar.Item.itemNo);
                        // スプライトセット
                        AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemData.iconPath);
                        // アイテム名
                        m_RightTitleLabel.text = m_ItemNameLabel.text = itemData.jpName;
                        // アイテム説明
                        StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, (arg1) =>
                        {
                            // The description arrives through the ItemDescription coroutine
                            // callback, so the label is filled after CreateBar has returned.
                            m_DescLabel.text = arg1.desc;
                        }));
                    }
                }
            }
        }
        // Resets the scroll position once all bars have been added.
        m_ScrollBarPannel.ScrollReset(false);
    }

    /// <summary>
    ///  ボタンのクリック
    /// </summary>
    /// <param name="component">クリックされたもの</param>
    public override void OnChildClick(GameObject component)
    {
        // Clicks are routed by the name of the clicked GameObject; other names are ignored.
        switch (component.name)
        {
            // アイテムを選択
            case "EvolutionDungeonItemBar":
                ClickRepairItemBar(component);
                break;
            // 戻るボタン
            case "BackButton":
                ClickBackButton();
                break;
            // 確定ボタン
            case "OKButton":
                ClickOKButton();
                break;
        }
    }

    /// <summary>
    /// Androidバッグキーを押したら戻る処理を呼ぶ
    /// </summary>
    public override void OnBackKey()
    {
        if (m_IsBackKey)
        {
            ClickBackButton();
        }
    }

    /// <summary>
    /// 使用するアイテムの変更
    /// </summary>
    /// <param name="obj">クリックしたゲームオブジェクト</param>
    private void ClickRepairItemBar(GameObject obj)
    {
        // Needs a current selection, which exists once CreateBar has made at least one bar; the
        // old bar is deselected before the new one is selected.
        m_NowSelectBar.NonSelect();
        m_NowSelectBar = obj.GetComponent<EvolutionDungeonItemBar>();
        m_NowSelectBar.Select();
        // アイテム情報取得
        var itemData = GlobalResources.instance.itemData.find(m_NowSelectBar.Item.itemNo);
        // スプライトセット
        AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemData.iconPath);
        // アイテム名
        m_RightTitleLabel.text = m_ItemNameLabel.text = itemData.jpName;
        // アイテム説明
        StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, (arg1) =>
        {
            m_DescLabel.text = arg1.desc;
        }));
    }

    /// <summary>
    /// 戻るボタンがクリックされたとき
    /// </summary>
    private void ClickBackButton()
    {
        // The bars are removed before the caller's back action shows the repair panel again.
        m_ItemBarList.Clear();
        m_ScrollBarPannel.AllBarDestroy();
        m_BackAction();
        // DestroyImmediate removes the menu within this call instead of at the end of the frame.
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// 決定ボタンがクリックされたとき
    /// </summary>
    private void ClickOKButton()
    {
        m_ItemBarList.Clear();
        m_ScrollBarPannel.AllBarDestroy();
        // Hands the Bag of the selected bar to the caller, so a bar must be selected.
        m_SelectAction(m_NowSelectBar.Item);
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// フォーカスの生成とセット
    /// </summary>
    private void SetFocus()
    {
        // Cursor-mode focus; the game object is passed for Android back button handling.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor, // 操作方法
            this.gameObject                            // Androidバッグボタン時に親の参照
            );
        // キャンセルキー時の処理
        m_FocusCom.onCancelKeyAction = () => {
            // もどる
            m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// フォーカスの価値のあるオブジェクトリスト取得
    /// </summary>
    /// <returns>フォーカスの価値のあるオブジェクトリスト</returns>
    private List<GameObject> GetFocusObjList()
    {
        var objList = new List<GameObject>();
        // The bars come first, then the back button, the Deteil/DragObj child and the select
        // button.
        foreach (var bar in m_ItemBarList)
        {
            objList.Add(bar.gameObject);
        }
        objList.Add(m_BackButtonLabel.transform.parent.gameObject);
        objList.Add(transform.Find("Deteil/DragObj").gameObject);
        objList.Add(m_SelectButtonLabel.transform.parent.gameObject);

        return objList;
    }
}
