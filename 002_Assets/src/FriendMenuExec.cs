/*
 * Shows the player's friend list as a paged window. Awake fills the static labels and hides
 * optional buttons. Start waits for InfoUpdate to fetch the list from the server before it builds
 * a fixed pool of bars, the sort pull-down and the focus links. UpdateBar fills the pool with the
 * current page, reading friends through m_SortIndex, which SortFriendList rebuilds. Clicking a
 * bar, or the search, notification or help-book button, hides this window and opens a child window
 * whose callback either shows this one again or closes the whole friend UI through
 * FriendManager.AllDelete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// フレンドメニューウィンドウ
/// </summary>
public class FriendMenuExec : UiPanelControl
{
	//　ソート取得
	private const int SORT_ENTRY = 0;
	/// <summary>
	/// These IDs are the indexes of the names in CreatePullDownSortBar's list, so the index of the
	/// chosen label is used directly as the sort ID.
	/// </summary>
	private const int SORT_LAST_LOGIN = 1;
	private const int SORT_NAME = 2;
	private const int SORT_LV_ASCENDING = 3;
	private const int SORT_LV_DESCENDING = 4;
	private const int SORT_JOB = 5;

	[SerializeField] private UILabel m_TitleLabel = null;
	[SerializeField] private UILabel m_SearchButtonLabel = null;
	[SerializeField] private UILabel m_NotificationsButtonLabel = null;
	[SerializeField] private UILabel m_CloseButtonLabel = null;
	[SerializeField] private UILabel m_FriendCountLabel = null;
	[SerializeField] private UILabel m_CharacterLabel = null;
	[SerializeField] private UILabel m_LastLoginLabel = null;
	[SerializeField] private BarPageControl m_BarPageCtrl = null;
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel = null;

	private List<FriendBar> m_BarList = null;
	private GameObject m_BarPrefab = null;
	private FriendBar m_SelectBar = null;
	private FriendInfo? m_SelectInfo = null;
	/// <summary>
	/// Friends in the order the server returned them; sorting never reorders this array.
	/// </summary>
	private FriendInfo[] m_FriendInfos = null;
	/// <summary>
	/// Maps a display position to an index in m_FriendInfos; for example [1,2,0] shows friend 1
	/// first.
	/// </summary>
	private int[] m_SortIndex = null;
	private int m_SelectPlayerNo = 0;
	private int m_FriendNum = 0;
	/// <summary>
	/// Number of bar objects in the pool and number of friends per page.
	/// </summary>
	private int MAX_BAR_COUNT = 20;
	/// <summary>
	/// Starts at SORT_ENTRY, which matches the identity order that InfoUpdate builds.
	/// </summary>
	private int m_CurrentSortId = 0;
	private UIFocusableComponent m_FocusCom = null;

	public int FriendNum { get { return m_FriendNum; } }

	[SerializeField]
	private PullDownListButton m_SortPullDownButton = null;

	// お助け本ボタン
	[SerializeField] private GameObject m_helpBookButton = null;
	// お助け本情報
	private HelpBookElement helpBookElement = null;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_BarList = new List<FriendBar>();
		m_BarPrefab = Resources.Load<GameObject>("ui/FriendWindow/FriendBar");

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_STARTING_LABEL_ID);
		m_SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_STARTING_SEARCH_FRIEND);
		m_FriendCountLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_STARTING_FRIEND_NUM);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GENERAL_UI_STRINGS_BUTTON_CLOSE);
		m_NotificationsButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PUSH_NOTIFICATIONS);
		m_CharacterLabel.text = StringTable.GetStringTable(StringTable.TableData.GENERAL_UI_STRINGS_CHARACTER);
		m_LastLoginLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_SORT_LOGIN);

		if (!GameSystemBase.IsEnablePushNotifications)
		{
			// Hides the notification button's parent object and centres the close button in the
			// row it leaves.
			m_NotificationsButtonLabel.transform.parent.gameObject.SetActive(false);

			m_CloseButtonLabel.transform.parent.SetLocalPosX(0f);
		}

		{
			var contentInviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.FriendMenuExec);
			if (contentInviteElement.HasValue)
			{
				if (contentInviteElement.Value.isEnable)
				{
					// The help book is looked up only when an invite entry exists for this window
					// and is enabled.
					helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteElement.Value.help_book_id);
				}
			}
			if (helpBookElement == null)
			{ 
				// A hidden button means OnClickHelpBook is never reached without a help book; it
				// checks for null anyway.
				m_helpBookButton.SetActive(false);
			}
		}
	}


	/// <summary>
	/// 初期設定
	/// </summary>
	private IEnumerator Start()
	{
		// The list must be loaded first, because UpdateBar reads m_FriendInfos and m_SortIndex,
		// and SetFocus needs the bars that CreateBar makes.
		yield return InfoUpdate();

		CreateBar();
		CreatePullDownSortBar();

		m_BarPageCtrl.UpdateFunc = (int page) =>
		{
			UpdateBar();
		};

		m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
		{
			ClickBar(bar);
		};
		UpdateBar();

		SetFocus();
	}


	/// <summary>
	/// インスタンス作成
	/// </summary>
	/// <returns></returns>
	public static FriendMenuExec Create()
	{
		var obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/FriendMenuWindow");
		return obj.GetComponent<FriendMenuExec>();
	}



	/// <summary>
	/// 情報取得
	/// </summary>
	private IEnumerator InfoUpdate()
	{
		// Shows a connecting dialog that stays open until the request finishes; it is closed at
		// the end of this method.
		CommonUtilBase.CreateConnectDialog();

		m_FriendInfos = null;

		// フレンドリスト取得
		m_SortIndex = null;
		yield return CommonApi.ListingFriend(
			(FriendInfo[] info) =>
			{
				m_FriendInfos = info;
				m_FriendNum = m_FriendInfos.Length;
				// Each fetch resets the sort index to identity order, so the friends appear in
				// server order.
				m_SortIndex = new int[m_FriendNum];
				for( int i = 0; i < m_SortIndex.Length; ++i )
				{
					m_SortIndex[i] = i;
				}
				// Pads the count to a width of three, so 7 friends shows as "  7" before the slash
				// and the maximum.
				m_FriendCountLabel.text = StringTable.GetStringTable( StringTable.TableData.FRIEND_STARTING_FRIEND_NUM ) + ":" + m_FriendNum.ToString().PadLeft(3, ' ') + "/" + FriendManager.FRIEND_MEMBER_MAX.ToString();

			}, true);

		// Runs after the request, so the page count uses the new friend count; the view then
		// returns to page 1.
		m_BarPageCtrl.CalcMaxPage(m_FriendNum, MAX_BAR_COUNT);

		m_BarPageCtrl.NowPage = 1;

		FriendManager.m_inst.infoGetTime = System.DateTime.Now;

		CommonUtilBase.DeleteConnectDialog();
	}


	/// <summary>
	/// バー作成
	/// </summary>
	private void CreateBar()
	{
		// バー作る
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			FriendBar bar = CommonApiBase.CreatePreUI( m_BarPrefab, m_ScrollBarPanel.BarRoot.transform ).GetComponent<FriendBar>();
			// Lets a drag that starts on a bar scroll the list's draggable panel.
			var _draggablePanelContents = bar.gameObject.AddComponent<UIDragPanelContents>();
			_draggablePanelContents.draggablePanel = m_ScrollBarPanel.draggablePanel;
			m_ScrollBarPanel.AddBar(bar.gameObject);
			m_BarList.Add(bar);
		}

		m_ScrollBarPanel.BarRoot.Reposition();
	}

	public void CreatePullDownSortBar()
	{
		var nameList = new List<string>();
		nameList.Add( StringTable.GetStringTable( StringTable.TableData.FRIEND_SORT_ENTRY ) );
		nameList.Add( StringTable.GetStringTable( StringTable.TableData.FRIEND_SORT_LOGIN ) );
		nameList.Add( StringTable.GetStringTable( StringTable.TableData.FRIEND_SORT_NAME ) );
		nameList.Add( StringTable.GetStringTable( StringTable.TableData.FRIEND_SORT_LV_ASCENDING ) );
		nameList.Add( StringTable.GetStringTable( StringTable.TableData.FRIEND_SORT_LV_DESCENDING ) );
		nameList.Add( StringTable.GetStringTable( StringTable.TableData.FRIEND_SORT_JOB ) );

		// The callback maps the chosen label back to its position in nameList; that position is
		// the sort ID.
		m_SortPullDownButton.Init( nameList, labelName =>
		{
			int sortId = nameList.FindIndex( str => { return str == labelName; } );
			if( 0 <= sortId )
			{
				SortFriendList( sortId );
			}
		} );
	}


	/// <summary>
	/// バー更新
	/// </summary>
	private void UpdateBar()
	{
		// First friend position on the current page; on page 2 with 20 bars per page this is 20.
		var now = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			// With 25 friends, page 2 shows positions 20 to 24 in bars 0 to 4 and hides bars 5 to
			// 19.
			var index = now + i;
			// 現在のページに該当しないバーは非表示
			if (index < m_FriendNum )
			{
				m_BarList[i]._FriendInfo = m_FriendInfos[ m_SortIndex[ index ] ];
				m_BarList[i].gameObject.SetActive(true);

				// フレンドNoが一致した場合はハイライト
				if (m_SelectInfo.HasValue == true && m_SelectInfo.Value.inCharaNo == m_FriendInfos[ m_SortIndex[ index ] ].inCharaNo)
				{
					m_BarList[i].ChangeColor(true);
				}
				else
				{
					m_BarList[i].ChangeColor(false);
				}
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}

		m_ScrollBarPanel.ScrollReset();
	}


	/// <summary>
	/// バー選択
	/// </summary>
	private void ClickBar(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		FriendBar b = obj.GetComponent<FriendBar>();
		if (b == null)
		{
			return;
		}

		// すでに選択されているバーがあれば色を戻す
		if (m_SelectBar != null)
		{
			// Removes the highlight from the bar selected before, so only one bar stays
			// highlighted.
			m_SelectBar.ChangeColor(false);
		}

		// 選択中のバーを変更
		b.ChangeColor(true);
		m_SelectInfo = b._FriendInfo;
		m_SelectBar = b;

		// Back shows this window again; any other result closes the whole friend UI.
		FriendProfileExec.Create((FriendManager.Result res) =>
		{	
			if (res == FriendManager.Result.Back)
			{
				// 表示ON
				gameObject.SetActive(true);
			}
			else
			{
				FriendManager.m_inst.AllDelete();
			}
		}, b._FriendInfo);
		gameObject.SetActive(false);
	}


	/// <summary>
	/// 子供クリック
	/// </summary>
	public override void OnChildClick(GameObject component)
	{

		// Buttons are identified by the name of their GameObject.
		switch( component.name )
		{
			case "CloseButton":			// 閉じるボタン
				FriendManager.m_inst.AllDelete();
				break;

			case "FriendSearchButton":	// 検索ボタン
				// Receives the current friend list; Back shows this window again and every other
				// result closes the friend UI.
				FriendSearchExec.Create(
				  (GameConstants.WindowResult res) =>
				  {
					  switch (res)
					  {
						  case GameConstants.WindowResult.Back:
							  // 表示ON
							  gameObject.SetActive(true);
							  break;

						  default:
							  FriendManager.m_inst.AllDelete();
							  break;
					  }
				  }, m_FriendInfos);
				gameObject.SetActive(false);
				break;

			case "NotificationsButton":	// 通知ボタン
				var controller = new FriendPushNotifications.WindowController();
				// Here OK closes the friend UI and every other result shows this window again, the
				// reverse of the other callbacks.
				controller.Initialize( result =>
				{
					if (result == GameConstants.WindowResult.OK)
					{
						FriendManager.m_inst.AllDelete();
					}
					else
					{
						// 表示ON
						gameObject.SetActive(true);
					}
				});

				controller.CreateMainWindow();
				gameObject.SetActive(false);
				break;

			case "HelpBookButton":
				OnClickHelpBook();
				break;
		}
	}

	private void OnClickHelpBook()
	{
		if (helpBookElement == null)
		{
			return;
		}
		gameObject.SetActive(false);
		// The window is shown again whatever the help window returns.
		HelpContentExec.Create((bool res) =>
		{
			gameObject.SetActive(true);
		}, helpBookElement);
	}

    /// <summary>
    /// 並び替え
    /// </summary>
    /// <param name="_sortId">並び替えID</param>
    void SortFriendList( int _sortId )
    {
        // Choosing the sort already in use does nothing, so the page and selection stay as they
        // are.
        if( m_CurrentSortId == _sortId )
        {
            return;
        }
        m_CurrentSortId = _sortId;

        // ページを1ページ目に
        m_BarPageCtrl.NowPage = 1;
        // プレイヤーNoをリセット
        m_SelectPlayerNo = 0;
        // The selection is cleared because the page resets to 1 and the selected bar may now show
        // a different friend.
        m_SelectBar = null;
        m_SelectInfo = null;
        
        // 現在のデータをソート
        List<FriendInfo> sortList = new List<FriendInfo>( m_FriendInfos );

        switch( m_CurrentSortId )
        {
            // 登録順(先頭から)
            case SORT_ENTRY:
				// The copy keeps server order, so the loop below rebuilds the identity index.
				break;

            // 最後にログインした順
            case SORT_LAST_LOGIN:
                sortList.Sort((FriendInfo _a, FriendInfo _b) => 
                {
                    // Compares b with a, so larger inLogined values come first; login_date, also
                    // in descending order, breaks ties.
                    int result = _b.inLogined.CompareTo( _a.inLogined );

                    if( result == 0 )
                    {
                        result = _b.login_date.CompareTo( _a.login_date );
                    }
                    return result;
                } );
                break;

            // 名前順
            case SORT_NAME:
                sortList.Sort((FriendInfo _a, FriendInfo _b) => { return string.CompareOrdinal(_a.inCharaName, _b.inCharaName ); } );
                break;
                
            // レベル順
            case SORT_LV_ASCENDING:
                // A negative difference puts a first; levels 5, 1 and 3 become 1, 3, 5.
                sortList.Sort((FriendInfo _a, FriendInfo _b) => { return _a.inLevel - _b.inLevel; } );
				break;
				
			case SORT_LV_DESCENDING:
                sortList.Sort((FriendInfo _a, FriendInfo _b) => { return _b.inLevel - _a.inLevel; } );
                break;

            // 職業順
            case SORT_JOB:
                sortList.Sort((FriendInfo _a, FriendInfo _b) => { return _a.inJobNo - _b.inJobNo; } );
                break;
        }

        // ソート情報を作る
        for( int i = 0; i < m_FriendNum; ++i )
        {
            // Inverts the sort: the original index i goes into the slot of that friend's sorted
            // position. Levels [5,1,3] in ascending order give sortList [1,3,5] and m_SortIndex
            // [1,2,0].
            m_SortIndex[ sortList.IndexOf(m_FriendInfos[i]) ] = i;
        }


        // バー更新
        UpdateBar();
    }

    public override void OnBackKey()
    {
        // The back key is ignored while an overlay panel is open.
        if( OverlayUiPanelControl.isExist ){ return; }
        FriendManager.m_inst.AllDelete();
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, gameObject );
        AddFocusEle();
        m_FocusCom.onCancelKeyAction = () =>
        {
            // Cancel only moves focus to the close button; pressing that button closes the window.
            m_FocusCom.SelectObject( m_CloseButtonLabel.transform.parent.gameObject, false );
        };
    }

    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> outObj = new List<GameObject>();

        // Focusable objects in screen order: search button, sort pull-down, every bar, page
        // controls, close button.
        outObj.Add( m_SearchButtonLabel.transform.parent.gameObject );
        outObj.AddRange( m_SortPullDownButton.GetFocusObjList() );

        foreach( FriendBar c in m_BarList )
        {
            outObj.Add( c.gameObject );
        }

        outObj.AddRange( m_BarPageCtrl.GetFocusObjList() );
        outObj.Add( m_CloseButtonLabel.transform.parent.gameObject );

        return outObj;

    }

    public void AddFocusEle()
    {
        // Default left and right moves are turned off; the links below set the moves between
        // items.
        m_FocusCom.disableDefaultLRMove = true;

        for( int i = 0; i < m_BarList.Count; ++i )
        {
            // Each bar links to its neighbours in a vertical chain. The first bar's upper end is
            // the sort pull-down, and the last bar's lower end is the left page arrow.
            GameObject obj1 = ( i > 0 ) ? m_BarList[ i - 1 ].gameObject : m_SortPullDownButton.ButtonObj;
            GameObject obj2 = ( i < m_BarList.Count - 1 ) ? m_BarList[ i + 1 ].gameObject : m_BarPageCtrl.LeftArrowObject;
            m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_BarList[ i ].gameObject, obj1, obj2, null, null ) );
        }

        // The three page controls move up to the last bar and down to the close button, and link
        // to each other in a horizontal cycle.
        m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_BarPageCtrl.LeftArrowObject, m_BarList[ MAX_BAR_COUNT - 1 ].gameObject, m_CloseButtonLabel.transform.parent.gameObject, m_BarPageCtrl.PageInputObject, m_BarPageCtrl.RightArrowObject ) );
        m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_BarPageCtrl.PageInputObject, m_BarList[ MAX_BAR_COUNT - 1 ].gameObject, m_CloseButtonLabel.transform.parent.gameObject, m_BarPageCtrl.RightArrowObject, m_BarPageCtrl.LeftArrowObject ) );
        m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_BarPageCtrl.RightArrowObject, m_BarList[ MAX_BAR_COUNT - 1 ].gameObject, m_CloseButtonLabel.transform.parent.gameObject, m_BarPageCtrl.LeftArrowObject, m_BarPageCtrl.PageInputObject ) );
    }
}
