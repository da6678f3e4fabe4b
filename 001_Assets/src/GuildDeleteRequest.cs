/// <summary>
/// Requests the deletion of a guild. The constructor sets guild_no to 0, so the body is always a
/// single int zero.
/// </summary>
public class GuildDeleteRequest : RequestPacket
{
  private int guild_no;

  public GuildDeleteRequest()
  {
    this.guild_no = 0;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_GUILD_DELETE_KBN;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteInt(this.guild_no);
  }
}
