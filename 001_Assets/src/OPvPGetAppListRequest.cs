/// <summary>
/// 介護PVP参加希望一覧取得
/// </summary>
public class OPvPGetAppListRequest : RequestPacket {
	public int tournamentNo;
	/// <summary>
	/// Stores the tournament number as given; it is the only state this request holds.
	/// </summary>
	public OPvPGetAppListRequest( int tounNo )
	{
		tournamentNo = tounNo;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_APP_LIST; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// One int, the tournament number, is the whole PACKET_TYPE_OFFICIAL_PVP_GET_APP_LIST body.
		request.WriteInt( tournamentNo );
	}
	#endregion RequestPacket 実装
}
