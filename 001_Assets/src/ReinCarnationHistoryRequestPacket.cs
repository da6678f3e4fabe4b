/// <summary>
/// 転生履歴リクエストパケットクラス
/// </summary>
public class ReinCarnationHistoryRequestPacket : RequestPacket
{
	//! パケット種別
	public new PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_REQ_REINCARNATION_HISTORY; }
	}
	
	/// <summary>
	/// パケットの内容を伝えます。
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
