/*
 * Narrows the full monster list to the monsters that appear in one field, and counts how many of
 * them are opened. Results follow the order of the field's monster number list, not the order of
 * the full list. register_count and mobs describe only the most recent FilteringField call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MobBook
{
	//! フィールドフィルター付きモンスター一覧の取得
	public class FilteringFieldMobListAcquisition : IFilteringFieldMobListAcquisition
	{
		private IMobListAcquisiton m_all_mob_list_acquisition;
		private int m_register_count;
		List<MobBar.BarMetaData> m_mobs = new List<MobBar.BarMetaData>();

		public int register_count {
			get { return m_register_count; }
		}

		// 全モンスター一覧参照
		public IMobListAcquisiton all_mob_list_acquisition {
			set { m_all_mob_list_acquisition = value; }
		}
		public MobBar.BarMetaData[] mobs {
			get { return m_mobs.ToArray(); }
		}

		//! フィールド番号でフィルタリング
		public void FilteringField(int field_no)
		{
			MobBar.BarMetaData[] all_mobs = m_all_mob_list_acquisition.mobs;
			m_register_count = 0;
			m_mobs.Clear();

			// このフィールドに出現するモンスターで絞り込み
			List<int> field_mob_no_list = GlobalResources.instance.fieldMonsterData.GetMobNoListInField(field_no);
			foreach (int mob_no in field_mob_no_list) {
				// 存在するモンスターか確認
				int index = Array.FindIndex(all_mobs, mob_info => mob_info.monster_id == mob_no);
				if (index < 0) { continue; }
				MobBar.BarMetaData mob_info_temp = all_mobs[index];
				// リストに追加
				m_mobs.Add(mob_info_temp);
				// 登録数をカウント
				if (mob_info_temp.is_opened == true) {
					// Only opened entries count, so a field with monsters that are all unopened
					// gets 0.
					m_register_count += 1;
				}
			}
		}
	}
}
