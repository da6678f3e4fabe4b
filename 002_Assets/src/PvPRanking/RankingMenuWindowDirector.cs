/*
 * Fixes the ranking menu build order: create the window first, then set every button and the help
 * element, then return it.
 */
namespace PvPRanking
{
	public class RankingMenuWindowDirector
	{
		public RankingMenuWindowDirector()
		{
		}

		public RankingMenuWindow Create(IRankingMenuWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetPvPRankingButtonCommand();
			builder.SetGvGRankingButtonCommand();
			builder.SetLeagueRankingButtonCommand();
			builder.SetCloseButtonCommand();
			builder.SetHelpBookElement();
			return builder.GetWindow();
		}
	}
}
