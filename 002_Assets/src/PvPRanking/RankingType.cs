namespace PvPRanking
{
    public enum RankingType
    {
        PvP = 0,
        GvG = 1,
        League = 2
    }
}
