/*
 * Shows the guild board, which has search, recruit, close and help buttons and a draggable grid of
 * recommended guilds. Start keeps a connect dialog open while it builds the recommended bars,
 * decides whether the player may recruit, and loads the player's application state, and only then
 * sets focus. Each sub-window hides this menu and passes a callback. The callback destroys the
 * menu on Close; on any other result it shows the menu again and hides the help button again when
 * no help entry exists, because SetActiveRecursively would have reactivated it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuildBoardMenu : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel SearchButtonLabel;

	[SerializeField]
	private UILabel RecruitButtonLabel;

	[SerializeField]
	private UILabel CloseButtonLabel;

	[SerializeField]
	private GameObject RecruitButtonObj;

	[SerializeField]
	private UISlicedSprite RecruitButtonBack;

	[SerializeField]
	private GameObject m_helpBookButton;

	/// <summary>
	/// Grey used to show the recruit button as disabled.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(141, 141, 141, byte.MaxValue);

	[SerializeField]
	private UILabel RightTitleLabel;

	[SerializeField]
	private UIDraggablePanel m_guildDraggblePanel;

	[SerializeField]
	private UIGrid m_grid;

	[SerializeField]
	private GameObject m_guildBar;

	/// <summary>
	/// Filled from GetGuildApplicationStart in Start and passed to each detail window.
	/// </summary>
	private GuildListExec.ApplyInfo m_applyInfo;

	/// <summary>
	/// Holds the recommended guild bars so that they join the focus list.
	/// </summary>
	private List<GameObject> m_guildBarList;

	private HelpBookElement m_helpBookElement;

	protected override void Awake()
	{
		base.Awake();
		m_guildBarList = new List<GameObject>();
		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_BOARD_TITLE);
		SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_BOARD_SEARCH);
		RecruitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_BOARD_RECRUIT);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_BOARD_CLOSE);
		RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_BOARD_RECOMMEND);
		SetHelpBookElement();
	}

	/// <summary>
	/// The help button stays visible only when this window has an enabled invite entry whose help
	/// book id resolves to an element.
	/// </summary>
	private void SetHelpBookElement()
	{
		ContentInviteElement? inviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.GuildBoardMenu);
		if (inviteElement.HasValue && inviteElement.Value.isEnable)
		{
			m_helpBookElement = GlobalResources.instance.helpBookData.find(inviteElement.Value.help_book_id);
		}
		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	private IEnumerator Start()
	{
		CommonUtilBase.CreateConnectDialog();
		// Bars are built before SetFocus because the focus list includes them.
		yield return CreateRecommendGuildBar();
		yield return GuildBelongCheck();
		yield return CommonApi.GetGuildApplicationStart(delegate(bool in_enable, int in_guildNo, bool? in_lastResult)
		{
			m_applyInfo.enable = in_enable;
			m_applyInfo.guildNo = in_guildNo;
			m_applyInfo.last_result = in_lastResult;
		});
		SetFocus();
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Copies the player's scout permission from their member entry into the shared
	/// GuildManager.permmisionFlag. It then disables and greys the recruit button when the leader
	/// number is not positive, or when the player is neither the leader nor permitted.
	/// </summary>
	private IEnumerator GuildBelongCheck()
	{
		int leaderNo = 0;
		GuildMemberInfo[] memberInfoArray = new GuildMemberInfo[0];
		yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo info, GuildMemberInfo[] member)
		{
			leaderNo = info.leader_no;
			memberInfoArray = member;
		}, 0, true);
		int player_no = PlayerController.inst.fieldPlayer.playerNo;
		GuildMemberInfo[] array = memberInfoArray;
		foreach (GuildMemberInfo guildMemberInfo in array)
		{
			if (guildMemberInfo.charactor_no == player_no)
			{
				GuildManager.permmisionFlag = guildMemberInfo.permission_scout;
				break;
			}
		}
		if (leaderNo <= 0 || (PlayerController.inst.fieldPlayer.playerNo != leaderNo && !GuildManager.permmisionFlag))
		{
			RecruitButtonObj.GetComponent<Collider>().enabled = false;
			RecruitButtonBack.color = OFF_BUTTON_COLOR;
			RecruitButtonLabel.color = OFF_BUTTON_COLOR;
		}
	}

	private IEnumerator CreateRecommendGuildBar()
	{
		yield return CommonApi.GuildListRecruitRecommended(delegate(GuildRecruitListRespons.GuildRecruitInfo[] in_guildInfo)
		{
			for (int i = 0; i < in_guildInfo.Length; i++)
			{
				CreateGuildBar(in_guildInfo[i]);
			}
		});
		m_grid.Reposition();
	}

	private void CreateGuildBar(GuildRecruitListRespons.GuildRecruitInfo info)
	{
		// The bar is recorded before the null check, and only a non-null bar gets drag support and
		// a click handler.
		GameObject gameObject = CommonApiBase.CreatePreUI(m_guildBar, m_grid.transform);
		m_guildBarList.Add(gameObject);
		if (gameObject != null)
		{
			UIDragPanelContents uIDragPanelContents = gameObject.AddComponent<UIDragPanelContents>();
			uIDragPanelContents.draggablePanel = m_guildDraggblePanel;
			GuildBar component = gameObject.GetComponent<GuildBar>();
			// Clicking a bar opens its detail window through SelectExec.
			component.SetInfo(delegate(GuildRecruitListRespons.GuildRecruitInfo arg)
			{
				SelectExec(arg);
			}, info);
		}
	}

	/// <summary>
	/// Hides the board while the detail window is open; a Close result from that window destroys
	/// the board as well.
	/// </summary>
	public void SelectExec(GuildRecruitListRespons.GuildRecruitInfo info)
	{
		CommonUtilBase.SetActiveRecursively(base.gameObject, false);
		GuildDetailExec.Create(delegate(GuildManager.Result res)
		{
			if (res == GuildManager.Result.Close)
			{
				UnityEngine.Object.DestroyImmediate(base.gameObject);
			}
			else
			{
				CommonUtilBase.SetActiveRecursively(base.gameObject, true);
				if (m_helpBookElement == null)
				{
					m_helpBookButton.SetActive(false);
				}
			}
		}, info, m_applyInfo);
	}

	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		if (name == null)
		{
			return;
		}
		if (name == "SearchButton")
		{
			CommonUtilBase.SetActiveRecursively(base.gameObject, false);
			GuildListExec.Create(delegate(GuildManager.Result res)
			{
				if (res == GuildManager.Result.Close)
				{
					// The main UI is restored only when the board itself closes.
					UIManager.MainUIVisible = true;
					UnityEngine.Object.DestroyImmediate(base.gameObject);
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(base.gameObject, true);
					if (m_helpBookElement == null)
					{
						m_helpBookButton.SetActive(false);
					}
				}
			});
		}
		else if (name == "RecruitButton")
		{
			CommonUtilBase.SetActiveRecursively(base.gameObject, false);
			GuildAsyncRecruitExec.Create(delegate(GuildManager.Result res)
			{
				if (res == GuildManager.Result.Close)
				{
					UIManager.MainUIVisible = true;
					UnityEngine.Object.DestroyImmediate(base.gameObject);
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(base.gameObject, true);
					if (m_helpBookElement == null)
					{
						m_helpBookButton.SetActive(false);
					}
				}
			});
		}
		else if (name == "CloseButton")
		{
			UIManager.MainUIVisible = true;
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
		else if (name == "HelpBookButton")
		{
			OnClickHelpBook();
		}
	}

	public override void OnBackKey()
	{
		UIManager.MainUIVisible = true;
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	/// <summary>
	/// Hides the board while the help content is open and shows it again when the help content
	/// returns.
	/// </summary>
	private void OnClickHelpBook()
	{
		if (m_helpBookElement != null)
		{
			base.gameObject.SetActive(value: false);
			HelpContentExec.Create(delegate
			{
				base.gameObject.SetActive(value: true);
			}, m_helpBookElement);
		}
	}

	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, base.gameObject);
	}

	/// <summary>
	/// The focus order is Search, Recruit, Close and then the bars in creation order; Search and
	/// Close are reached through their labels' parent objects.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(SearchButtonLabel.transform.parent.gameObject);
		list.Add(RecruitButtonObj);
		list.Add(CloseButtonLabel.transform.parent.gameObject);
		foreach (GameObject guildBar in m_guildBarList)
		{
			list.Add(guildBar);
		}
		return list;
	}
}
