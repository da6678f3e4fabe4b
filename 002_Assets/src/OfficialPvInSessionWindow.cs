/*
 * Lists the PvP tournaments passed in, one bar per session, and sends a tap on a bar to the next
 * menu window, chosen from the session's state and the player's team. Create instantiates the
 * prefab and hands the sessions to Init, which starts InfoUpdate. That coroutine fetches the
 * player's team for each session in turn, builds the bars, repositions the grid and builds focus
 * from the bars and the close button. A bar calls back SelectExec by name. The chosen child window
 * hides this one; Back shows it again and any other result destroys it, which also calls
 * OfficialPvMenuManager.Delete.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// WindowName.OPvP_OfficialPvInSessionWindowに対応するウィンドウのコントロールクラス
/// </summary>
public class OfficialPvInSessionWindow : UiPanelControl
{
    /*
     * フィールド
     */

    /// <summary>
    /// タイトルテキストラベル
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UILabel TitleLabel;

    /// <summary>
    /// 閉じるボタンテキストラベル
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UILabel CloseButtonLabel;

    /// <summary>
    /// grid
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UIGrid Grid;

    /// <summary>
    /// ドラッグ可能なパネル
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UIDraggablePanel DraggablePanel;

    /// <summary>
    /// ヘルプブックボタン
    /// </summary>
    [SerializeField]
    GameObject m_helpBookButton;

    /// <summary>
    /// 行コンストラクタ
    /// </summary>
    List<GameObject> barList;

    /// <summary>
    /// 行Prefab
    /// </summary>
    GameObject barPrefab;

    /// <summary>
    /// 開催中の非公式PVP
    /// </summary>
    OfficialPvElement[] PvInSessionEles;

    /// <summary>
    /// ヘルプブック要素
    /// </summary>
    HelpBookElement m_helpBookElement;

    /// <summary>
    /// フォーカス制御コンポーネント
    /// </summary>
    UIFocusableComponent m_FocusCom = null;

    /// <summary>
    /// ボタンコールバック
    /// </summary>
    readonly string SELECT_METHOD_NAME = "SelectExec";

    /// <summary>
    /// 行と行の間隔
    /// </summary>
    readonly int BAR_WINDOW_SIZE = 80;

    /*
     * メソッド
     */

    /// <summary>
    /// 生成
    /// </summary>
    public static OfficialPvInSessionWindow Create(OfficialPvElement[] in_sessions)
    {
        // The prefab is created under the "UI Root (2D)" object, and this component is fetched
        // from the new object.
        OfficialPvInSessionWindow window = CommonApiBase.CreateUi("UI Root (2D)",
            "ui/OfficialPvWindow/OfficialPvInSessionWindow").GetComponent<OfficialPvInSessionWindow>();

        // Setup is split so that the sessions are known before the bar-building coroutine starts.
        window.Init(in_sessions);

        return window;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Init(OfficialPvElement[] in_sessions)
    {
        // The array is kept for InfoUpdate, which reads its Length and elements by index.
        PvInSessionEles = in_sessions;

        // 開催中の非公式PVP一覧の情報を更新
        StartCoroutine(InfoUpdate());
    }

    /// <summary>
    /// 描画前の初期化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // The list must exist before InfoUpdate adds bars and before GetFocusObjList walks it.
        barList = new List<GameObject>();

        // 行Prefabの取得
        barPrefab = (GameObject)Resources.Load("ui/OfficialPvWindow/OfficialPvInSessionBar");

        // 表示テキストの設定
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OPvP_InSessionTitle);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Close);

        // ヘルブブック要素情報があるの判定
        SetHelpBookElement();
    }

    /// <summary>
    /// ヘルブブック要素情報を設定
    /// </summary>
    void SetHelpBookElement()
    {
        // コンテンツヘルプブック情報からこのウィンドウの情報を検索
        ContentInviteElement? element = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.OfficialPvInSessionWindow);
        // The lookup returns a nullable struct, so a window with no help-book entry keeps
        // m_helpBookElement null.
        if (element != null)
        {
            // ヒルプブックを表示しない場合は処理しない
            if (element.Value.isEnable)
            {
                // ヘルプブック要素を取得
                m_helpBookElement = GlobalResources.instance.helpBookData.find(element.Value.help_book_id);
            }
        }

        // ヒルプブックを表示しない場合はボタンを非表示
        if (m_helpBookElement == null)
        {
            // Hiding the button covers both a missing entry and an entry whose isEnable is false;
            // OnClickHelpBook also returns early on null.
            m_helpBookButton.SetActive(false);
        }
    }

    /// <summary>
    /// 二つ目以降フレームの処理
    /// </summary>
    IEnumerator InfoUpdate()
    {
        // 通信開始演出
        CommonUtilBase.CreateConnectDialog();

        // Sessions are handled one after another, because each iteration waits on a team request
        // before the next bar is built.
        for (int i = 0; i < PvInSessionEles.Length; i++)
        {
            // 行コンストラクタ
            GameObject bar = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
            // A bar that fails to create is skipped, so barList can end up shorter than the
            // session array.
            if (bar != null)
            {
                // ドラッグパネル初期化
                UIDragPanelContents dPanel = bar.AddComponent<UIDragPanelContents>();
                dPanel.draggablePanel = DraggablePanel;

                OfficialPvInSessionBar sessionBar = bar.GetComponent<OfficialPvInSessionBar>();

                // 自身のチーム情報を取得
                OfficialPvpTeamdata? teamData = null;
                // The loop waits here until the team request ends; teamData stays null when the
                // callback gives no team, and HasValue then feeds the state lookup.
                yield return OfficialPvMenuManager.GetMyTeamData((OfficialPvpTeamdata? team) =>
                {
                    teamData = team;
                }, PvInSessionEles[i]);

                // 現在のステートを取得
                OfficialPvMenuManager.OfficialPvState state = OfficialPvMenuManager.GetOfficialPvState(PvInSessionEles[i], teamData.HasValue);

                // コンポーネントにデータをセット
                bar.transform.localPosition = new Vector3(0, BAR_WINDOW_SIZE * barList.Count);
                // SetInfo receives this window's gameObject and SELECT_METHOD_NAME so that a press
                // reaches SelectExec, so that method must keep its name. The line above placed the
                // bar at y = 80 × bars added so far (0, 80, 160 …), before Grid.Reposition lays
                // the grid out again.
                sessionBar.SetInfo(gameObject, SELECT_METHOD_NAME, PvInSessionEles[i], teamData, state);

                // Bars are added only after setup, so GetFocusObjList sees only finished bars.
                barList.Add(bar);
            }
        }

        // 位置補正
        Grid.Reposition();

        // フォーカスのセット
        SetFocus();

        // 通信終了演出
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// 押下イベント
    /// </summary>
    /// <param name="bar"></param>
    void SelectExec(OfficialPvInSessionBar bar)
    {
        // The press handler runs the transition as a coroutine, because some branches wait on
        // server requests.
        StartCoroutine(selectExec(bar));
    }

    /// <summary>
    /// 非公式PVP遷移時の共通処理
    /// </summary>
    /// <param name="bar">押下されたバー情報</param>
    IEnumerator selectExec(OfficialPvInSessionBar bar)
    {
        // バーから情報を取得
        OfficialPvpTeamdata? teamData = null;
        // Defaults in case GetInfo does not fill them: no element, no team and the Non state.
        OfficialPvElement ele = null;
        OfficialPvMenuManager.OfficialPvState state = OfficialPvMenuManager.OfficialPvState.Non;
        bar.GetInfo((OfficialPvElement in_ele, OfficialPvpTeamdata? in_team, OfficialPvMenuManager.OfficialPvState in_state) => {
            ele = in_ele;
            teamData = in_team;
            state = in_state;
        });

        // Qualifying opens the preliminary window only when the player has a team; with no team,
        // the teamData == null branch at the end applies.
        if ((teamData != null) && (state == OfficialPvMenuManager.OfficialPvState.Qualifying))
        {
            //予選中の場合は大会説明へ

            gameObject.SetActive(false);

            // 予選会の説明
            OfficialPvPreliminaryMenuWindow.Create((GameConstants.WindowResult res) => {
                // Every child-window callback below follows the same rule: Back shows this list
                // again, and any other result destroys it.
                if (res == GameConstants.WindowResult.Back) {
                    gameObject.SetActive(true);
                } else {
                    Destroy(gameObject);
                }
            }, teamData.Value, ele);
        }
        else if (state == OfficialPvMenuManager.OfficialPvState.FinalSelection)
        {
            // 通信開始演出
            CommonUtilBase.CreateConnectDialog();

            // Only Qualified and FinalTourney tournaments pick the next window from the team's
            // rank; other types look up the next battle instead.
            if ((ele.tournament_type == OfficialPvElement.TournamentType.Qualified)
                || (ele.tournament_type == OfficialPvElement.TournamentType.FinalTourney))
            {
                // エントリー一覧から自身のチームのランキングを取得
                int rank = 0;
                // The false flag and the nullable teamData are passed through unchanged; rank
                // stays 0 if the callback does not set it.
                yield return OfficialPvMenuManager.GetMyTeamRank((int r) => {
                    rank = r;
                }, teamData, false, ele);

                // 通信終了演出
                CommonUtilBase.DeleteConnectDialog();

                // The connect dialog is removed before hiding, so no dialog stays over the next
                // window.
                gameObject.SetActive(false);

                // 決勝進出チームならば、対戦表への遷移
                if (rank > 0 && rank <= 50)
                {
                    // Ranks 1 to 50 reach the final-selection window. For example, rank 12 opens
                    // it, while rank 0 (none found) or 51 opens the watching window below.
                    OfficialPvFinalSelectionMenuWindow.WindowCreate((GameConstants.WindowResult res) => {
                        if (res == GameConstants.WindowResult.Back)
                        {
                            gameObject.SetActive(true);
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }, teamData.Value, ele);
                }
                // 決勝戦か準決勝に進めなかったチームであれば、観戦を前提とした大会説明を行う
                else
                {
                    OfficialPvWatchingMenuWindow.Create((GameConstants.WindowResult res) => {
                        if (res == GameConstants.WindowResult.Back)
                        {
                            gameObject.SetActive(true);
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }, ele, GlobalResources.instance.officialPvRuleData.find(ele.finalselection_rule_no), teamData);
                }
            }
            // 決勝戦へ進出していないチームの場合や未エントリーチームであれば、専用のメニューウィンドウへ遷移
            else if (teamData != null)
            {
                // A null value here means the team has no upcoming round.
                TournamentData? tournamentData = null;
                yield return CommonApi.OTPvPGetNextBattleInfo((TournamentData arg1) => {
                    // A round_no of 0 or less is treated as no next battle, which leads to the
                    // watching window.
                    if (arg1.round_no > 0) tournamentData = arg1;
                    else tournamentData = null;
                }, ele.tournament_no, teamData.Value.team_no);

                // 通信終了演出
                CommonUtilBase.DeleteConnectDialog();

                gameObject.SetActive(false);

                // With a next battle, the tournament menu gets the team, the element and the
                // battle data; otherwise the team watches.
                if (tournamentData != null)
                {
                    OfficialPvTournamentMenuWindow.Create((GameConstants.WindowResult res) => {
                        if (res == GameConstants.WindowResult.Back)
                        {
                            gameObject.SetActive(true);
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }, teamData.Value, ele, tournamentData.Value);
                }
                else
                {
                    OfficialPvWatchingMenuWindow.Create((GameConstants.WindowResult res) => {
                        if (res == GameConstants.WindowResult.Back)
                        {
                            gameObject.SetActive(true);
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }, ele, GlobalResources.instance.officialPvRuleData.find(ele.finalselection_rule_no), teamData);
                }
            }
            else
            {
                // 通信終了演出
                CommonUtilBase.DeleteConnectDialog();

                // With no team in the final-selection state, the window goes straight to the
                // watching menu, which receives the rule looked up from finalselection_rule_no.
                gameObject.SetActive(false);

                // 観戦メニューのウィンドウに遷移する
                OfficialPvWatchingMenuWindow.Create((GameConstants.WindowResult res) => {
                    if (res == GameConstants.WindowResult.Back)
                    {
                        gameObject.SetActive(true);
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }, ele, GlobalResources.instance.officialPvRuleData.find(ele.finalselection_rule_no), teamData);
            }
        }
        else if (state == OfficialPvMenuManager.OfficialPvState.End)
        {
            // After the tournament ends, the result window opens whether or not the player has a
            // team.
            gameObject.SetActive(false);
            // 結果が見れる画面への遷移（大会終了後）
            OfficialPvEndMenuWindow.Create((GameConstants.WindowResult res) => {
                if (res == GameConstants.WindowResult.Back)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    Destroy(gameObject);
                }
            }, ele);
        }
        else if (teamData == null || (state == OfficialPvMenuManager.OfficialPvState.Entry))
        {
            // This branch covers Entry, and any state where the player has no team and no earlier
            // branch matched. Other states with a team open no window.
            gameObject.SetActive(false);

            // OfficialPvMenu takes the callback last, unlike the other Create calls, and may
            // receive a null team.
            OfficialPvMenu.Create(teamData, ele, (GameConstants.WindowResult res) => {
                if (res == GameConstants.WindowResult.Back)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    Destroy(gameObject);
                }
            });
        }
    }

    /// <summary>
    /// オブジェクト選択時のイベント
    /// </summary>
    /// <param name="component">選択したオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        // Buttons are matched by GameObject name, so a renamed button in the prefab stops
        // responding here.
        switch (component.name)
        {
            case "CloseButton":
                // ウィンドウを閉じる
                Destroy(base.gameObject);
                break;
            case "HelpBookButton":
                OnClickHelpBook();
                break;
        }
    }

    /// <summary>
    /// バックキーの処理
    /// </summary>
    public override void OnBackKey()
    {
        // オーバレイ系のUIが表示されているならば、親の処理は行わない
        if (OverlayUiPanelControl.isExist) return;

        // ウィンドウを閉じる
        Destroy(base.gameObject);
    }

    /// <summary>
    /// 破棄時処理
    /// </summary>
    void OnDestroy()
    {
        // Each path that destroys this window, whether close, back key or a child window's
        // non-Back result, releases the shared manager state here.
        OfficialPvMenuManager.Delete();
    }

    /// <summary>
    /// ヘルプブックボタン押下時のイベント
    /// </summary>
    void OnClickHelpBook()
    {
        // This guard matches the hidden button, so a press can never open an empty help book.
        if (m_helpBookElement == null) return;

        gameObject.SetActive(false);

        // ヘルブブック画面起動
        HelpContentExec.Create((bool res) =>
            {
                // Whatever result the help book returns, the list is shown again.
                gameObject.SetActive(true);
            },
            m_helpBookElement
        );
    }

    /// <summary>
    /// フォーカスのセット
    /// </summary>
    void SetFocus()
    {
        // Called only after all bars exist, so every bar can take focus.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    /// <summary>
    /// フォーカス対象取得
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        // Bars come first in the focus list, in the order they were created.
        foreach (var element in barList)
        {
            objList.Add(element);
        }

        // The close button is the parent of its label, so the label must stay a direct child of
        // the button.
        objList.Add(CloseButtonLabel.transform.parent.gameObject);

        return objList;
    }
}
