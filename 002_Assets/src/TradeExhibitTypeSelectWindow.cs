/*
 * Offers a choice between the normal and premium versions of a listing, or going back. Create
 * stores the callback and the number of premium tickets already used, then SetText fills the
 * labels, including how the ticket count would change. Each button reports its ClickEvent to the
 * callback and destroys the window at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TradeExhibitTypeSelectWindow : UiPanelControl
{
    public enum ClickEvent : byte
    {
        Normal,
        Premium,
        Back,
    }

    [SerializeField]
    private UILabel m_NormalButtonLabel;

    [SerializeField]
    private UILabel m_PremiumButtonLabel;

    [SerializeField]
    private UILabel m_BackButtonLabel;

    [SerializeField]
    private UILabel m_MessageTextLabel;

    private int m_UseTicletCnt;
    private UIFocusableComponent m_FocusCom;
    private Action<ClickEvent> m_Result;

    public static TradeExhibitTypeSelectWindow Create(Action<ClickEvent> res, int useTicletCnt)
    {
        var ui = CommonApiBase.CreateUi("UI Root (2D)", 
            "ui/TradeWindow/TradeExhibitTypeSelectWindow").GetComponent<TradeExhibitTypeSelectWindow>();

        //結果
        ui.m_Result = res;
        //プレミアムチケット使用枚数
        ui.m_UseTicletCnt = useTicletCnt;

        // SetText runs only after m_UseTicletCnt is set, because the premium label depends on it;
        // Awake sets only the back label and the focus.
        ui.SetText();
        return ui;
    }

    protected override void Awake()
    {
        base.Awake();

        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CM_BTN_B);
        SetFocus();
    }

    private void SetText()
    {
        ItemElement ele = null;
        if (StreetStallManager.inst.PremiumTicketItemNo.HasValue)
        {
            ele = GlobalResources.instance.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
        }
        
        m_NormalButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_SELECT_PRESENT_NORMAL);
        m_PremiumButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_SELECT_PRESENT_PREMIUM);
        if (ele != null)
        {
            // after is the number of tickets left once those already used are subtracted, and the
            // label shows it dropping by one: 5 owned and 2 used give "3→2".
            var after = StreetStallManager.inst.PremiumTicketCount - m_UseTicletCnt;
            m_PremiumButtonLabel.text += "\n" + ele.jpName + " " + after + "→" + (after - 1);
        }

		// Without a known ticket item, the premium label keeps only its base text and the message
		// label is not set here.
		if (ele != null)
		{
			m_MessageTextLabel.text = string.Format(StringTable.GetStringTable(
				StringTable.TableData.TRADE_SELECT_PRESENT_MESSAGE), ele.jpName);
		}
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "NormalButton":
                // The callback runs first, and the window is removed immediately afterwards within
                // the same click.
                m_Result(ClickEvent.Normal);
                DestroyImmediate(this.gameObject);
                break;
            case "PremiumButton":
                m_Result(ClickEvent.Premium);
                DestroyImmediate(this.gameObject);
                break;
            case "BackButton":
                m_Result(ClickEvent.Back);
                DestroyImmediate(this.gameObject);
                break;
            default:
                break;
        }
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> newList = new List<GameObject>();

        // Focus order is normal, premium, back; each button is taken as its label's parent.
        newList.Add(m_NormalButtonLabel.transform.parent.gameObject);
        newList.Add(m_PremiumButtonLabel.transform.parent.gameObject);

        newList.Add(m_BackButtonLabel.transform.parent.gameObject);

        return newList;
    }
}
