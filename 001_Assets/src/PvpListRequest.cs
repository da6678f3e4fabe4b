/*
 * Builds a PvP room list query. One constructor searches by team type and can switch on count
 * mode. The other targets a tournament number. Each leaves the other's fields at fixed values, and
 * WriteRequestBody writes all six fields in one fixed order.
 */
using UnityEngine;

public class PvpListRequest : RequestPacket
{
	private int serch_organize_type;

	private PvpRoomMode serch_mode;

	private int tournamentNo;

	private bool is_inspection;

	private PvRuleElement.TeamType search_teamType;

	private bool is_count_mode;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PVP_LIST_ROOM;
		}
	}

	/// <summary>
	/// The tournament number is fixed at 0 for this search.
	/// </summary>
	public PvpListRequest(bool is_inspection, int serch_organize_type, PvpRoomMode serch_mode, PvRuleElement.TeamType search_teamType, bool is_count_mode)
	{
		this.is_inspection = is_inspection;
		this.serch_organize_type = serch_organize_type;
		this.serch_mode = serch_mode;
		tournamentNo = 0;
		this.search_teamType = search_teamType;
		this.is_count_mode = is_count_mode;
	}

	/// <summary>
	/// Sets the team type to SEACH_INVALID and turns count mode off, so only the tournament number
	/// narrows the search.
	/// </summary>
	public PvpListRequest(bool is_inspection, int serch_organize_type, PvpRoomMode serch_mode, int tournamentNo)
	{
		this.is_inspection = is_inspection;
		this.serch_organize_type = serch_organize_type;
		this.serch_mode = serch_mode;
		this.tournamentNo = tournamentNo;
		search_teamType = PvRuleElement.TeamType.SEACH_INVALID;
		is_count_mode = false;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The organize type, mode and team type are each cast to one byte, while the tournament
		// number stays a full int.
		request.WriteByte((byte)serch_organize_type);
		request.WriteByte((byte)serch_mode);
		request.WriteInt(tournamentNo);
		request.WriteBool(is_inspection);
		request.WriteByte((byte)search_teamType);
		request.WriteBool(is_count_mode);
	}
}
