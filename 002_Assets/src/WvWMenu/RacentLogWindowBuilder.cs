/*
 * Builds the recent log window: CreateWindow first, then SetLogs starts the log list acquisition
 * and hands its logs to the window when it completes.
 */
using UnityEngine;

namespace WvWMenu
{
	public class RacentLogWindowBuilder : IRacentLogWindowBuilder
	{
		public RacentLogWindowBuilder( UIFactory factory )
		{
			m_factory = factory;
		}



		public void CreateWindow()
		{
			m_window = RacentLogWindow.Create();
		}

		public void SetLogs()
		{
			var log_list = m_factory.operations.racent_log_list_acquisition;
	
			// Returns early if no window is held when the logs arrive.
			log_list.UpdateStart( () => {
				if( m_window == null )
					return;

				m_window.SetLogs( log_list.logs );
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

		public RacentLogWindow GetWindow()
		{
			return m_window;
		}



		private UIFactory m_factory;
		private RacentLogWindow m_window;
	}
}
