/// <summary>
/// Sends PACKET_TYPE_CHALLENGEITEM_PAY for one floor; the body holds nothing but floor_id written
/// as an int.
/// </summary>
public class ChallengeItemPayRequest : RequestPacket
{
	private int floor_id;

	public ChallengeItemPayRequest(int floor_id)
	{
		this.floor_id = floor_id;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHALLENGEITEM_PAY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(floor_id);
	}
}
