/*
 * Requests a guild's members for one technical battle. The body is the battle id and the guild
 * number as ints, then a bool that selects last week's data, in that fixed order.
 */
using UnityEngine;

public class TechnicalBattleGuildMemberListRequest : RequestPacket
{
    public TechnicalBattleGuildMemberListRequest( int techId, int guildNo, bool isLastWeek )
	{
		tech_id = techId;
		guild_no = guildNo;
		is_last_week = isLastWeek;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_TECHNICAL_BATTLE_GUILD_MEMBER_LIST; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt( tech_id );
		request.WriteInt( guild_no );
		request.WriteBool( is_last_week );
	}

	private int tech_id;
	private int guild_no;
	private bool is_last_week;
}
