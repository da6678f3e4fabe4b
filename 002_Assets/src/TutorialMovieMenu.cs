/*
 * Lists tutorial movies in pages of twenty reusable bars and plays the one the user taps. Awake
 * hides the main UI and collects movie IDs. Start builds the bars once and wires the click and
 * page callbacks, and UpdateBar fills the bars for the current page. A tap hides the menu,
 * highlights the bar and starts a coroutine. By the entry's play style, that coroutine confirms,
 * extends the server session timeout and plays through a web view, an external application or a
 * downloaded file, then resets the timeout and shows the menu again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class TutorialMovieMenu : UiPanelControl {

	/// <summary>
	/// 再生方法
	/// </summary>
	public enum MovieStyle : int
	{
		/// <summary>
		/// PlayStyle from the movie data is cast to this enum, so the numeric order matters: 0 web
		/// view, 1 external application, 2 downloaded local file.
		/// </summary>
		WebViep = 0,		// WEBビュー再生
		Application,		// アプリケーション再生
		Local,				// ゲーム内ダウンロード再生
	}

	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_CloseButtonLabel;

	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;
	[SerializeField] private BarPageControl m_BarPageCtrl;

	/// <summary>
	/// Bar highlighted by the last tap, kept so its background can be reset when another bar is
	/// tapped.
	/// </summary>
	private TutorialMovieBar m_selectBar = null;

	private Color32 SELECT_COLOR = new Color32(0x54, 0xFF, 0x00, 0x50);
	private Color32 NONE_COLOR = new Color32(0x00, 0x00, 0x00, 0xFF);

	/// <summary>
	/// Total movie entries, set in Start; UpdateBar uses it both for the page count and to hide
	/// bars past the end.
	/// </summary>
	private int m_MaxElement = 0;

	/// <summary>
	/// Number of bars created once in CreateBar and reused for every page.
	/// </summary>
	private const int MAX_BAR_COUNT = 20;

	private List<TutorialMovieBar> m_BarList = new List<TutorialMovieBar>();

	struct MovieBar
	{
		public TutorialMovieBar bar;

		public MovieBar(TutorialMovieBar _bar)
		{
			this.bar = _bar;
		}
	}
	List<MovieBar> m_barList = new List<MovieBar>();

	/// <summary>
	/// Movie IDs in list order; entry n of the menu is looked up by m_DataList[n].
	/// </summary>
	List<int> m_DataList = new List<int>();


	/// <summary>メニュー生成</summary>
	public static TutorialMovieMenu Create()
	{
		GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/TutorialMovie/TutorialMovieMenu");
		return obj.GetComponent<TutorialMovieMenu>();
	}

	protected override void Awake() {
		base.Awake();
		// Hiding the main UI also holds back the achievement, inspection and quest-report popups,
		// whose IsPermit requires it, until the menu closes.
		UIManager.MainUIVisible = false;
		m_BarPageCtrl.NowPage = 1 ;
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MENU_TUTORIAL_NAME);
		m_CloseButtonLabel.text =  StringTable.GetStringTable(StringTable.TableData.MESSAGE_CLOSE);
		// Filled in Awake so the IDs exist before Start runs its first UpdateBar.
		GlobalResources.instance.tutorialMovieData.addIdList( ref m_DataList );
	}

	void Start()
	{
		m_MaxElement = GlobalResources.instance.tutorialMovieData.element_count;
		CreateBar();

		m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
		{
			ClickBar( bar );
		};
		m_BarPageCtrl.UpdateFunc = ( page ) =>
		{
			UpdateBar();
		};

		UpdateBar();
	}


	/// <summary>
	/// バー生成
	/// </summary>
	private void CreateBar()
	{
		GameObject pre = (GameObject)Resources.Load("ui/TutorialMovie/TutorialMovieBar");
		for( int i = 0;i < MAX_BAR_COUNT;++i )
		{
			GameObject bar_obj = CommonApiBase.CreatePreUI(pre,m_ScrollBarPanel.BarRoot.transform);
			TutorialMovieBar bar = bar_obj.GetComponent<TutorialMovieBar>();
			InitBar( bar );
			MovieBar mBar = new MovieBar( bar );
			m_barList.Add( mBar );
			m_ScrollBarPanel.AddBar( bar.gameObject );
		}
		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>
	/// バー初期化
	/// </summary>
	/// <param name="bar"></param>
	private void InitBar( TutorialMovieBar bar )
	{
		float fCellWidth = m_ScrollBarPanel.BarRoot.cellWidth;
		float fCellHeight = m_ScrollBarPanel.BarRoot.cellHeight;
		// The sliced sprite and the collider are sized to the grid cell so the visible bar and its
		// click area match.
		bar.GetComponentInChildren<UISlicedSprite>().transform.localScale = new Vector3( fCellWidth ,fCellHeight , 1f );
		bar.GetComponent<BoxCollider>().size = new Vector3( fCellWidth , fCellHeight , 1f );

		bar.BackGround.color = NONE_COLOR;

		// Lets a drag that starts on a bar scroll the owning draggable panel.
		UIDragPanelContents drag_panel = bar.gameObject.AddComponent<UIDragPanelContents>();
		drag_panel.draggablePanel = m_ScrollBarPanel.GetComponent<UIDraggablePanel>();
	}

	/// <summary>
	/// バー更新
	/// </summary>
	private void UpdateBar()
	{
		// First entry of the page: with NowPageAsIdx 1 and 27 entries, data_st is 20, bars 0 to 6
		// show entries 20 to 26 and bars 7 to 19 are hidden.
		int data_st = m_BarPageCtrl.NowPageAsIdx * TutorialMovieMenu.MAX_BAR_COUNT;
		m_BarPageCtrl.CalcMaxPage( m_MaxElement , TutorialMovieMenu.MAX_BAR_COUNT );

		TutorialMovieData data = GlobalResources.instance.tutorialMovieData;

		for( int i = 0;i < TutorialMovieMenu.MAX_BAR_COUNT ;++i )
		{
			if( (i + data_st) < m_MaxElement )
			{
				TutorialMovieElement element = null;
				element = data.find( m_DataList[i + data_st] );

				if( element != null )
				{
					// バーデータ登録
					m_barList[i].bar.CategoryName = element.Name;
					m_barList[i].bar.CategoryNo = element.Id;

					// アクティブにしておく
					m_barList[i].bar.gameObject.SetActive( true );
				}
			}
			else
			{
				// 表示させない
				m_barList[i].bar.gameObject.SetActive( false );
			}

			m_barList[i].bar.UILableColor = new Color( 1f , 1f , 1f );
		}

		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>
	/// バークリック
	/// </summary>
	/// <param name="bar">クリックしたバー</param>
	private void ClickBar( GameObject obj )
	{
		// The menu stays hidden while a movie is chosen or played; the no-data path and each play
		// coroutine reactivate it when they finish.
		this.gameObject.SetActive( false );

		TutorialMovieBar bar = obj.GetComponent<TutorialMovieBar>();
		if( m_selectBar != null )
		{
			m_selectBar.BackGround.color = NONE_COLOR;
		}
		bar.BackGround.color = SELECT_COLOR;

		// 検索
		CommonUtilBase.StartCoroutine(PlayMovie( GlobalResources.instance.tutorialMovieData.find( bar.CategoryNo ) ));
		m_selectBar = bar;
	}

	/// <summary>
	/// ムービー再生
	/// </summary>
	private IEnumerator PlayMovie( TutorialMovieElement data )
	{
		// 再生データなし
		if( data == null ){ this.gameObject.SetActive( true ); yield break; }

		switch( (TutorialMovieMenu.MovieStyle)data.PlayStyle )
		{
			// WEBビューで再生
			case TutorialMovieMenu.MovieStyle.WebViep:
				// Play coroutines are started through CommonUtilBase because this menu's
				// GameObject was just deactivated, and Unity cannot run coroutines on an inactive
				// object.
				CommonUtilBase.StartCoroutine(PlayWeb( data )); yield break;

			// アプリケーションで再生
			case TutorialMovieMenu.MovieStyle.Application:
				CommonUtilBase.StartCoroutine(PlayApp( data )); yield break;

			// ローカルで再生
			case TutorialMovieMenu.MovieStyle.Local:
				CommonUtilBase.StartCoroutine(PlayLocal( data )); yield break;
		}
	}

	/// <summary>
	/// WEBビューで再生
	/// </summary>
	private IEnumerator PlayWeb( TutorialMovieElement data )
	{
		// Set by the confirmation callback: bLoadWait clears when the user answers, and bPlayMovie
		// holds the answer.
		bool bLoadWait = true;
		bool bPlayMovie = false;
		// 確認
		yield return YesNoExec.Create( (bool result) =>
		{
			bPlayMovie = result;
			bLoadWait = false;
		}, data.Name, StringTable.GetStringTable(StringTable.TableData.MESSAGE_PLAYMOVIE));

		while( bLoadWait ){ yield return null; }

		// キャンセルされた
		if( bPlayMovie == false ){ this.gameObject.SetActive( true ); yield break; }

		// サーバータイムアウト設定をムービー再生時間に延ばす
		CommonApi.SetServerSessionTimeOut( data.PlayTime );
		
		// WEBビュー作成
		PaidShop.PaidShopWebViewWindow web = PaidShop.PaidShopWebViewWindow.MovieWeb( data.Path , -500f );
		
		// Waits each frame while the window reference is non-null; if the local player dies, the
		// view is closed and the reference cleared, ending the wait.
		while( web != null )
		{
			// 自プレイヤーが死んだ
			if( NetManager.inst.mainPlayer.FieldPlayerCtrl.IsDead )
			{
				web.CloseWebView();
				web = null;
			}
			
			yield return null;
		}

		// サーバータイムアウト設定を戻す
		CommonApi.SetServerSessionTimeOut( 0 );

		this.gameObject.SetActive( true );
	}

	/// <summary>
	/// アプリケーションで再生
	/// </summary>
	private IEnumerator PlayApp( TutorialMovieElement data )
	{
		bool bLoadWait = true;
		bool bPlayMovie = false;
		// 確認
		yield return YesNoExec.Create( (bool result) =>
		{
			bPlayMovie = result;
			bLoadWait = false;
		}, data.Name, StringTable.GetStringTable(StringTable.TableData.MESSAGE_PLAYMOVIE));

		while( bLoadWait ){ yield return null; }

		// キャンセルされた
		if( bPlayMovie == false ){ this.gameObject.SetActive( true ); yield break; }

		// サーバータイムアウト設定をムービー再生時間に延ばす
		CommonApi.SetServerSessionTimeOut( data.PlayTime );
		
		// WEBビュー作成
		PaidShop.PaidShopWebViewWindow.MovieWeb( data.Path );
		
		// サーバータイムアウト設定を戻す
		CommonApi.SetServerSessionTimeOut( 0 );
		
		// This path keeps no window to wait on, so the timeout is reset right after opening.
		this.gameObject.SetActive( true );
	}

	/// <summary>
	/// ローカルで再生
	/// </summary>
	private IEnumerator PlayLocal( TutorialMovieElement data )
	{
		bool bLoadWait = true;
		bool bPlayMovie = false;
		// 確認
		yield return YesNoExec.Create( (bool result) =>
		{
			bPlayMovie = result;
			bLoadWait = false;
		}, data.Name, StringTable.GetStringTable(StringTable.TableData.MESSAGE_PLAYMOVIE));

		while( bLoadWait ){ yield return null; }

		// キャンセルされた
		if( bPlayMovie == false ){ this.gameObject.SetActive( true ); yield break; }


		// The download source joins the resource server URL with the entry's path; the same path
		// under the temporary cache folder is the local copy.
		string url = ServerInfo.currentServerInfo.ResourceServerDataUrl + data.Path;
		string fileName = Application.temporaryCachePath + "/" + data.Path;

		// サーバータイムアウト設定をムービー再生時間に延ばす
		CommonApi.SetServerSessionTimeOut( data.PlayTime );
		
		FullScreenMovieControlMode playControlMode = (FullScreenMovieControlMode)data.ControlMode;

		// The user is asked whether to download only when no cached copy exists.
		if( !File.Exists( fileName ) )
		{
			bLoadWait = true;
			// ダウンロードするか確認する
			yield return YesNoExec.Create( (bool result) =>
			{
				if( result == true )
				{
					// ダウンロード開始
					CommonUtilBase.StartCoroutine( WWWUtil.LoadWWWInterruption( (complete) => {
						bLoadWait = complete;
					}, url, fileName, true, 0 ));
				}
				else
				{
					// Declining clears the wait flag, so the file is still missing and playback is
					// skipped.
					bLoadWait = false;
				}
			}
			,StringTable.GetStringTable(StringTable.TableData.MESSAGE_PLAYMOVIELOCAL),"aa");

			// Afterwards playback happens only if the file now exists, so a declined download
			// falls straight through to the timeout reset.
			while( bLoadWait ){ yield return null; }
		}

		// ファイルが存在している
		if( File.Exists(fileName) )
		{
			// ムービー再生
			yield return Handheld.PlayFullScreenMovie( "file://" + fileName ,Color.black , playControlMode );
		}

		// サーバータイムアウト設定を戻す
		CommonApi.SetServerSessionTimeOut( 0 );
		
		this.gameObject.SetActive( true );
	}

	/// <summary>
	/// The back key does the same as the close button: it restores the main UI hidden in Awake and
	/// destroys the menu.
	/// </summary>
	public override void OnBackKey ()
	{
		UIManager.MainUIVisible = true;
		DestroyImmediate( this.gameObject );
	}

	bool m_isClick = false;
	public override void OnChildClick( GameObject component)
	{
		if( m_isClick ) return ;
		m_isClick = true;
		StartCoroutine( OnChildTask( component ) );
	}
	IEnumerator OnChildTask( GameObject component )
	{
		switch(component.name)
		{
		case "CloseButton":
			UIManager.MainUIVisible = true;
			DestroyImmediate( this.gameObject );
			break;
		}
		
		m_isClick = false;
		yield return null;
	}
}
