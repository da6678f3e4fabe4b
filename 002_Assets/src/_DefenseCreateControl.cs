/*
 * Runs the Defense room-creation dialog. Init must come first to supply resultAction, which
 * receives Cancel, or CreateRoom together with the detail window's RoomSetting. SetInfo builds a
 * list window and a detail window and fills the list for the current category. The user then moves
 * from the list to the detail form and on to a confirmation. OnClickNextButton gates the detail
 * form on the player's Inspection value. CreateCheckTask validates the password and joinability
 * before CreateConfirmTask asks for confirmation, and isExecuting blocks closing or a second
 * create while those dialogs are open.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Week = DefenseAcceptanceMode.Week;
using UnityEngine.UI;

/// <summary>
/// 迷宮作成用の制御Class.
/// </summary>
public class DefenseCreateControl : MonoBehaviour
{

    /// <summary>
    /// 処理結果.
    /// </summary>
    public enum ResultType
    {
        None,
        CreateRoom,
        Cancel,
    }

    /// <summary>
    /// Built by CreateWindow. They are virtual so that subclasses can supply their own windows.
    /// </summary>
    protected virtual DefenseCreateWindow window { get; set; }
    protected virtual DefenseCreateDetailWindow detailWindow { get; set; }
    Action<ResultType, DefenseAcceptanceMode.RoomSetting> resultAction { get; set; }
    /// <summary>
    /// True from the start of CreateCheckTask until a check fails or the confirmation closes. While
    /// true, the close button and further create attempts are ignored.
    /// </summary>
    bool isExecuting { get; set; }
    DefenseElement.Category currentCategory { get; set; }
    DefenseElement selectElement { get; set; }
    /// <summary>
    /// Stored by SetInfo only to pass to CheckRoomJoinable.
    /// </summary>
    List<InventoryListResponsePacket.Bag> itemList { get; set; }
    ChrStatResponsePacket charaStatusPacket { get; set; }
    NPCElement npcElement { get; set; }

    public void Init(Action<ResultType, DefenseAcceptanceMode.RoomSetting> resultAction)
    {
        this.resultAction = resultAction;
    }

    /// <summary>
    /// Clears the selection, builds the windows and loads this week's elements for Default. A
    /// non-empty list selects its first entry. An empty list makes UpdateCategory cycle to the next
    /// category that has entries, while a null result leaves the list untouched. If nothing ends up
    /// selected, the detail pane is cleared.
    /// </summary>
    public void SetInfo(NPCElement npcElement, List<InventoryListResponsePacket.Bag> itemList, ChrStatResponsePacket charaStatus)
    {
        selectElement = null;

        this.npcElement = npcElement;
        this.itemList = itemList;
        this.charaStatusPacket = charaStatus;

        this.currentCategory = DefenseElement.Category.Default;

        CreateWindow();
        window.gameObject.SetActive(true);

        var elements = DefenseAcceptanceMode.FindDispDefenseData(currentCategory, Week.This, npcElement);
        if (elements != null)
        {
            window.SetCategory(currentCategory);
            window.SetElements(elements);

            if (elements.Length > 0)
            {
                this.OnClickBar(elements[0]);
            }
            else
            {
                UpdateCategory(currentCategory);
            }
        }

        if (selectElement == null)
        {
            window.SetDetail(null);
        }
    }

    /// <summary>
    /// Shows the detail form instead of the list, keeping the RoomSetting it already holds.
    /// </summary>
    public void Continue()
    {
        window.gameObject.SetActive(false);
        detailWindow.gameObject.SetActive(true);
    }

    void Awake()
    {
        currentCategory = DefenseElement.Category.Default;
    }

    void OnDestroy()
    {
        DestroyWindow();
    }

    /// <summary>
    /// Both windows are created hidden under the UI root, and SetInfo or the button flow decides
    /// which one to show.
    /// </summary>
    virtual protected void CreateWindow()
    {
        GameObject uiObj;
        uiObj = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/Defense/DefenseCreateWindow");
        window = uiObj.GetComponent<DefenseCreateWindow>();
        uiObj.SetActive(false);

        uiObj = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/Defense/DefenseCreateDetailWindow");
        detailWindow = uiObj.GetComponent<DefenseCreateDetailWindow>();
        uiObj.SetActive(false);

        window.onClickClose.AddListener(OnClickCloseButton);
        window.onClickScale.AddListener(OnClickCategoryButton);
        window.onClickCreate.AddListener(OnClickNextButton);
        window.onClickBar.AddListener(OnClickBar);

        detailWindow.onClickCreate.AddListener(OnCreateButton);
        detailWindow.onClickClose.AddListener(OnClickBackButton);
    }

    /// <summary>
    /// Listeners are removed before each window is destroyed. Unity's bool check skips windows that
    /// are already gone.
    /// </summary>
    virtual public void DestroyWindow()
    {
        if (window)
        {
            window.onClickClose.RemoveListener(OnClickCloseButton);
            window.onClickScale.RemoveListener(OnClickCategoryButton);
            window.onClickCreate.RemoveListener(OnClickNextButton);
            window.onClickBar.RemoveListener(OnClickBar);
            Destroy(window.gameObject);
        }
        if (detailWindow)
        {
            detailWindow.onClickCreate.RemoveListener(OnCreateButton);
            detailWindow.onClickClose.RemoveListener(OnClickBackButton);
            Destroy(detailWindow.gameObject);
        }
    }

    void OnClickCloseButton()
    {
        if (isExecuting)
        {
            return;
        }
        resultAction.Invoke(ResultType.Cancel, null);
    }
    /// <summary>
    /// Does nothing without a selection. Otherwise it hides the list and compares Inspection with
    /// the element's thresholds: at supInspection or above, the detail form opens directly. From
    /// limitInspection up to just below supInspection, a yes/no warning opens the form on yes and
    /// returns to the list on no. Below limitInspection, an OK window returns to the list; for
    /// example, limit 100, sup 200 and Inspection 150 gives the warning.
    /// </summary>
    void OnClickNextButton()
    {
        if (selectElement == null)
        {
            return;
        }

        this.window.gameObject.SetActive(false);
        if (PlayerController.inst.playerStatus.Inspection >= selectElement.limitInspection)
        {
            if (PlayerController.inst.playerStatus.Inspection >= selectElement.supInspection)
            {
                this.detailWindow.gameObject.SetActive(true);
                this.detailWindow.SetElement(this.selectElement);
            }
            else
            {
                bool? isFlag = null;
                string okButtonText = StringTable.GetStringTable(5799);
                YesNoExec warnningWindow = YesNoExec.Create(dest =>
                {
                    isFlag = dest;
                    if (isFlag.HasValue && isFlag.Value)
                    {
                        this.detailWindow.gameObject.SetActive(true);
                        this.detailWindow.SetElement(this.selectElement);
                    }
                    else
                    {
                        this.window.gameObject.SetActive(true);
                    }

                },
                    StringTable.GetStringTable(5800),
                    okButtonText);
            }
        }
        else
        {
            OkWindowExec warnningWindow = OkWindowExec.Create(res =>
            {
                this.window.gameObject.SetActive(true);

            },
                StringTable.GetStringTable(2985),
                StringTable.GetStringTable(2984));
        }
    }

    void OnClickBar(DefenseElement element)
    {
        selectElement = element;
        window.SetDetail(element);
        window.SetSelect(element);
    }


    /// <summary>
    /// Each press moves on to the next category that has entries.
    /// </summary>
    void OnClickCategoryButton()
    {
        this.UpdateCategory(currentCategory);
    }

    void OnClickBackButton()
    {
        this.window.gameObject.SetActive(true);
        this.detailWindow.gameObject.SetActive(false);
    }

    void OnCreateButton()
    {
        var setting = this.detailWindow.roomSetting;
        StartCoroutine(CreateCheckTask(setting));
    }

    /// <summary>
    /// Both windows are hidden while the checks run. A password flag with an empty password, or a
    /// CheckRoomJoinable failure, shows an error, clears isExecuting and reopens the detail form.
    /// The failure message starts with the error string supplied through the callback.
    /// </summary>
    IEnumerator CreateCheckTask(DefenseAcceptanceMode.RoomSetting setting)
    {
        if (isExecuting)
        {
            yield break;
        }

        isExecuting = true;

        this.window.gameObject.SetActive(false);
        this.detailWindow.gameObject.SetActive(false);

        if (setting.hasPassword
            && string.IsNullOrEmpty(setting.password))
        {
            var window = OkWindowExec.Create(null, StringTable.GetStringTable(5743),
                StringTable.GetStringTable(5739));

            // WaitWhile on the window object uses Unity's destroyed-object check, so it waits
            // until the dialog closes.
            yield return new WaitWhile(() => window);

            this.isExecuting = false;

            this.window.gameObject.SetActive(false);
            this.detailWindow.gameObject.SetActive(true);
            yield break;
        }

        string errorStr = null;

        if (!DefenseAcceptanceMode.CheckRoomJoinable(
            (str) => errorStr = str, setting, itemList, charaStatusPacket, false))
        {
            var errorWindow = OkWindowExec.Create(null, StringTable.GetStringTable(5743),
                errorStr + StringTable.GetStringTable(5746));

            yield return new WaitWhile(() => errorWindow);

            this.isExecuting = false;

            this.window.gameObject.SetActive(false);
            this.detailWindow.gameObject.SetActive(true);
            yield break;
        }

        yield return CreateConfirmTask(setting);
    }

    /// <summary>
    /// isExecuting is cleared before acting on the answer. Yes reports CreateRoom with the setting,
    /// and no returns to the detail form.
    /// </summary>
    IEnumerator CreateConfirmTask(DefenseAcceptanceMode.RoomSetting setting)
    {
        bool result = false;

        var yesNoWindow = YesNoExec.Create(dest => result = dest, StringTable.GetStringTable(5742),
            DefenseAcceptanceMode.CreateRoomSettingStr(setting) + StringTable.GetStringTable(5747));

        yield return new WaitWhile(() => yesNoWindow);

        this.isExecuting = false;

        if (result)
        {
            this.resultAction.Invoke(ResultType.CreateRoom, setting);
        }
        else
        {
            this.window.gameObject.SetActive(false);
            this.detailWindow.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Advances currentCategory by one enum step and wraps after Very back to Default. Empty
    /// categories are skipped by recursion until the step lands back on startCategory, which is
    /// then shown even if empty. For example, from Default with no entries in the following
    /// categories, it cycles round and shows Default. A null result returns early, leaving
    /// currentCategory advanced but the window unchanged.
    /// </summary>
    void UpdateCategory(DefenseElement.Category startCategory)
    {
        currentCategory++;
        if (currentCategory > DefenseElement.Category.Very)
        {
            currentCategory = DefenseElement.Category.Default;
        }

        var elements = DefenseAcceptanceMode.FindDispDefenseData(currentCategory, Week.This, npcElement);
        if (elements == null)
        {
            return;
        }
        if (elements.Length == 0 && startCategory != currentCategory)
        {
            this.UpdateCategory(startCategory);
            return;
        }

        window.SetCategory(currentCategory);
        window.SetElements(elements);

        if (elements.Length > 0)
        {
            this.OnClickBar(elements[0]);
        }
    }
}
