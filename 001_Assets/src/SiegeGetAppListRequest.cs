/// <summary>
/// 依頼該当アライアンス申請一覧取得要求
/// </summary>
public class SiegeGetAppListRequest : RequestPacket {
	public SiegeGetAppListRequest()
	{

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_SIEGE_GET_APP_LIST; } }
	/// <summary>
	/// PACKET_TYPE_SIEGE_GET_APP_LIST is sent with an empty body; no parameters are stored or
	/// written.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{

	}
	#endregion RequestPacket 実装
}
