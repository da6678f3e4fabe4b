/// <summary>
/// アイテム詳細取得の送受信部分です
/// FromClient/FromServer[
///    long outUniqueNo:ユニーク番号
/// ]:ToServer
/// FromClient/FromServer[
///    long inUniqueNo:ユニーク番号
///    byte typeNo:アイテムタイプ
///    int no:番号
///    byte num:個数
/// ]:ToClient
/// </summary>
public class ItemInfoRequestPacket : RequestPacket
{
	public long outUniqueNo;
	
	public ItemInfoRequestPacket(long uniqueNo)
	{
		outUniqueNo = uniqueNo;
	}
	
	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ITEMINFO;
		}
	}
	
	/// <summary>
	/// リクエスト内容を書き込む
	/// </summary>
	/// <param name="request">バイナリ書き込みストリーム</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(outUniqueNo);
	}
}
