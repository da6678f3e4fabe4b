/// <summary>
/// Builds the PACKET_TYPE_WVW_GET_SERVER_INFO request, which sends an empty body.
/// </summary>
public class WvWGetServerInfoRequestPacket : RequestPacket
{
	public WvWGetServerInfoRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_WVW_GET_SERVER_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
