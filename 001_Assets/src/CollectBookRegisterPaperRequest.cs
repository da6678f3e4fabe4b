/// <summary>
/// Registers a paper against an item under PACKET_TYPE_COLLECTBOOK_REGISTER_PAPER; the body is
/// paper_uid as a 64-bit value followed by target_item_id as an int.
/// </summary>
public class CollectBookRegisterPaperRequest : RequestPacket
{
	private long paper_uid;

	private int target_item_id;

	public CollectBookRegisterPaperRequest(long paper_uid, int target_item_id)
	{
		this.paper_uid = paper_uid;
		this.target_item_id = target_item_id;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_COLLECTBOOK_REGISTER_PAPER;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(paper_uid);
		request.WriteInt(target_item_id);
	}
}
