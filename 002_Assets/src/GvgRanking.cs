/*
 * A Unity panel that shows a guild ranking in pages of ten reused bars, plus a row for the
 * player's own guild. Create picks one of two prefabs by league mode. Awake sets up labels,
 * popups, the team-info window and the bar pool, and wires the paging and click callbacks. Start
 * runs InfoUpdate, which fetches and sorts the ranking, fills the current page and the own-guild
 * row, and then builds keyboard focus. Popup changes run InfoUpdate again, and AddFocusEle
 * rebuilds the focus links whenever the layout can change. Closing calls the result callback with
 * false and destroys both this panel and the team-info window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//GvGランキング
public class GvgRanking : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel LeftTitleLabel;
	[SerializeField]
	private UILabel CloseLabel;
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
	[SerializeField]
	private PvPopUpList m_CategoryPopup;
	[SerializeField]
	private PvPopUpList m_LeagueRankingPopup;
	[SerializeField]
	private GameObject m_LeagueRankingListDisp;

	/// <summary>
	/// Pool of MAX_BAR_COUNT bar objects built once in CreateBar; UpdateBar rebinds them to
	/// whichever ranking entries the current page covers.
	/// </summary>
	private List<GvgRankingBar> m_BarList;
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, 120.0f, -1.0f);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 550.0f, 320.0f);

	/// <summary>
	/// Bars per page, used both as the page size for CalcMaxPage and as the offset multiplier in
	/// UpdateBar.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;
    private GameObject m_BarPrefab;
	/// <summary>
	/// The bar object last clicked, kept so ClickBar can clear its highlight before highlighting a
	/// new one.
	/// </summary>
	private GvgRankingBar m_SelectBar;
	/// <summary>
	/// The entry shown by the clicked bar, kept apart from the bar so UpdateBar can re-highlight
	/// the same entry by character_no after paging reuses the bars.
	/// </summary>
	private Nullable<PvpTotalRanking> m_SelectInfo;
	/// <summary>
	/// Ranking sorted by pvp_point in descending order; an entry's array index plus one is its
	/// displayed rank.
	/// </summary>
	private PvpTotalRanking[] m_Ranking;
	/// <summary>
	/// Guild number matched against each entry's character_no; it stays at its default of 0 unless
	/// the guild info request sets it.
	/// </summary>
	private int m_MyGuildNo;
	private GvgRankingTeamInfo m_TeamInfoWindow;
	private UIFocusableComponent m_FocusCom;
	/// <summary>
	/// Invoked with false when the panel closes through the close button or the back key.
	/// </summary>
	private Action<bool> m_Result;
	
	private enum SEARCH_CATEGORY
	{
		ALL,
		LEAGUE,
	}
	/// <summary>
	/// Read in Awake; chooses between the side-by-side team-info layout and the league layout,
	/// where the team-info window replaces this panel.
	/// </summary>
	private bool m_enableGvLeagueMode = false;

	/// <summary>
	/// Display text of the selected league-ranking popup item; InfoUpdate compares it with
	/// string-table entries to choose the current or the last ranking.
	/// </summary>
	private string m_nowLeagueRanking;

	/// <summary>
	/// Starts as ALL, the enum's first member, so the first fetch is the total ranking.
	/// </summary>
	private SEARCH_CATEGORY m_NowCategory;

	public UIFocusableComponent FocusCom
	{
		get
		{
			return m_FocusCom;
		}
	}

	public GameObject DefaultFocusObj
	{
		get
		{
			// Null until Awake has filled the bar pool.
			return (m_BarList != null && m_BarList.Count > 0) ? m_BarList[0].gameObject : null;
		}
	}

	/// <summary>
	/// Instantiates the league or the non-league window prefab and stores the callback that is used
	/// only when the panel closes.
	/// </summary>
	public static GvgRanking Create( Action<bool> res )
	{
		bool isLeagueMode = LeagueUtil.IsEnableGvGLeagueMode();
		GvgRanking obj = null;
		if(!isLeagueMode)
		{
			obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvController/GvgRankingWindow").GetComponent<GvgRanking>();
		}
		else
		{
			obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvController/GvgRankingWithLeagueWindow").GetComponent<GvgRanking>();
		}
		obj.m_Result = res;

		return obj;
	}

	/// <summary>
	/// The league-mode setup gives the hidden category popup a single "normal" item, so
	/// ChangeCategory maps its selection to ALL.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_enableGvLeagueMode = LeagueUtil.IsEnableGvGLeagueMode();
		m_BarList = new List<GvgRankingBar>();
		m_BarPrefab = (GameObject)Resources.Load("ui/PvController/GvgRankingBar");

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_PVP_SCORE_TITLE);
		CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_BACK);

		m_TeamInfoWindow = GvgRankingTeamInfo.Create(this);

		if(m_enableGvLeagueMode)
		{
			LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RANKING);
			m_CategoryPopup.gameObject.SetActive(false);
			m_CategoryPopup.items.Clear();
			m_CategoryPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.STR_PVP_RANKING_NORMAL));
			m_CategoryPopup.selection = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RANKING_NORMAL);

			m_nowLeagueRanking = string.Empty;
			m_LeagueRankingPopup.items.Clear();
			m_LeagueRankingListDisp.SetActive(false);
			m_LeagueRankingPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.STR_PVP_RANKING_LEAGUE_NOW));
			m_LeagueRankingPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.STR_PVP_RANKING_LEAGUE_LAST));
			m_LeagueRankingPopup.selection = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RANKING_LEAGUE_NOW);
			m_nowLeagueRanking = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RANKING_LEAGUE_NOW);

			// In league mode the team-info window is shown in place of this panel: ClickBar hides
			// this panel, and the window's Result callback shows it again.
			m_TeamInfoWindow.gameObject.SetActive(false);
			m_TeamInfoWindow.Result = () => 
			{
				this.gameObject.SetActive(true);
			};
		}

		// Bars exist before the page callback is wired, so a page change always redraws the
		// current page through UpdateBar.
		CreateBar();
		m_BarPageCtrl.UpdateFunc = ( int page ) =>
		{
			UpdateBar();
		};

		m_ScrollBarPanel.BarClickFunc = ( GameObject bar ) =>
		{
			ClickBar(bar);
		};
	}

	/// <summary>
	/// Focus is set only after the first data load has finished.
	/// </summary>
	private IEnumerator Start()
	{
		yield return InfoUpdate();

		SetFocus();
	}

	/// <summary>
	/// Shows the connect dialog, loads the guild number and the ranking, fills the list and the
	/// own-guild row, then either auto-selects the first bar or removes the dialog.
	/// </summary>
	private IEnumerator InfoUpdate()
	{
		CommonUtil.CreateConnectDialog();

		// Without a guild name, no guild request is made and m_MyGuildNo keeps its earlier value.
		if(PlayerController.inst.guildName != string.Empty)
		{
			yield return CommonApi.GetGuildInfoStart(
				( GuildInfo info, GuildMemberInfo[]member ) =>
				{
					m_MyGuildNo = info.guild_no;
				});
		}

		if(m_enableGvLeagueMode)
		{
			TitleLabel.text = GetTitleString();
		}

		bool isLastLeagueRankingGet = false;

		if (m_NowCategory != SEARCH_CATEGORY.LEAGUE)
		{
			yield return CommonApi.PvpGetTotalRankingStart(
				( PvpTotalRanking[]dst ) =>
				{
					List<PvpTotalRanking> rankingList = new List<PvpTotalRanking>(dst);
					// The comparator subtracts obj1's points from obj2's, giving descending order;
					// with 300 and 500 it returns 200, so 300 sorts after 500. List.Sort is not
					// stable, so guilds with equal points can appear in any order.
					rankingList.Sort((PvpTotalRanking obj1, PvpTotalRanking obj2) =>
					{
						return obj2.pvp_point - obj1.pvp_point;
					});
					m_Ranking = rankingList.ToArray();
				},
				PvpTotalRankingCorse.Guild);
		}
		else
		{
			// Both branches use Month; the now-or-last choice only sets isLastLeagueRankingGet,
			// which picks the API call. Text matching neither item falls through to the current
			// ranking.
			LeagueUtil.RankingType rankingType = LeagueUtil.RankingType.Month;
			if (m_nowLeagueRanking == StringTable.GetStringTable(StringTable.TableData.STR_PVP_RANKING_LEAGUE_NOW))
			{
				rankingType = LeagueUtil.RankingType.Month;
				isLastLeagueRankingGet = false;
			}
			else if (m_nowLeagueRanking == StringTable.GetStringTable(StringTable.TableData.STR_PVP_RANKING_LEAGUE_LAST))
			{
				rankingType = LeagueUtil.RankingType.Month;
				isLastLeagueRankingGet = true;
			}

			if (isLastLeagueRankingGet == false)
			{
				yield return CommonApi.LeagueGetGvRankingStart(
					(LeagueGvRankingResponse res) =>
					{
						List<PvpTotalRanking> rankingList = new List<PvpTotalRanking>(res.infoS);
						rankingList.Sort((PvpTotalRanking obj1, PvpTotalRanking obj2) =>
						{
							return obj2.pvp_point - obj1.pvp_point;
						});
						m_Ranking = rankingList.ToArray();
					},
					rankingType);
			}
			else
			{
				yield return CommonApi.LeagueGetLastGvRankingStart(
					(LeagueGvRankingResponse res) =>
					{
						List<PvpTotalRanking> rankingList = new List<PvpTotalRanking>(res.infoS);
						rankingList.Sort((PvpTotalRanking obj1, PvpTotalRanking obj2) =>
						{
							return obj2.pvp_point - obj1.pvp_point;
						});
						m_Ranking = rankingList.ToArray();
					},
					rankingType);
			}
		}

		// Each fetch recalculates the page count and returns to page 1, so a page number from an
		// earlier, longer list is not kept.
		m_BarPageCtrl.CalcMaxPage(m_Ranking.Length, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		UpdateBar();

		// Linear search for the own guild. myRank is 1-based and stays -1, with myInfo null, when
		// the guild is not in the list.
		int myRank = -1;
		Nullable<PvpTotalRanking> myInfo = null;
		for(int i = 0;i < m_Ranking.Length;i++)
		{
			if(m_Ranking[i].character_no == m_MyGuildNo)
			{
				myRank = i + 1;
				myInfo = m_Ranking[i];
				break;
			}
		}

		if(myInfo != null)
		{
			if (m_NowCategory == SEARCH_CATEGORY.LEAGUE)
			{
				myRankLabel.text = myRank.ToString();
				myNameLabel.text = myInfo.Value.name;
				// League points use the string-table format, while the total ranking appends "P"
				// to the number.
				myPointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STR_PVP_RANKING_LEAGUE_POINT_TEXT), myInfo.Value.pvp_point);
			}
			else
			{
				myRankLabel.text = myRank.ToString();
				myNameLabel.text = myInfo.Value.name;
				myPointLabel.text = myInfo.Value.pvp_point.ToString() + "P";	
			}
		}
		else
		{
			// When the own guild is not ranked, the rank shows "-", the name falls back to the
			// player's guild name, and the points come from a separate request.
			myRankLabel.text = "-";
			myNameLabel.text = PlayerController.inst.guildName;
			if (m_NowCategory == SEARCH_CATEGORY.LEAGUE)
			{
				// For the last league there is no status request, so all three labels, including
				// the name set just above, become "-".
				if(isLastLeagueRankingGet == true)
				{
					myRankLabel.text = "-";
					myNameLabel.text = "-";
					myPointLabel.text = "-";
				}
				else
				{
					yield return CommonApi.LeagueGvStatusGetStart(
					(LeagueGvStatusGetResponse res) =>
					{
						myPointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STR_PVP_RANKING_LEAGUE_POINT_TEXT), res.month_point);
					});
				}
			}
			else
			{
				// An empty guild name means no guild, so no score request is made and the point
				// label keeps its previous text.
				if(myNameLabel.text != string.Empty)
				{
					yield return CommonApi.GetGuildPvpScoreStart(
						(int score) =>
						{
							myPointLabel.text = score.ToString() + "P";
						});
				}
			}
		}

		// Outside league mode the first bar, which holds the top entry because the page is 1, is
		// clicked so the side window shows that guild. In this branch the method does not remove
		// the connect dialog itself.
		if(!m_enableGvLeagueMode)
		{
			if(m_Ranking != null && m_Ranking.Length > 0)
			{
				ClickBar(m_BarList[0].gameObject);
			}
			else
			{
				CommonUtil.DeleteConnectDialog();
			}
		}
		else
		{
			CommonUtil.DeleteConnectDialog();
		}
	}

	/// <summary>
	/// Builds the fixed bar pool under the scroll panel's root. Each bar gets UIDragPanelContents
	/// so dragging on it scrolls the panel, and each starts hidden until UpdateBar binds data.
	/// </summary>
	private void CreateBar()
	{
		for(int i = 0;i < MAX_BAR_COUNT;i++)
		{
			GvgRankingBar obj = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<GvgRankingBar>();

			UIDragPanelContents contents = obj.gameObject.AddComponent<UIDragPanelContents>();
			contents.draggablePanel = m_ScrollBarPanel.draggablePanel;

			m_ScrollBarPanel.AddBar(obj.gameObject);
			obj.gameObject.SetActive(false);

			m_BarList.Add(obj);
		}

		m_ScrollBarPanel.BarRoot.Reposition();
	}

	private void UpdateBar()
	{
		// For example, page 3 gives start_index 20, so the bars show entries 20 to 29 with ranks
		// 21 to 30, and bars past the end of the ranking are hidden.
		int start_index = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		for(int i = 0;i < MAX_BAR_COUNT;i++)
		{
			int index = start_index + i;
			if(index < m_Ranking.Length)
			{
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].RankInfo = m_Ranking[index];
				m_BarList[i].Rank = index + 1;
				// Colors the label of the bar holding the player's own guild.
				m_BarList[i].SetLabelColor(m_MyGuildNo == m_Ranking[index].character_no);

				// The highlight follows the selected entry, not the bar, so a reused bar at the
				// same slot on another page is not left highlighted.
				if(m_SelectInfo != null)
				{
					if(m_SelectInfo.Value.character_no == m_Ranking[index].character_no)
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
				
				// Only the league category sets the bar's point text here, using the league
				// format.
				if (m_NowCategory == SEARCH_CATEGORY.LEAGUE)
				{
					m_BarList[i].Point = string.Format(StringTable.GetStringTable(StringTable.TableData.STR_PVP_RANKING_LEAGUE_POINT_TEXT), m_Ranking[index].pvp_point);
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
	/// Ignores null objects and objects without a GvgRankingBar, moves the highlight, records the
	/// selection, and loads the team info for the clicked guild.
	/// </summary>
	private void ClickBar(GameObject obj)
	{
		if(obj == null)
		{
			return;
		}

		GvgRankingBar barClass = obj.GetComponent<GvgRankingBar>();
		if(barClass == null)
		{
			return;
		}

		if(m_SelectBar != null)
		{
			m_SelectBar.ChangeColor(false);
		}

		barClass.ChangeColor(true);
		m_SelectInfo = barClass.RankInfo;
		m_SelectBar = barClass;
		if(!m_enableGvLeagueMode)
		{
			StartCoroutine(m_TeamInfoWindow.SetInfo(barClass.RankInfo.character_no));
		}
		else
		{
			// Coroutines stop when their GameObject is deactivated, so once this panel is hidden
			// the load runs through CommonUtil.StartCoroutine instead of this component.
			this.gameObject.SetActive(false);
			m_TeamInfoWindow.gameObject.SetActive(true);
			CommonUtil.StartCoroutine(m_TeamInfoWindow.SetInfo(barClass.RankInfo.character_no));
		}
	}

	/// <summary>
	/// The league title inserts the league popup's current selection into a string-table format;
	/// any other category uses the score title.
	/// </summary>
	private string GetTitleString()
	{
		if(m_NowCategory == SEARCH_CATEGORY.ALL)
		{
			return StringTable.GetStringTable(StringTable.TableData.STR_PVP_SCORE_TITLE);
		}
		else if(m_NowCategory == SEARCH_CATEGORY.LEAGUE)
		{
			return string.Format(StringTable.GetStringTable(StringTable.TableData.STR_PVP_LEAGUE_RANKING_TITLE), m_LeagueRankingPopup.selection);
		}
		return StringTable.GetStringTable(StringTable.TableData.STR_PVP_SCORE_TITLE);
	}

	/// <summary>
	/// 選択変更时の処理
	/// </summary>
    private void OnSelectionCategoryChange()
    {
        // Runs as a coroutine because changing the category can trigger a network reload.
        StartCoroutine(ChangeCategory());
    }

	/// <summary>
	/// カテゴリチェンジ
	/// </summary>
    private IEnumerator ChangeCategory()
    {
		SEARCH_CATEGORY category = SEARCH_CATEGORY.ALL;
		if (m_CategoryPopup.selection == StringTable.GetStringTable(StringTable.TableData.STR_PVP_RANKING_NORMAL))
		{
			category = SEARCH_CATEGORY.ALL;
		}
		else if (m_CategoryPopup.selection == StringTable.GetStringTable(StringTable.TableData.STR_PVP_RANKING_LEAGUE))
		{
			category = SEARCH_CATEGORY.LEAGUE;
		}
		// Nothing reloads unless the category actually changes. The focus links are rebuilt before
		// the fetch because the league-ranking popup appears or disappears with the category.
		if (m_NowCategory != category)
		{
			m_NowCategory = category;
			m_LeagueRankingListDisp.SetActive(m_NowCategory == SEARCH_CATEGORY.LEAGUE);
			AddFocusEle();
			yield return InfoUpdate();
		}
    }

	/// <summary>
	/// リーグランキングチェンジ時の処理
	/// </summary>
	private void OnSelectionLeagueRankingChange()
	{
		StartCoroutine(ChangeLeagueRanking());
	}

	/// <summary>
	/// リーグチェンジ
	/// </summary>
	private IEnumerator ChangeLeagueRanking()
	{
		// Reloads only when the selection differs from the one last loaded.
		if (m_nowLeagueRanking != m_LeagueRankingPopup.selection)
		{
			m_nowLeagueRanking = m_LeagueRankingPopup.selection;
			yield return InfoUpdate();
		}
	}

    /// <summary>
	/// 子供がクリックされたら呼ばれる
	/// </summary>
	public override void OnChildClick( GameObject component )
	{
		// Only CloseButton is handled; clicks on other children are ignored.
		switch(component.name)
		{
		case "CloseButton":
			m_Result(false);
			Destroy(m_TeamInfoWindow.gameObject);
			Destroy(this.gameObject);
			break;
		}
	}	

	/// <summary>
	/// バックキーが押されたら呼ばれる
	/// </summary>
	public override void OnBackKey()
	{
		// The back key does nothing while an overlay panel is open.
		if(OverlayUiPanelControl.isExist)
		{
			return;
		}
		
		m_Result(false);
		Destroy(m_TeamInfoWindow.gameObject);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// SetFocus
	/// </summary>
	private void SetFocus()
	{
		// Creates the focus component over GetFocusObjList. In league mode, pressing submit on
		// either popup opens a nested cursor focus over the popup's child labels.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);

		if (m_enableGvLeagueMode)
		{
			m_FocusCom.onSubmitKeyAction = (obj) =>
			{
				if (obj != null)
				{
					if (obj.name == "CategoryList" || obj.name == "LeagueRankingList")
					{
						PvPopUpList listComp = obj.GetComponent<PvPopUpList>();
						UILabel[] labels = listComp.mChild.GetComponentsInChildren<UILabel>();
						List<GameObject> objList = new List<GameObject>();
						foreach(UILabel label in labels)
						{
							objList.Add(label.gameObject);
						}
						UIFocusableComponent focusCom = UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.Cursor, listComp.mChild);
						focusCom.onSubmitKeyAction = (obj2) =>
						{
							if (obj != null)
							{
								obj.SendMessage("OnClick");
							}
						};
					}
				}
			};
		}

		// AddFocusEle writes into m_FocusCom, so it has to run after the component is created
		// above.
		AddFocusEle();
		
		if(!m_enableGvLeagueMode)
		{
			m_TeamInfoWindow.AddFocusEle();
		}
	}

	/// <summary>
	/// フォーカス用のオブジェクトリストを返す
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		// Builds the focusable objects in the layout's order: bars, paging and team-info controls,
		// then close outside league mode; both popups and close first, then bars and paging, in
		// league mode.
		List<GameObject> dst = new List<GameObject>();
		if(!m_enableGvLeagueMode)
		{
			foreach(GvgRankingBar bar in m_BarList)
			{
				dst.Add(bar.gameObject);
			}

			dst.AddRange(m_BarPageCtrl.GetFocusObjList());
			dst.AddRange(m_TeamInfoWindow.GetFocusObjList());
			dst.Add(CloseLabel.transform.parent.gameObject);
		}
		else
		{
			dst.Add(m_CategoryPopup.gameObject);
			dst.Add(m_LeagueRankingPopup.gameObject);
			dst.Add(CloseLabel.transform.parent.gameObject);
			foreach (GvgRankingBar bar in m_BarList)
			{
				dst.Add(bar.gameObject);
			}
			dst.AddRange(m_BarPageCtrl.GetFocusObjList());
		}
		return dst;
	}

	/// <summary>
	/// フォーカス用のオブジェクトをUIFocusableComponentにセットする
	/// </summary>
	public void AddFocusEle()
	{ 
		// Rebuilds the whole focus graph on each call. Each link element names an object and the
		// objects focus moves to from it in each direction, and the team-info window's default
		// focus object is the side target outside league mode.
		GameObject defFocusObj = m_TeamInfoWindow.DefaultFocusObj;

		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.ResetItemLinkElem();

		if(!m_enableGvLeagueMode)
		{
			for (int ii = 0; ii < m_BarList.Count; ii++)
			{
				// Bars form a chain: the first bar steps back to the close button, and the last
				// steps forward to the page's left arrow.
				GameObject backObj = (ii > 0) ? m_BarList[ii - 1].gameObject : CloseLabel.transform.parent.gameObject;
				GameObject forwardObj = (ii < m_BarList.Count - 1) ? m_BarList[ii + 1].gameObject : m_BarPageCtrl.LeftArrowObject;
				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[ii].gameObject, backObj, forwardObj, defFocusObj, defFocusObj));
			}
			// The left arrow, page input and right arrow all step back to the last bar and forward
			// to close, and link to each other sideways, so focus cycles through every control.
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.LeftArrowObject, m_BarList[MAX_BAR_COUNT - 1].gameObject, CloseLabel.transform.parent.gameObject, m_BarPageCtrl.PageInputObject, defFocusObj));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.PageInputObject, m_BarList[MAX_BAR_COUNT - 1].gameObject, CloseLabel.transform.parent.gameObject, m_BarPageCtrl.RightArrowObject, m_BarPageCtrl.LeftArrowObject));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.RightArrowObject, m_BarList[MAX_BAR_COUNT - 1].gameObject, CloseLabel.transform.parent.gameObject, defFocusObj, m_BarPageCtrl.PageInputObject));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(CloseLabel.transform.parent.gameObject, m_BarPageCtrl.RightArrowObject, m_BarList[0].gameObject, defFocusObj, defFocusObj));
		}
		else
		{
			GameObject catObj = m_CategoryPopup.gameObject;
			GameObject rankObj = m_LeagueRankingPopup.gameObject;
			GameObject closeObj = CloseLabel.transform.parent.gameObject;
			// barFocBottomObj indexes MAX_BAR_COUNT - 1, which relies on CreateBar having filled
			// the pool; the Count check only covers an empty list.
			GameObject barFocTopObj = (m_BarList.Count > 0) ? m_BarList[0].gameObject : null;
			GameObject barFocBottomObj = (m_BarList.Count > 0) ? m_BarList[MAX_BAR_COUNT - 1].gameObject : null;
			GameObject pageLeftObj = m_BarPageCtrl.LeftArrowObject;
			GameObject pageInputObj = m_BarPageCtrl.PageInputObject;
			GameObject pageRightObj = m_BarPageCtrl.RightArrowObject;
			// The league-ranking popup joins the cycle only in the league category, when its
			// display is active; otherwise the category popup and close link directly to each
			// other.
			if(m_NowCategory != SEARCH_CATEGORY.LEAGUE)
			{
				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(catObj, closeObj, closeObj, barFocTopObj, barFocTopObj));
				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(closeObj, catObj, catObj, pageLeftObj, pageRightObj));
			}
			else
			{
				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(catObj, closeObj, rankObj, barFocTopObj, barFocTopObj));
				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(rankObj, catObj, closeObj, barFocTopObj, barFocTopObj));
				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(closeObj, rankObj, catObj, pageLeftObj, pageRightObj));
			}
			for(int i = 0; i < m_BarList.Count; ++i)
			{
				// In league mode both ends of the bar chain lead to the left page arrow, and every
				// bar's side moves go to the category popup.
				GameObject backObj = (i > 0) ? m_BarList[i - 1].gameObject : pageLeftObj;
				GameObject forwardObj = (i < m_BarList.Count - 1) ? m_BarList[i + 1].gameObject : pageLeftObj;
				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[i].gameObject, backObj, forwardObj, catObj, catObj));
			}
			
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pageLeftObj, barFocBottomObj, barFocTopObj, pageInputObj, closeObj));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pageInputObj, barFocBottomObj, barFocTopObj, pageRightObj, pageLeftObj));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pageRightObj, barFocBottomObj, barFocTopObj, closeObj, pageInputObj));
		}
	}
}
