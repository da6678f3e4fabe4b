/// <summary>
/// ＯＧｖＧ結果テーブル取得要求
/// </summary>
public class OGvGGetGuildRequest : RequestPacket {
	/// <summary>
	/// The field is public, and WriteRequestBody reads its current value, not the value captured at
	/// construction.
	/// </summary>
	public int tournamentNo;
	public OGvGGetGuildRequest( int tounNo )
	{
		tournamentNo = tounNo;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_GVG_GUILD_TABLE; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// One int, the tournament number, forms the whole PACKET_TYPE_OFFICIAL_GVG_GUILD_TABLE
		// body.
		request.WriteInt( tournamentNo );
	}
	#endregion RequestPacket 実装
}
