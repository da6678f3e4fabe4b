
/// <summary>
/// Event character reset request carrying nothing beyond its packet type.
/// </summary>
public class EventCharacterResetRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EVENT_CHARACTER_RESET;
		}
	}

	public EventCharacterResetRequest()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
