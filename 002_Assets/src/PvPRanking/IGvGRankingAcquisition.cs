namespace PvPRanking
{
    public interface IGvGRankingAcquisition : IRankingListAcquisition
    {
        PeriodType period_type { get; set; }
    }
}
