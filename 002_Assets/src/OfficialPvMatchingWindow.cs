/*
 * Runs a matchmaking dialog for an official PvP tournament. It asks the player to confirm, then
 * joins a listed room if one is returned, or otherwise reserves a suitable room or creates one and
 * waits for an opponent. One MatchingState field, changed only through SetStateWindow, decides
 * which buttons and labels show, and Update, the polling coroutine and the button and back-key
 * handlers all branch on it. A MatchingButton click runs MatchingExec, which may run
 * MatchingOvservTask to poll the room and MatchingInterruptionExec to leave it. InterruptionFlag
 * cuts polling short, and waitRoomUID carries the room id from matching to entering or leaving the
 * map.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances come from Create, which runs Init, so result, the rule and the label texts are set
/// before any click or back key arrives.
/// </summary>
public class OfficialPvMatchingWindow : UiPanelControl
{

	[SerializeField]
	private UILabel				TitleLabel;
	[SerializeField]
	private UILabel				MatchingButtonLabel;
	[SerializeField]
	private UILabel				CancelButtonLabel;
	[SerializeField]
	private UILabel				OkButtonLabel;
	[SerializeField]
	private UILabel				RuleDetailLabel;
	[SerializeField]
	private UILabel				MatchingLabel;
	[SerializeField]
	private UILabel				MatchingTextLabel;
	[SerializeField]
	private UISprite			MatchingSprite;

	[SerializeField]
	private GameObject			MatchingButtonObj;
	[SerializeField]
	private GameObject			CancelButtonObj;
	[SerializeField]
	private GameObject			OkButtonObj;

	[SerializeField]
	private TweenRotation		MatchingTweenRota;

	private OfficialPvElement	PvInSessionEle;
	private OfficialPvRulesElement PvInSessionRule;
	/// <summary>
	/// Null until a room is picked; MatchingExec clears it at the start of every attempt so a room
	/// from an earlier attempt is not reused.
	/// </summary>
	private PvpRoomInfo?		RoomInfo;
	/// <summary>
	/// Set true by the OK button or back key while Matching; the polling loop checks it both per
	/// round and during each wait, and the MatchingExec callbacks reset it once polling reports.
	/// </summary>
	private bool				InterruptionFlag;
	/// <summary>
	/// Compared against each team's guild_no in the room detail so the player's own team is never
	/// counted as the opponent.
	/// </summary>
	private int					TeamNo;

	/// <summary>
	/// With DOT_MAX 4, dotCount cycles 1, 2, 3, 0, so the label shows the base text with one to
	/// three dots, or none.
	/// </summary>
	private readonly int		DOT_MAX = 4;
	private readonly float		DOT_INTERVAL = 0.7f;
	private readonly char		DOT_CHAR = '・';
	/// <summary>
	/// A listed room is reserved only when its rest_time_sec is at least this many seconds.
	/// </summary>
	private readonly float		LIMIT_TIME = 180f;	// 制限時間3分
	private float				timer;
	private int					dotCount;
	private string				baseText = string.Empty;

	/// <summary>
	/// Room id to enter when OK is pressed in Complete, or to leave on back key or interruption.
	/// </summary>
	private long				waitRoomUID;

	private UIFocusableComponent m_FocusCom;
	private System.Action<GameConstants.WindowResult> result;
	private OfficialPvMenuManager.OfficialPvState pvState = OfficialPvMenuManager.OfficialPvState.Qualifying;
	private MatchingState		matchingState;

	/// <summary>
	/// Each value maps to one layout in SetStateWindow; Update animates only in Matching.
	/// </summary>
	private enum MatchingState
	{
		Check,				// ウィンドウを出して確認させる状態
		Matching,			// マッチング中
		Complete,			// マッチング完了
		Retry,				// マッチング失敗
		Create,				// 自分のほうで止める状態
	}

	// ------------------------------------------------------------
	public static OfficialPvMatchingWindow Create(System.Action<GameConstants.WindowResult> res, OfficialPvElement ele, OfficialPvRulesElement rule, int _team_no, OfficialPvMenuManager.OfficialPvState state)
	{
		// The prefab's root object must carry this component, or GetComponent returns null and
		// Init fails.
		var g = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvMatchingWindow");
		var instance = g.GetComponent<OfficialPvMatchingWindow>();
		instance.Init(res, ele, rule, _team_no, state);
		return instance;
	}

	// ------------------------------------------------------------
	private void Init(System.Action<GameConstants.WindowResult> res, OfficialPvElement ele, OfficialPvRulesElement rule, int _team_no, OfficialPvMenuManager.OfficialPvState state)
	{
		result = res;
		PvInSessionEle = ele;
		PvInSessionRule = rule;
		TeamNo = _team_no;
		pvState = state;

		// This is the same string the Matching title uses; Update appends dots to it.
		baseText = StringTable.GetStringTable((int)StringTable.TableData.OfficialPv_Matching);
		RuleDetailLabel.text = PvInSessionRule.description;
		SetStateWindow(MatchingState.Check);

		// Runs after the Check layout has activated its buttons, so focus is built over the
		// current objects.
		SetFocus();
	}

	/// <summary>
	/// 点滅制御
	/// </summary>
	void Update()
	{
		// Timer and dots advance only while Matching; in other states they keep their last values.
		if (matchingState != MatchingState.Matching) { return; }

		// 何個点を出すか
		timer += Time.deltaTime;

		// 表示切り替え
		if (timer > DOT_INTERVAL)
		{
			// Resetting to 0 drops the overshoot; at 60 fps a tick takes about 43 frames (43 ×
			// 0.0167 ≈ 0.72 s).
			timer = 0;
			dotCount++;
			if (dotCount >= DOT_MAX) {
				dotCount = 0;
			}

			// The text is rebuilt from baseText on every tick, so the dots never pile up past
			// three.
			MatchingLabel.text = baseText;

			for(int i = 0; i < dotCount; i++)
			{
				MatchingLabel.text += DOT_CHAR;	// 文字を追加
			}
		}
	}


	/// <summary>
	/// 状態切り替え処理
	/// </summary>
	private void SetStateWindow(MatchingState state)
	{
		// Stored before the layout switch so Update and the polling loop see the new state on
		// their next check.
		matchingState = state;

		switch (matchingState)
		{
			// 状態：ウィンドウを出して確認させる
			case MatchingState.Check:
				// 表示制御
				MatchingButtonObj.SetActive(true);
				// Check and Retry show the matching and back buttons; Matching, Complete and
				// Create show only OK, whose label changes per state.
				CancelButtonObj.SetActive(true);
				OkButtonObj.SetActive(false);

				MatchingLabel.enabled = false;
				MatchingTextLabel.enabled = true;

				MatchingSprite.enabled = false;
				MatchingTweenRota.enabled = false;

				// 文言設定
				TitleLabel.text = StringTable.GetStringTable((int)StringTable.TableData.OfficialPv_MatchingAsk);
				MatchingButtonLabel.text = StringTable.GetStringTable((int)StringTable.TableData.OfficialPv_StartMatching);
				CancelButtonLabel.text = StringTable.GetStringTable((int)StringTable.TableData.BACK);
				MatchingTextLabel.text = StringTable.GetStringTable((int)StringTable.TableData.OfficialPv_RuleDescription);

				break;

			// 状態：マッチング中
			case MatchingState.Matching:
				// 表示制御
				MatchingButtonObj.SetActive(false);
				CancelButtonObj.SetActive(false);
				OkButtonObj.SetActive(true);

				MatchingLabel.enabled = true;
				MatchingTextLabel.enabled = false;

				MatchingSprite.enabled = true;
				// The spinner sprite and its rotation tween run only in this state.
				MatchingTweenRota.enabled = true;

				// 文言設定
				TitleLabel.text = StringTable.GetStringTable((int)StringTable.TableData.OfficialPv_Matching);
				OkButtonLabel.text = StringTable.GetStringTable((int)StringTable.TableData.OfficialPv_CancelMatching);

				// マッチング作成中
				MatchingLabel.text = StringTable.GetStringTable((int)StringTable.TableData.OfficialPv_Matching);

				break;

			// 状態：マッチング完了
			case MatchingState.Complete:
				// 表示制御
				MatchingButtonObj.SetActive(false);
				CancelButtonObj.SetActive(false);
				OkButtonObj.SetActive(true);

				MatchingLabel.enabled = false;
				MatchingTextLabel.enabled = true;

				MatchingSprite.enabled = false;
				MatchingTweenRota.enabled = false;

				// 文言設定
				TitleLabel.text = StringTable.GetStringTable((int)StringTable.TableData.OfficialPv_MatchingComplete);
				OkButtonLabel.text = StringTable.GetStringTable((int)StringTable.TableData.COMMON_003);
				MatchingTextLabel.text = StringTable.GetStringTable((int)StringTable.TableData.OfficialPv_MatchingMessage);

				break;

			// 状態：マッチング失敗
			case MatchingState.Retry:
				// 表示制御
				MatchingButtonObj.SetActive(true);
				CancelButtonObj.SetActive(true);
				OkButtonObj.SetActive(false);

				MatchingLabel.enabled = false;
				MatchingTextLabel.enabled = true;

				MatchingSprite.enabled = false;
				MatchingTweenRota.enabled = false;

				// 文言設定
				TitleLabel.text = StringTable.GetStringTable((int)StringTable.TableData.OfficialPv_MatchingAbortAsk);
				MatchingButtonLabel.text = StringTable.GetStringTable((int)StringTable.TableData.OfficialPv_RetryMatching);
				CancelButtonLabel.text = StringTable.GetStringTable((int)StringTable.TableData.BACK);

				MatchingTextLabel.text = StringTable.GetStringTable((int)StringTable.TableData.OfficialPv_MatchingAbort);

				break;

			// 状態：作成状態
			case MatchingState.Create:
				// 表示制御
				MatchingButtonObj.SetActive(false);
				CancelButtonObj.SetActive(false);
				OkButtonObj.SetActive(true);

				MatchingLabel.enabled = false;
				MatchingTextLabel.enabled = true;

				MatchingSprite.enabled = false;
				MatchingTweenRota.enabled = false;

				// 文言設定
				TitleLabel.text = StringTable.GetStringTable((int)StringTable.TableData.OfficialPv_MatchingWait);
				OkButtonLabel.text = StringTable.GetStringTable((int)StringTable.TableData.COMMON_003);

				MatchingTextLabel.text = StringTable.GetStringTable((int)StringTable.TableData.OfficialPv_MatchingWaitMessage);

				break;
		}
	}

	private System.Collections.IEnumerator MatchingExec()
	{
		CommonUtilBase.CreateConnectDialog();
		// The connect dialog is removed on every branch below before any long wait or final state.
		SetStateWindow(MatchingState.Matching);

		long reserved_map_uid = 0;
		// Starts empty, so if the listing callback never fills it, the code takes the create-room
		// branch.
		PvpRoomInfo[] infos = new PvpRoomInfo[0];

		RoomInfo = null;

		// 空いてる部屋を探す
		yield return CommonApi.OfficialPvpListRoomStart(res =>
		{
			reserved_map_uid = res.reserve_map_uid;
			infos = res.infoS;
		}, 3, PvInSessionEle.tournament_no);

		if (infos.Length > 0)
		{
			// 空いている部屋が見つかったので接続処理
			// ローディングが出ていれば消す
			CommonUtilBase.DeleteConnectDialog();
			// 見つかれば参加
			RoomInfo = infos[0];

			bool mach = false;
			// Polls the joined room up to 6 rounds with 5-second waits; the room id is passed so
			// the task skips its own lookup.
			yield return MatchingOvservExec((dst, room_uid) =>
			{
				InterruptionFlag = false;
				mach = dst;
				waitRoomUID = room_uid;
			}, TeamNo, 6, 5f, RoomInfo.Value.room_uid);

			// 見事にマッチング完了した場合の処理
			if(mach)
			{
				// Hidden, not destroyed, because the participation window's callback still calls
				// result and then destroys this object.
				gameObject.SetActive(false);
				OfficialPvParticipationMenuWindow.Create((res) =>
				{
					// 遷移できてもできなくても完了にする
					if (res == GameConstants.WindowResult.OK)
					{
						this.result.Invoke(GameConstants.WindowResult.OK);
						GameObject.Destroy(gameObject);
					}
					else
					{
						this.result.Invoke(GameConstants.WindowResult.Close);
						GameObject.Destroy(gameObject);
					}
				}, PvInSessionEle, PvInSessionRule, RoomInfo.Value, false);


			}
			else
			{
				// No opponent seen or the player interrupted: leave the room and go to Retry.
				yield return MatchingInterruptionExec(waitRoomUID);
			}
		}
		else
		{
			// 空いている部屋がなかったので新規作成
			// 見つからなければ新規作成
			yield return CommonApi.OfficialPvpListRoomStart(res =>
			{
				infos = res.infoS;
			}, 0, PvInSessionEle.tournament_no);
			// Takes the first room of this tournament with space and time; with join_team_max 4,
			// team_amount 4 passes (4 > 3) but 5 fails (4 > 4 is false).
			for (var i = 0; i < infos.Length; i++)
			{
				if (infos[i].mission_no == PvInSessionEle.tournament_no
				 && PvInSessionRule.join_team_max > (infos[i].team_amount - 1)
				 && infos[i].rest_time_sec >= LIMIT_TIME)
				{
					RoomInfo = infos[i];
					break;
				}
			}

			//　予約可能な場合
			if (RoomInfo.HasValue)
			{
				yield return CommonApi.PvpReserveStart(res =>
				{
					CommonUtilBase.DeleteConnectDialog();

					// Set before the state change so OK in Complete enters this reserved room.
					waitRoomUID = RoomInfo.Value.room_uid;

					if (res == ServerApiResult.GAMEAPIRESULT_OK)
					{
						SetStateWindow(MatchingState.Complete);
					}
					else
					{
						SetStateWindow(MatchingState.Retry);
					}
				}, RoomInfo.Value.room_uid);
			}
			// 予約可能ではない場合
			else
			{
				FieldVsRule rule;

				// Guild and GUILD_ALL tournaments use guild rules, all others personal ones, each
				// split by qualifying versus event.
				if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Guild || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.GUILD_ALL)
				{
					rule = pvState == OfficialPvMenuManager.OfficialPvState.Qualifying? FieldVsRule.GUILD_OFFICIALPV_QUALIFYING :
																						FieldVsRule.GUILD_OFFICIALPV_EVENT;
				}
				else
				{
					rule = pvState == OfficialPvMenuManager.OfficialPvState.Qualifying? FieldVsRule.PERSONAL_OFFICIALPV_QUALIFYING :
																						FieldVsRule.PERSONAL_OFFICIALPV_EVENT;
				}

				// Starts as a failure so a missing callback leads to Retry.
				ServerApiResult result = ServerApiResult.INTERNAL_SERVER_ERROR;

				// Room capacity is teams times members per team, e.g. 4 teams of 3 gives 12 slots.
				yield return CommonApi.OfficialPvpMakeRoomStart(
					res => result = res,
					PvInSessionRule.mapNo,
					PvInSessionRule.join_team_max * PvInSessionRule.team_max_num,
					PvInSessionRule.game_time,
					60,
					string.Empty,
					string.Empty, rule,
					0, 
					PvInSessionEle.tournament_no,
					1,
					ReincarnationUtilBase.GetMaxLevelFromReinCountMax());

				CommonUtilBase.DeleteConnectDialog();

				if (result == ServerApiResult.GAMEAPIRESULT_OK)
				{
					bool mach = false;
					// No room id is given, so the task looks it up through the listing's
					// reserve_map_uid.
					yield return MatchingOvservExec((dst, room_uid) =>
					{
						InterruptionFlag = false;
						mach = dst;
						waitRoomUID = room_uid;
					}, TeamNo, 6, 5f);

					if (mach)
					{
						SetStateWindow(MatchingState.Complete);
					}
					else
					{
						yield return MatchingInterruptionExec(waitRoomUID);
					}
				}
				else
				{
					SetStateWindow(MatchingState.Retry);
				}
			}
		}
		yield break;
	}

	// 指定した部屋に誰かが入ったかどうか
	private Coroutine MatchingOvservExec(System.Action<bool, long> dst, int team_no, int roop_count, float waitTime)
	{
		// Passes 0 as the room id, which makes the task look the room up itself.
		return StartCoroutine(MatchingOvservTask(dst, team_no, roop_count, waitTime, 0));
	}

	private Coroutine MatchingOvservExec(System.Action<bool, long> dst, int team_no, int roop_count, float waitTime, long in_room_id)
	{
		return StartCoroutine(MatchingOvservTask(dst, team_no, roop_count, waitTime, in_room_id));
	}

	/// <summary>
	/// Each path that runs to its end calls dst exactly once, with true only when a team other than
	/// team_no holds a non-Empty slot.
	/// </summary>
	private System.Collections.IEnumerator MatchingOvservTask(System.Action<bool, long> dst, int team_no, int roop_count, float waitTime, long in_room_id)
	{
		long room_uid = in_room_id;
		int cnt = 0;
		if (room_uid <= 0)
		{
			yield return CommonApi.OfficialPvpListRoomStart((s) => { room_uid = s.reserve_map_uid; }, 0, PvInSessionEle.tournament_no);
		}
		// Lookup gave no usable id, so the task reports failure without polling.
		if (room_uid <= 0)
		{
			dst.Invoke(false, room_uid);
			yield break;
		}
		// With 6 rounds of 5 seconds this waits about 30 seconds plus request time, ending early
		// on interruption or a state change.
		while (matchingState == MatchingState.Matching && cnt < roop_count && InterruptionFlag == false)
		{
			// 部屋情報を引っ張る
			PvpRoomDetailInfo? foundRoomDetail = null;
			yield return CommonApi.PvpGetRoomDetailStart((roomdetail) => { foundRoomDetail = roomdetail; }, room_uid);
			// A missing room detail ends polling at once as a failure.
			if (foundRoomDetail == null)
			{
				dst.Invoke(false, room_uid);
				yield break;
			}

			for (var i = 0; i < foundRoomDetail.Value.teamInfoS.Length; i++)
			{
				if (team_no != foundRoomDetail.Value.teamInfoS[i].guild_no)
				{
					// 関係のない状態が入ってくれば成功
					if (foundRoomDetail.Value.teamInfoS[i].team_type != GameConstants.TeamType.Empty)
					{
						dst.Invoke(true, room_uid);
						yield break;
					}
				}
			}
			// マッチング検査間隔
			System.DateTime time = System.DateTime.Now;
			// Wall-clock time with a per-frame yield lets InterruptionFlag end the wait within one
			// frame.
			while (System.DateTime.Now - time < System.TimeSpan.FromSeconds(waitTime) && InterruptionFlag == false)
			{
				yield return null;
			}
			// Counted after the wait, so an interrupted round still uses up one count.
			cnt++;
		}

		// 最終判定
		{
			// One last check runs even after interruption, so an opponent who joined during the
			// final wait still counts as a match.
			PvpRoomDetailInfo? detail = null;
			yield return CommonApi.PvpGetRoomDetailStart((roomdetail) => { detail = roomdetail; }, room_uid);
			if (detail != null)
			{
				for (var i = 0; i < detail.Value.teamInfoS.Length; i++)
				{
					if (team_no != detail.Value.teamInfoS[i].guild_no)
					{
						// 関係のない状態が入ってくれば成功
						if (detail.Value.teamInfoS[i].team_type != GameConstants.TeamType.Empty)
						{
							dst.Invoke(true, room_uid);
							yield break;
						}
					}
				}
			}
		}
		// Reached when the final detail is missing or shows no other team.
		dst.Invoke(false, room_uid);
		yield break;
	}

	// マッチングの中断の処理
	private System.Collections.IEnumerator MatchingInterruptionExec(long uid)
	{
		// 誰も来ていない場合は、抜ける処理を入れて終了
		CommonUtilBase.CreateConnectDialog();
		// The cancel result is ignored; this path always ends in Retry.
		yield return CommonApi.PvpCancelStart(res => { }, uid);

		// 抜けた直後に検索しても見つかってしまうので少し待機
		yield return new WaitForSeconds(1.5f);

		CommonUtilBase.DeleteConnectDialog();

		SetStateWindow(MatchingState.Retry);
	}

	// ------------------------------------------------------------
	public override void OnChildClick(GameObject component)
	{
		// 子オブジェクトのボタン入力判定
		StartCoroutine(OnClickTask(component));
	}

	// ------------------------------------------------------------
	protected virtual System.Collections.IEnumerator OnClickTask(GameObject component)
	{
		// Cases match the button GameObject names, so renaming a button in the prefab breaks its
		// handling.
		switch (component.name)
		{
			case "MatchingButton":
				// マッチング開始
				yield return MatchingExec();
				break;

			case "CancelButton":
				result.Invoke(GameConstants.WindowResult.Close);
				Destroy(gameObject);

				break;

			case "OkButton":
				// OK while Matching only raises the flag; the polling loop notices it and
				// MatchingExec then leaves the room.
				if(matchingState == MatchingState.Matching)
				{
					InterruptionFlag = true;
				}
				else if (matchingState == MatchingState.Complete)
				{
					// Enters the room stored by the reserve callback or by polling.
					CommonApi.PvpEnterMap(waitRoomUID);
				}
				else if (matchingState == MatchingState.Create)
				{
					long uid = 0;
					// Looks up the reserved map id again before entering, instead of using
					// waitRoomUID.
					yield return CommonApi.OfficialPvpListRoomStart((s) => { uid = s.reserve_map_uid; }, 0, PvInSessionEle.tournament_no);
					CommonApi.PvpEnterMap(uid);
				}
				break;
		}

		yield return null;
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel is open.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		if (matchingState == MatchingState.Matching)
		{
			// マッチング中は中断処理に任せる
			InterruptionFlag = true;
			return;
		}
		// In Complete the player holds a room, so it is left before the window closes.
		if (matchingState == MatchingState.Complete)
		{
			StartCoroutine(BackKeyCancelTask());
			return;
		}
		// Check, Retry and Create close at once with a Close result.
		result.Invoke(GameConstants.WindowResult.Close);
		GameObject.Destroy(gameObject);
	}

	// 部屋を抜けてから閉じる
	private System.Collections.IEnumerator BackKeyCancelTask()
	{
		// Closes only after the cancel request returns, whatever its result.
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PvpCancelStart(res => { }, waitRoomUID);
		CommonUtilBase.DeleteConnectDialog();
		result.Invoke(GameConstants.WindowResult.Close);
		GameObject.Destroy(gameObject);
	}

	private void SetFocus()
	{
		// Focus covers all three buttons, including ones inactive in the current state.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, gameObject);
	}	
	
	public List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();

		// The order here sets focus order: matching, back, then OK.
		list.Add(MatchingButtonObj);
		list.Add(CancelButtonObj);
		list.Add(OkButtonObj);

		return list;
	}
}
