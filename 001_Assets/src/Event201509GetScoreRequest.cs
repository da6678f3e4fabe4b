
/// <summary>
/// Event score request with an empty body, identified only by its detail packet type.
/// </summary>
public class Event201509GetScoreRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EV201509_GET_DETAIL;
		}
	}

	public Event201509GetScoreRequest()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
