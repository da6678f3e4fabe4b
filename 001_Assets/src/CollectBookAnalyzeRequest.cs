/// <summary>
/// Sends PACKET_TYPE_COLLECTBOOK_ANALYZE for one item; the body is only target_item_uid, written as
/// a 64-bit value with WriteLongLong.
/// </summary>
public class CollectBookAnalyzeRequest : RequestPacket
{
	private long target_item_uid;

	public CollectBookAnalyzeRequest(long target_item_uid)
	{
		this.target_item_uid = target_item_uid;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_COLLECTBOOK_ANALYZE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(target_item_uid);
	}
}
