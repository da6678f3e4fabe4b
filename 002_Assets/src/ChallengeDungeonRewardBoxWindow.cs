/*
 * Shows the reward items stored in one challenge dungeon floor's box as a paged list of ten
 * reusable bars, and lets the player claim one item or all of them. Create makes the window and
 * links it to its parent bag window and a floor number. Start builds the bars, then InfoUpdate
 * fetches the item list and UpdateMaxPage/UpdateBar fill the current page. Picking a bar or
 * pressing the accept button hides this window and the bag, opens a follow-up window, and on
 * return shows both again and reloads their data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChallengeDungeonRewardBoxWindow : UiPanelControl
{
	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_TextLabel;
	[SerializeField] private UILabel m_AcceptButtonLabel;
	[SerializeField] private GameObject m_AcceptButtonObj;
	[SerializeField] private UISprite  m_AcceptButtonBack;

	[SerializeField] private UIGrid				m_Grid;
	[SerializeField] private UIDraggablePanel	m_DraggablePanel;
	[SerializeField] private BarPageControl		m_BarPageCtrl;

	/// <summary>
	/// Grey applied to the accept button's background and label when the page has nothing to claim.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32( 81, 81, 81, 255 );

	/// <summary>
	/// Loaded in Awake and instantiated MAX_BAR_COUNT times by CreateBar; the same bars are
	/// refilled on every page change.
	/// </summary>
	private GameObject m_BarPrefab;
	private List<ChallengeDungeonRewardBoxItemBar> m_BarList;

	/// <summary>
	/// Method name the bars call back on selection, so it must keep matching SelectExec.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	/// <summary>
	/// Scroll panel position and clip range restored on every UpdateBar, so each page opens
	/// scrolled to the top.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3( -15.0f, 0.0f, -1.0f );
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4( 0.0f, 0.0f, 480.0f, 400.0f );
	/// <summary>
	/// Bars per page, which is also the number of bar objects created.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;

	private int m_ToFloorNo;
	private ChallengeDungeonRewardBagWindow m_CDRewardBag;
	private CatalogItemInfo[] m_BoxItems;
	/// <summary>
	/// Set in UpdateBar: true while the page shows only the empty-state bar.
	/// </summary>
	private bool m_IsNotItem;

	protected string title_text { set { m_TitleLabel.text = value; } }

	protected CatalogItemInfo[] box_items { get { return m_BoxItems; } set { m_BoxItems = value; } }

	protected ChallengeDungeonRewardBagWindow cd_reward_bag { set { m_CDRewardBag = value; } }

	protected BarPageControl bar_page_control { get { return m_BarPageCtrl; } }

	public static ChallengeDungeonRewardBoxWindow Create( ChallengeDungeonRewardBagWindow bag_win, int in_floor_no )
	{
		ChallengeDungeonRewardBoxWindow obj
			= CommonApiBase.CreateUi( "UI Root (2D)", "ui/ChallengeDungeon/ChallengeDungeonRewardBoxWindow" ).GetComponent<ChallengeDungeonRewardBoxWindow>();

		// Both fields are set right after creation and before Start runs, so InfoUpdate and
		// UpdateBar can rely on them.
		obj.m_CDRewardBag = bag_win;
		obj.m_ToFloorNo = in_floor_no;
		return obj;
	}

	protected override void Awake( )
	{
		base.Awake();

		m_BarPrefab = (GameObject)Resources.Load( "ui/ChallengeDungeon/ChallengeDungeonRewardBoxItemBar" );
		m_BarList = new List<ChallengeDungeonRewardBoxItemBar>();

		// テキストのセット
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.GEM_DUNGEON_MESSAGE_027 );
		m_TextLabel.text = StringTable.GetStringTable( StringTable.TableData.GEM_DUNGEON_MESSAGE_034 );
		m_AcceptButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.CHALLENGE_DNG_RW_MESSAGE_001 );

		// 位置のセット
		Vector3 pos = this.transform.localPosition;
		// x becomes half the UI root width minus 265, so the window's placement follows the root
		// width; y is kept and z is reset to 0.
		this.transform.localPosition = new Vector3( GameSystemBase.UIRootWidth * 0.5f - 265.0f, pos.y, 0.0f );

		// The page control calls back with the new page number and only the bars are refilled.
		m_BarPageCtrl.UpdateFunc = ( page )=>
		{
			UpdateBar( page );
		};
	}

	private IEnumerator Start( )
	{
		// バーを作成
		CreateBar();

		m_BarPageCtrl.NowPage = 1;
		yield return( InfoUpdate() );
	}

	public Coroutine infoUpdate( )
	{
		return( StartCoroutine( InfoUpdate() ) ); 
	}

	protected virtual IEnumerator InfoUpdate( )
	{
		// Only the first box entry in the response is used, taken as the items for m_ToFloorNo.
		yield return( CommonApi.ChallengeItemListStart( ( res )=>
		{ 
			m_BoxItems = res.infoS[0].itemS; 
		}, m_ToFloorNo ) );

		UpdateMaxPage();
	}

	protected void UpdateMaxPage( )
	{
		int num = m_BoxItems.Length;
		// Pages needed for num items, rounded up, with at least one page: 0 items gives 1, 10
		// gives 11/10 reduced to 1, and 25 gives 3.
		int max_page = num / MAX_BAR_COUNT + 1;
		if( max_page != 1 && num % MAX_BAR_COUNT == 0 )
		{
			max_page--;
		}

		m_BarPageCtrl.MaxPage = max_page;

		// Clamps the current page after the list shrinks, e.g. after claiming items.
		if( m_BarPageCtrl.NowPage > max_page )
		{
			m_BarPageCtrl.NowPage = max_page;
		}

		UpdateBar( m_BarPageCtrl.NowPage );
	}

	protected void UpdateBar( int nowPage )
	{
		int i;
		int mod = 0;
		// First item index for the page: page 2 starts at index 10.
		int offset = ( nowPage - 1 ) * MAX_BAR_COUNT;
		for( i = 0; i < MAX_BAR_COUNT; i++ )
		{
			// アイテム情報が存在するものにはアイテムをセット
			// 存在しないものはアクティブを非アクティブに
			if( offset + i < m_BoxItems.Length && m_BoxItems[ offset + i ].item_amount > 0 )
			{
				mod++;
				m_BarList[ i ].gameObject.SetActive( true );
				m_BarList[ i ].SetItem( m_BoxItems[ offset + i ] );
				m_BarList[ i ].SetLabel( m_BarList[ i ].Element.jpName, string.Empty );
			}
			else
			{
				m_BarList[ i ].gameObject.SetActive( false );
			}
		}

		// アイテム情報が存在しないときに表示するバー
		if( mod <= 0 )
		{
			// When no bar was filled, the first bar is reused in off mode as the "nothing here"
			// row, and the accept button stops taking clicks.
			m_BarList[ 0 ].gameObject.SetActive( true );
			m_BarList[ 0 ].SetOffMode();
			m_IsNotItem = true;
			m_AcceptButtonObj.GetComponent<Collider>().enabled = false;
			m_AcceptButtonBack.color = OFF_BUTTON_COLOR;
			m_AcceptButtonLabel.color = OFF_BUTTON_COLOR;
		}
		else
		{
			m_IsNotItem = false;
			m_AcceptButtonObj.GetComponent<Collider>().enabled = true;
			m_AcceptButtonBack.color = Color.white;
		}

		// リポジション
		m_Grid.Reposition();
		m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
		m_DraggablePanel.DisableSpring();

		// フォーカスの更新
		m_CDRewardBag.UpdateFocus();
	}

	private void CreateBar( )
	{
		int i;
		for( i = 0; i < MAX_BAR_COUNT; i++ )
		{
			// バー生成
			GameObject obj = CommonApiBase.CreatePreUI( m_BarPrefab, m_Grid.transform );

			// ドラッグスクロールコンポーネント追加
			UIDragPanelContents dragObj = obj.AddComponent<UIDragPanelContents>();
			// Lets dragging a bar scroll the shared draggable panel.
			dragObj.draggablePanel = m_DraggablePanel;

			ChallengeDungeonRewardBoxItemBar boxObj = obj.GetComponent<ChallengeDungeonRewardBoxItemBar>();
			boxObj.WindowHalfSize = 200.0f;

			// Selecting a bar sends its CatalogItemInfo to SelectExec on this window.
			boxObj.SetEventReceiver( this.gameObject, SELECT_METHOD_NAME );

			obj.gameObject.SetActive( false );
			m_BarList.Add( boxObj );
		}

		m_Grid.Reposition();
	}

	/// <summary>
	/// アイテム獲得可能
	/// </summary>
	protected virtual void SelectExec( CatalogItemInfo in_item )
	{
		// An item number of 0 or less is ignored, so nothing opens.
		if( in_item.item_no > 0 )
		{
			m_CDRewardBag.gameObject.SetActive( false );
			this.gameObject.SetActive( false );
			ChallengeDungeonRewardAcceptWindow.Create( ( res )=>
			{
				m_CDRewardBag.gameObject.SetActive( true );
				this.gameObject.SetActive( true );

				// Only a confirmed claim reloads this list and the bag; on any other result both
				// windows simply reappear.
				if( res == GameConstants.WindowResult.OK )
				{
					StartCoroutine( InfoUpdate() );
					StartCoroutine( m_CDRewardBag.Init() );
				}
			}, in_item, m_ToFloorNo );
		}
	}

	private IEnumerator AllAcceptTask( System.Action< string, bool, bool > res )
	{
		CommonUtilBase.CreateConnectDialog();
		string success_text = string.Empty;
		string fail_text = string.Empty;
		int exec_cnt = 0;
		int accepted_cnt = 0;
		bool pet_get = false;

		for( int i = 0; i < m_BoxItems.Length; i++ )
		{
			// Entries without an item number or amount are skipped and not counted.
			if( m_BoxItems[ i ].item_no <= 0 || m_BoxItems[ i ].item_amount <= 0 )
			{
				continue;
			}
			exec_cnt++;

			ServerApiResult s_res = ServerApiResult.NG;
			// Each item is claimed with its own server call, waited for one at a time, and always
			// for its full amount.
			yield return CommonApi.ChallengeItemGainStart( ( arg1 )=>{ s_res = arg1; }, m_ToFloorNo, false, m_BoxItems[ i ], (short)m_BoxItems[ i ].item_amount );

			// 名称
			ItemElement ele = GlobalResources.instance.itemData.find( m_BoxItems[ i ].item_no );
			string temp_text = string.Empty;
			// Pets are listed without an amount; any pet, claimed or not, sets the flag passed to
			// the result window.
			if( ele.isPet )
			{
				pet_get = true;
				temp_text = "・" + ele.jpName + "\n";
			}
			else
			{
				temp_text = "・" + ele.jpName + " x" + m_BoxItems[ i ].item_amount + "\n";
			}

			// 獲得できた
			if( s_res == ServerApiResult.GAMEAPIRESULT_OK )
			{
				accepted_cnt++;
				success_text += temp_text;
				SceneManager.questProgressManager.SetTargetItemInfo( ele.itemNo, m_BoxItems[ i ].item_amount );
			}
			else
			{
				// できなかった
				fail_text += temp_text;
			}
		}

		// Counts are equal only when every claim succeeded, including when nothing was attempted
		// (empty success text). Otherwise the callback gets only the lines of the failed items.
		if( exec_cnt <= accepted_cnt )
		{
			// 受け取れるものは受け取った
			res( success_text, true, pet_get );
		}
		else
		{
			// 受け取れないものが数件あった
			res( fail_text, false, pet_get );
		}

		CommonUtilBase.DeleteConnectDialog();
	}

	public override void OnChildClick( GameObject component )
	{
		StartCoroutine( OnClickTask( component ) );
	}

	private IEnumerator OnClickTask( GameObject component )
	{
		// Children are dispatched by GameObject name; clicks on other children do nothing.
		switch( component.name )
		{
		// すべて受け取る
		case "AcceptButton":
			yield return( AllAcceptTask( ( text, success, pet_get )=>
			{
				m_CDRewardBag.gameObject.SetActive( false );
				this.gameObject.SetActive( false );

				ChallengeDungeonRewardAllAcceptWindow.Create( ( res )=>
				{
					if( res == GameConstants.WindowResult.TO_QUEST )
					{
						// Choosing TO_QUEST in the result window destroys the bag instead of
						// restoring both windows.
						m_CDRewardBag.DestroyObj();
					}
					else
					{
						m_CDRewardBag.gameObject.SetActive( true );
						this.gameObject.SetActive( true );

						StartCoroutine( InfoUpdate() );
						StartCoroutine( m_CDRewardBag.Init() );
					}
				}, text, success, pet_get );
			} ) );
			break;
		}
	}

	// フォーカスリスト
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		// All ten bars are included, whether active or not, before the page controls and the
		// accept button.
		foreach( ChallengeDungeonRewardBoxItemBar bar in m_BarList )
		{
			list.Add( bar.gameObject );
		}

		list.AddRange( m_BarPageCtrl.GetFocusObjList() );

		// 「すべて受け取る」ボタンも追加しておく
		list.Add( m_AcceptButtonObj );

		return list;
	}

}
