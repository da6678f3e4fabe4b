/// <summary>
/// Sends a party invitation. It writes the target character number as an int, then the message text
/// through WriteStdString with its flag set to false.
/// </summary>
public class PartyInviteAskRequest : RequestPacket
{
  private int target_chara_no;
  private string message;

  public PartyInviteAskRequest(int target_chara_no, string message)
  {
    this.target_chara_no = target_chara_no;
    this.message = message;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_PARTY_INVITE_ASK_KBN;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteInt(this.target_chara_no);
    request.WriteStdString(this.message, false);
  }
}
