/// <summary>
/// Removes a friend. The body is a single int, the target character number given to the
/// constructor.
/// </summary>
public class FrinedDelRequest : RequestPacket
{
  private int target_chara_no;

  public FrinedDelRequest(int target_chara_no)
  {
    this.target_chara_no = target_chara_no;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_FRIEND_DEL_KBN;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteInt(this.target_chara_no);
  }
}
