/// <summary>
/// Sends PACKET_TYPE_WVW_GET_FIELD_INFO with an empty body; it carries no fields at all.
/// </summary>
public class WvWGetFieldInfoRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_WVW_GET_FIELD_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
