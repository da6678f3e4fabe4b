/*
 * Requests the best-ranking list for one course: the course is cast to a single byte before
 * writing, followed by a bool that selects last week.
 */
using UnityEngine;

public class TechnicalBattleBestRankingListRequest : RequestPacket
{
    public TechnicalBattleBestRankingListRequest( int course, bool is_last_week )
	{
		this.course = course;
		this.is_last_week = is_last_week;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_TECHNICAL_BATTLE_BEST_RANKING_LIST; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte( (byte)course );
		request.WriteBool( is_last_week );
	}

	private int course;
	private bool is_last_week;
}
