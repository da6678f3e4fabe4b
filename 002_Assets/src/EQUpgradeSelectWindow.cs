/*
 * Lists the equipment that can be upgraded, ten bars per page, lets the user pick one item and
 * then hands it to EQUpgradeWindowManager for either single material selection or bulk upgrade.
 * Awake builds texts, restores checkbox options from PlayerPrefs, wires paging and focus; Start
 * needs the manager already assigned; Init (a coroutine) recreates the bars, fetches and sorts the
 * list and restores the previous selection. Every list change follows the same order: refetch from
 * the manager, sort, clear selectBar, UpdateBar, reset the scroll, then select the first bar. The
 * shared fields selectList, selectBar, selectListType, nowSortKind and filterSetting carry the
 * state between these steps, and OnDestroy writes the four option checkboxes back to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 装備アップグレード選択ウィンドウのクラス
/// </summary>
public class EQUpgradeSelectWindow : UiPanelControl
{

	/// <summary>
	/// Which inventory the list comes from; its int value also indexes changeInventoryTextCache, so
	/// the enum order has to match the four texts added in SetText.
	/// </summary>
	private EQUpgradeWindowManager.ITEMLIST_TYPE selectListType = EQUpgradeWindowManager.ITEMLIST_TYPE.BAG;

	/// <summary>
	/// EQUpgradeWindowManager
	/// </summary>
	private EQUpgradeWindowManager _manager;
	/// <summary>
	/// EQUpgradeWindowManagerのセッター
	/// </summary>
	public EQUpgradeWindowManager manager
	{
		// Write-only; Start, Init and every click handler dereference _manager, so it has to be
		// assigned before Start runs.
		set
		{
			_manager = value;
		}
	}

	/// <summary>
	/// Gates OnBackKey: false while Init is still building bars and while a CreateOKWindow dialog
	/// is open, so the back key cannot close the whole window at those times.
	/// </summary>
	private bool m_isBackKey;

	#region Unity参照コンポーネント
	/// <summary>
	/// プレハブから動的生成する際に使用するメソッド
	/// </summary>
	/// <returns></returns>
	public static EQUpgradeSelectWindow Create()
	{
		// Instantiates the prefab under the UI root and returns its component; callers still have
		// to set manager and run Init.
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipUpgrade/EQUpgradeSelectWindow").GetComponent<EQUpgradeSelectWindow>();
	}

	#region 左側ウィンドウ
	[SerializeField] private ScrollBarPanel m_ScrollBarPanel;
	#region OptionRoot
	[SerializeField] private UICheckbox m_DetCheck;
	[SerializeField] private UICheckbox m_CntCheck;
	[SerializeField] private UICheckbox m_EQItemCheck;
	[SerializeField] private UICheckbox m_RareItemCheck;
	#endregion OptionRoot

	/// <summary>
	/// Shows only locked items when checked; its handler is wired in Start and it is greyed out for
	/// inventory types other than BAG and GARAGE.
	/// </summary>
	[SerializeField] private UICheckbox onlyLockItemDispCheck;
	[SerializeField] private Collider onlyLockItemDispCheckCollider;
	[SerializeField] private UILabel m_LeftTitleLabel;
	[SerializeField] private UILabel m_RightTitleLabel;
	[SerializeField] private UILabel m_CloseButtonLabel;
	[SerializeField] private UILabel m_DetCheckMsgLabel;
	[SerializeField] private UILabel m_CntCheckMsgLabel;
	[SerializeField] private UILabel onlyLockDispMsgLabel;
	[SerializeField] private UILabel m_AlreadyEQItemMsgLabel;
	[SerializeField] private UILabel m_RareItemMsgLabel;
	[SerializeField] private UILabel m_RareItemDescMsgLabel;

	[SerializeField] private GameObject optionRootObj;
	[SerializeField] private GameObject detailRootObj;
	[SerializeField] private ItemDescPanel itemDescPanel;
	[SerializeField] private UILabel sortButtonLabel;
	[SerializeField] private GameObject sortButton;
	[SerializeField] private PullDownListButton sortPullDownButton;
	[SerializeField] private UILabel sortTextLabel;

	[SerializeField] private UILabel detailChangeButtonLabel;
	[SerializeField] private GameObject detailChangeButton;
	[SerializeField] private UILabel detailChangeTextLabel;
	/// <summary>
	/// Two label texts shown on the detail-change button depending on isRankInfo; filled once in
	/// SetText.
	/// </summary>
	private string buttonStatusLabelCache;
	private string buttonRankLabelCache;

	[SerializeField] private UILabel changeInventoryButtonLabel;
	[SerializeField] private GameObject changeInventoryButton;
	/// <summary>
	/// One label per ITEMLIST_TYPE value, indexed by (int)selectListType.
	/// </summary>
	private List<string> changeInventoryTextCache;
	[SerializeField] private UILabel changeInventoryTextLabel;

	[SerializeField] private UILabel okButtonLabel;
	[SerializeField] private UILabel bulkOkButtonLabel;
	[SerializeField] private GameObject okButton;
	[SerializeField] private GameObject bulkOkButton;
	[SerializeField] private Collider okButtonCollider;
	[SerializeField] private Collider bulkOkButtonCollider;
	[SerializeField] private UISprite okButtonSprite;
	[SerializeField] private UISprite bulkOkButtonSprite;
	#endregion 左側ウィンドウ

	#region 右側ウィンドウ
	[SerializeField] private UILabel optionButtonLabel;
	[SerializeField] private GameObject optionButton;
	[SerializeField] private UILabel detailButtonLabel;
	[SerializeField] private GameObject detailButton;
	[SerializeField] private Collider detailButtonCollider;
	[SerializeField] private EQUpgradeDispItemBar m_DispBar;
	[SerializeField] private BarPageControl barPageControl;
	#endregion

	#endregion UNity参照コンポーネント

	#region 内部定数
	/// <summary>
	/// Bars per page; page and bar-slot arithmetic in Init and UpdateBar both divide by this value.
	/// </summary>
	private readonly int MAX_BAR = 10;

	/// <summary>
	/// Every created bar is renamed to this so OnChildClick's "UpgradeSelectBar" case recognises
	/// clicks on it.
	/// </summary>
	private readonly string barName = "UpgradeSelectBar";
	#endregion 内部定数

	/// <summary>
	/// Unique number of the item last confirmed with OK, or -1 for none; Init uses it to jump back
	/// to that item's page and reselect it.
	/// </summary>
	private long m_SelectUniqueId = -1;

	#region Unity参照変数
	/// <summary>
	/// The ten reusable bar components, recreated by CreateBar and refilled for each page by
	/// UpdateBar.
	/// </summary>
	private List<EQUpgradeItemBar> m_EQUppgradeBarList;

	private UIFocusableComponent m_FocusCom;
	#endregion

	protected override void Awake()
	{
		base.Awake();

		// The close label's parent object gets a redirect component so its clicks arrive in
		// OnChildClick.
		m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		// Created empty before SetFocus so GetFocusObjList can iterate it; the bars themselves are
		// added later by CreateBar.
		m_EQUppgradeBarList = new List<EQUpgradeItemBar>();

		SetText();

		LoadCheckBoxOption();

		// On every page change the highlighted bar belongs to the old page, so the selection is
		// dropped before the bars are refilled and the first bar is selected again.
		barPageControl.UpdateFunc = (idx) =>
		{
			selectBar = null;
			UpdateBar();
			m_ScrollBarPanel.ScrollReset();
			FrontBarSelected(true);
		};

		AddRedirectComponent();
		// Default sort; the flag below stays false until the user picks a sort, which lets
		// UpdateBar pull equipped items to the front.
		nowSortKind = SortFilterUtil.UpgradeSortKind.OLDER;
		filterSetting = new UpgradeFilteringSetting();

		SetFocus();
	}
	/// <summary>
	/// テキスト設定
	/// </summary>
	private void SetText()
	{
		m_LeftTitleLabel.text = StringTable.GetStringTable(1633);
		m_RightTitleLabel.text = StringTable.GetStringTable(1648);
		m_CloseButtonLabel.text = StringTable.GetStringTable(0);
		m_DetCheckMsgLabel.text = StringTable.GetStringTable(1644);
		m_CntCheckMsgLabel.text = StringTable.GetStringTable(1645);

		m_AlreadyEQItemMsgLabel.text = StringTable.GetStringTable(1646);
		m_RareItemMsgLabel.text = StringTable.GetStringTable(1787);
		m_RareItemDescMsgLabel.text = StringTable.GetStringTable(1783);

		onlyLockDispMsgLabel.text = StringTable.GetStringTable(1649);
		sortTextLabel.text = StringTable.GetStringTable(231);
		detailChangeTextLabel.text = StringTable.GetStringTable(1748);
		buttonStatusLabelCache = StringTable.GetStringTable(1749);
		buttonRankLabelCache = StringTable.GetStringTable(1750);

		changeInventoryTextCache = new List<string>();
		changeInventoryTextCache.Add(StringTable.GetStringTable(1673));
		changeInventoryTextCache.Add(StringTable.GetStringTable(1674));
		changeInventoryTextCache.Add(StringTable.GetStringTable(1654));
		changeInventoryTextCache.Add(StringTable.GetStringTable(1655));
		changeInventoryButtonLabel.text = changeInventoryTextCache[(int)selectListType];
		// isRankInfo is still false here, so the button starts with buttonStatusLabelCache.
		UpdateDetailButtonText(isRankInfo);
		detailButtonLabel.text = StringTable.GetStringTable(1653);
		optionButtonLabel.text = StringTable.GetStringTable(1652);
		changeInventoryTextLabel.text = StringTable.GetStringTable(1651);
	}
	/// <summary>
	///初期化処理
	/// </summary>
	private void Start()
	{
		// Choosing the current kind again does nothing, except SETTING, which always opens the
		// filter window instead of sorting.
		sortPullDownButton.Init(_manager.GetSortNameList(), (name) =>
		{
			var kind = _manager.GetSortKind(name);
			if (kind == nowSortKind && kind != SortFilterUtil.UpgradeSortKind.SETTING)
			{
				return;
			}
			if (kind == SortFilterUtil.UpgradeSortKind.SETTING)
			{
				ClickFilterButton();
				return;
			}
			// Marks the order as user-chosen so UpdateBar stops moving equipped items to the
			// front.
			isUserSort = true;
			ChangeSort(kind);
		});
		onlyLockItemDispCheck.onStateChange = ChangeLockItemDisp;
		okButtonLabel.text = _manager.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_OK);
		bulkOkButtonLabel.text = StringTable.GetStringTable(1656);
	}

	private void ChangeSort(SortFilterUtil.UpgradeSortKind kind)
	{
		// Page is reset before sorting so the redraw starts from the first ten entries.
		barPageControl.NowPage = 1;
		SortFilterUtil.ExecSortItem(ref selectList, kind);
		nowSortKind = kind;
		selectBar = null;
		UpdateBar();

		m_ScrollBarPanel.ScrollReset();

		FrontBarSelected(true);
	}

	private void ChangeLockItemDisp(bool isLockOnly)
	{
		// Re-queries with the new lock-only flag, keeping the current filter, inventory type and
		// sort kind.
		selectList = _manager.GetPossibleUpgradeList(isLockOnly, filterSetting, selectListType);
		SortFilterUtil.ExecSortItem(ref selectList, nowSortKind);

		selectBar = null;
		UpdateBar();

		m_ScrollBarPanel.ScrollReset();

		FrontBarSelected(true);
	}


	/// <summary>
	/// イベント発行クラスの生成に合わせて呼ばれるメソッド
	/// </summary>
	/// <param name="isAftarUpgrade"></param>
	/// <returns></returns>
	public IEnumerator Init(bool isAftarUpgrade, bool isBackWnd)
	{
		// Back key stays blocked until the bars exist; isUserSort is reset so equipped items are
		// pulled forward again on each Init.
		m_isBackKey = false;
		isUserSort = false;
		// After an upgrade the item data is refetched behind a connect dialog before the list is
		// rebuilt.
		if (isAftarUpgrade)
		{
			CommonUtilBase.CreateConnectDialog();
			yield return _manager.GetItemInfo();
			CommonUtilBase.DeleteConnectDialog();
		}

		int prevPage = barPageControl.NowPage;
		// Scroll position is kept so it can be restored after the bars are recreated.
		float prevScroll = m_ScrollBarPanel.ScrollBar.scrollValue;

		// コンテンツ画面のバー作成
		CreateBar();
		m_isBackKey = true;
		// Focus targets are replaced because CreateBar destroyed the old bar objects.
		m_FocusCom.SetParts(GetFocusObjList(), true);

		// アイテム表示
		selectList = _manager.GetPossibleUpgradeList(onlyLockItemDispCheck.isChecked, filterSetting, selectListType);
		// With SETTING the list keeps the order the manager returned; other kinds are sorted,
		// which also resets the page to 1.
		if (nowSortKind != SortFilterUtil.UpgradeSortKind.SETTING)
		{
			ChangeSort(nowSortKind);
		}
		for (int i = 0; i < selectList.Count; i++)
		{
			if (m_SelectUniqueId == selectList[i].UniqueNo)
			{
				// Maps the list index to a page and a bar slot: index 23 gives page 23 / 10 + 1 =
				// 3 and slot 23 % 10 = 3.
				barPageControl.NowPage = i / MAX_BAR + 1;
				m_ScrollBarPanel.MoveSelectBar(m_EQUppgradeBarList[i % MAX_BAR].gameObject);
				prevScroll = m_ScrollBarPanel.ScrollBar.scrollValue;

				// On a plain open the remembered item only sets the page; the id is cleared so it
				// is not reselected below.
				if (!isAftarUpgrade && !isBackWnd)
				{
					m_SelectUniqueId = -1;
				}
				break;
			}
		}

		selectBar = null;
		UpdateBar();

		// The saved scroll value is reused only when the list is longer than BarRaito; otherwise
		// the scroll goes to the top.
		m_ScrollBarPanel.ScrollBar.scrollValue = selectList.Count > m_ScrollBarPanel.BarRaito ? prevScroll : 0f;
		if (isAftarUpgrade || isBackWnd)
		{
			ClickUniqueIdBar(m_SelectUniqueId);
		}
		else
		{
			// Here isAftarUpgrade is always false, so the first bar is selected with the option
			// panel shown instead of details.
			FrontBarSelected(isAftarUpgrade);
		}
	}

	/// <summary>
	/// Selects the first bar of the current page; if it cannot be selected, details, the detail
	/// button and both OK buttons are disabled.
	/// </summary>
	private void FrontBarSelected(bool isDispDetail = true)
	{
		if (m_EQUppgradeBarList == null || m_EQUppgradeBarList.Count <= 0)
		{
			return;
		}
		selectBar = null;
		if (!m_EQUppgradeBarList[0].isEnableSelect)
		{
			ChangeDispDetail(false);
			detailButtonCollider.enabled = false;
			SetOKButtonEnable(false);
			return;
		}
		detailButtonCollider.enabled = true;
		// ClickBar's early return is avoided because selectBar was cleared just above.
		ClickBar(m_EQUppgradeBarList[0].gameObject, isDispDetail);
		SetOKButtonEnable(true);
	}

	/// <summary>
	/// Reselects the bar holding uniqueID, searching only the ten bars of the current page; if none
	/// matches, the first bar is selected and the scroll goes to the top.
	/// </summary>
	private void ClickUniqueIdBar(long uniqueID)
	{
		if (m_EQUppgradeBarList == null || m_EQUppgradeBarList.Count <= 0)
		{
			return;
		}
		int idx = m_EQUppgradeBarList.FindIndex((check) =>
		{
			return check.Item.itemUniqueNo == uniqueID;
		});
		if (idx < 0)
		{
			FrontBarSelected();
			m_ScrollBarPanel.ScrollBar.scrollValue = 0f;
			return;
		}
		selectBar = null;
		if (!m_EQUppgradeBarList[idx].isEnableSelect)
		{
			ChangeDispDetail(false);
			detailButtonCollider.enabled = false;
			// Unlike FrontBarSelected, this path leaves the OK buttons' enabled state as it was.
			return;
		}

		detailButtonCollider.enabled = true;

		ClickBar(m_EQUppgradeBarList[idx].gameObject);
	}

	/// <summary>
	/// Each button forwards its clicks to OnChildClick, which switches on the GameObject name, so
	/// the prefab object names have to match its case labels.
	/// </summary>
	private void AddRedirectComponent()
	{
		sortButton.AddComponent<UiComponentControl>().panelControll   = this;
		detailChangeButton.AddComponent<UiComponentControl>().panelControll   = this;
		changeInventoryButton.AddComponent<UiComponentControl>().panelControll = this;
		okButton.AddComponent<UiComponentControl>().panelControll     = this;
		bulkOkButton.AddComponent<UiComponentControl>().panelControll = this;
		optionButton.AddComponent<UiComponentControl>().panelControll = this;
		detailButton.AddComponent<UiComponentControl>().panelControll = this;
	}

	// 装備アイテムバー作成
	private void CreateBar()
	{
		// Old bars are destroyed before exactly MAX_BAR new ones are created, so repeated Init
		// calls do not accumulate bars.
		m_ScrollBarPanel.AllBarDestroy();
		m_EQUppgradeBarList.Clear();

		for (int i = 0; i < MAX_BAR; ++i)
		{
			var itemBarObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipUpgrade/EQUpgradeItemBar", true);
			EQUpgradeItemBar barCon = itemBarObj.GetComponent<EQUpgradeItemBar>();
			m_ScrollBarPanel.AddBar(barCon.gameObject, this);
			m_EQUppgradeBarList.Add(barCon);

			barCon.transform.localPosition = Vector3.zero;
			barCon.transform.localScale = new Vector3(1f, 1f, 1f);
			// Each new bar starts in the "no item" state until UpdateBar fills it.
			barCon.NotExist(EQUpgradeWindowManager.inst.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_ITEM_NONE));
			barCon.name = barName;
			barCon.ExpLabelEnable = false;
		}

		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>
	/// 本ウィンドウの子要素のボタンがクリックされた際に呼ばれるメソッド
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "CloseButton":
			_manager.AllClose();
			break;
		case "UpgradeSelectBar":
			// Focus moves to OK only when the click actually changed the selection.
			if (ClickBar(component))
			{
				m_FocusCom.selectedObject = okButton;
			}
			break;
		case "DetailChangeButton":
			ClickDetailChangeButton();
			break;
		case "ChangeInventoryButton":
			ClickChangeInventoryButton();
			break;
		case "OKButton":
			StartCoroutine(ClickOKButton(component));
			break;
		case "BulkOKButton":
			StartCoroutine(ClickBulkOKButton(component));
			break;
		case "OptionButton":
			ChangeDispDetail(false);
			break;
		case "DetailButton":
			ChangeDispDetail(true);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 本ウィンドウのバックキーが実行された際
	/// </summary>
	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			_manager.AllClose();
		}
	}

	private void ClickFilterButton()
	{
		var settingWindow = UpgradeFilterSettingWindow.Create();
		// This window is hidden while the filter window is open; the callback shows it again
		// whether or not a setting was applied, and refilters only when isSet is true.
		settingWindow.Init((setting, isSet) =>
		{
			if (!isSet)
			{
				gameObject.SetActive(true);
				return;
			}
			gameObject.SetActive(true);
			FilterUpdate(setting);
		},
		filterSetting);
		gameObject.SetActive(false);
	}

	private void FilterUpdate(UpgradeFilteringSetting setting)
	{
		// Re-queries with the filterSetting field, the same object handed to the filter window,
		// keeping the current sort kind.
		selectList = _manager.GetPossibleUpgradeList(onlyLockItemDispCheck.isChecked, filterSetting, selectListType);
		SortFilterUtil.ExecSortItem(ref selectList, nowSortKind);

		selectBar = null;
		UpdateBar();

		m_ScrollBarPanel.ScrollReset();

		FrontBarSelected(true);
	}

	private void ClickDetailChangeButton()
	{
		isRankInfo = !isRankInfo;
		UpdateDetailButtonText(isRankInfo);
		// Redraws the current page in the other display mode without changing page or selection;
		// UpdateBar re-highlights selectBar.
		UpdateBar();
	}

	/// <summary>
	/// true sets the rank text and false the status text on the detail-change button.
	/// </summary>
	private void UpdateDetailButtonText(bool isStatus)
	{
		if (isStatus)
		{
			detailChangeButtonLabel.text = buttonRankLabelCache;
		}
		else
		{
			detailChangeButtonLabel.text = buttonStatusLabelCache;
		}
	}

	private void ClickChangeInventoryButton()
	{
		// Cycles through the types in enum order and wraps to BAG: with four texts, 3 + 1 = 4 ≥ 4
		// goes back to BAG.
		selectListType = (EQUpgradeWindowManager.ITEMLIST_TYPE)((int)selectListType + 1);
		if ((int)selectListType >= changeInventoryTextCache.Count)
		{
			selectListType = EQUpgradeWindowManager.ITEMLIST_TYPE.BAG;
		}
		changeInventoryButtonLabel.text = changeInventoryTextCache[(int)selectListType];

		// The lock-only checkbox is usable only for BAG and GARAGE; its checked state is not
		// cleared and is still passed to the query below.
		ChangeDispLockOnlyCheckBox(selectListType == (int)EQUpgradeWindowManager.ITEMLIST_TYPE.BAG
		                           || selectListType == EQUpgradeWindowManager.ITEMLIST_TYPE.GARAGE);
		selectList = _manager.GetPossibleUpgradeList(onlyLockItemDispCheck.isChecked, filterSetting, selectListType);
		SortFilterUtil.ExecSortItem(ref selectList, nowSortKind);
		barPageControl.NowPage = 1;

		selectBar = null;
		UpdateBar();

		m_ScrollBarPanel.ScrollReset();

		FrontBarSelected(true);
	}
	/// <summary>
	/// Currently highlighted bar, or null; cleared before every refill because the same bar objects
	/// are reused for other items.
	/// </summary>
	EQUpgradeItemBar selectBar;

	bool isUserSort = false;

	/// <summary>
	/// 装備品のバーを選択した際の画面更新
	/// </summary>
	/// <param name="barObj"></param>
	/// <param name="isDespDetail"></param>
	/// <returns></returns>
	private bool ClickBar(GameObject barObj, bool isDespDetail = true)
	{
		// Returns false when the clicked bar is already selected; otherwise highlights it, makes
		// its item the manager's upgrade target and returns true.
		if (selectBar != null && selectBar.gameObject == barObj)
		{
			return false;
		}

		if (selectBar != null)
		{
			selectBar.NonSelectState();
		}
		selectBar = barObj.GetComponent<EQUpgradeItemBar>();
		selectBar.SelectState();

		// The detail root is switched on before the display bar is filled, then set to the
		// requested view.
		ChangeDispDetail(true);
		_manager.upgradeTargetItem = selectBar.Item;
		// Items from a crystal or element case are flagged so the manager knows the target is not
		// in the bag or garage.
		_manager.isTargetInCase = 
			selectListType == EQUpgradeWindowManager.ITEMLIST_TYPE.CRYSTALCASE || 
			selectListType == EQUpgradeWindowManager.ITEMLIST_TYPE.ELEMENTCASE;
		_manager.SetUpgradeItemInfoDispBar(m_DispBar, 0, null);
		ChangeDispDetail(isDespDetail);
		// The description loads in a coroutine and is written to the panel when it finishes, so it
		// can appear after the rest of the detail view.
		CommonUtilBase.StartCoroutine(ItemDescription.SetDescription(selectBar.Item, 0, (arg1) => 
			                                              {
				itemDescPanel.DescText = arg1.desc;
			}));
		return true;
	}

	/// <summary>
	/// OKボタン押下時の処理
	/// </summary>
	/// <param name="component"></param>
	/// <returns></returns>
	private IEnumerator ClickOKButton(GameObject component)
	{
		EQUpgradeItemBar bar = component.GetComponent<EQUpgradeItemBar>();
		bool isNextScene = true;

		// Remembered so Init can return to this item after the upgrade screens.
		m_SelectUniqueId = selectBar.Item.itemUniqueNo;

		// Looks the item up again in the manager's inventory for the current type and stops
		// silently if it is gone.
		List<InventoryListResponsePacket.Bag> selectList = _manager.GetInventoryInfo(selectListType);
		int selectIdx = selectList.FindIndex((check) => 
		                                     {
			return check.itemUniqueNo == m_SelectUniqueId;
		});
		if (selectIdx < 0)
		{
			yield break;
		}
		ItemElement ele = GlobalResources.instance.itemData.find(selectList[selectIdx].itemNo);
		ItemAstraStockExpData astra_stock_exp_data = GlobalResources.instance.itemAstraStockExpData;
		int max = ele.upgMaxLv;
		int itemExp = 0;
		int upgradeCnt = 0;
		ItemInfoWeaponResponsePacket uniqueWeapon = null;
		ItemInfoClothingResponsePacket uniqueCloth = null;
		// The results are read right after this call, so the callback has to have run by then.
		_manager.GetItemUniqueInfo((weapon, cloth) => 
		                          {
			uniqueWeapon = weapon;
			uniqueCloth = cloth;
		},
		                          m_SelectUniqueId, 
		                          selectBar.Item.itemElement);
		if (uniqueWeapon != null)
		{
			upgradeCnt = uniqueWeapon.inUpgradeCount;
			itemExp = uniqueWeapon.Exp;
		}
		else if (uniqueCloth != null)
		{
			upgradeCnt = uniqueCloth.inUpgradeCount;
			itemExp = uniqueCloth.Exp;
		}
		else
		{
			yield break;
		}
		
		// At the upgrade-count limit, astra items may still continue while their experience is not
		// at IsExpMax; all others get the max error dialog and stop.
		if (max <= upgradeCnt)
		{
			if (ele.isAstra)
			{
				isNextScene = !astra_stock_exp_data.IsExpMax(ele.itemLv, itemExp);
				if (!isNextScene)
				{
					yield return CreateOKWindow(_manager.GetText(EQUpgradeWindowManager.TEXT_KEY.SEL_UP_ERR_MSG_MAX));
				}
			}
			else
			{
				yield return CreateOKWindow(_manager.GetText(EQUpgradeWindowManager.TEXT_KEY.SEL_UP_ERR_MSG_MAX));
				isNextScene = false;
			}
		}

		if (isNextScene)
		{
			// The four option checkbox states are copied to the manager before switching to
			// material selection.
			_manager.isDetCheck = m_DetCheck.isChecked;
			_manager.isCntCheck = m_CntCheck.isChecked;
			_manager.isEQItemCheck = m_EQItemCheck.isChecked;
			_manager.isRareItemCheck = m_RareItemCheck.isChecked;
			_manager.ChangeItemSelectWindow(true);
		}
	}

		/// <summary>
	/// 一括強化OKボタン押下処理
	/// </summary>
	/// <param name="component"></param>
	/// <returns></returns>
	private IEnumerator ClickBulkOKButton(GameObject component)
	{
		// Performs the same lookup and upgrade-limit checks as ClickOKButton and stores the same
		// selected id.
		EQUpgradeItemBar bar = component.GetComponent<EQUpgradeItemBar>();
		bool isNextScene = true;

		m_SelectUniqueId = selectBar.Item.itemUniqueNo;

		List<InventoryListResponsePacket.Bag> selectList = _manager.GetInventoryInfo(selectListType);
		int selectIdx = selectList.FindIndex((check) => 
		                                     {
			return check.itemUniqueNo == m_SelectUniqueId;
		});
		if (selectIdx < 0)
		{
			yield break;
		}
		ItemElement ele = GlobalResources.instance.itemData.find(selectList[selectIdx].itemNo);
		ItemAstraStockExpData astra_stock_exp_data = GlobalResources.instance.itemAstraStockExpData;
		int max = ele.upgMaxLv;
		int itemExp = 0;
		int upgradeCnt = 0;
		ItemInfoWeaponResponsePacket uniqueWeapon = null;
		ItemInfoClothingResponsePacket uniqueCloth = null;
		_manager.GetItemUniqueInfo((weapon, cloth) => 
		                          {
			uniqueWeapon = weapon;
			uniqueCloth = cloth;
		},
		                          m_SelectUniqueId, 
		                          selectBar.Item.itemElement);
		if (uniqueWeapon != null)
		{
			upgradeCnt = uniqueWeapon.inUpgradeCount;
			itemExp = uniqueWeapon.Exp;
		}
		else if (uniqueCloth != null)
		{
			upgradeCnt = uniqueCloth.inUpgradeCount;
			itemExp = uniqueCloth.Exp;
		}
		else
		{
			yield break;
		}
		
		if (max <= upgradeCnt)
		{
			if (ele.isAstra)
			{
				isNextScene = !astra_stock_exp_data.IsExpMax(ele.itemLv, itemExp);
				if (!isNextScene)
				{
					yield return CreateOKWindow(_manager.GetText(EQUpgradeWindowManager.TEXT_KEY.SEL_UP_ERR_MSG_MAX));
				}
			}
			else
			{
				yield return CreateOKWindow(_manager.GetText(EQUpgradeWindowManager.TEXT_KEY.SEL_UP_ERR_MSG_MAX));
				isNextScene = false;
			}
		}

		if (isNextScene)
		{
			_manager.isDetCheck = m_DetCheck.isChecked;
			_manager.isCntCheck = m_CntCheck.isChecked;
			_manager.isEQItemCheck = m_EQItemCheck.isChecked;
			_manager.isRareItemCheck = m_RareItemCheck.isChecked;

			// The bulk upgrade window coroutine runs on this component, not on the manager.
			StartCoroutine(_manager.BulkUpgradeWindow());
		}
	}

	/// <summary>
	/// Shows a modal message with the manager's confirm title and waits, one frame at a time, until
	/// the dialog deactivates itself, then destroys it; the back key is blocked meanwhile.
	/// </summary>
	private IEnumerator CreateOKWindow(string message)
	{

		m_isBackKey = false;
		GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = okWindow.AddComponent<OKWindow>();
		okw.SetText(_manager.GetText(EQUpgradeWindowManager.TEXT_KEY.SEL_UP_CONF_TITLE), message);
		okw.SetModal();

		while (okWindow.activeSelf)
		{
			yield return null;
		}
		DestroyImmediate(okWindow);
		m_isBackKey = true;
	}

	#region 内部変数
	/// <summary>
	/// Items shown across all pages in display order; UpdateBar may reorder it in place.
	/// </summary>
	private List<UpgradeItemContainer> selectList;
	private SortFilterUtil.UpgradeSortKind nowSortKind;
	private UpgradeFilteringSetting filterSetting;
	/// <summary>
	/// Selects which detail the bars show; toggled by the detail-change button.
	/// </summary>
	private bool isRankInfo;
	#endregion

	private bool isFiltering;
	private void SetFocus()
	{
		// Registers the focus targets with cursor operation on this window; Init later replaces
		// the targets once bars exist.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	#region 多言語追加
	private const string EQ_OP_ITEM_DETAIL = "EQ_OP_ITEM_DETAIL";
	private const string EQ_OP_EACH_SELECT = "EQ_OP_EACH_SELECT";
	private const string EQ_OP_NO_UPGRADE  = "EQ_OP_NO_UPGRADE";
	private const string EQ_OP_NO_RARE     = "EQ_OP_NO_RARE";


	/// <summary>
	/// Collects every focusable object in a fixed order: top buttons, the bars, paging arrows,
	/// close, panel buttons, description panel parts, the option checkboxes and the OK buttons.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		var ret = new List<GameObject>();

		ret.Add(changeInventoryButton);
		ret.Add(sortButton);
		ret.Add(detailChangeButton);
		ret.Add(onlyLockItemDispCheck.gameObject);
		foreach (var eqPriceCnt in m_EQUppgradeBarList)
		{
			ret.Add(eqPriceCnt.gameObject);
		}
		ret.Add(barPageControl.LeftArrowObject);
		ret.Add(barPageControl.RightArrowObject);
		ret.Add(m_CloseButtonLabel.transform.parent.gameObject);
		ret.Add(detailButton);
		ret.Add(optionButton);
		ret.AddRange(itemDescPanel.GetFocusObjList());
		ret.Add(m_DetCheck.gameObject);
		ret.Add(m_CntCheck.gameObject);
		ret.Add(m_EQItemCheck.gameObject);
		ret.Add(m_RareItemCheck.gameObject);
		ret.Add(okButton);
		ret.Add(bulkOkButton);
		return ret;
	}

	/// <summary>
	/// 強化素材選択バー設定
	/// </summary>
	private void UpdateBar()
	{
		List<UpgradeItemContainer> list = selectList;

		// Page count is recalculated first, so an empty list still updates the pager before
		// NoneItemList.
		barPageControl.CalcMaxPage(list.Count, MAX_BAR);

		// 存在しないアイテムの場合の処理
		if (list.Count <= 0)
		{
			NoneItemList();
			return;
		}

		// Only for the default order: equipped items move to the front in inEquipItemList order.
		// Example: list [A,B,C,D], equipped [C,A] gives [C,A,B,D]; A is already at index 1 =
		// movedIdx, so it stays.
		if (!isUserSort)
		{
			int movedIdx = 0;
			long[] equipItems = _manager.m_EquipPacket.inEquipItemList;
			for (int i = 0; i < equipItems.Length; i++)
			{
				long equip = equipItems[i];
				var idx = list.FindIndex((it) => 
				                         {
					return equip == it.UniqueNo;
				});
				if (idx >= 0)
				{
					if (movedIdx < idx)
					{
						var sta = list[idx];
						list.RemoveAt(idx);
						list.Insert(movedIdx, sta);
					}
					movedIdx++;
				}
			}
		}
		// 装備アイテム順に一番前に来るように実行する処理
		
		int bagIdx = barPageControl.NowPageAsIdx * MAX_BAR;
		// Fills the ten bars from the current page's first index, e.g. page index 1 shows entries
		// 10 to 19; bars past the end of the list are reset and hidden.
		for (int i = 0; i < m_EQUppgradeBarList.Count; ++i)
		{
			m_EQUppgradeBarList[i].NonSelectState();
			if (list.Count <= bagIdx)
			{
				m_EQUppgradeBarList[i].NotExist(EQUpgradeWindowManager.inst.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_ITEM_NONE));
				m_EQUppgradeBarList[i].gameObject.SetActive(false);

				continue;
			}
			// アクティブにする
			m_EQUppgradeBarList[i].gameObject.SetActive(true);

			m_EQUppgradeBarList[i].NormalBar();
			// Equipped state comes from the manager's full equipment list, not from the reordering
			// above.
			bool isEquip = _manager.m_EquipAllItemList.FindIndex((check) => 
			                                               {
				return check.itemUniqueNo == list[bagIdx].UniqueNo;
			}) >= 0;
			m_EQUppgradeBarList[i].isCase = 
				selectListType == EQUpgradeWindowManager.ITEMLIST_TYPE.CRYSTALCASE || 
					selectListType == EQUpgradeWindowManager.ITEMLIST_TYPE.ELEMENTCASE;
			// An entry with neither weapon nor clothing info keeps only the NormalBar state.
			if (list[bagIdx].weaponUniqueInfo != null)
			{
				m_EQUppgradeBarList[i].SetWeapon(list[bagIdx].itemInfo, list[bagIdx].weaponUniqueInfo, isEquip, true);
			}
			else if (list[bagIdx].clothUniqueInfo != null)
			{
				m_EQUppgradeBarList[i].SetCloth(list[bagIdx].itemInfo, list[bagIdx].clothUniqueInfo, isEquip, true);
			}
			m_EQUppgradeBarList[i].SwitchStatusDetail(isRankInfo);
			m_EQUppgradeBarList[i].ExpLabelEnable = false;

			bagIdx++;
		}
		// Restores the highlight, since every bar was set to NonSelectState above.
		if (selectBar != null)
		{
			selectBar.SelectState();
		}
	}

	private void AfterUpdateBar()
	{
	}

	/// <summary>
	/// 存在しない時の処理
	/// </summary>
	private void NoneItemList()
	{
		// Shows one "no item" bar and hides the other nine.
		if (m_EQUppgradeBarList == null || m_EQUppgradeBarList.Count <= 0)
		{
			return;
		}
		m_EQUppgradeBarList[0].gameObject.SetActive(true);
		m_EQUppgradeBarList[0].NonSelectState();
		m_EQUppgradeBarList[0].NotExist(EQUpgradeWindowManager.inst.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_ITEM_NONE));

		for (int i = 1; i < m_EQUppgradeBarList.Count; ++i)
		{
			m_EQUppgradeBarList[i].gameObject.SetActive(false);
			m_EQUppgradeBarList[i].NonSelectState();
		}

		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>
	/// 前回の状態をロード
	/// </summary>
	private void LoadCheckBoxOption()
	{
		// Item detail, no-upgrade and rare options default to on; the each-select option defaults
		// to off.
		m_DetCheck.isChecked = PlayerPrefs.GetInt(EQ_OP_ITEM_DETAIL, 1) == 1;
		m_CntCheck.isChecked = PlayerPrefs.GetInt(EQ_OP_EACH_SELECT) == 1;
		m_EQItemCheck.isChecked = PlayerPrefs.GetInt(EQ_OP_NO_UPGRADE, 1) == 1;
		m_RareItemCheck.isChecked = PlayerPrefs.GetInt(EQ_OP_NO_RARE, 1) == 1;
	}

	/// <summary>
	/// The count checkbox is usable only while the detail checkbox is checked; its mark is shown
	/// only when it is checked.
	/// </summary>
	void OnDetActivate()
	{
		if (m_DetCheck.isChecked)
		{
			m_CntCheckMsgLabel.color = Color.white;
			m_CntCheck.GetComponent<Collider>().enabled = true;
			m_CntCheck.checkSprite.color = Color.red;
		}
		else
		{
			m_CntCheckMsgLabel.color = Color.gray;
			m_CntCheck.GetComponent<Collider>().enabled = false;
			m_CntCheck.checkSprite.color = Color.gray;
		}
		m_CntCheck.checkSprite.alpha = m_CntCheck.isChecked ? 1 : 0;
	}

	/// <summary>
	/// OKを押したタイミングで保存しておく(他のウィンドウを開いた際にOFFにしたい場合、保存はしない為)
	/// </summary>
	private void OnDestroy()
	{
		// Written whenever the window is destroyed, whichever way it was closed.
		PlayerPrefs.SetInt(EQ_OP_ITEM_DETAIL, m_DetCheck.isChecked ? 1 : 0);
		PlayerPrefs.SetInt(EQ_OP_EACH_SELECT, m_CntCheck.isChecked ? 1 : 0);
		PlayerPrefs.SetInt(EQ_OP_NO_UPGRADE,  m_EQItemCheck.isChecked ? 1 : 0);
		PlayerPrefs.SetInt(EQ_OP_NO_RARE,     m_RareItemCheck.isChecked ? 1 : 0);
	}

	/// <summary>
	/// Greys out and blocks the lock-only checkbox without changing whether it is checked.
	/// </summary>
	private void ChangeDispLockOnlyCheckBox(bool isEnable)
	{
		onlyLockDispMsgLabel.color = isEnable ? Color.white : Color.gray;
		onlyLockItemDispCheck.checkSprite.enabled = isEnable;
		onlyLockItemDispCheckCollider.enabled = isEnable;
	}
	#endregion 多言語追加
	/// <summary>
	/// The option root and the detail root are shown mutually exclusively.
	/// </summary>
	private void ChangeDispDetail(bool isDetailDisp)
	{
		optionRootObj.SetActive(!isDetailDisp);
		detailRootObj.SetActive(isDetailDisp);
	}

	/// <summary>
	/// Both OK buttons are enabled and coloured together.
	/// </summary>
	private void SetOKButtonEnable(bool isEnable)
	{
		okButtonCollider.enabled = isEnable;
		bulkOkButtonCollider.enabled = isEnable;

		Color setCol = isEnable ? Color.white : Color.gray;
		okButtonLabel.color = setCol;
		bulkOkButtonLabel.color = setCol;
		okButtonSprite.color = setCol;
		bulkOkButtonSprite.color = setCol;
	}

	/// <summary>
	/// Returns true while the upgrade count is below upgMaxLv and false when no unique info is
	/// found; at the limit non-astra items give false and astra items give IsExpMax's result.
	/// </summary>
	private bool CheckUpgrade()
	{
		ItemElement ele = GlobalResources.instance.itemData.find(selectBar.Item.itemNo);
		ItemAstraStockExpData astra_stock_exp_data = GlobalResources.instance.itemAstraStockExpData;
		int max = ele.upgMaxLv;
		int itemExp = 0;
		int upgradeCnt = 0;
		ItemInfoWeaponResponsePacket uniqueWeapon = null;
		ItemInfoClothingResponsePacket uniqueCloth = null;
		_manager.GetItemUniqueInfo((weapon, cloth) => 
		                          {
			uniqueWeapon = weapon;
			uniqueCloth = cloth;
		},
		                          selectBar.Item.itemUniqueNo, 
		                          selectBar.Item.itemElement);
		if (uniqueWeapon != null)
		{
			upgradeCnt = uniqueWeapon.inUpgradeCount;
			itemExp = uniqueWeapon.Exp;
		}
		else if (uniqueCloth != null)
		{
			upgradeCnt = uniqueCloth.inUpgradeCount;
			itemExp = uniqueCloth.Exp;
		}
		else
		{
			return false;
		}

		if (max <= upgradeCnt)
		{
			if (ele.isAstra)
			{
				return astra_stock_exp_data.IsExpMax(ele.itemLv, itemExp);
			}
			return false;
		}
		return true;
	}
}
