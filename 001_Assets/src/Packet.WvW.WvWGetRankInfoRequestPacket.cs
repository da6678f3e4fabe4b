/// <summary>
/// Builds the PACKET_TYPE_WVW_GET_RANK_INFO request, which has no body.
/// </summary>
public class WvWGetRankInfoRequestPacket : RequestPacket
{
	public WvWGetRankInfoRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_WVW_GET_RANK_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
