/// <summary>
/// Sends PACKET_TYPE_SIEGE_INFO_LIST with an empty body; it carries no fields at all.
/// </summary>
public class FortInfoListRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SIEGE_INFO_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
