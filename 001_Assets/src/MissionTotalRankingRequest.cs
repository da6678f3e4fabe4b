/// <summary>
/// Fetches the total ranking for one mission; the body carries only mission_no as a 32-bit int.
/// </summary>
public class MissionTotalRankingRequest : RequestPacket
{
	public MissionTotalRankingRequest(int mission_no)
	{
		this.mission_no = mission_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MISSION_TOTAL_RANKING;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.mission_no);
	}

	private int mission_no;
}
