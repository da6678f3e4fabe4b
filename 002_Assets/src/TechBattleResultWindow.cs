/*
 * Shows the result of one technical battle: the player's clear value and best value, the target
 * value, the rewards earned, and a paged ranking for the battle's course, which is single, multi
 * or guild. Create builds the window and looks up the battle element. Awake fills the fixed
 * captions and sets up focus. The Start coroutine shows a connecting dialog, fetches the result
 * and then the ranking for that course, sorts it, and fills the top bar and the player's own bar.
 * UpdateRankingBarList then fills one page of ten bars, and UpdateLinks rebuilds cursor navigation
 * after each page change. Every score string depends on IsRankingScoreAscendingOrder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleResultWindow : UiPanelControl
{
	#region SerializeField
	[SerializeField]
	private UILabel m_TitleLeftLabel;
	[SerializeField]
	private UILabel m_TitleRightLabel;

	[SerializeField]
	private UILabel m_ClearLabel;
	[SerializeField]
	private UILabel m_ClearValueLabel;
	[SerializeField]
	private UILabel m_TargetLabel;
	[SerializeField]
	private UILabel m_TargetValueLabel;
	[SerializeField]
	private UILabel m_BestLabel;
	[SerializeField]
	private UILabel m_BestValueLabel;
	[SerializeField]
	private UILabel m_RewardLabel;
	[SerializeField]
	private UILabel m_ExplanLabel;

	[SerializeField]
	private GameObject m_OkButton;

	[SerializeField]
	private UIScrollBar m_ScrollBar;
	[SerializeField]
	private UILabel m_RewardListLabel;
	[SerializeField]
	private TechBattleResultBar m_RankingBarBest;
	[SerializeField]
	private TechBattleResultBar m_RankingBarRankTop;
	[SerializeField]
	private ScrollBarPanel_lambda m_RankingBarPanel;
	[SerializeField]
	private BarPageControl m_RankingPageCtrl;
	#endregion

	/// <summary>
	/// Set by Create after the window is built; Start checks it for null before use, but the later
	/// helpers read it without a check.
	/// </summary>
	private TechnicalBattleElement m_TechBattleElement;
	/// <summary>
	/// Filled by the bar panel callback in Start; its Count is the page size that the paging
	/// arithmetic uses.
	/// </summary>
	private List<TechBattleResultBar> m_RankingBarList;
	/// <summary>
	/// Only the array that matches the element's course is fetched; the other two stay null.
	/// </summary>
	private TechnicalBattleRankingSingle[] m_RankingSingle;
	private TechnicalBattleRankingMulti[] m_RankingMulti;
	private TechnicalBattleRankingGuild[] m_RankingGuild;
	private UIFocusableComponent m_FocusCom;

	#region CreateSetter
	/// <summary>
	/// Positioned at z -600 in the UI root. Awake has already run by the time m_TechBattleElement
	/// is assigned, so anything that needs the element has to wait for Start.
	/// </summary>
	public static TechBattleResultWindow Create( int techBattleID )
	{
		TechBattleResultWindow window = CommonApiBase.CreateUi(
											GameConstants.UI_ROOT_PATH,
											"ui/TechBattle/TechBattleResultWindow"
										).GetComponent<TechBattleResultWindow>();

		Vector3 v = new Vector3( 0f, 0f, -600f );
		window.transform.localPosition = v;

		window.m_TechBattleElement = GlobalResources.instance.technicalBattleData.find(techBattleID);
		
		return window;
	}
	protected override void Awake()
	{
		base.Awake();

		m_RankingBarList = new List<TechBattleResultBar>();

		// The button is given a UiComponentControl that points back at this panel, and clicks come
		// back through OnChildClick, which matches on the object name "OkButton".
		m_OkButton.AddComponent<UiComponentControl>().panelControll = this;
		{
			// The close caption is set only if a child "Label" with a UILabel exists; otherwise
			// the button keeps its prefab text.
			Transform trans = m_OkButton.transform.Find("Label");
			if (trans != null)
			{
				var label = trans.GetComponent<UILabel>();
				if (label != null)
				{
					label.text = StringTable.GetStringTable(StringTable.TableData.BTN_COMMON_CLOSE);
				}
			}
		}

		// 各文言
		m_TitleLeftLabel.text = StringTable.GetStringTable				( StringTable.TableData.TECH_MISSION_SYSTEM_1000 );		// クリアタイム などを並べる
		m_TitleRightLabel.text = StringTable.GetStringTable				( StringTable.TableData.TECH_MISSION_SYSTEM_1007 );

		m_ClearLabel.text = StringTable.GetStringTable				( StringTable.TableData.TECH_MISSION_SYSTEM_1001 );
		m_TargetLabel.text = StringTable.GetStringTable				( StringTable.TableData.TECH_MISSION_SYSTEM_1002 );
		m_BestLabel.text = StringTable.GetStringTable				( StringTable.TableData.TECH_MISSION_SYSTEM_1003 );
		m_RewardLabel.text = StringTable.GetStringTable				( StringTable.TableData.TECH_MISSION_SYSTEM_1005 );
		m_ExplanLabel.text = StringTable.GetStringTable				( StringTable.TableData.TECH_MISSION_SYSTEM_1006 );


		//フォーカス初期化
		SetFocus();
	}
	/// <summary>
	/// Runs as a coroutine after Create has returned, so m_TechBattleElement is available here;
	/// Awake runs too early for that.
	/// </summary>
	public IEnumerator Start()
	{
		//ランキングバー
		m_RankingBarPanel.CreateAndSetBar<TechBattleResultBar>(
			(bar, idx) =>
			{
				// Each of the 10 bars starts with placeholder text and is hidden just below until
				// ranking data arrives.
				bar.SetInfo("-", string.Empty, "-");
			},
			(list) =>
			{
				m_RankingBarList = list;
			}, 10, "ui/TechBattle/TechBattleResultBar");

		m_RankingBarPanel.ScrollReset();

		//リスト更新
		for (int i = 0; i < m_RankingBarList.Count; i++)
		{
			m_RankingBarList[i].gameObject.SetActive(false);
		}

		m_RankingBarRankTop.SetInfo((1).ToString(), "---", "---");

		// XP処理で勝手に更新起きるのを避ける
		Vector3 thisTrans = transform.localPosition;
		transform.localPosition += new Vector3( 10000, 0, 0 );

		//---
		//ゴールスコア
		if( m_TechBattleElement != null )
		{
			int goalScore = TechBattleManager.GetTargetScore( m_TechBattleElement.id );		// 目標値取得
			// For ascending rankings the target is scaled by 1000 before it is formatted as a
			// time, so a target of 90 becomes 90000.
			if ( IsRankingScoreAscendingOrder() )
			{
				goalScore = goalScore * 1000;
			}
			m_TargetValueLabel.text = GetString_Score(goalScore);
		}

		//---
		//接続中ダイアログ
		CommonUtilBase.CreateConnectDialog();

		//---
		//待機したらランキング取得を開始しておく
		yield return new WaitForSeconds(  2.0f );

		//---
		//待機が終わったらランキング取得の待機を行う
		if( m_TechBattleElement != null )
		{
			//リザルトの情報取得
			yield return CommonApi.TechnicalBattleGetResultStart(
				(info) =>
				{
					// Types 1 and 2 show kill count and best score as counts; every other type
					// shows elapsed time and best score as time text.
					if ( !IsRankingScoreAscendingOrder() )
					{
						m_ClearValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LOBBY_5041), info.kill_count.ToString());
						m_BestValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LOBBY_5041), info.best_score.ToString());
					}
					else
					{
						m_ClearValueLabel.text = TechBattleManager.GetCountTimeText( (int)info.past_time_ms );
						m_BestValueLabel.text = TechBattleManager.GetCountTimeText( info.best_score );
					}

					m_RewardListLabel.text = string.Empty;

					// Each reward line appears only when its amount is positive, and the amount
					// passes through the campaign helpers along with the campaign bonus.
					if ( info.reward_exp > 0 )
					{
						m_RewardListLabel.text += RoutineCampaignUtil.GetEXPValue(info.reward_exp, info.addCampaignReward.exp) + "Exp\n";
					}
					if ( info.reward_jexp > 0 )
					{
						m_RewardListLabel.text += RoutineCampaignUtil.GetJEXPValue(info.reward_jexp, info.addCampaignReward.jexp) + "Jexp\n";
					}
					if ( info.reward_money > 0 )
					{
						m_RewardListLabel.text += RoutineCampaignUtil.GetMoneyValue(info.reward_money, info.addCampaignReward.money, false) + "G\n";
					}

					string itemList = string.Empty;
					string weaponList = string.Empty;
					string targetEquipList = string.Empty;
					
					// Rewards are grouped by inventory type; items missing from itemData are
					// skipped, and inventory types other than these three are dropped.
					foreach( var rewardItem in TechBattleRoomController.instance.RewardItemList )
					{
						ItemElement itemEle = GlobalResources.instance.itemData.find( rewardItem.id );
						if( itemEle == null )
						{
							continue;
						}
						
						switch (rewardItem.inventory_type)
						{
							case InventoryType.BAG:
								itemList += itemEle.jpName + " x" + rewardItem.cnt + "\n";
								break;
							case InventoryType.WEAPON:
								weaponList += itemEle.jpName + " x" + rewardItem.cnt + "\n";
								break;
							case InventoryType.TARGET_EQUIP:
								targetEquipList += itemEle.jpName + " x" + rewardItem.cnt + "\n";
								break;
						}
					}

					// A section is appended only when its list is non-empty, so headers never
					// appear without items.
					if ( !string.IsNullOrEmpty(itemList) )
					{
						m_RewardListLabel.text += "\n" + itemList + "\n";
					}
					if ( !string.IsNullOrEmpty(weaponList) )
					{
						m_RewardListLabel.text += StringTable.GetStringTable(StringTable.TableData.SYSTEM_WEAPON_LIST) + "\n\n" + weaponList + "\n";
					}
					if ( !string.IsNullOrEmpty(targetEquipList) )
					{
						m_RewardListLabel.text += StringTable.GetStringTable(StringTable.TableData.SYSTEM_3013) + "\n\n" + targetEquipList;

						// ターゲット証クリア報酬が入っていたらメール確認演出非表示
						NetManager.inst.MailWaitCheck = false;
					}
				} );


			// Rank stays "-" when the player, or the player's guild, is not found in the ranking.
			string rank = "-";
			// Read after the result request has been awaited, so it holds whatever the result
			// callback wrote, or the label's earlier text.
			string bestValue = m_BestValueLabel.text;
			
			if( m_TechBattleElement.course == (byte)TechnicalBattleElement.Course.Single )
			{
				yield return CommonApi.TechnicalBattleGetSingleRankingStart( 
					(infoS) =>
					{
						m_RankingSingle = infoS;
					}, 
					m_TechBattleElement.id
				);
				// Sorting follows the same rule as the score text: ascending for time-based types
				// and descending for types 1 and 2. Element 0 is then the top entry.
				if ( m_RankingSingle != null && m_RankingSingle.Length > 0 )
				{
					if ( IsRankingScoreAscendingOrder() )
					{
						System.Array.Sort ( m_RankingSingle, ( TechnicalBattleRankingSingle a, TechnicalBattleRankingSingle b ) => { return a.score - b.score; } );
					}
					else
					{
						System.Array.Sort ( m_RankingSingle, ( TechnicalBattleRankingSingle a, TechnicalBattleRankingSingle b ) => { return b.score - a.score; } );
					}

					m_RankingBarRankTop.SetInfo( (1).ToString(), GetString_NameAndLevel( m_RankingSingle[ 0 ].name, m_RankingSingle[ 0 ].level ), GetString_Score( m_RankingSingle[ 0 ].score ) );

					// The player's rank is the 1-based position of the first entry whose
					// character_no equals the local player's playerNo.
					int myPlayerNo = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<FieldPlayer>().playerNo;
					for( int i = 0; i < m_RankingSingle.Length; i++ )
					{
						if( m_RankingSingle[ i ].character_no == myPlayerNo )
						{
							rank = ( i + 1 ).ToString();
							break;
						}
					}
					m_RankingBarBest.SetInfo( rank, StringTable.GetStringTable( StringTable.TableData.TECH_MISSION_SYSTEM_1003 ), bestValue );
					// The page count comes from the ranking length and the bar count; for example,
					// 25 entries over 10 bars needs 3 pages.
					m_RankingPageCtrl.CalcMaxPage( m_RankingSingle.Length, m_RankingBarList.Count );
				}
			}
			else if( m_TechBattleElement.course == (byte)TechnicalBattleElement.Course.Multi )
			{
				yield return CommonApi.TechnicalBattleGetMultiRankingStart(
					(infoS) =>
					{
						m_RankingMulti = infoS;
					}, 
					m_TechBattleElement.id );
				if ( m_RankingMulti != null && m_RankingMulti.Length > 0 )
				{
					if ( IsRankingScoreAscendingOrder() )
					{
						System.Array.Sort ( m_RankingMulti, ( TechnicalBattleRankingMulti a, TechnicalBattleRankingMulti b ) => { return a.score - b.score; } );
					}
					else
					{
						System.Array.Sort ( m_RankingMulti, ( TechnicalBattleRankingMulti a, TechnicalBattleRankingMulti b ) => { return b.score - a.score; } );
					}

					// A multi entry is shown by the name of its first member and the team's score.
					m_RankingBarRankTop.SetInfo( (1).ToString(), GetString_NameAndLevel( m_RankingMulti[ 0 ].memberS[ 0 ].name, m_RankingMulti[ 0 ].memberS[ 0 ].level ), GetString_Score( m_RankingMulti[ 0 ].score ) );

					int myPlayerNo = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<FieldPlayer>().playerNo;
					// A team counts as the player's when any of its members has the player's
					// number, and rank is that team's 1-based position.
					for( int x = 0; x < m_RankingMulti.Length; x++ )
					{
						for( int i = 0; i < m_RankingMulti[ x ].memberS.Length; i++ )
						{
							if( m_RankingMulti[ x ].memberS[ i ].character_no == myPlayerNo )
							{
								rank = ( x + 1 ).ToString();
								break;
							}
						}
					}
					m_RankingBarBest.SetInfo( rank, StringTable.GetStringTable( StringTable.TableData.TECH_MISSION_SYSTEM_1003 ), bestValue );
					m_RankingPageCtrl.CalcMaxPage( m_RankingMulti.Length, m_RankingBarList.Count );
				}
			}
			else if( m_TechBattleElement.course == (byte)TechnicalBattleElement.Course.Guild )
			{
				yield return CommonApi.TechnicalBattleGetGuildRankingStart(
					(infoS) =>
					{
						m_RankingGuild = infoS;
					}, 
					m_TechBattleElement.id,
					false );

				if ( m_RankingGuild != null && m_RankingGuild.Length > 0 )
				{
					if ( IsRankingScoreAscendingOrder() )
					{
						System.Array.Sort ( m_RankingGuild, ( TechnicalBattleRankingGuild a, TechnicalBattleRankingGuild b ) => { return a.score - b.score; } );
					}
					else
					{
						System.Array.Sort ( m_RankingGuild, ( TechnicalBattleRankingGuild a, TechnicalBattleRankingGuild b ) => { return b.score - a.score; } );
					}

					m_RankingBarRankTop.SetInfo( (1).ToString(), m_RankingGuild[ 0 ].guild_name, GetString_Score( m_RankingGuild[ 0 ].score ) );

					// A guild ranking is matched on the local player's guildNo and not on the
					// character number.
					int myGuildNo = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<FieldPlayer>().guildNo;
					
					for( int i = 0; i < m_RankingGuild.Length; i++ )
					{
						if( m_RankingGuild[ i ].guild_no == myGuildNo )
						{
							rank = ( i + 1 ).ToString();
							break;
						}
					}
					m_RankingBarBest.SetInfo( rank, StringTable.GetStringTable( StringTable.TableData.TECH_MISSION_SYSTEM_1003 ), bestValue );
					m_RankingPageCtrl.CalcMaxPage( m_RankingGuild.Length, m_RankingBarList.Count );
				}
			}
		}

		CommonUtilBase.DeleteConnectDialog();

		//---
		m_RankingPageCtrl.UpdateFunc = (page) =>
		{
			UpdateRankingBarList();
		};
		m_RankingPageCtrl.NowPage = 1;
		UpdateRankingBarList();

		// The window returns to the position saved before loading.
		transform.localPosition = thisTrans;
	}
	#endregion

	#region Event
	/// <summary>
	/// Only a child named "OkButton" is handled, and it destroys the whole window; other clicks are
	/// ignored.
	/// </summary>
	public override void OnChildClick( GameObject component )
	{
		switch( component.name )
		{
			case "OkButton":
			  	Object.Destroy(gameObject);
			  	break;
		}
	}
	public override void OnBackKey()
	{
		Object.Destroy(gameObject);
	}
	#endregion

	/// <summary>
	/// Returns false only for element types 1 and 2; every other type is treated as ascending,
	/// where a lower value ranks higher.
	/// </summary>
	private bool IsRankingScoreAscendingOrder()
	{
		if ( m_TechBattleElement.type == 1 || m_TechBattleElement.type == 2 )
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The level argument is accepted but ignored, so only the name is shown.
	/// </summary>
	private string GetString_NameAndLevel( string _name, int _level )
	{
		return _name;
	}

	/// <summary>
	/// For example, 1500 becomes the LOBBY_5041 count format for types 1 and 2, and time text for
	/// other types.
	/// </summary>
	private string GetString_Score( int _score )
	{
		if ( !IsRankingScoreAscendingOrder() )
		{
			return string.Format( StringTable.GetStringTable( StringTable.TableData.LOBBY_5041 ), _score.ToString() );
		}
		return TechBattleManager.GetCountTimeText( _score );
	}

	//=========================================================================
	/// <summary>《ランキングバリストの更新》</summary>
	private void UpdateRankingBarList()
	{
		//---
		int page = m_RankingPageCtrl.NowPageAsIdx * m_RankingBarList.Count;

		//---
		if ( m_TechBattleElement.course == (byte)TechnicalBattleElement.Course.Single )
		{
			if ( m_RankingSingle != null )
			{
				for (int i = 0; i < m_RankingBarList.Count; i++)
				{
					int idx = page + i;
					int rank = idx + 1;

					// Bars past the end of the array are hidden, so a short last page shows only
					// its remaining entries.
					if (m_RankingSingle.Length <= idx)
					{
						m_RankingBarList[i].gameObject.SetActive(false);
						continue;
					}

					m_RankingBarList[i].gameObject.SetActive(true);

					m_RankingBarList[i].SetInfo(
						rank.ToString(),
						GetString_NameAndLevel( m_RankingSingle[ idx ].name, m_RankingSingle[ idx ].level ),
						GetString_Score( m_RankingSingle[ idx ].score )
					);
				}
			}
		}
		else if ( m_TechBattleElement.course == (byte)TechnicalBattleElement.Course.Multi )
		{
			if ( m_RankingMulti != null )
			{
				for (int i = 0; i < m_RankingBarList.Count; i++)
				{
					int idx = page + i;
					int rank = idx + 1;

					if (m_RankingMulti.Length <= idx)
					{
						m_RankingBarList[i].gameObject.SetActive(false);
						continue;
					}

					m_RankingBarList[i].gameObject.SetActive(true);

					m_RankingBarList[i].SetInfo(
						rank.ToString(),
						GetString_NameAndLevel( m_RankingMulti[ idx ].memberS[ 0 ].name, m_RankingMulti[ idx ].memberS[ 0 ].level ),
						GetString_Score( m_RankingMulti[ idx ].score )
					);
				}
			}
		}
		else if ( m_TechBattleElement.course == (byte)TechnicalBattleElement.Course.Guild )
		{
			if ( m_RankingGuild != null )
			{
				for (int i = 0; i < m_RankingBarList.Count; i++)
				{
					int idx = page + i;
					int rank = idx + 1;

					if (m_RankingGuild.Length <= idx)
					{
						m_RankingBarList[i].gameObject.SetActive(false);
						continue;
					}

					m_RankingBarList[i].gameObject.SetActive(true);

					m_RankingBarList[i].SetInfo(
						rank.ToString(),
						m_RankingGuild[ idx ].guild_name,
						GetString_Score( m_RankingGuild[ idx ].score )
					);
				}
			}
		}

		// The scroll position is reset and focus links are rebuilt on each redraw, because the set
		// of active bars may have changed.
		m_RankingBarPanel.ScrollReset();
		UpdateLinks();
	}

	#region Focus
	private void SetFocus()
	{
		//---
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		// The default cursor movement is turned off here; UpdateLinks supplies the explicit
		// neighbour links instead.
		m_FocusCom.disableDefaultMove = true;
	}
	private void UpdateLinks()
	{
		//ここは色々と回りくどい
		//スライダーとボタンは一方通行
		//次へボタンとページタグとスライダーからは全てのアイテムへリンクが有る

		//---
		//フォーカスパーツの更新
		m_FocusCom.SetParts(GetFocusObjList(), false);
		// The old links are cleared first, so links do not pile up across page updates.
		m_FocusCom.ResetItemLinkElem();

		//---
		GameObject dragObjL = transform.Find("Left/DragObj").gameObject;
		GameObject dragObjR = transform.Find("Right/ScrollBarPanel_lambda/DragObj").gameObject;
		
		GameObject leftArrow = m_RankingPageCtrl.LeftArrowObject;
		GameObject pageInput = m_RankingPageCtrl.PageInputObject;
		GameObject rightArrow = m_RankingPageCtrl.RightArrowObject;
		
		//---
		//アイテムリンク構築
		List<UIFocusableItemLinkElem> linkLsit = new List<UIFocusableItemLinkElem>()
		{
			//ボタン
			new UIFocusableItemLinkElem(
				m_OkButton,
				dragObjL,	null,	leftArrow,	null
			),

			//スライダー
			new UIFocusableItemLinkElem(
				dragObjL,
				null,	m_OkButton, dragObjR,	null
			),

			//スクロールパネル
			new UIFocusableItemLinkElem(
				dragObjR,
				null,	leftArrow,	null,	dragObjL
			),

			//左ページ送り
			new UIFocusableItemLinkElem(
				leftArrow,
				dragObjR,	null,	pageInput,	m_OkButton
			),

			//ページタグ
			new UIFocusableItemLinkElem(
				pageInput,
				dragObjR,	null,	rightArrow,	leftArrow
			),

			//右ページ送り
			new UIFocusableItemLinkElem(
				rightArrow,
				dragObjR,	null,	null,	pageInput
			),
		};

		//リンクの追加
		foreach( var link in linkLsit) m_FocusCom.AddItemLinkElem(link);
	}

	/// <summary>
	/// The list is ordered as left drag object, OK button, right drag object, and then the page
	/// control's own focus objects.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		
		focusObjList.Add( transform.Find("Left/DragObj").gameObject );
		focusObjList.Add( m_OkButton );
		focusObjList.Add( transform.Find("Right/ScrollBarPanel_lambda/DragObj").gameObject );
		
		focusObjList.AddRange( m_RankingPageCtrl.GetFocusObjList() );
		return focusObjList;
	}

	#endregion
}
