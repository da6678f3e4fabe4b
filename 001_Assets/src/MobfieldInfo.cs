/// <summary>
/// Identifies a mob field by number and channel, with a connection percentage.
/// </summary>
public struct MobfieldInfo
{
    public int field_no;
    public int channel;
    public int connection_status_percent;
}
