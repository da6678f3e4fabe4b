/*
 * Shows the result of a completed stall sale: the item, a message built from the buyer's name, the
 * sale price, the commission and the net amount. StStallSellCheckWindow creates it, calls SetText
 * and polls activeSelf. The OK button deactivates the window, which lets the caller continue and
 * destroy it.
 */
using System.Collections.Generic;
using UnityEngine;

public class StStallSellCompleteWindow : UiPanelControl
{
	private readonly string WAKU_WHITE = "waku";
	private readonly string WAKU_BLUE = "waku_blue";

    [SerializeField]
	private DispItemBarBase m_DispItemBar = null;
    [SerializeField]
    private UILabel m_SellPriceLabel = null;
    [SerializeField]
    private GameObject m_OKButtonObj = null;
    [SerializeField]
    private GameObject m_TitleLabelObj = null;
    [SerializeField]
    private GameObject m_PriceObj = null;
    [SerializeField]
    private GameObject m_MessageObj = null;

    [SerializeField]
    private UILabel m_SellPrePriceLabel = null;
    [SerializeField]
    private UILabel m_SellPrePriceValLabel = null;
    [SerializeField]
    private UILabel m_PerchaiseLabel = null;
    [SerializeField]
    private UILabel m_PerchaiseValLabel = null;

    protected override void Awake()
	{
		base.Awake();
        m_SellPriceLabel.text = StringTable.Get(STRING_CATEGORY.MAIN_MENU, 1808);

        m_SellPrePriceLabel.text = StringTable.Get(STRING_CATEGORY.MAIN_MENU, 1810);
        m_PerchaiseLabel.text = StringTable.Get(STRING_CATEGORY.MAIN_MENU, 1811);


		SetFocus();
	}

	/// <summary>
	/// ボタンにフォーカスを設定
	/// </summary>
	private void SetFocus()
	{
		var retList = new List<GameObject> ();
		retList.Add (m_OKButtonObj);

		// OK is the only focusable control.
		UIFocusableComponent.CreateAndSetFocus (retList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		switch(component.name)
		{
		case "OKButton":
			// Deactivating rather than destroying is the signal the caller's wait loop watches
			// for.
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);
			break;
		}
	}

	/// <summary>
	/// ウィンドウに情報を設定
	/// </summary>
	public void SetText
	(
		string in_Title, string in_Message, int in_Price, string in_Name, 
		int in_ItemCount, string in_IconPath, ItemElement ele, int slotnum, bool isPremiumAppoint
	)
	{
		StreetStallManager mane = StreetStallManager.inst;

		m_TitleLabelObj.GetComponent<UILabel>().text = in_Title;
		m_DispItemBar.NameLabel.text = in_Name;
		m_DispItemBar.ItemCountLabel.text = in_ItemCount.ToString();

		// Text 12 is a format string that receives in_Message, the buyer name passed by the
		// caller.
		m_MessageObj.GetComponent<UILabel>().text = string.Format(mane.m_TextDict[12], in_Message);

		m_DispItemBar.SetItemIcon(ele);

		m_DispItemBar.CommonParts.SetInfo (ele, slotnum);

		int sellPrice = in_Price;
		// The commission is the price times the rate, truncated to an int. It is doubled for a
		// premium buyer, then reduced by the guild style fraction. For example, 1000 at 0.05 gives
		// 50, doubled gives 100, and with a 0.2 effect gives 80, so the net shown is 920.
		int perPrice = (int)( sellPrice * StreetStallManager.inst.GetCommissionPer (sellPrice) );
		if( isPremiumAppoint )
		{
			perPrice *= 2;
		}

		if( StreetStallManager.inst.IsUsingGuildStyleMerchant )
		{
			perPrice -= (int)(perPrice * StreetStallManager.inst.UseGuildStyleEffect2);
		}

		m_SellPrePriceValLabel.text = sellPrice + "G";
		m_PerchaiseValLabel.text = perPrice + "G";
		m_PriceObj.GetComponent<UILabel>().text = (sellPrice - perPrice) + "G";
    }
}
