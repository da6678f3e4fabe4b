/*
 * List bar for one seed the player holds. When meta data is assigned, it writes the seed's name
 * and amount with the same format entry used for harvest result lines.
 */
using UnityEngine;

namespace GuildRoomField
{
	public class SeedBar : HighlightBarBase 
	{
        [SerializeField]
        private UILabel m_name_label;

        public class BarMetaData
        {
            public PossessionSeedInfo seed_info;
        }

		private BarMetaData m_meta_data;
		
		public SeedBar() {
		}
		
		public override object MetaData{
			set
			{
				this.m_meta_data = (SeedBar.BarMetaData)value;
                GuildRoomSeedItemElement element = GlobalResources.instance.guildRoomSeedItemData.Find(m_meta_data.seed_info.seed_id);
                // An unknown seed id leaves the label unchanged.
                if(element != null)
                {
                    m_name_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.StringTable_0x103d), element.name, m_meta_data.seed_info.amount);
                }
			}
			get
			{
				return this.m_meta_data;
			}
		}
	}
}
