/*
 * Lists league rooms that can be inspected, ten per page, and lets the player enter one after a
 * confirmation. A refresh fetches the room list and keeps rooms with at least two joined. It then
 * shows page one. For each room on the page, one coroutine fetches the room detail and, while the
 * match is still running, every player's league status and result. These coroutines run side by
 * side but take turns on each API through the is*Start flags. Player data is reused from a
 * per-character cache for 60 seconds. The ten bars are created once and reused, and controller
 * focus links are rebuilt after every page load.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;
using System.Linq;
///<summary>
///リーグ・視察ウインドウ
///</summary>
public class LeagueInspectionWindow : UiPanelControl
{
	[SerializeField]
	UILabel m_titleLabel;
	[SerializeField]
	UILabel m_descLabel;
	[SerializeField]
	UILabel m_closeButtonLabel;
	[SerializeField]
	UILabel m_updateButtonLabel;
	[SerializeField]
	ScrollBarPanel m_scrollBarPanel;		// 大ウィンドウ用スクロールバー
	[SerializeField]
	BarPageControl m_barPageCtrl;			// ページコントロール
	[SerializeField]
	GameObject m_closeButton;				// 閉じるボタン
	[SerializeField]
	GameObject m_updateButton;				// 更新ボタン

	/// <summary>
	/// Also the number of bars CreateBar makes once, so page slot i always maps to
	/// m_roomBarList[i].
	/// </summary>
	private readonly int PAGE_MAX_BAR = 10;												// 1ページに表示できるバーの最大数
	private List<LeagueInspectionBar> m_roomBarList;									// ルームBarリスト
	private List<LeagueUtil.LeagueInspectionInfo> m_roomInfoList;						// 視察できるリーグルームのリスト
	/// <summary>
	/// League status and result cached for one character; getTime marks the fetch, and an entry is
	/// reused for 60 seconds after it.
	/// </summary>
	private class LeagueStatusCacheInfo
	{
		public int character_no;
		public LeagueStatusGetResponse leagueStatus;
		public LeagueResultGetResponse leagueResult;
		public DateTime getTime;
	}
	/// <summary>
	/// One entry per character seen; entries are added but never removed while the window lives.
	/// </summary>
	private List<LeagueStatusCacheInfo> m_leagueStatusCacheList;		// プレイヤーごとのリーグ情報のリスト

	/// <summary>
	/// False while a refresh or an inspection runs, so OnBackKey does nothing then.
	/// </summary>
	private bool m_isBackKey;						// バックキーによるウィンドウを閉じるかどうかのフラグ
	private bool m_isUpdateRoomInfo;				// ルーム情報更新中かどうか
	/// <summary>
	/// Each flag is held by one per-bar coroutine during its call to that API; others wait a frame
	/// at a time until it clears, so a page's requests to one API go out one after another.
	/// </summary>
	private bool isPvpGetRoomDetailStart { get; set; }
	private bool isLeagueStatusGetStart { get; set; }
	private bool isLeagueResultGetStart { get; set; }
	private UIFocusableComponent m_FocusCom;						// UIフォーカス制御用

	private System.Action<bool> m_result;			// 結果

	// Public メソッド
	public static LeagueInspectionWindow Create(System.Action<bool> result)
	{
		const string path = "ui/League/LeagueInspectionWindow";
		LeagueInspectionWindow dialog = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, path).GetComponent<LeagueInspectionWindow>();
		dialog.m_result = result;

		return dialog;
	}

	// Private メソッド
	/// <summary>
	/// 初期化処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// クローズボタン初期化
		m_closeButton.AddComponent<UiComponentControl>().panelControll = this;
		// ラベル初期化
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.eLabel_leagueInspectionWindow_Title);
		m_descLabel.text = StringTable.GetStringTable(StringTable.TableData.eLabel_leagueInspectionWindow_Desc);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eCmn_close);
		m_updateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eLabel_leagueInspectionWindow_Update);

		m_roomBarList = new List<LeagueInspectionBar>();
		m_roomInfoList = new List<LeagueUtil.LeagueInspectionInfo>();
		m_leagueStatusCacheList = new List<LeagueInspectionWindow.LeagueStatusCacheInfo>();
		m_isBackKey = true;

		// Page changes from the page control reload the bars through UpdatePage.
		m_barPageCtrl.UpdateFunc = new System.Action<int>(UpdatePage);
	}

	/// <summary>
	/// 一度だけの呼び出し処理
	/// </summary>
	void Start()
	{
		StartCoroutine(Init());
	}

	/// <summary>
	/// 更新呼び出し処理
	/// </summary>
	void Update()
	{
		/* 処理なし */
	}

	/// <summary>
	/// 初期化処理（リーグ視察一覧の生成）
	/// </summary>
	/// <returns>The init.</returns>
	public IEnumerator Init()
	{
		// Bar生成（初回のみ）
		CreateBar();

		// LeagueのルームInfoと、対戦者のRoomDetailInfoを取得する
		yield return CommonUtilBase.StartCoroutine(UpdateLeagueRoomInfo());

		// フォーカス設定
		SetFocus();
	}

	/// <summary>
	/// リーグルームリストに更新ボタンが押された際の処理
	/// </summary>
	/// <returns></returns>
	public IEnumerator UpdateLeagueRoomInfo()
	{
		// 更新処理中は呼ばせない
		if(m_isUpdateRoomInfo) {
			// A refresh already running makes this call end at once, which absorbs repeated
			// update-button presses.
			yield break;
		}

		m_isBackKey = false;
		m_isUpdateRoomInfo = true;

		// 通信中ダイアログ
		CommonUtilBase.CreateConnectDialog();

		// Barを初期化
		foreach(var roomBar in m_roomBarList) {
			// Hides every bar before the list request; UpdatePageTask shows the ones that receive
			// rooms.
			roomBar.gameObject.SetActive(false);
		}

		// roomInfoリストを初期化
		m_roomInfoList.Clear();

		yield return CommonApi.LeagueListRoomForInspectStart((reserve_map_uid, infoS) =>
			{
				for(int i = 0; i < infoS.Length; i++) {
					// Rooms with fewer than two joined are left out, e.g. a room with current_join
					// 1 never reaches the list.
					if(infoS[i].current_join < 2) {
						continue;
					}
					LeagueUtil.LeagueInspectionInfo leagueInspectInfo = new LeagueUtil.LeagueInspectionInfo();
					leagueInspectInfo.roomInfo = infoS[i];
					m_roomInfoList.Add(leagueInspectInfo);
				}
			});

		// 通信中ダイアログ削除
		CommonUtilBase.DeleteConnectDialog();

		// The page count is recomputed for the filtered list, and the view goes back to page one
		// whatever page was showing.
		m_barPageCtrl.CalcMaxPage(m_roomInfoList.Count, PAGE_MAX_BAR);
		m_barPageCtrl.NowPage = 1;
		yield return UpdatePageTask(1);

		m_isUpdateRoomInfo = false;
		m_isBackKey = true;
	}

	/// <summary>
	/// 各ボタン押された際の処理
	/// </summary>
	/// <param name="component">Component.</param>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(ClickTask(component));
	}

	/// <summary>
	/// 各ボタン押された際の処理（コルーチン）
	/// </summary>
	/// <param name="component"></param>
	/// <returns></returns>
	private IEnumerator ClickTask(GameObject component)
	{
		switch(component.name) {
		case "CloseButton":
			CloseWindow(false);
			break;

		case "UpdateButton":
			yield return CommonUtilBase.StartCoroutine(UpdateLeagueRoomInfo());
			break;
		}

		// Any clicked object that is neither close nor update is checked for a LeagueInspectionBar
		// and, if it is one, starts the inspection flow.
		var inspectBar = component.GetComponent<LeagueInspectionBar>();
		if(inspectBar != null) {
			yield return CommonUtilBase.StartCoroutine(InspectBarTask(inspectBar));
		}
	}

	/// <summary>
	/// バックキーが押された際の処理
	/// </summary>
	public override void OnBackKey()
	{
		if((m_isBackKey == false)) {
			return;
		}
		CloseWindow(false);
	}

	/// <summary>
	/// ウィンドウを閉じる処理
	/// </summary>
	private void CloseWindow(bool b)
	{
		GameObject.Destroy(gameObject);
	}

	#region Bar生成、更新処理
	/// <summary>
	/// Barの初期化、生成
	/// </summary>
	private void CreateBar()
	{
		// Destroys old bars and creates PAGE_MAX_BAR new ones; the completion callback replaces
		// m_roomBarList with the created list, which later code indexes 0 to 9.
		m_scrollBarPanel.AllBarDestroy();
		m_roomBarList.Clear();
		m_scrollBarPanel.CreateAndSetBar<LeagueInspectionBar>(
			(bar, idx) =>
			{
				bar.name = idx.ToString() + ":" + bar.name;
			},
			list =>
			{
				m_roomBarList = list;
			},
			PAGE_MAX_BAR,
			LeagueInspectionBar.ResPath,
			this
		);
	}

	/// <summary>
	/// ページ更新処理 <see cref="BarPageControl"/> class
	/// </summary>
	/// <param name="page">page数</param>
	private void UpdatePage(int page)
	{
		StartCoroutine(UpdatePageTask(page));
	}

	/// <summary>
	/// Barに表示していく更新処理
	/// </summary>
	/// <returns>The page task.</returns>
	/// <param name="page">Page.</param>
	private IEnumerator UpdatePageTask(int page)
	{
		// Example: page 3 gives startIndex 20; with 23 rooms, slots 0 to 2 show rooms 20 to 22 and
		// slots 3 to 9 are hidden.
		int startIndex = (page - 1) * PAGE_MAX_BAR;

		// 通信中ダイアログ
		CommonUtilBase.CreateConnectDialog();

		int createBarCount = 0;
		int createdBarCount = 0;
		for(int i = 0; i < PAGE_MAX_BAR; i++) {
			int itemIndex = startIndex + i;
			if(itemIndex < m_roomInfoList.Count) {
				createBarCount++;
				// Each room gets its own coroutine, and its callback counts finished bars, while
				// createBarCount counts those started.
				StartCoroutine(UpdatePageTask(m_roomInfoList[itemIndex], m_roomBarList[i], (res) => { createdBarCount++; }));
			} else {
				m_roomBarList[i].gameObject.SetActive(false);
				m_scrollBarPanel.ScrollReset(false);
			}
		}

		// Barの追加が終わるまで待つ
		yield return new WaitUntil(() => { return createdBarCount >= createBarCount; });

		//通信中ダイアログ削除
		CommonUtilBase.DeleteConnectDialog();
		// Focus links are rebuilt only after every started bar finishes, so the last-bar link sees
		// the final set of active bars; with no rooms the wait ends at once because both counts
		// are zero.
		AddFocusEle();
	}

	/// <summary>
	/// Barごとの更新処理
	/// </summary>
	/// <returns>The page task.</returns>
	/// <param name="info">Info.</param>
	/// <param name="bar">Bar.</param>
	private IEnumerator UpdatePageTask(LeagueUtil.LeagueInspectionInfo info, LeagueInspectionBar bar, Action<bool> finishDest)
	{
		// 対戦者のRoomDetailInfoの取得
		bool finishedFlag = false;
		// Waits for any other bar's room-detail request to end, then takes the flag for its own.
		while(isPvpGetRoomDetailStart) {
			yield return null;
		}
		isPvpGetRoomDetailStart = true;
		yield return CommonApi.PvpGetRoomDetailStart(obj =>
			{
				info.roomDetailInfo = obj;
				// Finished、残り30秒以下ならスルー
				if((obj == null) || (obj.Value.finished) || (30 >= (obj.Value.duration_sec + obj.Value.waitTime_sec))) {
					// A missing detail, a finished match, or 30 seconds or less in duration_sec
					// plus waitTime_sec skips the player lookups; e.g. 20 + 10 = 30 is skipped and
					// 20 + 11 = 31 is not, and the bar is shown either way.
					finishedFlag = true;
				}
			}, info.roomInfo.room_uid);
		isPvpGetRoomDetailStart = false;

		// RoomDetailInfoが取れている場合は、視察ルームの対戦者のリーグ戦情報を取りに行く
		if(!finishedFlag) {
			// One status slot and one result slot per player in the room detail, filled by index.
			info.leagueStatusS = new LeagueStatusGetResponse[info.roomDetailInfo.Value.playerInfoS.Length];
			info.leagueResultS = new LeagueResultGetResponse[info.roomDetailInfo.Value.playerInfoS.Length];
			for(int stateIndex = 0; stateIndex < info.leagueStatusS.Length; stateIndex++) {
				//ステータスを初期化する
				info.leagueStatusS[stateIndex] = null;
				info.leagueResultS[stateIndex] = null;

				int character_no = info.roomDetailInfo.Value.playerInfoS[stateIndex].character_no;
				int findIndex = m_leagueStatusCacheList.FindIndex(item => character_no == item.character_no);
				bool hasCache = findIndex >= 0;
				// A new cache entry is added before its first fetch; hasCache is false for it, so
				// its default getTime is never compared and the fetch always happens.
				LeagueStatusCacheInfo cache = (hasCache ? m_leagueStatusCacheList[findIndex] : new LeagueStatusCacheInfo());
				if(!hasCache) {
					cache.character_no = character_no;
					m_leagueStatusCacheList.Add(cache);
				}
				// Example: an entry fetched 45 seconds ago is reused, and one fetched 61 seconds
				// ago is fetched again.
				bool inCacheEnable = hasCache && (DateTime.Now - cache.getTime) < TimeSpan.FromSeconds(60);

				if(!inCacheEnable) {
					while(isLeagueStatusGetStart) {
						yield return null;
					}
					isLeagueStatusGetStart = true;
					yield return CommonApi.LeagueStatusGetStart(res =>
						{
							info.leagueStatusS[stateIndex] = res;
						}, character_no);
					isLeagueStatusGetStart = false;

					while(isLeagueResultGetStart) {
						yield return null;
					}
					isLeagueResultGetStart = true;
					yield return CommonApi.LeagueResultGetStart(res =>
						{
							info.leagueResultS[stateIndex] = res;
						}, character_no);
					isLeagueResultGetStart = false;

					// Whatever came back, null included, is stored and stamped with the current
					// time, so it is reused for the next 60 seconds.
					cache.leagueStatus = info.leagueStatusS[stateIndex];
					cache.leagueResult = info.leagueResultS[stateIndex];
					cache.getTime = DateTime.Now;
				} else {
					info.leagueStatusS[stateIndex] = cache.leagueStatus;
					info.leagueResultS[stateIndex] = cache.leagueResult;
				}
			}
		}

		// Infoをセットして有効化する
		bar.SetInfo(info);
		bar.gameObject.SetActive(true);

		// 位置を調整
		m_scrollBarPanel.ScrollReset(false);

		yield return null;

		// Reports completion to the page loop one frame after the bar is shown.
		finishDest(true);
	}

	/// <summary>
	/// 視察対象プレイヤーバーおしたとき処理
	/// </summary>
	private IEnumerator InspectBarTask(LeagueInspectionBar inspectBar)
	{
		// The back key stays off until the confirmation or notice window is gone.
		m_isBackKey = false;

		LeagueUtil.LeagueInspectionInfo inspectInfo = inspectBar.InspectionInfo;

		bool finishedFlag = false;
		PvpRoomDetailInfo? temp = null;
		yield return CommonApi.PvpGetRoomDetailStart(obj =>
			{
				temp = obj;
				if((obj == null) || (obj.Value.finished) || (30 >= (obj.Value.duration_sec + obj.Value.waitTime_sec)) || (2 > obj.Value.playerInfoS.Length)) {
					// The room detail is fetched again at click time; on top of the listing
					// checks, fewer than two players now also counts as closed, and only a notice
					// is shown.
					finishedFlag = true;
				}
			}, inspectInfo.roomInfo.room_uid);

		GameObject windowObject = null;
		bool inspect = false;
		if(finishedFlag) {
			var window = OkWindowExec.Create(_ret => { }, StringTable.GetStringTable(StringTable.TableData.eLabel_leagueInspectionWindow_Title), StringTable.GetStringTable(StringTable.TableData.eLabel_leagueInspectionWindow_Closed));

			window.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.eCmn_close));
			windowObject = window.gameObject;
		} else {
			// YesNoWindow
			this.gameObject.SetActive(false);
			// The list window is hidden while the yes/no window is up; its callback records the
			// answer and shows the list again.
			var window = YesNoWindowWithLeagueInspectBar.Create(
				ret =>
				{
					inspect = ret;
					this.gameObject.SetActive(true);
				},
				StringTable.GetStringTable(StringTable.TableData.eLabel_leagueInspectionWindow_Title),
				StringTable.GetStringTable(StringTable.TableData.eLabel_leagueInspectionWindow_Confirm),
				StringTable.GetStringTable(StringTable.TableData.eCmn_btnNameYes),
				StringTable.GetStringTable(StringTable.TableData.eCmn_btnNameNo),
				inspectBar.InspectionInfo);
			windowObject = window.gameObject;
		}

		// Waits until the notice or confirmation object is destroyed.
		while(windowObject) {
			yield return null;
		}

		// 視察する
		if(inspect) {
			// The current channel field number is saved as the last entered field before
			// PvpEnterMap, then the list closes.
			NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
			CommonApi.PvpEnterMap(inspectInfo.roomInfo.room_uid);
			CloseWindow(true);
		}

		m_isBackKey = true;
	}
	#endregion

	#region UI操作設定
	// UI操作のセットアップ		
	private void SetFocus()
	{
		// SetFocus runs after the first page load, when m_FocusCom was still null and AddFocusEle
		// had returned early, so the links are built here.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, this.gameObject);
		AddFocusEle();
	}

	// UI操作に渡すObjListの取得
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		// Order handed to focus: the ten bars, the page control's objects, then update and close.
		foreach(var roomBar in m_roomBarList) {
			focusObjList.Add(roomBar.gameObject);
		}

		focusObjList.AddRange(m_barPageCtrl.GetFocusObjList());

		focusObjList.Add(m_updateButton);
		focusObjList.Add(m_closeButton);

		return focusObjList;
	}

	private void AddFocusEle()
	{
		if(m_FocusCom == null) {
			return;
		}

		// Links are cleared before they are added again, so each page load starts from an empty
		// link set.
		m_FocusCom.ResetItemLinkElem();

		var firstBar = m_roomBarList[0].gameObject;
		var lastBar = m_roomBarList[PAGE_MAX_BAR - 1].gameObject;
		// Counting active bars from -1 gives the index of the last visible one, e.g. 3 active bars
		// give index 2; with none, the clamp picks bar 0. This relies on the visible bars being
		// the first slots, as UpdatePageTask fills them.
		int activeBarCount = -1;
		foreach(var item in m_roomBarList) {
			if(item.gameObject.activeInHierarchy) {
				activeBarCount++;
			}
		}
		activeBarCount = Mathf.Max(activeBarCount, 0);
		lastBar = m_roomBarList[activeBarCount].gameObject;


		var leftArrow = m_barPageCtrl.LeftArrowObject;
		var pageText = m_barPageCtrl.PageInputObject;
		var rightArrow = m_barPageCtrl.RightArrowObject;
		var update = m_updateButton;
		var close = m_closeButton;

		// index, upper, lower, left, right の順
		// 左
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(leftArrow, lastBar, update, pageText, rightArrow));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pageText, lastBar, update, rightArrow, leftArrow));
		// 右
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(rightArrow, lastBar, close, leftArrow, pageText));
		// Moving down from close or update wraps to the first bar, and left or right between those
		// two just switches to the other.
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(close, rightArrow, firstBar, update, update));
		// 下
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(update, leftArrow, firstBar, close, close));
		// Barは生成時に設定している
	}
	#endregion
}
