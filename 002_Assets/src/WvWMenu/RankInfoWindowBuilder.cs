/*
 * Builds the rank window from the factory's rank operations, passing the register manager and the
 * acquisition objects for ranks, own rank and crystals straight to the window, with no updates
 * started here.
 */
using UnityEngine;

namespace WvWMenu
{
	public class RankInfoWindowBuilder : WvWRank.IRankGetWindowBuilder
	{
		public RankInfoWindowBuilder( UIFactory factory )
		{
			m_factory = factory;
		}



		public void CreateWindow()
		{
			m_window = RankInfoWindow.Create();
		}

		public void SetRankRegisterManager()
		{
			m_window.SetRankRegisterManager( m_factory.wvw_rank_operations.rank_register_manager );
		}

		public void SetRanks()
		{
			m_window.SetRanks( m_factory.wvw_rank_operations.rank_list_acquisition );
		}

		public void SetMyRankInfo()
		{
			m_window.SetMyRankInfo( m_factory.wvw_rank_operations.my_rank_info_acquisition );
		}
		
		public void SetCrystal()
		{
			m_window.SetCrystal( m_factory.wvw_rank_operations.crystal_acquisition );
		}

		public void SetCloseButtonCommand()
		{
			// Closing returns to the force status window rather than finishing the menu.
			m_window.SetCloseButtonCommand( () => {
				if( m_window != null )
					m_window.Delete();
				m_factory.CreateForceStatusWindow();
			} );
		}

		public void SetHelpBookElement()
		{
		}

		public WvWRank.RankGetWindow GetWindow()
		{
			return m_window;
		}



		private UIFactory m_factory;
		private WvWRank.RankGetWindow m_window;
	}
}
