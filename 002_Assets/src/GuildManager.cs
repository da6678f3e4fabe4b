/*
 * Builds the guild windows from UI prefabs, keeps a per-character guild-application flag in
 * PlayerPrefs, and runs server-query coroutines for application status and guild permission. Awake
 * publishes the instance through the static m_inst and loads the default member cap, so other
 * components reading m_inst or DefaultMemberMax depend on it having run. The static OK and Yes/No
 * window helpers each return the new window, and their Task variants yield until that window has
 * been destroyed. GuildRoomExec either enters an open guild room after a confirmation dialog or
 * opens the room-creation window, then reports a bool to its callback.
 */
using System.Collections;
using UnityEngine;

public class GuildManager : MonoBehaviour
{
	/// <summary>
	/// Result codes passed to window callbacks; CreateGuildRoom maps only Close to success, and
	/// GuildMemberInfoExec uses Update, Back and Close to decide whether to destroy itself or show
	/// again.
	/// </summary>
	public enum Result
	{
		Close = 0,
		Update = 1,
		Back = 2,
	}

	public GuildNpcMenu guildNpcMenu;

	public GuildMenuExec guildMenu;

	public GuildBoardMenu guildBoardMenu;

	/// <summary>
	/// The player number is appended to this prefix, so each character has its own stored flag,
	/// e.g. player 3 reads and writes "guild_apply_flag3".
	/// </summary>
	private static readonly string GUILD_APPLY_FLAG_KEY = "guild_apply_flag";

	/// <summary>
	/// Static and shared; it stays false until getGuildPermmision finishes and copies the scout
	/// value from the server.
	/// </summary>
	public static bool permmisionFlag = false;

	/// <summary>
	/// Starts at 10 and is overwritten in Awake from constant data; GuildMemberInfoExec adds the
	/// member-extension skill bonus on top of it.
	/// </summary>
	public static int DefaultMemberMax = 10;

	public static GuildManager m_inst = null;

	private void Awake()
	{
		// Published before anything else, because GuildMemberInfoExec.Awake reads
		// m_inst.guildMenu.
		m_inst = this;
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.GUILD_DEFAULT_MAX_MEMBER_CONST_NAME);
		if (constElement != null)
		{
			// Only the first value of the constant is used; int.Parse throws if that text is not
			// an integer.
			DefaultMemberMax = int.Parse(constElement.value[0]);
		}
	}

	public GameObject GuildNpcMenuCreate()
	{
		// Each Create method keeps the new component in its field so other code can reach the live
		// window; calling it again replaces the reference.
		guildNpcMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildNpcMenu").GetComponent<GuildNpcMenu>();
		return guildNpcMenu.gameObject;
	}

	public GameObject GuildMenuCreate()
	{
		guildMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildMenuWindow").GetComponent<GuildMenuExec>();
		return guildMenu.gameObject;
	}

	public GameObject GuildBoardMenuCreate()
	{
		guildBoardMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildBoardMenu").GetComponent<GuildBoardMenu>();
		return guildBoardMenu.gameObject;
	}

	public static void SaveGuildApplyFlag(int value)
	{
		PlayerPrefs.SetInt(GUILD_APPLY_FLAG_KEY + PlayerController.inst.fieldPlayer.playerNo, value);
	}

	public static int LoadGuildApplyFlag()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, which guildApplyCheck treats the same as
		// no pending application.
		return PlayerPrefs.GetInt(GUILD_APPLY_FLAG_KEY + PlayerController.inst.fieldPlayer.playerNo);
	}

	public void JoinMemberGuildNameUpdate(string join_player_name)
	{
		FieldPlayerController opc = OPCManager.inst.GetOPCByPlayerName(join_player_name);
		if (!(opc == null))
		{
			opc.GuildInfoUpdate();
		}
	}

	public void GuildApplyOkTask(string guildName)
	{
		// The application is resolved, so the flag is cleared, the new guild name is stored on the
		// player and the life bar is refreshed.
		SaveGuildApplyFlag(0);
		PlayerController.inst.guildName = guildName;
		PlayerController.inst.LifeBarUpdate(true, true);
	}

	public Coroutine GuildApplyCheck()
	{
		return StartCoroutine(guildApplyCheck());
	}

	private IEnumerator guildApplyCheck()
	{
		int flag = LoadGuildApplyFlag();
		// The server is only queried when a positive flag was saved earlier.
		if (flag > 0)
		{
			bool enable = false;
			int guildNo = 0;
			bool? result = null;
			// The callback copies its values into these locals, which the code after the yield
			// then reads.
			yield return CommonApi.GetGuildApplicationStart(delegate(bool in_enable, int in_no, bool? in_result)
			{
				enable = in_enable;
				guildNo = in_no;
				result = in_result;
			});
			// Acts only when the server reports the application as not enabled and gives a result;
			// otherwise the stored flag is left as is, so a later call checks again.
			if (!enable && result.HasValue)
			{
				// The cancel request is started but not yielded on, and its callback does nothing.
				CommonApi.CancelGuildApplicationStart(delegate
				{
				});
				string guildName = string.Empty;
				// Fetches the guild's name for the message; if the callback does not run,
				// guildName stays empty.
				yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo in_info, GuildMemberInfo[] in_member)
				{
					guildName = in_info.name;
				}, guildNo, false);
				GameObject go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/OkWindow");
				OkWindowExec ok = go.GetComponent<OkWindowExec>();
				// A true result shows the accepted message and refreshes the player's guild info;
				// false shows the cancelled message.
				if (result.HasValue && result.Value)
				{
					ok.SetLabel(StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.PLACE_GUILD_WAIT_ACCEPT_OK), guildName));
					PlayerController.inst.GuildInfoUpdate();
				}
				else
				{
					ok.SetLabel(StringTable.GetStringTable(StringTable.TableData.PLACE_GUILD_WAIT_ACCEPT_CANCEL_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.PLACE_GUILD_WAIT_ACCEPT_CANCEL_MSG), guildName));
				}
				// Resetting the flag to 0 means the result window is shown once per application.
				SaveGuildApplyFlag(0);
			}
		}
	}

	public Coroutine GetGuildPermmision()
	{
		return StartCoroutine(getGuildPermmision());
	}

	public IEnumerator getGuildPermmision()
	{
		// Nullable, so HasValue tells whether the info callback ran at all.
		GuildInfo? guildInfo = null;
		GuildMemberInfo[] memberInfoArray = null;
		yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo info, GuildMemberInfo[] memberInfo)
		{
			guildInfo = info;
			memberInfoArray = memberInfo;
		}, 0, false);
		if (guildInfo.HasValue && guildInfo.Value.guild_no >= 0)
		{
			PlayerController.inst.guildName = guildInfo.Value.name;
			int player_no = PlayerController.inst.fieldPlayer.playerNo;
			yield return CommonApi.GetGuildPermmisionStart(delegate(int g_no, bool scout, bool garage)
			{
				// Only the scout permission is kept; the guild number and garage values are
				// ignored.
				permmisionFlag = scout;
			}, player_no);
		}
	}

	public Coroutine createOkWindowTask(string title, string text)
	{
		return StartCoroutine(CreateOkWindowTask(title, text));
	}

	public static IEnumerator CreateOkWindowTask(string title, string text)
	{
		GameObject go = CreateOkWindow(title, text);
		// Unity's bool conversion turns false once the window is destroyed, so a caller yielding
		// on this task waits until the window is closed.
		while ((bool)go)
		{
			yield return null;
		}
	}

	public static IEnumerator CreateOkWindowTask(string title, string text, Vector3 pos)
	{
		GameObject go = CreateOkWindow(title, text);
		// Set after creation, so the position is relative to the window's parent under the UI
		// root.
		go.transform.localPosition = pos;
		while ((bool)go)
		{
			yield return null;
		}
	}

	public static GameObject CreateOkWindow(string title, string text)
	{
		OkWindowExec okWindowExec = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/OkWindow").GetComponent<OkWindowExec>();
		okWindowExec.SetLabel(title, text);
		return okWindowExec.gameObject;
	}

	public static GameObject CreateOkWindow(string title, string text, UIWidget.Pivot pivot, Vector3 messagePos)
	{
		OkWindowExec okWindowExec = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/OkWindow").GetComponent<OkWindowExec>();
		okWindowExec.SetLabel(title, text, pivot, messagePos);
		return okWindowExec.gameObject;
	}

	public static IEnumerator CreateOkWindow2Task(string title, string text1, string text2)
	{
		GameObject go = CreateOkWindow2(title, text1, text2);
		while ((bool)go)
		{
			yield return null;
		}
	}

	public static GameObject CreateOkWindow2(string title, string text1, string text2)
	{
		OkWindowExec2 okWindowExec = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/OkWindow2").GetComponent<OkWindowExec2>();
		okWindowExec.SetLabel(title, text1, text2);
		return okWindowExec.gameObject;
	}

	public static IEnumerator CreateYesNoWindowTask(System.Action<bool> flag, string title, string text)
	{
		GameObject ui = CreateYesNoWindow(flag, title, text);
		// Same wait as the OK task; the caller learns the answer through flag, not through this
		// coroutine.
		while ((bool)ui)
		{
			yield return null;
		}
	}

	public static IEnumerator CreateYesNoWindowTask(System.Action<bool> flag, string title, string text, string parentPath)
	{
		GameObject ui = CreateYesNoWindow(flag, title, text, parentPath);
		while ((bool)ui)
		{
			yield return null;
		}
	}

	public static IEnumerator CreateJoinApplyWindowTask(System.Action<sbyte> res, string title, string text)
	{
		GameObject ui = CreateJoinApplyWindow(res, title, text);
		while ((bool)ui)
		{
			yield return null;
		}
	}

	public static GameObject CreateYesNoWindow(System.Action<bool> flag, string title, string text)
	{
		YesNoExec yesNoExec = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/YesNoWindow").GetComponent<YesNoExec>();
		yesNoExec.yes_noFlag = flag;
		yesNoExec.SetLabel(title, text);
		return yesNoExec.gameObject;
	}

	public static GameObject CreateYesNoWindow(System.Action<bool> flag, string title, string text, string yesLabel, string noLabel)
	{
		YesNoExec yesNoExec = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/YesNoWindow").GetComponent<YesNoExec>();
		yesNoExec.yes_noFlag = flag;
		yesNoExec.SetLabel(title, text, yesLabel, noLabel);
		return yesNoExec.gameObject;
	}

	public static GameObject CreateYesNoWindow(System.Action<bool> flag, string title, string text, string yesLabel, string noLabel, UIWidget.Pivot pivot)
	{
		YesNoExec yesNoExec = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/YesNoWindow").GetComponent<YesNoExec>();
		yesNoExec.yes_noFlag = flag;
		yesNoExec.SetLabel(title, text, yesLabel, noLabel, pivot);
		return yesNoExec.gameObject;
	}

	public static GameObject CreateYesNoWindow(System.Action<bool> flag, string title, string text, string yesLabel, string noLabel, UIWidget.Pivot pivot, Vector3 messagePos)
	{
		YesNoExec yesNoExec = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PartyWindow/YesNoWindow").GetComponent<YesNoExec>();
		yesNoExec.yes_noFlag = flag;
		yesNoExec.SetLabel(title, text, yesLabel, noLabel, pivot, messagePos);
		return yesNoExec.gameObject;
	}

	public static GameObject CreateYesNoWindow(System.Action<bool> flag, string title, string text, string parentPath)
	{
		// The only Yes/No overload that creates the window under a caller-given parent instead of
		// the UI root.
		YesNoExec yesNoExec = CommonApiBase.CreateUi(parentPath, "ui/PartyWindow/YesNoWindow").GetComponent<YesNoExec>();
		yesNoExec.yes_noFlag = flag;
		yesNoExec.SetLabel(title, text);
		return yesNoExec.gameObject;
	}

	public static GameObject CreateJoinApplyWindow(System.Action<sbyte> res, string title, string text)
	{
		// Three-button window whose choice is reported as an sbyte; the button labels are set to
		// the "not entry", yes and no strings.
		YesNoWindowWithButton yesNoWindowWithButton = YesNoWindowWithButton.CreateWithButton2(res);
		yesNoWindowWithButton.SetMsgLabel(title, text);
		yesNoWindowWithButton.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.GUILD_NOT_ENTRY), StringTable.GetStringTable(StringTable.TableData.YES), StringTable.GetStringTable(StringTable.TableData.NO));
		return yesNoWindowWithButton.gameObject;
	}

	public void GuildRoomExec(System.Action<bool> callBack, string guildName)
	{
		// An open guild room leads to the entry confirmation; otherwise the room-creation window
		// is shown.
		if (NetManager.inst.isGuildRoomOpen)
		{
			EnterGuildRoom(callBack, guildName);
		}
		else
		{
			CreateGuildRoom(callBack);
		}
	}

	private void CreateGuildRoom(System.Action<bool> callBack)
	{
		GuildRoomCreateExec.Create(delegate(Result result)
		{
			// Only Close counts as success; Update and Back both report false.
			callBack((result == Result.Close) ? true : false);
		});
	}

	private void EnterGuildRoom(System.Action<bool> callBack, string guildName)
	{
		if (!NetManager.inst.isGuildRoomOpen)
		{
			callBack(false);
		}
		// Yes sends the room-entry request and reports true; No reports false; both button
		// captions are replaced with the guild-room entry texts.
		YesNoExec.Create(delegate(bool result)
		{
			if (result)
			{
				CommonApi.GuildRoomEntry();
				callBack(true);
			}
			else
			{
				callBack(false);
			}
		}, StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_ENTRY), string.Format(StringTable.GetStringTable(StringTable.TableData.NETWORK_ENTER_GUILD_ROOM), guildName)).SetButtonText(StringTable.GetStringTable(StringTable.TableData.NETWORK_GUILDROOM_ENTRY_ON), StringTable.GetStringTable(StringTable.TableData.NETWORK_GUILDROOM_ENTRY_OFF));
	}
}
