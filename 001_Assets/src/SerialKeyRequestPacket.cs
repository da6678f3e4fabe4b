/// <summary>
/// Builds a serial-key event request whose body is only the event id, written as one int.
/// </summary>
public class SerialKeyRequestPacket : RequestPacket
{
	public SerialKeyRequestPacket(int eventId)
	{
		this.eventId = eventId;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_EVENT_SERIALKEY; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(eventId);
	}

	public int eventId;
};
