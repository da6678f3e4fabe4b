
/// <summary>
/// Requests status-up info for one item by sending its 64-bit uid as the entire body.
/// </summary>
public class GetItemStatusRequest : RequestPacket
{
	public long item_uid;

	public PacketType packetType => PacketType.PACKET_TYPE_ITEM_STATUSUP_INFO;

	public GetItemStatusRequest(long item_uid)
	{
		this.item_uid = item_uid;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
	}
}
