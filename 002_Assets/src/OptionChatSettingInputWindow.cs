/*
 * Lets the player edit the fixed chat messages one page at a time and attach a stamp to each
 * message. Awake copies the stored message list into barDataList, builds barItemMax reusable bars
 * and fills them with the first page. PageUpdate writes the shown bars back into the list before
 * loading another page, so the bars always hold the edits for nowPage. The stamp picker, yes/no
 * dialog and help dialog open while this window is hidden, and their callbacks show it again.
 * Closing or the back key writes the bars back and saves the whole list, then Delete runs the
 * callback given to Create.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SinglePlay;

public class OptionChatSettingInputWindow : UiPanelControl
{
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel explanationLabel;
    [SerializeField]
    private UILabel kindButtonLabel;
    [SerializeField]
    private UILabel templateElementLabel;
    [SerializeField]
    private UILabel stampElementLabel;
    [SerializeField]
    private UILabel closeButtonLabel;
    [SerializeField]
    private UILabel defaultButtonLabel;
    [SerializeField]
    private UILabel warningLabel;

    [SerializeField]
    private ScrollBarPanel_lambda scrollBarPanel;
    /// <summary>
    /// Number of bars built and shown per page; each page shows this many consecutive entries of
    /// barDataList.
    /// </summary>
    [SerializeField]
    private int barItemMax;
    [SerializeField]
    private GameObject kindButton;
    [SerializeField]
    private GameObject leftButton;
    [SerializeField]
    private GameObject rightButton;
    [SerializeField]
    private GameObject closeButton;
    [SerializeField]
    private GameObject defaultButton;
    [SerializeField]
    private GameObject helpBookButton;
    [SerializeField]
    private GameObject barPrefab;

    /// <summary>
    /// Page currently loaded in the bars; SetBarData and ReceiveBarData use it to find the slice
    /// starting at nowPage * barItemMax.
    /// </summary>
    private int nowPage = 0;
    private int pageMax;
    /// <summary>
    /// Working copy of the messages; edits stay here until FixedStringDataSave hands the whole
    /// array to fixedChatMessageList.
    /// </summary>
    private List<FixedMessagePair> barDataList;

    /// <summary>
    /// Created on the first stamp click and reused after that; Delete destroys it along with this
    /// window.
    /// </summary>
    private OptionStampSelectWindow stampSelectWindow;

    private UIFocusableComponent focusList;

    private HelpBookElement helpBookElement;

    /// <summary>
    /// Callback from Create, run by Delete just before this window is destroyed.
    /// </summary>
    private System.Action resAction;

    /// <summary>
    /// Buttons are told apart by GameObject name. The kind button and the right arrow both advance
    /// one page and the left arrow goes back one, with PageUpdate wrapping at either end; focus
    /// then returns to the pressed button.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "KindButton":
                PageUpdate(nowPage + 1);
                focusList.SelectObject(kindButton, false);
                break;
            case "LeftButton":
                PageUpdate(nowPage - 1);
                focusList.SelectObject(leftButton, false);
                break;
            case "RightButton":
                PageUpdate(nowPage + 1);
                focusList.SelectObject(rightButton, false);
                break;
            case "CloseButton":
                FixedStringDataSave();
                this.Delete();
                break;

            // Bars made from barPrefab are matched by their clone name, and the click is forwarded
            // to the bar as a PreProcess message.
            case "OptionChatSettingInputBar(Clone)":
                component.SendMessage("PreProcess");
                break;

            case "StampButton":
                // Started through CommonUtilBase rather than on this component: ClickStampButton
                // deactivates this GameObject, and Unity stops coroutines owned by the components
                // of an inactive object.
                CommonUtilBase.StartCoroutine(ClickStampButton(component));
                break;

            case "HelpBookButton":
                OnClickHelpBook();
                break;

            case "DefaultButton":
                ClickDefaultButton();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Behaves like the close button: the shown page is written back and the list is saved before
    /// the window closes.
    /// </summary>
    public override void OnBackKey()
    {
        FixedStringDataSave();
        Delete();
    }

    /// <summary>
    /// Finds the bar that owns the clicked stamp button, hides this window, and stores the picker's
    /// choice in that bar. The first call fetches stamp data behind a connect dialog and only then
    /// creates the picker, whose Awake builds its entries from the unlock list; later calls reuse
    /// that picker.
    /// </summary>
    private IEnumerator ClickStampButton(GameObject barObj)
    {
        OptionChatSettingInputBar optionBar = barObj.GetComponentInParent<OptionChatSettingInputBar>();
        // A stamp button outside any bar does nothing and leaves the window visible.
        if (!optionBar)
        {
            yield break;
        }

        gameObject.SetActive(false);

        //まだ使用可能スタンプリスト取得出来てなかったら投げる
        if (!stampSelectWindow)
        {
            CommonUtilBase.CreateConnectDialog();

            //アンロックリクエスト投げる前に念のため。
            GameSystem.inst.stampUserData.ClearUnlockIdList();

            yield return StampUserData.GetStampData();

            CommonUtilBase.DeleteConnectDialog();

            stampSelectWindow = OptionStampSelectWindow.Create();
        }

        // The picker reports its selection when it closes: a stamp, null for its empty entry, or
        // the stamp passed in here if it was closed without a choice. The this check skips the
        // write if this window was destroyed in the meantime.
        stampSelectWindow.Init(element =>
        {
            if (!this)
            {
                return;
            }
            optionBar.stampElement = element;
            gameObject.SetActive(true);
        }, optionBar.stampElement);

        yield break;
    }

    /// <summary>
    /// Hides the window behind a yes/no dialog. On yes, every message in the working list is
    /// replaced by the defaults, not only the shown page, and the current page is redrawn. Nothing
    /// is saved until the window closes.
    /// </summary>
    private void ClickDefaultButton()
    {
        gameObject.SetActive(false);
        var yesNo = YesNoExec.Create((bool res) =>
        {
            if (!this)
            {
                return;
            }
            if (res)
            {
                barDataList.Clear();
                barDataList.AddRange(GameSystem.inst.fixedChatMessageList.GetDefaultFixedStrings());
                SetBarData(nowPage);
            }
            gameObject.SetActive(true);
        }, StringTable.GetStringTable((StringTable.TableData)1408), StringTable.GetStringTable((StringTable.TableData)1409));
    }

    public static OptionChatSettingInputWindow Create(System.Action resAction)
    {
        // Loads the window prefab under the 2D UI root and keeps resAction for Delete.
        var obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/OptionWindow/OptionChatSettingInputWindow");
        var window = obj.GetComponent<OptionChatSettingInputWindow>();
        window.resAction  = resAction;
        return window;
    }

    protected override void Awake()
    {
        base.Awake();
        titleLabel.text = StringTable.GetStringTable((StringTable.TableData)1589);
        explanationLabel.text = StringTable.GetStringTable((StringTable.TableData)1590);
        kindButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1591);
        templateElementLabel.text = StringTable.GetStringTable((StringTable.TableData)1620);
        stampElementLabel.text = StringTable.GetStringTable((StringTable.TableData)1621);
        warningLabel.text = StringTable.GetStringTable((StringTable.TableData)1622);
        closeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);
        defaultButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1406);

        barDataList = new List<FixedMessagePair>();
        //参照渡しなので、元のList作らないようにコピー。
        barDataList.AddRange(GameSystem.inst.fixedChatMessageList.datas);
        // Integer division gives the page count; for example, 30 messages with 5 bars per page
        // give 6 pages.
        pageMax = barDataList.Count / barItemMax;
        //使ってないバー消して、上記で作った定義文章データを拝啓して使うバーを生成する。
        barPrefab.SetActive(false);
        // The prefab is hidden so only the generated clones show. The bars are made once and
        // refilled on every page change.
        GenerateBar(scrollBarPanel, barItemMax, barPrefab);
        SetBarData(nowPage);

        //--- ヘルプボタンのアクティブ設定 ---
        var data = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.PresetChatEdit);
        // The help button stays only when the invite data for this window exists and is enabled
        // and its help book is found. Otherwise the button is hidden, which also keeps it out of
        // the focus list built below.
        if (data != null)
        {
            if (data.Value.isEnable)
            {
                this.helpBookElement = GlobalResources.instance.helpBookData.find(data.Value.help_book_id);
            }
        }

        if (this.helpBookElement == null)
        {
            this.helpBookButton.SetActive(false);
        }

        //最後に、Bar側でフォーカス処理出来るようにフォーカス生成。
        SetFocus();
    }

    /// <summary>
    /// Adds barMaxNum bars cloned from barPrefab to the reset panel. It makes this window the
    /// panelControll of each bar and of its stamp button, and OnChildClick handles clicks on both.
    /// </summary>
    private void GenerateBar(ScrollBarPanel_lambda scrollBarPanel, int barMaxNum, GameObject barPrefab)
    {
        //一旦リセットして物を再設置出来るようにする
        scrollBarPanel.ScrollReset();
        //バーのスクロールバーを反映しないように、ScrollReset()で見えるようになったScrollBarを一時的に殺しておく。
        scrollBarPanel.ScrollBar.gameObject.SetActive(false);
        for (int count = 0; count < barMaxNum; count++)
        {
            var bar = CommonApiBase.CreatePreUI(barPrefab, scrollBarPanel.BarRoot.transform).GetComponent<OptionChatSettingInputBar>();
            bar.gameObject.SetActive(true);
            bar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            bar.stampButton.AddComponent<UiComponentControl>().panelControll = this;
            scrollBarPanel.AddBar(bar.gameObject);
        }

        // Lays out the bars once all of them have been added.
        scrollBarPanel.BarRoot.Reposition();
    }

    /// <summary>
    /// Numbers shown on the bars are 1-based. For example, with barItemMax 5 and page 2, listPoint
    /// is 10, so the bars show numbers 11 to 15 with entries 10 to 14.
    /// </summary>
    private void SetBarData(int page)
    {
        //barの格子毎に表示したい0～
        var listPoint = page * barItemMax;
        for (var num = 0; num < barItemMax; num++)
        {
            var component = scrollBarPanel.BarList[num].GetComponent<OptionChatSettingInputBar>();
            component.SetInfo(listPoint + 1 + num, barDataList[listPoint +num]);
        }
    }

    /// <summary>
    /// Reverse of SetBarData: copies each bar's Data back into the same slice of barDataList so
    /// edits survive a page change or a save.
    /// </summary>
    private void ReceiveBarData(int page)
    {
        //barの格子毎に表示したい0～
        var listPoint = page * barItemMax;
        for (var num = 0; num < barItemMax; num++)
        {
            var component = scrollBarPanel.BarList[num].GetComponent<OptionChatSettingInputBar>();
            barDataList[listPoint + num] = component.Data;
        }
    }

    private void PageUpdate(int page)
    {
        // Must run before nowPage changes; otherwise the edits on the page being left would be
        // lost when the bars are refilled.
        ReceiveBarData(nowPage);

        // Wraps around. With 6 pages, a request for page -1 becomes 5 and a request for page 6
        // becomes 0.
        nowPage = page;

        //上限下限の設定
        if (nowPage < 0)
        {
            nowPage = pageMax - 1;
        }
        else if (pageMax <= nowPage)
        {
            nowPage = 0;
        }

        SetBarData(nowPage);

        // The page index is compared with MessageKindType values, so each page stands for one
        // message kind; a page with no matching case keeps the previous label.
        switch (nowPage)
        {
            case (int)OptionChatSetting.MessageKindType.Normal:
                kindButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1591);
                break;
            case (int)OptionChatSetting.MessageKindType.Challenge:
                kindButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1592);
                break;
            case (int)OptionChatSetting.MessageKindType.SkynetBattle:
                kindButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1593);
                break;
            case (int)OptionChatSetting.MessageKindType.BattleStart:
                kindButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1594);
                break;
            case (int)OptionChatSetting.MessageKindType.EquipLost:
                kindButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1595);
                break;
            case (int)OptionChatSetting.MessageKindType.EquipUp:
                kindButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1596);
                break;
        }
    }

    /// <summary>
    /// Hides this window while the help content is shown, and the callback shows it again unless
    /// this window has been destroyed.
    /// </summary>
    private void OnClickHelpBook()
    {
        if (this.helpBookElement == null)
        {
            return;
        }

        this.gameObject.SetActive(false);
        var helpContent = HelpContentExec.Create((bool res) =>
        {
            if (!this)
            {
                return;
            }
            this.gameObject.SetActive(true);
        }, this.helpBookElement);
    }

    private void FixedStringDataSave()
    {
        // Captures the shown page first, because barDataList holds edits only from pages that have
        // already been left.
        ReceiveBarData(nowPage);
        GameSystem.inst.fixedChatMessageList.SaveAllSettings(barDataList.ToArray());
    }

    /// <summary>
    /// Also destroys the stamp picker, which was created under the UI root rather than inside this
    /// window, then calls the caller's callback.
    /// </summary>
    public void Delete()
    {
        if (stampSelectWindow)
        {
            Destroy(stampSelectWindow.gameObject);
        }

        resAction();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// フォーカス
    /// </summary>
    private void SetFocus()
    {
        //バー以外にフォーカスしたいオブジェクトを配列で渡しているが、その前にバーの詰めたGameObject配列を作って、横に連結している。
        focusList = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor,
            this.gameObject
        );
    }

    /// <summary>
    /// Focus order is the help button if it is still active, then the kind and arrow buttons, then
    /// each bar followed by its stamp button, then the default and close buttons. It reads
    /// helpBookButton.activeSelf, so it must run after Awake has decided whether the help button is
    /// shown.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> result = new List<GameObject>();

        if (this.helpBookButton.activeSelf)
        {
            result.Add(this.helpBookButton);
        }
        result.Add(kindButton);
        result.Add(leftButton);
        result.Add(rightButton);

        //バーは一纏めにして配列を作る。

        var barSelectArray = scrollBarPanel.BarList;

        for (int i = 0; i < barSelectArray.Count; i++)
        {
            // チャット入力コンポーネントのGameObject
            var chatInput = barSelectArray[i].GetComponent<OptionChatSettingInputBar>();

            // メッセージ入力
            result.Add(chatInput.gameObject);

            // スタンプボタン
            result.Add(chatInput.stampButton);
        }

        result.Add(defaultButton);
        result.Add(closeButton);

        return result;
    }
}
