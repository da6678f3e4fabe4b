
/// <summary>
/// Authentication seed request defined solely by its packet type; its body is empty.
/// </summary>
public class AuthenticationSeedRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_XIGNCODE_AUTHENTICATION_SEED;
		}
	}

	public AuthenticationSeedRequest()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
