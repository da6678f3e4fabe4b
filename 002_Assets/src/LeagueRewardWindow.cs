/*
 * Lists the league ranking rewards for the local player, switchable between total and per-job
 * rankings. Create stores a league status response that InitInfo later reads for the rank icon and
 * point text. Awake builds the category-to-caption map, and Start hands those captions to a
 * pull-down whose selection restarts InitInfo for the matching category. Each InitInfo run
 * destroys the existing reward bars, builds one bar per reward element from the global resources,
 * and then rebuilds cursor focus around the new contents. Closing only destroys the window; no
 * callback is run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeagueRewardWindow : UiPanelControl
{
	[SerializeField]
	private UILabel			m_leagueStatusNameLabel;
	[SerializeField]
	private UILabel			m_leagueStatusPointLabel;
	[SerializeField]
	private UILabel			m_rewardDetailLabel;
	[SerializeField]
	private UILabel			m_closeButtonLabel;

	[SerializeField]
	private UISprite		m_leagueStatusRankIconSprite;

	[SerializeField]
	private PullDownListButton	m_PullDownListButton;

	[SerializeField]
	private ScrollBarPanel	m_ScrollBarPanel;

	[SerializeField]
	private GameObject		m_dragPanelCol;

	enum RewardCategory
	{
		PvP_Total,
		PvP_Job
	};
	RewardCategory								m_rewardCategory			= RewardCategory.PvP_Total; 
	/// <summary>
	/// Maps each category to its caption. The pull-down shows these captions, and a selection is
	/// mapped back to its category through the same map.
	/// </summary>
	CompactDictionary<RewardCategory, string>	m_CatNameDic;
	/// <summary>
	/// Collects the bars handed back by the scroll panel; it is cleared whenever the list is
	/// rebuilt.
	/// </summary>
	List<LeagueRewardBar>						m_BarList					= new List<LeagueRewardBar>();
	private LeagueStatusGetResponse				m_pvStatusResponse			= null;
	private bool								m_enableGvLeagueMode		= false;
	/// <summary>
	/// Holds the focus component from the last SetFocus call so the next call can destroy it.
	/// </summary>
	private UIFocusableComponent				m_focusCom					= null;

	public static LeagueRewardWindow Create(LeagueStatusGetResponse pvRes)
	{
		LeagueRewardWindow instance	= CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/League/LeagueRewardWindow").GetComponent<LeagueRewardWindow>();
		instance.m_pvStatusResponse	= pvRes;
		return instance;
	}

	protected override void Awake()
	{
		base.Awake();

		m_enableGvLeagueMode		= LeagueUtil.IsEnableGvGLeagueMode();
		m_closeButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.SYS_COMMON_CLOSE);
		m_CatNameDic				= new CompactDictionary<RewardCategory, string>();
		m_CatNameDic.Add(RewardCategory.PvP_Total, StringTable.GetStringTable(StringTable.TableData.League5055));
		m_CatNameDic.Add(RewardCategory.PvP_Job, StringTable.GetStringTable(StringTable.TableData.League5056));
	}

	private void Start()
	{
		List<string> namelist		= new List<string>();
		// Captions enter the pull-down in the order the dictionary yields its values.
		foreach (string name in m_CatNameDic.Values)
		{
			namelist.Add(name);
		}
		m_PullDownListButton.Init(namelist, (string str) =>
			{
				// The selection arrives as a caption string, so the category is found by comparing
				// values. The first match wins, and an unmatched string falls back to the total
				// ranking.
				RewardCategory cat	= RewardCategory.PvP_Total;
				foreach (KeyValuePair<RewardCategory, string> val in m_CatNameDic.GetEnumerable())
				{
					if (val.Value == str)
					{
						cat			= val.Key;
						break;
					}
				}
				StartCoroutine(InitInfo(cat));
			});
		// 選択前のものが選択された場合、同じものの選択は許可しない
		m_PullDownListButton.PermitSameSelect	= false;
		StartCoroutine(InitInfo(RewardCategory.PvP_Total));
	}

	private void Update()
	{

	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public IEnumerator Init(LeagueStatusGetResponse pvRes, LeagueGvStatusGetResponse gvRes)
	{
		// Replaces the status stored by Create and redisplays the total ranking.
		m_pvStatusResponse			= pvRes;

		yield	return	InitInfo(RewardCategory.PvP_Total);
	}

	private IEnumerator	InitInfo(RewardCategory category)
	{
		// The name comes from the field player, not from the stored response.
		m_leagueStatusNameLabel.text			= PlayerController.inst.fieldPlayer.playerName;

		// ランク.
		m_leagueStatusRankIconSprite.enabled	= true;
		// The icon is always enabled here, so an unranked 0 falls through SetRankSprite to the
		// lowest-rank sprite.
		LeagueUtil.SetRankSprite(m_leagueStatusRankIconSprite, m_pvStatusResponse.rank);

		m_leagueStatusPointLabel.text			= string.Format(StringTable.GetStringTable(StringTable.TableData.League5026), m_pvStatusResponse.rank_point);
		m_rewardDetailLabel.text				= StringTable.GetStringTable(StringTable.TableData.League5050);

		// バーをクリアして作り直す
		m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();

		switch (category)
		{
			// 今週のPvP個別ランキング報酬を表示
			case RewardCategory.PvP_Total:
			{
				// The order of elements returned by findArray decides the bar order and the index
				// written into each bar's name.
				LeagueRankingRewardElement[] eleArr	= GlobalResources.instance.leagueRankingRewardData.findArray(LeagueRankingRewardElement.LEAGUE_MODE.PVP, LeagueRankingRewardElement.RANKING_MODE.TOTAL);
				for (int i = 0; i < eleArr.Length; i++)
				{
					this.CreateRankingRewardBar(eleArr[i], i);
				}
			}
			break;
			
			// 今週のPvP職業別ランキング報酬を表示
			case RewardCategory.PvP_Job:
			{
				LeagueRankingRewardElement[] eleArr	= GlobalResources.instance.leagueRankingRewardData.findArray(LeagueRankingRewardElement.LEAGUE_MODE.PVP, LeagueRankingRewardElement.RANKING_MODE.FEATURE);
				for (int i = 0; i < eleArr.Length; i++)
				{
					this.CreateRankingRewardBar(eleArr[i], i);
				}
			}
			break;
		}

		// Focus is rebuilt after the bars are created because the window's contents have just
		// changed.
		this.SetFocus();

		// All the work above runs synchronously; the method is a coroutine only so callers can
		// start it or yield on it.
		yield break;
	}

	/// <summary>
	/// The element is typed as object and dispatched on its runtime type. The checks run in order
	/// and the first match picks the setter; an element of none of these types gets a bar with no
	/// info set, though the bar is still renamed. The second callback appends the bars the panel
	/// reports to m_BarList.
	/// </summary>
	private void CreateRankingRewardBar(object ele, int bar_index)
	{
		m_ScrollBarPanel.CreateAndSetBar<LeagueRewardBar>((LeagueRewardBar bar, int idx) =>
		{
			if (ele is LeaguePvRankingRewardElement)
			{
				bar.SetPvRankingRewardInfo(ele as LeaguePvRankingRewardElement);
			}
			else if (ele is LeagueGvRankingRewardElement)
			{
				bar.SetGvRankingRewardInfo(ele as LeagueGvRankingRewardElement);
			}
			else if (ele is LeagueRankingRewardElement)
			{
				bar.SetRankingRewardInfo(ele as LeagueRankingRewardElement);
			}

			// 名前を書き換え
			bar.gameObject.name	= bar_index.ToString() + ":" + bar.gameObject.name;
		}, (List<LeagueRewardBar> list) =>
		{
			m_BarList.AddRange(list.ToArray());
		}, 1, LeagueRewardBar.ResPath, this);
	}

	public override void OnBackKey()
	{
		// Unlike the result window there is no loading guard, so the back key closes the window at
		// any time.
		this.CloseWindow();
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "CloseButton":
			this.CloseWindow();
			break;
		}
	}

	private void CloseWindow()
	{
		Destroy(this.gameObject);
	}

	public GameObject[] GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		// Focus order is the pull-down's entries, then the drag panel collider, then the close
		// button.
		list.AddRange(m_PullDownListButton.GetFocusObjList());
		list.Add(m_dragPanelCol);
		list.Add(m_closeButtonLabel.transform.parent.gameObject);

		return list.ToArray();
	}

	private void SetFocus()
	{
		// Destroying the previous focus object first keeps repeated InitInfo runs from stacking
		// focus handlers.
		if (m_focusCom != null)
		{
			Destroy(m_focusCom.gameObject);
		}
		UIFocusableComponent focusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		m_focusCom	= focusCom;
	}
}
