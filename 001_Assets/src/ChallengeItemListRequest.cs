/// <summary>
/// Requests PACKET_TYPE_CHALLENGEITEM_LIST_v2 for one floor; the body is just floor_id written as a
/// four-byte int.
/// </summary>
public class ChallengeItemListRequest : RequestPacket
{
	private int floor_id;

	public ChallengeItemListRequest(int floor_id)
	{
		this.floor_id = floor_id;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHALLENGEITEM_LIST_v2;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(floor_id);
	}
}
