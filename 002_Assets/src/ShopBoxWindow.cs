/*
 * A shop mailbox window that loads shop mails, turns their attached items into rows, and shows
 * them ten per page with a detail pane for the selected row. InfoUpdate fills a per-category
 * dictionary from the mail list. A category pull-down or the sort-filter window chooses which list
 * UpdateBar pages through. UpdateBar picks the selected row, shows an extra notice row on the last
 * page when more items exist, and rebuilds the controller focus links. GetFocusObjList must run
 * before any UpdateBar call, because the link rebuild uses the focus lists it records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ItemSortFilterUI = SortFilterUtil.ItemSortFilterUI;

public class ShopBoxWindow : UiPanelControl
{
	/// <summary>
	/// One display row: an item type with its count, the mail it came from, a row id, the mail's
	/// creation time, and a 1-based position in the newest-first order (left at 0 unless the new
	/// sort-filter is on).
	/// </summary>
	public struct ShopBoxItemInfo
	{
		public ItemElement element;

		public int item_count;

		public long mail_id;

		public string id;

		public DateTime timeStamp;

		public int index;

		public ShopBoxItemInfo(ItemElement ele, int cnt, long in_mail_id, string in_id, DateTime in_time_stamp)
		{
			element = ele;
			item_count = cnt;
			mail_id = in_mail_id;
			id = in_id;
			timeStamp = in_time_stamp;
			index = 0;
		}
	}

	private enum ItemKind
	{
		ALL = 0,
		USE = 1,
		WEAPON = 2,
		CLOTH = 3,
		COLLECT = 4,
		AVA_WEAPON = 5,
		AVA_CLOTH = 6,
		SORT_FILTER = 7,
		MAX = 8
	}

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_CategoryTextLabel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private PullDownListButton m_PullDownButton;

	[SerializeField]
	private GameObject m_helpBookButton;

	private HelpBookElement helpBookElement;

	/// <summary>
	/// Rows per category. Awake fills keys ALL through SORT_FILTER; ListCategory never adds to
	/// SORT_FILTER, whose rows live in m_filteredList instead.
	/// </summary>
	private CompactDictionary<ItemKind, List<ShopBoxItemInfo>> m_ItemDic;

	private ItemKind m_NowDispKind;

	private CompactDictionary<ItemKind, string> m_CatNameDic;

	private List<ShopBoxItemBar> m_BarList;

	private GameObject m_BarPrefab;

	private int MAX_BAR_COUNT = 10;

	private int MAX_PAGE_COUNT = 20;

	/// <summary>
	/// Null means nothing is selected, which makes UpdateBar select the first row it fills.
	/// </summary>
	private ShopBoxItemInfo? m_SelectItemInfo;

	private ShopBoxItemBar m_SelectBar;

	private UIFocusableComponent m_FocusCom;

	private ShopBoxDetailWindow m_Detail;

	public bool isUpdatingInfo { get; protected set; }

	private ItemSortFilterWindow.SortFilterSettings m_sortFilterSettings;

	private bool m_useNewFilterSort;

	private List<ShopBoxItemInfo> m_filteredList;

	/// <summary>
	/// Set from the mail load when the server reports more shop mails than were returned; it drives
	/// the notice row on the last page.
	/// </summary>
	private bool m_isRestExist;

	/// <summary>
	/// Index range [start, end) of the bar objects within focusList, recorded by GetFocusObjList;
	/// both stay -1 until then.
	/// </summary>
	private int bar_list_count_start = -1;

	private int bar_list_count_end = -1;

	private List<GameObject> focusList;

	private List<GameObject> pageCtrlList;

	private List<GameObject> detailList;

	private GameObject receipt_button;

	/// <summary>
	/// Instantiates the window prefab under the 2D UI root and sets its local Z to zero.
	/// </summary>
	public static ShopBoxWindow Create()
	{
		ShopBoxWindow component = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/ShopBoxWindow").GetComponent<ShopBoxWindow>();
		component.transform.SetLocalPosZ(0f);
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		m_BarList = new List<ShopBoxItemBar>();
		m_BarPrefab = (GameObject)Resources.Load("ui/MailWindow/ShopBoxItemBar");
		m_ItemDic = new CompactDictionary<ItemKind, List<ShopBoxItemInfo>>();
		// Creates a list for each kind from ALL (0) through SORT_FILTER (7); MAX gets no entry.
		for (int i = 0; i < 8; i++)
		{
			m_ItemDic.Add((ItemKind)i, new List<ShopBoxItemInfo>());
		}
		m_TitleLabel.text = StringTable.GetStringTable(2533);
		m_CategoryTextLabel.text = StringTable.GetStringTable(216);
		m_CloseButtonLabel.text = StringTable.GetStringTable(225);
		m_CatNameDic = new CompactDictionary<ItemKind, string>();
		m_CatNameDic.Add(ItemKind.ALL, StringTable.GetStringTable(217));
		m_CatNameDic.Add(ItemKind.USE, StringTable.GetStringTable(218));
		m_CatNameDic.Add(ItemKind.WEAPON, StringTable.GetStringTable(219));
		m_CatNameDic.Add(ItemKind.CLOTH, StringTable.GetStringTable(220));
		m_CatNameDic.Add(ItemKind.COLLECT, StringTable.GetStringTable(223));
		m_CatNameDic.Add(ItemKind.AVA_WEAPON, StringTable.GetStringTable(221));
		m_CatNameDic.Add(ItemKind.AVA_CLOTH, StringTable.GetStringTable(222));
		m_Detail = ShopBoxDetailWindow.Create(this);
		// An optional constant overrides the 20-page cap. Its first value must parse as an
		// integer, or int.Parse throws.
		ConstElement constElement = GlobalResources.instance.constData.Find("ShopBoxPageMax");
		if (constElement != null)
		{
			MAX_PAGE_COUNT = int.Parse(constElement.value[0]);
		}
		// The bars must exist before the page callback below can call UpdateBar, which indexes
		// m_BarList.
		CreateBar();
		// Changing page clears the selection, so UpdateBar then selects the first row of the new
		// page.
		m_BarPageCtrl.UpdateFunc = delegate
		{
			if (m_SelectBar != null)
			{
				m_SelectBar.ChangeColor(isSelect: false);
			}
			m_SelectBar = null;
			m_SelectItemInfo = null;
			UpdateBar();
		};
		m_ScrollBarPanel.BarClickFunc = delegate(GameObject bar)
		{
			ClickBar(bar);
		};
		m_filteredList = new List<ShopBoxItemInfo>();
		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_SHOPBOX);
		// The sort-filter entry is added to the category names only when the feature is on, so the
		// pull-down lists it only then.
		if (m_useNewFilterSort)
		{
			m_CatNameDic.Add(ItemKind.SORT_FILTER, StringTable.GetStringTable(4684));
			m_sortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(ItemSortFilterUI.ShopBox);
		}
		ContentInviteElement? contentInviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.ShopBoxWindow);
		if (contentInviteElement.HasValue && contentInviteElement.Value.isEnable)
		{
			helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteElement.Value.help_book_id);
		}
		// The help button is hidden unless the content-invite entry is enabled and its help book
		// was found.
		if (helpBookElement == null)
		{
			m_helpBookButton.SetActive(value: false);
		}
	}

	private IEnumerator Start()
	{
		isUpdatingInfo = true;
		List<string> strList = new List<string>();
		foreach (string value in m_CatNameDic.Values)
		{
			strList.Add(value);
		}
		// The pull-down gives back the chosen label text, which is mapped to a kind by matching
		// text. An unmatched label falls back to ALL.
		m_PullDownButton.Init(strList, delegate(string str)
		{
			ItemKind itemKind = ItemKind.ALL;
			foreach (KeyValuePair<ItemKind, string> item in m_CatNameDic.GetEnumerable())
			{
				if (item.Value == str)
				{
					itemKind = item.Key;
					break;
				}
			}
			if (m_useNewFilterSort && itemKind == ItemKind.SORT_FILTER)
			{
				m_NowDispKind = itemKind;
				SortFilterClick();
			}
			else
			{
				ChangeCategory(itemKind);
			}
		});
		m_PullDownButton.disableDefaultLR = true;
		m_PullDownButton.PermitSameSelect = m_useNewFilterSort;
		// SetFocus builds the focus lists before InfoUpdate reaches UpdateBar and
		// update_button_link, which depend on them.
		SetFocus();
		isUpdatingInfo = false;
		yield return InfoUpdate();
	}

	private void CalcMaxPage(int itemCount)
	{
		// Uses integer division, so the cap starts at 200 items. For example, 205 / 10 = 20 ≥ 20
		// caps the count to 200 (20 pages), while 199 / 10 = 19 leaves it at 199.
		if (itemCount / MAX_BAR_COUNT >= MAX_PAGE_COUNT)
		{
			itemCount = MAX_BAR_COUNT * MAX_PAGE_COUNT;
		}
		m_BarPageCtrl.CalcMaxPage(itemCount, MAX_BAR_COUNT);
		// Pulls the current page back into range when the list shrank, for example after items
		// were received.
		if (m_BarPageCtrl.NowPage > m_BarPageCtrl.MaxPage)
		{
			m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;
		}
	}

	public IEnumerator InfoUpdate()
	{
		isUpdatingInfo = true;
		CommonUtil.CreateConnectDialog();
		// Empties every category list so the reload does not duplicate rows.
		foreach (List<ShopBoxItemInfo> value2 in m_ItemDic.Values)
		{
			value2.Clear();
		}
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket obj)
		{
			// The detail window gets the bag inventory before any row is shown.
			m_Detail.Bags = obj.inBag;
		});
		MailInfo[] mailInfos = new MailInfo[0];
		yield return CommonApi.MailLoadListStart(delegate(MailInfo[] dst, bool isRestExist)
		{
			mailInfos = dst;
			m_isRestExist = isRestExist;
		}, MailGroup.Shop);
		List<ShopBoxItemInfo> list = new List<ShopBoxItemInfo>();
		MailInfo[] array = mailInfos;
		foreach (MailInfo mailInfo in array)
		{
			// Mails without an attached item number or with a zero count give no rows.
			if (mailInfo.appended_item_no <= 0 || mailInfo.appended_item_count <= 0)
			{
				continue;
			}
			ItemElement itemElement = GlobalResources.instance.itemData.find(mailInfo.appended_item_no);
			if (itemElement != null)
			{
				// Items that do not stack become one row per unit. For example, mail 500 with 3
				// units gives ids "500_0", "500_1" and "500_2", each with count 1. Stackable items
				// give one row whose id is the mail number.
				if (itemElement.maxStack <= 1)
				{
					for (int i = 0; i < mailInfo.appended_item_count; i++)
					{
						string text = mailInfo.mail_no + "_" + i;
						RegistNewArrivalsItem(ref list, new ShopBoxItemInfo(itemElement, 1, mailInfo.mail_no, text, mailInfo.create_time));
					}
				}
				else
				{
					RegistNewArrivalsItem(ref list, new ShopBoxItemInfo(itemElement, mailInfo.appended_item_count, mailInfo.mail_no, mailInfo.mail_no.ToString(), mailInfo.create_time));
				}
			}
		}
		if (list.Count != 0)
		{
			// Orders newest first by creation time. Rows with equal times go by the larger mail id
			// first, and rows from the same mail compare equal.
			list.Sort(delegate(ShopBoxItemInfo obj1, ShopBoxItemInfo obj2)
			{
				int num = 0;
				if (obj1.timeStamp < obj2.timeStamp)
				{
					num = 1;
				}
				else if (obj1.timeStamp == obj2.timeStamp)
				{
					num = 0;
				}
				else if (obj1.timeStamp > obj2.timeStamp)
				{
					num = -1;
				}
				if (num == 0)
				{
					if (obj1.mail_id < obj2.mail_id)
					{
						num = 1;
					}
					else if (obj1.mail_id > obj2.mail_id)
					{
						num = -1;
					}
				}
				return num;
			});
			if (m_useNewFilterSort)
			{
				// Stores a 1-based position in this sorted order, which CreateFilterList hands to
				// the sort-filter utility as each item's index.
				int num = 1;
				for (int j = 0; j < list.Count; j++)
				{
					ShopBoxItemInfo value = list[j];
					value.index = num;
					list[j] = value;
					num++;
				}
			}
			foreach (ShopBoxItemInfo item in list)
			{
				ListCategory(item);
			}
		}
		// Cleared before the refresh below, so the close and help buttons respond again once the
		// list is drawn.
		isUpdatingInfo = false;
		if (m_useNewFilterSort && m_NowDispKind == ItemKind.SORT_FILTER)
		{
			// In sort-filter mode, the saved settings are reloaded and the filtered list is
			// rebuilt from the new ALL list.
			ChangeSortFilter(SortFilterUtil.LoadItemSortFilterSettings(ItemSortFilterUI.ShopBox));
		}
		else
		{
			CalcMaxPage(m_ItemDic[m_NowDispKind].Count);
			UpdateBar();
		}
		CommonUtil.DeleteConnectDialog();
		yield return null;
	}

	private void RegistNewArrivalsItem(ref List<ShopBoxItemInfo> newArrivals, ShopBoxItemInfo item)
	{
		// When an earlier row has the same item number, the first such row takes the new row's
		// timestamp. The new row is appended in every case.
		for (int i = 0; i < newArrivals.Count; i++)
		{
			if (newArrivals[i].element.itemNo == item.element.itemNo)
			{
				ShopBoxItemInfo value = newArrivals[i];
				value.timeStamp = item.timeStamp;
				newArrivals[i] = value;
				break;
			}
		}
		newArrivals.Add(item);
	}

	private void ChangeCategory(ItemKind kind)
	{
		// Choosing the category already shown does nothing; a real change resets to page 1.
		if (m_NowDispKind != kind)
		{
			m_NowDispKind = kind;
			CalcMaxPage(m_ItemDic[m_NowDispKind].Count);
			m_BarPageCtrl.NowPage = 1;
			UpdateBar();
		}
	}

	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		m_sortFilterSettings = settings;
		m_PullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
		CreateFilterList();
		// Paging now counts the filtered list, not a category list.
		CalcMaxPage(m_filteredList.Count);
		m_BarPageCtrl.NowPage = 1;
		UpdateBar();
	}

	private void CreateBar()
	{
		// Builds MAX_BAR_COUNT + 1 bars. Bars 0 to 9 show rows, and bar 10 is a fixed off-mode
		// notice bar. MAX_BAR_COUNT must not change after this, since UpdateBar indexes bars by
		// it.
		for (int i = 0; i < MAX_BAR_COUNT + 1; i++)
		{
			GameObject game_obj = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform);
			ShopBoxItemBar component = game_obj.GetComponent<ShopBoxItemBar>();
			// Lets a drag that starts on a bar scroll the panel.
			UIDragPanelContents uIDragPanelContents = component.gameObject.AddComponent<UIDragPanelContents>();
			uIDragPanelContents.draggablePanel = m_ScrollBarPanel.draggablePanel;
			m_ScrollBarPanel.AddBar(component.gameObject);
			component.gameObject.SetActive(value: false);
			m_BarList.Add(component);
		}
		m_BarList[MAX_BAR_COUNT].SetOffMode();
		m_BarList[MAX_BAR_COUNT].ItemNameLabel.pivot = UIWidget.Pivot.TopLeft;
		m_BarList[MAX_BAR_COUNT].ItemNameLabel.text = StringTable.GetStringTable(230);
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	private void UpdateBar()
	{
		List<ShopBoxItemInfo> list = m_ItemDic[m_NowDispKind];
		if (m_useNewFilterSort && m_NowDispKind == ItemKind.SORT_FILTER)
		{
			list = m_filteredList;
		}
		if (!m_Detail.gameObject.activeInHierarchy)
		{
			m_Detail.gameObject.SetActive(value: true);
		}
		// First row index of the current page: page 3 starts at (3 - 1) * 10 = 20.
		int num = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		bool flag = false;
		bool flag2 = false;
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			int num2 = num + i;
			if (num2 < list.Count)
			{
				m_BarList[i].gameObject.SetActive(value: true);
				m_BarList[i].ShopItemInfo = list[num2];
				// With no selection, the first filled bar is clicked, which sets the selection;
				// later bars on the page then fail the id match and are drawn unselected.
				if (!m_SelectItemInfo.HasValue || m_SelectItemInfo.Value.id == list[num2].id)
				{
					ClickBar(m_BarList[i].gameObject);
					flag = true;
				}
				else
				{
					m_BarList[i].ChangeColor(isSelect: false);
				}
			}
			else if (num2 == 0)
			{
				m_BarList[i].gameObject.SetActive(value: true);
				m_BarList[i].SetOffMode();
				m_Detail.gameObject.SetActive(value: false);
				flag2 = true;
			}
			else
			{
				m_BarList[i].gameObject.SetActive(value: false);
			}
		}
		bool value = false;
		// The notice bar shows only on the last page, and only when the ALL list holds more than
		// 200 rows or the server has more mails. This check uses the ALL count whatever category
		// is shown.
		if (m_BarPageCtrl.NowPage == m_BarPageCtrl.MaxPage)
		{
			int count = m_ItemDic[ItemKind.ALL].Count;
			if (count > MAX_BAR_COUNT * MAX_PAGE_COUNT)
			{
				value = true;
			}
			else if (MAX_BAR_COUNT * MAX_PAGE_COUNT >= count && m_isRestExist)
			{
				value = true;
			}
		}
		if (value)
		{
			m_BarList[MAX_BAR_COUNT].gameObject.SetActive(value: true);
		}
		else
		{
			m_BarList[MAX_BAR_COUNT].gameObject.SetActive(value: false);
		}
		// If the kept selection is not on this page, the first bar is selected instead. ClickBar
		// ignores it when that bar is in off mode.
		if (m_SelectItemInfo.HasValue && !flag && m_BarList[0].gameObject.activeInHierarchy)
		{
			ClickBar(m_BarList[0].gameObject);
		}
		m_ScrollBarPanel.ScrollReset();
		update_button_link(flag2);
	}

	private void ClickBar(GameObject obj)
	{
		if (!(obj == null))
		{
			ShopBoxItemBar component = obj.GetComponent<ShopBoxItemBar>();
			// Off-mode bars, meaning the empty placeholder and the notice bar, cannot be selected.
			if (!(component == null) && !component.IsOffMode)
			{
				ShopBoxItemInfo shopItemInfo = component.ShopItemInfo;
				if (m_SelectBar != null)
				{
					m_SelectBar.ChangeColor(isSelect: false);
				}
				component.ChangeColor(isSelect: true);
				m_SelectItemInfo = shopItemInfo;
				m_SelectBar = component;
				m_Detail.SetInfo(shopItemInfo);
			}
		}
	}

	private void ListCategory(ShopBoxItemInfo info)
	{
		// Every row goes into ALL and into at most one category; item kinds not listed here appear
		// only under ALL.
		m_ItemDic[ItemKind.ALL].Add(info);
		switch ((ItemElementBase.NewItemKind)info.element.itemKind)
		{
		case ItemElementBase.NewItemKind.WEAPON:
			m_ItemDic[ItemKind.WEAPON].Add(info);
			break;
		case ItemElementBase.NewItemKind.GEAR:
			m_ItemDic[ItemKind.CLOTH].Add(info);
			break;
		case ItemElementBase.NewItemKind.USE:
			m_ItemDic[ItemKind.USE].Add(info);
			break;
		case ItemElementBase.NewItemKind.COLLECTION:
			m_ItemDic[ItemKind.COLLECT].Add(info);
			break;
		case ItemElementBase.NewItemKind.AVATAR_WEAPON:
			m_ItemDic[ItemKind.AVA_WEAPON].Add(info);
			break;
		case ItemElementBase.NewItemKind.AVATAR_ARMOR:
			m_ItemDic[ItemKind.AVA_CLOTH].Add(info);
			break;
		}
	}

	private void CreateFilterList()
	{
		List<SortFilterUtil.SortItemInfo> list = new List<SortFilterUtil.SortItemInfo>();
		foreach (ShopBoxItemInfo item2 in m_ItemDic[ItemKind.ALL])
		{
			// The original row travels as metadata, so the sorted and filtered results can be cast
			// back; entries whose metadata is not a row are dropped.
			list.Add(new SortFilterUtil.SortItemInfo(item2.index, item2.element, item2));
		}
		SortFilterUtil.ExecFilterSort(ref list, m_sortFilterSettings);
		m_filteredList.Clear();
		foreach (SortFilterUtil.SortItemInfo item in list)
		{
			ShopBoxItemInfo? shopBoxItemInfo = item.metaData as ShopBoxItemInfo?;
			if (shopBoxItemInfo.HasValue)
			{
				m_filteredList.Add(shopBoxItemInfo.Value);
			}
		}
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "CloseButton":
			// Closing and help are ignored while the list is reloading or the detail pane is
			// receiving items.
			if (!isUpdatingInfo && !m_Detail.isReceiving)
			{
				CommonUtil.StartCoroutine(UpdateRelease());
			}
			break;
		case "HelpBookButton":
			if (!isUpdatingInfo && !m_Detail.isReceiving)
			{
				OnClickHelpBook();
			}
			break;
		}
	}

    private void OnClickHelpBook()
    {
		if (helpBookElement != null)
        {
			// Remembers whether the detail pane was visible, so closing the help restores it
			// exactly; the window itself always comes back visible.
			bool lastVisible = m_Detail.gameObject.activeSelf;
			m_Detail.gameObject.SetActive(false);
			this.gameObject.SetActive(false);

			var helpContent = HelpContentExec.Create(delegate (bool res)
			{
				m_Detail.gameObject.SetActive(lastVisible);
				this.gameObject.SetActive(true);
			}, helpBookElement);
		}
	}

	public override void OnBackKey()
	{
		if (!OverlayUiPanelControl.isExist)
		{
			CommonUtil.StartCoroutine(UpdateRelease());
		}
	}

	public IEnumerator UpdateRelease()
	{
		// Destroys the detail pane and hides the window first, then sets isUpdatingInfo so further
		// button clicks are ignored while the emotion check runs.
		UnityEngine.Object.DestroyImmediate(m_Detail.gameObject);
		base.gameObject.SetActive(value: false);
		isUpdatingInfo = true;
		ConstElement constEle = GlobalResources.instance.constData.Find("IsUsedAccountEmotionList");
		bool EmotionEnable = false;
		if (constEle != null)
		{
			// The emotion list request runs only when this constant's first value is 1 and the
			// voice account list is in use; otherwise the window is destroyed at once.
			EmotionEnable = ((int.Parse(constEle.value[0]) == 1) ? true : false);
		}
		if (!VoiceSoundManager.instance.isUseVoiceAccountList || !EmotionEnable)
		{
			UnityEngine.Object.DestroyImmediate(gameObject);
			yield break;
		}
		CommonUtil.CreateConnectDialog();
		yield return CommonApi.AccountEmotionListRequestPacket(delegate(int[] emotionId)
		{
			GlobalResources.instance.emotionData.IsReleaseCheck(emotionId);
		});
		CommonUtil.DeleteConnectDialog();
		isUpdatingInfo = false;
		UnityEngine.Object.DestroyImmediate(gameObject);
		UIManager.MainUIVisible = true;
	}

	public IEnumerator BulkReceiveTask()
	{
		List<ShopBoxItemInfo> receiptList = new List<ShopBoxItemInfo>();
		// The current category's rows are used when it has any. The SORT_FILTER key is always
		// empty, so in that mode the filtered list is used. When both are empty nothing is
		// received.
		if (m_ItemDic[m_NowDispKind].Count > 0)
		{
			receiptList.AddRange(m_ItemDic[m_NowDispKind]);
		}
		else
		{
			if (m_filteredList.Count <= 0)
			{
				yield break;
			}
			receiptList.AddRange(m_filteredList);
		}
		yield return m_Detail.BulkReceiptTask(receiptList);
		// Reloads the mail list afterwards so received items disappear from the rows.
		yield return InfoUpdate();
	}

	public void SortFilterClick()
	{
		base.gameObject.SetActive(value: false);
		m_Detail.gameObject.SetActive(value: false);
		// Both the window and the detail pane stay hidden while the sort-filter window is open;
		// its result callback shows them again and applies the returned settings.
		ItemSortFilterWindow.Create(delegate(ItemSortFilterWindow.SortFilterSettings ret)
		{
			base.gameObject.SetActive(value: true);
			m_Detail.gameObject.SetActive(value: true);
			ChangeSortFilter(ret);
		}, m_sortFilterSettings, ItemSortFilterUI.ShopBox);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);
		// Default cursor movement is skipped for every object outside the bar range, so the
		// explicit links from update_button_link steer it.
		m_FocusCom.defaultMoveIgnoreCond = delegate (GameObject _selobj) { int lcfidx = focusList.IndexOf(_selobj); return (lcfidx < bar_list_count_start || bar_list_count_end <= lcfidx); };
		m_FocusCom.onSubmitKeyAction = delegate (GameObject _submit_obj) {
			int idx = focusList.IndexOf(_submit_obj);
			// Pressing submit on a bar (the last bar, the notice bar, is excluded by the end - 1
			// bound) moves focus to the receive button when that button is visible.
			if (null != _submit_obj && bar_list_count_start <= idx && idx < bar_list_count_end - 1 && null != receipt_button && receipt_button.activeInHierarchy)
			{
				m_FocusCom.SelectObjectWithCheck(receipt_button);
			}
		};
	}



	private void update_button_link(bool _b_dis_detail)
	{
		// Links are rebuilt on each UpdateBar because the set of active bars changes with the
		// page.
		m_FocusCom.ResetItemLinkElem();

		GameObject bar_first = null;
		GameObject bar_last = null;
		foreach (ShopBoxItemBar shopBoxItemBar in m_BarList)
		{
			if (null != shopBoxItemBar && null != shopBoxItemBar.gameObject && shopBoxItemBar.gameObject.activeInHierarchy)
			{
				if (null == bar_first)
				{
					bar_first = bar_last = shopBoxItemBar.gameObject;
				}
				else
				{
					bar_last = shopBoxItemBar.gameObject;
				}
			}
		}

		GameObject close_button = m_CloseButtonLabel.transform.parent.gameObject;
		// The receive button is taken as the last of the detail pane's focus objects.
		receipt_button = detailList[detailList.Count - 1];

		// Assumes the page control gives at least three focus objects. The outer ones link to the
		// last or first visible bar, and all three link to the close button.
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pageCtrlList[0], bar_last, close_button, pageCtrlList[1], null));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pageCtrlList[1], bar_last, close_button, pageCtrlList[2], pageCtrlList[0]));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pageCtrlList[2], bar_first, close_button, null, pageCtrlList[1]));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(close_button, pageCtrlList[0], focusList[0], receipt_button, null));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(focusList[0], close_button, bar_first, receipt_button, null));

		// A single visible bar, or none, gets both neighbours on one entry; otherwise the first
		// and last bars each get their own outside link.
		if (bar_last == bar_first)
        {
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar_first, focusList[0], pageCtrlList[0], null, null));
        }
        else
        {
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar_first, focusList[0], null, null, null));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar_last, null, pageCtrlList[0], null, null));
        }

		// Assumes the detail pane gives at least four focus objects; entries 1 to 3 are chained to
		// each other and to the receive button.
		GameObject da_0 = detailList[1];
		GameObject da_1 = detailList[2];
		GameObject da_2 = detailList[3];
		if (null != receipt_button && receipt_button.activeInHierarchy)
		{
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(receipt_button, da_1, null, null, close_button));
		}

		if(null != da_0)
        {
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(da_0, null, receipt_button, da_1, null));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(da_1, null, receipt_button, da_2, da_0));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(da_2, null, receipt_button, null, da_1));
        } else if (_b_dis_detail)
        {
			m_FocusCom.SelectObjectWithCheck(focusList[0]);
        }

	}

	/// <summary>
	/// Builds the focus order as pull-down, all bars, page controls, close button, then detail
	/// objects. It records the bar index range and keeps the page and detail lists for
	/// update_button_link.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.AddRange(m_PullDownButton.GetFocusObjList());
		bar_list_count_start = list.Count;
		foreach (ShopBoxItemBar item in m_BarList)
		{
			list.Add(item.gameObject);
		}
		bar_list_count_end = list.Count;
		pageCtrlList = m_BarPageCtrl.GetFocusObjList();
		list.AddRange(pageCtrlList);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		detailList = m_Detail.GetFocusObjList();
		list.AddRange(detailList);
		focusList = list;
		return focusList;
	}
}
