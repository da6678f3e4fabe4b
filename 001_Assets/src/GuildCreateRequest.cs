/// <summary>
/// Requests the creation of a guild. The body is the guild name string followed by the money cost
/// as an int.
/// </summary>
public class GuildCreateRequest : RequestPacket
{
  private string name;
  private int cost_money;

  public GuildCreateRequest(string name, int cost_money)
  {
    this.name = name;
    this.cost_money = cost_money;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_GUILD_MAKE_KBN;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteStdString(this.name, false);
    request.WriteInt(this.cost_money);
  }
}
