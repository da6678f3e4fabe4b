/*
 * Shows a confirmation dialog that lists the avatar items chosen as recycle material and, on OK,
 * sends them to the server to be recycled. Create instantiates the prefab and calls Init with the
 * caller's result callback and the selected bags. Awake fills the fixed labels and reads the gain
 * item number from constant data. The OK button runs ExchangeTask, which waits for the server
 * reply and then opens a success or notice dialog whose close reports CALLPAGE; Cancel and the
 * back key report CANCEL. Each path that closes the window reports to the callback before
 * destroying it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarRecycleEnterWindow : UiPanelControl
{
    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_OKButtonLabel;
    [SerializeField]
    UILabel m_CancelButtonLabel;
    [SerializeField]
    UILabel m_TextLabel;
    [SerializeField]
    UILabel m_MessageLabel;

    [SerializeField]
    ItemDescPanel m_DescPanel;

    /// <summary>
    /// Bags passed in by the selection window. Every entry's unique number goes into the recycle
    /// request, but only entries with positive numbers are named in the description.
    /// </summary>
    InventoryListResponsePacket.Bag[] m_SelectItems;

    /// <summary>
    /// Number of the item received from recycling, read from the RECYCLE_GAIN_ITEM_NO constant; it
    /// stays 0 if that constant is missing.
    /// </summary>
    int m_RecycleGainItemNo;

    Action<GameConstants.WindowResult> m_Result;

    UIFocusableComponent m_FocusCom;


    #region 生成メソッド

    //============================================================
    public static AvatarRecycleEnterWindow Create(Action<GameConstants.WindowResult> result, InventoryListResponsePacket.Bag[] in_select_item)
    {
        GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/AvatarRecycle/AvatarRecycleEnterWindow");
        AvatarRecycleEnterWindow window = obj.GetComponent<AvatarRecycleEnterWindow>();
        // Init must run before any button is pressed, because ExchangeTask and the cancel paths
        // read m_Result and m_SelectItems.
        window.Init(result, in_select_item);

        return window;
    }
    
    protected override void Awake()
    {
        base.Awake();

        // ラベルを設定する
        m_TitleLabel.text   = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_UI_002);
        m_OKButtonLabel.text    = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_UI_001);
        m_CancelButtonLabel.text    = StringTable.GetStringTable(StringTable.TableData.CANCEL);
        m_TextLabel.text    = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_UI_0004);
        m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_UI_003);

        // Only the first value of the constant entry is parsed, and int.Parse throws if that value
        // is not an integer.
        ConstElement element = GlobalResources.instance.constData.Find(GameConstants.RECYCLE_GAIN_ITEM_NO);
        if (element != null)
        {
            m_RecycleGainItemNo = int.Parse(element.value[0]);
        }

        // Focus order is the description panel's buttons, then OK, then Cancel, as built in
        // GetFocusObjList.
        SetFocus();
    }

    void Init(Action<GameConstants.WindowResult> result, InventoryListResponsePacket.Bag[] in_select_item)
    {
        m_Result = result;
        m_SelectItems = in_select_item;

        // Appends one name line per valid bag and skips entries whose itemNo or itemUniqueNo is 0
        // or below. For example, three valid bags give three lines, each ending in a newline.
        foreach (InventoryListResponsePacket.Bag item in m_SelectItems)
        {
            if (item.itemNo <= 0 ||
                item.itemUniqueNo <= 0) { continue; }

            ItemElement ele = GlobalResources.instance.itemData.find(item.itemNo);
            m_DescPanel.DescText += ele.jpName + "\n";
        }
    }

    IEnumerator ExchangeTask()
    {
        // guidArray
        long[] uids = new long[m_SelectItems.Length];
        // Copies the unique numbers in selection order, one per entry, including any entry that
        // Init skipped.
        for(int i=0; i<m_SelectItems.Length; i++)
        {
            uids[i] = m_SelectItems[i].itemUniqueNo;
        }

        // Looks up the gain item record; its itemNo goes into the request, and the record itself
        // is shown in the success dialog.
        ItemElement ele = GlobalResources.instance.itemData.find(m_RecycleGainItemNo);

        // The connection dialog stays up for the whole request and is removed before any result
        // dialog opens.
        CommonUtilBase.CreateConnectDialog();

        CreationResponsePacket resPacket = null;
        // Waits on the request coroutine; its callback stores the response so the switch below can
        // read it.
        yield return CommonApi.RecycleStart((CreationResponsePacket res) => { resPacket = res; }, ele.itemNo, uids);

        CommonUtilBase.DeleteConnectDialog();

        switch (resPacket.result)
        {
            case ServerApiResult.GAMEAPIRESULT_OK:
                // On success, closing the dialog reports CALLPAGE, which makes the selection
                // window reload the inventory, and then destroys this window.
                CreateSuccessWindow successWindow = CreateSuccessWindow.Create(
                    (GameConstants.WindowResult res) =>
                    {
                        m_Result(GameConstants.WindowResult.CALLPAGE);

                        GameObject.Destroy(gameObject);
                    });

                // When created_in_garage is set, the body gets an extra red line (NGUI colour tag)
                // after a blank line; otherwise the labels are the same without it. Both branches
                // then reposition the dialog and hide its category button.
                if (resPacket.created_in_garage)
                {
                    successWindow.LabelSet(StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_003),
                        StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_004) + "\n\n[FF0000]" + StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_005),
                        ele, resPacket.amount);
                    successWindow.WindowReposition();
                    successWindow.CategoryButtonOff();
                }
                else
                {
                    successWindow.LabelSet(StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_003),
                        StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_004),
                        ele, resPacket.amount);
                    successWindow.WindowReposition();
                    successWindow.CategoryButtonOff();
                }
                break;
            // E_NOT_ENOUGH shows a notice with its own text, and any other result shows a generic
            // retry notice; both also report CALLPAGE when closed.
            case ServerApiResult.E_NOT_ENOUGH:

                OkWindowExec.Create((bool res) =>
                {
                    m_Result(GameConstants.WindowResult.CALLPAGE);

                    GameObject.Destroy(gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.NOTICE),
                StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_006));
                break;
            default:

                OkWindowExec.Create((bool res) =>
                {
                    m_Result(GameConstants.WindowResult.CALLPAGE);

                    GameObject.Destroy(gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.NOTICE),
                StringTable.GetStringTable(StringTable.TableData.ERROR_TEXT_REDO));
                break;
        }

        // Hides this window while the result dialog is open; the dialog's callback destroys it
        // later.
        gameObject.SetActive(false);
    }

    #region ウィンドウControl系
    public override void OnChildClick(GameObject component)
    {
        // Runs the click as a coroutine so the OK path can wait for ExchangeTask to finish.
        StartCoroutine(OnClickTask(component));
    }

    virtual protected IEnumerator OnClickTask(GameObject component)
    {
        // Dispatch is by GameObject name, and any other name does nothing.
        switch (component.name)
        {
            case "OKButton":
                // 交換
                yield return ExchangeTask();
                break;
            case "CancelButton":
                m_Result(GameConstants.WindowResult.CANCEL);

                GameObject.Destroy(gameObject);
                break;
        }

        yield break;
    }

    public override void OnBackKey()
    {
        // The back key is ignored while an overlay panel exists.
        if (OverlayUiPanelControl.isExist) { return; }

        m_Result(GameConstants.WindowResult.CANCEL);

        GameObject.Destroy(gameObject);
    }


    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    List<GameObject> GetFocusObjList()
    {
        List<GameObject> result = new List<GameObject>();
        result.AddRange(m_DescPanel.GetFocusObjList());       // アイテム詳細サイズ変更ボタン

        result.Add(m_OKButtonLabel.transform.parent.gameObject);                          // OKボタン
        result.Add(m_CancelButtonLabel.transform.parent.gameObject);                      // キャンセルボタン

        return result;
    }
    #endregion
    #endregion
}
