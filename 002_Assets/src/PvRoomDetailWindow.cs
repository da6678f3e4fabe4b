/*
 * Shows one versus room's details and lets the player join, leave, watch or enter it. Init fetches
 * the room's detail by ID and stores it in m_DetailInfo. It then sets up the shared action button
 * for the chosen Mode, builds the member bars (ten per page for GvG rooms) and fills the labels
 * and the countdown. Update ticks the countdown only after Init has finished, and re-reads the
 * remaining time from the server every ADJUST_TIME seconds. Clicks are routed by button object
 * name to coroutines that run modal dialogs and server calls, then close the window through
 * PvRoomWindowManager. While these coroutines run, m_ScreenCollider blocks input and m_isBackKey
 * gates the back key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI.DungeonController;

public class PvRoomDetailWindow : UiPanelControl
{
    /// <summary>
    /// Seconds between server re-syncs of the countdown; Update counts m_AdjustCount down from this
    /// value and calls GetTime each time it reaches zero.
    /// </summary>
    const float ADJUST_TIME = 10f;

    [SerializeField] UIGrid m_Grid = null;
    [SerializeField] UIDraggablePanel m_BarPanel = null;
    [SerializeField] UILabel m_JoinButtonLabel = null;
    [SerializeField] UISlicedSprite m_JoinButtonSprite = null;
    [SerializeField] BoxCollider m_JoinCollider = null;
    [SerializeField] UILabel m_FieldInButtonLabel = null;
    [SerializeField] UILabel m_CancelButtonLabel = null;
    [SerializeField] UILabel m_PersonNumLabel = null;
    [SerializeField] UILabel m_TimeLabel = null;
    /// <summary>
    /// Full-screen collider that Awake places in front of the window. It is enabled while Init or a
    /// click task is running, so it swallows taps until the work ends.
    /// </summary>
    [SerializeField] BoxCollider m_ScreenCollider = null;
    [SerializeField] UISlicedSprite m_KeySprite = null;
    [SerializeField] UISlicedSprite m_WatchKeySprite = null;

    //使うならセットする
    [SerializeField] UILabel m_RightTitleLabel = null;

    [SerializeField] UILabel m_BackButtonLabel = null;

    [SerializeField] UILabel m_LeftTitleLabel = null;
    [SerializeField] UILabel m_FieldNameLabel = null;
    [SerializeField] UILabel m_TeamTypeNameLabel = null;
    [SerializeField] UILabel m_TeamTypeDescLabel = null;
    [SerializeField] UISprite m_TeamTypeDescFrame = null;
    [SerializeField] UILabel m_ruleNameLabel = null;
    [SerializeField] UILabel m_LevelLimitLabel = null;
    [SerializeField] ItemDescPanel m_DescPanel = null;

    /// <summary>
    /// Chosen by Init. It decides which role the shared action button takes, and where Cancel and
    /// the back key lead.
    /// </summary>
    Mode m_WindowMode;

    // 部屋にいるメンバーのバーリスト
    List<PvRoomBar> m_MemberBarList;

    // 表示中の詳細情報
    PvpRoomDetailInfo m_DetailInfo;

    /// <summary>
    /// Keeps its previous value when Init receives a null roomID, so a second Init without an ID
    /// reloads the last room.
    /// </summary>
    long m_RoomID;

    /// <summary>
    /// Seconds left on the displayed countdown. Wait mode counts down the wait time; Play mode
    /// counts down duration plus wait time. Update stops decrementing at zero.
    /// </summary>
    float m_Time;

    /// <summary>
    /// Set by SetInfo from the sign of waitTime_sec. GetTime uses it to pick which server value
    /// replaces m_Time; in Not mode GetTime changes nothing.
    /// </summary>
    TimeCountMode m_TimeCountMode = TimeCountMode.Not;

    /// <summary>
    /// Counts down alongside m_Time and triggers a GetTime re-sync when it reaches zero.
    /// </summary>
    float m_AdjustCount;

    /// <summary>
    /// False until Init has loaded the detail and built the window, so Update leaves the countdown
    /// alone before then or after a failed load.
    /// </summary>
    bool m_isInit;

    //定数
    const int barSize = 100; // 1ページもり数
    /// <summary>
    /// Bars per GvG page. CreateBar(int) and the pageMax calculation in GvgWindowSet both use it.
    /// </summary>
    const int maxBarCount = 10; // 1ページの表示数

    //GvGのページ数
    int pageMax = 1; // 最大
    /// <summary>
    /// One-based current GvG page. PageUpdate wraps it and SubmitTask clamps it to the range 1 to
    /// pageMax.
    /// </summary>
    int numPage = 1; // 現在

    /// <summary>
    /// Created by GvgWindowSet and destroyed by NormalWindowSet. Being non-null tells
    /// GetFocusObjList to add the page controls.
    /// </summary>
    GameObject m_PageButtonObj; // PageButtonオブジェクト
    UILabel m_PageLabel; // ページ名
    UIInput m_PageInputLabel; // 操作ページ数

    UIFocusableComponent m_FocusCom;

    // 詳細から決定ボタン押したら詳細から閉じれないようにする
    bool m_isBackKey = true;

    /// <summary>
    /// Picks the role of the shared action button. Join reserves a seat, Remove cancels a
    /// reservation, and QuickIn enters the field directly.
    /// </summary>
    public enum Mode
    {
        Join,
        Remove,
        QuickIn,
    }

    /// <summary>
    /// Wait means the room is still in its waiting period; Play means the match is running.
    /// </summary>
    public enum TimeCountMode
    {
        Wait,  // 待ち時間中
        Play,  // 対戦時間中
        Not,   // 以外
    }

    /// <summary>
    /// 起動時
    /// </summary>
    protected override void Awake()
    {
        // Sets up the blocking collider and placeholder texts before any Init call. SetFocus
        // registers the controls that exist at this point; there are no bars yet.
        base.Awake();

        m_MemberBarList = new List<PvRoomBar>();

        m_Time = 0;

        // z of -500 places the collider in front of the window's widgets, and a size of
        // Screen.width by Screen.height covers the whole screen.
        m_ScreenCollider.center = new Vector3(m_ScreenCollider.center.x, m_ScreenCollider.center.y, -500);
        m_ScreenCollider.size = new Vector3(Screen.width, Screen.height, 1);
        m_ScreenCollider.enabled = false;

        m_AdjustCount = ADJUST_TIME;
        m_isInit = false;

        m_isBackKey = true;

        SetText();
        SetFocus();
    }
    public PvRoomDetailWindow() : base()
    {
    }
    /// <summary>
    /// Fills labels with placeholder values before real data arrives: member count 0/100, time
    /// 00:00:00, and a level range from 1 to the maximum level reachable through reincarnation.
    /// Awake and Start both call it.
    /// </summary>
    void SetText()
    {
        PvRoomWindowManager mane = PvRoomWindowManager.inst;
        
        //テキストセット

        m_RightTitleLabel.text = mane.m_TextDict[55];
        m_BackButtonLabel.text = mane.m_TextDict[99];

        //ボタン初期化
        m_FieldInButtonLabel.text = mane.m_TextDict[61];


        //ルール情報
        m_FieldNameLabel.text = string.Format("{0}:", mane.m_TextDict[68]);

        m_TeamTypeNameLabel.text = string.Format("{0}:{1}", mane.m_TextDict[69], mane.m_TextDict[44]);

        m_PersonNumLabel.text = string.Format("{0}:{1}/{2}", mane.m_TextDict[56], 0, barSize);

        m_TimeLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_TITLE_PLAY_TIME) + string.Format("{0:00}:{1:00}:{2:00}",0, 0, 0);

        m_LevelLimitLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_TITLE_LEVEL_LIMIT) + string.Format(" {0}:{1}~{2}","Lv",1, ReincarnationUtilBase.GetMaxLevelFromReinCountMax());


    }
    void Start()
    {
        SetText();
    }

    /// <summary>
    /// Runs only after Init has set m_isInit. It lowers m_Time by the frame time, starts a GetTime
    /// re-sync every ADJUST_TIME seconds, and redraws the time label. The label is never drawn once
    /// m_Time is already zero.
    /// </summary>
    void Update()
    {
        PvRoomWindowManager mane = PvRoomWindowManager.inst;

        if (!m_isInit)
        {
            return;
        }

        if (m_Time > 0)
        {
            m_Time -= Time.deltaTime;
            m_AdjustCount -= Time.deltaTime;

            // 時間合わせ
            if (m_AdjustCount <= 0)
            {
                StartCoroutine(GetTime());
                m_AdjustCount = ADJUST_TIME;
            }

            // Clamps to zero so the formatting below never shows negative values. The final frame
            // then takes the finished-text branch.
            if (m_Time <= 0)
            {
                m_Time = 0;
            }
           

            int nLogoutTime = Mathf.FloorToInt(m_Time);

            // Splits whole seconds into hours, minutes and seconds. Example: 3725 gives seconds
            // 3725 % 60 = 5, minutes (3720 / 60) % 60 = 2, hours 3725 / 3600 = 1, which is shown
            // as 01:02:05.
            int nSec = nLogoutTime % 60;
            int nMon = ((nLogoutTime - nSec) / 60) % 60;
            int nHou = nLogoutTime / 3600;

            if (m_Time != 0)
            {
                if (m_TimeCountMode == TimeCountMode.Play)
                {
                    m_TimeLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_TITLE_PLAY_TIME) + string.Format("{0:00}:{1:00}:{2:00}", nHou, nMon, nSec);
                }
                else
                {
                    m_TimeLabel.text = string.Format("{0}:{1:00}:{2:00}:{3:00}", mane.m_TextDict[57], nHou, nMon, nSec);
                }
            }
            else
            {
                
                    // At exactly zero the label shows the two finished texts in place of a time.
                    m_TimeLabel.text = string.Format("{0}:{1}", mane.m_TextDict[57], mane.m_TextDict[58]);
                
            }
        }
    }

    /// <summary>
    /// 経過時間取得
    /// </summary>
    IEnumerator GetTime()
    {
        // Re-reads the room from the server and replaces m_Time according to m_TimeCountMode. Wait
        // uses waitTime_sec; Play uses duration_sec + waitTime_sec, the same formula SetInfo uses.
        // A null result leaves the local countdown running unchanged.
        yield return CommonApi.PvpGetRoomDetailStart((obj) =>
        {
            if (obj != null)
            {
                if (m_TimeCountMode == TimeCountMode.Wait)
                {
                    m_Time = obj.Value.waitTime_sec;
                }
                else if (m_TimeCountMode == TimeCountMode.Play)
                {
                    m_Time = obj.Value.duration_sec + obj.Value.waitTime_sec;
                }
            }

        }, m_RoomID);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_mode">モード</param>
    /// <param name="_roomID">部屋ID：部屋一覧の時のみ入ってくる</param>
    /// <returns></returns>
    public IEnumerator Init(Mode mode, long? roomID)
    {
        // Must finish before Update or the button handlers can use m_DetailInfo. The screen
        // collider stays on from here until SetInfo has run. On a missing room, the collider is
        // not disabled here, because the window is replaced by the search window.
        PvRoomWindowManager mane = PvRoomWindowManager.inst;

        m_ScreenCollider.enabled = true;

        m_Time = 0;

        m_isInit = false;

        // roomID is only passed from the room list; otherwise the stored m_RoomID is reused.
        if (roomID != null)
        {
            m_RoomID = roomID.Value;
        }

        PvpRoomDetailInfo? detailInfo = null;
        yield return CommonApi.PvpGetRoomDetailStart((obj) =>
        {
            detailInfo = obj;

        },m_RoomID);

        // A null result means the room no longer exists. The bars and labels are cleared, an OK
        // dialog waits until it is hidden, and then the search window opens.
        if(detailInfo == null)
        {
            ResetInfo();

            // ない場合
            GameObject OKWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
            OKWindow OKCom = OKWindow.AddComponent<OKWindow>();
            OKCom.SetModal();
            OKCom.SetText(mane.m_TextDict[83], mane.m_TextDict[84]);

            while (OKWindow.activeSelf == true)
            {
                yield return null;
            }
            UnityEngine.Object.Destroy(OKWindow);

            PvRoomWindowManager.inst.OpenSearchWindow();

            yield break;
        }

        m_DetailInfo = detailInfo.Value;

        // Mode is stored before the Init* helpers run, because SetInfo later reads m_WindowMode to
        // decide whether the action button is enabled.
        m_WindowMode = mode;

        //ボタンの処理変更
        switch (mode)
        {
            case Mode.Join:
                InitJoin();
                break;
            case Mode.Remove:
                InitRemove();
                break;
            case Mode.QuickIn:
                InitQuickIn();
                break;
        }

        // バー生成
        //バー管理
        if (m_DetailInfo.rule.IsGvG())
        {
            GvgWindowSet();
            CreateBar(numPage);
        }
        else
        {
            NormalWindowSet();
            CreateBar();
        }

        SetInfo();
        m_ScreenCollider.enabled = false;

        m_isInit = true;

        // Focus targets are refreshed here because the bar objects and page buttons did not exist
        // when Awake called SetFocus.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }
    #region ボタン系
    /// <summary>
    /// ウィンドウ上のボタン押したら呼ばれる処理
    /// </summary>
    /// <param name="_component">ゲームオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        // Runs the click as a coroutine so dialogs and server calls can wait across frames without
        // blocking the UI thread.
        StartCoroutine(ClickTask(component));
    }

    /// <summary>
    /// Routes by GameObject name, and the Init* helpers rename the shared action button's parent to
    /// JoinButton, RemoveButton or FieldInButton. Join and Remove are awaited, so input stays
    /// blocked until they finish. FieldIn is started separately, so the collider drops at once and
    /// ClickFieldIn disables it again itself.
    /// </summary>
    IEnumerator ClickTask(GameObject component)
    {
        m_ScreenCollider.enabled = true;

        switch (component.name)
        {
            case "CancelButton":
                // For QuickIn, Cancel opens the search window, while OnBackKey closes the manager.
                // The two exits differ in that mode.
                if (m_WindowMode == Mode.Remove)
                {
                    // 削除時
                    PvRoomWindowManager.inst.Close();
                }
                else
                {
                    // 参加時
                    PvRoomWindowManager.inst.OpenSearchWindow();
                }
                break;
            case "JoinButton":
                yield return ClickJoinButton();
                break;
            case "RemoveButton":
                yield return ClickRemove();
                break;
            case "FieldInButton":
                //フィールド二行かせる
                StartCoroutine(ClickFieldIn());
                break;
            case "RightButton":
                // Page arrows pass a page outside the range when at either end; PageUpdate wraps
                // it around.
                PageUpdate(numPage + 1);
                break;
            case "LeftButton":
                PageUpdate(numPage - 1);
                break;
        }

        m_ScreenCollider.enabled = false;
    }

    /// <summary>
    /// UIデフォルトバックキー
    /// </summary>
    public override void OnBackKey()
	{
        // m_isBackKey is false only while ClickJoinButton runs, so the back key cannot close the
        // window mid-join. Join mode returns to the room list; other modes close the manager.
        if (!m_isBackKey)
        {
            return;
        }

        if (m_WindowMode == Mode.Join)
        {
			PvRoomWindowManager.inst.OpenSearchWindow();
		}
        else
        {
            PvRoomWindowManager.inst.Close();
        }
	}
    /// <summary>
    /// 参加時のボタン
    /// </summary>
    void InitJoin()
    {
        // The action button becomes JoinButton. The field-in button becomes a watch button, shown
        // only when the room allows watching. The key icon appears for password rooms; the
        // watch-key icon appears only when the room has a password and watching is allowed.
        PvRoomWindowManager mane = PvRoomWindowManager.inst;

        //ボタン初期化
        m_JoinButtonLabel.text = mane.m_TextDict[60];
        m_JoinButtonLabel.gameObject.transform.parent.name = "JoinButton";
        m_CancelButtonLabel.text = mane.m_TextDict[99];

        //ボタン初期化
        if (m_DetailInfo.inspection_ok == true)
        {
            m_FieldInButtonLabel.transform.parent.gameObject.SetActive(true);
            m_FieldInButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_LABEL_WATCH);
            m_WatchKeySprite.gameObject.SetActive(true);
        }
        else
        {

            m_FieldInButtonLabel.transform.parent.gameObject.SetActive(false);
            m_WatchKeySprite.gameObject.SetActive(false);
        }

        // This check runs after the watch branch and sets the watch-key icon a second time. The
        // final state is therefore visible only for a password room with inspection_ok true.
        if (m_DetailInfo.password != string.Empty)
        {
            m_KeySprite.gameObject.SetActive(true);
            m_WatchKeySprite.gameObject.SetActive(m_DetailInfo.inspection_ok);
        }
        else
        {
            m_KeySprite.gameObject.SetActive(false);
            m_WatchKeySprite.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// 退出時のボタン
    /// </summary>
    void InitRemove()
    {
        // The action button becomes RemoveButton, so ClickTask sends it to ClickRemove. The
        // field-in button stays visible for entering the room, and both key icons are hidden.
        PvRoomWindowManager mane = PvRoomWindowManager.inst;

        //ボタン初期化
        m_JoinButtonLabel.text = mane.m_TextDict[59];
        m_JoinButtonLabel.gameObject.transform.parent.name = "RemoveButton";
        m_FieldInButtonLabel.transform.parent.gameObject.SetActive(true);
        m_FieldInButtonLabel.text = mane.m_TextDict[61];
        m_CancelButtonLabel.text = mane.m_TextDict[98];
        m_KeySprite.gameObject.SetActive(false);
        m_WatchKeySprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// クイック入場時のボタン
    /// </summary>
    void InitQuickIn()
    {
        // The action button itself becomes FieldInButton, so one tap goes straight to
        // ClickFieldIn. The separate field-in button is hidden.
        PvRoomWindowManager mane = PvRoomWindowManager.inst;

        //ボタン初期化
        m_JoinButtonLabel.text = mane.m_TextDict[61];
        m_JoinButtonLabel.gameObject.transform.parent.name = "FieldInButton";
        m_FieldInButtonLabel.transform.parent.gameObject.SetActive(false);
        m_FieldInButtonLabel.text = mane.m_TextDict[61];
        m_CancelButtonLabel.text = mane.m_TextDict[99];
        m_KeySprite.gameObject.SetActive(false);
        m_WatchKeySprite.gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Builds one bar per member with no paging, for non-GvG rooms. It clears old bars, snaps the
    /// scroll panel back to the top, and passes each bar the clip range's lower and upper bounds
    /// relative to the grid.
    /// </summary>
    void CreateBar()
    {
        DestroyBar();

        m_BarPanel.ResetPosition();

        var panel = m_BarPanel.gameObject.GetComponent<UIPanel>();
        // Forces the clip centre to -50, matching NormalWindowSet, and resets the panel's local y
        // to 0 so a previous scroll offset does not carry over.
        panel.clipRange = new Vector4(panel.clipRange.x, -50, panel.clipRange.z, panel.clipRange.w);
        panel.gameObject.transform.localPosition = new Vector3(panel.transform.localPosition.x, 0); ;
        SpringPanel springPanel = m_BarPanel.GetComponent<SpringPanel>();
        if (springPanel != null)
        {
            // Turning off any spring in motion stops it from pulling the panel away from the
            // position just reset.
            springPanel.enabled = false;
        }
        m_BarPanel.verticalScrollBar.scrollValue = 0;

        UIPanel parentPanel = m_BarPanel.gameObject.GetComponent<UIPanel>();
        // Bottom and top of the clip area in grid space. Example for the normal layout: clip y
        // -50, height 400, grid y 100 gives (-50 - 200 - 100, -50 + 200 - 100) = (-350, 50).
        Vector2 offsetY = new Vector2(parentPanel.clipRange.y - parentPanel.clipRange.w / 2.0f - m_Grid.transform.localPosition.y,
            parentPanel.clipRange.y + parentPanel.clipRange.w / 2.0f - m_Grid.transform.localPosition.y);

        for (int i = 0; i < m_DetailInfo.playerInfoS.Length; ++i)
        {

            GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/PvRoomCreate/PvRoomBar", true);
            PvRoomBar roomBar = obj.GetComponent<PvRoomBar>();
            obj.transform.parent = m_Grid.gameObject.transform;
            Vector3 pos = roomBar.transform.localPosition;
            pos.z = -1;
            roomBar.transform.localPosition = pos;
            UiComponentControl com = obj.AddComponent<UiComponentControl>();
            // Routes the bar's clicks back to this window's OnChildClick and OnChildSubmit.
            com.panelControll = this;

            if (!m_DetailInfo.rule.IsGvG())
            {
                roomBar.Label.text = m_DetailInfo.playerInfoS[i].name +
                                                " Lv:" + m_DetailInfo.playerInfoS[i].base_lv.ToString() + " " + GlobalResources.instance.featuresData.GetShortName(m_DetailInfo.playerInfoS[i].feature_no);
            }
            else
            {
                // For GvG rooms the label is filled later by a coroutine once the member's
                // profile, including the guild name, arrives.
                GuildLabelSet(roomBar, m_DetailInfo.playerInfoS[i]);
            }

            roomBar.BarNo = i;
            roomBar.ColOffPos = new Vector2(offsetY.x, offsetY.y);

            m_MemberBarList.Add(roomBar);
        }

        m_Grid.Reposition();
    }

    /// <summary>
    /// Detaches each bar before Destroy. Unity destroys at the end of the frame, so detaching keeps
    /// m_Grid.Reposition from still counting the old bars.
    /// </summary>
    void DestroyBar()
    {
        foreach (PvRoomBar bar in m_MemberBarList)
        {
            bar.transform.parent = null;

            UnityEngine.Object.Destroy(bar.gameObject);
        }
        
        m_MemberBarList.Clear();
    }


    /// <summary>
    /// Join flow, with the back key locked throughout; every exit path sets m_isBackKey back to
    /// true. The steps run in order: re-check the room, check the password, check the GvG guild
    /// limit, reserve, then offer to enter now. Any failed step shows a dialog and stops before the
    /// reservation is made.
    /// </summary>
    IEnumerator ClickJoinButton()
    {
        m_isBackKey = false;
        PvRoomWindowManager mane = PvRoomWindowManager.inst;

        //ここで、残り時間が僅かならロックは飛ばす
        bool finishedFlag = false;

        yield return CommonApi.PvpGetRoomDetailStart((obj) =>
        {
            // Refuses when the room is gone, finished, or has 10 seconds or less left counting
            // duration plus wait. Example: duration 5 and wait 3 gives 8, so the join is refused.
            if (obj == null || obj.Value.finished || obj.Value.duration_sec + obj.Value.waitTime_sec <= 10)
            {
                finishedFlag = true;
            }
        }, m_DetailInfo.room_uid);

        if(finishedFlag)
        {
            yield return GuildManager.CreateOkWindowTask(mane.m_TextDict[86], mane.m_TextDict[87]);
            m_isBackKey = true;
            yield break;
        }


        //暗証番号の入力欄
        if (m_DetailInfo.password != string.Empty)
        {
            // Waits until the modal hides itself, then reads both its OK/cancel result and the
            // typed text before DestroyImmediate. Cancelling ends the flow silently; a mismatch
            // against the room's password shows an error dialog.
            GameObject passObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/PvRoomCreate/PvRoomPassInputWindow");
            PvRoomPassInputWindow passCom = passObj.GetComponent<PvRoomPassInputWindow>();
            passCom.Modal();
            while (passObj.activeSelf == true)
            {
                yield return null;
            }

            bool is_Result = passCom.m_isResult;
            string passInput = passCom.m_Input.label.text;

            UnityEngine.Object.DestroyImmediate(passObj);

            if (is_Result == true)
            {
                if (m_DetailInfo.password != passInput)
                {
                    //入力パス違う場合
                    GameObject OKWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
                    OKWindow OKCom = OKWindow.AddComponent<OKWindow>();
                    OKCom.SetModal();
                    OKCom.SetText(mane.m_TextDict[75], mane.m_TextDict[85]);

                    while (OKWindow.activeSelf == true)
                    {
                        yield return null;
                    }
                    UnityEngine.Object.Destroy(OKWindow);
                    m_isBackKey = true;
                    yield break;
                }
            }
            else
            {
                m_isBackKey = true;
                yield break;
            }
        }

        // GVGなら例の処理
        if (m_DetailInfo.rule.IsGvG())
        {
            bool flag = false;
            // Asks PvController about the guild member join count for this room. A true result
            // blocks the join with a message.
            yield return PvController.IsGuildMemberJoinCount((res) =>
            {
                flag = res;
            }, m_DetailInfo);

            if (flag)
            {
                yield return GuildManager.CreateOkWindowTask(mane.m_TextDict[86], mane.m_TextDict[88]);
                m_isBackKey = true;
                yield break;
            }
        }


        // Unknown is the starting value, so the join counts as successful only if the callback
        // reports GAMEAPIRESULT_OK.
        ServerApiResult result = ServerApiResult.Unknown;

        //自分の状態を見て、リクエスト前チェックを行う。
        yield return CommonApi.PvpReserveStart((obj) =>
        {
            result = obj;
        }, m_RoomID);


        
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // 参加成功

            //ここでタイマー生成
            PvRoomWindowManager.inst.TimeManagerCreate(m_DetailInfo.waitTime_sec, m_DetailInfo.room_uid);

            GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");

            YesNoWindow YNcom = YNWindow.AddComponent<YesNoWindow>();
            YNcom.SetModal();

            YNcom.SetText(mane.m_TextDict[75], mane.m_TextDict[82]);
            YNcom.SetButtonText(mane.m_TextDict[101], mane.m_TextDict[102]);


            while (YNWindow.activeSelf == true)
            {
                yield return null;
            }

            bool result2 = YNcom.m_result;

            UnityEngine.Object.Destroy(YNWindow);

            if (result2)
            {
                // はいの処理

                //領域間システムメッセージ用
                NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;

               CommonApi.PvpEnterMap(m_RoomID);
               PvRoomWindowManager.inst.Close();
               m_ScreenCollider.enabled = false;
                m_isBackKey = true;
                yield break;
            }
            else
            {
                m_isBackKey = true;
                PvRoomWindowManager.inst.Close();
                yield break;
            }

        }else
        {
            // 参加失敗
            GameObject OKWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
            OKWindow OKCom = OKWindow.AddComponent<OKWindow>();
            OKCom.SetModal();

            OKCom.SetText(mane.m_TextDict[75], mane.m_TextDict[76]);

            while (OKWindow.activeSelf == true)
            {
                yield return null;
            }
            UnityEngine.Object.Destroy(OKWindow);
            m_isBackKey = true;
            PvRoomWindowManager.inst.Close();
            yield break;
        }
    }

    /// <summary>
    /// 表示情報更新
    /// </summary>
    void SetInfo()
    {
        // Sets the action button state, titles, rule description, field, team type, member count,
        // page label, countdown and level range. Join mode's button checks run in order:
        // affiliation, then reincarnation and level limits, then capacity. The first check that
        // fails greys it out.
        PvRoomWindowManager mane = PvRoomWindowManager.inst;

        bool isGvG = m_DetailInfo.rule.IsGvG();
        int reincarnationCount = PlayerController.inst.playerStatus.reincarnationCount;

        // 参加するためのボタン管理
        if (m_WindowMode != Mode.Join)
        {
            // 参加以外は常に有効
            m_JoinButtonLabel.color = Color.white;
            m_JoinButtonSprite.color = Color.white;
            m_JoinCollider.enabled = true;
        }
        else if ((m_DetailInfo.TeamType == PvRuleElement.TeamType.IndividualGuild &&
            PlayerController.inst.guildName == string.Empty) ||
            m_DetailInfo.TeamType == PvRuleElement.TeamType.PARTY &&
            PartyManager.inst.IsPartyAffiliation() == false)
        {
            // 個人でギルド未所属、パーティ制で未所属はたたけない
            m_JoinButtonLabel.color = Color.gray;
            m_JoinButtonSprite.color = Color.black;
            m_JoinCollider.enabled = false;
        }
        else if(reincarnationCount < m_DetailInfo.limit_reincarnation_count_min || reincarnationCount > m_DetailInfo.limit_reincarnation_count_max ||
            mane.PlayerLevel < m_DetailInfo.limit_lv_min || mane.PlayerLevel > m_DetailInfo.limit_lv_max)
        {
            // 転成回数か、Lvが制限外
            m_JoinButtonLabel.color = Color.gray;
            m_JoinButtonSprite.color = Color.black;
            m_JoinCollider.enabled = false;
        }
        else if ((m_WindowMode == Mode.Join && isGvG && m_DetailInfo.playerInfoS.Length < 200)
            || (!isGvG && isPvpRoomJoinable()))
        {
            m_JoinButtonLabel.color = Color.white;
            m_JoinButtonSprite.color = Color.white;
            m_JoinCollider.enabled = true;
        }
        else
        {
            m_JoinButtonLabel.color = Color.gray;
            m_JoinButtonSprite.color = Color.black;
            m_JoinCollider.enabled = false;
        }

        //タイトル設定
        PvRuleElement pvRuleElement = GlobalResources.instance.pvRuleData.find(m_DetailInfo.any_master_id);
        // Uses the room name when one is set; otherwise the rule's display name.
        m_LeftTitleLabel.text = !string.IsNullOrEmpty(m_DetailInfo.roomName) ? string.Format(StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_TITLE_INFO_ROOM_NAME), m_DetailInfo.roomName) : pvRuleElement.jpName;
        m_ruleNameLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_TITLE_INFO_RULE), pvRuleElement.jpName);

        //ルール情報
        // バトルルール
        string desc = string.Empty;

        // 説明文
        desc += mane.m_TextDict[62] + "\n\n";
        desc += SetDescRuleSetting();

        desc += mane.m_TextDict[63] + "\n\n" + pvRuleElement.jpDesc;
        m_DescPanel.DescText = desc;


        //フィールド名
        FieldElement field = GlobalResources.instance.fieldData.find(m_DetailInfo.map_no);
        m_FieldNameLabel.text = string.Format("{0}:{1}", mane.m_TextDict[68], field.field_jname);

        //チーム制説明

        string teamName = mane.m_TextDict[44];
        string teamDesc = mane.m_TextDict[70];

        if (m_DetailInfo.TeamType == PvRuleElement.TeamType.PARTY)
        {
            teamName = mane.m_TextDict[45];
            teamDesc = mane.m_TextDict[71];
        }
        else if(m_DetailInfo.TeamType == PvRuleElement.TeamType.IndividualGuild)
        {
            teamName = mane.m_TextDict[46];
            teamDesc = mane.m_TextDict[72];
        }

        m_TeamTypeNameLabel.text = string.Format("{0}:{1}", mane.m_TextDict[69], teamName); ;
        m_TeamTypeDescLabel.text = teamDesc;

        //参加人数
        int maxjoin = m_DetailInfo.rule.IsGvG() ? 200 : m_DetailInfo.maximum_join;
        m_PersonNumLabel.text = string.Format("{0}:{1}/{2}", mane.m_TextDict[56], m_DetailInfo.playerInfoS.Length, maxjoin);

        if (m_PageLabel != null)
        {
            m_PageLabel.text = numPage + "/" + pageMax;
        }

        if(m_PageInputLabel != null)
        {
            m_PageInputLabel.text = numPage.ToString();
        }
        // A non-positive wait means the match is under way. The play countdown is duration plus
        // the (zero or negative) wait. Example: duration 600 and wait -120 leave 480 seconds,
        // shown as 00:08:00.
        if (m_DetailInfo.waitTime_sec <= 0)
        {
            m_TimeCountMode = TimeCountMode.Play;
            m_Time = m_DetailInfo.duration_sec + m_DetailInfo.waitTime_sec;
            int nLogoutTime = Mathf.FloorToInt(m_Time);

            int nSec = nLogoutTime % 60;
            int nMon = ((nLogoutTime - nSec) / 60) % 60;
            int nHou = nLogoutTime / 3600;

            m_TimeLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_TITLE_PLAY_TIME) + string.Format("{0:00}:{1:00}:{2:00}", nHou, nMon, nSec);
        }
        else
        {
            m_TimeCountMode = TimeCountMode.Wait;
            m_Time = m_DetailInfo.waitTime_sec;
            int nLogoutTime = Mathf.FloorToInt(m_DetailInfo.waitTime_sec);

            int nSec = nLogoutTime % 60;
            int nMon = ((nLogoutTime - nSec) / 60) % 60;
            int nHou = nLogoutTime / 3600;

            m_TimeLabel.text = mane.m_TextDict[57] + string.Format(":{0:00}:{1:00}:{2:00}", nHou, nMon, nSec);
        }

        m_LevelLimitLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_TITLE_LEVEL_LIMIT) + string.Format(" {0}:{1}~{2}", "Lv", m_DetailInfo.limit_lv_min, m_DetailInfo.limit_lv_max);
    }

	/// <summary>
	/// Capacity check for non-GvG rooms; GvG rooms always return true here. FREE rooms compare the
	/// member total with maximum_join. Team rooms compare search numbers, treating a team with
	/// search number 0 as open.
	/// </summary>
	bool isPvpRoomJoinable()
	{
		bool isReturn = true; //falseになったら、参加ボタンは無効になる

		//GvGの時は、何かしない
		if (m_DetailInfo.rule.IsGvG())
		{
			//なにもしない
		}
		else
		{
			//個人戦かどうか
			bool isSolo = false;
			if (m_DetailInfo.TeamType == PvRuleElement.TeamType.FREE)
			{
				isSolo = true;
			}

			if (isSolo == true)
			{
				// 参加人数確認
				isReturn = m_DetailInfo.playerInfoS.Length < m_DetailInfo.maximum_join;
			}
			else
			{
				//すでにパーティーに参加しているのかどうか
				if ( (m_DetailInfo.team1_search_no == 0)  
					|| (m_DetailInfo.team2_search_no == 0)
					|| (m_DetailInfo.team1_search_no == m_DetailInfo.search_no)
					|| (m_DetailInfo.team2_search_no == m_DetailInfo.search_no)
					)
				{
					// 参加してないか、自分のパーティー
					if (m_DetailInfo.team1_search_no == m_DetailInfo.search_no)
					{
						isReturn = isPvpTeamJoinable(1);
					}
					else if (m_DetailInfo.team2_search_no == m_DetailInfo.search_no)
					{
						isReturn = isPvpTeamJoinable(2);
					}
					else
					{
						isReturn = true;
					}
				}
				else
				{
					// もうパーティーに参加していて他人だったら軒並み参加不可
					isReturn = false;
				}
			
			}
		}

		return isReturn;
	}
	/// <summary>
	/// Counts members whose team_type cast to int equals the team index, and allows the join below
	/// half the room's maximum. Integer division rounds down: maximum_join 9 gives 4 per team.
	/// </summary>
	bool isPvpTeamJoinable( int _team_idx)
	{
		bool isReturn = true;

		int memberCount_team = 0;
		int maxjoin_team = m_DetailInfo.maximum_join / 2;

		for(int i = 0; i < m_DetailInfo.playerInfoS.Length; i ++ )
		{
			if ((int)m_DetailInfo.playerInfoS[i].team_type == _team_idx)
			{
				memberCount_team++;
			}
		}

		isReturn = (memberCount_team < maxjoin_team);

		return isReturn;
	}
    /// <summary>
    /// ルールの説明文取得
    /// </summary>
    /// <returns></returns>
    string SetDescRuleSetting()
    {
        //テキスト
        PvRoomWindowManager mane = PvRoomWindowManager.inst;

        // Builds the time-limit line, plus the party-limit line for rules that have one, each
        // ending with a blank line. duration_sec / 60 is integer division, so 930 seconds show as
        // 15. Rules not listed return an empty string.
        string desc = string.Empty;

        switch (m_DetailInfo.rule)
        {
            case FieldVsRule.PvpNoLimit:
            case FieldVsRule.PvP:
                

                //スコアモード
                desc += mane.m_TextDict[64] + ":" + (m_DetailInfo.duration_sec / 60).ToString() + mane.m_TextDict[66];
                desc += "\n";

                //パーティー制限数
                desc += mane.m_TextDict[65] + ":" + m_DetailInfo.rule_option + mane.m_TextDict[67];
                desc += "\n";
                desc += "\n";

                break;
            
            case FieldVsRule.PvpGuildNoLimit:
            case FieldVsRule.PvpGuildVillage:
            case FieldVsRule.PvpHell:
            case FieldVsRule.PvpGuildEntryDeleteFcGranDeBattle:
                //スコアモード
                desc += mane.m_TextDict[64] + ":" + (m_DetailInfo.duration_sec / 60).ToString() + mane.m_TextDict[66];
                desc += "\n";

                desc += "\n";

                break;
            case FieldVsRule.PvpGuildEntryDeleteFcGranDe:
                //スコアモード
                desc += mane.m_TextDict[64] + ":" + (m_DetailInfo.duration_sec / 60).ToString() + mane.m_TextDict[66];
                desc += "\n";

                //パーティー制限数
                desc += mane.m_TextDict[65] + ":" + m_DetailInfo.rule_option + mane.m_TextDict[67];
                desc += "\n";
                desc += "\n";
                break;

            case FieldVsRule.PvpPTNoLimit:
            case FieldVsRule.PvpPT:

                //スコアモード
                desc += mane.m_TextDict[64] + ":" + (m_DetailInfo.duration_sec / 60).ToString() + mane.m_TextDict[66];
                desc += "\n";

                //パーティー制限数
                desc += mane.m_TextDict[65] + ":" + m_DetailInfo.rule_option + mane.m_TextDict[67];
                desc += "\n";
                desc += "\n";
                break;

            case FieldVsRule.PvpSurvive:
            case FieldVsRule.PvpMonsterNorma:
                //スコアモード
                desc += mane.m_TextDict[64] + ":" + (m_DetailInfo.duration_sec / 60).ToString() + mane.m_TextDict[66];
                desc += "\n";
                desc += "\n";
                break;
        }

        return desc;
    }

    /// <summary>
    /// 削除をタップした時
    /// </summary>
    IEnumerator ClickRemove()
    {
        // Asks for confirmation and then calls PvpCancelStart. On success it shows a notice,
        // destroys any running PvStartTimer so its countdown ends with the reservation, and closes
        // the window. On failure it shows an error and leaves the window open.
        m_isBackKey = true;
        PvRoomWindowManager mane = PvRoomWindowManager.inst;

        GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");

        YesNoWindow YNcom = YNWindow.AddComponent<YesNoWindow>();
        YNcom.SetModal();

        YNcom.SetText(mane.m_TextDict[77], mane.m_TextDict[80]);

         YNcom.SetButtonText(mane.m_TextDict[81],mane.m_TextDict[99]);


        while (YNWindow.activeSelf == true)
        {
            yield return null;
        }

        bool result = YNcom.m_result;

        UnityEngine.Object.Destroy(YNWindow);

        if (result == true)
        {
            ServerApiResult serverResult = ServerApiResult.GAMEAPIRESULT_OK;

            yield return CommonApi.PvpCancelStart((obj) =>
            {
                serverResult = obj;
            }, m_RoomID);


            if (serverResult == ServerApiResult.GAMEAPIRESULT_OK)
            {
                // 退出成功
                GameObject OKWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
                OKWindow OKCom = OKWindow.AddComponent<OKWindow>();
                OKCom.SetModal();

                OKCom.SetText(mane.m_TextDict[77], mane.m_TextDict[78]);

                while (OKWindow.activeSelf == true)
                {
                    yield return null;
                }
                UnityEngine.Object.Destroy(OKWindow);

                //削除した時、時間制限も削除

                if (PvStartTimer.inst)
                {
                    PvStartTimer.inst.Destroy();
                }

                m_isBackKey = true;
                PvRoomWindowManager.inst.Close();
                yield break;

            }
            else
            {
                // 退出失敗
                GameObject OKWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
                OKWindow OKCom = OKWindow.AddComponent<OKWindow>();
                OKCom.SetModal();

                OKCom.SetText(mane.m_TextDict[77], mane.m_TextDict[79]);

                while (OKWindow.activeSelf == true)
                {
                    yield return null;
                }
                UnityEngine.Object.Destroy(OKWindow);
                m_isBackKey = true;
                yield break;
            }

        }
        else
        {
            m_isBackKey = true;
            yield break;
        }
    }

    /// <summary>
    /// Enters or watches the room. QuickIn reserves first and creates the start timer. Join mode
    /// (watching) asks for the password, or for confirmation in an open room. Remove mode goes
    /// straight on. In every mode the room is then re-fetched, and entry happens only if it still
    /// exists.
    /// </summary>
    IEnumerator ClickFieldIn()
    {
        m_isBackKey = true;

        PvpRoomDetailInfo? info = null;
        PvRoomWindowManager mane = PvRoomWindowManager.inst;

		//観戦と、パスないなら確認がある
		if (m_WindowMode == Mode.QuickIn)
		{
				//観戦時は、ここで一応予約して予約時間があってるかどうかもチェック
				ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;

				yield return CommonApi.PvpReserveStart((obj) =>
				{
					result = obj;
				}, m_RoomID);

				// Only a successful reservation continues to the map; any other result shows an
				// error and stops, leaving the window open.
				if (result == ServerApiResult.GAMEAPIRESULT_OK)
				{
					// 参加成功

					//ここでタイマー生成
					PvRoomWindowManager.inst.TimeManagerCreate(m_DetailInfo.waitTime_sec, m_DetailInfo.room_uid);
				}
				else
				{
					// 参加失敗
					GameObject OKWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
					OKWindow OKCom = OKWindow.AddComponent<OKWindow>();
					OKCom.SetModal();
					OKCom.SetText(mane.m_TextDict[75], mane.m_TextDict[86]);

					while (OKWindow.activeSelf == true)
					{
						yield return null;
					}
					UnityEngine.Object.Destroy(OKWindow);
					m_isBackKey = true;
					yield break;
				}


		}else if(m_WindowMode == Mode.Join)
		{

			//暗証番号の入力欄
			if (m_DetailInfo.password != string.Empty)
			{
				GameObject passObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomPassInputWindow");
				PvRoomPassInputWindow passCom = passObj.GetComponent<PvRoomPassInputWindow>();
				passCom.Modal();
				while (passObj.activeSelf == true)
				{
					yield return null;
				}

				bool is_Result = passCom.m_isResult;
				string passInput = passCom.m_Input.label.text;

				UnityEngine.Object.DestroyImmediate(passObj);

				if (is_Result == true)
				{
					if (m_DetailInfo.password != passInput)
					{
						//入力パス違う場合
						GameObject OKWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PlayerTower/EditTowerMember/OKWindow");
						OKWindow OKCom = OKWindow.AddComponent<OKWindow>();
						OKCom.SetModal();

						OKCom.SetText(mane.m_TextDict[75], mane.m_TextDict[85]);

						while (OKWindow.activeSelf == true)
						{
							yield return null;
						}
						UnityEngine.Object.Destroy(OKWindow);
						m_isBackKey = true;
						yield break;
					}

				}
				else
				{
					m_isBackKey = true;
					yield break;
					
				}
			}


			//公開ならここで監察可否確認ウィンドウ
			else
			{
				GameObject YNWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/JobWindow/YesNoWindow");

				YesNoWindow YNcom = YNWindow.AddComponent<YesNoWindow>();
				YNcom.SetModal();

				YNcom.SetText(StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CONFIRMATION_TITLE) , StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CONFIRMATION_MESSAGE));
				YNcom.SetButtonText(mane.m_TextDict[101],mane.m_TextDict[102]);

				while (YNWindow.activeSelf == true)
				{
					yield return null;
				}

				bool isOK = YNcom.m_result;

				UnityEngine.Object.Destroy(YNWindow);

				if(!isOK)
				{
					m_isBackKey = true;
					yield break;
				}
			}
		}

        // The room is read again right before entering, so a room that closed during the dialogs
        // shows a not-found message in place of a map change.
        yield return CommonApi.PvpGetRoomDetailStart((obj) =>
        {
            info = obj;

        }, m_RoomID);

      
        if (info != null)
        {
            //領域間システムメッセージ用
            NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;

            CommonApi.PvpEnterMap(m_DetailInfo.room_uid);
        }
        else
        {
            // 部屋が無い場合
            GameObject OKWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
            OKWindow OKCom = OKWindow.AddComponent<OKWindow>();
            OKCom.SetModal();

            OKCom.SetText(mane.m_TextDict[73], mane.m_TextDict[74]);

            while (OKWindow.activeSelf == true)
            {
                yield return null;
            }

            UnityEngine.Object.Destroy(OKWindow);
        }

        // Reached after either entering the map or showing the not-found message, so the window
        // closes in both cases.
        PvRoomWindowManager.inst.Close();
        m_ScreenCollider.enabled = false;
        m_isBackKey = true;
        yield break;
    }

    /// <summary>
    /// 情報が無い時
    /// </summary>
    void ResetInfo()
    {
        // Called when the room cannot be loaded. It clears the title, description and member
        // count, and removes the bars.
        m_LeftTitleLabel.text = string.Empty;
        m_DescPanel.DescText = string.Empty;
        m_PersonNumLabel.text = string.Empty;

        DestroyBar();
    }
    /// <summary>
    /// Starts the guild-label coroutine on this MonoBehaviour and returns its Coroutine handle.
    /// </summary>
    Coroutine GuildLabelSet(PvRoomBar bar,PvpRoomPalyerInfo playerInfo)
    {
        return StartCoroutine(guildLabelSet(bar, playerInfo));
    }
    /// <summary>
    /// ギルド名のセット
    /// </summary>
    /// <returns></returns>
    IEnumerator guildLabelSet(PvRoomBar bar, PvpRoomPalyerInfo playerInfo)
    {
        //　キャラクター情報を受け取る
        GetCharacterProfileRespons res = null;
        // Requests the member's profile and waits, one frame at a time, for a response whose
        // character_no matches. The handler is removed once it arrives. Because several bars can
        // wait at once, the character_no filter keeps each bar from taking another member's
        // profile.
        NetManager.inst.SendPacket(new GetCharacterProfileRequest(playerInfo.character_no), true);
        PacketRecieveHandler handler = (packetType, packet) =>
        {
            if (packet is GetCharacterProfileRespons &&
                   ((GetCharacterProfileRespons)packet).info.character_no == playerInfo.character_no)
            {
                res = (GetCharacterProfileRespons)packet;
            }
        };
        NetManager.inst.packetRecieveEvent += handler;
        while (res == null) yield return null;
        NetManager.inst.packetRecieveEvent -= handler;


        //　リスト項目表示
        string guildName = res.info.guild_name;

        bar.Label.text = guildName + " " +
                                        playerInfo.name +
                                        " Lv:" + playerInfo.base_lv.ToString() + " " + GlobalResources.instance.featuresData.GetShortName(playerInfo.feature_no);
    }

    /// <summary>
    /// Switches to the GvG layout. It hides the team description, moves and resizes the bar panel,
    /// frame, scroll bar and grid, and creates the page buttons wired to this window. It resets to
    /// page 1 and computes pageMax as the member count divided by maxBarCount, rounded up, with a
    /// minimum of 1.
    /// </summary>
    void GvgWindowSet()
    {
        m_TeamTypeDescLabel.gameObject.SetActive(false);
        m_TeamTypeDescFrame.gameObject.SetActive(false);

        UIPanel panel = m_BarPanel.panel;
        panel.clipRange = new Vector4(panel.clipRange.x, 70.0f, panel.clipRange.z, 400);

        Transform frame = base.transform.Find("BarFrame");
        frame.localPosition = new Vector3(frame.localPosition.x, 70, frame.localPosition.z);
        frame.localScale = new Vector3(frame.localScale.x, 400, frame.localScale.z);

        m_BarPanel.verticalScrollBar.transform.localPosition = new Vector3(530, 270, 0);
        m_BarPanel.verticalScrollBar.transform.Find("Background").localScale = new Vector3(30, 400, 1);

        m_Grid.transform.localPosition = new Vector3(260, 220, 0);

        // Each child with a collider gets a UiComponentControl so its clicks and submits reach
        // OnChildClick and OnChildSubmit. PageLabel and PageInput are kept for page display.
        m_PageButtonObj = CommonApiBase.CreateUi("UI Root (2D)/PvRoomDetailWindow", "ui/PvRoomCreate/PageButtonSet");

        foreach (Transform child in m_PageButtonObj.transform)
        {
            // ボタン作成、ページ名取得
            if (child.GetComponent<Collider>() != null)
            {
                UiComponentControl uiCtrl = child.gameObject.AddComponent<UiComponentControl>();
                uiCtrl.panelControll = this;
            }

            if (child.name == "PageLabel")
            {
                m_PageLabel = child.GetComponent<UILabel>();
            }
            else if (child.name == "PageInput")
            {
                m_PageInputLabel = child.GetComponent<UIInput>();
            }
        }
        numPage = 1;

        int memberCount = m_DetailInfo.playerInfoS.Length;

        // Example: 23 members give 23 / 10 = 2 with remainder 3, so pageMax becomes 3. Zero
        // members give 0, which the next check raises to 1.
        pageMax = (memberCount / maxBarCount);

        if (memberCount % maxBarCount > 0)
        {
            pageMax++;
        }
        if (pageMax == 0)
        {
            pageMax++; ;
        }
    }

    //初期化
    void NormalWindowSet()
    {
        // Restores the non-GvG layout: a clip centred at y -50 with height 400 and the grid at y
        // 100. It removes any page buttons left from a previous GvG room.
        m_TeamTypeDescLabel.gameObject.SetActive(true);
        m_TeamTypeDescFrame.gameObject.SetActive(true);


        UIPanel panel = m_BarPanel.panel;
        panel.clipRange = new Vector4(260, -50, 500, 400);

        Transform frame = base.transform.Find("BarFrame");
        frame.localPosition = new Vector3(frame.localPosition.x, -50, frame.localPosition.z);
        frame.localScale = new Vector3(frame.localScale.x, 400);

        m_BarPanel.verticalScrollBar.transform.localPosition = new Vector3(530, 150, 0);
        m_BarPanel.verticalScrollBar.transform.Find("Background").localScale = new Vector3(30, 400, 1);

        m_Grid.transform.localPosition = new Vector3(260, 100, 0);

        if (m_PageButtonObj != null)
        {
            UnityEngine.Object.Destroy(m_PageButtonObj);
        }
    }

    //表示バー管理
    void CreateBar(int _page)
    {
        // Builds only the bars for one GvG page, after the same scroll reset as CreateBar(), with
        // a clip centre of 70 to match GvgWindowSet. BarNo keeps the member's index in the full
        // list, not its index on the page.
        DestroyBar();

        m_BarPanel.ResetPosition();

        var panel = m_BarPanel.gameObject.GetComponent<UIPanel>();
        panel.clipRange = new Vector4(panel.clipRange.x, 70, panel.clipRange.z, 400);
        panel.gameObject.transform.localPosition = new Vector3(panel.transform.localPosition.x, 0); ;
        SpringPanel springPanel = m_BarPanel.GetComponent<SpringPanel>();
        if (springPanel != null)
        {
            springPanel.enabled = false;
        }
        m_BarPanel.verticalScrollBar.scrollValue = 0;

        UIPanel parentPanel = m_BarPanel.gameObject.GetComponent<UIPanel>();
        // For the GvG layout, clip y 70, height 400 and grid y 220 give (70 - 200 - 220, 70 + 200
        // - 220) = (-350, 50), the same bounds as the normal layout.
        Vector2 offsetY = new Vector2(parentPanel.clipRange.y - parentPanel.clipRange.w / 2.0f - m_Grid.transform.localPosition.y,
            parentPanel.clipRange.y + parentPanel.clipRange.w / 2.0f - m_Grid.transform.localPosition.y);

        // Example: with 23 members, page 3 starts at index 20, and 23 - 20 = 3 is below the cap of
        // 10, so members 20 to 22 are shown.
        int startNum = (_page - 1) * maxBarCount;
        int count = m_DetailInfo.playerInfoS.Length - startNum;

        if (count > maxBarCount)
        {
            count = maxBarCount;
        }

        for (int i = startNum; i < startNum+count; ++i)
        {
            GameObject bar_go = CommonApiBase.CreateUi("UI Root (2D)", "ui/PvRoomCreate/PvRoomBar", true);
            PvRoomBar roomBar = bar_go.GetComponent<PvRoomBar>();
            bar_go.transform.parent = m_Grid.gameObject.transform;
            UiComponentControl com = bar_go.AddComponent<UiComponentControl>();
            com.panelControll = this;

            if (!m_DetailInfo.rule.IsGvG())
            {
                roomBar.Label.text = m_DetailInfo.playerInfoS[i].name +
                                                " Lv:" + m_DetailInfo.playerInfoS[i].base_lv.ToString() + " " + GlobalResources.instance.featuresData.GetShortName(m_DetailInfo.playerInfoS[i].feature_no);
            }
            else
            {
                GuildLabelSet(roomBar, m_DetailInfo.playerInfoS[i]);
            }

            roomBar.BarNo = i;
            roomBar.ColOffPos = new Vector2(offsetY.x, offsetY.y);

            m_MemberBarList.Add(roomBar);
        }

        m_Grid.Reposition();
    }

    /// <summary>
    /// Does nothing when there is only one page. Otherwise it wraps out-of-range pages, so 0
    /// becomes pageMax and pageMax + 1 becomes 1, then rebuilds the bars and both page labels.
    /// </summary>
    void PageUpdate(int in_page)
    {
        if (pageMax <= 1)
        {
            return;
        }

        int checkPage = in_page;

        // ループさせる

        if (checkPage < 1)
        {
            checkPage = pageMax;
        }
        else if (checkPage > pageMax)
        {
            checkPage = 1;
        }

        //ページのバー更新

        numPage = checkPage;

        CreateBar(numPage);

        m_PageLabel.text = numPage + "/" + pageMax;

        m_PageInputLabel.text = numPage.ToString();
    }

    /// <summary>
    /// Only the page number field's submit is handled; other submits are ignored.
    /// </summary>
    public override void OnChildSubmit(GameObject component)
    {
        if (component.name == "PageInput")
        {
            //マルチのボタン
            SubmitTask();
        }
    }

    /// <summary>
    /// Parses the typed page and clamps it to the range 1 to pageMax, or uses 1 when the text is
    /// not a number. Example: with 3 pages, 7 becomes 3. It updates the labels and then rebuilds
    /// through PageUpdate.
    /// </summary>
    void SubmitTask()
    {
        int page;
        //入力文字取得
        if (int.TryParse(m_PageInputLabel.text, out page))
        {
            if (page > pageMax)
            {
                page = pageMax;
            }
            else if (page < 1)
            {
                page = 1;
            }

            numPage = page;
            m_PageLabel.text = numPage + "/" + pageMax;
            m_PageInputLabel.text = numPage.ToString();
        }
        else
        {
            numPage = 1;
            m_PageLabel.text = numPage + "/" + pageMax;
            m_PageInputLabel.text = numPage.ToString();
        }

        PageUpdate(numPage);
    }

    /// <summary>
    /// Creates the cursor-style focus controller for this window. Init later refreshes its targets
    /// with SetParts once bars exist.
    /// </summary>
    void SetFocus()
    {
        //フォーカス設定
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
    }

    /// <summary>
    /// Orders cursor focus targets: description parts, the action button, the back button, each
    /// current bar, then the left arrow, page input and right arrow when paging exists, and finally
    /// the field-in button.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        // バー以外
        List<GameObject> list = new List<GameObject>();

        // 説明文
        list.AddRange(m_DescPanel.GetFocusObjList());

        //参加ボタン
        list.Add(m_JoinButtonLabel.transform.parent.gameObject);

        //戻るボタン
        list.Add(m_BackButtonLabel.transform.parent.gameObject);

        foreach (PvRoomBar bar in m_MemberBarList)
        {
            list.Add(bar.gameObject);
        }

        if(m_PageButtonObj != null)
        {
            //矢印
            list.Add(m_PageButtonObj.transform.Find("LeftButton").gameObject);
            //ページの番号入力
            list.Add(m_PageButtonObj.transform.Find("PageInput").gameObject);
            //矢印
            list.Add(m_PageButtonObj.transform.Find("RightButton").gameObject);
        }

        //フィールドボタン
        list.Add(m_FieldInButtonLabel.transform.parent.gameObject);

        return list;
    }
}
