/*
 * Shows a paged list of watchable rooms for one official PV tournament session, with buttons to
 * open rules, rankings, refresh and close. Create instantiates the window prefab and calls Init,
 * which stores the session data, decides the ranking button layout and starts the InfoUpdate
 * coroutine. InfoUpdate fetches the server time, schedule text, final flag and room list, filters
 * the rooms, computes pages and rebuilds the bars through BarCreateExec. Each bar calls SelectExec
 * back by name. Child windows hide this one, and when they return it is reactivated and InfoUpdate
 * runs again. resFlag marks closes made here, so OnDestroy knows whether to tear down
 * OfficialPvMenuManager.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 公式PV観戦メニューウィンドウ.
/// </summary>
public class OfficialPvWatchingMenuWindow : UiPanelControl
{
	[SerializeField]
	private UILabel LeftTitleLabel;
	[SerializeField]
	private UILabel RightTitleLabel;
	[SerializeField]
	private UILabel RuleButtonLabel;
	[SerializeField]
	private UILabel RankingButtonLabel;
	[SerializeField]
	private UILabel UpdateButtonLabel;
	[SerializeField]
	private UILabel CloseButtonLabel;
	[SerializeField]
	private UILabel TextLabel;
	[SerializeField]
	private UILabel m_PageLabel;
	[SerializeField]
	private UIGrid Grid;
	[SerializeField]
	private UIDraggablePanel ParentDraggablePanel;
	[SerializeField]
	private GameObject RankingButton02;
	[SerializeField]
	private UILabel RankingButton02Label;
	[SerializeField]
	private InputCheck m_PageInput;
	[SerializeField]
	private GameObject m_LeftPageButtonObj;
	[SerializeField]
	private GameObject m_RightPageButtonObj;

	/// <summary>
	/// Must match the name of SelectExec, because bars reach it through SendMessage with this
	/// string.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	/// <summary>
	/// Scroll position and clip range restored by DraggablePanelReset whenever the page changes.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3( 445f, -25f, -1f );
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4( 0f, 0f, 480f, 350f );

	private OfficialPvElement PvInSessionEle = null;
	private OfficialPvRulesElement PvInSessionRule = null;

	//チーム情報
	private OfficialPvpTeamdata? teamData = null;

	//PV部屋情報.
	private readonly int MAX_BAR_COUNT = 10;
	/// <summary>
	/// m_NumPage is 1-based. After InfoUpdate, m_PageMax is at least 1 even with no rooms.
	/// </summary>
	private int m_PageMax = 1;
	private int m_NumPage = 1;

	/// <summary>
	/// Rooms left after InfoUpdate's filter; a bar's RoomIndex is its position here plus one.
	/// </summary>
	private List<PvpRoomInfo> m_Rooms = new List<PvpRoomInfo>();

	//チーム番号.
	private int TeamNo
	{
		get
		{
			// Falls back to 0 when no team data was given.
			return this.teamData.HasValue ? this.teamData.Value.team_no : 0;
		}
	}

	/// <summary>
	/// Bars currently under Grid. DeleteBar destroys them, and GetFocusObjList reads them for focus
	/// navigation.
	/// </summary>
	private List<OfficialPvWatchingBar> barList = null;
	private GameObject barPrefab = null;

	//本戦切り替えかどうかのフラグ
	private bool resFlag = false;

	//トーナメントがGvGかどうか
	private bool isTournament = false;
	//ステート情報
	private OfficialPvMenuManager.OfficialPvState m_OfficialPvState;
	//フォーカス設定クラス
	private UIFocusableComponent m_FocusCom = null;

	//結果コールバック
	private System.Action<GameConstants.WindowResult> result;

	/// <summary>
	/// 生成.
	/// </summary>
	public static OfficialPvWatchingMenuWindow Create( System.Action<GameConstants.WindowResult> res, OfficialPvElement ele, OfficialPvRulesElement rule, OfficialPvpTeamdata? in_teamData )
	{
		OfficialPvWatchingMenuWindow obj = CommonApi.CreateUi( "UI Root (2D)", "ui/OfficialPvWindow/OfficialPvWatchingMenuWindow" ).GetComponent<OfficialPvWatchingMenuWindow>();
		obj.Init( res, ele, rule, in_teamData );

		return obj;
	}
	/// <summary>
	/// Init relies on the label references and the focus setup done in Awake, and must run before
	/// InfoUpdate because InfoUpdate reads PvInSessionEle and PvInSessionRule.
	/// </summary>
	private void Init( System.Action<GameConstants.WindowResult> res, OfficialPvElement ele, OfficialPvRulesElement rule, OfficialPvpTeamdata? in_teamData )
	{
		this.result = res;

		//公式PVセッションデータを取得.
		this.PvInSessionEle = ele;
		this.PvInSessionRule = rule;

		this.teamData = in_teamData;

		this.m_OfficialPvState = OfficialPvMenuManager.GetOfficialPvState( PvInSessionEle, true );

		// Tournament mode only in the final selection state with the distribution or versus type;
		// it decides the ranking buttons here and in OnClickRankingButton01.
		this.isTournament = this.m_OfficialPvState == OfficialPvMenuManager.OfficialPvState.FinalSelection && 
		( this.PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.DistributionType ||
		  this.PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.VsType );

		if( isTournament == true ) {
			this.RankingButtonLabel.text = StringTable.GetStringTable( (StringTable.TableData)3416 );
			this.RankingButton02.SetActive( true );
			this.RankingButton02Label.text = StringTable.GetStringTable( (StringTable.TableData)3459 );
		}
		else {
			this.RankingButtonLabel.text = StringTable.GetStringTable( (StringTable.TableData)3363 );
			this.RankingButton02.SetActive( false );
		}

		StartCoroutine( InfoUpdate() );
	}

	/// <summary>
	/// 開始処理の手前です.
	/// </summary>
	protected override void Awake()
	{
		//ベース呼び.
		base.Awake();

		this.barList = new List<OfficialPvWatchingBar>();

		//バープレハブロード.
		this.barPrefab = Resources.Load( "ui/OfficialPvWindow/OfficialPvWatchingBar" ) as GameObject;

		//ラベル情報設定.
		this.LeftTitleLabel.text = StringTable.GetStringTable( (StringTable.TableData)3404 );
		this.RightTitleLabel.text = StringTable.GetStringTable( (StringTable.TableData)3450 );
		this.RuleButtonLabel.text = StringTable.GetStringTable( (StringTable.TableData)3317 );
		// Default text; Init overwrites it in tournament mode.
		this.RankingButtonLabel.text = StringTable.GetStringTable( (StringTable.TableData)3363 );
		this.UpdateButtonLabel.text = StringTable.GetStringTable( (StringTable.TableData)662 );
		this.CloseButtonLabel.text = StringTable.GetStringTable( (StringTable.TableData)0 );
		this.TextLabel.text = string.Empty;

		// The focus list built here has no bars yet; BarCreateExec refreshes it through
		// ResetFocud.
		SetFocus();
	}
	/// <summary>
	/// 故意常処理.
	/// </summary>
	IEnumerator InfoUpdate()
	{
		// Paired with DeleteConnectDialog after the bars are built.
		CommonUtilBase.CreateConnectDialog();

		// --- 日程中かどうかのチェック.---
		bool isFirstFinalFlag = false;

		//現在日時を取得し、日程中かをチェック
		DateTime datetime = DateTime.Now;
		// The server time from GetNowTime replaces the local DateTime.Now fallback.
		yield return OfficialPvMenuManager.GetNowTime( ( t ) => { datetime = t.Value; } );
		TimeSpan gameStartTime = TimeSpan.Parse( this.PvInSessionRule.game_start_time );
		TimeSpan gameEndTime = TimeSpan.Parse( this.PvInSessionRule.game_end_time );
		// Inclusive window on time of day; equal start and end count as all day. With 12:00 to
		// 22:00, a time of 21:30 is in game time.
		bool isGameTime = ( datetime.TimeOfDay >= gameStartTime && datetime.TimeOfDay <= gameEndTime ) ||
						   gameStartTime == gameEndTime;

		//日程中.
		if( isGameTime == true ) {
			//本戦時.
			if( this.m_OfficialPvState == OfficialPvMenuManager.OfficialPvState.FinalSelection ) {
				yield return CommonApi.OTPvPGetNextBattleInfoOutSide( ( arg1 ) =>
				{
					// start_date is divided by 1000 before conversion, so it is taken as
					// milliseconds.
					DateTime[] arg1Data = new DateTime[ arg1.Length ];
					int selectIndex = 0;
					//サーバーから送られた時間を形に合わせる
					for( int i = 0 ; i < arg1.Length ; i++ ) {
						arg1Data[ i ] = CommonUtil.UnixTimeStampToDateTime( arg1[ i ].start_date / 1000 );
					}

					//ルームが作られていて且つ時間が最も遅いものを取得
					for( int i = 0 ; i < arg1.Length ; i++ ) {
						if( arg1[ i ].room_create_flg ) {
							int dir = arg1Data[ selectIndex ].CompareTo( arg1Data[ i ] );
							if( dir == 1 ) {
								continue;
							}
							else if( dir == -1 ) {
								selectIndex = i;
							}
						}
					}
					// The date is shown only when the chosen entry has a round number above 0;
					// otherwise, and for an empty array, the general text is used.
					if( arg1.Length > 0 && arg1[ selectIndex ].round_no > 0 ) {
						this.TextLabel.text = string.Format( StringTable.GetStringTable( (StringTable.TableData)3456 ), arg1Data[ selectIndex ].Year, arg1Data[ selectIndex ].Month, arg1Data[ selectIndex ].Day, arg1Data[ selectIndex ].ToString( "HH" ), arg1Data[ selectIndex ].ToString( "mm" ) );
					}
					else {
						this.TextLabel.text = StringTable.GetStringTable( (StringTable.TableData)3454 );
					}
				}, PvInSessionEle.tournament_no );
			}
			//予選時.
			else {
				this.TextLabel.text = StringTable.GetStringTable( (StringTable.TableData)3454 );
			}

			//予選か本戦初回情報更新.
			if( PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.QualifyingType ||
				PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.DistributionType ) {
				yield return CommonApi.OPvPGetAffTable( ( OPvPGetAffTableData dst ) =>
				{
					isFirstFinalFlag = ( dst.final_flg == 0 );
				}, PvInSessionEle.tournament_no );
			}
			else {
				yield return CommonApi.OGvGGetAffTable( ( OGvGGetAffTableData dst ) =>
				{
					isFirstFinalFlag = ( dst.final_flg == 0 );
				}, PvInSessionEle.tournament_no );
			}

		}
		//日程中でない場合.
		else {
			this.TextLabel.text = StringTable.GetStringTable( (StringTable.TableData)3408 ) + "\n" +
 string.Format( StringTable.GetStringTable( (StringTable.TableData)3409 ), this.PvInSessionRule.game_start_time, this.PvInSessionRule.game_end_time );
		}

		//部屋情報の取得.

		this.m_Rooms.Clear();
		yield return CommonApi.OfficialPvpListRoomStart( (res) =>
		{
			this.m_Rooms.AddRange( res.infoS );
		}, true, 0, PvInSessionEle.tournament_no );

		//表示しない部屋をリストから除く
		for( int i = 0 ; i < this.m_Rooms.Count ; i++ ) {
			if( this.m_Rooms[ i ].duration_sec + this.m_Rooms[ i ].waitTime_sec >= 10 ) {
				if( this.m_Rooms[ i ].team_amount - 1 >= 2 ) {
					if( this.m_Rooms[ i ].mission_no == PvInSessionEle.tournament_no ) {
						continue;
					}
				}
			}
			this.m_Rooms.Remove( this.m_Rooms[ i ] );
			i--;
		}
		// Every refresh goes back to page 1.
		this.m_NumPage = 1;
		//ページ数の計算
		m_PageMax = m_Rooms.Count / MAX_BAR_COUNT;
		if( m_Rooms.Count % MAX_BAR_COUNT > 0 ) {
			m_PageMax += 1;
		}
		if( m_PageMax == 0 ) {
			m_PageMax += 1;
		}

		//なくなったりしたら現在のページを最終ページにする
		if( m_NumPage > m_PageMax ) {
			m_NumPage = m_PageMax;
		}

		PageLabelUpdate();
		//各観戦バーを生成し情報を格納.
		this.BarCreateExec();

		CommonUtilBase.DeleteConnectDialog();

		// 決勝初回の場合は説明表示.
		if( this.m_OfficialPvState == OfficialPvMenuManager.OfficialPvState.FinalSelection && isFirstFinalFlag == true ) {
			string title = StringTable.GetStringTable( (StringTable.TableData)3455 );
			string message = string.Empty;
			message = StringTable.GetStringTable( (StringTable.TableData)3451 );

			//OKウィンドウ生成.
			OkWindowExec.Create( ( bool o_res ) =>
			{
				//本戦組み合わせの初回確認
				CommonApi.OPvPFinalFirst( ( s_res ) =>
				{

				}, PvInSessionEle.tournament_no );
			}, title, message );
		}
	}

	/// <summary>
	/// バー生成処理.
	/// </summary>
	private void BarCreateExec()
	{
		//バー全削除.
		this.DeleteBar();

		//何番目から始めるか調べる.
		int startIndex = ( m_NumPage - 1 ) * MAX_BAR_COUNT;
		//何ルーム生成するか調べる.
		int roomLength = m_Rooms.Count - startIndex;
		if( roomLength > MAX_BAR_COUNT ) {
			roomLength = MAX_BAR_COUNT;
		}

		bool isNotExsitFlag = true;
		//各バーオブジェクト生成.
		for( int i = startIndex ; i < startIndex + roomLength ; i++ ) {

			// Same duration and team checks as the filter in InfoUpdate.
			if( this.m_Rooms[ i ].duration_sec + this.m_Rooms[ i ].waitTime_sec < 10 ) {
				continue;
			}

			//チーム数が-1で2未満は表示しない.
			if( this.m_Rooms[ i ].team_amount - 1 < 2 ) {
				continue;
			}

			//バープレハブ生成.
			GameObject bar = CommonApiBase.CreatePreUI( barPrefab, Grid.transform );
			//nullエラーを回避するためnullチェック.
			if( bar != null ) {
				//背景設置など諸々のUIコンポーネント追加.
				UIDragPanelContents dragPanelContents = bar.AddComponent<UIDragPanelContents>();
				// Lets dragging a bar scroll the parent panel.
				dragPanelContents.draggablePanel = this.ParentDraggablePanel;
				//情報設定.
				OfficialPvWatchingBar ct = bar.GetComponent<OfficialPvWatchingBar>();
				// i + 1 numbers rooms across pages, so the third bar on page 2 gets 13.
				ct.SetInfo( this.gameObject, SELECT_METHOD_NAME, this.m_Rooms[ i ], i + 1 );
				barList.Add( ct );

				isNotExsitFlag = false;
			}
		}

		// ルーム情報が存在しない場合.
		if( isNotExsitFlag == true ) {
			//バープレハブ生成.
			GameObject bar = CommonApiBase.CreatePreUI( barPrefab, Grid.transform );
			//背景設置など諸々のUIコンポーネント追加.
			UIDragPanelContents dragPanelContents = bar.AddComponent<UIDragPanelContents>();
			dragPanelContents.draggablePanel = this.ParentDraggablePanel;
			//情報設定.
			OfficialPvWatchingBar ct = bar.GetComponent<OfficialPvWatchingBar>();
			ct.NotExsit();
			barList.Add( ct );
		}

		//グリッドの配置をリポジション.
		Grid.Reposition();

		// Bars were replaced, so the focus list must be rebuilt or it keeps destroyed objects.
		ResetFocud();
	}
	/// <summary>
	/// バー削除処理.
	/// </summary>
	private void DeleteBar()
	{
		// DestroyImmediate removes old bars at once, so Grid.Reposition later in BarCreateExec
		// lays out only the new ones; Destroy would wait until the end of the frame.
		if( barList != null ) {
			for( int i = 0 ; i < barList.Count ; i++ ) {
				//バー完全破棄.
				DestroyImmediate( barList[ i ].gameObject );
			}

			barList.Clear();
		}
	}

	/// <summary>
	/// 大本の観戦バー選択された場合.
	/// </summary>
	void SelectExec( OfficialPvWatchingBar select_bar )
	{
		//ルーム番号取得.
		int index = select_bar.RoomIndex;

		//各観戦バーの処理.
		foreach( OfficialPvWatchingBar bar in barList ) {
			//選択中も非選択も重い処理にしないため全バーを処理.
			bar.BackColorCheck( index );
		}

		// Hidden while the participation window is open. Close passes Close up and destroys this
		// window with resFlag set; any other result shows it again and refreshes.
		this.gameObject.SetActive( false );

		//公式PV詳細ウィンドウ生成.
		OfficialPvParticipationMenuWindow.Create( ( GameConstants.WindowResult res ) =>
		{
			//クローズされた場合はポータルを閉じる.
			if( res == GameConstants.WindowResult.Close ) {
				this.result( GameConstants.WindowResult.Close );
				this.resFlag = true;
				Destroy( this.gameObject );
			}
			else {
				this.gameObject.SetActive( true );
				StartCoroutine( InfoUpdate() );
			}
		}, this.PvInSessionEle, this.PvInSessionRule, select_bar.RoomInfo, true );
	}


	/// <summary>
	/// ページラベルの更新処理
	/// </summary>
	private void PageLabelUpdate()
	{
		//ページラベルの更新処理.
		m_PageLabel.text = StringTable.GetStringTable( (StringTable.TableData)226 ) + m_NumPage + "/" + m_PageMax;
		//テキストボックスも更新.
		this.m_PageInput.text = this.m_NumPage.ToString();
	}

	/// <summary>
	/// ドラッグパネルをリセット処理
	/// </summary>
	public void DraggablePanelReset()
	{
		//スクロールのリセット処理.
		this.ParentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		this.ParentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
	}

	/// <summary>
	/// Wraps around: page 0 goes to the last page and one past the last goes to 1. It does nothing
	/// when there is a single page. It resets the scroll, then rebuilds the bars, then updates the
	/// labels.
	/// </summary>
	private void PageUpdate( int in_page )
	{
		//下限1
		if( m_PageMax <= 1 ) {
			return;
		}

		//Min低い場合はMaxに
		int tmp = in_page;
		if( tmp < 1 ) {
			tmp = m_PageMax;
		}
		//Max高い場合はMinに
		else if( tmp > m_PageMax ) {
			tmp = 1;
		}

		m_NumPage = tmp;

		//スクロールのリセット処理.
		this.DraggablePanelReset();
		this.BarCreateExec();

		PageLabelUpdate();
	}

	/// <summary>
	/// ボタンが押された場合.
	/// </summary>
	public override void OnChildClick( GameObject component )
	{
		//コルーチンを起動する関数に処理を移す
		StartCoroutine( OnClickTask( component ) );

	}

	//コルーチンを起動する関数
	protected virtual IEnumerator OnClickTask( GameObject component )
	{

		// Dispatches on GameObject names, so renaming a button object stops its case from
		// matching.
		switch( component.name ) {

			//ルールボタンの場合.
			case "RuleButton":
				//当ウィンドウを非表示化.
				this.gameObject.SetActive( false );

				//公式PVスケジュールウィンドウ生成.
				OfficialPvScheduleWindow.Create( ( GameConstants.WindowResult res ) =>
				{
					//当ウィンドウを表示化.
					this.gameObject.SetActive( true );
					StartCoroutine( InfoUpdate() );
				}, this.PvInSessionEle, OfficialPvMenuManager.GetOfficialPvState( this.PvInSessionEle, true ) );
				break;

			//ランキングボタン01の場合.
			case "RankingButton":
				OnClickRankingButton01();
				break;

			// ランキングボタン02の場合.
			case "RankingButton02":
				OnClickRankingButton02();
				break;

			//更新ボタンの場合.
			case "UpdateButton":
				// Waits for the full refresh before the coroutine finishes.
				yield return InfoUpdate();
				break;
			case "CloseButton":
				//公式PV参照ウィンドウクローズ.
				this.result( GameConstants.WindowResult.CANCEL );
				this.resFlag = true;
				Destroy( this.gameObject );
				break;
			case "LeftPageButton":
				PageUpdate( m_NumPage - 1 );
				break;

			case "RightPageButton":
				PageUpdate( m_NumPage + 1 );
				break;

			default: break;
		}
		yield return null;

	}

	/// <summary>
	/// ランキング言おボタン01処理
	/// </summary>
	private void OnClickRankingButton01()
	{
		// Qualifying opens the non-final ranking window, tournament mode opens the final ranking
		// window, and other states open the ranking menu. Each callback reshows this window and
		// refreshes.
		this.gameObject.SetActive( false );
		//公式PVランキングウィンドウ生成.
		if( this.m_OfficialPvState == OfficialPvMenuManager.OfficialPvState.Qualifying ) {
			OfficialPvRankingWindow.Create( ( bool res ) =>
			{
				this.gameObject.SetActive( true );
				StartCoroutine( InfoUpdate() );
			}, PvInSessionEle, _isFinal: false, _isMyRankVisible: true, in_myTeamNo: TeamNo );
		}
		else if( this.isTournament == false ) {
			OfficialPvRankingMenu.Create( ( GameConstants.WindowResult res ) =>
			{
				this.gameObject.SetActive( true );
				StartCoroutine( InfoUpdate() );
			}, this.PvInSessionEle, this.TeamNo );
		}
		else {
			OfficialPvRankingWindow.Create( ( bool res ) =>
			{
				this.gameObject.SetActive( true );
				StartCoroutine( InfoUpdate() );
			}, PvInSessionEle, _isFinal: true, _isMyRankVisible: true, in_myTeamNo: TeamNo );
		}
	}

	/// <summary>
	/// ランキング言おボタン02処理
	/// </summary>
	private void OnClickRankingButton02()
	{
		// This button is active only in tournament mode, and it opens the non-final ranking.
		this.gameObject.SetActive( false );
		OfficialPvRankingWindow.Create( ( bool res ) =>
		{
			this.gameObject.SetActive( true );
			StartCoroutine( InfoUpdate() );
		}, PvInSessionEle, _isFinal: false, _isMyRankVisible: true, in_myTeamNo: TeamNo );
	}

	/// <summary>
	/// 入力を完了した場合、登録処理の実行
	/// </summary>
	public override void OnChildSubmit( GameObject component )
	{
		//入力したのがページ入力の場合は入力ページへ移動
		if( component.name == "PageInput" ) {
			// Parses the typed page with 1 and m_PageMax as bounds, writes the result back to the
			// box, then rebuilds through PageUpdate.
			this.m_NumPage = CommonUtil.StringToInt( 1, this.m_PageMax, this.m_PageInput.text );
			m_PageInput.text = this.m_NumPage.ToString();
			this.PageUpdate( this.m_NumPage );
		}
	}

	/// <summary>
	/// 戻るキー処理.
	/// </summary>
	public override void OnBackKey()
	{
		//オーバーレイページが表示中は何もしない.
		if( OverlayUiPanelControl.isExist == true ) {
			return;
		}

		//公式PV参照ウィンドウクローズ.
		this.result( GameConstants.WindowResult.CANCEL );
		this.resFlag = true;
		Destroy( this.gameObject );
	}

	void OnDestroy()
	{
		// Any destruction not started by this window's own close paths also calls
		// OfficialPvMenuManager.Delete.
		if( this.resFlag == false ) {
			OfficialPvMenuManager.Delete();
		}
	}

	/// <summary>
	/// ノードを登録します.
	/// </summary>
	void SetFocus()
	{
		// Cursor mode over the list from GetFocusObjList; ResetFocud later replaces the parts on
		// this same component.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray() , UIFocusableComponent.OperationMode.Cursor , gameObject );
	}

	/// <summary>
	/// Focobleリストをリセットする
	/// </summary>
	private void ResetFocud()
	{
		m_FocusCom.SetParts( GetFocusObjList() );
	}

	/// <summary>
	///  フォーカスノードにするオブジェクトのリストを返す
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		// Order matters for navigation: top buttons, then bars, then page controls.
		// RankingButton02 is added even when it is inactive.
		List<GameObject> _objList = new List<GameObject>(); //全フォーカスオブジェクトのリスト

		//// ラベル類のボタン ////
		_objList.Add( RuleButtonLabel.transform.parent.gameObject );
		_objList.Add( RankingButtonLabel.transform.parent.gameObject );
		_objList.Add( this.RankingButton02 );
		_objList.Add( this.CloseButtonLabel.transform.parent.gameObject );
		_objList.Add( this.UpdateButtonLabel.transform.parent.gameObject );

		//// 取得した各バーのボタン ////
		foreach( OfficialPvWatchingBar bar in barList ) {
			_objList.Add( bar.gameObject );
		}

		//// ページボタン類 ////
		_objList.Add( m_LeftPageButtonObj );
		_objList.Add( m_PageInput.gameObject );
		_objList.Add( m_RightPageButtonObj );

		return _objList;
	}
}
