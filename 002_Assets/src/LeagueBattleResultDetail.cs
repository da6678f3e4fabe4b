/*
 * Shows the local player's own league match result: rank, an LP breakdown, rank change, a win,
 * lose or draw icon, and a list of result bars. Create instantiates the prefab, which runs Awake,
 * then Init stores the team rankings and room detail for later use. The Start coroutine runs
 * InfoUpdate, which fetches the room's players, finds the local player by playerNo and fetches
 * league status. For LEAGUE_DOME it also fetches Gv status, whose month_point replaces rank_point.
 * InfoUpdate then fills the labels and hands off to one of three bar builders chosen by room rule.
 * Those builders share barList with DeleteBar and with the focus setup that runs last.
 */
using UnityEngine;
using static UGUI.DungeonController.PvController;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// リーグ戦の結果詳細ウインドウのハンドルクラス
/// </summary>
public class LeagueBattleResultDetail : UiPanelControl
{
    #region コンポネント
    [SerializeField] private UILabel m_leftTitleLabel = null;
    [SerializeField] private UILabel m_resultTitleLabel = null;
    [SerializeField] private UILabel m_resultValueLabel = null;

    [SerializeField] private UILabel m_totalTitleLabel = null;
    [SerializeField] private UILabel m_totalValueLabel = null;
    
    [SerializeField] private UILabel m_rankTitleLabel = null;
    [SerializeField] private UILabel m_rankUpDownLabel = null;
    [SerializeField] private UILabel m_exitButtonLabel = null;

    [SerializeField] private UISprite m_rankSprite = null;

    [SerializeField] private UILabel m_rightTitleLabel = null;
    [SerializeField] private UILabel m_playerNameLabel = null;
    /// <summary>
    /// Its content depends on the builder. It holds the local player's score plus "P" for T_FREE,
    /// the local team's all_kill_count plus a string-table suffix for T_VS, and kills/deaths for
    /// other rules.
    /// </summary>
    [SerializeField] private UILabel m_playerScoreLabel = null;       // 得点（フリーチーム以外では殺-死のマッチング数）
    [SerializeField] private UIDraggablePanel m_DPanel = null;
    [SerializeField] private UIGrid m_Grid = null;
    [SerializeField] private UISprite m_resultSprite = null;
    #endregion
    #region その他
    /// <summary>
    /// Holds every bar created by whichever builder ran. DeleteBar and GetFocusObjList both read
    /// it.
    /// </summary>
    private List<GameObject> barList;
    private GameObject freeBarPrefab;
    private GameObject teamBarPrefab;
    private TeamRank[] teamRanks = null;
    private PvpRoomDetailInfo myRoomDetailInfo = default(PvpRoomDetailInfo);
    /// <summary>
    /// Stays empty when no player in the room list has the local player's playerNo. In that case
    /// the LP breakdown, name, score and result icon are not shown.
    /// </summary>
    private PvpRoomPalyerInfo? myInfo = null;
    private PvpRoomPalyerInfo[] playerList = null;
    /// <summary>
    /// The status point shown as the total. It comes from rank_point, or from month_point in
    /// LEAGUE_DOME rooms.
    /// </summary>
    private int m_rank_point = 0;   // ランクポイント
    private int m_rank = 0;         // ランク
    private UIFocusableComponent m_FocusCom;
    #endregion
    /////////////////////////////////////////////////////
    #region 初期化

    /// <summary>
    /// 生成処理呼び出し
    /// </summary>
    public static LeagueBattleResultDetail Create(TeamRank[] in_teamRanks, PvpRoomDetailInfo in_myRoomDetailInfo)
    {
        // Awake runs inside CreateUi, before Init. The rankings and room detail are therefore only
        // usable from Start onward.
        var ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/League/LeagueBattleResultDetailWindow").GetComponent<LeagueBattleResultDetail>();
        // 初期化
        ui.Init(in_teamRanks, in_myRoomDetailInfo);
        return ui;
    }    

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init(TeamRank[] in_teamRanks, PvpRoomDetailInfo in_myRoomDetailInfo)
    {
        teamRanks = in_teamRanks;
        myRoomDetailInfo = in_myRoomDetailInfo;
    }

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // コンポネント追加
        m_exitButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        // 結果アイコンを非表示
        m_resultSprite.enabled = false;

        // バーオブジェのリスト
        barList = new List<GameObject>();
        // プレハブを取得
        freeBarPrefab = Resources.Load("ui/PvController/GvgResultBar") as GameObject;
        // GvgResultBar is used for per-team bars in T_FREE and in rules other than T_VS.
        // ResultPlayerBar is used for per-player bars in T_VS.
        teamBarPrefab = Resources.Load("ui/PvController/ResultPlayerBar") as GameObject;

        m_leftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)1118);       // 総合結果
        // Empty labels are filled by InfoUpdate once the server data arrives.
        m_resultTitleLabel.text = string.Empty;
        m_resultValueLabel.text = string.Empty;
        m_totalTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5073);      // 総合獲得合計
        m_totalValueLabel.text = string.Empty;
        m_rankTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5058);       // ランク
        m_rankUpDownLabel.text = string.Empty;
        m_exitButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1125);      // 退出する
        m_rightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)1127);      // プレイヤー情報
        m_playerNameLabel.text = string.Empty;
        m_playerScoreLabel.text = string.Empty;
    }
    #endregion
    /////////////////////////////////////////////////////
    #region Update
    /// <summary>
    /// Start
    /// </summary>
    IEnumerator Start()
    {
        // SetFocus runs only after InfoUpdate and its bar builder finish, so the bars are in the
        // focus list.
        yield return InfoUpdate();
        SetFocus();
    }

    /// <summary>
    /// 情報更新
    /// </summary>
    IEnumerator InfoUpdate()
    {
        CommonUtilBase.CreateConnectDialog();

        // The coroutine yields until the player list arrives, and the callback also looks for the
        // local player.
        yield return CommonApi.PvpGetRoomPlayerDetailStart(
            (PvpRoomPalyerInfo[] infos) =>
            {
                playerList = infos;

                foreach (var player in infos)
                {
                    // If several entries share the local playerNo, the last one wins.
                    if (player.character_no == PlayerController.inst.fieldPlayer.playerNo)
                    {
                        myInfo = player;
                    }
                }
            }
        );

        // Both values are reset first, so a status request whose callback never fires leaves them
        // at 0.
        m_rank_point = 0;
        m_rank = 0;
        yield return CommonApi.LeagueStatusGetStart(
            (LeagueStatusGetResponse res) =>
            {
                m_rank_point = res.rank_point;
                m_rank = res.rank;
            }
        );
        // リーグドームの場合
        if (myRoomDetailInfo.rule == FieldVsRule.LEAGUE_DOME)
        {
            // Only the point value is replaced here. m_rank still comes from the general league
            // status.
            yield return CommonApi.LeagueGvStatusGetStart(
            (LeagueGvStatusGetResponse res) =>
            {
                m_rank_point = res.month_point;
            }
            );
        }

        // リーグドームならLPを
        var getLpString = (myRoomDetailInfo.rule != FieldVsRule.LEAGUE_DOME) ? StringTable.GetStringTable((StringTable.TableData)5026) : StringTable.GetStringTable((StringTable.TableData)5019);

        // プレイヤーが見つからなかった場合の処理
        if (!myInfo.HasValue)
        {
            // プレイヤーの獲得LPと結果マーク更新
            m_playerNameLabel.enabled = false;
            // Without the player's own entry, only the rank sprite and the total point are shown.
            // getLpString is a format with one slot, taken from one of two string-table entries
            // depending on whether the rule is LEAGUE_DOME.
            m_playerScoreLabel.enabled = false;
            m_resultSprite.enabled = false;

            // ランクとLPを表示(ランク変動なしなので)
            LeagueUtil.SetRankSprite(m_rankSprite, m_rank);
            // Shows the status point from the requests, not a change earned in this match.
            m_totalValueLabel.text = string.Format(getLpString, (m_rank_point));
        }
        // プレイヤーが見つかった場合の処理
        else
        {
            // The title and value labels are built in parallel. Every title row appended gets a
            // value row and a "\n" on both sides, so the columns line up row by row.
            m_resultTitleLabel.text = string.Empty;
            m_resultValueLabel.text = string.Empty;

            if (myRoomDetailInfo.rule != FieldVsRule.LEAGUE_DOME)
            {
                // (オプション)勝敗結果表示
                m_resultTitleLabel.text += StringTable.GetStringTable((StringTable.TableData)5071);
            }
            else
            {
                // (オプション)観戦LP
                m_resultTitleLabel.text += StringTable.GetStringTable((StringTable.TableData)5068);
            }
            // 基本LP
            m_resultValueLabel.text += string.Format(getLpString, myInfo.Value.leagueExtention.getBaseLP.ToString("+0;-0"));
            // The base LP above uses the format "+0;-0": 12 becomes "+12", -5 becomes "-5", and 0
            // falls into the first section as "+0".
            m_resultTitleLabel.text += "\n";
            m_resultValueLabel.text += "\n";

            // 人数ボーナス
            if (myInfo.Value.leagueExtention.personNumBonus > 1.0f)
            {
                // A multiplier row appears only above 1.0. "F1" turns 1.5 into "x1.5", and a
                // multiplier of exactly 1.0 is omitted.
                if (myRoomDetailInfo.rule != FieldVsRule.LEAGUE_DOME)
                {
                    m_resultTitleLabel.text += StringTable.GetStringTable((StringTable.TableData)5060);
                }
                else
                {
                    m_resultTitleLabel.text += StringTable.GetStringTable((StringTable.TableData)5067);
                }
                m_resultValueLabel.text += string.Format("x{0}", (myInfo.Value.leagueExtention.personNumBonus.ToString("F1")));
                m_resultTitleLabel.text += "\n";
                m_resultValueLabel.text += "\n";
            }
            // 確立ボーナス
            if (myInfo.Value.leagueExtention.chanceBonus > 1.0f)
            {
                // The chance bonus uses the same title for every rule.
                m_resultTitleLabel.text += StringTable.GetStringTable((StringTable.TableData)5061);
                m_resultValueLabel.text += string.Format("x{0}", (myInfo.Value.leagueExtention.chanceBonus.ToString("F1")));
                m_resultTitleLabel.text += "\n";
                m_resultValueLabel.text += "\n";
            }
            // ランクボーナス
            if (myInfo.Value.leagueExtention.rankBonusLP > 0)
            {
                // The rank bonus and rank difference bonus rows appear only for positive values,
                // signed like the base LP.
                m_resultTitleLabel.text += StringTable.GetStringTable((StringTable.TableData)5062);
                m_resultValueLabel.text += string.Format(getLpString, myInfo.Value.leagueExtention.rankBonusLP.ToString("+0;-0"));
                m_resultTitleLabel.text += "\n";
                m_resultValueLabel.text += "\n";
            }
            // ランク差ボーナス
            if (myInfo.Value.leagueExtention.diffRankBonusLP > 0)
            {
                m_resultTitleLabel.text += StringTable.GetStringTable((StringTable.TableData)5063);
                m_resultValueLabel.text += string.Format(getLpString, myInfo.Value.leagueExtention.diffRankBonusLP.ToString("+0;-0"));
                m_resultTitleLabel.text += "\n";
                m_resultValueLabel.text += "\n";
            }
            // 合計LP
            m_resultTitleLabel.text += "\n\n\n";
            // Three blank lines on both labels separate the total row from the bonus rows and keep
            // the two columns aligned.
            m_resultValueLabel.text += "\n\n\n";
            if (myRoomDetailInfo.rule != FieldVsRule.LEAGUE_DOME)
            {
                m_resultTitleLabel.text += StringTable.GetStringTable((StringTable.TableData)5072);
            }
            else
            {
                m_resultTitleLabel.text += StringTable.GetStringTable((StringTable.TableData)5070);
            }
            // This match's total LP uses the same signed format as the base LP.
            m_resultValueLabel.text += string.Format(getLpString, myInfo.Value.leagueExtention.getTotalLP.ToString("+0;-0"));

            // The title of the total changes by rule. The value is still the status point, not
            // getTotalLP.
            m_totalTitleLabel.text = (myRoomDetailInfo.rule != FieldVsRule.LEAGUE_DOME) ? StringTable.GetStringTable((StringTable.TableData)5073) : StringTable.GetStringTable((StringTable.TableData)5069);
            m_totalValueLabel.text = string.Format(getLpString, (m_rank_point));

            // ランクが更新されたかどうか
            LeagueUtil.SetRankSprite(m_rankSprite, m_rank);
            // The label is cleared so that it shows nothing when neither flag is set.
            m_rankUpDownLabel.text = string.Empty;
            // rankUp takes precedence over rankDown. The leading bracket is an NGUI color tag that
            // tints the text.
            if (myInfo.Value.leagueExtention.rankUp)
            {
                m_rankUpDownLabel.text = "[ff0000]" + StringTable.GetStringTable((StringTable.TableData)5065);
            }
            else if (myInfo.Value.leagueExtention.rankDown)
            {
                m_rankUpDownLabel.text = "[007DFF]" + StringTable.GetStringTable((StringTable.TableData)5066);
            }

            // フリーでもリーグドームでも無い場合
            if (myRoomDetailInfo.rule != FieldVsRule.T_FREE && myRoomDetailInfo.rule != FieldVsRule.LEAGUE_DOME)
            {
                // 自分のチームカラーで検索
                int mypeeIdx = System.Array.FindIndex(teamRanks,
                    (_info) => _info.teamInfo.team_type == myInfo.Value.team_type
                );
                // The icon is set only for rules other than T_FREE and LEAGUE_DOME, and only when
                // the local team has a ranking entry. If another team also holds rank 1 it shows a
                // draw. For example, own rank 1 and another team at rank 2 shows a win, and own
                // rank 3 shows a loss.
                if (mypeeIdx >= 0)
                {
                    // 順位が1位かどうか
                    if (teamRanks[mypeeIdx].rank == 1)
                    {
                        // 自分と同会場の1位を検索
                        int winnerIdx = System.Array.FindIndex(teamRanks,
                            (_info) => _info.teamInfo.team_type != myInfo.Value.team_type && _info.rank == 1
                        );
                        if (winnerIdx >= 0)
                        {
                            m_resultSprite.spriteName = "pvp_f_draw";
                        }
                        else
                        {
                            m_resultSprite.spriteName = "pvp_f_win";
                        }
                    }
                    else
                    {
                        m_resultSprite.spriteName = "pvp_f_lose";
                    }

                    m_resultSprite.enabled = true;
                }
            }
        }

        // フリーチーム
        if (myRoomDetailInfo.rule == FieldVsRule.T_FREE)
        {
            // T_FREE builds per-team bars with battle-royal info, T_VS builds per-player bars for
            // the local team, and every other rule builds per-team bars with Gv info.
            yield return FreeResultCreateExec();
        }
        // チーム戦
        else if (myRoomDetailInfo.rule == FieldVsRule.T_VS)
        {
            yield return TeamResultCreateExec();
        }
        // ギブアップorタワー戦
        else
        {
            yield return GvResultCreateExec();
        }
    }

    /// <summary>
    /// フリーチームのリザルトを生成する
    /// </summary>
    private IEnumerator FreeResultCreateExec()
    {
        // The connection dialog is shown while the bars are built and is removed at the end of
        // each builder.
        CommonUtilBase.CreateConnectDialog();

        if (myInfo.HasValue)
        {
            // プレイヤー情報更新
            m_playerNameLabel.text = myInfo.Value.name;
            // The player's name and score are filled only when the player's own entry was found.
            m_playerScoreLabel.text = myInfo.Value.score + "P";
        }

        // バー削除
        DeleteBar();

        // One bar is built per TeamRank entry, in array order. Bars whose creation returns null
        // are skipped.
        for (int i = 0; i < teamRanks.Length; ++i)
        {
            // 指定した場所に生成
            GameObject bar = CommonApiBase.CreatePreUI(freeBarPrefab, m_Grid.transform);
            if (bar != null)
            {
                GvgResultBar resultBar = bar.GetComponent<GvgResultBar>();
                TeamRank rank = teamRanks[i];

                // スクロールバー用ドラッグ設定
                UIDragPanelContents dPanel = bar.gameObject.AddComponent<UIDragPanelContents>();
                dPanel.draggablePanel = m_DPanel;

                //結果設定
                resultBar.SetPvBtlRoyalWindow();
                // rank.のplayerはOwnerプレイヤー以外には入らないので、PvpRoonPlayerInfo[]から取得
                int _idx = System.Array.FindIndex(playerList,
                    (_info) => _info.team_type == rank.teamInfo.team_type);
                // チーム名取得
                string team_name = null;
                // The team name requests run one per bar, one at a time, and each bar waits for
                // its own name. The callback sets the name immediately.
                yield return CommonApi.GetRoomTeamNameStart(
                    (string tname) =>
                    {
                        team_name = tname;
                        resultBar.SetName(team_name);
                    },
                    rank.teamInfo.team_type
                );
                // If no team name came back, the bar takes the name of the first player listed on
                // that team. If the team has no players, the name stays as the callback left it.
                if (string.IsNullOrEmpty(team_name) && _idx >= 0)
                {
                    resultBar.SetName(playerList[_idx].name);
                }

                // Battle-royal info and the team's rank are applied after the name.
                resultBar.SetBtlRoyalInfo(rank.teamInfo, rank.rank);

                // プレイヤー同一チームなら色変更
                if (myInfo.HasValue)
                {
                    if (rank.teamInfo.team_type == myInfo.Value.team_type)
                    {
                        // The bar of the local player's team is highlighted.
                        resultBar.SetSelectColor();
                    }
                }

                barList.Add(bar);
            }
        }
        // バーの整列
        m_Grid.Reposition();

        CommonUtilBase.DeleteConnectDialog();
        yield break;
    }

    /// <summary>
    /// チームリザルトを生成する
    /// </summary>
    private IEnumerator TeamResultCreateExec()
    {
        // This builder uses the field player's teamType rather than myInfo, so it fills the header
        // even when the player's own entry is missing.
        CommonUtilBase.CreateConnectDialog();

        // プレイヤー情報更新
        if (PlayerController.inst.fieldPlayer.teamType == GameConstants.TeamType.RED)
        {
            m_playerNameLabel.text = StringTable.GetStringTable((StringTable.TableData)1128);
        }
        else
        {
            m_playerNameLabel.text = StringTable.GetStringTable((StringTable.TableData)1129);
        }

        // プレイヤー自身の会場の総撃墜数を検索
        foreach (var teamInfo in myRoomDetailInfo.teamInfoS)
        {
            if (teamInfo.team_type == PlayerController.inst.fieldPlayer.teamType)
            {
                // The first team entry matching the local team is used. If none matches, the score
                // label stays empty.
                m_playerScoreLabel.text = teamInfo.all_kill_count.ToString() + StringTable.GetStringTable((StringTable.TableData)1130);
                break;
            }
        }

        // バー削除
        DeleteBar();

        // 自分の会場と同じプレイヤーのバー作成
        foreach (var playerInfo in playerList)
        {
            // Only players on the local player's team get bars. All other players are skipped.
            if (playerInfo.team_type == PlayerController.inst.fieldPlayer.teamType)
            {
                // 指定した場所に生成
                var bar = CommonApiBase.CreatePreUI(teamBarPrefab, m_Grid.transform);
                if (bar != null)
                {
                    var resultBar = bar.GetComponent<PvResultPlayerBar>();

                    // スクロールバー用ドラッグ設定
                    UIDragPanelContents dPanel = bar.gameObject.AddComponent<UIDragPanelContents>();
                    dPanel.draggablePanel = m_DPanel;

                    // Each bar is given the player info and the room rule.
                    resultBar.SetLeagueTeamInfo(playerInfo, myRoomDetailInfo.rule);
                    barList.Add(bar);
                }
            }
        }

        // バーの整列
        m_Grid.Reposition();

        CommonUtilBase.DeleteConnectDialog();
        yield break;
    }

    /// <summary>
    /// タワー戦、エリア戦リザルトを生成する
    /// </summary>
    private IEnumerator GvResultCreateExec()
    {
        // The same connection dialog is shown while the bars are built.
        CommonUtilBase.CreateConnectDialog();

        // プレイヤー情報を更新
        if (myInfo.HasValue)
        {
            m_playerNameLabel.text = myInfo.Value.name;
            // Shows kills over deaths, for example 5 kills and 3 deaths as "5/3".
            m_playerScoreLabel.text = myInfo.Value.all_kill_count + "/" + myInfo.Value.all_dead_count;
        }

        // バー削除
        DeleteBar();

        for (int i = 0; i < teamRanks.Length; ++i)
        {
            // 指定した場所に生成
            GameObject bar = CommonApiBase.CreatePreUI(freeBarPrefab, m_Grid.transform);
            if (bar != null)
            {
                GvgResultBar resultBar = bar.GetComponent<GvgResultBar>();
                TeamRank rank = teamRanks[i];

                // スクロールバー用ドラッグ設定
                UIDragPanelContents dPanel = bar.gameObject.AddComponent<UIDragPanelContents>();
                dPanel.draggablePanel = m_DPanel;

                // rank.のplayerはOwnerプレイヤー以外には入らないので、PvpRoonPlayerInfo[]から取得
                resultBar.SetInfo(rank.teamInfo, rank.rank);
                // This lookup finds the first player on the bar's team as a fallback name source.
                // The team name request and fallback then work as in FreeResultCreateExec.
                int _idx = System.Array.FindIndex(playerList,
                    (_info) => _info.team_type == rank.teamInfo.team_type);
                // チーム名取得
                string team_name = null;
                yield return CommonApi.GetRoomTeamNameStart(
                    (string tname) =>
                    {
                        team_name = tname;
                        resultBar.SetName(team_name);
                    },
                    rank.teamInfo.team_type
                );
                if (string.IsNullOrEmpty(team_name) && _idx >= 0)
                {
                    resultBar.SetName(playerList[_idx].name);
                }

                // プレイヤー同一チームならいろ変更
                if (myInfo.HasValue)
                {
                    if (rank.teamInfo.team_type == myInfo.Value.team_type)
                    {
                        // The bar of the local player's team is highlighted.
                        resultBar.SetSelectColor();
                    }
                }
                barList.Add(bar);
            }
        }
        // バーの整列
        m_Grid.Reposition();

        CommonUtilBase.DeleteConnectDialog();
        yield break;
    }

    /// <summary>
    /// バー削除
    /// </summary>
    private void DeleteBar()
    {
        // DestroyImmediate removes the old bars at once, so the grid's Reposition does not still
        // count them as children.
        if (barList != null)
        {
            for (int barId = 0; barId < barList.Count; barId++)
            {
                DestroyImmediate(barList[barId]);
            }
            barList.Clear();
        }
    }
    #endregion
    /////////////////////////////////////////////////////
    #region UI操作
    /// <summary>
    /// 子オブジェクトクリック
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "ExitButton":
                // Destroying the window also destroys the bars under its grid.
                DestroyImmediate(base.gameObject);
                break;
        }
    }

    /// <summary>
    /// バタンしたら閉じる
    /// </summary>
    public override void OnBackKey()
    {
        DestroyImmediate(base.gameObject);
    }
    #endregion

    #region フォーカス操作
    /// <summary>
    /// フォーカス有効
    /// </summary>
    private void SetFocus()
    {
        // Focus goes through the bars in creation order, then the exit button.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor, base.gameObject);
    }
    /// <summary>
    /// フォーカスを持つオブジェクトリスト取得
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        // タッチ可能なバーを追加
        foreach (var item in barList)
        {
            list.Add(item);
        }
        // The exit button object is the parent of its label, the same object given a
        // UiComponentControl in Awake.
        list.Add(m_exitButtonLabel.transform.parent.gameObject);

        return list;
    }
    #endregion
}
