/*
 * Shows the street-stall auction listings found by the current search mode (recent, item name,
 * category or market item number) as pages of ten bars. AllClearItem resets the paging state and
 * starts GetItemList and UpdateBar side by side. GetItemList calls a mode-specific fetch that
 * pages through server results, drops listings already held or sold by blacklisted owners, and
 * fills the page lists. UpdateBar waits until MaxPage is non-zero and the fetch has ended, then
 * fills the bars from the current page and loads the first listing's detail. The flags
 * m_isPushButton, m_isGetItem, m_GetItemForceOut and m_isNextPageLoad are shared by these
 * coroutines and block clicks while work runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StStallBuySearchPageWindow : UiPanelControl {
	/// <summary>
	/// Page size for each recent-list request and the cap on recent listings that GetItemNew
	/// collects. A response shorter than this also ends its paging.
	/// </summary>
	private const int GET_RECENT_AUCTION_ITEM_NUM = 50;
	private const float UPDATE_DISABLE_COUNT = 60f;
	/// <summary>
	/// Item numbers sent per request batch in SearchCatItemByEQLv. For example, 450 candidates give
	/// 450/200+1 = 3 batches of 200, 200 and 50.
	/// </summary>
	private const int EQLV_MAX_SEARCH_NUM = 200;
	/// <summary>
	/// Item numbers sent per request batch in GetItemName. For example, 600 matches give 600/255+1
	/// = 3 batches of 255, 255 and 90. With exactly 510 matches the third batch is empty and is
	/// skipped by the Count check.
	/// </summary>
	private const int ITEM_NAME_MAX_SEARCH_NUM = 255;

	public enum EQ_SITE {
		RIGHT_HAND = 0,
		LEFT_HAND = 1,
		HEAD = 2,
		TOP = 3,
		BOTTOM = 4,
		ACCE1 = 5,
		ACCE2 = 6,
		MAX = 7,
	}

	/// <summary>
	/// New, PriceUp and PriceDown are the kinds Init offers in the pull-down. The fetch methods map
	/// them to server AuctionOrder values, and any other kind falls back to DisplayNoAsc.
	/// </summary>
	public enum SortKind {
		New = 0,
		PriceUp = 1,
		PriceDown = 2,
		EqLvLimitAsc = 3,
		EqLvLimitDesc = 4,
	}

	#region DeclareField
	[SerializeField]
	private PullDownListButton m_PullDownListButton = null;
	[SerializeField]
	private GameObject m_UpdateButton = null;
	[SerializeField]
	private GameObject m_BackButton = null;
	[SerializeField]
	private GameObject m_TitleLabelObj = null;
	[SerializeField]
	private GameObject m_ShopButton = null;
	[SerializeField]
	private UILabel m_ShopButtonLabel = null;
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel = null;
	[SerializeField]
	private BarPageControl m_BarPageCtrl = null;

	private GameObject m_ButtonBackSprite = null;
	/// <summary>
	/// Bars are built once by CreateBar and reused for every page. The list stays empty until the
	/// first UpdateBar, so focus lists built before that contain no bars.
	/// </summary>
	private List<StStallBuyItemBar> m_ItemBarList = null;
	private UILabel m_TitleLabelCom = null;
	private UILabel m_SortLabel = null;
	private SortKind m_NowSortKind = SortKind.New;

	/// <summary>
	/// Pages of at most PAGE_MAX_BAR listings. In NEW mode it keeps arrival order; in the other
	/// modes it holds the server or locally sorted order.
	/// </summary>
	private List<List<AuctionDisplayInfo>> m_AuctionItemPageList = null;
	/// <summary>
	/// Ascending-price copy of the recent listings, filled only by GetItemNew and AddEmptyPage.
	/// GetAucDispList reads it only in NEW mode with PriceUp.
	/// </summary>
	private List<List<AuctionDisplayInfo>> m_AuctionItemPageUpList = null;
	/// <summary>
	/// Descending-price counterpart of m_AuctionItemPageUpList, read only in NEW mode with
	/// PriceDown.
	/// </summary>
	private List<List<AuctionDisplayInfo>> m_AuctionItemPageDownList = null;
	/// <summary>
	/// Every listing already accepted in the current search. The fetches skip any display_no found
	/// here, and SearchCatItem uses its count as the server start offset. AllClearItem empties it.
	/// </summary>
	private List<AuctionDisplayInfo> m_CheckAllItemList = null;
	/// <summary>
	/// Detail packets cached by item_uid. AllClearItem does not clear these caches, so they persist
	/// across refreshes and let UpdateBar skip a request.
	/// </summary>
	private CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponUniqueInfo = null;
	private CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniqueInfo = null;
	/// <summary>
	/// Raised once by each finished GetEquipUniqueInfo. UpdateBar waits until it equals the number
	/// of requests it started.
	/// </summary>
	private int m_UniqueSetCount;
	/// <summary>
	/// True while the server reports more results. AllClearItem sets it before a fetch, and each
	/// paging loop ends when a response clears it.
	/// </summary>
	private bool m_isNextPageLoad = false;
	/// <summary>
	/// True while GetItemList runs. UpdateBar and AllClearItem wait on it.
	/// </summary>
	private bool m_isGetItem = false;
	/// <summary>
	/// Set by AllClearItem so running fetch loops stop at their next check. GetItemList also leaves
	/// it true when it finishes, so a new fetch loop runs only after AllClearItem resets it to
	/// false.
	/// </summary>
	private bool m_GetItemForceOut = false;
	/// <summary>
	/// Currently highlighted bar. PushItemBar deselects it before selecting the clicked bar.
	/// </summary>
	private StStallBuyItemBar m_NowSelectBar = null;
	/// <summary>
	/// Maps each sort kind to its localized label. The pull-down callback finds the kind by
	/// comparing label text.
	/// </summary>
	private CompactDictionary<SortKind, string> m_SortKindStrDic = null;
	/// <summary>
	/// Last accepted page number. It is written back into NowPage when a page change is refused.
	/// </summary>
	private int m_oldPage = 0;
	private readonly int PAGE_MAX_BAR = 10;
	[SerializeField]
	private UILabel m_UpdateButtonLabel = null;
	[SerializeField]
	private UILabel m_SortNameLabel = null;
	[SerializeField]
	private UILabel m_BackButtonLabel = null;
	private UIFocusableComponent m_FocusCom = null;

	public bool IsUpdateTask { get { return m_isPushButton; } }
	#endregion

	#region MonoBehaviourMethod
	/// <summary>
	/// Builds the containers, wires the page and bar callbacks, and creates the focus component.
	/// Paging starts at zero pages so that UpdateBar waits for data.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_isGetItem = false;
		m_GetItemForceOut = false;
		m_TitleLabelCom = m_TitleLabelObj.GetComponent<UILabel>();
		m_ItemBarList = new List<StStallBuyItemBar>();
		m_SortKindStrDic = new CompactDictionary<SortKind, string>();
		// On platforms that ignore the shop, the button is destroyed and its label reference is
		// nulled, so SetText and GetFocusObjList skip it.
		if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop && m_ShopButton != null)
		{
			m_ShopButtonLabel = null;
			Destroy(m_ShopButton);
		}

		m_BarPageCtrl.MaxPage = m_BarPageCtrl.NowPage = m_oldPage = 0;
		// A page change made while another action or a buy task is running is undone by restoring
		// m_oldPage. Otherwise the page is stored and the bars are redrawn.
		m_BarPageCtrl.UpdateFunc = (page) => {
			if(m_isPushButton || StreetStallManager.inst.IsBuyItemTaskExec)
			{
				//ページボタン止める
				m_BarPageCtrl.NowPage = m_oldPage;
			}
			else{
				m_isPushButton = true;
				m_oldPage = page;
				StartCoroutine(UpdateBar());
			}
		};

		// Bar clicks are ignored while a buy task runs. PushItemBar applies its own busy check as
		// well.
		m_ScrollBarPanel.BarClickFunc = (bar) => {
			if(!StreetStallManager.inst.IsBuyItemTaskExec){
				StartCoroutine(PushItemBar(bar));
			}
		};
		m_WeaponUniqueInfo = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		m_ClothUniqueInfo = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
		m_NowSortKind = SortKind.New;

		m_AuctionItemPageList = new List<List<AuctionDisplayInfo>>();
		m_AuctionItemPageUpList = new List<List<AuctionDisplayInfo>>();
		m_AuctionItemPageDownList = new List<List<AuctionDisplayInfo>>();
		m_CheckAllItemList = new List<AuctionDisplayInfo>();
		m_isNextPageLoad = false;
		// The bar list is still empty here, so the focus parts hold only buttons and page controls
		// until UpdateBar calls SetParts again.
		SetFocus();
	}

	//見出し取得
	private void SetText()
	{
		var mane = StreetStallManager.inst;
		// Button captions come from the manager's text dictionary. The shop caption comes from the
		// string table.
		m_UpdateButtonLabel.text = mane.m_TextDict[88];
		m_SortNameLabel.text = mane.m_TextDict[89];
		m_BackButtonLabel.text = mane.m_TextDict[133];
		if(m_ShopButtonLabel != null)
		{
			m_ShopButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BL_PREMIUM_SHOP);
		}
	}
	
	void Start() 
	{
		SetText();

		StreetStallManager mane = StreetStallManager.inst;
	}
	

	/// <summary>
	/// Clears the busy flag on every show, so a panel left mid-action, for example through the back
	/// button, is clickable again.
	/// </summary>
	void OnEnable()
	{
		m_isPushButton = false;
		//ラベル変更
		ChangeLabel();
	}

	/// <summary>
	/// Builds the title from the search mode. CATEGORY opens a bracket with the category name, then
	/// appends ":" and the subcategory and closes it. A category that is not in the switch keeps
	/// the previous title text before that suffix is appended. MARKET and any other mode use the
	/// string-table search text.
	/// </summary>
	private void ChangeLabel()
	{
		var mane = StreetStallManager.inst;
		if(StreetStallManager.inst.m_NowBuySearch == StreetStallManager.SerachSelect.NEW)
		{
			m_TitleLabelCom.text = mane.m_TextDict[85];
		}
		else if(StreetStallManager.inst.m_NowBuySearch == StreetStallManager.SerachSelect.CATEGORY)
		{
			switch(StreetStallManager.inst.m_NowSearchCategory)
			{
			case ItemElementBase.NewItemKind.WEAPON:
				m_TitleLabelCom.text = mane.m_TextDict[86] +
					"「" + mane.m_TextDict[94];
				break;
			case ItemElementBase.NewItemKind.EQUIP:
				m_TitleLabelCom.text = mane.m_TextDict[86] +
					"「" + mane.m_TextDict[95];
				break;
			case ItemElementBase.NewItemKind.ACCESSORIES:
				m_TitleLabelCom.text = mane.m_TextDict[86] +
					"「" + mane.m_TextDict[93];
				break;
			case ItemElementBase.NewItemKind.CHARGE:
				m_TitleLabelCom.text = mane.m_TextDict[86] +
					"「" + mane.m_TextDict[96];
				break;
			case ItemElementBase.NewItemKind.POTENTIAL_UNSEAL:
				m_TitleLabelCom.text = mane.m_TextDict[86] +
					"「" + mane.m_TextDict[98];
				break;
			case ItemElementBase.NewItemKind.WEAPON_UNSEAL:
				m_TitleLabelCom.text = mane.m_TextDict[86] +
					"「" + mane.m_TextDict[97];
				break;
			}
			
			m_TitleLabelCom.text += ":" + GetSubCatText() + "」";
		}
		else if(StreetStallManager.inst.m_NowBuySearch == StreetStallManager.SerachSelect.ITEM_NAME)
		{
			m_TitleLabelCom.text = mane.m_TextDict[87] + 
					"「" + StreetStallManager.inst.m_SearchItemName + "」";
		}
		else
		{
			m_TitleLabelCom.text = StringTable.GetStringTable(StringTable.TableData.ST_SEARCH);
		}
	}

	/// <summary>
	/// For WEAPON and WEAPON_UNSEAL the subcategory is cast to int and looked up as a weapon
	/// category. EQUIP and POTENTIAL_UNSEAL map head, top and bottom. ASTERISK, ACCESSORIES and
	/// CHARGE give the "all" text. Any other subcategory falls through to an empty string.
	/// </summary>
	string GetSubCatText()
	{
		var mane = StreetStallManager.inst;
		switch(StreetStallManager.inst.m_NowSearchCategory)
		{
		case ItemElementBase.NewItemKind.WEAPON:
			if(StreetStallManager.inst.m_NowSearchSubCategory == ItemElementBase.NewItemSubKind.ASTERISK)
			{
				return mane.GetText(StreetStallManager.TEXT_KEY.BL_ALL);
			}
			return GlobalResources.instance.weaponCategoryData.find((int)StreetStallManager.inst.m_NowSearchSubCategory).weaponCategoryName;
		case ItemElementBase.NewItemKind.EQUIP:
			if(StreetStallManager.inst.m_NowSearchSubCategory == ItemElementBase.NewItemSubKind.ASTERISK)
			{
				return mane.GetText(StreetStallManager.TEXT_KEY.BL_ALL);
			}
			else if(StreetStallManager.inst.m_NowSearchSubCategory == ItemElementBase.NewItemSubKind.EQUIP_HEAD)
			{
				return mane.GetText(StreetStallManager.TEXT_KEY.BL_HEAD);
			}
			else if(StreetStallManager.inst.m_NowSearchSubCategory == ItemElementBase.NewItemSubKind.EQUIP_TOP)
			{
				return mane.GetText(StreetStallManager.TEXT_KEY.BL_TOP);
			}
			else if(StreetStallManager.inst.m_NowSearchSubCategory == ItemElementBase.NewItemSubKind.EQUIP_BOTTOM)
			{
				return mane.GetText(StreetStallManager.TEXT_KEY.BL_BOTTOM);
			}
			
			break;
		case ItemElementBase.NewItemKind.ACCESSORIES:
			return mane.GetText(StreetStallManager.TEXT_KEY.BL_ALL);
		case ItemElementBase.NewItemKind.CHARGE:
			return mane.GetText(StreetStallManager.TEXT_KEY.BL_ALL);
		case ItemElementBase.NewItemKind.WEAPON_UNSEAL:
			if(StreetStallManager.inst.m_NowSearchSubCategory == ItemElementBase.NewItemSubKind.ASTERISK)
			{
				return mane.GetText(StreetStallManager.TEXT_KEY.BL_ALL);
			}
			return GlobalResources.instance.weaponCategoryData.find((int)StreetStallManager.inst.m_NowSearchSubCategory).weaponCategoryName;
		case ItemElementBase.NewItemKind.POTENTIAL_UNSEAL:
			if(StreetStallManager.inst.m_NowSearchSubCategory == ItemElementBase.NewItemSubKind.ASTERISK)
			{
				return mane.GetText(StreetStallManager.TEXT_KEY.BL_ALL);
			}
			else if(StreetStallManager.inst.m_NowSearchSubCategory == ItemElementBase.NewItemSubKind.EQUIP_HEAD)
			{
				return mane.GetText(StreetStallManager.TEXT_KEY.BL_HEAD);
			}
			else if(StreetStallManager.inst.m_NowSearchSubCategory == ItemElementBase.NewItemSubKind.EQUIP_TOP)
			{
				return mane.GetText(StreetStallManager.TEXT_KEY.BL_TOP);
			}
			else if(StreetStallManager.inst.m_NowSearchSubCategory == ItemElementBase.NewItemSubKind.EQUIP_BOTTOM)
			{
				return mane.GetText(StreetStallManager.TEXT_KEY.BL_BOTTOM);
			}
			break;
		}

		return string.Empty;
	}

	/// <summary>
	/// tips : 
	/// ボタンへのアクセスはif文で制限（処理処理中、選択肢及戻るボタン等での処理遷移、各種ボタン）
	/// </summary>
	/// <param name="component">Component.</param>
	public override void OnChildClick(GameObject component) 
	{
		var mane = StreetStallManager.inst;
		// Each click is dropped while a buy task or another action runs. The flag is set before
		// dispatch and is cleared by the action itself: at the end of UpdateBar for refresh, at
		// the end of the shop task, and by OnEnable after the back button switches screens.
		if(mane.IsBuyItemTaskExec || m_isPushButton)
		{
			return;
		}
		m_isPushButton = true;
		
		string objName = component.name;
		switch (objName)
		{
		case "UpdateButton":
			ClickUpdateButton();
			break;
		case "ShopButton":
			StartCoroutine(ClickShopButtonTask());
			break;
		case "BackButton":
			ClickBackButton();
			break;
		}
	}

	public override void OnBackKey()
	{
		// The back key works only when no connecting dialog is shown, no buy task runs, and the
		// paid shop is not open.
		if (!ConnectingDialogBase.IsExist && StreetStallManager.inst.IsBuyItemTaskExec == false && m_backEnable)
		{
			ClickBackButton();
		}
	}
	#endregion
	#region ButtonMethod
	//更新ボタンクリック
	private void ClickUpdateButton()
	{
		// Refetches from scratch and keeps the current sort kind and search filters.
		StartCoroutine(AllClearItem());
	}

	//ソート変更ボタンクリック
	private void ClickSortChangeButton(SortKind kind)
	{
		// This is called from the pull-down callback, not through OnChildClick, so it does not set
		// m_isPushButton. Choosing the same kind again does nothing.
		if(m_NowSortKind == kind)
		{
			return;
		}

		foreach(var bar in m_ItemBarList)
		{
			CommonUtil.SetActiveRecursively(bar.gameObject, false);
		}
		m_NowSortKind = kind;
		// A new sort always restarts at page 1 before the full refetch.
		m_BarPageCtrl.NowPage = m_oldPage = 1;
		StartCoroutine(AllClearItem());
	}

	//戻るボタンクリック
	private void ClickBackButton()
	{
		// Returns to the screen that matches the current search mode.
		switch(StreetStallManager.inst.m_NowBuySearch)
		{
		case StreetStallManager.SerachSelect.NEW:
			StreetStallManager.inst.ChangeBuySearchSelect();
			break;
		case StreetStallManager.SerachSelect.CATEGORY:
			StreetStallManager.inst.ChangeCategorySelect();
			break;
		case StreetStallManager.SerachSelect.ITEM_NAME:
			StreetStallManager.inst.ChangeNameInput();
			break;
		case StreetStallManager.SerachSelect.MARKET:
			StreetStallManager.inst.ChangeMarketToSellInput();
			break;
		}
	}

	/// <summary>
	/// Cleared while the paid shop is open, so OnBackKey cannot leave the panel.
	/// </summary>
	bool m_backEnable = true;
	/// <summary>
	/// Hides the buy menu, opens the paid shop, and polls each frame until the shop object is gone.
	/// Unity's overloaded == treats a destroyed object as null. The menu is then restored and the
	/// busy flag is released.
	/// </summary>
	private IEnumerator ClickShopButtonTask()
	{
		if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
		{
			m_isPushButton = false;
			yield break;
		}
		StreetStallManager.inst.ScreenInOutItemBuyMenu(false);
		m_backEnable = false;
		var load = PaidShop.PaidShopManager.Create((res)=>{}, PaidShop.PaidShopCategory.ItemGacha, AvabelSetting.Instance.GetDataOnPlatform().ACShopGachaIdAuction);
		var obj = load.gameObject;
		while (obj != null)
		{
			yield return null;
		}
		
		StreetStallManager.inst.ScreenInOutItemBuyMenu(true);
		m_isPushButton = false;
		UIManager.MainUIVisible = false;
		m_backEnable = true;
	}
	#endregion
	#region CorutineMethod

	/// <summary>
	/// タイトル見出しバー作成
	/// </summary>
	private void CreateBar()
	{
		// Creates PAGE_MAX_BAR bars from the prefab path through the scroll panel. The second
		// callback stores the resulting list in m_ItemBarList.
		m_ScrollBarPanel.CreateAndSetBar<StStallBuyItemBar>(
			(bar, idx)=>{
				bar.transform.SetLocalPosZ(-2f);
				bar.SetNonName();
			},
			(list)=>{
				m_ItemBarList = list;
			},
			PAGE_MAX_BAR,
			"ui/StreetStall/StStallBuyItemBar"
		);
		//バーの初期化
		m_ScrollBarPanel.ScrollReset();

		// Bars stay hidden until UpdateBar has a page to show.
		foreach(var bar in m_ItemBarList)
		{
			bar.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// バーの更新
	/// </summary>
	IEnumerator UpdateBar()
	{
		CommonUtil.CreateConnectDialog();
		// MaxPage is zero right after AllClearItem, and m_isGetItem stays true until the whole
		// fetch ends, so this waits for the complete result. AddEmptyPage sets MaxPage to 1, which
		// lets an empty search through.
		while (m_BarPageCtrl.MaxPage == 0 || m_isGetItem)
		{
			yield return null;
		}

		if (m_ItemBarList.Count == 0)
		{
			CreateBar();
		}
		
		List<AuctionDisplayInfo> aucItemList = GetAucDispList();
		// Bar i shows listing i of the page. Bars beyond the page's count are hidden, together
		// with their children.
		for(int i=0; i<m_ItemBarList.Count; i++)
		{
			if(i < aucItemList.Count)
			{
				m_ItemBarList[i].gameObject.SetActive(true);
				
				m_ItemBarList[i].Item = aucItemList[i];
				m_ItemBarList[i].Price = aucItemList[i].unitprice;
				m_ItemBarList[i].ChangeNormalbar();
				m_ItemBarList[i].NonSelect();
			}
			else{
				m_ItemBarList[i].gameObject.SetActive(false);
				CommonUtil.SetActiveRecursively(m_ItemBarList[i].gameObject, false);
			}
		}

		// An empty page shows only the first bar in its no-name state and clears the detail view.
		if(aucItemList.Count == 0)
		{
			//バー見出しを「該当アイテムなし」に設定し、詳細を非表示
			m_ItemBarList[0].gameObject.SetActive(true);
			m_ItemBarList[0].SetNonName();
			StreetStallManager.inst.BuyDetailItemNone();
		}
		else
		{
			//先頭バーをチェック済みバーに設定
			m_ItemBarList[0].ChangeNormalbar();
			m_ItemBarList[0].Select();
			m_NowSelectBar = m_ItemBarList[0];
			
			ItemElement item = GlobalResources.instance.itemData.find(m_ItemBarList[0].Item.item_no);
			StreetStallManager.inst.m_CompareItem = 0;
			//詳細情報設定
			yield return StreetStallManager.inst.InitBuyDetatil(m_ItemBarList[0].Item);
		}

		var list = m_ItemBarList;
		//装備系アイテムを抽出
		List<StStallBuyItemBar> eqList = new List<StStallBuyItemBar>();
		for(int i=0; i<aucItemList.Count; i++)
		{
			ItemElement item = GlobalResources.instance.itemData.find(aucItemList[i].item_no);
			switch(item.itemKind)
			{
				case (byte)ItemElementBase.NewItemKind.ARMOR:
				case (byte)ItemElementBase.NewItemKind.WEAPON:
				{
					eqList.Add(list[i]);
					break;
				}
			}
		}
		// Cached detail is applied at once. Each uid not yet cached starts a request, and setCount
		// records how many m_UniqueSetCount must reach.
		m_UniqueSetCount = 0;
		int setCount = 0;
		for(int barIdx=0; barIdx < eqList.Count; barIdx++)
		{
			StStallBuyItemBar bar = eqList[barIdx];
			if(m_WeaponUniqueInfo.ContainsKey(bar.Item.item_uid))
			{
				bar.SetWeaponUniqueInfo(m_WeaponUniqueInfo[bar.Item.item_uid]);
			}
			else if(m_ClothUniqueInfo.ContainsKey(bar.Item.item_uid))
			{
				bar.SetClothingUniqueInfo(m_ClothUniqueInfo[bar.Item.item_uid]);
			}
			else
			{
				setCount++;
				StartCoroutine(GetEquipUniqueInfo(bar.Item.item_no, bar.Item.item_uid, bar));
			}
		}

		// Waits until every started GetEquipUniqueInfo has reported back, including those for
		// items missing from the item table.
		while(setCount != m_UniqueSetCount)
		{
			yield return null;
		}
		//バーの更新
		m_ScrollBarPanel.ScrollReset();
		CommonUtil.DeleteConnectDialog();
		m_isPushButton = false;
		// Rebuilds the focus parts now that the bars exist, then takes focus.
		m_FocusCom.SetParts(GetFocusObjList(), false);
		UIFocusManager.RequestFocus(m_FocusCom);
	}

	/// <summary>
	/// Runs the fetch for the current search mode. m_isGetItem is set on the first synchronous
	/// step, so a caller that starts UpdateBar right after this already sees it as true.
	/// </summary>
	public IEnumerator GetItemList()
	{
		m_isGetItem = true;
		//各カテゴリ毎のitemデータを確保
		switch(StreetStallManager.inst.m_NowBuySearch)
		{
		case StreetStallManager.SerachSelect.NEW:
			yield return GetItemNew();
			break;
		case StreetStallManager.SerachSelect.ITEM_NAME:
			yield return GetItemName();
			break;
		case StreetStallManager.SerachSelect.CATEGORY:
			yield return GetItemCategory();
			break;
		case StreetStallManager.SerachSelect.MARKET:
			yield return GetItemNo();
			break;
		}

		m_isGetItem = false;
		m_GetItemForceOut = true;
		
	}

	/// <summary>
	/// Appends pages to pageList without clearing it. One page is always added first, then a new
	/// one every PAGE_MAX_BAR items. For example, 23 items give pages of 10, 10 and 3, and 0 items
	/// give one empty page.
	/// </summary>
	private void DivideAuctionItem(List<List<AuctionDisplayInfo>> pageList, List<AuctionDisplayInfo> auctionList)
	{
		pageList.Add(new List<AuctionDisplayInfo>());
		int page = 0;
		for(int i = 0; i < auctionList.Count; i++)
		{
			if(((i % PAGE_MAX_BAR) == 0) && i >= PAGE_MAX_BAR)
			{
				pageList.Add(new List<AuctionDisplayInfo>());
				page++;
			}
			pageList[page].Add(auctionList[i]);
		}
	}

	/// <summary>
	/// Collects up to GET_RECENT_AUCTION_ITEM_NUM recent listings and builds all three sort orders
	/// locally, so a sort change in NEW mode still refetches but needs no server ordering.
	/// receiveCnt is both the running total and the next request's offset.
	/// </summary>
	private IEnumerator GetItemNew()
	{
		List<AuctionDisplayInfo> tmpList = new List<AuctionDisplayInfo>();
		int receiveCnt = 0;
		int receiveCntMax = 1000;
		while(m_isNextPageLoad && !m_GetItemForceOut)
		{
			yield return CommonApi.AuctionDisplayListRecentStart(
				(obj, exist_repeat) => {
					receiveCnt += obj.Length;
					for(int i = 0; i < obj.Length; i++)
					{
						// Duplicates are detected by display_no within this collection only, and
						// listings by blacklisted owners are dropped.
						if(tmpList.Exists(info => info.display_no == obj[i].display_no))
						{
							continue;
						}
						if(StreetStallManager.inst.m_BlackList.Contains(obj[i].owner_no))
						{
							continue;
						}
						tmpList.Add(obj[i]);
						if(tmpList.Count >= GET_RECENT_AUCTION_ITEM_NUM)
						{
							m_isNextPageLoad = false;
							break;
						}
					}
					// Paging stops when the server reports no further page, when a response is
					// shorter than the page size, or once 1000 listings have been received. With
					// full responses of 50 that is at most 20 requests.
					if(!exist_repeat || obj.Length < GET_RECENT_AUCTION_ITEM_NUM || receiveCntMax <= receiveCnt)
					{
						m_isNextPageLoad = false;
					}
				},
				GET_RECENT_AUCTION_ITEM_NUM,
				receiveCnt,
				StreetStallManager.inst.SearchMinMoney,
				StreetStallManager.inst.SearchMaxMoney,
				StreetStallManager.inst.IgnoreNeedTicketItem,
				StreetStallManager.inst.IgnoreSettingPassword
			);
		}
		// The arrival-order pages are built before the list is sorted in place. DivideAuctionItem
		// copies the entries into new lists, so the later sorts do not reorder pages already
		// built.
		DivideAuctionItem(m_AuctionItemPageList, tmpList);
		tmpList.Sort((x,y) => {
			int xPrice = x.unitprice;
			int yPrice = y.unitprice;
			return xPrice - yPrice;
		});
		DivideAuctionItem(m_AuctionItemPageUpList, tmpList);
		tmpList.Sort((x,y) => {
			int xPrice = x.unitprice;
			int yPrice = y.unitprice;
			return yPrice - xPrice;
		});
		DivideAuctionItem(m_AuctionItemPageDownList, tmpList);

		// For example, 23 listings give (22)/10+1 = 3 pages. With 0 listings, -1/10 truncates to
		// 0, so MaxPage becomes 1; DivideAuctionItem has already added one empty page to each
		// list, and AddEmptyPage is not needed.
		m_BarPageCtrl.MaxPage = (tmpList.Count - 1) / PAGE_MAX_BAR + 1;
		if(m_BarPageCtrl.MaxPage == 0 && tmpList.Count == 0)
		{
			AddEmptyPage();
		}
	}

	/// <summary>
	/// Scans the whole item table by jpName, using an exact match when the perfect-match flag is
	/// set and a substring match otherwise, and outputs the matching item numbers.
	/// </summary>
	private void SetFilterArrayByName(out int[] itemNoS)
	{
		List<ItemElement> mItemList = new List<ItemElement>();
		if(StreetStallManager.inst.m_isPerfectMatchSearchItemName)
		{
			mItemList = GlobalResources.instance.itemData.FindAll(obj => { return obj.jpName == StreetStallManager.inst.m_SearchItemName; });
		}
		else
		{
			mItemList = GlobalResources.instance.itemData.FindAll(obj => { return obj.jpName.Contains(StreetStallManager.inst.m_SearchItemName); });
		}
		itemNoS = mItemList.ConvertAll(item => item.itemNo).ToArray();
	}
	/// <summary>
	/// Searches listings for every item whose name matches, sending the item numbers in batches of
	/// ITEM_NAME_MAX_SEARCH_NUM. With no matching item it adds an empty page and ends at once.
	/// </summary>
	private IEnumerator GetItemName()
	{
		int[] mItemNoS;
		SetFilterArrayByName(out mItemNoS);
		if(mItemNoS.Length == 0)
		{
			AddEmptyPage();
			//クラス見つからなくてもtask終了
			yield break;
		}

		AuctionOrder order = AuctionOrder.DisplayNoAsc;
		if(this.m_NowSortKind == SortKind.New)
		{
			order = AuctionOrder.DisplayNoDesc;
		}
		else if(this.m_NowSortKind == SortKind.PriceUp)
		{
			order = AuctionOrder.PriceAsc;
		}
		else if(this.m_NowSortKind == SortKind.PriceDown)
		{
			order = AuctionOrder.PriceDesc;
		}

		int divItemNoPackCnt = (mItemNoS.Length / ITEM_NAME_MAX_SEARCH_NUM) + 1;
		var tmpList = new List<AuctionDisplayInfo>();
		int divItemNoPackCntCnt = 1;
		for(int itemPackCnt = 0; itemPackCnt < divItemNoPackCnt; itemPackCnt++)
		{
			int packItemNOMin = itemPackCnt * ITEM_NAME_MAX_SEARCH_NUM;

			var mNumList = new List<int>(mItemNoS.Skip(packItemNOMin).Take(ITEM_NAME_MAX_SEARCH_NUM));
			if(mNumList.Count > 0)
			{
				int order_start_index = 0;
				// Re-armed for each batch, because the previous batch's last response cleared it.
				m_isNextPageLoad = true;
				while(m_isNextPageLoad && !m_GetItemForceOut)
				{
					divItemNoPackCntCnt++;
					var tmpGetItemList = new List<AuctionDisplayInfo>();
					// Requests 100 listings per call. order_start_index advances by the raw
					// response length, which includes listings skipped as duplicates or
					// blacklisted.
					yield return CommonApi.AuctionDisplayListByItemNoStart(
						(arg1, arg2) => {
							m_isNextPageLoad = arg2;
							order_start_index += arg1.Length;
							for(int i = 0; i < arg1.Length; i++)
							{
								if(m_CheckAllItemList.Exists(info => info.display_no == arg1[i].display_no))
								{
									continue;
								}
								if(StreetStallManager.inst.m_BlackList.Contains(arg1[i].owner_no))
								{
									continue;
								}
								tmpGetItemList.Add(arg1[i]);
							}
						},
						100,
						mNumList.ToArray(),
						order,
						order_start_index,
						StreetStallManager.inst.SearchMinMoney,
						StreetStallManager.inst.SearchMaxMoney,
						StreetStallManager.inst.IgnoreNeedTicketItem,
						StreetStallManager.inst.IgnoreSettingPassword
					);
					tmpList.AddRange(tmpGetItemList.ToArray());
					m_CheckAllItemList.AddRange(tmpGetItemList);
					yield return null;
				}
			}
		}

		// Each batch is ordered by the server on its own, so the merged list is sorted again. For
		// example, batch prices 5, 9 then 3 become 3, 5, 9 under PriceUp.
		if(m_NowSortKind == SortKind.New)
		{
			tmpList.Sort((x,y) => {
				var xDispNo = x.display_no;
				var yDispNo = y.display_no;
				return (int)(yDispNo - xDispNo);
			});
		}
		else if(m_NowSortKind == SortKind.PriceUp)
		{
			tmpList.Sort((x,y) => {
				int xPrice =  x.unitprice;
				int yPrice =  y.unitprice;
				return xPrice - yPrice;
			});
		}
		else if(m_NowSortKind == SortKind.PriceDown)
		{
			tmpList.Sort((x,y) => {
				int xPrice =  x.unitprice;
				int yPrice =  y.unitprice;
				return yPrice - xPrice;
			});
		}
		

		//ページ単位に区切り
		int idx = m_AuctionItemPageList.Count - 1;
		for(int i=0; i<tmpList.Count; i++)
		{
			if(idx < 0 || m_AuctionItemPageList[idx].Count == PAGE_MAX_BAR)
			{
				m_AuctionItemPageList.Add(new List<AuctionDisplayInfo>());
				idx++;
			}
			m_AuctionItemPageList[idx].Add(tmpList[i]);
		}
		// With no results MaxPage becomes 0, and AddEmptyPage then gives UpdateBar a page to show.
		m_BarPageCtrl.MaxPage = m_AuctionItemPageList.Count;
		if(m_BarPageCtrl.MaxPage == 0 && tmpList.Count == 0)
		{
			AddEmptyPage();
		}
	}

	private IEnumerator GetItemCategory()
	{
		var mane = StreetStallManager.inst;
		var tmpList = new List<AuctionDisplayInfo>();
		AuctionOrder order = AuctionOrder.DisplayNoAsc;
		switch(this.m_NowSortKind)
		{
		case SortKind.New:
			order = AuctionOrder.DisplayNoDesc;
			break;
		case SortKind.PriceUp:
			order = AuctionOrder.PriceAsc;
			break;
		case SortKind.PriceDown:
			order = AuctionOrder.PriceDesc;
			break;
		}

		// A non-zero maximum level or rank selects the level-and-rank search. Otherwise the plain
		// category search is used.
		if(mane.CatSearchMaxLv != 0 || mane.CatSearchItemRank != 0)
		{
			yield return SearchCatItemByEQLv(order);
		}
		else
		{
			yield return SearchCatItem(order);
		}
	}

	private IEnumerator SearchCatItemByEQLv(AuctionOrder order)
	{
		var tmpList = new List<AuctionDisplayInfo>();
		var itemNoList = new List<int>();
		var searchRank = StreetStallManager.inst.CatSearchItemRank;
		var min = StreetStallManager.inst.CatSearchMinLv;
		var max = StreetStallManager.inst.CatSearchMaxLv;
		// A zero maximum means no level bound: the range becomes 0 to int.MaxValue, which is used
		// when only a rank was given.
		if(max == 0)
		{
			min = 0;
			max = int.MaxValue;
		}

		var searchKind = StreetStallManager.inst.m_NowSearchCategory;
		var searchSubKind = StreetStallManager.inst.m_NowSearchSubCategory;
		
		// 入力された装備Lv条件から候補となるアイテムリストを一次検索
		itemNoList = GlobalResources.instance.itemData.GetItemListByEquipLv(min, max, searchRank, searchKind, searchSubKind);
		if(GameSystem.isDevelopServer && 500 <= itemNoList.Count){
			OkWindowExec.Create((res)=>{}, "Warning", "500件以上あります");
		}

		// No candidate items means no request is sent and an empty page is shown.
		if(itemNoList.Count == 0)
		{
			AddEmptyPage();
			yield break;
		}
		int[] arrAll = new int[itemNoList.Count];
		itemNoList.CopyTo(arrAll);
		int divCatItemNoPackCnt = arrAll.Length / EQLV_MAX_SEARCH_NUM + 1;
		int divCatItemNoPackCntCnt = 1;
		for(int itemPackCnt = 0; itemPackCnt < divCatItemNoPackCnt; itemPackCnt++)
		{
			m_isNextPageLoad = true;
			int packItemNOMin = itemPackCnt * EQLV_MAX_SEARCH_NUM;
			
			List<int> packItemNo = new List<int>();
			var aucList = new List<AuctionDisplayInfo>();
			for(int i = packItemNOMin; i < packItemNOMin + EQLV_MAX_SEARCH_NUM && i < arrAll.Length; i++)
			{
				packItemNo.Add(arrAll[i]);
			}

			// The offset passed is aucList.Count, the number of listings accepted so far for this
			// batch. Each response's accepted slice replaces tmpList through the callback.
			while(m_isNextPageLoad && !m_GetItemForceOut)
			{
				divCatItemNoPackCntCnt++;
				yield return GetAuctionItemByEquipLevel(
					(list) => {
						tmpList = list;
						aucList.AddRange(tmpList);
					}, packItemNo.ToArray(), order, aucList.Count
				);
	
				//ページ単位に区切り
				int idx = m_AuctionItemPageList.Count - 1;//끝에 개시해야 할 장소
				for(int i = 0; i < tmpList.Count; i++)
				{
					if(idx < 0 || m_AuctionItemPageList[idx].Count == PAGE_MAX_BAR)
					{
						m_AuctionItemPageList.Add(new List<AuctionDisplayInfo>());
						idx++;
					}
					m_AuctionItemPageList[idx].Add(tmpList[i]);
					m_CheckAllItemList.Add(tmpList[i]);
				}
				var allpageList = new List<AuctionDisplayInfo>();
				for(int i = 0; i < m_AuctionItemPageList.Count; i++)
				{
					allpageList.AddRange(m_AuctionItemPageList[i]);
				}
				if(m_NowSortKind == SortKind.New)
				{
					allpageList.Sort((x,y) => {
						var xDispNo = x.display_no;
						var yDispNo = y.display_no;
						return (int)(xDispNo - yDispNo);
					});
				}
				else if(m_NowSortKind == SortKind.PriceUp)
				{
					allpageList.Sort((x,y) => {
						int xPrice = x.unitprice;
						int yPrice = y.unitprice;
						return xPrice - yPrice;
					});
				}
				else if(m_NowSortKind == SortKind.PriceDown)
				{
					allpageList.Sort((x,y) => {
						int xPrice = x.unitprice;
						int yPrice = y.unitprice;
						return yPrice - xPrice;
					});
				}
				// MaxPage is updated after every response, but UpdateBar still waits for
				// m_isGetItem to clear.
				m_BarPageCtrl.MaxPage = m_AuctionItemPageList.Count;
			}
		}
		
		// This tests only the last response's slice together with the page count.
		if(m_BarPageCtrl.MaxPage == 0 && tmpList.Count == 0)
		{
			AddEmptyPage();
		}
	}

	/// <summary>
	/// Wraps one by-item-number request with a page size of PAGE_MAX_BAR. The callback sets
	/// m_isNextPageLoad from the server flag, drops held or blacklisted listings, and passes the
	/// accepted ones to dst. It returns the Coroutine so the caller can yield on it.
	/// </summary>
	private UnityEngine.Coroutine GetAuctionItemByEquipLevel(System.Action<List<AuctionDisplayInfo>> dst, int[] itemNoS, AuctionOrder order, int nowCnt)
	{
		var tmpList = new List<AuctionDisplayInfo>();
		return CommonApi.AuctionDisplayListByItemNoStart(
			(ary, isNext) => {
				m_isNextPageLoad = isNext;
				for(int i = 0; i < ary.Length; i++)
				{
					if(m_CheckAllItemList.Exists(info => info.display_no == ary[i].display_no))
					{
						continue;
					}
					if(StreetStallManager.inst.m_BlackList.Contains(ary[i].owner_no))
					{
						continue;
					}
					tmpList.Add(ary[i]);
				}
				dst(tmpList);
			}, (byte)PAGE_MAX_BAR, itemNoS, order, nowCnt, StreetStallManager.inst.SearchMinMoney, StreetStallManager.inst.SearchMaxMoney,
			StreetStallManager.inst.IgnoreNeedTicketItem, StreetStallManager.inst.IgnoreSettingPassword
		);
	}

	/// <summary>
	/// Pages through the category listing until the server reports no further page or a clear
	/// forces the loop out. The offset is the count of listings accepted so far.
	/// </summary>
	private IEnumerator SearchCatItem(AuctionOrder order)
	{
		var tmpList = new List<AuctionDisplayInfo>();
		while(m_isNextPageLoad && !m_GetItemForceOut)
		{
			tmpList.Clear();
			// ASTERISK uses the overload without a subcategory, so the whole category is searched.
			if(StreetStallManager.inst.m_NowSearchSubCategory == ItemElementBase.NewItemSubKind.ASTERISK)
			{
				yield return CommonApi.AuctionDisplayListByItemCategoryStart(
					(arg1, arg2) => {
						m_isNextPageLoad = arg2;
						for(int i = 0; i < arg1.Length; i++)
						{
							if(m_CheckAllItemList.Exists(info => info.display_no == arg1[i].display_no))
							{
								continue;
							}
							if(StreetStallManager.inst.m_BlackList.Contains(arg1[i].owner_no))
							{
								continue;
							}
							tmpList.Add(arg1[i]);
						}
					},
					(byte)PAGE_MAX_BAR,
					StreetStallManager.inst.m_NowSearchCategory,
					order,
					m_CheckAllItemList.Count,
					StreetStallManager.inst.SearchMinMoney,
					StreetStallManager.inst.SearchMaxMoney,
					StreetStallManager.inst.IgnoreNeedTicketItem,
					StreetStallManager.inst.IgnoreSettingPassword
				);
			}
			else
			{
				yield return CommonApi.AuctionDisplayListByItemCategoryStart(
					(arg1, arg2) => {
						m_isNextPageLoad = arg2;
						for(int i = 0; i < arg1.Length; i++)
						{
							if(m_CheckAllItemList.Exists(info => info.display_no == arg1[i].display_no))
							{
								continue;
							}
							if(StreetStallManager.inst.m_BlackList.Contains(arg1[i].owner_no))
							{
								continue;
							}
							tmpList.Add(arg1[i]);
						}
					},
					(byte)PAGE_MAX_BAR,
					StreetStallManager.inst.m_NowSearchCategory,
					StreetStallManager.inst.m_NowSearchSubCategory,
					order,
					m_CheckAllItemList.Count,
					StreetStallManager.inst.SearchMinMoney,
					StreetStallManager.inst.SearchMaxMoney,
					StreetStallManager.inst.IgnoreNeedTicketItem,
					StreetStallManager.inst.IgnoreSettingPassword
				);
			}
	
			//ページ単位に区切り
			int idx = m_AuctionItemPageList.Count - 1;
			for(int i=0; i<tmpList.Count; i++)
			{
				if(idx < 0 || m_AuctionItemPageList[idx].Count == PAGE_MAX_BAR)
				{
					m_AuctionItemPageList.Add(new List<AuctionDisplayInfo>());
					idx++;
				}
				m_AuctionItemPageList[idx].Add(tmpList[i]);
				m_CheckAllItemList.Add(tmpList[i]);
			}
			// Pages and MaxPage grow after each response. An empty first response adds an empty
			// page so UpdateBar can proceed.
			m_BarPageCtrl.MaxPage = m_AuctionItemPageList.Count;
			if(m_BarPageCtrl.MaxPage == 0 && tmpList.Count == 0)
			{
				AddEmptyPage();
			}
		}
	}

	/// <summary>
	/// Market mode lists every listing of the single item number in m_CheckMarketItemNo. It uses
	/// the full money range and turns off the ticket and password filters, unlike the other
	/// searches. A zero item number yields only an empty page.
	/// </summary>
	private IEnumerator GetItemNo()
	{
		var mane = StreetStallManager.inst;
		if(mane.m_CheckMarketItemNo != 0)
		{
			AuctionOrder order = AuctionOrder.DisplayNoAsc;
			if(this.m_NowSortKind == SortKind.New)
			{
				order = AuctionOrder.DisplayNoDesc;
			}
			else if(this.m_NowSortKind == SortKind.PriceUp)
			{
				order = AuctionOrder.PriceAsc;
			}
			else if(this.m_NowSortKind == SortKind.PriceDown)
			{
				order = AuctionOrder.PriceDesc;
			}
			var tmpList_ = new List<AuctionDisplayInfo>();
			int[] itemNOs = new int[]{mane.m_CheckMarketItemNo};
			m_isNextPageLoad = true;
			int order_start_index = 0;
			while(m_isNextPageLoad && !m_GetItemForceOut)
			{
				var tmpList = new List<AuctionDisplayInfo>();
				yield return CommonApi.AuctionDisplayListByItemNoStart(
					(arg1, arg2) => {
						m_isNextPageLoad = arg2;
						order_start_index += arg1.Length;
						for(int i = 0; i < arg1.Length; i++)
						{
							if(m_CheckAllItemList.Exists(info => info.display_no == arg1[i].display_no))
							{
								continue;
							}
							if(StreetStallManager.inst.m_BlackList.Contains(arg1[i].owner_no))
							{
								continue;
							}
							tmpList.Add(arg1[i]);
						}
					},
					100,
					itemNOs,
					order,
					order_start_index,
					GameConstants.MONEY_MIN,
					GameConstants.MONEY_MAX,
					false,
					false
				);
				tmpList_.AddRange(tmpList.ToArray());
				m_CheckAllItemList.AddRange(tmpList);
				yield return null;
			}
			//ソート
			//降順
			if(m_NowSortKind == SortKind.New)
			{
				tmpList_.Sort((x,y) => {
					var xDispNo = x.display_no;
					var yDispNo = y.display_no;
					return (int)(yDispNo - xDispNo);
				});
			}
			//価格小さい順
			else if(m_NowSortKind == SortKind.PriceUp)
			{
				tmpList_.Sort((x,y) => {
					int xPrice = x.unitprice;
					int yPrice = y.unitprice;
					return xPrice - yPrice;
				});
			}
			//価格大きい順
			else if(m_NowSortKind == SortKind.PriceDown)
			{
				tmpList_.Sort((x,y) => {
					int xPrice = x.unitprice;
					int yPrice = y.unitprice;
					return yPrice - xPrice;
				});
			}

			//ページ単位に区切り
			int idx = m_AuctionItemPageList.Count - 1;
			for(int i=0; i<tmpList_.Count; i++)
			{
				// The first page is created when idx is -1, and idx then moves to 0. Later pages
				// are appended once the current one holds PAGE_MAX_BAR entries.
				if(idx < 0 || m_AuctionItemPageList[idx].Count == PAGE_MAX_BAR)
				{
					m_AuctionItemPageList.Add(new List<AuctionDisplayInfo>());
					if(idx < 0){
						idx = 0;
					}
					else{
						idx++;
					}
				}
				m_AuctionItemPageList[idx].Add(tmpList_[i]);
			}
			m_BarPageCtrl.MaxPage = m_AuctionItemPageList.Count;
			if(m_BarPageCtrl.MaxPage == 0 && tmpList_.Count == 0)
			{
				AddEmptyPage();
			}
		}
		else{
			AddEmptyPage();
		}
	}

	/// <summary>
	/// 装備の固有情報を取得してバーに設定
	/// </summary>
	private IEnumerator GetEquipUniqueInfo(int itemNo, long UniqueNo, StStallBuyItemBar bar)
	{
		ItemElement item = GlobalResources.instance.itemData.find(itemNo);
		if(item == null)
		{
			m_UniqueSetCount++;
			yield break;
		}

		if(item.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			ItemInfoWeaponResponsePacket weaponRes = null;
			NetManager.inst.SendPacket(new AuctionItemDetailRequest(UniqueNo), true);
			// The handler ignores packets of the other type or for other units. Polling continues
			// until a matching one arrives, and the handler is then removed.
			PacketRecieveHandler handler = (packetType, packet) => {
				var weaponPacket = packet as ItemInfoWeaponResponsePacket;
				if(weaponPacket != null && weaponPacket.inUniqueNo == UniqueNo)
				{
					weaponRes = weaponPacket;
				}
			};
			NetManager.inst.packetRecieveEvent += handler;
			while(weaponRes == null)
			{
				yield return null;
			}
			NetManager.inst.packetRecieveEvent -= handler;
			bar.SetWeaponUniqueInfo(weaponRes);
			// The cache keeps the first packet stored for a uid.
			if(!m_WeaponUniqueInfo.ContainsKey(UniqueNo))
			{
				m_WeaponUniqueInfo.Add(UniqueNo, weaponRes);
			}
			m_UniqueSetCount += 1;
		}
		else
		{
			ItemInfoClothingResponsePacket clothRes = null;
			NetManager.inst.SendPacket(new AuctionItemDetailRequest(UniqueNo), true);
			PacketRecieveHandler handler = (packetType, packet) => {
				var clothPacket = packet as ItemInfoClothingResponsePacket;
				if(clothPacket != null && clothPacket.inUniqueNo == UniqueNo)
				{
					clothRes = clothPacket;
				}
			};
			NetManager.inst.packetRecieveEvent += handler;
			while(clothRes == null)
			{
				yield return null;
			}
			NetManager.inst.packetRecieveEvent -= handler;
			bar.SetClothingUniqueInfo(clothRes);
			if(!m_ClothUniqueInfo.ContainsKey(UniqueNo))
			{
				m_ClothUniqueInfo.Add(UniqueNo, clothRes);
			}
			m_UniqueSetCount += 1;
		}
	}

	/// <summary>
	/// アイテムバー選択
	/// </summary>
	private IEnumerator PushItemBar(GameObject component)
	{
		StStallBuyItemBar itembar = component.GetComponent<StStallBuyItemBar>();
		// Bars in the no-item state and clicks made while busy are ignored. m_NowSelectBar was set
		// by UpdateBar when the page was drawn.
		if(itembar.IsItemNone || m_isPushButton)
		{
			yield break;
		}
		m_isPushButton = true;

		ItemElement item = GlobalResources.instance.itemData.find(itembar.Item.item_no);
		m_NowSelectBar.NonSelect();
		itembar.Select();
		m_NowSelectBar = itembar;
		StreetStallManager.inst.m_CompareItem = 0;
		CommonUtil.CreateConnectDialog();
		// The detail load is awaited under a connecting dialog, and the busy flag is released
		// afterwards.
		yield return StreetStallManager.inst.InitBuyDetatil(itembar.Item);
		CommonUtil.DeleteConnectDialog();
		m_isPushButton = false;
	}
	#endregion
	#region WindowMethod

	/// <summary>
	/// tips : 全てのコンポーネントにクリックで受け取れるようにUiComponentControlを追加する
	/// </summary>
	private void AddComponentCtr(GameObject parent)
	{
		for(int i = 0; i < parent.transform.childCount; i++)
		{
			GameObject child = parent.transform.GetChild(i).gameObject;
			
			BoxCollider box = child.GetComponent<BoxCollider>();
			
			if(box != null)
			{
				UiComponentControl ctr = child.AddComponent<UiComponentControl>();
				ctr.panelControll = this;
			}
			AddComponentCtr(child);
		}
	}

	/// <summary>
	/// Gives all three page lists one empty page and sets the current, maximum and remembered page
	/// to 1. UpdateBar can then stop waiting and show the no-item state.
	/// </summary>
	private void AddEmptyPage()
	{
		m_AuctionItemPageList.Add(new List<AuctionDisplayInfo>());
		m_AuctionItemPageUpList.Add(new List<AuctionDisplayInfo>());
		m_AuctionItemPageDownList.Add(new List<AuctionDisplayInfo>());
		m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage = m_oldPage = 1;
	}

	bool m_isPushButton = false;
	public IEnumerator AllClearItem()
	{
		// Tells running fetch loops to stop, then waits for GetItemList to finish before the
		// shared lists are cleared under it.
		m_GetItemForceOut = true;
		while(m_isGetItem == true)
		{
			yield return null;
		}
		m_GetItemForceOut = false;
		m_AuctionItemPageList.Clear();
		m_AuctionItemPageUpList.Clear();
		m_AuctionItemPageDownList.Clear();
		m_CheckAllItemList.Clear();
		m_BarPageCtrl.NowPage = m_oldPage = 1;
		m_BarPageCtrl.MaxPage = 0;
		// MaxPage 0 holds the new UpdateBar until data arrives, and m_isNextPageLoad must be true
		// for the fetch loops to start.
		m_isNextPageLoad = true;
		for(int i = 0; i < m_ItemBarList.Count; i++)
		{
			m_ItemBarList[i].gameObject.SetActive(false);
		}

		// GetItemList is started first so m_isGetItem is already true when UpdateBar checks it.
		// The detail caches are kept.
		StartCoroutine(GetItemList());
		StartCoroutine(UpdateBar());
		
	}
	/// <summary>
	/// Starts a fetch and a redraw without clearing the page lists or resetting the flags.
	/// </summary>
	public void NoUpdateListInit()
	{
		StartCoroutine(GetItemList());
		StartCoroutine(UpdateBar());
	}

	/// <summary>
	/// 外部セット用初期化処理
	/// </summary>
	public void Init()
	{
		// Clears the fetch flag first so AllClearItem does not wait on a fetch left over from an
		// earlier showing.
		m_isGetItem = false;
		StartCoroutine(AllClearItem());

		//ソート種別辞書に現在の言語情報を初期化格納
		var mane = StreetStallManager.inst;
		// Rebuilt on every Init with the current text, so the pull-down labels and the
		// label-to-kind lookup stay in step.
		m_SortKindStrDic.Clear();
		m_SortKindStrDic.Add(SortKind.New, mane.m_TextDict[90]);
		m_SortKindStrDic.Add(SortKind.PriceUp, mane.m_TextDict[91]);
		m_SortKindStrDic.Add(SortKind.PriceDown, mane.m_TextDict[92]);
		var sortNames = new List<string>();
		foreach(var v in m_SortKindStrDic.Values)
		{
			sortNames.Add(v);
		}
		m_PullDownListButton.Init(sortNames, (sortStr) => {
			foreach(var pair in m_SortKindStrDic.GetEnumerable())
			{
				if(pair.Value == sortStr)
				{
					ClickSortChangeButton(pair.Key);
				}
			}
		});
		m_PullDownListButton.SelectBar(m_SortKindStrDic[m_NowSortKind]);
		StreetStallManager.inst.BuyDetailItemNone();
	}

	void OnDisable()
	{
		// The detail view is hidden whenever this panel is disabled.
		StreetStallManager.inst.BuyDetailVisible(false);
	}

	/// <summary>
	/// 現在表示している 競売アイテムページ を取得
	/// </summary>
	/// <returns></returns>
	private List<AuctionDisplayInfo> GetAucDispList()
	{
		var list = new List<AuctionDisplayInfo>();
		// The page index is clamped to the existing pages. For example, index 5 with MaxPage 3
		// gives 2. UpdateBar calls this only once MaxPage is non-zero.
		int page = Mathf.Clamp(m_BarPageCtrl.NowPageAsIdx, 0, m_BarPageCtrl.MaxPage - 1);
		if(StreetStallManager.inst.m_NowBuySearch == StreetStallManager.SerachSelect.NEW)
		{
			switch(m_NowSortKind)
			{
			case SortKind.New:
				list = m_AuctionItemPageList[page];
				break;
			case SortKind.PriceUp:
				list = m_AuctionItemPageUpList[page];
				break;
			case SortKind.PriceDown:
				list = m_AuctionItemPageDownList[page];
				break;
			}
		}
		else
		{
			list = m_AuctionItemPageList[page];
		}
		return list;
	}
	#endregion
	#region SPMode
	
	/// <summary>
	/// SP確認用の自分アイテムチェック専用モード開始
	/// </summary>
	public void ChangeCheckMarketMode()
	{
		// Hides the shop button and moves the back button to x 0. ChangeNormalMode shows the
		// button again and moves it back to x 125.
		if(m_ShopButton != null)
		{
			m_ShopButton.gameObject.SetActive(false);
		}
		m_BackButton.transform.SetLocalPosX(backButtonMarketModePosX);
	}
	
	private const float backButtonMarketModePosX = 0f;
	/// <summary>
	/// SP確認用の自分アイテムチェック専用モード終了
	/// </summary>
	public void ChangeNormalMode()
	{
		if(m_ShopButton != null)
		{
			m_ShopButton.gameObject.SetActive(true);
		}
		m_BackButton.transform.SetLocalPosX(backbuttonNormalModePosX);
	}
	private const float backbuttonNormalModePosX = 125f;
	#endregion

	#region UiFocus
	private void SetFocus()
	{
		// Focus uses cursor mode over the list from GetFocusObjList, attached to this panel's
		// GameObject.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}
	private List<GameObject> GetFocusObjList()
	{
		// Focus order is the update button, the pull-down parts, the bars, the page controls, the
		// shop button if it still exists, and then the back button.
		List<GameObject> l = new List<GameObject>();
		l.Add(m_UpdateButton);
		l.AddRange(m_PullDownListButton.GetFocusObjList());
		foreach(var item in m_ItemBarList)
		{
			l.Add(item.gameObject);
		}
		l.AddRange(m_BarPageCtrl.GetFocusObjList());
		if(m_ShopButton != null)
		{
			l.Add(m_ShopButton);
		}
		l.Add(m_BackButton);
		return l;
	}
	public void ChangeFocus()
	{
		UIFocusManager.RequestFocus(m_FocusCom);
	}
	#endregion
}
