/// <summary>
/// Sets a character's guild permissions. It writes the character number as an int, then the scout
/// permission and the garage permission as bools, in that order.
/// </summary>
public class GuildPermissionSetRequest : RequestPacket
{
  private int charactor_no;
  private bool scout_permission;
  private bool garage_permission;

  public GuildPermissionSetRequest(int charactor_no, bool scout_permission, bool garage_permission)
  {
    this.charactor_no = charactor_no;
    this.scout_permission = scout_permission;
    this.garage_permission = garage_permission;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_GUILD_PERMISSION_SET_KBN;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteInt(this.charactor_no);
    request.WriteBool(this.scout_permission);
    request.WriteBool(this.garage_permission);
  }
}
