/*
 * Runs the window where the player sets up an offer in answer to another player's trade listing:
 * up to the number of item slots in selectItemBar, plus an amount of money, with an optional
 * premium ticket per item. Create instantiates the prefab and calls Init synchronously, so labels,
 * slots and the partner panel exist before Unity runs the Start coroutine, which loads money and
 * premium-ticket data and then sets focus. Clicking a slot goes SelectExec → (optional
 * exhibit-type choice) → ItemSelectWindowCreateTask, which writes back into the slots and the
 * shared ticket counters. The ready button goes confirm → CheckValuableItem → TradeApplyExec,
 * which uploads slots, sumValue and ticket ids. Every exit reports through result and destroys
 * both this window and partnerContent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable
public class TradePreparationWindow : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel ReadinessButtonLabel;
	[SerializeField]
	private UILabel BackButtonLabel;
	[SerializeField]
	private UILabel TextLabel;
	[SerializeField]
	private UILabel ItemTextLabel;
	[SerializeField]
	private UILabel SumTextLabel;
	[SerializeField]
	private UILabel OwnManeyLabel;
	[SerializeField]
	private UILabel OwnManeyTextLabel;
	[SerializeField]
	private UILabel PremiumTextLabel;
	[SerializeField]
	private UILabel CommissionLabel;
	[SerializeField]
	private InputCheck SumInput;
	[SerializeField]
	private TradeItemBar[] selectItemBar;
	/// <summary>
	/// Offered money; only OnChildSubmit sets it, clamped to 0..owned money, and TradeApplyExec
	/// uploads it.
	/// </summary>
	private int sumValue;
	/// <summary>
	/// Ticket stock read in Start; SelectExec offers the exhibit-type choice only while this
	/// exceeds m_UsePremiumTicketCount.
	/// </summary>
	private int m_PremiumTicketCount;
	/// <summary>
	/// Running total of tickets committed, raised by the second callback given to
	/// AttachItemSelectBagWindow.
	/// </summary>
	private int m_UsePremiumTicketCount;
	private ItemElement m_PremiumTicketEle;
	private bool m_IgnorePremiumTrade;
	private TradeListResponse.TradeDisplayInfo tradeInfo;
	private TradePartnerContentWindow partnerContent;
	private UIFocusableComponent m_FocusCom;
	private Action<GameConstants.WindowResult> result;
	/// <summary>
	/// Method name the slot bars call back by name, so renaming SelectExec without changing this
	/// string stops slot clicks from doing anything.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";

	public static TradePreparationWindow Create(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, string name, int playerNo)
	{
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TradeWindow/TradePreparationWindow");
		TradePreparationWindow component = obj.GetComponent<TradePreparationWindow>();
		component.Init(res, info, name, playerNo);
		return component;
	}

	private void Init(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, string name, int playerNo)
	{
		Vector3 localPosition = base.transform.localPosition;
		// Only z is reset to 0; x and y from the prefab are kept.
		base.transform.localPosition = new Vector3(localPosition.x, localPosition.y, 0f);
		this.result = res;
		this.tradeInfo = info;
		// The partner panel is a separate object, so every path that hides or destroys this window
		// does the same to partnerContent.
		this.partnerContent = TradePartnerContentWindow.Create(info, StringTable.GetStringTable(StringTable.TableData.STREET_STALL_WEAPON_EXHIBITION), name, playerNo, base.gameObject);
		Vector3 localPosition2 = this.partnerContent.transform.localPosition;
		this.partnerContent.transform.localPosition = new Vector3(localPosition2.x, localPosition2.y, 0f);
		this.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STREET_STALL_REQUEST_WEAPON);
		this.ReadinessButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PUBLIC_READY);
		this.BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PUBLIC_CANCEL);
		this.TextLabel.text = StringTable.GetStringTable(StringTable.TableData.STREET_STALL_OFFERS_TO_TRADE);
		this.ItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STREET_STALL_TRADE_ITEM);
		this.SumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_SET_MONEY);
		this.OwnManeyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PUBLIC_MONEY_OWNED) + ":";
		this.PremiumTextLabel.enabled = false;
		this.CommissionLabel.enabled = false;
		this.SumInput.text = string.Empty;
		this.SumInput.defaultText = StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_INPUT_MONEY);
		// Each bar learns its own index, which comes back as SelectExec's argument, and starts
		// empty and non-premium.
		for (int i = 0; i < this.selectItemBar.Length; i++)
		{
			this.selectItemBar[i].Index = i;
			this.selectItemBar[i].SetEventReceiver(base.gameObject, this.SELECT_METHOD_NAME);
			this.selectItemBar[i].SetBag(null, 0);
			this.selectItemBar[i].IsPremium = false;
		}
		this.m_IgnorePremiumTrade = AvabelSetting.Instance.GetDataOnPlatform().IgnorePremiumTrade;
	}

	/// <summary>
	/// Holds a connect dialog open across both network waits, then sets focus only once the data
	/// has loaded.
	/// </summary>
	private IEnumerator Start()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return NetManager.inst.ExchangePacket(delegate(ChrStatResponsePacket res)
		{
			// The callback ignores the response and reads money from PlayerController, relying on
			// the exchange having refreshed playerStatus.
			this.OwnManeyLabel.text = CommonUtil.GetTextOfMoneyAmount(PlayerController.inst.playerStatus.money, false) + "G";
		}, new ChrStatRequestPacket());
		yield return StreetStallManager.inst.LoadPremiumTicketCount();
		m_PremiumTicketCount = StreetStallManager.inst.PremiumTicketCount;
		// With no ticket item number, m_PremiumTicketEle stays null and the premium label is never
		// shown.
		if (StreetStallManager.inst.PremiumTicketItemNo != null)
		{
			m_PremiumTicketEle = GlobalResources.instance.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
		}
		CommonUtilBase.DeleteConnectDialog();
		SetFocus();
		yield break;
	}

	/// <summary>
	/// Collects the bags held in every other slot, hides both panels, then either asks for exhibit
	/// type first or goes straight to item selection; every branch that continues ends in
	/// ItemSelectWindowCreateTask.
	/// </summary>
	private void SelectExec(int index)
	{
		TradeItemBar tgtBar = this.selectItemBar[index];
		InventoryListResponsePacket.Bag? bag = tgtBar.Bag;
		List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();
		for (int i = 0; i < this.selectItemBar.Length; i++)
		{
			if (i != index)
			{
				if (this.selectItemBar[i].Bag != null)
				{
					list.Add(this.selectItemBar[i].Bag.Value);
				}
			}
		}
		this.partnerContent.gameObject.SetActive(false);
		base.gameObject.SetActive(false);
		bool isPremium = false;
		// Example: 2 tickets owned and 2 already committed gives 0, so the type window is skipped
		// and isPremium stays false.
		if (m_PremiumTicketCount - m_UsePremiumTicketCount > 0 && !m_IgnorePremiumTrade)
		{
			TradeExhibitTypeSelectWindow.Create((TradeExhibitTypeSelectWindow.ClickEvent eve) =>
			{
				// Back only restores the hidden panels; no slot or counter changes.
				if (eve == TradeExhibitTypeSelectWindow.ClickEvent.Back)
				{
					base.gameObject.SetActive(true);
					partnerContent.gameObject.SetActive(true);
				}
				else
				{
					isPremium = (eve == TradeExhibitTypeSelectWindow.ClickEvent.Premium);
					ItemSelectWindowCreateTask(index, tgtBar, bag, list.ToArray(), isPremium);
				}
			}, m_UsePremiumTicketCount);
		}
		else
		{
			ItemSelectWindowCreateTask(index, tgtBar, bag, list.ToArray(), isPremium);
		}
	}

	/// <summary>
	/// Opens the bag picker. Its first callback fills or clears slots, and its second adds the
	/// tickets used to m_UsePremiumTicketCount and refreshes the premium label.
	/// </summary>
	private void ItemSelectWindowCreateTask(int index, TradeItemBar tgtBar, InventoryListResponsePacket.Bag? s_Item, InventoryListResponsePacket.Bag[] s_Items, bool isPremium)
	{
		AttachItemSelectBagWindow.Create(delegate(GameConstants.WindowResult res, InventoryListResponsePacket.Bag? selectItem, int count)
		{
			// Panels come back on every result, including cancel.
			this.partnerContent.gameObject.SetActive(true);
			base.gameObject.SetActive(true);
			if (res == GameConstants.WindowResult.OK)
			{
				if (selectItem != null)
				{
					// A chosen item goes to the first empty slot before index, falling back to the
					// clicked slot. Example: slot 0 filled, slot 1 empty, clicking slot 3 puts the
					// item in slot 1, which keeps the slots packed.
					bool flag = false;
					for (int j = 0; j < index; j++)
					{
						if (this.selectItemBar[j].Bag == null)
						{
							flag = true;
							this.selectItemBar[j].SetBag(selectItem, count);
							break;
						}
					}
					if (!flag)
					{
						tgtBar.SetBag(selectItem, count);
					}
				}
				else
				{
					// A null pick on OK clears the slot by shifting later slots left. Example with
					// four slots, clearing slot 1: 2→1, 3→2, then slot 3 gets the null bag.
					for (int k = index + 1; k < this.selectItemBar.Length; k++)
					{
						this.selectItemBar[k - 1].SetBag(this.selectItemBar[k].Bag, this.selectItemBar[k].SelectItemCount);
					}
					this.selectItemBar[this.selectItemBar.Length - 1].SetBag(selectItem, count);
				}
			}
		}, delegate(int use)
		{
			this.m_UsePremiumTicketCount += use;
			// The label needs both a positive count and a known ticket item, otherwise it is
			// hidden.
			if (this.m_UsePremiumTicketCount > 0 && this.m_PremiumTicketEle != null)
			{
				this.PremiumTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_USING_PREMIUM_TICKET_FORMAT), this.m_PremiumTicketEle.jpName, this.m_UsePremiumTicketCount);
				this.PremiumTextLabel.enabled = true;
			}
			else
			{
				this.PremiumTextLabel.enabled = false;
			}
		}, s_Item, s_Items, isPremium);
	}

	/// <summary>
	/// Builds two parallel arrays with one entry per slot that holds an item with a count above 0,
	/// then uploads them with sumValue against tradeInfo.display_no.
	/// </summary>
	private IEnumerator TradeApplyExec()
	{
		List<MinimumItemInfo> pay_itemS = new List<MinimumItemInfo>();
		List<long> premium_ids = new List<long>();
		InventoryListResponsePacket.Bag? bag_ticket = StreetStallManager.inst.PremiumTicket_Bag;
		InventoryListResponsePacket.Bag? garage_ticket = StreetStallManager.inst.PremiumTicket_Garage;
		// Local counters track how many tickets of each stack are left to assign; the stacks
		// themselves are not changed here.
		int bag_ticket_cnt = (bag_ticket != null) ? bag_ticket.Value.itemCount : 0;
		int garage_ticket_cnt = (garage_ticket != null) ? garage_ticket.Value.itemCount : 0;
		for (int i = 0; i < this.selectItemBar.Length; i++)
		{
			if (this.selectItemBar[i].Bag != null && this.selectItemBar[i].SelectItemCount > 0)
			{
				pay_itemS.Add(new MinimumItemInfo
				{
					item_uid = this.selectItemBar[i].Bag.Value.itemUniqueNo,
					item_no = this.selectItemBar[i].Bag.Value.itemNo,
					item_amount = this.selectItemBar[i].SelectItemCount
				});
				// Premium slots take bag tickets first, then garage, then 0. Example: three
				// premium slots with 1 bag ticket and 1 garage ticket give [bagUid, garageUid, 0].
				if (selectItemBar[i].IsPremium)
				{
					if (bag_ticket != null && bag_ticket_cnt > 0)
					{
						premium_ids.Add(bag_ticket.Value.itemUniqueNo);
						--bag_ticket_cnt;
					}
					else if (garage_ticket != null && garage_ticket_cnt > 0)
					{
						premium_ids.Add(garage_ticket.Value.itemUniqueNo);
						--garage_ticket_cnt;
					}
					else
					{
						premium_ids.Add(0);
					}
				}
				else
				{
					premium_ids.Add(0);
				}
			}
		}
		yield return CommonApi.TradeResponseUploadStart(delegate(ServerApiResult res)
		{
			// Both panels are hidden before either outcome window so only the message remains
			// visible.
			this.partnerContent.gameObject.SetActive(false);
			base.gameObject.SetActive(false);
			if (res == ServerApiResult.REQUEST_POST_COMPLETE)
			{
				for (int j = 0; j < this.selectItemBar.Length; j++)
				{
					if (this.selectItemBar[j].Bag != null)
					{
						// Posts the given-away counts as negatives to quest progress, only after
						// the server accepts.
						SceneManager.questProgressManager.SetTargetItemInfo(this.selectItemBar[j].Bag.Value.itemNo, -this.selectItemBar[j].SelectItemCount);
					}
				}
				// Success and failure both report WindowResult.OK to the caller; only the message
				// shown differs.
				OkWindowExec.Create(delegate(bool ok)
				{
					this.result(GameConstants.WindowResult.OK);
					UnityEngine.Object.Destroy(this.partnerContent.gameObject);
					UnityEngine.Object.Destroy(base.gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_SUCCESSFUL_EXHIBIT_WEAPON), StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_PLEASE_WAIT_OBJECTION));
			}
			else
			{
				OkWindowExec.Create(delegate(bool ok)
				{
					this.result(GameConstants.WindowResult.OK);
					UnityEngine.Object.Destroy(this.partnerContent.gameObject);
					UnityEngine.Object.Destroy(base.gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_FAILED_TO_EXHIBIT_WEAPON), StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_TRY_AGAIN_SOON));
			}
		}, this.tradeInfo.display_no, false, this.sumValue, pay_itemS.ToArray(), premium_ids.ToArray());
		yield break;
	}

	public override void OnChildClick(GameObject component)
	{
		// Clicks run as a coroutine so OnClickTask can yield.
		base.StartCoroutine(this.OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "ReadinessButton":
			{
				// Because slots stay packed, an empty slot 0 means no item is chosen; with money
				// also at 0 there is nothing to offer.
				if (this.selectItemBar[0].Bag == null && this.sumValue <= 0)
				{
					OkWindowExec.Create(delegate(bool ok)
					{
					}, StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_FAILED_TO_EXHIBIT_WEAPON), StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_NOTHING_ITEM));
					yield break;
				}
				// Confirming starts CheckValuableItem, which either warns first or goes straight
				// to TradeApplyExec.
				YesNoExec.Create(delegate (bool res) 
				{ 
					if(res)
					{
						StartCoroutine(CheckValuableItem());
					}
				}, StringTable.GetStringTable(StringTable.TableData.STREET_STALL_WEAPON_EXHIBITION), StringTable.GetStringTable(StringTable.TableData.STREET_STALL_WEAPON_EXHIBITION_EXPLANATION));
				break;
			}
			case "BackButton":
				// Cancel reports FAILED and tears down both objects.
				this.result(GameConstants.WindowResult.FAILED);
				UnityEngine.Object.Destroy(this.partnerContent.gameObject);
				UnityEngine.Object.Destroy(base.gameObject);
				break;
		}
		yield break;
	}

	/// <summary>
	/// Asks the server for full info on the offered items, filters them with the valuable-item
	/// finder, and shows a confirmation before TradeApplyExec only when something matches;
	/// otherwise it uploads right away.
	/// </summary>
	private IEnumerator CheckValuableItem()
	{
		// Stays empty if the callback never runs, which falls through to uploading without a
		// warning.
		FullItemInfo[] items = new FullItemInfo[0];

		var item_uids = new List<long>();
		var item_amounts = new List<int>();

		foreach (var bar in selectItemBar)
		{
			if (bar.Bag == null || bar.SelectItemCount <= 0)
				continue;
			item_uids.Add(bar.Bag.Value.itemUniqueNo);
			item_amounts.Add(bar.SelectItemCount);
		}

		CommonUtilBase.CreateConnectDialog();
		yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(item_uids.ToArray(), InventoryType.WEAPON, delegate (FullItemInfo[] result)
		{
			// Amounts are matched by position, so result[i] is taken to be the item for
			// item_uids[i].
			for(int i = result.Length - 1; i >= 0; --i)
			{
				result[i].item_amount = item_amounts[i];
			}
			var director = new ItemFinderDirector();
			var finder = director.Create(new ValuableItemFinderBuilder());
			items = finder.FindItems(result);
		});
		CommonUtilBase.DeleteConnectDialog();

		if (items.Length > 0)
		{
			CommonUtil.CreateValuableItemConfirmationWindow(delegate (ValuableItemConfirmationResult result)
				{
					if(result == ValuableItemConfirmationResult.kConfirmationOK)
					{
						StartCoroutine(TradeApplyExec());
					}
				}, StringTable.GetStringTable(StringTable.TableData.STREET_STALL_WEAPON_EXHIBITION), StringTable.GetStringTable(StringTable.TableData.EQUIPMENT_SELECT_EXHIBITING_BELOWITEM), string.Empty, StringTable.GetStringTable(StringTable.TableData.STREET_STALL_WEAPON_EXHIBITION_GO), items, gameObject, false);
		}
		else
		{
			StartCoroutine(TradeApplyExec());
		}
	}


	/// <summary>
	/// On submit of the money field, clamps and reformats the amount and shows the commission that
	/// would be charged.
	/// </summary>
	public override void OnChildSubmit(GameObject component)
	{
		switch (component.name)
		{
		case "SumInput":
		{
			int max = PlayerController.inst.playerStatus.money;
			// The upper bound is current money, so an entry larger than that is capped; unparsable
			// text yields the value StringToInt returns.
			this.sumValue = CommonUtilBase.StringToInt(0, max, this.SumInput.text);
			this.SumInput.text = CommonUtil.GetTextOfMoneyAmount(this.sumValue, false);
			// Commission is the amount times the rate, truncated, then cut by the guild effect
			// when active. Example: 1000 at 0.05 is 50; an effect of 0.2 removes 10, leaving 40.
			int num = (int)((float)this.sumValue * TradeMenuWindow.GetCommissionPer(this.sumValue));
			if (TradeMenuWindow.IsUsingGuildStyleMerchant != null &&
				TradeMenuWindow.UseGuildStyleEffect2 != null &&
				TradeMenuWindow.IsUsingGuildStyleMerchant.Value)
			{
				num -= (int)(num * TradeMenuWindow.UseGuildStyleEffect2.Value);
			}
			// A zero commission, including a zero amount, hides the label.
			if (num > 0)
			{
				this.CommissionLabel.enabled = true;
				this.CommissionLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TRADE_COMMISSION), CommonUtil.GetTextOfMoneyAmount(num, false));
			}
			else
			{
				this.CommissionLabel.enabled = false;
			}
			break;
		}
		}
	}

	public override void OnBackKey()
	{
		// While an overlay panel is open, back is left to that overlay.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		this.result(GameConstants.WindowResult.FAILED);
		UnityEngine.Object.Destroy(this.partnerContent.gameObject);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	/// <summary>
	/// Focus order: slots, money field, ready and cancel buttons (via the labels' parents), then
	/// the partner panel's own targets.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (TradeItemBar bar in selectItemBar)
		{
			list.Add(bar.gameObject);
		}
		list.Add(SumInput.gameObject);
		list.Add(ReadinessButtonLabel.transform.parent.gameObject);
		list.Add(BackButtonLabel.transform.parent.gameObject);

		list.AddRange(partnerContent.GetFocusObjList());

		return list;
	}
}
