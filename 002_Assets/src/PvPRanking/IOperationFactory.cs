namespace PvPRanking
{
	public interface IOperationFactory
	{
		IPvPRankingAcquisition CreatePvPRankingAcquisition();

		IGvGRankingAcquisition CreateGvGRankingAcquisition();

		ILeagueRankingAcquisition CreateLeagueRankingAcquisition();
	}
}
