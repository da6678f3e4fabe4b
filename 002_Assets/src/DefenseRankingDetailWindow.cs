/*
 * Displays a defense ranking as ten pooled, paged team bars plus a separate top bar and own-rank
 * bar, with a growable list of member bars. Awake builds the pool and routes every bar click, and
 * the close and reward buttons, to public events, so whoever listens decides what a click does.
 * Data comes in through SetElement, SetSelectTeamBar and SetMemberInfos. The page control calls
 * UpdateRankingPage back on page changes, and SetElement and SetMemberInfos rebuild the cursor
 * focus list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class DefenseRankingDetailWindow : UiPanelControl
{
	[Serializable]
	public class ClickEvent : UnityEvent
	{
	}

	[Serializable]
	public class TeamBarClickEvent : UnityEvent<DefenseRanking>
	{
	}

	[Serializable]
	public class MemberBarClickEvent : UnityEvent<DefenseRanking.CharaInfo>
	{
	}

	[SerializeField]
	private UILabel _leftTitleLabel;

	[SerializeField]
	private UILabel _rightTitleLabel;

	[SerializeField]
	private UILabel _closeButtonLabel;

	[SerializeField]
	private UILabel _rewardButtonLabel;

	[SerializeField]
	private GameObject _rewardButton;

	[SerializeField]
	private GameObject _closeButton;

	[SerializeField]
	private UIGrid _rankerBarRoot;

	[SerializeField]
	private BarPageControl _pageInput;

	[SerializeField]
	private UIDraggablePanel _rankerDragPanel;

	[SerializeField]
	private UIGrid _memberBarRoot;

	[SerializeField]
	private UIDraggablePanel _memberDragPanel;

	[SerializeField]
	private DefenseRankingTeamBar _topTeamBar;

	[SerializeField]
	private DefenseRankingTeamBar _myTeamBar;

	private const int MaxBarCount = 10;

	private ClickEvent _onClickClose = new ClickEvent();

	private ClickEvent _onClickReward = new ClickEvent();

	private TeamBarClickEvent _onClickTeamBar = new TeamBarClickEvent();

	private MemberBarClickEvent _onClickMemberBar = new MemberBarClickEvent();

	private UILabel leftTitleLabel => this._leftTitleLabel;

	private UILabel rightTitleLabel => this._rightTitleLabel;

	private UILabel closeButtonLabel => this._closeButtonLabel;

	private UILabel rewardButtonLabel => this._rewardButtonLabel;

	private GameObject rewardButton => this._rewardButton;

	private GameObject closeButton => this._closeButton;

	public ClickEvent onClickClose => this._onClickClose;

	public ClickEvent onClickReward => this._onClickReward;

	public TeamBarClickEvent onClickTeamBar => this._onClickTeamBar;

	public MemberBarClickEvent onClickMemberBar => this._onClickMemberBar;

	private UIGrid rankerBarRoot => this._rankerBarRoot;

	private BarPageControl pageInput => this._pageInput;

	private UIDraggablePanel rankerDragPanel => this._rankerDragPanel;

	private UIGrid memberBarRoot => this._memberBarRoot;

	private UIDraggablePanel memberDragPanel => this._memberDragPanel;

	private DefenseRankingTeamBar topTeamBar => this._topTeamBar;

	private DefenseRankingTeamBar myTeamBar => this._myTeamBar;

	/// <summary>
	/// Twelve entries: indices 0 to 9 are the paged bars built in CreateTeamBar, 10 is the top bar
	/// and 11 the own bar, so selection highlighting covers all of them.
	/// </summary>
	private DefenseRankingTeamBar[] teamBars
	{
		get;
		set;
	}

	private List<DefenseRankingMemberBar> memberBarList
	{
		get;
		set;
	}

	/// <summary>
	/// Full list from the last SetRankings call; pages read it in slices of ten.
	/// </summary>
	private DefenseRanking[] allRankingTeams
	{
		get;
		set;
	}

	/// <summary>
	/// Last team passed to SetSelectTeamBar, kept so a page change can restore its highlight.
	/// </summary>
	private DefenseRanking selectData
	{
		get;
		set;
	}

	/// <summary>
	/// The member list and team bar pool are created here because SetMemberInfos, UpdateRankingPage
	/// and the focus list all read them; the page control is given UpdateRankingPage as its
	/// callback.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.rightTitleLabel.text = StringTable.GetStringTable(5774u);
		this.rewardButtonLabel.text = StringTable.GetStringTable(5761u);
		this.closeButtonLabel.text = StringTable.GetStringTable(0);
		this.memberBarList = new List<DefenseRankingMemberBar>();
		this.CreateTeamBar();
		this.topTeamBar.onClick.AddListener(this.onClickTeamBar.Invoke);
		this.myTeamBar.onClick.AddListener(this.onClickTeamBar.Invoke);
		this.pageInput.UpdateFunc = UpdateRankingPage;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == closeButton)
		{
			onClickClose.Invoke();
		}
		else if (component == rewardButton)
		{
			onClickReward.Invoke();
		}
	}

	public override void OnBackKey()
	{
		this.onClickClose.Invoke();
	}

	public void SetElement(DefenseElement element, DefenseRankingResponsePacket packet)
	{
		this.leftTitleLabel.text = element.name;
		if (packet.dataS.Length > 0)
		{
			// This first entry is also the one UpdateRankingPage hides from page one.
			this.topTeamBar.element = packet.dataS[0];
		}
		else
		{
			this.topTeamBar.element = default(DefenseRanking);
		}
		this.myTeamBar.element = packet.myRankData;
		// Uses the current score when it is positive, otherwise the packet's best score.
		this.myTeamBar.SetBestLabel((packet.myRankData.score > 0) ? packet.myRankData.score : packet.bestScore);
		// An empty array hides every pooled member bar, clearing members from an earlier element.
		this.SetMemberInfos(new DefenseRanking.CharaInfo[0]);
		this.SetRankings(packet.dataS);
		this.SetAllDeselectTeamBar();
		this.SetFocus();
	}

	public void SetAllDeselectTeamBar()
	{
		for (int i = 0; i < this.teamBars.Length; i++)
		{
			this.teamBars[i].ChangeColor(isSelect: false);
		}
	}

	/// <summary>
	/// Highlights each bar, top and own bars included, whose dataNo matches, and unhighlights the
	/// rest.
	/// </summary>
	public void SetSelectTeamBar(DefenseRanking element)
	{
		this.selectData = element;
		for (int i = 0; i < this.teamBars.Length; i++)
		{
			this.teamBars[i].ChangeColor(element.dataNo == this.teamBars[i].element.dataNo);
		}
	}

	/// <summary>
	/// Member bars are pooled: the pool only grows to the largest array seen, and surplus bars are
	/// reset and hidden. With three pooled bars and five members, two are created; a later call
	/// with two members hides bars two to four.
	/// </summary>
	public void SetMemberInfos(DefenseRanking.CharaInfo[] members)
	{
		int num = members.Length - this.memberBarList.Count;
		if (num > 0)
		{
			GameObject original = (GameObject)Resources.Load("ui/Defense/DefenseRankingMemberBar");
			for (int i = 0; i < num; i++)
			{
				DefenseRankingMemberBar component = CommonApiBase.CreatePreUI(original, this.memberBarRoot.transform).GetComponent<DefenseRankingMemberBar>();
				component.onClick.AddListener(this.onClickMemberBar.Invoke);
				this.memberBarList.Add(component);
			}
		}
		for (int j = 0; j < this.memberBarList.Count; j++)
		{
			if (members.Length > j)
			{
				this.memberBarList[j].element = members[j];
				this.memberBarList[j].gameObject.SetActive(value: true);
			}
			else
			{
				this.memberBarList[j].element = default(DefenseRanking.CharaInfo);
				this.memberBarList[j].gameObject.SetActive(value: false);
			}
		}
		// Relayout, scroll back to the start and refresh focus so new and hidden bars are
		// accounted for.
		this.memberBarRoot.repositionNow = true;
		this.memberDragPanel.SetDragAmount(0f, 0f, false);
		this.SetFocus();
	}

	/// <summary>
	/// Resets to page one and sizes the page count at ten per page; a null list counts as zero
	/// entries.
	/// </summary>
	public void SetRankings(DefenseRanking[] teams)
	{
		this.allRankingTeams = teams;
		this.pageInput.NowPage = 1;
		this.pageInput.CalcMaxPage((this.allRankingTeams == null) ? 0 : this.allRankingTeams.Length, 10);
		this.UpdateRankingPage(this.pageInput.NowPage);
	}

	private void CreateTeamBar()
	{
		GameObject original = (GameObject)Resources.Load("ui/Defense/DefenseRankingTeamBar");
		this.teamBars = new DefenseRankingTeamBar[12];
		for (int i = 0; i < 10; i++)
		{
			this.teamBars[i] = CommonApiBase.CreatePreUI(original, this.rankerBarRoot.transform).GetComponent<DefenseRankingTeamBar>();
			this.teamBars[i].gameObject.SetActive(value: false);
			this.teamBars[i].onClick.AddListener(this.onClickTeamBar.Invoke);
		}
		this.teamBars[10] = this.topTeamBar;
		this.teamBars[11] = this.myTeamBar;
	}

	/// <summary>
	/// pageIdx is one-based: page 2 starts at offset 10, so with 15 teams bars 0 to 4 show entries
	/// 10 to 14 and bars 5 to 9 are hidden.
	/// </summary>
	private void UpdateRankingPage(int pageIdx)
	{
		if (this.allRankingTeams == null || this.allRankingTeams.Length == 0)
		{
			for (int i = 0; i < 10; i++)
			{
				this.teamBars[i].element = default(DefenseRanking);
				this.teamBars[i].ChangeColor(isSelect: false);
				this.teamBars[i].gameObject.SetActive(value: false);
			}
		}
		else
		{
			int num = (pageIdx - 1) * 10;
			for (int j = 0; j < 10; j++)
			{
				int num2 = num + j;
				if (num2 >= this.allRankingTeams.Length)
				{
					this.teamBars[j].element = default(DefenseRanking);
					this.teamBars[j].gameObject.SetActive(value: false);
				}
				else
				{
					this.teamBars[j].element = this.allRankingTeams[num2];
					this.teamBars[j].gameObject.SetActive(value: true);
				}
				this.teamBars[j].ChangeColor(isSelect: false);
			}
			// Entry 0 is already shown in the top bar, so page one hides its duplicate.
			if (pageIdx == 1)
			{
				this.teamBars[0].gameObject.SetActive(value: false);
			}
			this.rankerBarRoot.repositionNow = true;
			this.rankerDragPanel.SetDragAmount(0f, 0f, false);
			// Restores the remembered selection after the loop cleared every highlight.
			this.SetSelectTeamBar(this.selectData);
		}
	}

	private UIFocusableComponent currentFocusCom
	{
		get;
		set;
	}

	/// <summary>
	/// The focus component is created once; later calls hand it the new list with isReset false.
	/// </summary>
	private void SetFocus()
	{
		if ((bool)currentFocusCom)
		{
			currentFocusCom.SetParts(GetFocusObjList(), isReset: false);
		}
		else
		{
			currentFocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		}
	}

	/// <summary>
	/// List order is cursor order: top bar, all twelve team bars, page controls, reward and close
	/// buttons, then every pooled member bar, hidden ones included.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(topTeamBar.gameObject);
		list.AddRange(Array.ConvertAll(teamBars, (DefenseRankingTeamBar bar) => bar.gameObject));
		list.AddRange(pageInput.GetFocusObjList());
		list.Add(rewardButton);
		list.Add(closeButton);
		list.AddRange(memberBarList.ConvertAll((DefenseRankingMemberBar bar) => bar.gameObject));
		return list;
	}
}
