/*
 * Creates the three ranking acquisition objects through a factory interface and keeps them in one
 * Operations instance, whose properties stay null until CreateOperations has run.
 */
namespace PvPRanking
{
	public class OperationFactory : IOperationFactory
	{
		public OperationFactory()
		{

		}

		public IPvPRankingAcquisition CreatePvPRankingAcquisition()
		{
			return new PvPRankingAcquisition();
		}

		public IGvGRankingAcquisition CreateGvGRankingAcquisition()
		{
			return new GvGRankingAcquisition();
		}

		public ILeagueRankingAcquisition CreateLeagueRankingAcquisition()
		{
			return new LeagueRankingAcquisition();
		}
	}


	public class Operations
	{
		public IPvPRankingAcquisition pvp_ranking_acquisition { get; set; }
		public IGvGRankingAcquisition gvg_ranking_acquisition { get; set; }
		public ILeagueRankingAcquisition league_ranking_acquisition { get; set; }

		public Operations()
		{
		}

		/// <summary>
		/// Every acquisition comes from the factory passed in here, so another IOperationFactory
		/// changes all three without touching the code that reads these properties.
		/// </summary>
		public void CreateOperations(IOperationFactory factory)
		{
			pvp_ranking_acquisition = factory.CreatePvPRankingAcquisition();
			gvg_ranking_acquisition = factory.CreateGvGRankingAcquisition();
			league_ranking_acquisition = factory.CreateLeagueRankingAcquisition();
		}
	}
}
