/*
 * Shows the guild member list and lets a master or sub-master change member permissions. Create
 * builds the window and stores the result callback; Awake loads the bar prefab and labels, and
 * Start runs InfoUpdate, which fetches guild data, orders the leader first and sub-leaders next,
 * then builds one bar per member. Choosing a bar hides this panel while a profile window is open;
 * the OK button sends each changed permission one at a time and stops at the first failure. On
 * every way out the panel reports a GuildManager.Result and destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class GuildMemberInfoExec : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel CharaLabel;

	[SerializeField]
	private UILabel PermmisionLabel;

	[SerializeField]
	private UILabel MemberCountLabel;

	[SerializeField]
	private UILabel OkLabel;

	[SerializeField]
	private UILabel MemberCount;

	[SerializeField]
	private UILabel LoginDateLabel;

	[SerializeField]
	private UIDraggablePanel draggablePanel;

	[SerializeField]
	private UIGrid Grid;

	/// <summary>
	/// Bars now on screen; DeleteBar destroys and clears them, and the focus list is built from
	/// them.
	/// </summary>
	private System.Collections.Generic.List<GuildMemberBar> m_memberList;

	private GameObject m_barPrefab;

	/// <summary>
	/// Recomputed in InfoUpdate from DefaultMemberMax plus the skill bonus; 10 only until then.
	/// </summary>
	private int memberMax = 10;

	private int memberNum;

	private Action<GuildManager.Result> result;

	private GuildMenuExec guildMenu;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Passed with this gameObject to each bar's SetInfo; it matches the private SelectExec below.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";

	public static GuildMemberInfoExec Create(Action<GuildManager.Result> res)
	{
		GuildMemberInfoExec guildMemberInfoExec = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildMemberInfoWindow").GetComponent<GuildMemberInfoExec>();
		guildMemberInfoExec.result = res;
		return guildMemberInfoExec;
	}

	protected override void Awake()
	{
		base.Awake();
		m_barPrefab = (Resources.Load("ui/GuildWindow/GuildMemberBar") as GameObject);
		m_memberList = new System.Collections.Generic.List<GuildMemberBar>();
		// Needs GuildManager's Awake to have run and its guildMenu to be set; InfoUpdate stores
		// friend, guild and member data into it.
		guildMenu = GuildManager.m_inst.guildMenu;
		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_TEXT_MEMBER_TITLE);
		CharaLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_TEXT_MEMBER_TOP_CHARA);
		PermmisionLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_TEXT_MEMBER_TOP_AUTHORITY);
		MemberCountLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_TEXT_MEMBER_CONVERT);
		OkLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_BUTTON_NOT_ENTRY);
		LoginDateLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_TEXT_LAST_ONLINE);
		// Runs while m_memberList is still empty, so focus first holds only the OK button;
		// InfoUpdate replaces the parts later.
		SetFocus();
	}

	private IEnumerator Start()
	{
		yield return InfoUpdate();
	}

	public IEnumerator InfoUpdate()
	{
		// Old bars are removed first so a repeated call does not duplicate rows.
		DeleteBar();
		CommonUtilBase.CreateConnectDialog();
		// Not yielded on, so the friend list lands in guildMenu whenever its callback runs.
		CommonApi.ListingFriend(delegate(FriendInfo[] info)
		{
			guildMenu.m_friendInfo = info;
		}, false);
		System.Collections.Generic.List<GuildMemberInfo> members = new System.Collections.Generic.List<GuildMemberInfo>();
		yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo info, GuildMemberInfo[] member)
		{
			guildMenu.m_guildInfo = info;
			guildMenu.m_member_infos = member;
			members.AddRange(member);
			GuildSkillElement guildSkillElement = GlobalResources.instance.guildSkillData.find(2, (byte)info.extend_member_lv);
			if (guildSkillElement != null)
			{
				// E.g. DefaultMemberMax 10 and a skill effect_value of 5 give a cap of 15; with no
				// matching skill element the cap is 10.
				memberMax = GuildManager.DefaultMemberMax + guildSkillElement.effect_value;
			}
			else
			{
				memberMax = GuildManager.DefaultMemberMax;
			}
		}, 0, true, true, true);
		GuildMemberInfo leader = members.Find((GuildMemberInfo info) => info.charactor_no == guildMenu.m_guildInfo.leader_no);
		// The leader is moved to index 0 only when the found entry has a positive charactor_no.
		if (leader.charactor_no > 0)
		{
			members.Remove(leader);
			members.Insert(0, leader);
		}
		// Sub-leaders are moved to indices 1, 2, … in list order, e.g. [L, A, S1, B, S2] becomes
		// [L, S1, S2, A, B].
		System.Collections.Generic.List<GuildMemberInfo> sub_leader_infos = members.FindAll((GuildMemberInfo info) => info.sub_leader_flg == 1);
		if (sub_leader_infos != null && sub_leader_infos.Count > 0)
		{
			int index = 1;
			foreach (GuildMemberInfo guildMemberInfo in sub_leader_infos)
			{
				members.Remove(guildMemberInfo);
				members.Insert(index, guildMemberInfo);
				index++;
			}
		}
		memberNum = members.Count;
		// Shown as count over cap, e.g. "7/15".
		MemberCount.text = memberNum + "/" + memberMax;
		foreach (GuildMemberInfo item in members)
		{
			GameObject gameObject = CommonApiBase.CreatePreUI(m_barPrefab, Grid.transform);
			// A bar is added only when CreatePreUI returns an object, so m_memberList can hold
			// fewer entries than memberNum.
			if (gameObject != null)
			{
				// Lets dragging a bar scroll the draggable panel.
				UIDragPanelContents uIDragPanelContents = gameObject.AddComponent<UIDragPanelContents>();
				uIDragPanelContents.draggablePanel = draggablePanel;
				GuildMemberBar component = gameObject.GetComponent<GuildMemberBar>();
				component.SetInfo(base.gameObject, SELECT_METHOD_NAME, item, guildMenu.m_masterFlag, guildMenu.m_subMasterFlag);
				m_memberList.Add(component);
			}
		}
		// The grid is laid out once after all bars exist; then the connect dialog is removed and
		// focus is rebuilt with the new bars.
		Grid.Reposition();
		CommonUtilBase.DeleteConnectDialog();
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void DeleteBar()
	{
		if (m_memberList != null)
		{
			for (int i = 0; i < m_memberList.Count; i++)
			{
				UnityEngine.Object.Destroy(m_memberList[i].gameObject);
			}
			m_memberList.Clear();
		}
	}

	private void SelectExec(GuildMemberBar bar)
	{
		// This panel is hidden while the profile is open; Update passes Update up and destroys it,
		// Back shows it again, and any other result reports Close and destroys it.
		CommonUtilBase.SetActiveRecursively(base.gameObject, false);
		GuildProfileExec.Create(delegate(GuildManager.Result res)
		{
			if (res == GuildManager.Result.Update)
			{
				result(GuildManager.Result.Update);
				UnityEngine.Object.DestroyImmediate(base.gameObject);
			}
			else if (res == GuildManager.Result.Back)
			{
				CommonUtilBase.SetActiveRecursively(base.gameObject, true);
			}
			else
			{
				result(GuildManager.Result.Close);
				UnityEngine.Object.DestroyImmediate(base.gameObject);
			}
		}, bar.GetMasterFlag(), bar.GetSubMasterFlag(), bar.GetMemberInfo());
	}

	public System.Collections.IEnumerator SendPermmision()
	{
		// Without master or sub-master rights nothing is sent and the panel returns Back.
		if (!guildMenu.m_masterFlag && !guildMenu.m_subMasterFlag)
		{
			result(GuildManager.Result.Back);
			UnityEngine.Object.DestroyImmediate(base.gameObject);
			yield break;
		}
		CommonUtilBase.CreateConnectDialog();
		// Starts as an error, so a send whose callback leaves it untouched counts as a failure.
		ServerApiResult s_result = ServerApiResult.Result_Error;
		bool failFlag = false;
		// Only bars with a changed permission are sent, one at a time, and the loop stops at the
		// first non-OK result; changes already sent stay as they are.
		foreach (GuildMemberBar bar in m_memberList)
		{
			if (!(bar == null) && bar.IsPermmisionChanged())
			{
				yield return bar.SendPermmision(delegate(ServerApiResult obj)
				{
					s_result = obj;
				});
				if (s_result != ServerApiResult.GAMEAPIRESULT_OK)
				{
					failFlag = true;
					break;
				}
			}
		}
		CommonUtilBase.DeleteConnectDialog();
		// Waits one frame after removing the connect dialog before showing the outcome.
		yield return null;
		if (failFlag)
		{
			// On failure the panel is hidden behind an OK window, and closing that window returns
			// Back and destroys the panel.
			CommonUtilBase.SetActiveRecursively(base.gameObject, false);
			OkWindowExec.Create(delegate
			{
				result(GuildManager.Result.Back);
				UnityEngine.Object.DestroyImmediate(base.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_WINDOW_AUTHORITY_NG_TITLE), StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_WINDOW_AUTHORITY_NG_TEXT));
		}
		else
		{
			result(GuildManager.Result.Back);
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Only "OkButton" is handled; clicks on other children do nothing here.
		switch (component.name)
		{
		case "OkButton":
			yield return SendPermmision();
			break;
		}
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel exists.
		if (!OverlayUiPanelControl.isExist)
		{
			result(GuildManager.Result.Back);
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	private System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		System.Collections.Generic.List<GameObject> list = new System.Collections.Generic.List<GameObject>();
		foreach (GuildMemberBar item in m_memberList)
		{
			list.Add(item.gameObject);
			// Each bar adds itself and its JoinAuthorityButton child; transform.Find returns null
			// when that child is missing, and .gameObject then throws.
			list.Add(item.transform.Find("JoinAuthorityButton").gameObject);
		}
		// The OK button, taken as OkLabel's parent, always comes last in the focus order.
		list.Add(OkLabel.transform.parent.gameObject);
		return list;
	}
}
