/// <summary>
/// Builds the PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_INIT request, which sends an empty body.
/// </summary>
public class TotalPointRankingEventDataInitRequest : RequestPacket
{
	public TotalPointRankingEventDataInitRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_INIT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
