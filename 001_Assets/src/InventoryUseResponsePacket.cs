/// <summary>
/// 持ち物【使用の通信
/// FromClient/FromServer[
/// long outUniqueNo:持ち物ユニーク番号
/// bool force_use:強制使用
/// ]:ToServer
/// FromClient/FromServer[
/// byte inResult:結果
/// ]:ToClient
/// </summary>
public class InventoryUseResponsePacket : ResponsePacket
{
	/// <summary>
	/// The reply byte is cast directly to these codes. Members without an explicit value count up
	/// from the previous one, so NG_BUFFEX_LIMIT_VALUE is 4 and NG_RANDOMBOX_MYBE_CANNOT_STACK is
	/// 24; reordering changes meanings.
	/// </summary>
	public enum Result
	{
		OK = 16,
		NG = 0,
		NG_NON = 1,
		NG_BUFFEX_LIMIT_SAME_COUNT = 3,
		NG_BUFFEX_LIMIT_VALUE,
		NG_BUFFEX_SLOT_NOFREE,
		NG_INVENTRY_OVER = 2,
		NG_USER_RAID_MAX = 7,
		NG_USER_RAID_NOT_FOUND,
		NG_USER_RAID_NEAR_PORTAL,
		NG_USER_RAID_NOT_FOUND_RECEPTION = 17,
		NG_USER_RAID_NOT_TABLE,
		NG_USER_RAID_NOT_USE,
		NG_MAX_EXPAND,
		NG_MAX_LEAGUE_STAMINA,
		NG_BEYOND_LIMIT_LEVEL,
		NG_MAX_LEAGUE_ITEM_USE,
		NG_RANDOMBOX_MYBE_CANNOT_STACK,
		NG_MAX_DEFENSE_ITEM_USE,
		NG_MAX_DEFENSE_STAMINA = 32,
		NG_MAX_TOTAL_POINT_RANKING_EVENT_STAMINA,
		KIND,
		WILD_ERROR,
		EVOLUTION_MAX,
		EVOLUTION_MAX_ERROR,
		MODEL_NG,
		CARD_OVER,
		CARD_EMPTY_OVER,
		NOT_CHARA_LIMIT_ERROR,
		MAX_LIMIT_MINUS,
		NOT_USE_AREA,
		NOT_USE_STATE,
		CHANGE_GENDER_LIMIT,
		NPC_YARI,
		SAME_ITEM_ERROR
	}

	public Result inResult;

	public int[] itemNoS;

	public InventoryUseResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		inResult = (Result)response.ReadByte();

		// Only this result carries a trailing int count followed by that many item numbers. For
		// any other result, itemNoS is left as it was.
		if (inResult == Result.NG_RANDOMBOX_MYBE_CANNOT_STACK)
		{
			// A count of 0 yields an empty array, while a negative count makes the allocation
			// throw OverflowException.
			int cnt = response.ReadInt();
			itemNoS = new int[cnt];
			for (int i = 0; i < cnt; i++)
			{
				itemNoS[i] = response.ReadInt();
			}
		}
		return true;
	}
}
