/*
 * Shows a paged list of joinable tech battle rooms together with the dungeon point (DP) status,
 * and buttons for creating a room, rankings, ranking rewards, DP repair and help. Init starts
 * InitTask, which refreshes bag and try state, fetches and filters the room list, and sizes the
 * pager. It builds the ten-bar pool once and fills it through UpdateBar, which then rebuilds the
 * cursor links in UpdateLinks. Update rewrites the DP text and repair-button state every 0.1
 * seconds of unscaled time. Sub-menus hide this panel; on a normal return they show it again and
 * call Init(true) to fetch the list anew.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleRoomSelectMenu : UiPanelControl
{
	[SerializeField]
	private ScrollBarPanel_lambda m_BarPanel;

	[SerializeField]
	private BarPageControl m_PageCtrl;

	[SerializeField]
	private UILabel m_MenuTitleLabel;

	[SerializeField]
	private UILabel m_CreateLabel;

	[SerializeField]
	private UILabel m_RankingLabel;

	[SerializeField]
	private UILabel m_RankingRewardLabel;

	[SerializeField]
	private UILabel m_CloseLabel;

	[SerializeField]
	private UILabel m_DungeonPointLabel;

	[SerializeField]
	private UILabel m_DPRepairValLabel;

	[SerializeField]
	private UILabel m_DPRepairButtonLabel;

	[SerializeField]
	private UISprite m_DPRepairButtonSprite;

	[SerializeField]
	private Collider m_DpRepairButtonCollider;

	[SerializeField]
	private GameObject m_helpBookButton;

	[SerializeField]
	private UILabel m_ListTitleLabel;

	[SerializeField]
	private UILabel m_UpdateLabel;

	private const string BAR_PATH = "ui/TechBattle/TechBattleRoomBar";

	/// <summary>
	/// Bars per page, size of the pooled bar list and page size handed to the pager.
	/// </summary>
	private readonly int BAR_MAX = 10;

	private List<TechBattleRoomBar> m_BarList;

	/// <summary>
	/// Rooms that passed every filter in GetRoomList; UpdateBar indexes it by page, and GetRoomList
	/// replaces it with a new list at its end.
	/// </summary>
	private List<PvpRoomInfo> m_RoomList;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Count of visible bars from the last UpdateBar; with an empty list it is 1 because the
	/// placeholder bar counts, and UpdateLinks uses it to find the last visible bar.
	/// </summary>
	private int dispRoomCount = 0;

	/// <summary>
	/// Flag handed to the focus component's SetParts in UpdateLinks; Init sets it from its argument
	/// and page changes clear it.
	/// </summary>
	private bool reset = false;

	private HelpBookElement m_helpBookElement = null;

	/// <summary>
	/// Unscaled time of the last DP text refresh, compared in Update against
	/// DP_TEXT_UPDATE_INTERVAL.
	/// </summary>
	private float prevDPTextUpdateTime = 0f;

	private const float DP_TEXT_UPDATE_INTERVAL = 0.1f;

	public static TechBattleRoomSelectMenu Create()
	{
		// Instantiates the panel prefab under the UI root and zeroes its local z.
		TechBattleRoomSelectMenu techBattleRoomSelectMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TechBattle/TechBattleRoomSelectMenu").GetComponent<TechBattleRoomSelectMenu>();
		techBattleRoomSelectMenu.transform.SetLocalPosZ(0f);
		return techBattleRoomSelectMenu;
	}

	protected override void Awake()
	{
		base.Awake();
		m_MenuTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TC_MENU_TITLE);
		m_CreateLabel.text = StringTable.GetStringTable(StringTable.TableData.TC_MAKE_ROOM_MENU);
		m_RankingLabel.text = StringTable.GetStringTable(StringTable.TableData.TC_RANKING);
		m_CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.TC_CLOSE);
		m_ListTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EVENT_RAID_STATUS_BUTTON_ROOM_LIST);
		m_UpdateLabel.text = StringTable.GetStringTable(StringTable.TableData.TC_UPDATE);
		// Shows 0 P until the first Update pass replaces it with the real value.
		m_DungeonPointLabel.text = GetDungeonPointLabelText(0);
		m_DPRepairValLabel.text = StringTable.GetStringTable(StringTable.TableData.TC_DP_REPAIR_NOW);
		m_DPRepairButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TC_DP_RESTORATION);
		m_RankingRewardLabel.text = StringTable.GetStringTable(StringTable.TableData.TC_RANKING_REWARD);
		// The pager calls this on a page change, which refills the existing bars from m_RoomList
		// without a new fetch.
		m_PageCtrl.UpdateFunc = delegate
		{
			reset = false;
			UpdateBar();
		};
		m_BarPanel.BarClickFunc = delegate(GameObject obj)
		{
			BarClick(obj);
		};
		m_RoomList = new List<PvpRoomInfo>();
		m_BarList = new List<TechBattleRoomBar>();
		// SetFocus runs before any bar exists, so its first focus list holds only the buttons and
		// page controls; UpdateLinks later brings in the bars.
		SetHelpBookElement();
		SetFocus();
	}

	/// <summary>
	/// E.g. 35 gives the DP title, a blank line, then the TC_DUNGEON_POINT_UPPER_LIMIT string
	/// formatted with 35, followed by "P".
	/// </summary>
	private string GetDungeonPointLabelText(int dungeonPoint)
	{
		return StringTable.GetStringTable(StringTable.TableData.TC_DUNGEON_POINT) + "\n\n" + string.Format(StringTable.GetStringTable(StringTable.TableData.TC_DUNGEON_POINT_UPPER_LIMIT), dungeonPoint) + "P";
	}

	private void SetHelpBookElement()
	{
		// The help button is hidden unless an enabled invite entry exists for this window and its
		// help book id resolves.
		ContentInviteElement? contentInviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.TechBattleRoomSelectMenu);
		if (contentInviteElement.HasValue && contentInviteElement.Value.isEnable)
		{
			m_helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteElement.Value.help_book_id);
		}
		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	public void Init(bool isReset)
	{
		reset = isReset;
		// The coroutine runs on the manager, not on this panel, so deactivating this panel does
		// not stop it.
		TechBattleManager.Inst.StartCoroutine(InitTask());
	}

	private IEnumerator InitTask()
	{
		// OnBackKey ignores the back key while this connect dialog exists.
		CommonUtilBase.CreateConnectDialog();
		// Each step waits for the previous one, so bag and try state are refreshed before the room
		// list, and isRepairButton reads the manager's DP only after all of them.
		yield return TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.GetBagItem());
		yield return TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.GetNowTryState());
		yield return TechBattleManager.Inst.StartCoroutine(GetRoomList());
		isRepairButton();
		// The pager is sized from the filtered count and put back on page 1 on every Init,
		// including refreshes from the update button.
		m_PageCtrl.CalcMaxPage(m_RoomList.Count, BAR_MAX);
		m_PageCtrl.NowPage = 1;
		// Bars are pooled: created on the first Init and reused afterwards.
		if (m_BarList.Count == 0)
		{
			CreateBar();
		}
		UpdateBar();
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Greys out and disables the repair button when DP is at or above the maximum, and restores it
	/// otherwise. The early returns skip the work when the collider is already in the wanted state,
	/// which matters because Update calls this every 0.1 s.
	/// </summary>
	private void isRepairButton()
	{
		if (TechBattleManager.Inst.NowDP >= TechBattleManager.Inst.MaxDP)
		{
			if (!m_DpRepairButtonCollider.enabled)
			{
				return;
			}
			m_DPRepairButtonLabel.color = Color.gray;
			m_DPRepairButtonSprite.color = Color.gray;
			m_DPRepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}
		else
		{
			if (m_DpRepairButtonCollider.enabled)
			{
				return;
			}
			m_DPRepairButtonLabel.color = Color.white;
			m_DPRepairButtonSprite.color = Color.white;
			m_DPRepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
		}
	}

	private IEnumerator GetRoomList()
	{
		m_RoomList.Clear();
		// uidList records only accepted room ids, so a room returned by both requests is added
		// once.
		List<long> uidList = new List<long>();
		List<PvpRoomInfo> pvpRoomInfoList = new List<PvpRoomInfo>();
		// Two list requests, with arguments 2 and 0, run one after the other, and their results
		// are merged into one list.
		yield return CommonApi.TechnicalBattleListRoomStart(delegate(long id, PvpRoomInfo[] infos)
		{
			pvpRoomInfoList.AddRange(infos);
		}, 2);
		yield return CommonApi.TechnicalBattleListRoomStart(delegate(long id, PvpRoomInfo[] infos)
		{
			pvpRoomInfoList.AddRange(infos);
		}, 0);
		int myPlayerrReincarnationCount = PlayerController.inst.playerStatus.reincarnationCount;
		int playerLevel = PlayerController.inst.playerStatus.level;
		foreach (PvpRoomInfo info in pvpRoomInfoList)
		{
			// A duplicate id is skipped only if its first copy was accepted; a full room
			// (current_join at or above maximum_join) is always skipped.
			if (uidList.Contains(info.room_uid) || info.maximum_join <= info.current_join)
			{
				continue;
			}
			TechnicalBattleElement ele = GlobalResources.instance.technicalBattleData.find(info.mission_no);
			// Local checks come first: the mission must exist with a level limit at or below the
			// player's level, and the room must have waiting time left and at least one member.
			// Only then is a detail request made, one room at a time.
			if (ele != null && ele.lv_limit <= playerLevel && 0 < info.waitTime_sec && 0 < info.current_join)
			{
				yield return CommonApi.PvpGetRoomDetailStart(delegate(PvpRoomDetailInfo? res)
				{
					// Bounds are inclusive: with level limits 10..50, a level 50 player is
					// accepted and a level 51 player rejected; reincarnation count is checked the
					// same way.
					if (res.HasValue && res.Value.limit_reincarnation_count_max >= myPlayerrReincarnationCount && res.Value.limit_reincarnation_count_min <= myPlayerrReincarnationCount && res.Value.limit_lv_max >= playerLevel && res.Value.limit_lv_min <= playerLevel)
					{
						m_RoomList.Add(info);
						uidList.Add(info.room_uid);
					}
				}, info.room_uid);
			}
		}
		// Challenge-course rooms are removed from a copy; the i-- after each removal makes the
		// element that shifted into index i get checked too.
		List<PvpRoomInfo> list = new List<PvpRoomInfo>(m_RoomList);
		for (int i = 0; i < list.Count; i++)
		{
			TechnicalBattleElement technicalBattleElement = GlobalResources.instance.technicalBattleData.find(list[i].mission_no);
			if (technicalBattleElement != null && technicalBattleElement.course == (byte)TechnicalBattleElement.Course.TC_CHALLENGE)
			{
				list.Remove(list[i]);
				i--;
			}
		}
		m_RoomList = list;
	}

	private void CreateBar()
	{
		// The first callback does nothing; the second hands back the created bars, which become
		// the pool.
		m_BarPanel.CreateAndSetBar<TechBattleRoomBar>(delegate
		{
		}, delegate(List<TechBattleRoomBar> list)
		{
			m_BarList = list;
		}, BAR_MAX, "ui/TechBattle/TechBattleRoomBar");
	}

	private void UpdateBar()
	{
		dispRoomCount = 0;
		// num is the room index of the first bar on this page: with NowPageAsIdx 2 it is 20, so 23
		// rooms fill bars 0..2, dispRoomCount becomes 3 and bars 3..9 are hidden.
		int num = m_PageCtrl.NowPageAsIdx * BAR_MAX;
		for (int i = 0; i < m_BarList.Count; i++)
		{
			if (num + i < m_RoomList.Count)
			{
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].SetInfo(m_RoomList[num + i], GlobalResources.instance.technicalBattleData.find(m_RoomList[num + i].mission_no));
				dispRoomCount++;
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}
		// With no rooms, bar 0 is shown with null info as a placeholder and counted, so
		// UpdateLinks still has a first and last bar; BarClick ignores it because it has no room
		// info.
		if (m_RoomList.Count == 0)
		{
			m_BarList[0].gameObject.SetActive(true);
			m_BarList[0].SetInfo(null, null);
			dispRoomCount = 1;
		}
		m_BarPanel.ScrollReset();
		UpdateLinks(reset);
	}

	private void Update()
	{
		// Unscaled time keeps the refresh going when time scale is 0.
		if (DP_TEXT_UPDATE_INTERVAL > Time.unscaledTime - prevDPTextUpdateTime)
		{
			return;
		}
		string empty = string.Empty;
		string empty2 = string.Empty;
		int @int = 0;
		TimeSpan timeSpan = default(TimeSpan);
		// Only the DP value and the repair time span are used here; the two strings TimeUpdate
		// fills are discarded.
		TechBattleManager.Inst.TimeUpdate(ref empty2, ref empty, ref @int, ref timeSpan);
		m_DungeonPointLabel.text = GetDungeonPointLabelText(@int);
		// The red tag is joined to the hours argument, so colouring starts where the hours appear,
		// and the white tag appended to the whole string ends the coloured part.
		m_DPRepairValLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TC_DP_REPAIR_NOW) + "[FFFFFF]", "\n\n[FF0000]" + timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
		isRepairButton();
		prevDPTextUpdateTime = Time.unscaledTime;
	}

	public override void OnChildClick(GameObject component)
	{
		// Buttons are matched by GameObject name, so renaming one in the prefab cuts it off from
		// its action.
		switch (component.name)
		{
		case "CreateButton":
			// Each sub-menu hides this panel; FORCEBACK closes the tech battle, and other results
			// show this panel again and refetch. From the create menu a DPREPAIR result leaves
			// this panel hidden.
			TechBattleRoomCreateMenu.Create(delegate(GameConstants.WindowResult res)
			{
				if (res == GameConstants.WindowResult.FORCEBACK)
				{
					TechBattleManager.Inst.Close();
				}
				else if (res != GameConstants.WindowResult.DPREPAIR)
				{
					base.gameObject.SetActive(true);
					Init(true);
				}
			}, TechBattleRoomCreateMenu.MenuMode.Create);
			base.gameObject.SetActive(false);
			break;
		case "RankingButton":
			TechBattleRoomCreateMenu.Create(delegate(GameConstants.WindowResult res)
			{
				if (res == GameConstants.WindowResult.FORCEBACK)
				{
					TechBattleManager.Inst.Close();
				}
				else
				{
					base.gameObject.SetActive(true);
					Init(true);
				}
			}, TechBattleRoomCreateMenu.MenuMode.Ranking, TechBattleRoomCreateMenu.RankingMode.Now);
			base.gameObject.SetActive(false);
			break;
		case "RankingRewardButton":
			TechBattleRankRewardSelectMenu.Create(delegate(GameConstants.WindowResult result)
			{
				if (result == GameConstants.WindowResult.FORCEBACK)
				{
					TechBattleManager.Inst.Close();
				}
				else
				{
					base.gameObject.SetActive(true);
					Init(true);
				}
			}, TechnicalBattleElement.Course.TC_CHALLENGE, TechnicalBattleElement.Type.RANKING);
			base.gameObject.SetActive(false);
			break;
		case "CloseButton":
			TechBattleManager.Inst.Close();
			break;
		case "UpdateButton":
			Init(false);
			break;
		case "DPRepairButton":
			// The repair window receives this panel's object, and its callback refreshes the
			// repair button; this case does not show the panel again itself.
			StartCoroutine(TechBattleManager.Inst.CreateDPRepairWindow(base.gameObject, false, delegate
			{
				isRepairButton();
			}));
			base.gameObject.SetActive(false);
			break;
		case "HelpBookButton":
			OnClickHelpBook();
			break;
		}
	}

	public override void OnBackKey()
	{
		// Back is ignored while a connecting dialog exists, e.g. during InitTask's fetch.
		if (!(ConnectingDialogBase.Inst != null))
		{
			TechBattleManager.Inst.Close();
		}
	}

	private void OnClickHelpBook()
	{
		if (m_helpBookElement != null)
		{
			base.gameObject.SetActive(false);
			HelpContentExec helpContentExec = HelpContentExec.Create(delegate
			{
				base.gameObject.SetActive(true);
			}, m_helpBookElement);
		}
	}

	private void BarClick(GameObject obj)
	{
		// The empty-list placeholder has no room info, so clicking it does nothing.
		if (obj.GetComponent<TechBattleRoomBar>().RoomInfo.HasValue)
		{
			PvpRoomInfo room = obj.GetComponent<TechBattleRoomBar>().RoomInfo.Value;
			TechBattleRoomDetailMenu techBattleRoomDetailMenu = TechBattleRoomDetailMenu.Create(delegate
			{
			}, room);
			techBattleRoomDetailMenu.BackFunc = delegate(GameConstants.WindowResult res)
			{
				if (res == GameConstants.WindowResult.FORCEBACK)
				{
					TechBattleManager.Inst.Close();
				}
				else if (res == GameConstants.WindowResult.DPREPAIR)
				{
					// This panel is inactive at this point, and a Unity behaviour on an inactive
					// object cannot start coroutines, so the repair window is started through
					// CommonUtilBase and given the detail menu's object.
					CommonUtilBase.StartCoroutine(TechBattleManager.Inst.CreateDPRepairWindow(techBattleRoomDetailMenu.gameObject, true, delegate
					{
					}));
				}
				else
				{
					base.gameObject.SetActive(true);
					Init(true);
				}
			};
			base.gameObject.SetActive(false);
		}
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		m_FocusCom.disableDefaultLRMove = true;
		// The close button's object becomes the cancel target.
		m_FocusCom.SetCancelButtonChange(m_CloseLabel.transform.parent.gameObject);
	}

	private void UpdateLinks(bool isReset)
	{
		// Links are rebuilt on every UpdateBar because the last visible bar and the repair
		// button's state can change.
		m_FocusCom.SetParts(GetFocusObjList(), isReset);
		m_FocusCom.ResetItemLinkElem();
		GameObject gameObject = m_DPRepairButtonLabel.transform.parent.gameObject;
		GameObject gameObject2 = m_CreateLabel.transform.parent.gameObject;
		GameObject gameObject3 = m_RankingLabel.transform.parent.gameObject;
		GameObject gameObject4 = m_RankingRewardLabel.transform.parent.gameObject;
		GameObject gameObject5 = m_CloseLabel.transform.parent.gameObject;
		GameObject gameObject6 = m_UpdateLabel.transform.parent.gameObject;
		GameObject gameObject7 = m_BarList[0].gameObject;
		// Needs dispRoomCount of at least 1, which UpdateBar's placeholder gives for an empty
		// list.
		GameObject gameObject8 = m_BarList[dispRoomCount - 1].gameObject;
		GameObject leftArrowObject = m_PageCtrl.LeftArrowObject;
		GameObject pageInputObject = m_PageCtrl.PageInputObject;
		GameObject rightArrowObject = m_PageCtrl.RightArrowObject;
		// When the repair button is disabled, item_up and item_left stand in the close or create
		// button, so links from other items skip it.
		bool enabled = gameObject.GetComponent<Collider>().enabled;
		GameObject item_up = (enabled ? gameObject : gameObject5);
		GameObject item_left = (enabled ? gameObject : gameObject2);
		// The five side buttons form a loop through the second and third arguments: repair,
		// create, ranking, ranking reward, close, then back to repair (or create when repair is
		// disabled). The update button, page controls and bars link to these and to each other.
		List<UIFocusableItemLinkElem> list = new List<UIFocusableItemLinkElem>
		{
			new UIFocusableItemLinkElem(gameObject, gameObject5, gameObject2, gameObject6, null),
			new UIFocusableItemLinkElem(gameObject2, item_up, gameObject3, gameObject6, null),
			new UIFocusableItemLinkElem(gameObject3, gameObject2, gameObject4, gameObject6, null),
			new UIFocusableItemLinkElem(gameObject4, gameObject3, gameObject5, gameObject6, null),
			new UIFocusableItemLinkElem(gameObject5, gameObject4, item_left, leftArrowObject, null),
			new UIFocusableItemLinkElem(gameObject6, leftArrowObject, gameObject7, null, item_left),
			new UIFocusableItemLinkElem(leftArrowObject, gameObject8, gameObject6, pageInputObject, gameObject5),
			new UIFocusableItemLinkElem(pageInputObject, gameObject8, gameObject6, rightArrowObject, leftArrowObject),
			new UIFocusableItemLinkElem(rightArrowObject, gameObject8, gameObject6, null, pageInputObject)
		};
		// Only visible bars get links; the first links back to the update button, and all of them
		// point to item_left.
		for (int i = 0; i < dispRoomCount; i++)
		{
			list.Add(new UIFocusableItemLinkElem(m_BarList[i].gameObject, (i == 0) ? gameObject6 : null, null, null, item_left));
		}
		foreach (UIFocusableItemLinkElem item in list)
		{
			m_FocusCom.AddItemLinkElem(item);
		}
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_DPRepairButtonLabel.transform.parent.gameObject);
		list.Add(m_CreateLabel.transform.parent.gameObject);
		list.Add(m_RankingLabel.transform.parent.gameObject);
		list.Add(m_RankingRewardLabel.transform.parent.gameObject);
		list.Add(m_CloseLabel.transform.parent.gameObject);
		list.Add(m_UpdateLabel.transform.parent.gameObject);
		// Every pooled bar is included, hidden ones too.
		foreach (TechBattleRoomBar m_Bar in m_BarList)
		{
			list.Add(m_Bar.gameObject);
		}
		list.AddRange(m_PageCtrl.GetFocusObjList());
		return list;
	}
}
