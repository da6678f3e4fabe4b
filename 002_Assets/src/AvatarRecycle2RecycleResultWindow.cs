/*
 * Result window shown after a recycle. It displays the resulting item's icon and name and passes
 * the item number to an embedded status window. Awake clears the name and sets the title. Start
 * then fills in the status button text. SetItem fills the item details, and the focus list is
 * taken from the status window.
 */
using UnityEngine;

public class AvatarRecycle2RecycleResultWindow : UiPanelControl
{
    //--------------------------------------------------------
    // @brief
    // member
    //--------------------------------------------------------
    [SerializeField]
    private UILabel m_title_label = null;
    [SerializeField]
    private ItemBarBase m_item_bar = null;
    [SerializeField]
    private CopperCoinGashaStatusWindow m_status_window = null;

    //--------------------------------------------------------
    // @brief
    // function
    //--------------------------------------------------------
    protected override void Awake()
    {
        // UiPanelControl's own Awake runs first, before the labels are set.
        base.Awake();

        // The name stays blank until SetItem provides an item.
        m_item_bar.NameLabel.text = string.Empty;
        m_title_label.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_RESULT_WINDOW);
    }

    // Use this for initialization
    void Start()
    {
        // 文字列テーブルを使うならここで設定
        m_status_window.status_button_label_text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_RESULT_STATUS_BUTTON);
    }

    /// <summary>
    /// When the item is not found, the name is cleared and the generic "skill" icon is used. The
    /// status window is initialized with item_no either way.
    /// </summary>
    public void SetItem(int item_no)
    {
        ItemElement element = GlobalResources.instance.itemData.find(item_no);

        if (element != null)
        {
            m_item_bar.SetItemIcon(element);
            m_item_bar.NameLabel.text = element.jpName;
        }
        else
        {
            m_item_bar.NameLabel.text = string.Empty;
            m_item_bar.IconSprite.spriteName = "skill";
        }

        m_status_window.Initialize(item_no);
    }

    /// <summary>
    /// Focus targets come entirely from the status window. This window adds none of its own.
    /// </summary>
    public GameObject[] GetForcusObjectList()
    {
        return m_status_window.GetFocusObjects();
    }
}
