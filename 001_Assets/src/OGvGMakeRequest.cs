/// <summary>
/// 大会戦[O]_GvG 申請要求
/// </summary>
public class OGvGMakeRequest : RequestPacket {
	public int tournamentNo;
	/// <summary>
	/// The constructor parameter tounNo is stored unchanged as tournamentNo; no range check is
	/// made.
	/// </summary>
	public OGvGMakeRequest( int tounNo )
	{
		tournamentNo = tounNo;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_GVG_ENTRY; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The tournament number is the only value sent with PACKET_TYPE_OFFICIAL_GVG_ENTRY.
		request.WriteInt( tournamentNo );
	}
	#endregion RequestPacket 実装
}
