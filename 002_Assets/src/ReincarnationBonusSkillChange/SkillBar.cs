/*
 * A highlightable list bar that shows one skill item: its name, its icon and its skill point cost.
 * Setting MetaData to a BarMetaData looks the item up in the global skill item data and fills the
 * labels and the icon. The getter returns the stored metadata as it was given.
 */
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
    public class SkillBar : HighlightBarBase
    {
        public class BarMetaData
        {
            public int skill_item_id;

            public BarMetaData() {}

            public BarMetaData(int skill_item_id)
            {
                this.skill_item_id = skill_item_id;
            }
        }

        #pragma warning disable 649
        [SerializeField]
        private UILabel m_name_label;

        [SerializeField]
        private UILabel m_sp_label;

        [SerializeField]
        private UISprite m_icon;
        #pragma warning restore 649

        private BarMetaData m_meta_data;

        public override object MetaData
        {
            set 
            {
                // The cast throws on any other type. The value is stored before the lookup, so the
                // getter still returns it when no item is found.
                m_meta_data = (BarMetaData)value;

                var info = GlobalResources.instance.skillItemData.find(m_meta_data.skill_item_id);
                // For an unknown item id, the labels and the icon keep whatever they showed
                // before.
                if (info != null) {
                    m_name_label.text = info.japanese_name;
                    AtlasResources.inst.SetSkillSpriteAtlas(m_icon, info.icon_texture_name);
                    // The SP cost comes from the item's charge0 normal skill. If that skill is
                    // missing, only the SP label is cleared; the name and icon stay set.
                    var element = GlobalResources.instance.skillData.find(info.charge0_normal_skill_id);
                    if (element != null) {
                        m_sp_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CommonSPAmount), element.consume_skill_point);
                    } else {
                        m_sp_label.text = string.Empty;
                    }
                }
            }
            get
            {
                return m_meta_data;
            }
        }

    }
}
