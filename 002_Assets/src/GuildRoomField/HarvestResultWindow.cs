/*
 * Shows a list of harvested items, one line per item, with an OK button. The creator calls
 * SetHarvestResult to fill the list and can set a callback. The OK button and the back key both
 * run the callback, if one is set, and then destroy the window.
 */
using System;
using UnityEngine;

namespace GuildRoomField
{
    public class HarvestResultWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_title_label;
        [SerializeField]
        private UILabel m_message_label;
        [SerializeField]
        private UILabel m_result_label;
        [SerializeField]
        private UILabel m_ok_button_label;

        private Action m_callback;

        public static readonly string kResourcePath = "ui/GuildRoomField/HarvestResultWindow";

        public HarvestResultWindow() { }

        public Action callback { set { m_callback = value; } }

        private void Start()
        {
            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.StringTable_0x1310);
            m_message_label.text = StringTable.GetStringTable(StringTable.TableData.StringTable_0x107b);
            m_ok_button_label.text = StringTable.GetStringTable(StringTable.TableData.StringTable_0xb);
        }

        public void SetHarvestResult(HarvestInfo[] harvest_items)
        {
            // Builds one line per entry from the item's name and amount. Entries whose id is not
            // in the item data are skipped, so an empty array, or one holding only unknown ids,
            // leaves the label empty.
            string text = string.Empty;
            foreach (HarvestInfo info in harvest_items)
            {
                ItemElement item = GlobalResources.instance.itemData.find(info.item_id);
                if (item == null) continue;
                text += string.Format(StringTable.GetStringTable(StringTable.TableData.StringTable_0x103d), item.jpName, info.amount) + "\n";
            }
            m_result_label.text = text;
        }

        public override void OnChildClick(GameObject component)
        {
            // The OK button is matched as the parent object of its label, not by name.
            if (component == m_ok_button_label.transform.parent.gameObject) 
            {
                if (m_callback != null) m_callback();
                Destroy(this.gameObject);
            }
        }

        public override void OnBackKey()
        {
            // The back key behaves the same as OK, so the callback runs on either way of closing.
            if (m_callback != null) m_callback();
            Destroy(this.gameObject);
        }
    }
}
