/// <summary>
/// Requests the achievement status list with an empty body; only the packet type is sent.
/// </summary>
public class AchieveStatusListRequest : RequestPacket
{
	public AchieveStatusListRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ACHIEVE_STATUS_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
