/*
 * Right-hand panel for a farm frame that is ready to harvest. It takes its title from the planted
 * seed's name and lists each harvested item with its amount. In Awake its harvest button gets a
 * component that switches to the item-select window, and SetWindowFactory later supplies that
 * component's factory, so it must run after Awake. Start sends button clicks back to OnChildClick,
 * which runs any ButtonCommandComponent on the clicked object.
 */
using UnityEngine;

namespace GuildRoomField
{
    public class HarvestWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_title_label;
        [SerializeField]
        private UILabel m_message_label;
        [SerializeField]
        private UILabel m_items_label;
        [SerializeField]
        private UILabel m_harvest_button_label;
        [SerializeField]
        private GameObject m_scroll_collider;

        public HarvestWindow() { }

        protected string title_text { set { m_title_label.text = value; } }
        protected string message_text { set { m_message_label.text = value; } }
        protected UILabel harvest_button_label { get { return m_harvest_button_label; } }

        protected override void Awake()
        {
            base.Awake();
            
            // The button's parent object holds the click handling, and the window switched away
            // from is this panel's parent, not the panel itself.
            m_harvest_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.transform.parent.gameObject, WindowFactory.WINDOW_HARVEST_SELECT_ITEM_WINDOW);
        }

        public void SetWindowFactory(IWindowFactory factory)
        {
            // Depends on the component added in Awake; if called before Awake, GetComponent finds
            // nothing to configure.
            m_harvest_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
        }

        protected virtual void Start()
        {
            m_harvest_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_message_label.text = StringTable.GetStringTable(StringTable.TableData.StringTable_0x107a);
            m_harvest_button_label.text = StringTable.GetStringTable(StringTable.TableData.StringTable_0x121b);
        }

        public virtual void SetFrameSituation(FrameSituation situation)
        {
            // When the seed id is unknown, the title keeps its previous text.
            GuildRoomSeedItemElement seed = GlobalResources.instance.guildRoomSeedItemData.Find(situation.seed_id);
            if (seed != null)
            {
                m_title_label.text = seed.name;
            }
            string text = string.Empty;
            // Items whose id is not in the item data are skipped, and an empty list clears the
            // label. Every line ends with a newline, including the last.
            foreach (HarvestInfo info in situation.harvest_items)
            {
                ItemElement item = GlobalResources.instance.itemData.find(info.item_id);
                if (item == null) continue;
                text += string.Format(StringTable.GetStringTable(StringTable.TableData.StringTable_0x103d), item.jpName, info.amount) + "\n";
            }
            m_items_label.text = text;
        }

        public override void OnChildClick(GameObject component)
        {
            ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
            if (command != null)
            {
                command.Execute();
            }
        }

        /// <summary>
        /// MainWindow uses these to build its cursor focus list.
        /// </summary>
        public virtual GameObject[] GetFocusObjects()
        {
            GameObject[] objects = new GameObject[]{
                m_scroll_collider,
                m_harvest_button_label.transform.parent.gameObject
            };
            return objects;
        }
    }
}
