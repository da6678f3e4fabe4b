/*
 * Shows a trade already in progress from the seller's side: the partner panel shows
 * applyingTradeInfo, and the slots and money come from requestTradeInfo, the offer that was made.
 * Init fills labels and starts InfoUpdate, which builds read-only slot bags (looking up weapon
 * type for weapons), and clicking a filled slot opens its detail view. The interrupt button, once
 * confirmed, composes a list of the offered items, tickets and money in InterruptionCoroutine,
 * then InterruptionExec calls the trade download and, on success, the refuse call. Every exit
 * reports through result and destroys this window together with partnerContent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable
public class TradeReadinessWindow : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel InterruptionButtonLabel;
	[SerializeField]
	private UILabel BackButtonLabel;
	[SerializeField]
	private UILabel ItemTextLabel;
	[SerializeField]
	private UILabel SumTextLabel;
	[SerializeField]
	private UILabel TextLabel;
	[SerializeField]
	private UILabel AddressLabel;
	[SerializeField]
	private UILabel SumLabel;
	[SerializeField]
	private TradeItemBar[] selectItemBar;
	private TradePartnerContentWindow partnerContent;
	/// <summary>
	/// Feeds the partner panel and supplies display_no for the refuse call.
	/// </summary>
	private TradeListResponse.TradeDisplayInfo applyingTradeInfo;
	/// <summary>
	/// Feeds the slots, the shown money, the premium flags and the download call.
	/// </summary>
	private TradeListResponse.TradeDisplayInfo requestTradeInfo;
	private UIFocusableComponent m_FocusCom;
	private Action<GameConstants.WindowResult> result;
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	/// <summary>
	/// Tint passed to ButtonOffMode for slots with nothing to show.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, byte.MaxValue);

	public static TradeReadinessWindow Create(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, TradeListResponse.TradeDisplayInfo req_info, string sentPlayerName, int sendPlayerNo)
	{
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TradeWindow/TradeReadinessWindow");
		TradeReadinessWindow component = obj.GetComponent<TradeReadinessWindow>();
		component.Init(res, info, req_info, sentPlayerName, sendPlayerNo);
		return component;
	}

	private void Init(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, TradeListResponse.TradeDisplayInfo req_info, string sentPlayerName, int sendPlayerNo)
	{
		this.result = res;
		this.applyingTradeInfo = info;
		this.requestTradeInfo = req_info;

		this.partnerContent = TradePartnerContentWindow.Create(this.applyingTradeInfo,
			StringTable.GetStringTable(StringTable.TableData.STREET_STALL_WEAPON_EXHIBITION), 
			sentPlayerName, 
			sendPlayerNo, 
			base.gameObject);
		this.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STREET_STALL_BEING_TRADED);
		this.InterruptionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_TRADE_CANCEL);
		this.BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PUBLIC_CANCEL);
		this.ItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STREET_STALL_TRADE_ITEM);
		this.SumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_SET_MONEY);
		this.TextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_X_OFFERS_TO_TRADE), sentPlayerName);
		// InfoUpdate runs on after Init returns, so focus is set on the bars before their contents
		// are filled.
		StartCoroutine(this.InfoUpdate());
		this.SetFocus();
	}

	private IEnumerator InfoUpdate()
	{
		this.AddressLabel.text = PlayerController.inst.fieldPlayer.playerName;
		// Shows the money net of commission. Example: money 1000 with commission_amount 50 shows
		// 950 G.
		this.SumLabel.text = CommonUtil.GetTextOfMoneyAmount(this.requestTradeInfo.money - this.requestTradeInfo.commission_amount, true) + "G";
		MinimumItemInfo[] itemInfos = this.requestTradeInfo.itemS;
		for (int i = 0; i < this.selectItemBar.Length; i++)
		{
			// Slots past the end of itemS, or with a non-positive number or amount, are blanked
			// and greyed.
			if (i < itemInfos.Length && itemInfos[i].item_no > 0 && itemInfos[i].item_amount > 0)
			{
				ItemElement ele = GlobalResources.instance.itemData.find(itemInfos[i].item_no);
				if (ele != null)
				{
					// Builds a bag from the listing data so the shared bar can display it; it is
					// not read from the player's inventory.
					var bag = default(InventoryListResponsePacket.Bag);
					bag.itemUniqueNo = itemInfos[i].item_uid;
					bag.itemNo = itemInfos[i].item_no;
					bag.itemCount = itemInfos[i].item_amount;
					bag.locked = false;
					if (ele.isWeapon)
					{
						// The yield waits for the lookup, so a weapon type the callback writes
						// into the captured bag is in place before SetBag copies it.
						yield return CommonUtil.GetWeaponUniqueInfoInAuction(itemInfos[i].item_uid, 0, delegate (long uid, ItemInfoWeaponResponsePacket res)
						{
							bag.uneven_reduce = res.weapon_type;
						});
					}
					this.selectItemBar[i].SetBag(bag, bag.itemCount);
					this.selectItemBar[i].SetEventReceiver(base.gameObject, this.SELECT_METHOD_NAME);
					this.selectItemBar[i].Index = i;
				}
				else
				{
					// An item number not found in item data is treated like an empty slot.
					this.selectItemBar[i].SetBag(null, 0);
					this.selectItemBar[i].SetLabel(string.Empty, string.Empty);
					this.selectItemBar[i].ButtonOffMode(this.OFF_BUTTON_COLOR);
				}
			}
			else
			{
				this.selectItemBar[i].SetBag(null, 0);
				this.selectItemBar[i].SetLabel(string.Empty, string.Empty);
				this.selectItemBar[i].ButtonOffMode(this.OFF_BUTTON_COLOR);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Calls the trade download with to_garage; only a completed post is followed by the refuse
	/// call and the cancel result window. Failures pick a message from s_res, and the first-pass
	/// codes shown here retry once.
	/// </summary>
	private IEnumerator InterruptionExec(TradeListResponse.TradeDisplayInfo info, bool to_garage, string mess_text, string item_text)
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.TradeDownloaddStart(delegate(ServerApiResult s_res)
		{
			if (s_res == ServerApiResult.REQUEST_POST_COMPLETE)
			{
				CommonApi.TradeRefuseStart(delegate(ServerApiResult dst)
				{
					CommonUtilBase.DeleteConnectDialog();
					this.partnerContent.gameObject.SetActive(false);
					base.gameObject.SetActive(false);
					TradeResultWindow.Create(delegate(GameConstants.WindowResult res2)
					{
						this.result(GameConstants.WindowResult.OK);
						UnityEngine.Object.Destroy(this.partnerContent.gameObject);
						UnityEngine.Object.Destroy(base.gameObject);
					}, StringTable.GetStringTable(StringTable.TableData.STREET_STALL_SUSPEND_TRADE), StringTable.GetStringTable(StringTable.TableData.COMMON_TRADE_CANCELED), mess_text, item_text);
				}, this.applyingTradeInfo.display_no);
			}
			else
			{
				// On the first pass these three codes retry with to_garage true and a
				// trade-completed message; the retry cannot recurse again because to_garage is
				// then true.
				if (!to_garage && (s_res == ServerApiResult.NOT_OPERATION || s_res == ServerApiResult.GAMEAPIRESULT_DB_FAIL || s_res == ServerApiResult.SUBMIT_FAILED))
				{
					CommonUtilBase.CreateConnectDialog();
					StartCoroutine(this.InterruptionExec(info, true, StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_TRADING_COMPLETED), item_text));
				}
				else if (to_garage && s_res == ServerApiResult.NOT_OPERATION)
				{
					CommonUtilBase.DeleteConnectDialog();
					this.partnerContent.gameObject.SetActive(false);
					base.gameObject.SetActive(false);
					OkWindowExec.Create(delegate(bool res2)
					{
						this.result(GameConstants.WindowResult.OK);
						UnityEngine.Object.Destroy(this.partnerContent.gameObject);
						UnityEngine.Object.Destroy(base.gameObject);
					}, StringTable.GetStringTable(StringTable.TableData.COMMON_TRADE_EXECUTION), StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_PLAYER_COMPLETED_NO_PENALTY));
				}
				else
				{
					CommonUtilBase.DeleteConnectDialog();
					this.partnerContent.gameObject.SetActive(false);
					base.gameObject.SetActive(false);
					OkWindowExec.Create(delegate(bool res2)
					{
						this.result(GameConstants.WindowResult.OK);
						UnityEngine.Object.Destroy(this.partnerContent.gameObject);
						// Any other code shows unfinished, except BALANCE, which shows the
						// not-enough-money text.
						UnityEngine.Object.Destroy(base.gameObject);
					}, StringTable.GetStringTable(StringTable.TableData.COMMON_TRADE_EXECUTION), (s_res != ServerApiResult.BALANCE) ? StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_TRANSACTION_UNFINISHED) : StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_NOT_ENOUGH_MONEY));
				}
			}
		}, info.display_no, info.exchange_display_no, to_garage);
		yield break;
	}

	private void SelectExec(int index)
	{
		// Empty slots ignore clicks, which is why only filled slots get an event receiver in
		// InfoUpdate.
		InventoryListResponsePacket.Bag? bag = this.selectItemBar[index].Bag;
		if (bag == null)
		{
			return;
		}
		this.partnerContent.gameObject.SetActive(false);
		base.gameObject.SetActive(false);
		TradeItemDetailWindow.Create(delegate(GameConstants.WindowResult res)
		{
			base.gameObject.SetActive(true);
			this.partnerContent.gameObject.SetActive(true);
		}, bag.Value);
	}

	public override void OnChildClick(GameObject component)
	{
		base.StartCoroutine(this.OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "InterruptionButton":
				// Interruption only starts after a yes in the confirmation.
				YesNoExec.Create(delegate (bool res)
				{
					if (res)
					{
						StartCoroutine(InterruptionCoroutine());
					}
				},StringTable.GetStringTable(StringTable.TableData.STREET_STALL_SUSPEND_TRADE), StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_CANCEL_EXECUTION));
				break;
			case "BackButton":
				this.result(GameConstants.WindowResult.FAILED);
				UnityEngine.Object.Destroy(this.partnerContent.gameObject);
				UnityEngine.Object.Destroy(base.gameObject);
				break;
		}
		yield break;
	}

	/// <summary>
	/// Builds the text of returned goods from the filled slots, then a ticket line and a money
	/// line, and passes it to InterruptionExec on the first pass.
	/// </summary>
	private IEnumerator InterruptionCoroutine()
	{
		string text = string.Empty;
		int premium_count = 0;
		for (int i = 0; i < this.selectItemBar.Length; i++)
		{
			if (this.selectItemBar[i].Bag == null || this.selectItemBar[i].SelectItemCount <= 0)
			{
				continue;
			}
			ItemElement ele = GlobalResources.instance.itemData.find(this.selectItemBar[i].Bag.Value.itemNo);
			if (ele != null)
			{
				string type = string.Empty;
				// The yield waits for the type text before the line is built.
				yield return CommonUtil.GetWeaponType(delegate (string arg)
				{
					type = arg;
				}, this.selectItemBar[i].Bag.Value.itemUniqueNo, ele.isWeapon);
				// Each line is name, type, " x " and count. Example: a slot with count 3 adds
				// "<name><type> x 3" and a newline.
				text = text + ele.jpName + type + " x " + this.selectItemBar[i].SelectItemCount + "\n";
			}
			// Premium flags are read by slot index and only for filled slots; a flags array
			// shorter than the slots counts nothing past its end.
			if (this.requestTradeInfo.used_premium_flgS.Length > i && this.requestTradeInfo.used_premium_flgS[i])
			{
				premium_count++;
			}
		}
		if (premium_count > 0)
		{
			if (StreetStallManager.inst.PremiumTicketItemNo != null)
			{
				ItemElement ticketEle = GlobalResources.instance.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
				if (ticketEle != null)
				{
					text = text + ticketEle.jpName + " x " + premium_count + "\n";
				}
			}
		}
		// Money uses the full requestTradeInfo.money, not the net amount shown in SumLabel.
		if (this.requestTradeInfo.money > 0)
		{
			text += CommonUtil.GetTextOfMoneyAmount(this.requestTradeInfo.money, false) + "G";
		}
		yield return this.InterruptionExec(this.requestTradeInfo, false, string.Empty, text);
		yield break;
	}

	public override void OnBackKey()
	{
		// Back is ignored while an overlay panel is open.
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
	/// Focus order: slots, interrupt and cancel buttons via the labels' parents, then the partner
	/// panel's targets.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (TradeItemBar bar in selectItemBar)
		{
			list.Add(bar.gameObject);
		}
		list.Add(InterruptionButtonLabel.transform.parent.gameObject);
		list.Add(BackButtonLabel.transform.parent.gameObject);

		list.AddRange(partnerContent.GetFocusObjList());
		
		return list;
	}
}
