/*
 * Reads a result code and then site and remaining-time pairs until the stream ends, storing the
 * times keyed by equip site; callers reach both through the getters.
 */
using System.Collections.Generic;

/// <summary>
/// 特殊能力アイテム使用時間取得結果
/// ClientToServer{
/// }
/// ServerToClient{
/// int:Result結果コード
/// EquipSite:装備部位
/// int64:反映時間(ヶ月,年など人によって日数が違う事があるのでmsecで送信。-1なら使われていない）
/// }
/// </summary>
public class ItemSpecialBuffResponsePacket : ResponsePacket
{
	private ServerApiResult result;

	private Dictionary<EquipSite, long> remainingTimes;

	public ItemSpecialBuffResponsePacket()
	{
	}

	/// <summary>
	/// 結果
	/// </summary>
	public ServerApiResult Result
	{
		get
		{
			return result;
		}
	}

	/// <summary>
	/// 残り時間
	/// </summary>
	public Dictionary<EquipSite, long> RemainingTimes
	{
		get
		{
			return remainingTimes;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{

		// A new dictionary on each read discards entries from any earlier parse, and it stays
		// empty when no pairs follow the result code.
		remainingTimes = new Dictionary<EquipSite, long>();

		result = (ServerApiResult)response.ReadInt();

		while (!response.EndOfStream())
		{
			EquipSite site = (EquipSite)response.ReadInt();
			long remain = response.ReadLongLong();
			// Add throws if the same site appears twice in one payload.
			remainingTimes.Add(site, remain);
		}

		return true;
	}
}
