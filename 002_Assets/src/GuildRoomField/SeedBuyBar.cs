/*
 * List bar for a seed offered for purchase. It holds only the seed id and shows that seed's name
 * when meta data is assigned.
 */
using UnityEngine;

namespace GuildRoomField
{
    public class SeedBuyBar : HighlightBarBase
    {
        [SerializeField]
        private UILabel m_name_label;

        public class BarMetaData
        {
            public int seed_id;
        }

        private BarMetaData m_meta_data;

        public SeedBuyBar()
        {
        }

        public override object MetaData{
            set
            {
                // The value must be a SeedBuyBar.BarMetaData. An id missing from the seed data
                // leaves the label unchanged.
                this.m_meta_data = (SeedBuyBar.BarMetaData)value;
                GuildRoomSeedItemElement element = GlobalResources.instance.guildRoomSeedItemData.Find(m_meta_data.seed_id);
                if(element != null)
                {
                    m_name_label.text = element.name;
                }
            }
            get
            {
                return this.m_meta_data;
            }
        }
    }
}
