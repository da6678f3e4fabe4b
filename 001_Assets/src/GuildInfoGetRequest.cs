/// <summary>
/// Requests guild information. It writes the guild number as an int, then three bool flags in a
/// fixed order that select whether members, login data and ability data are included.
/// </summary>
public class GuildInfoGetRequest : RequestPacket
{
  private int guild_no;
  private bool include_member;
  private bool request_login;
  private bool request_ability;

  public GuildInfoGetRequest(int guild_no, bool include_member, bool request_login, bool request_ability)
  {
    this.guild_no = guild_no;
    this.include_member = include_member;
    this.request_login = request_login;
    this.request_ability = request_ability;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteInt(this.guild_no);
    request.WriteBool(this.include_member);
    request.WriteBool(this.request_login);
    request.WriteBool(this.request_ability);
  }
}
