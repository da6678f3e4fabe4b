/*
 * Shared holder for the selected facility and its frame index; GoGuardianRoomManager reads the
 * frame index when entering the room.
 */
namespace GuildRoom
{
	public class SelectFacilityManager : ISelectFacilityManager
	{
		private Facility	m_select_facility	= null;
		private int			m_frame_index		= 0;
		
		public Facility			select_facility
		{
			get{ return m_select_facility; }
			set{ m_select_facility = value; }
		}
		public int frame_index
		{
			get{ return m_frame_index; }
			set{ m_frame_index = value; }
		}
	}
}
