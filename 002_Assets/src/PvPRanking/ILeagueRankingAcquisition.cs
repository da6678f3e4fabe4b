namespace PvPRanking
{
    public interface ILeagueRankingAcquisition : IRankingListAcquisition
    {
        SearchType search_type { get; set; }

        int job_id { get; set; }

        PeriodType period_type { get; set; }
    }
}
