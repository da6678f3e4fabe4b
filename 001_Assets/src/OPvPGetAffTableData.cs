/// <summary>
/// Holds a team number with a possTimes count and a final flag.
/// </summary>
public struct OPvPGetAffTableData
{
    public int team_no;
    public int possTimes;
    public int final_flg;
}
