using PvPRanking;
using Xunit;

namespace Game.Tests.PvpWvw
{
    // The ranking boards (PvPRankingAcquisition, GvGRankingAcquisition, LeagueRankingAcquisition) turn the
    // server's total ranking rows into bars with PvPTotalRankingContext and show "my" row below the list.
    public class PvPRankingContextTests
    {
        static PvpTotalRanking Row(int no, string name, int point, int rank = -1, int leagueRank = 0, int leagueRankingRank = 0)
        {
            return new PvpTotalRanking { character_no = no, name = name, level = 50, pvp_point = point, rankingRank = rank, league_rank = leagueRank, league_RankingRank = leagueRankingRank };
        }

        [Fact]
        public void PvPBarsTakeTheServerRankElseTheirPlaceAndFindMyRow()
        {
            var context = new PvPTotalRankingContext(7, (int)RankingType.PvP);
            context.GetRankingDatas(new[] { Row(3, "a", 900, 1), Row(7, "me", 800), Row(9, "c", 800, 2) });

            Assert.Equal(new[] { 1, 2, 2 }, System.Array.ConvertAll(context.ranking_list, b => b.ranking));
            Assert.Equal(800, context.my_ranking.score);
            Assert.Equal("me", context.my_ranking.name);
            Assert.Equal((int)RankingType.PvP, context.my_ranking.ranking_type);
        }

        [Fact]
        public void LeagueBarsUseTheLeagueRankingAndRank()
        {
            var context = new PvPTotalRankingContext(1, (int)RankingType.League);
            context.GetRankingDatas(new[] { Row(5, "x", 300, 1, leagueRank: 4, leagueRankingRank: 12) });

            Assert.Equal(12, context.ranking_list[0].ranking);
            Assert.Equal(4, context.ranking_list[0].league_rank);
        }

        [Fact]
        public void NoRowOfMineLeavesMyRankingEmpty()
        {
            var context = new PvPTotalRankingContext(42, (int)RankingType.GvG);
            context.GetRankingDatas(new[] { Row(1, "guild", 10) });
            Assert.Null(context.my_ranking);

            context.GetRankingDatas(null);
            Assert.Empty(context.ranking_list);
        }
    }
}
