/// <summary>
/// Requests one character's guild permissions. The body is the single int character number given to
/// the constructor.
/// </summary>
public class GuildPermissionGetRequest : RequestPacket
{
  private int charactor_no;

  public GuildPermissionGetRequest(int charactor_no)
  {
    this.charactor_no = charactor_no;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_GUILD_PERMISSION_GET_KBN;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteInt(this.charactor_no);
  }
}
