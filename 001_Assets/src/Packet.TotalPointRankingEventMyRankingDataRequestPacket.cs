/// <summary>
/// Builds the PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_MY_RANKING_DATA request, whose body is the
/// dataRange int from the constructor, sent unchanged with no range check.
/// </summary>
public class TotalPointRankingEventMyRankingDataRequestPacket : RequestPacket
{
	public TotalPointRankingEventMyRankingDataRequestPacket(int in_dataRange)
	{
		this.dataRange = in_dataRange;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_MY_RANKING_DATA;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.dataRange);
	}

	private int dataRange;
}
