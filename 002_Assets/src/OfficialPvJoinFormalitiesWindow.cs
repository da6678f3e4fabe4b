/*
 * Shows one team's details and members for a tournament, and lets the player apply to join it or
 * look at a member's profile. Each Create overload instantiates the prefab and calls the matching
 * Init. One Init shows "members/max" and keeps the apply button; the other shows the team name and
 * count, removes the apply button and centres the back button. Start fetches the team's rank and
 * then the member list, adding a bar per member and refreshing focus. The parent gets Back or
 * Forward through the stored callback before the window is destroyed.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// WindowName.OPvP_OfficialPvJoinFormalitiesWindowに対応するウィンドウのコントロールクラス
/// </summary>
public class OfficialPvJoinFormalitiesWindow : UiPanelControl
{
    /*
     * フィールド
     */

    /// <summary>
    /// 左タイトルテキストラベル
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UILabel LeftTitleLabel;

    /// <summary>
    /// 隊長の名前ラベル
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UILabel LeaderLabel;

    /// <summary>
    /// 隊長の名前見出し
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UILabel LeaderTextLabel;

    /// <summary>
    /// 現在pt
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UILabel PointLabel;

    /// <summary>
    /// 現在ptの見出し
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UILabel PointTextLabel;

    /// <summary>
    /// 順位
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UILabel RankLabel;

    /// <summary>
    /// 順位の見出し
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UILabel RankTextLabel;

    /// <summary>
    /// メンバー
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UILabel MemberLabel;

    /// <summary>
    /// メンバー見出し
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UILabel MemberTextLabel;

    /// <summary>
    /// 申請ボタンテキストラベル
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UILabel ApplyButtonLabel;

    /// <summary>
    /// 戻るボタンテキストラベル
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UILabel BackButtonLabel;

    /// <summary>
    /// 右タイトルテキストラベル
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UILabel RightTitleLabel;

    /// <summary>
    /// ドラッグ可能なパネル
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UIDraggablePanel DraggablePanel;

    /// <summary>
    /// メンバーを格納するグリッド
    /// ※inspecterとの紐づけ対象
    /// </summary>
    [SerializeField]
    UIGrid MemberGrid;

    /// <summary>
    /// 選択で渡されてきたチーム情報
    /// </summary>
    OfficialPvpTeamdata selectTeamData;

    /// <summary>
    /// 開催中の非公式PVP情報
    /// </summary>
    OfficialPvElement PvInSessionEle;
    
    /// <summary>
    /// 行コンストラクタ
    /// </summary>
    List<PlayerInfoBar> barList;

    /// <summary>
    /// フォーカス制御コンポーネント
    /// </summary>
    UIFocusableComponent m_FocusCom = null;

    /// <summary>
    /// 親に返すコールバック
    /// </summary>
    System.Action<GameConstants.WindowResult> result;

    /// <summary>
    /// ボタン押下から非表示までの処理中ならtrue
    /// </summary>
    bool isProcessing = false;

    /*
     * メソッド
     */

    /// <summary>
    /// 生成 : 対象の作成者が見れない場合
    /// </summary>
    public static OfficialPvJoinFormalitiesWindow Create(System.Action<GameConstants.WindowResult> res, OfficialPvpTeamdata data, int tournament_no, int numMax)
    {
        // This overload takes only a tournament number and a member cap; Init looks up the
        // tournament element from them.
        OfficialPvJoinFormalitiesWindow window = CommonApiBase.CreateUi("UI Root (2D)",
            "ui/OfficialPvWindow/OfficialPvJoinFormalitiesWindow").GetComponent<OfficialPvJoinFormalitiesWindow>();

        window.Init(res, data, tournament_no, numMax);

        return window;
    }

    /// <summary>
    /// 生成 : 対象の作成者が見れる場合
    /// </summary>
    public static OfficialPvJoinFormalitiesWindow Create(System.Action<GameConstants.WindowResult> res, OfficialPvpTeamdata data, OfficialPvElement ele)
    {
        // This overload receives the element directly and removes the apply button in Init.
        OfficialPvJoinFormalitiesWindow window = CommonApiBase.CreateUi("UI Root (2D)",
            "ui/OfficialPvWindow/OfficialPvJoinFormalitiesWindow").GetComponent<OfficialPvJoinFormalitiesWindow>();

        window.Init(res, data, ele);

        return window;
    }

    /// <summary>
    /// 初期化 : 対象の作成者が見れない場合
    /// </summary>
    void Init(System.Action<GameConstants.WindowResult> res, OfficialPvpTeamdata data, int tournament_no, int numMax)
    {
        // result must be set before any button or back key is handled, because those paths invoke
        // it without a null check.
        result = res;
        selectTeamData = data;
        // The element is looked up by number; Start and TeamApplyExec later read its
        // tournament_no.
        PvInSessionEle = GlobalResources.instance.officialPvData.find(tournament_no);

        // テキスト系の処理
        LeaderLabel.text = selectTeamData.leader_name;
        // For example, a score of 1200 shows as "1200BP" and 3 members with numMax 5 show as
        // "3/5".
        PointLabel.text = selectTeamData.score + "BP";
        MemberLabel.text = selectTeamData.member_num + "/" + numMax;
    }

    /// <summary>
    /// 初期化 : 対象の作成者が見れる場合
    /// </summary>
    void Init(System.Action<GameConstants.WindowResult> res, OfficialPvpTeamdata data, OfficialPvElement ele)
    {
        // Unlike the other Init, the passed element is used directly, with no lookup.
        result = res;
        selectTeamData = data;
        PvInSessionEle = ele;

        // テキスト系の処理
        LeftTitleLabel.text = selectTeamData.team_name;
        LeaderLabel.text = selectTeamData.leader_name;
        PointLabel.text = selectTeamData.score + "BP";
        // Only the member count is shown, because this overload has no maximum.
        MemberLabel.text = selectTeamData.member_num.ToString();

        // ボタンの位置調整
        Destroy(ApplyButtonLabel.transform.parent.gameObject);
        // The apply button's Destroy runs before this line. Only the back button's x is reset to
        // 0, which centres it while keeping its y and z.
        Vector3 backButtonPos = BackButtonLabel.transform.parent.localPosition;
        BackButtonLabel.transform.parent.localPosition = new Vector3(0, backButtonPos.y, backButtonPos.z);
    }

    /// <summary>
    /// 描画前の初期化
    /// </summary>
    protected override void Awake()
    {
        // Static labels and button handlers are set here, while the team-specific text is written
        // in Init.
        base.Awake();
        barList = new List<PlayerInfoBar>();

        // 表示テキストの設定
        LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OPvP_TeamInfoTitle);
        LeaderTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OPvP_Leader);
        PointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OPvP_Point);
        RankTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OPvP_Rank);
        MemberTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OPvP_Member);
        ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPvP_Apply);
        BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Back);
        RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OPvP_MemberListTitle);

        // ボタン用のコンポーネント追加
        ApplyButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        // Adding UiComponentControl with panelControll set to this window lets both buttons report
        // clicks to OnChildClick.
        BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        // フォーカス設定
        SetFocus();
    }

    /// <summary>
    /// 最初のフレームの処理
    /// </summary>
    IEnumerator Start()
    {
        // 通信開始演出
        CommonUtilBase.CreateConnectDialog();

        // myRank stays 0 if the callback never sets it.
        int myRank = 0;
        // 自身のランキングを取得
        yield return OfficialPvMenuManager.GetMyTeamRank((int rank) => { myRank = rank; },
            selectTeamData, false, PvInSessionEle);
        // A rank of 0 or less shows "-"; for example, 0 gives "-" and 7 gives "7".
        RankLabel.text = (myRank > 0) ? myRank.ToString() : "-";
        
        // メンバー情報の入力
        yield return SetTeamMemberInfos();

        // 通信終了演出
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// メンバー情報の入力
    /// </summary>
    IEnumerator SetTeamMemberInfos()
    {
        // Starting from an empty array means no bars are built if the callback never assigns one.
        OfficialPvPteamMemberData[] datas = new OfficialPvPteamMemberData[0];
        // Members are requested by this tournament's number and the selected team's number.
        yield return CommonApi.OPvPGetMemberinfo((OfficialPvPteamMemberData[] dst) => { datas = dst; },
            PvInSessionEle.tournament_no, selectTeamData.team_no);

        // 行Prefabの取得
        GameObject barPrefab = (GameObject)Resources.Load("ui/OfficialPvWindow/PlayerInfoBar");

        // 行の生成
        for (int i = 0; i < datas.Length; i++)
        {
            // A bar that fails to create is skipped, so it never appears in barList or in focus.
            GameObject bar = CommonApiBase.CreatePreUI(barPrefab, MemberGrid.transform);
            if (bar != null)
            {
                UIDragPanelContents dPanel = bar.AddComponent<UIDragPanelContents>();
                dPanel.draggablePanel = DraggablePanel;

                PlayerInfoBar infoBar = bar.GetComponent<PlayerInfoBar>();
                // "SelectExec" is the callback name the bar uses to reach this window, so
                // SelectExec must keep that name.
                infoBar.SetInfo(gameObject, "SelectExec", datas[i], 420.0f);

                // The PlayerInfoBar component is stored, and GetFocusObjList reads its gameObject.
                barList.Add(infoBar);
            }
        }

        // 位置補正
        MemberGrid.Reposition();

        // フォーカスリセット
        ResetFocus();
    }

    /// <summary>
    /// 申請処理
    /// </summary>
    IEnumerator TeamApplyExec()
    {
        // 通信開始演出
        CommonUtilBase.CreateConnectDialog();

        // The connect dialog is removed inside the callback, so it closes once the server answers.
        yield return CommonApi.OPvPApplication((ServerApiResult res) => {
            // 通信終了演出
            CommonUtilBase.DeleteConnectDialog();

            // The window is hidden before the result dialog appears and is destroyed once that
            // dialog is closed.
            gameObject.SetActive(false);

            // Only OPvP_over_member counts as the full-team case, and its message includes the
            // leader's name from LeaderLabel.
            if (res == ServerApiResult.OPvP_over_member)
            {
                // 申請失敗（満席）
                OkWindowExec.Create((bool o_res) =>
                {
                    // Even when the team is full, the parent gets Forward rather than Back.
                    result(GameConstants.WindowResult.Forward);
                    Destroy(gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.OPvP_Apply),
                string.Format(StringTable.GetStringTable(StringTable.TableData.OPvP_ApplyFull), LeaderLabel.text)
                );
            }
            else
            {
                // 申請成功
                OkWindowExec.Create((bool o_res) =>
                {
                    // Any result other than OPvP_over_member shows the completion message, and the
                    // parent gets Forward.
                    result(GameConstants.WindowResult.Forward);
                    Destroy(gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.OPvP_Apply),
                StringTable.GetStringTable(StringTable.TableData.OPvP_ApplyComplete)
                );
            }
        }, selectTeamData.team_no, PvInSessionEle.tournament_no);
    }

    /// <summary>
    /// オブジェクト選択時のイベント
    /// </summary>
    /// <param name="component">選択したオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        // Clicks run as a coroutine so that isProcessing can stay set for one frame.
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// isProcessing blocks profile selection in SelectExec while a button press is handled.
    /// </summary>
    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        isProcessing = true;
        // Buttons are matched by GameObject name, so prefab names must stay "ApplyButton" and
        // "BackButton".
        switch (component.name)
        {
            case "ApplyButton":

                // 確認ウィンドウを開く
                YesNoExec.Create((bool res) =>
                    {
                        if (res)
                        {
                            // 申請処理
                            StartCoroutine(TeamApplyExec());
                        }
                    },
                    StringTable.GetStringTable(StringTable.TableData.OPvP_Apply),
                    string.Format(StringTable.GetStringTable(StringTable.TableData.OPvP_ApplyConfirm), LeaderLabel.text)
                );

                break;
            case "BackButton":
                // 戻る
                result(GameConstants.WindowResult.Back);

                // ウィンドウを閉じる
                Destroy(base.gameObject);
                break;
        }
        // The one-frame wait keeps a profile tap in the same frame from being accepted.
        yield return null;
        // The flag is cleared after one frame, whether or not the Yes/No dialog is still open.
        isProcessing = false;
    }

    /// <summary>
    /// バックキーの処理
    /// </summary>
    public override void OnBackKey()
    {
        // オーバレイ系のUIが表示されているならば、親の処理は行わない
        if (OverlayUiPanelControl.isExist) return;

        // 戻る
        result(GameConstants.WindowResult.Back);

        // ウィンドウを閉じる
        Destroy(base.gameObject);
    }

    /// <summary>
    /// プロフィール選択
    /// </summary>
    void SelectExec(PlayerInfoBar bar)
    {
        // A profile tap is ignored while a button press is being handled.
        if (isProcessing) return;

        OfficialPvPteamMemberData? memberData = bar.MemberData;
        // A bar with no member data opens no profile.
        if (memberData == null) return;

        // The profile is opened first and this window hidden after it; whatever the profile
        // returns, this window shows again.
        FriendProfileExec.Create((FriendManager.Result result) =>
        {
            gameObject.SetActive(true);
        }, memberData.Value.char_no);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// フォーカスのセット
    /// </summary>
    void SetFocus()
    {
        // Awake calls this before any member bar exists, so focus starts with the buttons only.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    /// <summary>
    /// フォーカスのリセット
    /// </summary>
    void ResetFocus()
    {
        // Called after the member bars are built, so focus gets the bars; it depends on m_FocusCom
        // having been created in Awake.
        m_FocusCom.SetParts(GetFocusObjList(), false);
    }

    /// <summary>
    /// フォーカス対象取得
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        // Once the apply button's parent is destroyed, the destroyed label compares equal to null,
        // so a later refresh leaves out the removed button.
        if (ApplyButtonLabel != null)
            objList.Add(ApplyButtonLabel.transform.parent.gameObject);
        // The back button is always included, and focus runs buttons first, then member bars.
        objList.Add(BackButtonLabel.transform.parent.gameObject);

        foreach (var bar in barList)
        {
            objList.Add(bar.gameObject);
        }

        return objList;
    }
}
