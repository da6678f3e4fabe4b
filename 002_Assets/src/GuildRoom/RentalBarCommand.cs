/*
 * Handles a tap on a rental row by showing that row's facility in the detail panel and recording
 * its id as the facility to rent.
 */
using UnityEngine;

namespace GuildRoom
{
	public class RentalBarCommand : IBarCommand
	{
		//Rental画面の右側UI
		private	FacilityDetailUI	m_facility_detail;
		//レンタルする施設情報を格納するクラス
		private	IRentalManager		m_rental_manager;

		public	RentalBarCommand(FacilityDetailUI facility_detail, IRentalManager rental_manager)
		{
			m_facility_detail	= facility_detail;
			m_rental_manager	= rental_manager;
		}

		public void Execute(BarBase bar)
		{
			var meta_data = (RentalBar.BarMetaData)bar.MetaData;

			// If either dependency is null the tap is ignored, so the panel and the rental id stay
			// as they were.
			if (m_facility_detail != null
			&&	m_rental_manager != null)
			{
				//選択した施設情報を詳細部分へ設定
				m_facility_detail.SetFacilityInfo(meta_data.facility_info);
				//レンタルする施設のidを選択した施設情報から設定
				m_rental_manager.id	= meta_data.facility_info.id;
			}
		}
	}
}
