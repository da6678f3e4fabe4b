/*
 * Confirmation window for a recycle. Awake fills the fixed labels from the string table and
 * creates the callback dictionary. Clicks on child objects are dispatched by object name to the
 * registered actions. SetItems shows the created item's name and lists the base and material item
 * names in a description panel. The dictionary exists only after Awake, so AddButtonClickCallBack
 * must be called later, as the owner does from its Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarRecycle2MaterialAvatarConfirmationWindow : UiPanelControl
{
    //--------------------------------------------------------
    // @brief
    // member
    //--------------------------------------------------------
    [SerializeField]
    private UILabel m_title_label = null;
    [SerializeField]
    private UILabel m_product_label = null;
    [SerializeField]
    private UILabel m_item_name_label = null;
    [SerializeField]
    private UILabel m_material_label = null;
    [SerializeField]
    private UILabel m_message_label = null;
    [SerializeField]
    private UILabel m_recycle_button_label = null;
    [SerializeField]
    private UILabel m_back_button_label = null;
    [SerializeField]
    private ItemDescPanel m_desc_panel = null;

    // ボタン群のコールバック
    private CompactDictionary<string, System.Action> m_button_click_call_back;

    //--------------------------------------------------------
    // @brief
    // function
    //--------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        // 文字列テーブルを使うならここで設定
        m_title_label.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_TITLE);
        m_product_label.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_CONFIRMATION_PRODUCT);
        // Stays empty until SetItems supplies the created item's name.
        m_item_name_label.text = string.Empty;
        m_material_label.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_CONFIRMATION_MATERIAL);
        m_message_label.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_CONFIRMATION_MESSAGE);
        m_recycle_button_label.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_CONFIRMATION);
        m_back_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);

        // コールバック管理辞書生成
        m_button_click_call_back = new CompactDictionary<string, System.Action>();
    }

    /// <summary>
    /// Clicks on children with no registered name do nothing.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        // 対応オブジェクトだったらコールバック関数を呼ぶ
        if (m_button_click_call_back.ContainsKey(component.name))
        {
            m_button_click_call_back[component.name]();
        }
    }

    public void AddButtonClickCallBack(string button_name, System.Action call_back)
    {
        // The first registration for a name wins; later calls with the same name are silently
        // ignored.
        if (m_button_click_call_back.ContainsKey(button_name))
        {
            // 既に追加済み
            return;
        }
        m_button_click_call_back.Add(button_name, call_back);
    }

    public void SetItems(AvatarRecycle2Manager.MaterialItemInfo base_item, AvatarRecycle2Manager.MaterialItemInfo[] material_items)
    {
        // base_item.id is the key of the recycle entry, while item_no below is the item-master
        // number; the product shown is the entry's create_item.
        AvatarRecycle2Element element = GlobalResources.instance.avatarRecycle2Data.find(base_item.id, AvatarRecycle2Data.SearchType.eID);
        ItemData item_data = GlobalResources.instance.itemData;
        ItemElement item = item_data.find(element.create_item);
        m_item_name_label.text = item.jpName;

        item = item_data.find(base_item.item_no);
        // The base name comes first, then one line per material in array order: base "A" with
        // materials "B" and "C" gives "A\nB\nC". An empty material array leaves only the base
        // name.
        string m = item.jpName;

        foreach (var info in material_items)
        {
            item = item_data.find(info.item_no);
            m += "\n" + item.jpName;
        }

        m_desc_panel.DescText = m;
        // Resets the scroll so the new list starts at the top instead of keeping the previous
        // position.
        m_desc_panel.ScrollReset();
    }

    public GameObject[] GetForcusObjectList()
    {
        var list = new List<GameObject>();
        list.AddRange(m_desc_panel.GetFocusObjList());
        // The label's parent objects are added as focus targets, not the labels themselves.
        list.Add(m_recycle_button_label.gameObject.transform.parent.gameObject);
        list.Add(m_back_button_label.gameObject.transform.parent.gameObject);

        return list.ToArray();
    }
}
