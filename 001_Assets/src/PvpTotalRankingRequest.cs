/// <summary>
/// Requests the PvP total ranking for a course, written as the course byte, touNo, featureNo and
/// the last-week flag.
/// </summary>
public class PvpTotalRankingRequest : RequestPacket
{
	/// <summary>
	/// Both numbers default to 0 and is_last_week to false.
	/// </summary>
	public PvpTotalRankingRequest(PvpTotalRankingCorse corse)
	{
		this.corse = corse;
		this.touNo = 0;
		this.featureNo = 0;
		this.is_last_week = false;
	}

	public PvpTotalRankingRequest(PvpTotalRankingCorse corse, int touNoW)
	{
		this.corse = corse;
		this.touNo = touNoW;
		this.featureNo = 0;
		this.is_last_week = false;
	}

	public PvpTotalRankingRequest(PvpTotalRankingCorse corse, int touNoW, int featureNoW)
	{
		this.corse = corse;
		this.touNo = 0;
		this.featureNo = featureNoW;
		this.is_last_week = false;
	}

	/// <summary>
	/// This is the only constructor that can set is_last_week; the others leave it false.
	/// </summary>
	public PvpTotalRankingRequest(PvpTotalRankingCorse corse, int touNoW, int featureNoW, bool is_last_week)
	{
		this.corse = corse;
		this.touNo = 0;
		this.featureNo = featureNoW;
		this.is_last_week = is_last_week;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PVP_TOTAL_RANKING;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// corse is narrowed to one byte, so its enum values must fit in 0 to 255.
		request.WriteByte((byte)this.corse);
		request.WriteInt(this.touNo);
		request.WriteInt(this.featureNo);
		request.WriteBool(this.is_last_week);
	}

	private PvpTotalRankingCorse corse;

	public int touNo;

	public int featureNo;

	private bool is_last_week;
}
