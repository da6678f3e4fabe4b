/*
 * A Unity UI panel for choosing one equipment slot (head, tops, left hand, bottoms, accessory 1)
 * and asking for arousal of the item equipped there. Start builds one bar per slot, selects the
 * first bar and sets up cursor focus, and all bar and button clicks go through OnChildClick. The
 * arousal and material-info buttons both run the GetSelectItem coroutine, which fetches the
 * equipped item and its weapon or clothing info for the selected slot. CheckWindowTask then vets
 * that item before m_Results is invoked or the material list is shown. Closing invokes m_Results
 * with three nulls, so whoever sets m_Results decides what follows.
 */
using PaidShop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipArousalSelectMenu : UiPanelControl {
	private static System.Action<InventoryListResponsePacket.Bag?, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> hiu;

	/// <summary>
	/// Maps each slot bar's GameObject to its EquipSite; OnChildClick uses membership to tell slot
	/// bars from buttons, and GetSelectItem reads the selected slot from it.
	/// </summary>
	private CompactDictionary<GameObject, EquipSite> m_EquipSiteBarTable = new CompactDictionary<GameObject, EquipSite>();

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_ShopButtonLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_MaterialInfoButtonLabel;

	[SerializeField]
	private UILabel m_ArousalButtonLabel;

	[SerializeField]
	private UILabel m_ScrollMessageLabel;

	[SerializeField]
	private UILabel m_MessageLabel;

	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;

	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;

	/// <summary>
	/// Set by the simulated click in CreateBarList before any button is usable; GetSelectItem
	/// dereferences it without a null check.
	/// </summary>
	private ItemBarBase m_SelectBar;

	/// <summary>
	/// Replaced by the list the scroll panel hands back after each CreateBar call; CreateBarList
	/// reads only its first entry.
	/// </summary>
	private List<ItemBarBase> m_BarList;

	private static EquipArousalSelectMenu m_Instance;

	private List<InventoryListResponsePacket.Bag> m_EquipUpgradeItemInfo = new List<InventoryListResponsePacket.Bag>();

	private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Starts as a no-op so invoking it with nothing assigned is harmless; it gets the checked item
    /// and info on a passed arousal request, or three nulls on close.
    /// </summary>
    public System.Action<InventoryListResponsePacket.Bag?, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> m_Results = (InventoryListResponsePacket.Bag? item, ItemInfoWeaponResponsePacket wep, ItemInfoClothingResponsePacket cloth) => { };

    /// <summary>
    /// Stores the new component in the static m_Instance, overwriting any earlier instance.
    /// </summary>
    public static EquipArousalSelectMenu Create() {
		GameObject gameObject = CommonApiBase.CreateUi("UI Root (2D)", "ui/EquipArousalMenu/EquipArousalSelectMenu");
		m_Instance = gameObject.GetComponent<EquipArousalSelectMenu>();
		return m_Instance;
	}

	protected override void Awake() {
		base.Awake();
		// The clickable button objects are the labels' parents; OnChildClick matches them by name
		// and GetFocusObjList adds the same parents, so all three must stay consistent.
		m_ShopButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_MaterialInfoButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_ArousalButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4406);
		m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4405);
		m_ScrollMessageLabel.text = StringTable.GetStringTable((StringTable.TableData)4407);
		m_MessageLabel.text = StringTable.GetStringTable((StringTable.TableData)4408);
		m_MaterialInfoButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4409);
		m_ArousalButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4410);
		m_ShopButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4411);
		m_CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4412);
	}

	private void Start() {
		CreateBarList();
	}

	private void CreateBarList() {
		// Both are cleared together so the table never keeps keys for destroyed bars.
		m_ScrollBarPanel.AllBarDestroy();
		m_EquipSiteBarTable.Clear();
		CreateBar(EquipSite.Head, StringTable.GetStringTable((StringTable.TableData)1377));
		CreateBar(EquipSite.Tops, StringTable.GetStringTable((StringTable.TableData)1378));
		CreateBar(EquipSite.LeftHand, StringTable.GetStringTable((StringTable.TableData)1635));
		CreateBar(EquipSite.Bottoms, StringTable.GetStringTable((StringTable.TableData)1636));
		CreateBar(EquipSite.Accessory1, StringTable.GetStringTable((StringTable.TableData)1637));
		
		m_ScrollBarPanel.BarRoot.sorted = true;
		m_ScrollBarPanel.ScrollReset();
		m_ScrollBarPanel.BarRoot.Reposition();
		
		// A simulated click on the first (Head) bar highlights it and sets m_SelectBar; its name
		// has a "_0" suffix, so it skips the button switch.
		OnChildClick(m_BarList[0].gameObject);
		SetFocus();
	}

	private void CreateBar(EquipSite equipSite, string text) {
		// Creates one bar per call; the callback pulls it forward to z -1, labels it, renames it,
		// registers its slot and hides the item icon.
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(delegate(ItemBarBase bar, int idx) {
			Vector3 localPosition = bar.transform.localPosition;
			bar.transform.localPosition = new Vector3(localPosition.x, localPosition.y, -1f);
			bar.NameLabel.text = text;
			// The suffix is the table size before adding, so the third bar created ends in "_2"
			// and every bar name stays unique.
			bar.gameObject.name = bar.gameObject.name + "_" + m_EquipSiteBarTable.Count;
			m_EquipSiteBarTable.Add(bar.gameObject, equipSite);
			bar.SetItemIconEnable(false);
		}, delegate(List<ItemBarBase> list) {
			m_BarList = list;
		}, 1, ItemBarBase.ResPath, this);
	}

	public override void OnChildClick(GameObject component) {
		switch (component.name) {
			case "MaterialInfoButton":
				ShowMaterialInfo();
				break;
			case "ArousalButton":
				ArousalButtonTask();
				break;
			case "CloseButton":
				CloseTask();
				break;
			case "ShopButton":
				StartCoroutine(ClickShopButton());
				break;
		}
		// Only slot bars change the selection: the old bar returns to normal colour before the new
		// one is highlighted, and button clicks leave it alone.
		if (m_EquipSiteBarTable.ContainsKey(component)) {
			if (m_SelectBar != null) {
				m_SelectBar.ChangeNormalColor();
			}
			m_SelectBar = component.GetComponent<ItemBarBase>();
			m_SelectBar.ChangeSelectColor();
		}
	}

	public override void OnBackKey() {
		CloseTask();
	}

	private void ArousalButtonTask() {
		// The result reaches m_Results only when CheckWindowTask reports true.
		StartCoroutine(GetSelectItem(delegate (InventoryListResponsePacket.Bag? res, ItemInfoWeaponResponsePacket wep, ItemInfoClothingResponsePacket cloth) {
			CheckWindowTask(delegate (bool dst) {
				if (dst) {
					m_Results(res, wep, cloth);
				}
			}, res, wep, cloth);
		}));
	}

	/// <summary>
	/// Three nulls tell the m_Results handler that the panel was closed without a choice.
	/// </summary>
	private void CloseTask() {
		m_Results(null, null, null);
	}

	private void ShowMaterialInfo() {
		StartCoroutine(GetSelectItem(delegate (InventoryListResponsePacket.Bag? res, ItemInfoWeaponResponsePacket wep, ItemInfoClothingResponsePacket cloth) {
			CheckWindowTask(delegate (bool dst) {
				if (dst) {
					// The panel is hidden while the scroll window is open and reactivated from
					// that window's callback.
					base.gameObject.SetActive(value: false);
					OkWindowExec.CreateLabelScrollMenu(delegate {
						base.gameObject.SetActive(value: true);
					}, StringTable.GetStringTable((StringTable.TableData)4420), GetMaterialInfoText(res));
				}
			}, res, wep, cloth);
		}));
	}

	/// <summary>
	/// Checks run in order: an item is equipped, it shares an evolution group, arousal is below the
	/// maximum, upgrades reached upgMaxLv, and itemLv is at least 6 plus the arousal count. Each
	/// failed check hides the panel, shows a message and reactivates the panel when dismissed; only
	/// the last branch calls dst(true).
	/// </summary>
	private void CheckWindowTask(Action<bool> dst, InventoryListResponsePacket.Bag? item, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket) {
		if (item.HasValue) {
			ItemElement itemElement = GlobalResources.instance.itemData.find(item.Value.itemNo);
			// The upgrade count comes from the weapon packet if present, otherwise the clothing
			// packet, otherwise 0.
			int num = ((wepPacket != null) ? wepPacket.inUpgradeCount : ((clothPacket != null) ? clothPacket.inUpgradeCount : 0));
			int arousalCount = (item.HasValue ? (item.Value.arousal_count ?? 0) : 0);
			// Required item level: with an arousal count of 2 the item must reach level 8.
			int num2 = 6 + arousalCount;
			bool flag = ItemEvolutionGroupDefList.IsExistSameGroup(item.Value.itemNo, EquipArousalManager.m_Instance.EvolutionGroupDefList);
			if (!flag) {
				base.gameObject.SetActive(value: false);
				OkWindowExec.Create(delegate (bool res) {
					base.gameObject.SetActive(value: true);
				}, StringTable.GetStringTable((StringTable.TableData)4414), StringTable.GetStringTable((StringTable.TableData)4459));
			}
			else if (arousalCount >= EquipArousalManager.m_Instance.arousalMaxCount) {
				base.gameObject.SetActive(value: false);
				OkWindowExec.Create(delegate (bool res) {
					base.gameObject.SetActive(value: true);
				}, StringTable.GetStringTable((StringTable.TableData)4405), StringTable.GetStringTable((StringTable.TableData)4462));
				dst(obj: false);
			}
			else if (num < itemElement.upgMaxLv) {
				base.gameObject.SetActive(value: false);
				OkWindowExec.Create(delegate (bool res) {
					base.gameObject.SetActive(value: true);
				}, StringTable.GetStringTable((StringTable.TableData)4414), StringTable.GetStringTable((StringTable.TableData)4415));
				dst(obj: false);
			}
			else if (itemElement.itemLv < num2) {
				base.gameObject.SetActive(value: false);
				OkWindowExec.Create(delegate (bool ok) {
					base.gameObject.SetActive(value: true);
				}, StringTable.GetStringTable((StringTable.TableData)4405), string.Format(StringTable.GetStringTable((StringTable.TableData)4457), num2));
				dst(obj: false);
			}
			else {
				dst(obj: true);
			}
		}
		else {
			base.gameObject.SetActive(value: false);
			OkWindowExec.Create(delegate (bool ok) {
				base.gameObject.SetActive(value: true);
			}, StringTable.GetStringTable((StringTable.TableData)4405), StringTable.GetStringTable((StringTable.TableData)4413));
			dst(obj: false);
		}
	}

	/// <summary>
	/// Waits for the equip list, takes the item id at the selected slot's index, looks it up in the
	/// bag (the result may be empty), then waits for item info and passes all three to res.
	/// </summary>
	private IEnumerator GetSelectItem(System.Action<InventoryListResponsePacket.Bag?, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> res) {
		EquipSite site = m_EquipSiteBarTable[m_SelectBar.gameObject];
		long equip = 0L;
		yield return CommonApi.GetEquipInfoListStart(delegate (EquipListResponsePacket obj) {
			// The EquipSite value is used directly as the list index, so the list order must match
			// the enum.
			equip = obj.inEquipItemList[(int)site];
		});
		InventoryListResponsePacket.Bag? itemData = EquipArousalManager.m_Instance.FindBagItem(equip);
		yield return EquipArousalManager.m_Instance.GetItemInfo(delegate (ItemInfoWeaponResponsePacket wep, ItemInfoClothingResponsePacket cloth) {
			res(itemData, wep, cloth);
		}, itemData);
	}

	/// <summary>
	/// Reads item.Value before any HasValue check, so callers must pass a present item;
	/// ShowMaterialInfo only reaches here after CheckWindowTask passed.
	/// </summary>
	private string GetMaterialInfoText(InventoryListResponsePacket.Bag? item) {
		ItemElement itemElement = GlobalResources.instance.itemData.find(item.Value.itemNo);
		int arousalCount = (item.HasValue ? (item.Value.arousal_count ?? 0) : 0);
		int num = 0;
		List<int> sTONE_LEVEL_LIST = EquipArousalManager.m_Instance.STONE_LEVEL_LIST;
		// Keeps each entry that is not below equipLv and stops at the first smaller one: with [80,
		// 60, 40] and equipLv 50, 80 and 60 are kept and 40 stops the loop, giving 60. If the
		// first entry is already smaller, it stays as the result.
		if(sTONE_LEVEL_LIST.Count > 0){
			num = sTONE_LEVEL_LIST[0];
			foreach (int item2 in sTONE_LEVEL_LIST) {
				if (item2 < itemElement.equipLv) {
					break;
				}
				num = item2;
			}
		}

		int num2 = 6 + arousalCount;

		// Joins a header with three formatted lines: item name with required level, stone level
		// with count 1, and required level with count 1.
		string materialInfo = StringTable.GetStringTable((StringTable.TableData)4416);
		materialInfo += string.Format(StringTable.GetStringTable((StringTable.TableData)4417), itemElement.jpName, num2);
		materialInfo += string.Format(StringTable.GetStringTable((StringTable.TableData)4458), num, 1);
		materialInfo += string.Format(StringTable.GetStringTable((StringTable.TableData)4419), num2, 1);
		return materialInfo;
	}

    /// <summary>
    /// Does nothing when the platform setting disables the shop.
    /// </summary>
    private IEnumerator ClickShopButton() {
        if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop) {
            yield break;
        }
        var pos = gameObject.transform.localPosition;
        var tmp_pos = pos;
        // The panel is moved 5000 units aside instead of deactivated, which would stop this
        // coroutine in Unity.
        tmp_pos.x += 5000;
        gameObject.transform.localPosition = tmp_pos;
        GameObject obj = PaidShopManager.Create(delegate(GameConstants.WindowResult res) {
        }, PaidShopCategory.ItemGacha, AvabelSetting.Instance.GetDataOnPlatform().ACShopGachaIdEquipUpgrade).gameObject;
        // Polls each frame until the shop GameObject is destroyed, which Unity's null comparison
        // reports as null.
        while (obj != null) {
            yield return null;
        }
        gameObject.transform.localPosition = pos;
        UIManager.MainUIVisible = false;
    }

    private void SetFocus() {
		// The cancel key moves the cursor to the close button instead of closing the panel at
		// once.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		m_FocusCom.onCancelKeyAction = delegate {
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject);
		};
	}

	public List<GameObject> GetFocusObjList() {
		List<GameObject> list = new List<GameObject>();
		// Slot bars come first in focus order, followed by the shop, close, material-info and
		// arousal buttons.
		foreach (KeyValuePair<GameObject, EquipSite> item in m_EquipSiteBarTable.GetEnumerable()) {
			list.Add(item.Key);
		}
		list.Add(m_ShopButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		list.Add(m_MaterialInfoButtonLabel.transform.parent.gameObject);
		list.Add(m_ArousalButtonLabel.transform.parent.gameObject);
		return list;
	}

	public enum ActionType {
		ArousalButton,
		MaterialInfoButton,
		CloseButton,
		ShopButton,
		ENUM_COUNT
	}
}
