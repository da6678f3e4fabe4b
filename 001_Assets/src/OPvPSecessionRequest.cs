/// <summary>
/// 大会戦OPvPチームからの自発的な脱退要求
/// </summary>
public class OPvPSecessionRequest : RequestPacket {
	public string teamName;
	public int tournamentNo;
	/// <summary>
	/// Stores the team name and tournament number as given; a null teamName reaches WriteStdString
	/// unchanged.
	/// </summary>
	public OPvPSecessionRequest( string teamNameW,int tounNo )
	{
		teamName = teamNameW;
		tournamentNo = tounNo;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_PVP_SECESSION; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The string comes first, then the int: teamName through WriteStdString with false, then
		// tournamentNo.
		request.WriteStdString( teamName, false );
		request.WriteInt( tournamentNo );

	}
	#endregion RequestPacket 実装
}
