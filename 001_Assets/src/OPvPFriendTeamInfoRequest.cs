/// <summary>
/// OPvP参加者一覧要求
/// </summary>
public class OPvPFriendTeamInfoRequest : RequestPacket {
	public int tournamentNo;
	/// <summary>
	/// Stores the tournament number as given; it is the only state this request holds.
	/// </summary>
	public OPvPFriendTeamInfoRequest( int tounNo )
	{
		tournamentNo = tounNo;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_FRIEND_TEAM_INFO; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// One int, the tournament number, is the whole
		// PACKET_TYPE_OFFICIAL_PVP_GET_FRIEND_TEAM_INFO body.
		request.WriteInt( tournamentNo );
	}
	#endregion RequestPacket 実装
}
