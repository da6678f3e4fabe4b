/// <summary>
/// Loads the black list; the request has no body beyond its packet type.
/// </summary>
public class BlackListGetRequest : RequestPacket
{
	public BlackListGetRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_BLACKLIST_LOAD;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
