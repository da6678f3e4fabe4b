/*
 * Keeps the player's blacklist for the session in static fields and drives the blacklist windows.
 * It has three entry modes: OpenMain creates the main, search, detail, report and report-confirm
 * windows and swaps between them through m_NowWindow; OpenRegist runs a confirm-and-register flow
 * started from the chat log menu with no windows of its own; OpenReport creates only the two
 * report windows. AllClose reads the mode to decide what to destroy or reshow, then destroys the
 * manager and clears inst. The static GetBlackListInfo replaces the list from the server and tells
 * voice chat to refresh its blocked users.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackListManager : MonoBehaviour
{
	public enum OPEN_MODE
	{
		OPEN_MAIN,
		OPEN_REGIST,
		OPEN_REPORT
	}

	/// <summary>
	/// Set in Awake and cleared in AllClose and OnDestroy, so it is null whenever no manager
	/// exists.
	/// </summary>
	public static BlackListManager inst = null;

	private OPEN_MODE m_OpenMode;

	private BlackListMainWindow m_MainWindow;

	private BlackListSearchWindow m_SearchWindow;

	private BlackListDetailWindow m_DetailWindow;

	private BlackListReportWindow m_ReportWindow;

	private BlackListReportWindow m_ReportConfWindow;

	/// <summary>
	/// The single visible window; every Change method hides it before replacing and showing the
	/// next one.
	/// </summary>
	private GameObject m_NowWindow;

	private GameObject m_ChatLogMenu;

	/// <summary>
	/// Static so it outlives the manager, though each manager's Awake resets it to an empty array;
	/// m_isAlreadyGet is set by the first successful fetch and is not cleared anywhere here.
	/// </summary>
	private static BlackListElement[] m_BlackList;

	private static bool m_isAlreadyGet;

	private int m_BlackListMAX;

	public int BlackListMax => m_BlackListMAX;

	public static BlackListElement[] BlackList => m_BlackList;

	/// <summary>
	/// Returns false when the list has never been assigned.
	/// </summary>
	public static bool Contains(int charactor_no)
	{
		if (m_BlackList == null)
		{
			return false;
		}
		for (int i = 0; i < m_BlackList.Length; i++)
		{
			if (m_BlackList[i].charactor_no == charactor_no)
			{
				return true;
			}
		}
		return false;
	}

	public static bool NotContains(int charactor_no)
	{
		// Also returns false on a null list, so it is not the negation of Contains in that case;
		// on a non-null list it is.
		if (m_BlackList == null)
		{
			return false;
		}
		BlackListElement[] blackList = m_BlackList;
		foreach (BlackListElement blackListElement in blackList)
		{
			if (blackListElement.charactor_no == charactor_no)
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsAlreadyGet => m_isAlreadyGet;

	public static bool isBackListUndispField
	{
		get
		{
			DungeonControllerSuperClass.RoomType dungeonRoomType = GameSystem.inst.dungeonRoomType;
			// True only when the world is not a WvW server, the room is not PvGv, OfficialPv or
			// TowerAttack, and the config flag enableBlackListPlayerDisp is off.
			return !GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) && dungeonRoomType != DungeonControllerSuperClass.RoomType.PvGv && dungeonRoomType != DungeonControllerSuperClass.RoomType.OfficialPv && dungeonRoomType != DungeonControllerSuperClass.RoomType.TowerAttack && !SceneManager.inst.etcConfig.enableBlackListPlayerDisp;
		}
	}

	private void Awake()
	{
		m_BlackList = new BlackListElement[0];
		UIManager.MainUIVisible = false;
		inst = this;
		m_OpenMode = OPEN_MODE.OPEN_MAIN;
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.BLACKLIST_MAX_MEMBER_CONST_NAME);
		// The cap comes from the first value of a const-table entry, parsed with int.Parse, and
		// falls back to 50 when the entry is missing.
		m_BlackListMAX = ((constElement != null) ? int.Parse(constElement.value[0]) : 50);
	}

	public void OpenRegist(int charaNo, string Name, GameObject chatLogMenu)
	{
		m_OpenMode = OPEN_MODE.OPEN_REGIST;
		StartCoroutine(RedistTask(charaNo, Name, chatLogMenu));
	}

	/// <summary>
	/// Hides the chat log menu and asks for confirmation; on yes it registers the block, then only
	/// while each step returns OK deletes the friend, declines a pending friend application from
	/// that player, and refuses any guild application from them. AllClose runs at the end whether
	/// or not the user confirmed.
	/// </summary>
	private IEnumerator RedistTask(int charaNo, string Name, GameObject chatLogMenu)
	{
		m_ChatLogMenu = chatLogMenu;
		CommonUtilBase.SetActiveRecursively(m_ChatLogMenu, false);
		GameObject YNWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/JobWindow/YesNoWindow");
		YesNoWindow ynw = YNWindow.AddComponent<YesNoWindow>();
		ynw.SetModal();
		ynw.SetText(StringTable.GetStringTable(2504u), string.Format(StringTable.GetStringTable(2505u), Name));
		ynw.SetButtonText(StringTable.GetStringTable(2513u), StringTable.GetStringTable(2514u));
		while (YNWindow.activeSelf)
		{
			yield return null;
		}
		bool isYesNo = ynw.m_result;
		UnityEngine.Object.DestroyImmediate(YNWindow);
		if (isYesNo)
		{
			// Starts as SERVERERROR in case the callback never fires; the variable is shared by
			// every step, so the final dialog reflects the last step run, e.g. registration OK but
			// DelFriend failing shows the failure text.
			ServerApiResult result = ServerApiResult.SERVERERROR;
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.BlackListChangeStart(delegate(ServerApiResult apiResult)
			{
				result = apiResult;
			}, charaNo, true);
			// Applies the block to field players whatever the server result.
			FieldPlayerManager.inst.BlackListRegist(charaNo, true);
			if (result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				yield return CommonApi.DelFriend(delegate(ServerApiResult apiResult)
				{
					result = apiResult;
				}, charaNo);
				if (result == ServerApiResult.GAMEAPIRESULT_OK)
				{
					List<FriendManager.ApplyInfo> applyList = FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Friend);
					int index = -1;
					for (int i = 0; i < applyList.Count; i++)
					{
						if (applyList[i].playerNo == charaNo)
						{
							index = i;
							break;
						}
					}
					if (0 <= index)
					{
						yield return CommonApi.AnswerApplicationFriend(delegate(ServerApiResult apiResult)
						{
							result = apiResult;
						}, charaNo, answer: false);
						if (result == ServerApiResult.GAMEAPIRESULT_OK)
						{
							// The local application list is trimmed only after the server accepts
							// the refusal.
							applyList.RemoveAt(index);
						}
					}
				}
			}
			if (result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				bool isExist = false;
				// This callback does not touch result; isExist stays false when no application
				// comes from this player.
				yield return CommonApi.ListGuildApplicationStart(delegate(GuildApplicationListRespons.GuildApplicationInfo[] ary)
				{
					GuildApplicationListRespons.GuildApplicationInfo[] array = ary;
					foreach (GuildApplicationListRespons.GuildApplicationInfo guildApplicationInfo in array)
					{
						if (guildApplicationInfo.charactor_no == charaNo)
						{
							isExist = true;
						}
					}
				});
				if (isExist)
				{
					yield return CommonApi.RefuseGuildApplicationStart(delegate(ServerApiResult apiResult)
					{
						result = apiResult;
					}, charaNo);
				}
			}
			// Refetches before the result dialog so the static list already includes the new
			// entry.
			yield return GetBlackListInfo();
			CommonUtilBase.DeleteConnectDialog();
			GameObject okWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PlayerTower/EditTowerMember/OKWindow");
			OKWindow okw = okWindow.AddComponent<OKWindow>();
			okw.SetModal();
			if (result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				okw.SetText(StringTable.GetStringTable(2506u), string.Format(StringTable.GetStringTable(2507u), Name));
			}
			else
			{
				okw.SetText(StringTable.GetStringTable(2508u), string.Format(StringTable.GetStringTable(2510u), Name));
			}
			while (okWindow.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.DestroyImmediate(okWindow);
		}
		AllClose();
	}

	public void OpenReport(int charaNo, string msg, string Name, GameObject chatLogMenu)
	{
		m_ChatLogMenu = chatLogMenu;
		CommonUtilBase.SetActiveRecursively(m_ChatLogMenu, false);
		m_OpenMode = OPEN_MODE.OPEN_REPORT;
		m_ReportWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/BlackList/BlackListReportWindow").GetComponent<BlackListReportWindow>();
		CommonUtilBase.SetActiveRecursively(m_ReportWindow.gameObject, false);
		m_ReportConfWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/BlackList/BlackListReportConfirmWindow").GetComponent<BlackListReportWindow>();
		CommonUtilBase.SetActiveRecursively(m_ReportConfWindow.gameObject, false);
		CommonUtilBase.SetActiveRecursively(m_ReportWindow.gameObject, true);
		m_NowWindow = m_ReportWindow.gameObject;
		// The report is built from name and number only, with job and level 0, an empty report
		// text and the chat message as the quoted words.
		BlackListSearchWindow.OPCInfo player = default(BlackListSearchWindow.OPCInfo);
		player.jobNo = 0;
		player.level = 0;
		player.name = Name;
		player.playerNo = charaNo;
		m_ReportWindow.Init(player, string.Empty, msg);
	}

	public void OpenMain()
	{
		m_OpenMode = OPEN_MODE.OPEN_MAIN;
		// All five windows are created up front; every one except the main window is hidden, and
		// the main window fetches the list.
		m_MainWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/BlackList/BlackListMainWindow").GetComponent<BlackListMainWindow>();
		m_SearchWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/BlackList/BlackListSearchWindow").GetComponent<BlackListSearchWindow>();
		CommonUtilBase.SetActiveRecursively(m_SearchWindow.gameObject, false);
		m_DetailWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/BlackList/BlackListDetailWindow").GetComponent<BlackListDetailWindow>();
		CommonUtilBase.SetActiveRecursively(m_DetailWindow.gameObject, false);
		m_ReportWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/BlackList/BlackListReportWindow").GetComponent<BlackListReportWindow>();
		CommonUtilBase.SetActiveRecursively(m_ReportWindow.gameObject, false);
		m_ReportConfWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/BlackList/BlackListReportConfirmWindow").GetComponent<BlackListReportWindow>();
		CommonUtilBase.SetActiveRecursively(m_ReportConfWindow.gameObject, false);
		m_NowWindow = m_MainWindow.gameObject;
		StartCoroutine(m_MainWindow.Init(true));
	}

	/// <summary>
	/// These switches assume OpenMain created the windows; in report or register mode only the
	/// report windows, or none, exist.
	/// </summary>
	public void ChangeSearch(bool isInit)
	{
		CommonUtilBase.SetActiveRecursively(m_NowWindow, false);
		m_NowWindow = m_SearchWindow.gameObject;
		CommonUtilBase.SetActiveRecursively(m_NowWindow, true);
		m_SearchWindow.Init(isInit);
	}

	public void ChangeMain(bool isInit)
	{
		CommonUtilBase.SetActiveRecursively(m_NowWindow, false);
		m_NowWindow = m_MainWindow.gameObject;
		CommonUtilBase.SetActiveRecursively(m_NowWindow, true);
		StartCoroutine(m_MainWindow.Init(isInit));
	}

	public void ChangeDetailWindow(BlackListSearchWindow.OPCInfo player)
	{
		CommonUtilBase.SetActiveRecursively(m_NowWindow, false);
		m_DetailWindow.Player = player;
		m_NowWindow = m_DetailWindow.gameObject;
		CommonUtilBase.SetActiveRecursively(m_NowWindow, true);
		// The detail window gets two callbacks: go to the report window for this player with empty
		// texts, or return to search without reinitialising it.
		StartCoroutine(m_DetailWindow.Init(delegate
		{
			inst.ChangeReportWindow(player, string.Empty, string.Empty);
		}, delegate
		{
			inst.ChangeSearch(false);
		}));
	}

	public void ChangeReportWindow(BlackListSearchWindow.OPCInfo opc, string report, string sayword)
	{
		CommonUtilBase.SetActiveRecursively(m_NowWindow, false);
		m_NowWindow = m_ReportWindow.gameObject;
		CommonUtilBase.SetActiveRecursively(m_NowWindow, true);
		m_ReportWindow.Init(opc, report, sayword);
	}

	public void ChangeReportConfirmWindow(BlackListSearchWindow.OPCInfo opc, string report, string sayword)
	{
		CommonUtilBase.SetActiveRecursively(m_NowWindow, false);
		m_NowWindow = m_ReportConfWindow.gameObject;
		CommonUtilBase.SetActiveRecursively(m_NowWindow, true);
		m_ReportConfWindow.Init(opc, report, sayword);
	}

	public void BackFromReport()
	{
		// In main mode returns to the detail of the reported player; in report mode closes
		// everything; register mode does nothing.
		switch (m_OpenMode)
		{
		case OPEN_MODE.OPEN_MAIN:
			ChangeDetailWindow(m_ReportWindow.Player);
			break;
		case OPEN_MODE.OPEN_REPORT:
			AllClose();
			break;
		}
	}

	public void AllClose()
	{
		// Main mode restores the main UI and destroys all five windows; register and report modes
		// reshow the chat log menu, report mode after destroying its two windows.
		switch (m_OpenMode)
		{
		case OPEN_MODE.OPEN_MAIN:
			CloseMain();
			break;
		case OPEN_MODE.OPEN_REGIST:
			CommonUtilBase.SetActiveRecursively(m_ChatLogMenu, true);
			break;
		case OPEN_MODE.OPEN_REPORT:
			CloseReport();
			CommonUtilBase.SetActiveRecursively(m_ChatLogMenu, true);
			break;
		}
		inst = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void CloseMain()
	{
		UIManager.MainUIVisible = true;
		UnityEngine.Object.Destroy(m_DetailWindow.gameObject);
		UnityEngine.Object.Destroy(m_MainWindow.gameObject);
		UnityEngine.Object.Destroy(m_SearchWindow.gameObject);
		UnityEngine.Object.Destroy(m_ReportWindow.gameObject);
		UnityEngine.Object.Destroy(m_ReportConfWindow.gameObject);
	}

	private void CloseReport()
	{
		UnityEngine.Object.Destroy(m_ReportWindow.gameObject);
		UnityEngine.Object.Destroy(m_ReportConfWindow.gameObject);
	}

	/// <summary>
	/// Static so windows can refresh the list without a manager; the list and flag change only when
	/// the callback runs.
	/// </summary>
	public static IEnumerator GetBlackListInfo()
	{
		yield return CommonApi.BlackListGetStart(delegate(BlackListElement[] list)
		{
			m_BlackList = list;
			m_isAlreadyGet = true;
			if (VoiceChatManager.Instance != null)
			{
				VoiceChatManager.Instance.RefreshBlockUser(true);
			}
		});
	}

	private void OnDestroy()
	{
		inst = null;
	}
}
