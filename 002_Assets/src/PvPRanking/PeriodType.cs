namespace PvPRanking
{
    public enum PeriodType
    {
        ThisWeek = 0,
        LastWeek = 1
    }
}
