namespace PvPRanking
{
    public enum SearchType
    {
        All = 0,
        Feature = 1
    }
}
