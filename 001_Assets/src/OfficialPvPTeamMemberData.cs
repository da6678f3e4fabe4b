/// <summary>
/// Describes one team member: character number, name, level and featureNo.
/// </summary>
public struct OfficialPvPteamMemberData
{
    public int char_no;
    public string charName;
    public int level;
    public int featureNo;
}
