/*
 * Builds a paged picker over the player's bag for choosing one item to attach, and reports the
 * choice through callbacks. Create instantiates the window and calls Init with the callbacks
 * before Unity runs Start. Start sets up the category and sort pulldowns and focus, then runs the
 * Init coroutine, which fetches the equipment list and inventory, drops items that may not be
 * attached, sorts the rest into ItemKind lists and waits for weapon and armor details. UpdateBar
 * draws the current page of m_SelectedList into a fixed pool of bars, and ChangeCategory,
 * ChangeSortKind and ChangeSortFilter swap or reorder that list and redraw. ClickBar selects a row
 * and feeds the detail window; AttachSelect or a cancel path invokes m_Result and destroys both
 * windows.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
public class AttachItemSelectBagWindow : UiPanelControl
{
	#region UnityEditorパラメータ
	//タイトル文章
	[SerializeField]
	UILabel m_TitleLabel;

	//キャンセルボタンラベル
	[SerializeField]
	UILabel m_CloseButtonLabel;

	//ウェイトラベル
	[SerializeField]
	UILabel m_WeightLabel;

	//ウェイトテキストラベル
	[SerializeField]
	UILabel m_WeightTextLabel;

	//フレームラベル
	[SerializeField]
	UILabel m_FrameLabel;

	//フレームテキストラベル
	[SerializeField]
	UILabel m_FrameTextLabel;

	//カテゴリテキストラベル
	[SerializeField]
	UILabel m_CategoryTextLabel;

	//ソートテキストラベル
	[SerializeField]
	UILabel m_SortTextLabel;

	//バーページコントローラー
	[SerializeField]
	BarPageControl m_BarPageCtrl;

	//バー格納スクロールバーパネル
	[SerializeField]
	ScrollBarPanel_lambda m_ScrollBarPanel;
	#endregion

	#region プロパティ
	//最大バー数
	private const int MAX_BAR_COUNT = 10;

	//アイテムテーブル内アイテム種類
	private enum ItemKind
	{
		/// <summary>
		/// ALL collects every listed item and each other kind a subset of it; SORT_FILTER stands
		/// for the result of the new filter window, and MAX is only the count used to build one
		/// list per kind in Awake.
		/// </summary>
		ALL,
		USE,
		WEAPON,
		CLOTH,
		COLLECT,
		AVA_WEAPON,
		AVA_CLOTH,
		SORT_FILTER,
		MAX
	}

	//バーリスト
	private List<AttachItemBar> m_BarList;

	//バープレハブ
	private GameObject m_BarPrefab;

	//アイテム辞書
	private CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> m_ItemDic;

	//選択しているバー
	private AttachItemBar m_SelectBar;

	//プルダウンボタン
	[SerializeField]
	private PullDownListButton m_PullDownButton;

	//現在表示しているアイテム種類
	private ItemKind m_NowDispKind;

	//アイテム名辞書
	private CompactDictionary<ItemKind, string> m_CatNameDic;

	//ソート用プルダウンボタン
	[SerializeField]
	private PullDownListButton m_SortPullDownButton;

	//現在のソート種類
	private SortFilterUtil.SortKind m_NowSortKind;

	//ソート名辞書
	private CompactDictionary<string, SortFilterUtil.SortKind> m_SortNameDic;

	//武器ユニーク情報リスト
	private CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;

	//防具ユニーク情報リスト
	private CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;


	//装備リストパケット
	private EquipListResponsePacket m_EQListPacket;

	//選択アイテム
	private InventoryListResponsePacket.Bag? m_SelectItem;

	//選択アイテム一覧
	private InventoryListResponsePacket.Bag[] m_SelectItems;

	//プレ出品用の選択かフラグ
	private bool m_IsPremium;
	//選択アイテムがプレ出品物かフラグ
	private bool m_IsBaseItemPremium;
	//プレ出品バーチケットのアイテムナンバー
	private int? m_PremiumTicketItemNo;


	//フォーカス管理
	private UIFocusableComponent m_FocusCom;

	//詳細情報ウィンドウ
	private AttachItemSelectDetailWindow m_AttachDetail;
	//アイテム選択時に投げるコールバック
	private Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?,int> m_Result;
	//プレ出品消費コールバック
	private Action<int> m_UsePreTicket;

	//新フィルタ機能使用フラグ
	private bool m_useNewFilterSort;

	//新フィルタの設定
	private ItemSortFilterWindow.SortFilterSettings m_sortFilterSettings;

	//フィルターかけられた後のリスト
	private List<InventoryListResponsePacket.Bag> m_SelectedList;

	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="res">処理結果</param>
	/// <param name="selectItem">選択アイテム</param>
	/// <returns></returns>
	public static AttachItemSelectBagWindow Create(Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?,int> res, InventoryListResponsePacket.Bag? selectItem)
	{
		// Init runs right after instantiation, while Start (and so the inventory load that reads
		// m_SelectItems) runs later in Unity's lifecycle, so the callbacks and prior selection are
		// in place before the list is built.
		var attachItemSelectBagWindow = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MailWindow/AttachItemSelectBagWindow").GetComponent<AttachItemSelectBagWindow>();
		attachItemSelectBagWindow.Init(res, selectItem);

		return attachItemSelectBagWindow;
	}
	/// <summary>
	/// Besides the result callback, this overload takes a ticket callback, the items already chosen
	/// elsewhere (left out of the list) and whether the pick is for a premium listing.
	/// </summary>
	public static AttachItemSelectBagWindow Create(Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?,int> res, Action<int> use, InventoryListResponsePacket.Bag? selectItem, InventoryListResponsePacket.Bag[] selectItems, bool isPremium)
	{
		var attachItemSelectBagWindow = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MailWindow/AttachItemSelectBagWindow").GetComponent<AttachItemSelectBagWindow>();
		attachItemSelectBagWindow.Init(res,use, selectItem, selectItems, isPremium);

		return attachItemSelectBagWindow;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="res">選択時に投げるコールバック</param>
	/// <param name="selectItem">選択アイテム</param>
	void Init(Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?, int> res, InventoryListResponsePacket.Bag? selectItem)
	{
		// m_UsePreTicket and m_IsPremium keep their defaults here, so AttachSelect skips the
		// ticket adjustment and Init only accepts items whose trade state is 1 or less.
		m_Result = res;
		m_SelectItem = selectItem;
		m_SelectItems = null;
	}
	void Init(Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?, int> res, Action<int> use, InventoryListResponsePacket.Bag? selectItem, InventoryListResponsePacket.Bag[] selectItems, bool isPremium)
	{
		m_Result = res;
		m_SelectItem = selectItem;
		m_SelectItems = selectItems;
		m_IsPremium = isPremium;
		m_UsePreTicket = use;

		// Records whether the item selected on entry is premium by its master isTrade flag;
		// AttachSelect compares this with the new pick to decide the ticket change.
		if(m_SelectItem != null)
        {
			ItemElement elem =
			   GlobalResources.instance.itemData.find(m_SelectItem.Value.itemNo);
			m_IsBaseItemPremium = elem.isTrade == 1;
		}
	}
	#endregion
	/// <summary>
	/// 初期
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_BarList = new List<AttachItemBar>();
		m_BarPrefab = (GameObject)Resources.Load("ui/MailWindow/AttachItemBar");
		m_ItemDic = new CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>>();
		// One empty list is created per kind up to MAX, so m_ItemDic[m_NowDispKind] has an entry
		// for every real kind, including SORT_FILTER.
		for (int i = 0; i < (int)ItemKind.MAX; i++)
		{
			m_ItemDic.Add((ItemKind)i, new List<InventoryListResponsePacket.Bag>());
		}

		m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
		m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();

		//タイトルテキスト
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.AttachItem);
		//キャンセルボタンテキスト
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.YourDecision);
		//重量テキスト
		m_WeightTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Weight);
		//フレームテキスト
		m_FrameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Frame);
		//検索テキスト
		m_CategoryTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SearchWord);
		//ソートテキスト
		m_SortTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Sort);

		//アイテム名の設定
		m_CatNameDic = new CompactDictionary<ItemKind, string>();
		// These texts are both the category pulldown entries and the key the pulldown callback
		// searches to map a choice back to its ItemKind.
		m_CatNameDic.Add(ItemKind.ALL, StringTable.GetStringTable(StringTable.TableData.DispItemAll));
		m_CatNameDic.Add(ItemKind.USE, StringTable.GetStringTable(StringTable.TableData.DispItemUse));
		m_CatNameDic.Add(ItemKind.WEAPON, StringTable.GetStringTable(StringTable.TableData.DispItemWepon));
		m_CatNameDic.Add(ItemKind.CLOTH, StringTable.GetStringTable(StringTable.TableData.DispItemCloth));
		m_CatNameDic.Add(ItemKind.COLLECT, StringTable.GetStringTable(StringTable.TableData.DispItemCollect));
		m_CatNameDic.Add(ItemKind.AVA_WEAPON, StringTable.GetStringTable(StringTable.TableData.DispItemAvatarWepon));
		m_CatNameDic.Add(ItemKind.AVA_CLOTH, StringTable.GetStringTable(StringTable.TableData.DispItemAvatarCloth));

		//ソート名の設定
		m_SortNameDic = new CompactDictionary<string, SortFilterUtil.SortKind>();
		m_SortNameDic.Add(StringTable.GetStringTable(StringTable.TableData.LastUpdate), SortFilterUtil.SortKind.OLDER);					// 最終更新日順
		m_SortNameDic.Add(StringTable.GetStringTable(StringTable.TableData.ItemKind), SortFilterUtil.SortKind.CATEGORY);					// アイテム種別順
		m_SortNameDic.Add(StringTable.GetStringTable(StringTable.TableData.AlphabetSort), SortFilterUtil.SortKind.ALPHABET_ASC);			// アルファベット順

		// プレ出品バーチケットアイテム番号取得
		m_PremiumTicketItemNo = null;
		// If the constant is absent the ticket number stays null.
		ConstElement constElem = GlobalResources.instance.constData.Find(GameConstants.PREMIUM_TICKET_ITEM_NO);
		if (constElem != null)
		{
			m_PremiumTicketItemNo = int.Parse(constElem.value[0]);
		}

		//アイテムの詳細情報生成
		m_AttachDetail = AttachItemSelectDetailWindow.Create(this);

		// The bar pool is built once; later redraws only rebind data to these bars.
		CreateBar();

		// Changing page redraws the same pooled bars from the new offset.
		m_BarPageCtrl.UpdateFunc = (page) =>
		{
			UpdateBar();
		};

		//バークリック時に処理
		m_ScrollBarPanel.BarClickFunc = (bar) =>
		{
			ClickBar(bar);
		};
		m_SelectedList = new List<InventoryListResponsePacket.Bag>();

		// With the new filter enabled, saved filter settings are loaded and an extra SORT_FILTER
		// entry is appended to the category names.
		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_MAIL_APPEND);
		if (m_useNewFilterSort)
		{
			m_sortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.None);
			m_CatNameDic.Add(ItemKind.SORT_FILTER, StringTable.GetStringTable(StringTable.TableData.DispItemSortFilter));
		}
	}
    /// <summary>
    /// スタート時に実行
	/// データの先読み、リストの作成
    /// </summary>
    IEnumerator Start()
	{
		//プルダウンボタン要素の追加
		InitPullDownButton();

		//フォーカスの生成
		SetFocus();

		//アイテム情報を取得
		yield return Init();
	}

	/// <summary>
	/// プルダウンボタンの初期化
	/// </summary>
	void InitPullDownButton()
	{
		InitCategoryPullDownButton();
		InitSortPullDownButton();
	}

	/// <summary>
	/// 表示種類用プルダウンボタンの初期化
	/// </summary>
	void InitCategoryPullDownButton()
	{
		List<string> strList = new List<string>();
		foreach (var str in m_CatNameDic.Values)
		{
			strList.Add(str);
		}
		if (m_PullDownButton != null)
		{
			// The chosen text is matched against m_CatNameDic values; the first match wins and an
			// unknown text falls back to ALL.
			m_PullDownButton.Init(strList, (str) =>
			{
				ItemKind key = ItemKind.ALL;
				foreach (var item in m_CatNameDic)
				{
					if (item.Value == str)
					{
						key = item.Key;
						break;
					}
				}
				// The filter entry bypasses ChangeCategory, opens the filter window and records
				// SORT_FILTER as the shown kind.
				if (m_useNewFilterSort && key == ItemKind.SORT_FILTER)
                {
					m_NowDispKind = key;
					SortFilterClick();
				}
                else
                {
					ChangeCategory(key);
				}
			});
			// Allowing the same entry again lets the user reopen the filter window while the
			// filter category is already shown.
			m_PullDownButton.PermitSameSelect = m_useNewFilterSort;
		}
	}

	/// <summary>
	/// ソート種類用プルダウンボタンの初期化
	/// </summary>
	void InitSortPullDownButton()
	{
		List<string> strList = new List<string>();
		foreach (var str in m_SortNameDic.Keys)
		{
			strList.Add(str);
		}
		m_SortPullDownButton.Init(strList, (str) =>
		{
			// A label missing from m_SortNameDic falls back to the OLDER sort.
			ChangeSortKind(m_SortNameDic.ContainsKey(str) ? m_SortNameDic[str] : SortFilterUtil.SortKind.OLDER);
		});

		m_SortPullDownButton.PermitSameSelect = false;

		// 選択されていないときのみ処理が呼ばれるので、デフォルトは可変指定する必要がある
		m_NowSortKind = SortFilterUtil.SortKind.OLDER;
	}

	/// <summary>
	/// リストの初期化
	/// </summary>
	void AllListClear()
	{
		// Lists are emptied in place rather than replaced, so m_SelectedList, which may point at
		// one of them, sees the same object.
		foreach (var list in m_ItemDic.Values)
		{
			list.Clear();
		}
		m_WeaponUniqueInfoList.Clear();
		m_ClothUniqueInfoList.Clear();
	}
	#region 初回読み込み
	/// <summary>
	/// ステータス取得してリストと表示を更新
	/// </summary>
	[System.Diagnostics.DebuggerHidden]
	public IEnumerator Init()
	{
		// equipCount counts the weapon and armor detail requests started below; the wait loop
		// compares it with the filled dictionaries.
		int weight = 0;
		int equipCount = 0;
		// This default bag becomes the first row of every list; ClickBar treats a bag with no item
		// or unique number as choosing nothing.
		InventoryListResponsePacket.Bag bag = new InventoryListResponsePacket.Bag();
		AllListClear();
		CommonUtilBase.CreateConnectDialog();

		// The equipment list is fetched first because the exclusion checks below read
		// m_EQListPacket.
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
			(obj) =>
			{
				m_EQListPacket = obj;
			},
			new EquipListRequestPacket());

		// Starts empty so that if the inventory callback gives nothing, the sorting loop simply
		// doesn't run.
		InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];

		yield return CommonApi.GetInventoryItemListStart((obj) =>
		{
			bags = obj.inBag;
			// Shows used slots over total slots, e.g. 37/60.
			m_FrameLabel.text = obj.inBagItemCount + "/" + obj.inBagFrameCount;
		});

		// UpdateBar turns the detail window back on when it draws, so this only hides it until
		// then.
		if (bags.Length <= 0)
		{
			m_AttachDetail.gameObject.SetActive(false);
		}

		//インベントリのアイテムを仕分け
		foreach (var list in m_ItemDic.Values)
		{
			list.Add(bag);
		}

		if (m_useNewFilterSort)
		{
			// Gives every bag a 1-based inventory position, including bags with no master data,
			// which the filter sort receives as SortItemInfo index.
			int itemIndex = 1;
			for (int i = 0; i < bags.Length; i++)
			{
				bags[i].index = itemIndex;
				bags[i].itemElement = GlobalResources.instance.itemData.find(bags[i].itemNo);
				itemIndex++;
			}
		}

		for (int i = 0; i < bags.Length; i++)
		{
			// Bags without master data are dropped and add no weight.
			ItemElement elem = GlobalResources.instance.itemData.find(bags[i].itemNo);
			if (elem == null)
			{
				continue;
			}
			//重さをもとめる
			weight += elem.weight * bags[i].itemCount;
			bags[i].itemElement = elem;
			bags[i].index = i + 1;
			//装備しているアイテムは除く
			if (elem.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || elem.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
			{
                // Weapons and armor whose unique number is in the equipped list are left out;
                // avatar items are checked against the avatar list.
                if (System.Array.FindIndex(m_EQListPacket.inEquipItemList, id => bags[i].itemUniqueNo == id) >= 0)
                {
                    continue;
                }
            }
			else if (elem.itemKind == (int)ItemElementBase.NewItemKind.AVATAR_WEAPON || elem.itemKind == (int)ItemElementBase.NewItemKind.AVATAR_ARMOR)
			{
                if (System.Array.FindIndex(m_EQListPacket.avatarItemList, id => bags[i].itemUniqueNo == id) >= 0)
                {
                    continue;
                }
            }
			//ロックしているものは除く
			if (bags[i].locked)
			{
				continue;
			}
            // 添付許可フラグが0の時は除く
            if (!bags[i].enable_mail_attach)
            {
                continue;
            }
            //トレード状態が合致しないものも除く
            if (
				(m_IsPremium && bags[i].tradeState != 2)
				||
				!m_IsPremium && bags[i].tradeState > 1)
			{
				continue;
			}
			//覚醒回数があるものは除く
			if ( bags[i].arousal_count.HasValue && bags[i].arousal_count > 0)
			{
				continue;
			}
			//鳴子除く
			if(bags[i].monster_type > 0)
            {
				continue;
            }

			//出品不可は除く
			if (!elem.isTradeMaster)
			{
				continue;
			}

			//流しプレ出品バーチケットは除く
			StreetStallManager ssm = StreetStallManager.inst;
			// The ticket item known to StreetStallManager is never offered.
			if (ssm != null)
			{
				if (ssm.PremiumTicketItemNo != null)
				{
					if (ssm.PremiumTicketItemNo == bags[i].itemNo)
					{
						continue;
					}
				}
			}

			// Items already chosen elsewhere are matched by unique number and skipped, so one item
			// cannot be picked twice.
			if (m_SelectItems != null)
			{
				bool hitCheck = false;
				foreach (var d in m_SelectItems)
				{
					if (d.itemUniqueNo == bags[i].itemUniqueNo)
					{
						hitCheck = true;
						break;
					}
				}
				if (hitCheck) continue;
			}

			// Each remaining bag goes into ALL and at most one category; kinds not handled by the
			// switch appear only under ALL.
			m_ItemDic[ItemKind.ALL].Add(bags[i]);
			switch ((ItemElementBase.NewItemKind)elem.itemKind)
			{
				case ItemElementBase.NewItemKind.WEAPON:
					m_ItemDic[ItemKind.WEAPON].Add(bags[i]);
					//武器の情報を取得
					StartCoroutine(CommonUtil.GetWeaponUniqueInfo(bags[i], (weapon) => m_WeaponUniqueInfoList.Add(weapon.wepPacket.inUniqueNo, weapon)));
					equipCount++;
					break;
				case ItemElementBase.NewItemKind.LAVEL3:
					m_ItemDic[ItemKind.CLOTH].Add(bags[i]);
					//防具の情報を取得
					StartCoroutine(CommonUtil.GetClothUniqueInfo(bags[i], (cloth) => { m_ClothUniqueInfoList.Add(cloth.clothPacket.inUniqueNo, cloth); }));
					equipCount++;
					break;
				case ItemElementBase.NewItemKind.USE:
					m_ItemDic[ItemKind.USE].Add(bags[i]);
					break;
				case ItemElementBase.NewItemKind.COOK:
					m_ItemDic[ItemKind.COLLECT].Add(bags[i]);
					break;
				case ItemElementBase.NewItemKind.AVATAR_WEAPON:
					m_ItemDic[ItemKind.AVA_WEAPON].Add(bags[i]);
					break;
				case ItemElementBase.NewItemKind.AVATAR_ARMOR:
					m_ItemDic[ItemKind.AVA_CLOTH].Add(bags[i]);
					break;
			}
		}

		//設定
		m_WeightLabel.GetComponent<UILabel>().text = weight + "/" + PlayerController.inst.playerStatus.maxWeight;

		//武器、防具の情報が揃うまで待機
		while (m_WeaponUniqueInfoList.Count + m_ClothUniqueInfoList.Count < equipCount)
		{
			yield return null;
		}

		//表示するリストを初期アイテムの種類に合わせる
		m_SelectedList = m_ItemDic[m_NowDispKind];

		// When the filter category was already shown, the filtered list is rebuilt from the fresh
		// ALL list and the pulldown label is restored.
		if (m_useNewFilterSort && m_NowDispKind == ItemKind.SORT_FILTER)
		{
			CreateFilterList();
			m_PullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
		}
		//バーページコントローラーのバー数を初期化
		m_BarPageCtrl.CalcMaxPage(m_SelectedList.Count, MAX_BAR_COUNT);
		UpdateBar();

		//詳細情報を更新
		if (m_SelectItem != null)
		{
			// The detail window shows the item selected on entry, or is put in its off mode when
			// there is none.
			m_AttachDetail.SetInfo(m_SelectItem.Value);
		}
		else
		{
			m_AttachDetail.SetOffMode();
		}
		CommonUtilBase.DeleteConnectDialog();
	}
	#endregion 初回読み込み
	#region バー関連
	/// <summary>
	/// バーの生成
	/// </summary>
	void CreateBar()
	{
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			// Each bar gets a drag component tied to the scroll panel so dragging on a bar scrolls
			// the panel; bars stay hidden until UpdateBar fills them.
			var bar = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AttachItemBar>();
			//スクロールバーパネルに取り付け
			var dragContents = bar.gameObject.AddComponent<UIDragPanelContents>();
			dragContents.draggablePanel = m_ScrollBarPanel.draggablePanel;
			m_ScrollBarPanel.AddBar(bar.gameObject);

			bar.gameObject.SetActive(false);
			m_BarList.Add(bar);
		}
		m_ScrollBarPanel.BarRoot.Reposition();
	}
	/// <summary>
	/// バーの更新
	/// </summary>
	void UpdateBar()
	{
		var list = m_SelectedList;
		if (!m_AttachDetail.gameObject.activeInHierarchy)
		{
			m_AttachDetail.gameObject.SetActive(true);
		}

		// Pages are 1-based: page 3 gives offset 20, so the bars show list indices 20 to 29.
		int offset = (m_BarPageCtrl.NowPage-1) * MAX_BAR_COUNT;
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			int list_idx = offset + i;

			if (list_idx < list.Count)
			{
				m_BarList[i].gameObject.SetActive(true);
				// The bag is bound even without master data, but then labels, marks and selection
				// are skipped.
				ItemElement elem = GlobalResources.instance.itemData.find(list[list_idx].itemNo);

				m_BarList[i].SetBag(list[list_idx]);

				if (elem == null)
				{
					continue;
				}

				m_BarList[i].SetLabel(elem.jpName, string.Empty);
				m_BarList[i].SetRegisterMark(false, false, new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));
				//装備品の場合
				if (elem.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || elem.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
				{
					// A red E marks an equipped item; otherwise a blue S marks one registered as a
					// shortcut.
					bool isEquipment = System.Array.FindIndex(m_EQListPacket.inEquipItemList, id => list[list_idx].itemUniqueNo == id) >= 0;
					bool isShortCut = elem.isShortCut > 0 ? ShortCutManager.m_inst.myCharaShortcut.IsShortCut(list[list_idx].itemUniqueNo) : false;
					if (isEquipment)
					{
						m_BarList[i].SetEquipMark(isEquipment, "E", new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));
					}
					else
					{
						m_BarList[i].SetEquipMark(isShortCut, "S", new Color32(0, 200, 255, 255), new Color32(0, 0, 255, 255));
					}

					if (elem.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
					{
						// Reads the detail collected during Init; the wait loop there makes sure
						// it was fetched.
						m_BarList[i].SetWeaponInfo(m_WeaponUniqueInfoList[list[list_idx].itemUniqueNo]);
					}
					else
					{
						// Armor with sub kind 4 gets no armor info.
						if (elem.itemsubKind != 4)
						{
							m_BarList[i].SetArmorInfo(m_ClothUniqueInfoList[list[list_idx].itemUniqueNo]);
						}
					}
				}
				//アバターの場合
				else if (elem.itemKind == (int)ItemElementBase.NewItemKind.AVATAR_WEAPON || elem.itemKind == (int)ItemElementBase.NewItemKind.AVATAR_ARMOR)
				{
					bool isEquipment = System.Array.FindIndex(m_EQListPacket.avatarItemList, id => list[list_idx].itemUniqueNo == id) >= 0;
					m_BarList[i].SetEquipMark(isEquipment, "E", new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));
				}
				//一般アイテムでショートカットの場合
				else if (elem.itemKind == (int)ItemElementBase.NewItemKind.USE && elem.isShortCut > 0)
				{
					bool isShortCut = ShortCutManager.m_inst.myCharaShortcut.IsShortCut(list[list_idx].itemUniqueNo);
					m_BarList[i].SetEquipMark(isShortCut, "S", new Color32(0, 200, 255, 255), new Color32(0, 0, 255, 255));
				}
				else
				{
					m_BarList[i].SetEquipMark(false, string.Empty, Color.white, Color.white);
				}

				// With nothing selected, the first bar with data is clicked, which sets
				// m_SelectItem; later bars then match only that unique number, so one row is
				// highlighted.
				if (m_SelectItem == null || m_SelectItem.Value.itemUniqueNo == list[list_idx].itemUniqueNo)
				{
					ClickBar(m_BarList[i].gameObject);
				}
				else
				{
					m_BarList[i].ChangeColor(false);
				}
			}
			else if (list_idx == 0)
			{
				//なしのバーは生成
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].SetOffMode();
				m_AttachDetail.gameObject.SetActive(false);
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}
		// Scrolls back to the top after each redraw.
		m_ScrollBarPanel.ScrollReset();
	}
	#endregion

	/// <summary>
	/// カテゴリ変更時
	/// </summary>
	void ChangeCategory(ItemKind kind)
	{
		// Re-choosing the shown category does nothing, keeping page and order.
		if (m_NowDispKind == kind) return;

		m_NowDispKind = kind;
		// Pages are reset to the first, and the new list is sorted with the current sort kind
		// before drawing.
		m_BarPageCtrl.CalcMaxPage(m_ItemDic[m_NowDispKind].Count, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		m_SelectedList = m_ItemDic[m_NowDispKind];
		SortFilterUtil.ExecSortItem(ref m_SelectedList, m_NowSortKind);
		UpdateBar();
	}

	/// <summary>
	/// ソート変更時
	/// </summary>
	void ChangeSortKind(SortFilterUtil.SortKind kind)
	{
		// Re-choosing the current sort does nothing.
		if (kind == m_NowSortKind) return;

		m_BarPageCtrl.CalcMaxPage(m_SelectedList.Count, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		SortFilterUtil.ExecSortItem(ref m_SelectedList, kind);
		m_NowSortKind = kind;
		UpdateBar();
	}

	/// <summary>
	/// バークリック時
	/// </summary>
	/// <param name="obj">クリックされたオブジェクト</param>
	void ClickBar(GameObject obj)
	{
		AttachItemBar bar = obj.GetComponent<AttachItemBar>();

		// Off-mode bars, such as the empty-list row, cannot be selected.
		if (bar == null || bar.IsOffMode)
		{
			return;
		}

		// The empty first row means choosing no item, which finishes the window at once through
		// AttachSelect.
		if (bar.Bag.itemUniqueNo <= 0 || bar.Bag.itemNo <= 0)
		{
			AttachSelect(null,0);
			return;
		}

		// Only one bar is highlighted at a time; storing the bag in m_SelectItem keeps the
		// highlight when the page is redrawn.
		if (m_SelectBar != null)
		{
			m_SelectBar.ChangeColor(false);
		}
		bar.ChangeColor(true);
		m_SelectItem = bar.Bag;
		m_SelectBar = bar;


		//選択アイテム情報更新
		m_AttachDetail.SetInfo(bar.Bag);
	}

	/// <summary>
	/// 子オブジェクトをクリックした時の処理
	/// </summary>
	/// <param name="component">クリックした子オブジェクト</param>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "CloseButton":
				// Cancel reports no item and a count of 0, then destroys the detail window and
				// this window.
				m_Result(GameConstants.WindowResult.CANCEL, null, 0);
				DestroyImmediate(m_AttachDetail.gameObject);
				DestroyImmediate(this.gameObject);
				break;
		}
	}

	/// <summary>
	/// 戻るキーコールバック
	/// </summary>
	public override void OnBackKey()
	{
		// The back key behaves like the close button.
		m_Result(GameConstants.WindowResult.CANCEL, null, 0);
		DestroyImmediate(m_AttachDetail.gameObject);
		DestroyImmediate(this.gameObject);
	}

    /// <summary>
    /// 選択したアイテムを反映して削除
    /// </summary>
    /// <param name="bag">選択したアイテム</param>
    public void AttachSelect(InventoryListResponsePacket.Bag? bag, int selectNum)
    {
		// The result callback runs first, then the ticket adjustment, then both windows are
		// destroyed.
		m_Result(GameConstants.WindowResult.OK, bag, selectNum);
		if(m_UsePreTicket != null)
        {
			//プレ出品の状態を比較して、変わったならバーチケットの状態を増減させる
			bool isPremiumItem = (m_IsPremium && bag != null);

			int updateValue = 0;
			
			// The change is the new state minus the entry state: premium item replacing a normal
			// one gives 1, no item replacing a premium one gives -1, and no change of state gives
			// 0.
			if (isPremiumItem && m_IsBaseItemPremium)
            {
				updateValue = 0;
            }
			else if (isPremiumItem && m_IsBaseItemPremium == false)
            {
				updateValue = 1;
            }
			else if(!isPremiumItem && m_IsBaseItemPremium)
            {
				updateValue = -1;
            }
			m_UsePreTicket(updateValue);
		}
		DestroyImmediate(m_AttachDetail.gameObject);
		DestroyImmediate(this.gameObject);
    }

	/// <summary>
	/// フィルタ処理を行う
	/// </summary>
	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		// Stores the settings for the next filter window and the label.
		m_sortFilterSettings = settings;

		m_PullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);

		// 新しいフィルタ条件を元にリストを再生成する
		CreateFilterList();

		// ページ数を再計算
		m_BarPageCtrl.CalcMaxPage(m_SelectedList.Count, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;

		// After filtering, the list is also ordered by the current sort kind.
		SortFilterUtil.ExecSortItem(ref m_SelectedList, m_NowSortKind);

		// リスト更新
		UpdateBar();
	}

	/// <summary>
	/// フィルタボタンをクリックした時の処理
	/// </summary>
	public void SortFilterClick()
	{
		// フィルタ中は自身を非表示状態にしておく
		// NameSearchの方でバックキー制御しているので、非表示状態でバックキーを受け付けないように制御しておく
		gameObject.SetActive(false);
		// The existing comment's reasoning covers the detail window too; the callback shows both
		// windows again and applies the returned settings.
		m_AttachDetail.gameObject.SetActive(false);
		ItemSortFilterWindow.CreateNameSearch((res) =>
        {
			gameObject.SetActive(true);
            m_AttachDetail.gameObject.SetActive(true);

			ChangeSortFilter(res);

		}, m_sortFilterSettings , SortFilterUtil.ItemSortFilterUI.None);
	}

	/// <summary>
	/// フィルタ用データを作成
	/// </summary>
	private void CreateFilterList()
	{
		// The filter works on SortItemInfo wrappers built from ALL, with each bag kept as metaData
		// so it can be recovered afterwards.
		List<SortFilterUtil.SortItemInfo> list = new List<SortFilterUtil.SortItemInfo>();

		// 全アイテム取得
		foreach (var item in m_ItemDic[ItemKind.ALL])
        {
			// 空欄は含めない
			if (item.itemNo != 0)
            {
				// Skips the empty first row, which has item number 0.
				list.Add(new SortFilterUtil.SortItemInfo(item.index, item.itemElement, item));
			}
		}

		SortFilterUtil.ExecFilterSort(ref list, m_sortFilterSettings);

		// 新しいリストを再作成
		m_SelectedList = new List<InventoryListResponsePacket.Bag>();
		foreach (var item in list)
		{
			// Only wrappers still holding a bag after filtering are copied back.
			if (item.metaData is InventoryListResponsePacket.Bag bag)
			{
				m_SelectedList.Add(bag);
			}
		}

		// A fresh empty row goes back at the front so the no-item choice is always on the first
		// page.
		m_SelectedList.Insert(0, new InventoryListResponsePacket.Bag());
	}

	/// <summary>
	/// フォーカス管理を生成してフォーカスをセット
	/// </summary>
	private void SetFocus()
	{
		//フォーカスオブジェクトの設定
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);

		//バックキー時のコールバック設定で、キャンセルボタンにフォーカスを戻すように
		m_FocusCom.onCancelKeyAction = () =>
		{
			// The cancel key moves focus to the close button instead of closing the window.
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject);
		};
	}

	/// <summary>
	/// フォーカス管理用オブジェクトのリストを取得
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		// Objects are gathered in order: category pulldown, all pooled bars (hidden ones
		// included), page controls, close button, then the detail window's objects.
		List<GameObject> retObjList = new List<GameObject>();
		//プルダウンボタンを追加
		retObjList.AddRange(m_PullDownButton.GetFocusObjList());

		//画面上に表示されているバーを追加
		foreach(var bar in m_BarList)
        {
			retObjList.Add(bar.gameObject);
        }

		//バーページコントローラーのリストを追加
		retObjList.AddRange(m_BarPageCtrl.GetFocusObjList());

		//キャンセルボタンを追加
		retObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);

		//アイテムの詳細情報用要素のリストを追加
		retObjList.AddRange(m_AttachDetail.GetFocusObjList());

		return retObjList;
	}
}
