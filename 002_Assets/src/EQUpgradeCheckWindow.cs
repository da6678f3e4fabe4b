/*
 * Runs the confirmation step of an equipment upgrade. Init fills in the cost, the owned money, the
 * gained experience and the material list from the shared EQUpgradeWindowManager, and the Yes
 * button runs ClickOK. ClickOK builds parallel lists of material unique numbers and counts in
 * MaterialList order. It asks for extra confirmation when a high-rank equipment or a valuable item
 * is among them, then hands both lists to BuildupItem2Start. That coroutine sends the request and
 * shows the success window and effect or a failure dialog. While it runs, m_isBackKey keeps the
 * back key from leaving the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EQUpgradeCheckWindow : UiPanelControl
{
	public struct EQItemInfo
	{
		public string name;
		public int itemNo;
		public long itemUID;
		public int minATK;
		public int maxATK;
		public int minMATK;
		public int maxMATK;
		public int DEF;
		public int MDEF;
		public int upgCnt;
		public int exp;
		public int slotCap;
		public int slotCnt;
		public int[] slotItemNo;
		public int attr;
		public byte? arousal_count;
		public InventoryListResponsePacket.AdditionalStatus_New[] additional_status_array;
		public byte raceType;
		public string elementIconPath;

		/// <summary>
		/// Builds a FullItemInfo for one unbuilt piece: amount 1, build level 1 and build exp 0,
		/// plus the slot, arousal and extra-status data from this struct. The stat fields (ATK,
		/// DEF, exp and so on) are not carried over, and extend_item_noS refers to the same array
		/// object as slotItemNo.
		/// </summary>
		public FullItemInfo ToFullItem()
		{
			return new FullItemInfo
			{
				item_uid = itemUID,
				item_no = itemNo,
				item_amount = 1,
				build_lv = 1,
				build_exp = 0,
				locked = false,
				uneven_reduce = 0,
				released_character_no = 0,
				slot_amount = slotCnt,
				slot_capcity = slotCap,
				extend_item_noS = slotItemNo,
				element_item_no = 0,
				arousal_count = arousal_count,
				additional_status_array = additional_status_array
			};
		}
	}

	private enum CheckUpgradeResult
	{
		OK = 1,
		NO_MONEY = 2,
		NO_COUNT = 3
	}

	private const int DISP_NOTICE_ITEM_RANK = 6;
	[SerializeField]
	private UILabel m_CostLabel;
	[SerializeField]
	private UILabel m_UpgItemLabel;
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_UpgEquipLabel;
	[SerializeField]
	private UILabel m_UpgItemNameLabel;
	[SerializeField]
	private UILabel m_UpgCostNameLabel;
	[SerializeField]
	private UILabel m_upgradeExpNameLabel;
	[SerializeField]
	private UILabel m_upgradeExpLabel;
	[SerializeField]
	private UILabel m_MsgLabel;
	[SerializeField]
	private UILabel m_OKButtonLabel;
	[SerializeField]
	private UILabel m_CancelButtonLabel;
	[SerializeField]
	private UILabel m_WarningLabel;
	[SerializeField]
	private UILabel m_MyMoneyLabel;
	[SerializeField]
	private UILabel m_MyMoneyNameLabel;
	[SerializeField]
	private UIScrollBar m_scrollBar;
	[SerializeField]
	private UIDragPanelContents m_DragPanelObj;
	[SerializeField]
	private EQUpgradeDispItemBar m_DispBar;
	private const string FILL_SLOT_ICON = "Jewel_yellow";
	private const string EMPTY_SLOT_ICON = "Jewel_space";
	/// <summary>
	/// While false, OnBackKey does nothing. BuildupItem2Start clears it for the length of the
	/// server request and any result dialog.
	/// </summary>
	private bool m_isBackKey;
	/// <summary>
	/// Color tags put in front of label text. Init switches the owned-money label to red when the
	/// money is below the price.
	/// </summary>
	private readonly string RED_COLOR = "[FF0000]";
	private readonly string WHITE_COLOR = "[FFFFFF]";
	protected ItemBarCommonParts CommonParts;

	protected override void Awake()
	{
		base.Awake();
		m_isBackKey = true;
		SetFocus();
	}

	private void SetText()
	{
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		m_TitleLabel.text = inst.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_TITLE);
		m_UpgItemNameLabel.text = inst.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_UPG_ITEM);
		m_OKButtonLabel.text = inst.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_UPGRADE);
		m_CancelButtonLabel.text = inst.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_CANCEL);
		m_MsgLabel.text = inst.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_MSG);
		m_UpgCostNameLabel.text = inst.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_UPG_COST);
		m_UpgEquipLabel.text = inst.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_UPG_EQ);
		m_MyMoneyNameLabel.text = inst.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_HAVE_MONEY);
		m_upgradeExpNameLabel.text = inst.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_EXP_NAME);
		m_WarningLabel.text = StringTable.GetStringTable(StringTable.TableData.UPGRADE_WINDOW_CHECK_2);
	}

	private void Start()
	{
		SetText();
	}

	/// <summary>
	/// The price is compared with HaveMoney only to color the owned-money label. With a price of
	/// 5000 and 3000 owned, the owned amount shows in red; a price equal to the money stays white.
	/// Nothing here blocks the upgrade.
	/// </summary>
	public void Init(int price, int exp)
	{
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		SetDispBar(exp);
		m_upgradeExpLabel.text = CommonUtil.GetTextOfMoneyAmount(exp, false) + "pt";
		m_CostLabel.text = WHITE_COLOR + CommonUtil.GetTextOfMoneyAmount(price, false) + " G";
		if (price <= inst.HaveMoney)
		{
			m_MyMoneyLabel.text = WHITE_COLOR + CommonUtil.GetTextOfMoneyAmount(inst.HaveMoney, false) + " G";
		}
		else
		{
			m_MyMoneyLabel.text = RED_COLOR + CommonUtil.GetTextOfMoneyAmount(inst.HaveMoney, false) + " G";
		}
		SetUpgItem();
	}

	private void SetDispBar(int upGradeExp)
	{
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		inst.SetUpgradeItemInfoDispBar(m_DispBar, upGradeExp, null);
	}

	private void SetUpgItem()
	{
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		// The label is rebuilt from empty on each call, with one line per material as name and
		// count, e.g. "A x3\nB x1\n" for two entries. The scroll bar is then reset to the top.
		m_UpgItemLabel.text = string.Empty;
		foreach (InventoryListResponsePacket.Bag material in inst.ItemSelectWindow.MaterialList)
		{
			ItemElement itemElement = GlobalResources.instance.itemData.find(material.itemNo);
			m_UpgItemLabel.text += string.Format("{0} x{1}\n", itemElement.jpName, material.itemCount);
		}
		m_scrollBar.scrollValue = 0f;
	}

	public override void OnChildClick(GameObject component)
	{
		// Buttons are told apart by GameObject name, so renaming them in the prefab breaks this
		// switch. Other children are ignored.
		switch (component.name)
		{
		case "YesButton":
			StartCoroutine(ClickOK());
			break;
		case "NoButton":
			BackWindow();
			break;
		}
	}

	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			BackWindow();
		}
	}

	private void BackWindow()
	{
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		// A bulk upgrade goes back to the upgrade select window, a single upgrade to the item
		// select window.
		if (!inst.isBulkUpgrade)
		{
			EQUpgradeWindowManager.inst.ChangeItemSelectWindow(false);
		}
		else
		{
			EQUpgradeWindowManager.inst.ChangeUpgradeSelectWindow(true, true);
		}
	}

	private IEnumerator ClickOK()
	{
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;
		// matID and matCnt are filled in step, in MaterialList order, and later code pairs them by
		// index.
		List<long> matID = new List<long>();
		List<int> matCnt = new List<int>();
		bool isMaterialInRareItem = false;
		InventoryListResponsePacket.Bag matItem = default(InventoryListResponsePacket.Bag);
		foreach (InventoryListResponsePacket.Bag materialItem in mane.ItemSelectWindow.MaterialList)
		{
			matItem.itemUniqueNo = materialItem.itemUniqueNo;
			matItem.itemNo = materialItem.itemNo;
			matItem.itemCount = materialItem.itemCount;
			if (!isMaterialInRareItem)
			{
				ItemElement itemElement = GlobalResources.instance.itemData.find(matItem.itemNo);
				if (itemElement != null)
				{
					// Rare here means an equipment item whose itemLv is 6 or more. An equipment
					// item with itemLv 5 does not trigger the warning.
					isMaterialInRareItem = (itemElement.isEquipItem && !(itemElement.itemLv < 6));
				}
			}
			matID.Add(matItem.itemUniqueNo);
			matCnt.Add(matItem.itemCount);
		}
		if (isMaterialInRareItem)
		{
			bool? isOK = null;
			// The dialog reports through the callback, so the loop below polls each frame until
			// isOK is set. Declining ends ClickOK and leaves this window open.
			YesNoExec.Create(delegate(bool res)
			{
				isOK = res;
			}, StringTable.GetStringTable(StringTable.TableData.WARNING), StringTable.GetStringTable(StringTable.TableData.IS_UPGRADE_BY_R_EQ));
			while (!isOK.HasValue)
			{
				yield return null;
			}
			if (!isOK.Value)
			{
				yield break;
			}
		}
		// Starts empty, so if the lookup callback never fills it, the upgrade goes ahead without
		// the valuable-item prompt.
		FullItemInfo[] items = new FullItemInfo[0];
		CommonUtilBase.CreateConnectDialog();
		yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(matID.ToArray(), InventoryType.BAG, delegate(FullItemInfo[] result)
		{
			// Each amount is replaced by the chosen count by position, so result must line up with
			// matID before the finder runs.
			for (int num = result.Length - 1; num >= 0; num--)
			{
				result[num].item_amount = matCnt[num];
			}
			ItemFinderDirector itemFinderDirector = new ItemFinderDirector();
			ItemFinder itemFinder = itemFinderDirector.Create(new ValuableItemFinderBuilder());
			items = itemFinder.FindItems(result);
		});
		CommonUtilBase.DeleteConnectDialog();
		if (items.Length > 0)
		{
			// Confirming starts the upgrade. Any other answer goes to the item select window
			// instead of staying here.
			CommonUtil.CreateValuableItemConfirmationWindow(delegate(ValuableItemConfirmationResult result)
			{
				if (result == ValuableItemConfirmationResult.kConfirmationOK)
				{
					StartCoroutine(BuildupItem2Start(matID, matCnt));
				}
				else
				{
					EQUpgradeWindowManager.inst.ChangeItemSelectWindow(false);
				}
			}, StringTable.GetStringTable(StringTable.TableData.CONFIRM), StringTable.GetStringTable(StringTable.TableData.VALUABLE_ITEM_UPGRADE_CONFIRM_MESSAGE), StringTable.GetStringTable(StringTable.TableData.VALUABLE_ITEM_UPGRADE_CONFIRM_MESSAGE2), StringTable.GetStringTable(StringTable.TableData.CHANGE_CONDITIONS), items, base.gameObject);
		}
		else
		{
			StartCoroutine(BuildupItem2Start(matID, matCnt));
		}
	}

	private IEnumerator BuildupItem2Start(List<long> matID, List<int> matCnt)
	{
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;
		// With these defaults, a callback that never runs reads as API_ERROR and ends in the
		// generic failure message.
		ServerApiResult res = ServerApiResult.API_ERROR;
		CommonUtilBase.CreateConnectDialog();
		// The back key stays off from here to the end of the coroutine, including while a failure
		// dialog waits to be closed.
		m_isBackKey = false;
		ItemBuildup2Respons.SUCCESS_CODE resultCode = ItemBuildup2Respons.SUCCESS_CODE.SUCCESS_CODE_TOTAL_FAILUR;
		yield return CommonApi.BuildupItem2Start(delegate(ServerApiResult arg1, int arg2, ItemBuildup2Respons.SUCCESS_CODE code)
		{
			res = arg1;
			resultCode = code;
		}, mane.upgradeTargetItem.itemUniqueNo, matID.ToArray(), matCnt.ToArray());
		if (res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			InventoryListResponsePacket.Bag matItem = default(InventoryListResponsePacket.Bag);
			// Materials of USE kind get their shortcut entries updated one after another, each
			// awaited in turn. Other kinds are skipped.
			foreach (InventoryListResponsePacket.Bag it in mane.ItemSelectWindow.MaterialList)
			{
				matItem.itemUniqueNo = it.itemUniqueNo;
				ItemElement ele = GlobalResources.instance.itemData.find(it.itemNo);
				if (ele.itemKind == (byte)ItemElementBase.NewItemKind.USE)
				{
					yield return ShortCutManager.m_inst.ItemShortCutUpdate(it.itemUniqueNo);
				}
			}
			// The quest target update is started without waiting for it to finish.
			CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo(mane.m_EquipPacket, null));
			CommonUtilBase.DeleteConnectDialog();
			// GREAT and NOMAL both open the success window, with the flag telling them apart. Any
			// other code only closes the connect dialog.
			switch (resultCode)
			{
			case ItemBuildup2Respons.SUCCESS_CODE.SUCCESS_CODE_GREAT:
				mane.ChangeUpgradeSuccessWindow(true);
				EffectManager.inst.StartExcellentSuccessEffect();
				UISoundManager.PlaySound(UISoundManager.SoundType.BuildUp);
				break;
			case ItemBuildup2Respons.SUCCESS_CODE.SUCCESS_CODE_NOMAL:
				mane.ChangeUpgradeSuccessWindow(false);
				EffectManager.inst.StartSuccessEffect();
				UISoundManager.PlaySound(UISoundManager.SoundType.BuildUp);
				break;
			}
		}
		else if (res == ServerApiResult.API_ERROR_LACK_MONEY)
		{
			CommonUtilBase.DeleteConnectDialog();
			// Lack of money has its own message, and every other result uses FAIL_MSG. Both paths
			// wait until the dialog is closed.
			yield return CreateOKWindow(mane.GetText(EQUpgradeWindowManager.TEXT_KEY.FAIL_MONEY_LOW));
		}
		else
		{
			CommonUtilBase.DeleteConnectDialog();
			yield return CreateOKWindow(mane.GetText(EQUpgradeWindowManager.TEXT_KEY.FAIL_MSG));
		}
		m_isBackKey = true;
	}

	private IEnumerator CreateOKWindow(string message)
	{
		// Creates the dialog under the 2D UI root and adds its OKWindow behaviour at run time. It
		// then polls each frame until the dialog deactivates itself and destroys it at once.
		GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = okWindow.AddComponent<OKWindow>();
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;
		okw.SetText(mane.GetText(EQUpgradeWindowManager.TEXT_KEY.FAIL_TITLE), message);
		okw.SetModal();
		while (okWindow.activeSelf)
		{
			yield return null;
		}
		UnityEngine.Object.DestroyImmediate(okWindow);
	}

	private void SetFocus()
	{
		// Cursor focus order is the material panel, then OK, then Cancel. Each button object is
		// the parent of its label.
		List<GameObject> list = new List<GameObject>();
		list.Add(m_DragPanelObj.gameObject);
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}
}
