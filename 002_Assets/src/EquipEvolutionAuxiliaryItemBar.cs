/*
 * Shows the name and required count of an auxiliary item on a list bar, filled in when its
 * metadata is assigned.
 */
using UnityEngine;

public class EquipEvolutionAuxiliaryItemBar : BarBase {

    [SerializeField] private UILabel m_name_label;
    [SerializeField] private UILabel m_count_label;

    private BarMetaData m_meta_data;


    public override object MetaData
    {
        get { return base.MetaData; }
        set {
            // Only a BarMetaData is accepted; the getter returns base.MetaData, which this setter
            // never updates.
            m_meta_data = (BarMetaData)value;

            // Item id zero shows a table string and leaves the count label unchanged.
            if (m_meta_data.item_id == 0) {
                m_name_label.text = StringTable.GetStringTable((StringTable.TableData)3079);
            } else {
                ItemElement data = GlobalResources.instance.itemData.find(m_meta_data.item_id);
                // An unknown id keeps the old name text, though the count is still written.
                if(data != null){
                    m_name_label.text = data.jpName;
                }
                m_count_label.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3078), m_meta_data.use_count);

            }
        }
    }



    public class BarMetaData {
        public int item_id; //　必要なアイテムのID
        public int use_count; // 必要なアイテムの数

        public BarMetaData(){}
		public BarMetaData(int item_id, int use_count){
            this.item_id = item_id;
            this.use_count =use_count;
        }
    }
}
