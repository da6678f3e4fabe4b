/// <summary>
/// Reports one setup event to the server. The body is only the enum value written as one byte, so
/// TitleSetup, for example, writes 3.
/// </summary>
public class KpiEventRequest : RequestPacket
{
  private KpiEventRequest.KpiType type;

  public KpiEventRequest(KpiEventRequest.KpiType type)
  {
    this.type = type;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_KPIEVENT;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteByte((byte) this.type);
  }

  public enum KpiType
  {
    GameSetup = 1,
    MakingSetup = 2,
    TitleSetup = 3,
  }
}
