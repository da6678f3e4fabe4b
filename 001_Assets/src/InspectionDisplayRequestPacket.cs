public class InspectionDisplayRequestPacket : RequestPacket
{
  private bool isEnabled;

  public InspectionDisplayRequestPacket(bool isEnabled)
  {
    this.isEnabled = isEnabled;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_INSPECTION_DISPLAY;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteBool(this.isEnabled);
  }
}
