/*
 * Builds a ranking window for a UIFactory: it hands the factory's three acquisition objects to the
 * window, applies the window's own default search, job and period types plus the ranking type
 * given at construction, and offers two back-button variants.
 */
using UnityEngine;

namespace PvPRanking
{
	public class RankingWindowBuilder : IRankingWindowBuilder
	{
		RankingWindow m_window;
		UIFactory m_factory;

		RankingType m_default_ranking_type;

		public RankingWindowBuilder(UIFactory factory, RankingType default_ranking_type)
		{
			m_factory = factory;
			m_default_ranking_type = default_ranking_type;
		}

		public void CreateWindow()
		{
			m_window = RankingWindow.Create();
		}

		public void InitPullDown()
		{
			m_window.InitPullDown();
		}

		public void SetRankingListAcquisition()
		{
			// The three acquisition objects are read from the factory's operations at call time,
			// so they must already be set before this runs.
			IPvPRankingAcquisition pvp_ranking_acquisition = m_factory.operations.pvp_ranking_acquisition;
			IGvGRankingAcquisition gvg_ranking_acquisition = m_factory.operations.gvg_ranking_acquisition;
			ILeagueRankingAcquisition league_ranking_acquisition = m_factory.operations.league_ranking_acquisition;
			m_window.SetRankingListAcquisition(pvp_ranking_acquisition, gvg_ranking_acquisition, league_ranking_acquisition);
		}

		public void SetSearchType()
		{
			m_window.SetSearchType(m_window.default_search_type);
		}

		public void SetJobType()
		{
			m_window.SetJobType(m_window.default_job_type);
		}

		public void SetPeriodType()
		{
			m_window.SetPeriodType(m_window.default_period_type);
		}

		public void SetRankingType()
		{
			m_window.SetRankingType(m_default_ranking_type);
		}

		public void SetBackButtonCommand()
		{
			m_window.SetBackButtonCommand(delegate()
			{
				if (m_window != null)
				{
					m_window.Delete();
				}
				// The normal back button returns to the ranking menu by asking the factory to
				// build it again.
				m_factory.CreateRankingMenuWindow();
			});
		}

		public void SetBackButtonCommandLeagueOnly()
		{
			m_window.SetBackButtonCommand(delegate()
			{
				if (m_window != null)
				{
					m_window.Delete();
				}
				// The league-only back button skips the menu and calls finished directly.
				m_factory.finished();
			});
		}

		public void UpdateRankingList()
		{
			m_window.UpdateRankingList();
		}

		public void DisableRankingTypePullDownButton()
		{
			m_window.DisableRankingTypePullDownButton();
		}

		public RankingWindow GetWindow()
		{
			return m_window;
		}
	}
}
