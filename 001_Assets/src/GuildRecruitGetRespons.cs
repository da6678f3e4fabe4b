/// <summary>
/// Reads guild recruiting settings: member amount, level range, message and policy.
/// </summary>
public class GuildRecruitGetRespons : ResponsePacket
{
    public string message = string.Empty;
    public byte amount;
    public short lv_min;
    public short lv_max;
    public int policy;

    public override bool ReadResponse(BinaryInputStream response)
    {
        // A leading byte comes before the settings and is read only to skip it.
        response.ReadByte();
        this.amount = response.ReadByte();
        this.lv_min = response.ReadShort();
        this.lv_max = response.ReadShort();
        this.message = response.ReadStdString(true);
        this.policy = response.ReadInt();
        return true;
    }
}
