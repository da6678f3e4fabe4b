
/// <summary>
/// Mapping request that writes no body bytes; only its packet type is sent.
/// </summary>
public class GetProcessMappingRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GET_MAPPING;
		}
	}

	public GetProcessMappingRequest()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
