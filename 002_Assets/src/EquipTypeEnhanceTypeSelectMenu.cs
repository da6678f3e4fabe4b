/*
 * Panel where the player picks an enhancement type for the equip item selected on the manager.
 * InitInfo rebuilds a scroll list with a none bar first, then one bar per enhancement element that
 * has a monster race; it shows the selected item and selects the none bar. Each bar click
 * recomputes material and money text through the manager and decides whether OK may proceed. OK
 * hands the chosen element to the manager through the callback given to Create and moves to the
 * confirm state. Close and the back key both return to item selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipTypeEnhanceTypeSelectMenu : UiPanelControl
{
    [SerializeField]
    private UILabel m_leftTitleLabel;

    [SerializeField]
    private UILabel m_rightTitleLabel;

    [SerializeField]
    private UILabel m_typeEnhanceDescLabel;

    [SerializeField]
    private UILabel m_costMatetialLabel;

    [SerializeField]
    private UILabel m_costMatetialTitleLabel;

    [SerializeField]
    private UILabel m_costMoneyLabel;

    [SerializeField]
    private UILabel m_costMoneyTitleLabel;

    [SerializeField]
    private UILabel m_okButtonLabel;

    [SerializeField]
    private UILabel m_closeButtonLabel;


    [SerializeField]
    private MatDispPanel m_matDispPanel;

    [SerializeField]
    private ScrollBarPanel m_ScrollBarPanel;

    [SerializeField]
    private GameObject m_itemBarBaseCreatePoint;

    [SerializeField]
    private UIButton m_okButton;

    [SerializeField]
    private UISprite m_okButtonBack;

    /// <summary>
    /// Set by Create; the manager uses it to store the chosen element.
    /// </summary>
    private Action<ItemTypeEnhanceElement> m_Result;
    /// <summary>
    /// True while InitInfo rebuilds the list, so the back key is ignored during that time.
    /// </summary>
    private bool m_backEventSkip;
    private UIFocusableComponent m_FocusCom;
    private ItemBarBase m_itemBarBaseObject;
    /// <summary>
    /// True only when both materials and money suffice for the selected bar.
    /// </summary>
    private bool m_enhanceEnable;

    /// <summary>
    /// OK button tint for a real type, versus the greyed tint below for the none bar.
    /// </summary>
    private readonly Color32 ON_BUTTON_COLOR = new Color32(255, 255, 255, 255);
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    private List<NameBar> m_BarList = new List<NameBar>();
    private ItemTypeEnhanceElement m_selectTypeEnhanceEle;

    public static EquipTypeEnhanceTypeSelectMenu Create(Action<ItemTypeEnhanceElement> in_result)
    {
        GameObject menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipTypeEnhanceMenu/EquipTypeEnhanceTypeSelectMenu");
        EquipTypeEnhanceTypeSelectMenu ret = menu.GetComponent<EquipTypeEnhanceTypeSelectMenu>();
        ret.m_Result = in_result;
        return ret;
    }

    protected override void Awake()
    {
        base.Awake();
        // Each button's parent gets a UiComponentControl pointing at this panel; OnClickTask
        // matches those objects by name.
        m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_okButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceTitle);
        m_typeEnhanceDescLabel.text = StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceDesc);
        m_costMatetialLabel.text = StringTable.GetStringTable(StringTable.TableData.CostMaterial);
        m_costMatetialTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CostMaterialTitle);
        m_costMoneyTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CostMoneyTitle);
        m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);
        m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Close);

        // The item display is created once here and reused by every InitInfo call.
        m_itemBarBaseObject = ItemBarBase.Create();
        m_itemBarBaseObject.transform.parent = m_itemBarBaseCreatePoint.transform;
        m_itemBarBaseObject.transform.localPosition = Vector3.zero;
        m_itemBarBaseObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public IEnumerator InitInfo()
    {
        m_backEventSkip = true;
        // Old bars are removed each time so repeated InitInfo calls do not stack lists.
        m_ScrollBarPanel.AllBarDestroy();
        m_BarList.Clear();
        //　先頭に無しを追加
        CreateNullBar();

        foreach (ItemTypeEnhanceElement ele in GlobalResources.instance.itemTypeEnhanceData.elements)
        {
            CreateBar(ele);
        }

        // Requires the selected slot to hold an item, because Bag.Value is read.
        EquipTypeEnhanceManager.EquipItemInfo equipInfo = EquipTypeEnhanceManager.inst.SelectEquipItem;

        m_itemBarBaseObject.SetItem(equipInfo.Bag.Value);
        if (equipInfo.WeaponInfo != null)
        {
            m_itemBarBaseObject.SetWeaponUniqueInfo(equipInfo.Bag.Value, equipInfo.WeaponInfo);
        }
        else if (equipInfo.ClothInfo != null)
        {
            m_itemBarBaseObject.SetClothUniqueInfo(equipInfo.Bag.Value, equipInfo.ClothInfo);
        }

        m_backEventSkip = false;

        // Starting on the none bar leaves OK disabled until a type is picked.
        ClickBar(m_BarList[0]);

        SetFocus();
        yield break;
    }

    /// <summary>
    /// Elements whose type has no monster race entry get no bar. The bar's object name gains the
    /// element id as a prefix, while the none bar uses 0.
    /// </summary>
    private void CreateBar(ItemTypeEnhanceElement ele)
    {
        MonsterRaceElement race = GlobalResources.instance.monsterRaceData.find((byte)ele.type);
        if (race != null)
        {
            m_ScrollBarPanel.CreateAndSetBar<NameBar>((bar, idx) =>
            {
                bar.transform.localScale = new Vector3(0.8f, 1.0f, 1.0f);
                bar.NameText = race.name;
                bar.gameObject.AddComponent<EquipTypeEnhanceTypeSelectBar>().ItemTypeEnhanceElement = ele;
                bar.gameObject.name = ele.id.ToString()+":"+ bar.gameObject.name;

            }, (list) =>
            {
                m_BarList.AddRange(list.ToArray());
            }, 1, NameBar.ResPath, this);
        }
    }
    private void CreateNullBar()
    {
        m_ScrollBarPanel.CreateAndSetBar<NameBar>((bar, idx) =>
        {
            bar.transform.localScale = new Vector3(0.8f, 1.0f, 1.0f);
            bar.NameText = StringTable.GetStringTable(StringTable.TableData.None);
            bar.gameObject.AddComponent<EquipTypeEnhanceTypeSelectBar>().ItemTypeEnhanceElement = null;
            bar.gameObject.name = "0:" + bar.gameObject.name;
        }, (list) =>
        {
            m_BarList.AddRange(list.ToArray());
        }, 1, NameBar.ResPath, this);
    }

    /// <summary>
    /// Highlights only the clicked bar, refreshes the cost texts and sets m_enhanceEnable. OK stays
    /// clickable for any real type even when it cannot be afforded, so ClickOK shows a shortage
    /// notice; on the none bar its collider is turned off.
    /// </summary>
    private void ClickBar(NameBar typeBar)
    {
        if(typeBar == null)
        {
            return;
        }

        foreach(var bar in m_BarList)
        {
            bar.ChangeNormalColor();
        }
        typeBar.ChangeSelectColor();

        EquipTypeEnhanceTypeSelectBar select_bar = typeBar.gameObject.GetComponent<EquipTypeEnhanceTypeSelectBar>();
        ItemTypeEnhanceElement typeEnhanceEle = select_bar.ItemTypeEnhanceElement;

        string desc_text = string.Empty;
        string count_text = string.Empty;

        bool isEnable = EquipTypeEnhanceManager.inst.GetCostItemString(typeEnhanceEle,ref desc_text, ref count_text);
        
        m_matDispPanel.CountLabel.text = count_text;
        m_matDispPanel.DescText = desc_text;

        m_selectTypeEnhanceEle = typeEnhanceEle;

        m_rightTitleLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceSelectFormat), typeBar.NameText);

        // The money cost depends only on the equip item, so it is shown even for the none bar.
        m_costMoneyLabel.text = EquipTypeEnhanceManager.inst.GetCostMoneyString();

        m_enhanceEnable = isEnable && EquipTypeEnhanceManager.inst.isEnableCostMoney();
        
        bool color_change = (typeEnhanceEle != null);
        Color32 changeColor = (color_change ? ON_BUTTON_COLOR : OFF_BUTTON_COLOR);
        m_okButton.GetComponent<Collider>().enabled = color_change;
        m_okButton.defaultColor = changeColor;
        m_okButtonBack.color = changeColor;
        m_okButtonLabel.color = changeColor;
    }

    private void ClickOK()
    {
        if (m_enhanceEnable)
        {
            ChangeEnhanceTypeConfirmWindow();
        }
        else
        {
            // The panel is hidden while the notice is open and shown again from its callback.
            this.gameObject.SetActive(false);
            OkWindowExec.Create((_ret) =>
            {
                this.gameObject.SetActive(true);
            }
            , StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceTitle), StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceNotEnough));
        }
    }

    private void WindowClose()
    {
        EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.EquipItemSelect);
    }

    /// <summary>
    /// The callback runs first so the manager holds the choice before the confirm menu's InitInfo
    /// starts.
    /// </summary>
    private void ChangeEnhanceTypeConfirmWindow()
    {
        m_Result(m_selectTypeEnhanceEle);
        EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.Confirm);
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "CloseButton":
                WindowClose();
                break;
            case "OKButton":
                ClickOK();
                break;
            default:
                break;
        }

        // Bars are handled after the name switch; a clicked object without a NameBar ends here.
        NameBar typeBar = component.GetComponent<NameBar>();
        if (typeBar != null)
        {
            ClickBar(typeBar);
            yield break;
        }
        yield break;
    }

    public override void OnBackKey()
    {
        if (m_backEventSkip)
        {
            return;
        }
        WindowClose();
    }

    /// <summary>
    /// Focus order is the type bars, then the material panel objects, then Close and OK.
    /// </summary>
    public GameObject[] GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();
        foreach (var bar in m_BarList)
        {
            objList.Add(bar.gameObject);
        }
        objList.AddRange(m_matDispPanel.GetFocusObjList());
        objList.Add(m_closeButtonLabel.transform.parent.gameObject);
        objList.Add(m_okButtonLabel.transform.parent.gameObject);

        return objList.ToArray();
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList(),
            UIFocusableComponent.OperationMode.Cursor,
            this.gameObject
        );

        // Submitting on a real type moves focus to OK; submitting on the none bar leaves focus
        // where it is.
        m_FocusCom.onSubmitKeyAction = (obj) =>
        {
            if (obj != null)
            {
                EquipTypeEnhanceTypeSelectBar typeBar = obj.GetComponent<EquipTypeEnhanceTypeSelectBar>();
                if (typeBar != null && typeBar.ItemTypeEnhanceElement != null)
                {
                    //　タイプが選択された場合フォーカスをOKに変更
                    m_FocusCom.SelectObject(m_okButtonLabel.transform.parent.gameObject, false);
                }
            }
        };
    }
}
