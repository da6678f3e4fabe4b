/// <summary>
/// Sets guild recruitment. It writes the guild number, the member amount as one byte (0 to 255),
/// the minimum and maximum levels as shorts, the message text and then the policy.
/// </summary>
public class GuildRecruitSetRequest : RequestPacket
{
  private int? guild_no;
  private byte amount;
  private short lv_min;
  private short lv_max;
  private string message;
  private int? policy;

  public GuildRecruitSetRequest(int? guild_no, byte amount, short lv_min, short lv_max, string message, int? policy)
  {
    this.guild_no = guild_no;
    this.amount = amount;
    this.lv_min = lv_min;
    this.lv_max = lv_max;
    this.message = message;
    this.policy = policy;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_GUILD_RECRUITMENT_SET_KBN;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    // A null guild number and a null policy are both written as int 0, so the layout stays fixed.
    request.WriteInt(this.guild_no.HasValue ? this.guild_no.Value : 0);
    request.WriteByte(this.amount);
    request.WriteShort(this.lv_min);
    request.WriteShort(this.lv_max);
    request.WriteStdString(this.message, true);
    request.WriteInt(this.policy.HasValue ? this.policy.Value : 0);
  }
}
