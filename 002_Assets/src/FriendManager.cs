/*
 * Holds, for the whole session, the pending party, friend and guild requests received from the
 * server. It also drives the coroutines that send friend and party requests and report their
 * answers. Server push callbacks registered in Start feed ApplyListAdd, which caps or
 * auto-declines, stores the entry, raises the apply icon, and either adds a bar to an open
 * ApplyCheckExec or queues a message. Awake sets the static m_inst and keeps the object across
 * scene loads. Update tears the friend menu down if login is lost while it is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UnityEngine;

public class FriendManager : MonoBehaviour
{
	/// <summary>
	/// One pending request; the name-only constructor leaves playerNo 0, message null and party_no
	/// 0, which is how guild entries are stored.
	/// </summary>
	public class ApplyInfo
	{
		public enum NewOld
		{
			New,
			Old
		}

		public int playerNo;

		public string name;

		public string message;

		public NewOld newOld;

		public bool guildMasterTrust;

		public long party_no;

		public ApplyInfo(int in_playerNo, string in_name, string in_message, NewOld in_newOld)
		{
			this.playerNo = in_playerNo;
			this.name = in_name;
			this.message = in_message;
			this.newOld = in_newOld;
			this.guildMasterTrust = false;
			this.party_no = 0L;
		}

		public ApplyInfo(int in_playerNo, string in_name, string in_message, NewOld in_newOld, long party_no)
		{
			this.playerNo = in_playerNo;
			this.name = in_name;
			this.message = in_message;
			this.newOld = in_newOld;
			this.guildMasterTrust = false;
			this.party_no = party_no;
		}

		public ApplyInfo(string in_name, NewOld in_newOld)
		{
			this.name = in_name;
			this.newOld = in_newOld;
			this.guildMasterTrust = false;
		}
	}

	/// <summary>
	/// Values double as indices into ApplyList (Party 0, Friend 1, Guild 2); Max equals 3, the
	/// number of inner lists Awake creates. ApplyListAdd casts them to ApplyCheckExec.BarKind by
	/// number.
	/// </summary>
	public enum ApplyKind
	{
		Party,
		Friend,
		Guild,
		Max
	}

	public enum Result
	{
		Close,
		Update,
		Back
	}

	/// <summary>
	/// Default friend cap, replaced in Awake by the first value of the constant named by
	/// GameConstants.FRIEND_MAX_MEMBER_CONST_NAME when that constant exists.
	/// </summary>
	public static int FRIEND_MEMBER_MAX = 100;

	private List<List<ApplyInfo>> ApplyList;

	/// <summary>
	/// Player numbers whose friend request still awaits the server's answer; friendApplyTask uses
	/// it to refuse a second request to the same player meanwhile.
	/// </summary>
	public List<int> ApplySendPlayer;

	public FriendMenuExec friendMenu;

	public bool windowOpenFlag;

	public static FriendManager m_inst;

	/// <summary>
	/// True while a guild-master handover request is pending, which limits ApplyListAddGuildMaster
	/// to one such entry.
	/// </summary>
	private bool m_guild_master_trust;

	private GetCharacterProfileRespons.CharacterProfileInfo prof;

	public DateTime infoGetTime = DateTime.FromFileTime(0L);

	public List<ApplyInfo> GetApplyList(ApplyKind kind)
	{
		return this.ApplyList[(int)kind];
	}

	public void GuildApplyInfoClear()
	{
		// Rebuilds the guild list keeping only the master-handover entry, so ordinary guild
		// requests are dropped while a pending handover survives; m_guild_master_trust is left
		// unchanged.
		List<ApplyInfo> list = this.ApplyList[2];
		List<ApplyInfo> list2 = new List<ApplyInfo>();
		foreach (ApplyInfo item in list)
		{
			if (item.guildMasterTrust)
			{
				list2.Add(item);
			}
		}
		this.ApplyList[2] = list2;
	}

	public bool isGuildMasterTrustApply()
	{
		List<ApplyInfo> list = this.ApplyList[2];
		ApplyInfo item = list.Find(delegate(ApplyInfo obj)
		{
			return obj.guildMasterTrust;
		});
		// Find returns null when no entry matches, so the result is true only if a handover entry
		// exists.
		return !(item == null);
	}

	private void Awake()
	{
		FriendManager.m_inst = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.ApplyList = new List<List<ApplyInfo>>();
		for (int i = 0; i < 3; i++)
		{
			this.ApplyList.Add(new List<ApplyInfo>());
		}
		this.ApplySendPlayer = new List<int>();
		// When the constant exists, int.Parse throws a FormatException if its first value is not
		// an integer.
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.FRIEND_MAX_MEMBER_CONST_NAME);
		if (constElement != null)
		{
			FriendManager.FRIEND_MEMBER_MAX = int.Parse(constElement.value[0]);
		}
	}

	private void Start()
	{
		CommonApi.ObserveFriendPromptStart(delegate(FriendPromptRespons res)
		{
			this.ApplyListAdd(res.charactor_no, res.charactor_name, res.message, FriendManager.ApplyKind.Friend, 0L);
		});
		CommonApi.ObservePartyInvitePromptStart(delegate(PartyInvitePromptRespons res)
		{
			this.ApplyListAdd(res.charactor_no, res.charactor_name, res.message, FriendManager.ApplyKind.Party, res.party_no);
		});
	}

	private void Update()
	{
		// Checked every frame: once login is lost while the menu is open, AllDelete destroys the
		// menu and shows the main UI again.
		if (this.windowOpenFlag && !NetManager.inst.isLogin)
		{
			this.AllDelete();
		}
	}

	public void ApplyListCountCheck()
	{
		// The apply icon is removed only when all three lists are empty.
		if (this.ApplyList[0].Count <= 0 && this.ApplyList[1].Count <= 0 && this.ApplyList[2].Count <= 0)
		{
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Apply);
		}
	}

	public void AllDelete()
	{
		UIManager.MainUIVisible = true;
		if (this.friendMenu != null)
		{
			UnityEngine.Object.Destroy(this.friendMenu.gameObject);
			this.friendMenu = null;
		}
		this.windowOpenFlag = false;
	}

	public bool GuildChangeMasterForceNoAnswer()
	{
		if (this.m_guild_master_trust)
		{
			// Sends answer 0 for the pending handover and ignores the server's result, then drops
			// the entry locally and rechecks the icon; with nothing pending it returns false and
			// makes no call.
			CommonApi.GuildChangeMasterAns(delegate(ServerApiResult res)
			{
			}, 0);
			this.ApplyListRemoveGuildMaster();
			this.ApplyListCountCheck();
			return true;
		}
		return false;
	}

	public void ApplyListRemoveGuildMaster()
	{
		this.m_guild_master_trust = false;
		List<ApplyInfo> list = this.ApplyList[2];
		ApplyInfo item = list.Find(delegate(ApplyInfo obj)
		{
			return obj.guildMasterTrust;
		});
		list.Remove(item);
	}

	public void ApplyListReset()
	{
		this.m_guild_master_trust = false;
		for (int i = 0; i < 3; i++)
		{
			this.ApplyList[i].Clear();
		}
		// An emptied list makes a friendApplyTask still waiting on the server skip its result
		// handling, since that step requires the list to be non-empty.
		if (this.ApplySendPlayer.Count > 0)
		{
			this.ApplySendPlayer.Clear();
		}
	}

	/// <summary>
	/// Opens the friend menu, hides the main UI and sets windowOpenFlag, which Update watches;
	/// AllDelete undoes all three.
	/// </summary>
	public void Create()
	{
		this.friendMenu = FriendMenuExec.Create();
		UIManager.MainUIVisible = false;
		this.windowOpenFlag = true;
	}

	private void ApplyListAdd(int in_playerNo, string in_name, string in_message, ApplyKind in_applyKind, long party_no)
	{
		ApplyInfo applyInfo = new ApplyInfo(in_playerNo, in_name, in_message, ApplyInfo.NewOld.New, party_no);
		string empty = string.Empty;
		switch (in_applyKind)
		{
		case ApplyKind.Party:
			// The party list and the friend list each hold at most 10 entries; an 11th invite is
			// declined on the server at once and never stored.
			if (this.ApplyList[(int)in_applyKind].Count >= 10)
			{
				CommonApi.AnswerPartyInviteStart(delegate(ServerApiResult obj)
				{
				}, in_playerNo, false);
				return;
			}
			empty = StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_INFO) + "\n" + StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_INFO2);
			break;
		case ApplyKind.Friend:
			// Friend requests are also declined without being stored when the sender is on the
			// blacklist.
			if (this.ApplyList[(int)in_applyKind].Count >= 10 || BlackListManager.Contains(in_playerNo))
			{
				CommonApi.AnswerApplicationFriend(delegate(ServerApiResult obj)
				{
				}, in_playerNo, false);
				return;
			}
			empty = StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_INFO3) + "\n" + StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_INFO2);
			break;
		}
		this.ApplyList[(int)in_applyKind].Add(applyInfo);
		MenuIconExec.AddIcon(MenuIconDatas.IconKind.Apply);
		// With the request-check window open the entry appears there as a bar; otherwise the
		// player is told through a queued message.
		if (ApplyCheckExec.inst != null)
		{
			ApplyCheckExec.inst.AddBar(applyInfo, (ApplyCheckExec.BarKind)in_applyKind);
		}
		else
		{
			ApplyMessage.Info obj3 = new ApplyMessage.Info(empty, ApplyMessage.TYPE.APPLY);
			TweenMessageManager.Instance.AddMessageQueue(obj3);
		}
	}

	/// <summary>
	/// Adds an ordinary guild request by name only, with no cap or blacklist check, and adds no bar
	/// even when ApplyCheckExec is open.
	/// </summary>
	public void ApplyListAdd(string in_name)
	{
		ApplyInfo applyInfo = new ApplyInfo(in_name, ApplyInfo.NewOld.New);
		this.ApplyList[2].Add(applyInfo);
		MenuIconExec.AddIcon(MenuIconDatas.IconKind.Apply);
		if (ApplyCheckExec.inst == null)
		{
			ApplyMessage.Info obj = new ApplyMessage.Info(StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_INFO4) + "\n" + StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_INFO2), ApplyMessage.TYPE.APPLY);
			TweenMessageManager.Instance.AddMessageQueue(obj);
		}
	}

	public void ApplyListAddGuildMaster(string in_name)
	{
		// A second handover request while one is pending is ignored, so the guild list gets at
		// most one such entry through this method.
		if (this.m_guild_master_trust)
		{
			return;
		}
		this.m_guild_master_trust = true;
		ApplyInfo applyInfo = new ApplyInfo(in_name, ApplyInfo.NewOld.New);
		applyInfo.guildMasterTrust = true;
		this.ApplyList[2].Add(applyInfo);
		MenuIconExec.AddIcon(MenuIconDatas.IconKind.Apply);
		if (ApplyCheckExec.inst == null)
		{
			ApplyMessage.Info obj = new ApplyMessage.Info(StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_INFO7) + "\n" + StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_INFO2), ApplyMessage.TYPE.APPLY);
			TweenMessageManager.Instance.AddMessageQueue(obj);
		}
	}

	public Coroutine FriendApplyTask(int in_playerNo, string in_name, string in_message, Action act)
	{
		return base.StartCoroutine(this.friendApplyTask(in_playerNo, in_name, in_message, act));
	}

	public IEnumerator friendApplyTask(int in_playerNo, string in_name, string in_message, Action act)
	{
		// The player number is captured before any await so results can be dropped if a different
		// character is logged in when the answer arrives.
		int loginNo = PlayerController.inst.fieldPlayer.playerNo;
		int friendNum = 0;
		// With the menu closed there is no cached count, so the friend list is fetched from the
		// server; with it open, FriendNum is used below.
		if (this.friendMenu == null)
		{
			yield return CommonApi.ListingFriend(delegate(FriendInfo[] in_info)
			{
				friendNum = in_info.Length;
			}, false);
		}
		OkWindowExec okWindow = OkWindowExec.Create(delegate(bool res)
		{
			if (act != null)
			{
				act();
			}
		}, string.Empty, string.Empty);
		// Checks run in order: blacklist, friend cap, then a request to this player already in
		// flight. For example, with the cap at 100 and 100 friends, the full message is shown and
		// nothing is sent.
		if (BlackListManager.Contains(in_playerNo))
		{
			okWindow.SetLabel(StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_BLACK), StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_FULL));
		}
		else if (this.friendMenu != null && this.friendMenu.FriendNum >= FriendManager.FRIEND_MEMBER_MAX)
		{
			okWindow.SetLabel(StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_FULL_FRIEND), StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_FULL_FRIEND2));
		}
		else if (this.friendMenu == null && friendNum >= FriendManager.FRIEND_MEMBER_MAX)
		{
			okWindow.SetLabel(StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_FULL_FRIEND), StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_FULL_FRIEND2));
		}
		else
		{
			for (int i = 0; i < this.ApplySendPlayer.Count; i++)
			{
				if (in_playerNo == this.ApplySendPlayer[i])
				{
					okWindow.SetLabel(StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_FULL_FRIEND), StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_ER));
					// Leaves without removing the number, since the earlier task that added it
					// removes it when its own answer arrives.
					yield break;
				}
			}
			ServerApiResult result = default(ServerApiResult);
			bool resultFlag = false;
			okWindow.SetLabel(StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_FULL_FRIEND), StringTable.GetStringTable(StringTable.TableData.FRIEND_SEND) + "\n" + StringTable.GetStringTable(StringTable.TableData.FRIEND_OK));
			// Added before the await so a repeated request during the wait hits the duplicate
			// check above.
			this.ApplySendPlayer.Add(in_playerNo);
			yield return CommonApi.AskApplicationFriend(delegate(ServerApiResult obj, bool res)
			{
				result = obj;
				resultFlag = res;
			}, in_playerNo, in_message);
			// Results are shown only for the same character and while ApplySendPlayer is not
			// empty; ApplyListReset empties it.
			if (loginNo == PlayerController.inst.fieldPlayer.playerNo && this.ApplySendPlayer.Count > 0)
			{
				if (result == ServerApiResult.FREIND_LIST_ADD_SUCCESS && resultFlag)
				{
					Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_RESULT), in_name));
					// On acceptance the friend is also recorded locally, and if that player's
					// character is present in the scene its graphics quality is re-evaluated from
					// the option settings.
					GameSystem.inst.friendDatas.AddFriend(in_playerNo);
					FieldPlayerController opc = SceneManager.opcManager.GetOPCByPlayerNo(in_playerNo);
					if (opc)
					{
						opc.UpdateGraphicsQualityByOptionSetting();
					}
				}
				else if (result == ServerApiResult.FREIND_LIST_ADD_SUCCESS && !resultFlag)
				{
					Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_DENY_RESULT), in_name));
				}
				else if (result == ServerApiResult.FRIEND_ALREADY_RECIEVED)
				{
					GameObject gameObject = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow");
					OkWindowExec component = gameObject.GetComponent<OkWindowExec>();
					component.SetLabel(StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_BLACK), StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_ER));
				}
				else if (result == default(ServerApiResult))
				{
					// result starts as default(ServerApiResult), so this branch covers both a
					// callback that left it unset and a server answer equal to that value.
					GameObject gameObject2 = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow");
					OkWindowExec component2 = gameObject2.GetComponent<OkWindowExec>();
					component2.SetLabel(StringTable.GetStringTable(StringTable.TableData.FRIEND_SEND), string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_OK), in_name));
				}
				else
				{
					GameObject gameObject3 = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow");
					OkWindowExec component3 = gameObject3.GetComponent<OkWindowExec>();
					component3.SetLabel(StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_BLACK), string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_NO), in_name));
				}
			}
			else if (okWindow != null)
			{
				UnityEngine.Object.DestroyImmediate(okWindow);
			}
			// Reached on every path past the duplicate check, so the same player can be asked
			// again once an answer has come.
			this.ApplySendPlayer.Remove(in_playerNo);
		}
	}

	public Coroutine FriendResult(ServerApiResult in_result, bool in_userResult, int in_playerNo)
	{
		return base.StartCoroutine(this.friendResult(in_result, in_userResult, in_playerNo));
	}

	/// <summary>
	/// Reports a friend-request answer given as arguments; the profile is fetched first only to get
	/// the character name, which is kept in the shared prof field.
	/// </summary>
	private IEnumerator friendResult(ServerApiResult in_result, bool in_userResult, int in_playerNo)
	{
		yield return CommonApi.GetCharacterProfileStart(delegate(GetCharacterProfileRespons.CharacterProfileInfo in_prof)
		{
			this.prof = in_prof;
		}, in_playerNo);
		if (in_result == ServerApiResult.FREIND_LIST_ADD_SUCCESS && in_userResult)
		{
			Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_RESULT), this.prof.character_name));
			GameSystem.inst.friendDatas.AddFriend(in_playerNo);
			FieldPlayerController opc = SceneManager.opcManager.GetOPCByPlayerNo(in_playerNo);
			if (opc)
			{
				opc.UpdateGraphicsQualityByOptionSetting();
			}
		}
		else if (in_result == ServerApiResult.FREIND_LIST_ADD_SUCCESS && !in_userResult)
		{
			Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_DENY_RESULT), this.prof.character_name));
		}
		else if (in_result == ServerApiResult.FRIEND_ALREADY_RECIEVED)
		{
			OkDialog.Create(null, StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_BLACK), StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_ER), DialogBase.BackgroundType.Tint);
		}
		else
		{
			OkDialog.Create(null, StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_BLACK), string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_NO), this.prof.character_name), DialogBase.BackgroundType.Tint);
		}
	}

	public Coroutine PartyApplyTask(int in_playerNo, string in_name, string in_message, Action act)
	{
		return base.StartCoroutine(this.partyApplyTask(in_playerNo, in_name, in_message, act));
	}

	private IEnumerator partyApplyTask(int in_playerNo, string in_name, string in_message, Action act)
	{
		int loginNo = PlayerController.inst.fieldPlayer.playerNo;
		OkWindowExec okWindow = OkWindowExec.Create(delegate(bool res)
		{
			if (act != null)
			{
				act();
			}
		}, string.Empty, string.Empty);
		// A full party stops here with an error message and no invite sent.
		if (PartyManager.inst.memberInfoS.Length >= PartyManager.PARTY_MEMBER_MAX)
		{
			okWindow.SetLabel(StringTable.GetStringTable(StringTable.TableData.PARTY_TITLE_POPUP), StringTable.GetStringTable(StringTable.TableData.PARTY_APPLY_MAX) + "\n" + StringTable.GetStringTable(StringTable.TableData.PARTY_APPLY_ER));
		}
		else
		{
			ServerApiResult result = default(ServerApiResult);
			bool resultFlag = false;
			okWindow.SetLabel(StringTable.GetStringTable(StringTable.TableData.PARTY_TITLE_POPUP), StringTable.GetStringTable(StringTable.TableData.PARTY_SEND) + "\n" + StringTable.GetStringTable(StringTable.TableData.FRIEND_OK));
			yield return CommonApi.AskPartyInviteStart(delegate(ServerApiResult obj, bool res)
			{
				result = obj;
				resultFlag = res;
			}, in_playerNo, in_message);
			// An accepted invite shows nothing here; only a refusal goes to chat, and any other
			// result opens a new error window.
			if (loginNo == PlayerController.inst.fieldPlayer.playerNo)
			{
				if (result == ServerApiResult.FREIND_LIST_ADD_SUCCESS && !resultFlag)
				{
					Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.PARTY_DENY_RESULT), in_name));
				}
				else if (result != ServerApiResult.FREIND_LIST_ADD_SUCCESS)
				{
					GameObject gameObject = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow");
					okWindow = gameObject.GetComponent<OkWindowExec>();
					okWindow.SetLabel(StringTable.GetStringTable(StringTable.TableData.PARTY_TITLE_POPUP), StringTable.GetStringTable(StringTable.TableData.PARTY_APPLY_NO));
				}
			}
			else if (okWindow.gameObject != null)
			{
				// When another character is now logged in, the window's GameObject is destroyed
				// instead of reporting a result.
				UnityEngine.Object.DestroyImmediate(okWindow.gameObject);
			}
		}
	}

	/// <summary>
	/// Opens the same input window as FriendInputExec.Create and yields once per frame until it is
	/// destroyed. A caller yielding on this coroutine resumes only after OK, Cancel or the back key
	/// has invoked result.
	/// </summary>
	public static IEnumerator InputApplyMessage(Action<bool, string> result, string title, string dispText1, string dispText2, string buttonText)
	{
		FriendInputExec ui = CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/FriendInputWindow").GetComponent<FriendInputExec>();
		ui.inputResult = result;
		ui.SetWindow(title, dispText1, dispText2, buttonText);
		// A destroyed Unity object compares as false, which ends the loop.
		while (ui)
		{
			yield return null;
		}
		yield break;
	}
}
