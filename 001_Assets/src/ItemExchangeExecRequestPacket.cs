/// <summary>
/// Carries one exchange lineup ID for an item exchange request; the read-only property returns it,
/// the packet type is fixed, and the body written to the stream is that single int.
/// </summary>
public class ItemExchangeExecRequestPacket : RequestPacket
{
	private int itemExchangeLineupId;

	public ItemExchangeExecRequestPacket(int itemExchangeLineupId)
	{
		this.itemExchangeLineupId = itemExchangeLineupId;
	}

	/// <summary>
	/// 交換リストID
	/// </summary>
	public int ItemmExchangeLineupId
	{
		get
		{
			return itemExchangeLineupId;
		}
	}

	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ITEM_EXCHANGE_EXEC;
		}
	}

	/// <summary>
	/// リクエスト内容を書き込む
	/// </summary>
	/// <param name="request">バイナリ書き込みストリーム</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(itemExchangeLineupId);
	}
}
