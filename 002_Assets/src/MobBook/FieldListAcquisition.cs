/*
 * Builds the list of field bars for the monster book. Update reads a shop number from constant
 * data and walks that shop's transport entries. It filters each entry's map through the injected
 * field filter and keeps only maps where that filter counts at least one opened monster.
 * field_mob_list must be set before Update is called. fields returns a new array copied from the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MobBook
{
	//! フィールドリストの取得
	public class FieldListAcquisition : IFieldListAcquisition
	{
		private IFilteringFieldMobListAcquisition m_field_mob_list;
		List<FieldBar.BarMetaData> m_fields = new List<FieldBar.BarMetaData>();

		public IFilteringFieldMobListAcquisition field_mob_list {
			set { m_field_mob_list = value; }
		}
		public FieldBar.BarMetaData[] fields {
			get { return m_fields.ToArray(); }
		}

		//! 更新
		public void Update()
		{
			m_fields.Clear();

			ConstElement const_element = GlobalResources.instance.constData.Find("MobBookFieldListShopNo");
			if (const_element == null) { return; }
			int shop_no = 0;
			// If the constant is missing or its first value is not an integer, Update returns with
			// the list left empty.
			if (int.TryParse(const_element.value[0], out shop_no) == false) { return; }

			// このショップに紐づくフィールドを列挙する
			MainTowerTransportElement[] transport_element_array = GlobalResources.instance.mainTowerTransportData.FindAll(shop_no);
			foreach (MainTowerTransportElement transport_element in transport_element_array) {
				// 現在のフィールドから出現するモンスター情報をフィルタリングする
				m_field_mob_list.FilteringField(transport_element.mapId);
				// 有効な登録数が0以下なら表示しない
				if (m_field_mob_list.register_count >= 1) {
					// This relies on register_count having just been recomputed by the
					// FilteringField call for this same map.
					m_fields.Add(new FieldBar.BarMetaData(transport_element.mapId));
				}
			}
		}
	}
}
