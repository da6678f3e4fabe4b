/// <summary>
/// インベントリ全情報の要求
/// FromClient/FromServer[
/// byte type:インベントリ種別
/// bool extend:拡張情報も要求する
/// ]:ToServer
/// </summary>
public class InventoryFullListRequestPacket : RequestPacket
{
	public InventoryType type;

	public bool extend;

	public InventoryFullListRequestPacket(InventoryType type, bool extend)
	{
		this.type = type;
		this.extend = extend;
	}

	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_INVENTORYLIST_FULL; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)type);
		request.WriteBool(extend);
	}
}
