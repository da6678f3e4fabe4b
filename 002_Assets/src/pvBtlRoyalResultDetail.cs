/*
 * Shows a results window listing each ranked team as a bar, with the local player's name, score
 * and a win, draw or lose verdict. Create instantiates the window and stores the team ranks
 * through Init, so that Start can use them later. Awake loads the bar prefab, sets the fixed
 * labels and seeds the team-name table. Start then runs these steps in order. InfoUpdate fetches
 * room player details and finds the local player. CreateExec fetches team names and builds one bar
 * per rank. SetFocus registers the bars and the exit button for cursor focus. The exit button or
 * the back key destroys the window.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TimeSpan = System.TimeSpan;
using UGUI.DungeonController;

public class PvBtlRoyalResultDetail : UiPanelControl
{
	[SerializeField] private UILabel	TitleLabel;			// タイトルラベル
	[SerializeField] private UILabel ExitButtonLabel;	// 出るボタンのラベル
	
	[SerializeField] private UILabel PlayerNameLabel;
	[SerializeField] private UILabel PlayerScoreLabel;
	
	[SerializeField] UIDraggablePanel	m_DPanel;			// ドラッグ情報
	[SerializeField] private UIGrid		m_Grid;				// グリッド情報		
	[SerializeField] private UISprite   m_resultSprite;     // WIN DRAW LOSE 用スプライト

	//=============================================
	List<GameObject> barList;			// バーリストデータ
	GameObject barPrefab;				// バープレハブ

	PvController.TeamRank[] teamRanks;
	PvpRoomDetailInfo myRoomDetailInfo;
	PvpRoomPalyerInfo? myInfo ;
	PvpRoomPalyerInfo[] playerList ;

	/// <summary>
	/// フォーカス担当クラス
	/// </summary>
	private UIFocusableComponent	m_FocusCom;

	private bool m_IsDamagePointMatch;
	private CompactDictionary<GameConstants.TeamType, string>	m_teamNameDic;
	/// <summary>
	/// 作成
	/// </summary>
	public static PvBtlRoyalResultDetail Create( PvController.TeamRank[] in_teamRanks, PvpRoomDetailInfo in_myRoomDetailInfo, bool in_IsDamagePointMatch=false )
	{
		var script = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvController/PvBtlRoyalResultDetailWindow")
			.GetComponent<PvBtlRoyalResultDetail>();

		// Init runs right after creation, and Start does not run before the next frame, so
		// teamRanks is already set when InfoUpdate and CreateExec read it.
		script.Init( in_teamRanks, in_myRoomDetailInfo, in_IsDamagePointMatch );

		return script;
	}
	void Init( PvController.TeamRank[] in_teamRanks, PvpRoomDetailInfo in_myRoomDetailInfo, bool in_IsDamagePointMatch )
	{
		teamRanks = in_teamRanks;
		myRoomDetailInfo = in_myRoomDetailInfo;
		m_IsDamagePointMatch = in_IsDamagePointMatch;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// The verdict sprite stays hidden unless InfoUpdate finds both the local player and that
		// player's team among the ranks.
		m_resultSprite.enabled = false;
		barList = new List<GameObject>();
		barPrefab = Resources.Load("ui/PvController/GvgResultBar") as GameObject;
		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GVG_RESULT_TITLE);		// リザルトタイトル
		ExitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GVG_RESULT_EXIT);	// 出る

		// These keys match the types GetTeamNames queries. An entry left empty makes CreateExec
		// fall back to a player's name.
		m_teamNameDic = new CompactDictionary<GameConstants.TeamType, string>()
		{
			{ GameConstants.TeamType.Empty , string.Empty },
			{ GameConstants.TeamType.ALL, string.Empty },
			{ GameConstants.TeamType.RED , string.Empty },
		};
	}
	/// <summary>
	/// SetFocus must wait for CreateExec, because the focus list is built from barList.
	/// </summary>
	IEnumerator Start()
	{
		yield return InfoUpdate();	// リザルト情報を出す

		SetFocus();					// focusの設定
	}


	/// <summary>
	/// リザルト情報
	/// </summary>
	IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PvpGetRoomPlayerDetailStart(
			(infos) =>{
				playerList = infos;
				for (int i = 0; i < infos.Length; ++i)
				{
					// Players are matched by character number. If several match, the last one is
					// kept. If none match, myInfo stays null.
					if(infos[i].character_no == PlayerController.inst.fieldPlayer.playerNo )
					{
						myInfo = infos[i];
					}
				}
		} );

		// 自分の情報が見つからなければリザルトの文言を出さない
		if (myInfo == null)
		{
			// 自分の名前を出す
			PlayerNameLabel.enabled = false;

			// 自分のチームのスコア
			PlayerScoreLabel.enabled = false;

			// リザルト文言
			m_resultSprite.enabled = false;
		}
		else
		{
			// 自分の名前を出す
			PlayerNameLabel.text = myInfo.Value.name;

			// 自分のチームのスコア
			PlayerScoreLabel.text = myInfo.Value.score + "P";

			// どっちかのチームの情報

			int myTeamIdx = Array.FindIndex(teamRanks, _info => _info.teamInfo.team_type == myInfo.Value.team_type);
			// If the player's team is not ranked, the name and score still show but no verdict
			// sprite appears.
			if (myTeamIdx >= 0)
			{
				// 自分のチームが1位の時
				if (teamRanks[myTeamIdx].rank == 1)
				{
					// 1位が他にいなかった場合勝ち
					int otherTeamIdx = Array.FindIndex(teamRanks, _info => _info.teamInfo.team_type != myInfo.Value.team_type && _info.rank == 1);
					// Example: with ranks {RED:1, BLUE:1} and my team RED, the result is draw.
					// With {RED:1, BLUE:2} it is win. If my team has rank 2, the first check fails
					// and the result is lose.
					if (otherTeamIdx >= 0)
					{
						// 同順位がいたのでDraw
						m_resultSprite.spriteName = "pvp_f_draw";
					}
					// 1位が同率いなかったので Win
					else
					{
						m_resultSprite.spriteName = "pvp_f_win";
					}
				}
				// 負け
				else
				{
					m_resultSprite.spriteName = "pvp_f_lose";
				}
				m_resultSprite.enabled = true;
			}
		}

    	yield return CreateExec();
	}

	/// <summary>
	/// リザルトバーを出す
	/// </summary>
	IEnumerator CreateExec()
	{
		// 通信中はくるくるを出す
		CommonUtilBase.CreateConnectDialog();
		yield return GetTeamNames();
		CommonUtilBase.DeleteConnectDialog();

		// Any earlier bars are removed first, so running this again does not stack duplicate rows.
		DeleteBar();		// データを削除する

		for (int i = 0; i < teamRanks.Length; i++)
		{
			GameObject prefabObj = CommonApiBase.CreatePreUI(barPrefab, m_Grid.transform);
			if (prefabObj != null)
			{
				// リザルトバー
				GvgResultBar script = prefabObj.GetComponent<GvgResultBar>();
				
				// 表示修正用データの取得
				PvController.TeamRank rankData = teamRanks[i];

				// ドラッグPanel
				UIDragPanelContents dragPanelContests = prefabObj.gameObject.AddComponent<UIDragPanelContents>();
   		 		dragPanelContests.draggablePanel = m_DPanel;
				script.SetPvBtlRoyalWindow();

				// This picks the first player on the bar's team, or -1 when the team has no player
				// in the list.
				int roomPlayerIdx = Array.FindIndex(playerList, _info => _info.team_type == rankData.teamInfo.team_type);

				// Name priority: a non-empty team name from the server comes first. Otherwise the
				// first team member's name is used. The spectator branch below may still replace
				// either one.
				if (m_teamNameDic.ContainsKey(rankData.teamInfo.team_type) && !string.IsNullOrEmpty(m_teamNameDic[rankData.teamInfo.team_type]) )
				{
					// チーム名
					script.SetName(m_teamNameDic[rankData.teamInfo.team_type]);
				}
				else if (roomPlayerIdx >= 0)
				{
					// プレイヤー名
					script.SetName(playerList[roomPlayerIdx].name);
				}
				
				// 観戦者向けのチーム名を格納した変数
				if(PvController.m_inst != null && PvController.m_inst.isEvent201502PvP == true && PvController.m_inst.isWatching == true)
				{
					// The spectator name is applied only when no player was found or that player's
					// name is empty. Only RED and BLUE have spectator names.
					if(roomPlayerIdx < 0 || (roomPlayerIdx >= 0 && playerList[roomPlayerIdx].name == string.Empty))
					{
						if(rankData.teamInfo.team_type == GameConstants.TeamType.RED)
						{
							script.SetName(PvController.m_inst.RedResultName);
						}
						else if(rankData.teamInfo.team_type == GameConstants.TeamType.BLUE)
						{
							script.SetName(PvController.m_inst.BlueResultName);
						}
					}
				}
				
				// リザルトバー情報設定
				script.SetBtlRoyalInfo(rankData.teamInfo, rankData.rank);

				// 自分の場所を太字に
				if (myInfo.HasValue )
				{
					// Only the bar for the local player's team gets the selection color.
					if (rankData.teamInfo.team_type == myInfo.Value.team_type)
					{
						script.SetSelectColor();
					}
				}

				// リスト管理
				barList.Add(prefabObj);
			}
		}
		// The grid is laid out once, after every bar has been added.
		m_Grid.Reposition();
		yield break;
	}

	/// <summary>
	/// リザルトバー情報を削除する
	/// </summary>
	void DeleteBar()
	{
		if (barList != null)
		{
			for (int i = 0; i < barList.Count; i++)
			{
				// Destroying immediately removes old bars before the new ones are added and the
				// grid is repositioned.
				DestroyImmediate(barList[i]);
			}
			barList.Clear();
		}
	}

	/// <summary>
	/// クリック時
	/// </summary>
	public override void	OnChildClick( GameObject component )
	{
		// Clicks are routed by the child object's name. Any other name is ignored.
		switch (component.name)
		{
			// 終了
			case "ExitButton":
			{
				DestroyImmediate(gameObject);
				break;
			}
		}
	}

	/// <summary>
	/// バックキー
	/// </summary>
	public override void	OnBackKey()
	{
		DestroyImmediate(gameObject);
	}

	/// <summary>
	/// チーム名を取得
	/// </summary>
	/// <returns></returns>
	IEnumerator GetTeamNames()
	{
		GameConstants.TeamType[] types = new GameConstants.TeamType[]
		{
			GameConstants.TeamType.Empty
			, GameConstants.TeamType.ALL
			, GameConstants.TeamType.RED
		};

		int	completeCnt	= 0;

		for	( int	i = 0; i < types.Length; i++ )
		{
    		// Copying i gives each callback its own index, so every name is stored under the type
    		// that was requested.
    		int idx = i;
    		// Each request is awaited before the next one starts, so the three names arrive in
    		// order.
    		yield return CommonApi.GetRoomTeamNameStart(name =>
			{
				m_teamNameDic[types[idx]] = name;
				completeCnt++;
			}, types[i] );
		}
	}
	/// <summary>
	/// フォーカスの設定
	/// </summary>
	private void SetFocus()
	{
		// Focus moves through the bars in rank order and ends on the exit button.
		m_FocusCom	= UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject );
	}
	
	/// <summary>
	/// フォーカスリストの取得
	/// </summary>
	/// <returns></returns>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> l_tList	= new List<GameObject>();

		foreach( GameObject l_tGo in barList ) l_tList.Add( l_tGo );
		// The focus target for exit is the label's parent object, not the label itself.
		l_tList.Add( ExitButtonLabel.transform.parent.gameObject );

		return	l_tList;
	}
}
