/*
 * A selection bar that stores an element type as its metadata and shows that type's name in its
 * label. The label text comes from a string table format filled with the element name. Setting
 * MetaData stores the value and refreshes the label together, and reading it returns the stored
 * object.
 */
using UnityEngine;

namespace MobBook
{
    /// <summary>
    /// Element種族選択バー
    /// </summary>
    public class ElementBar : BarBase
    {
        // Barのメタデータ
        public class BarMetaData
        {
            public ElementType element_type;
            
            public BarMetaData()
            {
            }

            public BarMetaData( ElementType element_type )
            {
                this.element_type = element_type;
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
                // The cast throws if the value is of another type. A null value casts fine but
                // then fails on the element_type read below.
                m_meta_data = (BarMetaData)value;

                m_name_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.TYPE_NAME ),
                                                    CommonUtil.GetElementTypeName( m_meta_data.element_type, false ) );
            }
            get
            {
                return m_meta_data;
            }
        }

    }
}
