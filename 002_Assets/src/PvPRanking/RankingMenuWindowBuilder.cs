/*
 * Builds the ranking menu window and wires its buttons: each ranking button deletes the menu and
 * asks the UIFactory for a ranking window of its type, while close deletes the menu and calls
 * finished.
 */
using UnityEngine;

namespace PvPRanking
{
	public class RankingMenuWindowBuilder : IRankingMenuWindowBuilder
	{
		RankingMenuWindow m_window;
		UIFactory m_factory;

		public RankingMenuWindowBuilder(UIFactory factory)
		{
			m_factory = factory;
		}

		/// <summary>
		/// Every other method uses the window stored here, so this must be called first.
		/// </summary>
		public void CreateWindow()
		{
			m_window = RankingMenuWindow.Create();
		}

		public void SetPvPRankingButtonCommand()
		{
			m_window.SetPvPRankingButtonCommand(delegate()
			{
				// The menu is deleted before the factory call, and every button in this builder
				// keeps that order.
				if (m_window != null)
				{
					m_window.Delete();
				}
				m_factory.CreateRankingWindow(RankingType.PvP);
			});
		}

		public void SetGvGRankingButtonCommand()
		{
			m_window.SetGvGRankingButtonCommand(delegate()
			{
				if (m_window != null)
				{
					m_window.Delete();
				}
				m_factory.CreateRankingWindow(RankingType.GvG);
			});
		}

		public void SetLeagueRankingButtonCommand()
		{
			m_window.SetLeagueRankingButtonCommand(delegate()
			{
				if(m_window != null)
				{
					m_window.Delete();
				}
				m_factory.CreateRankingWindow(RankingType.League);
			});
		}

		public void SetCloseButtonCommand()
		{
			m_window.SetCloseButtonCommand(delegate()
			{
				if (m_window != null)
				{
					m_window.Delete();
				}
				m_factory.finished();
			});
		}

		public void SetHelpBookElement()
		{
			m_window.SetHelpBookElement();
		}

		public RankingMenuWindow GetWindow()
		{
			return m_window;
		}
	}
}
