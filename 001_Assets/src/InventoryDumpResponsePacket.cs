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
public class InventoryDumpResponsePacket : ResponsePacket
{
	public enum Result
	{
		SUCCESS = 16,				// 破棄した
		FAILED = 0,					// 破棄できなかった
		NO_EXIST = 1,				// 持ち物にない
		DONT_ENOUGH_ITEM = 2,		// 数が足りない
		RESULT_LOCK_EQUIP = 3,		// ロック中・装備中
		NG_KEY_ITEM = 4,			// 大事なものは破棄できない
		NG_REVIVAL_ITEM = 5,		// 蘇生アイテムは破棄できない
		NG_COSTEM_ITEM = 6,			// 衣装は破棄できない
	}

	public Result inResult;

	public InventoryDumpResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		inResult = (Result)response.ReadByte();
		return true;
	}
}
