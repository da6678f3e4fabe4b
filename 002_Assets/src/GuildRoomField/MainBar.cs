/*
 * List bar for one frame situation. It shows the seed's name and a live countdown to the finish
 * time, or a fixed label when the slot is empty. Assigning meta data sets the name. Update then
 * refreshes the remaining time every frame until it reaches zero, writes a fixed text and disables
 * itself.
 */
using System;
using UnityEngine;

namespace GuildRoomField
{
    public class MainBar : HighlightBarBase
    {
        [SerializeField]
        private UILabel m_name_label;
        [SerializeField]
        private UILabel m_time_label;

        public class BarMetaData
        {
            public FrameSituation situation;
        }

        private BarMetaData m_meta_data;

        public MainBar()
        {
        }

        public override object MetaData{
            set
            {
                // The value must be a MainBar.BarMetaData; any other type throws on this cast.
                this.m_meta_data = (MainBar.BarMetaData)value;
                if (m_meta_data.situation.is_empty)
                {
                    m_name_label.text = StringTable.GetStringTable(StringTable.TableData.StringTable_0x1319);
                    m_time_label.text = string.Empty;
                }
                else
                {
                    GuildRoomSeedItemElement seed = GlobalResources.instance.guildRoomSeedItemData.Find(m_meta_data.situation.seed_id);
                    // An unknown seed id leaves the name label unchanged. The time label is not
                    // set here; Update fills it.
                    if (seed != null)
                    {
                        m_name_label.text = seed.name;
                    }
                }
            }
            get
            {
                return this.m_meta_data;
            }
        }

        private void Update()
        {
            if (m_meta_data == null) return;
            if (m_meta_data.situation.is_empty) return;
            // Measured against local time: a finish time 90 seconds ahead gives TotalSeconds 90
            // and a countdown text, while zero or less takes the finished branch.
            TimeSpan diff = m_meta_data.situation.finish_time - DateTime.Now;
            if (diff.TotalSeconds > 0)
            {
                m_time_label.text = CommonApi.GetRestTimeText(diff, false);
            }
            else
            {
                m_time_label.text = StringTable.GetStringTable(StringTable.TableData.StringTable_0x121b);
                // Disabling the component stops further Update calls, so the text stays fixed.
                // Assigning MetaData again does not re-enable it.
                this.enabled = false;
            }
        }
    }
}
