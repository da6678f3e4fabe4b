/// <summary>
/// Asks for PACKET_TYPE_AREA_PARTY_GET_MY_ACCEPT_PARTY; the request writes no body bytes at all.
/// </summary>
public class AreaPartyGetMyAcceptPartyRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_AREA_PARTY_GET_MY_ACCEPT_PARTY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
