/*
 * Runs the material-selection window of the equipment upgrade screen: it lists candidate items
 * from the bag or warehouse on the left and the chosen materials on the right, and moves stack
 * counts between the two lists as the player clicks. Init builds both lists. Each add or remove
 * changes m_CurrentItemList and m_MaterialItemList together and then calls WindowUpdate.
 * WindowUpdate recomputes the granted experience and cost through CalculateExpAndCost, which sets
 * sumExp, compareLv, attachedExp and isLvMax, and those fields then decide which bars can be
 * selected. Both lists hold Bag structs, so every count change is written back into the list by
 * index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装備強化画面内の、所持/倉庫アイテム一覧ウィンドウ画面。<br />
/// 
/// ItemSelectWindowを流用。<br />
/// 選択した強化素材をInventoryListResponsePacket.Bag型として持つように変更を行った。
/// 
/// <seealso cref="EQUpgradeItemSelectWindow">
/// Code from: ItemSelectWindow
/// </seealso>
/// </summary>
public class EQUpgradeItemSelectWindow : UiPanelControl
{
	/// <summary>
	/// The integer values are compared directly with the category numbers from
	/// GetCategoryFromItemElementKind, so the member order must stay aligned with the entries of
	/// m_CategoryConvert.
	/// </summary>
	public enum CATEGORY
	{
		ALL,
		USE,
		WEAPON,
		ARMOR,
		COLLECT,
		AVA_WEAPON,
		AVA_ARMOR,
		UNIQUE,
		SORT_FILTER,
	};

	[SerializeField] UILabel m_LeftTitleLabel;
	[SerializeField] UILabel m_BagNameLabel;
	[SerializeField] UILabel m_BagButtonLabel;
	/// <summary>
	/// True while the left list shows the bag and false while it shows the warehouse; it also
	/// chooses which sort-filter settings apply.
	/// </summary>
	private bool isBagList;

	[SerializeField] UILabel m_CategoryNameLabel;
	[SerializeField] PullDownListButton m_PullDownListButton;
	/// <summary>
	/// The category currently chosen in the pull-down; CreateCurrentItemList and MaterialRemove
	/// filter candidate items by it.
	/// </summary>
	private CATEGORY m_NowCategory;
	/// <summary>
	/// Pairs a window category with an item kind and its display label; cateName starts empty and
	/// Awake fills it from the string table.
	/// </summary>
	[System.Serializable]
	struct CategoryConvert
	{
		public CATEGORY category;
		public ItemElementBase.NewItemKind itemElemKind;
		public string cateName;

		/// <summary>
		/// cateName is left empty here because the localized text can only be read once Awake runs.
		/// </summary>
		public CategoryConvert( CATEGORY _category, ItemElementBase.NewItemKind _itemElemKind )
		{
			category = _category;
			itemElemKind = _itemElemKind;
			cateName = string.Empty;
		}
	}

	// カテゴリプルダウンメニュー表示用テキスト リソース表記順
	private CategoryConvert[] m_CategoryConvert = new CategoryConvert[] {
		new CategoryConvert( CATEGORY.ALL, ItemElementBase.NewItemKind.ASTERISK ),
		new CategoryConvert( CATEGORY.USE, ItemElementBase.NewItemKind.USE ),
		new CategoryConvert( CATEGORY.WEAPON, ItemElementBase.NewItemKind.WEAPON ),
		new CategoryConvert( CATEGORY.ARMOR, ItemElementBase.NewItemKind.ARMOR ),
		new CategoryConvert( CATEGORY.COLLECT, ItemElementBase.NewItemKind.COLLECTION ),
		new CategoryConvert( CATEGORY.AVA_WEAPON, ItemElementBase.NewItemKind.AVATAR_WEAPON ),
		new CategoryConvert( CATEGORY.AVA_ARMOR, ItemElementBase.NewItemKind.AVATAR_ARMOR ),
		new CategoryConvert( CATEGORY.UNIQUE, ItemElementBase.NewItemKind.ASTERISK ),
		new CategoryConvert( CATEGORY.SORT_FILTER, ItemElementBase.NewItemKind.ASTERISK ),		// ソートフィルター設定
	};

	[SerializeField] UILabel m_EquipInfoButtonLabel;
	[SerializeField] UILabel m_EquipInfoNameLabel;
	/// <summary>
	/// When true, every bar in both lists shows its detailed status; newly filled bars copy this
	/// flag.
	/// </summary>
	private bool m_EquipInfoStatus = false;

	[SerializeField] ScrollBarPanelInfo m_BagBarScrollPanel;
	/// <summary>
	/// A pool of bar objects reused while scrolling; UpdateBagPanel fills them from
	/// m_CurrentItemList starting at the scroll top index.
	/// </summary>
	private ScrollBarList<EQUpgradeItemBar> m_BagBarList;

	// 選択候補アイテムリスト(バッグか倉庫)
	private List<InventoryListResponsePacket.Bag> m_CurrentItemList;
	/// <summary>
	/// Placeholder bar shown when no candidate item passes the filters; while it exists,
	/// UpdateBagPanel does nothing.
	/// </summary>
	private EQUpgradeItemBar m_NotExistBar = null;

	[SerializeField] UILabel m_RightTitleLabel;
	[SerializeField] UILabel m_SelectMaterialLabel;
	[SerializeField] ScrollBarPanelInfo m_MatBarScrollPanel;
	private ScrollBarList<EQUpgradeItemBar> m_MaterialBarList;

	// 選択された素材アイテムリスト
	private List<InventoryListResponsePacket.Bag> m_MaterialItemList;
	/// <summary>
	/// Placeholder bar shown while no material is selected; while it exists, UpdateMaterialPanel
	/// does nothing.
	/// </summary>
	private EQUpgradeItemBar m_NotSelectedBar = null;
	/// <summary>
	/// Returns the live list itself, so changes made by callers show up in this window.
	/// </summary>
	public List<InventoryListResponsePacket.Bag> MaterialList { get { return m_MaterialItemList; } }

	[SerializeField] UILabel m_MaterialCountLabel;
	[SerializeField] UILabel m_UpgradeItemLabel;
	[SerializeField] EQUpgradeDispItemBar m_DispBar;
	[SerializeField] UILabel m_ExpLabel;
	/// <summary>
	/// Total experience the selected materials grant after the per-item multipliers;
	/// CalculateExpAndCost rebuilds it on each update.
	/// </summary>
	private int sumExp = 0;
	/// <summary>
	/// Experience still needed from the base level to the maximum level, set in Init; it limits how
	/// many units of one stack can be added.
	/// </summary>
	private int maxLvExp = 0;
	/// <summary>
	/// Experience remaining to the next level after the current selection, as shown in m_ExpLabel.
	/// </summary>
	private int nextLvExp = 0;
	private int baseLv = 0;
	/// <summary>
	/// The level to compare against in CalcExpToNext; the display-bar callback sets it to the
	/// reached level plus one.
	/// </summary>
	private int compareLv = 0;
	/// <summary>
	/// Experience already carried within the reached level, reported by the display-bar callback
	/// and subtracted in CalcExpToNext.
	/// </summary>
	private int attachedExp = 0;

	[SerializeField] UILabel m_CostNameLabel;
	[SerializeField] UILabel m_CostLabel;
	/// <summary>
	/// Cost of the current selection, computed from nonCorrectionMaterialExp and passed on when the
	/// upgrade is confirmed.
	/// </summary>
	private int sumPrice = 0;

	[SerializeField] UILabel m_HaveMoneyNameLabel;
	[SerializeField] UILabel m_HaveMoneyLabel;

	[SerializeField] UIButton m_OKButton;
	[SerializeField] UILabel m_OKButtonLabel;
	[SerializeField] BoxCollider m_OKButtonColider;
	[SerializeField] UISlicedSprite m_OKButtonSprite;

	[SerializeField] UILabel m_BackButtonLabel;
	/// <summary>
	/// Set to false while the sort-filter window is open so the back key cannot close this window
	/// underneath it.
	/// </summary>
	private bool m_isBackKey;

	/// <summary>
	/// Becomes true once the selection would take the target to its maximum level (or fill the
	/// stock for stock-holding items); after that, further picks are refused.
	/// </summary>
	private bool isLvMax = false;

	/// <summary>
	/// Maximum number of distinct material entries; it stays 0 if the constant is missing or does
	/// not parse, and then every bar is disabled.
	/// </summary>
	private int maxMaterialCount;
	/// <summary>
	/// Raw experience sum without multipliers or level bonuses; the price and the money cap are
	/// computed from this value, not from sumExp.
	/// </summary>
	private int nonCorrectionMaterialExp = 0;
	private int maxMaterialExp;
	private long maxMoneyValue;

	private UIFocusableComponent	m_FocusCom = null;
	private ItemSortFilterWindow.SortFilterSettings m_bagSortFilterSettings;			// バック　ソートフィルター設定
	private ItemSortFilterWindow.SortFilterSettings m_garageSortFilterSettings;	// 仓库　ソートフィルター設定
	/// <summary>
	/// Color prefixes in UILabel markup that tint the text that follows; FF0000 is red and FFFFFF
	/// is white.
	/// </summary>
	private readonly string RED_COLOR = "[FF0000]";
	private readonly string WHITE_COLOR = "[FFFFFF]";

	/// <summary>
	/// Creates both scroll lists before anything else, because SetFocus at the end and later
	/// callbacks read them; it then loads the limits from constant data and the sort-filter
	/// settings.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Each ScrollBarList is paired with its panel here; UpdateBagPanel and UpdateMaterialPanel
		// are attached to those panels later in Start.
		m_BagBarList = new ScrollBarList<EQUpgradeItemBar>();
		m_CurrentItemList = new List<InventoryListResponsePacket.Bag>();
		m_BagBarList.Initialize(m_BagBarScrollPanel);

		m_MaterialBarList = new ScrollBarList<EQUpgradeItemBar>();
		m_MaterialItemList = new List<InventoryListResponsePacket.Bag>();
		m_MaterialBarList.Initialize(m_MatBarScrollPanel);

		isBagList = true;
		m_isBackKey = true;

		m_NowCategory = CATEGORY.ALL;
		// The index written here is the position in m_CategoryConvert, which follows the CATEGORY
		// order; index 8 gets its name only further down, and only when the new sort filter is
		// used.
		m_CategoryConvert[0].cateName = StringTable.GetStringTable((StringTable.TableData)217);
		m_CategoryConvert[1].cateName = StringTable.GetStringTable((StringTable.TableData)218);
		m_CategoryConvert[2].cateName = StringTable.GetStringTable((StringTable.TableData)219);
		m_CategoryConvert[3].cateName = StringTable.GetStringTable((StringTable.TableData)220);
		m_CategoryConvert[4].cateName = StringTable.GetStringTable((StringTable.TableData)223);
		m_CategoryConvert[6].cateName = StringTable.GetStringTable((StringTable.TableData)222);
		m_CategoryConvert[5].cateName = StringTable.GetStringTable((StringTable.TableData)221);
		m_CategoryConvert[7].cateName = StringTable.GetStringTable((StringTable.TableData)232);

		// 強化素材の一度に選択できる最大数
		ConstElement maxSelect_CE = GlobalResources.instance.constData.Find( GameConstants.EQUIP_UPGRADE_SELECT_ITEM_MAX );
		// If a constant entry is missing or its first value does not parse, the field keeps its
		// default of 0.
		if( maxSelect_CE != null )
		{
			int maxSelect = 0;
			if( int.TryParse( maxSelect_CE.value[0], out maxSelect ) )
			{
				maxMaterialCount = maxSelect;
			}
		}

		// 強化素材として一度にセットできる最大経験値
		ConstElement maxExp_CE = GlobalResources.instance.constData.Find( "BuildupMaxExperience" );
		if( maxExp_CE != null )
		{
			int maxExp = 0;
			if( int.TryParse( maxExp_CE.value[0], out maxExp ) )
			{
				maxMaterialExp = maxExp;
			}
		}

		// 強化素材の最大値段
		ConstElement MaxMoneyValue_CE = GlobalResources.instance.constData.Find( "MoneyMax" );
		if( MaxMoneyValue_CE != null )
		{
			long MoneyValue = 0;
			if( long.TryParse( MaxMoneyValue_CE.value[0], out MoneyValue ) )
			{
				maxMoneyValue = MoneyValue;
			}
		}

		// ソートフィルター用にロードします。
		m_bagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.Bag);			// 背包
		m_garageSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.GarageDrawer);	// 仓库

		// Without the new filter mode the sort-filter entry keeps an empty name, but it still
		// appears in the pull-down list built in Start.
		if (EQUpgradeWindowManager.inst.IsUseNewFilterSort)
		{
			m_CategoryConvert[8].cateName = StringTable.GetStringTable((StringTable.TableData)4684);
		}

		// Focus is set up in both Awake and Start, so controller navigation exists before Start
		// adds its click handlers.
		SetFocus();
	}

	/// <summary>
	/// Connects the buttons, scroll callbacks and pull-down to this panel; it needs the lists
	/// created in Awake.
	/// </summary>
	private void Start()
	{
		// The UiComponentControl on each button's parent routes clicks to OnChildClick, which
		// dispatches on the GameObject's name.
		m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_BagButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_EquipInfoButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		SetText();

		// The panels call these methods with the first visible index whenever they scroll, so the
		// pooled bars get new items.
		m_BagBarScrollPanel.BarScrollFunc = UpdateBagPanel;
		m_MatBarScrollPanel.BarScrollFunc = UpdateMaterialPanel;

		// Bag clicks run as a coroutine because they may wait on a modal dialog before adding the
		// material.
		m_BagBarList.BarClickFunc = (GameObject bar) => 
		{
			StartCoroutine(ClickBagBar(bar));
		};

		m_MaterialBarList.BarClickFunc = (GameObject bar) => 
		{
			ClickMatbar(bar);
		};

		{
			// The list is built in m_CategoryConvert order, so pull-down entries match the
			// category indexes.
			List<string> strList = new List<string>();
			foreach ( var convert in m_CategoryConvert )
			{
				strList.Add( convert.cateName );
			}

			if (m_PullDownListButton != null)
			{
				m_PullDownListButton.Init(strList, (string name) =>
				{
					// Maps the chosen label back to its category by the first matching name; an
					// unmatched name falls back to ALL.
					CATEGORY cate = CATEGORY.ALL;
					foreach ( var convert in m_CategoryConvert )
					{
						if ( convert.cateName == name )
						{
							cate = convert.category;
							break;
						}
					}

					// ソートフィルターを使うかどうか
					if (EQUpgradeWindowManager.inst.IsUseNewFilterSort && cate == CATEGORY.SORT_FILTER)
					{
						SortFilterClick();
					}
					else
					{
						ClickCategory(cate);
					}
				});

				// Letting the same entry be picked again allows the sort-filter entry to reopen
				// the filter window while it is already the current category.
				m_PullDownListButton.PermitSameSelect =  EQUpgradeWindowManager.inst.IsUseNewFilterSort;				// 相同的处理被允许
			}
		}

		SetFocus();
	}

	/// <summary>
	/// Fills the fixed labels once; the material count text set here is overwritten with a colored
	/// version on every WindowUpdate.
	/// </summary>
	private void SetText()
	{
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		if (m_CategoryNameLabel != null)
		{
			m_CategoryNameLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_CAT_NAME);
		}
		m_LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)1752);
		m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4593); 
		m_BackButtonLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CANCEL);
		m_OKButtonLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_OK);
		m_EquipInfoButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1749);
		m_EquipInfoNameLabel.text = StringTable.GetStringTable((StringTable.TableData)1748);
		m_UpgradeItemLabel.text = StringTable.GetStringTable((StringTable.TableData)1697);

		m_CostNameLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_COST_NAME);
		m_SelectMaterialLabel.text = StringTable.GetStringTable((StringTable.TableData)1689); 
		// Shows the current material count against maxMaterialCount through a format string with
		// two placeholders.
		m_MaterialCountLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)1751), m_MaterialItemList.Count, maxMaterialCount);
		m_BagNameLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_BAG);
		m_BagButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1673);
		m_BagNameLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_BAG);

		m_HaveMoneyNameLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_HAVE_MONEY);
	}

	/// <summary>
	/// 最初にウィンドウを開いたときの初期化
	/// </summary>
	public void Init()
	{
		// Resets the window for a new upgrade target: it clears the selection, switches back to
		// the bag, rebuilds the candidates and reads the target's base level before the first
		// WindowUpdate.
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		m_HaveMoneyLabel.text = WHITE_COLOR + CommonUtil.GetTextOfMoneyAmount( mane.HaveMoney, false ) + " G";

		// The old selection bars and data are dropped first, so CreateCurrentItemList no longer
		// excludes items that were fully selected before.
		m_MaterialBarList.AllBarDestroy();
		m_MaterialItemList.Clear();
		
		

		// ClickBagButton toggles the view and rebuilds the list itself; the next line rebuilds it
		// once more.
		if( !isBagList ) ClickBagButton();
		CreateCurrentItemList();
		CreateNoSelectedBar();

		// Passing 0 experience makes the display bar show the target unchanged, so its CurrentLv
		// can be read as baseLv.
		mane.SetUpgradeItemInfoDispBar( m_DispBar, 0, null );
		baseLv = m_DispBar.CurrentLv;
		// Items without an arousal count are treated as having 0.
		maxLvExp = mane.CalcExpToMax( mane.upgradeTargetItem.itemNo, mane.upgradeTargetItem.arousal_count != null ? mane.upgradeTargetItem.arousal_count.Value : (byte)0, baseLv );
		m_BagBarList.ScrollReset();
		WindowUpdate();

		// The focus parts are rebuilt from the new bar set so controller navigation includes the
		// recreated bars.
		m_FocusCom.SetParts( GetFocusObjList(), true );
	}

	/// <summary>
	/// 指定の強化を行うのに必要な経験値を算出します。
	/// </summary>
	private int CalcExpToNext(int itemNo, byte arousal_count)
	{
		// Returns the experience still needed to reach compareLv after the current selection; it
		// reads compareLv and attachedExp as last set by UpdateEQUpgradeDispBarExp, so
		// CalculateExpAndCost calls it afterwards.
		ItemElement item = GlobalResources.instance.itemData.find(itemNo);
		ItemLevelElement current_lv = GlobalResources.instance.itemLevelData.find(baseLv);

		// With no level reached beyond the base, the next level after baseLv is used as the
		// target.
		if (compareLv <= 0 || compareLv == baseLv)
		{
			compareLv = baseLv + 1;
		}

		ItemLevelElement next_lv = GlobalResources.instance.itemLevelData.find(compareLv);

		// @NOTE マスタデータのロード失敗はエラー扱い。
		if (current_lv == null || next_lv == null)
		{
			// If a level row is missing the result is 0, which the label then shows.
			return 0;
		}

		// @NOTE 最大値を超えた場合
		if (compareLv > item.upgMaxLv)
		{
			// @NOTE アストラは超過分をストックする処理があるので、その計算を行います
			if (item.isAstra)
			{
				// For stock-holding items the remaining amount is the stock limit minus what is
				// already stored and what the selection adds.
				ItemAstraStockExpElement stock_exp = GlobalResources.instance.itemAstraStockExpData.Find(item.itemLv);
				ItemLevelElement max_exp = GlobalResources.instance.itemLevelData.find(item.upgMaxLv);

				if (baseLv == item.upgMaxLv)
				{
					// Already at maximum: for example, exp_max 5000, bar Exp 1200 and sumExp 1000
					// give 2800; a negative result is clamped to 0.
					return Mathf.Max(stock_exp.exp_max - m_DispBar.Exp - sumExp, 0);
				}
				else
				{
					// @NOTE 最大値になったときに、丁度最大値分の経験値になったとき
					//		-1の処理については　
					//		GetLevelInfoの「exp，needExpはint.Max~1だったら、int.Maxを返す。」
					//		を参考
					int maxOverStockExp = Mathf.Max(max_exp.exp - max_exp.needExp - current_lv.exp, 0);

					// @NOTE 計算の流れ
					//		ストック最大値 - （直前の装備アイテム素材による値段を含んだ経験値-最大値になったときに、丁度最大値分の経験値になったとき
					return Mathf.Max(stock_exp.exp_max - (sumExp - maxOverStockExp - (max_exp.needExp - m_DispBar.Exp)), 0);
				}
			}

			// Non-stock items beyond their maximum level need no more experience.
			return 0;
		}

		// @NOTE 装備AFによる強化経験値増加分の計算。
		float rate = arousal_count > 0 ? Mathf.Pow(1.2f, arousal_count) : 1f;

		// Arousal scales the level gap: with arousal_count 2 the rate is 1.2² = 1.44, so a gap of
		// 500 becomes 720, from which attachedExp and sumExp are subtracted.
		int toNext = (int)((next_lv.exp - current_lv.exp) * rate) - attachedExp - sumExp;

		return toNext;
	}

	/// <summary>
	/// 素材の所持リストを更新、ソート等を行う。
	/// </summary>
	public void UpdateBagPanel(int startIndex)
	{
		// The placeholder means m_CurrentItemList is empty, so indexing it would go past the end.
		if (m_NotExistBar != null) return;

		// Pooled bars get consecutive items from startIndex; the count cap is checked before
		// isLvMax, so its message wins when both hold.
		foreach (EQUpgradeItemBar bar in m_BagBarList.list)
		{
			// 選択できないアイテムかチェック(各表示制限にかかっている場合は、選択できないものと通知する)
			bar.Item = m_CurrentItemList[startIndex];
			bar.SwitchStatusDetail(m_EquipInfoStatus);

			// At the cap even items already selected become unselectable in the list, because the
			// comparison counts entries and not units.
			if (m_MaterialItemList.Count >= maxMaterialCount)
			{
				// 素材数の上限を超えた
				bar.DisableSelect(StringTable.GetStringTable((StringTable.TableData)360));
			}
			else if (isLvMax)
			{
				// 既に最大値である
				bar.DisableSelect(StringTable.GetStringTable((StringTable.TableData)1692));
			}
			else
			{
				// 最大値でもないし、素材数の上限を超えていないは選択できます
				bar.EnableSelect();
			}

			++startIndex;
		}
	}

	private void UpdateMaterialPanel(int startIndex)
	{
		// Same pooled fill as the bag panel, without selection checks, because removing a material
		// is always allowed.
		if (m_NotSelectedBar != null) return;

		foreach (EQUpgradeItemBar bar in m_MaterialBarList.list)
		{
			// @NOTE パネルに表示するアイテムの詳細表示状況は親の構成に合わせる.
			bar.Item = m_MaterialItemList[startIndex];
			bar.SwitchStatusDetail(m_EquipInfoStatus);
			++startIndex;
		}
	}

	/// <summary>
	/// アイテム選択行がクリックされした時に呼び出されます。
	/// </summary>
	private IEnumerator ClickBagBar(GameObject obj)
	{
		// Order of checks: the global limits silently ignore the click; an equipped or
		// non-upgradable item shows a dialog; otherwise the permitted count is computed and either
		// a count window opens or the item is added directly.
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		// Also stops once sumExp has already passed maxMaterialExp.
		if (isLvMax || maxMaterialExp < sumExp || maxMaterialCount <= m_MaterialItemList.Count)
		{
			yield break;
		}
		
		// The component is not null-checked here; the bar list only passes its own bar objects.
		EQUpgradeItemBar bar = obj.GetComponent<EQUpgradeItemBar>();

		// @NOTE 装備中のものはアップグレードアイテム選択時は選択不可とする。
		//		装備中のものを誤って追加してしまう＆アイテム１つにつき最大素材数が１なので
		//　　	ここのタイミングで判定を行い、一旦弾くように処置する。
		if (bar.IsEquip)
		{
			yield return CreateOKWindow( mane.GetText( EQUpgradeWindowManager.TEXT_KEY.MATD_TITLE ) , mane.GetText( EQUpgradeWindowManager.TEXT_KEY.MAT_EQUIP_MSG) );
		}
		else if (!bar.IsUpg)
		{
			yield return CreateOKWindow( mane.GetText( EQUpgradeWindowManager.TEXT_KEY.MATD_TITLE ), mane.GetText( EQUpgradeWindowManager.TEXT_KEY.MAT_NOT_USE ) );
		}
		else
		{
			// Caps the count at what the maximum level still needs: restExp 300 with upgExp 120
			// and 5 units (600) gives CeilToInt(2.5) = 3.
			int maxCount = bar.Count;
			int restExp = maxLvExp - sumExp;
			if (restExp < bar.Count * bar.Item.itemElement.upgExp)
			{
				maxCount = Mathf.CeilToInt(restExp / (float)bar.Item.itemElement.upgExp);
			}

			// With isDetCheck off, the full count window opens; with it on, the count-only window
			// is used just for stacks of more than one when isCntCheck is set, and everything else
			// is added without asking.
			if (!mane.isDetCheck)
			{
				mane.ChangeCountWindow(bar, maxCount, EQUpgradeCountWindow.WINDOW_MODE.ADD);
			}
			else
			{
				if (mane.isCntCheck && 1 < bar.Item.itemCount)
				{
					mane.ChangeCountOnlyWindow(bar, maxCount, EQUpgradeCountOnlyWindow.WINDOW_MODE.ADD);
				}
				else
				{
					// Uses the manager's corrected experience per unit times maxCount to test the
					// experience cap before adding.
					int totalExp = sumExp + mane.CalcurateUpgradeExp(bar.Item) * maxCount;

					// 強化素材の経験値の総和が既定値を超えた場合は枠付きウィンドウで通知する。
					if (maxMaterialExp < totalExp)
					{
						// The callback makes this window visible again, since CreateOKFrameWindow
						// hides it while the dialog is open.
						yield return CreateOKFrameWindow(() =>
						{
							this.gameObject.SetActive(true);
						}, StringTable.GetStringTable((StringTable.TableData)1690), string.Format(StringTable.GetStringTable((StringTable.TableData)1691), maxMaterialExp));
					}
					// 強化素材合計の値段が既定の値を超えた場合は枠付きウィンドウで通知する。
					else if (maxMoneyValue < mane.PriceCalc(nonCorrectionMaterialExp + bar.Item.itemElement.upgExp * bar.Count))
					{
						yield return CreateOKFrameWindow(() =>
						{
							this.gameObject.SetActive(true);
						}, StringTable.GetStringTable((StringTable.TableData)1693), string.Format(StringTable.GetStringTable((StringTable.TableData)1694), maxMoneyValue));
					}
					else
					{
						MaterialAdd(bar);
					}

					// Runs after a dialog too, so limits and labels stay current whatever the
					// outcome.
					WindowUpdate();
				}
			}
		}
	}

	/// <summary>
	/// Material clicks remove units, using the same window choice as adding but in DEL mode.
	/// </summary>
	private void ClickMatbar(GameObject component)
	{
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;
		EQUpgradeItemBar bar = component.GetComponent<EQUpgradeItemBar>();

		// Clicks that do not come from an item bar are ignored.
		if (bar == null)
		{
			return;
		}

		// Without detail checks the count window opens with the full selected count as its limit.
		if (!mane.isDetCheck)
		{
			mane.ChangeCountWindow(bar, bar.Count, EQUpgradeCountWindow.WINDOW_MODE.DEL);
		}
		else
		{
			if (mane.isCntCheck && 1 < bar.Item.itemCount)
			{
				mane.ChangeCountOnlyWindow(bar, bar.Count, EQUpgradeCountOnlyWindow.WINDOW_MODE.DEL);
			}
			else
			{
				MaterialRemove(bar);
				WindowUpdate();
			}
		}
	}

	/// <summary>
	/// 素材追加時に呼び出されます。
	/// </summary>
	public void MaterialAdd(InventoryListResponsePacket.Bag item)
	{
		// Entry point that takes a Bag with an edited count: it finds the visible bag bar with the
		// same unique number, puts the new data on it and delegates; the bar must currently be in
		// the pool, or Find returns nothing.
		int itemIndex = m_CurrentItemList.FindIndex(it => (it.itemUniqueNo == item.itemUniqueNo));
		EQUpgradeItemBar bar = m_BagBarList.Find(it => (it.Item.itemUniqueNo == item.itemUniqueNo));

		// The private overload reads the count from bar.Item, so replacing it here decides how
		// many units move.
		bar.Item = item;

		MaterialAdd(bar);
	}

	/// <summary>
	/// Moves selectItem.itemCount units from the candidate list to the material list, merging with
	/// an existing entry for the same unique number, and removes the candidate when its count
	/// reaches zero.
	/// </summary>
	private void MaterialAdd(EQUpgradeItemBar bar)
	{
		// A real entry is about to exist, so the empty-state placeholder must go first or it would
		// be counted as a bar.
		DestroyNoSelectedBar();

		ItemElement itemElement = GlobalResources.instance.itemData.find(bar.Item.itemNo);
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		InventoryListResponsePacket.Bag selectItem = bar.Item;
		int itemIndex = m_CurrentItemList.FindIndex(it => (it.itemUniqueNo == selectItem.itemUniqueNo));
		int matIndex = m_MaterialItemList.FindIndex(it => (it.itemUniqueNo == selectItem.itemUniqueNo));

		// @NOTE 選択された強化素材が最大素材数を超えたら、許容量に合わせる。
		if (bar.Count > itemElement.maxStack)
		{
			// The count moved is clipped to the item's stack size.
			selectItem.itemCount = itemElement.maxStack;
		}

		// 既定の値を超えた場合は、強化を行うのに必要な強化素材数..
		int restLvExp = maxLvExp - sumExp;
		if (restLvExp < selectItem.itemCount * selectItem.itemElement.upgExp)
		{
			// A second clip keeps just enough units to reach the maximum level; the ceiling may
			// overshoot by at most one unit's experience.
			selectItem.itemCount = Mathf.CeilToInt(restLvExp / (float)selectItem.itemElement.upgExp );
		}

		// A new entry gets a new bar at the bottom; an existing entry only has its count
		// increased.
		if (matIndex < 0)
		{
			// 無かったら新規追加
			m_MaterialItemList.Add(selectItem);
			m_MaterialBarList.CreateAddBar("ui/EquipUpgrade/EQUpgradeItemBar");
			m_MaterialBarList.RepositionBottom();
		}
		else
		{
			// あったらcountを加算
			InventoryListResponsePacket.Bag item = m_MaterialItemList[matIndex];
			// Bag is a value type, so the changed copy must be written back by index or the list
			// would keep the old count.
			item.itemCount += selectItem.itemCount;
			m_MaterialItemList[matIndex] = item;
		}

		// itemIndex comes from the unique-number search in m_CurrentItemList.
		int count = m_CurrentItemList[itemIndex].itemCount - selectItem.itemCount;

		// An exhausted stack loses both its data entry and its bar, and the scroll position is
		// kept.
		if (count == 0)
		{
			// 0になったらバーを削除
			m_CurrentItemList.RemoveAt(itemIndex);
			m_BagBarList.DestroyBar(bar);
			m_BagBarList.RepositionHoldScroll();
		}
		else
		{
			// 1以上ならcountを修正
			InventoryListResponsePacket.Bag item = m_CurrentItemList[itemIndex];
			item.itemCount = count;
			m_CurrentItemList[itemIndex] = item;
		}

		// When the last candidate is used up, the placeholder replaces the empty list.
		if (m_CurrentItemList.Count <= 0)
		{
			CreateNotExistBar();
		}
	}

	/// <summary>
	/// 素材削除時(バーの数量減らすのも含む)に呼び出されます。
	/// </summary>
	public void MaterialRemove(InventoryListResponsePacket.Bag item)
	{
		// Matches the public MaterialAdd: it finds the material bar by unique number, sets the
		// edited Bag on it and delegates.
		int matIndex = m_MaterialItemList.FindIndex(it => (it.itemUniqueNo == item.itemUniqueNo));
		EQUpgradeItemBar bar = m_MaterialBarList.Find(it => (it.Item.itemUniqueNo == item.itemUniqueNo));

		bar.Item = item;

		MaterialRemove(bar);
	}

	/// <summary>
	/// Returns units from the material list to the candidate list; a candidate that had vanished is
	/// recreated only if it still exists in the source list and passes the current category.
	/// </summary>
	private void MaterialRemove(EQUpgradeItemBar bar)
	{
		InventoryListResponsePacket.Bag selectItem = bar.Item;
		int itemIndex = m_CurrentItemList.FindIndex(it => (it.itemUniqueNo == selectItem.itemUniqueNo));
		int matIndex = m_MaterialItemList.FindIndex(it => (it.itemUniqueNo == selectItem.itemUniqueNo));

		// A missing candidate means its stack was fully moved earlier or it never passed the
		// current filter.
		if (itemIndex < 0)
		{
			bool isExist = false;
			EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

			// Checks the source matching the current view, so a warehouse item removed while the
			// bag is shown is not put into the bag list.
			if (isBagList)
			{
				isExist = mane.bagList.FindIndex(it => (it.itemUniqueNo == selectItem.itemUniqueNo)) >= 0;
			}
			else
			{
				isExist = mane.warehouseList.FindIndex(it => (it.itemUniqueNo == selectItem.itemUniqueNo)) >= 0;
			}

			if (isExist)
			{
				// Decides whether the returning item belongs in the current view: ALL always, the
				// sort filter by its kind filter, any other category by the item kind mapping.
				bool isAllCate = false;
				ItemSortFilterWindow.SortFilterSettings settings = isBagList ? m_bagSortFilterSettings : m_garageSortFilterSettings;		// ソートフィルター設定
				switch (m_NowCategory)
				{
					// @NOTE 素材削除なので、すべてのカテゴリ場合はTrueを入れる。
					case CATEGORY.ALL:
					{
						isAllCate = true;
						break;
					}
					// ソートフィルター
					case CATEGORY.SORT_FILTER:
					{
						// Only the kind filter is checked here, so other sort-filter conditions
						// are not applied to the returning item.
						if (settings.isEnableItemKindFilter(selectItem.itemElement))
						{
							isAllCate = true;
						}
						break;
					}
					// それ以外は普通に処理
					default:
					{
						bool isUnique = mane.IsUseNewFilterSort && m_NowCategory == CATEGORY.SORT_FILTER;
						// A kind without a mapping gives null, which matches no category, so the
						// item stays hidden.
						int? Category = isUnique ? -1 : GetCategoryFromItemElementKind(selectItem.itemElement.itemKind);

						if (Category.HasValue && (int)m_NowCategory == Category.Value)
						{
							isAllCate = true;
						}
						break;
					}
				}

				// The item is added back, the list is re-sorted by experience, and a bar is added
				// so the pool covers the larger list.
				if (isAllCate == true)
				{
					DestroyNotExistBar();
					m_CurrentItemList.Add(bar.Item);
					SortUpgExp();
					m_BagBarList.CreateAddBar("ui/EquipUpgrade/EQUpgradeItemBar");
					m_BagBarList.RepositionHoldScroll();
				}
			}
		}
		else
		{
			// When the candidate still exists, the returned units are added to its count.
			InventoryListResponsePacket.Bag item = m_CurrentItemList[itemIndex];
			item.itemCount += bar.Count;
			m_CurrentItemList[itemIndex] = item;
		}

		// Subtracts the removed count; at zero the entry and its bar are dropped, otherwise the
		// reduced struct is written back.
		int count = m_MaterialItemList[matIndex].itemCount - selectItem.itemCount;
		if (count == 0)
		{
			// 0になったらバーを削除
			m_MaterialItemList.Remove(bar.Item);
			m_MaterialBarList.DestroyBar(bar);
			m_MaterialBarList.RepositionHoldScroll();
		}
		else
		{
			// 1以上ならcountを修正
			InventoryListResponsePacket.Bag item = m_MaterialItemList[matIndex];
			item.itemCount = count;
			m_MaterialItemList[matIndex] = item;
		}

		// With no materials left, the placeholder bar is shown again.
		if (m_MaterialItemList.Count <= 0)
		{
			CreateNoSelectedBar();
		}
	}

	/// <summary>
	/// 設定対象のカテゴリに引っかかる素材アイテムがなかった時に表示される情報を管理するバーを生成する。
	/// </summary>
	private void CreateNotExistBar()
	{
		// Clears every pooled bar, then creates the placeholder once or only refreshes its text if
		// it already exists.
		m_BagBarList.AllBarDestroy();

		if( m_NotExistBar == null )
		{
			string resourceName = "ui/EquipUpgrade/EQUpgradeItemBar";
			m_NotExistBar = CommonApiBase.CreateUi( m_BagBarScrollPanel.BarRoot.gameObject , m_BagBarScrollPanel.BarRoot.name , resourceName , true ).GetComponent<EQUpgradeItemBar>();
			m_NotExistBar.gameObject.name = "NotExistBar";
			m_BagBarList.AddBar( m_NotExistBar );

			m_NotExistBar.NotExist( StringTable.GetStringTable((StringTable.TableData)361) );
			// The placeholder is active only while the candidate list is empty.
			m_NotExistBar.gameObject.SetActive( m_CurrentItemList.Count <= 0 );

			m_BagBarScrollPanel.ScrollReset();
		}
		else
		{
			m_NotExistBar.NotExist( StringTable.GetStringTable((StringTable.TableData)361) );
		}
	}

	/// <summary>
	/// 素材追加時に表示される情報を管理するバーを削除する。
	/// </summary>
	private void DestroyNotExistBar()
	{
		// Destroying it and setting the field to null lets UpdateBagPanel fill bars again.
		if (m_NotExistBar != null)
		{
			m_BagBarList.DestroyBar(m_NotExistBar);
			m_NotExistBar = null;
		}
	}

	/// <summary>
	/// 選択された素材がない時に表示される情報を管理するバーを生成する。
	/// </summary>
	private void CreateNoSelectedBar()
	{
		// Same pattern as CreateNotExistBar for the material side; all material bars are destroyed
		// first.
		m_MaterialBarList.AllBarDestroy();

		if (m_NotSelectedBar == null)
		{
			string resourceName = "ui/EquipUpgrade/EQUpgradeItemBar";
			m_NotSelectedBar = CommonApiBase.CreateUi( m_BagBarScrollPanel.BarRoot.gameObject, m_BagBarScrollPanel.BarRoot.name, resourceName, true).GetComponent<EQUpgradeItemBar>();
			m_NotSelectedBar.gameObject.name = "NotSelectedBar";
			m_MaterialBarList.AddBar(m_NotSelectedBar);
			m_NotSelectedBar.NotExist( StringTable.GetStringTable((StringTable.TableData)361) );
			m_NotSelectedBar.gameObject.SetActive(m_MaterialItemList.Count <= 0);
			m_MatBarScrollPanel.ScrollReset();
		}
		else
		{
			m_NotSelectedBar.NotExist( StringTable.GetStringTable((StringTable.TableData)361) );
		}
	}

	/// <summary>
	/// 素材選択されたらその情報を表示を削除する為のもの。
	/// </summary>
	private void DestroyNoSelectedBar()
	{
		// Clears the field so UpdateMaterialPanel resumes filling material bars.
		if (m_NotSelectedBar != null)
		{
			m_MaterialBarList.DestroyBar(m_NotSelectedBar);
			m_NotSelectedBar = null;
		}
	}


	/// <summary>
	/// 生成時・強化素材を追加した時・強化素材を削除した時、などなどに表示をUIA同期を行う処理。
	/// </summary>
	public void WindowUpdate()
	{
		// Recalculating first matters: UpdateBagPanel reads isLvMax and the material count that
		// CalculateExpAndCost has just updated.
		CalculateExpAndCost();
		UpdateBagPanel(m_BagBarList.topIndex);
		UpdateMaterialPanel(m_MaterialBarList.topIndex);

		// The count turns red once the entry limit is reached; the OK button is enabled only while
		// at least one material is selected.
		m_MaterialCountLabel.text = ((m_MaterialItemList.Count >= maxMaterialCount) ? RED_COLOR : WHITE_COLOR) + string.Format( StringTable.GetStringTable((StringTable.TableData)1751), m_MaterialItemList.Count, maxMaterialCount);
		EnableOKButton(m_MaterialItemList.Count > 0);

		UpdateFocus();
	}

	/// <summary>
	/// OKボタンの有効・無効を切り替える。
	/// </summary>
	private void EnableOKButton(bool enable)
	{
		// Disabling the collider blocks clicks, and the gray tint shows the disabled state; the
		// button's default color stays white.
		m_OKButtonColider.enabled = enable;
		UnityEngine.Color color = enable ? UnityEngine.Color.white : UnityEngine.Color.gray;
		m_OKButtonLabel.color = color;
		m_OKButtonSprite.color = color;
		m_OKButton.defaultColor = UnityEngine.Color.white;
	}

	/// <summary>
	/// 一覧リストの作成
	/// </summary>
	private void CreateCurrentItemList()
	{
		// @NOTE 素材アイテム欄の作成を行う際に、条件を弾いたものに反応して素材アイテムが生成されないようにする。
		//		バグ#61909への対処
		int oldCount = m_CurrentItemList.Count;
		// Rebuilds the candidate list from the bag or warehouse by applying, in order, exclusion
		// of the target, the equipped and lock checks, zero experience, full selection, category,
		// the optional EQ and rarity checks and the sort filter, then sorts and resizes the bar
		// pool; oldCount decides whether the pool needs resizing.
		m_CurrentItemList.Clear();

		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		// バックか、倉庫か。
		List<InventoryListResponsePacket.Bag> UseItemList = new List<InventoryListResponsePacket.Bag>();
		List<InventoryListResponsePacket.Bag> NonUseItemList = new List<InventoryListResponsePacket.Bag>();

		// ソートフィルター設定
		ItemSortFilterWindow.SortFilterSettings settings = m_bagSortFilterSettings;

		// Only the bag branch excludes equipped items in this first pass, using the manager's
		// equipped list.
		if (isBagList)
		{
			foreach (var item in mane.bagList)
			{
				// 作成するアップグレード対象のアイテムは除外。
				if (item.itemUniqueNo == mane.upgradeTargetItem.itemUniqueNo)
				{
					continue;
				}

				// @NOTE 装備中のアイテム素材フォレダも取り除く。
				if (mane.m_EquipAllItemList.FindIndex(check => (check.itemUniqueNo == item.itemUniqueNo)) >= 0)
				{
					// Equipped items are skipped.
					continue;
				}

				UseItemList.Add(item);
			}

			settings = m_bagSortFilterSettings;
		}
		else
		{
			foreach (var item in mane.warehouseList)
			{
				// 作成するアップグレード対象のアイテムは除外。
				if (item.itemUniqueNo == mane.upgradeTargetItem.itemUniqueNo)
				{
					continue;
				}

				UseItemList.Add(item);
			}

			settings = m_garageSortFilterSettings;
		}

		// Each item is tested against several filters in turn; the first failing test skips it.
		for( int i = 0; i < UseItemList.Count; ++i )
		{
			// @NOTE ロック機能がサーバーエラーにより動かなかったので、サーバーではなくクライアント側で対応を行います。
			if (UseItemList[i].locked) continue;

			/// @NOTE もし容量数が0の物(AF系統)が来たらはじく。（本当はサーバー側で精査してほしい）
			int upgExp = GlobalResources.instance.itemData.find(UseItemList[i].itemNo).upgExp;
			// Items granting no upgrade experience cannot serve as material.
			if (mane.m_EquipAllItemList.Contains(UseItemList[i]) || upgExp == 0)
			{
				continue;
			}

			/// @NOTE 素材リストに全数入っているアイテムは除外します。
			int SellItem_Count = SellItem_GetCount(UseItemList[i].itemUniqueNo);
			// If the whole stack is already selected, nothing is left to offer.
			if (SellItem_Count == UseItemList[i].itemCount)
			{
				continue;
			}

			// @NOTE スクロールバーに差し出す素材をカテゴリ判定を行う。
			ItemElement itemElement = GlobalResources.instance.itemData.find(UseItemList[i].itemNo);
			// In sort-filter mode the category is set to -1 so the category match below is
			// bypassed.
			bool isUnique = mane.IsUseNewFilterSort && m_NowCategory == CATEGORY.SORT_FILTER;
			int? Category = isUnique ? -1 : GetCategoryFromItemElementKind(itemElement.itemKind);
			bool isAllCategory = (m_NowCategory == CATEGORY.ALL );

			// Item kinds not in m_CategoryConvert are never listed.
			if( !Category.HasValue )
			{
				continue;
			}

			// UNIQUE keeps only enhancement-stone items, whatever their kind.
			if ( m_NowCategory == CATEGORY.UNIQUE )
			{
				if (!UseItemList[i].itemElement.isEnhanceStoneItem)
				{
					continue;
				}
			}
			else if ( Category.Value != (int)m_NowCategory && !isAllCategory && !(isUnique == true)  )
			{
				// Otherwise the item's category must equal the current one unless ALL or
				// sort-filter mode is active.
				continue;
			}

			// @NOTE トランセンドに関する修正
			// @NOTE EQ以外のものに接続する対策
			if (mane.isEQItemCheck)
			{
				// With the EQ check on, a weapon is kept only when inUpgradeCount is 1 and Exp is
				// 0; for armor the same test applies unless itemsubKind is 4.
				if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
				{
					ItemInfoWeaponResponsePacket wep = mane.m_WeaponUniqueDict[UseItemList[i].itemUniqueNo];

					// This expression skips whenever inUpgradeCount is not 1, or when it is 1 and
					// Exp is non-zero.
					if (wep.Exp != 0 && wep.inUpgradeCount == 1 || wep.inUpgradeCount != 1)
					{
						continue;
					}
				}
				else if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
				{
					// Armor with itemsubKind 4 skips the per-item record lookup.
					if (itemElement.itemsubKind != 4)
					{
						ItemInfoClothingResponsePacket cloth = mane.m_ClothUniqueDict[UseItemList[i].itemUniqueNo];

						if (cloth.Exp != 0 && cloth.inUpgradeCount == 1 || cloth.inUpgradeCount != 1)
						{
							continue;
						}
					}
				}
			}

			// @NOTE レアアイテムを選択不可とする
			if (mane.isRareItemCheck)
			{
				// Rarity 3 or higher is excluded unless it is an enhancement stone, and any
				// arousal or monster type always excludes the item.
				if (itemElement.rare >= 3 && !(UseItemList[i].itemElement.isEnhanceStoneItem) || UseItemList[i].arousal_count > 0 || UseItemList[i].monster_type > 0)
				{
					continue;
				}
				else if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
				{
					ItemInfoWeaponResponsePacket wEquip = mane.m_WeaponUniqueDict[UseItemList[i].itemUniqueNo];
					if (wEquip.element_no > 0)
					{
						continue;
					}

					bool haveZoraga = false;
					// Any non-zero slot entry disqualifies the weapon or armor, as does an element
					// number greater than 0.
					for (int slot = 0; slot < wEquip.slot_item_no.Length; slot++)
					{
						//ゾラーガを装着しているものはアップグレードに使用不可
						//関係ないイヤリングも使用不可に
						if (wEquip.slot_item_no[slot] > 0)
						{
							haveZoraga = true;
							break;
						}
					}

					if (haveZoraga)
					{
						continue;
					}
				}
				else if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
				{
					ItemInfoClothingResponsePacket cEquip = mane.m_ClothUniqueDict[UseItemList[i].itemUniqueNo];
					if (cEquip.element_no > 0)
					{
						continue;
					}

					bool haveZoraga = false;
					for (int slot = 0; slot < cEquip.slot_item_no.Length; slot++)
					{
						if (cEquip.slot_item_no[slot] > 0)
						{
							haveZoraga = true;
							break;
						}
					}

					if (haveZoraga)
					{
						continue;
					}
				}
			}

			// @NOTE ソートフィルターの有効性を確認します。
			if (mane.IsUseNewFilterSort && (m_NowCategory == CATEGORY.SORT_FILTER) && settings.isEnableItemKindFilter(itemElement) == false)
			{ 
				// In sort-filter mode items whose kind fails the saved filter are dropped.
				continue; 
			}

			// 作成した強化素材一覧に入れる。
			m_CurrentItemList.Add(UseItemList[i]);
		}


		// @NOTE 並び順処理修正により、ソートフィルターの並び順が適用されない不具合に対処
		//　　　ソートフィルターを適応したら、直接、ここでソートします。
		if (mane.IsUseNewFilterSort && (m_NowCategory == CATEGORY.SORT_FILTER))
		{
			// The filtered list is wrapped into SortItemInfo records so ExecFilterSort can reorder
			// it; the original Bag travels in metaData.
			List<SortFilterUtil.SortItemInfo> sortItemList = new List<SortFilterUtil.SortItemInfo>();

			// .ソートされるデータに、フィルター適応準備します。
			foreach (InventoryListResponsePacket.Bag bg in m_CurrentItemList)
			{
				sortItemList.Add(new SortFilterUtil.SortItemInfo(bg.index, bg.itemElement, bg));
			}

			// ゲット　アイテムコードリスト
			SortFilterUtil.ExecFilterSort(ref sortItemList, settings);

			// ソートしたリストを再生成します
			m_CurrentItemList.Clear();

			// 保存されたデータにから、リスト再生成します
			foreach (var item in sortItemList)
			{
				// Entries whose metaData is not a Bag are dropped when the list is rebuilt.
				var Bag = item.metaData as InventoryListResponsePacket.Bag?;

				if (Bag.HasValue)
				{
					m_CurrentItemList.Add(Bag.Value);
				}
			}

			// MEMO:上位ソート有効化の場合、「経験値降順」ソートが最下位単独になっているため、条件分岐します
			if (settings.SortMode == ItemSortFilterWindow.SortFilterSettings.SortKind.None)
			{
				// With no sort mode chosen, the default order by experience is applied; otherwise
				// the filter's order is kept.
				SortUpgExp();
			}

			// ボタンのラベルを更新する
			m_PullDownListButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(settings);
		}
		else
		{
			// @NOTE アップグレードするために入る素材ソートとしては、経験値の降順にソートするのが妥当ですが、
			//		新たに項目を追加するのはスペースの関係上厳しいので、このタイミングでソートを行います。

			SortUpgExp();
		}

		// An empty result shows the placeholder; a changed count resizes the scroll space to the
		// new number of items.
		if (m_CurrentItemList.Count <= 0)
		{
			CreateNotExistBar();
		}
		else if (Mathf.Abs(oldCount - m_CurrentItemList.Count) >= 1 || ((oldCount == 0) && (m_CurrentItemList.Count == 1)))
		{
			// The placeholder is removed before resizing so it is not counted as an item bar.
			DestroyNotExistBar();
			m_BagBarList.SetBarSpaceSize("ui/EquipUpgrade/EQUpgradeItemBar", m_CurrentItemList.Count);
		}
	}

	/// <summary>
	/// アイテム種類からカテゴリ番号に変換して返します。
	/// </summary>
	private int? GetCategoryFromItemElementKind(byte _kind)
	{
		// Returns the category of the first entry whose item kind matches; kinds mapped to
		// ASTERISK resolve to ALL, which comes first, so UNIQUE and SORT_FILTER are never
		// returned.
		for (int j = 0; j < m_CategoryConvert.Length; ++j)
		{
			if ((int)m_CategoryConvert[j].itemElemKind == _kind)
			{
				return (int)m_CategoryConvert[j].category;
			}
		}

		return null;
	}

	/// <summary>
	/// 指定のアイテムが何個、強化窓のアイテムリストに入っていままでの数量を算出します。
	/// </summary>
	private int SellItem_GetCount( long _itemUniqueNo )
	{
		// Returns how many units of the given item are selected as material, or 0 if none are.
		int matIndex = m_MaterialItemList.FindIndex(item => (item.itemUniqueNo == _itemUniqueNo));

		if ( matIndex < 0 )
		{
			return 0;
		}
		
		return m_MaterialItemList[matIndex].itemCount;
	}

	/// <summary>
	/// 計算上昇する経験値とそのつど使われる経費を計算します。
	/// </summary>
	public void CalculateExpAndCost()
	{
		// Totals the experience of all materials and sets the display bar, level limits, remaining
		// experience and cost labels; the call order matters because CalcExpToNext uses compareLv
		// and attachedExp set inside UpdateEQUpgradeDispBarExp.
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		// Both sums restart at 0 so removed materials stop counting.
		sumExp = nonCorrectionMaterialExp = 0;
		ItemElement itemElem = null;
		foreach( var mat in m_MaterialItemList )
		{
			itemElem = GlobalResources.instance.itemData.find( mat.itemNo );

			// @NOTE トランセンドの計算
			int plusExp = 0;

			// @NOTE トランセンド基礎計算
			plusExp = itemElem.upgExp * mat.itemCount;

			// @NOTE 補正値がかかっていない総和は、薬による強化値段です。
			nonCorrectionMaterialExp += itemElem.upgExp * mat.itemCount;

			// @NOTE
			// トランセンド　1.5倍
			// 分類のトランセンド　1.25倍
			ItemElement targetItemElem = mane.upgradeTargetItem.itemElement;

			// Example: upgExp 100 × 3 units = 300; the same item number as the target gives
			// FloorToInt(450) = 450, and the same kind and sub-kind gives 375.
			if (mat.itemNo == mane.upgradeTargetItem.itemNo)
			{
				plusExp = Mathf.FloorToInt(plusExp * 1.5f);
			}
			else if (itemElem.itemKind == targetItemElem.itemKind && itemElem.itemsubKind == targetItemElem.itemsubKind)
			{
				// The same-kind bonus applies only when the item number differs, since the branch
				// above is checked first.
				plusExp = Mathf.FloorToInt(plusExp * 1.25f);
			}

			// @NOTE 強化素材によるLvアップ加算。
			if (itemElem.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
			{
				// A weapon also adds a third of its own stored experience plus the level table's
				// exp for its inUpgradeCount, rounded down.
				int overExp = GlobalResources.instance.itemLevelData.find(mane.m_WeaponUniqueDict[mat.itemUniqueNo].inUpgradeCount).exp;
				plusExp += Mathf.FloorToInt((mane.m_WeaponUniqueDict[mat.itemUniqueNo].Exp + overExp) / 3f);
			}
			else if (itemElem.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
			{
				int overExp = GlobalResources.instance.itemLevelData.find(mane.m_ClothUniqueDict[mat.itemUniqueNo].inUpgradeCount).exp;
				plusExp += Mathf.FloorToInt((mane.m_ClothUniqueDict[mat.itemUniqueNo].Exp + overExp) / 3f);
			}

			sumExp += plusExp;
		}

		// 選択した素材を入れた時に、どのくらいの経験値が入るのかBarを作って表示
		UpdateEQUpgradeDispBarExp(sumExp);

		// The price is based on unmodified experience, so multipliers and level bonuses do not
		// raise the cost.
		sumPrice = mane.PriceCalc(nonCorrectionMaterialExp);

		// A missing arousal count is treated as 0 for the rate.
		nextLvExp = CalcExpToNext( mane.upgradeTargetItem.itemNo, mane.upgradeTargetItem.arousal_count != null ? mane.upgradeTargetItem.arousal_count.Value : (byte)0 );
		m_ExpLabel.text = string.Format( StringTable.GetStringTable((StringTable.TableData)1695) , CommonUtil.GetTextOfMoneyAmount( nextLvExp, false ) );

		// 強化費用の表示。所持金が足りない場合は赤色。
		if (sumPrice <= mane.HaveMoney)
		{
			// The cost is shown red when it is more than the money held; the red branch then
			// appends white again.
			m_CostLabel.text = WHITE_COLOR + CommonUtil.GetTextOfMoneyAmount( sumPrice, false ) + " G";
		}
		else
		{
			m_CostLabel.text = RED_COLOR + CommonUtil.GetTextOfMoneyAmount( sumPrice, false ) + " G" + WHITE_COLOR;
		}
	}

	/// <summary>
	/// パネル上のアイテムLv表示関係を上書き更新を行う。
	/// </summary>
	private void UpdateEQUpgradeDispBarExp( long UpgradeExp )
	{
		// Shows the target at the level the given experience would reach, records that level in
		// compareLv and attachedExp, and sets isLvMax.
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		int upgradeLv = 0;
		// The callback runs inside the manager call, so upgradeLv, compareLv and attachedExp hold
		// the reached level before the checks below.
		mane.SetUpgradeItemInfoDispBar( m_DispBar, (int)UpgradeExp,
			( lv, exp ) => { upgradeLv = compareLv = lv; compareLv++; attachedExp = exp; } );

		// Reaching the maximum level alone sets isLvMax for ordinary items; stock-holding items
		// check their stock limit instead.
		if (mane.upgradeTargetItem.itemElement.upgMaxLv <= upgradeLv)
		{
			if ( mane.upgradeTargetItem.itemElement.isAstra )
			{
				ItemAstraStockExpElement stockExp = GlobalResources.instance.itemAstraStockExpData.Find(mane.upgradeTargetItem.itemElement.itemLv );

				if (baseLv == mane.upgradeTargetItem.itemElement.upgMaxLv)
				{
					// At the base maximum, a full stock means no room: exp_max 5000 − Exp 3000 −
					// sumExp 2000 = 0 sets isLvMax.
					isLvMax = stockExp.exp_max - m_DispBar.Exp - sumExp <= 0;
				}
				else
				{
					ItemLevelElement currLv = GlobalResources.instance.itemLevelData.find(baseLv);
					ItemLevelElement maxLv = GlobalResources.instance.itemLevelData.find(mane.upgradeTargetItem.itemElement.upgMaxLv);

					// Works out how much of the selection spills into the stock once the maximum
					// level is reached, using the same formula as CalcExpToNext.
					int maxOverStockExp = Mathf.Max(maxLv.exp - maxLv.needExp - currLv.exp, 0);

					isLvMax = stockExp.exp_max - (sumExp - maxOverStockExp - (maxLv.needExp - m_DispBar.Exp)) <= 0;
				}
			}
			else
			{
				// Non-stock items at the maximum level cannot take more experience.
				isLvMax = true;
			}
		}
		else
		{
			isLvMax = false;
		}
	}

	/// <summary>
	/// コンポーネントがクリックされたときのコールバック。
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// Button GameObject names select the action; any other name is ignored.
		switch (component.name)
		{
			case "BagButton": ClickBagButton(); break;
			case "EquipInfoButton": ClickEquipInfoButton(); break;
			case "BackButton": EQUpgradeWindowManager.inst.ChangeUpgradeSelectWindow(false, true); break;
			case "OKButton": StartCoroutine(ClickDecideButton()); break;
		}
	}

	/// <summary>
	/// バックキー（Backspaceとか）でもとのウィンドウに戻るようにする
	/// </summary>
	public override void OnBackKey()
	{
		// The back key leaves the screen only when no sort-filter window is open.
		if (m_isBackKey)
		{
			EQUpgradeWindowManager.inst.ChangeUpgradeSelectWindow(false, true);
		}
	}

	/// <summary>
	/// カテゴリボタンが押された時に呼びだされます。
	/// </summary>
	private void ClickCategory( CATEGORY cat )
	{
		// Rebuilds the candidate list for the new category and scrolls back to the top before
		// refilling bars.
		m_NowCategory = cat;
		CreateCurrentItemList();
		m_BagBarScrollPanel.ScrollReset();
		UpdateBagPanel( m_BagBarScrollPanel.BarRoot.topIndex );
	}

	/// <summary>
	/// バッグ・倉庫ボタンが押された際に呼ばれるコールバック。
	/// </summary>
	private void ClickBagButton()
	{
		// Toggles between bag and warehouse, updates the button label, then rebuilds the list with
		// the sort settings for the new source.
		isBagList = !isBagList;
		
		if( isBagList )
		{
			m_BagButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1673);
		}
		else
		{
			m_BagButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1674);
		}

		// The scroll is reset before the refill so the bars start at the top of the new list.
		CreateCurrentItemList();
		m_BagBarScrollPanel.ScrollReset();
		UpdateBagPanel( m_BagBarScrollPanel.BarRoot.topIndex );
	}

	/// <summary>
	/// アイテム詳細表示ボタンが押されたときに呼び出されます。
	/// </summary>
	private void ClickEquipInfoButton()
	{
		// Flips detail mode and pushes it to every pooled bar in both lists right away.
		m_EquipInfoStatus = !m_EquipInfoStatus;

		if( m_EquipInfoStatus )
		{
			m_EquipInfoButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1750);
		}
		else
		{
			m_EquipInfoButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1749);
		}

		// Bars filled later copy the flag in their panel update methods.
		foreach(EQUpgradeItemBar bar in m_BagBarList.list)
		{
			bar.SwitchStatusDetail( m_EquipInfoStatus );
		}

		foreach(EQUpgradeItemBar bar in m_MaterialBarList.list)
		{
			bar.SwitchStatusDetail( m_EquipInfoStatus );
		}
	}

	/// <summary>
	/// ウィンドウで選択して強化を決定するボタンを押したときに呼び出されます。
	/// </summary>
	private IEnumerator ClickDecideButton()
	{
		// Wraps ExcecDecide so the OK button can start it as a coroutine.
		yield return ExcecDecide();
	}

	/// <summary>
	/// 強化の確認を行い、問題が有る場合は確認用OKダイアログ  問題が無い場合は強化確認ウィンドウに移行する。
	/// </summary>
	public IEnumerator ExcecDecide()
	{
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		// The price is recomputed here from the unmodified experience rather than read from
		// sumPrice.
		int price = mane.PriceCalc(nonCorrectionMaterialExp);

		// 所持金が足りていれば強化確認ウィンドウへ移行する。
		if (price <= mane.HaveMoney)
		{
			// Enough money: the manager moves to the confirmation window with the cost and the
			// total experience.
			mane.ChangeUpgradeCheckWindow(sumPrice, sumExp);
		}
		else
		{
			// お金足りない
			yield return CreateOKWindow(StringTable.GetStringTable((StringTable.TableData)1707), mane.GetText(EQUpgradeWindowManager.TEXT_KEY.FAIL_MONEY_LOW));
		}
	}

	/// <summary>
	/// ソートフィルタウィンドウを開きます
	/// </summary>
	private void SortFilterClick()
	{
		// Edits the settings that belong to the current source; this window is hidden until the
		// filter window calls back.
		ItemSortFilterWindow.SortFilterSettings tmpSettings = isBagList ? m_bagSortFilterSettings : m_garageSortFilterSettings;
		this.gameObject.SetActive(false);

		// The callback restores visibility and the back key, then applies the returned settings.
		m_isBackKey = false;
		ItemSortFilterWindow.Create((ret) => {
			this.gameObject.SetActive(true);
			m_isBackKey = true;
			ChangeSortFilter(ret);
		}, tmpSettings, SortFilterUtil.ItemSortFilterUI.None);
	}

	/// <summary>
	/// ソートフィルタ設定をおこなって表示を切り替えます
	/// </summary>
	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		// Stores the new settings for the current source only; the other source keeps its own.
		if (isBagList)
		{
			m_bagSortFilterSettings = settings;
		}
		else
		{
			m_garageSortFilterSettings = settings;
		}
		// Applying a filter always switches the view to sort-filter mode before the list is
		// rebuilt.
		m_NowCategory = CATEGORY.SORT_FILTER;
		CreateCurrentItemList();
		UpdateBagPanel(m_BagBarScrollPanel.BarRoot.topIndex);
		m_BagBarScrollPanel.ScrollReset();
	}
	
	/// <summary>
	/// 強化経験値が高い順に並び替えを行います。
	/// </summary>
	private void SortUpgExp()
	{
		// Sorts by upgrade experience from high to low and breaks ties by name in descending
		// order.
		m_CurrentItemList.Sort( (a, b) => 
		{
			int compVal = b.itemElement.upgExp.CompareTo(a.itemElement.upgExp);

			if (compVal == 0)
			{
				// Items with equal experience still get a stable, repeatable order by name.
				compVal = b.itemElement.jpName.CompareTo(a.itemElement.jpName);
			}

			return compVal;
		});
	}

	/// <summary>
	/// OKボタンのついたウィンドウを作る
	/// </summary>
	private IEnumerator CreateOKWindow(string title, string message )
	{
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		// The callback shows this window again unless a bulk upgrade is in progress.
		OkWindowExec okw = OkWindowExec.Create((bool responce) =>
		{
			// レスポンス来たら、EQWindowを表示
			if (!mane.isBulkUpgrade)
			{
				this.gameObject.SetActive(true);
			}
		}, title, message);

		// OKWindowを表示し、それ Active false
		this.gameObject.SetActive(false);
		// Polls once per frame until the dialog deactivates itself, which keeps the calling
		// coroutine waiting.
		while (okw.gameObject.activeSelf)
		{
			yield return null;
		}

		// The dialog is destroyed only after it is inactive, so its callback has already run.
		UnityEngine.Object.DestroyImmediate(okw.gameObject);
	}

	/// <summary>
	/// OKボタンと枠拡張しているウィンドウを作ります。
	/// </summary>
	private IEnumerator CreateOKFrameWindow(System.Action act, string message, string frameMessage)
	{
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		// A modal dialog with a framed message; the caller's action is called on click and is
		// expected to show this window again.
		OKWindowWithFrame okWindow = OKWindowWithFrame.Create(false);
		okWindow.SetModal();
		okWindow.SetMsg(StringTable.GetStringTable((StringTable.TableData)1752), message, frameMessage);
		okWindow.ClickAction = act;

		// OKWindowを表示し、それ Active false
		this.gameObject.SetActive(false);
		// Same wait-then-destroy pattern as CreateOKWindow.
		while (okWindow.gameObject.activeSelf)
		{
			yield return null;
		}

		UnityEngine.Object.DestroyImmediate(okWindow.gameObject);
	}


	//------------------------------------------------------------------------------------
	// フォーカスの処理

	private void SetFocus()
	{
		// コントローラのフォーカス初期化
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		// Both bar lists get move actions from the shared focus component, so scrolling follows
		// controller focus.
		m_BagBarList.SetFocusMoveAction( m_FocusCom );
		m_MaterialBarList.SetFocusMoveAction( m_FocusCom );
	}

	/// <summary>
	/// フォーカスの状態を更新します
	/// </summary>
	private void UpdateFocus()
	{
		// Rebuilt on every WindowUpdate because bars are created and destroyed; the links connect
		// the list edges to the bag button and OK button.
		m_FocusCom.SetParts(GetFocusObjList(), true);
		m_FocusCom.ResetItemLinkElem();
		m_BagBarList.SetFocusLink( m_FocusCom, m_BagButtonLabel.transform.parent.gameObject, m_OKButton.gameObject );
		m_MaterialBarList.SetFocusLink(m_FocusCom, m_BagButtonLabel.transform.parent.gameObject, m_OKButton.gameObject );
	}

	/// <summary>
	/// フォーカスのオブジェクトリストを取得
	/// </summary>
	/// <returns>フォーカスのオブジェクトリスト</returns>
	private List<GameObject> GetFocusObjList()
	{
		// The order runs from the top of the screen down, which sets the controller navigation
		// sequence.
		List<GameObject> objList = new List<GameObject>();

		// 一番上
		objList.Add(m_BagButtonLabel.transform.parent.gameObject);

		// The pull-down field is used here without a null check, unlike in Start and SetText.
		objList.AddRange(m_PullDownListButton.GetFocusObjList());

		objList.Add(m_EquipInfoButtonLabel.transform.parent.gameObject);

		// バッグ
		objList.AddRange(m_BagBarList.GetFocusList());

		objList.AddRange(m_MaterialBarList.GetFocusList());
		objList.Add(m_OKButton.gameObject);
		objList.Add(m_BackButtonLabel.transform.parent.gameObject);

		return objList;
	}
}
