/// <summary>
/// Updates guild information. Every value is optional, and missing values are written as defaults
/// so the body layout never changes.
/// </summary>
public class GuildInfoSetRequest : RequestPacket
{
  private int? guild_no;
  private int? leader_no;
  private string new_name;
  private string new_message;

  public GuildInfoSetRequest(int? guild_no, int? leader_no, string new_name, string new_message)
  {
    this.guild_no = guild_no;
    this.leader_no = leader_no;
    this.new_name = new_name;
    this.new_message = new_message;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_GUILD_INFO_SET_KBN;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    // A missing guild or leader number is sent as 0, and a null name or message is sent as an
    // empty string.
    request.WriteInt(this.guild_no.HasValue ? this.guild_no.Value : 0);
    request.WriteInt(this.leader_no.HasValue ? this.leader_no.Value : 0);
    request.WriteStdString(this.new_name ?? string.Empty, false);
    request.WriteStdString(this.new_message ?? string.Empty, true);
  }
}
