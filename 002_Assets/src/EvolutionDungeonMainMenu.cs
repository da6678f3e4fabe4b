/*
 * Drives the evolution dungeon menu panel, which switches between two paged lists: rooms that are
 * recruiting and dungeons that spend tries. Init loads the server time, the recruiting rooms and
 * the try dungeon list into EvolutionDungeonMenuManager, then shows the recruiting tab. The tab
 * buttons and the page control both route through UpdateBar, which fills a fixed pool of BAR_MAX
 * bars from the manager's lists for the current page. Each frame, Update refreshes the timer
 * labels and greys out the DP repair button once the try count reaches TRY_MAX. Pad focus links
 * are rebuilt after every page change.
 */
using System.Collections;
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;
using System.Collections.Generic;
using System;

public class EvolutionDungeonMainMenu : UiPanelControl
{
    #region Constant member

    /// <summary>
    /// Size of the bar pool and also the page size, so page n shows list entries (n-1)*10 through
    /// n*10-1.
    /// </summary>
    private const int BAR_MAX = 10;

    #endregion

    #region Serialize member

    /// <summary> ページ切り替え </summary>
    [SerializeField]
    private BarPageControl m_BarPageCtrl;
    /// <summary> 余りのタイマー </summary>
    [SerializeField]
    private UILabel m_TryCountLabel;
    /// <summary> 試行回数回復までの時間 </summary>
    [SerializeField]
    private UILabel m_TryRepairLabel;
    /// <summary> 試行回数ボタン(SpriteColor用) </summary>
    [SerializeField]
    private UISprite m_TrySprite;
    /// <summary> 募集中ボタン(SpriteColor用) </summary>
    [SerializeField]
    private UISprite m_RecruitSprite;
    /// <summary> 試行回数ボタン(コンポーネント機能用) </summary>
    [SerializeField]
    private BoxCollider m_TryButtonCol;
    /// <summary> 募集中ボタン(コンポーネント機能用) </summary>
    [SerializeField]
    private BoxCollider m_RecruitingButtonCol;

    #endregion

    #region private member

    /// <summary>
    /// Cleared while GetEvoDungeonInfo is talking to the server so OnBackKey cannot close the panel
    /// mid-load, and set again once loading finishes.
    /// </summary>
    private bool m_isBackKey;

    /// <summary>
    /// Decides which manager list UpdateBar reads and how ClickBar reads a clicked bar;
    /// ClickRecruit and ClickTry keep it in step with the tab colours and colliders.
    /// </summary>
    private DISP_BAR_KIND m_DispBarKind;

    /// <summary>
    /// Try count at which the repair button is greyed out; Awake replaces it with the DP_MAX
    /// constant and keeps 100 when that constant is absent.
    /// </summary>
    private int TRY_MAX = 100;

    private enum DISP_BAR_KIND
    {
        RECRUIT,    // 募集中
        TRY         // 試行回数消化
    };

    /// <summary>
    /// Color32 channels are RGBA, so the selected tab gets a green tint at about half alpha while
    /// the other tab stays plain white.
    /// </summary>
    private static readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 128);
    private static readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);

    #endregion
    #region 初期化

    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    [SerializeField]
    private UILabel m_LeftTitleLabel;

    [SerializeField]
    private UILabel m_RightTitleLabel;

    /// <summary>
    /// Right title text per tab, index 0 for recruiting and 1 for tries; SetText overwrites both
    /// entries from the string table before they are read.
    /// </summary>
    private string[] RIGHT_TITLE_STR = { "aa", "bb" };

    [SerializeField]
    private UILabel m_RecruitButtonLabel;

    [SerializeField]
    private UILabel m_TryButtonLabel;

    [SerializeField]
    private UILabel m_CloseButtonLabel;

    [SerializeField]
    private UILabel m_DPRepairButtonLabel;

    [SerializeField]
    private UISprite m_DPRepairButtonSprite;

    [SerializeField]
    private Collider m_DPRepairButtonCollider;
    #endregion
    /// <summary>
    /// Pool of bar instances that CreateBar makes once and that is reused for every page and both
    /// tabs; it stays empty until the first UpdateBar.
    /// </summary>
    private List<EvolutionDungeonMenuBar> m_BarList;
    private UIFocusableComponent m_FocusCom;

    protected override void Awake()
    {
        base.Awake();
        SetText();

        m_isBackKey = true;
        m_TrySprite.color = NON_SELECT_COLOR;
        // The panel starts on the recruiting tab, which matches m_DispBarKind below.
        m_RecruitSprite.color = SELECT_COLOR;

        m_BarList = new List<EvolutionDungeonMenuBar>();
        m_DispBarKind = DISP_BAR_KIND.RECRUIT;       // 初期は募集中リストを表示
        // The page arrows and page input call back here, so every page change refills the bars.
        m_BarPageCtrl.UpdateFunc = (nowPage) => { UpdateBar(nowPage); };
        m_ScrollBarPanel.BarClickFunc = (obj) => { ClickBar(obj); };
        var ret = GlobalResources.instance.constData.GetIntValueTry(GameConstants.DP_MAX);
        TRY_MAX = ret.HasValue ? ret.Value : 100;

        // Focus is built before any bar exists, so at first it covers only the buttons and page
        // controls; the later SetParts calls bring in the bars.
        SetFocus();
    }

    void Update()
    {
        string timeLabel = string.Empty;
        string repairLabel = string.Empty;
        // The manager fills both strings by reference; they start empty, so the labels are cleared
        // if it writes nothing.
        EvolutionDungeonMenuManager.Instance.TimeUpdate(ref timeLabel, ref repairLabel);
        m_TryRepairLabel.text = repairLabel;
        m_TryCountLabel.text = timeLabel;

        //回数 max の時はボタンを灰色にする
        isRepairButton();
    }

    /// <summary>
    /// Loads both lists and then opens the recruiting tab; after that the bars exist, so the focus
    /// list is set again with them included.
    /// </summary>
    public IEnumerator Init()
    {
        // 募集中リストを取得する
        yield return GetEvoDungeonInfo();
        // ClickRecruit reaches UpdateBar, which creates the bar pool on first use, so m_BarList is
        // filled by the SetParts call below.
        ClickRecruit();
        // 試行回数max ならリペアボタンを灰色に
        isRepairButton();

        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    /// <summary>
    /// Loads every visible caption from the string table and fills RIGHT_TITLE_STR, which the tab
    /// handlers switch between; Awake runs it before any label is read.
    /// </summary>
    private void SetText()
    {
        RIGHT_TITLE_STR[0] = StringTable.GetStringTable((StringTable.TableData)2989);
        RIGHT_TITLE_STR[1] = StringTable.GetStringTable((StringTable.TableData)2991);

        m_LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2986);
        m_RightTitleLabel.text = RIGHT_TITLE_STR[0];
        m_RecruitButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2989);
        m_TryButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2990);
        m_CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3014);
        m_DPRepairButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2996);
    }

    //dp修理ボタンの灰色切+り替え回数ｍａｘ時
    public void isRepairButton()
    {
        // The button is greyed and disabled at or above TRY_MAX: with TRY_MAX 100, a TryNum of 100
        // greys it and 99 restores it. Update calls this every frame, so each branch returns early
        // when the collider already shows the target state, and the colours are written only on a
        // change.
        if (EvolutionDungeonMenuManager.Instance.TryNum >= TRY_MAX)
        {

            if (m_DPRepairButtonCollider.enabled == false)
            {
                return;
            }
            m_DPRepairButtonLabel.color = UnityEngine.Color.gray;
            m_DPRepairButtonSprite.color = UnityEngine.Color.gray;
            m_DPRepairButtonCollider.enabled = false;
        }
        else
        {
            if (m_DPRepairButtonCollider.enabled == true)
            {
                return;
            }
            m_DPRepairButtonLabel.color = UnityEngine.Color.white;
            m_DPRepairButtonSprite.color = UnityEngine.Color.white;
            m_DPRepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
        }
    }
    /// <summary>
    /// 子オブジェクトがクリックされた時の処理を記述する
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        // Dispatches on the child GameObject's name, so a button renamed in the scene falls into
        // the default case and does nothing.
        switch (component.name)
        {
            case "RecruitingButton": ClickRecruit(); break;
            case "TryButton": ClickTry(); break;
            case "CloseButton": ClickClose(); break;
            // Repair runs as a coroutine because the path without an item waits on a confirmation
            // window.
            case "DPRepairButton": StartCoroutine(DPRepairButton()); break;
            default: break;
        }
    }

    private IEnumerator DPRepairButton()
    {
        // With a repair item in the bag, the manager's confirmation window takes over and this
        // coroutine ends at once.
        if (EvolutionDungeonMenuManager.Instance.IsHaveRepairItem() == true)
        {
            // 所持していれば使用するかの確認画面
            EvolutionDungeonMenuManager.Instance.ChangeTryFailWindow(null, this.gameObject, false);
            yield break;
        }
        else
        {
            // アイテム未所持の場合はDP修理キットが置いてあるショップへ飛ばす確認ウィンドウを出す

            this.gameObject.SetActive(false);
            // The panel is hidden while the OK window is up. The callback ignores flag and either
            // opens the shop buy menu or, when the platform setting skips that shop, shows the
            // panel again.
            yield return OkWindowExec.Create((flag) =>
            {
                if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
                {
                    AcShopItemBuyMenu.Create((_res, _bag) =>
                    {
                        // 購入していた場合は回数回復の確認ウィンドウを出す
                        if (_res == true)
                        {
                            // After a purchase the panel stays hidden while the manager opens the
                            // window for using the bought item from _bag; an unsuccessful purchase
                            // shows the panel again.
                            EvolutionDungeonMenuManager.Instance.ChangeDPRepairUseWindow(_bag);
                        }
                        else
                        {
                            this.gameObject.SetActive(true);
                        }
                    }, AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair, StringTable.GetStringTable((StringTable.TableData)2996));
                }
                else
                {
                    this.gameObject.SetActive(true);
                }

            }, StringTable.GetStringTable((StringTable.TableData)2996), StringTable.GetStringTable((StringTable.TableData)2998));
        }
    }

    /// <summary>
    /// バックキーが押された時の処理を記述する
    /// </summary>
    public override void OnBackKey()
    {
        // Ignored while data is loading; see m_isBackKey.
        if (m_isBackKey)
        { ClickClose(); }
    }

    /// <summary>
    /// バーがクリックされた時の処理を記述する
    /// </summary>
    /// <param name="component"></param>
    private void ClickBar(GameObject component)
    {
        // A recruiting bar carries a room whose mission_no is looked up in the dungeon table,
        // while a try bar carries the dungeon itself; if no dungeon is found, the click does
        // nothing.
        EvolutionDungeonElement dungeonInfo = null;

        // 一覧の種類で表示対象情報を分ける
        if (m_DispBarKind == DISP_BAR_KIND.RECRUIT)
        {
            var roomInfo = component.GetComponent<EvolutionDungeonMenuBar>().RoomInfo;
            dungeonInfo = GlobalResources.instance.evoDungeonData.find(roomInfo.mission_no);
        }
        else
        {
            dungeonInfo = component.GetComponent<EvolutionDungeonMenuBar>().DungeonInfo;
        }
        if (dungeonInfo == null) { return; }

        // 進化ダンジョンの準備ができていない時は進入できず準備するか聞く
        if (dungeonInfo.pet_box_check && !EvolutionDungeonMenuManager.Instance.isPetBoxEmpty)
        {
            // The panel hides behind the message window, and closing that window shows the panel
            // again; no dungeon is entered.
            this.gameObject.SetActive(false);
            var okWindow = OkWindowExec.Create(res => { this.gameObject.SetActive(true); },
                StringTable.GetStringTable((StringTable.TableData)2999), StringTable.GetStringTable((StringTable.TableData)3000));
        }
        else
        {
            if (m_DispBarKind == DISP_BAR_KIND.RECRUIT)
            {
                var roomInfo = component.GetComponent<EvolutionDungeonMenuBar>().RoomInfo;
                // A room_uid of 0 marks a bar without a real room, which is the value BarInfoReset
                // writes, so such a bar does nothing when clicked.
                if (roomInfo.room_uid != 0)
                {

                    // 入室処理
                    EvolutionDungeonMenuManager.Instance.ChangeRecruitWindow(roomInfo);
                }
            }
            else
            {
                // 進行
                EvolutionDungeonMenuManager.Instance.ChangeDetailWindow(dungeonInfo);
            }
        }
    }
    /// <summary>
    /// 募集中ボタンがクリックされたら
    /// </summary>
    private void ClickRecruit()
    {
        m_TrySprite.color = NON_SELECT_COLOR;
        m_RecruitSprite.color = SELECT_COLOR;

        // The active tab's collider is turned off so it cannot be clicked again to reload the same
        // list, and the other tab's collider is turned back on.
        m_TryButtonCol.enabled = true;
        m_RecruitingButtonCol.enabled = false;
        m_DispBarKind = DISP_BAR_KIND.RECRUIT;
        m_RightTitleLabel.text = RIGHT_TITLE_STR[0];

        DispRecrutingList();
    }
    /// <summary>
    /// 試行回数ボタンがクリックされたら
    /// </summary>
    private void ClickTry()
    {
        m_TrySprite.color = SELECT_COLOR;
        m_RecruitSprite.color = NON_SELECT_COLOR;

        // Mirror of ClickRecruit: the try tab becomes the tab that cannot be clicked.
        m_TryButtonCol.enabled = false;
        m_RecruitingButtonCol.enabled = true;
        m_DispBarKind = DISP_BAR_KIND.TRY;
        m_RightTitleLabel.text = RIGHT_TITLE_STR[1];

        DispTryBarList();
    }
    /// <summary>
    /// とじるボタンがクリックされたら
    /// </summary>
    private void ClickClose()
    {
        // Closing hands control to the manager, which goes back to dungeon selection.
        EvolutionDungeonMenuManager.Instance.BackDungeonSelect();
    }

    /// <summary>
    /// 募集中一覧
    /// </summary>
    private void DispRecrutingList()
    {
        // Showing a list always returns to page 1.
        m_BarPageCtrl.NowPage = 1;
        // Page count is a ceiling division with at least one page. 25 rooms give 25/10+1 = 3
        // pages; 20 rooms give 3, then 20%10 == 0 drops it to 2; 0 rooms give 1, and the pageMax
        // != 1 check keeps it at 1 so the placeholder bar has a page.
        int pageMax = (EvolutionDungeonMenuManager.Instance.RecruitInfoList.Count / BAR_MAX) + 1;
        if (pageMax != 1)
        {
            if (EvolutionDungeonMenuManager.Instance.RecruitInfoList.Count % BAR_MAX == 0) { pageMax--; }
        }
        m_BarPageCtrl.MaxPage = pageMax;
        UpdateBar(m_BarPageCtrl.NowPage);
    }
    /// <summary>
    /// 試行回数一覧
    /// </summary>
    private void DispTryBarList()
    {
        m_BarPageCtrl.NowPage = 1;
        // Same ceiling division as the recruiting list but without the single-page check: 15
        // dungeons give 2 pages, 10 give 1, and 0 give 0.
        int pageMax = (EvolutionDungeonMenuManager.Instance.TryDungeonInfoList.Count / BAR_MAX) + 1;
        if (EvolutionDungeonMenuManager.Instance.TryDungeonInfoList.Count % BAR_MAX == 0) { pageMax--; }
        m_BarPageCtrl.MaxPage = pageMax;
        UpdateBar(m_BarPageCtrl.NowPage);
    }
    /// <summary>
    /// バーの生成が必要か判断する
    /// </summary>
    private void UpdateBar(int nowPage)
    {
        // The pool is created on the first call, so the bars exist before the loops index
        // m_BarList[0] to m_BarList[9].
        if (m_BarList.Count == 0)
        {
            CreateBar();
        }

        // Page 1 starts at index 0 and page 3 at index 20.
        int startIdx = (nowPage - 1) * BAR_MAX;
        // 募集中ダンジョンリスト
        if (m_DispBarKind == DISP_BAR_KIND.RECRUIT)
        {
            // スクロールできるリストを生成して表示を変更する
            int nowStartIdx = startIdx;
            for (int i = 0; i < BAR_MAX; i++)
            {
                // Slots past the end of the list are hidden: 25 rooms on page 3 fill bars 0 to 4
                // with rooms 20 to 24 and hide bars 5 to 9.
                if (nowStartIdx + i < EvolutionDungeonMenuManager.Instance.RecruitInfoList.Count)
                {
                    m_BarList[i].gameObject.SetActive(true);
                    m_BarList[i].RoomInfo = EvolutionDungeonMenuManager.Instance.RecruitInfoList[nowStartIdx + i];
                }
                else
                {
                    m_BarList[i].gameObject.SetActive(false);
                }
            }
            // 雇用が存在しなければ
            if (EvolutionDungeonMenuManager.Instance.RecruitInfoList.Count == 0)
            {
                // With no rooms, every bar was just hidden, so the first bar is shown again as a
                // placeholder row.
                m_BarList[0].gameObject.SetActive(true);
                m_BarList[0].SetNoneBar();
            }
        }
        // 試行回数消化ダンジョンリスト
        else
        {
            // スクロールできるリストを生成して表示を変更する
            int nowStartIdx = startIdx;
            for (int i = 0; i < BAR_MAX; i++)
            {
                if (nowStartIdx + i < EvolutionDungeonMenuManager.Instance.TryDungeonInfoList.Count)
                {
                    m_BarList[i].gameObject.SetActive(true);
                    m_BarList[i].DungeonInfo = EvolutionDungeonMenuManager.Instance.TryDungeonInfoList[nowStartIdx + i];
                    // Try bars also get a remaining-time label computed from the manager's current
                    // time.
                    m_BarList[i].UpdateRemainingTime(EvolutionDungeonMenuManager.Instance.NowTime); //ここでremainingTimeDataUpdate
                }
                else
                {
                    m_BarList[i].gameObject.SetActive(false);
                }
            }
        }
        // After refilling, the scroll returns to the top, the focus list is replaced to match the
        // bars, and the pad links are rebuilt.
        m_ScrollBarPanel.ScrollReset();
        m_FocusCom.SetParts(GetFocusObjList(), false);
        UpdateFocusLink();
    }

    /// <summary>
    /// Loads in a fixed order: first the current time, which UpdateBar later passes to each try
    /// bar, then the recruiting rooms, then the bag items and the try list.
    /// </summary>
    private IEnumerator GetEvoDungeonInfo()
    {
        CommonUtilBase.CreateConnectDialog();
        m_isBackKey = false;

        yield return EvolutionDungeonMenuManager.Instance.GetNowTime();
        yield return GetRecrutingList();

        // Stops if the manager has gone away while the room list was loading.
        if (EvolutionDungeonMenuManager.Instance == null)
        {
            yield break;
        }

        yield return StartCoroutine(GetTryDungeonList());

        m_isBackKey = true;
        CommonUtilBase.DeleteConnectDialog();
    }

    private IEnumerator GetRecrutingList()
    {
        // The list is cleared before the request so that rooms from an earlier load are not kept.
        EvolutionDungeonMenuManager.Instance.RecruitInfoList.Clear();
        yield return CommonApi.EvolutionDungeonListRoomStart((arg1, arg2) =>
        {
            foreach (var item in arg2)
            {
                // Only rooms that still have waiting time left are listed.
                if (item.waitTime_sec > 0)
                {
                    EvolutionDungeonMenuManager.Instance.RecruitInfoList.Add(item);
                }
            }
        }, 2);
    }
    private IEnumerator GetTryDungeonList()
    {
        // 進化ダンジョンに入るのに持っておくアイテムを取得
        EvolutionDungeonMenuManager.Instance.TryDungeonInfoList.Clear();
        // Bag items are refreshed before the try list is rebuilt.
        yield return EvolutionDungeonMenuManager.Instance.UpdateBagItem();
        EvolutionDungeonMenuManager.Instance.UpdateTryDungeonList();
    }

    private void CreateBar()
    {
        
        // Creates BAR_MAX bars from the prefab path and pushes each one to z = -1 as it is made;
        // the finished list replaces m_BarList, and UpdateBar indexes it right after this call.
        m_ScrollBarPanel.CreateAndSetBar<EvolutionDungeonMenuBar>((obj, idx) =>
        {
            obj.transform.SetLocalPosZ(-1);
        }, (list => { m_BarList = list; }), BAR_MAX, "ui/EvolutionDungeonMenu/EvolutionDungeonMenuBar");
    }

    private void SetFocus()
    {
        // Cursor-mode focus over the panel's buttons, bars and page controls, owned by this
        // panel's GameObject.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        var btnList = new List<GameObject>();
        // Each button is registered through its label's parent object. The order is repair,
        // recruit, try and close, then the bars, then the page controls.
        btnList.Add(m_DPRepairButtonLabel.transform.parent.gameObject);
        btnList.Add(m_RecruitButtonLabel.transform.parent.gameObject);
        btnList.Add(m_TryButtonLabel.transform.parent.gameObject);
        btnList.Add(m_CloseButtonLabel.transform.parent.gameObject);
        foreach (var target in m_BarList)
        {
            btnList.Add(target.gameObject);
        }
        btnList.AddRange(m_BarPageCtrl.GetFocusObjList());

        return btnList;
    }

    private void UpdateFocusLink()
    {
        // Drops links whose owner object has been destroyed before the links are refreshed.
        m_FocusCom.RemoveOwnerNullLinkElement();
        GameObject barTopActiveObj = null;

        if (0 < m_BarList.Count)
        {
            // The first bar is the target when moving right from the side buttons, even if that
            // bar is hidden on this page; enableDisabledColMove is set just below.
            barTopActiveObj = m_BarList[0].gameObject;
        }

        m_FocusCom.enableDisabledColMove = true;
        // Each link is updated in place when its element already exists; otherwise a new link
        // element is added. This lets UpdateFocusLink run after every page change without adding
        // duplicate entries.
        if (!m_FocusCom.UpdateItemLinkElem(m_DPRepairButtonLabel.transform.parent.gameObject, UIFocusableComponent.PadInputDir.Right, barTopActiveObj))
        {
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_DPRepairButtonLabel.transform.parent.gameObject, null, null, barTopActiveObj, null));
        }
        if (!m_FocusCom.UpdateItemLinkElem(m_RecruitButtonLabel.transform.parent.gameObject, UIFocusableComponent.PadInputDir.Right, barTopActiveObj))
        {
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_RecruitButtonLabel.transform.parent.gameObject, null, null, barTopActiveObj, null));
        }
        if (!m_FocusCom.UpdateItemLinkElem(m_TryButtonLabel.transform.parent.gameObject, UIFocusableComponent.PadInputDir.Right, barTopActiveObj))
        {
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_TryButtonLabel.transform.parent.gameObject, null, null, barTopActiveObj, null));
        }

        GameObject activeObj = null;
        foreach (var bar in m_BarList)
        {
            // Moving left from any bar goes to the recruit button.
            if (!m_FocusCom.UpdateItemLinkElem(bar.gameObject, UIFocusableComponent.PadInputDir.Left, m_RecruitButtonLabel.transform.parent.gameObject))
            {
                m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar.gameObject, null, null, null, m_RecruitButtonLabel.transform.parent.gameObject));
            }

            // After the loop, activeObj is the last visible bar, such as bar 4 when page 3 holds
            // five rooms, or null when every bar is hidden.
            if (bar.gameObject.activeSelf)
            {
                activeObj = bar.gameObject;
            }
        }

        // ページめくり設定
        if (!m_FocusCom.UpdateItemLinkElem(m_BarPageCtrl.LeftArrowObject, UIFocusableComponent.PadInputDir.Up, activeObj))
        {
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.LeftArrowObject, null, null, null, m_CloseButtonLabel.transform.parent.gameObject));
        }
        if (!m_FocusCom.UpdateItemLinkElem(m_BarPageCtrl.PageInputObject, UIFocusableComponent.PadInputDir.Up, activeObj))
        {
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.PageInputObject, activeObj, null, null, null));
        }
        if (!m_FocusCom.UpdateItemLinkElem(m_BarPageCtrl.RightArrowObject, UIFocusableComponent.PadInputDir.Up, activeObj))
        {
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.RightArrowObject, activeObj, null, null, null));
        }
    }
}
