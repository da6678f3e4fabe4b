/// <summary>
/// Pairs a guild number with its score and its final score.
/// </summary>
public struct OGvGGetGuildData
{
    public int guild_no;
    public int score;
    public int final_score;
}
