/// <summary>
/// Sends PACKET_TYPE_SIEGE_INFO_DETAIL with an empty body; it carries no fields at all.
/// </summary>
public class FortInfoDetailRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SIEGE_INFO_DETAIL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
