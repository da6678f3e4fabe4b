/*
 * Drives a panel where the player picks, one slot at a time, an owned weapon or armor piece to use
 * up as a material in an equipment evolution recipe. Init moves to the next recipe material that
 * is equipment, filters the manager's inventory lists into m_DispItemList, builds one bar per
 * entry and selects the first. OK passes the chosen item to the manager, then calls Init again for
 * the next equipment material with the slot number plus one. When no material is left, it merges
 * the per-slot candidate lists and switches to the success-item or confirm menu. The manager and
 * SelectedAdditionalWeaponItems must be set before Init, because Init reads both.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class EquipEvolutionMatSelectMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_MsgLabel;

	[SerializeField]
	private ItemDescPanel m_ItemDesc;

	[SerializeField]
	private DispItemBarBase m_DispItemBar;

	[SerializeField]
	private UILabel m_LeftMessageLabel;

	private ClientRecipesElement m_ClientRecipe;

	private InventoryListResponsePacket.Bag m_NowSelectItem;

	private List<InventoryListResponsePacket.Bag> m_DispItemList;

	private List<ItemBarBase> m_BarList;

	private ItemBarBase m_NowSelectBar;

	private EquipEvolutionMenu.EvolutionRecipeInfo m_EvoInfo;

	private bool m_isHaveSuccessItem;

	private bool m_isBackKey;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Index into createMaterialInfos of the material being filled. Init skips it past
	/// non-equipment entries and ClickOKButton moves it forward.
	/// </summary>
	private int m_material_index;

	/// <summary>
	/// Zero-based slot number. It indexes SelectedAdditionalWeaponItems, is passed to
	/// AddEquipMaterialItem, and appears plus one in the title.
	/// </summary>
	private int m_select_index;

	private EquipEvolutionMenuManager _manager;

	/// <summary>
	/// Unique ids already picked in the current pass. It is filled only when
	/// IsWeaponMaterialDeplicate is true, so a picked item is left out of later slots.
	/// </summary>
	private List<long> selectedItemUniqueId = new List<long>();

	/// <summary>
	/// One candidate list per slot, indexed by select_index. Init lists an inventory item only if
	/// its itemNo matches an entry in that slot's list.
	/// </summary>
	public List<List<InventoryListResponsePacket.Bag>> SelectedAdditionalWeaponItems
	{
		get;
		set;
	}

	public bool IsWeaponMaterialDeplicate
	{
		get;
		set;
	}

	public EquipEvolutionMenuManager manager
	{
		set
		{
			_manager = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_DispItemList = new List<InventoryListResponsePacket.Bag>();
		m_BarList = new List<ItemBarBase>();
		// Each button's parent object gets a UiComponentControl pointing at this panel.
		// OnChildClick switches on those object names.
		UiComponentControl uiComponentControl = m_BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>();
		uiComponentControl.panelControll = this;
		UiComponentControl uiComponentControl2 = m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>();
		uiComponentControl2.panelControll = this;
		m_isBackKey = true;
		selectedItemUniqueId.Clear();
		SetText();
		// SetFocus runs while m_BarList is still empty, so the first focus list holds only buttons
		// and description parts. Init resets the parts once bars exist.
		SetFocus();
	}

	private void SetText()
	{
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EVOLUTION_MAT_SELECT_OK);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);
		m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.EVOLUTION_MAT_SELECT_MSG);
		m_LeftMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.EVOLUTION_MAT_SELECT_LEFT_MSG);
	}

	public static EquipEvolutionMatSelectMenu Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/EquipEvolutionMatSelectMenu").GetComponent<EquipEvolutionMatSelectMenu>();
	}

	public void Init(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo, bool isHaveSuccessItem, ClientRecipesElement ele, InventoryListResponsePacket.Bag nowSelectItem, int material_index, int select_index)
	{
		m_select_index = select_index;
		m_LeftTitleLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EVOLUTION_MAT_SELECT_TITLE), select_index + 1);
		m_ClientRecipe = ele;
		m_NowSelectItem = nowSelectItem;
		m_EvoInfo = evoInfo;
		m_isHaveSuccessItem = isHaveSuccessItem;
		m_DispItemList.Clear();
		m_material_index = material_index;
		// Skips materials that are not weapon, armor or accessory. For example, materials [ore,
		// sword, armor] starting at 0 stop at 1.
		while (m_material_index < m_ClientRecipe.createMaterialInfos.Length)
		{
			ItemElement itemElement = GlobalResources.instance.itemData.find(m_ClientRecipe.createMaterialInfos[m_material_index].item_no);
			if (itemElement != null && (itemElement.isWeapon || itemElement.isArmor || itemElement.isAccessory))
			{
				break;
			}
			m_material_index++;
		}
		// If no equipment material remains, Init returns without rebuilding bars or focus.
		if (m_material_index >= m_ClientRecipe.createMaterialInfos.Length)
		{
			return;
		}
		int item_no = ele.createMaterialInfos[m_material_index].item_no;
		int item_level = ele.createMaterialInfos[m_material_index].item_level;
		List<List<InventoryListResponsePacket.Bag>> itemList = _manager.ItemList;
		// Only the first two lists in the manager's ItemList are scanned.
		for (int i = 0; i < 2; i++)
		{
			using (List<InventoryListResponsePacket.Bag>.Enumerator enumerator = itemList[i].GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					InventoryListResponsePacket.Bag current = enumerator.Current;
					ItemElement itemElement2 = GlobalResources.instance.itemData.find(current.itemNo);
					// Awakened items (arousal_count above 0) and items with a nonzero monster_type
					// are never offered.
					if ((current.arousal_count.HasValue && current.arousal_count.Value > 0) || current.monster_type != 0)
					{
						continue;
					}
					// Checks the item against each candidate of this slot. The break after each
					// Add keeps an item from being listed twice.
					for (int j = 0; j < SelectedAdditionalWeaponItems[select_index].Count; j++)
					{
						// In duplicate mode, an item already picked for an earlier slot is dropped
						// here.
						if (IsWeaponMaterialDeplicate && selectedItemUniqueId.Count != 0 && selectedItemUniqueId.Contains(current.itemUniqueNo))
						{
							break;
						}
						if (itemElement2.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
						{
							// A weapon qualifies if it matches a candidate's itemNo, is not the
							// item being evolved, and has an upgrade count of at least the
							// material's item_level. For example, item_level 3 needs
							// inUpgradeCount 3 or more.
							if (SelectedAdditionalWeaponItems[select_index][j].itemNo == current.itemNo && m_NowSelectItem.itemUniqueNo != current.itemUniqueNo)
							{
								ItemInfoWeaponResponsePacket weaponInfo = _manager.GetWeaponInfo(current.itemUniqueNo);
								if (weaponInfo != null && item_level <= weaponInfo.inUpgradeCount)
								{
									m_DispItemList.Add(current);
									break;
								}
								continue;
							}
						}
						// Armor follows the same rule using clothing info. Accessories pass
						// neither branch, so they are not added.
						if (itemElement2.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && SelectedAdditionalWeaponItems[select_index][j].itemNo == current.itemNo && m_NowSelectItem.itemUniqueNo != current.itemUniqueNo)
						{
							ItemInfoClothingResponsePacket clothInfo = _manager.GetClothInfo(current.itemUniqueNo);
							if (clothInfo != null && item_level <= clothInfo.inUpgradeCount)
							{
								m_DispItemList.Add(current);
								break;
							}
						}
					}
				}
			}
		}
		if (m_DispItemList.Count != 0)
		{
			// Sorts by ascending itemNo, with the subtraction result as the comparison.
			m_DispItemList.Sort((InventoryListResponsePacket.Bag a, InventoryListResponsePacket.Bag b) => a.itemNo - b.itemNo);
		}
		CreateBar();
		// Focus parts are rebuilt so the new bars can be reached by cursor.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void CreateBar()
	{
		m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();
		// The first callback fills bar idx from m_DispItemList[idx]. It turns on the E mark when
		// the manager reports the item as equipped, and adds weapon or clothing details. The
		// second callback stores the created bars.
		m_ScrollBarPanel.CreateAndSetBar(delegate(ItemBarBase bar, int idx)
		{
			bar.SetItem(m_DispItemList[idx]);
			if (_manager.CheckEquipItem(m_DispItemList[idx].itemUniqueNo))
			{
				bar.Emark.enabled = true;
			}
			ItemElement itemElement = GlobalResources.instance.itemData.find(m_DispItemList[idx].itemNo);
			if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
			{
				ItemInfoWeaponResponsePacket infoWeapon = _manager.GetWeaponInfo(m_DispItemList[idx].itemUniqueNo);
				bar.SetWeaponUniqueInfo(m_DispItemList[idx], infoWeapon);
			}
			else if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
			{
				ItemInfoClothingResponsePacket infoCloth = _manager.GetClothInfo(m_DispItemList[idx].itemUniqueNo);
				bar.SetClothUniqueInfo(m_DispItemList[idx], infoCloth);
			}
		}, delegate(List<ItemBarBase> list)
		{
			m_BarList = list;
		}, m_DispItemList.Count, "ui/Common/ItemBarBase", this);
		// The first bar starts selected with its description loaded, so OK has an item even if no
		// bar is tapped.
		m_BarList[0].ChangeSelectColor();
		m_NowSelectBar = m_BarList[0];
		SetItemInfo();
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "BackButton":
			ClickBackButton();
			break;
		case "OKButton":
			ClickOKButton();
			break;
		case "ItemBarBase":
			ClickItemBar(component);
			break;
		}
	}

	public override void OnBackKey()
	{
		// While m_isBackKey is true, the hardware back key acts like the Back button.
		if (m_isBackKey)
		{
			ClickBackButton();
		}
	}

	private void ClickBackButton()
	{
		_manager.ChangeMainMenu();
	}

	private void ClickOKButton()
	{
		// The manager records the chosen item for this slot before the panel moves on.
		_manager.AddEquipMaterialItem(m_NowSelectBar.ItemInfo, m_select_index);
		if (IsWeaponMaterialDeplicate)
		{
			selectedItemUniqueId.Add(m_NowSelectBar.ItemInfo.itemUniqueNo);
		}
		// Searches from the next material for another equipment entry. If one is found, Init
		// rebuilds the list for slot m_select_index + 1 and this method stops.
		for (m_material_index++; m_material_index < m_ClientRecipe.createMaterialInfos.Length; m_material_index++)
		{
			ItemElement itemElement = GlobalResources.instance.itemData.find(m_ClientRecipe.createMaterialInfos[m_material_index].item_no);
			if (itemElement != null && (itemElement.isWeapon || itemElement.isArmor || itemElement.isAccessory))
			{
				Init(m_EvoInfo, m_isHaveSuccessItem, m_ClientRecipe, m_NowSelectItem, m_material_index, m_select_index + 1);
				return;
			}
		}
		List<InventoryListResponsePacket.Bag> list = null;
		// With more than one slot, all slot candidate lists are merged without repeats, in
		// first-seen order. With one slot, that slot's list is used directly.
		if (SelectedAdditionalWeaponItems.Count > 1)
		{
			List<InventoryListResponsePacket.Bag> list2 = new List<InventoryListResponsePacket.Bag>();
			for (int i = 0; i < SelectedAdditionalWeaponItems.Count; i++)
			{
				for (int j = 0; j < SelectedAdditionalWeaponItems[i].Count; j++)
				{
					if (!list2.Contains(SelectedAdditionalWeaponItems[i][j]))
					{
						list2.Add(SelectedAdditionalWeaponItems[i][j]);
					}
				}
			}
			list = list2;
		}
		else
		{
			list = SelectedAdditionalWeaponItems[m_select_index];
		}
		// Cleared so the next selection pass starts with no exclusions.
		selectedItemUniqueId.Clear();
		// A recipe that has a success item goes to the success-item menu. Otherwise the confirm
		// menu gets the merged candidate list.
		if (m_isHaveSuccessItem)
		{
			_manager.ChangeSuccessItemMenu(m_EvoInfo);
		}
		else
		{
			_manager.ChangeMatEquipItemConfirmMenu(m_EvoInfo, false, list);
		}
	}

	private void ClickItemBar(GameObject selBar)
	{
		ItemBarBase component = selBar.GetComponent<ItemBarBase>();
		component.ChangeSelectColor();
		// The clicked bar is highlighted first, then the previous bar goes back to normal color,
		// and the clicked bar becomes current.
		m_NowSelectBar.ChangeNormalColor();
		m_NowSelectBar = component;
		SetItemInfo();
	}

	private void SetItemInfo()
	{
		// The description is built in a coroutine. The callback fills the title, item bar and text
		// from m_NowSelectBar as it is when the callback runs.
		StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.ItemInfo, 0, delegate(ItemDescription.ItemDescInfo arg1)
		{
			ItemElement itemElement = GlobalResources.instance.itemData.find(m_NowSelectBar.ItemInfo.itemNo);
			m_RightTitleLabel.text = itemElement.jpName;
			m_DispItemBar.SetItemDescInfo(arg1, itemElement);
			m_ItemDesc.DescText = arg1.desc;
		}));
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		// Cursor focus order: item bars, then Back, then the description panel's parts, then OK.
		foreach (ItemBarBase mBar in m_BarList)
		{
			list.Add(mBar.gameObject);
		}
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		list.AddRange(m_ItemDesc.GetFocusObjList());
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		return list;
	}
}
