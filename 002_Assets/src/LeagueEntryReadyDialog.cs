/*
 * Shows the waiting screen before a league entry: wait count, team rank and member list come first
 * from the response passed to Create, then from server polls about three seconds after each
 * request finishes. Create builds one instance and stores the caller's callback. The dialog calls
 * it as it closes through cancel, entry, forced cancel or the hand-over to the matching wait.
 * m_isRequest and m_timer together let only one request run at a time. inst tracks the live dialog
 * so later Create calls reuse it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リーグ 参加前待機
/// </summary>
public class LeagueEntryReadyDialog : UiPanelControl
{
	/// <summary>
	/// Live dialog, set in Awake and cleared in OnDestroy and by the forced-cancel and hand-over
	/// paths; Create returns it instead of building a second dialog.
	/// </summary>
	public static LeagueEntryReadyDialog inst;

	[SerializeField]
	UILabel m_titleLabel;
	[SerializeField]
	UILabel m_waitLabel;
	[SerializeField]
	UILabel m_teamRankLabel;
	[SerializeField]
	UILabel m_readyDetailLabel;
	[SerializeField]
	UILabel m_exitButtonLabel;
	[SerializeField]
	UILabel m_entryButtonLabel;

	[SerializeField]
	BoxCollider m_Collider;
	[SerializeField]
	ScrollBarPanel m_ScrollBarPanel;		// メンバーリスト
	[SerializeField]
	GameObject m_entryButton;				// 参加ボタン
	[SerializeField]
	UISprite m_entryButtonSprite;			// 参加ボタン スプライト
	[SerializeField]
	GameObject m_exitButton;				// 戻るボタン
	[SerializeField]
	GameObject m_dragPanelCol;				// フォーカス用コライダー

	/// <summary>
	/// Seconds since the last request finished; Update starts a poll once it passes WAIT_TIME.
	/// </summary>
	private float m_timer;
	private bool m_isRequest;					// APIリクエスト中か
	private List<NameBar> m_BarList = new List<NameBar>();

	/// <summary>
	/// Caller's callback: first whether entry went ahead, then the entry response and rule; the
	/// cancel paths pass false, null and EntryRule.Invalid.
	/// </summary>
	private System.Action<bool, LeagueEntryResponse, LeagueUtil.EntryRule> result;		// 参加に使用

	/// <summary>
	/// Set once the back button starts EntryCancel; from then on OnChildClick ignores every click,
	/// so the cancel cannot start twice or be raced by an entry.
	/// </summary>
	private bool m_cancelRequest;

	// 更新に使用
	private int m_waitNum;						// リーグ分待人数
	private int m_waitMax;						// リーグ分待最大人数
	private int m_rank;							// ランク
	private LeagueGvEntryReadyChrInfo[] m_chrInfoS;	// メンバー
	private int m_entryStartMinNum;				// リーグ参加開始人数
	private LeagueUtil.EntryRule m_entryRule;

	private const float WAIT_TIME = 3f;

	// パブリックメソッド -------------------------------------------
	public static LeagueEntryReadyDialog Create(System.Action<bool, LeagueEntryResponse, LeagueUtil.EntryRule> result, LeagueGvEntryReadyResponse resPacket, LeagueUtil.EntryRule entryRule)
	{
		// With a dialog already open, the existing one is returned and the new callback, response
		// and rule are dropped.
		if(inst != null) {
			return inst;
		}

		const string path = "ui/League/LeagueEntryReadyDialog";
		// Copies the initial ready response into the fields UpdateInfo reads, so the first display
		// needs no request.
		LeagueEntryReadyDialog dialog = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, path).GetComponent<LeagueEntryReadyDialog>();
		dialog.result = result;
		dialog.m_waitNum = resPacket.waitNum;
		dialog.m_waitMax = resPacket.waitMax;
		dialog.m_rank = resPacket.rank;
		dialog.m_chrInfoS = resPacket.chrInfoS;
		dialog.m_entryStartMinNum = resPacket.entryStartMinNum;
		dialog.m_entryRule = entryRule;

		Vector3 pos = dialog.transform.localPosition;
		// Moves the dialog to z = -15 while keeping its x and y.
		dialog.transform.localPosition = new Vector3(pos.x, pos.y, -15f);

		return dialog;
	}

	// プライベートメソッド -------------------------------------------
	protected override void Awake()
	{
		inst = this;

		base.Awake();
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.eLabel_league_entry_ready_window_title);
		m_waitLabel.text = string.Empty;
		m_teamRankLabel.text = string.Empty;
		m_readyDetailLabel.text = string.Empty;
		m_exitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eCmn_back);
		m_entryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eLg_btn_point_mall_title);

		SetFocus();
	}

	private void Start()
	{
		ColliderSet();

		// Marks a request as running before the first display, so Update cannot poll until
		// UpdateInfo clears the flag and resets the timer.
		m_isRequest = true;
		StartCoroutine(UpdateInfo());
	}

	private void Update()
	{
		// A poll starts only when the timer exceeds WAIT_TIME and no request is running; each
		// finished request resets the timer, so polls come about three seconds apart.
		m_timer = m_timer + Time.deltaTime;
		if((m_timer > WAIT_TIME) && (m_isRequest == false)) {
			m_isRequest = true;
			StartCoroutine(UpdateReadyStatus());
		}
	}

	private void OnDestroy()
	{
		inst = null;
	}

	/// <summary>
	/// 各情報の更新
	/// </summary>
	/// <returns></returns>
	private IEnumerator UpdateInfo()
	{
		// 表示班の更新
		m_waitLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.eLabel_league_entry_ready_wait_num), m_waitNum, m_waitMax);
		m_teamRankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.eLabel_league_entry_ready_team_rank), LeagueUtil.GetRankString(m_rank));
		// メンバーリスト
		m_ScrollBarPanel.AllBarDestroy();
		// Every refresh rebuilds all member bars, and m_BarList is cleared with them so it holds
		// only the current bars.
		m_BarList.Clear();
		if(m_chrInfoS != null) {
			for(int i = 0; i < m_chrInfoS.Length; i++) {
				CreateMemberBar(m_chrInfoS[i], i);
			}
		}
		m_ScrollBarPanel.ScrollReset(false);
		// 参加可能な自分のみ参加ボタンを押せる
		if((m_chrInfoS != null) && (m_chrInfoS[0].character_no == PlayerController.inst.fieldPlayer.playerNo)) {
			// The entry button is live only when the first member in the list is the local player;
			// everyone else sees it greyed out with its collider off, so it cannot be pressed.
			m_entryButtonLabel.color = Color.white;
			m_entryButtonSprite.color = Color.white;
			m_entryButton.GetComponent<Collider>().enabled = true;
		} else {
			m_entryButtonLabel.color = Color.gray;
			m_entryButtonSprite.color = Color.gray;
			m_entryButton.GetComponent<Collider>().enabled = false;
		}

		// 表示班 リーグ戦開始人数
		m_readyDetailLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.eLabel_league_entry_ready_detail), m_entryStartMinNum);

		// Releases the polling gate and restarts the countdown, so the next poll comes WAIT_TIME
		// after this refresh.
		m_isRequest = false;
		m_timer = 0f;
		yield break;
	}

	/// <summary>
	/// リーグメンバーのバー生成
	/// </summary>
	/// <param name="chrInfo">リーグメンバー情報</param>
	/// <param name="bar_index"></param>
	private void CreateMemberBar(LeagueGvEntryReadyChrInfo chrInfo, int bar_index)
	{
		// Creates one bar per call; its text reads e.g. "Name Lv12 JOB" with the job's short name,
		// and its object name gets the member index as a prefix, e.g. "0:" before the original
		// name.
		m_ScrollBarPanel.CreateAndSetBar<NameBar>(
			(bar, idx) =>
			{
				string job_name = GlobalResources.instance.featuresData.GetShortName(chrInfo.job_no);
				bar.NameText = string.Format("{0} Lv{1} {2}", chrInfo.name, chrInfo.level, job_name);
				bar.name = bar_index.ToString() + ":" + bar.name;
			},
			list =>
			{
				m_BarList.AddRange(list.ToArray());
			},
			1,
			NameBar.ResPath,
			this
		);
	}

	/// <summary>
	/// ダイアログコライダーのサイズ設定
	/// </summary>
	private void ColliderSet()
	{
		// Sizes the dialog's collider to the full UI root width and height.
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
	}

	/// <summary>
	/// PopUpクリック取得
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		if(m_cancelRequest == true) {
			return;
		}

		switch(component.name) {
		case "ExitButton":
			m_cancelRequest = true;
			StartCoroutine(EntryCancel());
			break;
		case "EntryButton":
			// Entry does not set m_cancelRequest, so after a failed entry the dialog still takes
			// clicks for another try.
			StartCoroutine(EntryStart());
			break;
		}
	}


	/// <summary>
	/// 参加準備状況のリクエスト
	/// </summary>
	/// <returns></returns>
	private IEnumerator UpdateReadyStatus()
	{
		ServerApiResult comm_result = ServerApiResult.Illigal;

		yield return CommonApi.LeagueGetGvEntryReadyInfoStart(res =>
			{
				comm_result = res.result;
				// The callback overwrites the display fields before the result is checked, so
				// UpdateInfo shows the newest data on success.
				m_waitNum = res.waitNum;
				m_waitMax = res.waitMax;
				m_rank = res.rank;
				m_chrInfoS = res.chrInfoS;
				m_entryStartMinNum = res.entryStartMinNum;
			});
		// Any result other than OK or LeagueLackMember changes nothing on screen, and polling
		// resumes after the timer.
		if(comm_result == ServerApiResult.GAMEAPIRESULT_OK) {
			// 更新
			yield return UpdateInfo();
		} else if(comm_result == ServerApiResult.LeagueLackMember) {
			// リーグメンバ不足
			int waitDuration_sec = 0;
			// When members are lacking, matching info decides the outcome: on OK the dialog hands
			// over to the waiting state with the returned wait duration, otherwise it closes with
			// a forced-cancel notice.
			yield return CommonApi.LeagueGetMatchingInfoStart(res =>
				{
					comm_result = res.result;
					waitDuration_sec = res.waitDuration_sec;
				});
			if(comm_result == ServerApiResult.GAMEAPIRESULT_OK) {
				// 待機状態へ遷移
				yield return GvLeagueEntryStart((int)m_entryRule, waitDuration_sec);
			} else {
				// 通知して終了
				yield return EntryReadyForceCancel();
			}
		}

		// Reached after every result to re-arm polling; this matters for the results that leave
		// the dialog open.
		m_timer = 0f;
		m_isRequest = false;
	}

	/// <summary>
	/// 参加準備をキャンセルして閉じる
	/// </summary>
	/// <returns></returns>
	private IEnumerator EntryCancel()
	{
		// Retries the cancel request once a second until the server returns OK; only then is the
		// caller told the entry was dropped and the dialog destroyed.
		while(true) {
			// エントリーキャンセルリトライ
			ServerApiResult comm_result = ServerApiResult.Illigal;
			yield return CommonApi.LeagueGvEntryReadyCancelStart(res =>
				{
					comm_result = res.result;
				});

			if(comm_result == ServerApiResult.GAMEAPIRESULT_OK) {
				break;
			}
			yield return new WaitForSeconds(1.0f);
		}

		if(result != null) {
			result(false, null, LeagueUtil.EntryRule.Invalid);
		}

		Destroy(this.gameObject);
	}

	/// <summary>
	/// 参加する
	/// </summary>
	/// <returns></returns>
	private IEnumerator EntryStart()
	{
		ServerApiResult comm_result = ServerApiResult.Illigal;
		LeagueEntryResponse resPacket = new LeagueEntryResponse();
		// The rule is copied before the request so the callback reports the same rule that was
		// sent.
		LeagueUtil.EntryRule entryRule = m_entryRule;
		// エントリー
		yield return CommonApi.LeagueEntryStart(res =>
			{
				comm_result = res.result;
				resPacket = res;
			}, (int)entryRule);

		if(comm_result == ServerApiResult.GAMEAPIRESULT_OK) {
			if(result != null) {
				result(true, resPacket, entryRule);
			}
			Destroy(this.gameObject);
		} else {
			// On failure an error window is shown and the coroutine waits until it is destroyed;
			// the dialog stays open for another attempt.
			var window = OkWindowExec.Create(
				_ret => { },
				StringTable.GetStringTable(StringTable.TableData.eLabel_league_entry_error_title),
				LeagueUtil.GetLeagueEntryErrorMessage(comm_result));

			while(window) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// 参加準備画面:強制キャンセル
	/// </summary>
	/// <returns></returns>
	public IEnumerator EntryReadyForceCancel()
	{
		// Cleared first so GvLeagueEntryStart, which acts only while inst is set, cannot also
		// report once this path has run.
		inst = null;
		// The same message goes to an on-screen notice and to chat as a system message.
		string message = StringTable.GetStringTable(StringTable.TableData.eLabel_league_entry_ready_cancel_by_other);
		// 周知する
		UGUI.InformTextWindow.ShowText(message, true);
		Chat.AddSystemMessage(message);

		if(result != null) {
			result(false, null, LeagueUtil.EntryRule.Invalid);
		}

		Destroy(this.gameObject);
		yield break;
	}

	/// <summary>
	/// リーグエントリー開始
	/// </summary>
	/// <returns></returns>
	public IEnumerator GvLeagueEntryStart(int entryRule, int waitDuration_sec)
	{
		// Acts only while inst is set and clears it at once, so a repeat call or a call after a
		// forced cancel does nothing; the caller gets a success packet built here with the wait
		// duration and the rule cast back from int.
		if(inst != null) {
			inst = null;
			if(result != null) {
				LeagueEntryResponse resPacket = new LeagueEntryResponse();
				resPacket.result = ServerApiResult.GAMEAPIRESULT_OK;
				resPacket.waitDuration_sec = waitDuration_sec;
				result(true, resPacket, (LeagueUtil.EntryRule)entryRule);
			}

			Destroy(this.gameObject);
		}
		yield break;
	}

	// UI操作のセットアップ		
	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.Default, this.gameObject);
	}

	// UI操作に渡すObjListの取得
	private GameObject[] GetFocusObjList()
	{
		// Focus order: list drag area, back button, entry button.
		List<GameObject> focusObjList = new List<GameObject>();
		focusObjList.Add(m_dragPanelCol);
		focusObjList.Add(m_exitButton);
		focusObjList.Add(m_entryButton);
		return focusObjList.ToArray();
	}
}
