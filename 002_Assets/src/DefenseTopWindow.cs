/*
 * Shows a paged list of defense rooms and passes button and room clicks to subscribers through
 * UnityEvents. SetRoomInfos stores the full room array and calls UpdateCheckBox. UpdateCheckBox
 * keeps only rooms whose password flag matches the checkbox, resets paging to page 1 and calls
 * UpdateRoomInfoPage, which binds one page of rooms onto a fixed pool of ten bars. BarPageControl
 * also calls UpdateRoomInfoPage when the page changes, because Awake registers it. Everything here
 * relies on Awake having built the bar pool first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DefenseTopWindow : UiPanelControl
{
    public class ClickEvent : UnityEngine.Events.UnityEvent
    {
    }

    /// <summary>
    /// Carries the PvpRoomInfo bound to the bar that was clicked.
    /// </summary>
    public class RoomClickEvent : UnityEngine.Events.UnityEvent<PvpRoomInfo>
    {
    }

    public class PassCheckBoxClickEvent : UnityEngine.Events.UnityEvent<bool>
    {
    }

    private ClickEvent _onClickCreate = new ClickEvent();
    private ClickEvent _onClickRanking = new ClickEvent();
    private ClickEvent _onClickClose = new ClickEvent();
    private ClickEvent _onClickUpdate = new ClickEvent();
    private ClickEvent _onClickHelpbook = new ClickEvent();
    private ClickEvent _onClickTicket = new ClickEvent();
    private RoomClickEvent _onClickRoom = new RoomClickEvent();

    /// <summary>
    /// These getters only expose the event objects: callers add listeners, and the window only
    /// invokes them.
    /// </summary>
    public ClickEvent onClickCreate { get { return _onClickCreate; } }
    public ClickEvent onClickRanking { get { return _onClickRanking; } }
    public ClickEvent onClickClose { get { return _onClickClose; } }
    public ClickEvent onClickUpdate { get { return _onClickUpdate; } }
    public ClickEvent onClickHelpbook { get { return _onClickHelpbook; } }
    public ClickEvent onClickTicket { get { return _onClickTicket; } }
    public RoomClickEvent onClickRoom { get { return _onClickRoom; } }

    /// <summary>
    /// Both the size of the bar pool and the number of rooms per page; page 3, for example, starts
    /// at displayed index 20.
    /// </summary>
    private const int MaxBarCount = 10;

    [UnityEngine.SerializeField]
    private UILabel _leftTitleLabel;       // 部屋一覧.
    private UILabel leftTitleLabel { get { return _leftTitleLabel; } }

    [UnityEngine.SerializeField]
    private UILabel _rightTitleLabel;       // 新規部屋作成.
    private UILabel rightTitleLabel { get { return _rightTitleLabel; } }

    [UnityEngine.SerializeField]
    private UILabel _joinTicketLabel;       // 参加確認状態.
    private UILabel joinTicketLabel { get { return _joinTicketLabel; } }

    [UnityEngine.SerializeField]
    private UILabel _joinTicketTimeLabel;   // 参戦証.
    private UILabel joinTicketTimeLabel { get { return _joinTicketTimeLabel; } }

    [UnityEngine.SerializeField]
    private UILabel _joinTicketDescLabel;   // 参戦証の説明.
    private UILabel joinTicketDescLabel { get { return _joinTicketDescLabel; } }

    [UnityEngine.SerializeField]
    private UILabel _ticketButtonLabel;     // 参戦証取得
    private UILabel ticketButtonLabel { get { return _ticketButtonLabel; } }

    [UnityEngine.SerializeField]
    private UILabel _createButtonLabel;     // 部屋新規作成.
    private UILabel createButtonLabel { get { return _createButtonLabel; } }

    [UnityEngine.SerializeField]
    private UILabel _rankingButtonLabel;    // ランキング
    private UILabel rankingButtonLabel { get { return _rankingButtonLabel; } }

    [UnityEngine.SerializeField]
    private UILabel _closeButtonLabel;      // 戻る.
    private UILabel closeButtonLabel { get { return _closeButtonLabel; } }

    [UnityEngine.SerializeField]
    private UILabel _updateButtonLabel;     // 更新.
    private UILabel updateButtonLabel { get { return _updateButtonLabel; } }

    [UnityEngine.SerializeField]
    private GameObject _helpBookButton;     // ヘルプボタン.
    private GameObject helpBookButton { get { return _helpBookButton; } }

    [UnityEngine.SerializeField]
    private GameObject _ticketButton;       // 参戦証ボタン.
    private GameObject ticketButton { get { return _ticketButton; } }

    [UnityEngine.SerializeField]
    private GameObject _createButton;       // 部屋新規作成.
    private GameObject createButton { get { return _createButton; } }

    [UnityEngine.SerializeField]
    private GameObject _rankingButton;      // 部屋ランキング.
    private GameObject rankingButton { get { return _rankingButton; } }

    [UnityEngine.SerializeField]
    private GameObject _updateButton;       // 更新.
    private GameObject updateButton { get { return _updateButton; } }

    [UnityEngine.SerializeField]
    private GameObject _closeButton;        // 戻る.
    private GameObject closeButton { get { return _closeButton; } }

    [UnityEngine.SerializeField]
    private BarPageControl _barPageControl; // ページ変更ボタン.
    private BarPageControl barPageControl { get { return _barPageControl; } }

    [UnityEngine.SerializeField]
    private UIGrid _barRoot;                // BarBaseを追加するオブジェクト.
    private UIGrid barRoot { get { return _barRoot; } }

    [UnityEngine.SerializeField]
    private UIDraggablePanel _dragPanel;    // Bar用ドラッグパネル.
    private UIDraggablePanel dragPanel { get { return _dragPanel; } }

    [UnityEngine.SerializeField]
    private UICheckbox _passRoomCheckBox;   // パスコード付き表示CheckBox.
    private UICheckbox passRoomCheckBox { get { return _passRoomCheckBox; } }

    /// <summary>
    /// Created once in CreateBar and reused for every page, so each page change rebinds existing
    /// bars instead of creating new ones.
    /// </summary>
    private DefenseRoomBar[] roomBars { get; set; }     // 先頭から描画用の要素MaxBarCount分を予め作成.
    private PvpRoomInfo[] allRoomInfos { get; set; }    // 受け取った全要素.
    /// <summary>
    /// Null when no room list has been set; UpdateRoomInfoPage treats null the same as an empty
    /// list.
    /// </summary>
    private PvpRoomInfo[] dispRoomInfos { get; set; }   // チェックボックス状態に合わせて表示対象にした要素.

    protected override void Awake()
    {
        base.Awake();
        // Must run before SetFocus, because GetFocusObjList reads roomBars and would fail if the
        // pool did not exist yet.
        CreateBar();
        UICheckbox.OnStateChange onCheckBoxChanged = delegate (bool isChecked)
        {
            UpdateCheckBox(isChecked);
        };
        passRoomCheckBox.onStateChange += onCheckBoxChanged;
        // From here on, every page change in BarPageControl redraws the bars through
        // UpdateRoomInfoPage.
        barPageControl.UpdateFunc = UpdateRoomInfoPage; // ページを変更した時の描画方法を登録.

        leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_TEXT_DEFENSE_ROOM_LIST);             // 部屋一覧
        rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_TEXT_DEFENSE_NEW_ROOM);             // 新規部屋入場
        joinTicketLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_TEXT_DEFENSE_JOIN_TICKET);          // 参戦証
        joinTicketDescLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_TEXT_DEFENSE_JOIN_TICKET_DESC); // 参戦証全快入手時間
        ticketButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_TEXT_DEFENSE_GET_TICKET);         // 参戦証取得
        createButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_TEXT_DEFENSE_CREATE_ROOM);        // 部屋新規作成
        rankingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_TEXT_DEFENSE_RANKING);           // ランキング
        updateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_TEXT_DEFENSE_UPDATE_ROOM_LIST);   // 部屋一覧更新
        closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_TEXT_BACK);                        // 戻る
        // Runs last so that the labels are set and the bars exist when the focus list is built.
        SetFocus();
    }

    /// <summary>子供達の入力処理、UIFocusableComponentで呼び出されます.</summary>
    public override void OnChildClick(GameObject component)
    {
        // (GameObject同志の)参照比較も ComparisonMethod で済ますのは誰にとっても分かり難いので
        // 見分けやすいよう不要な括弧 if(obj==) を使用しています。
        // ==は上記メソッドのオーバーライド活用なので通常通り参照先を判断します。

        if ((component == createButton))
        {
            onClickCreate.Invoke();
        }
        else if ((component == rankingButton))
        {
            onClickRanking.Invoke();
        }
        else if ((component == closeButton))
        {
            onClickClose.Invoke();
        }
        else if ((component == updateButton))
        {
            onClickUpdate.Invoke();
        }
        else if ((component == helpBookButton))
        {
            onClickHelpbook.Invoke();
        }
        else if ((component == ticketButton))
        {
            // Any other child, such as a room bar or a page button, matches no branch and invokes
            // nothing here; room bars report through their own onClick listener.
            onClickTicket.Invoke();
        }
    }

    /// <summary>戻るキー押下、UIFocusableComponentで呼び出されます.</summary>
    public override void OnBackKey()
    {
        // The back key behaves the same as the close button.
        onClickClose.Invoke();      // 画面を閉じる.
    }

    /// <summary>部屋情報のBarを描画範囲分作成.</summary>
    private void CreateBar()
    {
        // The prefab is loaded once and then cloned MaxBarCount times under the grid.
        GameObject objBar = (GameObject)Resources.Load("ui/Defense/DefenseRoomBar");
        roomBars = new DefenseRoomBar[MaxBarCount];
        for (int Idx = 0; Idx < MaxBarCount; ++Idx)
        {
            // Bar作成して登録.
            GameObject topObj = CommonApiBase.CreatePreUI(objBar, barRoot.transform);
            roomBars[Idx] = topObj.GetComponent<DefenseRoomBar>();

            // Bars start hidden until a page binds data to them; each bar's onClick forwards
            // straight to onClickRoom, so room clicks bypass OnChildClick.
            roomBars[Idx].gameObject.SetActive(false);
            // Bar内ボタン描画時にWindowから実行されるとして登録.
            roomBars[Idx].onClick.AddListener(onClickRoom.Invoke);
        }
    }

    /// <summary>参戦証表示.</summary>
    public void SetStamina(int remainCount)
    {
        // remainCount is inserted into the localized format string.
        joinTicketTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.COM_TEXT_DEFENSE_JOIN_TICKET_TIME), remainCount);
    }

    /// <summary>部屋情報表示</summary>
    public void SetRoomInfos(PvpRoomInfo[] infos)
    {
        // The array is stored by reference and filtered again with the current checkbox state, so
        // new data always opens on page 1.
        allRoomInfos = infos;
        UpdateCheckBox(passRoomCheckBox.isChecked);
    }

    /// <summary>指定ページの部屋情報を描画.</summary>
    private void UpdateRoomInfoPage(int pageIdx)
    {
        // With no rooms to show, bar 0 is reused to display the empty-list label and the other
        // bars are cleared and hidden.
        if ((dispRoomInfos == null || dispRoomInfos.Length == 0))
        {
            // none!の【部屋なし】ラベルを表示する.
            roomBars[0].gameObject.SetActive(true);
            roomBars[0].SetNonLabel();
            for (int Idx = 1; Idx < MaxBarCount; ++Idx) {
                // 1番目以外に部屋情報はないので、解除してInactiveに.
                roomBars[Idx].element = null;
                roomBars[Idx].gameObject.SetActive(false);
            }
        }
        else
        {
            // 指定ページの一番最初の配列Index.
            int topIdx = (pageIdx - 1) * MaxBarCount;
            // pageIdx is 1-based. With 23 displayed rooms, page 2 gives topIdx 10 and bars 0–9
            // show indices 10–19; page 3 gives topIdx 20, so bars 0–2 show indices 20–22.
            for (int Idx = 0; Idx < MaxBarCount; ++Idx)
            {
                int elementIdx = topIdx + Idx;
                // Slots past the end of the list, such as bars 3–9 on the last page in that
                // example, are unbound and hidden.
                if (elementIdx >= dispRoomInfos.Length)
                {
                    // 配列要素外は描画処理必要ないので要素解除.
                    roomBars[Idx].element = null;
                    roomBars[Idx].gameObject.SetActive(false);
                }
                else
                {
                    // 登録されているElementを保持して描画、バーの表示もアクティブに.
                    roomBars[Idx].element = dispRoomInfos[elementIdx];
                    // Binding the element is what gives a bar the PvpRoomInfo it later passes to
                    // onClickRoom.
                    roomBars[Idx].gameObject.SetActive(true);
                }
            }
        }

        // 描画要素の並びとドラッグ位置を初期状態に調整.
        barRoot.Reposition();
        // After bars change their active state, the grid is laid out again and the drag panel
        // scrolls back to the top so a new page starts at its first row.
        dragPanel.SetDragAmount(0.0f, 0.0f, false);
    }

    /// <summary>パスコード付き表示チェック状態を切り替え.</summary>
    private void UpdateCheckBox(bool isChecked)
    {
        // A checked box keeps only rooms with a password and an unchecked box keeps only rooms
        // without one. FindAll can return an empty array, which shows the empty-list label.
        if ((allRoomInfos == null))
        {
            dispRoomInfos = null;
        }
        else
        {
            // allRoomInfosの要素-RoomInfoのhas_passwordが引数次第でパスコード付き、またはパスコードなしの要素に絞る.
            dispRoomInfos = Array.FindAll(allRoomInfos, (PvpRoomInfo info) => { return (info.has_password == isChecked); });
        }

        // 部屋一覧ページは1ページ目になってほしいので強制変更.
        barPageControl.NowPage = 1;
        // The page count is computed from the filtered count, using 0 when nothing is set, so the
        // pager never offers pages past the displayed rooms.
        barPageControl.CalcMaxPage(((dispRoomInfos == null) ? 0 : dispRoomInfos.Length), MaxBarCount);
        // NowPage was just forced to 1, so this always draws the first page.
        UpdateRoomInfoPage(barPageControl.NowPage);
    }

    /// <summary>ヘルプボタンの表示可能状態を切り替え.</summary>
    public void SetHelpButtonActive(bool isActive)
    {
        // The button stays in the focus list even while hidden.
        helpBookButton.SetActive(isActive);
    }

    /// <summary>
    /// 主にコントローラーに対応するためのフォーカス設定.
    /// </summary>
    private void SetFocus()
    {
        // ボタンに使用されているObject一覧.
        UIFocusableComponent selecter = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(),                    // ダイアログで使用されているObject.
            UIFocusableComponent.OperationMode.Cursor,
            gameObject
            );

        // 初期表示としてカーソルを合わせるボタン.
        selecter.SelectObject(closeButton, false);
    }

    /// <summary>
    /// フォーカスするGameObjectの一覧を返却
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        // The focus list covers the fixed buttons, the checkbox, all ten bars whether active or
        // not, and the pager's own focus targets.
        List<GameObject> objList = new List<GameObject>();
        objList.Add(helpBookButton);
        objList.Add(ticketButton);
        objList.Add(createButton);
        objList.Add(rankingButton);
        objList.Add(closeButton);
        objList.Add(passRoomCheckBox.gameObject);
        objList.Add(updateButton);
        objList.AddRange(Array.ConvertAll(roomBars, (DefenseRoomBar bar) => { return bar.gameObject; }));
        // The pager supplies its own focus objects, so its buttons are reachable with the cursor
        // as well.
        objList.AddRange(barPageControl.GetFocusObjList().ToArray());
        return objList;
    }
}
