/*
 * Shows a confirmation panel for putting an inventory item up for sale at a street stall. It
 * displays the item, the price, a computed commission and an optional password. On OK it uploads
 * the listing with CommonApi.AuctionUploadStart and then shows a result dialog. Init must run
 * first: it resets the panel, fills the labels and starts an asynchronous description load whose
 * callback sets isInitialized, and both OK and Cancel do nothing until that has happened. The
 * shared StreetStallManager.inst supplies the sell type, texts, commission rates and the screen
 * transitions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StStallSellConfirmWindow : UiPanelControl
{
	const string BLUE_COLOR = "[4CCCFF]";

	UILabel AlartMessages;
	UILabel Message;
	ItemElement ItemInfo;
	InventoryListResponsePacket.Bag Item;
	ItemDescription.ItemDescInfo m_itemDescInfo;
	string Description;
	int Price;
	int Commission;

	UILabel PriceLabelCom;
	UILabel PassInputLabel;

	/// <summary>
	/// Mirrors the button state set by ButtonOnOff; while false, PushCancel still clears the panel
	/// but does not return to the sell input screen.
	/// </summary>
	bool isBackKey;

	DispItemBarBase DispBar;
	float m_attDeltaTime;
	ItemDescPanel m_ItemDescPanel;

	BoxCollider CancelBtnCollider;
	BoxCollider OkBtnCollider;
	/// <summary>
	/// Becomes true only in the DescSet callback and is reset by Clear; PushOK and PushCancel
	/// return at once while it is false.
	/// </summary>
	bool isInitialized = false;

	protected override void Awake()
	{
		base.Awake();
		AlartMessages = transform.Find("AlartLabel").GetComponent<UILabel>();
		Message = transform.Find("MessageLabel").GetComponent<UILabel>();
		PriceLabelCom = transform.Find("PriceInputLabel").GetComponent<UILabel>();
		PassInputLabel = transform.Find("PassInput/Label").gameObject.GetComponent<UILabel>();
		DispBar = transform.Find("DispItemBarBase").GetComponent<DispItemBarBase>();
		OkBtnCollider = transform.Find("OKButton").GetComponent<BoxCollider>();
		CancelBtnCollider = gameObject.transform.Find("CancelButton").GetComponent<BoxCollider>();
		m_ItemDescPanel = gameObject.transform.Find("ItemDescPanel").GetComponent<ItemDescPanel>();
		// Must run after m_ItemDescPanel is assigned, because GetFocusObjList reads that panel's
		// focus objects.
		SetFocus();
		isBackKey = true;
	}

	void SetText()
	{
		var mane = StreetStallManager.inst;
		transform.Find("TitleLabel").GetComponent<UILabel>().text = mane.m_TextDict[42];
		transform.Find("OKButton/Label").GetComponent<UILabel>().text = mane.m_TextDict[47];
		transform.Find("CancelButton/Label").GetComponent<UILabel>().text = mane.m_TextDict[135];
		transform.Find("PriceLabel").GetComponent<UILabel>().text = mane.m_TextDict[43];
		transform.Find("PasswordLabel").GetComponent<UILabel>().text = mane.GetText(StreetStallManager.TEXT_KEY.SLC_PASS_NAME);
	}

	void Start()
	{
		SetText();
		CommonApiBase.AddDeleteUIObject(gameObject);
	}

	public void SetItemElement(ItemElement in_Element)
	{
		ItemInfo = in_Element;
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "OKButton":
				StartCoroutine(PushOK());
				break;
			case "CancelButton":
				PushCancel();
				break;
		}
	}

	/// <summary>
	/// Acts only while the buttons are enabled, so the back key is ignored during an upload or
	/// while a result dialog is open.
	/// </summary>
	public override void OnBackKey()
	{
		if (CancelBtnCollider.enabled)
			PushCancel();
	}

	/// <summary>
	/// Disables both buttons for the duration of the request; each outcome re-enables them only
	/// after its dialog is dismissed.
	/// </summary>
	IEnumerator PushOK()
	{
		if (!isInitialized)
			yield break;
		var mane = StreetStallManager.inst;

		ButtonOnOff(false);
		ServerApiResult? result = null;
		string pass = null;

		// An empty password field is sent as null rather than as an empty string.
		if (PassInputLabel.text != string.Empty)
			pass = PassInputLabel.text;

		CommonUtilBase.CreateConnectDialog();

		// The three calls differ only in their trailing arguments: premium appoint passes 0 and
		// true, premium passes the manager's ticket UID, and any other sell type passes null.
		if (StreetStallManager.inst.m_SellType == StreetStallManager.SellType.PREMIUM_APPOINT)
		{
			yield return CommonApi.AuctionUploadStart((r) => { result = r; }, StreetStallManager.inst.m_isSelectGarage,
				 Item.itemUniqueNo, this.Item.itemCount, Price, null, null, pass, 0, true);
		}
		else if (StreetStallManager.inst.m_SellType == StreetStallManager.SellType.PREMIUM)
		{
			yield return CommonApi.AuctionUploadStart((r) => { result = r; }, StreetStallManager.inst.m_isSelectGarage,
				 Item.itemUniqueNo, this.Item.itemCount, Price, null, null, pass, StreetStallManager.inst.PremiumTicketUID);
		}
		else
		{
			yield return CommonApi.AuctionUploadStart((r) => { result = r; }, StreetStallManager.inst.m_isSelectGarage,
				 Item.itemUniqueNo, this.Item.itemCount, Price , null, null, pass, null);
		}


		CommonUtilBase.DeleteConnectDialog();
		// This result opens a framed modal window; its click handler returns to the first
		// selection and re-enables the buttons, while the item shortcuts and quest target info
		// refresh in the meantime.
		if (result == ServerApiResult._16_CANNOT_NEW_EQUIP_ITEM_AHEAD_EXCEEDED)
		{

			var name = DispBar.NameLabel.text;

			OKWindowWithFrame okwf = OKWindowWithFrame.Create();
			CommonApiBase.AddDeleteUIObject(okwf.gameObject);
			okwf.SetMsg(mane.m_TextDict[49], string.Format(mane.m_TextDict[50], name, this.Item.itemCount), StringTable.GetStringTable(StringTable.TableData.YGOWD));
			okwf.SetModal();
			okwf.ClickAction = () =>
			{
				StreetStallManager.inst.ChangeFirstSelect();
				ButtonOnOff(true);
			};

			// Use items refresh their shortcut by item number; equipment refreshes by unique
			// number, with the coroutine run on GameSystem.inst.
			if (ItemInfo.itemKind == (byte)ItemElementBase.NewItemKind.USE)
				yield return ShortCutManager.m_inst.ItemShortCutUpdate(ItemInfo.itemNo);
			else if (ItemInfo.isEquipItem)
				yield return GameSystem.inst.StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(Item.itemUniqueNo));
			CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo());
			yield break;
		}
		else
		{
			// Every other result lands here, including a null result if the callback never set
			// one.
			var okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			var okw = okWindow.AddComponent<OKWindow>();
			CommonApiBase.AddDeleteUIObject(okWindow.gameObject);
			
			if (result == ServerApiResult._18_CANNOT_ITEM_ACCEPT)
			{
				okw.SetText(mane.m_TextDict[51], mane.m_TextDict[52]);
			}
			else
			{
				okw.SetText(mane.m_TextDict[51], mane.m_TextDict[53]);
			}
			// Polls once per frame until the window deactivates itself, then destroys it before
			// changing screens.
			while (okWindow.activeSelf)
				yield return null;
			Object.DestroyImmediate(okWindow);
			// On _18 the user goes back to the sell input with the same bag; on any other result,
			// to the first selection.
			if (result == ServerApiResult._18_CANNOT_ITEM_ACCEPT)
				StreetStallManager.inst.ChangeSellInput(true, Item);
			else
				StreetStallManager.inst.ChangeFirstSelect();
			ButtonOnOff(true);
		}
	}

	void PushCancel()
	{
		if (!isInitialized)
			return;
		if(isBackKey)
			StreetStallManager.inst.ChangeSellInput(true, Item);
		Clear();
	}

	/// <summary>
	/// Resets state and labels between uses; Commission is not reset here because Init always
	/// recomputes it.
	/// </summary>
	void Clear()
	{
		isInitialized = false;
		Item = new InventoryListResponsePacket.Bag();
		ItemInfo = null;
		Price = 0;
		m_itemDescInfo = new ItemDescription.ItemDescInfo();
		DispBar.SetItemDescInfo(m_itemDescInfo, ItemInfo);
		m_ItemDescPanel.DescText = string.Empty;
		AlartMessages.text = string.Empty;
		Message.text = string.Empty;
		PriceLabelCom.text = string.Empty;
		DispBar.ItemCountLabel.text = string.Empty;
		PassInputLabel.text = string.Empty;
	}

	public void Init(string pass, InventoryListResponsePacket.Bag bag, int price)
	{
		Clear();
		var mane = StreetStallManager.inst;

		Item = bag;
		ItemInfo = GlobalResources.instance.itemData.find(Item.itemNo);
		Price = price;

		// Truncating casts. With price 10000 and a rate of 0.05, the commission is 500; premium
		// appoint doubles it to 1000; a guild effect of 0.2 then subtracts 200, leaving 800.
		Commission = (int)(Price * StreetStallManager.inst.GetCommissionPer(Price));

		if (StreetStallManager.inst.m_SellType == StreetStallManager.SellType.PREMIUM_APPOINT)
			Commission *= 2;

		if (StreetStallManager.inst.IsUsingGuildStyleMerchant)
		{
			Commission -= (int)(Commission * StreetStallManager.inst.UseGuildStyleEffect2);
		}

		AlartMessages.text = string.Format(mane.m_TextDict[44], Commission);
		Message.text = mane.m_TextDict[46];
		PriceLabelCom.text = CommonUtil.GetTextOfMoneyAmount(Price, true) + "G";
		DispBar.ItemCountLabel.text = Item.itemCount.ToString();
		if (pass != string.Empty)
		{
			PassInputLabel.text = pass;
		}
		else
		{
			PassInputLabel.text = string.Empty;
		}

		DescSet();
	}

	/// <summary>
	/// The description arrives through a coroutine callback, and only that callback marks the panel
	/// ready for OK and Cancel.
	/// </summary>
	void DescSet()
	{
		ItemElement item_ele = GlobalResources.instance.itemData.find(Item.itemNo);

		StartCoroutine(ItemDescription.SetDescription(Item, 0, (arg1) =>
		{
			m_itemDescInfo = arg1;
			m_attDeltaTime = 0;
			m_ItemDescPanel.DescText = arg1.desc;
			DispBar.SetItemDescInfo(arg1, item_ele);
			isInitialized = true;
		}));
	}

	/// <summary>
	/// Also controls isBackKey, so a cancel during a request cannot move the stall back to the sell
	/// input.
	/// </summary>
	void ButtonOnOff(bool isFlag)
	{
		OkBtnCollider.enabled = isFlag;
		CancelBtnCollider.enabled = isFlag;
		isBackKey = isFlag;
	}

	void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, this.gameObject);
	}

	/// <summary>
	/// Focus order is the description panel's objects first, then OK, then Cancel.
	/// </summary>
	System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		System.Collections.Generic.List<GameObject> temp = new System.Collections.Generic.List<GameObject>();
		temp.AddRange(m_ItemDescPanel.GetFocusObjList());
		temp.Add(transform.Find("OKButton").gameObject);
		temp.Add(transform.Find("CancelButton").gameObject);
		return temp;
	}
}
