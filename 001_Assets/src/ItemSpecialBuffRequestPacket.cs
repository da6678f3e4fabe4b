/// <summary>
/// 特殊能力アイテム装備時間取得【要求】
/// FromServer/FromClient[
/// byte(出力順) PacketCode.PACKET_CODE_ITEM_SPECIAL_BUFF:アイテムブースト使用通信コード
/// ]:ToServer
/// </summary>
public class ItemSpecialBuffRequestPacket : RequestPacket
{
	public ItemSpecialBuffRequestPacket()
	{
	}

	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GET_ITEM_SPECIAL_BUFF_INFO;
		}
	}

	/// <summary>
	/// リクエスト内容を書き込む
	/// </summary>
	/// <param name="request">バイナリ書き込みストリーム</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
