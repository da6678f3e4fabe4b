/*
 * Shows the stored items that SyvoDexUIManager returns as a paged list of ten bars, lets the
 * player select one to see its name and description, and retrieves either the selected item or all
 * of them. Create builds the window and stores the manager and the result callback. Awake builds
 * the bars and the page and scroll callbacks. Start runs Init, which refreshes player status and
 * the list and calls UpdateBar, and only then runs SetFocus, so the first UpdateBar runs with no
 * focus component. UpdateBar fills the bars from selectList and reselects one through ClickBar,
 * which records the choice in selectBar, selectBag and selectBagPegeNum. Button clicks go through
 * OnChildClick into the OnClickTask coroutine, guarded by isTaskRun and the manager's IsWait flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アソビマーケット受け取りウィンドウ
/// </summary>
public class SyvoDexRetrieveWindow : UiPanelControl
{
    [SerializeField]
    UILabel leftTitleLabel;
    [SerializeField]
    UILabel rightTtitleLabel;
    [SerializeField]
    UILabel closeButtonLabel;
    [SerializeField]
    UILabel retieveButtonLabel;
    [SerializeField]
    UILabel allRetieveButtonLabel;
    [SerializeField]
    UILabel retieveDescLabel;
    [SerializeField]
    GameObject retrieveButtonObj;
    [SerializeField]
    GameObject closeButtonObj;
    [SerializeField]
    BarPageControl barPageCtrl;
    [SerializeField]
    ItemDescPanel itemDescPanel;
    [SerializeField]
    ScrollBarPanel_lambda scrollBarPanel;
    [SerializeField]
    UIViewport draggableCamera;

    /// <summary>
    /// Bars per page; it is also the number of bar objects CreateBar makes once and reuses for
    /// every page.
    /// </summary>
    readonly int MAX_BAR_COUNT = 10;
    /// <summary>
    /// If at least this many entries remain from the start of the page, its bars stay draggable;
    /// with fewer, UpdateBar turns off drag on all ten bars.
    /// </summary>
    readonly int DRAGGABLE_BAR_COUNT = 4;
    readonly string CREATE_BAR_PREFAB_NAME = "ui/SyvoDex/SyvoDexInfoBar";

    readonly int DOT_MAX = 4;
    readonly float DOT_INTERVAL = 0.7f;
    readonly string DOT_CHAR = "・";

    /// <summary>
    /// Index range of the bar objects inside focusList, set by GetFocusObjList; barListCountEnd is
    /// read by the focus move-ignore rule.
    /// </summary>
    int barListCountStart = -1;
    int barListCountEnd = -1;

    SyvoDexUIManager manager;
    List<SyvoDexInfoBar> barList;
    GameObject m_BarPrefab = null;
    List<SyvoDexUIManager.SyvoDexData> selectList;
    List<GameObject> focusList;
    List<GameObject> itemDetailList;
    GameObject [] a_page_ctrl = null;

    SyvoDexInfoBar selectBar = null;
    /// <summary>
    /// Copy of the selected entry, built in ClickBar; null means nothing is selected, and
    /// RetrieveButton then does nothing.
    /// </summary>
    SyvoDexUIManager.SyvoDexData? selectBag = null;
    /// <summary>
    /// Absolute index of the selected entry in selectList across pages, e.g. page 2 bar 3 gives (2
    /// - 1) * 10 + 3 = 13; UpdateBar uses it to reselect after a refresh.
    /// </summary>
    int selectBagPegeNum = 0;
    System.Action<GameConstants.WindowResult> result = null;
    UIFocusableComponent focusCom;
    UIFocusableComponent detailFocusCom;

    /// <summary>
    /// True while Init reloads data; bar clicks from the scroll panel are dropped meanwhile.
    /// </summary>
    bool isUpdateInfo = false;
    /// <summary>
    /// True while an OnClickTask runs; it blocks both OnChildClick and ClickBar.
    /// </summary>
    bool isTaskRun = false;

    public static SyvoDexRetrieveWindow Create(System.Action<GameConstants.WindowResult> res)
    {
        var ui = CommonApiBase.CreateUi("UI Root (2D)", "ui/SyvoDex/SyvoDexRetrieveWindow").GetComponent<SyvoDexRetrieveWindow>();

        ui.manager = SyvoDexUIManager.inst;
        // The result callback is invoked only by Close, always with CANCEL.
        ui.result = res;
        CommonApiBase.AddDeleteUIObject(ui.gameObject);
        return ui;
    }

    protected override void Awake()
    {
        base.Awake();

        rightTtitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6047);
        leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6047);
        retieveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6049);
        allRetieveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6052);
        retieveDescLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6048);

        barList = new List<SyvoDexInfoBar>();
        m_BarPrefab = Resources.Load(CREATE_BAR_PREFAB_NAME) as GameObject;

        closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Ok0);

        var uiRoot = GameObject.Find("UI Root (2D)");
        if (uiRoot != null)
        {
            var cameraObj = uiRoot.transform.Find("Camera");
            if (cameraObj != null)
            {
                // The draggable viewport renders with the UI root camera; fullSize divides the
                // orthographic size by the camera's normalized viewport height, so a camera that
                // covers half the screen height (0.5) doubles it.
                var camera = cameraObj.gameObject.GetComponent<Camera>();
                draggableCamera.sourceCamera = camera;
                draggableCamera.fullSize = camera.orthographicSize / camera.rect.height;
            }
        }

        // The bars must exist before any page callback or UpdateBar runs, because both index
        // barList[0..9] directly.
        CreateBar();

        // Changing page drops the selection before refilling, and UpdateBar runs with scrollHold
        // false, so the first bar of the new page gets selected.
        barPageCtrl.UpdateFunc = (page) =>
        {
            if (selectBar != null)
            {
                selectBar.ChangeColor(false);
            }
            selectBar = null;
            selectBag = null;
            UpdateBar();
        };

        scrollBarPanel.BarClickFunc = (bar) =>
        {
            if (isUpdateInfo)
            {
                return;
            }
            ClickBar(bar);
        };
    }

    IEnumerator Start()
    {
        // Focus is set only after Init finishes; until then update_button_link returns early
        // because focusCom is still null.
        yield return Init();
        SetFocus();

        // SetFocus creates the detail focus enabled; it stays off until the player submits on a
        // bar.
        if (detailFocusCom != null)
        {
            detailFocusCom.enabled = false;
        }
    }

    public IEnumerator Init()
    {
        if (detailFocusCom != null)
        {
            detailFocusCom.enabled = false;
        }
        // The connect dialog covers the player-status request and the list refresh, and is removed
        // at the end.
        CommonUtilBase.CreateConnectDialog();

        isUpdateInfo = true;
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((packet) =>
        {
            PlayerController.inst.playerStatus.UpdateStatus(packet);
        }, new ChrStatRequestPacket());

        selectList = manager.GetSyvoDexData();

        if (selectBar != null)
        {
            selectBar.ChangeColor(false);
        }
        selectBar = null;
        selectBag = null;

        // scrollHold keeps the scroll position and tries to reselect the entry at
        // selectBagPegeNum.
        UpdateBar(true);
        isUpdateInfo = false;

        CommonUtilBase.DeleteConnectDialog();
    }

    void CreateBar()
    {
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            // Each bar gets a drag component tied to the scroll panel, so dragging on a bar
            // scrolls the list; bars start hidden until UpdateBar fills them.
            var infoBar = CommonApiBase.CreatePreUI(m_BarPrefab, scrollBarPanel.BarRoot.transform);
            var infoBarCtrl = infoBar.GetComponent<SyvoDexInfoBar>();
            infoBarCtrl.gameObject.name = "ItemBar";
            var dragPanelSet = infoBarCtrl.gameObject.AddComponent<UIDragPanelContents>();
            dragPanelSet.draggablePanel = scrollBarPanel.draggablePanel;
            scrollBarPanel.AddBar(infoBarCtrl.gameObject);
            infoBarCtrl.gameObject.SetActive(false);
            barList.Add(infoBarCtrl);
        }
        scrollBarPanel.BarRoot.Reposition();
    }

    void UpdateBar(bool scrollHold = false)
    {
        // Clamps the current page when the list has shrunk, e.g. retrieving the only entry on page
        // 3 leaves MaxPage 2 and moves to page 2.
        barPageCtrl.CalcMaxPage(selectList.Count, MAX_BAR_COUNT);
        if (barPageCtrl.NowPage > barPageCtrl.MaxPage)
        {
            barPageCtrl.NowPage = barPageCtrl.MaxPage;
        }

        int startNum = (barPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
        // Example: 23 entries on page 3 give startNum 20 and 3 remaining, which is below 4, so no
        // bar on that page can start a drag.
        bool isLastDraggableBar = selectList.Count - startNum >= DRAGGABLE_BAR_COUNT;

        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            int serverDataNum = startNum + i;
            barList[i].gameObject.GetComponent<UIDragPanelContents>().enabled = isLastDraggableBar;//間引いて指判定を出にくくするために
            // The bar is made active first, so an entry with no item record leaves an active bar
            // that was not refilled.
            if (serverDataNum < selectList.Count)
            {
                barList[i].gameObject.SetActive(true);
                var itemElem = GlobalResources.instance.itemData.find(selectList[serverDataNum].bag.itemNo);
                if (itemElem == null)
                {
                    continue;
                }
                barList[i].SetBag(selectList[serverDataNum].bag);
                barList[i].SerialCode = selectList[serverDataNum].serialCode;
                barList[i].SetLabel(itemElem.JpNameWithColor, string.Empty);
                barList[i].SetEquipMark(false, string.Empty, Color.white, Color.white);
            }
            else if (serverDataNum == 0)
            {
                barList[i].gameObject.SetActive(true);
                barList[i].SetOffMode();
            }
            else
            {
                barList[i].gameObject.SetActive(false);
            }
        }

        // Focus links depend on which bars are active, so they are rebuilt after the bars change.
        update_button_link();

        // Defaults: select the first bar and scroll to near the top.
        int barNum = 0;
        float scrollValue = 0.001f;
        if (scrollHold && selectList.Count > 0)
        {
            if (isLastDraggableBar)
            {
                scrollValue = scrollBarPanel.ScrollBar.scrollValue;
            }

            // Slot of the previously selected entry on the current page.
            barNum = selectBagPegeNum % MAX_BAR_COUNT;

            //合成や受け取りで減ったとき
            if (selectList.Count - 1 < selectBagPegeNum)
            {
                // If the old selection was the first bar of a page that no longer has entries,
                // scroll to the end.
                if (barNum == 0)
                {
                    scrollValue = 1;
                }
                // Selects the page's last remaining bar, e.g. with 15 entries and index 14
                // selected, one retrieval leaves 14, page 2 starts at 10, so barCount is 4 and bar
                // 3 is selected.
                int barCount = Mathf.Clamp(selectList.Count - startNum, 0, MAX_BAR_COUNT);
                barNum = barCount - 1;
            }
        }

        // ClickBar refuses while isTaskRun or manager.IsWait is set, so this reselection has no
        // effect during a bulk retrieval.
        ClickBar(barList[barNum].gameObject);

        // The scroll is reset first and then set to the saved value or the near-top default of
        // 0.001.
        scrollBarPanel.ScrollReset();
        scrollBarPanel.ScrollBar.scrollValue = scrollValue;
    }

    void ClickBar(GameObject obj)
    {
        if (manager.IsWait || isTaskRun)
        {
            return;
        }

        var infoBar = obj.GetComponent<SyvoDexInfoBar>();
        if (infoBar == null || infoBar.IsOffMode)
        {
            return;
        }

        var itemElem = GlobalResources.instance.itemData.find(infoBar.Bag.itemNo);
        if (itemElem == null)
        {
            return;
        }

        // IsWait is held only while the detail panel is filled, and during that time it also
        // blocks OnChildClick.
        manager.IsWait = true;

        if (selectBar != null)
        {
            selectBar.ChangeColor(false);
        }

        infoBar.ChangeColor(true);

        var selectParam = new SyvoDexUIManager.SyvoDexData()
        {
            bag = infoBar.Bag,
            serialCode = infoBar.SerialCode,
        };

        selectBag = selectParam;
        selectBar = infoBar;

        // Finds the bar's slot so it can be turned into an absolute list index.
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            if (barList[i] == infoBar)
            {
                selectBagPegeNum = (barPageCtrl.NowPage - 1) * MAX_BAR_COUNT + i;
                break;
            }
        }

        rightTtitleLabel.text = itemElem.jpName;
        // The description panel shows the item's description on one line, followed by its status
        // text.
        itemDescPanel.DescText = itemElem.jpDescription + "\n"
            + ItemBagUIManager.ItemStatusText(itemElem, null, null, null, null, 0);
        manager.IsWait = false;
    }

    public override void OnChildClick(GameObject component)
    {
        if (isTaskRun || manager.IsWait)
        {
            return;
        }

        // Clicks on objects whose collider is disabled are ignored; this check needs a Collider on
        // the clicked object.
        if (component.GetComponent<Collider>().enabled == false)
        {
            return;
        }

        isTaskRun = true;

        // The callback clears isTaskRun when OnClickTask reaches its end.
        StartCoroutine(OnClickTask((result) => { isTaskRun = result; }, component));
    }

    void Close()
    {
        // Removes any connect dialog left by a bulk retrieval, then reports CANCEL and destroys
        // the window at once.
        CommonUtilBase.DeleteConnectDialog();
        CommonApi.ActionInspectionNotifyStart();
        result(GameConstants.WindowResult.CANCEL);
        GameObject.DestroyImmediate(gameObject);
    }

    public override void OnBackKey()
    {
        Close();
    }


    void SetFocus()
    {
        // Main focus covers the description panel, the retrieve button, the bars, the page
        // controls and the close button, in that order.
        this.focusCom = UIFocusableComponent.CreateAndSetFocus(
            this.GetFocusObjList().ToArray(), 
            UIFocusableComponent.OperationMode.Default, base.gameObject );
        // Submitting on a bar hands control to the detail focus, starting at its second object.
        this.focusCom.onSubmitKeyAction = (_selobj) =>
        {
            if( null != _selobj && "ItemBar" == _selobj.name)
            {
                this.detailFocusCom.enabled = true;
                this.detailFocusCom.SelectReset();
                this.detailFocusCom.SelectObjectWithCheck( this.itemDetailList[1] );
            }
        };
        this.focusCom.disableDefaultLRMove = true;
        this.focusCom.SetCancelButtonChange( this.closeButtonObj );

        // Objects at or after barListCountEnd, which are the page controls and the close button,
        // are left out of default movement and use the links from update_button_link; an object
        // not in the list gives -1 and is not excluded.
        this.focusCom.defaultMoveIgnoreCond = (_selobj) => 
        {
            int index = this.focusList.IndexOf( _selobj);
            return (this.barListCountEnd <= index);
        };

        update_button_link();

        // GetDetailFocusObjList calls GetFocusObjList again, which rebuilds focusList, a_page_ctrl
        // and the bar index range from the same objects.
        this.detailFocusCom = UIFocusableComponent.CreateAndSetFocus(
            this.GetDetailFocusObjList().ToArray(), 
            UIFocusableComponent.OperationMode.Default, base.gameObject );
        this.detailFocusCom.onCancelKeyAction = () =>
        {
            this.detailFocusCom.enabled = false;
        };
        this.detailFocusCom.disableDefaultMove = true;
        this.detailFocusCom.enableDisabledColMove = true;
        // The two detail links point the first two focus objects at each other in every direction,
        // so movement only alternates between them.
        this.detailFocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(
            this.itemDetailList[0], 
            this.itemDetailList[1], 
            this.itemDetailList[1],
            this.itemDetailList[1], 
            this.itemDetailList[1]) );
        this.detailFocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(
            this.itemDetailList[1], 
            this.itemDetailList[0],
            this.itemDetailList[0], 
            this.itemDetailList[0], 
            this.itemDetailList[0]) );

    }

    void update_button_link()
    {
        // Does nothing until SetFocus has created focusCom, e.g. during the first Init.
        if( null == this.focusCom) { return; }

        this.focusCom.ResetItemLinkElem();

        GameObject objFirst = null;
        GameObject objLast = null;
        // Finds the last bar that is active in the hierarchy, which is passed to the page-control
        // formatting below.
        foreach( var barInfo in this.barList)
        {
            if( null != barInfo
                && null != barInfo.gameObject
                && barInfo.gameObject.activeInHierarchy)
            {
                if( null == objFirst)
                {
                    objLast = objFirst = barInfo.gameObject;
                }
                else
                {
                    objLast = barInfo.gameObject;
                }
            }
        }

        // Needs a_page_ctrl to hold at least two entries, filled by GetFocusObjList; barList[0] is
        // used below as a link target for the page control and the close button.
        UIFocusableItemLinkUtility.FormatPageCtrl( this.focusCom, objLast, this.a_page_ctrl[1], this.a_page_ctrl);

        this.focusCom.AddItemLinkElem( new UIFocusableItemLinkElem(
            this.a_page_ctrl[1],
            this.a_page_ctrl[1], 
            this.barList[0].gameObject,
            this.a_page_ctrl[1],
            null) );

        this.focusCom.AddItemLinkElem( new UIFocusableItemLinkElem(
            this.a_page_ctrl[1],
            this.a_page_ctrl[1],
            this.barList[0].gameObject,
            null,
            this.a_page_ctrl[1]) );

        this.focusCom.AddItemLinkElem( new UIFocusableItemLinkElem(
            this.closeButtonObj,
            this.a_page_ctrl[1],
            this.a_page_ctrl[1],
            null,
            this.a_page_ctrl[1]) );
    }

    List<GameObject> GetFocusObjList()
    {
        List<GameObject> btnObjList = new List<GameObject>();
        btnObjList.AddRange( itemDescPanel.GetFocusObjList() );
        btnObjList.Add( this.retrieveButtonObj );

        // Records where the bars begin and end in the list; e.g. two panel objects plus the
        // retrieve button give start 3 and end 13.
        this.barListCountStart = btnObjList.Count;
        foreach (var bar in this.barList)
        {
            btnObjList.Add(bar.gameObject);
        }
        this.barListCountEnd = btnObjList.Count;

        List<GameObject> pageCtrl = this.barPageCtrl.GetFocusObjList();
        btnObjList.AddRange( pageCtrl );
        btnObjList.Add( this.closeButtonObj );
        // a_page_ctrl keeps the page controls for update_button_link.
        this.a_page_ctrl = pageCtrl.ToArray();
        this.focusList = btnObjList;
        return btnObjList;
    }

    List<GameObject> GetDetailFocusObjList()
    {
        List<GameObject> btnObjList = new List<GameObject>();
        this.itemDetailList = GetFocusObjList();
        btnObjList.AddRange( this.itemDetailList );
        return btnObjList;
    }

    void OnDisable()
    {
        StopCoroutine("OnClickTask");
    }

    IEnumerator OnClickTask(System.Action<bool> result, GameObject component)
    {
        // Buttons are told apart by their GameObject name.
        switch (component.name)
        {
        case "RetrieveButton":
            if (selectBag != null)
            {
                // The single retrieval runs on this window without being awaited, so result(false)
                // below clears isTaskRun before it finishes; its callback refreshes the list and
                // selects the first bar.
                base.StartCoroutine(manager.ItemRetrieveTask(selectBag.Value.serialCode, () =>
                {
                    selectList = manager.GetSyvoDexData();
                    UpdateBar();
                }));
            }
            break;
        case "BulkRetrieveButton":
            {
                // Nothing to retrieve, so this goes straight to clearing isTaskRun.
                if (selectList.Count <= 0)
                {
                    break;
                }

                // Clears the selection and the details, since the list will change under them.
                selectBag = null;
                rightTtitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6047);
                itemDescPanel.DescText = string.Empty;
                bool isLoop = true;
                bool isFaile = false;
                bool isFinish = false;
                int dotCounter = 0;
                string title = StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6053);
                string descMessage = StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6054);
                string finishTitle = StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6050);
                string finishMessage = StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6051);
                string connectMessage = StringTable.SystemUI42;

                // Pressing the progress dialog's button sets isFinish, a stop request that is
                // honoured after the current batch, and opens the connect dialog.
                var okw = OkWindowExec.Create((res) =>
                {
                    isFinish = true;
                    CommonUtilBase.CreateConnectDialog();
                }, title, descMessage + connectMessage);
                okw.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6055));
                // The dot animation runs on the dialog, so it ends when the dialog is destroyed;
                // every 0.7 seconds dotCounter cycles through 1, 2, 3, 0, giving one to three dots
                // and then none, and it freezes after a failure.
                okw.StartCoroutine(DotUpdate(() =>
                {
                    if (isFaile)
                    {
                        return;
                    }
                    string dotStr = string.Empty;
                    dotCounter++;
                    dotCounter %= DOT_MAX;
                    for (int i = 0; i < dotCounter; i++)
                    {
                        dotStr += DOT_CHAR;
                    }

                    okw.SetLabel(title, descMessage + connectMessage + dotStr);
                }, DOT_INTERVAL));
                // Each pass retrieves from the current list; a success refreshes selectList, while
                // an error stores its title and message for the final dialog; looping stops on a
                // stop request, a failure or an empty list.
                while (isLoop)
                {
                    yield return manager.ItemBulkRetrieveTask(selectList, (serverApiResult, errorTitle, errorMessage) =>
                    {
                        if (serverApiResult == ServerApiResult.GAMEAPIRESULT_OK)
                        {
                            selectList = manager.GetSyvoDexData();
                            UpdateBar();
                        }
                        else
                        {
                            isFaile = true;
                            finishTitle = errorTitle;
                            finishMessage = errorMessage;
                        }
                    });
                    if (isFinish)
                    {
                        isLoop = false;
                    }
                    else if (isFaile)
                    {
                        isLoop = false;
                    }
                    else
                    {
                        isLoop = selectList.Count > 0;
                    }
                }
                // Unity's null comparison treats a destroyed dialog as null; if the dialog still
                // exists it is destroyed, otherwise the connect dialog is removed here.
                if (okw != null)
                {
                    GameObject.Destroy(okw.gameObject);
                }
                else
                {
                    CommonUtilBase.DeleteConnectDialog();
                }
                // Destroy is deferred to the end of the frame, so this waits until the dialog is
                // really gone, then shows the success or error dialog and waits for it to close.
                yield return new WaitWhile(() => { return okw; });
                var finishDialog = OkWindowExec.Create((res) => {}, finishTitle, finishMessage);
                yield return new WaitWhile(() => { return finishDialog; });

            }
            break;
        case "CloseButton":
            Close();
            break;
        default:
            break;
        }

        result(false);
        yield break;
    }

    /// <summary>
    /// Calls act every interval seconds with no exit of its own; it stops only when its owner's
    /// coroutines stop.
    /// </summary>
    IEnumerator DotUpdate(System.Action act, float interval)
    {
        while (true)
        {
            act();
            yield return new WaitForSeconds(interval);
        }
    }
}
