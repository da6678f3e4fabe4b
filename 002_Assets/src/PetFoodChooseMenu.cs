/*
 * Unity panel where the player picks items to feed a pet. The left scroll list shows candidate
 * items from the bag or the garage, filtered by category. The right list holds the chosen items,
 * up to MATERIAL_MAX entries. Create instantiates the prefab and calls Init, whose InitTask
 * coroutine loads equip and garage data before either list is usable. After each selection change,
 * UpdateInfo rebuilds the left list from its source minus what is selected, recomputes the
 * experience gained and repaints the visible bars, the counter, the decide button and the focus.
 * The OK button passes the selection and addExp to a confirm window and forwards its result
 * through callBack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//ペット餌選択画面
public class PetFoodChooseMenu : UiPanelControl
{
	#region Pet
	[SerializeField] private UILabel labelRightTitle;

	[SerializeField] private UILabel labelEnhancePet;
	[SerializeField] private SynthesisPetBar barEnhancePet;

	private int addExp;
	private int petId;
	#endregion Pet

	#region SelectItem
	[SerializeField] private UILabel labelSelectItem;
	[SerializeField] private ScrollBarPanelInfo m_RightBarPabel;
	/// <summary>
	/// Right list of chosen entries. Its bars are reused and refilled from m_SelectItemList by
	/// UpdateMaterialPanel when the list scrolls.
	/// </summary>
	private ScrollBarList<PetFoodBar> m_RightScrollBarList;
	private PetFoodBar m_BarNotSelectedFood;
	/// <summary>
	/// Index of the right bar the last returned item came from, used by UpdateFocus to put the
	/// cursor back there; -1 means no bar to restore.
	/// </summary>
	private int rightSelectBarIndex = -1;

	[SerializeField] private UILabel valueLabelSelectCount;
	/// <summary>
	/// Caps the number of distinct entries in m_SelectItemList, not the summed item counts, because
	/// picks of the same itemUniqueNo merge into one entry.
	/// </summary>
	private int MATERIAL_MAX = 50;

	[SerializeField]
	private UILabel labelRestExp;

	[SerializeField]
	private UILabel labelExp;
	[SerializeField]
	private UILabel valueLabelExp;

	[SerializeField] private UIButton buttonDecide;
	[SerializeField] private UILabel buttonLabelDecide;
	[SerializeField] private BoxCollider boxcolDecideButton;
	[SerializeField] private UISprite spriteDecideButton;
	[SerializeField] private UILabel buttonLabelCancel;
	#endregion SelectItem

	#region ChangeCategory
	[SerializeField] private UILabel labelLeftTitle;

	[SerializeField] private UILabel labelBagGarage;
	[SerializeField] private UILabel buttonLabelBagGarage;
	/// <summary>
	/// True when the left list is sourced from m_BagItemList, false for m_GarageItemList.
	/// </summary>
	[SerializeField] private bool isBagList = true;

	[SerializeField] private UILabel labelCategory;
	[SerializeField] private PullDownListButton m_PullDownList;
	/// <summary>
	/// Category to display string. Its value order fills the pull-down, and the pull-down callback
	/// maps a chosen string back to its category by the first matching value.
	/// </summary>
	CompactDictionary<ItemElementBase.NewItemKind, string> m_CatNameDic;
	ItemElementBase.NewItemKind m_NowDispKind;
	[SerializeField] private UILabel buttonLabelCategory;

	[SerializeField] private UILabel labelEquipInfo;
	[SerializeField] private UILabel buttonLabelEquipInfo;
	private bool isEquipStatusInfo;
	[SerializeField] private UICheckbox checkboxOpenDetail;
	[SerializeField] private UILabel checkboxLabelOpenDetail;
	#endregion ChangeCategory

	#region ItemList
	[SerializeField] private ScrollBarPanelInfo m_LeftBarPabel;
	private ScrollBarList<PetFoodBar> m_LeftScrollBarList;
	private PetFoodBar m_BarNotExistFood;
	/// <summary>
	/// Index of the left bar the last picked item came from, for cursor restore in UpdateFocus; -1
	/// means none.
	/// </summary>
	private int leftSelectBarIndex = -1;

	System.Action<GameConstants.WindowResult> callBack;

	List<InventoryListResponsePacket.Bag> m_GarageItemList;
	List<InventoryListResponsePacket.Bag> m_BagItemList;
	CompactDictionary<long, ItemInfoWeaponResponsePacket> m_UniqueWeaponInfo;
	CompactDictionary<long, ItemInfoClothingResponsePacket> m_UniqueArmorInfo;
	/// <summary>
	/// Contents of the left list. UpdateCurrentItemList rebuilds it from the bag or garage list, so
	/// edits made elsewhere last only until the next rebuild.
	/// </summary>
	List<InventoryListResponsePacket.Bag> m_CurrentItemList;
	/// <summary>
	/// Left item count at the last refresh; UpdateInfo compares against it to decide whether the
	/// bar space must be resized.
	/// </summary>
	int prevCurrentItemCount;
	/// <summary>
	/// Chosen items, at most one entry per itemUniqueNo; repeated picks add to that entry's
	/// itemCount.
	/// </summary>
	List<InventoryListResponsePacket.Bag> m_SelectItemList;
	#endregion ItemList

	UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Builds every collection and both scroll lists before Init can run. It also hooks the button
	/// parents to this panel so their clicks reach OnChildClick, which dispatches by GameObject
	/// name.
	/// </summary>
	protected override void Awake()
	{
        base.Awake();
		m_BagItemList = new List<InventoryListResponsePacket.Bag>();
		m_GarageItemList = new List<InventoryListResponsePacket.Bag>();
		m_SelectItemList = new List<InventoryListResponsePacket.Bag>();
		m_CurrentItemList = new List<InventoryListResponsePacket.Bag>();

		m_LeftScrollBarList = new ScrollBarList<PetFoodBar>();
		m_LeftScrollBarList.Initialize(m_LeftBarPabel);
		m_RightScrollBarList = new ScrollBarList<PetFoodBar>();
		m_RightScrollBarList.Initialize(m_RightBarPabel);

		m_CatNameDic = new CompactDictionary<ItemElementBase.NewItemKind, string>();

		m_UniqueWeaponInfo = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		m_UniqueArmorInfo = new CompactDictionary<long, ItemInfoClothingResponsePacket>();

		buttonLabelDecide.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		buttonLabelCancel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		buttonLabelBagGarage.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		buttonLabelEquipInfo.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		// ASTERISK is added first, so "all categories" heads the pull-down and is the starting
		// filter.
		m_CatNameDic.Add(ItemElementBase.NewItemKind.ASTERISK, StringTable.GetStringTable(StringTable.TableData.PULLDOWN_CATEGORY_ALL));
		m_CatNameDic.Add(ItemElementBase.NewItemKind.WEAPON, StringTable.GetStringTable(StringTable.TableData.PULLDOWN_CATEGORY_ATK));
		m_CatNameDic.Add(ItemElementBase.NewItemKind.ARMOR, StringTable.GetStringTable(StringTable.TableData.PULLDOWN_CATEGORY_DEF));
		m_CatNameDic.Add(ItemElementBase.NewItemKind.VISION, StringTable.GetStringTable(StringTable.TableData.PULLDOWN_CATEGORY_VIS));
		m_CatNameDic.Add(ItemElementBase.NewItemKind.MASK, StringTable.GetStringTable(StringTable.TableData.PULLDOWN_CATEGORY_CO_FACE));
		m_CatNameDic.Add(ItemElementBase.NewItemKind.USE, StringTable.GetStringTable(StringTable.TableData.PULLDOWN_CATEGORY_CO_ENABLE));
		m_CatNameDic.Add(ItemElementBase.NewItemKind.COLOR, StringTable.GetStringTable(StringTable.TableData.PULLDOWN_CATEGORY_CO_COLOR));
		m_NowDispKind = ItemElementBase.NewItemKind.ASTERISK;
	}

	/// <summary>
	/// Instantiates the panel prefab under the UI root and initializes it. callBack later receives
	/// OK, CANCEL or Back from this panel or its confirm window.
	/// </summary>
	public static PetFoodChooseMenu Create(System.Action<GameConstants.WindowResult> callBack,
		List<InventoryListResponsePacket.Bag> itemList, PetData petData)
	{
		PetFoodChooseMenu menu = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PetWindow/PetFoodChooseMenu").GetComponent<PetFoodChooseMenu>();
		menu.Init(callBack, itemList, petData);
		return menu;
	}

	/// <summary>
	/// Labels are set at once, but the item lists stay empty until the InitTask coroutine finishes.
	/// </summary>
	public void Init(System.Action<GameConstants.WindowResult> _callBack, List<InventoryListResponsePacket.Bag> itemList, PetData petData)
	{
		callBack = _callBack;
		petId = petData.pet_no;
		barEnhancePet.PetData = petData;
		SetText();
		StartCoroutine(InitTask(itemList));
	}

	/// <summary>
	/// Shows a connecting dialog, then waits for the equip list and then the garage listing before
	/// building the item lists and bars.
	/// </summary>
	private IEnumerator InitTask(List<InventoryListResponsePacket.Bag> itemList)
	{
		EquipListResponsePacket eqRes = null;
		CommonUtil.CreateConnectDialog();
		yield return CommonApi.GetEquipInfoListStart((res) =>
		{
			eqRes = res;
		});

		InventoryListResponsePacket.Bag[] garageItems = {};
		yield return CommonApi.ListupGarageStart(
			(obj, cap) => garageItems = obj
			);

		// Garage items are kept only if their itemNo is in this pet's usable food list.
		var foodItemList = GlobalResources.instance.petFoodItemData.GetUseFoodList(petId);
		m_GarageItemList.Clear();
		for(int i=0; i<garageItems.Length; i++)
		{
			if(foodItemList.Contains(garageItems[i].itemNo))
				m_GarageItemList.Add(garageItems[i]);
		}

		// Bag items from the caller are filtered only here: equipped items (checked against eqRes)
		// and locked items are dropped.
		foreach(var it in itemList)
		{
			if(!CommonUtil.CheckEquip(eqRes, it.itemUniqueNo) && !it.locked)
				m_BagItemList.Add(it);
		}

		// Weapon and armor details are stored keyed by itemUniqueNo so bars can show per-item
		// stats. Bag and garage items feed the same two dictionaries.
		m_UniqueWeaponInfo.Clear();
		m_UniqueArmorInfo.Clear();
		foreach(var it in m_BagItemList)
		{
			var ele = GlobalResources.instance.itemData.find(it.itemNo);
			switch(ele.itemKind)
			{
			case (byte)ItemElementBase.NewItemKind.WEAPON:
				m_UniqueWeaponInfo.Add(it.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(it));
				break;
			case (byte)ItemElementBase.NewItemKind.ARMOR:
				m_UniqueArmorInfo.Add(it.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(it));
				break;
			}
		}
		CommonUtil.DeleteConnectDialog();

		foreach(var it in m_GarageItemList)
		{
			var ele = GlobalResources.instance.itemData.find(it.itemNo);
			switch(ele.itemKind)
			{
			case (byte)ItemElementBase.NewItemKind.WEAPON:
				m_UniqueWeaponInfo.Add(it.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(it));
				break;
			case (byte)ItemElementBase.NewItemKind.ARMOR:
				m_UniqueArmorInfo.Add(it.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(it));
				break;
			}
		}

		m_LeftScrollBarList.BarClickFunc = (bar) =>
		{
			ClickLeftBar(bar);
		};
		m_LeftBarPabel.BarScrollFunc = (startIndex) =>
		{
			UpdatePetPanel(startIndex);
		};
		// The per-bar setter is empty because UpdateInfo later fills the bars through
		// UpdatePetPanel.
		m_LeftScrollBarList.CreateAndSetBar((bar, index) =>
			{
			}, m_BagItemList.Count, PetFoodBar.resPath);

		m_RightScrollBarList.BarClickFunc = (bar) =>
		{
			ClickRightBar(bar);
		};
		m_RightBarPabel.BarScrollFunc = (startIndex) =>
		{
			UpdateMaterialPanel(startIndex);
		};

		// Nothing is selected yet, so the right list starts with its placeholder bar.
		CreateNoSelectedBar();

		// Must follow bar creation, since the focus list includes the bars of both scroll lists.
		SetFocus();

		// Seeds the previous count with the bag size that the bars were just created for. With the
		// default bag view and all categories, UpdateInfo then sees no jump and skips resizing; an
		// empty bag gives 0 and 0, which shows the "no item" bar.
		prevCurrentItemCount = m_BagItemList.Count;
		UpdateInfo();

		List<string> strList = new List<string>();
		foreach(var it in m_CatNameDic.Values)
		{
			strList.Add(it);
		}
		// When the chosen string matches no category, kind stays ASTERISK and every category is
		// shown.
		m_PullDownList.Init(strList, (str) =>
			{
				ItemElementBase.NewItemKind kind = ItemElementBase.NewItemKind.ASTERISK;
				foreach(var it in m_CatNameDic.GetEnumerable())
				{
					if(it.Value == str)
					{
						kind = it.Key;
						break;
					}
				}
				ChangeCategory(kind);
			});
		// The decide button starts disabled because nothing is selected yet.
		enableDecideButton(false);
	}

	/// <summary>
	/// Starts a fetch of one weapon's details and stores the result under uniqueID. The returned
	/// Coroutine lets a caller yield until the data is stored.
	/// </summary>
	private Coroutine WeaponUniqueInfoGet(long uniqueID)
	{
		return StartCoroutine(CreateWindowManager.weaponUniqueInfoGet(
			(ItemInfoWeaponResponsePacket in_res) =>
			{
				m_UniqueWeaponInfo.Add(uniqueID, in_res);
			}, uniqueID));
	}

	private Coroutine ArmorUniqueInfoGet(long uniqueID)
	{
		return StartCoroutine(CreateWindowManager.armorUniqueInfoGet(
			(ItemInfoClothingResponsePacket in_res) =>
			{
				m_UniqueArmorInfo.Add(uniqueID, in_res);
			}, uniqueID));
	}

	/// <summary>
	/// Fills the static labels. The selection counter starts at zero out of MATERIAL_MAX.
	/// </summary>
	private void SetText()
	{
		labelLeftTitle.text = StringTable.GetStringTable(StringTable.TableData.SYNTHESIS_LEFT_TITLE);
		labelRightTitle.text = StringTable.GetStringTable(StringTable.TableData.SYNTHESIS_RIGHT_TITLE);

		labelBagGarage.text = StringTable.GetStringTable(StringTable.TableData.LABEL_BAG_GARAGE_TITLE);
		buttonLabelBagGarage.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_BAG_GARAGE);

		labelCategory.text = StringTable.GetStringTable(StringTable.TableData.LABEL_CATEGORY);

		labelEquipInfo.text = StringTable.GetStringTable(StringTable.TableData.LABEL_EQUIP_INFO);
		buttonLabelEquipInfo.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_SHOW);

		buttonLabelDecide.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_FOODSELECT);
		buttonLabelCancel.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_CANCEL);

		labelEnhancePet.text = StringTable.GetStringTable(StringTable.TableData.TITLE_PET_LEVELUP);
		labelSelectItem.text = StringTable.GetStringTable(StringTable.TableData.TITLE_TARGET_FOOD);
		valueLabelSelectCount.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SELECT_COUNT), 0, MATERIAL_MAX);
		labelExp.text = StringTable.GetStringTable(StringTable.TableData.LABEL_ACQUIRE_PETEXP);

        checkboxLabelOpenDetail.text = StringTable.GetStringTable(StringTable.TableData.CHECKBOX_DETAIL);
	}
	/// <summary>
	/// Clearing both bar indices makes the UpdateFocus call that follows a button action keep the
	/// current cursor object instead of jumping to a bar. Names not in the switch are ignored.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		leftSelectBarIndex = -1;
		rightSelectBarIndex = -1;

		switch (component.name)
		{
			case "OKButton":
				ClickOKButton();
				break;
			case "CancelButton":
				ClickCancelButton();
				break;
			case "BagButton":
				ClickBagOrGrageButton();
				break;
			case "EquipInfoButton":
				ClickEquipInfoButton();
				break;
		}
	}
	/// <summary>
	/// Ignored while a connecting dialog exists, so Back is blocked during InitTask loading.
	/// </summary>
	public override void OnBackKey()
	{
		if (!ConnectingDialogBase.IsExist)
		{
			ClickCancelButton();
		}
	}

	/// <summary>
	/// Hides this panel while the confirm window is open. OK and CANCEL destroy the confirm window
	/// and forward the result to callBack. Back destroys it and shows this panel again with the
	/// selection unchanged. addExp is the value from the last CalcExp.
	/// </summary>
	private void ClickOKButton()
	{
		gameObject.SetActive(false);
		PetFoodUseConfirmMenu menu = null;
		menu = PetFoodUseConfirmMenu.Create((res) =>
		{
			if (res == GameConstants.WindowResult.OK)
			{
				Destroy(menu.gameObject);
				callBack.Invoke(GameConstants.WindowResult.OK);
			}
			else if (res == GameConstants.WindowResult.Back)
			{
				Destroy(menu.gameObject);
				gameObject.SetActive(true);
			}
			else if (res == GameConstants.WindowResult.CANCEL)
			{
				Destroy(menu.gameObject);
				callBack.Invoke(res);
			}
		}, PetFoodUseConfirmMenu.Mode.NormalConfirm, m_SelectItemList, barEnhancePet.PetData, addExp);
	}

	private void ClickCancelButton()
	{
		callBack.Invoke(GameConstants.WindowResult.Back);
	}

	/// <summary>
	/// Flips the source between bag and garage; the button label names the swap. Only the left side
	/// is refreshed because the selection, and so the experience, does not change.
	/// </summary>
	private void ClickBagOrGrageButton()
	{
		isBagList = !isBagList;
		if (isBagList)
			buttonLabelBagGarage.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_BAG_GARAGE);
		else
			buttonLabelBagGarage.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_GARAGE_BAG);
		SwitchItemList();
	}

	/// <summary>
	/// Applies the new state to every existing bar on both sides, placeholders included;
	/// UpdatePetPanel and UpdateMaterialPanel reapply it when bars are refilled.
	/// </summary>
	private void ClickEquipInfoButton()
	{
		isEquipStatusInfo = !isEquipStatusInfo;
		if (isEquipStatusInfo)
			buttonLabelEquipInfo.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_NOT_SHOW);
		else
			buttonLabelEquipInfo.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_SHOW);
		for (int i = 0; i < m_LeftScrollBarList.list.Count; i++)
		{
			m_LeftScrollBarList.list[i].EnableStatusInfo(isEquipStatusInfo);
		}
		for (int i = 0; i < m_RightScrollBarList.list.Count; i++)
		{
			m_RightScrollBarList.list[i].EnableStatusInfo(isEquipStatusInfo);
		}
	}

	/// <summary>
	/// Ignores the click when the selection is full, when the left list has only its placeholder,
	/// or when the pet is at max level. With the detail checkbox on, a preview window asks for a
	/// quantity; otherwise the whole stack moves to the right.
	/// </summary>
	private void ClickLeftBar(GameObject bar)
	{
		if (m_SelectItemList.Count >= MATERIAL_MAX || m_CurrentItemList.Count <= 0 || barEnhancePet.isLvMax)
		{
			return;
		}
		PetFoodBar selectBar = bar.GetComponent<PetFoodBar>();
		if (checkboxOpenDetail.isChecked)
		{
			gameObject.SetActive(false);
			ItemDetailPreviewWindow menu = null;
			menu = ItemDetailPreviewWindow.Create((str, cnt) =>
				{
					gameObject.SetActive(true);
					if (str == "OKButton")
					{
						InventoryListResponsePacket.Bag item = new InventoryListResponsePacket.Bag();
						item = selectBar.ItemInfo;
						// ItemInfo holds the count left on the bar, not the stack total. For
						// example, with a stack of 10 and 4 already chosen, the bar shows 6;
						// choosing 6 takes this branch, the right entry becomes 10, and the left
						// bar is removed.
						if (cnt == selectBar.ItemInfo.itemCount)
						{
							// An existing right entry means part of this stack was picked before,
							// so the counts merge instead of a second entry being added.
							int index = m_SelectItemList.FindIndex(it => it.itemUniqueNo == item.itemUniqueNo);
							if (index >= 0)
							{
								item = m_SelectItemList[index];
								item.itemCount += cnt;
								m_SelectItemList[index] = item;
								m_LeftScrollBarList.DestroyBar(selectBar);
							}
							else
							{
								AddFoodToRightPanel(selectBar);
							}
						}
						else
						{
							int index = m_SelectItemList.FindIndex(it => it.itemUniqueNo == item.itemUniqueNo);
							if (index >= 0)
							{
								item = m_SelectItemList[index];
								item.itemCount += cnt;
								m_SelectItemList[index] = item;
							}
							else
							{
								// The "nothing selected" placeholder must go before a real bar is
								// added, or it would take a slot.
								DestroyNoSelectedBar();
								item.itemCount = cnt;
								var food = m_RightScrollBarList.CreateAddBar(PetFoodBar.resPath);
								m_RightScrollBarList.RepositionBottom();
								food.SetItemInfo(item, petId);
								m_SelectItemList.Add(item);
							}
							index = m_CurrentItemList.FindIndex(it => it.itemUniqueNo == item.itemUniqueNo);
							item = m_CurrentItemList[index];
							item.itemCount -= cnt;
							m_CurrentItemList[index] = item;
						}
						UpdateInfo();
					}
					else if (str == "CancelButton")
					{

					}
					Destroy(menu.gameObject);
				}, selectBar.ItemInfo, null);
			menu.TitleLabelText = StringTable.GetStringTable(StringTable.TableData.BUTTON_SELECT);
		}
		else
		{
			AddFoodToRightPanel(selectBar);
			UpdateInfo();
		}
	}

	/// <summary>
	/// Ignores clicks while only the right placeholder is shown. Otherwise it returns the whole
	/// entry to the left.
	/// </summary>
	private void ClickRightBar(GameObject bar)
	{
		if (m_SelectItemList.Count <= 0)
		{
			return;
		}
		PetFoodBar selectBar = bar.GetComponent<PetFoodBar>();
		AddFoodToLeftPanel(selectBar);
		UpdateInfo();
	}

	/// <summary>
	/// Refills the reused left bars with a window of m_CurrentItemList starting at startIndex. A
	/// window that runs past the end is shifted back so the last bar shows the last item. For
	/// example, 12 items, 5 bars and startIndex 9 become startIndex 7, showing items 7 to 11. Does
	/// nothing while the "no item" placeholder is shown.
	/// </summary>
	private void UpdatePetPanel(int startIndex)
	{
		if (m_BarNotExistFood != null)
			return;
		if (startIndex < 0)
		{
			startIndex = 0;
		}
		else if (m_CurrentItemList.Count <= startIndex + m_LeftScrollBarList.listCount)
		{
			startIndex = m_CurrentItemList.Count - m_LeftScrollBarList.listCount;
		}

        // A full selection locks every bar, and its message takes precedence over the max-level
        // one.
        bool isMaxSelected = m_SelectItemList.Count >= MATERIAL_MAX;
		for (int i = 0; i < m_LeftScrollBarList.listCount; i++)
		{
			m_LeftScrollBarList.list[i].SetItemInfo(m_CurrentItemList[startIndex], petId);
			if (m_UniqueWeaponInfo.ContainsKey(m_CurrentItemList[startIndex].itemUniqueNo))
			{
				m_LeftScrollBarList.list[i].SetWeaponInfo(m_CurrentItemList[startIndex], m_UniqueWeaponInfo[m_CurrentItemList[startIndex].itemUniqueNo]);
			}
			else if (m_UniqueArmorInfo.ContainsKey(m_CurrentItemList[startIndex].itemUniqueNo))
				m_LeftScrollBarList.list[i].SetArmorInfo(m_CurrentItemList[startIndex], m_UniqueArmorInfo[m_CurrentItemList[startIndex].itemUniqueNo]);

            //選択中を錠前にする
            if (isMaxSelected)
			    m_LeftScrollBarList.list[i].DisableSelect(StringTable.GetStringTable(StringTable.TableData.ERROR_SELECT_FULL));
            else if (barEnhancePet.isLvMax)
			    m_LeftScrollBarList.list[i].DisableSelect(StringTable.GetStringTable(StringTable.TableData.CAUTION_PET_MAXLV));
			else
				m_LeftScrollBarList.list[i].EnableSelect();
			m_LeftScrollBarList.list[i].EnableStatusInfo(isEquipStatusInfo);
			startIndex++;
		}
	}

	/// <summary>
	/// Same windowing as UpdatePetPanel, over m_SelectItemList and the right bars. Skipped while
	/// the "nothing selected" placeholder is shown.
	/// </summary>
	private void UpdateMaterialPanel(int startIndex)
	{
		if (m_BarNotSelectedFood != null)
			return;
		if (startIndex < 0)
		{
			startIndex = 0;
		}
		else if (m_SelectItemList.Count <= startIndex + m_RightScrollBarList.listCount)
		{
			startIndex = m_SelectItemList.Count - m_RightScrollBarList.listCount;
		}
		for (int i = 0; i < m_RightScrollBarList.listCount; i++)
		{
			m_RightScrollBarList.list[i].SetItemInfo(m_SelectItemList[startIndex], petId);
			if (m_UniqueWeaponInfo.ContainsKey(m_SelectItemList[startIndex].itemUniqueNo))
				m_RightScrollBarList.list[i].SetWeaponInfo(m_SelectItemList[startIndex], m_UniqueWeaponInfo[m_SelectItemList[startIndex].itemUniqueNo]);
			else if (m_UniqueArmorInfo.ContainsKey(m_SelectItemList[startIndex].itemUniqueNo))
				m_RightScrollBarList.list[i].SetArmorInfo(m_SelectItemList[startIndex], m_UniqueArmorInfo[m_SelectItemList[startIndex].itemUniqueNo]);
			m_RightScrollBarList.list[i].EnableStatusInfo(isEquipStatusInfo);
			startIndex++;
		}
	}

	/// <summary>
	/// Moves a left bar's whole entry into the selection and records its left index for cursor
	/// restore. When the remaining items fit the viewport, the bar itself is destroyed; otherwise
	/// one slot of scroll space is removed and the bars are refilled later.
	/// </summary>
	private void AddFoodToRightPanel(PetFoodBar selectBar)
	{
		rightSelectBarIndex = -1;
		leftSelectBarIndex = m_LeftScrollBarList.FindIndex(selectBar);
		DestroyNoSelectedBar();
		m_CurrentItemList.Remove(selectBar.ItemInfo);
		if (m_LeftScrollBarList.ViewMax > m_CurrentItemList.Count)
		{
			m_LeftScrollBarList.DestroyBar(selectBar);
		}
		else
			m_LeftScrollBarList.RemoveBarSpace();

		// When the item is already selected, its count is added to that entry and the method
		// returns, so no right bar is added.
		int index = m_SelectItemList.FindIndex(item => item.itemUniqueNo == selectBar.ItemInfo.itemUniqueNo);
		if (index >= 0)
		{
			var item = m_SelectItemList[index];
			item.itemCount += selectBar.ItemInfo.itemCount;
			m_SelectItemList[index] = item;
			return;
		}
		else
		{
			m_SelectItemList.Add(selectBar.ItemInfo);

			m_RightScrollBarList.CreateAddBar(PetFoodBar.resPath);
			m_RightScrollBarList.RepositionBottom();
		}
		m_LeftScrollBarList.RepositionHoldScroll();
	}

	/// <summary>
	/// Moves a right entry back out of the selection. When the right list becomes empty, its
	/// placeholder is shown. The item goes back to the left list only if it belongs to the source
	/// shown now (bag or garage); otherwise it reappears when that source is shown.
	/// </summary>
	private void AddFoodToLeftPanel(PetFoodBar selectBar)
	{
		leftSelectBarIndex = -1;
		rightSelectBarIndex = m_RightScrollBarList.FindIndex(selectBar);
		DestroyNotExistBar();
		m_SelectItemList.Remove(selectBar.ItemInfo);
		if (m_RightScrollBarList.ViewMax > m_SelectItemList.Count)
		{
			m_RightScrollBarList.DestroyBar(selectBar);
			if (0 >= m_SelectItemList.Count)
			{
				CreateNoSelectedBar();
			}
		}
		else
		{
			m_RightScrollBarList.RemoveBarSpace();
		}

		int index = -1;
		if (isBagList)
		{
			index = m_BagItemList.FindIndex(item => item.itemUniqueNo == selectBar.ItemInfo.itemUniqueNo);
		}
		else
		{
			index = m_GarageItemList.FindIndex(item => item.itemUniqueNo == selectBar.ItemInfo.itemUniqueNo);
		}
		if (index < 0)
		{
			return;
		}

		// An existing left entry means part of the stack stayed unselected, so the returned count
		// merges into it.
		index = m_CurrentItemList.FindIndex(item => item.itemUniqueNo == selectBar.ItemInfo.itemUniqueNo);
		if (index >= 0)
		{
			var item = m_CurrentItemList[index];
			item.itemCount += selectBar.ItemInfo.itemCount;
			m_CurrentItemList[index] = item;
			return;
		}
		else
		{
			m_CurrentItemList.Add(selectBar.ItemInfo);

			m_LeftScrollBarList.CreateAddBar(PetFoodBar.resPath);
			m_LeftScrollBarList.RepositionHoldScroll();
		}
		m_RightScrollBarList.RepositionHoldScroll();
	}

	/// <summary>
	/// Replaces all left bars with a single "no item here" bar, reusing it if it already exists,
	/// and scrolls to the top. While it exists, UpdatePetPanel does nothing.
	/// </summary>
	private void CreateNotExistBar()
	{
		m_LeftScrollBarList.AllBarDestroy();
		if (m_BarNotExistFood == null)
		{
			m_BarNotExistFood = CommonApi.CreateUi(m_LeftScrollBarList.BarRoot.name, PetFoodBar.resPath, true).GetComponent<PetFoodBar>();
			m_BarNotExistFood.gameObject.name = "NotExistBar";
			m_LeftScrollBarList.AddBar(m_BarNotExistFood);
			m_BarNotExistFood.transform.SetLocalPosZ(0);
		}
		m_BarNotExistFood.SetNotExist(StringTable.GetStringTable(StringTable.TableData.NO_ITEM_HERE));
		m_BarNotExistFood.gameObject.SetActive(true);
		m_LeftScrollBarList.ScrollReset();
	}

	private void DestroyNotExistBar()
	{
		if (m_BarNotExistFood != null)
		{
			m_LeftScrollBarList.DestroyBar(m_BarNotExistFood);
			m_BarNotExistFood = null;
		}
	}

	/// <summary>
	/// Right-side counterpart of CreateNotExistBar; it shows the prompt to pick food.
	/// </summary>
	private void CreateNoSelectedBar()
	{
		m_RightScrollBarList.AllBarDestroy();
		if (m_BarNotSelectedFood == null)
		{
			m_BarNotSelectedFood = CommonApi.CreateUi(m_RightScrollBarList.BarRoot.name, PetFoodBar.resPath, true).GetComponent<PetFoodBar>();
			m_BarNotSelectedFood.gameObject.name = "NonSelectBar";
			m_RightScrollBarList.AddBar(m_BarNotSelectedFood);
			m_BarNotSelectedFood.transform.SetLocalPosZ(0);
		}
		m_BarNotSelectedFood.SetNotExist(StringTable.GetStringTable(StringTable.TableData.CAUTION_SELECT_USE_FOOD));
		m_BarNotSelectedFood.gameObject.SetActive(true);
		m_RightScrollBarList.ScrollReset();
	}

	private void DestroyNoSelectedBar()
	{
		if (m_BarNotSelectedFood != null)
		{
			m_RightScrollBarList.DestroyBar(m_BarNotSelectedFood);
			m_BarNotSelectedFood = null;
		}
	}

	/// <summary>
	/// Central refresh after any selection change. It rebuilds the left list, swaps placeholders,
	/// recomputes experience, repaints both visible windows, and updates the counter, the decide
	/// button and the focus.
	/// </summary>
	private void UpdateInfo()
	{
		UpdateCurrentItemList();
		if (m_CurrentItemList.Count <= 0)
		{
			CreateNotExistBar();
		}
		else
		{
			// Single-item moves already add or remove bars in AddFoodToRightPanel and
			// AddFoodToLeftPanel, so the bar space is resized only on larger jumps, or on 0 to 1
			// where the placeholder must go. For example, 5 to 4 after one pick keeps the bars,
			// while 5 to 1 after a category change resizes.
			if (Mathf.Abs(prevCurrentItemCount - m_CurrentItemList.Count) >= 2 ||
				prevCurrentItemCount == 0 && m_CurrentItemList.Count == 1)
			{
				DestroyNotExistBar();
				m_LeftScrollBarList.SetBarSpaceSize(PetFoodBar.resPath, m_CurrentItemList.Count);
			}
		}
		prevCurrentItemCount = m_CurrentItemList.Count;

		CalcExp();

		UpdatePetPanel(m_LeftScrollBarList.topIndex);
		UpdateMaterialPanel(m_RightScrollBarList.topIndex);

		valueLabelSelectCount.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SELECT_COUNT), m_SelectItemList.Count, MATERIAL_MAX);
		// The counter turns red once the entry limit is reached, matching the lock applied in
		// UpdatePetPanel.
		valueLabelSelectCount.color = (m_SelectItemList.Count >= MATERIAL_MAX) ? Color.red : Color.white;
		enableDecideButton(m_SelectItemList.Count > 0);

		UpdateFocus();
	}

	/// <summary>
	/// Builds the left list from the bag or garage list for the current category, with ASTERISK
	/// meaning all. Fully selected items are left out; partly selected ones appear with the
	/// remaining count. For example, 10 owned with 4 selected shows 6.
	/// </summary>
	private void UpdateCurrentItemList()
	{
		m_CurrentItemList.Clear();
		List<InventoryListResponsePacket.Bag> baseList = null;
		if(isBagList)
			baseList = m_BagItemList;
		else
			baseList = m_GarageItemList;
		foreach(var _itemInfo in baseList)
		{
			InventoryListResponsePacket.Bag itemInfo = _itemInfo;
			ItemElement ele = GlobalResources.instance.itemData.find(itemInfo.itemNo);
			if(m_NowDispKind == ItemElementBase.NewItemKind.ASTERISK || ele.itemKind == (int)m_NowDispKind)
			{
				var index = m_SelectItemList.FindIndex(it => it.itemUniqueNo == itemInfo.itemUniqueNo);
				if(index >= 0)
				{
					if(m_SelectItemList[index].itemCount != itemInfo.itemCount)
					{
						InventoryListResponsePacket.Bag copy = new InventoryListResponsePacket.Bag();
						copy = itemInfo;
						copy.itemCount -= m_SelectItemList[index].itemCount;
						m_CurrentItemList.Add(copy);
					}
					continue;
				}
				m_CurrentItemList.Add(itemInfo);
			}
		}
	}

	/// <summary>
	/// Used when the source or category changes. It always resizes the left bar space to the new
	/// count and repaints only the left side.
	/// </summary>
	private void SwitchItemList()
	{
		UpdateCurrentItemList();
		if (m_CurrentItemList.Count <= 0)
		{
			CreateNotExistBar();
		}
		else
		{
			DestroyNotExistBar();
			m_LeftScrollBarList.SetBarSpaceSize(PetFoodBar.resPath, m_CurrentItemList.Count);
		}
		prevCurrentItemCount = m_CurrentItemList.Count;

		UpdatePetPanel(m_LeftScrollBarList.topIndex);

		UpdateFocus();
	}

	/// <summary>
	/// Sums each selected item's food experience for this pet times its count. Items with no food
	/// entry for this pet add nothing. For example, 3 items worth 100 and 2 worth 50 give 400. The
	/// "#,0" format groups thousands, so 1200 prints as "1,200Exp". The pet bar then predicts the
	/// resulting level and the experience still needed.
	/// </summary>
	private void CalcExp()
	{
		addExp = 0;
		foreach (var it in m_SelectItemList)
		{
			PetFoodItemElement foodEle = GlobalResources.instance.petFoodItemData.Find(it.itemNo, petId);
			if (foodEle != null)
			{
				addExp += foodEle.exp * it.itemCount;
			}
		}
		valueLabelExp.text = string.Format("{0:#,0}Exp", addExp);

		barEnhancePet.CalculateSynthesisLv(addExp);
		labelRestExp.text = string.Format(StringTable.GetStringTable(StringTable.TableData.NEXT_LEVEL_EXP), CommonUtil.GetTextOfMoneyAmount(barEnhancePet.restNextExp));
	}

	/// <summary>
	/// Disabling the collider blocks clicks; the grey tint only shows that state.
	/// </summary>
	private void enableDecideButton(bool _enable)
	{
		if (_enable)
		{
			buttonLabelDecide.color = Color.white;
			spriteDecideButton.color = Color.white;
			boxcolDecideButton.enabled = true;
		}
		else
		{
			buttonLabelDecide.color = Color.gray;
			spriteDecideButton.color = Color.gray;
			boxcolDecideButton.enabled = false;
		}
	}

	/// <summary>
	/// SwitchItemList updates prevCurrentItemCount, so the UpdateInfo that follows does not resize
	/// the bars a second time.
	/// </summary>
	void ChangeCategory(ItemElementBase.NewItemKind dispKind)
	{
		m_NowDispKind = dispKind;
		DestroyNotExistBar();
		SwitchItemList();
		UpdateInfo();
	}

	/// <summary>
	/// Builds cursor focus over the controls and bars. The cancel key moves the cursor to the
	/// cancel button instead of closing the panel.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(buttonLabelCancel.transform.parent.gameObject, false);
		};
		m_LeftScrollBarList.SetFocusMoveAction(m_FocusCom);
		m_RightScrollBarList.SetFocusMoveAction(m_FocusCom);
	}

	/// <summary>
	/// Re-registers the focus targets because bars may have been created or destroyed. It prefers
	/// the bar at the index the last moved item came from, clamped to the last bar. For example,
	/// index 4 with only 4 bars left selects index 3.
	/// </summary>
	private void UpdateFocus()
	{
		var selectedObj = m_FocusCom.selectedObject;
		m_FocusCom.SetParts(GetFocusObjList(), true);
		if (leftSelectBarIndex >= 0)
		{
			if (leftSelectBarIndex >= m_LeftScrollBarList.listCount)
				leftSelectBarIndex = m_LeftScrollBarList.listCount - 1;
			selectedObj = m_LeftScrollBarList.GetBarObject(leftSelectBarIndex);
		}
		else if (rightSelectBarIndex >= 0)
		{
			if (rightSelectBarIndex >= m_RightScrollBarList.listCount)
				rightSelectBarIndex = m_RightScrollBarList.listCount - 1;
			selectedObj = m_RightScrollBarList.GetBarObject(rightSelectBarIndex);
		}
		if(selectedObj != null)
			m_FocusCom.SelectObject(selectedObj, false);
		UpdateFocusLink();
	}

	/// <summary>
	/// Rebuilds explicit navigation links. The bag/garage, category and equip-info buttons each
	/// link to the detail checkbox, and the checkbox links back to the bag/garage button. Both
	/// scroll lists link to the checkbox and the decide button.
	/// </summary>
	private void UpdateFocusLink()
	{
		m_FocusCom.ResetItemLinkElem();
		UIFocusableItemLinkElem keyLink;

		keyLink = new UIFocusableItemLinkElem(buttonLabelBagGarage.transform.parent.gameObject,
			null, checkboxOpenDetail.gameObject, null, null);
		m_FocusCom.AddItemLinkElem(keyLink);

		keyLink = new UIFocusableItemLinkElem(buttonLabelCategory.transform.parent.gameObject, 
			null, checkboxOpenDetail.gameObject, null, null);
		m_FocusCom.AddItemLinkElem(keyLink);

		keyLink = new UIFocusableItemLinkElem(buttonLabelEquipInfo.transform.parent.gameObject, 
			null, checkboxOpenDetail.gameObject, null, null);
		m_FocusCom.AddItemLinkElem(keyLink);

		keyLink = new UIFocusableItemLinkElem(checkboxOpenDetail.gameObject,
			buttonLabelBagGarage.transform.parent.gameObject, null, null, null);
		m_FocusCom.AddItemLinkElem(keyLink);

		m_LeftScrollBarList.SetFocusLink(m_FocusCom, checkboxOpenDetail.gameObject, buttonLabelDecide.transform.parent.gameObject);
		m_RightScrollBarList.SetFocusLink(m_FocusCom, checkboxOpenDetail.gameObject, buttonLabelDecide.transform.parent.gameObject);
	}

	/// <summary>
	/// Collects the focusable objects in this order: the top controls, the left bars, the right
	/// bars, then decide and cancel.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(buttonLabelBagGarage.transform.parent.gameObject);
		list.AddRange(m_PullDownList.GetFocusObjList());
		list.Add(buttonLabelEquipInfo.transform.parent.gameObject);
		list.Add(checkboxOpenDetail.gameObject);
		list.AddRange(m_LeftScrollBarList.GetFocusList());
		list.AddRange(m_RightScrollBarList.GetFocusList());
		list.Add(buttonLabelDecide.transform.parent.gameObject);
		list.Add(buttonLabelCancel.transform.parent.gameObject);
		return list;
	}

}	//public class PetFoodChooseMenu : UiPanelControl
