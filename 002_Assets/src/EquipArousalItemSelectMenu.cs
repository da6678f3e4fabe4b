/*
 * Shows a scrollable list of inventory items to pick as material. Create builds the menu under the
 * 2D UI root and keeps the component in a static field. Awake sets the fixed label texts.
 * CreateBarList rebuilds the list by clearing the old bars and the lookup table, then adding one
 * bar per item. Each bar's GameObject name gets a numeric suffix, and that name is the key for
 * finding its inventory entry again.
 */
using UnityEngine;

/// <summary>
/// 覚醒素材選択メニュー
/// </summary>
public class EquipArousalItemSelectMenu : UiPanelControl
{
    /// <summary>
    /// StringTable
    /// </summary>
    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;
    [SerializeField]
    private UILabel m_OKButtonLabel;
    [SerializeField]
    private UILabel m_BackButtonLabel;
    [SerializeField]
    private UILabel m_InfoLabel;

    /// <summary>
    /// 武具詳細
    /// </summary>
    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;

    /// <summary>
    /// 装備一覧ScrollPanel
    /// </summary>
    [SerializeField]
    private ScrollBarPanel m_ScrollBarPanel;

    /// <summary>
    /// 選択中の装備
    /// </summary>
    [SerializeField]
    private ItemBarBase m_SelectItemBar;

    /// <summary>
    /// 武具フィルタ
    /// </summary>
    public System.Action<InventoryListResponsePacket.Bag> m_ItemFilter = null;
    /// <summary>
    /// 終了時の結果リスナー
    /// </summary>
    public System.Action<InventoryListResponsePacket.Bag?> m_Result = null;
    /// <summary>
    /// 装備一覧の武具IDとゲームオブジェクト名紐づけ表
    /// </summary>
    private CompactDictionary<string, InventoryListResponsePacket.Bag> m_ItemBarTable = new CompactDictionary<string, InventoryListResponsePacket.Bag>();
    /// <summary>
    /// シングルトン
    /// </summary>
    private static EquipArousalItemSelectMenu m_Instance;

    /// <summary>
    /// Each call overwrites the static instance, so only the most recently created menu is kept
    /// there.
    /// </summary>
    public static EquipArousalItemSelectMenu Create()
    {
        GameObject CreateObj = CommonApi.CreateUi("UI Root (2D)", "ui/EquipArousalMenu/EquipArousalItemSelectMenu");
        m_Instance = CreateObj.GetComponent<EquipArousalItemSelectMenu>();
        return m_Instance;
    }

    protected override void Awake()
    {
        base.Awake();
        //文字列取得
        m_LeftTitleLabel.text = "バッグ/倉庫";
        m_RightTitleLabel.text = "武具名";
        m_BackButtonLabel.text = "戻る";
        m_OKButtonLabel.text = "素材決定";
        m_InfoLabel.text = "説明文";
    }

    /// <summary>
    /// インベントリリストのバー生成
    /// </summary>
    /// <param name="items">インベントリ</param>
    public void CreateBarList(InventoryListResponsePacket.Bag[] items)
    {
        // 一旦バーを削除
        m_ScrollBarPanel.AllBarDestroy();
        //装備一覧ページ及び、武具ID紐づけ辞書削除
        m_ItemBarTable.Clear();

        // An empty array leaves the list empty but still resets the scroll; a null array throws
        // here.
        foreach (var item in items)
        {
            CreateBar(item);
        }
        // The scroll is reset only after every bar has been added, so the reset covers the full
        // list.
        m_ScrollBarPanel.ScrollReset(false);
    }

    /// <summary>
    /// アイテムバーオブジェクト生成
    /// </summary>
    /// <param name="item">生成するアイテム情報</param>
    /// <returns>生成したオブジェクト</returns>
    private GameObject CreateBar(InventoryListResponsePacket.Bag item)
    {
        // バーオブジェクト生成、装備一覧追加
        GameObject items = CommonApi.CreateUi("UI Root (2D)", "ui/EquipArousalMenu/EquipArousalSelectBar");
        m_ScrollBarPanel.AddBar(items, this);
        // The bar is added to the scroll panel, with this menu passed along, before its item
        // details are filled in.
        ItemBarBase arms = items.GetComponent<ItemBarBase>();
        arms.SetItemInfoByItemNo(item, true);

        //バーオブジェクトに固有の名前を追加
        items.name += "_" + m_ItemBarTable.Count;

        // The suffix is the table count before this Add, so bars get _0, _1, _2 in creation order.
        // Clearing the table together with the bars lets the numbering restart at _0 on each
        // rebuild.
        m_ItemBarTable.Add(items.name, item);

        return items;
    }
}
