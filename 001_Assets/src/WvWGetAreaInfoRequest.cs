/// <summary>
/// Sends PACKET_TYPE_WVW_GET_AREA_INFO with an empty body; it carries no fields at all.
/// </summary>
public class WvWGetAreaInfoRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_WVW_GET_AREA_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
