/*
 * A highlightable bar that shows one category's name. Assigning MetaData casts the value to
 * BarMetaData and copies its name into the serialized label. BarMetaData reads its id and name
 * from the category element it wraps.
 */
using UnityEngine;

namespace ItemExchange {
    public class CategoryBar : HighlightBarBase {
        [SerializeField]
        private UILabel m_name_label;
        private BarMetaData m_meta_data;

        public override object MetaData {
            get { return m_meta_data; }
            set {
                // A value of another type makes the cast throw, and null passes the cast but fails
                // on the next line.
                m_meta_data = (BarMetaData)value;
                m_name_label.text = m_meta_data.name;
            }
        }

        public class BarMetaData {
            private ItemExchangeCategoryElement m_element;

            /// <summary>
            /// Leaves m_element null, so category_id and name would throw until an element is
            /// supplied.
            /// </summary>
            public BarMetaData() {}

            public BarMetaData(ItemExchangeCategoryElement element) {
                m_element = element;
            }
            public int category_id {
                get { return m_element.id; }
            }
            public string name {
                get { return m_element.category_name; }
            }
        }
    }
}
