/*
 * Fetches guild info from the server and hands the caller a GuildRoom GuildInfo that carries only
 * gp, copied from the delivery point; member infos are dropped.
 */
using System;

using UnityEngine;

namespace GuildRoom
{
	public class GuildDataManager : IGuildDataManager
	{
		public UnityEngine.Coroutine GetGuildInfo(Action<GuildInfo> dst)
		{
			ConnectCounter.GetInstance().PlusCount();

			return CommonApi.GetGuildInfoStart((global::GuildInfo guild_info, GuildMemberInfo[] member_infos) => 
			{
				ConnectCounter.GetInstance().MinusCount();

				GuildInfo info = new GuildInfo();
				info.gp = guild_info.deliveryPoint;
				dst(info);
			}, 0, false);
		}
	}
}
