/// <summary>
/// 持ち物【破棄の通信
/// FromClient/FromServer[
/// long outUniqueNo:持ち物ユニーク番号
/// short outCount:破棄する数
/// ]:ToServer
/// FromClient/FromServer[
/// byte inResult:結果
/// ]:ToClient
/// </summary>
public class InventoryDumpRequestPacket : RequestPacket
{
	public long outUniqueNo;

	public short outCount;

	public InventoryDumpRequestPacket(long uniqueNo, short count)
	{
		outUniqueNo = uniqueNo;
		outCount = count;
	}

	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVENTORYDUMP;
		}
	}

	/// <summary>
	/// リクエスト内容を書き込む
	/// </summary>
	/// <param name="request">バイナリ書き込みストリーム</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(outUniqueNo);

		request.WriteShort(outCount);
	}
}
