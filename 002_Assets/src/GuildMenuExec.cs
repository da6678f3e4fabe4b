/*
 * Opens the guild menu. Start shows a connect dialog while guild info and the member list are
 * fetched. If the guild has no leader number above zero, the player gets a closed-menu message
 * instead. Otherwise it waits a frame, builds five guild windows under the UI root and hides the
 * main UI. AllDelete reverses this: it restores the main UI and destroys the five windows and this
 * object.
 */
using UnityEngine;
using System.Collections;

public class GuildMenuExec : MonoBehaviour {
	public GuildInfoExec guildInfo;
	public GuildStatusExec guildStatus;
	public GuildLevelUpInfoExec guildLvUpInfo;
	public GuildLevelUpExec guildLvUp;
	public GuildStyleListDetail guildStyleListDetail;

	public GuildInfo m_guildInfo;
	public bool m_masterFlag;
	public GuildMemberInfo[] m_member_infos;
	public bool m_subMasterFlag;
	public int m_subMasterCount;
	public FriendInfo[] m_friendInfo;

	IEnumerator Start() {
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GetGuildInfoStart((info, member) => {
			m_guildInfo = info;
			m_member_infos = member;
		}, 0, true);
		CommonUtilBase.DeleteConnectDialog();

		// A leader_no of zero or less counts as no guild. The main UI stays hidden while the OK
		// window is up, and its callback turns the main UI back on.
		if (m_guildInfo.leader_no <= 0) {
			OkWindowExec.Create((res) => {
				UIManager.MainUIVisible = true;
			},
			StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_CLOSED_MESSAGE1),
			StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_CLOSED_MESSAGE2)
			);
			DestroyImmediate(gameObject);
			UIManager.MainUIVisible = false;
			yield break;
		}
		yield return null;
		guildInfo = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildInfoWindow").GetComponent<GuildInfoExec>();
		guildStatus = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildStatusWindow").GetComponent<GuildStatusExec>();
		guildLvUpInfo = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildLevelUpInfoWindow").GetComponent<GuildLevelUpInfoExec>();
		guildLvUp = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildLevelUpWindow").GetComponent<GuildLevelUpExec>();
		guildStyleListDetail = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildStyleListDetailWindow").GetComponent<GuildStyleListDetail>();
		UIManager.MainUIVisible = false;
	}

	/// <summary>
	/// Call this only after Start has created all five windows, because each window field is
	/// dereferenced here.
	/// </summary>
	public void AllDelete() {
		UIManager.MainUIVisible = true;
		DestroyImmediate(guildInfo.gameObject);
		DestroyImmediate(guildStatus.gameObject);
		DestroyImmediate(guildLvUpInfo.gameObject);
		DestroyImmediate(guildLvUp.gameObject);
		DestroyImmediate(guildStyleListDetail.gameObject);
		DestroyImmediate(this.gameObject);
	}
}
