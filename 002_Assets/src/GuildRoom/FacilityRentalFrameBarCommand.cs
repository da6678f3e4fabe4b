/*
 * Handles a click on one rental frame bar. It copies the bar's facility and frame index into the
 * selection and rental managers and picks the next window from the frame's state. It then destroys
 * the current window and opens the chosen one. Set must run before Execute, since the managers,
 * window and factory are null until then.
 */
using UnityEngine;
using GuildRoom;

namespace GuildRoom
{
	public class FacilityRentalFrameBarCommand : ButtonCommandComponent
	{
		IWindowFactory m_window_factory;

		GameObject m_window_object;
		
		ISelectFacilityManager m_select_facility_manager;

		IRentalManager m_rental_manager;

		public IRentalManager rental_manager;

		
		public IWindowFactory window_factory { set { m_window_factory = value; } }
		
		public GameObject window_object { set { m_window_object = value; } }
		
		public ISelectFacilityManager select_facility_manager { set { m_select_facility_manager = value; } }
		
		public void Set(GameObject window_object, IWindowFactory factory, ISelectFacilityManager select_facility_manager, IRentalManager rental_manager)
		{
			m_window_object = window_object;
			m_window_factory = factory;
			m_select_facility_manager = select_facility_manager;
			m_rental_manager = rental_manager;
		}
		
		public override void Execute()
		{
			var facility_rental_bar = gameObject.GetComponent<FacilityRentalFrameBar>();
			var bar_meta_data = (FacilityRentalFrameBar.BarMetaData)facility_rental_bar.MetaData;
			m_select_facility_manager.select_facility = bar_meta_data.rental_info.facility;

			m_select_facility_manager.frame_index = bar_meta_data.rental_info.frame_index;
			
			m_rental_manager.id = bar_meta_data.rental_info.facility.id;
			m_rental_manager.frame_index = bar_meta_data.rental_info.frame_index;

			int next_window_name = 0;

			// Checks run in order, so a permanent or long-remaining frame goes to the facility
			// even when empty. An empty frame opens rental, any other open frame opens the
			// facility window, and a closed frame asks about extending frames.
			if (bar_meta_data.rental_info.is_open)
			{
				if (bar_meta_data.rental_info.is_permanent_open || bar_meta_data.rental_info.is_rest_time_more_one_day)
				{
					next_window_name = WindowType.GO_FACILITY;
				}
				else if (bar_meta_data.rental_info.is_empty)
				{
					next_window_name = WindowType.RENTAL;
				}
				else
				{
					next_window_name = WindowType.GO_FACILITY_WINDOW;
				}
			}
			else
			{
				next_window_name = WindowType.YES_NO_FRAME_EXTENSION;
			}

			GameObject.DestroyImmediate(m_window_object);
			m_window_factory.CreateWindow(next_window_name);
		}
	}
}
