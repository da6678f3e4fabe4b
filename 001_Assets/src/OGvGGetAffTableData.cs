/// <summary>
/// Links a character to a guild with a possTimes count and final flag.
/// </summary>
public struct OGvGGetAffTableData
{
    public int char_no;
    public int guild_no;
    public int possTimes;
    public int final_flg;
}
