/// <summary>
/// Asks for information about nearby characters on the map; the body is empty.
/// </summary>
public class NearCharacterInfoRequest : RequestPacket
{
	public NearCharacterInfoRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MAP_NEAR_SESSION;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
