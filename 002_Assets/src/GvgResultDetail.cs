/*
 * Shows a paged list of GvG team ranks, plus the local player's name, level, kill/death score and,
 * in ranking mode, ranking points. Create or CreateRankingGvG stores the ranks, and the ranking
 * variant sets its flag before Start reads it to pick the bar prefab. Start runs InfoUpdate, which
 * finds the player's own room entry, computes the page count and calls CreateExec. CreateExec
 * destroys the old bars and builds up to five for the current page, fetching each guild name
 * asynchronously and caching it by guild number. The page buttons wrap around, a typed page number
 * is clamped, and exit or the back key destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI.DungeonController;

public class GvgResultDetail : UiPanelControl
{
	#region SerializeField
	/// TitleLabel			:タイトルラベル
	/// ExitButtonLabel		:戻るボタンラベル
	/// pageInput			:ページ入力フィールド
	/// pageLabel			:ページラベル
	/// LeftPageObj			:左ページへ
	/// rightPageObj		:右ページへ
	/// m_Grid				:UIGrid

	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel ExitButtonLabel;

	[SerializeField]
	private UILabel PlayerNameLabel;

	[SerializeField]
	private UILabel PlayerLevelLabel;

	[SerializeField]
	private UILabel PlayerScoreLabel;

	[SerializeField]
	private UILabel PlayerLevelTextLabel;

	[SerializeField]
	private UILabel PlayerRankingPointLabel;

	[SerializeField]
	private InputCheck PageInput;

	[SerializeField]
	private UILabel PageLabel;

	[SerializeField]
	private GameObject LeftPageObj;

	[SerializeField]
	private GameObject RightPageObj;

	[SerializeField]
	private UIGrid m_Grid;
	#endregion

	#region メンバ変数など

	/// <summary>
	/// バーのリスト、プレハブ
	/// </summary>
	List<GameObject> barList;
	GameObject barPrefab;

	/// <summary>
	/// データ取得用
	/// </summary>
	private CompactDictionary<int, string> guildNamesDic;

	/// <summary>
	/// teamRanksからデータ取得
	/// </summary>
	private PvController.TeamRank[] teamRanks;

	/// <summary>
	/// 自分の情報
	/// </summary>
	PvpRoomPalyerInfo? myInfo;

	// リーグ対応したので見た目が違う
	private bool m_rankingGvGMode;

	#endregion

	#region readonly
	/// <summary>
	/// 初期表示
	/// </summary>
	readonly private Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, 55f, -1f);
	readonly private Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 500f, 300f);
	/// <summary>
	/// 1バーのサイズ
	/// </summary>
	readonly private int BAR_SIZE = 60;

	/// <summary>
	/// 画面にテキストボックスを表示可能な数
	/// </summary>
	readonly int DispBarMax = 5;

	/// <summary>
	/// Page size, used both for computing pageMax and for slicing teamRanks in CreateExec.
	/// </summary>
	readonly private int MAX_BAR_COUNT = 5;

	#endregion

	#region 変数


	/// <summary>
	/// numPage is 1-based and is kept within 1..pageMax by PageUpdate and OnChildSubmit.
	/// </summary>
	private int pageMax = 1;//ページ数最大
	private int numPage = 1;//現在ページ（初期値１）

	#endregion

	#region メソッド
	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="teamRanks"></param>
	/// <returns></returns>
	public static GvgResultDetail Create(PvController.TeamRank[] in_teamRanks)
	{
		GvgResultDetail window = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvController/GvgResultDetailWindow").GetComponent<GvgResultDetail>();

		window.Init(in_teamRanks);

		return window;
	}
	
	/// <summary>
	/// ギルド対抗戦ランキング用生成
	/// </summary>
	/// <param name="in_teamRanks">チームランキング.</param>
	public static GvgResultDetail CreateRankingGvG(PvController.TeamRank[] in_teamRanks)
	{
		// The ranking variant uses a different window prefab. Its mode flag is read in Start for
		// the bar prefab and again for each bar's setup call.
		GvgResultDetail window = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvController/GvgRankingResultDetailWindow").GetComponent<GvgResultDetail>();

		window.Init(in_teamRanks);

		// ギルド対抗戦ランキング表示.
		window.m_rankingGvGMode = true;

		return window;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="in_teamRanks"></param>
	private void Init(PvController.TeamRank[] in_teamRanks)
	{
		teamRanks = in_teamRanks;
	}

	/// <summary>
	/// 生成時の処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		barList = new List<GameObject>();

		guildNamesDic = new CompactDictionary<int, string>();

		TitleLabel.text = StringTable.GetStringTable(1127);	//リザルト
		ExitButtonLabel.text = StringTable.GetStringTable(1125);//やめる
	}

	/// <summary>
	/// 開始処理
	/// </summary>
	/// <returns></returns>
	IEnumerator Start()
	{

		if (m_rankingGvGMode)
		{
			// The prefab is chosen here rather than in Awake because CreateRankingGvG sets the
			// mode flag only after the window exists.
			barPrefab = Resources.Load("ui/PvController/GvgRankingResultBar") as GameObject;
		}
		else
		{
			barPrefab = Resources.Load("ui/PvController/GvgResultBar") as GameObject;
		}

		yield return InfoUpdate();
	}

	/// <summary>
	/// データ更新
	/// </summary>
	/// <returns></returns>
	IEnumerator InfoUpdate()
	{
		CommonUtil.CreateConnectDialog();

		//ルームに参加しているキャラデータ
		yield return CommonApi.PvpGetRoomPlayerDetailStart((infos) =>
		{
			//自分のデータをセット
			foreach (var info in infos)
			{
				// The player's own entry is matched by the field player's number. If nothing
				// matches, myInfo stays empty and the own-stats labels are hidden.
				if (info.character_no == PlayerController.inst.fieldPlayer.playerNo)
				{
					myInfo = info;
				}
			}
		});

		if (!myInfo.HasValue)
		{
			PlayerNameLabel.enabled = false;
			PlayerLevelLabel.enabled = false;
			PlayerScoreLabel.enabled = false;
			PlayerLevelTextLabel.enabled = false;

			if ( this.PlayerRankingPointLabel != null )
			{
				this.PlayerRankingPointLabel.enabled = false;
			}
		}
		else
		{
			PlayerNameLabel.text		= myInfo.Value.name;
			PlayerLevelLabel.text		= myInfo.Value.base_lv.ToString();
			PlayerScoreLabel.text		= myInfo.Value.all_kill_count + "/" + myInfo.Value.all_dead_count;

			// Points are shown only in ranking mode; in other modes the label keeps its prefab
			// text.
			if( this.PlayerRankingPointLabel != null && m_rankingGvGMode )
			{
				this.PlayerRankingPointLabel.text = myInfo.Value.rankingScore.ToString() + "P";
			}
		}

		//バーの作成

		pageMax = teamRanks.Length / MAX_BAR_COUNT;
		// Ceiling division: with 12 ranks, 12/5 = 2 with remainder 2, so pageMax becomes 3.
		if(teamRanks.Length % MAX_BAR_COUNT > 0)
		{
			pageMax += 1;
		}

		//0代入したら０除算になるんだからｗ
		if(pageMax == 0)
        {
			// With zero ranks the page count would be 0; raising it to 1 makes the label read 1/1.
			pageMax += 1;
        }

		LabelUpdate();

		yield return CreateExec();
	}

	/// <summary>
	/// バー作成
	/// </summary>
	/// <returns></returns>
	IEnumerator CreateExec() 
	{
		CommonUtil.CreateConnectDialog();

		//先に全部のバーを削除しておく
		DeleteBar();

		// Example: page 3 with 12 ranks gives self = 10 and max = 2, so only ranks 10 and 11 get
		// bars.
		int self = (numPage - 1) * MAX_BAR_COUNT;
		int max = teamRanks.Length - self;
		if(max> MAX_BAR_COUNT)
        {
			max = MAX_BAR_COUNT;
        }

		int count = 0;

		for ( int i = self; i < self + max; ++i )
		{
			var bar = CommonApi.CreatePreUI(barPrefab, m_Grid.transform);
			if ( bar != null)
			{
				var teamBar = bar.GetComponent<GvgResultBar>();

				var teamRankInfo = teamRanks[i];
				if ( this.m_rankingGvGMode )
				{
					teamBar.SetRankingGvGInfo( teamRankInfo.teamInfo, teamRankInfo.rank );
				}
				else
				{
					teamBar.SetInfo(teamRankInfo.teamInfo, teamRankInfo.rank);
				}
				/// ギルド名取得
				GuildNameSet( ( res ) =>
				{
					// Each guild-name coroutine increments count when it finishes. The wait loop
					// below keeps the connect dialog up until every created bar has reported.
					count++;
				}, teamRankInfo.teamInfo, teamBar);
				/// 自チームを選択色にする
				if (myInfo.HasValue == true)
				{
					if (teamRankInfo.teamInfo.team_type == myInfo.Value.team_type)
					{
						teamBar.SetSelectColor();
					}
				}

				barList.Add(bar);
			}
		}

		m_Grid.Reposition();

		//生成が完了するまで待機
		while (barList.Count > count)
		{
			yield return null;
		}

		CommonUtil.DeleteConnectDialog();
	}

	/// <summary>
	/// バーを全削除
	/// </summary>
	private void DeleteBar()
	{
		//バーのClear
		if (barList != null)
		{
			for (int i = 0; i < barList.Count; ++i)
			{
				// DestroyImmediate removes the old bars at once, so the grid reposition after
				// rebuilding sees only the new ones.
				DestroyImmediate(barList[i]);
			}
			barList.Clear();
		}
	}

	/// <summary>
	/// ギルド名取得
	/// </summary>
	/// <param name="res"></param>
	/// <param name="info"></param>
	/// <returns></returns>
	public Coroutine GuildNameSet( System.Action<bool> res, PvpRoomTeamInfo info, GvgResultBar bar )
	{
		return StartCoroutine( guildNameSet( res, info, bar ) );
	}
	IEnumerator guildNameSet( System.Action<bool> res, PvpRoomTeamInfo info, GvgResultBar bar )
	{
		// A team without a positive guild number keeps the name its bar's setup call gave it and
		// reports done at once.
		if ( info.guild_no <= 0 )
		{
			res(true);
			yield break;
		}

		// Names are cached by guild number, so a guild seen on an earlier page is shown without
		// another request.
		if ( guildNamesDic.ContainsKey(info.guild_no) )
		{
			string name = guildNamesDic[info.guild_no];
			bar.SetName( name );
		}
		else
		{
			GuildInfoGetRespons g_res = null;

			// The handler accepts only a GuildInfoGetRespons for this guild number. The coroutine
			// checks every frame until that response has been stored, then unsubscribes.
			NetManager.inst.SendPacket(new GuildInfoGetRequest(info.guild_no, false , false , false), true);

			PacketRecieveHandler handler = ( PacketType packetType , ResponsePacket packet ) =>
			{
				if ( packet is GuildInfoGetRespons && ((GuildInfoGetRespons)packet).info.guild_no == info.guild_no )
				{
					g_res = ( GuildInfoGetRespons )packet;
				}
			};
			NetManager.inst.packetRecieveEvent += handler;
			
			while ( g_res == null)
			{
				yield return null;
			}

			NetManager.inst.packetRecieveEvent -= handler;
			
			guildNamesDic.Add( info.guild_no, g_res.info.name );
			
			bar.SetName( g_res.info.name );

		}

		res( true );
	}

	//PageUpdate() 表示しなくていいカウントの分を計算で大体あってるはず/////
	private void PageUpdate(int in_page)
	{
		//ページが1ならボタン動作いれといてもしゃあないわ
		if (pageMax <= 1)
			return;


		//移動先ページインデックス
		int next = in_page;
		//ページ最小とか分かった
		if (next < 1)
        {
			// Paging wraps around: with pageMax 3, going left from page 1 asks for 0 and lands on
			// 3, and going right from 3 asks for 4 and lands on 1.
			next = pageMax;
        }
		//ページの最大値とか分かった
		else if (next > pageMax)
        {
			next = 1;
        }
		numPage = next;

		//ページ数表示更新しますねー
		LabelUpdate();

		//バー作成計算
		StartCoroutine(CreateExec());
	}

	/// <summary>
	/// ページ数
	/// </summary>
	private void LabelUpdate()
    {
		//ページ数変更
		PageLabel.text = StringTable.GetStringTable(1138) + numPage + "/" + pageMax;
		//ページ番号
		PageInput.text = numPage.ToString();
	}

	public override void OnChildClick( GameObject component )
	{
		switch ( component.name )
		{
			case "ExitButton": DestroyImmediate( gameObject ); break;
			case "LeftPageButton": PageUpdate(numPage-1); break;
			case "RightPageButton": PageUpdate(numPage+1); break;
		}
	}

	public override void OnBackKey()
	{
		DestroyImmediate( gameObject );
	}

	public override void OnChildSubmit(GameObject component)
	{
		// The typed text is clamped to 1..pageMax before the page is rebuilt. With a single page,
		// PageUpdate returns early and the bars are not rebuilt.
		if (component.name == "PageInput")
		{
			//数値を指定レンジの間に丸めて文字列に変換する
			numPage = CommonUtil.StringToInt(1, pageMax, PageInput.text);
			//数値変換したモノを再度表示
			PageInput.text = numPage.ToString();
			//計算
			PageUpdate(numPage);
		}
	}

	#endregion
}
