/*
 * Options dialog shown before items are supplied for guild points, with four checkboxes whose
 * states are handed to one of two callbacks given to Create. OK or the back key calls result, the
 * bulk button calls multiSale, and either path then destroys the window. The checkbox states are
 * read from PlayerPrefs in Start and written back in OnDestroy, so they carry over to the next
 * time the dialog opens. The count checkbox starts greyed out and unclickable; OnDetActivate
 * enables it only while the detail checkbox is checked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildPointGetSelect : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_OKLabel;
    [SerializeField]
    private UILabel m_BulkOKLabel;

    [SerializeField]
    private UILabel m_GPDescLabel;
    [SerializeField]
    private UICheckbox m_DetCheck;
    [SerializeField]
    private UICheckbox m_CntCheck;
    [SerializeField]
    private UILabel m_CntLabel;
    [SerializeField]
    private UICheckbox m_EQItemCheck;
    [SerializeField]
    private UICheckbox m_RareItemCheck;



    [SerializeField]
    private UILabel m_DetCheckMsgLabel;
    [SerializeField]
    private UILabel m_CntCheckMsgLabel;
    [SerializeField]
    private UILabel m_AlreadyEQItemMsgLabel;
    [SerializeField]
    private UILabel m_RareItemMsgLabel;
    [SerializeField]
    private UILabel m_RareItemDescMsgLabel;
    [SerializeField]
    private UILabel m_SellOptionTitleLabel;

    /// <summary>
    /// Both callbacks receive the detail, count, equipment-item and rare-item checkbox states, in
    /// that order.
    /// </summary>
    protected Action<bool, bool, bool, bool> result;
    protected Action<bool, bool, bool, bool> multiSale;
    /// <summary>
    /// PlayerPrefs keys under which the four checkbox states are stored as 1 or 0.
    /// </summary>
    private const string GP_OP_ITEM_DETAIL = "GP_OP_ITEM_DETAIL";
    private const string GP_OP_EACH_SELECT = "GP_OP_EACH_SELECT";
    private const string GP_OP_NO_UPGRADE = "GP_OP_NO_UPGRADE";
    private const string GP_OP_NO_RARE = "GP_OP_NO_RARE";

    /// <summary>
    /// Stores the two callbacks; the window is useless until both are set, because Close and
    /// BulkGet call them without a check.
    /// </summary>
    public static GuildPointGetSelect Create(Action<bool, bool, bool, bool> res, Action<bool, bool, bool, bool> mul)
    {
        GuildPointGetSelect ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildPointGetSelectWindow").GetComponent<GuildPointGetSelect>();
        ui.result = res;
        ui.multiSale = mul;
        return ui;
    }

    protected override void Awake()
    {
        base.Awake();
        // Focus is set up in Awake, before Start fills in the label texts.
        SetFocus();
    }

    private void Start()
    {
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GP_SELECT_TITLE);
        m_OKLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
        m_BulkOKLabel.text = StringTable.GetStringTable(StringTable.TableData.GP_SELECT_ALL);

        m_DetCheckMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.GP_SETCHECK_1);
        m_CntCheckMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.GP_SETCHECK_2);
        m_AlreadyEQItemMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.GP_SETCHECK_3);
        m_RareItemMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.GP_SETCHECK_4);
        m_RareItemDescMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.GP_SETCHECK_5);

        m_SellOptionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GP_SEL_TITLE);

        m_GPDescLabel.text = StringTable.GetStringTable(StringTable.TableData.GP_SEL_DESC) +
                             "\n" +
                             StringTable.GetStringTable(StringTable.TableData.GP_SEL_WARNING);

        // Whatever the saved detail setting, the count checkbox starts grey with its collider off,
        // so it cannot be clicked until OnDetActivate runs.
        m_CntLabel.color = Color.gray;
        m_CntCheck.checkSprite.color = Color.gray;
        m_CntCheck.GetComponent<Collider>().enabled = false;

        LoadCheckBoxOption();

    }
    public override void OnChildClick(GameObject _component)
    {
        switch (_component.name)
        {
            case ("OKButton"):
                Close();
                break;

            case ("BulkOKButton"):
                BulkGet();
                break;
        }
    }

    /// <summary>
    /// The result callback runs before Destroy, and OnDestroy then saves the states that were just
    /// reported.
    /// </summary>
    private void Close()
    {
        result(m_DetCheck.isChecked, m_CntCheck.isChecked, m_EQItemCheck.isChecked, m_RareItemCheck.isChecked);
        Destroy(gameObject);
    }

    private void BulkGet()
    {
        multiSale(m_DetCheck.isChecked, m_CntCheck.isChecked, m_EQItemCheck.isChecked, m_RareItemCheck.isChecked);
        Destroy(gameObject);
    }

    /// <summary>
    /// The back key behaves exactly like the OK button.
    /// </summary>
    public override void OnBackKey()
    {
        Close();
    }

    private void SetFocus()
    {
        UIFocusableComponent focus_com;
        focus_com = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor,
            gameObject);

        // The OK link names the bulk button in its down slot, and the bulk link names the detail
        // checkbox. The three checkbox links that follow name the OK button in their back slot,
        // while the count checkbox gets no link.
        focus_com.AddItemLinkElem(new UIFocusableItemLinkElem(
            m_OKLabel.transform.parent.gameObject, //左
            null, //上
            null, //右
            m_BulkOKLabel.transform.parent.gameObject, //下
            null //戻る
            ));

        focus_com.AddItemLinkElem(new UIFocusableItemLinkElem(
            m_BulkOKLabel.transform.parent.gameObject, //左
            null, //上
            null, //右
            m_DetCheck.gameObject, //下
            null //戻る
            ));

        focus_com.AddItemLinkElem(new UIFocusableItemLinkElem(
            m_DetCheck.gameObject, //左
            null, //上
            null, //右
            null, //下
            m_OKLabel.transform.parent.gameObject //戻る
            ));

        focus_com.AddItemLinkElem(new UIFocusableItemLinkElem(
            m_EQItemCheck.gameObject, //左
            null, //上
            null, //右
            null, //下
            m_OKLabel.transform.parent.gameObject //戻る
            ));

        focus_com.AddItemLinkElem(new UIFocusableItemLinkElem(
            m_RareItemCheck.gameObject, //左
            null, //上
            null, //右
            null, //下
            m_OKLabel.transform.parent.gameObject //戻る
            ));
    }

    /// <summary>
    /// フォーカス対象のComponentのリストを取得する
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        // The count checkbox is a focus target even while its collider is disabled.
        var objList = new List<GameObject>();
        objList.Add(m_OKLabel.transform.parent.gameObject);
        objList.Add(m_BulkOKLabel.transform.parent.gameObject);
        objList.Add(m_DetCheck.gameObject);
        objList.Add(m_CntCheck.gameObject);
        objList.Add(m_EQItemCheck.gameObject);
        objList.Add(m_RareItemCheck.gameObject);
        return objList;
    }

    private void LoadCheckBoxOption()
    {
        // Missing keys default to checked for the detail, equipment-item and rare-item options and
        // to unchecked for the count option.
        m_DetCheck.isChecked = PlayerPrefs.GetInt(GP_OP_ITEM_DETAIL, 1) == 1;
        m_CntCheck.isChecked = PlayerPrefs.GetInt(GP_OP_EACH_SELECT) == 1;
        m_EQItemCheck.isChecked = PlayerPrefs.GetInt(GP_OP_NO_UPGRADE, 1) == 1;
        m_RareItemCheck.isChecked = PlayerPrefs.GetInt(GP_OP_NO_RARE, 1) == 1;
    }

    /// <summary>
    /// Unchecking detail greys out and locks the count checkbox but leaves its isChecked value as
    /// it was, and that value is still passed to the callbacks. The tick sprite's alpha follows the
    /// count state in both cases.
    /// </summary>
    private void OnDetActivate()
    {
        if (m_DetCheck.isChecked)
        {
            m_CntLabel.color = Color.white;
            m_CntCheck.GetComponent<Collider>().enabled = true;
            m_CntCheck.checkSprite.color = Color.red;
        }
        else
        {
            m_CntLabel.color = Color.gray;
            m_CntCheck.GetComponent<Collider>().enabled = false;
            m_CntCheck.checkSprite.color = Color.gray;
        }

        m_CntCheck.checkSprite.alpha = m_CntCheck.isChecked ? 1 : 0;
    }

    /// <summary>
    /// Runs on every destroy path, including Close and BulkGet, so the last checkbox states are
    /// always written.
    /// </summary>
    private void OnDestroy()
    {
        PlayerPrefs.SetInt(GP_OP_ITEM_DETAIL, m_DetCheck.isChecked ? 1 : 0);
        PlayerPrefs.SetInt(GP_OP_EACH_SELECT, m_CntCheck.isChecked ? 1 : 0);
        PlayerPrefs.SetInt(GP_OP_NO_UPGRADE, m_EQItemCheck.isChecked ? 1 : 0);
        PlayerPrefs.SetInt(GP_OP_NO_RARE, m_RareItemCheck.isChecked ? 1 : 0);
    }
}
