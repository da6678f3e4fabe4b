/*
 * Shows a count-picking window for one bag entry: it displays the item's icon, name, description
 * and effect, lets the player choose a quantity from 1 up to the entry's count, and then asks the
 * server either to take that many out of storage or to move them to the garage. Create
 * instantiates the prefab and calls Init, which fills the labels and calls SetInfo. SetInfo
 * depends on m_itemIcon and m_FocusCom, which Awake creates, so Awake must have run first. The
 * quantity changes by tapping (OnClickTask), holding (OnPressTask sets m_PressFlag, then Update
 * drives CountPress) or typing (CountCheck). Cancel, and the handled server results once their
 * dialog closes, report to m_Result and destroy the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvolutionRewardItemCountWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_AcceptButtonLabel;
    [SerializeField]
    private UILabel m_SendStorageButtonLabel;
    [SerializeField]
    private UILabel m_CancelButtonLabel;
    [SerializeField]
    private UILabel m_NumberTextLabel;

    [SerializeField]
    private UILabel m_ItemNameLabel;
    [SerializeField]
    private UILabel m_ItemDetailLabel;
    [SerializeField]
    private UILabel m_ItemEffectLabel;
    [SerializeField]
    private UISprite m_ElementIcon;
    [SerializeField]
    private UIGrid m_RankRoot;
    [SerializeField]
    private UILabel m_SlashLabel;
    [SerializeField]
    private InputCheck m_CountInput;

    [SerializeField]
    private GameObject m_UpButton;
    [SerializeField]
    private GameObject m_DownButton;

    [SerializeField]
    private GameObject m_AcceptButton;
    [SerializeField]
    private GameObject m_SendGarageButton;
    [SerializeField]
    private GameObject m_CancelButton;

    /// <summary>
    /// Seconds since the last repeated step during a hold; CountPress resets it to 0 after each
    /// step.
    /// </summary>
    private float m_CountTime = 0f;

    /// <summary>
    /// Seconds since the current hold began; once it reaches COUNT_INTERVAL_CHANGE_TIME, the repeat
    /// interval switches to the fast one.
    /// </summary>
    private float m_SpeadUpTime = 0f;

    /// <summary>
    /// Held button timing: for the first 1.5 s it steps every 0.25 s (about 6 steps), then every
    /// 0.05 s (about 20 steps per second).
    /// </summary>
    private readonly float COUNT_INTERVAL_TIME_NORMAL = 0.25f;

    private readonly float COUNT_INTERVAL_TIME_FAST = 0.05f;

    private readonly float COUNT_INTERVAL_CHANGE_TIME = 1.5f;

    /// <summary>
    /// Current repeat interval, reset to the normal value at each press or tap.
    /// </summary>
    private float m_IntervalTime;

    /// <summary>
    /// True only while Up or Down is held; Update does nothing otherwise.
    /// </summary>
    private bool m_PressFlag;

    /// <summary>
    /// Step direction for NumberChange: true counts up, false counts down.
    /// </summary>
    private bool m_UpDownFlag;

    /// <summary>
    /// Chosen quantity sent to the server; NumberChange and CountCheck keep it between 1 and
    /// m_Bag.itemCount.
    /// </summary>
    private int m_NowCount;

    private UIFocusableComponent m_FocusCom;

    [SerializeField]
    private GameObject m_BarWindow;

    [SerializeField]
    private Transform m_itemIconRoot;

    /// <summary>
    /// Bag entry being handled; its itemCount is the upper limit and its itemUniqueNo identifies it
    /// to the server.
    /// </summary>
    private InventoryListResponsePacket.Bag m_Bag;

    private ItemElement element;

    /// <summary>
    /// Invoked with CANCEL on cancel or back key, or with OK when a result dialog is closed.
    /// </summary>
    private Action<GameConstants.WindowResult> m_Result;

    protected ItemBarCommonParts CommonParts;

    private ItemIcon m_itemIcon;

    /// <summary>
    /// Holds the result dialog; while it exists, OnBackKey does nothing, so m_Result is not also
    /// fired with CANCEL.
    /// </summary>
    private GameObject dialog
    {
        get;
        set;
    }

    //生成
    public static EvolutionRewardItemCountWindow Create(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_bag)
    {
        string path = "ui/EvolutionDungeonController/EvolutionRewardItemCountWindow";
        // The prefab is created under the "UI Root (2D)" root and the component is taken from it.
        EvolutionRewardItemCountWindow test = CommonApiBase.CreateUi("UI Root (2D)", path).GetComponent<EvolutionRewardItemCountWindow>();
        test.Init(res,in_bag);
        return test;
    }
    //初期化
    private void Init(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_bag)
    {
        m_Result = res;
        m_Bag = in_bag;
        // Title text is set once here; SetInfo changes only the item-dependent parts.
        m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2002);
        element = GlobalResources.instance.itemData.find(m_Bag.itemNo);

        // SetInfo sets this label again through ChangePetDisp or ChangeItemDisp, so for non-pets
        // this text is replaced.
        if (element.isPet)
        {
            m_AcceptButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3041);
        }
        else
        {
            m_AcceptButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2004);
        }

        Vector3 left_pos = gameObject.transform.localPosition;
        // Places the window at half the UI root width minus 265, keeping y and z; e.g. a width of
        // 1280 gives x = 375.
        gameObject.transform.localPosition = new Vector3((GameSystemBase.UIRootWidth * 0.5f) - 265, left_pos.y, left_pos.z);
        SetInfo(m_Bag);
    }

#region UiBaseController
    protected override void Awake()
    {
        base.Awake();
        // Labels that do not depend on the item are set once here rather than in SetInfo.
        m_CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)838);
        m_SendStorageButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3819);
        m_NumberTextLabel.text = StringTable.GetStringTable((StringTable.TableData)831);

        m_itemIcon = ItemIcon.Create(m_itemIconRoot);
        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
        SetFocus();
    }

#endregion

    public void SetInfo(InventoryListResponsePacket.Bag in_Bag)
    {
        // The connect dialog stays up until the description callback below removes it.
        CommonUtilBase.CreateConnectDialog();
        m_Bag = in_Bag;
        element = GlobalResources.instance.itemData.find(m_Bag.itemNo);
        m_itemIcon.SetItemInfo(element);

        // Runs as a coroutine; the lines after StartCoroutine do not wait for this callback, so
        // the count controls are set up before the description arrives.
        StartCoroutine(ItemDescription.SetDescription(m_Bag, 0, (ItemDescription.ItemDescInfo dec) => {
            if (element.isPet)
            {
                // Pets show the item data's own description followed by two blank lines instead of
                // the generated one.
                m_ItemDetailLabel.text = element.jpDescription + "\n\n";
            }
            else
            {
                m_ItemDetailLabel.text = dec.desc;
            }
            m_ItemNameLabel.text = dec.name;
            m_ItemEffectLabel.text = dec.param;
            CommonParts.SetDescription(dec);
            // The attribute icon is hidden when the description gives no icon name.
            if (dec.attIconName != string.Empty)
            {
                m_ElementIcon.enabled = true;
                m_ElementIcon.spriteName = dec.attIconName;
            }
            else
            {
                m_ElementIcon.enabled = false;
            }

            // Compares the detail text's drawn height (relative size times scale) with the bar
            // window's height minus 10. The collider is turned on only when the text is taller,
            // e.g. for a window height of 200, text up to 190 leaves it off.
            if (m_ItemDetailLabel.relativeSize.y * m_ItemDetailLabel.transform.localScale.y <= (m_BarWindow.transform.localScale.y - 10.0f))
            {
                m_BarWindow.GetComponent<Collider>().enabled = false;
            }
            else
            {
                m_BarWindow.GetComponent<Collider>().enabled = true;
            }
            CommonUtilBase.DeleteConnectDialog();
            }));

        // Starts at the full count, so Up is always hidden and Down is shown only when there is
        // more than one.
        m_NowCount = m_Bag.itemCount;

        m_CountInput.text = m_NowCount.ToString();
        CommonUtilBase.SetActiveRecursively(m_UpButton, false);
        if (m_NowCount > 1)
        {
            CommonUtilBase.SetActiveRecursively(m_DownButton, true);
        }
        else
        {
            CommonUtilBase.SetActiveRecursively(m_DownButton, false);
        }
        m_CountTime = 0;
        m_SpeadUpTime = 0;
        // Rebuilds the focus targets for the refreshed window.
        m_FocusCom.SetParts(GetFocusObjList(), true);
        if (element.isPet)
        {
            ChangePetDisp();
        }
        else
        {
            ChangeItemDisp();
        }
    }

    //アイテム仕様画面に変更
    private void ChangeItemDisp()
    {
        // Item layout: accept on the left, send-to-garage on the right and cancel centred below
        // them.
        m_AcceptButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3818);
        m_AcceptButton.transform.localPosition = new Vector3(-140, -265, 0);
        m_SendGarageButton.transform.localPosition = new Vector3(140, -265, 0);
        m_CancelButton.transform.localPosition = new Vector3(0, -345, 0);
    }

    //ペット仕様画面に変更
    private void ChangePetDisp()
    {
        // Pet layout: the send-to-garage button is hidden, and accept and cancel share the lower
        // row.
        m_AcceptButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3041);
        m_AcceptButton.transform.localPosition = new Vector3(-140, -345, 0);
        m_SendGarageButton.gameObject.SetActive(false);
        m_CancelButton.transform.localPosition = new Vector3(140, -345, 0);
    }

    //Garageに移動
    private IEnumerator MoveToGarage()
    {
        // The connect dialog covers the server call until its coroutine finishes.
        CommonUtilBase.CreateConnectDialog();
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
        // The callback stores the server result; yield waits for the request coroutine to end
        // before the switch reads it.
        yield return CommonApi.MoveToGarageStart(res =>
        {
            result = res;
        }, InventoryType.BAG, m_Bag.itemUniqueNo, m_NowCount, InventoryType.GARAGE);
        CommonUtilBase.DeleteConnectDialog();
        string m_Context = string.Empty;
        switch (result)
        {
            case ServerApiResult.GAMEAPIRESULT_OK:
                // The success message is formatted with the item's name and the moved count.
                m_Context = string.Format(StringTable.GetStringTable((StringTable.TableData)1999), element.jpName, m_NowCount);
                // Keeping the dialog blocks the back key; closing it reports OK and destroys only
                // this window object.
                dialog = OkWindowExec.Create(res =>
                {
                    m_Result(GameConstants.WindowResult.OK);
                    /*
                     * 自分自身オブジェクトを削除
                     * 説明：シーンクラスを削除する必要はないのでシーン内のオブジェクトのみ削除
                     */
                    Destroy(gameObject);
                }, StringTable.GetStringTable((StringTable.TableData)1994), m_Context).gameObject;
                break;
            // Both of these results show the same message and then close the window the same way.
            case ServerApiResult.ITEM_COUNTOVER:
            case ServerApiResult.ITEM_RUBBISH:
                m_Context = StringTable.GetStringTable((StringTable.TableData)2000);
                dialog = OkWindowExec.Create(res =>
                {
                    m_Result(GameConstants.WindowResult.OK);
                    /*
                     * 自分自身オブジェクトを削除
                     * 説明：シーンクラスを削除する必要はないのでシーン内のオブジェクトのみ削除
                     */
                    Destroy(gameObject);
                }, StringTable.GetStringTable((StringTable.TableData)1994), m_Context).gameObject;
                break;
        }
    }

    //回収処理
    private IEnumerator ItemDrawer()
    {
        CommonUtilBase.CreateConnectDialog();
        ServerApiResult s_res = ServerApiResult.GAMEAPIRESULT_OK;
        // Requests that m_NowCount of this bag entry be taken out of storage; the result is read
        // only after the yield completes.
        yield return CommonApi.MoveFromGarageStart(delegate (ServerApiResult obj)
        {
            s_res = obj;
        }, InventoryType.BAG, m_Bag.itemUniqueNo, m_NowCount);
        CommonUtilBase.DeleteConnectDialog();
        // The item data is looked up again to build the message from the current entry.
        element = GlobalResources.instance.itemData.find(m_Bag.itemNo);
        switch (s_res)
            {
            // Both shortage results share one message; closing it reports OK and destroys the
            // window.
            case ServerApiResult.NOT_ENOUGH:
            case ServerApiResult.NOT_ENOUGH_STORAGE:
                dialog = OkWindowExec.Create(res =>
                {
                    m_Result(GameConstants.WindowResult.OK);
                    Destroy(gameObject);
                }, StringTable.GetStringTable((StringTable.TableData)2006), StringTable.GetStringTable((StringTable.TableData)2008)).gameObject;
                break;
            case ServerApiResult.STORAGE_ALREADY_EMPTY:
            case ServerApiResult.STORAGE_NO_ITEM:
                dialog = OkWindowExec.Create(res =>
                {
                    m_Result(GameConstants.WindowResult.OK);
                    Destroy(gameObject);
                }, StringTable.GetStringTable((StringTable.TableData)2006), StringTable.GetStringTable((StringTable.TableData)2009)).gameObject;
                break;
            case ServerApiResult.GAMEAPIRESULT_OK:
                string m_Context = string.Format(StringTable.GetStringTable((StringTable.TableData)3032), element.jpName, m_NowCount);
                // For pets the message uses only the name, without the count.
                if (element.isPet)
                {
                    m_Context = string.Format(StringTable.GetStringTable((StringTable.TableData)3042), element.jpName);
                }
                    dialog = OkWindowExec.Create(res =>
                {
                        m_Result(GameConstants.WindowResult.OK);

                        Destroy(gameObject);

                    }, StringTable.GetStringTable((StringTable.TableData)2006), m_Context).gameObject;
                // Reports the item number and count to quest progress as soon as the dialog is
                // created, not when it is closed.
                SceneManager.questProgressManager.SetTargetItemInfo(element.itemNo, m_NowCount);
                break;
        }
    }

    /// <summary>
    /// ＋－ボタンを押したときに数値を変更する
    /// </summary>
    /// <param name="in_UpDownFlag"></param>
    public void NumberChange(bool in_UpDownFlag)
    {
        // Counts up by 1 to at most itemCount, or down by 1 to at least 1, hiding the button at
        // the reached limit. For example, with itemCount 3 and count 2, going up gives 3 and hides
        // Up.
        if (in_UpDownFlag)
        {
            // After a step up there is room to go down again, so Down is shown.
            if (!m_DownButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_DownButton, true);
            }
            if (m_NowCount < m_Bag.itemCount)
            {
                m_NowCount++;
                m_CountInput.text = m_NowCount.ToString();
                if (m_NowCount == m_Bag.itemCount)
                {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, false);
                }
            }
            else if (m_UpButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, false);
            }
        }
        else
        {
            // After a step down there is room to go up again, so Up is shown.
            if (!m_UpButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, true);
            }
            if (m_NowCount > 1)
            {
                m_NowCount--;
                m_CountInput.text = m_NowCount.ToString();
                if (m_NowCount == 1)
                {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, false);
                }
            }
            else if(m_DownButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_DownButton, false);
            }
        }
    }

    /// <summary>
    /// 直接打ち込み時に数値を検査変更する
    /// </summary>
    public void CountCheck()
    {
        int input;
        // Clamps the typed value into 1 to itemCount and sets both buttons to match. For example,
        // with itemCount 10, typing 25 becomes 10 with Up hidden and Down shown, and typing 0
        // becomes 1 with Down hidden.
        if (int.TryParse(m_CountInput.text, out input))
        {
            // Strictly inside the range, both directions are possible, so both buttons are shown.
            if (input < m_Bag.itemCount && input > 1)
            {
                if (!m_UpButton.activeInHierarchy)
                {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, true);
                }
                if (!m_DownButton.activeInHierarchy)
                {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, true);
                }
            }
            else
            {
                // Both limit checks run in turn. With itemCount 1 and input 5, the first check
                // makes it 1, then the second hides Down and leaves Up hidden, because 1 is not
                // below itemCount.
                if (input >= m_Bag.itemCount)
                {
                    input = m_Bag.itemCount;
                    if (m_UpButton.activeInHierarchy)
                    {
                        CommonUtilBase.SetActiveRecursively(m_UpButton, false);
                    }
                    if (!m_DownButton.activeInHierarchy && input > 1)
                    {
                        CommonUtilBase.SetActiveRecursively(m_DownButton, true);
                    }
                }
                if (input <= 1)
                {
                    input = 1;
                    if (m_DownButton.activeInHierarchy)
                    {
                        CommonUtilBase.SetActiveRecursively(m_DownButton, false);
                    }
                    if (!m_UpButton.activeInHierarchy && input < m_Bag.itemCount)
                    {
                        CommonUtilBase.SetActiveRecursively(m_UpButton, true);
                    }
                }
            }
            m_NowCount = input;
            m_CountInput.text = m_NowCount.ToString();
        }
        else
        {
            // Text that is not a number resets the count to 1, hides Down and shows Up.
            m_NowCount = 1;
            m_CountInput.text = m_NowCount.ToString();
            if (m_DownButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_DownButton, false);
            }
            if (!m_UpButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, true);
            }
        }
    }

    /// <summary>
    /// ボタンを押したときの処理
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        // Runs as a coroutine because accept and send-to-storage wait for server replies.
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// クリック時の処理
    /// </summary>
    /// <param name="component"></param>
    /// <returns></returns>
    private IEnumerator OnClickTask(GameObject component)
    {
        // Dispatches by the clicked object's name, so these cases must match the prefab's object
        // names.
        switch (component.name)
        {
            case ("AcceptButton"):
                yield return ItemDrawer();
                break;
            case ("SendStorageButton"):
                yield return MoveToGarage();
                break;
            case ("CancelButton"):
                m_Result(GameConstants.WindowResult.CANCEL);
                Destroy(this.gameObject);
                break;
            // A tap clears the hold state and applies a single step at the normal interval.
            case ("UpButton"):
                m_PressFlag = false;
                m_UpDownFlag = true;
                m_CountTime = 0;
                m_SpeadUpTime = 0;
                m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                NumberChange(m_UpDownFlag);
                break;
            case ("DownButton"):
                m_PressFlag = false;
                m_UpDownFlag = false;
                m_CountTime = 0;
                m_SpeadUpTime = 0;
                m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                NumberChange(m_UpDownFlag);
                break;
        }
    }

    /// <summary>
    /// バックキー処理
    /// </summary>
    public override void OnBackKey()
    {
        // Ignored while a result dialog is open, so that dialog's callback alone reports and
        // destroys.
        if (dialog)
        {
            return;
        }
        m_Result(GameConstants.WindowResult.CANCEL);
        Destroy(base.gameObject);
    }

    /// <summary>
    /// Drives the press-and-hold repeat each frame while m_PressFlag is set.
    /// </summary>
    private void Update()
    {
        if (m_PressFlag)
        {
            CountPress(m_UpDownFlag);
        }
    }

    /// <summary>
    /// ボタンを押しているときの処理
    /// 一定間隔で数値を変えていくためにUpdate内で処理
    /// </summary>
    /// <param name="component"></param>
    /// <param name="isPressed"></param>
    public override void OnChildPress(GameObject component, bool isPressed)
    {
        OnPressTask(component, isPressed);
    }

    /// <summary>
    /// 押したときの処理
    /// </summary>
    /// <param name="component"></param>
    /// <param name="isPressed"></param>
    private void OnPressTask(GameObject component, bool isPressed)
    {
        // Pressing Up or Down starts a hold with reset timers at the normal interval; releasing it
        // clears m_PressFlag, which stops the repeat.
        switch (component.name)
        {
            case ("UpButton"):
                if (isPressed)
                {
                    m_PressFlag = true;
                    m_UpDownFlag = true;
                    m_CountTime = 0;
                    m_SpeadUpTime = 0;
                    m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                }
                else
                {
                    m_PressFlag = false;
                }
                break;
            case ("DownButton"):
                if (isPressed)
                {
                    m_PressFlag = true;
                    m_UpDownFlag = false;
                    m_CountTime = 0;
                    m_SpeadUpTime = 0;
                    m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                }
                else
                {
                    m_PressFlag = false;
                }
                break;
        }
    }

    /// <summary>
    /// Update内で押したときの処理
    /// </summary>
    /// <param name="in_UpDownFlag"></param>
    private void CountPress(bool in_UpDownFlag)
    {
        // Both timers grow by the frame time. For example, in a steady hold the first step comes
        // at 0.25 s, and after 1.5 s the steps come every 0.05 s.
        m_CountTime += Time.deltaTime;
        m_SpeadUpTime += Time.deltaTime;
        if (m_CountTime >= m_IntervalTime)
        {
            NumberChange(in_UpDownFlag);
            m_CountTime = 0;
        }

        if (m_SpeadUpTime >= COUNT_INTERVAL_CHANGE_TIME)
        {
            m_IntervalTime = COUNT_INTERVAL_TIME_FAST;
        }
    }

    /// <summary>
    /// フォーカス設定
    /// </summary>
    private void SetFocus()
    {
        // Cursor-mode focus over the list below, bound to this window's object.
        m_FocusCom = (UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject));
    }

    /// <summary>
    /// フォーカス対象オブジェクトのリストを返す
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        // Order of the cursor targets: info window, Up, count input, Down, accept, then cancel.
        // Each Find path must exist, or .gameObject throws on the null result.
        List<GameObject> list = new List<GameObject>();
        list.Add(transform.Find("Disp/InfoWindow").gameObject);
        list.Add(transform.Find("UpButton").gameObject);
        list.Add(m_CountInput.gameObject);
        list.Add(transform.Find("DownButton").gameObject);
        list.Add(m_AcceptButtonLabel.transform.parent.gameObject);
        list.Add(m_CancelButtonLabel.transform.parent.gameObject);
        return list;
    }
}
