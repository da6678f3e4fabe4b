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
public class InventoryItemDumpResponsePacket : ResponsePacket
{
	public enum Result
	{
		SUCCESS = 16,				// 破棄した
		BAG_NOT_FOUND = 1,			// アイテムがない
		IS_BATTLE = 2,				// 戦闘中は破棄できない
		INVALID_ITEM = 3,			// 破棄できないアイテム
	}

	public Result result;

	public InventoryItemDumpResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (Result)response.ReadByte();
		return true;
	}
}
