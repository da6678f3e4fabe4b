/// <summary>
/// Answers a friend request. The body is the target character number as an int, followed by the yes
/// or no choice as a bool.
/// </summary>
public class FrinedAnswerRequest : RequestPacket
{
  private int target_chara_no;
  private bool yes;

  public FrinedAnswerRequest(int target_chara_no, bool yes)
  {
    this.target_chara_no = target_chara_no;
    this.yes = yes;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_FRIEND_ANSWER_KBN;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteInt(this.target_chara_no);
    request.WriteBool(this.yes);
  }
}
