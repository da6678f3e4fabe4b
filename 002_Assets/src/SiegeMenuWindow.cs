/*
 * Runs a three-tab siege menu: a rules page, an alliance page listing allied guilds, and a fort
 * list whose bars either start a siege or show which alliances hold a fort. Create instantiates
 * the prefab and calls Init with the result callback and CreateMode. Awake loads the bar prefabs
 * and fixed labels, and the Start coroutine then loads alliance data, closing the window if there
 * is none. Every tab switch goes through SetMode, which starts that tab's server refresh. Three
 * busy flags gate input, and child windows hide this object, then either reopen it through
 * SetMode(m_NowMode) or close it with a CANCEL result.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Clicks on buttons arrive through the OnChildClick override and the back key through OnBackKey,
/// both declared by UiPanelControl.
/// </summary>
public class SiegeMenuWindow : UiPanelControl
{
    /// <summary>
    /// Chosen by the caller at Create. It decides the room-move button text in Init, whether that
    /// button moves the player or opens the fort list, and how each fort bar reacts to a click.
    /// </summary>
    public enum CreateMode
    {
        EntranceRoom,       //攻城戦ルーム入口
        PreparationRoom,    //攻城戦準備ルーム
        FortsOwner,         //城を攻める
        FortsNotOwner,      //攻城戦ルームを作成する
        NoFort,             //砦なし
    }

    /// <summary>
    /// ボタンの色　選択【99FF33】
    /// </summary>
    private readonly Color32 BUTTON_SELECT_COLOR = new Color32(0x99, 0xFF, 0x33, 0xFF);

    /// <summary>
    /// ボタンの色　非選択【515151】
    /// </summary>
    private readonly Color32 BUTTON_OFF_COLOR = new Color32(0x51, 0x51, 0x51, 0xFF);

    #region Constants

    int NON_ENTREE_TIME = 3;

    [SerializeField]
    private UILabel m_LeftTitleLabel;

    [SerializeField]
    private UILabel m_RightTitleLabel;

    [SerializeField]
    private UILabel m_CloseButtonLabel;

    [SerializeField]
    private UILabel m_RuleButtonLabel;

    [SerializeField]
    private UILabel m_AllianceGuildButtonLabel;

    [SerializeField]
    private UILabel m_RoomMoveButtonLabel;

    [SerializeField]
    private UILabel m_GuardianButtonLabel;

    /// <summary>
    /// The rule tab button is added to the focus list directly; the other tab buttons are reached
    /// through their label's parent object.
    /// </summary>
    [SerializeField]
    private GameObject m_RuleButtonObj;
    /// <summary>
    /// Recoloured by SetMode to show whether the rule tab is the selected one.
    /// </summary>
    [SerializeField]
    private UISlicedSprite m_RuleButtonBack;

    [SerializeField]
    private GameObject m_AllianceGuildButtonObj;
    [SerializeField]
    private UISlicedSprite m_AllianceGuildButtonBack;

    /// <summary>
    /// Gets the selection tint only in FortsSelect mode and is white otherwise.
    /// </summary>
    [SerializeField]
    private UISlicedSprite m_RoomMoveButtonBack;

    /// <summary>
    /// Hidden by SetHelpBookElement when no enabled help entry is found for the current mode.
    /// </summary>
    [SerializeField]
    private GameObject m_helpBookButtonObj;

    #endregion


    #region Callbacks

    /// <summary>
    /// Result callback passed to Create. Each Destroy of this object below is preceded by one call
    /// to it: CANCEL for user exits and forced closes, Other after an alliance release attempt.
    /// </summary>
    private System.Action<GameConstants.WindowResult> m_Result = null;

    #endregion

    /// <summary>
    /// Latest result of GetAllianceInfo. An alli_no or alliance_cnt of zero or less makes Start
    /// close the window with CANCEL.
    /// </summary>
    private AllianceData m_MyAllianceInfo = default(AllianceData);

    /// <summary>
    /// True when the alliance's guild_no equals m_GuildNo and the player holds the matching master
    /// or sub-master rank. Both flags are recomputed on every GetAllianceInfo and gate recruiting,
    /// applications and guild-bar clicks.
    /// </summary>
    private bool m_isParentGuildMaster;
    private bool m_isParentGuildSubMaster;
    /// <summary>
    /// Copied from SiegeMenuWindowManager at the start of Start; until then they are false, so
    /// anything reading them earlier sees no rank.
    /// </summary>
    private bool m_isGuildMaster;
    private bool m_isGuildSubMaster;
    private int m_GuildNo;
    private HelpBookElement m_helpBookElement;

    /// <summary>
    /// Set when OnChildClick starts OnClickTask and cleared at its end; ClickFortBar ignores bar
    /// clicks while it is set. The close path never clears it because the object is destroyed.
    /// </summary>
    private bool m_isButtonUpdating;            //ボタン操作中
    /// <summary>
    /// Set when a fort bar is clicked and cleared by OnEnable or when the alliance-name popup
    /// closes; while set, OnChildClick drops every button click.
    /// </summary>
    private bool m_isBarUpdating;               //スクロールバー等の操作中
    /// <summary>
    /// Set during tab refreshes and some button tasks; OnChildClick drops clicks while it is true.
    /// Each refresh coroutine clears it when it finishes, including the early-close path in
    /// AllianceUpdate.
    /// </summary>
    private bool m_isProcessing;                //処理中



    /// <summary>
    /// Instantiates the window prefab under the 2D UI root and hands the callback and mode to Init
    /// before returning; the caller learns the outcome only through res.
    /// </summary>
    public static SiegeMenuWindow Create(System.Action<GameConstants.WindowResult> res, SiegeMenuWindow.CreateMode mode)
    {
        SiegeMenuWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/SiegeWindow/SiegeMenuWindow").GetComponent<SiegeMenuWindow>();
        window.Init(res, mode);

        return window;
    }


    /// <summary>
    /// Runs once, from Create. Stores the callback and mode, then picks the room-move button text:
    /// one string for EntranceRoom, one for FortsNotOwner, and a third shared by PreparationRoom,
    /// FortsOwner and NoFort.
    /// </summary>
    private void Init(System.Action<GameConstants.WindowResult> res, SiegeMenuWindow.CreateMode mode)
    {
        m_Result = res;
        m_CreateMode = mode;

        if (m_CreateMode == CreateMode.EntranceRoom)
        {
            //ルーム作成ボタン
            m_RoomMoveButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3554);
        }
        else if (m_CreateMode == SiegeMenuWindow.CreateMode.FortsNotOwner)
        {
            //ルーム作成ボタン
            m_RoomMoveButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3615);
        }
        else
        {
            //ルーム作成ボタン
            m_RoomMoveButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3593);
        }

        // Must follow the mode assignment, because the help contents ID is chosen from
        // m_CreateMode.
        SetHelpBookElement();
    }

    /// <summary>
    /// ヘルプ一覧表示用情報取得
    /// </summary>
    void SetHelpBookElement()
    {
        // Every mode except PreparationRoom uses the entrance-room help contents ID.
        UiWindowNameEnum contentsID = UiWindowNameEnum.SiegeMenuWindow_EntranceRoom;
        if (m_CreateMode == CreateMode.PreparationRoom)
        {
            contentsID = UiWindowNameEnum.SiegeMenuWindow_PreparationRoom;
        }

        // Find returns a nullable value; the help book is looked up only if an entry exists and is
        // enabled, otherwise m_helpBookElement stays null.
        var nullable = GlobalResources.instance.contentInviteData.Find(contentsID);
        if (nullable != null)
        {
            if (nullable.Value.isEnable == true)
            {
                m_helpBookElement = GlobalResources.instance.helpBookData.find(nullable.Value.help_book_id);
            }
        }

        // A missing help entry hides the help button for the life of the window; OnClickHelpBook
        // also returns early on null.
        if (m_helpBookElement == null)
        {
            m_helpBookButtonObj.SetActive(false);
        }
    }

    /// <summary>
    /// Creates both bar lists and loads both bar prefabs before any refresh can run; the delete
    /// helpers and GetFocusObjList iterate these lists.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_AllianceBarList = new List<SiegeAllianceGuildBar>();
        m_AllianceBarPrefab = (GameObject)Resources.Load("ui/SiegeWindow/SiegeAllianceGuildBar");

        m_FortBarList = new List<SiegeFortsBar>();
        m_FortBarPrefab = (GameObject)Resources.Load("ui/SiegeWindow/SiegeFortsBar");

        //文言設定
        m_LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3551);
        m_CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);
        m_RuleButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3552);
        m_AllianceGuildButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3553);
        m_ConferenceTimeTextLabel.text = StringTable.GetStringTable((StringTable.TableData)3556);
        m_FieldSelectTextLabel.text = StringTable.GetStringTable((StringTable.TableData)3595);
        m_GuardianButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3617);

        // Links the recruit and application-check buttons to this panel through
        // UiComponentControl.panelControll.
        m_AllianceRecruitButtonObj.AddComponent<UiComponentControl>().panelControll = this;
        m_AllianceApplyCheckButtonObj.AddComponent<UiComponentControl>().panelControll = this;

        //攻城戦同盟の上限数を取得
        ConstElement member = GlobalResources.instance.constData.Find(GameConstants.SIEGE_ALLIANCE_MAX_COUNT);
        // If the constant is missing, m_AllianceMaxCount keeps its default of 4. Otherwise the
        // first value string is parsed, and int.Parse throws if that string is not a number.
        if (member != null)
        {
            m_AllianceMaxCount = int.Parse(member.value[0]);
        }

        // The date text fills the format string with the year, month and day of game_period
        // followed by the start and end times; without a time table entry a fixed text is shown
        // instead.
        if (SiegeMenuWindowManager.inst.SiegeTimeTableEle != null)
        {
            SiegeTimeTableElement elem = SiegeMenuWindowManager.inst.SiegeTimeTableEle;
            //会戦日時テキストの設定
            m_ConferenceTimeLabel.text = string.Format(
                StringTable.GetStringTable((StringTable.TableData)3557),
                elem.game_period.Year,
                elem.game_period.Month,
                elem.game_period.Day,
                elem.game_start_time,
                elem.game_end_time);
        }
        else
        {
            m_ConferenceTimeLabel.text = StringTable.GetStringTable((StringTable.TableData)3592);
        }

        // Bar clicks in the two scroll panels are delivered to ClickGuildBar and ClickFortBar,
        // which run their own checks.
        m_AllianceGuildScrollBarPanel.BarClickFunc = ClickGuildBar;
        m_FortScrollBarPanel.BarClickFunc = ClickFortBar;

        //フォーカス設定
        SetFocus();
    }

    /// <summary>
    /// Runs as a coroutine after Init has set the callback. Opens the rule tab, then under a
    /// connect dialog reads the player's rank from the manager, fetches alliance data and, for
    /// masters and sub masters, checks pending application answers; an answer of 1 triggers a
    /// second fetch.
    /// </summary>
    private IEnumerator Start()
    {
        m_isButtonUpdating = false;
        m_isBarUpdating = false;
        m_isProcessing = false;

        m_RuleDescPanel.DescText = StringTable.GetStringTable((StringTable.TableData)3567);

        // The rule tab needs no server data, so it can be shown before the requests start.
        SetMode(WindowMode.Rule);
        CommonUtilBase.CreateConnectDialog();

        // These must be read before GetAllianceInfo, since its callback compares them with
        // guild_no to set the parent-guild flags.
        m_isGuildMaster = SiegeMenuWindowManager.inst.IsGuildMaster;
        m_isGuildSubMaster = SiegeMenuWindowManager.inst.IsGuildSubMaster;
        m_GuildNo = SiegeMenuWindowManager.inst.GuildNo;

        yield return GetAllianceInfo();

        // With no alliance the window closes at once with CANCEL. Destroy takes effect at the end
        // of the frame, so the coroutine still reaches DeleteConnectDialog below.
        if ((m_MyAllianceInfo.alli_no <= 0) || (m_MyAllianceInfo.alliance_cnt <= 0))
        {
            m_Result(GameConstants.WindowResult.CANCEL);
            Destroy(gameObject);
        }
        else
        {
            if (m_isGuildMaster || m_isGuildSubMaster)
            {
                // res stays 0 unless the answer callback runs; GetAllianceApplyAnswer passes the
                // server's res through unchanged.
                int res = 0;
                yield return GetAllianceApplyAnswer(c => { res = c; });
                if (res == 1)
                {
                    //再度データ取得
                    yield return GetAllianceInfo();
                }
            }
        }

        CommonUtilBase.DeleteConnectDialog();
        yield break;
    }


    /// <summary>
    /// 画面モード
    /// </summary>
    private enum WindowMode
    {
        Rule,
        Alliance,
        FortsSelect,
    }

    /// <summary>
    /// 現在の表示モード
    /// </summary>
    private WindowMode m_NowMode;


    /// <summary>
    /// Set once in Init and never changed afterwards.
    /// </summary>
    private CreateMode m_CreateMode;


    /// <summary>
    /// Switches tabs: activates one of the three menu objects, deactivates the others, tints the
    /// matching tab button and sets the right-hand title. Rule finishes at once, while Alliance and
    /// FortsSelect leave m_isProcessing true until their refresh coroutine ends. Calling it with
    /// the current mode reloads that tab, which is how child windows refresh data on return.
    /// </summary>
    private void SetMode(WindowMode mode)
    {
        m_NowMode = mode;
        switch (m_NowMode)
        {
            case WindowMode.Rule:
                //ルールメニュー
                {
                    m_isProcessing = true;

                    // The activeInHierarchy checks only skip SetActive calls that would change
                    // nothing.
                    if (!m_RuleMenuObj.activeInHierarchy)
                    {
                        m_RuleMenuObj.SetActive(true);
                    }

                    if (m_AllianceMenuObj.activeInHierarchy)
                    {
                        m_AllianceMenuObj.SetActive(false);
                    }

                    if (m_FieldSelectMenuObj.activeInHierarchy)
                    {
                        m_FieldSelectMenuObj.SetActive(false);
                    }

                    m_RuleButtonBack.color = BUTTON_SELECT_COLOR;
                    m_AllianceGuildButtonBack.color = Color.white;
                    m_RoomMoveButtonBack.color = Color.white;

                    m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3552);
                    m_isProcessing = false;
                    break;
                }
            case WindowMode.Alliance:
                //同盟メニュー
                {
                    m_isProcessing = true;

                    if (m_RuleMenuObj.activeInHierarchy)
                    {
                        m_RuleMenuObj.SetActive(false);
                    }

                    if (!m_AllianceMenuObj.activeInHierarchy)
                    {
                        m_AllianceMenuObj.SetActive(true);
                    }

                    if (m_FieldSelectMenuObj.activeInHierarchy)
                    {
                        m_FieldSelectMenuObj.SetActive(false);
                    }

                    m_RuleButtonBack.color = Color.white;
                    m_AllianceGuildButtonBack.color = BUTTON_SELECT_COLOR;
                    m_RoomMoveButtonBack.color = Color.white;

                    m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3553);

                    // Not awaited: SetMode returns at once and AllianceUpdate clears
                    // m_isProcessing when it finishes.
                    StartCoroutine(AllianceUpdate());
                    break;
                }
            case WindowMode.FortsSelect:
            {
                m_isProcessing = true;

                if (m_RuleMenuObj.activeInHierarchy)
                {
                    m_RuleMenuObj.SetActive(false);
                }

                if (m_AllianceMenuObj.activeInHierarchy)
                {
                    m_AllianceMenuObj.SetActive(false);
                }

                if (!m_FieldSelectMenuObj.activeInHierarchy)
                {
                    m_FieldSelectMenuObj.SetActive(true);
                }

                m_RuleButtonBack.color = Color.white;
                m_AllianceGuildButtonBack.color = Color.white;
                m_RoomMoveButtonBack.color = BUTTON_SELECT_COLOR;

                // FortsNotOwner uses its own heading and hides the field-select text; every other
                // mode shows it.
                if (m_CreateMode == CreateMode.FortsNotOwner)
                {
                    //右側見出し
                    m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3616);
                    //フィールド選択

                    m_FieldSelectTextLabel.enabled = false;

                }
                else
                {
                    //右側見出し
                    m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3597);
                    //フィールド選択

                    m_FieldSelectTextLabel.enabled = true;

                }

                // Not awaited; SiegeFortsInfoUpdate clears m_isProcessing when the list is built.
                StartCoroutine(SiegeFortsInfoUpdate());
                break;
            }
        }



    }

    /// <summary>
    /// [API]同盟情報取得
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetAllianceInfo()
    {
        // Fetches the player's alliance and recomputes both parent-guild flags. Example: guild_no
        // 12 with m_GuildNo 12 and m_isGuildMaster true gives m_isParentGuildMaster true; with
        // m_GuildNo 7 it would be false.
        yield return CommonApi.SiegeGetAllianceInfo(
            arg1 =>
            {
            	m_MyAllianceInfo = arg1;

                //親ギルド所属ギルドマスターor所属ギルドマスター
                if((m_MyAllianceInfo.guild_no == m_GuildNo) && (m_isGuildMaster == true))
                {
                    m_isParentGuildMaster = true;
                }
                else
                {
                    m_isParentGuildMaster = false;

                }

                //親ギルド所属ギルドサブマスター
                if ((m_MyAllianceInfo.guild_no == m_GuildNo) && (m_isGuildSubMaster == true))
                {
                    m_isParentGuildSubMaster = true;
                }
                else
                {
                    m_isParentGuildSubMaster = false;

                }


            }, 0);

        // Recruiting counts as on when recruting_flg is positive. The recruit button label is
        // rebuilt after every fetch, so it also reflects toggles made in AllianceRecruitOnOff.
        m_RecruitFlag = m_MyAllianceInfo.recruting_flg > 0;

        string on_off_text = m_RecruitFlag ? 
            StringTable.GetStringTable((StringTable.TableData)1428) : 
            StringTable.GetStringTable((StringTable.TableData)1429);

        m_AllianceRecruitButtonLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3559), on_off_text);

    }

    /// <summary>
    /// [API]同盟申請の回答
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetAllianceApplyAnswer(System.Action<int> dst)
    {
        // Shows a popup naming arg1.guild_name when res is 1 or -1, each with its own message;
        // other codes show nothing. Callers treat 1 as a change that needs a reload in Start or a
        // full close in AllianceUpdate.
        yield return CommonApi.SiegeRecAppAns(
            arg1 =>
            {
                if (arg1.res == 1)
                {
                    OkWindowExec.Create(
                        res => { },
                        StringTable.GetStringTable((StringTable.TableData)3581),
                        string.Format(StringTable.GetStringTable((StringTable.TableData)3575), arg1.guild_name)
                    );
                }
                else if (arg1.res == -1)
                {
                    OkWindowExec.Create(
                        res => { },
                        StringTable.GetStringTable((StringTable.TableData)3581),
                        string.Format(StringTable.GetStringTable((StringTable.TableData)3594), arg1.guild_name)
                    );

                }

                // dst receives the code whatever its value, once the request calls back.
                dst(arg1.res);
            });

    }

    /// <summary>
    /// 同盟情報の更新
    /// </summary>
    /// <returns></returns>
    private IEnumerator AllianceUpdate()
    {
        // Rebuilds the alliance tab under a connect dialog: rechecks application answers, clears
        // old bars, refetches alliance info, sets button visibility by rank, then lists the allied
        // guilds with the player's own guild first.
        CommonUtilBase.CreateConnectDialog();

        if (m_isGuildMaster || m_isGuildSubMaster)
        {
            int res = 0;
            yield return GetAllianceApplyAnswer(c => { res = c; });
            // An answer of 1 closes the whole menu with CANCEL instead of refreshing.
            // m_isProcessing is cleared here because the normal end of the coroutine is skipped.
            if (res == 1)
            {
                CommonUtilBase.DeleteConnectDialog();

                m_Result(GameConstants.WindowResult.CANCEL);
                Destroy(this.gameObject);

                m_isProcessing = false;
                yield break;
            }
        }

        // バー削除
        AllianceGuildBarDelete();

        //データ取得(同盟情報)
        yield return GetAllianceInfo();

        // Parent-guild leaders get the recruit button and a check button shown only when
        // applications exist. Leaders of a member guild lose the recruit button and get a
        // different check-button text, with its visibility left as it was. Everyone else sees
        // neither button.
        if (m_isParentGuildMaster || m_isParentGuildSubMaster)
        {
            // ボタン活性化
            m_AllianceRecruitButtonObj.SetActive(true);
            m_AllianceApplyCheckButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3560);
            m_AllianceApplyCheckButtonObj.SetActive(false);

            // At or above the alliance cap the recruit button's collider is disabled and it is
            // greyed out. Example: cap 4 with alliance_cnt 4 disables it, while alliance_cnt 3
            // enables it again.
            if (m_MyAllianceInfo.alliance_cnt >= m_AllianceMaxCount)
            {
                //追加募集ボタン　暗く
                m_AllianceRecruitButtonObj.GetComponent<Collider>().enabled = false;
                m_AllianceRecruitButtonBack.color = BUTTON_OFF_COLOR;
                m_AllianceRecruitButtonLabel.color = BUTTON_OFF_COLOR;
            }
            else
            {
                //追加募集ボタン　明るく
                m_AllianceRecruitButtonObj.GetComponent<Collider>().enabled = true;
                m_AllianceRecruitButtonBack.color = Color.white;
                m_AllianceRecruitButtonLabel.color = Color.white;
            }
        }
        else if (m_isGuildMaster || m_isGuildSubMaster)
        {
            m_AllianceRecruitButtonObj.SetActive(false);
            m_AllianceApplyCheckButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3561);
        }
        else
        {
            m_AllianceRecruitButtonObj.SetActive(false);
            m_AllianceApplyCheckButtonObj.SetActive(false);
        }

        //同盟申請一覧の取得(同盟リーダー！！)
        if (m_isParentGuildMaster || m_isParentGuildSubMaster)
        {
            int list_cnt = 0;
            // Only the length of the application list is used, to decide whether the check button
            // appears.
            yield return CommonApi.SiegeGetAppList(c => { list_cnt = c.Length; });
            if (list_cnt > 0)
            {
                m_AllianceApplyCheckButtonObj.SetActive(true);
            }
            else
            {
                m_AllianceApplyCheckButtonObj.SetActive(false);
            }
        }


        //バー生成(同盟情報リスト)
        yield return CommonApi.SiegeGetAllianceGuild(
                arg1 =>
                {
                    m_AllianceDatas = arg1;
                }, 0);

        //自分の同盟が先頭に来るように整列
        System.Array.Sort(m_AllianceDatas, (a, b) =>
        {
            // The comparer ranks only the player's own guild, which sorts before any other; all
            // other pairs compare equal. Array.Sort is not stable, so the order among the other
            // guilds may differ from the server's.
            if (m_MyAllianceInfo.guild_no == a.guild_no && m_MyAllianceInfo.guild_no != b.guild_no)
            {
                return -1;
            }
            else if (m_MyAllianceInfo.guild_no == b.guild_no && m_MyAllianceInfo.guild_no != a.guild_no)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        });

        // One bar per allied guild, including the player's own. Each bar joins m_AllianceBarList
        // for later deletion and focus, and its member count text is cleared.
        for (int i = 0; i < m_AllianceDatas.Length; ++i)
        {
            GameObject barObject = CommonApiBase.CreatePreUI(
                m_AllianceBarPrefab,
                m_AllianceGuildScrollBarPanel.BarRoot.transform);

            if (barObject != null)
            {
                SiegeAllianceGuildBar guildBar;
                guildBar = barObject.GetComponent<SiegeAllianceGuildBar>();

                UIDragPanelContents content;
                content = barObject.gameObject.AddComponent<UIDragPanelContents>();
                content.draggablePanel = m_AllianceGuildScrollBarPanel.draggablePanel;

                // Bars are placed at local z 0 under BarRoot, then drawn with a left pivot at
                // (-200, 0, -1).
                barObject.transform.SetLocalPosZ(0.0f);

                guildBar.SetInfo(m_AllianceDatas[i]);
                m_AllianceBarList.Add(guildBar);
                
                m_AllianceGuildScrollBarPanel.AddBar(barObject);

                guildBar.MemberNum = string.Empty;

                //バーの描画
                guildBar.SetPivotAndPos(UIWidget.Pivot.Left, new Vector3(-200, 0, -1));
            }

        }

        // With one bar or none, which happens when the player's guild is listed alone,
        // parent-guild leaders get an extra centred guide bar with GuildNo 0. ClickGuildBar treats
        // GuildNo 0 or less as a request to open the guild search window.
        if (m_AllianceBarList.Count <= 1)
        {
            //同盟募集ガイドバー
            if (m_isParentGuildMaster || m_isParentGuildSubMaster)
            {
                GameObject barObject = CommonApiBase.CreatePreUI(
                    m_AllianceBarPrefab,
                    m_AllianceGuildScrollBarPanel.BarRoot.transform);

                if (barObject != null)
                {
                    SiegeAllianceGuildBar guildBar;
                    guildBar = barObject.GetComponent<SiegeAllianceGuildBar>();

                    UIDragPanelContents content;
                    content = barObject.gameObject.AddComponent<UIDragPanelContents>();
                    content.draggablePanel = m_AllianceGuildScrollBarPanel.draggablePanel;

                    barObject.transform.SetLocalPosZ(0.0f);


                    guildBar.SetInfo(StringTable.GetStringTable((StringTable.TableData)3562));
                    guildBar.GuildNo = 0;
                    m_AllianceBarList.Add(guildBar);

                    m_AllianceGuildScrollBarPanel.AddBar(barObject);

                    //バーの描画
                    guildBar.SetPivotAndPos(UIWidget.Pivot.Center, new Vector3(0, 0, -1));
                }
            }

        }

        // Scroll is reset after all bars exist, and the focus parts are replaced so focus covers
        // the new bars.
        m_AllianceGuildScrollBarPanel.ScrollReset();

        CommonUtilBase.DeleteConnectDialog();
        m_FocusCom.SetParts(GetFocusObjList());
        m_isProcessing = false;
    }

    /// <summary>
    /// DestroyImmediate removes the old bars at once, so they are gone before new bars are added to
    /// the same BarRoot in the same frame.
    /// </summary>
    private void AllianceGuildBarDelete()
    {
        if (m_AllianceBarList != null)
        {
            for (int i = 0; i < m_AllianceBarList.Count; ++i)
            {
                DestroyImmediate(m_AllianceBarList[i].gameObject);
            }

            m_AllianceBarList.Clear();
        }
    }


    /// <summary>
    /// [API]募集OnOff
    /// </summary>
    /// <returns></returns>
    public IEnumerator AllianceRecruitOnOff()
    {
        // Toggles recruiting on the server. server_result starts as Error, so if the callback
        // never sets it the outcome counts as failure. Only GAMEAPIRESULT_OK flips the flag,
        // refetches alliance info and shows the on or off message; anything else shows a single
        // error popup.
        CommonUtilBase.CreateConnectDialog();

        ServerApiResult server_result = ServerApiResult.Error;

        yield return CommonApi.SiegeRecuitFlgOnOff(
            arg1 =>
            {
                server_result = arg1;
            });

        CommonUtilBase.DeleteConnectDialog();

        if (server_result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            //情報更新
            m_RecruitFlag = !m_RecruitFlag;

            // The message is chosen from the flipped flag before GetAllianceInfo overwrites
            // m_RecruitFlag with the server's value.
            string text = m_RecruitFlag ? 
                StringTable.GetStringTable((StringTable.TableData)3579) :
                StringTable.GetStringTable((StringTable.TableData)3580);

            yield return GetAllianceInfo();

            OkWindowExec.Create(
                res => { },
                StringTable.GetStringTable((StringTable.TableData)3578),
                text);
        }
        else
        {
            OkWindowExec.Create(
                res => { },
                StringTable.GetStringTable((StringTable.TableData)3578), 
                StringTable.GetStringTable((StringTable.TableData)3599));

            yield break;
        }

    }

    /// <summary>
    /// 会社バークリック
    /// </summary>
    /// <param name="obj"></param>
    private void ClickGuildBar(GameObject obj)
    {
        // Guild bars respond only to parent-guild leaders and never for the player's own guild. A
        // bar with GuildNo 0 or less opens the guild search window; any other opens that guild's
        // info window with the alliance number. The child's result then either closes this menu
        // with CANCEL or reactivates it and reloads the current tab.
        if (obj == null)
        {
            return;
        }

        var bar = obj.GetComponent<SiegeAllianceGuildBar>();
        if (bar == null)
        {
            return;
        }

        if ((m_isParentGuildMaster == false) && (m_isParentGuildSubMaster == false))
        {
            return;
        }

        if (m_MyAllianceInfo.guild_no == bar.GuildNo)
        {
            return;
        }

        if (bar.GuildNo <= 0)
        {
            //ギルド招き入れ画面
            SiegeAllianceGuildSearchWindow.Create(res =>
            {
                if (res == GameConstants.WindowResult.CANCEL)
                {
                    m_Result(GameConstants.WindowResult.CANCEL);
                    Destroy(gameObject);
                    return;
                }
                else
                {
                    gameObject.SetActive(true);

                    SetMode(m_NowMode);
                }
            });

        }
        else
        {
            //ギルド情報
            SiegeAllianceGuildInfoWindow.Create(
                res =>
                {
                    if (res == GameConstants.WindowResult.CANCEL)
                    {
                        m_Result(GameConstants.WindowResult.CANCEL);
                        Destroy(gameObject);
                        return;
                    }
                    else
                    {
                        gameObject.SetActive(true);

                        SetMode(m_NowMode);
                    }
                },
                bar.GuildNo,
                m_MyAllianceInfo.alli_no
                );
        }

        // Hidden after either child is created; the child callbacks reactivate it before calling
        // SetMode.
        gameObject.SetActive(false);

    }

    /// <summary>
    /// 同盟解除タスク
    /// </summary>
    /// <returns></returns>
    private IEnumerator AllianceReleaseTask()
    {
        // Asks the server to release this guild from the alliance. Each outcome shows its own
        // popup, whose OK closes the menu with result Other: success, lack of authority naming the
        // player's guild, or any other failure.
        CommonUtilBase.CreateConnectDialog();

        ServerApiResult result = ServerApiResult.Error;
        yield return CommonApi.SiegeAllianceRelease(
            res =>
            {
                result = res;
            }, m_GuildNo, m_MyAllianceInfo.alli_no);

        CommonUtilBase.DeleteConnectDialog();

        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            OkWindowExec.Create(
                res =>
                {
                    m_Result(GameConstants.WindowResult.Other);
                    Destroy(gameObject);
                },
                StringTable.GetStringTable((StringTable.TableData)3568),
                StringTable.GetStringTable((StringTable.TableData)3570));

        }
        else if(result == ServerApiResult.FailureLackAuthority)
        {
            OkWindowExec.Create(
                res =>
                {
                    m_Result(GameConstants.WindowResult.Other);
                    Destroy(gameObject);
                },
                StringTable.GetStringTable((StringTable.TableData)3568),
                string.Format(StringTable.GetStringTable((StringTable.TableData)3571), PlayerController.inst.guildName));
        }
        else
        {
            OkWindowExec.Create(
                res =>
                {
                    m_Result(GameConstants.WindowResult.Other);
                    Destroy(gameObject);
                },
                StringTable.GetStringTable((StringTable.TableData)3568),
                StringTable.GetStringTable((StringTable.TableData)3572));
        }

        // The menu stays hidden while the popup is up, so it takes no input before the popup's OK
        // destroys it.
        this.gameObject.SetActive(false);

        yield break;
    }


    /// <summary>
    /// 砦一覧情報更新
    /// </summary>
    /// <returns></returns>
    private IEnumerator SiegeFortsInfoUpdate()
    {
        // Rebuilds the fort tab: clears old bars, fetches the fort list, and makes one bar per
        // listed fort that has an entry in siegeFortsData; forts without one are skipped.
        CommonUtilBase.CreateConnectDialog();

        SiegeFortsBarDelete();

        SiegeFortsData fortsData = GlobalResources.instance.siegeFortsData;


        //バー生成
        yield return CommonApi.FortInfoListingStart(
                arg1 =>
                {
                    m_FortInfos = arg1;
                });

        for (int i = 0; i < m_FortInfos.Length; ++i)
        {
            SiegeFortsElement ele = fortsData.Find(m_FortInfos[i].fort_no);
            if (ele == null)
            {
                continue;
            }


            GameObject barObject = CommonApiBase.CreatePreUI(
                m_FortBarPrefab,
                m_FortScrollBarPanel.BarRoot.transform);

            if (barObject != null)
            {
                SiegeFortsBar newBar = barObject.GetComponent<SiegeFortsBar>();

                UIDragPanelContents content;
                content = barObject.gameObject.AddComponent<UIDragPanelContents>();
                content.draggablePanel = m_FortScrollBarPanel.draggablePanel;

                barObject.transform.SetLocalPosZ(0.0f);

                // A fort counts as owned only when both the owner alliance and owner guild numbers
                // are positive; otherwise a fixed owner text is shown.
                if ((m_FortInfos[i].owner_allience_no > 0)
                    && (m_FortInfos[i].owner_guild_no > 0))
                {
                    newBar.FortElement = ele;
                    newBar.OwnerName = m_FortInfos[i].owner_guild_name;

                }
                else
                {
                    newBar.FortElement = ele;
                    newBar.OwnerName = StringTable.GetStringTable((StringTable.TableData)3596);
                }

                //作成されたバーの確認状態を保存
                if (m_CreateMode == CreateMode.FortsNotOwner)
                {
                    // In FortsNotOwner every bar is in off mode, so a click shows the holding
                    // alliances instead of starting a siege.
                    newBar.IsOffMode = true;
                }
                else if(m_CreateMode == CreateMode.FortsOwner && m_MyAllianceInfo.alli_no != m_FortInfos[i].owner_allience_no)
                {
                    // In FortsOwner, forts held by another alliance go through SetOffMode; forts
                    // held by the player's alliance, and all forts in the remaining modes, get
                    // IsOffMode false.
                    newBar.SetOffMode();
                }
                else
                {
                    newBar.IsOffMode = false;
                }

                m_FortBarList.Add(newBar);

                //バーの描画
                m_FortScrollBarPanel.AddBar(barObject);
            }
        }

        m_FortScrollBarPanel.ScrollReset();

        CommonUtilBase.DeleteConnectDialog();

        m_FocusCom.SetParts(GetFocusObjList());
        m_isProcessing = false;
    }

    /// <summary>
    /// Same immediate teardown as AllianceGuildBarDelete, applied to the fort bars.
    /// </summary>
    private void SiegeFortsBarDelete()
    {
        if (m_FortBarList != null)
        {
            for (int i = 0; i < m_FortBarList.Count; ++i)
            {
                DestroyImmediate(m_FortBarList[i].gameObject);
            }

            m_FortBarList.Clear();
        }
    }

    /// <summary>
    /// 砦バークリック
    /// </summary>
    /// <param name="obj"></param>
    private void ClickFortBar(GameObject obj)
    {
        // Ignored while a button task runs. Off-mode bars show the alliance-name popup, and other
        // bars hand the mode and fort to the manager's FortsSelectTask.
        if (obj == null || m_isButtonUpdating)
        {
            return;
        }

        var bar = obj.GetComponent<SiegeFortsBar>();
        if (bar == null)
        {
            return;
        }

        // Set before either branch; the popup path clears it when the popup closes, while the
        // siege path leaves it to OnEnable.
        m_isBarUpdating = true;

        if (bar.IsOffMode)
        {
            StartCoroutine(FortsSelectShowAlliance(bar.FortElement));
        }
        else
        {
            //攻城戦画面へ移動
            SiegeMenuWindowManager.inst.FortsSelectTask(m_CreateMode, bar.FortElement);
        }
    }

    /// <summary>
    /// Clears the bar lock each time the window is reactivated, such as after a child window calls
    /// SetActive(true).
    /// </summary>
    private void OnEnable()
    {
        m_isBarUpdating = false;
    }
    
    /// <summary>
    /// Finds the fort's listing entry by fort_no, asks the manager for the alliance names, and
    /// shows them in a modal framed popup. The bar lock is released only after the popup object is
    /// gone.
    /// </summary>
    private IEnumerator FortsSelectShowAlliance(SiegeFortsElement ele)
    {
        string msg_alliance = string.Format(StringTable.GetStringTable((StringTable.TableData)3618), ele.fort_name);

        string msg_nameS = string.Empty;

        // Array.Find returns the element type's default when no entry matches.
        var fortInfo = System.Array.Find(m_FortInfos, item => item.fort_no == ele.fort_no);

        yield return SiegeMenuWindowManager.inst.GetAllianceNames(
            result => msg_nameS = result,
            fortInfo);

        OKWindowWithFrame okwF = OKWindowWithFrame.Create(false);
        okwF.SetModal();
        okwF.SetMsg(StringTable.GetStringTable((StringTable.TableData)3615), msg_alliance, msg_nameS);
        okwF.ClickAction =
           () => { };

        //攻城戦アイコンが他の要素にくっついてくるので位置調整
        okwF.Msg.transform.localScale = new Vector3(30.0f, 30.0f, 1.0f);
        okwF.FrameMsg.transform.localScale = new Vector3(26.0f, 26.0f, 1.0f);

        // A destroyed Unity object compares as false, so this loop polls once per frame until the
        // popup is closed.
        while (okwF) { yield return null; }

        m_isBarUpdating = false;
    }

    #region Components

    [SerializeField]
    private GameObject m_RuleMenuObj;

    [SerializeField]
    private UILabel m_ConferenceTimeLabel;

    [SerializeField]
    private UILabel m_ConferenceTimeTextLabel;

    [SerializeField]
    private ItemDescPanel m_RuleDescPanel;

    #endregion

    #region Component Menu

    [SerializeField]
    private GameObject m_AllianceMenuObj;

    #region UI Elements

    [SerializeField]
    private UILabel m_AllianceRecruitButtonLabel;

    [SerializeField]
    private GameObject m_AllianceRecruitButtonObj;
    [SerializeField]
    private UISlicedSprite m_AllianceRecruitButtonBack;

    [SerializeField]
    private UILabel m_AllianceApplyCheckButtonLabel;

    [SerializeField]
    private GameObject m_AllianceApplyCheckButtonObj;


    [SerializeField]
    private ScrollBarPanel_lambda m_AllianceGuildScrollBarPanel;

    private List<SiegeAllianceGuildBar> m_AllianceBarList;

    private GameObject m_AllianceBarPrefab;
    #endregion


    private bool m_RecruitFlag;

    private int m_AllianceMaxCount = 4;

    private AllianceData[] m_AllianceDatas;


    #endregion

    #region ComponentFieldSelect

    [SerializeField]
    private GameObject m_FieldSelectMenuObj;

    #region UI Elements

    [SerializeField]
    private UILabel m_FieldSelectTextLabel;

    [SerializeField]
    private ScrollBarPanel_lambda m_FortScrollBarPanel;

    private List<SiegeFortsBar> m_FortBarList;

    private GameObject m_FortBarPrefab;
    #endregion

    private SiegeFortSimpleInfo[] m_FortInfos;

    #endregion

    private UIFocusableComponent m_FocusCom = null;

    #region ButtonCallbacks

    /// <summary>
    /// Drops clicks while a bar popup or a refresh is in progress; otherwise marks a button task as
    /// running and handles the click in OnClickTask.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if (m_isBarUpdating || m_isProcessing)
        {
            return;
        }

        m_isButtonUpdating = true;
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {

        // Dispatch is by the clicked object's name, so the prefab's button names must match these
        // cases; unknown names fall through to default.
        switch (component.name)
        {
            case "RuleButton":
                SetMode(WindowMode.Rule);
                break;

            case "AllianceGuildButton":
                SetMode(WindowMode.Alliance);
                break;

            case "RoomMoveButton":

                // In EntranceRoom this button offers a move to the siege reception field instead
                // of opening the fort list. The extra text differs only when world select is on
                // and the server is not international.
                if (m_CreateMode == CreateMode.EntranceRoom)
                {
                    m_isProcessing = true;

                    string add_text = string.Empty;
                    if (ChannelSelectWindow.isWorldSelect == true)
                    {
                        if(!ChannelSelectWindow.IsInternationalServer())
                        {
                            //報酬メッセージ追加
                            add_text = StringTable.GetStringTable((StringTable.TableData)3966);
                        }
                        else
                        {
                           add_text = StringTable.GetStringTable((StringTable.TableData)3565);
                        }

                    }
                    else
                    {
                        add_text = StringTable.GetStringTable((StringTable.TableData)3565);
                    }

                    
                    //会場入口へ移動
                    YesNoExec yesNo = YesNoExec.Create(
                        res =>
                        {
                            // On yes, the reception field's entrance entry supplies the field
                            // number, position and angle for the mapchange command.
                            if (res)
                            {
                                //会場入口に移動
                                var entranceEle = GlobalResources.instance.fieldEntranceData.find(FieldSpecialInfo.SystemFieldSiegeReception.fieldId, 0);

                                GameCommandApi.RequestCommand(
                                    "mapchange",
                                    entranceEle.field_no,
                                    entranceEle.position_x,
                                    entranceEle.position_y,
                                    entranceEle.position_z,
                                    entranceEle.angle);
                            }
                        },
                        StringTable.GetStringTable((StringTable.TableData)3564),
                        add_text);

                    // SetLabel is called with the same title and body plus two more strings.
                    yesNo.SetLabel(
                        StringTable.GetStringTable((StringTable.TableData)3564),
                        add_text,
                        StringTable.GetStringTable((StringTable.TableData)3566),
                        StringTable.GetStringTable((StringTable.TableData)2));

                    m_isProcessing = false;
                }
                else
                {
                    //攻城戦フォート選択モードへ
                    SetMode(WindowMode.FortsSelect);
                }
                
                break;

            //同盟申し込み募集開始処理
            case "AllianceRecruitButton":
                // m_isProcessing covers the whole server toggle, so no other button starts while
                // it runs.
                m_isProcessing = true;
                yield return AllianceRecruitOnOff();
                m_isProcessing = false;
                break;

            //申請確認・同盟解除
            case "AllianceApplyCheckButton":
                // The same button opens the application window for parent-guild leaders and asks
                // to release the alliance for everyone else.
                if ((m_isParentGuildMaster == true) || (m_isParentGuildSubMaster == true))
                {
                    gameObject.SetActive(false);

                    SiegeAllianceGuildApplyWindow.Create(
                        res =>
                        {
                            if (res == GameConstants.WindowResult.CANCEL)
                            {
                                m_Result(GameConstants.WindowResult.CANCEL);
                                Destroy(gameObject);
                                return;
                            }
                            else
                            {
                                gameObject.SetActive(true);

                                SetMode(m_NowMode);
                            }
                        }
                    );
                }
                else
                {
                    // The release must be confirmed first; AllianceReleaseTask starts only on yes.
                    YesNoExec.Create(
                        res =>
                        {
                            if (res)
                            {
                                StartCoroutine(AllianceReleaseTask());
                            }
                        },
                        StringTable.GetStringTable((StringTable.TableData)3568),
                        string.Format(StringTable.GetStringTable((StringTable.TableData)3569), m_MyAllianceInfo.guild_name));
                }


                break;

            // 守護獣
            case "GuardianButton":

                // Fetches guild info, then opens the guardian window only if ability_gardian_lv is
                // positive, hiding this menu until it returns. Otherwise a message box explains,
                // adding an extra block with a skill name when that guild skill entry exists.
                m_isProcessing = true;

                CommonUtilBase.CreateConnectDialog();
                GuildInfo? guildInfo = null;

                yield return CommonApi.GetGuildInfoStart((info, menbers) =>
                {
                    guildInfo = info;
                }, 0, false, false, true);

                CommonUtilBase.DeleteConnectDialog();

                // If no guild info arrives, both branches are skipped and only the processing flag
                // is cleared.
                if (guildInfo != null)
                {
                    if (guildInfo.Value.ability_gardian_lv > 0)
                    {
                        var win = GuildGuardianWindow.Create((bool _result) =>
                        {
                            this.gameObject.SetActive(true);
                        });

                        this.gameObject.SetActive(false);
                    }
                    else
                    {
                        var ele = GlobalResources.instance.guildSkillData.find(19, 1);
                        string msg = StringTable.GetStringTable((StringTable.TableData)4382);
                        if (ele != null)
                        {
                            msg += "\n\n[FF0000]" + StringTable.GetStringTable((StringTable.TableData)4383) + "\n";
                            msg += "・" + ele.skill_name;
                        }

                        yield return CommonApiBase.MessageBoxStart(
                            () => { },
                            StringTable.GetStringTable((StringTable.TableData)4331),
                            msg,
                            true);
                    }
                }

                m_isProcessing = false;
                break;

            //閉じる
            case "CloseButton":
                // Ends the task without clearing m_isButtonUpdating, since the object is
                // destroyed.
                m_Result(GameConstants.WindowResult.CANCEL);
                Destroy(gameObject);
                yield break;

            case "HelpBookButton":
                {
                    OnClickHelpBook();
                    break;
                }
            default:
                break;
        }
        m_isButtonUpdating = false;
    }

    #endregion

    #region InputEvent

    /// <summary>
    /// バックキー入力時のハンドラ
    /// </summary>
    public override void OnBackKey()
    {
        // Ignored while an overlay panel exists; otherwise closes with CANCEL, the same as the
        // close button.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        m_Result(GameConstants.WindowResult.CANCEL);
        Destroy(gameObject);
    }

    #endregion
    #region ヘルプ一覧

    /// <summary>
    /// Hides the menu while the help content window is open and reactivates it from that window's
    /// callback; nothing happens without a help entry.
    /// </summary>
    private void OnClickHelpBook()
    {
        if (m_helpBookElement == null)
        {
            return;
        }

        //ヘルプ一覧を非表示にする
        gameObject.SetActive(false);

        var win = HelpContentExec.Create((bool result) =>
        {
            //ヘルプ一覧を再表示する
            gameObject.SetActive(true);
        }, m_helpBookElement);
    }

    #endregion

    #region Focus

    /// <summary>
    /// Called from Awake, when both bar lists are still empty, so the first focus list holds only
    /// the fixed buttons; the refresh coroutines later replace it through SetParts.
    /// </summary>
    void SetFocus()
    {
        List<GameObject> objList = GetFocusObjList();

        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            objList.ToArray(),
            UIFocusableComponent.OperationMode.Default,
            gameObject);

        // The cancel key moves the focus to the close button rather than closing the window.
        m_FocusCom.onCancelKeyAction = 
            () => {
                m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject);
            };
    }

    /// <summary>
    /// Collects the fixed buttons, reaching most through their label's parent, then the rule panel
    /// items and the current bars of both tabs, including bars of the tab that is not shown.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();
        objList.Add(m_RuleButtonObj);
        objList.Add(m_AllianceGuildButtonLabel.transform.parent.gameObject);

        objList.Add(m_RoomMoveButtonLabel.transform.parent.gameObject);
        objList.Add(m_GuardianButtonLabel.transform.parent.gameObject);
        objList.Add(m_CloseButtonLabel.transform.parent.gameObject);


        objList.AddRange(m_RuleDescPanel.GetFocusObjList());

        objList.Add(m_AllianceRecruitButtonObj);
        foreach (SiegeAllianceGuildBar bar in m_AllianceBarList)
        {
            objList.Add(bar.gameObject);
        }
        objList.Add(m_AllianceApplyCheckButtonObj);

        foreach (SiegeFortsBar bar in m_FortBarList)
        {
            objList.Add(bar.gameObject);
        }

        return objList;
    }

    #endregion

}
