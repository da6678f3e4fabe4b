namespace PvPRanking
{
	public interface IRankingWindowBuilder
	{
		void CreateWindow();

		void InitPullDown();

		void SetRankingListAcquisition();

		void SetSearchType();

		void SetJobType();

		void SetPeriodType();

		void SetRankingType();

		void SetBackButtonCommand();

		void SetBackButtonCommandLeagueOnly();

		void UpdateRankingList();

		void DisableRankingTypePullDownButton();

		RankingWindow GetWindow();
	}
}
