/// <summary>
/// Pairs a character name with an integer rec value.
/// </summary>
public struct OfficialPvPAppRecData
{
    public string charName;
    public int rec;
}
