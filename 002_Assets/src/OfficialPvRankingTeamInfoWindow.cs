/*
 * Shows the members of one ranking team or guild as a paged list, ten bars per page. Create builds
 * the window and stores the ranking window and tournament number, and Awake builds a fixed pool of
 * ten bars and hooks up the page-change and click callbacks. SetInfo or SetGuildMenbers must then
 * run as a coroutine to fill m_MemberInfos, which UpdateBar and ClickBar read. Clicking another
 * player's bar hides this window and the ranking window, then opens a profile window whose
 * callback shows them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公式PvPランキング参加クラス情報ウィンドウ
/// </summary>
public class OfficialPvRankingTeamInfoWindow : UiPanelControl
{
	// Barの最大数
	private const int MAX_BAR_COUNT = 10;

	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	// Barリスト
	private List<TimeAttackJoinPlayerBar> m_BarList;
	// BarPrefab
	private GameObject m_BarPrefab;

	// 情報
	private int m_Tornament_no;
	private OfficialPvPteamMemberData[] m_MemberInfos;

	private OfficialPvRankingWindow	m_RankingWindow;

	// 自分の表示色
	private readonly Color32 MY_RANK_COLOR = new Color32(0, 255, 0, 255);

	/// <summary>
	/// クラス情報ウィンドウを作成する
	/// </summary>
	/// <returns>クラス情報ウィンドウ</returns>
	public static OfficialPvRankingTeamInfoWindow Create(OfficialPvRankingWindow in_ranking , int tounNo)
	{
		OfficialPvRankingTeamInfoWindow teamInfoWindow = CommonApi.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvRankingTeamInfoWindow").GetComponent<OfficialPvRankingTeamInfoWindow>();
		teamInfoWindow.m_RankingWindow = in_ranking;
		// The tournament number is kept for the member query in SetInfo and for the profile window
		// opened in ClickBar.
		teamInfoWindow.m_Tornament_no = tounNo;
		return teamInfoWindow;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Bar生成
		m_BarList = new List<TimeAttackJoinPlayerBar>();
		// The bars are a fixed pool of MAX_BAR_COUNT instances. Paging only refills and shows or
		// hides them, so no bars are created or destroyed after this.
		m_BarPrefab = Resources.Load("ui/PvController/GvgRankingJoinPlayerBar") as GameObject;
		this.CreateBar();

		// 表示更新のコールバック
		m_BarPageCtrl.UpdateFunc = (page) =>
		{
			this.UpdateBar();
		};

		// BarをクリックしたときのUnityAction
		m_ScrollBarPanel.BarClickFunc = (bar) =>
		{
			this.ClickBar(bar);
		};
	}

	// 情報更新(自分以外のクラスメンバー)
	public IEnumerator SetInfo(int team_no , string name)
	{
		// コネクトダイアログ生成
		CommonUtil.CreateConnectDialog();

		TitleLabel.text = name;

		// クラスメンバー情報取得
		m_MemberInfos = null;
		// The callback stores the fetched array. The code after the yield reads its Length
		// straight away, so the callback must have run by then.
		yield return CommonApi.OPvPGetMemberinfo((datas) => {m_MemberInfos = datas;} , m_Tornament_no , team_no);

		// 最大ページ数設定
		m_BarPageCtrl.CalcMaxPage(m_MemberInfos.Length, MAX_BAR_COUNT);
		// とりあえず1ページ目に
		m_BarPageCtrl.NowPage = 1;
		// 表示
		this.UpdateBar();
		// コネクトダイアログ削除
		CommonUtil.DeleteConnectDialog();

	}

	// 情報更新(自分以外のクランメンバー)
	public IEnumerator SetGuildMenbers(int guild_no)
	{

		// コネクトダイアログ生成
		CommonUtil.CreateConnectDialog();
		// Guild members are copied field by field into the same member data type, so UpdateBar and
		// the profile window handle guilds and ranking teams alike.
		yield return CommonApi.GetGuildInfoStart((info , members) =>
		{
			TitleLabel.text = info.name;
			m_MemberInfos = new OfficialPvPteamMemberData[members.Length];
			for (int i = 0; i < members.Length; ++i)
			{
				m_MemberInfos[i].char_no = members[i].charactor_no;
				m_MemberInfos[i].charName = members[i].name;
				m_MemberInfos[i].level = members[i].lv;
				m_MemberInfos[i].featureNo = members[i].job_no;
			}
		} , guild_no,true);
		// 最大ページ数設定
		m_BarPageCtrl.CalcMaxPage(m_MemberInfos.Length, MAX_BAR_COUNT);
		// とりあえず1ページ目に
		m_BarPageCtrl.NowPage = 1;
		// 表示
		this.UpdateBar();
		// コネクトダイアログ削除
		CommonUtil.DeleteConnectDialog();

	}


	/// <summary>
	/// Barを生成する
	/// </summary>
	private void CreateBar()
	{
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			// Each bar gets UIDragPanelContents linked to the panel's draggable panel, so dragging
			// on a bar scrolls the list.
			var bar = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<TimeAttackJoinPlayerBar>();
			var contents = bar.gameObject.AddComponent<UIDragPanelContents>();
			contents.draggablePanel = m_ScrollBarPanel.draggablePanel;
			m_ScrollBarPanel.AddBar(bar.gameObject);

			// 初期は非表示
			bar.gameObject.SetActive(false);
			// リストに追加
			m_BarList.Add(bar);
		}

		// Lays out all pooled bars once after they are added.
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	/// <summary>
	/// Barを更新する
	/// </summary>
	private void UpdateBar()
	{
		// Page numbers start at 1. For example, page 3 gives a start index of 20, so the bars show
		// members 20 to 29 and any bar past the array end is hidden.
		int startPageIndex = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

		// Barの表示設定
		for (int i = 0; i < MAX_BAR_COUNT; ++i)
		{
			var member = startPageIndex + i;
			if (member < m_MemberInfos.Length)
			{
				m_BarList[i].gameObject.SetActive(true);

				m_BarList[i].PlayerNo = m_MemberInfos[member].char_no;
				m_BarList[i].Name = m_MemberInfos[member].charName;
				m_BarList[i].Level = m_MemberInfos[member].level;
				// Index holds the member's position in the whole array, so ClickBar can find the
				// member's data without knowing the page.
				m_BarList[i].Index = member;
				string job = GlobalResources.instance.featuresData.GetShortName(m_MemberInfos[member].featureNo);
				m_BarList[i].JobName = job;

				// 自分ならGreen
				if (ShortCutManager.m_inst.loginCharaNo == m_MemberInfos[member].char_no)
				{
					m_BarList[i].LabelColorSet(Color.green);
				}
				else
				{
					m_BarList[i].LabelColorSet(Color.white);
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
	/// Barを押した時の処理
	/// </summary>
	/// <param name="obj">押されたBar</param>
	private void ClickBar(GameObject obj)
	{
		// Clicks on null objects, on objects without a bar component and on the player's own bar
		// do nothing.
		if(obj == null)
		{
			return;
		}

		var bar = obj.GetComponent<TimeAttackJoinPlayerBar>();
		if(bar == null)
		{
			return;
		}
		if (bar.PlayerNo == PlayerController.inst.fieldPlayer.playerNo)
		{
			return;
		}


		// プロフィールウィンドウ生成
		var profWindow = OfficialPvProfileWindow.Create((res) =>
		{
			// アクティブにする
			this.gameObject.SetActive(true);
			m_RankingWindow.gameObject.SetActive(true);
		} , m_MemberInfos[bar.Index], string.Empty,false, m_Tornament_no);

		// Both windows stay hidden while the profile window is open and are shown again by its
		// callback.
		m_RankingWindow.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// フォーカス対象のオブジェクトリストを取得
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();

		// Every pooled bar is added, hidden ones included, followed by the page control's own
		// focus objects.
		foreach (var bar in m_BarList)
		{
			objList.Add(bar.gameObject);
		}

		objList.AddRange(m_BarPageCtrl.GetFocusObjList().ToArray());

		return objList;
	}
}
