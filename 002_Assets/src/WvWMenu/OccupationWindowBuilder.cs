/*
 * Builds the occupation window from the factory's operations: it passes the rescue command
 * manager, starts the field info acquisition, and wires buttons that replace this window with the
 * force status or simple command window, or finish the menu. CreateWindow must run first.
 */
using UnityEngine;

namespace WvWMenu
{
	public class OccupationWindowBuilder : IOccupationWindowBuilder
	{
		public OccupationWindowBuilder( UIFactory factory )
		{
			m_factory = factory;
		}



		public void CreateWindow()
		{
			m_window = OccupationWindow.Create();
		}
		
		public void SetRescueCommandManager()
		{
			m_window.SetRescueCommandManager( m_factory.operations.rescue_command_manager );
		}
		
		public void SetFieldInfos()
		{
			var field_info_acquisition = m_factory.operations.field_info_acquisition;

			// The window receives the whole acquisition object rather than copied values, and
			// reads the fields from it once the update completes.
			field_info_acquisition.UpdateStart( () => {
				m_window.SetFieldInfos( field_info_acquisition );
			} );
		}

		public void SetForceStatusButtonCommand()
		{
			// The current window is deleted before the factory creates the next one.
			m_window.SetForceStatusButtonCommand( () => {
				if( m_window != null )
					m_window.Delete();
				m_factory.CreateForceStatusWindow();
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

		public void SetCloseButtonCommand()
		{
			m_window.SetCloseButtonCommand( () => {
				if( m_window != null )
					m_window.Delete();
				m_factory.finished();
			} );
		}

		public OccupationWindow GetWindow()
		{
			return m_window;
		}



		private UIFactory m_factory;
		private OccupationWindow m_window;
	}
}
