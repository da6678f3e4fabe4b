/// <summary>
/// アイテム詳細取得の送受信部分です
/// FromClient/FromServer[
///    long outUniqueNo:ユニーク番号
/// ]:ToServer
/// FromClient/FromServer[
///    long inUniqueNo:ユニーク番号
/// ]:ToClient
/// </summary>
public class ItemInfoUnkownResponsePacket : ResponsePacket
{
	public long inUniqueNo;
	
	public ItemInfoUnkownResponsePacket()
	{
	}
	
	public override bool ReadResponse(BinaryInputStream response)
	{
		inUniqueNo = response.ReadLongLong();
		
		return true;
	}
}
