/// <summary>
/// バッグ（インベントリ）一覧の要求
/// </summary>
public class InventoryListRequestPacket : RequestPacket
{
	public InventoryListRequestPacket() {}

	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_INVENTRYLIST; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
