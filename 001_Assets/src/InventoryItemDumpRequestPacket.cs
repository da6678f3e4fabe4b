/// <summary>
/// 持ち物【破棄の通信（インベントリ指定）
/// FromClient/FromServer[
/// long item_uid:持ち物ユニーク番号
/// int item_count:破棄する数
/// byte type:インベントリ種別
/// ]:ToServer
/// FromClient/FromServer[
/// byte result:結果
/// ]:ToClient
/// </summary>
public class InventoryItemDumpRequestPacket : RequestPacket
{
	public long item_uid;

	public int item_count;

	public InventoryType type;

	public InventoryItemDumpRequestPacket(long item_uid, int item_count, InventoryType type)
	{
		this.item_uid = item_uid;
		this.item_count = item_count;
		this.type = type;
	}

	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVENTORY_ITEM_DUMP2;
		}
	}

	/// <summary>
	/// リクエスト内容を書き込む
	/// </summary>
	/// <param name="request">バイナリ書き込みストリーム</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
		request.WriteInt(item_count);
		request.WriteByte((byte)type);
	}
}
