/*
 * A list-box row for the avatar recycle screens that shows one item's name and icon and tracks
 * whether the row is selected. Setting IsSelected recolours the row at once. Update then compares
 * the flag with last frame's value and fires the metadata's active or inactive callback once for
 * each change. The item is looked up by number in the global item data each time metadata is
 * assigned and each time ItemElement is read.
 */
using UnityEngine;

public class AvatarRecycle2AvatarBar : BarBase
{
    /// <summary>
    /// Per-row data passed in through MetaData: the item, the row's GameObject (filled in by the
    /// MetaData setter), and the callbacks Update runs when selection turns on or off.
    /// </summary>
    public class BarMetaData
    {
        public AvatarRecycle2Manager.MaterialItemInfo item_info;
        public GameObject bar;
        public GenericCallBack<BarMetaData> event_receiver_active;
        public GenericCallBack<BarMetaData> event_receiver_inactive;
        public BarMetaData()
        {
            // Item number 0 makes IsEmpty report true for a row built with this default data.
            item_info = new AvatarRecycle2Manager.MaterialItemInfo(0, 0, 0, AvatarRecycle2Manager.ListBoxFilter.eALL_ONLY);
            bar = null;
            event_receiver_active = null;
            event_receiver_inactive = null;
        }
        public BarMetaData(BarMetaData other_data)
        {
            item_info = other_data.item_info;
            bar = other_data.bar;
            event_receiver_active = other_data.event_receiver_active;
        }
        public BarMetaData(AvatarRecycle2Manager.MaterialItemInfo item_info, GenericCallBack<BarMetaData> event_receiver_active)
        {
            this.item_info = item_info;
            bar = null;
            this.event_receiver_active = event_receiver_active;
        }
        public BarMetaData(AvatarRecycle2Manager.MaterialItemInfo item_info, GenericCallBack<BarMetaData> event_receiver_active, GenericCallBack<BarMetaData> event_receiver_inactive)
        {
            this.item_info = item_info;
            bar = null;
            this.event_receiver_active = event_receiver_active;
            this.event_receiver_inactive = event_receiver_inactive;
        }
    }

    private BarMetaData m_meta_data;
    [SerializeField] private ItemBarBase m_item_bar;
    private bool m_is_selected = false;
    private bool m_old_selected = false;

    #region MonoBehaviour
    void Awake()
    {
        m_item_bar.NameLabel.text = string.Empty;
    }

    public void Update()
    {
        // Edge detection: a false-to-true change fires the active callback on the next Update, and
        // a true-to-false change fires the inactive one. A flag that stays the same fires nothing.
        if (m_is_selected != m_old_selected && m_meta_data != null)
        {
            if (m_is_selected)
            {
                if (m_meta_data.event_receiver_active != null)
                {
                    m_meta_data.event_receiver_active.CallBackFunction(m_meta_data);
                }
            }
            else
            {
                if (m_meta_data.event_receiver_inactive != null)
                {
                    m_meta_data.event_receiver_inactive.CallBackFunction(m_meta_data);
                }
            }
        }
        // This runs even when metadata is null, so a selection change made before metadata arrives
        // is absorbed without any callback.
        m_old_selected = m_is_selected;
    }
    #endregion

    #region Property
    public override object MetaData
    {
        get
        {
            return m_meta_data;
        }

        set
        {
            // A value that is not a BarMetaData throws InvalidCastException here, and null skips
            // the lookup and the display update.
            m_meta_data = (BarMetaData)value;
            if (m_meta_data != null)
            {
                m_meta_data.bar = gameObject;
                ItemElement item_data = GlobalResources.instance.itemData.find(m_meta_data.item_info.item_no);
                // If the item number is not found in the item data, the row shows a blank name and
                // the non-avatar icon.
                if (item_data != null)
                {
                    m_item_bar.NameLabel.text = item_data.jpName;
                    m_item_bar.SetItemIcon(item_data);
                }
                else
                {
                    m_item_bar.NameLabel.text = string.Empty;
                    m_item_bar.SetNonAvatarIcon();
                }
            }
        }
    }

    public ItemElement ItemElement
    {
        get
        {
            if (m_meta_data == null) { return null; }
            return GlobalResources.instance.itemData.find(m_meta_data.item_info.item_no);
        }
    }

    public override bool IsSelected
    {
        get
        {
            return m_is_selected;
        }

        set
        {
            m_is_selected = value;
            // Only the colour changes here; the callbacks wait for Update.
            if (value)
            {
                m_item_bar.ChangeSelectColor();
            }
            else
            {
                m_item_bar.ChangeNormalColor();
            }
        }
    }
    #endregion

    #region Method
    public bool IsEmpty()
    {
        if (m_meta_data == null) { return true; }
        // Item number 0 marks an empty slot, the same value the default metadata uses.
        if (m_meta_data.item_info.item_no == 0) { return true; }
        return false;
    }
    #endregion
}
