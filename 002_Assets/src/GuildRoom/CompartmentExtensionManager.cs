/*
 * Opens the rental section chosen in the shared facility selection. GetNeedGP reads its guild
 * point cost from the rental section table, and FrameExtension asks the server to open that
 * section.
 */
using UnityEngine;
using System;

namespace GuildRoom {

public class CompartmentExtensionManager : IFrameExtensionManager {

	private ISelectFacilityManager m_select_facility_manager;

	public CompartmentExtensionManager(ISelectFacilityManager select_facility_manager) {
		m_select_facility_manager = select_facility_manager;
	}
	
	public int GetNeedGP() {
		int need_gp = 0;
		GuildRoomRentalSectionElement element = GlobalResources.instance.guildRoomRentalSectionData.Find(m_select_facility_manager.frame_index);
		// With no table row for the index, the cost reported is 0.
		if (element != null) {
			need_gp = element.guild_point;
		}
		return need_gp;
	}

	public Coroutine FrameExtension(Action<ServerApiResult> dst) {
		ConnectCounter.GetInstance().PlusCount();
		return CommonApi.GuildRoomRentalSectionOpen((result) => {
			ConnectCounter.GetInstance().MinusCount();
			dst.Invoke(result);
		}, m_select_facility_manager.frame_index);
	}
}	// class CompartmentExtensionManager
}	// namespace GuildRoom
