/*
 * Shows the room-creation screen for a challenge dungeon and turns the player's settings into a
 * room-creation request. Create instantiates the prefab and calls Init. Init fills the labels from
 * the dungeon element, seeds the level and recruit inputs, and computes the inspection flags.
 * Submitted inputs are clamped in OnChildSubmit and kept in m_Amount, m_LimitMinLv and
 * m_LimitMaxLv, which MakeRoom later sends. MakeRoom runs as a coroutine through the inspection,
 * key-item and DP checks before it requests the room and enters it. m_isBackKey is cleared while a
 * request is in flight, and OnBackKey does nothing while it is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// チャレンジダンジョン　部屋作成メニュー
/// </summary>
public class ChallengeDungeonCreateMenu : UiPanelControl
{
    /// <summary> 左画面の表示 </summary>
    [SerializeField]
    private GameObject m_LeftDisp = null;
    /// <summary> 右画面の表示 </summary>
    [SerializeField]
    private GameObject m_RightDisp = null;
    /// <summary> 左画面の名前(ルーム名） </summary>
    [SerializeField]
    private UILabel m_LeftTitleLabel;
    /// <summary> 右名の名前("ルーム情報") </summary>
    [SerializeField]
    private UILabel m_RightTitleLabel;
    /// <summary> 消費DPラベル </summary>
    [SerializeField]
    private UILabel m_UseDPLabel;
    /// <summary> 消費DP値ラベル </summary>
    [SerializeField]
    private UILabel m_UseDPValLabel;
    /// <summary> 鍵アイテムラベル </summary>
    [SerializeField]
    private UILabel m_KeyItemLabel;
    /// <summary> 鍵アイテム値ラベル </summary>
    [SerializeField]
    private UILabel m_KeyItemValLabel;
    /// <summary> 制限時間ラベル </summary>
    [SerializeField]
    private UILabel m_LimitTimeLabel;
    /// <summary> 制限時間値ラベル</summary>
    [SerializeField]
    private UILabel m_LimitTimeValLabel;
    /// <summary> 参加人数ラベル </summary>
    [SerializeField]
    private UILabel m_JoinLabel;
    /// <summary> 参加人数値ラベル </summary>
    [SerializeField]
    private UILabel m_JoinValLabel;
    /// <summary> 推奨調査力ラベル </summary>
    [SerializeField]
    private UILabel m_SupInspectionLabel;
    /// <summary> 推奨調査力値ラベル </summary>
    [SerializeField]
    private UILabel m_SupInspectionValLabel;
    /// <summary> DPラベル </summary>
    [SerializeField]
    private UILabel m_DpLabel;
    /// <summary> DP値ラベル </summary>
    [SerializeField]
    private UILabel m_DpValLabel;
    /// <summary>内容説明ラベル </summary>
    [SerializeField]
    private UILabel m_DispLabel;
    /// <summary> 必要最低調査力ラベル </summary>
    [SerializeField]
    private UILabel m_LimitInspectionLabel;
    /// <summary> 必要最低調査力値ラベル </summary>
    [SerializeField]
    private UILabel m_LimitInspectionValLabel;
    /// <summary> ルーム名項目 </summary>
    [SerializeField]
    private UILabel m_RoomNameLabel;
    /// <summary> レベル項目 </summary>
    [SerializeField]
    private UILabel m_LimitLvLabel;
    /// <summary> 人数項目 </summary>
    [SerializeField]
    private UILabel m_LimitNumLabel;
    /// <summary> 作成ボタン </summary>
    [SerializeField]
    private GameObject m_CreateButton;
    /// <summary> 戻るボタン </summary>
    [SerializeField]
    private GameObject m_BackButton;
    /// <summary> 作成ボタンラベル </summary>
    [SerializeField]
    private UILabel m_CreateButtonLabel;
    /// <summary> 戻るボタンラベル </summary>
    [SerializeField]
    private UILabel m_BackButtonLabel;
    /// <summary> 公開範囲 </summary>
    [SerializeField]
    private PvPopUpList m_PopupList;
    /// <summary> レベル MINインプット </summary>
    [SerializeField]
    private InputCheck m_LimitLvMinInput;
    /// <summary> レベル MAXインプット </summary>
    [SerializeField]
    private InputCheck m_LimitLvMaxInput;
    /// <summary> 募集人数インプット </summary>
    [SerializeField]
    private InputCheck m_RecruitCountInput;

    /// <summary> チャレンジダンジョン情報 </summary>
    private ChallengeDungeonElement m_ChalleDunElement = null;
    /// <summary> 募集人数 </summary>
    private int m_Amount = 0;
    /// <summary> 待機時間 </summary>
    private int m_StartWaitTime = 0;
    /// <summary> 戻るボタン処理中用　フラグ </summary>
    private bool m_isBackKey = false;
    /// <summary> 推奨調査力 >= 調査力がオ - バーしていたらtrue</summary>
    private bool m_isOverSupInspection = false;
    /// <summary> 必要最低調査力 >= 調査力がオ - バーしていたらtrue </summary>
    private bool m_isOverLimitInspection = false;
    /// <summary> 結果 </summary>
    private Action<GameConstants.WindowResult> m_Result = null;
    /// <summary> フォーカス </summary>
    private UIFocusableComponent m_FocusCom;
    /// <summary>公開範囲固定文言</summary>
    private readonly string[] PopupStrings =
    {
        StringTable.GetStringTable(StringTable.TableData.POPUP_MAKE_ROOM_01),
        StringTable.GetStringTable(StringTable.TableData.POPUP_MAKE_ROOM_02),
        StringTable.GetStringTable(StringTable.TableData.POPUP_MAKE_ROOM_03),
        StringTable.GetStringTable(StringTable.TableData.POPUP_MAKE_ROOM_04)
    };
    /// <summary> 参戦可能最低レベルのデフォルト値 </summary>
    private int m_LimitMinLv = 1;
    /// <summary> 参戦可能最高レベルのデフォルト値 </summary>
    private int m_LimitMaxLv = 100;

    /// <summary>
    /// Campaign applied to this room; null means no campaign, so MakeRoom charges the unscaled
    /// use_dp and sends campaign id 0.
    /// </summary>
    private RoutineCampaignElement campaignElement { get; set; } = null;

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="in_result">戻り先</param>
    /// <param name="in_ele">ダンジョンID</param>
    /// <returns>チャレンジダンジョンメニュー</returns>
    public static ChallengeDungeonCreateMenu Create(Action<GameConstants.WindowResult> in_result, ChallengeDungeonElement in_ele, RoutineCampaignElement campaignElement)
    {
        // CreateUi instantiates the prefab; for an active prefab, Awake has already run when
        // GetComponent returns, so the focus list exists before Init fills the labels.
        GameObject menuObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ChallengeDungeon/ChallengeDungeonCreateMenu");
        ChallengeDungeonCreateMenu menu = menuObj.GetComponent<ChallengeDungeonCreateMenu>();
        // The in_result callback fires when the window closes: Back from the back button or back
        // key, NONE after a room is made and entered.
        menu.Init(in_result, in_ele, campaignElement);
        return menu;
    }

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // インプット制限によるボタン挙動設定
        m_LimitLvMinInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_LimitLvMaxInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_RecruitCountInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        // The focus targets come only from serialized references, so building them here needs
        // nothing that Init sets.
        SetFocus();
    }

    /// <summary>
    /// Init
    /// </summary>
    /// <param name="in_result">戻り先</param>
    /// <param name="in_ele">ダンジョンID</param>
    private void Init(Action<GameConstants.WindowResult> in_result, ChallengeDungeonElement in_ele, RoutineCampaignElement campaignElement)
    {
        // The callback, element and campaign are stored first because every later step of Init and
        // MakeRoom reads them.
        m_Result = in_result;
        m_ChalleDunElement = in_ele;
        this.campaignElement = campaignElement;

        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_PVP_ROOM_INFO);
        m_CreateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_TERM_CREATE);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
        m_UseDPLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_USE_DP_LABEL);
        m_LimitTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.CIRCLE_LABEL_DEADLINE);
        m_JoinLabel.text = StringTable.GetStringTable(StringTable.TableData.CIRCLE_LABEL_MAX);
        m_SupInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_SUP_INSP_TEXT);
        m_LimitInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_LIMIT_INSP_TEXT);
        m_RoomNameLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_LABEL_ROOM_NAME);
        m_LimitLvLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_LABEL_LEVEL);
        m_LimitNumLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_LABEL_MEMBERS);
        m_KeyItemLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_KEY_ITEM);

        var startWaitTimeElement = GlobalResources.instance.constData.Find(GameConstants.CHALLE_DUN_START_WAIT_TIME);
        // The first value of the constant entry is parsed as the start wait time; without the
        // entry it falls back to 30 * 60 = 1800. MakeRoom passes this value unchanged to the room
        // request.
        m_StartWaitTime = startWaitTimeElement != null ? int.Parse(startWaitTimeElement.value[0]) : 30 * 60;

        if (m_ChalleDunElement != null)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(m_ChalleDunElement.limit_time);
            // Example: limit_time 5025 is 1 hour 23 minutes 45 seconds, shown as "1:23:45";
            // minutes and seconds are zero-padded, hours are not.
            m_LimitTimeValLabel.text = $"{timeSpan.Hours}:{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}";
            m_JoinValLabel.text = $"{m_ChalleDunElement.person_num}{StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_PERSON_NUM)}";
            // An empty recommended value shows the no-limit text instead of a number, and
            // GetSupInspection then treats it as 0.
            m_SupInspectionValLabel.text = string.IsNullOrEmpty(m_ChalleDunElement.supposition_inspection) ?
                                                                StringTable.GetStringTable(StringTable.TableData.PVP_SET_NO_LIMIT)
                                                              : m_ChalleDunElement.supposition_inspection;
            // The displayed cost comes from the campaign utility, while MakeRoom computes the
            // actual charge separately from use_dp and dpMagnification.
            m_UseDPValLabel.text = $"{RoutineCampaignUtil.GetDPValueWithArrow(m_ChalleDunElement.use_dp, campaignElement)}DP";
            m_DpLabel.text = "DP";
            // Shows the manager's TryNum against a fixed 100; OnEnable rewrites the same text
            // whenever the panel is re-enabled.
            m_DpValLabel.text = $"{ChallengeDungeonMenuManager.inst.TryNum}/{100}";
            m_LeftTitleLabel.text = m_ChalleDunElement.dungeon_name;
            m_DispLabel.text = m_ChalleDunElement.dispMessage;
            // m_Amount counts the members to recruit, excluding the creator. For example,
            // person_num 4 gives 3, and MakeRoom sends m_Amount + 1 = 4.
            m_Amount = m_ChalleDunElement.person_num - 1;
            m_KeyItemValLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_SET_NO_LIMIT);

            // Key item number 0 keeps the no-limit text; any other number is looked up in the item
            // data and its name is shown.
            if (m_ChalleDunElement.key_item_no != 0)
            {
                var itemElement = GlobalResources.instance.itemData.find(m_ChalleDunElement.key_item_no);
                m_KeyItemValLabel.text = itemElement.jpName;
            }

            // 募集人数は2人以上、無ければ人数部分を非表示に
            if (m_Amount > 1)
            {
                m_RecruitCountInput.text = m_Amount.ToString();
            }
            else
            {
                // With one recruit or fewer (person_num 2 or less), the right-hand settings panel
                // is hidden, the left panel is centred, and the create and back buttons move to x
                // = -140 and x = 140.
                m_RightDisp.SetActive(false);
                m_LeftDisp.transform.localPosition = Vector3.zero;
                Vector3 tmpV = m_CreateButton.transform.localPosition;
                tmpV.x = -140f;
                m_CreateButton.transform.localPosition = tmpV;
                Vector3 tmpV2 = m_BackButton.transform.localPosition;
                tmpV2.x = 140f;
                m_BackButton.transform.localPosition = tmpV2;
            }

            // A minimum of 0 or less shows the no-limit text; CheckInspection still compares
            // limit_inspection with the player value either way.
            m_LimitInspectionValLabel.text = m_ChalleDunElement.limit_inspection > 0 ?
                                                                      m_ChalleDunElement.limit_inspection.ToString()
                                                                    : StringTable.GetStringTable(StringTable.TableData.PVP_SET_NO_LIMIT);
        }

        var listStrings = new List<string>();
        // A guild-only dungeon offers just one visibility entry; MakeRoom adds the four standard
        // entries to its index, so its index 0 is sent as 4.
        if (m_ChalleDunElement.isGuildOnly)
        {
            // ギルドメンバー限定」のみ
            listStrings.Add(StringTable.GetStringTable(StringTable.TableData.UI_GUILD_ONLY_MEMBERS));
        }
        else
        {
            listStrings.AddRange(PopupStrings);
        }

        m_PopupList.items = listStrings;
        // Both the selection and the visible label start on the first entry; MakeRoom later finds
        // the index by searching items for the selection.
        m_PopupList.selection = listStrings[0];
        m_PopupList.textLabel.text = listStrings[0];

        // The minimum level defaults to the dungeon's lv_limit when it is positive, else 1. The
        // maximum is the level cap from ReincarnationUtilBase, and OnChildSubmit keeps both within
        // these bounds.
        m_LimitMinLv = m_ChalleDunElement != null && m_ChalleDunElement.lv_limit > 0 ? m_ChalleDunElement.lv_limit : 1;
        m_LimitMaxLv = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
        m_LimitLvMinInput.text = m_LimitMinLv.ToString();
        m_LimitLvMaxInput.text = m_LimitMaxLv.ToString();

        // フラグリセット
        m_isBackKey = true;

        // The flags must be computed before SetInspectionTextColor reads them. They are not
        // recomputed later, so MakeRoom checks the values from when the window opened.
        CheckInspection();
        SetInspectionTextColor();
    }

    /// <summary>
    /// 調査力テキスト色設定
    /// </summary>
    private void SetInspectionTextColor()
    {
        // Met requirements show in white; an unmet recommended value shows in yellow and an unmet
        // minimum shows in red.
        m_SupInspectionValLabel.color = m_isOverSupInspection    ? Color.white : Color.yellow;
        m_LimitInspectionValLabel.color = m_isOverLimitInspection ? Color.white : Color.red;
    }

    /// <summary>
    /// 部屋作成
    /// </summary>
    private IEnumerator MakeRoom()
    {
        // 調査力チェック　推奨、最低
        if (!m_isOverLimitInspection)
        {
            // Below the minimum inspection only a notice is shown, and room creation is abandoned
            // without any request.
            var okw = OkWindowExec.Create((res) => { }, StringTable.GetStringTable(StringTable.TableData.PVP_WARNING_INSP_LABEL_02), StringTable.GetStringTable(StringTable.TableData.PVP_WARNING_INSP_BODY_02));

            // Waits until the window object is destroyed, since a destroyed Unity object compares
            // as false.
            while (okw)
            {
                yield return null;
            }

            // キャンセル
            m_isBackKey = true;

            yield break;
        }

        // 推奨調査力チェック
        {
            var confirm = false;
            if (!m_isOverSupInspection)
            {
                // Below the recommended value the player may still go on; confirm stays false
                // unless the player answers yes.
                yield return WarningSupInspection((res) => { confirm = res; });
                if (!confirm)
                {
                    // キャンセル
                    m_isBackKey = true;
                    yield break;
                }
            }
        }

        // 鍵アイテムチェック
        bool isPossibleTry = false;
        // The manager decides whether the key item requirement is met; a false result cancels
        // before any server request.
        yield return ChallengeDungeonMenuManager.inst.CheckHaveKeyItem((res) => { isPossibleTry = res; }, m_ChalleDunElement, false);
        if (!isPossibleTry)
        {
            // キャンセル
            m_isBackKey = true;
            yield break;
        }

        // 処理中フラグ
        CommonUtilBase.CreateConnectDialog();
        // From here the back key stays ignored until the flow finishes or cancels.
        m_isBackKey = false;

        // 乗っ取り対策に再取得する
        int dungeonPoint = 0;
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
            obj => dungeonPoint = obj.inAdventurePoint,
            new ChrStatRequestPacket());

        CommonUtilBase.DeleteConnectDialog();

        // Example: use_dp 25 with dpMagnification 0.75 gives 18.75, floored to 18; without a
        // campaign the full 25 is required.
        int targetDP = campaignElement == null ? m_ChalleDunElement.use_dp : Mathf.FloorToInt(m_ChalleDunElement.use_dp * campaignElement.dpMagnification);

        // Too little DP opens the recovery window and then cancels, so the player has to press
        // create again afterwards.
        if (dungeonPoint < targetDP)
        {
            // 回復ウィンドウが出る
            yield return ChallengeDungeonMenuManager.inst.CreateRepairWindow(gameObject, true);
            // キャンセル
            m_isBackKey = true;
            yield break;
        }

        CommonUtilBase.CreateConnectDialog();

        MapApiResult resut = MapApiResult.PACKET_RES_NG;

        // Index of the chosen visibility entry in the current list; with the four standard entries
        // it is 0 to 3.
        int select_index = m_PopupList.items.FindIndex((item) => item == m_PopupList.selection);
        if (m_ChalleDunElement.isGuildOnly)
        {
            // ギルド限定部屋は公開設定の番号調整のため、加算
            select_index += PopupStrings.Length;
        }
        int campaignId = campaignElement == null ? 0 : campaignElement.id;
        // The arguments include the total member count m_Amount + 1, the dungeon time limit, the
        // start wait time, the visibility index as a string and the level range taken from the
        // inputs.
        yield return CommonApi.ChallengeMakeRoomStart((arg1) => resut = arg1, m_Amount + 1, m_ChalleDunElement.limit_time, m_StartWaitTime, select_index.ToString(), string.Empty, FieldVsRule.CHALLE_DUNG, 1, m_ChalleDunElement.dungeon_id, m_LimitMinLv, m_LimitMaxLv, campaignId);
        CommonUtilBase.DeleteConnectDialog();

        if (resut == MapApiResult.PACKET_RES_OK)
        {
            // This flag on CDgnController is raised only when creation succeeds, before the room
            // is entered.
            CDgnController.m_IsAuthorFirstEnter = true;

            // パーティーチャットを投げる
            if (select_index == 1)
            {
                // パーティーチャットを投げる
                CommonApi.ChatSay(ChatType.PARTY, StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_MAKE_ROOM_PARTY_CHAT), 0);
            }

            // 部屋に参加する
            yield return EnterRoom();

            // The callback and Destroy run only after EnterRoom has finished.
            m_Result(GameConstants.WindowResult.NONE);
            Destroy(gameObject);
        }
        else
        {
            // On failure an OK window is built from a prefab and made modal; the same text is used
            // for both title and body.
            GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
            var okw = okWindow.AddComponent<OKWindow>();
            okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.UI_OK));
            okw.SetText(StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_MAKE_ROOM_MISSING), StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_MAKE_ROOM_MISSING));
            okw.SetModal();

            // Unlike the earlier notices, this window is waited on through its active state and
            // then removed with DestroyImmediate.
            while (okWindow.activeSelf)
            {
                yield return null;
            }

            DestroyImmediate(okWindow);
        }

        // キャンセル
        m_isBackKey = true;
    }

    /// <summary>
    /// 調査力チェック
    /// </summary>
    private void CheckInspection()
    {
        int playerInspection = PlayerController.inst.playerStatus.Inspection;

        // With no dungeon element both flags stay false, so both values show as unmet.
        if (m_ChalleDunElement != null)
        {
            // 調査力:プレイヤーINS以下とする
            m_isOverSupInspection = GetSupInspection() <= playerInspection;
            // Equal values count as met: a limit of 300 with a player value of 300 sets the flag
            // to true.
            m_isOverLimitInspection = m_ChalleDunElement.limit_inspection <= playerInspection;
        }
    }

    /// <summary>
    /// 推奨調査力取得
    /// </summary>
    /// <returns>推奨調査力</returns>
    private int GetSupInspection()
    {
        int sup_inspection = 0;
        // An empty recommended value yields 0, so any non-negative player inspection meets it.
        if (m_ChalleDunElement != null
            && m_ChalleDunElement.supposition_inspection != string.Empty)
        {
            sup_inspection = int.Parse(m_ChalleDunElement.supposition_inspection);
        }
        return sup_inspection;
    }

    /// <summary>
    /// 推奨調査力に達していない時、警告ウィンドウ表示
    /// </summary>
    private IEnumerator WarningSupInspection(Action<bool> res)
    {
        // The value is nullable so the loop below can tell "no answer yet" apart from a no answer.
        bool? isFlag = null;
        string msg = StringTable.GetStringTable(StringTable.TableData.PVP_WARNING_INSP_BODY_01);

        var ynw = YesNoExec.Create(
            (bool res11) =>
            {
                isFlag = res11;
            },
            StringTable.GetStringTable(StringTable.TableData.PVP_WARNING_INSP_LABEL_01),
            msg);

        while (!isFlag.HasValue) yield return null;

        // The answer goes back to the caller through the callback, since a coroutine cannot return
        // a value.
        res(isFlag.Value);
    }

    /// <summary>
    /// 部屋に入る
    /// </summary>
    private IEnumerator EnterRoom()
    {
        long room = 0;
        CommonUtilBase.CreateConnectDialog();
        m_isBackKey = false;

        // The room id comes from the first callback argument; if the callback never sets it, 0 is
        // passed to PvpEnterMap.
        yield return CommonApi.ChallengeListRoomStart((arg1, arg2) => room = arg1, PvpRoomSerchOrganizeType.None);

        m_isBackKey = true;
        CommonUtilBase.DeleteConnectDialog();

        CommonApi.PvpEnterMap(room);
    }

    /// <summary>
    /// ボタンがクリックされた通知
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        // Dispatch is by GameObject name, and clicks from any other child are ignored. The create
        // path waits for MakeRoom to finish.
        switch (component.name)
        {
            case "CreateButton":
                yield return MakeRoom();
                break;
            case "BackButton":
                m_Result(GameConstants.WindowResult.Back);
                Destroy(gameObject);
                break;
        }
    }

    /// <summary>
    /// 入力が確定された通知
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildSubmit(GameObject component)
    {
        // Same lower bound as Init: the dungeon's positive lv_limit, else 1.
        int minLvLimit = m_ChalleDunElement != null && m_ChalleDunElement.lv_limit > 0 ? m_ChalleDunElement.lv_limit : 1;

        switch (component.name)
        {
            case "RecruitCountInput":
                // The recruit count is converted with bounds 1 and person_num - 1, and the input
                // text is rewritten with the stored value.
                m_Amount = CommonUtilBase.StringToInt(1, m_ChalleDunElement.person_num - 1, m_RecruitCountInput.text);
                m_RecruitCountInput.text = m_Amount.ToString();
                break;
            case "LimitMinInput":
                m_LimitMinLv = CommonUtilBase.StringToInt(minLvLimit, ReincarnationUtilBase.GetMaxLevelFromReinCountMax(), m_LimitLvMinInput.text);
                // Keeps the minimum from exceeding the maximum: with a maximum of 50, entering 80
                // stores 50. The maximum branch below does the reverse and raises a maximum below
                // the current minimum up to that minimum.
                if (m_LimitMinLv > m_LimitMaxLv)
                {
                    m_LimitMinLv = m_LimitMaxLv;
                }
                m_LimitLvMinInput.text = m_LimitMinLv.ToString();
                break;
            case "LimitMaxInput":
                m_LimitMaxLv = CommonUtilBase.StringToInt(minLvLimit, ReincarnationUtilBase.GetMaxLevelFromReinCountMax(), m_LimitLvMaxInput.text);
                if (m_LimitMaxLv < m_LimitMinLv)
                {
                    m_LimitMaxLv = m_LimitMinLv;
                }
                m_LimitLvMaxInput.text = m_LimitMaxLv.ToString();
                break;
        }
    }

    /// <summary>
    /// 戻るボタンを押した時
    /// </summary>
    public override void OnBackKey()
    {
        // The back key is ignored while an overlay panel exists or while MakeRoom or EnterRoom has
        // cleared m_isBackKey.
        if (OverlayUiPanelControl.isExist || !m_isBackKey) { return; }

        m_Result(GameConstants.WindowResult.Back);
        Destroy(gameObject);
    }

    /// <summary>
    /// OnEnable
    /// </summary>
    private void OnEnable()
    {
        // Refreshes the DP count each time the panel is re-enabled.
        m_DpValLabel.text = m_DpValLabel.text = $"{ChallengeDungeonMenuManager.inst.TryNum}/{100}";
    }

    private void SetFocus()
    {
        var list = GetFocusListObj();

        // The cursor order is back button, visibility list, minimum level, maximum level, recruit
        // count, then create button, as built by GetFocusListObj.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        m_FocusCom.onSubmitKeyAction = obj =>
        {
            // Submitting on the visibility list builds a second focus set over the labels under
            // the list's child object, so its entries can be picked with the cursor.
            if (obj != null && obj.name == "PopupList")
            {
                PvPopUpList popup = obj.GetComponent<PvPopUpList>();
                var labels = popup.mChild.GetComponentsInChildren<UILabel>();
                var childList = new List<GameObject>();
                foreach (var label in labels)
                {
                    childList.Add(label.gameObject);
                }
                var childFocus = UIFocusableComponent.CreateAndSetFocus(childList.ToArray(), UIFocusableComponent.OperationMode.Cursor, popup.mChild);
                childFocus.onSubmitKeyAction = (childObj) =>
                {
                    if (obj != null)
                    {
                        // Submitting on any entry sends OnClick to the list object itself.
                        obj.SendMessage("OnClick");
                    }
                };
            }
        };
    }

    private List<GameObject> GetFocusListObj()
    {
        var list = new List<GameObject>();
        // The buttons are reached through their labels' parents, which are the objects that carry
        // the button names.
        list.Add(m_BackButtonLabel.transform.parent.gameObject);

        list.Add(m_PopupList.gameObject);
        list.Add(m_LimitLvMinInput.gameObject);
        list.Add(m_LimitLvMaxInput.gameObject);
        list.Add(m_RecruitCountInput.gameObject);

        list.Add(m_CreateButtonLabel.transform.parent.gameObject);

        return list;
    }
}
