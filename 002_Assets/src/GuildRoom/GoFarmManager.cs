/*
 * Enters the selected facility. It requests entry for the selected frame, records the current
 * channel field as the last entered one, joins the returned room, and creates a farm controller
 * holding the facility id and the returned infos.
 */
namespace GuildRoom {
public class GoFarmManager : IGoFacilityManager {
	private ISelectFacilityManager m_select_facility;

	public GoFarmManager(ISelectFacilityManager select_facility) {
		m_select_facility = select_facility;
	}

	public void GoFacility() {
		ConnectCounter.GetInstance().PlusCount();
		CommonApi.GuildRoomFacilityEntry((result, room_uid, facility_infos, section_info) => {
			ConnectCounter.GetInstance().MinusCount();
			NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
			CommonApi.PvpEnterMap(room_uid);
			GuildRoomFarmController guild_room_farm = GuildRoomFarmController.Create();
			guild_room_farm.SetInfo(m_select_facility.select_facility.id, room_uid, facility_infos, section_info);
		}, m_select_facility.frame_index);
	}
}	// class GoFarmManager
}	// namespace GuildRoom
