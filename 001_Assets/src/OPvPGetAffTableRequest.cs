/// <summary>
/// ＯＰｖＰ参加一覧テーブル取得要求
/// </summary>
public class OPvPGetAffTableRequest : RequestPacket {
	public int tournamentNo;
	/// <summary>
	/// Stores the tournament number as given; it is the only state this request holds.
	/// </summary>
	public OPvPGetAffTableRequest( int tounNo )
	{
		tournamentNo = tounNo;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_AFF_TABLE; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// One int, the tournament number, is the whole PACKET_TYPE_OFFICIAL_PVP_GET_AFF_TABLE
		// body.
		request.WriteInt( tournamentNo );
	}
	#endregion RequestPacket 実装
}
