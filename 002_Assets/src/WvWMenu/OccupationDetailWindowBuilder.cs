/*
 * Builds the detail window for one field from the MetaData and rescue command manager given to the
 * constructor; CreateWindow must be called before the other setters.
 */
using UnityEngine;

namespace WvWMenu
{
	public class OccupationDetailWindowBuilder : IOccupationDetailWindowBuilder
	{
		public OccupationDetailWindowBuilder( MapIcon.MetaData field_info, IRescueCommandManager rescue_command_manager )
		{
			m_field_info = field_info;
			m_rescue_command_manager = rescue_command_manager;
		}



		public void CreateWindow()
		{
			m_window = OccupationDetailWindow.Create();
		}

		public void SetRescueCommandManager()
		{
			m_window.SetRescueCommandManager( m_rescue_command_manager );
		}

		public void SetFieldInfo()
		{
			m_window.SetFieldInfo( m_field_info );
		}

		public void SetCloseButtonCommand()
		{
			// Closing only deletes this window and, unlike the other builders here, neither opens
			// another window nor tells a factory the menu is finished.
			m_window.SetCloseButtonCommand( () => {
				if( m_window != null )
					m_window.Delete();
			} );
		}

		public OccupationDetailWindow GetWindow()
		{
			return m_window;
		}



		private MapIcon.MetaData m_field_info;
		private IRescueCommandManager m_rescue_command_manager;
		private OccupationDetailWindow m_window;
	}
}
