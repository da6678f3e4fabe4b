
/// <summary>
/// Requests the event result by packet type alone, with an empty body.
/// </summary>
public class Event201509GetResultRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EV201509_GET_RESULT;
		}
	}

	public Event201509GetResultRequest()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
