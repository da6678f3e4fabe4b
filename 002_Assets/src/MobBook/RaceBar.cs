/*
 * A selection bar that stores a race id as its metadata and shows that race's name, looked up in
 * the global race data each time MetaData is set.
 */
using UnityEngine;

namespace MobBook
{
    /// <summary>
    /// Race種族選択バー
    /// </summary>
    public class RaceBar : BarBase
    {
        // Barのメタデータ
        public class BarMetaData
        {
            public byte id;
            
            public BarMetaData()
            {
            }

            public BarMetaData( byte id )
            {
                this.id = id;
            }
        }

        // 名前ラベル
        [SerializeField]
        private UILabel m_name_label;
        // メタデータ
        private BarMetaData m_meta_data;
        
        public override object MetaData
        {
            set
            {
                m_meta_data = (BarMetaData)value;

                // When the id has no race entry, the label is left unchanged, so it can still show
                // an earlier name.
                MonsterRaceElement raceElement = GlobalResources.instance.monsterRaceData.find( m_meta_data.id );
                if( raceElement != null )
                {
                    m_name_label.text = raceElement.name;
                }
            }
            get
            {
                return m_meta_data;
            }
        }

    }
}
