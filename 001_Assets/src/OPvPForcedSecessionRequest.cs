/// <summary>
/// 大会戦OPvPチームからの強制脱退要求
/// </summary>
public class OPvPForcedSecessionRequest : RequestPacket {
	public string teamName;
	public int char_no;
	public string charName;
	public int tournamentNo;
	/// <summary>
	/// Values are stored as given. A null name is passed on unchanged to WriteStdString.
	/// </summary>
	public OPvPForcedSecessionRequest( string teamNameW, int char_noW, string charNameW, int tounNo )
	{
		teamName = teamNameW;
		char_no = char_noW;
		charName = charNameW;
		tournamentNo = tounNo;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_PVP_FORCED_SECESSION; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{

		// The layout alternates string and int: teamName, char_no, charName, tournamentNo. Both
		// strings are written with WriteStdString and the same false argument.
		request.WriteStdString( teamName, false );
		request.WriteInt( char_no );
		request.WriteStdString( charName, false );
		request.WriteInt( tournamentNo );
	}
	#endregion RequestPacket 実装
}
