/// <summary>
/// Builds the PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_RANKING request. The body writes startIndex
/// first and dataCount second as two ints, so swapping the constructor arguments changes the
/// request.
/// </summary>
public class TotalPointRankingEventRankingRequestPacket : RequestPacket
{
	public TotalPointRankingEventRankingRequestPacket(int in_startIndex, int in_dataCount)
	{
		this.startIndex = in_startIndex;
		this.dataCount = in_dataCount;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_RANKING;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.startIndex);
		request.WriteInt(this.dataCount);
	}

	private int startIndex;

	private int dataCount;
}
