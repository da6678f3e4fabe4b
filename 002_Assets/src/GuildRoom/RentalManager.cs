/*
 * Holds rental parameters set through its properties and sends them in one facility rental
 * request, passing the server result straight to the caller.
 */
using System;

namespace GuildRoom
{
	public class RentalManager : IRentalManager
	{
		private int		m_id				= 0;
		private int		m_frame_index		= 0;
		private int		m_day				= 0;
		private bool	m_is_new_rental		= false;

		public int id
		{
			get{ return m_id; }
			set{ m_id = value; }
		}

		public int frame_index
		{
			set{ m_frame_index = value; }
		}
		
		public int day
		{
			get{ return m_day; }
			set{ m_day = value; }
		}
		
		public bool is_new_rental
		{
			set{ m_is_new_rental = value; }
		}
		
		public UnityEngine.Coroutine Rental(Action<ServerApiResult> dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			// Sends the values last assigned to the properties; any that were never set go as 0 or
			// false.
			return CommonApi.GuildRoomFacilityRental((ServerApiResult result) => 
			{
				ConnectCounter.GetInstance().MinusCount();
				dst(result);
			},m_frame_index,m_id,m_day,m_is_new_rental);
		}
	}
}
