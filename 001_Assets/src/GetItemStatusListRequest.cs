
/// <summary>
/// Item status-up info list request with an empty body, identified by packet type alone.
/// </summary>
public class GetItemStatusListRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ITEM_STATUSUP_INFO_LIST;
		}
	}

	public GetItemStatusListRequest()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
