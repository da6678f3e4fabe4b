/// <summary>
/// Changes party settings. The body is two bools, experience sharing first and level sync second,
/// and this order must match what the server reads.
/// </summary>
public class SetPartySettingRequest : RequestPacket
{
  private bool isShareExp;
  private bool isLevelSync;

  public SetPartySettingRequest(bool isShareExp, bool isLevelSync)
  {
    this.isShareExp = isShareExp;
    this.isLevelSync = isLevelSync;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_PARTY_SET_SETTING;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteBool(this.isShareExp);
    request.WriteBool(this.isLevelSync);
  }
}
