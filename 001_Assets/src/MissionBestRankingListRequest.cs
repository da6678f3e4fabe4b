/// <summary>
/// Requests the mission best-ranking list for one ranking mode, which is stored as an int and sent
/// as a single byte.
/// </summary>
public class MissionBestRankingListRequest : RequestPacket
{
	public enum Mode
	{
		single = 1,	// 個人
		party = 2,	// パーティ
		guild = 3,	// ギルド
	}

	public MissionBestRankingListRequest(Mode cource)
	{
		this.cource = (int)cource;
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
		// The declared mode values 1 to 3 fit in one byte, so the cast keeps them intact.
		request.WriteByte((byte)this.cource);
	}

	private int cource;
}
