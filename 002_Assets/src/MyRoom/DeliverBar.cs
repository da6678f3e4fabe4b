/*
 * Shows one deliverable item as a bar row. Assigning MetaData fills the name and count labels and
 * wires the CountInput, so each count change is written back into that same BarMetaData object.
 */
namespace MyRoom {
	public class DeliverBar : BarBase {
		public class BarMetaData {
			public int item_id;
			public int max_deliver_count;
			public int deliver_count;
			
			public BarMetaData() {
			}
			
			public BarMetaData(
				int item_id,
				int max_deliver_count,
				int deliver_count
			) {
				this.item_id = item_id;
				this.max_deliver_count = max_deliver_count;
				this.deliver_count = deliver_count;
			}
		}
		
		[UnityEngine.SerializeField]
		private UILabel m_item_name_label = null;
		
		[UnityEngine.SerializeField]
		private UILabel m_deliver_count_label = null;
		
		[UnityEngine.SerializeField]
		private CountInput m_counter = null;
		private BarMetaData m_meta_data = null;
		
		public override object MetaData {
			get {
				return this.m_meta_data;
			}
			
			// The cast throws if value is not a BarMetaData. The callback and the 0 to
			// max_deliver_count bounds are set before NowCnt. An unknown item id leaves the name
			// label with its previous text.
			set {
				this.m_meta_data = (BarMetaData)value;
				this.m_counter.CountChangeFunc = this.DeliverCounterValueChanged;
				this.m_counter.MinCnt = 0;
				this.m_counter.MaxCnt = this.m_meta_data.max_deliver_count;
				this.m_counter.NowCnt = this.m_meta_data.deliver_count;
				ItemElement item_element = GlobalResources.instance.itemData.find(this.m_meta_data.item_id);
				if(item_element != null) {
					this.m_item_name_label.text = item_element.jpName;
				}
				this.m_deliver_count_label.text = this.m_meta_data.deliver_count.ToString();
			}
		}
		
		/// <summary>
		/// The new count goes into the shared metadata, so whoever kept the MetaData object reads
		/// the chosen count from it later.
		/// </summary>
		private void DeliverCounterValueChanged(int now_value) {
			this.m_meta_data.deliver_count = now_value;
			this.m_deliver_count_label.text = now_value.ToString();
		}
	}
}
