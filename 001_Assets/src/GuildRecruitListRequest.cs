/// <summary>
/// Requests a page of guild recruitment listings. The body is one int, the guild number the page
/// starts from.
/// </summary>
public class GuildRecruitListRequest : RequestPacket
{
  private int start_guild_no;

  public GuildRecruitListRequest(int start_guild_no)
  {
    this.start_guild_no = start_guild_no;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_GUILD_RECRUITMENT_LIST_KBN;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteInt(this.start_guild_no);
  }
}
