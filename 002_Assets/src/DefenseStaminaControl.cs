/*
 * Runs the defense-stamina recovery flow and reports a ResultType through the callback given to
 * Init. Init first checks the status packet: if the use count is at its limit or stamina is
 * already full, it shows an error dialog and cancels. Otherwise it filters the owned bags down to
 * recovery items. With one or more, it opens the charge window; with none, it offers a shop
 * purchase. The window's events open a separate selection window and finally the server use call,
 * whose result is shown in a dialog before the callback fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefenseStaminaControl : MonoBehaviour
{
	public enum ResultType
	{
		None,
		Charged,
		Cancel
	}

	protected virtual DefenseStaminaChargeWindow window { get; set; }

	/// <summary>
	/// Receives Charged only after an OK result from the server item use, and Cancel on every other
	/// exit.
	/// </summary>
	private Action<ResultType> resultAction { get; set; }

	/// <summary>
	/// Guards SelectItemTask so that repeated select clicks open only one selection window at a
	/// time.
	/// </summary>
	private bool isExecuting { get; set; }

	private List<InventoryListResponsePacket.Bag> recoverItemList { get; set; }

	private DefenseStatusGetResponse defenseStatusPacket { get; set; }

	/// <summary>
	/// Null until an item is confirmed in the selection window. OnClickCharge ignores clicks while
	/// it is null.
	/// </summary>
	private InventoryListResponsePacket.Bag? selectedItem { get; set; }

	public void Init(Action<ResultType> resultAction, List<InventoryListResponsePacket.Bag> itemList, DefenseStatusGetResponse defenseStatusPacket)
	{
		this.resultAction = resultAction;
		this.defenseStatusPacket = defenseStatusPacket;
		selectedItem = null;
		// The use-count check runs first. For example, a count of 3 with a maximum of 3 shows the
		// use-limit message even when stamina is also full.
		if (defenseStatusPacket.item_use_count >= defenseStatusPacket.item_use_count_max)
		{
			StartCoroutine(ReachRecoverMaxCountTask());
			return;
		}
		if (defenseStatusPacket.stamina >= defenseStatusPacket.stamina_max)
		{
			StartCoroutine(AlreadyStaminaMaxTask());
			return;
		}
		// Keeps only bags whose item number resolves in the item data with subkind 89. The first
		// lookup filters out unknown items before the subkind is read.
		recoverItemList = itemList.FindAll((InventoryListResponsePacket.Bag item) => GlobalResources.instance.itemData.find(item.itemNo) != null && GlobalResources.instance.itemData.find(item.itemNo).itemsubKind == 89);
		if (recoverItemList.Count > 0)
		{
			StartCoroutine(HasItemRecoverTask());
		}
		else
		{
			StartCoroutine(NotHaveItemRecoverTask());
		}
	}

	protected virtual void CreateWindow()
	{
		// Instantiates the window prefab under the UI root and subscribes the three handlers.
		// DestroyWindow removes these same three handlers.
		GameObject val = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/Defense/DefenseStaminaChargeWindow");
		window = val.GetComponent<DefenseStaminaChargeWindow>();
		window.onClickSelect.AddListener(OnClickBar);
		window.onClickCharge.AddListener(OnClickCharge);
		window.onClickBack.AddListener(OnClickBack);
	}

	protected virtual void DestroyWindow()
	{
		// Unity's bool conversion is false before CreateWindow and after the window has been
		// destroyed, so a second call does nothing.
		if ((bool)window)
		{
			window.onClickSelect.RemoveListener(OnClickBar);
			window.onClickCharge.RemoveListener(OnClickCharge);
			window.onClickBack.RemoveListener(OnClickBack);
			UnityEngine.Object.Destroy(window.gameObject);
		}
	}

	private IEnumerator ReachRecoverMaxCountTask()
	{
		OkWindowExec okDialog = OkWindowExec.Create(null, StringTable.GetStringTable(5765u), StringTable.GetStringTable(5711u));
		// WaitWhile checks the dialog every frame, so the callback runs only once the dialog
		// object is gone.
		yield return new WaitWhile(() => (bool)okDialog);
		this.resultAction(ResultType.Cancel);
	}

	private IEnumerator AlreadyStaminaMaxTask()
	{
		OkWindowExec okDialog = OkWindowExec.Create(null, StringTable.GetStringTable(5765u), StringTable.GetStringTable(5772u));
		yield return new WaitWhile(() => (bool)okDialog);
		this.resultAction(ResultType.Cancel);
	}

	private IEnumerator NotHaveItemRecoverTask()
	{
		OkWindowExec okDialog = OkWindowExec.Create(delegate
		{
		}, StringTable.GetStringTable(5764u), StringTable.GetStringTable(5771u));
		yield return new WaitWhile(() => (bool)okDialog);
		// On platforms flagged to ignore the shop, the flow cancels right after the notice and no
		// purchase is offered.
		if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
		{
			this.resultAction(ResultType.Cancel);
			yield break;
		}
		bool buyResult = false;
		InventoryListResponsePacket.Bag buyItem = default(InventoryListResponsePacket.Bag);
		// The menu callback only records the outcome. The decision is made after the menu object
		// is gone.
		AcShopItemBuyMenu buyMenu = AcShopItemBuyMenu.Create(delegate(bool _res, InventoryListResponsePacket.Bag _bag)
		{
			buyResult = _res;
			buyItem = _bag;
		}, AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdDefenseStamina, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair, StringTable.GetStringTable(5764u));
		yield return new WaitWhile(() => (bool)buyMenu);
		if (!buyResult)
		{
			this.resultAction(ResultType.Cancel);
		}
		else
		{
			// A bought item goes straight to the server use call without opening the charge
			// window.
			yield return ItemUseTask(buyItem);
		}
	}

	private IEnumerator HasItemRecoverTask()
	{
		CreateWindow();
		// The window opens with no item chosen, so charge does nothing until an item is picked
		// through select.
		window.SetItem(null);
		window.SetStatus(defenseStatusPacket);
		yield break;
	}

	private void OnClickBar()
	{
		StartCoroutine(SelectItemTask());
	}

	private void OnClickCharge()
	{
		if (!selectedItem.HasValue)
		{
			return;
		}
		// The window is destroyed before the request starts, so no further clicks reach this
		// control while it runs.
		DestroyWindow();
		StartCoroutine(ItemUseTask(selectedItem.Value));
	}

	private void OnClickBack()
	{
		DestroyWindow();
		this.resultAction(ResultType.Cancel);
	}

	private IEnumerator SelectItemTask()
	{
		if (isExecuting)
		{
			yield break;
		}
		isExecuting = true;
		// The charge window is hidden rather than destroyed while selection runs. Afterwards it
		// reappears showing either the chosen item or the empty view.
		window.gameObject.SetActive(false);
		bool isSelect = false;
		InventoryListResponsePacket.Bag? selectItem = null;
		GameObject obj = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/Defense/DefenseStaminaItemSelectWindow");
		DefenseStaminaItemSelectWindow selectWindow = obj.GetComponent<DefenseStaminaItemSelectWindow>();
		selectWindow.Init(delegate(bool result, InventoryListResponsePacket.Bag? item)
		{
			isSelect = result;
			selectItem = item;
		}, recoverItemList);
		yield return new WaitWhile(() => (bool)selectWindow);
		// Overwritten even on cancel. The selection window reports null in that case, which
		// disables charge again.
		selectedItem = selectItem;
		if (isSelect && selectItem.HasValue)
		{
			window.SetItem(selectItem);
		}
		else
		{
			window.SetItem(null);
		}
		window.gameObject.SetActive(true);
		isExecuting = false;
	}

	private IEnumerator ItemUseTask(InventoryListResponsePacket.Bag item)
	{
		CommonUtilBase.CreateConnectDialog();
		// Stays NG unless the response callback runs, and NG falls through to the generic failure
		// dialog.
		InventoryUseResponsePacket.Result result = InventoryUseResponsePacket.Result.NG;
		yield return CommonApi.DefenseStaminaRecoverItemUseStart(delegate(DefenseStaminaRecoverItemUseResponse res)
		{
			result = res.result;
		}, item.itemNo);
		CommonUtilBase.DeleteConnectDialog();
		OkWindowExec okDialog = CreateDialogFromResult(result);
		yield return new WaitWhile(() => (bool)okDialog);
		if (result == InventoryUseResponsePacket.Result.OK)
		{
			this.resultAction(ResultType.Charged);
		}
		else
		{
			this.resultAction(ResultType.Cancel);
		}
	}

	private OkWindowExec CreateDialogFromResult(InventoryUseResponsePacket.Result itemUseResult)
	{
		string title;
		string message;
		// OK gets the success texts. NG_NON and NG_MAX_DEFENSE_STAMINA reuse the messages of
		// Init's use-limit and full-stamina dialogs. Every other result shows a generic failure
		// message.
		switch (itemUseResult)
		{
		case InventoryUseResponsePacket.Result.OK:
			title = StringTable.GetStringTable(5764u);
			message = StringTable.GetStringTable(5766u);
			break;
		case InventoryUseResponsePacket.Result.NG_NON:
			title = StringTable.GetStringTable(5765u);
			message = StringTable.GetStringTable(5711u);
			break;
		case InventoryUseResponsePacket.Result.NG_MAX_DEFENSE_STAMINA:
			title = StringTable.GetStringTable(5765u);
			message = StringTable.GetStringTable(5772u);
			break;
		default:
			title = StringTable.GetStringTable(5765u);
			message = StringTable.GetStringTable(5767u);
			break;
		}
		return OkWindowExec.Create(null, title, message);
	}
}
