/// <summary>
/// Requests the PvP count result; only the packet type is sent, with no body.
/// </summary>
public class PvpCountResultRequest : RequestPacket
{
	public PvpCountResultRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PVP_COUNT_RESULT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
