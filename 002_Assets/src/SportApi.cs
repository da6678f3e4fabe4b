using System;
using UnityEngine;

/// <summary>
/// 大会（スポーツ）サーバー用のAPI
/// </summary>
public static class SportApi
{
	/// <summary>
	/// 大会サーバーの待機ルームリストを取得する
	/// </summary>
	public static Coroutine ListRoomStart(Action<long, PvpRoomInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate(PvpListRoomResponsePacket obj)
		{
			dst(obj.reserve_map_uid, obj.infoS);
		}, new PvpListRequest(false, 0, PvpRoomMode.Sport, PvRuleElement.TeamType.SEACH_INVALID, false));
	}
}
