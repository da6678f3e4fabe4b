/// <summary>
/// Fetches everyday login information; only the packet type is sent, with no body.
/// </summary>
public class EverydayLoginGetInfoRequest : RequestPacket
{
	public EverydayLoginGetInfoRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EVERYDAYLOGIN_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
