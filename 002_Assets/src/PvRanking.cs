/*
 * Shows a PvP ranking window: ten reusable ranking bars are built once, a ranking list is fetched
 * from the server for the chosen view (overall, per job, or league current or last), sorted, and
 * paged ten entries at a time. Awake fills the popups and creates the bars, and Start may switch
 * to the league layout, waits for the first InfoUpdate, then builds cursor focus. The popup
 * handlers change the shared selection fields and rerun InfoUpdate, which refills m_Ranking for
 * UpdateBar and the page control. Closing, the back key or a profile result reports through the
 * callback given at creation and destroys the window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UGUI.DungeonController;

/// <summary>
/// PVランキング画面
/// </summary>
public class PvRanking : UiPanelControl
{
	//プレイヤー一覧バーの最大数
	private readonly int	MAX_BAR_COUNT = 10;
	//タイトル
	[SerializeField]
	private UILabel		TitleLabel;
	[SerializeField]
	private UILabel		LeftTitleLabel;
	//決定ボタン
	[SerializeField]
	private UILabel		CloseLabel;
	//自分の順位
	[SerializeField]
	private UILabel		myRankLabel;
	//自分の名前
	[SerializeField]
	private	UILabel		myNameLabel;
	//自分のレベル
	[SerializeField]
	private	UILabel		myLevelLabel;
	//自分のpoint
	[SerializeField]
	private	UILabel		myPointLabel;
	//自分のリーグランク
	[SerializeField]
	private UISprite	myLeagueRankSprite;
	//ページ送りボタン
	[SerializeField]
	private BarPageControl	m_BarPageCtrl;
	//ソート
	[SerializeField]
	private ScrollBarPanel_lambda	m_ScrollBarPanel;
	//カテゴリコンボボックス
	[SerializeField]
	private PvPopUpList		m_CategoryPopup;
	//職業コンボボックス
	[SerializeField]
	private PvPopUpList		m_FeaturePopup;
	//職業リストを表示するかどうか
	[SerializeField]
	private GameObject		m_FeatureListDisp;
	//リーグ内ランキングカテゴリコンボボックス
	[SerializeField]
	private PvPopUpList		m_LeagueRankingTypePopup;
	//リーグ内ランキングカテゴリリストを表示するかどうか
	[SerializeField]
	private GameObject		m_LeagueRankingTypeListDisp;
	//リーグ内ランキングコンボボックス
	[SerializeField]
	private PvPopUpList		m_LeagueRankingPopup;
	//リーグ内ランキングリストを表示するかどうか
	[SerializeField]
	private GameObject		m_LeagueRankingListDisp;
	//レベル
	[SerializeField]
	private UILabel			m_LevelTitleLabel;

	//プレイヤー一覧バーリスト
	private List<PlayerRankingBar>	m_BarList;
	//プレイヤー一覧バープレハブ
	private GameObject			m_BarPrefab;
	//PVランキング
	private PvpTotalRanking[]	m_Ranking;
	//カテゴリリスト
	private CompactDictionary<string, int>	m_FeatureList;
	//現在表示しているカテゴリ
	private enum SEARCH_CATEGORY
	{
		ALL,
		FEATURE,
		LEAGUE,
	}
	/// <summary>
	/// Drives which request InfoUpdate sends, the title, the rank number shown on each bar and the
	/// focus links; the popup handler sets only ALL or FEATURE, and LEAGUE is set only in Start.
	/// </summary>
	private SEARCH_CATEGORY		m_NowCategory;
	//現在の検索職業
	private int					m_NowFeature = GameConstants.FEATURE_ID_NOVICE;
	//GETしたかどうか
	private bool				m_InfoUpdate;
	//フォーカス制御コンポーネント
	private UIFocusableComponent	m_MenuFocusCom;
	private UIFocusableComponent	m_RankFocusCom;

	//終了時に呼ぶコールバック
	private System.Action<bool> m_Result;

	//lmlが有効かどうか
	private bool m_enableLeagueMode = false;
	/// <summary>
	/// Set only by CreateForLeague, and it takes effect only when league mode is also enabled.
	/// </summary>
	private bool m_leagueOnly = false;
	private LeagueUtil.RankingType m_nowLeagueRankingType;
	/// <summary>
	/// Holds the display text of the selected league ranking popup item; InfoUpdate compares it
	/// with string table text to choose between the current and the last league ranking.
	/// </summary>
	private string m_nowLeagueRanking;

	/// <summary>
	/// Instantiates the window prefab under the 2D UI root and stores the callback, which later
	/// receives true when a profile closes with Close and false on the close button or the back
	/// key.
	/// </summary>
	public static PvRanking Create( System.Action<bool> res )
	{
		//読み込んだprefabよりUIを生成
		PvRanking pvRanking = CommonApiBase.CreateUi("UI Root (2D)", "ui/PvController/PvRankingWindow").GetComponent< PvRanking >();
		pvRanking.m_Result = res;
		return pvRanking;
	}

	/// <summary>
	/// Same as Create but also sets m_leagueOnly, which only Start reads, so the window opens in
	/// the league layout when league mode is enabled.
	/// </summary>
	public static PvRanking CreateForLeague(System.Action<bool> res)
	{
		//読み込んだprefabよりUIを生成
		PvRanking pvRanking = CommonApiBase.CreateUi("UI Root (2D)", "ui/PvController/PvRankingWindow").GetComponent<PvRanking>();
		pvRanking.m_Result = res;
		pvRanking.m_leagueOnly = true;
		return pvRanking;
	}

	protected override void Awake()
	{
		base.Awake();

		// Read once here; it decides both whether the league popups get items below and whether
		// GetFocusObjList adds them to the cursor order.
		m_enableLeagueMode = LeagueUtil.IsEnableLeagueMode();

		//バーリスト生成
		m_BarList = new List< PlayerRankingBar >();
		//バープレハブをリソースから読み込む
		m_BarPrefab = Resources.Load( "ui/PvController/PlayerRankingBar" ) as GameObject;
		//カテゴリ
		m_NowCategory = SEARCH_CATEGORY.ALL;
		//職業
		m_NowFeature = GameConstants.FEATURE_ID_NOVICE;
		//カテゴリリスト
		m_FeatureList = new CompactDictionary<string, int>();

		//タイトル
		TitleLabel.text = GetTitleString();
		//レベル表記
		LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_LEVEL);
		//決定ボタン
		CloseLabel.text = StringTable.GetStringTable( StringTable.TableData.PVP_RANKING_CLOSE );

		//カテゴリコンボ
		m_CategoryPopup.items.Clear();
		m_CategoryPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_ALL));//全体
		m_CategoryPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_FEATURE));//職業別
		m_CategoryPopup.selection = StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_ALL);//全体

		//職業リストを取得
		m_FeaturePopup.items.Clear();
		string str = string.Empty;
		foreach(var element in GlobalResources.instance.featuresData.GetFirstJobElements(true))
		{
			//初期クラスだけ追加します
			if(element.jobRank > 1)
				continue;

			//初心者以外は表示名が違うので、その対応
			string elementName = string.Empty;
			// The novice keeps its raw name while other jobs go through a string table template;
			// the resulting display text is the key ChangeFeature uses to map a popup selection
			// back to a job id.
			if(element.id == GameConstants.FEATURE_ID_NOVICE)
			{
				elementName = element.name;
			}
			else
			{
				elementName = string.Format(StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_FEATURE_NAME),element.name);
			}
			

			m_FeaturePopup.items.Add(elementName);
			// If two jobs produce the same display text, both appear in the popup but only the
			// first job id is stored for that text.
			if(!m_FeatureList.ContainsKey(elementName))
			{
				m_FeatureList.Add(elementName, element.id);
			}
			// Keeps the first added name so the popup starts on the first listed job; if no job
			// passes the rank filter the selection is the empty string.
			if(str == string.Empty)
			{
				str = elementName;
			}
		}
		m_FeaturePopup.selection = str;
		// The job popup stays hidden until the category becomes FEATURE or the league type becomes
		// Job.
		m_FeatureListDisp.SetActive(false);

		//リーグ内ランキング種別コンボボックス
		m_nowLeagueRankingType = LeagueUtil.RankingType.Total;
		m_LeagueRankingTypePopup.items.Clear();
		m_LeagueRankingTypeListDisp.SetActive(false);
		//リーグ内ランキングコンボボックス
		m_nowLeagueRanking = string.Empty;
		m_LeagueRankingPopup.items.Clear();
		m_LeagueRankingListDisp.SetActive(false);

		// The league rank sprite stays hidden until InfoUpdate receives league data for the
		// player.
		myLeagueRankSprite.enabled = false;

		// lmlが有効な場合のみ、リーグランキングを表示
		if (m_enableLeagueMode)
		{
			m_nowLeagueRankingType = LeagueUtil.RankingType.Total;
			m_LeagueRankingTypePopup.items.Add(StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_ALL));//全体
			m_LeagueRankingTypePopup.items.Add(StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_FEATURE));//職業別
			m_LeagueRankingTypePopup.selection = StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_ALL);//全体
			// Starting on the CURRENT text makes the first league fetch request the current
			// ranking; with league mode off this field stays empty.
			m_nowLeagueRanking = StringTable.GetStringTable(StringTable.TableData.PVP_LEAGUE_RANKING_CURRENT);
			m_LeagueRankingPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.PVP_LEAGUE_RANKING_CURRENT));//現在
			m_LeagueRankingPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.PVP_LEAGUE_RANKING_LAST));//前回
			m_LeagueRankingPopup.selection = StringTable.GetStringTable(StringTable.TableData.PVP_LEAGUE_RANKING_CURRENT);//現在
		}

		//ランキングバー生成
		CreateBar();

		//ページ送り
		m_BarPageCtrl.UpdateFunc = ( int page ) => {
			//最新のバーを反映
			UpdateBar();
		};
		//ソート
		m_ScrollBarPanel.BarClickFunc = ( GameObject bar ) => {
			//バーをクリック
			ClickBar( bar );
		};
	}

	/// <summary>
	/// Runs as a coroutine, so SetFocus happens only after the first InfoUpdate finishes and
	/// m_MenuFocusCom exists from then on.
	/// </summary>
	private IEnumerator Start()
	{

		// Both flags are needed; otherwise the window keeps the normal ALL or FEATURE layout.
		if (m_leagueOnly && m_enableLeagueMode)
		{
			m_NowCategory = SEARCH_CATEGORY.LEAGUE;
			//カテゴリコンボ
			m_CategoryPopup.items.Clear();
			m_CategoryPopup.gameObject.SetActive(false);
			m_LeagueRankingTypeListDisp.SetActive(true);
			m_LeagueRankingListDisp.SetActive(true);
			// Places the job popup 100 units below the league ranking popup, where the hidden
			// category popup would leave a gap, and keeps the padding x while setting y to 5.
			m_FeatureListDisp.transform.localPosition = m_LeagueRankingListDisp.transform.localPosition + new Vector3(0,-100,0);
			m_FeaturePopup.padding = new Vector2(m_FeaturePopup.padding.x,5);
		}

		//情報取得
		yield return InfoUpdate();

		//フォーカス設定
		SetFocus();
	}


	/// <summary>
	/// 情報を取得し更新する
	/// </summary>
	/// <returns></returns>
	private IEnumerator InfoUpdate()
	{
		// Acts as a busy flag: a call made while a fetch is running returns at once, so
		// overlapping selection changes never start parallel requests.
		if( m_InfoUpdate )
		{
			yield break;
		}
		// The connect dialog and the busy flag stay up for the whole fetch and are both cleared at
		// the end.
		CommonUtilBase.CreateConnectDialog();
		m_InfoUpdate = true;

		// Recomputed on every fetch because the category, job or league selections may have
		// changed since Awake.
		TitleLabel.text = GetTitleString();

		// Stays false outside league mode; later it decides what the player's own row shows when
		// the player is not in the list.
		bool last_league_ranking_get = false;
		if (m_NowCategory != SEARCH_CATEGORY.LEAGUE)
		{
			// リーグランキング以外の処理
			myLeagueRankSprite.enabled = false;
			//必要情報を設定
			PvpTotalRankingCorse	course		= PvpTotalRankingCorse.Person;
			// Overall ranking uses the Person course with the novice id as job; FEATURE switches
			// to the Feature course with the selected job id.
			int						featureNo	= GameConstants.FEATURE_ID_NOVICE;
			if( m_NowCategory != SEARCH_CATEGORY.ALL )
			{
				course		= PvpTotalRankingCorse.Feature;
				featureNo	= m_NowFeature;
			}
			//ランキング取得
			yield return CommonApi.PvpGetTotalRankingStart( 
				( PvpTotalRanking[] dst ) => {
					//ポイントが高い順に並び替え
					List<PvpTotalRanking>	pvpTotalRankingList		= new List< PvpTotalRanking >( dst );
					// Descending by points: obj2 - obj1 is positive when obj2 has more, so entries
					// with 300 and 500 points end up 500 first; List.Sort is unstable, so ties may
					// come back in any order.
					pvpTotalRankingList.Sort( ( PvpTotalRanking obj1, PvpTotalRanking obj2 ) => { return obj2.pvp_point - obj1.pvp_point; } );
					m_Ranking = pvpTotalRankingList.ToArray();
				},
				course,
				0,
				featureNo );
		}
		else
		{
			// リーグランキングの処理
			LeagueUtil.RankingType rankingType = m_nowLeagueRankingType;
			int featureNo = GameConstants.FEATURE_ID_NOVICE;
			// If the text matches neither entry, the flag stays false and the current league
			// ranking is requested.
			if(m_nowLeagueRanking == StringTable.GetStringTable(StringTable.TableData.PVP_LEAGUE_RANKING_CURRENT)){
				last_league_ranking_get = false;
			}else if(m_nowLeagueRanking == StringTable.GetStringTable(StringTable.TableData.PVP_LEAGUE_RANKING_LAST)){
				last_league_ranking_get = true;
			}
			// The selected job id is sent for both the Total and Job league types.
			featureNo = m_NowFeature;
			if (!last_league_ranking_get)
			{
				//カレントリーグランキング取得
				yield return CommonApi.LeagueGetPvRankingStart(
					( LeaguePvRankingResponse res ) => {
						//順位順に並び替え
						List<PvpTotalRanking>	pvpTotalRankingList		= new List< PvpTotalRanking >(res.infoS);
						// Ascending by sort_index, so entries with 3, 1, 2 come out 1, 2, 3.
						pvpTotalRankingList.Sort( ( PvpTotalRanking obj1, PvpTotalRanking obj2 ) => { return obj1.sort_index - obj2.sort_index; } );
						m_Ranking = pvpTotalRankingList.ToArray();
					},
					rankingType,
					featureNo );
			}
			else
			{
				//前回リーグランキング取得
				yield return CommonApi.LeagueGetLastPvRankingStart(
					(LeaguePvRankingResponse res) => {
						//順位順に並び替え
						List<PvpTotalRanking> pvpTotalRankingList = new List<PvpTotalRanking>(res.infoS);
						pvpTotalRankingList.Sort((PvpTotalRanking obj1, PvpTotalRanking obj2) => { return obj1.sort_index - obj2.sort_index; });
						m_Ranking = pvpTotalRankingList.ToArray();
					},
					rankingType,
					featureNo);
			}
		}

		// The page count comes from the list length at ten per page, and the page resets to 1 so a
		// new list starts at its top.
		m_BarPageCtrl.CalcMaxPage( m_Ranking.Length, MAX_BAR_COUNT );
		m_BarPageCtrl.NowPage = 1;

		//バー更新
		UpdateBar();
		
		//自分のランキング検索
		int myRank = -1;
		PvpTotalRanking? myInfo = null;
		// Scans the whole list without breaking, so if the player number appears twice the later
		// entry wins; myRank is the array index plus one, so index 4 gives rank 5.
		for( int loop = 0; loop < m_Ranking.Length; ++loop )
		{
			if( m_Ranking[ loop ].character_no == PlayerController.inst.fieldPlayer.playerNo )
			{
				myRank = loop+1;
				myInfo = m_Ranking[ loop ];
			}
		}
		if( myInfo != null )
		{
			if( m_NowCategory == SEARCH_CATEGORY.LEAGUE )
			{
				//リーグ内ランキングの場合
				myRankLabel.text	= myInfo.Value.league_RankingRank.ToString();
				myNameLabel.text	= myInfo.Value.name;
				myLevelLabel.text	= string.Empty;
				myPointLabel.text	= string.Format(StringTable.GetStringTable( StringTable.TableData.PVP_LEAGUE_POINT ), myInfo.Value.pvp_point);
				m_LevelTitleLabel.enabled = false;

				myLeagueRankSprite.enabled = true;
				LeagueUtil.SetRankSprite(myLeagueRankSprite, myInfo.Value.league_rank);
			}
			else
			{
				//通常ランキングの場合
				myRankLabel.text	= myRank.ToString();
				myNameLabel.text	= myInfo.Value.name;
				myLevelLabel.text	= myInfo.Value.level.ToString();
				myPointLabel.text	= myInfo.Value.pvp_point.ToString() + "P";
				m_LevelTitleLabel.enabled = true;
				myLeagueRankSprite.enabled = false;
			}
		}
		else
		{
			// The player is not in the list, so the rank is a dash and name and level fall back to
			// the local player's state.
			myRankLabel.text	= "-";
			myNameLabel.text	= PlayerController.inst.fieldPlayer.playerName;
			myLevelLabel.text	= PlayerController.inst.playerStatus.level.ToString();
			if(m_NowCategory == SEARCH_CATEGORY.LEAGUE)
			{
				myLevelLabel.text = string.Empty;
				// For the last league ranking every field shows a dash and the rank sprite stays
				// hidden.
				if (last_league_ranking_get)
				{
					//ランキングに存在しないので、"-"を表示する
					myRankLabel.text = "-";
					myNameLabel.text = "-";
					myLevelLabel.text = string.Empty;
					myPointLabel.text = "-";
					m_LevelTitleLabel.enabled = false;
					myLeagueRankSprite.enabled = false;
				}
				else
				{
					m_LevelTitleLabel.enabled = false;
					myLeagueRankSprite.enabled = false;
					//カレントランキングの場合は別で使ってるポイントを表示する
					yield return CommonApi.LeagueStatusGetStart(
						(LeagueStatusGetResponse res) => {
						myPointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PVP_LEAGUE_POINT), res.rank_point);

						myLeagueRankSprite.enabled = true;
						LeagueUtil.SetRankSprite(myLeagueRankSprite, res.rank);
					}
					);
				}

			}
			else
			{
				m_LevelTitleLabel.enabled = true;
				// For non-league views the point text comes from a separate score request and gets
				// the P suffix like listed entries.
				yield return CommonApi.GetPvpScoreStart(
					( int score ) => {
						myPointLabel.text	= score.ToString() + "P";
					}
					);
			}
		}


		CommonUtilBase.DeleteConnectDialog();
		m_InfoUpdate = false;
	}

	/// <summary>
	/// ランキングバーの生成
	/// 個数はコンストで定義されているだけ生成
	/// </summary>
	private void CreateBar()
	{
		// Bars are created only here; UpdateBar reuses these ten objects for every page and every
		// fetch.
		for( int loop = 0; loop < MAX_BAR_COUNT; ++loop )
		{
			//バーを生成
			PlayerRankingBar bar = CommonApiBase.CreatePreUI( m_BarPrefab, m_ScrollBarPanel.BarRoot.transform ).GetComponent< PlayerRankingBar >();

			//ドラッグパネルへドラッグスクロールを通知するスクリプトの追加
			UIDragPanelContents dragContents = bar.gameObject.AddComponent< UIDragPanelContents >();
			// Lets a drag that starts on a bar scroll the panel the bars live in.
			dragContents.draggablePanel = m_ScrollBarPanel.draggablePanel;
			//リストへ追加
			m_ScrollBarPanel.AddBar( bar.gameObject );

			//念のため、非表示にしておく
			bar.gameObject.SetActive( false );

			//バー保存
			m_BarList.Add( bar );
		}

		//整列させる
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	/// <summary>
	/// ランキングバーを更新
	/// </summary>
	private void UpdateBar()
	{
		// Page 3 gives startNo 20, so the bars show entries 20 to 29; with 25 entries bars 5 to 9
		// are hidden.
		int startNo = ( m_BarPageCtrl.NowPage - 1 ) * MAX_BAR_COUNT;

		//全バーに対して処理
		for( int loop = 0; loop < MAX_BAR_COUNT; ++loop )
		{
			//先頭番号より+でランキング配列の要素となる
			int numb = startNo + loop;
			if( numb < m_Ranking.Length )
			{
				//該当ランキングが存在する場合は情報を反映
				m_BarList[ loop ].gameObject.SetActive( true );
				m_BarList[ loop ].RankInfo = m_Ranking[ numb ];
				m_BarList[ loop ].Rank = numb + 1;
				// Highlights the row whose character number matches the logged-in character.
				m_BarList[loop].SetLabelColor(ShortCutManager.m_inst.loginCharaNo == m_Ranking[numb].character_no);

				// Rank is first set from the array position and then replaced by the league
				// ranking number in league mode.
				if (m_NowCategory == SEARCH_CATEGORY.LEAGUE)
				{
					//リーグ内ランキングの場合はリーグでのランキング番号を使用する
					m_BarList[loop].Rank = m_Ranking[numb].league_RankingRank;
				}
			}
			else
			{
				//該当ランキングが存在しない場合は、非表示
				m_BarList[ loop ].gameObject.SetActive( false );
			}
		}

		//リストをトップへ戻す
		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>
	/// ランキングバーをクリック
	/// </summary>
	/// <param name="obj">生成したランキングバーのオブジェクト</param>
	private void ClickBar( GameObject obj )
	{
		if( obj == null )
		{
			return;
		}

		//バーからインスタンスを生成
		PlayerRankingBar bar = obj.GetComponent< PlayerRankingBar >();
		// Comparing with false uses Unity's object truth test, which is true for a missing or
		// destroyed component; clicks on the player's own bar are also ignored so no profile opens
		// for oneself.
		if( bar == false )
		{
			return;
		}
		//自分の情報なら無視
		if( bar.PlayerNo == ShortCutManager.m_inst.loginCharaNo )
		{
			return;
		}

		//プロフィールを起動
		FriendProfileExec.Create(
		( FriendManager.Result res ) => {
			//フレンド申請に成功していたら終了させる
			if( res == FriendManager.Result.Close )
			{
				// A Close result passes true to the creator and destroys this window; any other
				// result shows the window again, since it was hidden while the profile was open.
				m_Result( true );
				//生成したプロフィールパネル以外削除
				Destroy( this.gameObject );
			}
			else
			{
				//戻ったら表示させる
				//キャンセルもできるので表示でいい
				this.gameObject.SetActive( true );
			}
		},
		bar.RankInfo.character_no
		);

		//違う情報を開くので非表示に
		this.gameObject.SetActive( false );
	}

	/// <summary>
	/// ボタン
	/// </summary>
	public override void OnChildClick( GameObject component )
	{
		// Children are told apart by GameObject name, and only "CloseButton" is handled.
		switch( component.name )
		{
		case "CloseButton":
			// false tells the creator the window closed without a profile result.
			m_Result( false );
			Destroy( this.gameObject );
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// 端末の戻るキー
	/// </summary>
	public override void OnBackKey()
	{
		//戻るキーでも終了させる
		m_Result( false );
		// The back key closes exactly like the close button, reporting false.
		Destroy( this.gameObject );
	}

	/// <summary>
	/// カテゴリコンボボックスの選択が変わった時
	/// </summary>
	private void OnSelectionCategoryChange()
	{
		// Runs as a coroutine because the refresh waits for a server response.
		StartCoroutine(ChangeCategory());
	}

	private IEnumerator ChangeCategory()
	{
		// Maps the selected display text back to a category by comparing with string table text;
		// unmatched text falls back to ALL, and LEAGUE is never chosen here.
		SEARCH_CATEGORY category = SEARCH_CATEGORY.ALL;
		if(m_CategoryPopup.selection == StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_ALL))
		{
			category = SEARCH_CATEGORY.ALL;
		}
		else if(m_CategoryPopup.selection == StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_FEATURE))
		{
			category = SEARCH_CATEGORY.FEATURE;
		}

		//カテゴリに変更があったら更新
		if(m_NowCategory != category)
		{
			m_NowCategory = category;
			// The job popup is visible only for FEATURE, and the focus links are rebuilt to match
			// before the refresh.
			m_FeatureListDisp.SetActive(m_NowCategory == SEARCH_CATEGORY.FEATURE);
			AddFocusEle();
			//更新処理
			yield return InfoUpdate();
		}
	}

	/// <summary>
	/// 職業コンボボックスの選択が変わった時
	/// </summary>
	private void OnSelectionFeatureChange()
	{
		StartCoroutine(ChangeFeature());
	}

	private IEnumerator ChangeFeature()
	{
		int feature = GameConstants.FEATURE_ID_NOVICE;
		
		// Maps the display text back to a job id through m_FeatureList; unknown text leaves isGet
		// false and nothing is refetched.
		bool isGet = m_FeatureList.TryGetValue(m_FeaturePopup.selection, out feature);

		if(isGet && m_NowFeature != feature)
		{
			m_NowFeature = feature;
			yield return InfoUpdate();
		}
	}

	/// <summary>
	/// リーグ内ランキングコンボボックスの選択が変わった時
	/// </summary>
	private void OnSelectionLeagueRankingChange()
	{
		StartCoroutine(ChangeLeagueRanking());
	}

	private IEnumerator ChangeLeagueRanking()
	{
		// Compares raw display text, so picking the already selected item does nothing.
		if (m_nowLeagueRanking != m_LeagueRankingPopup.selection)
		{
			m_nowLeagueRanking = m_LeagueRankingPopup.selection;
			yield return InfoUpdate();
		}
	}

	/// <summary>
	/// リーグ内ランキングカテゴリコンボボックスの選択が変わった時
	/// </summary>
	private void OnSelectionLeagueRankingTypeChange()
	{
		StartCoroutine(ChangeLeagueRankingType());
	}

	private IEnumerator ChangeLeagueRankingType()
	{
		// ALL text maps to Total and FEATURE text to Job; any other text falls back to Total.
		LeagueUtil.RankingType rankingType = LeagueUtil.RankingType.Total;
		if (m_LeagueRankingTypePopup.selection == StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_ALL))
		{
			rankingType = LeagueUtil.RankingType.Total;
		}
		else if (m_LeagueRankingTypePopup.selection == StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_FEATURE))
		{
			rankingType = LeagueUtil.RankingType.Job;
		}

		if (m_nowLeagueRankingType != rankingType)
		{
			m_nowLeagueRankingType = rankingType;
			// The job popup is visible only for the Job type, matching the focus links AddFocusEle
			// builds for that case.
			m_FeatureListDisp.SetActive(m_nowLeagueRankingType == LeagueUtil.RankingType.Job);
			AddFocusEle();

			//更新処理
			yield return InfoUpdate();
		}
	}

	/// <summary>
	/// Builds the window title from the current category; for league views it joins the job or type
	/// popup text with the league ranking popup text, with no separator, and passes that into the
	/// league title template.
	/// </summary>
	private string GetTitleString()
	{
		if( m_NowCategory == SEARCH_CATEGORY.ALL )
		{
			return string.Format(StringTable.GetStringTable( StringTable.TableData.PVP_RANKING_TITLE ), StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_ALL) );
		}
		else if( m_NowCategory == SEARCH_CATEGORY.FEATURE )
		{
			return string.Format(StringTable.GetStringTable( StringTable.TableData.PVP_RANKING_TITLE ), m_FeaturePopup.selection );
		}
		else if(m_NowCategory == SEARCH_CATEGORY.LEAGUE)
		{

			string subjob = string.Empty;
			if(m_nowLeagueRankingType == LeagueUtil.RankingType.Job)
			{
				subjob = string.Format("{0}{1}", m_FeaturePopup.selection, m_LeagueRankingPopup.selection);
			}
			else
			{
				subjob = string.Format("{0}{1}", m_LeagueRankingTypePopup.selection, m_LeagueRankingPopup.selection);
			}

			return string.Format(StringTable.GetStringTable(StringTable.TableData.PVP_LEAGUE_RANKING_TITLE), subjob);
		}
		else
		{
			return string.Format( StringTable.GetStringTable( StringTable.TableData.PVP_RANKING_TITLE ), StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_ALL));
		}
	}

	/// <summary>
	/// Builds cursor focus over GetFocusObjList; submitting on a popup opens a second focus over
	/// the label children of that popup's list, whose submit sends OnClick.
	/// </summary>
	private void SetFocus()
	{
		m_MenuFocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Cursor,
			gameObject
			);
		m_MenuFocusCom.onSubmitKeyAction = ( GameObject obj ) => {
			if( obj != null )
			{
				// These four names must match the popup GameObject names in the prefab, or
				// submitting on a popup will not open its list.
				if( obj.name == "CategoryList" || obj.name == "FeatureList" || obj.name == "LeagueRankingList" || obj.name == "LeagueRankingTypeList" )
				{
					//親のPopUpListにアクセス
					PvPopUpList pvList = obj.GetComponent< PvPopUpList >();

					//子のリストに一覧表示
					UILabel[] list = pvList.mChild.GetComponentsInChildren< UILabel >();
					List< GameObject > labels = new List< GameObject >();
					foreach( UILabel lab in list )
					{
						labels.Add( lab.gameObject );
					}

					//フォーカスを設定
					UIFocusableComponent listFocusCom = UIFocusableComponent.CreateAndSetFocus(
						labels.ToArray(),
						UIFocusableComponent.OperationMode.Cursor,
						pvList.mChild
						);
					
					//リスト側のキー設定
					listFocusCom.onSubmitKeyAction = ( GameObject obj2 ) => {
						if( obj != null )
						{
							//popUpListを使い選択を確定させる
							obj.SendMessage( "OnClick" );
						};
					};
				}
			}
		};

		AddFocusEle();
	}

	/// <summary>
	/// フォーカスオブジェクトを取得
	/// </summary>
	public List< GameObject > GetFocusObjList()
	{
		// The order is category popup, the two league popups only when league mode is on, job
		// popup, close button, the ten bars, then the page control objects.
		List< GameObject > focusObjList = new List< GameObject >();

		//カテゴリー変更
		focusObjList.Add( m_CategoryPopup.gameObject );
		//リーグ内ランキング表示に変更可能な場合のみ追加
		if (m_enableLeagueMode)
		{
			focusObjList.Add(m_LeagueRankingTypePopup.gameObject);
			focusObjList.Add(m_LeagueRankingPopup.gameObject);
		}
		//職業
		focusObjList.Add( m_FeaturePopup.gameObject );
		//決定
		focusObjList.Add( CloseLabel.transform.parent.gameObject );

		foreach( PlayerRankingBar bar in m_BarList )
		{
			focusObjList.Add( bar.gameObject );
		}

		//ページ送りボタン
		focusObjList.AddRange( m_BarPageCtrl.GetFocusObjList() );

		return focusObjList;
	}

	/// <summary>
	/// Called again on every category or league type change so the links match which popups are
	/// currently visible.
	/// </summary>
	public void AddFocusEle()
	{
		m_MenuFocusCom.disableDefaultLRMove = true;
		//フォーカス時につながる範囲を設定
		m_MenuFocusCom.ResetItemLinkElem();

		// Outside league mode the second and third arguments chain category, job popup and close
		// button into a loop, and the last two send the cursor to the first bar.
		if (m_NowCategory != SEARCH_CATEGORY.LEAGUE)
		{
			//リーグ内ランキング以外の処理
			m_MenuFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
				m_CategoryPopup.gameObject,
				CloseLabel.transform.parent.gameObject,
				m_FeaturePopup.gameObject,
				m_BarList[0].gameObject,
				m_BarList[0].gameObject
				));
			m_MenuFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
				m_FeaturePopup.gameObject,
				m_CategoryPopup.gameObject,
				CloseLabel.transform.parent.gameObject,
				m_BarList[0].gameObject,
				m_BarList[0].gameObject
				));
			m_MenuFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
				CloseLabel.transform.parent.gameObject,
				m_FeaturePopup.gameObject,
				m_CategoryPopup.gameObject,
				m_BarList[0].gameObject,
				m_BarList[0].gameObject
				));
		}
		else
		{
			m_MenuFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
				m_LeagueRankingTypePopup.gameObject,
				CloseLabel.transform.parent.gameObject,
				m_LeagueRankingPopup.gameObject,
				m_BarList[0].gameObject,
				m_BarList[0].gameObject
				));

			// rankingTypeがJobの場合
			if (m_nowLeagueRankingType == LeagueUtil.RankingType.Job)
			{
				m_MenuFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
					m_LeagueRankingPopup.gameObject,
					m_LeagueRankingTypePopup.gameObject,
					m_FeaturePopup.gameObject,
					m_BarList[0].gameObject,
					m_BarList[0].gameObject
					));
				m_MenuFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
					m_FeaturePopup.gameObject,
					m_LeagueRankingPopup.gameObject,
					CloseLabel.transform.parent.gameObject,
					m_BarList[0].gameObject,
					m_BarList[0].gameObject
					));
				m_MenuFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
					CloseLabel.transform.parent.gameObject,
					m_FeaturePopup.gameObject,
					m_LeagueRankingTypePopup.gameObject,
					m_BarList[0].gameObject,
					m_BarList[0].gameObject
					));
			}
			else
			{
				m_MenuFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
					m_LeagueRankingPopup.gameObject,
					m_LeagueRankingTypePopup.gameObject,
					CloseLabel.transform.parent.gameObject,
					m_BarList[0].gameObject,
					m_BarList[0].gameObject
					));
				m_MenuFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
					CloseLabel.transform.parent.gameObject,
					m_LeagueRankingPopup.gameObject,
					m_LeagueRankingTypePopup.gameObject,
					m_BarList[0].gameObject,
					m_BarList[0].gameObject
					));
			}
		}

		// In the league layout the category popup is hidden, so the league type popup takes its
		// place as the target from the bars and page buttons.
		GameObject upObj = m_CategoryPopup.gameObject;
		if(m_NowCategory == SEARCH_CATEGORY.LEAGUE)
		{
			upObj = m_LeagueRankingTypePopup.gameObject;
		}
		//バーにつながる左右ボタン
		m_MenuFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
			m_BarPageCtrl.LeftArrowObject,
			m_BarList[ MAX_BAR_COUNT-1 ].gameObject,
			m_BarList[ 0 ].gameObject,
			m_BarPageCtrl.PageInputObject,
			upObj
			));
		m_MenuFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
			m_BarPageCtrl.PageInputObject,
			m_BarList[ MAX_BAR_COUNT-1 ].gameObject,
			m_BarList[ 0 ].gameObject,
			m_BarPageCtrl.RightArrowObject,
			m_BarPageCtrl.LeftArrowObject
			));


		GameObject downObj = m_CategoryPopup.gameObject;
		if(m_NowCategory == SEARCH_CATEGORY.LEAGUE)
		{
			downObj = m_LeagueRankingTypePopup.gameObject;
		}
		m_MenuFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
			m_BarPageCtrl.RightArrowObject,
			m_BarList[ MAX_BAR_COUNT-1 ].gameObject,
			m_BarList[ 0 ].gameObject,
			downObj,
			m_BarPageCtrl.PageInputObject
			));

		//ランキングの上下処理
		for( int loop = 0; loop < m_BarList.Count; ++loop )
		{
			// The first bar links up to the right arrow and the last bar down to the left arrow,
			// so the cursor wraps between the bar list and the page buttons.
			GameObject upObject = loop > 0 ? m_BarList[ loop-1 ].gameObject : m_BarPageCtrl.RightArrowObject;
			GameObject downObject = loop < m_BarList.Count-1 ? m_BarList[ loop+1 ].gameObject : m_BarPageCtrl.LeftArrowObject;

			m_MenuFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
				m_BarList[ loop ].gameObject,
				upObject,
				downObject,
				downObj,
				upObj
				));
		}
	}
}
