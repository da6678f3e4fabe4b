/*
 * Runs the ranking window builder steps in a fixed order; both methods set the list acquisition
 * and every filter type before UpdateRankingList, and differ only in the back button and the final
 * pull-down lock.
 */
namespace PvPRanking
{
	public class RankingWindowDirector
	{
		public RankingWindowDirector()
		{
		}

		public RankingWindow Create(IRankingWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.InitPullDown();
			builder.SetRankingListAcquisition();
			builder.SetSearchType();
			builder.SetJobType();
			builder.SetPeriodType();
			builder.SetRankingType();
			builder.SetBackButtonCommand();
			builder.UpdateRankingList();
			return builder.GetWindow();
		}

		public RankingWindow CreateLeagueOnly(IRankingWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.InitPullDown();
			builder.SetRankingListAcquisition();
			builder.SetSearchType();
			builder.SetJobType();
			builder.SetPeriodType();
			builder.SetRankingType();
			builder.SetBackButtonCommandLeagueOnly();
			builder.UpdateRankingList();
			builder.DisableRankingTypePullDownButton();
			return builder.GetWindow();
		}
	}
}
