public class MissionBestRankingListRequest : RequestPacket
{
	public MissionBestRankingListRequest(int cource)
	{
		this.cource = cource;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MISSION_BEST_RANKING_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)this.cource);
	}

	private int cource;
}
