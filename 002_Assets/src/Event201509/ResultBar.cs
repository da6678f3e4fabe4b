/*
 * Displays one row of the event result list. Assigning MetaData stores a BarMetaData and at once
 * writes its rank, name, level and kill count into the four labels, with level and kill formatted
 * through string-table entries. Reading MetaData returns the last stored object.
 */
using UnityEngine;


namespace Event201509
{
    /// <summary>
    /// 大会用:結果:データの表示
    /// </summary>
    public class ResultBar : BarBase
    {
        [SerializeField] UILabel m_rank_label = null;
        [SerializeField] UILabel m_name_label = null;
        [SerializeField] UILabel m_level_label = null;
        [SerializeField] UILabel m_kill_label = null;
        
        private BarMetaData m_meta_data;
        
        /// <summary>
        /// WindowData クラスの成形
        /// </summary>
        public class BarMetaData
        {
            public int rank;
            public string name;
            public int level;
            public int kill;
        }
        
        /// <summary>
        /// 表示するデータの設定と表示
        /// </summary>
        public override object MetaData
        {
            get
            {
                return m_meta_data;
            }
            set
            {
                // A value of any other type makes this cast throw. A null value passes the cast
                // but fails on the next line.
                m_meta_data = (BarMetaData)value;
                
                m_rank_label.text = m_meta_data.rank.ToString();
                m_name_label.text = m_meta_data.name;
                // The level is the single format argument to string-table entry 5099. Entry 5100
                // plays the same role for kills below.
                m_level_label.text = string.Format(StringTable.GetStringTable(5099), m_meta_data.level);
                m_kill_label.text = string.Format(StringTable.GetStringTable(5100), m_meta_data.kill);
            }
        }
    }
}
