/*
 * Shows a paged official PvP ranking, with a side panel of team details for the selected row.
 * Create instantiates the window and calls Init, which stores the session, final-round and
 * own-team settings that Start's InfoUpdate coroutine later reads. Awake builds a fixed pool of
 * bars once. InfoUpdate fetches the ranking and sizes the pager, and UpdateBar refills the pooled
 * bars for the current page each time the page changes. Selecting a bar highlights it and loads
 * the matching team or guild members into the team info window, which this window destroys when it
 * closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公式PvPランキングウィンドウ
/// </summary>
public class OfficialPvRankingWindow : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel CloseLabel;

    [SerializeField]
    private GameObject myRankingBarObj;
	[SerializeField]
	private UILabel myRankLabel;
	[SerializeField]
	private UILabel myNameLabel;
	[SerializeField]
	private UILabel myPointLabel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

    // 1Pageの最大行数
	private readonly int MAX_BAR_COUNT = 10;

    // 自分がランクインしているか否かのbool
    private bool m_IsMyRankVisible = true;

	// PvP情報
	protected OfficialPvElement m_PvInSessionEle;

    // ランキング
	private PvpTotalRanking[] m_Ranking;

	// バーのリスト
	private List<GvgRankingBar> m_BarList;
	// バーのプレハブ
	private GameObject m_BarPrefab;

	// 選択したBar
	private GvgRankingBar m_SelectBar;
	/// <summary>
	/// Kept apart from m_SelectBar because bars are reused across pages; UpdateBar matches this
	/// entry by character_no to re-highlight the right row.
	/// </summary>
	private PvpTotalRanking? m_SelectInfo;

	/// <summary>
	/// Created in Init and destroyed together with this window in both close paths.
	/// </summary>
	private OfficialPvRankingTeamInfoWindow m_TeamInfoWindow = null;

	// 本戦かどうか
	private bool m_IsFinal;

	// 自分のチームIDCharaNo
	private int m_MyTeamNo;

	// 大会かどうか
	private bool m_IsTournament;

	// フォーカス
	UIFocusableComponent m_FocusCom;

	// 消去時に呼ぶ
	private System.Action<bool> m_Result = null;

	/// <summary>
    /// 公式PvPランキングウィンドウを作成する
	/// </summary>
	/// <returns>ランキングウィンドウ</returns>
	public static OfficialPvRankingWindow Create(Action<bool> res, OfficialPvElement ele, bool _isFinal , bool _isMyRankVisible , int in_myTeamNo)
	{
		OfficialPvRankingWindow window = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/OfficialPvWindow/OfficialPvRankingWindow").GetComponent<OfficialPvRankingWindow>();
		// Init must run before Start's coroutine, since InfoUpdate reads the session element, the
		// final flag and the team number it stores.
		window.Init(res , ele , _isFinal , _isMyRankVisible , in_myTeamNo);

		return window;
	}

	// 最初の設定
	private void Init(Action<bool> res, OfficialPvElement ele , bool _isFinal , bool _isMyRankVisible , int in_myTeamNo)
	{
		m_Result = res;
		m_PvInSessionEle = ele;
		m_IsFinal = _isFinal;
		m_IsMyRankVisible = _isMyRankVisible;
		m_MyTeamNo = in_myTeamNo;
		// Points are hidden only in the final round of the two 2BO tournament types; every other
		// case shows pvp_point with a BP suffix.
		m_IsTournament = m_IsFinal && (
			m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TOURNAMENT_2BO ||
			m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.GUILD_TOURNAMENT_2BO
			);

		// タイトル
		if (m_IsFinal)
		{
			TitleLabel.text = StringTable.GetStringTable(3460);
		}
		else
		{
			TitleLabel.text = StringTable.GetStringTable(3459);
		}

        // 自分がランクインしているか否かに合わせて非表示・表示にする
        if(!m_IsMyRankVisible)
        {
            // Without an own-rank row the bar object is destroyed, and InfoUpdate skips every
            // write to its labels because it checks the same flag.
            GameObject.Destroy(myRankingBarObj);
        }

		// The team info window is given the tournament number, so ClickBar can load members for
		// this event.
		m_TeamInfoWindow = OfficialPvRankingTeamInfoWindow.Create(this, ele.tournament_no);

    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake()
	{
		base.Awake();

		// Bar生成
		m_BarList = new List<GvgRankingBar>();
		// Loaded once here; CreateBar instantiates it MAX_BAR_COUNT times.
		m_BarPrefab = Resources.Load("ui/PvController/GvgRankingBar") as GameObject;

		// 閉じるボタン
        // 閉じるボタンに表示するラベル
        CloseLabel.text = StringTable.GetStringTable(0);//戻る

        // The pool is built before any ranking arrives, so InfoUpdate and UpdateBar only toggle
        // and refill these bars and never create new ones.
        this.CreateBar();

        // 表示更新のコールバック
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            // UpdateBar reads NowPage from the page control itself rather than the page passed in.
            this.UpdateBar();
        };

		// BarをクリックしたときのUnityAction
		m_ScrollBarPanel.BarClickFunc = (bar) =>
		{
			this.ClickBar(bar);
		};

    }

	/// <summary>
    /// 開始
	/// </summary>
	IEnumerator Start()
	{

		// 情報更新・表示
		yield return InfoUpdate();

		// フォーカス設定
		this.SetFocus();
	}

	// 情報更新
	IEnumerator InfoUpdate()
	{
		// コネクトダイアログ生成
		CommonUtil.CreateConnectDialog();
		
		// ルームの進捗情報取得
		PvpTotalRankingCorse corse = (m_IsFinal) ? PvpTotalRankingCorse.OPvPFinal : PvpTotalRankingCorse.OPvP;
		// The returned entries are copied into a new array of the same length owned by this
		// window; corse chooses final or preliminary rankings from m_IsFinal.
		yield return CommonApi.PvpGetTotalRankingStart(dst => { m_Ranking = new PvpTotalRanking[dst.Length]; dst.CopyTo(m_Ranking, 0); }, corse,m_PvInSessionEle.tournament_no);

		// 最大ページ数設定
		m_BarPageCtrl.CalcMaxPage(m_Ranking.Length, MAX_BAR_COUNT);
		// とりあえず1ページ目に
		m_BarPageCtrl.NowPage = 1;
		// 表示
		this.UpdateBar();

        // 自分がランクインしていれば表示、していなければ「順位なしのランキング表示」
        if (m_IsMyRankVisible)
        {
            // Rank is the 1-based array position, so a match at index 4 gives rank 5. A team
            // number of 0 or less skips the search and falls to the no-rank branch.
            int myRank = -1;
            PvpTotalRanking? myInfo = null;
            if (m_MyTeamNo > 0)
            {
                for (int i = 0; i < m_Ranking.Length; i++)
                {
                    if (m_Ranking[i].character_no == m_MyTeamNo)
                    {
                        myRank = i + 1;
                        myInfo = m_Ranking[i];
                        break;
                    }
                }
            }

            if (myInfo != null)
            {
                myRankLabel.text = myRank.ToString();
                myNameLabel.text = myInfo.Value.name;
				if (m_IsTournament)
				{
					myPointLabel.text = string.Empty;
				}
				else
				{
					myPointLabel.text = myInfo.Value.pvp_point.ToString() + "BP";
				}
			}
            else
            {
                myRankLabel.text = "-";
                myNameLabel.text = string.Empty;
                myPointLabel.text = string.Empty;

                // クラスランキングじゃない時
                if ((m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.GUILD_PVP || m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.GUILD_TOURNAMENT_2BO) && !m_IsTournament)
                {
                    // For guild events outside the final tournament, the own guild's score is
                    // fetched separately, so the point label still shows a BP value without a
                    // rank.
                    yield return CommonApi.GetGuildPvpScoreStart(score =>
                    {
                        myPointLabel.text = score.ToString() + "BP";
                    });
                }
            }
        }
		// 先頭を選択しておく
		if (m_Ranking != null && m_Ranking.Length > 0)
        {
			// InfoUpdate has just shown page 1, so the first pooled bar holds the top entry;
			// selecting it fills the team info window at once.
			this.ClickBar(m_BarList[0].gameObject);
		}
        else
        {
			// コネクトダイアログ削除
			CommonUtil.DeleteConnectDialog();
		}
	}

	/// <summary>
	/// バーを生成
	/// </summary>
	void CreateBar()
	{
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			var bar = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<GvgRankingBar>();
			var contents = bar.gameObject.AddComponent<UIDragPanelContents>();
			contents.draggablePanel = m_ScrollBarPanel.draggablePanel;
			// Each bar gets drag contents pointing at the scroll panel, so dragging a bar scrolls
			// the list.
			m_ScrollBarPanel.AddBar(bar.gameObject);

			// 初期は非表示
			bar.gameObject.SetActive(false);
			// リストに追加
			m_BarList.Add(bar);
		}

		m_ScrollBarPanel.BarRoot.Reposition();
    }

	/// <summary>
	/// バーの表示を更新
	/// </summary>
	void UpdateBar()
	{
		// Page numbers start at 1: page 3 covers entries 20 to 29, labelled ranks 21 to 30. On a
		// 25-entry ranking bars 0 to 4 show and bars 5 to 9 are hidden.
		int startPageIndex = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

		// Barの表示設定
		for (int i = 0; i < MAX_BAR_COUNT; ++i)
		{
			var rank = startPageIndex + i;
			if (rank < m_Ranking.Length)
			{
				m_BarList[i].gameObject.SetActive(true);

				m_BarList[i].RankInfo = m_Ranking[rank];
				m_BarList[i].Rank = rank + 1;
				if (!m_IsTournament)
				{
					m_BarList[i].Point = m_Ranking[rank].pvp_point + "BP";
				}
				else
				{
					m_BarList[i].Point = string.Empty;
				}
				// 自分ならGreen
				m_BarList[i].SetLabelColor(m_MyTeamNo == m_Ranking[rank].character_no);
				// The highlight follows the stored entry, not the bar, so a bar that held the
				// selected team on one page is cleared when another page's entry lands in it.
				if (m_SelectInfo.HasValue)
				{
					if (m_SelectInfo.Value.character_no == m_Ranking[rank].character_no)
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
					m_BarList[i].ChangeColor(false);
				}
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}
		// スクロールをリセットしておく
		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>
	/// バーを押した時の挙動
	/// </summary>
	/// <param name="obj">押されたバー</param>
	void ClickBar(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		var bar = obj.GetComponent<GvgRankingBar>();
		if (bar == null)
		{
			return;
		}

		// 選択してたバーの色を戻しておく
		if (m_SelectBar != null)
		{
			// Only one bar is highlighted at a time; the previous one is reset before the new one
			// is marked.
			m_SelectBar.ChangeColor(false);
		}
		bar.ChangeColor(true);
		m_SelectInfo = bar.RankInfo;
		m_SelectBar = bar;
		// Guild event types load guild members for the row's character_no; other types load a
		// single team by character_no and name.
		if(m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.GUILD_PVP || m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.GUILD_TOURNAMENT_2BO)
		{
			StartCoroutine(m_TeamInfoWindow.SetGuildMenbers(bar.RankInfo.character_no));
		}
		else
		{
			StartCoroutine(m_TeamInfoWindow.SetInfo(bar.RankInfo.character_no,bar.RankInfo.name));
		}
	}

	/// <summary>
	/// 子が押された時
	/// </summary>
	/// <param name="component">押された子</param>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "CloseButton":
			// 閉じるボタンを押した処理
			m_Result(false);
			GameObject.Destroy(m_TeamInfoWindow.gameObject);
			GameObject.Destroy(this.gameObject);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// バックキーを押した時の処理
	/// </summary>
	public override void OnBackKey()
	{
		// The back key does nothing while an overlay panel is open.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}

		// 閉じるボタンを押した処理
		m_Result(true);
		GameObject.Destroy(m_TeamInfoWindow.gameObject);
		GameObject.Destroy(this.gameObject);
		return;
	}
	private void SetFocus()
	{
		// Called only after InfoUpdate finishes, so the team info window's focus targets are
		// already in place.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	/// <summary>
	/// フォーカスリスト
	/// </summary>
	/// <returns>フォーカス対象のオブジェクトリスト</returns>
	public List<GameObject> GetFocusObjList()
	{
		// Focus order is all ten pooled bars, hidden ones included, then the pager controls, the
		// team info window's targets, and last the close button, which is the label's parent
		// object.
		List<GameObject> objList = new List<GameObject>();

		foreach (var bar in m_BarList)
		{
			objList.Add(bar.gameObject);
		}

		objList.AddRange(m_BarPageCtrl.GetFocusObjList().ToArray());

		objList.AddRange(m_TeamInfoWindow.GetFocusObjList().ToArray());
		//閉じるボタン
		objList.Add(CloseLabel.transform.parent.gameObject);

		return objList;
	}
}
