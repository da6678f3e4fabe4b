/// <summary>
/// 各種大会戦[O]PvPチーム情報取得要求
/// </summary>
public class OPvPGetTeamInfoRequest : RequestPacket {
	public int tournamentNo;
	public int teamNo;
	/// <summary>
	/// The parameters come tournament first, then team, the same order they are written in.
	/// </summary>
	public OPvPGetTeamInfoRequest( int tounNo, int team_no )
	{
		tournamentNo = tounNo;
		teamNo = team_no;
	}

	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_TEAM_INFO; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is tournamentNo then teamNo, two ints for
		// PACKET_TYPE_OFFICIAL_PVP_GET_TEAM_INFO.
		request.WriteInt( tournamentNo );
		request.WriteInt( teamNo );
	}
	#endregion RequestPacket 実装
}
