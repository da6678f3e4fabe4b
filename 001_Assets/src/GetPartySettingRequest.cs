/// <summary>
/// Requests party settings by packet type alone; the body writes no bytes.
/// </summary>
public class GetPartySettingRequest : RequestPacket
{
  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_PARTY_GET_SETTING;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
  }
}
