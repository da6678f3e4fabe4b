/*
 * Lists the guild's skills of one type, active or passive, as bars in a scrolling grid and drives
 * a detail window created alongside it. Awake loads the bar prefab, creates the detail window
 * hidden and sets up focus. Start fetches guild info and the learned-skill list, switches to
 * passive when nothing is learned, then builds the bars. InfoUpdate walks skill kinds 1 to 19,
 * resolves each to a data element, filters by type and guild level and creates a bar for each
 * match, selecting the one that matches the detail window's current effect kind. The kind button
 * toggles the type and rebuilds, while close and back destroy both windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildSkillMenu : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel CloseButtonLabel;

	[SerializeField]
	private UILabel SkillKindButtonLabel;

	[SerializeField]
	private UILabel GuildPointLabel;

	[SerializeField]
	private UIGrid Grid;

	[SerializeField]
	private UIDraggablePanel ParentDraggablePanel;

	private List<GuildSkillBar> barList;

	private GameObject m_barPrefab;

	private SpringPosition m_springPos;

	/// <summary>
	/// Handed to each bar together with this menu; it equals the name of the private SelectExec
	/// method below.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";

	/// <summary>
	/// The scroll panel position and clip range are restored when the skill type changes, so the
	/// rebuilt list starts from the default scroll state.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, -40f, 0f);

	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 500f, 480f);

	/// <summary>
	/// Taken from the guild's deliveryPoint on each fetch; GuildSkillLevelUp compares it against a
	/// skill's cost.
	/// </summary>
	private long guildPoint;

	/// <summary>
	/// Stays 1 until the first guild-info response arrives.
	/// </summary>
	private int guild_lv = 1;

	private bool isLeaderFlag;

	private bool isSubLeaderFlag;

	private GuildInfo myGuildInfo;

	/// <summary>
	/// Number of members whose login_active is set, recounted from zero on every fetch.
	/// </summary>
	private int loginMemberNum;

	/// <summary>
	/// Null until GetGuildInfo finishes; Start and GetGuildSkillElement read it without a null
	/// check, so they must run after a fetch.
	/// </summary>
	private GuildSkillInfo[] LearnSkillInfo;

	/// <summary>
	/// Filled by callers through AddUsingSkill and RemoveUsingSkill, and emptied at the start of
	/// every fetch.
	/// </summary>
	private List<GuildSkillInfo> UsingActiveSkills;

	private GuildSkillElement.SkillType skillType = GuildSkillElement.SkillType.Active;

	private GuildSkillDetail DetailWindow;

	private System.Action<GuildManager.Result> result;

	private UIFocusableComponent m_FocusCom;

	public static GuildSkillMenu Create(System.Action<GuildManager.Result> res)
	{
		GuildSkillMenu component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildSkillMenuWindow").GetComponent<GuildSkillMenu>();
		component.result = res;
		return component;
	}

	/// <summary>
	/// True for either the leader or a sub-leader.
	/// </summary>
	public bool IsLeaderFlag()
	{
		return isLeaderFlag || isSubLeaderFlag;
	}

	public long GetGuildPoint()
	{
		return guildPoint;
	}

	public int GetGuildRank()
	{
		return guild_lv;
	}

	public int GetLoginMemberNum()
	{
		return loginMemberNum;
	}

	public void AddUsingSkill(GuildSkillInfo info)
	{
		UsingActiveSkills.Add(info);
	}

	public void RemoveUsingSkill(GuildSkillInfo info)
	{
		UsingActiveSkills.Remove(info);
	}

	public int GetUsingSkillCount()
	{
		return UsingActiveSkills.Count;
	}

	protected override void Awake()
	{
		base.Awake();
		barList = new List<GuildSkillBar>();
		UsingActiveSkills = new List<GuildSkillInfo>();
		m_barPrefab = (GameObject)Resources.Load("ui/GuildWindow/GuildSkillBar");
		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildSkillMenu);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildSkillClose);
		SkillKindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildSkillKind1);
		DetailWindow = GuildSkillDetail.Create(this);
		CommonUtilBase.SetActiveRecursively(DetailWindow.gameObject, active: false);
		SetFocus();
	}

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so bars are only built after both server
	/// requests have completed.
	/// </summary>
	private IEnumerator Start()
	{
		yield return GetGuildInfo();
		// A guild with no learned skills opens on the passive list, and the button label is
		// switched to match.
		if (LearnSkillInfo.Length <= 0)
		{
			skillType = GuildSkillElement.SkillType.Passive;
			SkillKindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildSkillKind2);
		}
		InfoUpdate();
		// Focus is reset here because the bars did not exist yet when Awake set up focus.
		m_FocusCom.SetParts(GetFocusObjList(), isReset: true);
	}

	/// <summary>
	/// Enabling shows the menu and returns the refresh coroutine so the caller can yield on it.
	/// Disabling hides the menu, removes the bars and returns null.
	/// </summary>
	public Coroutine Exec(bool enable)
	{
		CommonUtilBase.SetActiveRecursively(base.gameObject, enable);
		if (enable)
		{
			return StartCoroutine(Exec());
		}
		DeleteBar();
		return null;
	}

	public IEnumerator Exec()
	{
		yield return GetGuildInfo();
		InfoUpdate();
	}

	private IEnumerator GetGuildInfo()
	{
		CommonUtilBase.CreateConnectDialog();
		// Cleared before the request because the callback only adds to the login count and never
		// resets it.
		UsingActiveSkills.Clear();
		loginMemberNum = 0;
		yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo info, GuildMemberInfo[] menbers)
		{
			myGuildInfo = info;
			guildPoint = info.deliveryPoint;
			GuildPointLabel.text = guildPoint.ToString();
			guild_lv = info.lv;
			// Leader when the guild's leader number equals the logged-in character number.
			if (info.leader_no == ShortCutManager.m_inst.loginCharaNo)
			{
				isLeaderFlag = true;
			}
			GuildMemberInfo guildMemberInfo = Array.Find(menbers, (GuildMemberInfo member_info) => ShortCutManager.m_inst.loginCharaNo == member_info.charactor_no);
			// Sub-leader when the logged-in character's member record has sub_leader_flg equal to
			// 1.
			isSubLeaderFlag = guildMemberInfo.sub_leader_flg == 1;
			GuildMemberInfo[] array = menbers;
			foreach (GuildMemberInfo guildMemberInfo2 in array)
			{
				if (guildMemberInfo2.login_active)
				{
					loginMemberNum++;
				}
			}
		}, 0, true, true, true);
		yield return CommonApi.GuildSkillListStart(delegate(GuildSkillInfo[] info)
		{
			LearnSkillInfo = info;
		});
		// Closed only after both requests have finished, so one dialog covers the whole fetch.
		CommonUtilBase.DeleteConnectDialog();
	}

	private void InfoUpdate()
	{
		DeleteBar();
		if (m_springPos == null)
		{
			// Looked up once and cached.
			m_springPos = ParentDraggablePanel.GetComponent<SpringPosition>();
		}
		if (m_springPos != null)
		{
			// Stops any running spring animation on the panel before the bars are rebuilt.
			m_springPos.enabled = false;
		}
		// Kinds are numbered from 1, so i = 0 asks for kind 1 and i = 18 asks for kind 19.
		for (int i = 0; i < 19; i++)
		{
			GuildSkillInfo? skillInfo = null;
			bool learn = false;
			GuildSkillElement guildSkillElement = GetGuildSkillElement(delegate(GuildSkillInfo? info, bool learnFlag)
			{
				skillInfo = info;
				learn = learnFlag;
			}, i + 1);
			// Skips kinds with no data element and kinds whose type is not the one currently
			// shown.
			if (guildSkillElement == null || guildSkillElement.skill_type != (byte)skillType)
			{
				continue;
			}
			// Only kinds the guild level has reached are listed. For example, a level 3 guild
			// skips an element with learn_guild_lv 5.
			if (myGuildInfo.lv >= guildSkillElement.learn_guild_lv)
			{
				if (skillType == GuildSkillElement.SkillType.Active)
				{
					CreateBar(guildSkillElement, skillInfo, learn);
				}
				else if (guildSkillElement.effect_kind > 17)
				{
					CreateBar(guildSkillElement, skillInfo, learn);
				}
			}
		}
		if (barList.Count == 0)
		{
			// An empty list still gets one placeholder bar.
			CreateDummyBar();
		}
		Grid.Reposition();
		// Updates the focus targets without a reset, unlike the reset done in Start.
		m_FocusCom.SetParts(GetFocusObjList(), isReset: false);
	}

	private void CreateBar(GuildSkillElement ele, GuildSkillInfo? skillInfo, bool learn)
	{
		if (m_barPrefab != null)
		{
			GameObject gameObject = CommonApiBase.CreatePreUI(m_barPrefab, Grid.transform);
			if (gameObject != null)
			{
				// Lets dragging on a bar scroll the parent panel.
				UIDragPanelContents uIDragPanelContents = gameObject.AddComponent<UIDragPanelContents>();
				uIDragPanelContents.draggablePanel = ParentDraggablePanel;
				GuildSkillBar component = gameObject.GetComponent<GuildSkillBar>();
				component.InfoUpdate(this, SELECT_METHOD_NAME, ele, skillInfo, learn);
				barList.Add(component);
				// A bar is selected when the detail window holds no element or one with the same
				// effect kind, so a rebuild keeps the previous selection.
				if (DetailWindow.element == null || DetailWindow.element.effect_kind == ele.effect_kind)
				{
					SelectExec(component);
				}
			}
		}
	}

	/// <summary>
	/// The placeholder gets no drag component and hides the detail window, since there is nothing
	/// to show in it.
	/// </summary>
	private void CreateDummyBar()
	{
		if (barList.Count > 0)
		{
			return;
		}
		if (m_barPrefab != null)
		{
			GameObject gameObject = CommonApiBase.CreatePreUI(m_barPrefab, Grid.transform);
			if (gameObject != null)
			{
				GuildSkillBar component = gameObject.GetComponent<GuildSkillBar>();
				component.DummyInfoUpdate();
				barList.Add(component);
				if (DetailWindow.gameObject.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(DetailWindow.gameObject, active: false);
				}
			}
		}
	}

	private void DeleteBar()
	{
		if (barList != null)
		{
			int i = 0;
			for (int count = barList.Count; i < count; i++)
			{
                // DestroyImmediate removes the bars right away, so the following Grid.Reposition
                // lays out only the new bars.
                UnityEngine.Object.DestroyImmediate(barList[i].gameObject);
			}
			barList.Clear();
		}
	}

	private void SelectExec(GuildSkillBar bar)
	{
		if (!DetailWindow.gameObject.activeInHierarchy)
		{
			CommonUtilBase.SetActiveRecursively(DetailWindow.gameObject, active: true);
		}
		GuildSkillElement element = bar.GetElement();
		// Each bar supplies its own element, cool time and learn flag to the detail window, then
		// every bar recolors against the selected effect kind.
		DetailWindow.InfoUpdate(element, bar.GetCoolTime(), bar.GetLearnFlag());
		foreach (GuildSkillBar bar2 in barList)
		{
			bar2.BackColorCheck(element.effect_kind);
		}
	}

	/// <summary>
	/// For the eleven facility and ability kinds listed, this looks up the element for the guild's
	/// current level of that kind. Any other kind is searched for in the learned-skill list by
	/// effect_kind, and the matching GuildSkillInfo is also returned. dst receives true when an
	/// element was found. Otherwise it receives false, and the level-1 element is returned, with a
	/// null skill info for the listed kinds.
	/// </summary>
	private GuildSkillElement GetGuildSkillElement(System.Action<GuildSkillInfo?, bool> dst, int in_kind)
	{
		GuildSkillElement guildSkillElement = null;
		GuildSkillInfo? arg = null;
		switch ((GuildSkillElement.SkillKind)(short)in_kind)
		{
		case GuildSkillElement.SkillKind.GARAGE:
		{
			byte lv4 = (byte)myGuildInfo.garage_lv;
			guildSkillElement = GlobalResources.instance.guildSkillData.find((short)in_kind, lv4);
			break;
		}
		case GuildSkillElement.SkillKind.CAPACITY_EXPANSION:
		{
			byte lv3 = (byte)myGuildInfo.extend_member_lv;
			guildSkillElement = GlobalResources.instance.guildSkillData.find((short)in_kind, lv3);
			break;
		}
		case GuildSkillElement.SkillKind.GUILD_POWER:
		{
			byte lv = (byte)myGuildInfo.ability_power_lv;
			guildSkillElement = GlobalResources.instance.guildSkillData.find((short)in_kind, lv);
			break;
		}
		case GuildSkillElement.SkillKind.GUILD_GUARD:
		{
			byte lv2 = (byte)myGuildInfo.ability_guard_lv;
			guildSkillElement = GlobalResources.instance.guildSkillData.find((short)in_kind, lv2);
			break;
		}
		case GuildSkillElement.SkillKind.DEX_UP:
		{
			byte lv5 = (byte)myGuildInfo.ability_dex_lv;
			guildSkillElement = GlobalResources.instance.guildSkillData.find((short)in_kind, lv5);
			break;
		}
		case GuildSkillElement.SkillKind.INT_UP:
		{
			byte lv7 = (byte)myGuildInfo.ability_int_lv;
			guildSkillElement = GlobalResources.instance.guildSkillData.find((short)in_kind, lv7);
			break;
		}
		case GuildSkillElement.SkillKind.MEN_UP:
		{
			byte lv6 = (byte)myGuildInfo.ability_men_lv;
			guildSkillElement = GlobalResources.instance.guildSkillData.find((short)in_kind, lv6);
			break;
		}
		case GuildSkillElement.SkillKind.MHP_UP:
		{
			byte lv9 = (byte)myGuildInfo.ability_mhp_lv;
			guildSkillElement = GlobalResources.instance.guildSkillData.find((short)in_kind, lv9);
			break;
		}
		case GuildSkillElement.SkillKind.MSP_UP:
		{
			byte lv8 = (byte)myGuildInfo.ability_msp_lv;
			guildSkillElement = GlobalResources.instance.guildSkillData.find((short)in_kind, lv8);
			break;
		}
		case GuildSkillElement.SkillKind.FACILITY:
		{
			byte lv11 = (byte)myGuildInfo.ability_facility_lv;
			guildSkillElement = GlobalResources.instance.guildSkillData.find((short)in_kind, lv11);
			break;
		}
		case GuildSkillElement.SkillKind.GUARDIAN:
		{
			byte lv10 = (byte)myGuildInfo.ability_gardian_lv;
			guildSkillElement = GlobalResources.instance.guildSkillData.find((short)in_kind, lv10);
			break;
		}
		default:
		{
			GuildSkillInfo[] learnSkillInfo = LearnSkillInfo;
			for (int i = 0; i < learnSkillInfo.Length; i++)
			{
				GuildSkillInfo guildSkillInfo = learnSkillInfo[i];
				GuildSkillElement guildSkillElement2 = GlobalResources.instance.guildSkillData.find(guildSkillInfo.skill_no);
				if (guildSkillElement2 != null && in_kind == guildSkillElement2.effect_kind)
				{
					guildSkillElement = guildSkillElement2;
					arg = guildSkillInfo;
					break;
				}
			}
			break;
		}
		}
		if (guildSkillElement != null)
		{
			dst(arg, true);
			return guildSkillElement;
		}
		dst(arg, false);
		// Fallback so that an unlearned kind or a missing level entry still gets a bar built from
		// its level-1 data.
		return GlobalResources.instance.guildSkillData.find((short)in_kind, 1);
	}

	/// <summary>
	/// Uses the same kind-to-level mapping as above but returns 0 for every other kind, including
	/// skills in the learned list; each level is cast to byte first.
	/// </summary>
	public static int GetGuildSkillLevel(GuildInfo info, int in_kind)
	{
		byte result = 0;
		switch ((GuildSkillElement.SkillKind)(short)in_kind)
		{
		case GuildSkillElement.SkillKind.GARAGE:
			result = (byte)info.garage_lv;
			break;
		case GuildSkillElement.SkillKind.CAPACITY_EXPANSION:
			result = (byte)info.extend_member_lv;
			break;
		case GuildSkillElement.SkillKind.GUILD_POWER:
			result = (byte)info.ability_power_lv;
			break;
		case GuildSkillElement.SkillKind.GUILD_GUARD:
			result = (byte)info.ability_guard_lv;
			break;
		case GuildSkillElement.SkillKind.DEX_UP:
			result = (byte)info.ability_dex_lv;
			break;
		case GuildSkillElement.SkillKind.INT_UP:
			result = (byte)info.ability_int_lv;
			break;
		case GuildSkillElement.SkillKind.MEN_UP:
			result = (byte)info.ability_men_lv;
			break;
		case GuildSkillElement.SkillKind.MHP_UP:
			result = (byte)info.ability_mhp_lv;
			break;
		case GuildSkillElement.SkillKind.MSP_UP:
			result = (byte)info.ability_msp_lv;
			break;
		case GuildSkillElement.SkillKind.FACILITY:
			result = (byte)info.ability_facility_lv;
			break;
		case GuildSkillElement.SkillKind.GUARDIAN:
			result = (byte)info.ability_gardian_lv;
			break;
		}
		return result;
	}

	/// <summary>
	/// Only flips the type and label; callers must rebuild the bars themselves.
	/// </summary>
	private void SkillKindChange()
	{
		if (skillType == GuildSkillElement.SkillType.Active)
		{
			skillType = GuildSkillElement.SkillType.Passive;
			SkillKindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildSkillKind2);
		}
		else
		{
			skillType = GuildSkillElement.SkillType.Active;
			SkillKindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildSkillKind1);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
		case "SkillKindButton":
		{
			// Clearing the detail element makes the first bar of the new list become the
			// selection.
			DetailWindow.element = null;
			if (DetailWindow.gameObject.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(DetailWindow.gameObject, active: false);
			}
			SkillKindChange();
			DeleteBar();
			ParentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
			ParentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
			// Only the active list is refetched; the passive list is rebuilt from the cached guild
			// info.
			if (skillType == GuildSkillElement.SkillType.Active)
			{
				yield return GetGuildInfo();
			}
			InfoUpdate();
			break;
		}
		case "CloseButton":
			result(GuildManager.Result.Back);
			// The detail window is destroyed explicitly along with the menu.
			UnityEngine.Object.DestroyImmediate(DetailWindow.gameObject);
			UnityEngine.Object.DestroyImmediate(base.gameObject);
			break;
		}
		yield return null;
	}

	public override void OnBackKey()
	{
		result(GuildManager.Result.Back);
		UnityEngine.Object.DestroyImmediate(DetailWindow.gameObject);
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	private void SetFocus()
	{
		// Kept so Start and InfoUpdate can replace the focus targets later; at this point the bar
		// list is still empty.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		// Order is kind button, each bar in list order, the close button, then the detail window's
		// own focus objects.
		List<GameObject> list = new List<GameObject>();
		list.Add(SkillKindButtonLabel.transform.parent.gameObject);
		for (int i = 0; i < barList.Count; i++)
		{
			list.Add(barList[i].gameObject);
		}
		list.Add(CloseButtonLabel.transform.parent.gameObject);
		list.AddRange(DetailWindow.GetFocusObjList());
		return list;
	}
}
