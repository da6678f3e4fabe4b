/*
 * Builds the force status window for a director: CreateWindow must run first, since every other
 * setter uses m_window. SetForcePoint starts the force info acquisition from the factory's
 * operations and fills the daily and total points when its callback fires. Each button deletes
 * this window and asks the factory to open another window, or to finish the menu when closing.
 */
using UnityEngine;

namespace WvWMenu
{
	public class ForceStatusWindowBuilder : IForceStatusWindowBuilder
	{
		public ForceStatusWindowBuilder( UIFactory factory )
		{
			m_factory = factory;
		}



		public void CreateWindow()
		{
			m_window = ForceStatusWindow.Create();
		}

		public void SetForcePoint()
		{
			var force_info = m_factory.operations.force_info_acquisition;
		
			// The data arrives later, so the callback returns early if no window is held by then.
			force_info.UpdateStart( () => {
				if( m_window == null )
					return;
	
				m_window.SetDailyForcePoint( force_info.daily_red_point, force_info.daily_blue_point, force_info.daily_green_point );
				m_window.SetTotalForcePoint( force_info.total_red_point, force_info.total_blue_point, force_info.total_green_point );
			} );
		}

		public void SetOccupationButtonCommand()
		{
			// Deletion happens before the next window is created, so only one menu window is shown
			// at a time.
			m_window.SetOccupationButtonCommand( () => {
				if( m_window != null )
					m_window.Delete();
				m_factory.CreateOccupationWindow();
			} );
		}
		
		public void SetSimpleCommandButtonCommand()
		{
			m_window.SetSimpleCommandButtonCommand( () => {
				if( m_window != null )
					m_window.Delete();
				m_factory.CreateSimpleCommandWindow();
			} );
		}

		public void SetRecentLogButtonCommand()
		{
			m_window.SetRecentLogButtonCommand( () => {
				if( m_window != null )
					m_window.Delete();
				m_factory.CreateRacentLogWindow();
			} );
		}
		
		public void SetRankInfoButtonCommand()
		{
			m_window.SetRankInfoButtonCommand( () => {
				if( m_window != null )
					m_window.Delete();
				m_factory.CreateRankInfoWindow();
			} );
		}

		public void SetCloseButtonCommand()
		{
			m_window.SetCloseButtonCommand( () => {
				if( m_window != null )
					m_window.Delete();
				// Closing opens no other window; the factory is told the menu is done.
				m_factory.finished();
			} );
		}

		public ForceStatusWindow GetWindow()
		{
			return m_window;
		}



		private UIFactory m_factory;
		private ForceStatusWindow m_window;
	}
}
