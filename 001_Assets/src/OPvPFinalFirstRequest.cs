/// <summary>
/// ＯＰｖＰ決勝一回戦要求
/// </summary>
public class OPvPFinalFirstRequest : RequestPacket {
	public int tournamentNo;
	/// <summary>
	/// Stores the tournament number as given; it is the only state this request holds.
	/// </summary>
	public OPvPFinalFirstRequest( int tounNo )
	{
		tournamentNo = tounNo;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_PVP_FINAL_FIRST; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The tournament number is the entire body of PACKET_TYPE_OFFICIAL_PVP_FINAL_FIRST.
		request.WriteInt( tournamentNo );
	}
	#endregion RequestPacket 実装
}
