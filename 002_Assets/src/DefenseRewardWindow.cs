/*
 * Shows one defense result: the rank sprite, a reward summary, the per-mission scores and a paged
 * team ranking, with a switch button that cycles between display pages. Awake fills the fixed
 * labels, creates a pool of ranking bars, hooks the switch and close buttons, and binds the page
 * control to UpdateRankingPage. The owning code then calls SetElement, SetResult, SetRanking and
 * SetMyBestScore to fill in data. The ranking bars are reused across pages, while the mission
 * score bars are created fresh inside SetResult. currentPageIndex is shared between the switch
 * button and SetRanking, so refreshed data keeps the page the user is on.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

public class DefenseRewardWindow : UiPanelControl {
	public class ClickEvent : UnityEvent { public ClickEvent() {} }
	
	private const int MaxBarCount = 10;
	
	[SerializeField]
	private UILabel _leftTitleLabel;
	private UILabel leftTitleLabel { get { return _leftTitleLabel; } }

	[SerializeField]
	private UILabel _rightTitleLabel;
	private UILabel rightTitleLabel { get { return _rightTitleLabel; } }

	[SerializeField]
	private UILabel _closeButtonLabel;
	private UILabel closeButtonLabel { get { return _closeButtonLabel; } }

	[SerializeField]
	private UILabel _switchButtonLabel;
	private UILabel switchButtonLabel { get { return _switchButtonLabel; } }

	[SerializeField]
	private UILabel _rankLabel;
	private UILabel rankLabel { get { return _rankLabel; } }

	[SerializeField]
	private UILabel _scoreLabel;
	private UILabel scoreLabel { get { return _scoreLabel; } }

	[SerializeField]
	private UILabel _scoreValueLabel;
	private UILabel scoreValueLabel { get { return _scoreValueLabel; } }

	[SerializeField]
	private UILabel _rewardLabel;
	private UILabel rewardLabel { get { return _rewardLabel; } }

	[SerializeField]
	private UILabel _rewardValueLabel;
	private UILabel rewardValueLabel { get { return _rewardValueLabel; } }

	[SerializeField]
	private UILabel _sumLabel;
	private UILabel sumLabel { get { return _sumLabel; } }

	[SerializeField]
	private UILabel _sumValueLabel;
	private UILabel sumValueLabel { get { return _sumValueLabel; } }

	[SerializeField]
	private UILabel _defenseNameLabel;
	private UILabel defenseNameLabel { get { return _defenseNameLabel; } }


	[SerializeField]
	private GameObject _closeButton;
	private GameObject closeButton { get { return _closeButton; } }
	
	[SerializeField]
	private GameObject _switchButton;
	private GameObject switchButton { get { return _switchButton; } }
	
	[SerializeField]
	private UISprite _rankSprite;
	private UISprite rankSprite { get { return _rankSprite; } }

	[SerializeField]
	private GameObject[] _dispPages;
	private GameObject[] dispPages { get { return _dispPages; } }
	
	[SerializeField]
	private UIGrid _subScoreRoot;
	private UIGrid subScoreRoot { get { return _subScoreRoot; } }

	[SerializeField]
	private DefenseRewardScoreBar _baseScoreBar;
	private DefenseRewardScoreBar baseScoreBar { get { return _baseScoreBar; } }

	[SerializeField]
	private DefenseRewardTeamScoreBar _myBestTeamRankBar;
	private DefenseRewardTeamScoreBar myBestTeamRankBar { get { return _myBestTeamRankBar; } }
	
	[SerializeField]
	private DefenseRewardTeamScoreBar _topTeamRankBar;
	private DefenseRewardTeamScoreBar topTeamRankBar { get { return _topTeamRankBar; } }
	
	[SerializeField]
	private UIGrid _rankBarRoot;
	private UIGrid rankBarRoot { get { return _rankBarRoot; } }
	
	[SerializeField]
	private UIDraggablePanel _rankDragPanel;
	private UIDraggablePanel rankDragPanel { get { return _rankDragPanel; } }
	
	[SerializeField]
	private BarPageControl _rankPageInput;
	private BarPageControl rankPageInput { get { return _rankPageInput; } }

	
	/// <summary>
	/// Pool of MaxBarCount bars that UpdateRankingPage refills for each page.
	/// </summary>
	private DefenseRewardTeamScoreBar[] rankingBars { get; set; }
	/// <summary>
	/// The full ranking list; the bars only ever show a window of it.
	/// </summary>
	private DefenseRanking[] allRankings { get; set; }

	private ClickEvent _onClickClose = new ClickEvent();
	public ClickEvent onClickClose { get { return _onClickClose; } }
	
	/// <summary>
	/// Index into dispPages. It starts at 0, so the first page is shown until the switch is
	/// pressed.
	/// </summary>
	private int currentPageIndex { get; set; }


	protected override void Awake() {
		base.Awake();
		
		//ラベルにテキストを入れる
		leftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5782);  	        //防衛戦
		rankLabel.text = StringTable.GetStringTable((StringTable.TableData)5788);          		    //決着ランク：
		scoreLabel.text = StringTable.GetStringTable((StringTable.TableData)5789);          	    //チームスコア：
		rewardLabel.text = StringTable.GetStringTable((StringTable.TableData)5790);		            //獲得報酬：
		sumLabel.text = StringTable.GetStringTable((StringTable.TableData)5785);			        //スコア合計:
		closeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)11);              //閉じる
		switchButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5752);           //切り替える
		
		CreateTeamBar();
		
		// The switch only cycles the local display pages, while close is forwarded to listeners
		// through onClickClose.
		switchButton.AddComponent<UiDelegateComponent>().OnClickEvent += SwitchDispPage;
		closeButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickClose.Invoke;
		
		// Page changes in the control redraw the bars directly, with no outside listener involved.
		rankPageInput.UpdateFunc = UpdateRankingPage;

		SetFocus();
	}
	public override void OnBackKey() {
		onClickClose.Invoke();
	}
	
	private void CreateTeamBar() {
		GameObject prefab = (GameObject)Resources.Load("ui/Defense/DefenseRewardTeamScoreBar");
		rankingBars = new DefenseRewardTeamScoreBar[MaxBarCount];
		for (int i = 0; i < MaxBarCount; i++) {
			rankingBars[i] = CommonApiBase.CreatePreUI(prefab, rankBarRoot.transform).GetComponent<DefenseRewardTeamScoreBar>();
			rankingBars[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 防衛戦Ｚの情報をセットする
	/// </summary>
	/// <param name="element"></param>
	public void SetElement(DefenseElement element) {
		if (element == null) {
			defenseNameLabel.text = string.Empty;
		} else {
			defenseNameLabel.text = element.name;
		}
	}
	
	/// <summary>
	/// result.rank is cast straight to the Rank enum. A value with no case gives an empty sprite
	/// name.
	/// </summary>
	public void SetResult(DefenseResult result) {
		// ランクに応じてスプライトを切り替える
		rankSprite.spriteName = GetRankSpriteName((DefenseRewardElement.Rank)result.rank);
		
		// 報酬をセットする
		rewardValueLabel.text = GetRewartText(result);
		
		// ベーススコアをセットする
		baseScoreBar.SetLabel(StringTable.GetStringTable((StringTable.TableData)5787), result.baseScore.ToString());      //ベーススコア
		
		//スコアをセットする
		GameObject prefab = (GameObject)Resources.Load("ui/Defense/DefenseRewardScoreBar");
		// A mission gets a bar only if it is cleared, is found in the mission data, and is not
		// marked isDisableDispType. Each bar is instantiated under subScoreRoot on this call.
		for (int i = 0; i < result.missionS.Length; i++) {
			DefenseResult.Mission missionInfo = result.missionS[i];
			if (missionInfo.clear == false) {    // クリアしていないミッションはスキップ
				continue;
			}
			DefenseMissionElement missionElement = GlobalResources.instance.defenseMissionData.find(missionInfo.id);
			if (missionElement == null || missionElement.isDisableDispType) {
				continue;
			}
			DefenseRewardScoreBar bar = CommonApiBase.CreatePreUI(prefab, subScoreRoot.transform).GetComponent<DefenseRewardScoreBar>();
			bar.SetLabel(missionElement.name, missionInfo.score.ToString());
		}
		// Reposition runs right after the new bars are added, so the grid lays them out in this
		// frame.
		subScoreRoot.Reposition();
		
		//トータルスコアを表示する
		sumValueLabel.text = result.score.ToString();
		// The same total goes into both the sum label and the team score label.
		scoreValueLabel.text = result.score.ToString();
	}

	/// <summary>
	/// ranking must not be null. An empty array gives the top bar a default value instead of
	/// indexing past the end.
	/// </summary>
	public void SetRanking(DefenseRanking[] ranking) {
		allRankings = ranking;
		topTeamRankBar.element = ranking.Length > 0 ? ranking[0] : default(DefenseRanking);
		
		// Every new data set restarts at page 1 before the page count is recalculated and the bars
		// are drawn.
		rankPageInput.NowPage = 1;
		rankPageInput.CalcMaxPage(allRankings.Length, MaxBarCount);
		UpdateRankingPage(rankPageInput.NowPage);
		
		// Reapplies the current display page, so the page visibility and the right title match it
		// after the data changes.
		ChangeDispPage(currentPageIndex);
	}
	
	public void SetMyBestScore(DefenseRanking myScore, int bestScore) {
		myBestTeamRankBar.element = myScore;
		// A positive score from this result is shown; otherwise the stored best is used. For
		// example, a score of 0 with a best of 1200 shows 1200.
		myBestTeamRankBar.SetBestLabel((myScore.score > 0) ? myScore.score : bestScore);
	}

	private void SwitchDispPage() {
		currentPageIndex++;
		// Wraps around. With two pages the index goes 0, 1, 0, and so on.
		if (currentPageIndex >= dispPages.Length) currentPageIndex = 0;
		
		ChangeDispPage(currentPageIndex);
	}
	
	private void ChangeDispPage(int pageIndex) {
		for (int i = 0; i < dispPages.Length; ++i) {
			// Exactly one page stays active, the one matching the index.
			dispPages[i].SetActive(i == pageIndex);
		}
		
		// Index 0 gets one title, and every other index shares a second title.
		if (pageIndex == 0) {
			rightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5783);
		} else {
			rightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5784);
		}
	}
	
	private void UpdateRankingPage(int pageIdx) {
		// With no data, all bars are hidden and cleared, and the method returns before any
		// reposition or scroll reset.
		if (allRankings == null || allRankings.Length == 0) {
			for (int i = 0; i < MaxBarCount; i++) {
				rankingBars[i].element = default(DefenseRanking);
				rankingBars[i].gameObject.SetActive(false);
			}
			return;
		}
		
		// Pages are 1-based. For example, with 23 rankings, page 3 starts at 20, bars 0 to 2 show
		// entries 20 to 22, and bars 3 to 9 are hidden.
		int startIdx = (pageIdx - 1) * MaxBarCount;
		for (int i = 0; i < MaxBarCount; i++) {
			int dataIdx = startIdx + i;
			if (dataIdx >= allRankings.Length) {
				rankingBars[i].element = default(DefenseRanking);
				rankingBars[i].gameObject.SetActive(false);
				continue;
			}
			
			rankingBars[i].element = allRankings[dataIdx];
			rankingBars[i].gameObject.SetActive(true);
		}
		
		rankBarRoot.Reposition();
		rankDragPanel.SetDragAmount(0, 0, false);
	}
	
	private static string GetRankSpriteName(DefenseRewardElement.Rank rank) {
		switch (rank) {
		case DefenseRewardElement.Rank.SSS: return "pvp_sss";
		case DefenseRewardElement.Rank.SS: return "pvp_ss";
		case DefenseRewardElement.Rank.S: return "pvp_s";
		case DefenseRewardElement.Rank.A: return "pvp_a";
		case DefenseRewardElement.Rank.B: return "pvp_b";
		case DefenseRewardElement.Rank.C: return "pvp_c";
		case DefenseRewardElement.Rank.D: return "pvp_d";
		case DefenseRewardElement.Rank.E: return "pvp_e";
		default: return string.Empty;
		}
	}
	
	/// <summary>
	/// Starts with the exp and jexp lines, then groups item lines by destination. An item marked
	/// for more than one destination goes to the first that matches, checking bag, then garage,
	/// then mail. Items with id 0 are skipped, and an item with none of these flags is not listed.
	/// </summary>
	private static string GetRewartText(DefenseResult result) {
		StringBuilder result_ = new StringBuilder();
		StringBuilder bag_ = new StringBuilder();
		StringBuilder garage_ = new StringBuilder();
		StringBuilder mail_ = new StringBuilder();
		
		//経験値
		result_.Append(result.reward_exp).AppendLine("Exp");
		result_.Append(result.reward_jexp).AppendLine("Jexp");
		
		for (int i = 0; i < result.reward_itemS.Length; i++) {
			DefenseResult.RewardItem item = result.reward_itemS[i];
			if (item.id == 0) {
				continue;
			}
			ItemElement element = GlobalResources.instance.itemData.find(item.id);
			if (item.sendBag) {
				bag_.AppendLine(string.Format(StringTable.GetStringTable((StringTable.TableData)5794),element.jpName, item.cnt));
			} else if (item.sendGarage) {
				garage_.AppendLine(string.Format(StringTable.GetStringTable((StringTable.TableData)5794),element.jpName, item.cnt));
			} else if (item.sendMail) {
				mail_.AppendLine(string.Format(StringTable.GetStringTable((StringTable.TableData)5794),element.jpName, item.cnt));
			} else {
				// system.
			}
		}
		
		// 次回受け取る所がバッグだった時
		if (bag_.Length > 0) {
			// Each section that is not empty is separated from the text above by a blank line. The
			// garage and mail sections also get a heading line and a further blank line, while the
			// bag section has no heading.
			result_.AppendLine();
			result_.Append(bag_);
		}
		
		// 次回受け取る所がガレージだった時
		if (garage_.Length > 0) {
			result_.AppendLine();
			result_.AppendLine(string.Format(StringTable.GetStringTable((StringTable.TableData)5795))).AppendLine();
			result_.Append(garage_);
		}
		
		// 次回受け取る所がメールだった時
		if (mail_.Length > 0) {
			result_.AppendLine();
			result_.AppendLine(string.Format(StringTable.GetStringTable((StringTable.TableData)5796))).AppendLine();
			result_.Append(mail_);
		}
		
		return result_.ToString();
	}
	
	
	// Pagingのフォーカス更新
	private void SetFocus() {
		UIFocusableComponent focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		focus.SelectObject(closeButton);
	}
	
	// フォーカス一覧の取得
	private List<GameObject> GetFocusObjList() {
		var result = new List<GameObject>();
		
		result.Add(closeButton);
		result.Add(switchButton);

		// Only the two buttons and the page control's objects are focusable; the ranking bars are
		// not in this list.
		result.AddRange(rankPageInput.GetFocusObjList());

		return result;
	}
}
