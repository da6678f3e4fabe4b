/// <summary>
/// Builds the PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_RESULT request, whose body is empty.
/// </summary>
public class TotalPointRankingEventResultRequestPacket : RequestPacket
{
	public TotalPointRankingEventResultRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_RESULT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
