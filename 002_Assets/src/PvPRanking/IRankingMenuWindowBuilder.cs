namespace PvPRanking
{
	public interface IRankingMenuWindowBuilder
	{
		void CreateWindow();

		void SetPvPRankingButtonCommand();

		void SetGvGRankingButtonCommand();

		void SetLeagueRankingButtonCommand();

		void SetCloseButtonCommand();

		void SetHelpBookElement();

		RankingMenuWindow GetWindow();
	}
}
