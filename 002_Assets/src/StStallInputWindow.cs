/*
 * Lets the player set up one inventory item for sale at a street stall. Init loads the item,
 * clamps the sellable count and starts an asynchronous description load. OnPriceSubmit checks the
 * typed price and unlocks the OK button, and OnPassSubmit cleans the typed pass text. Clicks and
 * the back key go through OnChildClick and OnBackKey to StreetStallManager, which switches
 * screens. isInitialized gates every button action and only becomes true once the description
 * callback started by Init has run, so Init must come before any OK, Cancel or market action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StStallInputWindow : UiPanelControl
{
	private const string BLUE_COLOR = "[4CCCFF]";

	[SerializeField]
	private DispItemBarBase m_DispBar;

	[SerializeField]
	private GameObject m_TapMessage;

	[SerializeField]
	private UIInput m_PriceKeyInput;

	[SerializeField]
	private GameObject m_PriceLabel;

	[SerializeField]
	private GameObject m_OKButton;

	[SerializeField]
	private UIInput m_PassInput;

	private ItemElement m_ItemInfo;

	private InventoryListResponsePacket.Bag m_Item;

	[SerializeField]
	private UISlicedSprite m_SellOKSprite;

	[SerializeField]
	private BoxCollider m_SellOKCol;

	[SerializeField]
	private UILabel m_SellOKLabel;

	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;

	[SerializeField]
	private CountInput m_CountInput;

	/// <summary>
	/// Child object "GLabel"; it is shown only after a numeric price is submitted and hidden again
	/// on invalid or empty input.
	/// </summary>
	private GameObject m_GLabel;

	private string m_Description;

	private WeaponCategoryData weaponCategories;

	private int m_CompareItemNo;

	/// <summary>
	/// Last accepted price; it stays 0 until OnPriceSubmit parses digits, and OK is unlocked only
	/// when it is above 0.
	/// </summary>
	private int m_Price;

	private bool m_isBackKey;

	private ItemDescription.ItemDescInfo m_ItemDescInfo;

	/// <summary>
	/// True only between the description callback in Init and the next Clear; PushOK, PushCancel
	/// and PushCheckMarket do nothing while it is false.
	/// </summary>
	private bool isInitialized;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_NumLabel;

	[SerializeField]
	private UILabel m_TapMessageLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UILabel m_SettingMoneyLabel;

	[SerializeField]
	private UILabel m_PassNameLabel;

	[SerializeField]
	private UILabel m_MoneyInputMsg;

	[SerializeField]
	private UILabel m_CheckMarketButtonLabel;

	private UIFocusableComponent m_FocusCom;

	protected override void Awake()
	{
		base.Awake();
		m_GLabel = base.transform.Find("GLabel").gameObject;
		weaponCategories = GlobalResources.instance.weaponCategoryData;
		// Init later reapplies focus targets through m_FocusCom, so the component has to exist
		// before Init runs.
		SetFocus();
	}

	private void TextSet()
	{
		StreetStallManager inst = StreetStallManager.inst;
		// Numeric keys index the manager's shared text table.
		m_RightTitleLabel.text = inst.m_TextDict[40];
		m_LeftTitleLabel.text = inst.m_TextDict[33];
		m_NumLabel.text = inst.m_TextDict[36];
		m_TapMessageLabel.text = inst.m_TextDict[34];
		m_OKButtonLabel.text = inst.m_TextDict[35];
		m_CancelButtonLabel.text = inst.m_TextDict[135];
		m_SettingMoneyLabel.text = inst.m_TextDict[37] + ":";
		m_PassNameLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.SM_PASS_NAME);
		m_MoneyInputMsg.text = inst.GetText(StreetStallManager.TEXT_KEY.SM_MONEY_INPUT_MSG);
		m_CheckMarketButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_UAS_TEXT_SETTINGMARKET_BTN);
	}

	private void Start()
	{
		m_isBackKey = true;
		TextSet();
		CommonApiBase.AddDeleteUIObject(base.gameObject);
	}

	public void SetItemElement(ItemElement in_Element)
	{
		m_ItemInfo = in_Element;
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "OKButton":
			PushOK();
			break;
		case "CancelButton":
			PushCancel();
			break;
		case "PriceKeyInput":
			// Tapping the price field hides the hint overlay before typing begins.
			m_TapMessage.SetActive(false);
			break;
		case "CheckMarketButton":
			PushCheckMarket();
			break;
		}
	}

	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			PushCancel();
		}
	}

	private void PushOK()
	{
		if (!isInitialized)
		{
			return;
		}
		// The count sent to confirmation comes from the count input at press time, not from the
		// bag's own count, so the player's chosen amount is what gets sold.
		InventoryListResponsePacket.Bag item = m_Item;
		item.itemCount = m_CountInput.NowCnt;
		StreetStallManager.inst.ChangeSellConfirm(m_PassInput.text, item, m_Price);
	}

	private void PushCancel()
	{
		if (isInitialized)
		{
			// Clear comes first so a later Init starts from empty labels with isInitialized false;
			// then the manager returns to the sell selection list.
			Clear();
			StreetStallManager.inst.ChangeSellSelect(false);
		}
	}

	private void PushCheckMarket()
	{
		if (isInitialized)
		{
			StreetStallManager.inst.ChangeMarket(m_Item.itemNo);
		}
	}

	private void Clear()
	{
		isInitialized = false;
		m_Item = default(InventoryListResponsePacket.Bag);
		m_PriceLabel.GetComponent<UILabel>().text = string.Empty;
		m_Price = 0;
		m_DispBar.SetItemDescInfo(default(ItemDescription.ItemDescInfo), null);
		m_DispBar.ItemCountLabel.text = string.Empty;
		m_ItemDescPanel.DescText = string.Empty;
	}

	public void Init(bool isBack, InventoryListResponsePacket.Bag bag)
	{
		Clear();
		m_PriceLabel.GetComponent<UILabel>().text = string.Empty;
		m_Price = 0;
		// OK starts locked and grey; only a positive price in OnPriceSubmit unlocks it.
		m_SellOKCol.enabled = false;
		m_SellOKLabel.color = Color.gray;
		m_SellOKSprite.color = Color.gray;
		m_MoneyInputMsg.enabled = true;
		m_Item = bag;
		m_CountInput.NowCnt = 1;
		m_CompareItemNo = StreetStallManager.inst.m_CompareItem;
		m_ItemInfo = GlobalResources.instance.itemData.find(m_Item.itemNo);
		// Unknown item numbers stop here, leaving isInitialized false so every button stays inert.
		if (m_ItemInfo == null)
		{
			return;
		}
		// Sellable count is the bag count clamped to the item's stack limit, starting at the
		// maximum; for example, 150 owned with maxStack 99 gives MaxCnt and NowCnt 99, while 5
		// owned gives 5.
		m_CountInput.NowCnt = (m_CountInput.MaxCnt = m_Item.itemCount);
		if (m_ItemInfo.maxStack < m_CountInput.MaxCnt)
		{
			m_CountInput.NowCnt = (m_CountInput.MaxCnt = m_ItemInfo.maxStack);
		}
		CommonUtilBase.SetActiveRecursively(m_GLabel, false);
		CommonUtilBase.SetActiveRecursively(m_TapMessage, true);
		// When coming back from a later screen (isBack true), the typed pass text is kept;
		// otherwise it is reset to the tap prompt.
		if (!isBack)
		{
			m_PassInput.label.text = StreetStallManager.inst.GetText(StreetStallManager.TEXT_KEY.SM_PLEASE_TAP_PASS);
			m_PassInput.text = string.Empty;
		}
		// Focus targets are reapplied from the current panels each time an item is loaded.
		m_FocusCom.SetParts(GetFocusObjList());
		ItemElement ele = GlobalResources.instance.itemData.find(m_Item.itemNo);
		// Only this callback marks the window ready; until the coroutine invokes it, button
		// presses are ignored.
		StartCoroutine(ItemDescription.SetDescription(m_Item, m_CompareItemNo, delegate(ItemDescription.ItemDescInfo arg1)
		{
			m_ItemDescInfo = arg1;
			m_DispBar.SetItemDescInfo(arg1, ele);
			m_DispBar.ItemCountLabel.text = string.Empty;
			m_ItemDescPanel.DescText = arg1.desc;
			isInitialized = true;
		}));
	}

	private void OnPriceSubmit()
	{
		// Accepts only the digits 0 to 9. Any other character clears the field, so "12a" empties
		// it and shows the tap hint, while "0075" is parsed to 75 and written back as "75".
		char[] array = m_PriceKeyInput.text.ToCharArray();
		if (array.Length > 0)
		{
			bool flag = true;
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] < '0' || '9' < array[i])
				{
					m_PriceKeyInput.text = string.Empty;
					// Pushes the index past the end so the scan stops at the first bad character.
					i = array.Length + 1;
					flag = false;
				}
			}
			if (flag)
			{
				int num = int.Parse(m_PriceKeyInput.text);
				m_PriceKeyInput.text = num.ToString();
				m_GLabel.SetActive(true);
				m_Price = int.Parse(m_PriceKeyInput.text);
				// A price of 0, from "0" or "000", is numeric but keeps OK locked and the money
				// hint shown.
				if (0 < m_Price)
				{
					m_SellOKCol.enabled = true;
					m_SellOKLabel.color = Color.white;
					m_SellOKSprite.color = Color.white;
					m_MoneyInputMsg.enabled = false;
					m_TapMessage.SetActive(false);
				}
				else
				{
					m_SellOKCol.enabled = false;
					m_SellOKLabel.color = Color.gray;
					m_SellOKSprite.color = Color.gray;
					m_MoneyInputMsg.enabled = true;
					m_TapMessage.SetActive(false);
				}
			}
			else
			{
				m_TapMessage.SetActive(true);
				m_GLabel.SetActive(false);
			}
		}
		else
		{
			m_TapMessage.SetActive(true);
			m_GLabel.SetActive(false);
			m_SellOKCol.enabled = false;
			m_SellOKLabel.color = Color.gray;
			m_SellOKSprite.color = Color.gray;
			m_MoneyInputMsg.enabled = true;
		}
	}

	private void OnPassSubmit()
	{
		m_PassInput.text = CommonUtilBase.ReplaceInvalidChars(m_PassInput.text);
		// Strips ideographic (full-width) spaces after the invalid-character replacement.
		m_PassInput.text = m_PassInput.text.Replace("　", string.Empty);
	}

	private void SetFocus()
	{
		// m_FocusCom is kept so Init can update its targets later.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.AddRange(m_ItemDescPanel.GetFocusObjList());
		list.AddRange(m_CountInput.GetFocusObjList());
		list.Add(m_PriceKeyInput.gameObject);
		list.Add(m_PassInput.gameObject);
		// OK and Cancel entries use their labels' parent objects.
		list.Add(m_SellOKLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}
}
