/*
 * Shows the details of one challenge dungeon room and lets the player join it. Create instantiates
 * the panel and calls Init, which fills the fixed labels and starts GetRoomDetailInfo. When the
 * server answers, SetRoomtInfo fills the dungeon labels and builds one bar per player in the room.
 * Pressing JoinButton runs JoinRoom, which runs a chain of checks and then reserves the room.
 * m_Result gets OK when the player enters the map, or Close when the panel is dismissed.
 * m_isBackKey stops the back key from closing the panel while the join flow is waiting on dialogs
 * or the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonRecruitMenu : UiPanelControl
{
	/// <summary>
	/// Set in SetRoomtInfo only when the room has a positive campaign_id, otherwise null; JoinRoom
	/// uses it to scale the DP cost.
	/// </summary>
	private RoutineCampaignElement campaignElement { get; set; }

	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_UseDPLabel;

	[SerializeField]
	private UILabel m_UseDPValLabel;

	[SerializeField]
	private UILabel m_LimitTimeLabel;

	[SerializeField]
	private UILabel m_LimitTimeValLabel;

	[SerializeField]
	private UILabel m_JoinLabel;

	[SerializeField]
	private UILabel m_JoinValLabel;

	[SerializeField]
	private UILabel m_RecomLvLabel;

	[SerializeField]
	private UILabel m_RecomLvValLabel;

	[SerializeField]
	private UILabel m_DpLabel;

	[SerializeField]
	private UILabel m_DpValLabel;

	[SerializeField]
	private UILabel m_DispLabel;

	[SerializeField]
	private UILabel m_KeyItemValLabel;

	[SerializeField]
	private UILabel m_KeyItemLabel;

	[SerializeField]
	private UILabel m_SupInspectionLabel;

	[SerializeField]
	private UILabel m_SupInspectionValueLabel;

	[SerializeField]
	private UILabel m_LimitInspectionLabel;

	[SerializeField]
	private UILabel m_LimitInspectionValueLabel;

	[SerializeField]
	private UILabel m_joinButtonLabel;

	[SerializeField]
	private UILabel m_backButtonLabel;

	[SerializeField]
	private UIGrid m_Grid;

	private PvpRoomInfo m_RoomInfo;

	/// <summary>
	/// PvpRoomDetailInfo is a value type (the callbacks receive it as a nullable), so this holds
	/// default values until a server response has been stored.
	/// </summary>
	private PvpRoomDetailInfo m_RoomDetailInfo;

	/// <summary>
	/// Looked up by mission_no once room detail arrives; it stays null until then.
	/// </summary>
	private ChallengeDungeonElement m_ChalleDunElement;

	/// <summary>
	/// Read by GetFocusObjList so that bars sit between the two buttons in cursor order; cleared
	/// whenever bars are rebuilt or destroyed.
	/// </summary>
	private List<ChallengeDungeonMenuBar> m_BarList;

	private UnityEngine.GameObject m_BarPrefab;

	/// <summary>
	/// False while JoinRoom is running; each exit that keeps the panel open sets it back to true,
	/// and Init enables it after starting the detail request.
	/// </summary>
	private bool m_isBackKey;

	private Action<GameConstants.WindowResult> m_Result;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// The prefab is created under the UI root, so Awake and OnEnable have already run when Init is
	/// called.
	/// </summary>
	public static ChallengeDungeonRecruitMenu Create(Action<GameConstants.WindowResult> in_result, PvpRoomInfo in_room)
	{
		UnityEngine.GameObject gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ChallengeDungeon/ChallengeDungeonRecruitMenu");
		ChallengeDungeonRecruitMenu component = gameObject.GetComponent<ChallengeDungeonRecruitMenu>();
		component.Init(in_result, in_room);
		return component;
	}

	/// <summary>
	/// m_RoomInfo is stored before the coroutine starts; Unity runs a coroutine synchronously up to
	/// its first yield, so the connect dialog appears during this call.
	/// </summary>
	private void Init(Action<GameConstants.WindowResult> in_result, PvpRoomInfo in_room)
	{
		m_Result = in_result;
		m_RoomInfo = in_room;
		m_UseDPLabel.text = StringTable.GetStringTable(StringTable.TableData.n_adventure_cost);
		m_LimitTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.n_time_limit);
		m_JoinLabel.text = StringTable.GetStringTable(StringTable.TableData.n_party_num);
		m_RecomLvLabel.text = StringTable.GetStringTable(StringTable.TableData.n_recomLv);
		m_joinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.n_join);
		m_backButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.n_close);
		m_KeyItemLabel.text = StringTable.GetStringTable(StringTable.TableData.n_entryConditions);
		m_DispLabel.text = "DP";
		// Shows TryNum against a fixed 100, e.g. TryNum 37 gives "37/100"; OnEnable writes the
		// same text again when the panel is re-enabled.
		UILabel dpValLabel = m_DpValLabel;
		string text2 = string.Format("{0}/{1}", ChallengeDungeonMenuManager.inst.TryNum, 100);
		m_DpValLabel.text = text2;
		dpValLabel.text = text2;
		m_SupInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.n_suppInspLabel);
		m_LimitInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.n_limitInspLabel);
		base.StartCoroutine(GetRoomDetailInfo(m_RoomInfo));
		m_isBackKey = true;
	}

	/// <summary>
	/// Runs before Init, so the focus list built here holds only the two buttons; CreateBar
	/// rebuilds it once bars exist.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_BarList = new List<ChallengeDungeonMenuBar>();
		m_BarPrefab = Resources.Load("ui/ChallengeDungeon/ChallengeDungeonMenuBar") as UnityEngine.GameObject;
		SetFocus();
	}

	/// <summary>
	/// If the request returns no value, the labels keep their Init text and no bars are built, but
	/// the connect dialog is still removed.
	/// </summary>
	private IEnumerator GetRoomDetailInfo(PvpRoomInfo roomInfo)
	{
		CommonUtilBase.CreateConnectDialog(false);
		yield return CommonApi.PvpGetRoomDetailStart(delegate (PvpRoomDetailInfo? arg1)
		{
			if (arg1.HasValue)
			{
				m_RoomDetailInfo = arg1.Value;
				SetRoomtInfo(arg1.Value, roomInfo);
			}
		}, roomInfo.room_uid);
		CommonUtilBase.DeleteConnectDialog();
		yield break;
	}

	private void SetRoomtInfo(PvpRoomDetailInfo detInfo, PvpRoomInfo roomInfo)
	{
		m_ChalleDunElement = GlobalResources.instance.challeDungeonData.Find(roomInfo.mission_no);
		// A campaign is looked up only when campaign_id is above 0; for 0 or less, DP is shown and
		// charged without campaign scaling.
		campaignElement = ((roomInfo.campaign_id > 0) ? GlobalResources.instance.routineCampaignData.Find(roomInfo.campaign_id) : null);
		m_LeftTitleLabel.text = m_ChalleDunElement.dungeon_name;
		m_RightTitleLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.n_challenge_whole_num), roomInfo.current_join, roomInfo.maximum_join);
		// limit_time is in seconds, e.g. 5400 gives "1:30:00"; TimeSpan.Hours is only the hours
		// part, so whole days are not shown.
		TimeSpan timeSpan = TimeSpan.FromSeconds((double)m_ChalleDunElement.limit_time);
		m_LimitTimeValLabel.text = string.Format("{0}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
		m_JoinValLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.n_label_person), m_ChalleDunElement.person_num);
		m_RecomLvValLabel.text = string.Format("{0}~{1}", detInfo.limit_lv_min, detInfo.limit_lv_max);
		m_UseDPValLabel.text = string.Format("{0}DP", RoutineCampaignUtil.GetDPValueWithArrow(m_ChalleDunElement.use_dp, campaignElement));
		m_DispLabel.text = m_ChalleDunElement.dispMessage;
		m_KeyItemValLabel.text = StringTable.GetStringTable(StringTable.TableData.n_none);
		// A key item name is shown only when key_item_no is nonzero and the consume type is ITEM;
		// otherwise the "none" text stays.
		if (m_ChalleDunElement.key_item_no != 0 && m_ChalleDunElement.consumeType == ChallengeDungeonElement.ConsumeType.ITEM)
		{
			ItemElement itemElement = GlobalResources.instance.itemData.find(m_ChalleDunElement.key_item_no);
			m_KeyItemValLabel.text = itemElement.jpName;
		}
		m_SupInspectionValueLabel.text = (string.IsNullOrEmpty(m_ChalleDunElement.supposition_inspection) ? StringTable.GetStringTable(StringTable.TableData.n_none) : m_ChalleDunElement.supposition_inspection);
		// Yellow marks a player below the suggested inspection; an empty value counts as 0, which
		// shows white for any Inspection of 0 or more.
		m_SupInspectionValueLabel.color = ((PlayerController.inst.playerStatus.Inspection < GetSupInspection()) ? Color.yellow : Color.white);
		m_LimitInspectionValueLabel.text = ((m_ChalleDunElement.limit_inspection > 0) ? m_ChalleDunElement.limit_inspection.ToString() : StringTable.GetStringTable(StringTable.TableData.n_none));
		// Red marks a player below the required inspection, the same test JoinRoom uses to block
		// joining; a limit of 0 shows "none".
		m_LimitInspectionValueLabel.color = ((PlayerController.inst.playerStatus.Inspection >= m_ChalleDunElement.limit_inspection) ? Color.white : Color.red);
		CreateBar(detInfo.playerInfoS);
	}

	/// <summary>
	/// Each player becomes a bar labelled "name LvN short", e.g. a level 12 player appears as "name
	/// Lv12 " followed by the feature short name. After all bars are added, the scroll position is
	/// reset, the grid laid out, and the focus parts replaced so the cursor covers the new bars.
	/// </summary>
	private void CreateBar(PvpRoomPalyerInfo[] playerInfoAry)
	{
		m_BarList.Clear();
		PvpRoomPalyerInfo[] array = playerInfoAry;
		for (int i = 0; i < array.Length; i++)
		{
			PvpRoomPalyerInfo pvpRoomPalyerInfo = array[i];
			UnityEngine.GameObject gameObject = CommonApiBase.CreatePreUI(m_BarPrefab, m_Grid.transform);
			ChallengeDungeonMenuBar component = gameObject.GetComponent<ChallengeDungeonMenuBar>();
			string shortName = GlobalResources.instance.featuresData.GetShortName(pvpRoomPalyerInfo.feature_no);
			component.NameLabel.text = string.Format("{0} Lv{1} {2}", pvpRoomPalyerInfo.name, pvpRoomPalyerInfo.base_lv, shortName);
			component.SetCategoryTag(ChallengeDungeonElement.Category.RoutineCampaign);
			m_ScrollBarPanel.AddBar(component.gameObject, null);
		}
		m_ScrollBarPanel.ScrollReset(false);
		m_Grid.Reposition();
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void BarDestroy()
	{
		m_BarList.Clear();
		m_ScrollBarPanel.AllBarDestroy();
	}

	/// <summary>
	/// Checks run in this order: level range, required inspection, suggested inspection, key item,
	/// current wait time, then DP; the first failure ends the flow with the panel still open. Each
	/// error dialog is waited on by polling okw, which becomes false once Unity destroys the
	/// window.
	/// </summary>
	private IEnumerator JoinRoom()
	{
		m_isBackKey = false;
		OkWindowExec okw;
		int playerLv = PlayerController.inst.playerStatus.level;
		// The range is inclusive: with min 10 and max 20, levels 10 and 20 pass while 9 and 21
		// fail.
		if (playerLv < m_RoomDetailInfo.limit_lv_min || playerLv > m_RoomDetailInfo.limit_lv_max)
		{
			okw = OkWindowExec.Create(delegate(bool res)
			{
			}, StringTable.GetStringTable(StringTable.TableData.n_error), StringTable.GetStringTable(StringTable.TableData.n_labelrecomLv));
			while (okw)
			{
				yield return null;
			}
			m_isBackKey = true;
			yield break;
		}
		// A hard requirement: an Inspection equal to the limit passes.
		if (PlayerController.inst.playerStatus.Inspection < m_ChalleDunElement.limit_inspection)
		{
			okw = OkWindowExec.Create(delegate(bool res)
			{
			}, StringTable.GetStringTable(StringTable.TableData.n_error), StringTable.GetStringTable(StringTable.TableData.n_Insufficient_reduction_elements));
			while (okw)
			{
				yield return null;
			}
			m_isBackKey = true;
			yield break;
		}
		bool confirm = false;
		// A soft requirement: the player may still continue by choosing Yes in the warning.
		if (PlayerController.inst.playerStatus.Inspection < GetSupInspection())
		{
			yield return WarningSupInspection(delegate(bool res)
			{
				confirm = res;
			});
			if (!confirm)
			{
				m_isBackKey = true;
				yield break;
			}
		}
		bool isPossibleTry = false;
		// CheckHaveKeyItem decides whether the try is allowed; on false it ends quietly here.
		yield return ChallengeDungeonMenuManager.inst.CheckHaveKeyItem(delegate(bool res)
		{
			isPossibleTry = res;
		}, m_ChalleDunElement, true);
		if (!isPossibleTry)
		{
			m_isBackKey = true;
			yield break;
		}
		// Room detail is fetched again so the wait time is current; if no value returns, the
		// earlier detail is checked instead.
		yield return CommonApi.PvpGetRoomDetailStart(delegate(PvpRoomDetailInfo? arg1)
		{
			if (arg1.HasValue)
			{
				m_RoomDetailInfo = arg1.Value;
			}
		}, m_RoomInfo.room_uid);
		if (m_RoomDetailInfo.waitTime_sec < 0)
		{
			okw = OkWindowExec.Create(delegate(bool res)
			{
			}, StringTable.GetStringTable(StringTable.TableData.n_error), StringTable.GetStringTable(StringTable.TableData.n_cant_challenge_time));
			while (okw)
			{
				yield return null;
			}
			m_isBackKey = true;
			yield break;
		}
		// Current dungeon points come from a fresh character status request, while the connect
		// dialog is shown.
		int dungeonPoint = 0;
		CommonUtilBase.CreateConnectDialog(false);
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(delegate(ChrStatResponsePacket obj)
		{
			dungeonPoint = obj.inAdventurePoint;
		}, new ChrStatRequestPacket());
		// With a campaign the cost is floored, e.g. use_dp 25 and dpMagnification 0.5 give 12.
		int targetDP = (campaignElement == null) ? m_ChalleDunElement.use_dp : Mathf.FloorToInt(m_ChalleDunElement.use_dp * campaignElement.dpMagnification);
		// Joining needs cost at most the points held; otherwise the manager's repair window is
		// opened instead.
		if (targetDP <= dungeonPoint)
		{
			PvpReserveResponsePacket response = null;
			yield return CommonApi.PvpReserveStart(delegate(PvpReserveResponsePacket obj)
			{
				response = obj;
			}, m_RoomInfo.room_uid);
			CommonUtilBase.DeleteConnectDialog();
			switch (response.result)
			{
			// On success the current channel field is remembered before entering the map, then the
			// bars are cleared, OK is reported and the panel destroyed.
			case ServerApiResult.GAMEAPIRESULT_OK:
				NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
				CommonApi.PvpEnterMap(m_RoomInfo.room_uid);
				BarDestroy();
				m_Result(GameConstants.WindowResult.OK);
				UnityEngine.Object.Destroy(base.gameObject);
				break;
			case ServerApiResult.ERROR_DUP_ENTRY:
			{
				// The clashing character number is looked up in the character list so the dialog
				// can show its name.
				int deplicateEntryCharacterNo = response.deplicateEntryCharacterNo;
				ChrListResponsePacket.LoginCharacterInfo characterInfo = CharacterSelectWindow.FindCharacter(deplicateEntryCharacterNo);
				okw = OkWindowExec.Create(delegate(bool res)
				{
				}, StringTable.GetStringTable(StringTable.TableData.n_c_CharaName_duplicated), string.Format(StringTable.GetStringTable(StringTable.TableData.n_c_CharaName_duplicated_desc), deplicateEntryCharacterNo, characterInfo.inCharaName), UIWidget.Pivot.Left);
				while (okw)
				{
					yield return null;
				}
				m_isBackKey = true;
				break;
			}
			// Any other result shows the exploring-count-exceeded message.
			default:
			{
				okw = OkWindowExec.Create(delegate(bool res)
				{
				}, StringTable.GetStringTable(StringTable.TableData.n_error), StringTable.GetStringTable(StringTable.TableData.n_PossibleExploringNumberExceeded));
				while (okw)
				{
					yield return null;
				}
				m_isBackKey = true;
				break;
			}
			}
			m_isBackKey = true;
		}
		else
		{
			CommonUtilBase.DeleteConnectDialog();
			yield return ChallengeDungeonMenuManager.inst.CreateRepairWindow(base.gameObject, true);
		}
		yield break;
	}

	/// <summary>
	/// Clicks start a coroutine so that the join flow can wait on dialogs and network calls across
	/// frames.
	/// </summary>
	public override void OnChildClick(UnityEngine.GameObject component)
	{
		base.StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Buttons are told apart by GameObject name; other names do nothing.
	/// </summary>
	private IEnumerator OnClickTask(UnityEngine.GameObject component)
	{
		string name = component.name;
		if (name != null)
		{
			if (!(name == "JoinButton"))
			{
				if (!(name == "BackButton"))
				{
					yield break;
				}
				m_Result(GameConstants.WindowResult.Close);
				UnityEngine.Object.Destroy(base.gameObject);
			}
			else
			{
				yield return JoinRoom();
			}
		}
		yield break;
	}

	/// <summary>
	/// Ignored while an overlay panel exists or the join flow has disabled the back key.
	/// </summary>
	public override void OnBackKey()
	{
		if (OverlayUiPanelControl.isExist || !m_isBackKey)
		{
			return;
		}
		m_Result(GameConstants.WindowResult.Close);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void OnEnable()
	{
		UILabel dpValLabel = m_DpValLabel;
		string text2 = string.Format("{0}/{1}", ChallengeDungeonMenuManager.inst.TryNum, 100);
		m_DpValLabel.text = text2;
		dpValLabel.text = text2;
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	/// <summary>
	/// Cursor order is BackButton, then each bar, then JoinButton; both buttons are found by child
	/// name under this panel.
	/// </summary>
	private List<UnityEngine.GameObject> GetFocusObjList()
	{
		List<UnityEngine.GameObject> list = new List<UnityEngine.GameObject>();
		list.Add(base.transform.Find("BackButton").gameObject);
		foreach (ChallengeDungeonMenuBar current in m_BarList)
		{
			list.Add(current.gameObject);
		}
		list.Add(base.transform.Find("JoinButton").gameObject);
		return list;
	}

	/// <summary>
	/// Returns 0 when no dungeon data is loaded or the value is empty; otherwise the text is parsed
	/// with int.Parse, which throws on non-numeric text.
	/// </summary>
	private int GetSupInspection()
	{
		int result = 0;
		if (m_ChalleDunElement != null && m_ChalleDunElement.supposition_inspection != string.Empty)
		{
			result = int.Parse(m_ChalleDunElement.supposition_inspection);
		}
		return result;
	}

	/// <summary>
	/// Polls each frame until the Yes/No callback sets the flag, then passes the choice to res.
	/// </summary>
	private IEnumerator WarningSupInspection(Action<bool> res)
	{
		bool? isFlag = null;
		string msg = StringTable.GetStringTable(StringTable.TableData.n_suppInspWarningMsg);
		YesNoExec ynw = YesNoExec.Create(delegate(bool arg1)
		{
			isFlag = new bool?(arg1);
		}, StringTable.GetStringTable(StringTable.TableData.n_suppInspWarningTitle), msg);
		while (!isFlag.HasValue)
		{
			yield return null;
		}
		res(isFlag.Value);
		yield break;
	}
}
