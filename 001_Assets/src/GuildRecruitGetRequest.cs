/// <summary>
/// Requests a guild's recruitment details. A missing guild number is sent as 0, so the body is
/// always one int.
/// </summary>
public class GuildRecruitGetRequest : RequestPacket
{
  private int? guild_no;

  public GuildRecruitGetRequest(int? guild_no)
  {
    this.guild_no = guild_no;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_GUILD_RECRUITMENT_GET_KBN;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteInt(this.guild_no.HasValue ? this.guild_no.Value : 0);
  }
}
