/*
 * Narrows the full monster list to monsters whose default element, reduced through
 * CommonUtil.GetElementLevel1, equals the requested element. The source comes from
 * all_mob_list_acquisition, which must be set before FilteringElement runs. Each call clears and
 * rebuilds the result in the source's order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MobBook
{
	//! 属性フィルター付きモンスター一覧の取得
	public class FilteringElementMobListAcquisition : IFilteringElementMobListAcquisition
	{
		private IMobListAcquisiton m_all_mob_list_acquisition;
		List<MobBar.BarMetaData> m_mobs = new List<MobBar.BarMetaData>();

		// 全モンスター一覧参照
		public IMobListAcquisiton all_mob_list_acquisition {
			set { m_all_mob_list_acquisition = value; }
		}
		//! モンスター配列
		public MobBar.BarMetaData[] mobs {
			get { return m_mobs.ToArray(); }
		}

		//! 属性でフィルタリング
		public void FilteringElement(ElementType element_type)
		{
			m_mobs.Clear();

			MobBar.BarMetaData[] all_mobs = m_all_mob_list_acquisition.mobs;
			foreach (MobBar.BarMetaData mob_info in all_mobs) {
				Monster monster_element = GlobalResources.instance.monsterData.find(mob_info.monster_id);
				// Entries with no monster data record are dropped rather than matched.
				if (monster_element == null) { continue; }

				if (CommonUtil.GetElementLevel1((ElementType)monster_element.def_element_no) != element_type) { continue; }

				m_mobs.Add(mob_info);
			}
		}
	}
}
