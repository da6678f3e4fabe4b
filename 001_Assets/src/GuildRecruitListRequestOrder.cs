/// <summary>
/// Requests an ordered page of recruitment listings. It writes the start index as an int, then a
/// bool saying whether a level check is needed.
/// </summary>
public class GuildRecruitListRequestOrder : RequestPacket
{
  private int start_index;
  private bool need_level_check;

  public GuildRecruitListRequestOrder(int start, bool level_check)
  {
    this.start_index = start;
    this.need_level_check = level_check;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_GUILD_RECRUITMENT_LIST_ORDER;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteInt(this.start_index);
    request.WriteBool(this.need_level_check);
  }
}
