/*
 * Shows one guild member's profile and the guild actions the viewer may take on that member.
 * Create spawns the window prefab; Awake fills the fixed captions, greys out the room button and
 * reads the sub-master limit. SetInfo then loads the profile and room info from the server, fills
 * the labels and lets SetWindow choose which buttons appear. Each button click runs through
 * OnClickTask, which usually hides this panel, asks for confirmation and then runs a server
 * coroutine. Every path either restores the panel through SetWindow or reports a
 * GuildManager.Result to the caller's callback and destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MyRoomEdit;
using UnityEngine;


public class GuildProfileExec : UiPanelControl
{
	[SerializeField]
	private new UILabel LeftTitleLabel;
	[SerializeField]
	private new UILabel RightTitleLabel;

	[SerializeField]
	private new UILabel LevelTextLabel;
	[SerializeField]
	private new UILabel JobTextLabel;
	[SerializeField]
	private new UILabel GuildTextLabel;
	[SerializeField]
	private new UILabel MessageTextLabel;
	[SerializeField]
	private new UILabel TotalPaymentTextLabel;
	[SerializeField]
	private new UILabel InspectionTextLabel;

	[SerializeField]
	private new UILabel ApplyButtonLabel;
	[SerializeField]
	private new UILabel TrustButtonLabel;
	[SerializeField]
	private new UILabel ExileButtonLabel;
	[SerializeField]
	private new UILabel CloseButtonLabel;
	[SerializeField]
    private new UILabel MyRoomButtonLabel;
    [SerializeField]
    private new UISprite MyRoomSprite;
    [SerializeField]
	private new UILabel SubMasterButtonLabel;
    [SerializeField]
    private new UISprite SubMasterSprite;

    [SerializeField]
	private new UILabel PlayerNoLabel;
	[SerializeField]
	private new UILabel LevelLabel;
	[SerializeField]
	private new UILabel JobLabel;
	[SerializeField]
	private new UILabel GuildLabel;
	[SerializeField]
	private new UILabel MessageLabel;
	[SerializeField]
	private new UILabel TotalPaymentLabel;
	[SerializeField]
	private new UILabel InspectionLabel;

	[SerializeField]
	private GameObject ApplyButtonObj;
	/// <summary>
	/// Tinted together with ApplyButtonLabel; the Collider on its parent object is what turns
	/// clicks on the Apply button on or off.
	/// </summary>
	[SerializeField]
	private UISlicedSprite ApplyButtonBack;

	[SerializeField]
	private GameObject TrustButtonObj;
	[SerializeField]
	private GameObject ExileButtonObj;
	[SerializeField]
	private GameObject SubMasterButtonObj;

	/// <summary>
	/// Profile of the member being viewed; set once in setInfo and used by every action below.
	/// </summary>
	private GuildMemberInfo m_memberInfo;
	/// <summary>
	/// Caller-supplied flags about the viewer. Either one selects the management branch in
	/// SetWindow, and only m_masterFlag allows handing over leadership.
	/// </summary>
	private bool m_masterFlag;
	private bool m_subMasterFlag;

	/// <summary>
	/// Flags about the viewed member: true when the guild's leader_no equals this member's number,
	/// and when sub_leader_flg is 1.
	/// </summary>
	private bool m_member_master;
	private bool m_member_subMaster;

	/// <summary>
	/// Cached in Awake; FriendCheck, the leave and exile messages and the sub-master count all read
	/// from it, so Awake must run before SetWindow.
	/// </summary>
	private GuildMenuExec guildMenu;
	/// <summary>
	/// Guild name from the profile response; empty until that callback runs.
	/// </summary>
	private string guildName;
	/// <summary>
	/// Limit used when the constants table has no GUILD_SUB_MASTER_MAX entry.
	/// </summary>
	private int m_subMasterMax = 2;

	/// <summary>
	/// Set by SetWindow; when true, the Apply button means leaving the guild instead of sending a
	/// friend request.
	/// </summary>
	private bool myProfileFlag;

	/// <summary>
	/// Caller's callback. It is invoked once with Close, Update or Back just before the window
	/// destroys itself.
	/// </summary>
	private Action<GuildManager.Result> result;

	/// <summary>
	/// Grey tint for the Apply button when it is disabled because the member is already a friend.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

	/// <summary>
	/// Instantiates the profile window prefab under the UI root and starts loading. The returned
	/// component is still filling in its labels while the server calls run.
	/// </summary>
	public static GuildProfileExec Create(Action<GuildManager.Result> res,
																						bool in_masterFlag,
																						bool in_subMasterFlag,
																						GuildMemberInfo in_info)
	{
		GameObject window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildProfileWindow");
		GuildProfileExec exec = window.GetComponent<GuildProfileExec>();
		exec.SetInfo(res, in_masterFlag, in_subMasterFlag, in_info);
		return exec;
	}
	
	protected override void Awake()
	{
		base.Awake();
		// Must be set before SetWindow, because FriendCheck reads m_friendInfo through this field.
		guildMenu = GuildManager.m_inst.guildMenu;
		SetText();
		// The room button starts disabled and grey; MyRoomButtonCheck enables it only after the
		// server reports a room with Capacity above zero.
		ChangeMyRoomButtonColor(false);
		ConstElement constData = GlobalResources.instance.constData.Find(GameConstants.GUILD_SUB_MASTER_MAX);
		if (constData != null)
		{
			// int.Parse throws if the first value of the constant is not an integer.
			m_subMasterMax = int.Parse(constData.value[0]);
		}
		// Registers the six buttons for cursor focus. Hidden buttons are still in the list.
		SetFocus();
	}
    //ラベルに文字入れ
    private void SetText()
    {
        JobTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_JOB);
        GuildTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_GUILD);
        MessageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_PROFILE_MESSAGE);
        RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_PROFILE_WINDOW_TITLE);
        // Placeholder caption only; SetWindow overwrites it with the friend-request or leave-guild
        // text.
        ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_FRIEND_APPLY);
        TrustButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_TRUST_BUTTON);
        ExileButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_EXILE);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_CLOSE);
        MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ROOM_BUTTON);
        SubMasterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_SUB_MASTER);
		TotalPaymentTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_MONTHLY_CONTRIBUTION);
		InspectionTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_INSPECTION_INDEX);
	}
	
	/// <summary>
	/// The returned Coroutine is discarded by Create, so callers cannot wait for loading to finish.
	/// </summary>
	private Coroutine SetInfo(Action<GuildManager.Result> res,
														bool in_masterFlag,
														bool in_subMasterFlag,
														GuildMemberInfo in_info)
	{
		return StartCoroutine(setInfo(res, in_masterFlag, in_subMasterFlag, in_info));
	}

	/// <summary>
	/// Stores the inputs, fetches the profile and the room info one after the other behind a
	/// connect dialog, then fills the labels and the button layout.
	/// </summary>
	private IEnumerator setInfo(Action<GuildManager.Result> res,
															bool in_masterFlag,
															bool in_subMasterFlag,
															GuildMemberInfo in_info)
	{
		result = res;
		m_masterFlag = in_masterFlag;
		m_memberInfo = in_info;
		m_subMasterFlag = in_subMasterFlag;
		// Reads guild info directly from GuildManager instead of the cached guildMenu field; both
		// refer to the same menu.
		m_member_master = (GuildManager.m_inst.guildMenu.m_guildInfo.leader_no == m_memberInfo.charactor_no);
		m_member_subMaster = (in_info.sub_leader_flg == 1);

        CommonUtilBase.CreateConnectDialog();
        // The callback sets the message label, guildName and the inspection label. The inspection
        // index is shown only when release_enabled is true; otherwise a secret placeholder is
        // shown.
        yield return CommonApi.GetCharacterProfileStart(
            prof =>
            {
                MessageLabel.text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.instance.wordNGChatData.changeString(prof.message));
                guildName = prof.guild_name;
                if (prof.release_enabled)
                {
                    InspectionLabel.text = CommonUtil.GetTextOfMoneyAmount(prof.inspection_index, false);
                }
                else
                {
                    InspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_SECRETED);
                }
            },
            m_memberInfo.charactor_no);
		// Runs after the profile request, so the connect dialog stays open until both server calls
		// have returned.
		yield return MyRoomButtonCheck(m_memberInfo.charactor_no);

		LeftTitleLabel.text	= m_memberInfo.name;
		// "#,0" inserts group separators; for example 1234567 becomes "1,234,567" (the separator
		// depends on the current culture).
		PlayerNoLabel.text	= $"{m_memberInfo.charactor_no:#,0}";
		LevelLabel.text		= m_memberInfo.lv.ToString();
		JobLabel.text		= GlobalResources.instance.featuresData.GetFullName(m_memberInfo.job_no);
		// guildName comes from the profile callback above; if that callback never ran, the label
		// receives null.
		GuildLabel.text		= guildName;
		TotalPaymentLabel.text = CommonUtil.GetTextOfMoneyAmount(m_memberInfo.total_payment_new, false);

		// SetWindow runs last because its button choices need the member flags set above. It is
		// also called again each time a cancelled dialog restores the panel.
		SetWindow();
		CommonUtilBase.DeleteConnectDialog();
	}
	//ウィンドウ設定
    private void SetWindow()
    {
        // 自分のプロフィール
        if (m_memberInfo.charactor_no == PlayerController.inst.fieldPlayer.playerNo)
        {
            // Own profile: Apply becomes "leave guild", every management button is hidden and the
            // room button's parent object is turned off.
            myProfileFlag = true;
            ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_SECESSION);
            CommonUtilBase.SetActiveRecursively(TrustButtonObj, false);
            CommonUtilBase.SetActiveRecursively(ExileButtonObj, false);
            CommonUtilBase.SetActiveRecursively(SubMasterButtonObj, false);

            ApplyButtonLabel.color = Color.white;
            ApplyButtonBack.color = Color.white;
            ApplyButtonBack.transform.parent.GetComponent<Collider>().enabled = true;

            MyRoomButtonLabel.transform.parent.gameObject.SetActive(false);
        }
        else if (m_masterFlag || m_subMasterFlag)
        {
            // ギルドマスター

            myProfileFlag = false;
            ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_FRIEND_APPLY);
            // Leadership can be handed over only by the master. A sub-master sees this button
            // hidden.
            CommonUtilBase.SetActiveRecursively(TrustButtonObj, m_masterFlag);
            // The leader can never be exiled, so Exile is shown for any member other than the
            // leader.
            CommonUtilBase.SetActiveRecursively(ExileButtonObj, !m_member_master);
            // Example: a master viewing a sub-master sees the button (labelled as removal below);
            // a sub-master viewing a sub-master does not; either viewer sees it for an ordinary
            // member; nobody sees it for the leader.
            if (m_member_master)
            {
                CommonUtilBase.SetActiveRecursively(SubMasterButtonObj, false);

            }
            else if (m_member_subMaster)
            {
                CommonUtilBase.SetActiveRecursively(SubMasterButtonObj, m_masterFlag);
            }
            else
            {
                CommonUtilBase.SetActiveRecursively(SubMasterButtonObj, true);
            }

            // Someone already on the friend list cannot be sent another request, so the button is
            // tinted grey and its collider is disabled.
            if (FriendCheck(m_memberInfo.charactor_no))
            {
                ApplyButtonLabel.color = OFF_BUTTON_COLOR;
                ApplyButtonBack.color = OFF_BUTTON_COLOR;
                ApplyButtonBack.transform.parent.GetComponent<Collider>().enabled = false;
            }
            else
            {
                ApplyButtonLabel.color = Color.white;
                ApplyButtonBack.color = Color.white;
                ApplyButtonBack.transform.parent.GetComponent<Collider>().enabled = true;
            }
        }
        // ギルドメンバー
        else
        {
            // Ordinary member viewing someone else: only friend request, room and close remain
            // available.
            myProfileFlag = false;
            ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_FRIEND_APPLY);
            CommonUtilBase.SetActiveRecursively(TrustButtonObj, false);
            CommonUtilBase.SetActiveRecursively(ExileButtonObj, false);
            CommonUtilBase.SetActiveRecursively(SubMasterButtonObj, false);
            if (FriendCheck(m_memberInfo.charactor_no))
            {
                ApplyButtonLabel.color = OFF_BUTTON_COLOR;
                ApplyButtonBack.color = OFF_BUTTON_COLOR;
                ApplyButtonBack.transform.parent.GetComponent<Collider>().enabled = false;
            }
            else
            {
                ApplyButtonLabel.color = Color.white;
                ApplyButtonBack.color = Color.white;
                ApplyButtonBack.transform.parent.GetComponent<Collider>().enabled = true;
            }
        }

		// Runs for every branch, so the label matches the target's current role even when the
		// button is hidden.
		if (m_member_subMaster)
		{
            SubMasterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_SUB_MASTER_EXCLUSION);
        }
        else
		{
            SubMasterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_SUB_MASTER);
        }
    }
	//フレンド検査
	private bool FriendCheck(int playerNo)
	{
		// Linear search of the cached friend list by character number. An empty list returns
		// false.
		FriendInfo[] infos = guildMenu.m_friendInfo;
		for (int last = 0; last < infos.Length; last++)
		{
			if (playerNo == infos[last].inCharaNo)
			{
				return true;
			}
		}
		return false;
	}
	//ギルド脱退
	private IEnumerator GuildSecession()
	{
        // A master cannot leave. This only shows an explanation and then restores the panel; the
        // coroutine ends without any server call.
        if (m_masterFlag)
        {
            CommonUtilBase.SetActiveRecursively(gameObject, false);
            OkWindowExec.Create(
                res =>
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                    SetWindow();
                },
                StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_SECESSION),
                StringTable.GetStringTable(StringTable.TableData.ERROR_GUILD_SECESSION_1) + "\n[FF0000]※" + StringTable.GetStringTable(StringTable.TableData.ERROR_GUILD_SECESSION_2));
        }
        else
        {
            CommonUtilBase.CreateConnectDialog();
            // Starts as an error value, so the leave counts as failed unless the server callback
            // reports OK.
            ServerApiResult s_result = ServerApiResult.API_UNKNOWN_ERROR;
            yield return CommonApi.RemoveGuildMemberStart(
                res =>
                {
                    s_result = res;
                },
                m_memberInfo.charactor_no,
                string.Empty);
            CommonUtilBase.DeleteConnectDialog();

            // Success or failure, the dialog's OK closes the window with Result.Close; only
            // success posts the chat message and changes the room flag.
            if (s_result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                OkWindowExec.Create(
                        res =>
                        {
                            result(GuildManager.Result.Close);
                            DestroyImmediate(gameObject);
                        },
                        StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_SECESSION),
                        string.Format(StringTable.GetStringTable(StringTable.TableData.CONFIRM_GUILD_LEAVED), guildMenu.m_guildInfo.name));
                // The chat line wraps the guild name in 「」 brackets, while the dialog above shows
                // the bare name.
                Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.CONFIRM_GUILD_LEAVED), "「" + guildMenu.m_guildInfo.name + "」"));
                // Cleared after leaving the guild, alongside the chat message.
                NetManager.inst.isGuildRoomOpen = false;
            }
            else
            {
                OkWindowExec.Create(
                        res =>
                        {
                            result(GuildManager.Result.Close);
                            DestroyImmediate(gameObject);
                        },
                        StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_SECESSION),
                        StringTable.GetStringTable(StringTable.TableData.CONFIRM_GUILD_NOT_LEAVED));
            }
        }
    }
	//フレンド申請
	private void FriendApply()
	{
		// Hidden while the input dialog is open. Cancelling restores it and reapplies SetWindow;
		// sending closes the window after FriendApplyTask calls back.
		CommonUtilBase.SetActiveRecursively(gameObject, false);
		FriendInputExec.Create(
                (res, message) =>
                {
                    if (res)
                    {
                        // The typed request message is passed through ReplaceInvalidChars before
                        // it is sent.
                        var message_new = CommonUtilBase.ReplaceInvalidChars(message);
                        FriendManager.m_inst.FriendApplyTask(m_memberInfo.charactor_no,
                                                             m_memberInfo.name,
                                                             message_new,
                                                             () =>
                                                             {
                                                                 result(GuildManager.Result.Close);
                                                                 DestroyImmediate(gameObject);
                                                             });
                    }
                    else
                    {
                        CommonUtilBase.SetActiveRecursively(gameObject, true);
                        SetWindow();
                    }
                },
                StringTable.GetStringTable(StringTable.TableData.WORD_FRIEND_APPLY),
                string.Format(StringTable.GetStringTable(StringTable.TableData.WORD_TARGET_APPLY), m_memberInfo.name),
                StringTable.GetStringTable(StringTable.TableData.WORD_APPLY_MESSAGE) + ":",
                StringTable.GetStringTable(StringTable.TableData.WORD_FRIEND_APPLY_MESSAGE));
	}
	//ギルド追放
	private void MemberExile()
	{
		// Same hide/input/restore pattern as FriendApply, but confirming hands the typed reason to
		// GuildExileTask.
		CommonUtilBase.SetActiveRecursively(gameObject, false);
        FriendInputExec.Create(
            (res, message) =>
            {
                if (res)
                {
                    // Half-width spaces in the reason are replaced by full-width spaces before
                    // ReplaceInvalidChars runs.
                    var s_message = message.Replace(' ', '　');
                    var message_new = CommonUtilBase.ReplaceInvalidChars(s_message);
                    // Started through CommonUtilBase rather than this component, because this
                    // GameObject is inactive here and Unity does not start coroutines on inactive
                    // objects.
                    CommonUtilBase.StartCoroutine(GuildExileTask(() => { CommonUtilBase.SetActiveRecursively(gameObject, true); }, message_new));
                }
                else
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                    SetWindow();
                }
            },
            StringTable.GetStringTable(StringTable.TableData.WORD_EXILE),
            string.Format(StringTable.GetStringTable(StringTable.TableData.WORD_EXILE_CAPS), m_memberInfo.name),
            "■" + StringTable.GetStringTable(StringTable.TableData.WORD_EXILE_REASON),
            StringTable.GetStringTable(StringTable.TableData.WORD_EXILE_MESSAGE));
	}
	//ギルド追放処理
	private IEnumerator GuildExileTask(Action callBack, string message)
	{
		// Removes the member with the given reason and reports the outcome in a dialog. Unless the
		// callback reports OK, the unknown-error default counts as failure.
		CommonUtilBase.CreateConnectDialog();
        ServerApiResult s_result = ServerApiResult.API_UNKNOWN_ERROR;
        yield return CommonApi.RemoveGuildMemberStart(
			res =>
			{
				s_result = res;
			},
			m_memberInfo.charactor_no,
			message);
        CommonUtilBase.DeleteConnectDialog();

        string title = StringTable.GetStringTable(StringTable.TableData.WORD_EXILE);
        string text;
        if (s_result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            text = String.Format(StringTable.GetStringTable(StringTable.TableData.ERROR_GUILD_EXILE), m_memberInfo.name);
        }
        else
        {
            text = StringTable.GetStringTable(StringTable.TableData.ERROR_GUILD_EXILE_FAIL);
        }
        // Both outcomes report Result.Update (not Close) to the caller after callBack reactivates
        // the panel, and then the window is destroyed.
        OkWindowExec.Create(
            res =>
            {
                callBack();
                result(GuildManager.Result.Update);
                DestroyImmediate(gameObject);
            },
            title,
            text);
    }
	//ギルド長委譲
    private IEnumerator MasterTrust(Action callBack)
    {
        // Asks the server to hand leadership to this member. Both outcomes end in a dialog whose
        // OK returns Result.Close.
        CommonUtilBase.CreateConnectDialog();
        ServerApiResult s_result = ServerApiResult.API_UNKNOWN_ERROR;
        yield return CommonApi.GuildChangeMasterAsk(
            res =>
            {
                s_result = res;
            },
            m_memberInfo.charactor_no);
        CommonUtilBase.DeleteConnectDialog();

        string title = string.Empty;
        string msg = string.Empty;
        // Success text has a red-tagged appendix; any other result shows the sent-message title
        // with the ERROR_OVERSEA_USER text.
        if (s_result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            title = StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_TRUST);
            msg = String.Format(StringTable.GetStringTable(StringTable.TableData.ERROR_GUILD_TRUST), m_memberInfo.name) +
                "\n\n[FF0000]" +
                StringTable.GetStringTable(StringTable.TableData.ERROR_GUILD_TRUST_APPEND);
        }
        else
        {
            title = StringTable.GetStringTable(StringTable.TableData.WORD_THE_MESSAGE_HAS_BEEN_SENT);
            msg = StringTable.GetStringTable(StringTable.TableData.ERROR_OVERSEA_USER);
        }
        // callBack reactivates the panel just before DestroyImmediate removes it, so no restored
        // state outlives the dialog.
        OkWindowExec.Create(
                res =>
                {
                    callBack();
                    result(GuildManager.Result.Close);
                    DestroyImmediate(gameObject);
                },
                title,
                msg);
    }
	//サブマスター
	private IEnumerator SubMasterSetEnable(bool _enable)
	{
		// Granting or removing sub-master runs in three steps: read the member's scout and garage
		// permissions, write new permissions, then set the sub-leader flag. The connect dialog
		// stays up throughout.
		CommonUtilBase.CreateConnectDialog();
        ServerApiResult s_result = ServerApiResult.API_UNKNOWN_ERROR;
        bool scout = false;
		bool garage = false;
		// The values read here are saved so they can be written back if the last step fails.
		yield return CommonApi.GetGuildPermmisionStart(
			(no, in_scout, in_garage) => {
				scout = in_scout;
				garage = in_garage;
			},
			m_memberInfo.charactor_no);
		// Granting gives both permissions. Removing keeps the saved scout value and clears garage,
		// because the last argument equals _enable.
		yield return CommonApi.SetGuildPermmisionStart(
			obj => {
				s_result = obj;
			},
			m_memberInfo.charactor_no,
			_enable ? true : scout,
			_enable ? true : false);
		// If the permission write fails, the sub-leader flag is never touched; the error dialog
		// closes the window.
		if (s_result != ServerApiResult.GAMEAPIRESULT_OK)
		{
			CommonUtilBase.DeleteConnectDialog();
            string title;
            if (_enable)
            {
                title = StringTable.GetStringTable(StringTable.TableData.WORD_NEW_RECRUITS_DISTRIBUTION);
            }
            else
            {
                title = StringTable.GetStringTable(StringTable.TableData.WORD_NEW_RECRUITS_DISTRIBUTION_STOP);
            }
            string msg;
            if (_enable)
            {
                msg = StringTable.GetStringTable(StringTable.TableData.ERROR_SUB_MASTER);

            }
            else
            {
                msg = StringTable.GetStringTable(StringTable.TableData.ERROR_SUB_MASTER_PAUSE);
            }

			OkWindowExec.Create(
                res =>
                {
                    result(GuildManager.Result.Close);
                    DestroyImmediate(gameObject);
                },
                title,
                msg);
			yield break;
		}
		// Sub-leader flag 1 grants and 0 removes. It reuses s_result, which was OK after the
		// permission step, so only this call's outcome is checked.
		yield return CommonApi.GuildSetSubLeader(
			res =>
			{
				s_result = res;
			},
			m_memberInfo.charactor_no,
			_enable ? 1 : 0);
		CommonUtilBase.DeleteConnectDialog();

		// Success closes the window right away with Result.Close and shows no confirmation dialog.
		if (s_result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			result(GuildManager.Result.Close);
			DestroyImmediate(gameObject);
		}
		else
		{
			// Rolls permissions back to the values read at the start. The outcome of this rollback
			// is ignored.
			yield return CommonApi.SetGuildPermmisionStart(
				obj => {
				},
				m_memberInfo.charactor_no,
				scout,
				garage);
            string _title;
            if (_enable)
            {
                _title = StringTable.GetStringTable(StringTable.TableData.WORD_NEW_RECRUITS_DISTRIBUTION);
            }
            else
            {
                _title = StringTable.GetStringTable(StringTable.TableData.WORD_NEW_RECRUITS_DISTRIBUTION_STOP);
            }
			string _msg;
            if (_enable)
            {
                _msg = StringTable.GetStringTable(StringTable.TableData.ERROR_SUB_MASTER);

            }
            else
            {
                _msg = StringTable.GetStringTable(StringTable.TableData.ERROR_SUB_MASTER_PAUSE);
            }
            OkWindowExec.Create(
                res =>
                {
                    result(GuildManager.Result.Close);
                    DestroyImmediate(gameObject);
                },
                _title,
                _msg);
		}

	}

	//押された場合
	public override void OnChildClick(GameObject component)
	{
		// Runs the click handling as a coroutine on this component, which therefore needs to be
		// active when clicked.
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Chooses the action by the clicked child's GameObject name; unknown names do nothing. Every
	/// branch finishes synchronously, and the yield break only makes this method a coroutine.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
		case "ApplyButton":
			// myProfileFlag comes from SetWindow, so the same button either leaves the guild or
			// sends a friend request.
			if (myProfileFlag)
			{
				//ギルド脱退
				CommonUtilBase.SetActiveRecursively(gameObject, false);
                YesNoExec.Create(
                    res =>
                    {
                        if (res)
                        {
                            CommonUtilBase.SetActiveRecursively(gameObject, true);
                            // The object is turned back on but its children are hidden, so
                            // GuildSecession can run as a coroutine here while the panel stays
                            // invisible.
                            CommonUtilBase.SetChildActiveRecursively(gameObject, false);
                            StartCoroutine(GuildSecession());
                        }
                        else
                        {
                            CommonUtilBase.SetActiveRecursively(gameObject, true);
                            SetWindow();
                        }
                    },
                    StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_SECESSION),
                    string.Format(StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_SECESSION_WARNING), guildName) + "\n" + StringTable.GetStringTable(StringTable.TableData.QUEST_NG));
            }
			else
			{
				//フレンド申請
				FriendApply();
			}
			break;

		case "TrustButton":
			//ギルド長委譲
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			// Handing over leadership is offered only to a member whose login_active is true;
			// otherwise a warning dialog restores the panel.
			if (m_memberInfo.login_active)
			{
                YesNoExec.Create(
                         res =>
                         {
                             if (res)
                             {
                                 CommonUtilBase.StartCoroutine(MasterTrust(() => { CommonUtilBase.SetActiveRecursively(gameObject, true); }));
                             }
                             else
                             {
                                 CommonUtilBase.SetActiveRecursively(gameObject, true);
                                 SetWindow();
                             }
                         },
                        StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_TRUST),
                        string.Format(StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_TRUST_QUESTSION), m_memberInfo.name) + "\n\n[FF0000]" + StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_TRUST_WARNING1) + StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_TRUST_WARNING2));
			}
			else
			{
                OkWindowExec.Create(
                        res =>
                        {
                            CommonUtilBase.SetActiveRecursively(gameObject, true);
                            SetWindow();
                        },
                        StringTable.GetStringTable(StringTable.TableData.WORD_THE_MESSAGE_HAS_BEEN_SENT),
                        StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_TRUST_LOGOUT_WARNING));
            }
			break;

		case "ExileButton":
			//ギルド追放
			MemberExile();
			break;

		// Close and the back key both report Result.Back and destroy the window immediately.
		case "CloseButton":
			//閉じる
			result(GuildManager.Result.Back);
			DestroyImmediate(gameObject);
			break;

		// The room button's collider stays off until MyRoomButtonCheck finds a room, so this case
		// only runs for a member who has one.
		case "MyRoomButton":
			StartCoroutine(EnterMyRoom());
			break;
		case "SubMasterButton":
			//サブマスター設定
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			// Read from the guild menu at click time, not when the window opened.
			int s_subMasterCount = guildMenu.m_subMasterCount;
			// && binds tighter than ||, so this is (not sub-master and logged in and count below
			// max) or already sub-master. Removal is therefore always allowed; a grant with max 2
			// and count 2 falls to the error branch.
			if (!m_member_subMaster && m_memberInfo.login_active && s_subMasterCount < m_subMasterMax ||
				m_member_subMaster)
			{
				string title   = !m_member_subMaster ?
                                 StringTable.GetStringTable(StringTable.TableData.WORD_NEW_RECRUITS_DISTRIBUTION_CONFIRM) : StringTable.GetStringTable(StringTable.TableData.WORD_NEW_RECRUITS_DISTRIBUTION_STOP_CONFIRM);
				string message = String.Format(StringTable.GetStringTable(StringTable.TableData.WORD_NEW_RECRUITS_DATA_QUESTION), m_memberInfo.name) + "\n" + StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_TRUST_WARNING2) + "\n\n[FF0000]" + StringTable.GetStringTable(StringTable.TableData.WORD_UP_TO_TWO_SUB_MASTERS);
				if (m_member_subMaster)
				{
					message = String.Format(StringTable.GetStringTable(StringTable.TableData.WORD_NEW_RECRUITS_STOP_QUESTION), m_memberInfo.name) + "\n" + StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_TRUST_WARNING2) + "\n\n[FF0000]" + StringTable.GetStringTable(StringTable.TableData.WORD_NEW_RECRUITS_STOP_WARNING);
				}
                YesNoExec.Create(
							res =>
							{
								if (res)
								{
									CommonUtilBase.SetActiveRecursively(gameObject, true);
									CommonUtilBase.SetChildActiveRecursively(gameObject, false);
									StartCoroutine(SubMasterSetEnable(!m_member_subMaster));
								}
								else
								{
									CommonUtilBase.SetActiveRecursively(gameObject, true);
									SetWindow();
								}
							},
							title,
							message);
            }
			else
			{
				string message = String.Empty;
                // The limit message takes priority. A grant is refused for a member who is not
                // logged in only when the count is still below the limit.
                if (s_subMasterCount >= m_subMasterMax)
                {
                    message = string.Format(StringTable.GetStringTable(StringTable.TableData.ERROR_SELECT_SUB_MASTER), m_subMasterMax);
                }
                else
				{
                    message = StringTable.GetStringTable(StringTable.TableData.WORD_PLZ_RESELECT);
				}
                OkWindowExec.Create(
					res =>
					{
						CommonUtilBase.SetActiveRecursively(gameObject, true);
						SetWindow();
					},
                    StringTable.GetStringTable(StringTable.TableData.WORD_NEW_RECRUITS_DISTRIBUTION),
					message);
			}
			break;
		default:
			break;
		}
		// Ends the coroutine; every branch above has already finished.
		yield break;
	}
	//マイルームボタンの色変え
	private void ChangeMyRoomButtonColor(bool flag)
	{
		// Toggles the room button between the enabled caption in white and the no-room caption in
		// grey, including its parent's collider.
		if (flag)
		{
            MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ROOM_BUTTON);
            MyRoomButtonLabel.color = Color.white;
			MyRoomSprite.color = Color.white;
			MyRoomSprite.transform.parent.GetComponent<Collider>().enabled = true;
		}
		else
		{
            MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_NO_ROOM_TO_VISIT);
            MyRoomButtonLabel.color = Color.gray;
			MyRoomSprite.color = Color.gray;
			MyRoomSprite.transform.parent.GetComponent<Collider>().enabled = false;
		}
	}

	//マイルームボタンチェック
	private IEnumerator MyRoomButtonCheck(int playerNo)
	{
		// Counter increment before the request, paired with the decrement inside the callback.
		ConnectCounter.GetInstance().PlusCount();
		yield return CommonApi.GetMyRoomBaseInfo(
			(result, my_room_base_info) =>
			{
				ConnectCounter.GetInstance().MinusCount();
				// Enabled only when the reported Capacity is above zero; zero or negative leaves
				// the button grey and unclickable.
				ChangeMyRoomButtonColor(my_room_base_info.Capacity > 0);
			},
			playerNo);
	}

	// ギルドメンバーのマイルーム
	private IEnumerator EnterMyRoom()
	{
		// Set by the Yes/No callback; stays false if the dialog closes without a Yes.
		bool isEnter = false;
        YesNoExec ynw = YesNoExec.Create(
                res =>
                {
                    isEnter = res;
                },
                StringTable.GetStringTable(StringTable.TableData.ROOM_BUTTON),
                StringTable.GetStringTable(StringTable.TableData.ROOM_ACCESS_CONFIRM));

        // A destroyed Unity object converts to false, so this loop waits frame by frame until the
        // dialog has closed.
        while (ynw)
        {
            yield return null;
		}

		if (isEnter)
		{
			// After the room info is loaded, its callback changes the map to this member's room.
			// This window is not destroyed and no result is reported.
			yield return MyRoomEditManager.GetInstance().SetRoomInfo(
				() => { CommonApi.MapChangeCharactorRoom(m_memberInfo.charactor_no); },
				m_memberInfo.charactor_no,
				false);
		}
	}

    // 戻る
    public override void OnBackKey()
    {
        // Same outcome as the Close button: Result.Back, then immediate destruction.
        result(GuildManager.Result.Back);
        DestroyImmediate(gameObject);
    }

	/// <summary>
	/// フォーカス設定
	/// </summary>
	private void SetFocus()
	{
        // The buttons are passed to CreateAndSetFocus in this order: Apply, room, sub-master,
        // trust, exile, close. The room and close entries use their labels' parent objects.
        List<GameObject> titleButtonList = new List<GameObject>();
        titleButtonList.Add(ApplyButtonObj);
        titleButtonList.Add(MyRoomButtonLabel.transform.parent.gameObject);
        titleButtonList.Add(SubMasterButtonObj);
        titleButtonList.Add(TrustButtonObj);
        titleButtonList.Add(ExileButtonObj);
        titleButtonList.Add(CloseButtonLabel.transform.parent.gameObject);
        UIFocusableComponent.CreateAndSetFocus(titleButtonList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}
}
