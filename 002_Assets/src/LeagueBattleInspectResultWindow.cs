/*
 * Shows the outcome of a spectated league match as two team columns (red and blue). Create
 * instantiates the prefab, which runs Awake; it then calls Init to store the rankings and room
 * detail, so that data is only available from Start onward. Awake hides the result icons, loads
 * the bar prefab and sets the fixed labels. The Start coroutine then fetches the room's players
 * and each player's rank points, sets a win, lose or draw icon per team, and builds one bar per
 * player in that player's team grid. Only after all that does it register the bars and the exit
 * button for cursor focus.
 */
using UnityEngine;
using static UGUI.DungeonController.PvController;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// リーグ観戦の結果ウインドウを表示する
/// </summary>
public class LeagueBattleInspectResultWindow : UiPanelControl
{
    #region コンポネント
    [SerializeField] UILabel m_titleLabel = null;
    [SerializeField] UILabel m_exitButtonLabel = null;
    [SerializeField] UILabel m_redTeamNameLabel = null;
    [SerializeField] UIDraggablePanel m_redTeamDragPanel = null;
    [SerializeField] UIGrid m_redTeamGrid = null;
    [SerializeField] UISprite m_redTeamResultSprite = null;
    [SerializeField] UILabel m_blueTeamNameLabel = null;
    [SerializeField] UIDraggablePanel m_blueTeamDragPanel = null;
    [SerializeField] UIGrid m_blueTeamGrid = null;
    [SerializeField] UISprite m_blueTeamResultSprite = null;
    #endregion
    #region その他
    /// <summary>
    /// The red and blue bar lists hold every bar created for each team. DeleteBar destroys the bars
    /// through them, and GetFocusObjList registers them for cursor focus.
    /// </summary>
    private List<GameObject> m_redTeamBarList;
    private List<GameObject> m_blueTeamBarList;
    private GameObject m_teamBarPrefab;
    /// <summary>
    /// Set by Init after Awake has already run. SetResultSprite reads it to decide each team's
    /// icon.
    /// </summary>
    private TeamRank[] m_teamRanks = null;
    private PvpRoomDetailInfo m_myRoomDetailInfo = default(PvpRoomDetailInfo);
    private PvpRoomPalyerInfo[] m_playerList = null;
    /// <summary>
    /// Maps a player's character_no to the rank_point returned by that player's league status
    /// request. A player whose request never calls back has no entry and is shown with 0.
    /// </summary>
    private CompactDictionary<int, int> m_rankPointList;
    private UIFocusableComponent m_FocusCom;
    #endregion
    /////////////////////////////////////////////////////
    #region 初期化

    /// <summary>
    /// 生成処理呼び出し
    /// </summary>
    public static LeagueBattleInspectResultWindow Create(TeamRank[] in_teamRanks, PvpRoomDetailInfo in_myRoomDetailInfo)
    {
        // CreateUi instantiates the window under the UI root, and Awake runs during that step.
        // Init's data is therefore unset in Awake and only read later in the Start coroutine.
        var ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/League/LeagueBattleInspectResultWindow").GetComponent<LeagueBattleInspectResultWindow>();
        // 初期化
        ui.Init(in_teamRanks, in_myRoomDetailInfo);
        return ui;
    }    

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init(TeamRank[] in_teamRanks, PvpRoomDetailInfo in_myRoomDetailInfo)
    {
        m_teamRanks = in_teamRanks;
        m_myRoomDetailInfo = in_myRoomDetailInfo;
    }

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        // The exit button is the parent object of its label. It gets a UiComponentControl whose
        // panelControll points to this panel, and OnChildClick closes the window when a child
        // named ExitButton is clicked.
        base.Awake();

        // コンポネント追加
        m_exitButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        // 結果アイコンを非表示
        m_redTeamResultSprite.enabled = false;
        // Both icons stay hidden unless SetResultSprite finds the team in m_teamRanks, so a team
        // missing from the rankings shows no icon at all.
        m_blueTeamResultSprite.enabled = false;

        // リストを初期化
        m_redTeamBarList = new List<GameObject>();
        m_blueTeamBarList = new List<GameObject>();

        // プレハブを取得
        m_teamBarPrefab = Resources.Load("ui/PvController/ResultPlayerBar") as GameObject;

        // ランクポイントリストの初期化
        m_rankPointList = new CompactDictionary<int, int>();

        // ラベル設定
        m_titleLabel.text = StringTable.GetStringTable((StringTable.TableData)1118);      // 観戦結果
        m_exitButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1125);  // 退出する
        m_redTeamNameLabel.text = StringTable.GetStringTable((StringTable.TableData)1128);
        m_blueTeamNameLabel.text = StringTable.GetStringTable((StringTable.TableData)1129);
    }
    #endregion
    /////////////////////////////////////////////////////
    #region Update
    /// <summary>
    /// Start
    /// </summary>
    IEnumerator Start()
    {
        // Start waits for all requests and the bar building to finish before SetFocus runs.
        // Without that wait, the focus list would lack the bars.
        yield return InfoUpdate();
        SetFocus();
    }

    /// <summary>
    /// 情報更新
    /// </summary>
    IEnumerator InfoUpdate()
    {
        // The connection dialog is shown while the requests below run.
        CommonUtilBase.CreateConnectDialog();

        // The coroutine yields until the request finishes. The callback stores the player array
        // that both the rank loop and TeamResultCreateExec iterate.
        yield return CommonApi.PvpGetRoomPlayerDetailStart(
            (PvpRoomPalyerInfo[] infos) =>
            {
                m_playerList = infos;
            }
        );

        // 対象ユーザーのランクを取得
        foreach (var player in m_playerList)
        {
            // Requests run one at a time, one per player, keyed by character_no. Each foreach
            // iteration has its own player variable, so every callback records the right
            // character.
            yield return CommonApi.LeagueStatusGetStart(
                (LeagueStatusGetResponse res) =>
                {
                    // If the same character_no appears twice in the player list, only the first
                    // response is stored and later ones are ignored.
                    if (!m_rankPointList.ContainsKey(player.character_no)) { m_rankPointList.Add(player.character_no, res.rank_point); }
                },
                player.character_no
            );
        }

        // 結果アイコン更新
        SetResultSprite(m_redTeamResultSprite, (int)GameConstants.TeamType.RED);
        // The icons depend only on m_teamRanks, not on the player or rank data fetched above.
        SetResultSprite(m_blueTeamResultSprite, (int)GameConstants.TeamType.BLUE);

        // Bars are built last because they need both m_playerList and m_rankPointList filled.
        yield return TeamResultCreateExec();
    }

    /// <summary>
    /// 結果アイコンを設定する
    /// </summary>
    /// <param name="resultSprite"></param>
    /// <param name="team_type"></param>
    void SetResultSprite(UISprite resultSprite, int team_type)
    {
        // 指定チームカラーで検索
        int mypeeIdx = System.Array.FindIndex(m_teamRanks,
            (_info) => (int)_info.teamInfo.team_type == team_type
        );
        // A negative index means the team has no ranking entry, so the icon stays disabled.
        if (mypeeIdx >= 0)
        {
            // 順位が1位かどうか
            if (m_teamRanks[mypeeIdx].rank == 1)
            {
                // 他チームの1位を検索
                int winnerIdx = System.Array.FindIndex(m_teamRanks,
                    (_info) => (int)_info.teamInfo.team_type != team_type && _info.rank == 1
                );
                // Rank 1 shared with another team counts as a draw. For example, RED 1 and BLUE 1
                // give both teams a draw, while RED 1 and BLUE 2 give RED a win and BLUE a loss.
                if (winnerIdx >= 0)
                {
                    resultSprite.spriteName = "pvp_f_draw";
                }
                else
                {
                    resultSprite.spriteName = "pvp_f_win";
                }
            }
            else
            {
                resultSprite.spriteName = "pvp_f_lose";
            }

            resultSprite.enabled = true;
        }
    }

    /// <summary>
    /// チームリザルト生成処理
    /// </summary>
    private IEnumerator TeamResultCreateExec()
    {
        // The same connection dialog is shown while the bars are built.
        CommonUtilBase.CreateConnectDialog();

        // バー削除
        DeleteBar();

        // Any team_type other than RED is placed in the blue column.
        foreach (var playerInfo in m_playerList)
        {
            // プレイヤーの属するチームによって出力場所を分ける
            UIGrid grid = null;
            UIDraggablePanel dragPanel = null;
            List<GameObject> barList = null;
            if (playerInfo.team_type == GameConstants.TeamType.RED)
            {
                grid = m_redTeamGrid;
                dragPanel = m_redTeamDragPanel;
                barList = m_redTeamBarList;
            }
            else
            {
                grid = m_blueTeamGrid;
                dragPanel = m_blueTeamDragPanel;
                barList = m_blueTeamBarList;
            }

            // 指定した場所に生成
            var bar = CommonApiBase.CreatePreUI(m_teamBarPrefab, grid.transform);
            // If CreatePreUI returns null, that player gets no bar and is left out of the focus
            // list.
            if (bar != null)
            {
                var resultBar = bar.GetComponent<PvResultPlayerBar>();
                // The UIDragPanelContents component ties the bar to its team's draggable panel, so
                // dragging the bar scrolls that column.
                var dPanel = bar.gameObject.AddComponent<UIDragPanelContents>();
                dPanel.draggablePanel = dragPanel;
                int rank_point = 0;
                // A player with no fetched rank point is shown with 0.
                if (!m_rankPointList.TryGetValue(playerInfo.character_no, out rank_point)) { rank_point = 0; }
                // The room rule is passed along with the player info and rank point.
                resultBar.SetLeagueTeamInfoForInspector(playerInfo, m_myRoomDetailInfo.rule, rank_point);

                barList.Add(bar);
            }
        }

        // バーの整列
        m_redTeamGrid.Reposition();
        // Both grids are laid out only after every bar exists, so each column is arranged in a
        // single pass.
        m_blueTeamGrid.Reposition();

        CommonUtilBase.DeleteConnectDialog();
        // All the work above is synchronous. The coroutine form only lets InfoUpdate yield on it.
        yield break;
    }

    /// <summary>
    /// バー削除
    /// </summary>
    private void DeleteBar()
    {
        // DestroyImmediate removes old bars at once rather than at the end of the frame. A later
        // Reposition therefore does not still count them as grid children.
        if (m_redTeamBarList != null)
        {
            for (int barId = 0; barId < m_redTeamBarList.Count; barId++)
            {
                DestroyImmediate(m_redTeamBarList[barId]);
            }
            m_redTeamBarList.Clear();
        }

        if (m_blueTeamBarList != null)
        {
            for (int barId = 0; barId < m_blueTeamBarList.Count; barId++)
            {
                DestroyImmediate(m_blueTeamBarList[barId]);
            }
            m_blueTeamBarList.Clear();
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
                // Destroying the window object also destroys its child bars.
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
        // Focus order follows the list: red bars, then blue bars, then the exit button.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor, base.gameObject);
    }
    /// <summary>
    /// フォーカスを持つオブジェクトリスト取得
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        // 赤チームのリストを追加
        foreach (var item in m_redTeamBarList)
        {
            list.Add(item);
        }
        // 青チームのリストを追加
        foreach (var item in m_blueTeamBarList)
        {
            list.Add(item);
        }
        // The exit button's object is the label's parent, the same object that received the
        // UiComponentControl in Awake.
        list.Add(m_exitButtonLabel.transform.parent.gameObject);

        return list;
    }
    #endregion
}
