/// <summary>
/// 各種大会戦[O]PvPチームメンバ取得要求
/// </summary>
public class OPvPTeamMemberRequest : RequestPacket {
	public int tournamentNo;
	public int teamNo;
	/// <summary>
	/// Without a team number, teamNo is set to -1, and that -1 is still written as the second int.
	/// </summary>
	public OPvPTeamMemberRequest( int tounNo )
	{
		tournamentNo = tounNo;
		teamNo = -1;

	}
	public OPvPTeamMemberRequest( int tounNo, int teamNoW )
	{
		tournamentNo = tounNo;
		teamNo = teamNoW;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_PVP_TEAM_MEMBER; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Both overloads produce the same two-int body, tournamentNo then teamNo, so only the
		// teamNo value differs between them.
		request.WriteInt( tournamentNo );
		request.WriteInt( teamNo );
	}
	#endregion RequestPacket 実装
}
