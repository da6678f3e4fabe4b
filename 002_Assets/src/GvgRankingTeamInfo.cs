/*
 * Shows one guild's members as a paged list of ten reusable bars, in a window whose prefab depends
 * on whether GvG league mode is on. Create builds the window and stores the parent ranking window.
 * Awake builds the bars once and wires page changes and bar clicks to the refill and profile
 * logic. SetInfo must then run as a coroutine to fetch the members, set the page count and fill
 * the bars. Clicking another player's bar hides both windows and opens a friend profile whose
 * callback shows them again; in league mode the window also runs its own focus navigation and a
 * close button that fires Result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GvgRankingTeamInfo : UiPanelControl
{
	#region inspector references

	/// <summary>
	/// チーム名ラベル
	/// </summary>
	[SerializeField] private UILabel TitleLabel;

	/// <summary>
	/// 閉じるボタンラベル
	/// </summary>
	[SerializeField] private UILabel CloseLabel;

	/// <summary>
	/// ページコントロール
	/// </summary>
	[SerializeField] private BarPageControl m_BarPageCtrl = null;

	/// <summary>
	/// ページごとのスクロールバー用
	/// </summary>
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;

	#endregion

	#region static constant

	/// <summary>
	/// Serves as both the number of bars built in CreateBar and the page size. UpdateBar,
	/// CalcMaxPage and the focus links that index m_BarList[MAX_BAR_COUNT - 1] all rely on exactly
	/// this many bars existing.
	/// </summary>
	private const int MAX_BAR_COUNT = 10;

	#endregion

	#region member

	/// <summary>
	/// バーリスト
	/// </summary>
	private List<TimeAttackJoinPlayerBar> m_BarList;

	/// <summary>
	/// バープレハブ
	/// </summary>
	private GameObject m_BarPrefab;

	/// <summary>
	/// 本チーム情報
	/// </summary>
	private GuildMemberInfo[] m_GuildMemberInfo;

	/// <summary>
	/// 親（GvgRanking）
	/// </summary>
	private GvgRanking m_RankingWindow;

	/// <summary>
	/// Read once in Awake. It decides the close label text, whether SetInfo sets focus, whether the
	/// close button and back key do anything, and which focus link layout AddFocusEle builds.
	/// </summary>
	private bool m_enableGvLeagueMode;

	readonly private Color32 MY_RANK_COLOR = new Color32(0, 255, 0, 255);

	#endregion

	#region property

	/// <summary>
	/// フォーカス処理用コンポーネント.
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// デフォルトフォーカスオブジェクト.
	/// </summary>
	public GameObject DefaultFocusObj
	{
		// Returns the first bar even while it is hidden; the bars exist from Awake on, and before
		// that this is null.
		get { return m_BarList != null && 0 < m_BarList.Count ? m_BarList[0].gameObject : null; }
	}

	/// <summary>
	/// 確定イベント
	/// </summary>
	private System.Action m_Result;
	/// <summary>
	/// Invoked only by CloseWindow in league mode, after this window has been deactivated.
	/// </summary>
	public System.Action Result
	{
		get { return m_Result; }
		set { m_Result = value; }
	}

	#endregion

	#region public method

	/// <summary>
	/// クリエイト

	/// </summary>
	/// <returns>The create.</returns>
	/// <param name="in_ranking">ランキング画面.</param>
	public static GvgRankingTeamInfo Create(GvgRanking in_ranking)
	{
		// Used here only to pick the prefab; Awake reads the mode again for the instance itself.
		bool enableGvLeagueMode = LeagueUtil.IsEnableGvGLeagueMode();
		GvgRankingTeamInfo window = null;
		if (!enableGvLeagueMode)
		{
			window = CommonApi.CreateUi("UI Root (2D)", "ui/PvController/GvGRankingTeamInfoWindow").GetComponent<GvgRankingTeamInfo>();
		}
		else
		{
			window = CommonApi.CreateUi("UI Root (2D)", "ui/PvController/GvGRankingWithLeagueTeamInfoWindow").GetComponent<GvgRankingTeamInfo>();
		}

		// ClickBar and the non-league branch of AddFocusEle both use this parent reference.
		window.m_RankingWindow = in_ranking;

		return window;
	}

	#endregion

	#region UnityMethod

	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		this.m_enableGvLeagueMode = LeagueUtil.IsEnableGvGLeagueMode();

		// バーリストの初期化
		m_BarList = new List<TimeAttackJoinPlayerBar>();

		// バープレハブの初期化
		m_BarPrefab = Resources.Load("ui/PvController/GvgRankingJoinPlayerBar") as GameObject;

		if (m_enableGvLeagueMode)
		{
			// Only league mode replaces the close label text; otherwise the prefab text stays.
			this.CloseLabel.text = StringTable.GetStringTable(1139);
		}

		// バー作成
		CreateBar();
		// ページ切り替え時にデータセット
		m_BarPageCtrl.UpdateFunc = (page) =>
		{
			// The page argument is ignored because UpdateBar reads NowPage from the control. Bar i
			// shows member (NowPage-1)*10+i: on page 3 of 23 members, bars 0-2 show members 20-22
			// and bars 3-9 are hidden.
			UpdateBar();
		};

		// バークリック時の処理
		m_ScrollBarPanel.BarClickFunc = (bar) =>
		{
			ClickBar(bar);
		};
	}

	#endregion

	#region publicMethod

	/// <summary>
	/// 情報のセット
	/// </summary>
	/// <returns>The info.</returns>
	/// <param name="guildNo">Guild no.</param>
	public IEnumerator SetInfo(int guildNo)
	{
		// The connect dialog covers both the fetch and the bar fill. Focus is set last, so in
		// league mode the links are built once the bars already hold data.
		CommonUtil.CreateConnectDialog();

		// The lines after this yield read m_GuildMemberInfo.Length directly, so they depend on
		// this callback having stored the member array.
		yield return CommonApi.GetGuildInfoStart((info, member) =>
		{
			// 名前セット
			TitleLabel.text = info.name;

			// メンバー情報の保存
			m_GuildMemberInfo = member;
		}, guildNo, true);

		// 表示できるバー全部使う計算
		m_BarPageCtrl.CalcMaxPage(m_GuildMemberInfo.Length, MAX_BAR_COUNT);

		// ページ数更新で呼ばれるページ表示更新でバーの更新いらない
		m_BarPageCtrl.NowPage = 1;

		// バーの情報セット
		UpdateBar();

		CommonUtil.DeleteConnectDialog();

		if (this.m_enableGvLeagueMode)
		{
			this.SetFocus();
		}
	}

	#endregion

	#region privateMethod

	/// <summary>
	/// バーの作成
	/// </summary>
	private void CreateBar()
	{
		// 作成数は最大数
		for (int barCnt = 0; barCnt < MAX_BAR_COUNT; barCnt++)
		{
			// バー作成と親の設定
			TimeAttackJoinPlayerBar bar = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<TimeAttackJoinPlayerBar>();

			// ドラッグできるようにする（これで画面のサイズに合わせてちゃんと出てくれるみたい）
			UIDragPanelContents drag = bar.gameObject.AddComponent<UIDragPanelContents>();
			// Binding each bar to the shared draggable panel lets a drag that starts on a bar
			// scroll the whole list.
			drag.draggablePanel = m_ScrollBarPanel.draggablePanel;

			// バーをスクロールバーに追加
			m_ScrollBarPanel.AddBar(bar.gameObject);

			//非表示にしておく
			bar.gameObject.SetActive(false);

			// バーを保存しておく
			m_BarList.Add(bar);
		}

		// バーで作ったリストの座標をセットして更新
		m_ScrollBarPanel.BarRoot.Reposition();
	}
	/// <summary>
	/// バーの更新
	/// </summary>
	private void UpdateBar()
	{
		// 表示するのに使うバーのインデックス計算
		int startIndex = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

		// 作ってあるバーを総なめ
		for (int barCnt = 0; barCnt < MAX_BAR_COUNT; barCnt++)
		{
			// 表示するデータのインデックス
			int dataCnt = startIndex + barCnt;

			// バーの表示するデータがあるかどうかの確認
			if (dataCnt < m_GuildMemberInfo.Length)
			{
				// バー表示
				m_BarList[barCnt].gameObject.SetActive(true);

				// 情報取得
				GuildMemberInfo info = m_GuildMemberInfo[dataCnt];

				// キャラクター情報系の設定
				m_BarList[barCnt].PlayerNo = info.charactor_no;
				m_BarList[barCnt].Name = info.name;
				m_BarList[barCnt].Level = info.lv;
				//  ショートネームの設定
				string shortJobName = GlobalResources.instance.featuresData.GetShortName(info.job_no);
				// The label color is set in both branches because the same bars are reused across
				// pages. The logged-in character's bar turns green and every other bar is reset to
				// white.
				m_BarList[barCnt].JobName = shortJobName;

				//  自分だったら色変えておく
				if (ShortCutManager.m_inst.loginCharaNo == info.charactor_no)
				{
					//  まとめて色の変更するやつ
					m_BarList[barCnt].LabelColorSet(Color.green);
				}
				else
				{
					//  まとめて色の変更するやつ
					m_BarList[barCnt].LabelColorSet(Color.white);
				}
			}
			else
			{
				// 仕事のないバーには非表示とする
				m_BarList[barCnt].gameObject.SetActive(false);
			}
		}

		// スクロールをリセットしておく
		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>
	/// バーをクリックした時の処理
	/// </summary>
	/// <param name="obj">Object.</param>
	void ClickBar(GameObject obj)
	{
		// アウトな時
		if (obj == null)
		{
			return;
		}

		// バーの取得
		TimeAttackJoinPlayerBar bar = obj.GetComponent<TimeAttackJoinPlayerBar>();

		// バーが抜けていた場合
		if (bar == null)
		{
			return;
		}

		// 自分の時
		if (bar.PlayerNo == PlayerController.inst.fieldPlayer.playerNo)
		{
			// プロフィールはでないよー
			return;
		}

		// A player's own bar opens no profile. The profile callback reactivates this window, and
		// outside league mode the ranking window as well.
		FriendProfileExec.Create((result)=>
		{
			// プロフィールでてくる前に保存しておいたやつ
			if (!m_enableGvLeagueMode)
			{
				gameObject.SetActive(true);
				m_RankingWindow.gameObject.SetActive(true);
			}
			else
			{
				gameObject.SetActive(true);
			}
		}, bar.PlayerNo);

		// Both windows are hidden only after the profile has been requested.
		m_RankingWindow.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// ボタンクリック処理
	/// </summary>
	/// <param name="component">Component.</param>
	public override void OnChildClick(GameObject component)
	{
		if (this.m_enableGvLeagueMode)
		{
			// Outside league mode this window handles no clicks; in league mode only CloseButton
			// acts.
			switch (component.name)
			{
				case "CloseButton": CloseWindow(); break;
				default: break;
			}
		}
	}

	/// <summary>
	/// バックキー押下検知.
	/// </summary>
	public override void OnBackKey()
	{
		// The back key closes the window only in league mode.
		if (this.m_enableGvLeagueMode)
		{
			CloseWindow();
		}
	}

	/// <summary>
	/// ウインドウクローズ.
	/// </summary>
	private void CloseWindow()
	{
		if (this.m_enableGvLeagueMode)
		{
			// The window is deactivated rather than destroyed before the Result callback runs.
			this.gameObject.SetActive(false);
			if (this.m_Result != null)
			{
				// コールバック呼び出し
				this.m_Result();
			}
		}
	}

	/// <summary>
	/// フォーカスをセットする
	/// フォーカスが当たるオブジェクトをこの中に直書きし、UIFocusableItemLinkElemで隣接するものを設定する
	/// </summary>
	private void SetFocus()
	{
		// Focus is built only once per window, so later SetInfo calls keep the first focus
		// component and its links.
		if (this.m_enableGvLeagueMode && this.m_FocusCom == null)
		{
			this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
			this.AddFocusEle();
		}
	}

	/// <summary>
	/// フォーカスのセットを行うオブジェクトリストを取得する
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		// The list order is the ten bars, then the page control items, then, in league mode only,
		// the close button (the parent of its label).
		List<GameObject> list = new List<GameObject>();

		// バー
		foreach (TimeAttackJoinPlayerBar bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}

		//  ページコントロールの追加
		list.AddRange(this.m_BarPageCtrl.GetFocusObjList());

		if (this.m_enableGvLeagueMode)
		{
			// 閉じるボタン
			list.Add(this.CloseLabel.transform.parent.gameObject);
		}

		return list;
	}

	/// <summary>
	/// フォーカスオブジェクトのリンク設定を追加する
	/// </summary>
	public void AddFocusEle()
	{
		// リーグ対応前はGvGギルドランキング内の表示だった
		if (!this.m_enableGvLeagueMode)
		{
			// Outside league mode the links go into the parent ranking window's focus component,
			// and nothing is added if that component does not exist.
			if (this.m_RankingWindow == null || this.m_RankingWindow.FocusCom == null)
			{
				return;
			}
			var parentFocus = this.m_RankingWindow.FocusCom;
			var parentObj = this.m_RankingWindow.DefaultFocusObj;

			// バーリンク設定
			for (int i = 0; i < this.m_BarList.Count; ++i)
			{
				// Neighbouring bars link to each other. At the ends, bar 0's right link goes to
				// the page right arrow and bar 9's left link goes to the page left arrow. Both
				// remaining links of every bar go to the parent's default focus object.
				GameObject right = (i > 0) ? m_BarList[i - 1].gameObject : this.m_BarPageCtrl.RightArrowObject;
				GameObject left = (i < this.m_BarList.Count - 1) ? m_BarList[i + 1].gameObject : this.m_BarPageCtrl.LeftArrowObject;
				parentFocus.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[i].gameObject, right, left, parentObj, parentObj));
			}

			// バーページコントロールのリンク
			parentFocus.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_BarPageCtrl.LeftArrowObject, this.m_BarList[MAX_BAR_COUNT - 1].gameObject, this.m_BarList[0].gameObject, this.m_BarPageCtrl.PageInputObject, parentObj));
			parentFocus.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_BarPageCtrl.PageInputObject, this.m_BarList[MAX_BAR_COUNT - 1].gameObject, this.m_BarList[0].gameObject, this.m_BarPageCtrl.RightArrowObject, this.m_BarPageCtrl.LeftArrowObject));
			// Each of the three page items links back to the last and first bars. Its two other
			// links lead to its page neighbours or to the parent default.
			parentFocus.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_BarPageCtrl.RightArrowObject, this.m_BarList[MAX_BAR_COUNT - 1].gameObject, this.m_BarList[0].gameObject, parentObj, this.m_BarPageCtrl.PageInputObject));
		}
		else
		{
			// バー
			GameObject defaultFocus = this.m_BarList.Count > 0 ? this.m_BarList[0].gameObject : null;
			// This relies on CreateBar having built all MAX_BAR_COUNT bars, not just on the list
			// being non-empty.
			GameObject barLast      = this.m_BarList.Count > 0 ? this.m_BarList[MAX_BAR_COUNT - 1].gameObject : null;

			// ページコントロール
			GameObject pageLeft  = this.m_BarPageCtrl.LeftArrowObject;
			GameObject pageInput = this.m_BarPageCtrl.PageInputObject;
			GameObject pageRight = this.m_BarPageCtrl.RightArrowObject;
		
			// 閉じるボタン
			GameObject close = this.CloseLabel.transform.parent.gameObject;


			// バーリンク設定
			for (int i = 0; i < this.m_BarList.Count; ++i)
			{
				// In league mode, bar 0's right link goes to the close button and the last bar's
				// left link goes to the page left arrow. Bars get no links in the other two slots.
				GameObject right = (i > 0)                        ? this.m_BarList[i - 1].gameObject : close;
				GameObject left  = (i < this.m_BarList.Count - 1) ? this.m_BarList[i + 1].gameObject : this.m_BarPageCtrl.LeftArrowObject;
				this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_BarList[i].gameObject, right, left, null, null));
			}

			// ページコントロールのリンク
			this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pageLeft,  barLast, close, pageInput, pageRight));
			// All three page items lead back to the last bar and to the close button, and their
			// other two slots cycle among the three page items.
			this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pageInput, barLast, close, pageRight, pageLeft));
			this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pageRight, barLast, close, pageLeft, pageInput));

			// 「閉じる」ボタンのリンク
			this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(close, pageInput, defaultFocus, null, null));
		}
	}

	#endregion
}
