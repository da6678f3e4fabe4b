/*
 * Routes a request to go to the selected facility: the selected element's type picks a
 * type-specific manager, which is built with the same selection source and then does the actual
 * GoFacility.
 */
namespace GuildRoom
{
	public class GoFacilityManager : IGoFacilityManager
	{
		private ISelectFacilityManager			m_select_facility	= null;

		public GoFacilityManager(ISelectFacilityManager select_facility)
		{
			m_select_facility = select_facility;
		}

		public void GoFacility()
		{
			IGoFacilityManager fasility_manager = null;
			int kind = 0;
			GuildRoomFacilityElement element = m_select_facility.select_facility.facility_element;
			if(element != null)
			{
				kind = element.type;
			}
			switch(kind)
			{
				case (int)GuildRoomFacilityData.FacilityType.kGuardianRoom:
					fasility_manager = new GoGuardianRoomManager(m_select_facility);
					break;
				case (int)GuildRoomFacilityData.FacilityType.kFarm:
					fasility_manager = new GoFarmManager(m_select_facility);
					break;
			}
			// Types matching neither case leave the manager null, so the call does nothing.
			if(fasility_manager != null)
			{
				fasility_manager.GoFacility();
			}
		}
	}
}
