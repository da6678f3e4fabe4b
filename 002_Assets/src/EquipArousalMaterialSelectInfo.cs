/*
 * Drives a material-selection panel for equipment arousal in one of three modes, each loaded from
 * its own UI prefab by Create. The caller supplies the target item with SetArousalItem and the
 * selectable inventory with SetDispItems. Clicking a slot bar opens an ItemSelectWindow whose
 * choice is written into a slot dictionary, returned to the pool or removed from it, and
 * summarised in the material label. CheckItemOK lights the OK buttons only when every slot is
 * filled. OK, cancel and back all finish through m_Result: the chosen slot values on OK, or null
 * on cancel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipArousalMaterialSelectInfo : UiPanelControl
{
	/// <summary>
	/// Picks the prefab in Create and which slot storage and item pool the other methods read:
	/// m_StateItems and m_DispItems, or the per-stat arrays for MaterialOrb.
	/// </summary>
	public enum WindowMode
	{
		MaterialEquip,
		MaterialStone,
		MaterialOrb
	}

	/// <summary>
	/// Fixed multiplier in the price formula in SetArousalItem.
	/// </summary>
	private readonly int COST_MULTI_INDEX = 500;

	private List<ItemBarBase> m_BarList = new List<ItemBarBase>();

	/// <summary>
	/// Selectable pool for non-orb modes. SetDispItems stores the caller's list itself, so the adds
	/// and removes made during selection also change the caller's list.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_DispItems = new List<InventoryListResponsePacket.Bag>();

	/// <summary>
	/// Slot bar to chosen item for the equip and stone modes. A null value is an empty slot, and
	/// any null keeps OK disabled.
	/// </summary>
	private CompactDictionary<GameObject, InventoryListResponsePacket.Bag?> m_StateItems = new CompactDictionary<GameObject, InventoryListResponsePacket.Bag?>();

	/// <summary>
	/// Orb-mode pools, one per status-up type, indexed by (int)type. The size of 7 must match the
	/// number of enum values before ENUM_COUNT, since Awake's loops fill indices up to that count.
	/// </summary>
	private List<InventoryListResponsePacket.Bag>[] m_DispStateItems = new List<InventoryListResponsePacket.Bag>[7];

	/// <summary>
	/// Orb-mode slots per status-up type. Every type's dictionary holds the same bar objects as
	/// keys, so each type keeps its own choice for the same on-screen bar.
	/// </summary>
	private CompactDictionary<GameObject, InventoryListResponsePacket.Bag?>[] m_StateItemList = new CompactDictionary<GameObject, InventoryListResponsePacket.Bag?>[7];

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_MessageLabel;

	[SerializeField]
	private UILabel m_SelectWarningLabel;

	[SerializeField]
	private UILabel m_MaterialItemLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private ItemBarBase m_MaterialEquip;

	[SerializeField]
	private ItemBarBase m_ArousalEquipBar;

	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;

	[SerializeField]
	private UILabel m_OKButton100Label;

	[SerializeField]
	private UILabel m_PriceLabel;

	[SerializeField]
	private UILabel m_PriceValueLabel;

	[SerializeField]
	private UILabel m_MyMoneyLabel;

	[SerializeField]
	private UILabel m_MyMoneyValueLabel;

	[SerializeField]
	private UILabel m_WarningMessageLabel;

	[SerializeField]
	private PullDownListButton m_PullDownListButton;

	[SerializeField]
	private UILabel m_OrbCountLabel;

	/// <summary>
	/// Target equipment, set by SetArousalItem and read again in the orb branch of the selection
	/// callback.
	/// </summary>
	private InventoryListResponsePacket.Bag? m_ArousalEquip;

	private ItemSelectWindow m_ItemSelectWindow;

	/// <summary>
	/// Status-up type whose slots and pool are active in orb mode. It changes only through the
	/// pull-down callback.
	/// </summary>
	private StatusUpDefsElement.StatusUpType m_SelectStateUpType = StatusUpDefsElement.StatusUpType.Str;

	/// <summary>
	/// Type-to-display-name map. The pull-down callback maps a chosen name back to its type by
	/// comparing values, so names must be distinct.
	/// </summary>
	private CompactDictionary<StatusUpDefsElement.StatusUpType, string> m_StatusUpTypeDic;

	private EquipArousalMaterialSelectInfo.WindowMode m_WindowMode;

	/// <summary>
	/// Cached result of CheckItemOK. Both OK handlers do nothing while it is false.
	/// </summary>
	private bool m_IsItemOK;

	private UIFocusableComponent m_FocusCom;

	private int m_priceValue;

	private int m_myMoneyValue;

	/// <summary>
	/// Completion callback. It starts as an empty delegate so the invokes below never hit null when
	/// no handler is set.
	/// </summary>
	public Action<List<InventoryListResponsePacket.Bag?>, bool> m_Result = delegate
	{
	};

	/// <summary>
	/// Loads the mode's prefab under "UI Root (2D)" and stores the mode after instantiation. Awake
	/// does not read the mode, but SetArousalItem and later calls rely on it.
	/// </summary>
	public static EquipArousalMaterialSelectInfo Create(EquipArousalMaterialSelectInfo.WindowMode mode)
	{
		string text = string.Empty;
		switch (mode)
		{
		case EquipArousalMaterialSelectInfo.WindowMode.MaterialEquip:
			text = "ui/EquipArousalMenu/EquipArousalMaterialSelectInfo";
			break;
		case EquipArousalMaterialSelectInfo.WindowMode.MaterialStone:
			text = "ui/EquipArousalMenu/EquipArousalStoneSelectInfo";
			break;
		case EquipArousalMaterialSelectInfo.WindowMode.MaterialOrb:
			text = "ui/EquipArousalMenu/EquipArousalOrbSelectInfo";
			break;
		}
		GameObject gameObject = CommonApiBase.CreateUi("UI Root (2D)", text);
		EquipArousalMaterialSelectInfo component = gameObject.GetComponent<EquipArousalMaterialSelectInfo>();
		component.m_WindowMode = mode;
		return component;
	}

	/// <summary>
	/// Sets fixed texts, attaches UiComponentControl so button and bar clicks reach OnChildClick,
	/// and allocates the per-type name map, pools and slot dictionaries. The optional 100-button
	/// parts are touched only when that label exists in the prefab.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_OKButtonLabel.text = StringTable.GetStringTable(4423u);
		m_CancelButtonLabel.text = StringTable.GetStringTable(4424u);
		m_PriceLabel.text = StringTable.GetStringTable(4427u);
		m_MyMoneyLabel.text = StringTable.GetStringTable(4428u);
		m_RightTitleLabel.text = StringTable.GetStringTable(4421u);
		m_WarningMessageLabel.text = StringTable.GetStringTable(4431u);
		m_SelectWarningLabel.text = StringTable.GetStringTable(4429u);
		m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CancelButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_MaterialEquip.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		if (m_OKButton100Label != null)
		{
			m_OKButton100Label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_OKButton100Label.text = StringTable.GetStringTable(4453u);
		}
		m_StatusUpTypeDic = new CompactDictionary<StatusUpDefsElement.StatusUpType, string>();
		m_StatusUpTypeDic.Add(StatusUpDefsElement.StatusUpType.Str, StatusUpDefsElement.GetStateName(StatusUpDefsElement.StatusUpType.Str));
		m_StatusUpTypeDic.Add(StatusUpDefsElement.StatusUpType.Int, StatusUpDefsElement.GetStateName(StatusUpDefsElement.StatusUpType.Int));
		m_StatusUpTypeDic.Add(StatusUpDefsElement.StatusUpType.Vit, StatusUpDefsElement.GetStateName(StatusUpDefsElement.StatusUpType.Vit));
		m_StatusUpTypeDic.Add(StatusUpDefsElement.StatusUpType.Men, StatusUpDefsElement.GetStateName(StatusUpDefsElement.StatusUpType.Men));
		m_StatusUpTypeDic.Add(StatusUpDefsElement.StatusUpType.Dex, StatusUpDefsElement.GetStateName(StatusUpDefsElement.StatusUpType.Dex));
		m_StatusUpTypeDic.Add(StatusUpDefsElement.StatusUpType.Hp, StatusUpDefsElement.GetStateName(StatusUpDefsElement.StatusUpType.Hp));
		m_StatusUpTypeDic.Add(StatusUpDefsElement.StatusUpType.Sp, StatusUpDefsElement.GetStateName(StatusUpDefsElement.StatusUpType.Sp));
		// Fills every index from Str up to ENUM_COUNT, so no later access to m_DispStateItems or
		// m_StateItemList meets a null list.
		for (StatusUpDefsElement.StatusUpType statusUpType = StatusUpDefsElement.StatusUpType.Str; statusUpType < StatusUpDefsElement.StatusUpType.ENUM_COUNT; statusUpType++)
		{
			m_DispStateItems[(int)statusUpType] = new List<InventoryListResponsePacket.Bag>();
		}
		for (StatusUpDefsElement.StatusUpType statusUpType = StatusUpDefsElement.StatusUpType.Str; statusUpType < StatusUpDefsElement.StatusUpType.ENUM_COUNT; statusUpType++)
		{
			m_StateItemList[(int)statusUpType] = new CompactDictionary<GameObject, InventoryListResponsePacket.Bag?>();
		}
	}

	/// <summary>
	/// Opening look: OK buttons grey and disabled until CheckItemOK finds every slot filled.
	/// </summary>
	private void Start()
	{
		m_OKButtonLabel.color = Color.gray;
		if (m_OKButton100Label != null)
		{
			m_OKButton100Label.color = Color.gray;
		}
		m_IsItemOK = false;
	}

	/// <summary>
	/// Sets up the panel for a target item. item must have a value, because item.Value is read
	/// unguarded. It clears all slot dictionaries, builds the mode's slots, then computes the price
	/// shown against myMoney.
	/// </summary>
	public void SetArousalItem(InventoryListResponsePacket.Bag? item, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket, int myMoney)
	{
		ItemElement itemElement = GlobalResources.instance.itemData.find(item.Value.itemNo);
		m_ArousalEquip = item.Value;
		m_ArousalEquipBar.SetItem(item.Value);
		if (wepPacket != null)
		{
			m_ArousalEquipBar.SetWeaponUniqueInfo(item.Value, wepPacket);
		}
		else if (clothPacket != null)
		{
			m_ArousalEquipBar.SetClothUniqueInfo(item.Value, clothPacket);
		}
		// Clears the slots so a repeated call does not keep choices made for an earlier item.
		m_StateItems.Clear();
		CompactDictionary<GameObject, InventoryListResponsePacket.Bag?>[] stateItemList = m_StateItemList;
		for (int i = 0; i < stateItemList.Length; i++)
		{
			stateItemList[i].Clear();
		}
		switch (m_WindowMode)
		{
		// Equip mode has a single slot, keyed by the fixed m_MaterialEquip bar and reset to the
		// empty placeholder.
		case EquipArousalMaterialSelectInfo.WindowMode.MaterialEquip:
			m_IsItemOK = false;
			m_StateItems[m_MaterialEquip.gameObject] = null;
			m_MaterialEquip.Reset();
			m_MaterialEquip.IconSprite.spriteName = "skill";
			m_MaterialEquip.SetItemIconEnable(false);
			m_MaterialEquip.NameLabel.text = StringTable.GetStringTable(4426u);
			m_LeftTitleLabel.text = StringTable.GetStringTable(4422u);
			m_MessageLabel.text = StringTable.GetStringTable(4433u);
			if (!m_StateItems.ContainsKey(m_MaterialEquip.gameObject))
			{
				m_StateItems.Add(m_MaterialEquip.gameObject, null);
			}
			m_IsItemOK = false;
			CheckItemOK();
			break;
		// Stone mode rebuilds the scroll list with one empty bar registered as its only slot.
		case EquipArousalMaterialSelectInfo.WindowMode.MaterialStone:
		{
			m_LeftTitleLabel.text = StringTable.GetStringTable(4432u);
			m_MessageLabel.text = StringTable.GetStringTable(4434u);
			m_ScrollBarPanel.AllBarDestroy();
			GameObject gameObject = CreateBar(StringTable.GetStringTable(4426u));
			m_StateItems.Add(gameObject, null);
			m_ScrollBarPanel.ScrollReset();
			m_IsItemOK = false;
			CheckItemOK();
			break;
		}
		// Orb mode creates GetUseOrbCount(item) bars and registers each one, empty, in all seven
		// per-type dictionaries. The pull-down then picks which type's choices the bars show.
		case EquipArousalMaterialSelectInfo.WindowMode.MaterialOrb:
		{
			m_LeftTitleLabel.text = StringTable.GetStringTable(4442u);
			m_MessageLabel.text = StringTable.GetStringTable(4437u);
			m_SelectWarningLabel.text = StringTable.GetStringTable(4430u);
			m_OrbCountLabel.text = string.Format(StringTable.GetStringTable(4436u), GetUseOrbCount(item));
			m_ScrollBarPanel.AllBarDestroy();
			for (int j = 0; j < GetUseOrbCount(item); j++)
			{
				GameObject gameObject2 = CreateBar(StringTable.GetStringTable(4426u));
				for (StatusUpDefsElement.StatusUpType statusUpType = StatusUpDefsElement.StatusUpType.Str; statusUpType < StatusUpDefsElement.StatusUpType.ENUM_COUNT; statusUpType++)
				{
					m_StateItemList[(int)statusUpType].Add(gameObject2.gameObject, null);
				}
			}
			m_ScrollBarPanel.ScrollReset();
			List<string> list = new List<string>();
			foreach (KeyValuePair<StatusUpDefsElement.StatusUpType, string> item2 in m_StatusUpTypeDic)
			{
				list.Add(item2.Value);
			}
			// Runs when a pull-down entry is chosen. It switches m_SelectStateUpType, redraws
			// every bar from that type's slots (an item if filled, the placeholder if empty),
			// rechecks OK, and shows the orbs still needed.
			m_PullDownListButton.Init(list, delegate(string name)
			{
				foreach (KeyValuePair<StatusUpDefsElement.StatusUpType, string> item3 in m_StatusUpTypeDic)
				{
					if (item3.Value == name)
					{
						m_SelectStateUpType = item3.Key;
					}
				}
				int num = 0;
				foreach (KeyValuePair<GameObject, InventoryListResponsePacket.Bag?> item4 in m_StateItemList[(int)m_SelectStateUpType])
				{
					ItemBarBase component = item4.Key.GetComponent<ItemBarBase>();
					if (item4.Value.HasValue)
					{
						component.SetItem(item4.Value.Value);
						component.SetItemIconEnable(true);
						num++;
					}
					else
					{
						component.Reset();
						component.IconSprite.spriteName = "skill";
						component.SetItemIconEnable(false);
						component.NameLabel.text = StringTable.GetStringTable(4426u);
					}
				}
				m_IsItemOK = false;
				CheckItemOK();
				// Remaining count is use count minus filled slots. With 1 required and 1 filled
				// the label shows 0.
				m_OrbCountLabel.text = string.Format(StringTable.GetStringTable(4436u), GetUseOrbCount(item) - num);
			});
			m_PullDownListButton.Grid.repositionNow = true;
			// Pre-selects the current type, presumably firing the callback above, so the bars and
			// counters match the default Str.
			m_PullDownListButton.SelectBar(m_StatusUpTypeDic[m_SelectStateUpType]);
			m_IsItemOK = false;
			CheckItemOK();
			break;
		}
		}
		SetFocus();
		// Price is cost × 500 × (arousal_count + 1, or 1 when absent) × the first value of the
		// EquipArousalPriceBonus constant. For example, cost 10, arousal_count 2 and bonus 2 give
		// 10×500×3×2 = 30000.
		ConstElement constElement = GlobalResources.instance.constData.Find("EquipArousalPriceBonus");
		int num2 = int.Parse(constElement.value[0]);
		int num3 = (!item.HasValue || !item.Value.arousal_count.HasValue) ? 1 : (item.Value.arousal_count.Value + 1);
		m_priceValue = itemElement.cost * COST_MULTI_INDEX * num3 * num2;
		m_myMoneyValue = myMoney;
		// Uses a white colour tag when the player can pay and a red one when money is short. The
		// same comparison decides whether OK proceeds.
		m_PriceValueLabel.text = ((m_myMoneyValue >= m_priceValue) ? "[FFFFFF]" : "[FF0000]") + m_priceValue.ToString() + "G";
		m_MyMoneyValueLabel.text = myMoney + "G";
		m_MaterialItemLabel.text = EquipArousalManager.m_Instance.m_ArousalData.GetInfoText();
	}

	/// <summary>
	/// Hands over the selectable items. In orb mode it also sorts them into per-type pools using
	/// each item's arousal and status-up definitions.
	/// </summary>
	public void SetDispItems(List<InventoryListResponsePacket.Bag> items)
	{
		if (m_WindowMode == EquipArousalMaterialSelectInfo.WindowMode.MaterialOrb)
		{
			m_DispItems = items;
			List<InventoryListResponsePacket.Bag>[] dispStateItems = m_DispStateItems;
			foreach (List<InventoryListResponsePacket.Bag> list in dispStateItems)
			{
				list.Clear();
			}
			{
				foreach (InventoryListResponsePacket.Bag item in items)
				{
					// An item goes into every pool whose stat in its status-up definition is
					// positive, so one item can appear in several pools. Indices 0–6 follow Str,
					// Int, Vit, Men, Dex, Hp, Sp, matching the order that (int)type lookups
					// elsewhere expect.
					ItemArousalsElement itemArousalsElement = GlobalResources.instance.itemArousalData.FindFromItem(item.itemNo);
					StatusUpDefsElement statusUpDefsElement = GlobalResources.instance.statusUpDefsData.Find(itemArousalsElement.type);
					if (statusUpDefsElement.Str > 0)
					{
						m_DispStateItems[0].Add(item);
					}
					if (statusUpDefsElement.Int > 0)
					{
						m_DispStateItems[1].Add(item);
					}
					if (statusUpDefsElement.Vit > 0)
					{
						m_DispStateItems[2].Add(item);
					}
					if (statusUpDefsElement.Men > 0)
					{
						m_DispStateItems[3].Add(item);
					}
					if (statusUpDefsElement.Dex > 0)
					{
						m_DispStateItems[4].Add(item);
					}
					if (statusUpDefsElement.Hp > 0)
					{
						m_DispStateItems[5].Add(item);
					}
					if (statusUpDefsElement.Sp > 0)
					{
						m_DispStateItems[6].Add(item);
					}
				}
				return;
			}
		}
		m_DispItems = items;
	}

	public void ScrollReset()
	{
		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>
	/// Shows or hides the 100-button's parent object, only in prefabs that include it.
	/// </summary>
	public void ShowSpecialItemButton(bool isShow)
	{
		if (m_OKButton100Label != null)
		{
			m_OKButton100Label.transform.parent.gameObject.SetActive(isShow);
		}
	}

	/// <summary>
	/// Dispatches clicks by object name. Both OK variants need all slots filled and enough money.
	/// On success they send the active slot values in dictionary order, with the flag false for OK
	/// and true for OKButton100.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "OKButton":
		{
			if (!m_IsItemOK)
			{
				break;
			}
			if (m_myMoneyValue >= m_priceValue)
			{
				if (m_WindowMode == EquipArousalMaterialSelectInfo.WindowMode.MaterialOrb)
				{
					List<InventoryListResponsePacket.Bag?> list = new List<InventoryListResponsePacket.Bag?>();
					foreach (KeyValuePair<GameObject, InventoryListResponsePacket.Bag?> item in m_StateItemList[(int)m_SelectStateUpType])
					{
						list.Add(item.Value);
					}
					m_Result(list, false);
				}
				else
				{
					List<InventoryListResponsePacket.Bag?> list2 = new List<InventoryListResponsePacket.Bag?>();
					foreach (KeyValuePair<GameObject, InventoryListResponsePacket.Bag?> item2 in m_StateItems)
					{
						list2.Add(item2.Value);
					}
					m_Result(list2, false);
				}
			}
			else
			{
				// When money is short, the panel hides behind a message window. Closing it
				// re-shows the panel and cancels, so the caller gets null.
				base.gameObject.SetActive(false);
				OkWindowExec.Create(delegate
				{
					base.gameObject.SetActive(true);
					CancelTask();
				}, StringTable.GetStringTable(4405u), StringTable.GetStringTable(3815u));
			}
			break;
		}
		case "OKButton100":
		{
			if (!m_IsItemOK)
			{
				break;
			}
			// OKButton100 sends a result only in orb mode. In other modes with enough money it
			// does nothing.
			if (m_myMoneyValue >= m_priceValue)
			{
				if (m_WindowMode == EquipArousalMaterialSelectInfo.WindowMode.MaterialOrb)
				{
					List<InventoryListResponsePacket.Bag?> list3 = new List<InventoryListResponsePacket.Bag?>();
					foreach (KeyValuePair<GameObject, InventoryListResponsePacket.Bag?> item3 in m_StateItemList[(int)m_SelectStateUpType])
					{
						list3.Add(item3.Value);
					}
					m_Result(list3, true);
				}
			}
			else
			{
				base.gameObject.SetActive(false);
				OkWindowExec.Create(delegate
				{
					base.gameObject.SetActive(true);
					CancelTask();
				}, StringTable.GetStringTable(4405u), StringTable.GetStringTable(3815u));
			}
			break;
		}
		case "CancelButton":
			CancelTask();
			break;
		}
		// Slot bars are matched by name prefix because CreateBar adds a numeric suffix. Every mode
		// opens the select window for the clicked bar.
		if (!component.name.StartsWith("ItemBarBase"))
		{
			return;
		}
		switch (m_WindowMode)
		{
		case EquipArousalMaterialSelectInfo.WindowMode.MaterialEquip:
			ShowSelectWindow(component);
			break;
		case EquipArousalMaterialSelectInfo.WindowMode.MaterialStone:
		case EquipArousalMaterialSelectInfo.WindowMode.MaterialOrb:
			ShowSelectWindow(component);
			break;
		}
	}

	public override void OnBackKey()
	{
		CancelTask();
	}

	/// <summary>
	/// Closes any open select window and reports cancellation to the caller with a null list.
	/// </summary>
	private void CancelTask()
	{
		if (m_ItemSelectWindow != null)
		{
			UnityEngine.Object.Destroy(m_ItemSelectWindow.gameObject);
			m_ItemSelectWindow = null;
		}
		m_Result(null, false);
	}

	/// <summary>
	/// Removes a select window left open when this panel is destroyed, since it is a separate
	/// object.
	/// </summary>
	private void OnDestroy()
	{
		if (m_ItemSelectWindow != null)
		{
			UnityEngine.Object.Destroy(m_ItemSelectWindow.gameObject);
		}
	}

	/// <summary>
	/// Number of orb slots required. The item argument is ignored and the result is always 1.
	/// </summary>
	private int GetUseOrbCount(InventoryListResponsePacket.Bag? item)
	{
		return 1;
	}

	/// <summary>
	/// Hides this panel and opens an item picker for one slot, drawing from m_DispItems or the
	/// active type's pool in orb mode. An empty pool shows a message instead and re-shows the panel
	/// when it closes.
	/// </summary>
	private void ShowSelectWindow(GameObject _bar)
	{
		base.gameObject.SetActive(false);
		if (m_ItemSelectWindow != null)
		{
			UnityEngine.Object.Destroy(m_ItemSelectWindow.gameObject);
		}
		List<InventoryListResponsePacket.Bag> list = (m_WindowMode != EquipArousalMaterialSelectInfo.WindowMode.MaterialOrb) ? m_DispItems : m_DispStateItems[(int)m_SelectStateUpType];
		if (list.Count <= 0)
		{
			OkWindowExec.Create(delegate
			{
				base.gameObject.SetActive(true);
			}, StringTable.GetStringTable(4438u), StringTable.GetStringTable(4439u));
			return;
		}
		// On confirm, the callback fills the slot, returns any item it replaced to the pool, and
		// removes the new item from the pool so one item cannot fill two slots. It then rechecks
		// OK and rebuilds the material text. Either way it re-shows this panel and hides the
		// picker.
		m_ItemSelectWindow = ItemSelectWindow.Create(delegate(bool res, InventoryListResponsePacket.Bag item)
		{
			base.gameObject.SetActive(true);
			if (res)
			{
				switch (m_WindowMode)
				{
				case EquipArousalMaterialSelectInfo.WindowMode.MaterialEquip:
					SetMaterialEquip(item);
					// The slot value is set at once, while the bar display is filled later when
					// SetMaterialEquip's coroutine finishes.
					m_StateItems[m_MaterialEquip.gameObject] = item;
					break;
				case EquipArousalMaterialSelectInfo.WindowMode.MaterialStone:
				{
					ItemBarBase component = _bar.GetComponent<ItemBarBase>();
					component.SetItem(item);
					component.SetItemIconEnable(true);
					// Returns the slot's previous item to the pool before the slot is overwritten.
					if (m_StateItems[_bar].HasValue)
					{
						m_DispItems.Add(m_StateItems[_bar].Value);
					}
					m_StateItems[_bar] = item;
					m_DispItems.Remove(item);
					break;
				}
				case EquipArousalMaterialSelectInfo.WindowMode.MaterialOrb:
				{
					ItemBarBase component2 = _bar.GetComponent<ItemBarBase>();
					component2.SetItem(item);
					component2.SetItemIconEnable(true);
					if (m_StateItemList[(int)m_SelectStateUpType][_bar].HasValue)
					{
						m_DispStateItems[(int)m_SelectStateUpType].Add(m_StateItemList[(int)m_SelectStateUpType][_bar].Value);
					}
					m_StateItemList[(int)m_SelectStateUpType][_bar] = item;
					m_DispStateItems[(int)m_SelectStateUpType].Remove(item);
					ItemElement itemElement = GlobalResources.instance.itemData.find(m_ArousalEquip.Value.itemNo);
					int num = 0;
					foreach (KeyValuePair<GameObject, InventoryListResponsePacket.Bag?> item2 in m_StateItemList[(int)m_SelectStateUpType])
					{
						if (item2.Value.HasValue)
						{
							num++;
						}
					}
					// Remaining orbs equal use count minus filled slots of the active type, for
					// example 1 − 1 = 0.
					m_OrbCountLabel.text = string.Format(StringTable.GetStringTable(4436u), GetUseOrbCount(m_ArousalEquip.Value) - num);
					break;
				}
				}
				CheckItemOK();
				string text = EquipArousalManager.m_Instance.m_ArousalData.GetInfoText();
				// Counts the chosen items by jpName so duplicates are grouped. Two picks of the
				// same name append "・Namex2" plus a newline after the base info text.
				CompactDictionary<GameObject, InventoryListResponsePacket.Bag?> compactDictionary = (m_WindowMode != EquipArousalMaterialSelectInfo.WindowMode.MaterialOrb) ? m_StateItems : m_StateItemList[(int)m_SelectStateUpType];
				CompactDictionary<string, int> compactDictionary2 = new CompactDictionary<string, int>();
				foreach (KeyValuePair<GameObject, InventoryListResponsePacket.Bag?> item3 in compactDictionary)
				{
					if (item3.Value.HasValue)
					{
						ItemElement itemElement2 = GlobalResources.instance.itemData.find(item3.Value.Value.itemNo);
						if (compactDictionary2.ContainsKey(itemElement2.jpName))
						{
							compactDictionary2[itemElement2.jpName]++;
						}
						else
						{
							compactDictionary2.Add(itemElement2.jpName, 1);
						}
					}
				}
				foreach (KeyValuePair<string, int> item4 in compactDictionary2)
				{
					text = text + "・" + item4.Key;
					if (item4.Value > 1)
					{
						string text2 = text;
						text = text2 + "x" + item4.Value + "\n";
					}
					else
					{
						text += "\n";
					}
				}
				m_MaterialItemLabel.text = text;
			}
			// The picker is only deactivated here. It is destroyed by the next ShowSelectWindow,
			// by CancelTask or by OnDestroy.
			m_ItemSelectWindow.gameObject.SetActive(false);
		}, list, EquipArousalManager.m_Instance.EquipList, StringTable.GetStringTable(4440u), StringTable.GetStringTable(4425u), StringTable.GetStringTable(4441u));
	}

	/// <summary>
	/// Fills the equip slot bar after fetching the item's weapon or clothing info through a
	/// coroutine. A null item changes nothing.
	/// </summary>
	private void SetMaterialEquip(InventoryListResponsePacket.Bag? item)
	{
		if (item.HasValue)
		{
			StartCoroutine(EquipArousalManager.m_Instance.GetItemInfo(delegate(ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket)
			{
				m_MaterialEquip.SetItem(item.Value);
				m_MaterialEquip.SetItemIconEnable(true);
				if (wepPacket != null)
				{
					m_MaterialEquip.SetWeaponUniqueInfo(item.Value, wepPacket);
				}
				else if (clothPacket != null)
				{
					m_MaterialEquip.SetClothUniqueInfo(item.Value, clothPacket);
				}
				EquipListResponsePacket equipList = EquipArousalManager.m_Instance.EquipList;
				if (equipList != null)
				{
					// Emark is shown when the unique number appears in the equipped list or,
					// failing that, the avatar list. A missing EquipList leaves the mark as it
					// was.
					int num = Array.FindIndex(equipList.inEquipItemList, (long uniqueNo) => uniqueNo == item.Value.itemUniqueNo);
					if (num < 0)
					{
						num = Array.FindIndex(equipList.avatarItemList, (long uniqueNo) => uniqueNo == item.Value.itemUniqueNo);
					}
					m_MaterialEquip.Emark.enabled = num >= 0;
				}
			}, item));
		}
	}

	/// <summary>
	/// Sets m_IsItemOK to true only if every slot in the active dictionary has a value, then greys
	/// or whitens the OK labels and toggles the warning to match. An empty dictionary counts as
	/// complete.
	/// </summary>
	private bool CheckItemOK()
	{
		m_IsItemOK = true;
		CompactDictionary<GameObject, InventoryListResponsePacket.Bag?> compactDictionary = (m_WindowMode != EquipArousalMaterialSelectInfo.WindowMode.MaterialOrb) ? m_StateItems : m_StateItemList[(int)m_SelectStateUpType];
		foreach (KeyValuePair<GameObject, InventoryListResponsePacket.Bag?> item in compactDictionary)
		{
			if (!item.Value.HasValue)
			{
				m_IsItemOK = false;
				break;
			}
		}
		m_OKButtonLabel.color = ((!m_IsItemOK) ? Color.gray : Color.white);
		if (m_OKButton100Label != null)
		{
			m_OKButton100Label.color = ((!m_IsItemOK) ? Color.gray : Color.white);
		}
		m_SelectWarningLabel.gameObject.SetActive(!m_IsItemOK);
		return m_IsItemOK;
	}

	/// <summary>
	/// Creates one bar through the scroll panel and returns it. The setup delegate runs inside
	/// CreateAndSetBar, so ret is set before returning. m_BarList is replaced with the panel's
	/// list.
	/// </summary>
	private GameObject CreateBar(string text)
	{
		GameObject ret = null;
		m_ScrollBarPanel.CreateAndSetBar(delegate(ItemBarBase bar, int idx)
		{
			ret = bar.gameObject;
			bar.NameLabel.text = text;
			// The suffix is m_StateItems.Count at creation time. In orb mode nothing is added to
			// m_StateItems, so every bar gets "_0".
			bar.name = bar.name + "_" + m_StateItems.Count;
			bar.SetItemIconEnable(false);
		}, delegate(List<ItemBarBase> list)
		{
			m_BarList = list;
		}, 1, ItemBarBase.ResPath, this);
		return ret;
	}

	/// <summary>
	/// Builds cursor-mode focus over GetFocusObjList. The cancel key moves focus to the cancel
	/// button instead of cancelling directly.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(m_CancelButtonLabel.transform.parent.gameObject);
		};
	}

	/// <summary>
	/// Focus order is pull-down entries, the equip bar, slot bars, cancel, OK, and then OK100 if
	/// present.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		if (m_PullDownListButton != null)
		{
			list.AddRange(m_PullDownListButton.GetFocusObjList());
		}
		if (m_MaterialEquip != null)
		{
			list.Add(m_MaterialEquip.gameObject);
		}
		foreach (KeyValuePair<GameObject, InventoryListResponsePacket.Bag?> item in m_StateItems)
		{
			list.Add(item.Key);
		}
		// In orb mode each bar is a key in all seven per-type dictionaries, so it is added once
		// per type.
		CompactDictionary<GameObject, InventoryListResponsePacket.Bag?>[] stateItemList = m_StateItemList;
		foreach (CompactDictionary<GameObject, InventoryListResponsePacket.Bag?> compactDictionary in stateItemList)
		{
			foreach (KeyValuePair<GameObject, InventoryListResponsePacket.Bag?> item2 in compactDictionary)
			{
				list.Add(item2.Key);
			}
		}
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		if (m_OKButton100Label != null)
		{
			list.Add(m_OKButton100Label.transform.parent.gameObject);
		}
		return list;
	}
}
