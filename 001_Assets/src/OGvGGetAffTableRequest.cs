/// <summary>
/// ＯＧｖＧ参加一覧テーブル取得要求
/// </summary>
public class OGvGGetAffTableRequest : RequestPacket {
	/// <summary>
	/// The field is public and mutable, and WriteRequestBody reads it when called, so any change
	/// made before then is what gets sent.
	/// </summary>
	public int tournamentNo;
	public OGvGGetAffTableRequest( int tounNo )
	{
		tournamentNo = tounNo;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_GVG_AFF_TABLE; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The tournament number is the entire body of PACKET_TYPE_OFFICIAL_GVG_AFF_TABLE.
		request.WriteInt( tournamentNo );
	}
	#endregion RequestPacket 実装
}
