/*
 * Builds a team member window for one guild; CreateWindow must run first, since every other method
 * uses the window it stores, and the back button deletes that window before running the caller's
 * callback.
 */
using UnityEngine;

namespace PvPRanking
{
	public class GvGTeamMemberWindowBuilder : ITeamMemberWindowBuilder
	{
		int m_guild_no;
		System.Action m_callback;

		private TeamMemberWindow m_window;

		public GvGTeamMemberWindowBuilder(int guild_no, System.Action dst)
		{
			m_guild_no = guild_no;
			m_callback = dst;
		}

		public void CreateWindow()
		{
			m_window = TeamMemberWindow.Create();
		}

		public void SetTeamInfo()
		{
			m_window.SetTeamInfo(new GvGTeamInfoAcquisition(m_guild_no));
		}

		public void SetBackButtonCommand()
		{
			m_window.SetBackButtonCommand(delegate()
			{
				if (m_window != null)
				{
					m_window.Delete();
				}
				m_callback();
			});
		}

		public TeamMemberWindow GetWindow()
		{
			return m_window;
		}
	}
}
