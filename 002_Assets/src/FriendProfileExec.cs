/*
 * Shows another player's profile in a window and drives the actions offered from it: friend or
 * party applications, removing a friend, applying to their guild, visiting their room, and viewing
 * achievements and league results. Each static Create overload instantiates the window prefab and
 * calls a SetInfo overload. SetInfo fills the labels from the data passed in, requests the full
 * profile from the server, and runs checks that enable or grey out the room and guild buttons.
 * SetWindow sets button visibility from the entry kind and from flags gathered in Awake and by
 * those checks, and it runs again whenever a child window returns. Clicks go through OnChildClick
 * into a coroutine, and a finished action reports a FriendManager.Result through the stored
 * callback and destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendProfileExec : UiPanelControl
{
	/// <summary>
	/// Entry point that opened the window. SetWindow and GetFocusObjList branch on it: FriendMenu
	/// and StreetStall have their own layouts, while Search and Ranking share the default one.
	/// </summary>
	public enum FriendProfileKind
	{
		Search = 0,
		FriendMenu = 1,
		Ranking = 2,
		StreetStall = 3
	}

	/// <summary>
	/// Key looked up in constData by CheckMyRooomButtonShowMap. Its first value is read as a
	/// comma-separated list of field numbers on which the room button is hidden.
	/// </summary>
	protected static readonly string IgnoreLobbyFieldNoKey = "MyRoomIgnoreLobbyFieldNo";

	/// <summary>
	/// Caption labels, filled once from the string table in SetText.
	/// </summary>
	[SerializeField]
	private UILabel LeftTitleLabel;

	[SerializeField]
	private UILabel RightTitleLabel;

	[SerializeField]
	private UILabel NameTextLabel;

	[SerializeField]
	private UILabel IDTextLabel;

	[SerializeField]
	private UILabel LevelTextLabel;

	[SerializeField]
	private UILabel JobTextLabel;

	[SerializeField]
	private UILabel InspectionTextLabel;

	[SerializeField]
	private UILabel GuildTextLabel;

	[SerializeField]
	private UILabel MessageTextLabel;

	[SerializeField]
	private UILabel MyRoomButtonLabel;

	[SerializeField]
	private UILabel ApplyButtonLabel;

	[SerializeField]
	private UILabel GuildApplyButtonLabel;

	[SerializeField]
	private UILabel RemoveButtonLabel;

	[SerializeField]
	private UILabel InviteButtonLabel;

	[SerializeField]
	private UILabel AchieveButtonLabel;

	[SerializeField]
	private UILabel LeagueResultButtonLabel;

	[SerializeField]
	private UILabel BackButtonLabel;

	/// <summary>
	/// Value labels, filled from the passed data by SetInfo and from the server profile by
	/// SetCharacterProfileCommonElements.
	/// </summary>
	[SerializeField]
	private UILabel NameLabel;

	[SerializeField]
	private UILabel IDLabel;

	[SerializeField]
	private UILabel LevelLabel;

	[SerializeField]
	private UILabel JobLabel;

	[SerializeField]
	private UILabel InspectionLabel;

	[SerializeField]
	private UILabel GuildLabel;

	[SerializeField]
	private UILabel MessageLabel;

	/// <summary>
	/// Button objects whose visibility SetWindow controls; the sprite references are the parts
	/// recoloured when a button is greyed out.
	/// </summary>
	[SerializeField]
	private GameObject ApplyButtonObj;

	[SerializeField]
	private UISlicedSprite ApplyButtonBack;

	[SerializeField]
	private GameObject GuildApplyButtonObj;

	[SerializeField]
	private UISprite GuildApplyButtonSprite;

	[SerializeField]
	private GameObject InviteButtonObj;

	[SerializeField]
	private UISlicedSprite InviteButtonBack;

	[SerializeField]
	private GameObject RemoveButtonObj;

	[SerializeField]
	private GameObject AchieveButtonObj;

	[SerializeField]
	private UISprite MyRoomButtonSprite;

	[SerializeField]
	private GameObject LeagueResultButtonObj;

	/// <summary>
	/// Grey tint that ChangeFriendApplyButtonActive applies to a disabled apply button; an alpha of
	/// 255 keeps it opaque.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, byte.MaxValue);

	/// <summary>
	/// Full server profile, set only from the GetCharacterProfileStart callbacks. setInfo reads its
	/// name, level and job, and GuildApplyCheck reads its guild_no.
	/// </summary>
	private GetCharacterProfileRespons.CharacterProfileInfo m_prof;

	private int m_playerNo;

	private string m_name;

	/// <summary>
	/// Set only by the FriendMenu SetInfo overload; ApplyExec reads inLogined and inCharaName from
	/// it in the friend-menu branch.
	/// </summary>
	private FriendInfo friendInfo;

	/// <summary>
	/// Callback told how the window ended: Back from the back button or back key, Close after a
	/// completed action.
	/// </summary>
	private Action<FriendManager.Result> result;

	private bool m_enableLeagueMode;

	/// <summary>
	/// Whether the displayed player is already in the local friend list. Only setInfo computes it,
	/// and SetWindow uses it to hide the apply button.
	/// </summary>
	private bool m_is_friend;

	/// <summary>
	/// True when the local player's guildNo is 0, read in Awake. It gates both the guild apply
	/// button and the guild search in GuildApplyCheck.
	/// </summary>
	private bool m_showGuildApplyButton;

	/// <summary>
	/// Local application state fetched in OpenGuildDetailWindow and passed on to GuildDetailExec.
	/// </summary>
	private GuildListExec.ApplyInfo m_guildApplyInfo;

	/// <summary>
	/// Recruit entry matching the displayed player's guild, found by GuildApplyCheck. A guild_no of
	/// 0 here makes OpenGuildDetailWindow return without doing anything.
	/// </summary>
	private GuildRecruitListRespons.GuildRecruitInfo m_guildRecruitInfo;

	/// <summary>
	/// Result of CheckMyRooomButtonShowMap, taken once in Awake and reused by every SetWindow call.
	/// </summary>
	private bool isMyRoomButtonShowMap;

	private FriendProfileKind kind;

	/// <summary>
	/// Cursor-focus handler built by SetFocus.
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Opens the window for an entry from the friend list. The known data appears at once, while
	/// the profile request and button checks continue in the background.
	/// </summary>
	public static FriendProfileExec Create(Action<FriendManager.Result> res, FriendInfo in_friendInfo)
	{
		FriendProfileExec component = CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/FriendProfileWindow").GetComponent<FriendProfileExec>();
		component.SetInfo(res, in_friendInfo, FriendProfileKind.FriendMenu);
		return component;
	}

	/// <summary>
	/// Opens the window for a nearby character found by search.
	/// </summary>
	public static FriendProfileExec Create(Action<FriendManager.Result> res, NearCharacterInfoResponse.NearCharacterInfo char_info)
	{
		FriendProfileExec component = CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/FriendProfileWindow").GetComponent<FriendProfileExec>();
		component.SetInfo(res, char_info, FriendProfileKind.Search);
		return component;
	}

	/// <summary>
	/// Opens the window from a player number only. The coroutine returned by SetInfo is not
	/// awaited, so the caller gets the component before the profile has loaded.
	/// </summary>
	public static FriendProfileExec Create(Action<FriendManager.Result> res, int in_playerNo)
	{
		FriendProfileExec component = CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/FriendProfileWindow").GetComponent<FriendProfileExec>();
		component.SetInfo(res, in_playerNo, FriendProfileKind.Ranking);
		return component;
	}

	/// <summary>
	/// Street-stall variant written as a coroutine: it waits for the whole setInfo sequence, server
	/// calls included, before handing the filled window to prof.
	/// </summary>
	public static IEnumerator Create(Action<FriendManager.Result> res, Action<FriendProfileExec> prof, int in_playerNo)
	{
		FriendProfileExec profile = CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/FriendProfileWindow").GetComponent<FriendProfileExec>();
		yield return profile.SetInfo(res, in_playerNo, FriendProfileKind.StreetStall);
		prof(profile);
	}

	protected override void Awake()
	{
		// Any inputEvent raised by the base panel is routed to BackEvent.
		AddRedirectComponentToAllChild(base.gameObject);
		base.inputEvent += delegate
		{
			BackEvent();
		};
		SetText();
		m_enableLeagueMode = LeagueUtil.IsEnableLeagueMode();
		// A player without a guild (guildNo 0) may be offered the guild apply button.
		m_showGuildApplyButton = (PlayerController.inst.fieldPlayer.guildNo == 0);
		isMyRoomButtonShowMap = CheckMyRooomButtonShowMap();
	}

	private void SetText()
	{
		LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_leftTitle);
		RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_rightTitle);
		NameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_name);
		IDTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_id);
		JobTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_job);
		InspectionTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_inspection);
		GuildTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_guild);
		MessageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_message);
		ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_applyButton);
		GuildApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_showGuildApplyBtnAction);
		RemoveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_removeButton);
		InviteButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_inviteButton);
		AchieveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_achieveButton);
		BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_backButton);
		// Default room-button caption; ChangeMyRoomButtonColor later switches between this entry
		// and STD_8950.
		MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_8951);
		LeagueResultButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_leagueProfileButton);
	}

	/// <summary>
	/// Search overload. It fills name, number, level and job from the search result immediately,
	/// requests the full profile for guild, message and inspection, and starts the room and guild
	/// checks without waiting for them. SetWindow and SetFocus therefore run before those results
	/// arrive, and the checks apply their own refresh when they finish.
	/// </summary>
	public void SetInfo(Action<FriendManager.Result> res, NearCharacterInfoResponse.NearCharacterInfo char_info, FriendProfileKind in_kind)
	{
		result = res;
		MessageLabel.text = string.Empty;
		m_playerNo = char_info.player_no;
		m_name = char_info.name;
		kind = in_kind;
		NameLabel.text = m_name;
		// The "#,0" format groups thousands and always shows at least one digit: 1234567 becomes
		// "1,234,567" with the current culture's separator, and 0 becomes "0".
		IDLabel.text = $"{m_playerNo:#,0}";
		LevelLabel.text = char_info.level.ToString();
		JobLabel.text = GlobalResources.instance.featuresData.GetFullName(char_info.job_no);
		CommonApi.GetCharacterProfileStart(delegate(GetCharacterProfileRespons.CharacterProfileInfo prof)
		{
			m_prof = prof;
			SetCharacterProfileCommonElements(m_prof);
		}, m_playerNo);
		StartCoroutine(MyRoomButtonCheck(char_info.player_no));
		StartCoroutine(GuildApplyCheck());
		SetWindow();
		SetFocus();
	}

	/// <summary>
	/// Friend-menu overload. It follows the same order as the search overload but keeps the
	/// FriendInfo, so ApplyExec can check whether the friend is logged in.
	/// </summary>
	public void SetInfo(Action<FriendManager.Result> res, FriendInfo in_friendInfo, FriendProfileKind in_kind)
	{
		result = res;
		MessageLabel.text = string.Empty;
		friendInfo = in_friendInfo;
		m_name = friendInfo.inCharaName;
		m_playerNo = friendInfo.inCharaNo;
		kind = in_kind;
		NameLabel.text = m_name;
		IDLabel.text = $"{m_playerNo:#,0}";
		LevelLabel.text = friendInfo.inLevel.ToString();
		JobLabel.text = GlobalResources.instance.featuresData.GetFullName(friendInfo.inJobNo);
		CommonApi.GetCharacterProfileStart(delegate(GetCharacterProfileRespons.CharacterProfileInfo prof)
		{
			m_prof = prof;
			SetCharacterProfileCommonElements(m_prof);
		}, m_playerNo);
		StartCoroutine(MyRoomButtonCheck(in_friendInfo.inCharaNo));
		StartCoroutine(GuildApplyCheck());
		SetWindow();
		SetFocus();
	}

	/// <summary>
	/// Decides whether the room button may appear in the current channel's field. It is allowed
	/// only on fields of type Mob that are not listed in the IgnoreLobbyFieldNoKey constant. For
	/// example, with a constant value of "101,205" and a current field number of 205, the loop
	/// finds a match and returns false.
	/// </summary>
	private bool CheckMyRooomButtonShowMap()
	{
		FieldElement fieldElement = GlobalResources.instance.fieldData.find(NetManager.inst.channelFieldNo);
		if (fieldElement.field_type != FieldType.Mob)
		{
			return false;
		}
		ConstElement constElement = GlobalResources.instance.constData.Find(IgnoreLobbyFieldNoKey);
		if (constElement != null)
		{
			int num = 0;
			// RemoveEmptyEntries drops blanks, as in "3,,7"; entries that fail int.TryParse are
			// skipped instead of throwing.
			string[] array = constElement.value[0].Split(new char[1]
			{
				','
			}, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < array.Length; i++)
			{
				if (int.TryParse(array[i], out num) && num == fieldElement.field_no)
				{
					return false;
				}
			}
		}
		// With no constant, or no listed number matching, the button is allowed.
		return true;
	}

	/// <summary>
	/// Starts setInfo on this component and returns the Coroutine so a caller can yield on it, as
	/// the street-stall Create does.
	/// </summary>
	public Coroutine SetInfo(Action<FriendManager.Result> res, int in_playerNo, FriendProfileKind in_kind)
	{
		return StartCoroutine(setInfo(res, in_playerNo, in_kind));
	}

	/// <summary>
	/// Player-number overload used for Ranking and StreetStall. Unlike the other SetInfo overloads,
	/// it waits for each server call in turn behind a connect dialog. It activates the window and
	/// lays it out once early, then fetches the profile and friend list, fills the labels, runs
	/// both checks to completion, and lays out again so the apply button reflects m_is_friend.
	/// </summary>
	public IEnumerator setInfo(Action<FriendManager.Result> res, int in_playerNo, FriendProfileKind in_kind)
	{
		CommonUtilBase.CreateConnectDialog();
		result = res;
		CommonUtilBase.SetActiveRecursively(base.gameObject, true);
		kind = in_kind;
		SetWindow();
		m_playerNo = in_playerNo;
		yield return CommonApi.GetCharacterProfileStart(delegate(GetCharacterProfileRespons.CharacterProfileInfo prof)
		{
			m_prof = prof;
			SetCharacterProfileCommonElements(m_prof);
		}, m_playerNo);
		// A friend entry whose inCharaNo matches sets m_is_friend, and the next SetWindow then
		// hides the apply button.
		yield return CommonApi.ListingFriend(delegate(FriendInfo[] friend_infos)
		{
			m_is_friend = (Array.FindIndex(friend_infos, (FriendInfo friend_info) => friend_info.inCharaNo == m_playerNo) >= 0);
		}, false);
		// Here the name comes only from the fetched profile, so the profile callback above must
		// already have set m_prof.
		NameLabel.text = (m_name = m_prof.character_name);
		IDLabel.text = $"{m_playerNo:#,0}";
		LevelLabel.text = m_prof.level.ToString();
		JobLabel.text = GlobalResources.instance.featuresData.GetFullName(m_prof.job_no);
		// Yielding the checks directly finishes them before the final layout and before the
		// connect dialog is removed.
		yield return MyRoomButtonCheck(in_playerNo);
		yield return GuildApplyCheck();
		SetWindow();
		CommonUtilBase.DeleteConnectDialog();
		SetFocus();
	}

	/// <summary>
	/// Fills the fields only the full profile carries. The message passes the word filter and then
	/// invalid-character replacement before display. Inspection shows a money-style amount only
	/// when release_enabled is set; otherwise it shows a fixed "none" text.
	/// </summary>
	private void SetCharacterProfileCommonElements(GetCharacterProfileRespons.CharacterProfileInfo profile)
	{
		GuildLabel.text = profile.guild_name;
		MessageLabel.text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.instance.wordNGChatData.changeString(profile.message));
		if (profile.release_enabled)
		{
			InspectionLabel.text = CommonUtil.GetTextOfMoneyAmount(profile.inspection_index);
		}
		else
		{
			InspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_inspection_none);
		}
	}

	/// <summary>
	/// Toggles the collider so clicks stop or resume reaching the apply button, and tints its back
	/// and label white or OFF_BUTTON_COLOR to match.
	/// </summary>
	private void ChangeFriendApplyButtonActive(bool enable)
	{
		ApplyButtonObj.GetComponent<Collider>().enabled = enable;
		if (enable)
		{
			ApplyButtonBack.color = Color.white;
			ApplyButtonLabel.color = Color.white;
		}
		else
		{
			ApplyButtonBack.color = OFF_BUTTON_COLOR;
			ApplyButtonLabel.color = OFF_BUTTON_COLOR;
		}
	}

	/// <summary>
	/// Lays out the buttons for the current kind and is re-run after every child window returns. It
	/// first re-enables the apply button and then reapplies visibility for the kind.
	/// </summary>
	public void SetWindow()
	{
		ChangeFriendApplyButtonActive(enable: true);
		if (kind == FriendProfileKind.FriendMenu)
		{
			ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_applyButton);
			GuildApplyButtonObj.SetActive(m_showGuildApplyButton);
			if (m_showGuildApplyButton)
			{
				// Moves the remove button to y 50, keeping its x, when the guild apply button is
				// also shown.
				RemoveButtonObj.transform.localPosition = new Vector3(RemoveButtonObj.transform.localPosition.x, 50f, 0f);
			}
			InviteButtonObj.SetActive(false);
			AchieveButtonObj.SetActive(true);
			LeagueResultButtonObj.SetActive(m_enableLeagueMode);
			if (m_enableLeagueMode)
			{
				// In the friend-menu layout, the league result button is placed at y -30.
				LeagueResultButtonObj.transform.localPosition = new Vector3(LeagueResultButtonObj.transform.localPosition.x, -30f, 0f);
			}
			// The room button is shown or hidden through the parent of its sprite, which also
			// carries its collider.
			MyRoomButtonSprite.transform.parent.gameObject.SetActive(isMyRoomButtonShowMap);
		}
		else if (kind == FriendProfileKind.StreetStall)
		{
			ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_streetStallApply);
			// StreetStall shows only the apply button, captioned as a friend application and
			// hidden for existing friends.
			ApplyButtonObj.SetActive(!m_is_friend);
			GuildApplyButtonObj.SetActive(false);
			InviteButtonObj.SetActive(false);
			AchieveButtonObj.SetActive(false);
			RemoveButtonObj.SetActive(false);
			LeagueResultButtonObj.SetActive(false);
			MyRoomButtonSprite.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			// Search and Ranking. Only setInfo sets m_is_friend, so for the Search overload it
			// keeps its default false and the apply button shows.
			ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_streetStallApply);
			ApplyButtonObj.SetActive(!m_is_friend);
			GuildApplyButtonObj.SetActive(m_showGuildApplyButton);
			InviteButtonObj.SetActive(false);
			RemoveButtonObj.SetActive(false);
			AchieveButtonObj.SetActive(false);
			LeagueResultButtonObj.SetActive(m_enableLeagueMode);
			MyRoomButtonSprite.transform.parent.gameObject.SetActive(isMyRoomButtonShowMap);
		}
		// On a server group that IsWvWServer accepts, both application buttons stay visible but
		// are greyed and unclickable. This runs last so it overrides the enable at the top.
		if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			ChangeFriendApplyButtonActive(enable: false);
			ChangeGuildApplyButtonActive(enable: false);
		}
	}

	/// <summary>
	/// Handles the apply button. Outside the friend menu it sends a friend application: the window
	/// hides, an input dialog asks for a message, and on OK the sanitised message goes to
	/// FriendApplyTask, whose completion closes the window. In the friend menu it sends a party
	/// application instead: refused with a notice when party data is missing or full, sent through
	/// PartyApplyExec when the friend is logged in, and refused otherwise. Every cancel or notice
	/// path shows the window again and calls SetWindow.
	/// </summary>
	private IEnumerator ApplyExec()
	{
		if (kind != FriendProfileKind.FriendMenu)
		{
			CommonUtilBase.SetActiveRecursively(base.gameObject, false);
			FriendInputExec.Create(delegate(bool res, string message)
			{
				if (res)
				{
					string safeMessage = CommonUtilBase.ReplaceInvalidChars(message);
					FriendManager.m_inst.FriendApplyTask(m_playerNo, m_name, safeMessage, delegate
					{
						result(FriendManager.Result.Close);
						UnityEngine.Object.DestroyImmediate(base.gameObject);
					});
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(base.gameObject, true);
					SetWindow();
				}
			}, StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_streetStallApply), string.Format(StringTable.GetStringTable(StringTable.TableData.STD_ui_friendApply_body), m_name), StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_inputMessage) + ":", StringTable.GetStringTable(StringTable.TableData.STD_ui_friendApply_hintMessage));
		}
		else if (PartyManager.inst.memberInfoS == null || PartyManager.inst.memberInfoS.Length >= PartyManager.PARTY_MEMBER_MAX)
		{
			// Party member info that is null or already at PARTY_MEMBER_MAX blocks the
			// application.
			CommonUtilBase.SetActiveRecursively(base.gameObject, false);
			OkWindowExec.Create(delegate
			{
				CommonUtilBase.SetActiveRecursively(base.gameObject, true);
				SetWindow();
			}, StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_partyApplyCancel), StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_partyApplyCancelMessage));
		}
		else if (friendInfo.inLogined)
		{
			CommonUtilBase.SetActiveRecursively(base.gameObject, false);
			FriendInputExec.Create(delegate(bool res, string message)
			{
				if (res)
				{
					// StartCoroutine needs an active GameObject, so the root is reactivated while
					// its children stay hidden during PartyApplyExec.
					CommonUtilBase.SetActiveRecursively(base.gameObject, true);
					CommonUtilBase.SetChildActiveRecursively(base.gameObject, false);
					StartCoroutine(PartyApplyExec(message));
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(base.gameObject, true);
					SetWindow();
				}
			}, StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_partyApplyCancel), string.Format(StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_partyApplyBody), m_name), StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_inputMessage) + ":", StringTable.GetStringTable(StringTable.TableData.STD_ui_partyProfile_partyApplyHintMessage));
		}
		else
		{
			CommonUtilBase.SetActiveRecursively(base.gameObject, false);
			OkWindowExec.Create(delegate
			{
				CommonUtilBase.SetActiveRecursively(base.gameObject, true);
				SetWindow();
			}, StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_partyApplyCancel), string.Format(StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_partyFailedOtherResonBody), friendInfo.inCharaName));
		}
		yield break;
	}

	/// <summary>
	/// Sends the party application, trusting the cached friend data only if FriendManager fetched
	/// it less than 180 seconds ago. Older data triggers a fresh friend-list request, and the
	/// application goes out only if the player is still listed and logged in; otherwise a failure
	/// notice is shown. Every path ends by reporting Close and destroying the window.
	/// </summary>
	private IEnumerator PartyApplyExec(string message)
	{
		if (DateTime.Now - FriendManager.m_inst.infoGetTime < TimeSpan.FromSeconds(180.0))
		{
			FriendManager.m_inst.PartyApplyTask(m_playerNo, m_name, message, delegate
			{
				result(FriendManager.Result.Close);
				UnityEngine.Object.DestroyImmediate(base.gameObject);
			});
		}
		else
		{
			// Starts empty so the search below finds nothing if the callback never fills it.
			FriendInfo[] friendInfos = new FriendInfo[0];
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.ListingFriend(delegate(FriendInfo[] in_info)
			{
				friendInfos = in_info;
			}, true);
			// Nullable, so that a player missing from the list can be told apart from a found
			// entry.
			FriendInfo? friendInfo = null;
			FriendInfo[] array = friendInfos;
			foreach (FriendInfo friendInfo2 in array)
			{
				if (friendInfo2.inCharaNo == m_playerNo)
				{
					friendInfo = friendInfo2;
					break;
				}
			}
			CommonUtilBase.DeleteConnectDialog();
			if (!friendInfo.HasValue || !friendInfo.Value.inLogined)
			{
				OkWindowExec.Create(delegate
				{
					result(FriendManager.Result.Close);
					UnityEngine.Object.DestroyImmediate(base.gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_partyApplyCancel), string.Format(StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_partyFailedOtherResonBody), m_name));
			}
			else
			{
				FriendManager.m_inst.PartyApplyTask(m_playerNo, m_name, message, delegate
				{
					result(FriendManager.Result.Close);
					UnityEngine.Object.DestroyImmediate(base.gameObject);
				});
			}
		}
	}

	/// <summary>
	/// Opens the guild detail for the recruiting guild that GuildApplyCheck matched, and does
	/// nothing when there was no match. It first reads the local player's application state; when
	/// that state carries a last result, it calls the cancel API without waiting for it. A Close
	/// result from GuildDetailExec also closes this window, and any other result restores it.
	/// </summary>
	private IEnumerator OpenGuildDetailWindow()
	{
		if (m_guildRecruitInfo.guild_no == 0)
		{
			yield break;
		}
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GetGuildApplicationStart(delegate(bool in_enable, int in_guildNo, bool? in_lastResult)
		{
			m_guildApplyInfo.enable = in_enable;
			m_guildApplyInfo.guildNo = in_guildNo;
			m_guildApplyInfo.last_result = in_lastResult;
		});
		if (m_guildApplyInfo.last_result.HasValue)
		{
			CommonApi.CancelGuildApplicationStart(delegate
			{
			});
		}
		CommonUtilBase.DeleteConnectDialog();
		base.gameObject.SetActive(false);
		GuildDetailExec.Create(delegate(GuildManager.Result res)
		{
			if (res == GuildManager.Result.Close)
			{
				result(FriendManager.Result.Close);
				UnityEngine.Object.DestroyImmediate(base.gameObject);
			}
			else
			{
				base.gameObject.SetActive(true);
				SetWindow();
			}
		}, m_guildRecruitInfo, m_guildApplyInfo);
	}

	/// <summary>
	/// Removes the friend on the server. a_res starts as ERROR, so a callback that never runs
	/// counts as failure. Only FRIEND_SET_SUCCEEDED also deletes the player from the local
	/// friendDatas. In both cases a notice is shown, and its OK reports Close and destroys the
	/// window.
	/// </summary>
	private IEnumerator FriendRemoveExec()
	{
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult a_res = ServerApiResult.ERROR;
		yield return CommonApi.DelFriend(delegate(ServerApiResult obj)
		{
			a_res = obj;
		}, m_playerNo);
		string title = string.Empty;
		string text = string.Empty;
		if (a_res == ServerApiResult.FRIEND_SET_SUCCEEDED)
		{
			title = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_removeDialog);
			text = string.Format(StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_removeBodySuccessful), m_name);
			GameSystem.inst.friendDatas.DeleteFriend(m_playerNo);
		}
		else
		{
			title = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_removeErrorTitle);
			text = StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_removeErrorMessage);
		}
		CommonUtilBase.DeleteConnectDialog();
		CommonUtilBase.SetActiveRecursively(base.gameObject, false);
		OkWindowExec.Create(delegate
		{
			result(FriendManager.Result.Close);
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}, title, text);
	}

	/// <summary>
	/// Each click runs as a coroutine so its handler can wait on dialogs and server calls.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Dispatches on the clicked child's GameObject name, so the case strings must match the object
	/// names in the prefab.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		if (name == null)
		{
			yield break;
		}
		switch (name)
		{
		case "BackButton":
			result(FriendManager.Result.Back);
			UnityEngine.Object.DestroyImmediate(base.gameObject);
			break;
		case "ApplyButton":
			yield return ApplyExec();
			break;
		case "GuildInviteButton":
			break;
		case "GuildApplyButton":
			yield return OpenGuildDetailWindow();
			break;
		case "RemoveButton":
		{
			// Asks for confirmation first. On yes, the root is kept active with its children
			// hidden so FriendRemoveExec can run as a coroutine on this component.
			CommonUtilBase.SetActiveRecursively(base.gameObject, false);
			YesNoExec.Create(delegate(bool res)
			{
				if (res)
				{
					CommonUtilBase.SetActiveRecursively(base.gameObject, true);
					CommonUtilBase.SetChildActiveRecursively(base.gameObject, false);
					StartCoroutine(FriendRemoveExec());
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(base.gameObject, true);
					SetWindow();
				}
			}, StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_removeDialog), string.Format(StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_removeBoady), m_name));
			break;
		}
		case "AchieveButton":
			CommonUtilBase.SetActiveRecursively(base.gameObject, false);
			AchievementOpcCategoryMenu.Create(delegate
			{
				CommonUtilBase.SetActiveRecursively(base.gameObject, true);
				SetWindow();
			}, m_playerNo);
			break;
		case "MyRoomButton":
		{
			// Unlike the other buttons, the window stays visible here. The loop polls until the
			// dialog object is destroyed, which Unity's bool conversion reports as false, and then
			// acts on the stored answer.
			bool isEnter = false;
			YesNoExec ynw = YesNoExec.Create(delegate(bool res)
			{
				isEnter = res;
			}, StringTable.GetStringTable(StringTable.TableData.STD_8951), StringTable.GetStringTable(StringTable.TableData.STD_FRIEND_MYROOM_MESSAGE));
			while ((bool)ynw)
			{
				yield return null;
			}
			if (isEnter)
			{
				// Loads the displayed player's room info; its callback then changes the map to
				// that player's room.
				yield return MyRoomEdit.MyRoomEditManager.GetInstance().SetRoomInfo(delegate
				{
					CommonApi.MapChangeCharactorRoom(m_playerNo);
				}, m_playerNo, false);
			}
			break;
		}
		case "LeagueResultButton":
			CommonUtilBase.SetActiveRecursively(base.gameObject, false);
			LeagueResultWindow.Create(delegate
			{
				CommonUtilBase.SetActiveRecursively(base.gameObject, true);
				SetWindow();
			}, m_playerNo, m_name);
			break;
		case "NameChangeHistoryButton":
			CommonUtilBase.SetActiveRecursively(base.gameObject, false);
			NameChangeHistory.StartTask(delegate
			{
				CommonUtilBase.SetActiveRecursively(base.gameObject, true);
				SetWindow();
			}, m_playerNo);
			break;
		}
	}

	/// <summary>
	/// Switches the room button between clickable, with the STD_8951 caption in white, and
	/// disabled, with the STD_8950 caption in gray. The collider sits on the sprite's parent.
	/// </summary>
	private void ChangeMyRoomButtonColor(bool flag)
	{
		if (flag)
		{
			MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_8951);
			MyRoomButtonLabel.color = Color.white;
			MyRoomButtonSprite.color = Color.white;
			MyRoomButtonSprite.transform.parent.GetComponent<Collider>().enabled = true;
		}
		else
		{
			MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_8950);
			MyRoomButtonLabel.color = Color.gray;
			MyRoomButtonSprite.color = Color.gray;
			MyRoomButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
		}
	}

	/// <summary>
	/// Requests the player's room info and enables the button when Capacity is above zero. The
	/// ConnectCounter is raised before the request and lowered after it, keeping the pair balanced.
	/// </summary>
	private IEnumerator MyRoomButtonCheck(int playerNo)
	{
		ConnectCounter.GetInstance().PlusCount();
		yield return CommonApi.GetMyRoomBaseInfo(delegate(ServerApiResult result, MyRoomBaseInfo my_room_base_info)
		{
			ChangeMyRoomButtonColor(my_room_base_info.Capacity > 0);
		}, playerNo);
		ConnectCounter.GetInstance().MinusCount();
	}

	/// <summary>
	/// Greys or restores the guild apply button and toggles the collider on its sprite's parent to
	/// match.
	/// </summary>
	private void ChangeGuildApplyButtonActive(bool enable)
	{
		GuildApplyButtonSprite.transform.parent.GetComponent<Collider>().enabled = enable;
		if (enable)
		{
			GuildApplyButtonLabel.color = Color.white;
			GuildApplyButtonSprite.color = Color.white;
		}
		else
		{
			GuildApplyButtonLabel.color = Color.gray;
			GuildApplyButtonSprite.color = Color.gray;
		}
	}

	/// <summary>
	/// Pages through the guild recruitment list looking for m_prof.guild_no. Each page adds its
	/// length to search_start_no, so the next request starts after it. The loop stops when the
	/// server reports no next page or when a match clears exist_next. For example, two 20-entry
	/// pages with no match request start numbers 0 and 20, leaving 40. The button is enabled only
	/// on a match, and SetWindow then reapplies visibility.
	/// </summary>
	private IEnumerator GuildApplyCheck()
	{
		if (!m_showGuildApplyButton)
		{
			yield break;
		}
		ConnectCounter.GetInstance().PlusCount();
		int search_start_no = 0;
		bool hit_target_guild = false;
		bool exist_next = true;
		while (exist_next)
		{
			yield return CommonApi.ListGuildOrderRecruittStart(delegate(GuildRecruitListRespons.GuildRecruitInfo[] in_guildInfo, bool in_exist_next)
			{
				exist_next = in_exist_next;
				GuildRecruitListRespons.GuildRecruitInfo[] array = in_guildInfo;
				for (int i = 0; i < array.Length; i++)
				{
					GuildRecruitListRespons.GuildRecruitInfo guildRecruitInfo = array[i];
					if (guildRecruitInfo.guild_no == m_prof.guild_no)
					{
						exist_next = false;
						m_guildRecruitInfo = guildRecruitInfo;
						hit_target_guild = true;
						break;
					}
				}
				search_start_no += in_guildInfo.Length;
			}, search_start_no, false);
		}
		ChangeGuildApplyButtonActive(hit_target_guild);
		SetWindow();
		ConnectCounter.GetInstance().MinusCount();
	}

	/// <summary>
	/// The back key behaves like the back button: it reports Back and destroys the window.
	/// </summary>
	public override void OnBackKey()
	{
		result(FriendManager.Result.Back);
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	/// <summary>
	/// Builds cursor navigation over the buttons in GetFocusObjList order, owned by this window.
	/// The cancel key moves the cursor to the back button instead of closing.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(BackButtonLabel.transform.parent.gameObject);
		};
	}

	/// <summary>
	/// Cursor order of the buttons; only the friend menu puts league result before achievements.
	/// Buttons are listed whether or not SetWindow has hidden them.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(ApplyButtonObj);
		list.Add(GuildApplyButtonObj);
		list.Add(RemoveButtonObj);
		if (kind == FriendProfileKind.FriendMenu)
		{
			list.Add(LeagueResultButtonObj);
			list.Add(AchieveButtonObj);
		}
		else
		{
			list.Add(AchieveButtonObj);
			list.Add(LeagueResultButtonObj);
		}
		list.Add(MyRoomButtonLabel.transform.parent.gameObject);
		list.Add(BackButtonLabel.transform.parent.gameObject);
		return list;
	}
}
