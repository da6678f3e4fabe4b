/// <summary>
/// 申請要求
/// </summary>
public class OPvPAppRequest : RequestPacket {
	public int team_no;
	public int tournamentNo;
	/// <summary>
	/// Both values are stored as given, with no validation.
	/// </summary>
	public OPvPAppRequest( int team_noW, int tounNo )
	{
		team_no = team_noW;
		tournamentNo = tounNo;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_PVP_APPLICATION; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is team_no then tournamentNo, two ints for
		// PACKET_TYPE_OFFICIAL_PVP_APPLICATION.
		request.WriteInt( team_no );
		request.WriteInt( tournamentNo );
	}
	#endregion RequestPacket 実装
}
