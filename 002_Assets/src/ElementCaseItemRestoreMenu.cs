/*
 * Runs a Unity panel that lists the element-case items held by ElementCaseManager one page at a
 * time, shows the picked item in a preview bar with its description, and sends a request to take
 * that item out to the bag. Awake sets the labels and the page callback, and Start wires the
 * category pull-down. Each InitInfo run rebuilds the item list and awaits PageUpdateTask, which
 * first fetches any missing per-item details and then builds the bars and selects one. ClickBar
 * fills the preview and records the selection that ClickOK sends to the server. The shared
 * m_backEventSkip flag keeps the back key from closing the panel while this async work is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ElementCaseItemRestoreMenu : UiPanelControl
{
	[UnityEngine.SerializeField]
	private UILabel m_leftTitleLabel;

	[UnityEngine.SerializeField]
	private UILabel m_rightTitleLabel;

	[UnityEngine.SerializeField]
	private UILabel m_closeButtonLabel;

	[UnityEngine.SerializeField]
	private UILabel m_okButtonLabel;

	[UnityEngine.SerializeField]
	private UILabel m_amountLabel;

	[UnityEngine.SerializeField]
	private ItemDescPanel m_itemDescPanel;

	[UnityEngine.SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;

	[UnityEngine.SerializeField]
	private BarPageControl m_BarPageCtrl;

	[UnityEngine.SerializeField]
	private UnityEngine.GameObject m_itemBarBaseCreatePoint;

	[UnityEngine.SerializeField]
	private PullDownListButton m_PullDownListButton;

	/// <summary>
	/// While true, OnBackKey does nothing. It is set during InitInfo, during the fetch loop of
	/// PageUpdateTask, and from ClickOK until the result dialog is closed.
	/// </summary>
	private bool m_backEventSkip;

	/// <summary>
	/// Preview bar for the selected item, created once in Awake under m_itemBarBaseCreatePoint.
	/// </summary>
	private ItemBarBase m_itemBarBaseObject;

	/// <summary>
	/// Case item chosen by ClickBar, or null after ClickNullBar. ClickOK returns at once while it
	/// is null.
	/// </summary>
	private ElementCaseManager.ElementCaseItemInfo m_selectItemInfo;

	/// <summary>
	/// Focus component from the last SetFocus call. SetFocus destroys it before making a new one.
	/// </summary>
	private UIFocusableComponent m_focusCom;

	/// <summary>
	/// Settings for the SORT_FILTER category. When the new filter sort is on, InitInfo reloads them
	/// from the saved ElementCase_Element settings on every run.
	/// </summary>
	private ItemSortFilterWindow.SortFilterSettings m_crystalSortFilterSettings;

	private ElementCaseManager.PullDownCategory m_NowCategory;

	/// <summary>
	/// Bars of the current page in creation order, so entry i is row i of the page.
	/// </summary>
	private List<ItemBarBase> m_BarList = new List<ItemBarBase>();

	/// <summary>
	/// Absolute index of the selection across all pages (page index * DISP_MAX + row). It is -1
	/// until the first ClickBar.
	/// </summary>
	private int m_selectIndex = -1;

	/// <summary>
	/// Typed as object so it can hold ElementItemInfo or CostItemInfo entries. InitInfo only adds
	/// ElementItemInfo.
	/// </summary>
	private List<object> m_infoItemMetaList = new List<object>();

	public static ElementCaseItemRestoreMenu Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ElementCase/ElementCaseItemRestoreMenu").GetComponent<ElementCaseItemRestoreMenu>();
	}

	protected override void Awake()
	{
		base.Awake();
		// The UiComponentControl added to each button's parent object routes its clicks to
		// OnChildClick, which dispatches on the object name.
		m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_okButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_leftTitleLabel.text = $"({StringTable.GetStringTable(StringTable.TableData.STR_TABLE_NAME_ELEMENTCASE) + StringTable.GetStringTable(StringTable.TableData.STR_TABLE_WD_INFO_FIELD_CRYSTAL)})";
		m_rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_TABLE_WD_QUEST_CLIENT_COMPLETE_BTN_SPECIAL);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_TABLE_COMMON_CMD_BACK);
		m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_TABLE_WD_QUEST_CLIENT_COMPLETE_BTN_SPECIAL);
		m_itemBarBaseObject = ItemBarBase.Create();
		m_itemBarBaseObject.transform.parent = m_itemBarBaseCreatePoint.transform;
		m_itemBarBaseObject.transform.localPosition = UnityEngine.Vector3.zero;
		// The preview bar sits at the origin of the create point with unit scale, whatever
		// transform the prefab had.
		m_itemBarBaseObject.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
		// The page control reports pages as 1-based numbers. PageUpdate turns each page change
		// into a PageUpdateTask run.
		m_BarPageCtrl.UpdateFunc = PageUpdate;
		m_BarPageCtrl.NowPage = 1;
		m_crystalSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
		m_NowCategory = ElementCaseManager.PullDownCategory.ALL;
	}

	private void Start()
	{
		// The pull-down is only set up when the new filter sort is on. Otherwise InitInfo destroys
		// it.
		if (ElementCaseManager.inst.IsUseNewFilterSort)
		{
			List<string> list = new List<string>();
			foreach (string value in ElementCaseManager.inst.CatNameDic.Values)
			{
				list.Add(value);
			}
			// Maps the picked display name back to its category by a linear search of CatNameDic.
			// A name with no match falls back to ALL. SORT_FILTER opens the sort/filter window,
			// and every other category rebuilds the list at once.
			m_PullDownListButton.Init(list, delegate(string str)
			{
				ElementCaseManager.PullDownCategory key = ElementCaseManager.PullDownCategory.ALL;
				foreach (KeyValuePair<ElementCaseManager.PullDownCategory, string> item in ElementCaseManager.inst.CatNameDic.GetEnumerable())
				{
					if (item.Value == str)
					{
						key = item.Key;
						break;
					}
				}
				m_NowCategory = key;
				if (m_NowCategory == ElementCaseManager.PullDownCategory.SORT_FILTER)
				{
					SortFilterClick();
				}
				else
				{
					StartCoroutine(InitInfo(false));
				}
			});
			// Allows the same entry to be picked again, so choosing SORT_FILTER twice reopens the
			// window each time.
			m_PullDownListButton.PermitSameSelect = true;
		}
	}

	/// <summary>
	/// isReInit is passed on as scrollHold, so a re-init keeps the selected row and the scroll
	/// position instead of jumping to the first bar.
	/// </summary>
	public IEnumerator InitInfo(bool isReInit)
	{
		m_amountLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_TABLE_WD_ELEM_NUM);
		// Shows the count and capacity of the whole ElementItemList before any filter, e.g. "
		// 12/50".
		m_amountLabel.text += $" {ElementCaseManager.inst.ElementItemList.Length}/{ElementCaseManager.inst.ElementItemListCapacity}";
		if (ElementCaseManager.inst.IsUseNewFilterSort)
		{
			m_crystalSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.ElementCase_Element);
		}
		else if (m_PullDownListButton != null)
		{
			UnityEngine.Object.Destroy(m_PullDownListButton.gameObject);
		}
		m_infoItemMetaList.Clear();
		m_leftTitleLabel.text = $"({StringTable.GetStringTable(StringTable.TableData.STR_TABLE_SELECTED_CURRENT_ITEM)})";
		m_rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_TABLE_SELECTED_RESTORE_ITEM);
		m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_TABLE_SELECTED_RESTORE_ITEM);
		List<ElementCaseManager.ElementItemInfo> tmp_elementItemList = new List<ElementCaseManager.ElementItemInfo>();
		// GetSortFilterSetting returns null for categories it does not handle, and such a category
		// falls back to the unfiltered list.
		if (ElementCaseManager.inst.IsUseNewFilterSort && GetSortFilterSetting() != null)
		{
			ElementCaseManager.ElementItemInfo[] array = ElementCaseManager.inst.CreateElementItemFilterList(GetSortFilterSetting());
			tmp_elementItemList.AddRange(Array.ConvertAll(array, (ElementCaseManager.ElementItemInfo item) => item));
			if (m_NowCategory == ElementCaseManager.PullDownCategory.SORT_FILTER)
			{
				m_PullDownListButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_crystalSortFilterSettings);
			}
		}
		else
		{
			tmp_elementItemList.AddRange(Array.ConvertAll(ElementCaseManager.inst.ElementItemList, (ElementCaseManager.ElementItemInfo item) => item));
		}
		// Moves the manager's currently selected element item to the front by itemUniqueNo, so it
		// heads page 1. SelectElementItem is dereferenced here for every entry.
		ElementCaseManager.ElementItemInfo findInfo = tmp_elementItemList.Find((ElementCaseManager.ElementItemInfo obj) => obj.itemUniqueNo == ElementCaseManager.inst.SelectElementItem.itemUniqueNo);
		if (findInfo != null)
		{
			tmp_elementItemList.Remove(findInfo);
			tmp_elementItemList.Insert(0, findInfo);
		}
		m_infoItemMetaList.Clear();
		m_infoItemMetaList.AddRange(tmp_elementItemList.ConvertAll((ElementCaseManager.ElementItemInfo item) => (object)item));
		m_backEventSkip = true;
		// If the list shrank, NowPage is clamped to the new last page. For example, page 3 becomes
		// page 2 when the items now fit on two pages.
		m_BarPageCtrl.CalcMaxPage(m_infoItemMetaList.Count, ElementCaseManager.DISP_MAX);
		if (m_BarPageCtrl.NowPage > m_BarPageCtrl.MaxPage)
		{
			m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;
		}
		// The back key stays blocked until the page has been fully rebuilt.
		yield return PageUpdateTask(m_BarPageCtrl.NowPage, isReInit);
		m_backEventSkip = false;
	}

	/// <summary>
	/// SORT_FILTER returns the shared user settings object itself. ALL, WEAPON, ARMOR and
	/// FIX_ELEMENT_SORT each build a fresh settings object. Any other category yields null.
	/// </summary>
	private ItemSortFilterWindow.SortFilterSettings GetSortFilterSetting()
	{
		ItemSortFilterWindow.SortFilterSettings sortFilterSettings = null;
		if (m_NowCategory == ElementCaseManager.PullDownCategory.SORT_FILTER)
		{
			sortFilterSettings = m_crystalSortFilterSettings;
		}
		else if (m_NowCategory == ElementCaseManager.PullDownCategory.ALL)
		{
			sortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
			sortFilterSettings.SetFilterAllON();
		}
		else if (m_NowCategory == ElementCaseManager.PullDownCategory.WEAPON)
		{
			sortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
			sortFilterSettings.SetFilterAllOFF();
			sortFilterSettings.WeaponFilterFlg = true;
		}
		else if (m_NowCategory == ElementCaseManager.PullDownCategory.ARMOR)
		{
			sortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
			sortFilterSettings.SetFilterAllOFF();
			sortFilterSettings.ClothFilterFlg = true;
		}
		else if (m_NowCategory == ElementCaseManager.PullDownCategory.FIX_ELEMENT_SORT)
		{
			sortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
			sortFilterSettings.SetFilterAllOFF();
			sortFilterSettings.WeaponFilterFlg = true;
			sortFilterSettings.ClothFilterFlg = true;
			sortFilterSettings.SortMode = ItemSortFilterWindow.SortFilterSettings.SortKind.FixElement_Asc;
		}
		return sortFilterSettings;
	}

	private void PageUpdate(int page)
	{
		// Page changes from the page control never hold the scroll position or the selected row.
		StartCoroutine(PageUpdateTask(page));
	}

	private IEnumerator PageUpdateTask(int page, bool scrollHold = false)
	{
		// Offset of the page's first entry, e.g. page 2 with DISP_MAX 10 starts at index 10.
		int tmp_add_index = (page - 1) * ElementCaseManager.DISP_MAX;
		// The scroll value is read before the bars are destroyed so that scrollHold can restore
		// it.
		float prevScroll = m_ScrollBarPanel.ScrollBar.scrollValue;
		m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();
		CommonUtilBase.CreateConnectDialog();
		m_backEventSkip = true;
		// First pass: entries missing their weapon or clothing details are fetched one request at
		// a time, under the connect dialog, before any bar is built.
		for (int i = 0; i < ElementCaseManager.DISP_MAX; i++)
		{
			int tmp_index = i + tmp_add_index;
			if (tmp_index >= m_infoItemMetaList.Count)
			{
				break;
			}
			object tmp_metaInfo = m_infoItemMetaList[tmp_index];
			if (tmp_metaInfo is ElementCaseManager.ElementItemInfo)
			{
				ElementCaseManager.ElementItemInfo tmp_crystalItemInfo = tmp_metaInfo as ElementCaseManager.ElementItemInfo;
				// Entries with ItemNo 0 are skipped. Only entries flagged isEmptyItemInfo are
				// fetched.
				if (tmp_crystalItemInfo != null && tmp_crystalItemInfo.ItemNo != 0 && tmp_crystalItemInfo.isEmptyItemInfo)
				{
					yield return ElementCaseManager.inst.GetItemUniqueInfo(delegate(bool enable, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket)
					{
						// The packets are stored only when enable is true. On failure the bar is
						// shown without the unique info.
						if (enable)
						{
							tmp_crystalItemInfo.WeaponInfo = wepPacket;
							tmp_crystalItemInfo.ClothInfo = clothPacket;
						}
					}, tmp_crystalItemInfo.Bag.Value);
				}
			}
			else
			{
				if (!(tmp_metaInfo is ElementCaseManager.CostItemInfo))
				{
					continue;
				}
				ElementCaseManager.CostItemInfo tmp_costItemInfo = tmp_metaInfo as ElementCaseManager.CostItemInfo;
				if (tmp_costItemInfo != null && tmp_costItemInfo.Bag.Value.itemNo != 0 && tmp_costItemInfo.WeaponInfo == null && tmp_costItemInfo.ClothInfo == null)
				{
					yield return ElementCaseManager.inst.GetItemUniqueInfo(delegate(bool enable, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket)
					{
						if (enable)
						{
							tmp_costItemInfo.WeaponInfo = wepPacket;
							tmp_costItemInfo.ClothInfo = clothPacket;
						}
					}, tmp_costItemInfo.Bag.Value);
				}
			}
		}
		m_backEventSkip = false;
		CommonUtilBase.DeleteConnectDialog();
		// Second pass: only ElementItemInfo entries get bars, and i is passed as the row index
		// used in the bar's name.
		if (m_infoItemMetaList.Count > 0)
		{
			for (int i = 0; i < ElementCaseManager.DISP_MAX; i++)
			{
				int tmp_index2 = i + tmp_add_index;
				if (tmp_index2 >= m_infoItemMetaList.Count)
				{
					break;
				}
				object tmp_metaInfo2 = m_infoItemMetaList[tmp_index2];
				if (!(tmp_metaInfo2 is ElementCaseManager.ElementItemInfo))
				{
					continue;
				}
				ElementCaseManager.ElementItemInfo tmp_elementItemList = tmp_metaInfo2 as ElementCaseManager.ElementItemInfo;
				if (tmp_elementItemList != null)
				{
					CreateElementBar(tmp_elementItemList, i);
				}
			}
			if (m_BarList.Count > 0)
			{
				if (scrollHold)
				{
					// num is the page index of the previous selection. If that page is gone and
					// the selection was the page's first row, the last row is chosen instead. For
					// example, with DISP_MAX 10, index 20 on a list clamped back to page 2 gives
					// row 9.
					int num = m_selectIndex / ElementCaseManager.DISP_MAX;
					if (num != m_BarPageCtrl.NowPageAsIdx && m_selectIndex % ElementCaseManager.DISP_MAX == 0)
					{
						m_selectIndex = ElementCaseManager.DISP_MAX - 1;
					}
					else if (m_selectIndex >= m_infoItemMetaList.Count)
					{
						// When the selection ran past the end of the list, the row before it is
						// used instead, e.g. index 7 in a 7-item list gives row 6.
						m_selectIndex = (m_selectIndex - 1) % ElementCaseManager.DISP_MAX;
					}
					ClickBar(m_BarList[m_selectIndex % ElementCaseManager.DISP_MAX]);
					// The old scroll value is restored unless barSize is 1, meaning every bar fits
					// on screen. In that case the scroll resets to 0.
					m_ScrollBarPanel.ScrollBar.scrollValue = ((!(m_ScrollBarPanel.ScrollBar.barSize == 1f)) ? prevScroll : 0f);
				}
				else
				{
					// Without scrollHold the first bar is selected, which on page 1 is the
					// manager's selected item.
					ClickBar(m_BarList[0]);
				}
			}
		}
		else
		{
			ClickNullBar();
		}
		// Focus is rebuilt on every run because the bars were replaced.
		SetFocus();
		m_ScrollBarPanel.ScrollBar.ForceUpdate();
	}

	/// <summary>
	/// Builds one bar for a cost item and adds it to m_BarList once it has been created. Clothing
	/// info is not applied when itemsubKind is 4.
	/// </summary>
	private void CreateCostItemBar(ElementCaseManager.CostItemInfo costItemInfo, int bar_index)
	{
		m_ScrollBarPanel.CreateAndSetBar((ItemBarBase bar, int idx) => {
			bar.SetItem(costItemInfo.Bag.Value);
			if (costItemInfo.WeaponInfo != null)
			{
				bar.SetWeaponUniqueInfo(costItemInfo.Bag.Value, costItemInfo.WeaponInfo);
			}
			else if (costItemInfo.ClothInfo != null && costItemInfo.ItemElement.itemsubKind != 4)
			{
				bar.SetClothUniqueInfo(costItemInfo.Bag.Value, costItemInfo.ClothInfo);
			}
			bar.gameObject.AddComponent<ElementCaseCostItemInfoBar>().CostItemInfo = costItemInfo;
			// Prefixes the row index to the object name, e.g. "3:" followed by the original name.
			bar.gameObject.name = bar_index + ":" + bar.gameObject.name;
			// If this bar's unique number matches the current selection, it gets the selected
			// color again after a rebuild.
			if (m_selectItemInfo != null && m_selectItemInfo.Bag.HasValue && m_selectItemInfo.Bag.Value.itemUniqueNo == costItemInfo.ElementCaseItemInfo.Bag.Value.itemUniqueNo)
			{
				bar.ChangeSelectColor();
			}
		}, delegate(List<ItemBarBase> list)
		{
			m_BarList.AddRange(list.ToArray());
		}, 1, ItemBarBase.ResPath, this);
	}

	private void CreateElementBar(ElementCaseManager.ElementItemInfo elementItemInfo, int bar_index)
	{
		m_ScrollBarPanel.CreateAndSetBar((ItemBarBase bar, int idx) => {
			bar.SetItem(elementItemInfo.Bag.Value);
			if (elementItemInfo.WeaponInfo != null)
			{
				bar.SetWeaponUniqueInfo(elementItemInfo.Bag.Value, elementItemInfo.WeaponInfo);
			}
			else if (elementItemInfo.ClothInfo != null && elementItemInfo.ItemElement.itemsubKind != 4)
			{
				bar.SetClothUniqueInfo(elementItemInfo.Bag.Value, elementItemInfo.ClothInfo);
			}
			bar.gameObject.name = bar_index + ":" + bar.gameObject.name;
			bar.gameObject.AddComponent<ElementItemInfoBar>().ElementItemInfo = elementItemInfo;
			// Applies the element-case item state to the bar after the item and its unique info
			// are set.
			ElementCaseUtil.ChangeElementBar(bar, elementItemInfo.ElementCaseItemInfo);
			if (m_selectItemInfo != null && m_selectItemInfo.Bag.HasValue && m_selectItemInfo.Bag.Value.itemUniqueNo == elementItemInfo.itemUniqueNo)
			{
				bar.ChangeSelectColor();
			}
		}, delegate(List<ItemBarBase> list)
		{
			m_BarList.AddRange(list.ToArray());
		}, 1, ItemBarBase.ResPath, this);
	}

	/// <summary>
	/// Only bars that carry an ElementItemInfoBar component are accepted. Other bars leave the
	/// selection unchanged.
	/// </summary>
	private void ClickBar(ItemBarBase selectBar)
	{
		if (selectBar == null)
		{
			return;
		}
		ElementCaseManager.ElementCaseItemInfo elementCaseItemInfo = null;
		ElementItemInfoBar component = selectBar.GetComponent<ElementItemInfoBar>();
		if (component != null)
		{
			elementCaseItemInfo = component.ElementItemInfo.ElementCaseItemInfo;
		}
		if (elementCaseItemInfo == null)
		{
			return;
		}
		int instanceID = selectBar.GetInstanceID();
		for (int i = 0; i < m_BarList.Count; i++)
		{
			m_BarList[i].ChangeNormalColor();
			if (m_BarList[i].GetInstanceID() == instanceID)
			{
				// For example, row 4 on page index 2 with DISP_MAX 10 gives m_selectIndex 24.
				m_selectIndex = i + m_BarPageCtrl.NowPageAsIdx * ElementCaseManager.DISP_MAX;
			}
		}
		selectBar.ChangeSelectColor();
		m_itemBarBaseObject.NormalMode();
		m_itemBarBaseObject.SetItem(elementCaseItemInfo.Bag.Value);
		if (elementCaseItemInfo.WeaponInfo != null)
		{
			m_itemBarBaseObject.SetWeaponUniqueInfo(elementCaseItemInfo.Bag.Value, elementCaseItemInfo.WeaponInfo);
		}
		else if (elementCaseItemInfo.ClothInfo != null && elementCaseItemInfo.ItemElement.itemsubKind != 4)
		{
			m_itemBarBaseObject.SetClothUniqueInfo(elementCaseItemInfo.Bag.Value, elementCaseItemInfo.ClothInfo);
		}
		ElementCaseUtil.ChangeElementBar(m_itemBarBaseObject, elementCaseItemInfo);
		// The description comes from the full item together with the character and item-status
		// packets held by the manager.
		ItemDescription.ItemDescInfo itemDescInfo = ItemDescription.CreateDescription(elementCaseItemInfo.ToFullItem(), ElementCaseManager.inst.ChrStatPacket, ElementCaseManager.inst.ItemStatusListPacket, true);
		m_itemDescPanel.DescText = itemDescInfo.desc + "\n";
		m_selectItemInfo = elementCaseItemInfo;
		// The OK button is shown only while an item is selected.
		m_okButtonLabel.transform.parent.gameObject.SetActive(true);
	}

	/// <summary>
	/// Used when the list is empty: clears the preview and selection, shows one placeholder bar
	/// with the no-item text, and hides OK.
	/// </summary>
	private void ClickNullBar()
	{
		m_itemBarBaseObject.NoItemMode();
		m_itemDescPanel.DescText = string.Empty;
		m_selectItemInfo = null;
		m_ScrollBarPanel.CreateAndSetBar(delegate(ItemBarBase bar, int idx)
		{
		}, delegate(List<ItemBarBase> list)
		{
			if (list.Count > 0)
			{
				list[0].NoItemModeAndSetText(StringTable.GetStringTable(StringTable.TableData.STR_TABLE_WD_ERR_INV_NOITEM));
			}
			m_ScrollBarPanel.ScrollReset();
		}, 1, ItemBarBase.ResPath, this);
		m_okButtonLabel.transform.parent.gameObject.SetActive(false);
	}

	private IEnumerator ClickOK()
	{
		if (m_selectItemInfo == null)
		{
			yield break;
		}
		m_backEventSkip = true;
		// The panel is hidden and the back key blocked while the take-out request runs.
		base.gameObject.SetActive(false);
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
		InventoryListResponsePacket.Bag selectBag = m_selectItemInfo.Bag.Value;
		// Requests one unit of the selected item by its unique number, sent to the BAG inventory.
		// The result is taken from the callback.
		yield return CommonApi.ElementCaseOutStart(delegate(ServerApiResult arg1)
		{
			result = arg1;
		}, selectBag.itemUniqueNo, 1, InventoryType.BAG);
		CommonUtilBase.DeleteConnectDialog();
		string title = StringTable.GetStringTable(StringTable.TableData.STR_TABLE_SELECTED_RESTORE_ITEM);
		string msg = StringTable.GetStringTable(StringTable.TableData.STR_TABLE_SELECTED_RESTORE_ITEM_MSG);
		switch (result)
		{
		// ERR_CRYSTAL_LOCK leads to the restore message, a shortcut refresh, the quest target
		// update and a state change to ReInitNpcRestoreItemSelect. The panel stays hidden.
		case ServerApiResult.ERR_CRYSTAL_LOCK:
			UGUI.InformTextWindow.ShowText(msg, isDuplicationCheck: true);
			CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
			base.gameObject.SetActive(value: false);
			SceneManager.questProgressManager.SetTargetItemInfo(m_selectItemInfo.Bag.Value.itemNo, m_selectItemInfo.Bag.Value.itemCount);
			ReInitNpcRestoreWindow();
			break;
		// For the two full-inventory results and any other result, the panel reappears and the
		// back key is unblocked once the OK dialog is closed.
		case ServerApiResult.ERR_INV_FULL:
		case ServerApiResult.ERR_JEWEL_FULL:
			msg = StringTable.GetStringTable(StringTable.TableData.STR_TABLE_WD_INV_FULL);
			OkWindowExec.Create(delegate
			{
				m_backEventSkip = false;
				base.gameObject.SetActive(value: true);
			}, title, msg);
			break;
		default:
			msg = StringTable.SystemUI1;
			OkWindowExec.Create(delegate
			{
				m_backEventSkip = false;
				base.gameObject.SetActive(value: true);
			}, title, msg);
			break;
		}
	}

	/// <summary>
	/// Resets to page 1 before the manager returns to the NpcMain state.
	/// </summary>
	private void WindowClose()
	{
		PageReset();
		ElementCaseManager.inst.ChangeState(ElementCaseManager.State.NpcMain);
	}

	private void ReInitNpcRestoreWindow()
	{
		ElementCaseManager.inst.ChangeState(ElementCaseManager.State.ReInitNpcRestoreItemSelect);
	}

	public override void OnChildClick(UnityEngine.GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Dispatches on the clicked object's name. Unity stops coroutines owned by an object that is
	/// deactivated, and ClickOK deactivates this panel, so it is started through CommonUtilBase
	/// instead of this component.
	/// </summary>
	private IEnumerator OnClickTask(UnityEngine.GameObject component)
	{
		switch (component.name)
		{
		case "CloseButton":
			WindowClose();
			break;
		case "OKButton":
			CommonUtilBase.StartCoroutine(ClickOK());
			break;
		}
		ItemBarBase tmp_selectBar;
		if ((tmp_selectBar = component.GetComponent<ItemBarBase>()) != null)
		{
			ClickBar(tmp_selectBar);
		}
		yield break;
	}

	/// <summary>
	/// Hides the panel while the sort/filter window is open. When the window closes, the panel
	/// reappears and the list is rebuilt.
	/// </summary>
	public void SortFilterClick()
	{
		ItemSortFilterWindow.SortFilterSettings settings = null;
		SortFilterUtil.ItemSortFilterUI ui = SortFilterUtil.ItemSortFilterUI.None;
		settings = m_crystalSortFilterSettings;
		ui = SortFilterUtil.ItemSortFilterUI.ElementCase_Element;
		base.gameObject.SetActive(value: false);
		ItemSortFilterWindow.CreateCrystalCase(delegate(ItemSortFilterWindow.SortFilterSettings ret)
		{
			base.gameObject.SetActive(true);
			ChangeSortFilter(ret);
		}, settings, ui);
	}

	/// <summary>
	/// The settings returned by the window are not read here. InitInfo reloads the saved settings
	/// through SortFilterUtil.
	/// </summary>
	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		ItemSortFilterWindow.SortFilterSettings sortFilterSettings = null;
		sortFilterSettings = m_crystalSortFilterSettings;
		StartCoroutine(InitInfo(false));
	}

	public void PageReset()
	{
		m_BarPageCtrl.NowPage = 1;
	}

	/// <summary>
	/// The back key closes the panel only while no async work is running.
	/// </summary>
	public override void OnBackKey()
	{
		if (!m_backEventSkip)
		{
			WindowClose();
		}
	}

	/// <summary>
	/// Cursor order: pull-down (only with the new filter sort), item bars, page control,
	/// description panel, close button, OK button.
	/// </summary>
	public UnityEngine.GameObject[] GetFocusObjList()
	{
		List<UnityEngine.GameObject> list = new List<UnityEngine.GameObject>();
		if (ElementCaseManager.inst.IsUseNewFilterSort)
		{
			list.AddRange(m_PullDownListButton.GetFocusObjList());
		}
		foreach (ItemBarBase m_BarList in this.m_BarList)
		{
			list.Add(m_BarList.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		list.AddRange(m_itemDescPanel.GetFocusObjList());
		list.Add(m_closeButtonLabel.transform.parent.gameObject);
		list.Add(m_okButtonLabel.transform.parent.gameObject);
		return list.ToArray();
	}

	/// <summary>
	/// Pressing submit on an item bar moves the cursor to the OK button without scrolling.
	/// </summary>
	private void SetFocus()
	{
		if (m_focusCom != null)
		{
			UnityEngine.Object.Destroy(m_focusCom.gameObject);
		}
		UIFocusableComponent uIFocusableComponent = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		uIFocusableComponent.onSubmitKeyAction = delegate(UnityEngine.GameObject obj)
		{
			if (obj != null && obj.GetComponent<ItemBarBase>() != null)
			{
				uIFocusableComponent.SelectObject(m_okButtonLabel.transform.parent.gameObject, isScroll: false);
			}
		};
		m_focusCom = uIFocusableComponent;
	}
}
