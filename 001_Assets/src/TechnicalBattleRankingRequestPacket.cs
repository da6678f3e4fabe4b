/*
 * Requests one technical battle's ranking: the battle id as an int, then a bool that selects last
 * week's ranking instead of the current one.
 */
using UnityEngine;

public class TechnicalBattleRankingRequestPacket : RequestPacket
{
    public TechnicalBattleRankingRequestPacket( int tech_id, bool is_last_week )
	{
		this.tech_id = tech_id;
		this.is_last_week = is_last_week;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_TECHNICAL_BATTLE_RANKING; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt( tech_id );
		request.WriteBool( is_last_week );
	}

	private int tech_id;
	private bool is_last_week;
}
