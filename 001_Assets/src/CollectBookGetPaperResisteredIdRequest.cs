/// <summary>
/// Sends PACKET_TYPE_COLLECTBOOK_GET_PAPER_REG_ID for a registered paper; the body carries only
/// registered_paper_uid, written as a 64-bit value through WriteLongLong.
/// </summary>
public class CollectBookGetPaperResisteredIdRequest : RequestPacket
{
	private long registered_paper_uid;

	public CollectBookGetPaperResisteredIdRequest(long registered_paper_uid)
	{
		this.registered_paper_uid = registered_paper_uid;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_COLLECTBOOK_GET_PAPER_REG_ID;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(registered_paper_uid);
	}
}
