
/// <summary>
/// Inspection notice request; the packet type is the whole message, since the body is empty.
/// </summary>
public class InspectionNotifyRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INSPECTION_NOTIFY;
		}
	}

	public InspectionNotifyRequestPacket()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
