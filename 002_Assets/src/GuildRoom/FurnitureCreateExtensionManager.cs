/*
 * Opens the production slot of the currently selected production situation. GetNeedGP reads the
 * guild point cost from the house slot table, and FrameExtension asks the server to open that
 * slot.
 */
using UnityEngine;
using System;

namespace GuildRoom {

public class FurnitureCreateExtensionManager : IFrameExtensionManager {

	private ISelectProductionSituationManager m_select_situation_manager;

	public FurnitureCreateExtensionManager(ISelectProductionSituationManager select_situation_manager) {
		m_select_situation_manager = select_situation_manager;
	}
	
	public int GetNeedGP() {
		int need_gp = 0;
		// This needs situation to be set on the selection; a missing table row gives a cost of 0.
		GuildRoomHouseSlotElement element = GlobalResources.instance.guildRoomHouseSlotData.Find(m_select_situation_manager.situation.frame_index);
		if (element != null) {
			need_gp = element.guild_point;
		}
		return need_gp;
	}

	public Coroutine FrameExtension(Action<ServerApiResult> dst) {
		ConnectCounter.GetInstance().PlusCount();
		return CommonApi.GuildRoomHouseSlotOpen((result) => {
			ConnectCounter.GetInstance().MinusCount();
			dst.Invoke(result);
		}, m_select_situation_manager.situation.frame_index);
	}
}	// class FurnitureCreateExtensionManager
}	// namespace GuildRoom
