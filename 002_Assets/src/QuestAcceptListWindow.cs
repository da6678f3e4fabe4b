/*
 * Drives the window that lists quests the player has accepted. After Awake, Init runs as a
 * coroutine. It fetches bag, equipment, cleared-achievement and accepted-quest data in that order,
 * then builds one QuestBar for each known quest. Next it builds the focus list and selects the
 * first bar, or the bar matching the progress manager's current quest id, into the detail menu;
 * with no quests it shows a single empty bar instead. Selecting a bar refreshes the detail pane
 * and the progress button. The progress button toggles which quest the progress manager tracks.
 * The report button asks for confirmation before moving to the accept NPC's map. m_isInit and
 * m_isYesNoSelect block input while loading or while waiting on the server.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Game.UI.QuestMenu;

/// <summary>
/// クエスト受注リスト画面制御
/// </summary>
public class QuestAcceptListWindow : UiPanelControl {

	// 詳細画面退避用
	[SerializeField]
	private AcceptQuestDetailMenu m_qdDetailWindow;

	[SerializeField]
	private UILabel	m_titleLabel;
	
	[SerializeField]
	private UILabel m_progressLabel;
	
	[SerializeField]
	private UISprite m_progressBack;
	
	[SerializeField]
	private BoxCollider m_progressCol;
	
	[SerializeField]
	private UIDraggablePanel m_questAcceptPanel;
	
	[SerializeField]
	private UIGrid m_grid;

	/// <summary>
	/// Resource path of the bar prefab loaded in Awake; if the load returns null, CreateBar builds
	/// no bars at all.
	/// </summary>
	const string FILE_NAME = "ui/QuestWindow/QuestBar";
	
	// QuestBarの集合
	private List<QuestBar> m_barList;

	private QuestBar m_selectBar;	
	private NPCElement m_selectQuestAcceptNPCinfo;
	/// <summary>
	/// Filled by the accepted-list request in Init, in server order; both the bars and the initial
	/// progress label check are derived from it.
	/// </summary>
	private QuestAcceptInfo[] m_questAcceptArray;	// 受注してるクエスト情報

	// バープレハブ
	GameObject m_barPrefab;

	/// <summary>
	/// Shared empty action set as the detail menu's report callback while the confirmation dialog
	/// is up, so a second press does nothing.
	/// </summary>
	private static System.Action noOpCallback = () => { };
	
	private InventoryListResponsePacket.Bag[] m_bag;
	private EquipListResponsePacket m_equip;
	private int[] m_achieve;


	/// <summary>
	/// 現在振り分けられているメニュータグ名
	/// </summary>
	static string MenuTag { get { return QuestUtil.GetOrderCategoryName (QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER); } }

	/// <summary>
	/// True while a progress request is pending; selection, clicks and the report button are
	/// ignored until it clears.
	/// </summary>
	private bool m_isYesNoSelect;
	private bool m_isInit;

	private UIFocusableComponent m_focusCom;

	// マルチプレイ用依頼表から進行中ボタンを押した時のデフォルトクエストID
	private int m_defaultQuestID;
	/// <summary>
	/// Set in Awake from the progress manager's current quest id; after Init selects the first bar,
	/// it also selects the bar with this id if one exists.
	/// </summary>
	public int DefaultQuestID {
		get { return m_defaultQuestID; }
		set { m_defaultQuestID = value; }
	}

	private System.Action<QuestBar> onSelectQuestCallback;

	protected override void Awake() {
		// Hides the main UI while this window is open; the detail menu's WindowClose shows it
		// again.
		UIManager.MainUIVisible = false;
		base.Awake ();

		// Stored once so every bar receives the same selection delegate.
		onSelectQuestCallback = SelectExec;

		//ラベル取得
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_ID_ITEMCO_TOP_QUESTACCEPT) + "(" + MenuTag + ")";
		m_progressLabel.text = StringTable.GetStringTable (StringTable.TableData.SYSTEM_QUEST_BEFORE_PROGRESS);
		m_barList = new List<QuestBar> ();
		
		//バーの準備　且つ　クエストの名札を貼る
		m_barPrefab = (GameObject)Resources.Load( FILE_NAME );

		DefaultQuestID = SceneManager.questProgressManager.progressQuestId;
	}

	private void Start() {
		StartCoroutine (Init ());
	}
	
	/// <summary>
	/// Clears the new-accept flag of whichever bar was selected last, then adds the QuestAccept
	/// menu icon.
	/// </summary>
	private void OnDestroy() {

		//　進捗ボタンを押してこの画面を抜けたら新規受注フラグを消す
		if (m_selectBar != null) {
			QuestUtil.DeleteNewAcceptQuest(m_selectBar.QuestElement.quest_id);
		}

		MenuIconExec.AddIcon (MenuIconDatas.IconKind.QuestAccept);
	}
	
	
	/// <summary>
	/// 画面初期化
	/// </summary>
	/// <returns>The init.</returns>
	IEnumerator Init() {
		// 通信中
		CommonUtilBase.CreateConnectDialog();
		
		// バック情報取得
		yield return CommonApi.GetInventoryItemListStart((_obj)=>{ m_bag = _obj.inBag; });
		
		// 装備情報取得
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket> ((obj) => {
			// Each fetch stores its result in a field from its callback; later steps assume all
			// four fields are filled by the time the yields return.
			m_equip = obj;
		}, new EquipListRequestPacket());

		// クエスト情報取得
		yield return CommonApi.AchieveGetClearListStart((dst) => {
			m_achieve = dst;
		});
		
		// クリア済みクエストチェック
		yield return CommonApi.QuestAcceptListStart((arg) => {
			m_questAcceptArray = arg.infoS;
		});
		
		//バー生成
		CreateBar ();

		// Runs after CreateBar so the bars are part of the focus list.
		SetFocus();

		// 進捗パネルの表示設定
		m_progressLabel.transform.parent.gameObject.SetActive (PlayerPrefs.GetInt ("INFO_PANEL_DISP") != 0 && SceneManager.inst.mainUIConfig.questProgressPanelEnable);

		// Only the first accepted entry is compared with the tracked quest id; a match shows the
		// green after-progress text.
		if( m_questAcceptArray.Length > 0 
		&& m_questAcceptArray[0].quest_id == SceneManager.questProgressManager.progressQuestId )
		{
			m_progressLabel.color = Color.green;
			m_progressLabel.text = StringTable.GetStringTable (StringTable.TableData.SYSTEM_QUEST_AFTER_PROGRESS);
		}
		else
		{
			m_progressLabel.color = Color.white;
			m_progressLabel.text = StringTable.GetStringTable (StringTable.TableData.SYSTEM_QUEST_BEFORE_PROGRESS);
		}
		
		// 通信中表示削除
		CommonUtilBase.DeleteConnectDialog();

		// 一番左に表示されているクエストの情報を設定
		if( m_barList.Count > 0 )
		{		
			// Reporting is enabled only when the NPC check returns an entry and progress is at
			// least 100; for example, progress 99 keeps the normal layout.
			m_selectQuestAcceptNPCinfo = QuestUtil.CheckEnableReportmapChange( m_barList[ 0 ].QuestElement.accept_npc );
			m_qdDetailWindow.SetQuestInfo( 
				m_barList[ 0 ], 
				ref m_bag, 
				ref m_equip, 
			    m_selectQuestAcceptNPCinfo != null &&
			    QuestUtil.GetQuestProgress( 
					m_barList[ 0 ].QuestElement,
					m_barList[ 0 ].QuestAcceptInfo, 
					m_bag, 
					m_equip,
					m_achieve ) >= 100
				);
			
			// The first bar is highlighted directly rather than through SelectExec, so its new
			// flag stays set until another selection or OnDestroy clears it.
			m_barList[ 0 ].ChangeColor( true );
			
			m_selectBar = m_barList[ 0 ];

			// マルチプレイ用依頼表から進行中ボタンを押して来た時の処理
			var defaultQuestBar = this.GetDefaultQuestBar();
			if( defaultQuestBar != null )
			{
				// SelectExec clears the new flag of the bar selected before the switch, which here
				// is the first bar.
				SelectExec(defaultQuestBar);
			}
		}
		else
		{
			// The placeholder bar gets no callback and is not added to m_barList, so the focus
			// list and the default-quest search skip it; the progress panel is hidden.
			GameObject obj = CommonApiBase.CreatePreUI( m_barPrefab, m_grid.transform );
			QuestBar bar = obj.GetComponent<QuestBar>();
			bar.Initialize(QuestListMenuItem.CreateForEmpty(QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER), null);
			m_grid.Reposition();
			m_questAcceptPanel.ResetPosition();
			
			m_progressLabel.transform.parent.gameObject.SetActive( false );

			m_selectBar = null;
		}

		// Set last, together with the report callback, so OnChildClick and ReportButtonAction do
		// nothing until every field above is ready.
		m_isInit = true;
		m_qdDetailWindow.reportButtonClickAction = ReportButtonAction;
	}
	

	/// <summary>
	/// バー生成
	/// </summary>
	private void CreateBar() {

		if( m_barPrefab != null )
		{
			// A quest id missing from questData is skipped, so a bar's index can differ from its
			// accepted entry's index.
			for( int i = 0; i < m_questAcceptArray.Length; ++i )
			{		
				QuestElement element = GlobalResources.instance.questData.find(m_questAcceptArray[i].quest_id);
				if( element != null )
				{				
					GameObject obj = CommonApiBase.CreatePreUI( m_barPrefab, m_grid.transform );
					if( obj != null )
					{
						//ドラッグエリア登録
						UIDragPanelContents draggableArea = obj.AddComponent<UIDragPanelContents>();
						// Lets dragging on a bar scroll the list panel.
						draggableArea.draggablePanel = m_questAcceptPanel;

						//バー情報設定
						QuestBar bar = obj.GetComponent<QuestBar>();
						var questProgress = QuestUtil.GetQuestProgress(
							element,
							m_questAcceptArray[i],
							m_bag,
							m_equip,
							m_achieve);
						var item = QuestListMenuItem.CreateForNormalQuest(
							QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER,
							element,
							RoutineCampaignUtil.FindActiveCampaign(element),
							m_questAcceptArray[i],
							questProgress
						);
						bar.Initialize(item, this.onSelectQuestCallback);
						m_barList.Add(bar);
						// Set after Initialize, from the stored set of newly accepted quest ids.
						bar.IsNew = QuestUtil.ContainsNewAcceptQuest(bar.QuestElement.quest_id);
					}	
				}
				
			}
			// Lays out all the bars at once, then scrolls the panel back to its start.
			m_grid.Reposition();
			m_questAcceptPanel.ResetPosition();		
		}
		
	}
	
	/// <summary>
	/// 選択切り替え
	/// </summary>
	/// <param name="_selectBar">_select bar.</param>
	private void SelectExec(QuestBar _selectBar) {
		
		// Ignored while a progress request is pending.
		if( m_isYesNoSelect )
		{
			return;
		}
		
		m_selectQuestAcceptNPCinfo = QuestUtil.CheckEnableReportmapChange( _selectBar.QuestElement.accept_npc );
		
		// 詳細ビューに情報を設定
		m_qdDetailWindow.SetQuestInfo( 
			_selectBar, 
			ref m_bag, 
			ref m_equip, 
		    m_selectQuestAcceptNPCinfo != null && 
		    QuestUtil.GetQuestProgress( 
				_selectBar.QuestElement,
				_selectBar.QuestAcceptInfo, 
				m_bag, 
				m_equip,
				m_achieve ) >= 100
			);

		// ここで新規受注フラグを消す
		QuestUtil.DeleteNewAcceptQuest(m_selectBar.QuestElement.quest_id);
		// This clears the previously selected bar's flag, because m_selectBar is only replaced a
		// few lines below.
		m_selectBar.IsNew = false;

		//バーの色変更
		foreach( QuestBar bar in m_barList )
		{
			// Only the chosen bar is drawn in the selected colour.
			bar.ChangeColor( bar == _selectBar );
		}
		
		//選択バーを保持
		m_selectBar = _selectBar;				
		
		// 寄付クエストは進捗ボタン押下不能
		if( !_selectBar.QuestElement.isGuerrillaRaidQuest 
		&& !_selectBar.QuestElement.isWorldBossQuest 
		&& !_selectBar.QuestElement.isWorldQuest )
		{
			// Only quests that are not guerrilla raid, world boss or world quests can be tracked;
			// for those three kinds the collider is disabled and the button is greyed with
			// OFF_BUTTON_COLOR.
			m_progressCol.enabled = true;
			m_progressLabel.color = m_progressBack.color = Color.white;
			
			if (SceneManager.questProgressManager.progressQuestId == m_selectBar.QuestElement.quest_id)
			{
				m_progressLabel.text = StringTable.GetStringTable (StringTable.TableData.SYSTEM_QUEST_AFTER_PROGRESS);
				m_progressLabel.color = Color.green;
			}
			else
			{
				m_progressLabel.text = StringTable.GetStringTable (StringTable.TableData.SYSTEM_QUEST_BEFORE_PROGRESS);
			}
		}
		else
		{
			m_progressCol.enabled = false;
			m_progressLabel.color = m_progressBack.color = OFF_BUTTON_COLOR;
			m_progressLabel.text = StringTable.GetStringTable (StringTable.TableData.SYSTEM_QUEST_BEFORE_PROGRESS);
		}
	}

	/// <summary>
	/// Linear search returning the first bar whose quest id equals m_defaultQuestID, or null if
	/// none does.
	/// </summary>
	private QuestBar GetDefaultQuestBar()
	{
		for(int i = 0; i < m_barList.Count; ++ i)
		{
			if( m_barList[ i ].QuestElement.quest_id == m_defaultQuestID )
			{
				return m_barList[ i ];
			}
		}

		return null;
	}
	
	public override void OnChildClick( GameObject component ) {

		// 初期化終了前は処理できないように
		if( !m_isInit || m_isYesNoSelect )
		{
			// Blocks clicks before Init completes and during a pending progress request.
			return;
		}
		
		switch(component.name) {
		case "ProgressButton":
			StartCoroutine( PushProgressButton() );
			break;
		default:
			break;
		}
	}	

	/// <summary>
	/// Grey (121, 121, 121, opaque) used for the progress button when the selected quest cannot be
	/// tracked.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

	/// <summary>
	/// 進捗確認ボタン
	/// </summary>
	/// <returns>The progress button.</returns>
	IEnumerator PushProgressButton() {
		// Re-checks the quest kind even though the collider is already disabled for these quests,
		// and also respects the detail menu's permit flag.
		if( !m_qdDetailWindow.isControlPermit 
		   || m_selectBar.QuestElement.isGuerrillaRaidQuest 
		   || m_selectBar.QuestElement.isWorldBossQuest 
		   || m_selectBar.QuestElement.isWorldQuest )
		{
			yield break;
		}
		
		// Acts as a toggle: a quest that is not being tracked is sent to the progress manager,
		// while the quest already tracked is suspended with -1.
		if (SceneManager.questProgressManager.progressQuestId != m_selectBar.QuestElement.quest_id)
		{
			// Input stays locked until SetQuestData returns; the label changes only if it reports
			// success.
			isControlEnable( false );				

			yield return SceneManager.questProgressManager.SetQuestData((res) => {
				
				if( res )
				{
					m_progressLabel.text = StringTable.GetStringTable (StringTable.TableData.SYSTEM_QUEST_AFTER_PROGRESS);
					m_progressLabel.color = Color.green;
				}				
			}, 
			m_selectBar.QuestElement,
			m_selectBar.QuestAcceptInfo,
			m_bag,
			m_equip,
			null,
			false );
			
			isControlEnable( true );
		}
		else
		{
			SceneManager.questProgressManager.SuspendQuest(-1);
			m_progressLabel.text = StringTable.GetStringTable (StringTable.TableData.SYSTEM_QUEST_BEFORE_PROGRESS);
			m_progressLabel.color = Color.white;			
		}		
	}
	
	/// <summary>
	/// コントロールの可否設定
	/// </summary>
	/// <param name="_enable">If set to <c>true</c> enable.</param>
	private void isControlEnable( bool _enable )
	{
		// The two flags always move together: this window's block flag and the detail menu's
		// permit flag.
		m_isYesNoSelect = !_enable;
		m_qdDetailWindow.isControlPermit = _enable;
	}


	/// <summary>
	/// The report button action.
	/// </summary>
	private void ReportButtonAction() {
		if( !m_isInit || m_isYesNoSelect )
		{
			return;
		}

		// If the accept NPC cannot be found, nothing happens and the callback stays registered.
		NPCElement acceptNPCInfo = GlobalResources.instance.npcData.find( m_selectBar.QuestElement.accept_npc );
		if( acceptNPCInfo == null ) {
			return;
		}

		// コールバックを上書きするまで2度は呼べないように
		m_qdDetailWindow.reportButtonClickAction = noOpCallback;

		// 「ゲームを閉じない」も選べるようにしたいため
		// 親を閉じずに子どもを閉じるだけの処理を書いている
		gameObject.SetActive (false);
		// Both windows are hidden rather than destroyed, so that choosing No can bring them back
		// with the callback registered again.
		m_qdDetailWindow.gameObject.SetActive(false);
		var dialog = YesNoExec.Create((bool isYes)=>{
			if (isYes) {
				// On Yes the windows remain hidden while the map change runs.
				QuestUtil.QuestReportMapChange (acceptNPCInfo);
			} else {
				gameObject.SetActive (true);
				m_qdDetailWindow.gameObject.SetActive(true);
				// 「報告」ボタンを押された時の処理の登録
				m_qdDetailWindow.reportButtonClickAction = ReportButtonAction;
			}
		}, StringTable.GetStringTable(StringTable.TableData.ST_QUEST_REPORT_YN_DLG_TITLE), StringTable.GetStringTable(StringTable.TableData.ST_QUEST_REPORT_YN_DLG_DESC));
		dialog.SetButtonText(StringTable.GetStringTable(StringTable.TableData.SYSTEM_GENERAL_OK), StringTable.GetStringTable(StringTable.TableData.SYSTEM_GENERAL_CANCEL));
	}

	#region フォーカス設定

	/// <summary>
	/// フォーカスの設定
	/// </summary>
	private void SetFocus()
	{
		// Focus order is every quest bar, then the progress button, then the detail menu's three
		// objects.
		List<GameObject> objList = GetFocusObjList();

		UIFocusableComponent.OperationMode mode = UIFocusableComponent.OperationMode.Cursor;

		m_focusCom = UIFocusableComponent.CreateAndSetFocus(objList.ToArray(),mode, this.gameObject);
	}

	/// <summary>
	/// GetFocusObjListから、フォーカス設定用のオブジェクトリストを取得
	/// </summary>
	/// <returns>フォーカス設定対象のオブジェクトリスト</returns>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();

		for( int i = 0 ; i < m_barList.Count; i ++ )
		{
			objList.Add( m_barList[ i ].gameObject );
		}

		objList.Add (m_progressLabel.transform.parent.gameObject);
		
		// メニューのオブジェクトを追加
		objList.AddRange(this.m_qdDetailWindow.GetFocusObjList());

		return objList;
	}

	#endregion
}
