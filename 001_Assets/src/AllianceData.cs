/// <summary>
/// Plain field holders for an alliance application result and an alliance record.
/// </summary>
public struct AllianceApp
{
    public string guild_name;
    public int res;
}

public struct AllianceData
{
    public int alli_no;
    public int guild_no;
    public string guild_name;
    public int recruting_flg;
    public int alliance_cnt;
    public int delete_flg;
    public long join_time;
}
