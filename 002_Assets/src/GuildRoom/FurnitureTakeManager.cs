/*
 * Collects finished furniture from the selected production frame.
 */
using System;
using UnityEngine;

namespace GuildRoom {
public class FurnitureTakeManager : IFurnitureTakeManager {

	private ISelectProductionSituationManager m_select_frame_manager;

	public FurnitureTakeManager() {
	}

	public ISelectProductionSituationManager select_frame_manager {
		get {
			return m_select_frame_manager;
		}
		set {
			m_select_frame_manager = value;
		}
	}

	public Coroutine Take(Action dst) {
		// The callback runs right after the request is issued, and null is returned in place of a
		// coroutine.
		CommonApi.GuildRoomTakeFurniture(m_select_frame_manager.situation.frame_index);
		dst.Invoke();
		return null;
	}
}	// class FurnitureTakeManager
}	// namespace GuildRoom
