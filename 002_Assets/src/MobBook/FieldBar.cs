/*
 * A selection bar that stores a field id as its metadata and shows that field's name. The name is
 * looked up in the global field data whenever MetaData is set.
 */
using UnityEngine;

namespace MobBook
{
    /// <summary>
    /// Field種族選択バー
    /// </summary>
    public class FieldBar : BarBase
    {
        // Barのメタデータ
        public class BarMetaData
        {
            public int id;
            
            public BarMetaData()
            {
            }

            public BarMetaData( int id )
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

                // When the id has no entry, the label keeps whatever text it already had, so a
                // reused bar can show a stale name while MetaData holds the new id.
                FieldElement fieldElement = GlobalResources.instance.fieldData.find( m_meta_data.id );
                if( fieldElement != null )
                {
                    m_name_label.text = fieldElement.field_jname;
                }
            }
            get
            {
                return m_meta_data;
            }
        }

    }
}
