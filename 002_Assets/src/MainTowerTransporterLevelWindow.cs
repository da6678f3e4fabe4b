/*
 * NGUI window that lists the tower transport destinations reachable from one shop, six per page,
 * and sends the chosen one to the server. Create instantiates the prefab and stores the shop,
 * current field, optional item and result callback. Awake starts Init, which fetches cleared
 * quests, filters the transport table into m_transportIndices, and lets InitBar load the first
 * non-empty page. Picking a bar hides the window and opens a MainTowerTransporterSubmitDialog; its
 * answer either restores the list or ends in Close, which reports to the callback and destroys the
 * window. While the window is hidden, m_backEventSkip blocks the back key and holds auto-guide
 * paging.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Avabel.AutoGuide;

public class MainTowerTransporterLevelWindow : UiPanelControl, IAutoGuideFocusable
{

	private const string LevelBarObjectName = "MainTowerTransporterLevelBar";
	[SerializeField]private UILabel	m_TitleLabel;
	[SerializeField]private UILabel	m_CancelButtonLabel;

	[SerializeField]private UIGrid 		m_BarRoot;

	[SerializeField]private GameObject	m_LeftButton;
	[SerializeField]private GameObject	m_RightButton;
	
	/// <summary>
	/// Bars for the page now on screen; SetTransportLevelInfos destroys and rebuilds them.
	/// </summary>
	private List<MainTowerTransporterLevelBar> levelBarList = new List<MainTowerTransporterLevelBar>();
	
	Vector4 offsetClipRange;
	
	Action<bool>	action;
	int				npcFieldNo;
	int				shop_no;
	
	/// <summary>
	/// -1 means a paid transport. Any other value is an item number sent with the transport
	/// request, and prices are then hidden.
	/// </summary>
	private long	m_UniqueItemNo = -1;

	private const int PAGE_BAR_MAX	= 6;
	/// <summary>
	/// 1-based current page. m_MaxPage is the page count derived from m_transportIndices, though
	/// paging can later shrink it.
	/// </summary>
	private int		m_PageNo	= 1;
	private int		m_MaxPage	= 1;

	private UIFocusableComponent m_FocusCom;
	private bool m_backEventSkip;
	/// <summary>
	/// Indices into mainTowerTransportData.elements that passed Init's filters, in table order.
	/// Page p shows entries (p-1)*6 through p*6-1.
	/// </summary>
	private List<int> m_transportIndices;
	private QuestClearInfo[] m_questClearInfo;		// 全クエストクリア情報

	/// <summary>
	/// mapId of the destination to mark for the auto-guide. It stays null until SetAutoGuideFocus,
	/// so no bar matches before then.
	/// </summary>
	private int? m_autoGuideTargetFieldNo;
	private bool IsItemTransport
	{ get{ return m_UniqueItemNo != -1; } }

	public static MainTowerTransporterLevelWindow	Create()
	{
		GameObject obj 	= (GameObject)Resources.Load( "ui/MainTowerTransporter/MainTowerTransporterLevelWindow" );
		GameObject UIRoot = GameObject.Find(GameConstants.UI_ROOT_PATH );
		GameObject template = NGUITools.AddChild( UIRoot , obj );
		return template.GetComponent<MainTowerTransporterLevelWindow>();
	}

	public static MainTowerTransporterLevelWindow	Create(Action<bool> result , int npc_Field_No , int in_shop_no )
	{
		return Create( result , npc_Field_No , in_shop_no , -1);
	}

	public static MainTowerTransporterLevelWindow	Create(Action<bool> result , int npc_Field_No , int in_shop_no, long uniqueItemNo )
	{
		GameObject obj 	= (GameObject)Resources.Load( "ui/MainTowerTransporter/MainTowerTransporterLevelWindow" );
		GameObject UIRoot = GameObject.Find(GameConstants.UI_ROOT_PATH );
		GameObject template = NGUITools.AddChild( UIRoot , obj );
		MainTowerTransporterLevelWindow window = template.GetComponent<MainTowerTransporterLevelWindow>();
		window.npcFieldNo 	= npc_Field_No;
		window.shop_no		= in_shop_no;
		window.m_UniqueItemNo	= uniqueItemNo;
		window.action 		= result;
		return window;
	}

	IEnumerator Init()
	{
		// Hidden until the destinations are known, so an empty or single-entry list is never
		// shown.
		WindowOFF();

		// 全クエストクリア済みリストの取得(引っかかるクエストがあると演出が飛んでくる可能性があるため別途ここで取得)
		yield return CommonApi.QuestClearListStart((QuestClearListResponse res) => {
			m_questClearInfo = res.infoS;
		});

		var elements = GlobalResources.instance.mainTowerTransportData.elements;
		for (int i = 0; i < elements.Length; i++)
		{

			// 対象の店舗以外の場所は飛べなくする
			if (elements[i].shop_no != shop_no) continue;

			// 現在地は飛べなくする
			if (elements[i].mapId == npcFieldNo) continue;
			
			//クエストクリアチェック
			if(CheckUnlockQuestClear( elements[i] ) == false) continue;

			m_transportIndices.Add(i);
		}

		m_MaxPage = m_transportIndices.Count / PAGE_BAR_MAX;
		// Ceiling division. For 13 destinations, 13/6 = 2 and the remainder of 1 adds a page,
		// giving 3; 12 destinations give exactly 2.
		if(( m_transportIndices.Count % PAGE_BAR_MAX) != 0 ) m_MaxPage++;

		// スクロールバー初期化
		yield return InitBar();
		// With 0 or 1 destinations, InitBar has already closed the window or opened the
		// confirmation directly. The list is shown only for two or more.
		if( levelBarList.Count >= 2 )
		{
			WindowON();
		}
		
		yield break;
	}

	IEnumerator InitBar()
	{
		CommonUtilBase.CreateConnectDialog();
		
		//所持金受け取り
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(packet => {
			// Refreshes the player's money so the submit dialog shows a current balance.
			PlayerController.inst.playerStatus.UpdateStatus(packet);
		}, new ChrStatRequestPacket());

		//転送バーリスト生成
		while( m_PageNo <= m_MaxPage )
		{
			yield return SetTransportLevelInfos((m_PageNo - 1) * PAGE_BAR_MAX );

			if(levelBarList.Count == 0)
			{
				// 表示されるべき情報がなかったので取り直し
				m_PageNo ++;
				continue;
			}
			break;
		}
		CommonUtilBase.DeleteConnectDialog();
		
		//転送先がなかった場合
		if( levelBarList.Count == 0 )
		{
			//転送遷移先なしメッセージウインドウを表示。
			OkWindowExec wnd = OkWindowExec.Create( ( res ) => { } ,
			                                 StringTable.GetStringTable(StringTable.TableData.TOWN_TRANSPORTER_CAPTION ) ,
			                                 StringTable.GetStringTable(StringTable.TableData.TOWN_TRANSPORTER_NO_DESTINATION ) );
			yield return new WaitWhile( () => wnd != null );

			Close(false);
			
			yield break;
		}
		else if( levelBarList.Count == 1 )
		{
			// A single destination skips the list. isClose true makes refusing the confirmation
			// close the whole window.
			CreateSubmitDialog( levelBarList[0] , true );
		}
	}
	
	/// <summary>
	/// Opens the confirmation for one bar, with prices shown only for paid transports. isClose
	/// decides what a refusal or error message leads to: Close(false), or the list shown again. On
	/// Yes, MainTowerTransportStart is sent with the bar's transportId, this window and the item
	/// number. A parameter error closes with true; a money error or any other result shows a
	/// message and then closes or restores.
	/// </summary>
	private void CreateSubmitDialog( MainTowerTransporterLevelBar bar , bool isClose )
	{
		MainTowerTransporterSubmitDialog.Create( ( isOk ) =>
		{
			if( isOk == false)
			{
				if( isClose == true ) Close( false );
				else WindowON();
				return;
			}
			
			CommonUtilBase.CreateConnectDialog();
			CommonApi.MainTowerTransportStart( ( result ) =>{
				
				CommonUtilBase.DeleteConnectDialog();
				switch( result )
			    {
				case ServerApiResult.TransportParamErr:	//パラメータ異常
					Close(true);
					break;
				case ServerApiResult.TransportOSaifuOverErr:	//所持金異常
					OkWindowExec.Create( ( res ) => {
						if( isClose == true ) Close( false );
						else WindowON();
					} , StringTable.GetStringTable(StringTable.TableData.TOWN_TRANSPORTER_CAPTION ) , 
					                    StringTable.GetStringTable(StringTable.TableData.TOWN_TRANSPORTER_MONEY_SHORT ));
					break;
				default:
					OkWindowExec.Create( ( res ) => {
						if( isClose == true ) Close( false );
						else WindowON();
					} , StringTable.GetStringTable(StringTable.TableData.TOWN_TRANSPORTER_CAPTION ) , 
					                    StringTable.GetStringTable(StringTable.TableData.TOWN_TRANSPORTER_FAILED ));
					break;
				}
				
			} , bar.TransportLevelInfo.transportId , this , m_UniqueItemNo);
		} , bar.TransportLevelInfo , !IsItemTransport);
	}

	protected override void Awake()
	{
		base.Awake();

		m_TitleLabel.text		= StringTable.GetStringTable( StringTable.TableData.TOWN_TRANSPORTER_TITLE );
		m_CancelButtonLabel.text= StringTable.GetStringTable( StringTable.TableData.CANCEL );

		// Created before Init starts, because StartCoroutine runs Init's first steps at once and
		// Init later fills this list.
		m_transportIndices = new List<int>();

		StartCoroutine(Init());
	}

	void Start()
	{
		// Lets the page buttons route their clicks into OnChildClick.
		m_LeftButton.AddComponent<UiComponentControl>().panelControll	= this;
		m_RightButton.AddComponent<UiComponentControl>().panelControll	= this;
	}
	
	void Update()
	{
		// Logging out closes the window and reports true to the callback, the same value as a
		// parameter error.
		if(NetManager.inst.isLogin == false )
		{
			//Loginしていない。
			Close(true);
		}
	}

	void WindowOFF()
	{
		// While this is true, OnBackKey does nothing and MoveFocusPage waits.
		m_backEventSkip = true;
		CommonUtilBase.SetChildActiveRecursively( gameObject , false );
	}
	
	void WindowON()
	{
		m_backEventSkip = false;
		CommonUtilBase.SetChildActiveRecursively( gameObject , true );
	}
	
	void Close(bool _action)
	{
		if( action != null) action(_action);
		Destroy(gameObject);
	}

	// クエストクリアチェック
	private bool CheckUnlockQuestClear( MainTowerTransportElement element )
	{
		// 解除条件が空ならOK
		if(element.unlock_quest_id1 <= 0 && element.unlock_quest_id2 <= 0)
		{
			return true;
		}
		// クエスト情報がなければ不許可
		if(m_questClearInfo == null)
		{
			return false;
		}

		// Each unlock id that is set must appear in the cleared list. The second lookup runs only
		// if the first id is unset or was found, so index ends at -1 when either set id is
		// missing. For example, with id1 = 10 cleared and id2 = 20 not, the second search
		// overwrites index with -1 and the destination is rejected.
		int index = -1;
		if(element.unlock_quest_id1 > 0)
		{
			index = Array.FindIndex(m_questClearInfo, (info) => { return info.quest_id == element.unlock_quest_id1; });
		}
		if(element.unlock_quest_id2 > 0 && (element.unlock_quest_id1 <= 0 || index >= 0))
		{
			index = Array.FindIndex(m_questClearInfo, (info) => { return info.quest_id == element.unlock_quest_id2; });
		}

		return index >= 0;
	}

	IEnumerator SetTransportLevelInfos(int startIndex)
	{
		//以前のバーを削除
		foreach(MainTowerTransporterLevelBar obj in levelBarList )
		{
			// Detaching first keeps the old bars out of the grid's reposition, because Destroy
			// only takes effect at the end of the frame.
			obj.gameObject.transform.parent = null;
			Destroy( obj.gameObject );
		}
		levelBarList.Clear();

		int homeFieldNo = NetManager.inst.homeFieldNo;
		GameObject prefab_bar 	= (GameObject)Resources.Load( "ui/MainTowerTransporter/MainTowerTransporterLevelBar" );

		var elements = GlobalResources.instance.mainTowerTransportData.elements;
		// The loop stops at the page end or the list end. A start index past the list leaves
		// levelBarList empty, which the page loops treat as a cue to try another page.
		for (int i = startIndex; i < m_transportIndices.Count && i < (startIndex + PAGE_BAR_MAX); i++)
		{
			int index = m_transportIndices[i];
			var info = elements[index];

			GameObject barObject = NGUITools.AddChild( m_BarRoot.gameObject , prefab_bar );
			// OnChildClick recognises bars by this name.
			barObject.name = LevelBarObjectName;
			barObject.AddComponent<UiComponentControl>().panelControll		= this;
			MainTowerTransporterLevelBar bar = barObject.GetComponent<MainTowerTransporterLevelBar>();
			levelBarList.Add( barObject.GetComponent<MainTowerTransporterLevelBar>() );
			bar.gameObject.name = LevelBarObjectName;

			//移動コストがかからない場時
			if( IsItemTransport == true )
			{
				bar.SetPriceLabelEnable( false );
			}

			//ホームフィールドの場合、色を変更
			bool isHomaField = false;
			if( info.mapId == homeFieldNo )
			{
				isHomaField = true;
			}

			bar.SetTransportLevelInfo( info , isHomaField);

			// 自動移動先の設定
			if (info.mapId == m_autoGuideTargetFieldNo)
			{
				var focus = UIAutoGuideFocus.Create(barObject.transform);
				focus.DockPosition = UIAutoGuideFocus.DockType.Right;
			}
		}
		m_BarRoot.repositionNow = true;
		// Rebuilt so cursor focus covers the new bars.
		SetFocus();

		yield break;
	}

	public override void OnChildClick(  GameObject component )
	{
		switch (component.name) {
		case LevelBarObjectName:
		{
			MainTowerTransporterLevelBar select = component.GetComponent<MainTowerTransporterLevelBar>();
				
			//表示上の選択解除
			foreach( MainTowerTransporterLevelBar obj in levelBarList )
			{
				obj.IsSelected = false;
			}
				
			//表示上の選択
			select.IsSelected = true;
				
			// Hidden while the confirmation is open; a refusal or error message brings the list
			// back.
			WindowOFF();
				
			CreateSubmitDialog( select , false );
		}
			break;
		case "CancelButton":
			Close(false);
			break;
			
		case "LeftButton":
			StartCoroutine(ShowBackPage());
			break;
		case "RightButton":
			StartCoroutine(ShowNextPage());
			break;
		}
	}
	
	private IEnumerator ShowNextPage()
	{
		WindowOFF();
		CommonUtilBase.CreateConnectDialog();

		int maxPageTemp = m_PageNo;

		do
		{
			m_PageNo++;
			// Past the last page, m_MaxPage is cut back to the page the search began on and paging
			// wraps to 1. The loop keeps loading until a page has bars.
			if(m_PageNo > m_MaxPage)
			{
				//最終ページまで移動先がなかったので取り直し
				m_MaxPage = maxPageTemp;
				m_PageNo = 1;
			}
			yield return SetTransportLevelInfos((m_PageNo - 1) * PAGE_BAR_MAX );
		}
		while(levelBarList.Count == 0);

		CommonUtilBase.DeleteConnectDialog();

		WindowON();
	}
	
	private IEnumerator ShowBackPage()
	{
		WindowOFF();
		CommonUtilBase.CreateConnectDialog();

		bool maxPageUpdateFlag = false;
		
		do
		{
			m_PageNo--;
			// Before page 1, paging wraps to m_MaxPage. The first non-empty page reached after
			// that wrap becomes the new m_MaxPage.
			if(m_PageNo <= 0 )
			{
				m_PageNo = m_MaxPage;
				maxPageUpdateFlag = true;
			}
			yield return		SetTransportLevelInfos((m_PageNo - 1) * PAGE_BAR_MAX );

			//最終ページ更新
			if(levelBarList.Count > 0 && maxPageUpdateFlag ) m_MaxPage = m_PageNo;
		}
		while(levelBarList.Count == 0);

		CommonUtilBase.DeleteConnectDialog();
		
		WindowON();
	}

	public override void OnBackKey()
	{
		// The back key is ignored while a sub-dialog or page load has the window hidden.
		if(m_backEventSkip) { return; }
		Close(false);
	}

	// フォーカスのセット
	private void SetFocus()
	{
		// 初期化済みなら、一旦消して再作成
		GameObject selObj = null;
		if(m_FocusCom) {
			// The previous selection is restored after the rebuild if that object is still alive.
			selObj = m_FocusCom.selectedObject;
			GameObject.Destroy(m_FocusCom.gameObject);
		}
		// オブジェクトリストをここで渡して登録してもらう
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray() , UIFocusableComponent.OperationMode.Cursor , gameObject );
		if(selObj) {
			m_FocusCom.selectedObject = selObj;
		}

		// Cancel moves the cursor to the cancel button instead of closing the window directly.
		m_FocusCom.onCancelKeyAction = delegate{
			// キャンセルボタンを強制的に選択状態にして、コンフリクト防止
			m_FocusCom.SelectObject( m_CancelButtonLabel.transform.parent.gameObject , false );
		};
	}

	// フォーカスをもつコンポーネントのリストを返す
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		// 表示されている LevelBar
		foreach(var levelBar in levelBarList)
		{
			list.Add( levelBar.gameObject );
		}

		// スクロール
		list.Add( m_LeftButton );
		// The cancel button is the parent object of its label.
		list.Add( m_CancelButtonLabel.transform.parent.gameObject );
		list.Add( m_RightButton );
		return list;
	}

	// 自動ガイドのフォーカスを示すマークを付けるパネル
	public void SetAutoGuideFocus(object parameter)
	{
		// Accepts a boxed int, or any value whose text parses as an int.
		m_autoGuideTargetFieldNo = parameter is int ? (int)parameter : int.Parse(parameter.ToString());

		StartCoroutine(MoveFocusPage());
	}

	private IEnumerator MoveFocusPage()
	{
		// サブウィンドウポップアップ中は待機
		while(m_backEventSkip)
		{
			yield return null;
		}

		// Fallback used when the target is not in the list.
		int focusPage = m_PageNo + 1;
		var elements = GlobalResources.instance.mainTowerTransportData.elements;
		for(int i = 0; i < m_transportIndices.Count; ++i)
		{
			int index = m_transportIndices[i];
			var info = elements[index];
			if (info.mapId == m_autoGuideTargetFieldNo)
			{
				// Example: a target at list position 7 gives page 7/6 + 1 = 2.
				focusPage = (i / PAGE_BAR_MAX) + 1;
				break;
			}
		}

		// Set one past the target because ShowBackPage decrements before loading. A target page of
		// 2 becomes 3, and ShowBackPage loads page 2 with its marker. If the target is absent,
		// this is the current page plus 2, so ShowBackPage lands on the page after the current
		// one.
		m_PageNo = focusPage + 1;
		StartCoroutine(ShowBackPage());
	}
}
