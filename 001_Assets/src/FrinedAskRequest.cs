/// <summary>
/// Sends a friend invitation. It writes the target character number as an int, then the message
/// text through WriteStdString with its flag set to false.
/// </summary>
public class FrinedAskRequest : RequestPacket
{
  private int target_chara_no;
  private string message;

  public FrinedAskRequest(int target_chara_no, string message)
  {
    this.target_chara_no = target_chara_no;
    this.message = message;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_FRIEND_ASK_KBN;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteInt(this.target_chara_no);
    request.WriteStdString(this.message, false);
  }
}
