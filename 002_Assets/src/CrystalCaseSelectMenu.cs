/*
 * Runs the crystal case list screen: it builds one mixed list of crystal entries, an optional
 * empty-slot entry and an optional expand entry, pages through it, and turns clicks into state
 * changes on CrystalCaseManager.inst. InitInfo fills m_CrystalItemMetaList, then PageUpdate starts
 * PageUpdateTask, which fetches missing unique info for the page, creates one bar per entry and
 * rebuilds keyboard focus. Bars carry a CrystalItemInfoBar so OnClickTask can tell what was
 * clicked. m_backEventSkip is raised during async work and while child windows are open, so the
 * back key cannot close the menu mid-operation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrystalCaseSelectMenu : UiPanelControl
{
	/// <summary>
	/// Marker entry for the "expand capacity" row; only its type is checked, so the property
	/// carries no meaning.
	/// </summary>
	private class ExpandInfo
	{
		public int dummy { get; set; }
	}

	/// <summary>
	/// Npc shows an empty slot and an expand row, ItemUse shows only the empty slot, and Main shows
	/// only the expand row and a detail view of the clicked crystal.
	/// </summary>
	public enum MenuMode
	{
		Npc,
		Main,
		ItemUse
	}

	[SerializeField]
	private UILabel m_leftTitleLabel;

	[SerializeField]
	private UILabel m_rightTitleLabel;

	[SerializeField]
	private UILabel m_closeButtonLabel;

	[SerializeField]
	private UILabel m_amountLabel;

	[SerializeField]
	private UILabel m_descMessageButtonLabel;

	[SerializeField]
	private ItemDescPanel m_itemDescPanel;

	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private UIButton m_descMessageButton;

	[SerializeField]
	private UITextButton m_detailButton;

	[SerializeField]
	private UITextButton m_synthesisButton;

	[SerializeField]
	private GameObject m_descMessageButton2;

	[SerializeField]
	private GameObject m_buttonMode1;

	[SerializeField]
	private GameObject m_buttonMode2;

	[SerializeField]
	private GameObject m_synthesisMode;

	[SerializeField]
	private GameObject m_detailMode;

	[SerializeField]
	private ItemBarBase m_itemBar;

	[SerializeField]
	private ItemDescPanel m_detailDescPanel;

	[SerializeField]
	private PullDownListButton m_PullDownListButton;

	/// <summary>
	/// Holds CrystalItemInfo and ExpandInfo objects in display order, so paging works on one index
	/// range for both kinds.
	/// </summary>
	private List<object> m_CrystalItemMetaList = new List<object>();

	/// <summary>
	/// Set after bars are built and consumed in the next Update, so the scroll position is reset
	/// after the new bars exist.
	/// </summary>
	private bool m_scrollBarReset;

	private bool m_backEventSkip;

	/// <summary>
	/// Receives the chosen entry just before the manager switches to a crystallize or restore
	/// selection state.
	/// </summary>
	private Action<CrystalCaseManager.CrystalItemInfo> m_Result;

	private List<ItemBarBase> m_BarList = new List<ItemBarBase>();

	private MenuMode m_MenuMode;

	private UIFocusableComponent m_focusCom;

	private ItemSortFilterWindow.SortFilterSettings m_crystalSortFilterSettings;

	private CrystalCaseManager.PullDownCategory m_NowCategory;

	private OkWindowExec m_okWindow;

	/// <summary>
	/// Instantiates the menu prefab under the UI root and stores the callback; InitInfo must still
	/// be started by the caller to fill the list.
	/// </summary>
	public static CrystalCaseSelectMenu Create(Action<CrystalCaseManager.CrystalItemInfo> in_result)
	{
		CrystalCaseSelectMenu component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CrystalCase/CrystalCaseSelectMenu").GetComponent<CrystalCaseSelectMenu>();
		component.m_Result = in_result;
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		// Attaching UiComponentControl with panelControll set to this routes these buttons' clicks
		// to OnChildClick, where they are matched by GameObject name.
		m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_descMessageButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_detailButton.SetPanelControl(this);
		m_synthesisButton.SetPanelControl(this);
		m_descMessageButton2.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_leftTitleLabel.text = StringTable.GetStringTable(4498u);
		m_rightTitleLabel.text = StringTable.GetStringTable(4499u);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData._0_close);
		m_amountLabel.text = string.Empty;
		m_descMessageButtonLabel.text = StringTable.GetStringTable(4529u);
		m_detailButton.label_text = StringTable.GetStringTable(4531u);
		m_synthesisButton.label_text = StringTable.GetStringTable(4532u);
		m_itemBar.NormalMode();
		// Page changes from the pager call PageUpdate with the new page number.
		m_BarPageCtrl.UpdateFunc = PageUpdate;
		m_crystalSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
		m_NowCategory = CrystalCaseManager.PullDownCategory.ALL;
	}

	private void Start()
	{
		// The pull-down is only set up when the new filter/sort is on; otherwise InitInfo destroys
		// it.
		if (CrystalCaseManager.inst.IsUseNewFilterSort)
		{
			List<string> list = new List<string>();
			foreach (string value in CrystalCaseManager.inst.CatNameDic.Values)
			{
				list.Add(value);
			}
			m_PullDownListButton.Init(list, delegate(string str)
			{
				// Maps the picked label back to its category by searching the name dictionary; a
				// label with no match falls back to ALL.
				CrystalCaseManager.PullDownCategory key = CrystalCaseManager.PullDownCategory.ALL;
				foreach (KeyValuePair<CrystalCaseManager.PullDownCategory, string> enumerable in CrystalCaseManager.inst.CatNameDic.GetEnumerable())
				{
					if (enumerable.Value == str)
					{
						key = enumerable.Key;
						break;
					}
				}
				m_NowCategory = key;
				// The sort/filter entry opens the filter window, whose result reruns InitInfo; any
				// other category rebuilds the list at once.
				if (m_NowCategory == CrystalCaseManager.PullDownCategory.SORT_FILTER)
				{
					SortFilterClick();
				}
				else
				{
					StartCoroutine(InitInfo(m_MenuMode));
				}
			});
			m_PullDownListButton.PermitSameSelect = true;
		}
	}

	private void Update()
	{
		if (m_scrollBarReset)
		{
			m_scrollBarReset = false;
			m_ScrollBarPanel.ScrollBar.scrollValue = 0f;
			m_ScrollBarPanel.ScrollBar.ForceUpdate();
		}
	}

	/// <summary>
	/// Runs to completion in one step; it is a coroutine only so callers can start it with
	/// StartCoroutine.
	/// </summary>
	public IEnumerator InitInfo(MenuMode mode)
	{
		if (CrystalCaseManager.inst.IsUseNewFilterSort)
		{
			// Settings are reloaded from storage on each rebuild, so the pull-down label reflects
			// the last saved filter.
			m_crystalSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.CrystalCase_Crystallize);
			if (m_NowCategory == CrystalCaseManager.PullDownCategory.SORT_FILTER)
			{
				m_PullDownListButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_crystalSortFilterSettings);
			}
		}
		else if (m_PullDownListButton != null)
		{
			UnityEngine.Object.Destroy(m_PullDownListButton.gameObject);
		}
		m_buttonMode2.SetActive(mode == MenuMode.Main);
		// Exactly one of the two button sets is active: set 2 in Main mode, set 1 otherwise.
		m_buttonMode1.SetActive(!m_buttonMode2.activeSelf);
		m_synthesisMode.SetActive(true);
		m_detailMode.SetActive(false);
		m_MenuMode = mode;
		// Blocks the back key while the list is rebuilt; cleared at the end of this method.
		m_backEventSkip = true;
		m_itemDescPanel.DescText = CrystalCaseManager.inst.GetTotalAddStatusString();
		m_itemDescPanel.DescText += CrystalCaseManager.inst.GetSoulGemTotalAddStatusString();
		m_amountLabel.text = StringTable.GetStringTable(4501u);
		// Appends "count/capacity", e.g. 7 stored crystals in a 10-slot case gives " 7/10".
		m_amountLabel.text += $" {CrystalCaseManager.inst.CrystalItemList.Length}/{CrystalCaseManager.inst.CrystalItemListCapacity}";
		m_CrystalItemMetaList.Clear();
		// m_MenuMode already equals mode here, so this is true for Npc and ItemUse; the empty-slot
		// entry only appears while the case is not full.
		if (mode == MenuMode.Npc || m_MenuMode == MenuMode.ItemUse)
		{
			if (CrystalCaseManager.inst.CrystalItemList.Length < CrystalCaseManager.inst.CrystalItemListCapacity)
			{
				m_CrystalItemMetaList.Add(new CrystalCaseManager.CrystalItemInfo());
			}
		}
		// Category to settings: SORT_FILTER uses the saved settings, ALL turns every filter on,
		// WEAPON and ARMOR turn everything off except the weapon or cloth flag; any other category
		// leaves settings null and shows the unfiltered list.
		if (CrystalCaseManager.inst.IsUseNewFilterSort)
		{
			ItemSortFilterWindow.SortFilterSettings sortFilterSettings = null;
			if (m_NowCategory == CrystalCaseManager.PullDownCategory.SORT_FILTER)
			{
				sortFilterSettings = m_crystalSortFilterSettings;
			}
			else if (m_NowCategory == CrystalCaseManager.PullDownCategory.ALL)
			{
				sortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
				sortFilterSettings.SetFilterAllON();
			}
			else if (m_NowCategory == CrystalCaseManager.PullDownCategory.WEAPON)
			{
				sortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
				sortFilterSettings.SetFilterAllOFF();
				sortFilterSettings.WeaponFilterFlg = true;
			}
			else if (m_NowCategory == CrystalCaseManager.PullDownCategory.ARMOR)
			{
				sortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
				sortFilterSettings.SetFilterAllOFF();
				sortFilterSettings.ClothFilterFlg = true;
			}
			if (sortFilterSettings != null)
			{
				CrystalCaseManager.CrystalItemInfo[] array = CrystalCaseManager.inst.CreateCrystalItemFilterList(sortFilterSettings);
				m_CrystalItemMetaList.AddRange(array);
			}
			else
			{
				m_CrystalItemMetaList.AddRange(CrystalCaseManager.inst.CrystalItemList);
			}
		}
		else
		{
			m_CrystalItemMetaList.AddRange(CrystalCaseManager.inst.CrystalItemList);
		}
		// True for Npc and Main; the expand row is added last and only while capacity is below the
		// extend limit.
		if (mode == MenuMode.Npc || m_MenuMode == MenuMode.Main)
		{
			if (CrystalCaseManager.inst.CrystalItemListCapacity < CrystalCaseUtil.GetCrystalCaseLimitExtend())
			{
				m_CrystalItemMetaList.Add(new ExpandInfo());
			}
		}
		// Page count comes from the combined list size, so the empty-slot and expand rows take up
		// page space too.
		m_BarPageCtrl.CalcMaxPage(m_CrystalItemMetaList.Count, CrystalCaseManager.DISP_MAX);
		m_BarPageCtrl.NowPage = 1;
		PageUpdate(1);
		m_backEventSkip = false;
		yield break;
	}

	private void PageUpdate(int page)
	{
		StartCoroutine(PageUpdateTask(page));
	}

	private IEnumerator PageUpdateTask(int page)
	{
		// Pages are 1-based; with a DISP_MAX of 10, page 3 gives offset 20 and covers indices 20
		// to 29, stopping early at the list end.
		int offset = (page - 1) * CrystalCaseManager.DISP_MAX;
		// All old bars are destroyed and m_BarList is emptied before new ones are added by the
		// creation callbacks.
		m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();
		CommonUtilBase.CreateConnectDialog();
		m_backEventSkip = true;
		// First pass: for stored crystals whose unique info is not loaded yet, request it from the
		// manager one entry at a time while the connect dialog is shown; the info is only stored
		// when the request reports success.
		for (int i = 0; i < CrystalCaseManager.DISP_MAX; i++)
		{
			int index = i + offset;
			if (index >= m_CrystalItemMetaList.Count)
			{
				break;
			}
			if (!(m_CrystalItemMetaList[index] is CrystalCaseManager.CrystalItemInfo crystalItemInfo))
			{
				continue;
			}
			if (crystalItemInfo.ItemNo != 0 && crystalItemInfo.isEmptyItemInfo)
			{
				yield return CrystalCaseManager.inst.GetItemUniqueInfo(delegate(bool enable, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket)
				{
					if (enable)
					{
						crystalItemInfo.WeaponInfo = wepPacket;
						crystalItemInfo.ClothInfo = clothPacket;
					}
				}, crystalItemInfo.Bag.Value, null);
			}
		}
		m_backEventSkip = false;
		CommonUtilBase.DeleteConnectDialog();
		// Second pass builds bars in list order; j is the bar's position on the page and is
		// written into the bar's name.
		for (int j = 0; j < CrystalCaseManager.DISP_MAX; j++)
		{
			int index2 = j + offset;
			if (index2 >= m_CrystalItemMetaList.Count)
			{
				break;
			}
			if (m_CrystalItemMetaList[index2] is CrystalCaseManager.CrystalItemInfo crystalItemInfo2)
			{
				// ItemNo 0 marks the empty-slot entry and gets a "null" bar instead of an item
				// bar.
				if (crystalItemInfo2.ItemNo == 0)
				{
					CreateNullBar(crystalItemInfo2, j);
				}
				else
				{
					CreateCrystalBar(crystalItemInfo2, j);
				}
			}
			if (m_CrystalItemMetaList[index2] is ExpandInfo)
			{
				CreateExpandBar(j);
			}
		}
		// Focus is rebuilt after the bars exist so the new bars are included in the cursor order.
		m_scrollBarReset = true;
		SetFocus();
	}

	/// <summary>
	/// Builds one item bar showing either weapon or cloth unique info, prefixes its name with "1:"
	/// and attaches the entry so a click can find it.
	/// </summary>
	private void CreateCrystalBar(CrystalCaseManager.CrystalItemInfo crystalItemInfo, int bar_index)
	{
		m_ScrollBarPanel.CreateAndSetBar(delegate(ItemBarBase bar, int idx)
		{
			bar.SetItem(crystalItemInfo.Bag.Value);
			bar.SetItemIconEnable(isEnable: true);
			if (crystalItemInfo.WeaponInfo != null)
			{
				bar.SetWeaponUniqueInfo(crystalItemInfo.Bag.Value, crystalItemInfo.WeaponInfo);
			}
			else if (crystalItemInfo.ClothInfo != null && crystalItemInfo.ItemElement.itemsubKind != 4)
			{
				bar.SetClothUniqueInfo(crystalItemInfo.Bag.Value, crystalItemInfo.ClothInfo);
			}
			bar.gameObject.name = "1:" + bar_index + ":" + bar.gameObject.name;
			bar.gameObject.AddComponent<CrystalItemInfoBar>().CrystalItemInfo = crystalItemInfo;
			CrystalCaseUtil.ChangeCrystallizeBar(bar, crystalItemInfo.CrystalCaseItemInfo);
		}, delegate(List<ItemBarBase> list)
		{
			m_BarList.AddRange(list.ToArray());
		}, 1, ItemBarBase.ResPath, this);
		// In Main mode the first bar in m_BarList is clicked after each crystal bar is added, so
		// the detail view shows that bar without user input.
		if (m_MenuMode == MenuMode.Main && m_BarList.Count >= 1)
		{
			OnChildClick(m_BarList[0].gameObject);
		}
	}

	/// <summary>
	/// Bar for the empty-slot entry: text only, no icon, name prefix "0:", and the entry is
	/// attached so a click leads to crystallize selection.
	/// </summary>
	private void CreateNullBar(CrystalCaseManager.CrystalItemInfo crystalItemInfo, int bar_index)
	{
		m_ScrollBarPanel.CreateAndSetBar(delegate(ItemBarBase bar, int idx)
		{
			bar.NameLabel.text = StringTable.GetStringTable(4502u);
			bar.NameLabel.transform.localPosition = new Vector3(-138f, 12f, -1f);
			bar.gameObject.name = "0:" + bar_index + ":" + bar.gameObject.name;
			bar.gameObject.AddComponent<CrystalItemInfoBar>().CrystalItemInfo = crystalItemInfo;
			bar.SetItemIconEnable(isEnable: false);
		}, delegate(List<ItemBarBase> list)
		{
			m_BarList.AddRange(list.ToArray());
		}, 1, ItemBarBase.ResPath, this);
	}

	/// <summary>
	/// Bar for the expand row: highlighted text and key sprite, name prefix "2:", and a
	/// CrystalItemInfoBar of type Expand with no entry attached.
	/// </summary>
	private void CreateExpandBar(int bar_index)
	{
		m_ScrollBarPanel.CreateAndSetBar(delegate(ItemBarBase bar, int idx)
		{
			bar.NameLabel.text = "[FFFF00]" + StringTable.GetStringTable(4503u);
			bar.NameLabel.transform.localPosition = new Vector3(-111f, 12f, -1f);
			bar.KeySprite.transform.localPosition = new Vector3(-127f, 0f, -1f);
			bar.KeySprite.enabled = true;
			bar.gameObject.name = "2:" + bar_index + ":" + bar.gameObject.name;
			bar.SetItemIconEnable(isEnable: false);
			CrystalItemInfoBar crystalItemInfoBar = bar.gameObject.AddComponent<CrystalItemInfoBar>();
			crystalItemInfoBar.CrystalItemInfo = null;
			crystalItemInfoBar.Type = CrystalItemInfoBar.BarType.Expand;
		}, delegate(List<ItemBarBase> list)
		{
			m_BarList.AddRange(list.ToArray());
		}, 1, ItemBarBase.ResPath, this);
	}

	private void WindowClose()
	{
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.Close);
	}

	private void ChangeCrystallizeItemSelectWindow(CrystalCaseManager.CrystalItemInfo crystalItemInfo)
	{
		m_Result(crystalItemInfo);
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.NpcCrystallizeItemSelect);
	}

	/// <summary>
	/// Returns to the main state for the current mode; Npc and the other modes use different
	/// re-init states.
	/// </summary>
	private void ChangeReInitReInitMainWindow()
	{
		if (m_MenuMode == MenuMode.Npc)
		{
			CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.ReInitNpcMain);
		}
		else
		{
			CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.ReInitMainMenuMain);
		}
	}

	private void ChangeRestoreItemSelectWindow(CrystalCaseManager.CrystalItemInfo crystalItemInfo)
	{
		m_Result(crystalItemInfo);
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.NpcRestoreItemSelect);
	}

	/// <summary>
	/// Uses the bought expand item on the server; on success the menu is shown again and the
	/// manager re-inits the main window, otherwise an error dialog is shown whose text depends on
	/// the result code.
	/// </summary>
	private IEnumerator ItemUseTask(InventoryListResponsePacket.Bag bag)
	{
		CommonUtilBase.CreateConnectDialog();
		InventoryUseResponsePacket.Result res = InventoryUseResponsePacket.Result.OK;
		yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>(delegate(InventoryUseResponsePacket obj)
		{
			res = obj.inResult;
		}, new InventoryUseRequestPacket(bag.itemUniqueNo, true));
		CommonUtilBase.DeleteConnectDialog();
		if (res == InventoryUseResponsePacket.Result.OK)
		{
			m_backEventSkip = false;
			base.gameObject.SetActive(value: true);
			ChangeReInitReInitMainWindow();
			yield break;
		}
		string inText = StringTable.GetStringTable(324u);
		if (res == InventoryUseResponsePacket.Result.NG_MAX_EXPAND)
		{
			inText = StringTable.GetStringTable(340u);
		}
		OkWindowExec.Create(delegate
		{
			m_backEventSkip = false;
			base.gameObject.SetActive(value: true);
		}, StringTable.GetStringTable(313u), inText, opacity: true, multiOk: false);
	}

	/// <summary>
	/// Started through CommonUtilBase, so the click task does not run on this panel's own
	/// coroutines.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		CommonUtilBase.StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// While a message window reference is held, every click is ignored.
		if (m_okWindow != null)
		{
			yield break;
		}
		switch (component.name)
		{
		case "CloseButton":
			WindowClose();
			break;
		case "DescMessageButton":
			// The back key stays blocked until the description window closes.
			m_backEventSkip = true;
			m_okWindow = OkWindowExec.CreateLabelScrollMenu(delegate
			{
				m_backEventSkip = false;
			}, StringTable.GetStringTable(4529u), StringTable.GetStringTable(4500u));
			break;
		case "SynthesisButton":
			m_synthesisMode.SetActive(true);
			m_detailMode.SetActive(false);
			m_rightTitleLabel.text = StringTable.GetStringTable(4499u);
			break;
		case "DetailButton":
			m_synthesisMode.SetActive(false);
			m_detailMode.SetActive(true);
			m_rightTitleLabel.text = StringTable.GetStringTable(4498u);
			break;
		}
		// Bar clicks are handled after the name switch; only objects carrying a CrystalItemInfoBar
		// reach this part.
		CrystalItemInfoBar crystalBar = component.GetComponent<CrystalItemInfoBar>();
		if (crystalBar != null)
		{
			if (crystalBar.Type == CrystalItemInfoBar.BarType.CrystalItem)
			{
				if (m_MenuMode == MenuMode.Npc || m_MenuMode == MenuMode.ItemUse)
				{
					// In Npc and ItemUse modes the empty slot leads to crystallize selection and a
					// stored crystal to restore selection, each passing the entry through m_Result
					// first.
					if (crystalBar.CrystalItemInfo.ItemNo == 0)
					{
						ChangeCrystallizeItemSelectWindow(crystalBar.CrystalItemInfo);
					}
					else
					{
						ChangeRestoreItemSelectWindow(crystalBar.CrystalItemInfo);
					}
				}
				else if (m_MenuMode == MenuMode.Main)
				{
					CrystalCaseManager.CrystalItemInfo crystalItemInfo = crystalBar.CrystalItemInfo;
					if (crystalItemInfo != null)
					{
						// Main mode fills the detail panel and the preview bar from the clicked
						// entry, then highlights only that bar by resetting every bar's color
						// first.
						ItemDescription.ItemDescInfo itemDescInfo = ItemDescription.CreateDescription(crystalItemInfo.ToFullItem(), CrystalCaseManager.inst.ChrStatPacket, CrystalCaseManager.inst.ItemStatusListPacket, isFrontRandomValue: true);
						m_detailDescPanel.DescText = itemDescInfo.desc + "\n";
						m_itemBar.NormalMode();
						m_itemBar.SetItem(crystalItemInfo.Bag.Value);
						if (crystalItemInfo.WeaponInfo != null)
						{
							m_itemBar.SetWeaponUniqueInfo(crystalItemInfo.Bag.Value, crystalItemInfo.WeaponInfo);
						}
						else if (crystalItemInfo.ClothInfo != null && !crystalItemInfo.ItemElement.isAccessory)
						{
							m_itemBar.SetClothUniqueInfo(crystalItemInfo.Bag.Value, crystalItemInfo.ClothInfo);
						}
					}
					foreach (ItemBarBase bar in m_BarList)
					{
						bar.ChangeNormalColor();
					}
					ItemBarBase component2 = crystalBar.GetComponent<ItemBarBase>();
					if (component2 != null)
					{
						component2.ChangeSelectColor();
					}
				}
			}
			else if (crystalBar.Type == CrystalItemInfoBar.BarType.Expand)
			{
				// The first value of the limit-extend constant is parsed as the item number of the
				// expand item.
				string[] value = GlobalResources.instance.constData.Find(GameConstants.CRYSTALCASE_LIMIT_EXTEND_ITEM).value;
				ItemElement itemElement = GlobalResources.instance.itemData.find(int.Parse(value[0]));
				if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
				{
					// The menu hides itself during the purchase and comes back either in the buy
					// callback on failure or through ItemUseTask.
					m_backEventSkip = true;
					base.gameObject.SetActive(value: false);
					// Enforces about 3 seconds between expand uses: if the last use was 1 second
					// ago, the remaining span is 2 seconds and the task waits 2 seconds first.
					TimeSpan timeSpan = CrystalCaseManager.inst.ExpandItemUseTime.AddSeconds(3.0) - DateTime.Now;
					if (timeSpan.TotalSeconds > 0.0)
					{
						CommonUtilBase.CreateConnectDialog();
						float inSec = Mathf.Min(3f, (float)timeSpan.TotalSeconds);
						yield return new WaitForSeconds(inSec);
					}
					AcShopItemBuyMenu.Create(delegate(bool res, InventoryListResponsePacket.Bag bag)
					{
						CommonUtilBase.DeleteConnectDialog();
						if (res)
						{
							// The use time is recorded when the purchase succeeds, before the item
							// is used, so the next expand attempt is throttled from here.
							CrystalCaseManager.inst.ExpandItemUseTime = DateTime.Now;
							CommonUtilBase.StartCoroutine(ItemUseTask(bag));
						}
						else
						{
							m_backEventSkip = false;
							base.gameObject.SetActive(value: true);
						}
					}, itemElement.itemNo, IndividualWebItemBuyDialog.ProductSituationCodeType.inventory_expand, StringTable.GetStringTable(4498u));
				}
				else
				{
					// When the shop is ignored on this platform, only a message naming the expand
					// item is shown.
					yield return OkWindowExec.Create(delegate
					{
					}, StringTable.GetStringTable(4498u), string.Format(StringTable.GetStringTable(4504u), itemElement.jpName));
				}
			}
		}
	}

	/// <summary>
	/// Hides the menu while the filter window is open; the window's result is stored and InitInfo
	/// rebuilds the list.
	/// </summary>
	public void SortFilterClick()
	{
		base.gameObject.SetActive(value: false);
		ItemSortFilterWindow.CreateCrystalCase(delegate(ItemSortFilterWindow.SortFilterSettings ret)
		{
			base.gameObject.SetActive(value: true);
			ChangeSortFilter(ret);
		}, m_crystalSortFilterSettings, SortFilterUtil.ItemSortFilterUI.CrystalCase_Crystallize);
	}

	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		m_crystalSortFilterSettings = settings;
		StartCoroutine(InitInfo(m_MenuMode));
	}

	public override void OnBackKey()
	{
		if (!m_backEventSkip)
		{
			WindowClose();
		}
	}

	/// <summary>
	/// Builds the cursor order: pull-down (when in use), bars in page order, pager, fixed buttons,
	/// then both description panels.
	/// </summary>
	public GameObject[] GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		if (CrystalCaseManager.inst.IsUseNewFilterSort)
		{
			list.AddRange(m_PullDownListButton.GetFocusObjList());
		}
		foreach (ItemBarBase mBar in m_BarList)
		{
			list.Add(mBar.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		list.Add(m_closeButtonLabel.transform.parent.gameObject);
		list.Add(m_descMessageButton.gameObject);
		list.Add(m_detailButton.gameObject);
		list.Add(m_synthesisButton.gameObject);
		list.Add(m_descMessageButton2.gameObject);
		list.AddRange(m_itemDescPanel.GetFocusObjList());
		list.AddRange(m_detailDescPanel.GetFocusObjList());
		return list.ToArray();
	}

	private void SetFocus()
	{
		// The new focus component is created before the old one is destroyed, so focus is never
		// left without a component.
		UIFocusableComponent uIFocusableComponent = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		if (m_focusCom != null)
		{
			UnityEngine.Object.Destroy(m_focusCom.gameObject);
		}
		m_focusCom = uIFocusableComponent;
	}
}
