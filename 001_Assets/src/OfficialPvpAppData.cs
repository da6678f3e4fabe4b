/// <summary>
/// Wraps just one field, a character number, in its own value type.
/// </summary>
public struct OfficialPvpAppData
{
    public int char_no;
}
