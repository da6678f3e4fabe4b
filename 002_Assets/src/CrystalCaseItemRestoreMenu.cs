/*
 * Builds a paged list of crystal case items, lets the player pick one, shows it in a preview bar
 * and a description panel, and sends a restore request for it. InitInfo builds m_infoItemMetaList,
 * filtered by the pull-down category when the new filter/sort is enabled, with the manager's
 * selected crystal item moved to the front. PageUpdateTask then fetches missing unique info for
 * the current page, rebuilds the bars and selects one through ClickBar. ClickBar records
 * m_selectItemInfo and m_selectIndex, which ClickOK and later rebuilds read. Closing and finishing
 * a restore are handed to CrystalCaseManager as state changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrystalCaseItemRestoreMenu : UiPanelControl
{
	#region member
	[SerializeField]
	private UILabel m_leftTitleLabel;
	[SerializeField]
	private UILabel m_rightTitleLabel;
	[SerializeField]
	private UILabel m_closeButtonLabel;
	[SerializeField]
	private UILabel m_okButtonLabel;
	[SerializeField]
	private UILabel m_amountLabel;
	[SerializeField]
	private ItemDescPanel m_itemDescPanel;
	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;
	[SerializeField]
	private BarPageControl m_BarPageCtrl;
	[SerializeField]
	private GameObject m_itemBarBaseCreatePoint;
	[SerializeField]
	private PullDownListButton m_PullDownListButton;

	/// <summary>
	/// While true, OnBackKey ignores the back key; it is set while the list is being built and
	/// during the restore request.
	/// </summary>
	private bool m_backEventSkip = false;
	private bool isReInit = false;
	/// <summary>
	/// Bars of the current page only, in display order, so an index here is a position within the
	/// page.
	/// </summary>
	private List<ItemBarBase> m_BarList = new List<ItemBarBase>();
	/// <summary>
	/// Preview bar created in Awake under m_itemBarBaseCreatePoint; it mirrors whichever item
	/// ClickBar selected.
	/// </summary>
	private ItemBarBase m_itemBarBaseObject = null;
	/// <summary>
	/// Item chosen by ClickBar; ClickNullBar sets it to null, and ClickOK does nothing while it is
	/// null.
	/// </summary>
	private CrystalCaseManager.CrystalCaseItemInfo m_selectItemInfo = null;
	/// <summary>
	/// Absolute index into m_infoItemMetaList (page offset plus bar position); -1 until a bar is
	/// clicked.
	/// </summary>
	private int m_selectIndex = -1;
	/// <summary>
	/// Whole list across all pages, typed as object so CrystalItemInfo and CostItemInfo entries can
	/// share it; only CrystalItemInfo entries get bars.
	/// </summary>
	private object[] m_infoItemMetaList;
	private UIFocusableComponent m_focusCom;
	private ItemSortFilterWindow.SortFilterSettings m_costBagSortFilterSettings;
	/// <summary>
	/// Settings for the SORT_FILTER category; they are passed to the sort/filter window and used
	/// for the pull-down label.
	/// </summary>
	private ItemSortFilterWindow.SortFilterSettings m_crystalSortFilterSettings;
	private CrystalCaseManager.PullDownCategory m_NowCategory = CrystalCaseManager.PullDownCategory.ALL;
	#endregion





	#region publicMethod
	/// <summary>
	/// Instantiates the panel prefab under the UI root; InitInfo still has to run before the list
	/// shows anything.
	/// </summary>
	public static CrystalCaseItemRestoreMenu Create()
	{
		CrystalCaseItemRestoreMenu ret = CommonApiBase.CreateUi(
		GameConstants.UI_ROOT_PATH,
		"ui/CrystalCase/CrystalCaseItemRestoreMenu")
		.GetComponent<CrystalCaseItemRestoreMenu>();

		return ret;
	}

	protected override void Awake()
	{
		base.Awake();

		// Each button is the parent of its label; attaching UiComponentControl routes its clicks
		// to OnChildClick, where the button is matched by GameObject name.
		m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_okButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		// These title texts are replaced when InitInfo runs.
		m_leftTitleLabel.text = string.Format("({0})", StringTable.GetStringTable(StringTable.TableData.COMMON_CURSED) + StringTable.GetStringTable(StringTable.TableData.SEEKER_MATERIAL));
		m_rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.KYOKA_SEIQI_LABEL);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
		m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.KYOKA_SEIQI_LABEL);
		m_itemBarBaseObject = ItemBarBase.Create();
		m_itemBarBaseObject.transform.parent = m_itemBarBaseCreatePoint.transform;
		m_itemBarBaseObject.transform.localPosition = Vector3.zero;
		m_itemBarBaseObject.transform.localScale = new Vector3(1f, 1f, 1f);

		m_infoItemMetaList = new object[1];
		// The page control calls PageUpdate with the newly chosen page number.
		m_BarPageCtrl.UpdateFunc = new Action<int>(PageUpdate);
		m_BarPageCtrl.NowPage = 1;

		m_costBagSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
		m_crystalSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
		m_NowCategory = CrystalCaseManager.PullDownCategory.ALL;
	}
	private void Start()
	{
		// The pull-down is set up only with the new filter/sort; otherwise InitInfo destroys it.
		if (CrystalCaseManager.inst.IsUseNewFilterSort)
		{
			List<string> tmp_CatNames = new List<string>();
			foreach (var val in CrystalCaseManager.inst.CatNameDic.Values)
			{
				tmp_CatNames.Add(val);
			}
			// A chosen display name is mapped back to its category by a linear search, and an
			// unmatched name falls back to ALL. SORT_FILTER opens the sort/filter window, while
			// any other category rebuilds the list directly.
			m_PullDownListButton.Init(tmp_CatNames, delegate (string str) {

				CrystalCaseManager.PullDownCategory tmp_selectCat = CrystalCaseManager.PullDownCategory.ALL;
				foreach (var val in CrystalCaseManager.inst.CatNameDic.GetEnumerable())
				{
					if (val.Value == str)
					{
						tmp_selectCat = val.Key;
						break;
					}
				}
				m_NowCategory = tmp_selectCat;
				if (m_NowCategory == CrystalCaseManager.PullDownCategory.SORT_FILTER)
				{
					SortFilterClick();
				}
				else
				{
					StartCoroutine(InitInfo(false));
				}

				return;
			});
			// Lets the same entry be chosen again, so SORT_FILTER can reopen the window.
			m_PullDownListButton.PermitSameSelect = true;
		}
	}
	#endregion privteMethod

	#region method
	/// <summary>
	/// Rebuilds the whole list and redraws the current page. isReInit is passed on as scrollHold,
	/// so after a restore the previous selection and scroll position are carried over.
	/// </summary>
	public IEnumerator InitInfo(bool isReInit)
	{
		m_amountLabel.text = StringTable.GetStringTable(StringTable.TableData.KYOKA_TABI_AMOUNT);
		// Appends count/capacity, e.g. 12 items in a case holding 50 shows " 12/50".
		m_amountLabel.text += string.Format(" {0}/{1}", CrystalCaseManager.inst.CrystalItemList.Length, CrystalCaseManager.inst.CrystalItemListCapacity);

		if (CrystalCaseManager.inst.IsUseNewFilterSort)
		{
			m_costBagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.CrystalCase_CostBag);
			m_crystalSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.CrystalCase_Crystallize);
		}
		else
		{
			if (m_PullDownListButton != null)
				Destroy(m_PullDownListButton.gameObject);
		}

		m_infoItemMetaList = new object[0];
		m_leftTitleLabel.text = string.Format("({0})", StringTable.GetStringTable(StringTable.TableData.CRYSTAL_CASE_CURSED) + StringTable.GetStringTable(StringTable.TableData.FIF_STATUS_POTENTIAL));	// フィフ状態(呪いアイテム)
		m_rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.BLACK_SMITH_ITEM_RESET_RESTORE);
		m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BLACK_SMITH_ITEM_RESET_RESTORE);

		List<CrystalCaseManager.CrystalItemInfo> tmp_crystalItemList = new List<CrystalCaseManager.CrystalItemInfo>();

		// GetSortFilterSetting returns null for categories it does not handle, and such categories
		// take the unfiltered list below.
		if (CrystalCaseManager.inst.IsUseNewFilterSort && GetSortFilterSetting() != null)
		{
			tmp_crystalItemList.AddRange(Array.ConvertAll(CrystalCaseManager.inst.CreateCrystalItemFilterList(GetSortFilterSetting()), item => item));
			if (m_NowCategory == CrystalCaseManager.PullDownCategory.SORT_FILTER)
			{
				m_PullDownListButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_crystalSortFilterSettings);
			}
		}
		else
		{
			tmp_crystalItemList.AddRange(Array.ConvertAll(CrystalCaseManager.inst.CrystalItemList, item => item));
		}

		// フィフィのリボーク済みアイテムのステータスが表記されなくなった対策
		CrystalCaseManager.CrystalItemInfo findInfo = tmp_crystalItemList.Find(obj => obj.itemUniqueNo == CrystalCaseManager.inst.SelectCrystalItem.itemUniqueNo);
		if (findInfo != null)
		{
			tmp_crystalItemList.Remove(findInfo);
			tmp_crystalItemList.Insert(0, findInfo);
		}

		// Entries are boxed to object so the page code can type-test each one.
		m_infoItemMetaList = tmp_crystalItemList.ConvertAll<object>(item => item).ToArray();

		m_backEventSkip = true;
		// Clamping NowPage keeps the page valid when the list shrank, e.g. after the only item on
		// the last page is restored.
		m_BarPageCtrl.CalcMaxPage(m_infoItemMetaList.Length, CrystalCaseManager.DISP_MAX);

		if (m_BarPageCtrl.NowPage > m_BarPageCtrl.MaxPage)
			m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;

		// In a Unity coroutine, yielding the nested enumerator runs PageUpdateTask to completion
		// before the back key is released.
		yield return PageUpdateTask(m_BarPageCtrl.NowPage, isReInit);

		m_backEventSkip = false;

		yield break;
	}

	/// <summary>
	/// SORT_FILTER uses the saved crystal settings, ALL turns every filter on, WEAPON and ARMOR
	/// turn every filter off except the weapon or cloth flag; any other category yields null.
	/// </summary>
	private ItemSortFilterWindow.SortFilterSettings GetSortFilterSetting()
	{
		ItemSortFilterWindow.SortFilterSettings retVal = null;
		if (m_NowCategory == CrystalCaseManager.PullDownCategory.SORT_FILTER)
		{
			retVal = m_crystalSortFilterSettings;
		}
		else if (m_NowCategory == CrystalCaseManager.PullDownCategory.ALL)
		{
			retVal = new ItemSortFilterWindow.SortFilterSettings();
			retVal.SetFilterAllON();
		}
		else if (m_NowCategory == CrystalCaseManager.PullDownCategory.WEAPON)
		{
			retVal = new ItemSortFilterWindow.SortFilterSettings();
			retVal.SetFilterAllOFF();
			retVal.WeaponFilterFlg = true;
		}
		else if (m_NowCategory == CrystalCaseManager.PullDownCategory.ARMOR)
		{
			retVal = new ItemSortFilterWindow.SortFilterSettings();
			retVal.SetFilterAllOFF();
			retVal.ClothFilterFlg = true;
		}
		return retVal;
	}

	/// <summary>
	/// Page-button path: a fresh redraw that selects the first bar instead of keeping the old
	/// selection.
	/// </summary>
	private void PageUpdate(int page)
	{
		StartCoroutine(PageUpdateTask(page));
	}

	/// <summary>
	/// Works in two passes over the page's slice: first it fetches unique weapon/cloth info for
	/// entries lacking it while the connect dialog is up, then it creates the bars and selects one.
	/// </summary>
	private IEnumerator PageUpdateTask(int page, bool scrollHold = false)
	{
		// Start of the page's slice, e.g. page 1 starts at 0 and page 2 at DISP_MAX.
		int add_index = (page - 1) * CrystalCaseManager.DISP_MAX;

		// Read before the bars are destroyed so the scroll position can be restored when
		// scrollHold is set.
		float prevScroll = m_ScrollBarPanel.ScrollBar.scrollValue;

		m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();

		// 接続中ダイアログ
		CommonUtilBase.CreateConnectDialog();

		// 取得中はバックキー禁止
		m_backEventSkip = true;

		// アイテム情報取得中表示
		for (int i = 0; i < CrystalCaseManager.DISP_MAX; ++i)
		{
			int index = i + add_index;
			if (index >= m_infoItemMetaList.Length)
				break;

			var metaInfo = m_infoItemMetaList[index];
			if (metaInfo is CrystalCaseManager.CrystalItemInfo)
			{
				var tmp_itemInfo = metaInfo as CrystalCaseManager.CrystalItemInfo;
				if (tmp_itemInfo != null && tmp_itemInfo.ItemNo != 0)
				{
					// Only entries with a non-zero ItemNo flagged isEmptyItemInfo are fetched. The
					// callback writes into the shared info object, so the bars built afterwards
					// see it; when enable is false the entry keeps no unique info and its bar
					// shows only the base item.
					if (tmp_itemInfo.isEmptyItemInfo)
					{
						yield return CrystalCaseManager.inst.GetItemUniqueInfo(delegate (bool enable, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket)
						{
							if (enable)
							{
								tmp_itemInfo.WeaponInfo = wepPacket;
								tmp_itemInfo.ClothInfo = clothPacket;
							}
						}, tmp_itemInfo.Bag.Value, null);
					}
				}
			}
			else if (metaInfo is CrystalCaseManager.CostItemInfo)
			{
				var tmp_itemInfo = metaInfo as CrystalCaseManager.CostItemInfo;
				if (tmp_itemInfo != null)
				{
					// Cost entries are filled when both infos are null, even though this method
					// builds no bars for them.
					if (tmp_itemInfo.Bag.Value.itemNo != 0 &&
						tmp_itemInfo.WeaponInfo == null &&
						tmp_itemInfo.ClothInfo == null)
					{
						yield return CrystalCaseManager.inst.GetItemUniqueInfo(delegate (bool enable, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket)
						{
							if (enable)
							{
								tmp_itemInfo.WeaponInfo = wepPacket;
								tmp_itemInfo.ClothInfo = clothPacket;
							}
						}, tmp_itemInfo.Bag.Value, null);
					}
				}
			}
		}

		// 取得完了
		m_backEventSkip = false;

		// 接続中ダイアログ削除
		CommonUtilBase.DeleteConnectDialog();

		// An empty list shows a single placeholder bar through ClickNullBar instead.
		if (m_infoItemMetaList.Length > 0)
		{
			for (int i = 0; i < CrystalCaseManager.DISP_MAX; ++i)
			{
				int index = i + add_index;

				if (index >= m_infoItemMetaList.Length)
					break;

				var metaInfo = m_infoItemMetaList[index];

				if (metaInfo is CrystalCaseManager.CrystalItemInfo)
				{
					var crystalItemInfo = metaInfo as CrystalCaseManager.CrystalItemInfo;
					if (crystalItemInfo != null)
					{
						// i is the position within the page and becomes the prefix of the bar's
						// name.
						CreateCrystalBar(crystalItemInfo, i);
					}
				}
			}
			if (m_BarList.Count > 0)
			{
				// Keeps the selection near the restored item. Example with DISP_MAX 10: selecting
				// index 20, the only item on page 3, leaves 20 items; NowPage is clamped to 2,
				// 20/10 is 2, not 1, and 20%10 is 0, so bar 9 is selected. Selecting index 14 of
				// 15 leaves 14 items, and (14-1)%10 gives bar 3, the new last item.
				if (scrollHold)
				{
					int selectPageIndex = m_selectIndex / CrystalCaseManager.DISP_MAX;
					if (selectPageIndex != m_BarPageCtrl.NowPageAsIdx && m_selectIndex % CrystalCaseManager.DISP_MAX == 0)
					{
						// ページをまたいでアイテムを使用した場合
						m_selectIndex = CrystalCaseManager.DISP_MAX - 1;
					}
					else if (m_selectIndex >= m_infoItemMetaList.Length)
					{
						m_selectIndex = (m_selectIndex - 1) % CrystalCaseManager.DISP_MAX;
					}
					ClickBar(m_BarList[m_selectIndex % CrystalCaseManager.DISP_MAX]);
					// A bar size of 1 means every bar fits, so the scroll goes back to the top.
					m_ScrollBarPanel.ScrollBar.scrollValue = m_ScrollBarPanel.ScrollBar.barSize == 1f ? 0 : prevScroll;
				}
				else
				{
					ClickBar(m_BarList[0]);
				}
			}
		}
		else
		{
			ClickNullBar();
		}

		// Focus is rebuilt after the bars exist so they are part of the cursor order.
		SetFocus();

		m_ScrollBarPanel.ScrollBar.ForceUpdate();
	}

	/// <summary>
	/// The setup callback fills the bar and attaches CrystalItemInfoBar, which ClickBar later
	/// reads, and highlights the bar if its unique number matches the current selection. The second
	/// callback appends the created bars to m_BarList.
	/// </summary>
	private void CreateCrystalBar(CrystalCaseManager.CrystalItemInfo crystalItemInfo, int bar_index)
	{
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(delegate (ItemBarBase bar, int idx)
		{
			bar.SetItem(crystalItemInfo.Bag.Value);
			// Weapon info wins; cloth info is shown only when itemsubKind is not 4.
			if (crystalItemInfo.WeaponInfo != null)
				bar.SetWeaponUniqueInfo(crystalItemInfo.Bag.Value, crystalItemInfo.WeaponInfo);
			else if (crystalItemInfo.ClothInfo != null && crystalItemInfo.ItemElement.itemsubKind != 4)
				bar.SetClothUniqueInfo(crystalItemInfo.Bag.Value, crystalItemInfo.ClothInfo);
			bar.name = bar_index.ToString() + ":" + bar.name;

			bar.gameObject.AddComponent<CrystalItemInfoBar>().CrystalItemInfo = crystalItemInfo;

			CrystalCaseUtil.ChangeCrystallizeBar(bar, crystalItemInfo.CrystalCaseItemInfo);

			if (m_selectItemInfo != null)
			{
				if (m_selectItemInfo.Bag.HasValue)
				{
					if (m_selectItemInfo.Bag.Value.itemUniqueNo == crystalItemInfo.itemUniqueNo)
					{
						// 選択状態変更
						bar.ChangeSelectColor();
					}
				}
			}
		}, delegate (List<ItemBarBase> list)
		{
			m_BarList.AddRange(list.ToArray());
		}, 1, ItemBarBase.ResPath, this);
	}

	/// <summary>
	/// Bars without CrystalItemInfoBar, or whose info has no CrystalCaseItemInfo, are ignored,
	/// leaving the selection unchanged.
	/// </summary>
	private void ClickBar(ItemBarBase selectBar)
	{
		if (selectBar == null) return;

		CrystalCaseManager.CrystalCaseItemInfo tempCrystalCaseItemInfo = null;
		CrystalItemInfoBar infoBar = selectBar.GetComponent<CrystalItemInfoBar>();
		if (infoBar != null)
			tempCrystalCaseItemInfo = infoBar.CrystalItemInfo.CrystalCaseItemInfo;

		if (tempCrystalCaseItemInfo == null) return;

			int instance_id = selectBar.GetInstanceID();
		for (int i = 0; i < m_BarList.Count; ++i)
		{
			m_BarList[i].ChangeNormalColor();
			if (m_BarList[i].GetInstanceID() == instance_id)
			{
				// E.g. bar 2 while NowPageAsIdx is 1 gives 2 + DISP_MAX.
				m_selectIndex = i + m_BarPageCtrl.NowPageAsIdx * CrystalCaseManager.DISP_MAX;
			}
		}
		selectBar.ChangeSelectColor();

		m_itemBarBaseObject.NormalMode();
		m_itemBarBaseObject.SetItem(tempCrystalCaseItemInfo.Bag.Value);

		if (tempCrystalCaseItemInfo.WeaponInfo != null)
			m_itemBarBaseObject.SetWeaponUniqueInfo(tempCrystalCaseItemInfo.Bag.Value, tempCrystalCaseItemInfo.WeaponInfo);
		else if (tempCrystalCaseItemInfo.ClothInfo != null && tempCrystalCaseItemInfo.ItemElement.itemsubKind != 4)
			m_itemBarBaseObject.SetClothUniqueInfo(tempCrystalCaseItemInfo.Bag.Value, tempCrystalCaseItemInfo.ClothInfo);

		CrystalCaseUtil.ChangeCrystallizeBar(m_itemBarBaseObject, tempCrystalCaseItemInfo);

		// The description combines the full item with the manager's character and item status
		// packets.
		ItemDescription.ItemDescInfo ret = ItemDescription.CreateDescription(tempCrystalCaseItemInfo.ToFullItem(), CrystalCaseManager.inst.ChrStatPacket, CrystalCaseManager.inst.ItemStatusListPacket, true);

		m_itemDescPanel.DescText = ret.desc + "\n";

		m_selectItemInfo = tempCrystalCaseItemInfo;
		m_okButtonLabel.transform.parent.gameObject.SetActive(true);
	}

	/// <summary>
	/// Clears the selection and preview, adds one placeholder bar with the no-item text, and hides
	/// OK so no restore can start without a selection. The placeholder is not added to m_BarList.
	/// </summary>
	private void ClickNullBar()
	{
		m_itemBarBaseObject.NoItemMode();
		m_itemDescPanel.DescText = string.Empty;
		m_selectItemInfo = null;

		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(delegate (ItemBarBase bar, int idx)
		{

		}, delegate (List<ItemBarBase> list)
		{
			if (list.Count > 0)
			{
				list[0].NoItemModeAndSetText(StringTable.GetStringTable(StringTable.TableData.ITEM_SORT_FILTER_NO_ITEM_LABEL));
			}
			m_ScrollBarPanel.ScrollReset(false);
		}, 1, ItemBarBase.ResPath, this);

		m_okButtonLabel.transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides the panel's children while the request runs and restores one unit of the selected item
	/// from the bag by its unique number. On success it refreshes shortcuts, hides the panel,
	/// updates quest tracking and asks the manager to rebuild this screen. On failure an OK window
	/// shows a message chosen by the result and re-enables the back key and children once closed.
	/// </summary>
	private IEnumerator ClickOK()
	{
		if (m_selectItemInfo == null) { yield break; }

		m_backEventSkip = true;

		CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);

		CommonUtilBase.CreateConnectDialog();
		// Starts as an error so a request whose callback never sets it is treated as a failure.
		var retResult = ServerApiResult.RESULT_ERROR;

		var bag = m_selectItemInfo.Bag.Value;

		yield return CommonApi.CrystalCaseRestoreStart((arg1) => { retResult = arg1; }, bag.itemUniqueNo, 1, InventoryType.BAG, 0L);

		CommonUtilBase.DeleteConnectDialog();

		var title = StringTable.GetStringTable(StringTable.TableData.BLACK_SMITH_ITEM_RESET_RESTORE);
		var msg = StringTable.GetStringTable(StringTable.TableData.CRYSTAL_CASE_RESTORE_COMPLETE);

		if (retResult == ServerApiResult.GAMEAPIRESULT_OK)
		{
			UGUI.InformTextWindow.ShowText(msg, true);
			CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());

			CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
			this.gameObject.SetActive(false);
			SceneManager.questProgressManager.SetTargetItemInfo(m_selectItemInfo.Bag.Value.itemNo, m_selectItemInfo.Bag.Value.itemCount);
			ReInitNpcRestoreWindow();
		}
		else
		{
			// Item or material overflow results get their own message; every other failure gets a
			// generic one.
			if (retResult == ServerApiResult.RESULT_ITEM_IS_OVER ||
				retResult == ServerApiResult.RESULT_MATERIAL_IS_OVER)
			{
				msg = StringTable.GetStringTable(StringTable.TableData.KYOKA_SOUBI_UNEQUIP);
			}
			else
			{
				msg = StringTable.SystemUI1;
			}
			OkWindowExec.Create(delegate(bool _ret)
			{
				m_backEventSkip = false;
				CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
			}, title, msg);
		}
	}

	/// <summary>
	/// Resets to page 1 before returning to the NPC main state.
	/// </summary>
	private void WindowClose()
	{
		PageReset();
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.NpcMain);
	}

	private void ChangeReInitReInitNpcMainWindow()
	{
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.ReInitNpcMain);
	}
	/// <summary>
	/// Used after a successful restore; the manager state rebuilds this restore screen.
	/// </summary>
	private void ReInitNpcRestoreWindow()
	{
		isReInit = true;
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.ReInitNpcRestoreItemSelect);
	}
	private void ChangeCloseWindow()
	{
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.Close);
	}
	private void ChangeUseItemCloseWindow()
	{
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.UseItemClose);
	}
	#endregion

	#region callback  
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}
	/// <summary>
	/// Buttons are matched by GameObject name; any clicked object carrying ItemBarBase is also
	/// treated as a bar selection.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "CloseButton":
				WindowClose();
				break;
			case "OKButton":
				StartCoroutine(ClickOK());
				break;

		}
		// アイテムをクリックしたときの処理
		var selectBar = component.GetComponent<ItemBarBase>();
		if (selectBar != null)
		{
			ClickBar(selectBar);
		}

		yield break;
	}

	/// <summary>
	/// Hides this panel while the crystal sort/filter window is open with the current crystal
	/// settings; on close it shows the panel again and rebuilds.
	/// </summary>
	public void SortFilterClick()
	{
		ItemSortFilterWindow.SortFilterSettings tmp_sortFilterSetting = null;
		SortFilterUtil.ItemSortFilterUI tmp_sortFilterUi = SortFilterUtil.ItemSortFilterUI.None;
		tmp_sortFilterSetting = m_crystalSortFilterSettings;
		tmp_sortFilterUi = SortFilterUtil.ItemSortFilterUI.CrystalCase_Crystallize;

		gameObject.SetActive(false);
		ItemSortFilterWindow.CreateCrystalCase(delegate (ItemSortFilterWindow.SortFilterSettings ret)
		{
			gameObject.SetActive(true);
			ChangeSortFilter(ret);
		}, tmp_sortFilterSetting, tmp_sortFilterUi);
	}

	/// <summary>
	/// InitInfo reads the crystal settings through SortFilterUtil when it rebuilds the list.
	/// </summary>
	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		ItemSortFilterWindow.SortFilterSettings tmp_sortFilterSetting = null;
		tmp_sortFilterSetting = m_crystalSortFilterSettings;
		StartCoroutine(InitInfo(false));
	}
	#endregion callback

	/// <summary>
	/// Only sets the page number; nothing is redrawn until the next InitInfo.
	/// </summary>
	public void PageReset()
	{
		m_BarPageCtrl.NowPage = 1;
	}

	public override void OnBackKey()
	{
		if (m_backEventSkip) return;

		WindowClose();
	}

	/// <summary>
	/// Cursor order: pull-down (new filter/sort only), page bars, page controls, description,
	/// Close, then OK.
	/// </summary>
	public GameObject[] GetFocusObjList()
	{
		List<GameObject> retList = new List<GameObject>();
		if (CrystalCaseManager.inst.IsUseNewFilterSort)
		{
			retList.AddRange(m_PullDownListButton.GetFocusObjList());
		}
		foreach (var itemBarBase in m_BarList)
		{
			retList.Add(itemBarBase.gameObject);
		}
		retList.AddRange(m_BarPageCtrl.GetFocusObjList());
		retList.AddRange(m_itemDescPanel.GetFocusObjList());
		retList.Add(m_closeButtonLabel.transform.parent.gameObject);
		retList.Add(m_okButtonLabel.transform.parent.gameObject);
		return retList.ToArray();
	}

	private void SetFocus()
	{
		if (m_focusCom != null)
		{
			Destroy(m_focusCom.gameObject);
		}
		// The previous focus component is destroyed first so that only one exists; submitting on
		// an item bar moves the cursor to the OK button.
		UIFocusableComponent component = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		component.onSubmitKeyAction = (obj) =>
		{
			if (obj != null && obj.GetComponent<ItemBarBase>() != null)
			{
				component.SelectObject(m_okButtonLabel.transform.parent.gameObject, false);
			}
		};
		m_focusCom = component;
	}
}
