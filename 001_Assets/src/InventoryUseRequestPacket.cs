/// <summary>
/// 持ち物【使用の通信
/// FromClient/FromServer[
/// long outUniqueNo:持ち物ユニーク番号
/// bool force_use:強制使用
/// ]:ToServer
/// FromClient/FromServer[
/// byte inResult:結果
/// ]:ToClient
/// </summary>
public class InventoryUseRequestPacket : RequestPacket
{
	public long outUniqueNo;

	public bool force_use;
	
	public InventoryUseRequestPacket(long uniqueNo)
	{
		outUniqueNo = uniqueNo;
	}

	public InventoryUseRequestPacket(long uniqueNo, bool force_use)
	{
		outUniqueNo = uniqueNo;
		this.force_use = force_use;
	}
	
	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVENTORYUSE;
		}
	}
	
	/// <summary>
	/// リクエスト内容を書き込む
	/// </summary>
	/// <param name="request">バイナリ書き込みストリーム</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(outUniqueNo);

		request.WriteBool(force_use);
	}
}
