/// <summary>
/// 転生実施リクエストパケットクラス
/// </summary>
public class ReinCarnationExecRequestPacket : RequestPacket
{
	public short ReinItemCount;

	/// <summary>
	/// 簡易初期設定
	/// </summary>
	public ReinCarnationExecRequestPacket()
	{
		ReinItemCount = 0;
	}

	/// <summary>
	/// 初期設定
	/// </summary>
	public ReinCarnationExecRequestPacket(short reinItemCount)
	{
		ReinItemCount = reinItemCount;
	}

	//! パケット種別
	public new PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_REINCARNATION_EXEC; }
	}
	
	/// <summary>
	/// パケットの内容を伝えます。
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		// 転生アイテムの個数
		request.WriteShort(ReinItemCount);
	}
}
