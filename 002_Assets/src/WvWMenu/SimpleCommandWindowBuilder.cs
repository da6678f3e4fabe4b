/*
 * Builds the simple command window: CreateWindow first, then the command list and manager from the
 * factory's operations are passed in, and buttons are wired to replace the window with the force
 * status or occupation window, or to finish the menu.
 */
using UnityEngine;

namespace WvWMenu
{
	public class SimpleCommandWindowBuilder : ISimpleCommandWindowBuilder
	{
		public SimpleCommandWindowBuilder( UIFactory factory )
		{
			m_factory = factory;
		}



		public void CreateWindow()
		{
			m_window = SimpleCommandWindow.Create();
		}

		public void SetCommands()
		{
			// Passes both the command list acquisition and the manager that the window uses for
			// the commands.
			m_window.SetCommands( m_factory.operations.simple_command_list_acquisitions, m_factory.operations.simple_command_manager );
		}

		public void SetForceStatusButtonCommand()
		{
			// Deletes this window first, so the factory's next window replaces it.
			m_window.SetForceStatusButtonCommand( () => {
				if( m_window != null )
					m_window.Delete();
				m_factory.CreateForceStatusWindow();
			} );
		}
		
		public void SetOccupationButtonCommand()
		{
			m_window.SetOccupationButtonCommand( () => {
				if( m_window != null )
					m_window.Delete();
				m_factory.CreateOccupationWindow();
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

		public SimpleCommandWindow GetWindow()
		{
			return m_window;
		}



		private UIFactory m_factory;
		private SimpleCommandWindow m_window;
	}
}
