/*
 * Displays one exchange lineup entry: the item received, with its name and icon, and the cost item
 * with an owned-versus-needed count, tinted by whether the exchange is affordable. Assigning
 * MetaData is what refreshes the display. The nested BarMetaData pairs a lineup table element with
 * an owned count that can change.
 */
namespace ItemExchange
{
    using UnityEngine;

    public class LineupBar : BarBase
    {
        [SerializeField]
        private UISprite m_icon_sprite;
        [SerializeField]
        private UISprite m_icon_frame_sprite;
        [SerializeField]
        private UILabel m_item_name_label;
        [SerializeField]
        private UILabel m_cost_item_name_label;
        [SerializeField]
        private UILabel m_colon_label;
        [SerializeField]
        private UILabel m_cost_item_count_label;
        [SerializeField]
        private Transform itemIconRoot;
        private BarMetaData m_meta_data;
        private ItemIcon itemIcon;

        private void Awake()
        {
            // The icon must exist before MetaData is assigned, because the setter calls
            // SetItemInfo on it.
            itemIcon = ItemIcon.Create(itemIconRoot);
        }

        private void Start()
        {
            this.m_colon_label.text = StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_COLON);
        }

        public override object MetaData
        {
            get
            {
                return this.m_meta_data;
            }

            set
            {
                // The value must be a BarMetaData, and any other type throws here.
                this.m_meta_data = (BarMetaData)value;
                ItemElement element = GlobalResources.instance.itemData.find(this.m_meta_data.item_no);
                // An item id missing from the item table leaves the name label and icon showing
                // their earlier content.
                if (null != element)
                {
                    this.m_item_name_label.text = element.jpName;
                    itemIcon.SetItemInfo(element);
                }

                element = GlobalResources.instance.itemData.find(this.m_meta_data.cost_item_no);
                if (null != element)
                {
                    this.m_cost_item_name_label.text = element.jpName;
                }

                // The format string from the string table gets the owned count first and the
                // needed count second.
                this.m_cost_item_count_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_COST), this.m_meta_data.cost_item_possession_count, this.m_meta_data.cost_item_need_count);
                // For example, needing 5 while owning 3 gives red labels, and owning 5 or more
                // gives white.
                Color color = this.m_meta_data.Exchangeable() ? Color.white : Color.red;
                this.m_cost_item_name_label.color = color;
                this.m_colon_label.color = color;
                this.m_cost_item_count_label.color = color;
            }
        }

        /// <summary>
        /// Lineup fields are read straight from the element, so only the owned count can change
        /// after construction; UpdateStart in ItemListAcquisition sets it through the property.
        /// </summary>
        public class BarMetaData
        {
            private ItemExchangeLineupElement m_element;
            private int m_cost_item_possession_count;

            /// <summary>
            /// This leaves the element unset, so the id and count getters and Exchangeable need the
            /// two-argument constructor.
            /// </summary>
            public BarMetaData()
            {
            }

            public BarMetaData(ItemExchangeLineupElement element, int cost_item_possession_count)
            {
                this.m_element = element;
                this.m_cost_item_possession_count = cost_item_possession_count;
            }

            public int item_exchange_id
            {
                get
                {
                    return this.m_element.id;
                }
            }

            public int item_no
            {
                get
                {
                    return this.m_element.item_id;
                }
            }

            public int cost_item_no
            {
                get
                {
                    return this.m_element.cost_item_id;
                }
            }

            public int cost_item_need_count
            {
                get
                {
                    return this.m_element.cost_item_count;
                }
            }

            public int cost_item_possession_count
            {
                get
                {
                    return this.m_cost_item_possession_count;
                }

                set
                {
                    this.m_cost_item_possession_count = value;
                }
            }

            /// <summary>
            /// True when the owned count is at least the needed count, equal included.
            /// </summary>
            public bool Exchangeable()
            {
                return this.m_element.cost_item_count <= this.m_cost_item_possession_count;
            }
        }
    }
}
