/// <summary>
/// Sends PACKET_TYPE_CHALLENGEITEM_EXPERT whose entire body is cost_item_uid, the 64-bit item uid
/// fixed at construction and written with WriteLongLong.
/// </summary>
public class ChallengeItemExpertRequest : RequestPacket
{
	private long cost_item_uid;

	public ChallengeItemExpertRequest(long cost_item_uid)
	{
		this.cost_item_uid = cost_item_uid;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHALLENGEITEM_EXPERT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(cost_item_uid);
	}
}
