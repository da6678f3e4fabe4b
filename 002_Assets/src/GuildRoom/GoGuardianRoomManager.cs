/*
 * Enters the guild room for the facility slot held by the shared select-facility manager: a
 * facility entry request goes out with its frame index, and the room uid it returns is entered.
 */
namespace GuildRoom
{
	public class GoGuardianRoomManager : IGoFacilityManager
	{
		private ISelectFacilityManager	m_select_facility	= null;
		
		public GoGuardianRoomManager(ISelectFacilityManager select_facility)
		{
			m_select_facility = select_facility;
		}
		
		public void GoFacility()
		{
			ConnectCounter.GetInstance().PlusCount();
			CommonApi.GuildRoomFacilityEntry((ServerApiResult result,long room_uid,GuildRoomFacilityInfo[] facility_infos,GuildRoomSectionInfo section_info) => 
			{
				ConnectCounter.GetInstance().MinusCount();
				NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
				CommonApi.PvpEnterMap(room_uid);
			},m_select_facility.frame_index);
		}
	}
}
