/*
 * Runs the siege NPC dialogue flow. Create builds one shared manager, and its init coroutine then
 * works through four steps. It checks guild and alliance membership and reads the server time to
 * find the session schedule. It fetches the fort list, shows the NPC's messages, and opens the
 * fort list window in a mode chosen from those checks. When a fort is picked, FortsSelectTask
 * confirms the choice and runs either the owner path or the session-join path. Each success ends
 * in a map change, and selection waits on the reusable transport window through the isSelected
 * flag, while Destroy tears everything down so a later Create starts fresh.
 */
using SkillBoost;
using System;
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///	転送魔法タワー/砦メニュー管理クラス.
/// </summary>
public class SiegeMenuWindowManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in Destroy; while it is non-null, Create hands back this manager
	/// instead of building a second one.
	/// </summary>
	public static SiegeMenuWindowManager inst;

	/// <summary>
	/// Assigned at the end of init; FortsSelectTaskInternal hides it during a selection and shows
	/// it again on every failed or canceled exit.
	/// </summary>
	SiegeMenuWindow menuWindow;

	/// <summary>
	/// Built once in Awake and reused for every field selection; it is only toggled active, and
	/// Destroy removes it.
	/// </summary>
	TransportSelectWindow	transportWindow     = null;

    /// <summary>
    /// Fort list from the server, filled in init; ownership checks and the fort lookup in
    /// FortsSelectTaskInternal read it.
    /// </summary>
    SiegeFortSimpleInfo[] m_SiegeFortSimpleInfos;

	/// <summary>
	/// Filled through the GetNearInSessionTimeTable callback in init; JoinTowerExce reads its date
	/// and start/end strings.
	/// </summary>
	SiegeTimeTableElement	m_SiegeTimeTableEle = null;
    bool m_IsSession;

    bool m_isGuildMaster = false;
    bool m_isGuildSubMaster = false;
	int m_GuildNo = 0;

	/// <summary>
	/// Three states: null while SelectFortsFieldExce is waiting, true once a field is confirmed,
	/// false on cancel or back key.
	/// </summary>
	bool? isSelected       = null;
	int selectedFieldNo    = 0;
	/// <summary>
	/// Minutes before session end from which joining is refused. With an end of 21:00 and the value
	/// 3, requests from 20:57 on fail. The default is replaced from const data in init.
	/// </summary>
	int NON_ENTREE_TIME    = 3;

	private void Awake()
	{
		// AddComponent in Create runs Awake before Init, so inst is already set while the init
		// coroutine runs.
		inst = this;

		//移動先選択用のウィンドウ生成
		transportWindow = TransportSelectWindow.Create();
		transportWindow.titleLabel.text = StringTable.GetStringTable(StringTable.TableData.STID_COMMON_CONFIRMATION);
		transportWindow.cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STID_COMMON_CANCEL);
		// Bar clicks, the cancel button and the back key all feed isSelected here; the window
		// stays hidden until SelectFortsFieldExce shows it.
		transportWindow.barPanel.BarClickFunc = this.OnClickFortsFieldBar;
		transportWindow.onButtonClick += this.OnButtonClick;
		transportWindow.onBackKey += OnBackKey;
		transportWindow.gameObject.SetActive(false);	
	}

    public SiegeFortSimpleInfo[] SiegeFortSimpleInfos
    {
        get { return m_SiegeFortSimpleInfos; }
    }

    public SiegeTimeTableElement SiegeTimeTableEle
    {
        get { return m_SiegeTimeTableEle; }
    }

	public bool IsSession
	{
        get { return m_IsSession; }
	}

	public bool IsGuildMaster
	{
		get { return m_isGuildMaster; }
	}

    public bool IsGuildSubMaster
    {
        get { return m_isGuildSubMaster; }
    }

	public int GuildNo
	{
		get { return m_GuildNo; }
	}

    /// <summary>
    /// Returns true as soon as any listed fort is owned by alli_no; a null or empty list gives
    /// false.
    /// </summary>
    bool IsFortsOwnership(int alli_no)
    {
		if (m_SiegeFortSimpleInfos == null || m_SiegeFortSimpleInfos.Length <= 0) return false;

		for (int i = 0; i < m_SiegeFortSimpleInfos.Length; i++)
		{
			if (m_SiegeFortSimpleInfos[i].owner_allience_no == alli_no)
			{
				return true;
			}
		}

		return false;
    }

	public static SiegeMenuWindowManager Create(int npc_no, SiegeMenuWindow.CreateMode mode)
	{

		// An existing manager is returned as is, so npc_no and mode of this call are ignored.
		if (inst != null) return inst;

		GameObject obj = new GameObject("SiegeMenuWindowManager");
		SiegeMenuWindowManager com = obj.AddComponent<SiegeMenuWindowManager>();

		com.Init(npc_no, mode);

		return com;
	}

	Coroutine Init(int npc_no, SiegeMenuWindow.CreateMode mode)
	{
         return StartCoroutine(init(npc_no, mode));
	}

    IEnumerator init(int npc_no, SiegeMenuWindow.CreateMode mode)
    {

		//侵入禁止時間の取得
		ConstElement noEntTimeEle = GlobalResources.instance.constData.Find(GameConstants.SIEGE_NON_ENTREE_TIME);
		if (noEntTimeEle != null)
		{
			// Only the first value is used; int.Parse throws if it is not an integer.
			NON_ENTREE_TIME = int.Parse(noEntTimeEle.value[0]);
		}

        //処理を実行中に操作されないようにしておく
        CommonUtilBase.CreateConnectDialog();

		// The master flag compares the guild leader with this character; the sub master flag comes
		// from the member entry whose number matches the field player.
		yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo arg1, GuildMemberInfo[] arg2)
				{
					m_GuildNo = arg1.guild_no;
					m_isGuildMaster = (arg1.leader_no == PlayerController.inst.playerStatus.charaNo) ? true : false;
					GuildMemberInfo submaster = Array.Find(arg2, member => { return PlayerController.inst.fieldPlayer.playerNo == member.charactor_no; });
					m_isGuildSubMaster = submaster.sub_leader_flg == 1 ? true : false;
				}, 0, true);

		//NPCの名前（メッセージ表示用）
		string npcName = GlobalResources.instance.npcData.find(npc_no).name;

		//所属ギルドがあるか判定
		if (m_GuildNo <= 0)
		{

			// The connect dialog is removed before any message window, because it blocks input
			// until deleted.
			CommonUtilBase.DeleteConnectDialog();

            //ギルドに所属しておりません
            string msg = GlobalResources.instance.npcTextData.GetText(npc_no, 1);
			yield return CreateMessageWindow(msg, npcName);

			Destroy();
			yield break;
		}

		//連合情報の取得
		int alli_no = 0;
		// alli_no keeps 0 if the callback never runs, which takes the no-alliance branch below.
		yield return CommonApi.SiegeGetAllianceInfo(delegate(AllianceData arg1)
				{
					alli_no = arg1.alli_no;
				}, 0);
		if (alli_no <= 0)
		{
			CommonUtilBase.DeleteConnectDialog();

			///連合結成のダイアログなどを表示する
			//参加しているかの判定
			if (m_isGuildMaster || m_isGuildSubMaster)
			{
				// Only masters and sub masters get this choice. Yes hands over to
				// MakeAllianceTask, which destroys the manager after its result window; No
				// destroys it at once.
				YesNoExec.Create(delegate(bool res)
						{
							if (res) //はい
							{
								StartCoroutine(MakeAllianceTask());
							}
							else //いいえ
							{
								Destroy();
								return;
							}
						}, StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_ALLIANCE_ERROR2_TITLE),
							StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_ALLIANCE_ERROR2));
                // The manager stays alive here until the yes/no callback decides what happens
                // next.
                yield break;
			}
            else
            {
                OkWindowExec.Create(delegate (bool res)
                        {
                        }, StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_ALLIANCE_ERROR1_TITLE),
                            StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_ALLIANCE_ERROR1));



				// The manager is torn down right after the OK window is created, without waiting
				// for it to close.
				Destroy();
				yield break;
			}
		}

		// Local time is only a fallback; the GetNowTime callback replaces it with the value it
		// reports.
		DateTime time = DateTime.Now;
		yield return OfficialPvMenuManager.GetNowTime(delegate (DateTime? t)
						{
							time = t.Value;
						}, true);

		//開催期間の取得
		m_IsSession = SiegeMenuWindowManager.GetNearInSessionTimeTable(delegate (SiegeTimeTableElement time_table)
					{
						m_SiegeTimeTableEle = time_table;

					}, time);

		//砦情報の取得
		yield return CommonApi.FortInfoListingStart(delegate(SiegeFortSimpleInfo[] arg1)
				{
                    m_SiegeFortSimpleInfos = arg1;
				});

		//自分が占領しているか判定(占領していたらtrue)
		bool isOwner = false;
		// Every path through the no-alliance branch ends the coroutine, so alli_no is positive
		// here.
		if (alli_no > 0)
        {
            isOwner = IsFortsOwnership(alli_no);
        }

		//市民の砦が解放されているか判定
		CommonUtilBase.DeleteConnectDialog();
        // The mode is chosen in three cases. In session, the requested mode is kept and NoFort
        // only adds a message. Out of session, owners get FortsOwner, and NoFort also shows a
        // departure message. Non-owners get a message and FortsNotOwner.
        SiegeMenuWindow.CreateMode selectMode = mode;
        if (m_IsSession)
        {
            if (mode == SiegeMenuWindow.CreateMode.NoFort)
            {
                //申し訳ございませんが、まだ解放されていません。
                string msg = GlobalResources.instance.npcTextData.GetText(npc_no, 2);
                yield return CreateMessageWindow(msg, npcName);
            }
        }
        else
        {
			if (isOwner)
			{
                //現在、占領している砦から出発できます。
                if (mode == SiegeMenuWindow.CreateMode.NoFort)
                {
                    string msg = GlobalResources.instance.npcTextData.GetText(npc_no, 3);
                    yield return CreateMessageWindow(msg, npcName);
                }

                selectMode = SiegeMenuWindow.CreateMode.FortsOwner;
            }
			else
			{
                //申し訳ございませんが、まだ解放されていません。
                string msg = GlobalResources.instance.npcTextData.GetText(npc_no, 2);
                yield return CreateMessageWindow(msg, npcName);

                selectMode = SiegeMenuWindow.CreateMode.FortsNotOwner;
            }
        }

		//砦一覧UIの生成
		menuWindow = SiegeMenuWindow.Create(delegate (GameConstants.WindowResult res)
				{
					// Closing the fort list window in any way ends the whole flow.
					Destroy();
				}, selectMode);
	}

	void Destroy()
	{
		// Calls that pass an object reach UnityEngine.Object.Destroy, not this parameterless
		// method.
		if (transportWindow)
		{
			Destroy(transportWindow.gameObject);
		}

		// Clears the shared time value together with the instance, so the next session starts
		// without a leftover time.
		OfficialPvMenuManager.NowTime	= null;
		inst = null;
		Destroy(gameObject);
	}

	IEnumerator CreateMessageWindow(string msg, string npcName)
	{
		PagedMessageWindow tmpMessageWin = PagedMessageWindow.Create(null, 0f);

		tmpMessageWin.SetMessageInfo(msg, npcName);

		// Unity's overloaded equality makes a destroyed window compare equal to null, so this
		// waits until the message window is closed.
		while (tmpMessageWin != null)
		{
			yield return null;
		}
	}

    IEnumerator MakeAllianceTask()
    {
        //処理を実行中に操作されないようにしておく
        CommonUtilBase.CreateConnectDialog();

        // Starts as ERROR, so a callback that never fires is reported as a failure.
        ServerApiResult result = ServerApiResult.ERROR;
        yield return CommonApi.SiegeMakeAlliance(delegate(ServerApiResult arg1)
				{
					result = arg1;
				});

        CommonUtilBase.DeleteConnectDialog();

		string title = string.Empty;
		string text = string.Empty;
		// 成功したかによりタイトルとテキストを変える
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			title = StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MAKE_ALLIANCE_WINDOW_SUCCESS_TITLE);
			text = StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MAKE_ALLIANCE_WINDOW_SUCCESS);
		}
		else
		{
			title = StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MAKE_ALLIANCE_WINDOW_FAILED_TITLE);
			text = StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MAKE_ALLIANCE_WINDOW_FAILED);
		}

		OkWindowExec.Create(delegate (bool res)
			{
				// Every outcome of alliance creation ends the flow once the OK window is
				// dismissed.
				Destroy();
			}, title, text);
    }

	/// <summary>
	/// 近い日程をSiegeTimeTableElementで返す
	/// </summary>
	public static bool GetNearInSessionTimeTable(Action<SiegeTimeTableElement> table, DateTime now_time)
	{
		// With both const entries present, the schedule comes from them; otherwise
		// siegeTimeTableData decides.
		bool result = false;

		SiegeTimeTableElement timeTable = new SiegeTimeTableElement();

		//日程を探す
		ConstElement weekday = GlobalResources.instance.constData.Find(GameConstants.SIEGE_HOLD_WEEKDAY);
		ConstElement time = GlobalResources.instance.constData.Find(GameConstants.SIEGE_HOLD_TIME);

		if (weekday != null && time != null)
		{
			// The configured weekday is one-based: a value of 1 gives Sunday and 7 gives Saturday.
			DayOfWeek holdWeekday = (DayOfWeek)(int.Parse(weekday.value[0]) - 1);
			TimeSpan startTime = TimeSpan.Parse(time.value[0]);
			TimeSpan endTime = TimeSpan.Parse(time.value[1]);

			// Both bounds are strict: at exactly the start or end time this counts as out of
			// session.
			if (now_time.DayOfWeek == holdWeekday && startTime < now_time.TimeOfDay && endTime > now_time.TimeOfDay)
			{
				result = true;

				// game_period keeps the full current time; JoinTowerExce compares only its year,
				// month and day.
				timeTable.game_period = now_time;
			}
			else
			{
				result = false;

				// Days until the next hold day. With Saturday (6) and a Monday (1) now, days is 5.
				// Outside hours on the hold day itself, days is 0 and the period is today.
				int days = (int)holdWeekday - (int)now_time.DayOfWeek;
				if (days < 0) days += 7;

				timeTable.game_period = now_time.AddDays(days);
			}

			timeTable.game_start_time = time.value[0];
			timeTable.game_end_time = time.value[1];
		}
        else
        {
            result = GlobalResources.instance.siegeTimeTableData.IsSession(delegate (SiegeTimeTableElement arg1)
                    {
                        timeTable = arg1;
                    }, now_time);
        }

		//返却の為
		table(timeTable);
		return result;
	}


    public void FortsSelectTask(SiegeMenuWindow.CreateMode selectMode, SiegeFortsElement ele)
	{
		StartCoroutine(FortsSelectTaskInternal(selectMode, ele));
	}

    IEnumerator FortsSelectTaskInternal(SiegeMenuWindow.CreateMode selectMode, SiegeFortsElement ele)
    {
		//一時解除
		this.menuWindow.gameObject.SetActive(false);

		//砦の情報を取得
		SiegeFortSimpleInfo fortInfo = Array.Find(this.SiegeFortSimpleInfos, (item) =>
		{
			return (item.fort_no == ele.fort_no);
		});

		//確認ウィンドウ

		bool yes_no = false;
		// The dialog coroutine resumes only after the yes/no window is gone, so yes_no holds the
		// final answer here.
		yield return this.ShowDestinationDialog(delegate (bool res)
		{
			yes_no = res;

		}, ele, fortInfo);
		//はい・いいえで処理
		if (!yes_no)
		{
			this.menuWindow.gameObject.SetActive(true);
			yield break;
		}


		//選択可能なフィールドリスト
		int fieldNo = 0;

		//内部サーバーからの取得処理.
		CommonUtilBase.CreateConnectDialog();

		AllianceData allianceData = default(AllianceData);
		// Alliance data is fetched again for the ownership check, but isFortOwner still compares
		// it against the fort list cached in init.
		yield return CommonApi.SiegeGetAllianceInfo(delegate(AllianceData res){ allianceData = res; }, 0);

		bool isOwner = this.isFortOwner(ele.fort_no, allianceData.alli_no);

		bool success = false;
		//砦制圧担当か調査進出か判定
		if (selectMode == SiegeMenuWindow.CreateMode.FortsOwner)//砦制圧
		{
			// FortsOwner mode checks ownership and join order, then offers the released fields;
			// other modes check the session time instead.
			yield return this.MoveTowerExce(
				delegate (bool _success, int _fieldNo)
				{
					success = _success;
					fieldNo = _fieldNo;
				},
				ele,
				fortInfo,
				isOwner
			);

		}
		else//調査進出
		{
			yield return this.JoinTowerExce(
				delegate (bool _success, int _fieldNo)
				{
					success = _success;
					fieldNo = _fieldNo;
				},
				ele,
				isOwner
			);
		}
		// Failures and cancels bring the fort list back; each failure path has already shown its
		// own message.
		if (!success)
		{
			this.menuWindow.gameObject.SetActive(true);
			yield break;
		}

		//自分のギルドの参戦中判定
		int guildNo = 0;
		yield return CommonApi.GetGuildInfoStart(delegate (GuildInfo arg1, GuildMemberInfo[] arg2)
		{
			guildNo = arg1.guild_no;
		}, 0, false);

		CommonUtilBase.DeleteConnectDialog();
		// The guild is checked again right before moving, and a missing guild stops the move.
		if (guildNo <= 0)
		{
			OkWindowExec.Create(delegate (bool res)
			{
				this.menuWindow.gameObject.SetActive(true);
			}, StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_MOVESTART_ERROR1_TITLE),
				StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_MOVESTART_ERROR1));
			yield break;
		}

		//移動開始
		var field = GlobalResources.instance.fieldEntranceData.find(fieldNo, 0);
		// The entrance with index 0 of the chosen field supplies the destination position and
		// angle.
		GameCommandApi.RequestCommand("mapchange", new System.Object[] { field.field_no, field.position_x, field.position_y, field.position_z, field.angle });

	}


	/// <summary>
	/// Only the first fort entry with a matching number decides the result; an unlisted fort gives
	/// false.
	/// </summary>
	bool isFortOwner(int fort_no, int allianceNo)
	{
		for (int i = 0; i < this.m_SiegeFortSimpleInfos.Length; i++)
		{
			if (fort_no != this.m_SiegeFortSimpleInfos[i].fort_no) continue;
			return this.m_SiegeFortSimpleInfos[i].owner_allience_no == allianceNo;
		}

		return false;
	}
	/// <summary>
	/// 連合ギルド名の取得
	/// </summary>
	/// <param name="result">戻り値(string)</param>
	public IEnumerator GetAllianceNames(Action<string> result, SiegeFortSimpleInfo info)
	{
		string guild_leader = string.Empty;
		string guild_child = string.Empty;
		//砦が占拠されていないときは早期退場
		if (info.owner_allience_no <= 0 || info.owner_guild_no <= 0)
		{
			result(StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_MOVESTART_ALLIANCE_NONE));
			yield break;
		}

		CommonUtilBase.CreateConnectDialog();

		AllianceData[] temp_infoS = new AllianceData[0];
		yield return CommonApi.SiegeGetAllianceGuild(delegate (AllianceData[] arg1)
					{
						temp_infoS = arg1;

					}, info.owner_allience_no);




		CommonUtilBase.DeleteConnectDialog();

		for (int i = 0; i < temp_infoS.Length; i++)
		{
			//主権ギルド判定
			if (temp_infoS[i].guild_no == info.owner_guild_no)
			{
				// This is an assignment, not an append, so only one sovereign name is kept.
				guild_leader = string.Format("{0}\n", temp_infoS[i].guild_name);
			}
			else
			{
				guild_child += string.Format("{0}\n", temp_infoS[i].guild_name);
			}
		}

		//主権を先に返却
		result((guild_leader + guild_child).TrimEnd('\n'));
	}
	//砦ダイアログを作成する
	IEnumerator ShowDestinationDialog(Action<bool> result, SiegeFortsElement ele, SiegeFortSimpleInfo fortInfo)
	{
		//作成
		string message = string.Format(StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_MOVESTART), ele.fort_name);
		// The world-specific text is used only in world select mode, and only off the
		// international server group.
		if (ChannelSelectWindow.isWorldSelect && ServerInfo.currentServerInfo.serverGroupNo != ChannelSelectWindow.interNationalServerNo)
		{
			message = string.Format(StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_MOVESTART_WORLD), ele.fort_name);
		}

		//連合ギルド名設定
		string msg_alliance = string.Format(StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_MOVESTART_ALLIANCE1), ele.fort_name);

		string msg_names = null;
		// The names are awaited first so the dialog is built with its full text.
		yield return this.GetAllianceNames(delegate (string name) { msg_names = name;}, fortInfo);

		YesNoWindowWithFrame yesnoObj = YesNoWindowWithFrame.Create(result);
		yesnoObj.SetModal();
		yesnoObj.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.STID_COMMON_YES_LABEL),
				StringTable.GetStringTable(StringTable.TableData.STID_COMMON_NO_LABEL));

		yesnoObj.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.STID_COMMON_CONFIRMATION),
								message, msg_names, string.Empty);

		// Adds a second label above the message for the alliance heading. The positions and scales
		// below are local to the dialog and arrange it around that label.
		GameObject object1 = new GameObject("MsgLabel2");
		UILabel msgLabel2 = object1.AddComponent<UILabel>();
		object1.transform.parent = yesnoObj.gameObject.transform;
		msgLabel2.font = yesnoObj.Msg.font;
		msgLabel2.text = msg_alliance;
		msgLabel2.transform.localPosition = new Vector3(0, 110, -1);
		msgLabel2.transform.localScale = new Vector3(30.0f, 30.0f, 1.0f);

		yesnoObj.Msg.transform.SetLocalPosY(-60.0f);
		yesnoObj.Msg.transform.localScale = new Vector3(28.0f, 28.0f, 1.0f);
		yesnoObj.FrameMsg.transform.SetLocalPosY(45.0f);
		yesnoObj.FrameSprite.transform.SetLocalPosY(60.0f);

		// The destroyed dialog converts to false, which ends the wait; the answer has already
		// reached result through Create.
		yield return new WaitWhile(() => yesnoObj);
	}


	//時間移動を順関する先を返す
	IEnumerator MoveTowerExce(Action<bool, int> result,	SiegeFortsElement ele, SiegeFortSimpleInfo fortInfo, bool isOwner)
	{
	    //選択可能なフィールドリスト
	    int fieldNo = 0;

		//砦が占拠できていなければ先に返す
		if (!isOwner)
		{
			CommonUtilBase.DeleteConnectDialog();

			OkWindowExec okwin = OkWindowExec.Create(delegate (bool res)
			{
				result(false, fieldNo);
			}, StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_MOVESTART_ERROR1_TITLE),
			StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_MOVESTART_ERROR1));

			yield return new WaitWhile(() => okwin);
			yield break;
		}

	    //連合ギルドの取得
		AllianceData[] temp_infoS = new AllianceData[0];

        yield return CommonApi.SiegeGetAllianceGuild(delegate (AllianceData[] arg1)
		        {
			        temp_infoS = arg1;

		        }, 0);

	    //自分のギルドの連合情報を取得
	    AllianceData myGuildAlli = Array.Find(temp_infoS, (item) =>
	    {
		    return (item.guild_no == this.m_GuildNo);
	    });

	    //占拠できる状態か判定
		//占拠が占拠できるときに連合に参加しているか
		// ★のギルドの連合参加日時が、占拠されている砦が占拠された日時 より新しいかどうか
		DateTime join_time = CommonUtilBase.UnixTimeStampToDateTime(myGuildAlli.join_time * 1000L);
		// A guild whose join time is later than the fort's owner change time cannot depart. For
		// example, joining at 12:00 a fort captured at 10:00 is refused.
		if (fortInfo.owner_change_time < join_time)
		{
			//連合参加後のエラー
			CommonUtilBase.DeleteConnectDialog();

			OkWindowExec okwin = OkWindowExec.Create(delegate (bool res) 
			                                         {
				result(false, fieldNo);
			}, StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_MOVESTART_ERROR1_TITLE),
			StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_MOVESTART_ERROR2));

			yield return new WaitWhile(() => okwin);
			yield break;
		}
		
		//問題なければフィールドの選択に行く
		CommonUtilBase.DeleteConnectDialog();
	    yield return this.SelectFortsFieldExce(result, ele.released_field_no);
	}


	//時間調査を順関する先を返す
	IEnumerator JoinTowerExce(Action<bool, int> result, SiegeFortsElement ele, bool isOwner)
	{
		//選択可能なフィールドリスト
		int fieldNo = 0;

	    //入場開始前か判定
		DateTime now_time = DateTime.Now;

        yield return OfficialPvMenuManager.GetNowTime(delegate (DateTime? t)
						{
							now_time = t.Value;

                    	}, true);

	    DateTime time = this.SiegeTimeTableEle.game_period;
		TimeSpan gameStartTime = TimeSpan.Parse(this.SiegeTimeTableEle.game_start_time);
		TimeSpan gameEndTime = TimeSpan.Parse(this.SiegeTimeTableEle.game_end_time);

		if (time.Year != now_time.Year || time.Month != now_time.Month || time.Day != now_time.Day
			|| gameStartTime > now_time.TimeOfDay || gameEndTime.Add(-TimeSpan.FromMinutes(NON_ENTREE_TIME)) <= now_time.TimeOfDay)
		{
			CommonUtilBase.DeleteConnectDialog();

			OkWindowExec okwin = OkWindowExec.Create(delegate (bool res)
			{
				result(false, fieldNo);
			}, StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_MOVESTART_ERROR1_TITLE),
			StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_MOVESTART_ERROR3));

			yield return new WaitWhile(() => okwin);
			yield break;
		}

	    //占拠できているか判定
		CommonUtilBase.DeleteConnectDialog();

		// Owners pick among the fort's fields; everyone else goes straight to the first listed
		// field.
		if(isOwner)
		{
		    yield return this.SelectFortsFieldExce(result, ele.fort_field_no);
		}
		else
		{
			result(true, ele.fort_field_no[0]);
		}
	}


	IEnumerator SelectFortsFieldExce(Action<bool, int> result, int[] fieldNos)
    {
        // Reset first so an answer from an earlier selection cannot end this wait at once.
        isSelected = null;
		CreateFortFieldBar(fieldNos);

		transportWindow.gameObject.SetActive(true);
		yield return new WaitWhile(() => isSelected == null);
		transportWindow.gameObject.SetActive(false);
        bool yes_no = (bool)isSelected;
		// On cancel, selectedFieldNo may still hold an earlier value; callers act on it only when
		// the first argument is true.
		result(yes_no, selectedFieldNo);
	}

	//フィールドバーを作成
	void CreateFortFieldBar(int[] fieldNos)
	{
		// Old bars are cleared so only this fort's fields are listed. Field numbers without field
		// data are skipped.
		transportWindow.barPanel.AllBarDestroy();

		//追加する
		for (int i = 0; i < fieldNos.Length; i++)
		{
			FieldElement temp_elem = GlobalResources.instance.fieldData.find(fieldNos[i]);
			if (temp_elem == null) continue;

			var obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/SiegeWindow/SiegeFieldBar", true);
			var drag = obj.AddComponent<UIDragPanelContents>();
			drag.draggablePanel = transportWindow.barPanel.draggablePanel;

			var siegeFieldBar = obj.GetComponent<SiegeFieldBar>();
		    siegeFieldBar.Init(temp_elem);

			transportWindow.barPanel.AddBar(obj);
		}

		// Focus is built after the bars are added, because SetFocus copies the current bar list.
		transportWindow.SetFocus();
		transportWindow.barPanel.ScrollReset();
		transportWindow.barPanel.BarRoot.repositionNow = true;
	}

	void OnButtonClick(GameObject component)
	{
		// Only the cancel button is handled here; field bars report through OnClickFortsFieldBar.
		switch (component.name)
		{
			case "CancelButton"://キャンセル
				isSelected = false;
				break;
			default:
				break;
		}
	}

	void OnBackKey()
	{
		isSelected = false;
	}

	void OnClickFortsFieldBar(GameObject obj)
	{
		//フィールド選択
		if (!obj) return;

		SiegeFieldBar fieldBar = obj.GetComponent<SiegeFieldBar>();
		if (fieldBar == null) return;

		// The transport window is hidden while the confirmation is open. No shows it again and
		// leaves isSelected null, so the wait goes on.
		transportWindow.gameObject.SetActive(false);
		//確認ウィンドウの表示
		FieldElement temp_element = GlobalResources.instance.fieldData.find(fieldBar.filedNo);

		YesNoExec.Create(delegate (bool res)
						{
							//移動開始するか
							if (res == true)
							{
								this.isSelected = true;
								// Set in the same callback as isSelected, before the waiting
								// coroutine resumes on a later frame.
								this.selectedFieldNo = fieldBar.filedNo;
							}
							else
							{
								this.transportWindow.gameObject.SetActive(true);
							}
						}, StringTable.GetStringTable(StringTable.TableData.STID_COMMON_CONFIRMATION),
			string.Format(StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MENU_WINDOW_MOVESTART), temp_element.field_jname));
	}

}
