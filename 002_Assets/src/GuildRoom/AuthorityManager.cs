/*
 * Decides whether a player may manage the guild room: the player has authority as guild leader or
 * as a sub-leader. Update refreshes this from the server's guild info.
 */
using UnityEngine;

namespace GuildRoom {
public class AuthorityManager : IAuthorityManager {
	private int m_player_no;
	bool m_authority;

	public AuthorityManager(int player_no) {
		m_player_no = player_no;
	}

	public Coroutine Update() {
		ConnectCounter.GetInstance().PlusCount();
		return CommonApi.GetGuildInfoStart((guild_info, member_infos) => {
			ConnectCounter.GetInstance().MinusCount();
			m_authority = guild_info.leader_no == m_player_no;
			foreach (GuildMemberInfo info in member_infos) {
				if (info.charactor_no == m_player_no) {
					// The |= keeps a leader's true value. The loop stops at the first member entry
					// for the player.
					m_authority |= info.sub_leader_flg > 0;
					break;
				}
			}
		}, 0, true, true, true);
	}

	public bool authority {
		get {
			return m_authority;
		}
	}
}	// class AuthorityManager
}	// namespace GuildRoom
