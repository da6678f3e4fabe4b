/*
 * Shows a paged leaderboard for one technical battle element, in solo, multi or guild form, for
 * either the current or the previous ranking period. Create passes in the element, the player's
 * clear info, the mode and a close callback. Awake builds a pool of reusable rows and wires
 * paging, row taps and controller focus. Start runs InfoUpdate, which fetches the course's
 * ranking, sorts it in place through RankingSort to find the player's own rank, and draws page
 * one. UpdateBar fills the top-ranker bar and the pooled rows for a page, then rebuilds controller
 * links. Row taps open a profile for solo entries, or fill the companion team info menu for multi
 * and guild entries, fetching guild members on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleRanking : UiPanelControl
{
	/// <summary>
	/// Rows per page, and also the size of the row pool built by CreateBar, so list slot i always
	/// shows entry (page-1)*BAR_MAX+i.
	/// </summary>
	private const int BAR_MAX = 10;
	
	[SerializeField] private UILabel	m_TitleLabel			= null;
	[SerializeField] private UILabel	m_CloseButtonLabel		= null;
	[SerializeField] private UILabel	m_RankinRewardButtonLabel = null;
	[SerializeField] private UILabel	m_BestRankLabel			= null;
	[SerializeField] private UILabel	m_BestTimeLabel			= null;
	[SerializeField] private UILabel	m_BestTimeTextLabel		= null;

	[SerializeField] TechBattleRankingBar m_TopRankerBar		= null;
	
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel	= null;
	[SerializeField] private BarPageControl m_BarPageCtrl		= null;
	/// <summary>
	/// Pooled list rows, reused on every page; slot 0 stays hidden on page one because entry 0 is
	/// drawn on m_TopRankerBar instead.
	/// </summary>
	private List<TechBattleRankingBar> m_BarList = null;
	private GameObject	m_BarPrefab	= null;

	private TechnicalBattleElement		m_SelectTechnicalEle = null;
	private TechnicalBattleClearInfo?	m_MyClearInfo		= null;
	private TechnicalBattleElement.Course	m_Cource;
	private TechnicalBattleElement.Type		m_Type;
	/// <summary>
	/// Slot in m_BarList of the last row UpdateBar made visible, not counting the top bar; -1 when
	/// no list row is shown. UpdateLinks uses it to find the bottom of the list.
	/// </summary>
	private int							m_ActiveMax			= -1;
	/// <summary>
	/// Length of the fetched array for the current course; it drives the page count and the cut-off
	/// in UpdateBar.
	/// </summary>
	private int							m_RankingMaxCount	= 0;
	private int							m_MyCharaNo			= 0;
	private int							m_MyGuildNo			= 0;
	/// <summary>
	/// Created only for multi and guild courses with at least one entry, so every use checks it for
	/// null.
	/// </summary>
	private TechBattleRankingTeamInfo	m_RankTeamInfoMenu		= null;
	private System.Action<GameConstants.WindowResult> m_Result	= null;
	
	/// <summary>
	/// Row highlighted by ClickBar; cleared on page change so a pooled row does not keep the
	/// highlight for a different entry.
	/// </summary>
	private TechBattleRankingBar			m_SelectBar			= null;

	private TechBattleRoomCreateMenu.RankingMode		m_RankingMode	= TechBattleRoomCreateMenu.RankingMode.Now;

	//ソロ用
	TechnicalBattleRankingSingle[]							m_SingleRankingInfos	= null;
	//マルチ用
	TechnicalBattleRankingMulti[]							m_MultiRankingInfos		= null;
	//ギルド用
	TechnicalBattleRankingGuild[]							m_GuildRankingInfos		= null;

	private TechnicalBattleGuildMemberListResponsePacket	m_SelectGuildMenberList	= null;
	/// <summary>
	/// guild_no of the guild whose members were last requested, -1 before any request;
	/// ClickGuildBar uses it to skip a repeated tap.
	/// </summary>
	private int												m_SelectGuildBarNo;
	
	//==========================================================================
	//factory
	//==========================================================================
	public static TechBattleRanking Create(System.Action<GameConstants.WindowResult> result, TechnicalBattleElement ele, TechnicalBattleClearInfo? info, TechBattleRoomCreateMenu.RankingMode mode)
	{
		// Awake reads none of the fields set below; they are first used by InfoUpdate, which runs
		// from Start.
		var work = CommonApiBase.CreateUi("UI Root (2D)", "ui/TechBattle/TechBattleRanking").GetComponent<TechBattleRanking>();
		work.m_SelectTechnicalEle	= ele;
		work.m_MyClearInfo			= info;
		work.m_Result				= result;
		work.m_RankingMode			= mode;

		// Solo has no team info menu, so the panel is centered at x=0, y=0 while keeping its
		// depth; InfoUpdate repeats this from the element's course.
		if(ele != null && ele.course == (int)TechnicalBattleElement.Course.Single)
		{
			//ソロの場合、ポジションを変更
			work.transform.localPosition = new Vector3(0, 0, work.transform.localPosition.z);
		}
		
		return work;
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		// The pool list and the prefab must exist before CreateBar runs further down.
		m_BarList	= new List<TechBattleRankingBar>();
		m_BarPrefab	= (GameObject)Resources.Load("ui/TechBattle/TechBattleRankingBar");
		
		//ラベル
		m_CloseButtonLabel.text			= StringTable.GetStringTable(StringTable.TableData.MESSAGE_CLOSE);
		m_RankinRewardButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.RANKING_MAKE_BATTLE_02007);
		m_BestTimeTextLabel.text		= StringTable.GetStringTable(StringTable.TableData.CHARACTER_MY_BEST);

		// Own character and guild numbers are cached for row highlighting in UpdateBar;
		// RankingSort and ClickBar read the player controller directly instead.
		m_MyCharaNo = PlayerController.inst.fieldPlayer.playerNo;
		m_MyGuildNo	= PlayerController.inst.fieldPlayer.guildNo;

		// ギルド順位用
		//----------------------------
		m_SelectGuildBarNo			= -1;

		//バー初期化
		//----------------------------
		CreateBar();

		//目次機能
		//----------------------------
		m_BarPageCtrl.UpdateFunc = (int page) =>
		{
			// Flags the team info menu so that UpdateBar, while drawing the new page, re-selects a
			// row and the menu stops showing a team from the previous page.
			if(m_RankTeamInfoMenu != null)
			{
				m_RankTeamInfoMenu.IsInfoReset = true;

			}
			if(m_SelectBar != null)
			{
				m_SelectBar.ChangeColor(false);
				m_SelectBar = null;
			}

			UpdateBar(page);
		};

		//バー押した時のイベント
		//----------------------------
		m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
		{
			// Guild rows need a member-list request, so their tap runs as a coroutine; other
			// courses are answered from the arrays already fetched.
			if(m_Cource != TechnicalBattleElement.Course.Guild)
			{
				ClickBar(bar);
			}
			else
			{
				StartCoroutine(ClickGuildBar(bar));
			}
		};

		// Must follow CreateBar, since the focus list includes every pooled row.
		SetFocus();
	}

	/// <summary>毎フレームの初期化</summary>
	/// <returns>IEnumerator.</returns>
	IEnumerator Start()
	{
		// Loading waits until Start so that Create has assigned the element and mode; focus is
		// requested only after the first page is drawn.
		yield return this.InfoUpdate();

		UIFocusManager.RequestFocus(this.m_FocusCom);
	}


	IEnumerator InfoUpdate()
	{
		// The connect dialog stays up across every request below and is removed at the end of this
		// coroutine.
		CommonUtilBase.CreateConnectDialog();

		m_RankingMaxCount = 0;

		m_Cource = (TechnicalBattleElement.Course)m_SelectTechnicalEle.course;
		m_Type = (TechnicalBattleElement.Type)m_SelectTechnicalEle.type;

		//タイトルラベル
		m_TitleLabel.text = TechBattleManager.GetCourseNameText(m_Cource) + " " + TechBattleManager.GetRuleNameText(m_Type) + " " + m_SelectTechnicalEle.name;
		
		if(m_Cource == TechnicalBattleElement.Course.Single)
		{
			//ソロの場合、ポジションを変更
			transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
			
			//ソロランキング情報取得		
			if(m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Now)
			{
				// The callback stores the response before the length is read after the yield; the
				// now and last-week requests both take the element id.
				yield return CommonApi.TechnicalBattleGetSingleRankingStart
				(
					(res)=>
					{
						m_SingleRankingInfos = res;
					}
					,m_SelectTechnicalEle.id
				);
				m_RankingMaxCount = m_SingleRankingInfos.Length;
			}
			else//先週情報取得
			{
				yield return CommonApi.TechnicalBattleGetLastWeekSingleRankingStart
				(
					(res)=>
					{
						m_SingleRankingInfos = res;
					}
					,m_SelectTechnicalEle.id
				);
				m_RankingMaxCount = m_SingleRankingInfos.Length;
			}
			
		}
		else if(m_Cource == TechnicalBattleElement.Course.Multi)
		{				
			//マルチランキング情報取得
			if(m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Now)
			{
				yield return CommonApi.TechnicalBattleGetMultiRankingStart
				(
					(res)=>
					{
						m_MultiRankingInfos = res;
					}
					,m_SelectTechnicalEle.id
				);
				m_RankingMaxCount = m_MultiRankingInfos.Length;
			}
			else//先週情報取得
			{
				yield return CommonApi.TechnicalBattleGetLastWeekMultiRankingStart
				(
					(res)=>
					{						
						m_MultiRankingInfos = res;
					}
					,m_SelectTechnicalEle.id
				);
				m_RankingMaxCount = m_MultiRankingInfos.Length;
			}
			
			
			// The team info menu is created only when there is at least one row; otherwise the
			// panel is centered like the solo layout.
			if(m_RankingMaxCount > 0)
			{
				//情報表示
				m_RankTeamInfoMenu = TechBattleRankingTeamInfo.Create(this);
			}
			else
			{
				//ポジションをもとに戻す
				transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
			}
		}
		else if(m_Cource == TechnicalBattleElement.Course.Guild)
		{
			//ギルド通算ランキング情報取得
			yield return CommonApi.TechnicalBattleGetGuildRankingStart
			(
				(res)=>
				{
					m_GuildRankingInfos = res;
				}
				,m_SelectTechnicalEle.id
				,(m_RankingMode != TechBattleRoomCreateMenu.RankingMode.Now)
			);
			// Guild uses one request whose last argument is true for any mode other than Now,
			// instead of a separate last-week call.
			m_RankingMaxCount = m_GuildRankingInfos.Length;
			
			
			if(m_RankingMaxCount > 0)
			{
				//情報表示
				m_RankTeamInfoMenu = TechBattleRankingTeamInfo.Create(this);
			}
			else
			{
				//ポジションをもとに戻す
				transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
			}
		}
		
		// Without clear info the score is 0, which RankingSort treats as unranked. RankingSort
		// also reorders the stored array, so it must run before UpdateBar and before any tap
		// indexes into that array.
		int myScore	= m_MyClearInfo.HasValue ? m_MyClearInfo.Value.best_score : 0;
		int myRank	= RankingSort(m_Cource, myScore);

		m_BestTimeLabel.text	= TechBattleManager.GetBestScoreText(m_Type, myScore);
		
		// myRank is a zero-based index into the sorted array, so index 0 shows as 1; -1 shows a
		// dash.
		if(myRank >= 0)
		{
			m_BestRankLabel.text = (myRank + 1).ToString();
		}
		else
		{
			m_BestRankLabel.text = "-";
		}

		//目次機能処理
		//----------------------------
		m_BarPageCtrl.CalcMaxPage(m_RankingMaxCount, BAR_MAX);
		// Every fetch starts again on page 1, which is drawn here.
		m_BarPageCtrl.NowPage = 1;
		UpdateBar(m_BarPageCtrl.NowPage);

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>バー生成</summary>
	private void CreateBar()
	{
		// Builds all BAR_MAX rows once, hidden; UpdateBar later only shows, hides and refills
		// them. Reposition lays out the root after every row is added.
		for(int i = 0; i < BAR_MAX; i++)
		{
			TechBattleRankingBar work = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<TechBattleRankingBar>();
			m_ScrollBarPanel.AddBar(work.gameObject);
			
			work.gameObject.SetActive(false);
			m_BarList.Add(work);
		}
		
		m_ScrollBarPanel.BarRoot.Reposition();
	}


	/// <summary>リストの更新</summary>
	void UpdateBar(int nowPage)
	{
		// Worked example: page 3 gives start 20, so slots 0..9 show entries 20..29 with ranks
		// 21..30.
		int start = (nowPage - 1) * BAR_MAX;
		
		//ここからアクティブのデータが入っているリストの中身
		m_ActiveMax = -1;

		//リストの表示
		for(int i = 0; i < BAR_MAX; i++)
		{
			int dataIndex = start + i;
			
			//登録数が超えていた
			if(dataIndex >= m_RankingMaxCount)
			{
				// dataIndex is 0 here only on page one with an empty ranking, so the top bar is
				// switched to its empty look as well.
				if(dataIndex == 0)
				{
					m_TopRankerBar.NotUserMode();
					m_BarList[i].gameObject.SetActive(false);
				}
				else
				{
					m_BarList[i].gameObject.SetActive(false);
				}
				continue;
			}
		
			int rankNum = dataIndex + 1;
			
			TechnicalBattleRankingSingle? ownerInfo	= null;
			// Only the array for the current course is read, so at most one of the three infos has
			// a value, and it decides name, level, score and highlight.
			if(m_Cource == TechnicalBattleElement.Course.Single)
			{
				if(m_SingleRankingInfos != null && m_SingleRankingInfos.Length > 0 && dataIndex < m_SingleRankingInfos.Length)
				{
					ownerInfo = m_SingleRankingInfos[dataIndex];
				}
			}
			
			
			//体のマーク入手
			TechnicalBattleRankingMulti?			memberInfos	= null;
			if(m_Cource == TechnicalBattleElement.Course.Multi)
			{
				if(m_MultiRankingInfos != null && m_MultiRankingInfos.Length > 0 && dataIndex < m_MultiRankingInfos.Length)
				{
					memberInfos  = m_MultiRankingInfos[dataIndex];
				}
			}
			
			TechnicalBattleRankingGuild?			guildInfo	= null;
			if(m_Cource == TechnicalBattleElement.Course.Guild)
			{
				if(m_GuildRankingInfos != null && m_GuildRankingInfos.Length > 0 && dataIndex < m_GuildRankingInfos.Length)
				{
					guildInfo	= m_GuildRankingInfos[dataIndex];
				}
			}
			
			//バーを取得
			TechBattleRankingBar bar = null;
			// Entry 0 always goes to the separate top-ranker bar, and list slot 0 is hidden so
			// first place is not drawn twice.
			if(dataIndex == 0)
			{
				bar = m_TopRankerBar;
				m_BarList[i].gameObject.SetActive(false);
			}
			else
			{
				bar = m_BarList[i];
				// List rows are hidden first and shown again below only if they get data.
				bar.gameObject.SetActive(false);
			}
			
			if(bar == null)
			{
				continue;
			}
			
			//マーク
			if(!ownerInfo.HasValue && !memberInfos.HasValue && !guildInfo.HasValue)
			{
				// No info means the course's array does not cover this index; a list row stays
				// hidden and only gets its empty look.
				bar.NotUserMode();
			}
			else
			{
				// Index is what the tap handlers use: for guilds the guild_no sent with the
				// member-list request, for other courses the position in the sorted array read by
				// ClickBar.
				bar.gameObject.SetActive(true);
				
				//通しの番号
				bar.Index				= (guildInfo.HasValue) ? guildInfo.Value.guild_no : dataIndex;
				
				//順位
				bar.RankLabel.text = rankNum.ToString();
				
				//名称
				bar.NameLabel.text = ownerInfo.HasValue ? ownerInfo.Value.name : memberInfos.HasValue ? memberInfos.Value.memberS[0].name : guildInfo.HasValue ? guildInfo.Value.guild_name : string.Empty;
				
				//レベル
				bar.LevelLabel.text = ownerInfo.HasValue ? ownerInfo.Value.level.ToString() : memberInfos.HasValue ? memberInfos.Value.memberS[0].level.ToString() : string.Empty;
				
				//記録
				int score = ownerInfo.HasValue ? ownerInfo.Value.score : memberInfos.HasValue ? memberInfos.Value.score : guildInfo.HasValue ? guildInfo.Value.score : 0;
				// Multi rows show the first member's name and level; guild rows show no level, and
				// their level caption is hidden below.
				bar.TimeLabel.text = TechBattleManager.GetBestScoreText((TechnicalBattleElement.Type)m_SelectTechnicalEle.type, score);
				
				//自分のキャラなら色を変える
				bool selfChara = false;
				// Solo matches the character, multi matches any member of the team, guild matches
				// the player's guild.
				if(ownerInfo.HasValue)
				{
					selfChara = (m_MyCharaNo == ownerInfo.Value.character_no);
				}
				else if(memberInfos.HasValue)
				{
					foreach(var member in memberInfos.Value.memberS)
					{
						if(m_MyCharaNo == member.character_no)
						{
							selfChara = true;
							break;
						}
					}
				}
				else if(guildInfo.HasValue)
				{
					selfChara = (m_MyGuildNo == guildInfo.Value.guild_no);
				}
				
				//バー反映
				if(!bar.IsMyColor && selfChara)
				{
					// Colors switch only when the state differs, because pooled rows keep the
					// color from the page drawn before.
					bar.SetMyColor();
				}
				else if(bar.IsMyColor && !selfChara)
				{
					bar.SetNormalColor();
				}
				
				bar.LevelTextLabel.enabled = !guildInfo.HasValue;
				
				// After a page change with the team info menu present, rows are re-selected while
				// drawing. For guilds the flag is cleared before the request, so only the first
				// row drawn is fetched; this method leaves the flag unchanged for other courses.
				if(m_RankTeamInfoMenu != null)
				{
					//連続タップ防止フラグ
					if(m_RankTeamInfoMenu.IsInfoReset)
					{
						if(m_Cource != TechnicalBattleElement.Course.Guild)
						{
							//表示を元に戻す
							ClickBar(bar.gameObject);
						}
						else
						{
							//表示を元に戻す
							m_RankTeamInfoMenu.IsInfoReset = false;
							StartCoroutine(ClickGuildBar(bar.gameObject));
						}						
					}
				}
				
				// The top bar is outside m_BarList, so it never sets m_ActiveMax.
				if(dataIndex != 0)
				{
					m_ActiveMax = i;
				}
			}
		}

		//スクロールの位置をリセット
		m_ScrollBarPanel.ScrollReset();
		
		// Links are rebuilt for every page because the last visible row changes.
		UpdateLinks();
	}

	/// <summary>バータップ処理</summary>
	private void ClickBar(GameObject obj)
	{
		// Handles solo and multi rows only, since guild taps go to ClickGuildBar; rows with a
		// negative Index are ignored.
		TechBattleRankingBar view = obj.GetComponent<TechBattleRankingBar>();
		
		//ダミー事態は押しても反応がない
		if(view.Index < 0)
		{
			return;
		}
		
		if(m_Cource == TechnicalBattleElement.Course.Single)
		{
			//自分のキャラの場合は何もしない
			TechnicalBattleRankingSingle info = m_SingleRankingInfos[view.Index];
			// Tapping one's own solo entry does nothing, not even a highlight change. Any other
			// entry opens a profile, with this panel hidden until the profile's callback shows it
			// again.
			if(info.character_no == PlayerController.inst.fieldPlayer.playerNo)
			{
				return;
			}
			
			//ソロの場合はプロフィールに飛ばす
			//----------------------------
			FriendProfileExec.Create((res)=>
			{
				gameObject.SetActive(true);
			},info.character_no);
			
			gameObject.SetActive(false);
		}
		else
		{
			//チーム構成の表示
			//----------------------------
			TechnicalBattleRankingMulti info = m_MultiRankingInfos[view.Index];
			// Multi shows the team in the team info menu, titled with the first member's name; the
			// menu exists whenever multi rows exist.
			m_RankTeamInfoMenu.SetMemberInfo(info.memberS, info.memberS[0].name);
		}
		
		//色の変更
		if(m_SelectBar != null)
		{
			// Only one row is highlighted at a time.
			m_SelectBar.ChangeColor(false);
		}
		view.ChangeColor(true);
		m_SelectBar = view;
	}
	
	/// <summary>バータップ処理</summary>
	private IEnumerator ClickGuildBar(GameObject obj)
	{
		TechBattleRankingBar view = obj.GetComponent<TechBattleRankingBar>();
		
		// Tapping the guild already shown, or a row without a guild, sends no request.
		// m_SelectGuildBarNo is not reset on page change, so the same guild is not fetched again
		// after paging.
		if(m_SelectGuildBarNo == view.Index || view.Index < 0)
		{
			yield break;
		}
		
		m_SelectGuildBarNo = view.Index;
		
		//通信
		CommonUtilBase.CreateConnectDialog();
		// Members are requested by element id and guild_no, with the last argument true only in
		// Past mode.
		yield return CommonApi.TechnicalBattleGuildMenberListStart(
			(TechnicalBattleGuildMemberListResponsePacket res)=>
			{
				m_SelectGuildMenberList = res;
			}
			,m_SelectTechnicalEle.id
			,m_SelectGuildBarNo
			,(m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Past)
		);
		CommonUtilBase.DeleteConnectDialog();
		
		//構造体の変更
		List<TechnicalBattleRankingMulti.Info> info = ConvertMenberInfo(ref m_SelectGuildMenberList.infoS);
		
		//チーム構成の表示
		//----------------------------
		m_RankTeamInfoMenu.SetMemberInfo(info.ToArray(), view.NameLabel.text);
	}

	/// <summary>情報変換</summary>
	List<TechnicalBattleRankingMulti.Info> ConvertMenberInfo(ref TechnicalBattleGuildMemberListResponsePacket.MemberInfo[] member)
	{
		// Copies name, level, character and job numbers into the multi member type so guild
		// members go through the same SetMemberInfo; an empty array gives an empty list.
		List<TechnicalBattleRankingMulti.Info> newInfoList = new List<TechnicalBattleRankingMulti.Info>();
		
		for(int i = 0; i < member.Length; i++)
		{
			TechnicalBattleRankingMulti.Info newInfo = new TechnicalBattleRankingMulti.Info();
			
			newInfo.name		= member[i].name;
			newInfo.level		= member[i].character_level;
			newInfo.character_no= member[i].character_no;
			newInfo.job_no		= member[i].job_no;
			
			newInfoList.Add(newInfo);
		}
		
		return newInfoList;
	}
	
	/// <summary>ソート処理</summary>
	private int RankingSort(TechnicalBattleElement.Course in_course, int myScore)
	{
		// Sorts the course's array in place, stores it back, and returns the player's zero-based
		// position in it, or -1 when unranked.
		if(in_course == TechnicalBattleElement.Course.Single)//ソロの場合
		{
			// A missing or empty array means no rank, and nothing is sorted.
			if(m_SingleRankingInfos == null || m_SingleRankingInfos.Length <= 0)
			{
				return	-1;
			}
			
			//データを並び替える
			List<TechnicalBattleRankingSingle> info = new List<TechnicalBattleRankingSingle>(m_SingleRankingInfos);
			
			//ソートする都合上自分の情報を更新
			if(m_Type == TechnicalBattleElement.Type.TIMEATTACK || m_Type == TechnicalBattleElement.Type.SCORE)
			{
				// TIMEATTACK and SCORE sort by descending score, all other types by ascending;
				// e.g. scores [500, 900, 700] become [900, 700, 500].
				info.Sort(
					delegate(TechnicalBattleRankingSingle obj1, TechnicalBattleRankingSingle obj2)
					{
						return obj2.score - obj1.score; 
					}
				);
				m_SingleRankingInfos = info.ToArray();
				
				// Checks against the worst listed score: with [900, 700, 500], a score of 400
				// returns -1 without searching, as does any score of 0 or below.
				if(myScore <= 0 || info[info.Count-1].score > myScore)
				{
					return -1;
				}
			}
			else
			{
				info.Sort(
					delegate(TechnicalBattleRankingSingle obj1, TechnicalBattleRankingSingle obj2)
				{
					return obj1.score - obj2.score; 
				}
				);
				m_SingleRankingInfos = info.ToArray();
				
				// In ascending order the last entry is the largest, so a score above it is off the
				// list; e.g. [30, 45, 60] with 75 returns -1.
				if(myScore <= 0 || info[info.Count-1].score < myScore)
				{
					return -1;
				}
			}
			
			// The rank is the position of the player's own entry, not of myScore; FindIndex
			// returns -1 when the player is not listed.
			return info.FindIndex(delegate(TechnicalBattleRankingSingle obj)
			{
				return (obj.character_no == PlayerController.inst.fieldPlayer.playerNo); 
			}
			);
		}
		else if(in_course == TechnicalBattleElement.Course.Multi)//マルチの場合
		{
			if(m_MultiRankingInfos == null || m_MultiRankingInfos.Length <= 0)
			{
				return	-1;
			}
			
			//データを並び替える
			List<TechnicalBattleRankingMulti> info = new List<TechnicalBattleRankingMulti>(m_MultiRankingInfos);
			
			//ソートする都合上自分の情報を更新
			if(m_Type == TechnicalBattleElement.Type.TIMEATTACK || m_Type == TechnicalBattleElement.Type.SCORE)
			{
				info.Sort(
					delegate(TechnicalBattleRankingMulti obj1, TechnicalBattleRankingMulti obj2)
				{
					return obj2.score - obj1.score; 
				}
				);
				m_MultiRankingInfos = info.ToArray();
				
				if(myScore <= 0 || info[info.Count-1].score > myScore)
				{
					return -1;
				}
			}
			else
			{
				info.Sort(
					delegate(TechnicalBattleRankingMulti obj1, TechnicalBattleRankingMulti obj2)
				{
					return obj1.score - obj2.score; 
				}
				);
				m_MultiRankingInfos = info.ToArray();
				
				if(myScore <= 0 || info[info.Count-1].score < myScore)
				{
					return -1;
				}
			}
			
			// A team counts as the player's when any of its members has the player's character
			// number.
			return info.FindIndex(delegate(TechnicalBattleRankingMulti obj)
			{
				foreach(TechnicalBattleRankingMulti.Info user in obj.memberS)
				{
					if(user.character_no == PlayerController.inst.fieldPlayer.playerNo)
					{
						return true;
					}
				}
				
				return false;
			}
			);
		}
		else	//ギルドの場合
		{
			if(m_GuildRankingInfos == null || m_GuildRankingInfos.Length <= 0)
			{
				return	-1;
			}
			
			//データを並び替える
			List<TechnicalBattleRankingGuild> info = new List<TechnicalBattleRankingGuild>(m_GuildRankingInfos);
			
			//ソートする都合上自分の情報を更新
			if(m_Type == TechnicalBattleElement.Type.TIMEATTACK || m_Type == TechnicalBattleElement.Type.SCORE)
			{
				info.Sort(
					delegate(TechnicalBattleRankingGuild obj1, TechnicalBattleRankingGuild obj2)
				{
					return obj2.score - obj1.score; 
				}
				);
				m_GuildRankingInfos = info.ToArray();
				
				if(myScore <= 0 || info[info.Count-1].score > myScore)
				{
					return -1;
				}
			}
			else
			{
				info.Sort(
					delegate(TechnicalBattleRankingGuild obj1, TechnicalBattleRankingGuild obj2)
				{
					return obj1.score - obj2.score; 
				}
				);
				m_GuildRankingInfos = info.ToArray();
				
				if(myScore <= 0 || info[info.Count-1].score < myScore)
				{
					return -1;
				}
			}
			
			// Guild rank is found by the player's guild number.
			return info.FindIndex(delegate(TechnicalBattleRankingGuild obj)
			{
				return (obj.guild_no == PlayerController.inst.fieldPlayer.guildNo); 
			}
			);
		}
	}

	/// <summary>Touchを検出</summary>
	public override void OnChildClick(GameObject component)
	{
		//タッチされたパーツの名前で振分け
		string clickName = component.name;

		// Taps are routed by the name of the clicked object.
		switch (clickName)
		{
		//トップバーを押された
		case "TopRankerBar" :
			//TOP情報表示
			if(m_TopRankerBar.Index >= 0)
			{
				// The top bar follows the same course split as list rows, and only when it holds
				// an entry.
				if(m_Cource != TechnicalBattleElement.Course.Guild)
				{
					ClickBar(m_TopRankerBar.gameObject);
				}
				else
				{
					StartCoroutine(ClickGuildBar(m_TopRankerBar.gameObject));
				}
			}
			break;		


		//報酬ボタンを押された
		case "RewardButton":
			// The reward menu hides this panel, plus the team info menu for non-solo courses, and
			// its callback shows them again; the last argument is true only in Past mode.
			TechBattleRankRewardMenu.Create(
			(result) => 
			{
				gameObject.SetActive(true);
				//ソロじゃない
				if(m_RankTeamInfoMenu != null && m_Cource != TechnicalBattleElement.Course.Single)
				{
					m_RankTeamInfoMenu.gameObject.SetActive(true);
				}
			}
			,m_SelectTechnicalEle
			,(m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Past)
			);
			
			if(m_RankTeamInfoMenu != null && m_Cource != TechnicalBattleElement.Course.Single)
			{
				//情報表示
				m_RankTeamInfoMenu.gameObject.SetActive(false);
			}
			
			gameObject.SetActive(false);

			break;
			
		//閉じるボタン押された
		case "CloseButton":
			// The caller gets CANCEL before the team info menu and this panel are destroyed;
			// OnBackKey does the same.
			m_Result(GameConstants.WindowResult.CANCEL);
			if(m_RankTeamInfoMenu != null)
			{
				GameObject.Destroy(m_RankTeamInfoMenu.gameObject);
			}
			GameObject.Destroy(gameObject);			
			break;
		}
	}
	

	//==========================================================================
	//戻るボタン処理
	//==========================================================================
	public override void OnBackKey()
	{
		//閉じるボタン押された
		m_Result(GameConstants.WindowResult.CANCEL);
		if(m_RankTeamInfoMenu != null)
		{
			GameObject.Destroy(m_RankTeamInfoMenu.gameObject);
		}
		GameObject.Destroy(gameObject);
	}

	/// コントローラ用フォーカス操作コンポーネント
	public UIFocusableComponent m_FocusCom;
	
	/// <summary>ジョイパット用フォーカス関連の設定</summary>
	private void SetFocus()
	{
		//フォーカスに関する動作をどこで受け取るか指定して取得
		m_FocusCom =  UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		// バーで決定キーが押された時
		m_FocusCom.onSubmitKeyAction = (obj) =>
		{
			// Submit on a row moves focus into the team info menu; with no menu, meaning solo or
			// no rows, submit does nothing extra here.
			if( m_RankTeamInfoMenu != null && obj != null)
			{
				switch(obj.name)
				{
				case "TopRankerBar":
				case "TechBattleRankingBar(Clone)":
					if(m_RankTeamInfoMenu != null)
					{
						m_RankTeamInfoMenu.FocusReq();
					}
				break;
				}
			}
		};

		//カーソルが動いた
		m_FocusCom.OnCursorMoveAction = (obj) =>
		{
			// Moving the cursor onto a row sends it OnClick, so rows are selected as the cursor
			// moves, but only while a team info menu exists; solo rows are not opened by cursor
			// movement. List rows are matched by the name Unity gives a prefab instance.
			if( m_RankTeamInfoMenu != null && obj != null)
			{
				switch(obj.name)
				{
				case "TopRankerBar":
				case "TechBattleRankingBar(Clone)":
				obj.SendMessage("OnClick");
				break;
				}
			}
		};
		//コントローラのナビゲーション周りの設定
		m_FocusCom.disableDefaultLRMove	= true;
		// Cancel maps to the close button object, the parent of its label, the same object
		// GetFocusObjList adds.
		m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);
	}
	

	//==============================================================================
	// 項目の移動リンクを再設定
	//==============================================================================
	/// -------------------------------------------------
	/// @brief 移動先になるデータリストを更新したときにカーソルの移動情報を再設定する
	/// @par  【処理説明】
	///       リストが更新した時に、リストを管理している
	///       UIFocusableComponent に更新情報を渡す
	/// -------------------------------------------------
	private void UpdateLinks()
	{
		// フォーカスリストを更新
		m_FocusCom.SetParts(GetFocusObjList(), false);

		// 一度リセットを行う
		m_FocusCom.ResetItemLinkElem();

		// 要素を一つずつ追加しモーダルメニュー項目を追加

		GameObject closeButton= m_CloseButtonLabel.transform.parent.gameObject;
		// The explicit links below tie the three page controls to each other, to the close button
		// and to the bottom of the visible list; the close button links to the left arrow and the
		// top bar.
		GameObject topBar = m_TopRankerBar.gameObject;
		GameObject pageLeft = m_BarPageCtrl.LeftArrowObject;
		GameObject pageInput = m_BarPageCtrl.PageInputObject;
		GameObject pageRight = m_BarPageCtrl.RightArrowObject;

		// The bottom target is the last visible list row, or the top bar when the page shows only
		// entry 0 or nothing.
		GameObject lastBar = (m_ActiveMax != -1) ? m_BarList[m_ActiveMax].gameObject : null;
		GameObject listBottomBar = (lastBar != null) ? lastBar : m_TopRankerBar.gameObject;

		List<UIFocusableItemLinkElem> list = new List<UIFocusableItemLinkElem>()
		{
			// 元に戻る
			new UIFocusableItemLinkElem(closeButton, pageLeft, topBar, null, null)
			,new UIFocusableItemLinkElem(pageLeft, listBottomBar, closeButton, pageInput, null)
			,new UIFocusableItemLinkElem(pageInput, listBottomBar, closeButton, pageRight, pageLeft)
			,new UIFocusableItemLinkElem(pageRight, listBottomBar, closeButton, null, pageInput)
		};
		
		for(int i = 0; i < list.Count; i++)
		{
			m_FocusCom.AddItemLinkElem(list[i]);
		}
	}
	
	/// フォーカスを行う対象を取得
	List<GameObject> GetFocusObjList()
	{
		// Includes every pooled row, visible or not, in a fixed order: top bar, list rows, page
		// controls, close button.
		List<GameObject> list = new List<GameObject>();

		// リストを舐める
		list.Add(m_TopRankerBar.gameObject);
		m_BarList.ForEach(bar => list.Add(bar.gameObject));

		// 目次機能
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		
		// キャンセルボタン
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return list;
	}
}
