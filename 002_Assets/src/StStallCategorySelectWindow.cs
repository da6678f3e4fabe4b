/*
 * Drives the category search panel of the street stall buy screen. Four pop-up lists pick a main
 * category, a sub category, an equip level range and an item rank, and the search button copies
 * those choices into StreetStallManager before changing screens. Awake builds the sub-category
 * tables, the level ranges and the focus components. Start then fills the texts, spawns the bars
 * through ScrollBarPanel and hands those bars to the focus components, so Awake must run first.
 * m_OpenState records the one expanded list, and each list button click toggles the needed tweens
 * and swaps focus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カテゴリ指定ウィンドウ
/// </summary>
public class StStallCategorySelectWindow : UiPanelControl
{
	/// <summary> メインカテゴリー最小最大選択リスト</summary>
	private struct MinMaxSet
	{
		/// <summary>
		/// Inclusive level bounds of one equip level entry. When min equals max the entry is a
		/// single level: it is labeled with the WHO_LV text, and SearchClick sends it as 0 to max.
		/// </summary>
		public int min;
		public int max;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="min">最小値</param>
		/// <param name="max">最大値</param>
		public MinMaxSet(int min, int max)
		{
			this.min = min;
			this.max = max;
		}
	}

	/// <summary> メインカテゴリー選択肢 </summary>
	private enum MAIN_SELECT
	{
		/// <summary>
		/// These numbers serve as bar CatNo values and as keys of m_SubCatList and
		/// m_MainCatTextDict. SearchClick casts them through byte into ItemElementBase.NewItemKind,
		/// and Enum.GetValues lists them in numeric order, which sets the order of the main bars.
		/// </summary>
		USE = 1, //!< 使用アイテム
		WEAPON = 2, //!< 武器
		ARMOR = 3, //!< 防具
		COLLECT = 4, //!< 収集アイテム
		/// <summary>
		/// The avatar categories never enable the level and rank buttons, because isEQLvButton and
		/// both button click guards accept only WEAPON and ARMOR.
		/// </summary>
		AVA_WEAPON = 6, //!< アバター武器
		AVA_ARMOR = 7, //!< アバター防具
	}

	/// <summary> サブカテゴリー使用アイテム </summary>
	private enum SUB_SEL_USE
	{
		ALL = 0, //!< 全て
	}

	/// <summary> サブカテゴリー武器選択肢 </summary>
	private enum SUB_SEL_WEAPON
	{
		/// <summary>
		/// ALL must stay 0. BarClick selects m_SubCatList[main][0], which is ALL only because
		/// Enum.GetValues sorts by value, and both button guards test the sub value against 0.
		/// </summary>
		ALL = 0, //!< 全て
		SHORT_SWORD = 1, //!<短剣
		SWORD = 2, //!<片手剣
		TWO_HAND_SWORD = 3, //!<両手剣
		BLUNT = 4, //!< 鈍器
		AX = 5, //!< 斧
		GUN = 6, //!< 銃
		TWO_HAND_BOW = 7, //!< 両手弓	star5
		CANE = 8, //!< 杖	star6
		/// <summary>
		/// Enum.GetValues yields these by value, not by declaration, so the weapon list runs 0 to
		/// 8, then 10, 13, 14, 18, 19, with KNUCKLE placed after SPEAR. SetText looks each value up
		/// in weaponCategoryData for its label.
		/// </summary>
		TWO_HAND_GUN = 10, //<! 両手銃 star16
		KNUCKLE = 18, //<! 格闘 star12
		TWO_HAND_SPEAR = 13, //<! 槍(両手) star22
		SPEAR = 14, //<! 槍(片手) star23
		ONE_HAND_CANE = 19, //<! 杖(片手) star13
	}
	/// <summary> サブカテゴリー防具 </summary>
	private enum SUB_SEL_ARMOR
	{
		ALL = 0, //!< 全て
		HEAD = 1, //!< 頭
		TOP = 2, //!< 胴
		BOTTOM = 3, //!< 腕
		ACCE = 4, //!< アクセサリ
		/// <summary>
		/// SHIELD is 52, which still fits the byte casts in isEQLvButton and SearchClick.
		/// isEQLvButton returns false for it, so level and rank stay disabled for shields.
		/// </summary>
		SHIELD = 52, //!< 盾
	}

	/// <summary> 収集アイテム </summary>
	private enum SUB_SEL_COLLECT
	{
		ALL = 0, //!< 全て
	}

	/// <summary> サブカテゴリーアバター武器選択肢 </summary>
	private enum SUB_SEL_AVA_WEAPON
	{
		/// <summary>
		/// These numbers match SUB_SEL_WEAPON one for one, and SetText takes their labels from the
		/// same weapon category data.
		/// </summary>
		ALL = 0, //!< 全て
		SHORT_SWORD = 1, //!<短剣
		SWORD = 2, //!<片手剣
		TWO_HAND_SWORD = 3, //!<両手剣
		BLUNT = 4, //!< 鈍器
		AX = 5, //!< 斧
		GUN = 6, //!< 銃
		TWO_HAND_BOW = 7, //!< 両手弓	star5
		CANE = 8, //!< 杖	star6
		TWO_HAND_GUN = 10, //<! 両手銃 star16
		KNUCKLE = 18, //<! 格闘 star12
		TWO_HAND_SPEAR = 13, //<! 槍(両手) star22
		SPEAR = 14, //<! 槍(片手) star23
		ONE_HAND_CANE = 19, //<! 杖(片手) star13
	}
	/// <summary> サブカテゴリーアバター防具 </summary>
	private enum SUB_SEL_AVA_ARMOR
	{
		ALL = 0, //!< 全て
		HEAD = 1, //!< 頭
		TOP = 2, //!< 胴
		BOTTOM = 3, //!< 腕
		ACCE = 4, //!< アクセサリ
		SHIELD = 52, //!< 盾
	}

	/// <summary> 画面の開き具合</summary>
	private enum OPEN_STATE
	{
		/// <summary>
		/// Tells which pop-up list is expanded, and CLOSE means none. When one list opens, the
		/// click handlers toggle any other open list shut, so at most one is open at a time.
		/// </summary>
		MAIN,
		SUB,
		EquipLv, //!< 装備Lv
		ITEM_RANK, //!<アイテムランク
		CLOSE,
	}

	//Unity側で指定するバーの親
	[SerializeField] private ScrollBarPanel m_MainCatBarPanel;
	/// <summary>
	/// Holds a pool of bars sized for the longest sub-category list. CreateSubBar relabels, shows
	/// and hides them whenever the main category changes.
	/// </summary>
	[SerializeField] private ScrollBarPanel m_SubCatBarPanel;

	//各ラベル
	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_BackButtonLabel;
	[SerializeField] private UILabel m_SearchButtonLabel;
	[SerializeField] private UILabel m_MainCatNameLabel;
	[SerializeField] private UILabel m_SubCatNameLabel;
	[SerializeField] private UILabel m_MainCatLabel;
	[SerializeField] private UILabel m_SubCatLabel;
	
	//Unity側で指定するカテゴリ選択肢
	[SerializeField] private TweenScale m_MainTwScl;
	/// <summary>
	/// Each list root is scaled to 0.001 to collapse it, and Toggle runs its scale tween open or
	/// shut.
	/// </summary>
	[SerializeField] private TweenScale m_SubTwScl;

	//カテゴリの各ラベル
	private CompactDictionary<MAIN_SELECT, string> m_MainCatTextDict;
	/// <summary>
	/// The outer key is the main category and the inner key is the raw sub-category number. SetText
	/// fills it once, and it supplies both the bar labels and the label of the selected value.
	/// </summary>
	private CompactDictionary<MAIN_SELECT, CompactDictionary<int, string>> m_SubCatTextDict;

	//各カテゴリのバーのリスト
	private List<StStallCatBar> m_MainBarList;
	/// <summary>
	/// This is a fixed pool sized in CreateBar. CreateSubBar never adds or removes bars here; it
	/// only relabels, shows and hides them.
	/// </summary>
	private List<StStallCatBar> m_SubBarList;
	//装備Lvリスト
	private List<StStallCatBar> m_LvCatBarList;
	//アイテムランクリスト
	private List<StStallCatBar> m_ItemRankBarList;

	//各カテゴリのサブの組み合わせ
	private CompactDictionary<int, List<int>> m_SubCatList;

	//属性的ななんか
	private OPEN_STATE m_OpenState; //!< 画面の開き具合
	/// <summary>
	/// Decides which sub list CreateSubBar shows and, together with m_SubSelect, whether level and
	/// rank can be set.
	/// </summary>
	private MAIN_SELECT m_MainSelect; //!< 表示しているメインカテゴリー
	/// <summary>
	/// Holds a raw value from the sub enum that belongs to m_MainSelect, where 0 is ALL in every
	/// one of them.
	/// </summary>
	private int m_SubSelect; //!< 表示しているサブカテゴリー

	//装備Lv関連
	/// <summary> 装備Lvボタン </summary>
	[SerializeField] UIButton m_EquipLvButton;
	/// <summary> 装備Lvラベル </summary>
	[SerializeField] private UILabel m_EquipLvLabel;
	/// <summary>  装備Lv検索値ボタンラベル</summary>
	[SerializeField] private UILabel m_EquipLvButtonLabel;
	/// <summary>  装備Lv検索値リストスクロールパネル</summary>
	[SerializeField] private ScrollBarPanel m_EquipLvPanel;
	/// <summary>  装備Lv検索値変更トゥイーン</summary>
	[SerializeField] private TweenScale m_EquipLvTwScl;
	/// <summary>  装備Lv検索リスト</summary>
	private List<MinMaxSet> m_MinMaxLvList;
	/// <summary>  装備Lv検索値現在選択しているもの</summary>
	private MinMaxSet m_NowMinMax;
	/*---アイテムランク関連---*/
	/// <summary> アイテムランクボタン </summary>
	[SerializeField] UIButton m_ItemRankButton;
	/// <summary> アイテムランクラベル </summary>
	[SerializeField] private UILabel m_ItemRankLabel;
	/// <summary> アイテムランクボタンラベル </summary>
	[SerializeField] private UILabel m_ItemRankButtonLabel;
	/// <summary> アイテムランクリストスクロールパネル </summary>
	[SerializeField] private ScrollBarPanel m_ItemRankPanel;
	/// <summary>  アイテムランク変更トゥイーン</summary>
	[SerializeField] private TweenScale m_ItemRankTwScl;
	/// <summary> アイテムランク現在選択しているもの </summary>
	private int m_NowItemRank;

	/// <summary> ブロックするコライダー </summary>
	[SerializeField] private BoxCollider m_ModalCol;

	/// <summary> カテゴリフォーカス </summary>
	private UIFocusableComponent m_MainFocus;
	/// <summary> メインカテゴリフォーカス </summary>
	private UIFocusableComponent m_MainCatFocus;
	/// <summary> サブカテゴリフォーカス </summary>
	private UIFocusableComponent m_SubCatFocus;
	/// <summary> 装備Lvフォーカス </summary>
	private UIFocusableComponent m_LvCatFocus;
	/// <summary> アイテムランクフォーカス </summary>
	private UIFocusableComponent m_ItemRankFocus;

	/// <summary>
	/// 初期化関数
	/// </summary>
	protected override void Awake()
	{
		// The collections are built here rather than in Start because OnEnable, which Unity runs
		// between Awake and Start, calls CreateSubBar and reads m_SubBarList and m_SubCatList.
		base.Awake();
		m_MainSelect = MAIN_SELECT.USE;
		m_SubSelect = 0;
		m_MainCatTextDict = new CompactDictionary<MAIN_SELECT, string>(); ;
		m_SubCatList = new CompactDictionary<int, List<int>>();
		m_MainBarList = new List<StStallCatBar>();
		m_SubBarList = new List<StStallCatBar>();
		m_LvCatBarList = new List<StStallCatBar>();
		m_ItemRankBarList = new List<StStallCatBar>();
		m_SubCatTextDict = new CompactDictionary<MAIN_SELECT,
			CompactDictionary<int, string>>();
		m_OpenState = OPEN_STATE.CLOSE;
		m_MinMaxLvList = new List<MinMaxSet>();

		//各サブリスト、カテゴリ列挙内容を格納
		foreach (MAIN_SELECT mainSel in System.Enum.GetValues(typeof(MAIN_SELECT)))
		{
			// Every main category first gets an empty sub list and an empty text table, so the
			// per-enum loops below and SetText can index them directly.
			m_SubCatList.Add((int)mainSel, new List<int>());
			m_SubCatTextDict.Add(mainSel, new CompactDictionary<int, string>());
		}
		foreach (SUB_SEL_USE subSel in System.Enum.GetValues(
			typeof(SUB_SEL_USE)))
		{
			m_SubCatList[(int)MAIN_SELECT.USE].Add((int)subSel);
		}
		foreach (SUB_SEL_WEAPON subSel in System.Enum.GetValues(
			typeof(SUB_SEL_WEAPON)))
		{
			m_SubCatList[(int)MAIN_SELECT.WEAPON].Add((int)subSel);
		}
		foreach (SUB_SEL_ARMOR subSel in System.Enum.GetValues(
			typeof(SUB_SEL_ARMOR)))
		{
			m_SubCatList[(int)MAIN_SELECT.ARMOR].Add((int)subSel);
		}
		foreach (SUB_SEL_COLLECT subSel in System.Enum.GetValues(
			typeof(SUB_SEL_COLLECT)))
		{
			m_SubCatList[(int)MAIN_SELECT.COLLECT].Add((int)subSel);
		}
		foreach (SUB_SEL_AVA_WEAPON subSel in System.Enum.GetValues(
			typeof(SUB_SEL_AVA_WEAPON)))
		{
			m_SubCatList[(int)MAIN_SELECT.AVA_WEAPON].Add((int)subSel);
		}
		foreach (SUB_SEL_AVA_ARMOR subSel in System.Enum.GetValues(
			typeof(SUB_SEL_AVA_ARMOR)))
		{
			m_SubCatList[(int)MAIN_SELECT.AVA_ARMOR].Add((int)subSel);
		}
		/*---装備Lv・アイテムランク---*/
		//装備Lv
		ConstElement stepElement = GlobalResources.instance.constData.Find(
			GameConstants.AUCTION_SEARCH_EQUIP_LV_SETTING); 
		// These fallback values apply when the constant entry is missing: ranges of 5 levels up to
		// 100.
		int DEFAULT_LV_STEP = 5;		//!< 装備制限Lv個別リストのデフォルトステップ値
		int DEFAULT_LV_MAX_STEP = 100;	//!< 装備制限Lvリストのデフォルト最大値

		int addLv = 0;	//!< 個別で追加（検索用に20以下とか追加）

		if (stepElement != null)
		{
			// The constant's value array is read as the maximum, then the step, then an optional
			// extra cap. int.Parse throws on text that is not a number.
			DEFAULT_LV_MAX_STEP = int.Parse(stepElement.value[0]);
			DEFAULT_LV_STEP = int.Parse(stepElement.value[1]);
			addLv = string.IsNullOrEmpty(stepElement.value[2]) ? 0 : int.Parse(stepElement.value[2]);
		}

		if (addLv != 0) {
			// A nonzero extra cap becomes a single-level entry placed first; for example, 20 gives
			// (20,20).
			m_MinMaxLvList.Add(new MinMaxSet(addLv, addLv));
		}
		// The loop starts at the extra cap, so the ranges continue above it. With the defaults
		// this gives 1~5, 6~10, up to 96~100, twenty entries. With an extra cap of 20 the list
		// becomes (20,20), then 21~25 up to 96~100, seventeen entries.
		for (int ss = addLv; ss < DEFAULT_LV_MAX_STEP; ss += DEFAULT_LV_STEP)
		{
			m_MinMaxLvList.Add(new MinMaxSet(ss + 1, ss + DEFAULT_LV_STEP));
		}

		//モーダルコライダーを画面いっぱいにする
		m_ModalCol.center = new Vector3(0, 0, -100);
		m_ModalCol.size = new Vector3(GameSystemBase.UIRootWidth,
			GameSystemBase.UIRootHeight, 1);
		// It starts disabled. The four list button handlers enable it, and ScaleAnimationFinish
		// disables it again.
		m_ModalCol.enabled = false;
		//フォーカスをセットしておく
		SetFocus();
	}

	private void Start()
	{
		//テキストをセットしておく
		SetText();
		//コールバック化＆親要素をスクロールビューのほうに置いていて、
		//タップ判定がスクロールに邪魔されているので処理分けしておく
		m_EquipLvButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_ItemRankButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		//カテゴリバーを開閉する瞬間はタップ不能にしておきたい
		m_MainTwScl.enabled = false;
		m_SubTwScl.enabled = false;
		m_EquipLvTwScl.enabled = false;
		m_ItemRankTwScl.enabled = false;
		
		//各カテゴリバーを生成する
		CreateBar();
		CreateSubBar();
		
		//フォーカスに表示・上下左右の判定に使うオブジェクトリストをセットしておく
		m_MainCatFocus.SetParts(GetMainCatFocusObjList(), true);
		m_SubCatFocus.SetParts(GetSubCatFocusObjList(), true);
		m_LvCatFocus.SetParts(GetLvCatFocusObjList(), true);
		m_ItemRankFocus.SetParts(GetItemRankFocusObjList(), true);
	}

	private void SetText()
	{
		StreetStallManager inst = StreetStallManager.inst;
		//メインのラベルセット
		m_TitleLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.BCS_CAT);
		m_BackButtonLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.BACK);
		m_SearchButtonLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.BCS_SEARCH);
		m_MainCatNameLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.BCS_MAIN_CAT);
		m_SubCatNameLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.BCS_SUB_CAT);
		// These initial labels match the defaults set in Awake: USE as the main category and ALL
		// as the sub category.
		m_MainCatLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.BCS_USE);
		m_SubCatLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.BCS_ALL);

		//メイン・サブ部分のラベルセット
		m_MainCatTextDict[MAIN_SELECT.USE] = inst.GetText(StreetStallManager.TEXT_KEY.BCS_USE);
		m_MainCatTextDict[MAIN_SELECT.WEAPON] = inst.GetText(StreetStallManager.TEXT_KEY.BCS_WEAPON);
		m_MainCatTextDict[MAIN_SELECT.ARMOR] = inst.GetText(StreetStallManager.TEXT_KEY.BCS_ARMOR);
		m_MainCatTextDict[MAIN_SELECT.COLLECT] = inst.GetText(StreetStallManager.TEXT_KEY.BCS_COLLECT);
		m_MainCatTextDict[MAIN_SELECT.AVA_WEAPON] = inst.GetText(StreetStallManager.TEXT_KEY.BCS_AVA_WEAPON);
		m_MainCatTextDict[MAIN_SELECT.AVA_ARMOR] = inst.GetText(StreetStallManager.TEXT_KEY.BCS_AVA_ARMOR);
		//カテゴリ使用アイテム
		m_SubCatTextDict[MAIN_SELECT.USE].Add((int)SUB_SEL_USE.ALL, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ALL));
		//カテゴリー武器
		m_SubCatTextDict[MAIN_SELECT.WEAPON].Add((int)SUB_SEL_WEAPON.ALL, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ALL));
		foreach (SUB_SEL_WEAPON subSel in System.Enum.GetValues(
			typeof(SUB_SEL_WEAPON)))
		{
			if (subSel != SUB_SEL_WEAPON.ALL)
			{
				// Each non-ALL weapon value takes its label from the weapon category data entry
				// with the same number.
				m_SubCatTextDict[MAIN_SELECT.WEAPON].Add((int)subSel,
					GlobalResources.instance.weaponCategoryData.find((int)subSel).weaponCategoryName);
			}
		}
		//カテゴリ防具
		m_SubCatTextDict[MAIN_SELECT.ARMOR].Add((int)SUB_SEL_ARMOR.ALL, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ALL));
		m_SubCatTextDict[MAIN_SELECT.ARMOR].Add((int)SUB_SEL_ARMOR.HEAD, inst.GetText(StreetStallManager.TEXT_KEY.BCS_HEAD));
		m_SubCatTextDict[MAIN_SELECT.ARMOR].Add((int)SUB_SEL_ARMOR.TOP, inst.GetText(StreetStallManager.TEXT_KEY.BCS_TOP));
		m_SubCatTextDict[MAIN_SELECT.ARMOR].Add((int)SUB_SEL_ARMOR.BOTTOM, inst.GetText(StreetStallManager.TEXT_KEY.BCS_BOTTOM));
		m_SubCatTextDict[MAIN_SELECT.ARMOR].Add((int)SUB_SEL_ARMOR.ACCE, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ACCESSARY));
		m_SubCatTextDict[MAIN_SELECT.ARMOR].Add((int)SUB_SEL_ARMOR.SHIELD, StringTable.GetStringTable(StringTable.TableData.SHIELD));
		//カテゴリ収集アイテム
		m_SubCatTextDict[MAIN_SELECT.COLLECT].Add((int)SUB_SEL_COLLECT.ALL, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ALL));
		//カテゴリーアバター武器
		m_SubCatTextDict[MAIN_SELECT.AVA_WEAPON].Add((int)SUB_SEL_AVA_WEAPON.ALL, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ALL));
		// The loop variable is typed SUB_SEL_WEAPON while the values come from SUB_SEL_AVA_WEAPON.
		// foreach converts each value, and both enums carry the same numbers, so the keys match
		// m_SubCatList.
		foreach (SUB_SEL_WEAPON subSel in System.Enum.GetValues(
			typeof(SUB_SEL_AVA_WEAPON)))
		{
			if (subSel != SUB_SEL_WEAPON.ALL)
			{
				m_SubCatTextDict[MAIN_SELECT.AVA_WEAPON].Add((int)subSel,
					GlobalResources.instance.weaponCategoryData.find((int)subSel).weaponCategoryName);
			}
		}
		//カテゴリアバター防具
		m_SubCatTextDict[MAIN_SELECT.AVA_ARMOR].Add((int)SUB_SEL_AVA_ARMOR.ALL, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ALL));
		m_SubCatTextDict[MAIN_SELECT.AVA_ARMOR].Add((int)SUB_SEL_AVA_ARMOR.HEAD, inst.GetText(StreetStallManager.TEXT_KEY.BCS_HEAD));
		m_SubCatTextDict[MAIN_SELECT.AVA_ARMOR].Add((int)SUB_SEL_AVA_ARMOR.TOP, inst.GetText(StreetStallManager.TEXT_KEY.BCS_TOP));
		m_SubCatTextDict[MAIN_SELECT.AVA_ARMOR].Add((int)SUB_SEL_AVA_ARMOR.BOTTOM, inst.GetText(StreetStallManager.TEXT_KEY.BCS_BOTTOM));
		m_SubCatTextDict[MAIN_SELECT.AVA_ARMOR].Add((int)SUB_SEL_AVA_ARMOR.ACCE, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ACCESSARY));
		m_SubCatTextDict[MAIN_SELECT.AVA_ARMOR].Add((int)SUB_SEL_AVA_ARMOR.SHIELD, StringTable.GetStringTable(StringTable.TableData.SHIELD));

		//装備Lv
		m_EquipLvLabel.text = StringTable.GetStringTable(StringTable.TableData.SALEWINDOW_EQLV);
		//アイテムランク
		m_ItemRankLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_RANK);
	}

	/// <summary>
	/// 各バーを生成する
	/// </summary>
	private void CreateBar()
	{
		//メインバーの生成
		Array mainCatS = Enum.GetValues(typeof(MAIN_SELECT));
		// There is one bar per MAIN_SELECT value, in GetValues order. idx indexes that array, so
		// CatNo holds the category number (1, 2, 3, 4, 6, 7), not the bar position.
		m_MainCatBarPanel.CreateAndSetBar<StStallCatBar>(
			(bar, idx) =>
			{
				bar.CatNo = (int)mainCatS.GetValue(idx);
				bar.MyActive = true;
				bar.Label.text = m_MainCatTextDict[(MAIN_SELECT)bar.CatNo];
			},
			(list) =>
			{
				m_MainBarList = list;
			},
			mainCatS.Length,
			"ui/StreetStall/StStallCategorySelectBar", this);
		//トゥイーンを初期化しておく
		m_MainTwScl.gameObject.transform.localScale =
			new Vector3(0.001f, 0.001f, 0.001f);
		
		// The sub pool is sized to the longest sub list, which is 14 for weapons (ALL plus 13
		// kinds), so every main category fits in it.
		int maxNum = 0;
		foreach (List<int> midList in m_SubCatList.Values)
		{
			if (maxNum < midList.Count)
			{
				maxNum = midList.Count;
			}
		}

		//サブカテゴリの生成
		m_SubCatBarPanel.CreateAndSetBar<StStallCatBar>(
			(bar, idx) =>
			{
				// This sets only a placeholder number and text. CreateSubBar overwrites CatNo and
				// the label once the pool exists.
				bar.CatNo = 1000;
				bar.MyActive = true;
				bar.Label.text = StringTable.GetStringTable(StringTable.TableData.PLSEL);
			},
			(list) =>
			{
				m_SubBarList = list;
			},
			maxNum,
		"ui/StreetStall/StStallCategorySelectBar", this);

		//装備LvバーParent生成
		m_EquipLvPanel.CreateAndSetBar<StStallCatBar>(
			(bar, idx) =>
			{
				// Bar 0 is the no-selection entry, and bar idx shows m_MinMaxLvList[idx - 1]. That
				// is why the count is the list size plus one, and CatNo keeps idx for BarClick.
				if (idx == 0)//初期値
				{
					bar.Label.text = StringTable.GetStringTable(StringTable.TableData.PLSEL);
				}
				else
				{
					MinMaxSet setData = m_MinMaxLvList[idx - 1];
					if (setData.min == setData.max)
					{
						bar.Label.text =
							string.Format(string.Format(StringTable.GetStringTable(
							StringTable.TableData.WHO_LV), setData.max));
					}
					else
					{
						// A range entry reads like 6~10.
						bar.Label.text = string.Format("{0}~{1}",
							setData.min, setData.max);
					}
				}
				bar.CatNo = idx;
			},
			(list) =>
			{
				m_LvCatBarList = list;
			},
			m_MinMaxLvList.Count + 1,
		"ui/StreetStall/StStallCategorySelectBar", this);
		//装備Lvボタンラベル
		m_EquipLvButtonLabel.text = StringTable.GetStringTable(
			StringTable.TableData.NOTHING);
		// The button starts disabled because the initial main category is USE.
		EQLvButtonOnOff(false);

		// Bar 0 is the placeholder, bars 1 to maxRank use the RANK_LEGENDARY_PLUS text, and one
		// extra bar uses the _OTHER format. That makes maxRank + 2 = 12 bars.
		int maxRank = 10;

		//アイテムランクバーParent生成
		m_ItemRankPanel.CreateAndSetBar<StStallCatBar>(
			(bar, idx) =>
			{
				if (idx == 0)//初期値
				{
					bar.Label.text = StringTable.GetStringTable(StringTable.TableData.PLSEL);
				}
				else if (idx > maxRank)
				{
					// Only idx 11 reaches this branch, and it is formatted into the _OTHER text.
					bar.Label.text = string.Format(StringTable.GetStringTable(
						StringTable.TableData.RANK_LEGENDARY_PLUS_OTHER), idx);
				}
				else
				{
					string rankText = StringTable.GetStringTable(StringTable.TableData.RANK_LEGENDARY_PLUS); 
					// Rank 1 shows the bare text, and ranks 2 to 10 append their number.
					rankText += idx == 1 ? string.Empty : idx.ToString();
					bar.Label.text = rankText;
				}
				// BarClick stores this CatNo in m_NowItemRank when the bar is picked, so 0 means
				// no rank filter.
				bar.CatNo = idx;
			},
			(list) =>
			{
				m_ItemRankBarList = list;
			},
			maxRank + 2,
			"ui/StreetStall/StStallCategorySelectBar", this);
		//アイテムランクボタンラベル
		m_ItemRankButtonLabel.text = StringTable.GetStringTable(
			StringTable.TableData.NOTHING);
		ItemRankButtonOnOff(false);
	}

	/// <summary>
	/// サブバーを生成する
	/// </summary>
	private void CreateSubBar()
	{
		// Returns while the pool is empty, as on the OnEnable call that precedes Start.
		if (m_SubBarList.Count == 0)
		{
			return;
		}
		// サブバーを生成
		int idxMax = 0;
		foreach (var bar in m_SubBarList)
		{
			// Bars beyond the current main category's sub count are hidden. ARMOR, for example,
			// has 6 entries, so bars 6 to 13 are hidden.
			if (idxMax < this.m_SubCatList[(int)m_MainSelect].Count)
			{
				bar.MyActive = true;
				CommonUtilBase.SetActiveRecursively(
					bar.gameObject, true);
				// CatNo gets the sub number, not the position, so BarClick copies it straight into
				// m_SubSelect.
				bar.CatNo = this.m_SubCatList[(int)m_MainSelect][idxMax];
				int catNo = m_SubCatList[(int)m_MainSelect][idxMax];
				bar.Label.text = m_SubCatTextDict[m_MainSelect][catNo];
				// Visible bars get their full scale and z 0 back.
				bar.transform.localScale = new Vector3(1, 1, 1);
				bar.transform.localPosition = new Vector3(
					bar.transform.localPosition.x,
					bar.transform.localPosition.y,
					0);
			}
			else
			{
				bar.transform.localScale = new Vector3(1, 1, 1);
				bar.MyActive = false;
				CommonUtilBase.SetActiveRecursively(
					bar.gameObject, false);
			}
			idxMax++;
		}
		//Barのスクロール位置を先頭にしておく
		this.m_SubCatBarPanel.ScrollReset(false);
		//トゥイーンを初期化しておく
		this.m_SubTwScl.gameObject.transform.localScale =
			new Vector3(0.001f, 0.001f, 0.001f);
	}

	/// <summary>
	/// Click時に飛ぶ
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// Clicks are dispatched by GameObject name, so object names must match these strings
		// exactly, and any other name is ignored.
		switch (component.name)
		{
		case "MainCategoryListButton":
			this.MainCatClick();
			break;
		case "SubCategoryListButton":
			this.SubCatClick();
			break;
		case "EquipLvListButton":
			this.EquipLvButtonClick();
			break;
		case "ItemRankListButton":
			this.ItemRankButtonClick();
			break;
		// Every bar of all four lists carries this name, so BarClick tells them apart through
		// m_OpenState.
		case "StStallCategorySelectBar":
			this.BarClick(component);
			break;
		case "SearchButton":
			this.SearchClick();
			break;
		case "BackButton":
			// Performs the same action as the Android back key in OnBackKey.
			StreetStallManager.inst.ChangeBuySearchSelect();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// アンドロイドのバックキーで動作する処理
	/// </summary>
	public override void OnBackKey()
	{
		StreetStallManager.inst.ChangeBuySearchSelect();
	}

	/// <summary>
	/// MainCategoryListButtonが押された際の処理
	/// </summary>
	private void MainCatClick()
	{
		// Ignores the click while the modal collider is enabled, which means a list tween is still
		// in progress.
		if (m_ModalCol.enabled == true) { return; }
		// Every branch toggles the main list. Coming from another open list, it also toggles that
		// list shut and moves focus to the main list. Coming from MAIN, it just closes the list.
		switch (m_OpenState)
		{
		case OPEN_STATE.MAIN:
			m_MainTwScl.Toggle();
			m_OpenState = OPEN_STATE.CLOSE;
			m_MainCatFocus.enabled = false;
			break;
		case OPEN_STATE.SUB:
			m_MainTwScl.Toggle();
			m_OpenState = OPEN_STATE.MAIN;
			m_SubTwScl.Toggle();
			m_SubCatFocus.enabled = false;
			m_MainCatFocus.enabled = true;
			break;
		case OPEN_STATE.EquipLv:
			m_MainTwScl.Toggle();
			m_OpenState = OPEN_STATE.MAIN;
			m_EquipLvTwScl.Toggle();
			m_LvCatFocus.enabled = false;
			m_MainCatFocus.enabled = true;
			break;
		case OPEN_STATE.ITEM_RANK:
			m_MainTwScl.Toggle();
			m_OpenState = OPEN_STATE.MAIN;
			m_ItemRankTwScl.Toggle();
			m_ItemRankFocus.enabled = false;
			m_MainCatFocus.enabled = true;
			break;
		case OPEN_STATE.CLOSE:
			m_MainTwScl.Toggle();
			m_OpenState = OPEN_STATE.MAIN;
			m_MainCatFocus.enabled = true;
			break;
		}
		// This is set after every branch, so the next button click is ignored until
		// ScaleAnimationFinish runs.
		m_ModalCol.enabled = true;
	}

	/// <summary>
	/// SubCategoryListButtonが押された際の処理
	/// </summary>
	private void SubCatClick()
	{
		if (m_ModalCol.enabled == true) { return; }
		// Mirrors MainCatClick, with the sub list as the target.
		switch (m_OpenState)
		{
		case OPEN_STATE.MAIN:
			m_SubTwScl.Toggle();
			m_OpenState = OPEN_STATE.SUB;
			m_MainTwScl.Toggle();
			m_MainCatFocus.enabled = false;
			m_SubCatFocus.enabled = true;
			break;
		case OPEN_STATE.SUB:
			m_SubTwScl.Toggle();
			m_OpenState = OPEN_STATE.CLOSE;
			m_SubCatFocus.enabled = false;
			break;
		case OPEN_STATE.EquipLv:
			m_SubTwScl.Toggle();
			m_OpenState = OPEN_STATE.SUB;
			m_EquipLvTwScl.Toggle();
			m_LvCatFocus.enabled = false;
			m_SubCatFocus.enabled = true;
			break;
		case OPEN_STATE.ITEM_RANK:
			m_SubTwScl.Toggle();
			m_OpenState = OPEN_STATE.SUB;
			m_ItemRankTwScl.Toggle();
			m_ItemRankFocus.enabled = false;
			m_SubCatFocus.enabled = true;
			break;
		case OPEN_STATE.CLOSE:
			m_SubTwScl.Toggle();
			m_OpenState = OPEN_STATE.SUB;
			m_SubCatFocus.enabled = true;
			break;
		}
		m_ModalCol.enabled = true;
	}

	/// <summary>
	/// EquipLvButtonが押された際の処理
	/// </summary>
	private void EquipLvButtonClick()
	{
		// The level list opens only for WEAPON or ARMOR with a specific sub category. The test
		// against SUB_SEL_WEAPON.ALL also covers armor, because both ALL values are 0. Shield is
		// not rejected here; EQLvButtonOnOff disables the button for it.
		if (m_ModalCol.enabled == true || //ウィンドウ開閉中 か...
			(m_MainSelect != MAIN_SELECT.WEAPON &&//メインカテゴリ指定 か...
			m_MainSelect != MAIN_SELECT.ARMOR))//サブカテゴリ指定 でない
		{
			return;
		}
		//何も指定されていなくても飛ばない
		if (m_SubSelect == (int)SUB_SEL_WEAPON.ALL)
		{
			return;
		}
		// Follows the same switch pattern as MainCatClick, with the level list as the target.
		switch (m_OpenState)
		{
		case OPEN_STATE.MAIN:
			m_MainTwScl.Toggle();
			m_OpenState = OPEN_STATE.EquipLv;
			m_EquipLvTwScl.Toggle();
			m_MainCatFocus.enabled = false;
			m_LvCatFocus.enabled = true;
			break;
		case OPEN_STATE.SUB:
			m_SubTwScl.Toggle();
			m_OpenState = OPEN_STATE.EquipLv;
			m_EquipLvTwScl.Toggle();
			m_SubCatFocus.enabled = false;
			m_LvCatFocus.enabled = true;
			break;
		case OPEN_STATE.EquipLv:
			m_EquipLvTwScl.Toggle();
			m_OpenState = OPEN_STATE.CLOSE;
			m_LvCatFocus.enabled = false;
			break;
		case OPEN_STATE.ITEM_RANK:
			m_ItemRankTwScl.Toggle();
			m_OpenState = OPEN_STATE.EquipLv;
			m_EquipLvTwScl.Toggle();
			m_ItemRankFocus.enabled = false;
			m_LvCatFocus.enabled = true;
			break;
		case OPEN_STATE.CLOSE:
			m_EquipLvTwScl.Toggle();
			m_OpenState = OPEN_STATE.EquipLv;
			m_LvCatFocus.enabled = true;
			break;
		}
		m_ModalCol.enabled = true;
	}

	/// <summary>
	/// ItemRankButtonが押された際の処理
	/// </summary>
	private void ItemRankButtonClick()
	{
		// Uses the same gate as EquipLvButtonClick, because both buttons are enabled and disabled
		// together.
		if (m_ModalCol.enabled == true || //ウィンドウ開閉中 か...
			(m_MainSelect != MAIN_SELECT.WEAPON &&//メインカテゴリ指定 か...
			m_MainSelect != MAIN_SELECT.ARMOR))//サブカテゴリ指定 でない
		{
			return;
		}
		//何も指定されていなくても飛ばない
		if (m_SubSelect == (int)SUB_SEL_WEAPON.ALL)
		{
			return;
		}
		switch (m_OpenState)
		{
		case OPEN_STATE.MAIN:
			m_MainTwScl.Toggle();
			m_OpenState = OPEN_STATE.ITEM_RANK;
			m_ItemRankTwScl.Toggle();
			m_MainCatFocus.enabled = false;
			m_ItemRankFocus.enabled = true;
			break;
		case OPEN_STATE.SUB:
			m_SubTwScl.Toggle();
			m_OpenState = OPEN_STATE.ITEM_RANK;
			m_ItemRankTwScl.Toggle();
			m_SubCatFocus.enabled = false;
			m_ItemRankFocus.enabled = true;
			break;
		case OPEN_STATE.EquipLv:
			m_EquipLvTwScl.Toggle();
			m_OpenState = OPEN_STATE.ITEM_RANK;
			m_ItemRankTwScl.Toggle();
			m_LvCatFocus.enabled = false;
			m_ItemRankFocus.enabled = true;
			break;
		case OPEN_STATE.ITEM_RANK:
			m_ItemRankTwScl.Toggle();
			m_OpenState = OPEN_STATE.CLOSE;
			m_ItemRankFocus.enabled = false;
			break;
		case OPEN_STATE.CLOSE:
			m_ItemRankTwScl.Toggle();
			m_OpenState = OPEN_STATE.ITEM_RANK;
			m_ItemRankFocus.enabled = true;
			break;
		}
		m_ModalCol.enabled = true;
	}

	/// <summary>
	/// 各カテゴリが押された際の処理
	/// </summary>
	private void BarClick(GameObject obj)
	{
		//メインカテゴリが押されていたら処理
		if (m_OpenState == OPEN_STATE.MAIN)
		{
			m_MainTwScl.Toggle();
			// CatNo holds the MAIN_SELECT number, so it casts directly.
			m_MainSelect = (MAIN_SELECT)obj.GetComponent<StStallCatBar>().CatNo;
			//サブカテゴリの「全て」を選択しておく
			m_SubSelect = m_SubCatList[(int)m_MainSelect][0];
			m_MainCatLabel.text = m_MainCatTextDict[m_MainSelect];
			m_SubCatLabel.text = m_SubCatTextDict[m_MainSelect][m_SubSelect];
			// Rebuilds the sub pool for the new category before the sub list is opened.
			CreateSubBar();
			//リストを閉じておく
			m_OpenState = OPEN_STATE.CLOSE;
			// A new main category with ALL selected always makes this flag false. Both buttons are
			// then disabled, and their selections reset to none.
			bool flag = isEQLvButton();
			EQLvButtonOnOff(flag);
			ItemRankButtonOnOff(flag);
		}
		else if (m_OpenState == OPEN_STATE.SUB)
		{
			m_SubTwScl.Toggle();
			m_SubSelect = obj.GetComponent<StStallCatBar>().CatNo;
			m_SubCatLabel.text = m_SubCatTextDict[m_MainSelect][m_SubSelect];
			//リストを閉じておく
			m_OpenState = OPEN_STATE.CLOSE;
			// After a sub pick, the buttons enable only for WEAPON or for non-shield ARMOR.
			// Disabling them clears any earlier level or rank choice.
			bool flag = isEQLvButton();
			EQLvButtonOnOff(flag);
			ItemRankButtonOnOff(flag);
		}
		else if(m_OpenState == OPEN_STATE.EquipLv)//装備Lvリストが押されていたら処理
		{
			m_EquipLvTwScl.Toggle();
			StStallCatBar bar= obj.GetComponent<StStallCatBar>();
			int setNo = bar.CatNo;
			//選択肢で[なし]が押された場合
			if (setNo == 0)
			{
				// Bar 0 clears the level filter, and the resulting 0/0 makes SearchClick send 0
				// for both min and max.
				m_EquipLvButtonLabel.text = StringTable.GetStringTable(
					StringTable.TableData.PLSEL);
				m_NowMinMax.min = 0;
				m_NowMinMax.max = 0;
			}
			else
			{
				// The index is setNo - 1 because bar 0 is the no-selection entry. With the default
				// settings, for example, bar 2 is 6~10.
				MinMaxSet setData = m_MinMaxLvList[setNo - 1];
				if (setData.min == setData.max)
				{
					m_EquipLvButtonLabel.text =
					string.Format(StringTable.GetStringTable(
						StringTable.TableData.WHO_LV), setData.max);
				}
				else
				{
					m_EquipLvButtonLabel.text = string.Format("{0}~{1}",
						setData.min,
						setData.max);
				}
				m_NowMinMax = setData;
			}
			m_OpenState = OPEN_STATE.CLOSE;
		}
		else if (m_OpenState == OPEN_STATE.ITEM_RANK)//アイテムランクリストが押されていたら処理
		{
			m_ItemRankTwScl.Toggle();
			StStallCatBar bar = obj.GetComponent<StStallCatBar>();
			m_NowItemRank = bar.CatNo;
			// The button shows the picked bar's own text, so the rank label logic lives only in
			// CreateBar.
			m_ItemRankButtonLabel.text = bar.Label.text;
			m_OpenState = OPEN_STATE.CLOSE;
		}
	}

	/// <summary>
	/// Searchボタンが押された際の処理
	/// </summary>
	private void SearchClick()
	{
		StreetStallManager inst = StreetStallManager.inst;
		// The cast goes through byte, so category numbers must fit in 0 to 255; SHIELD at 52 does.
		inst.m_NowSearchCategory = (ItemElementBase.NewItemKind)(byte)(int)m_MainSelect;
		inst.m_NowSearchSubCategory = (ItemElementBase.NewItemSubKind)(byte)m_SubSelect;
		inst.m_NowBuySearch = StreetStallManager.SerachSelect.CATEGORY;
		if (isEQLvButton())
		{
			// When min equals max (a single-level entry or none), min is sent as 0. So (20,20)
			// becomes 0 to 20 and none becomes 0 to 0, while a range like 6~10 is sent unchanged.
			inst.CatSearchMinLv = (m_NowMinMax.max == m_NowMinMax.min ? 0 : m_NowMinMax.min);
			inst.CatSearchMaxLv = m_NowMinMax.max;
			inst.CatSearchItemRank = m_NowItemRank;
		}
		else
		{
			// Categories that do not allow level and rank filtering send 0 for all three values.
			inst.CatSearchMinLv = 0;
			inst.CatSearchMaxLv = 0;
			inst.CatSearchItemRank = 0;
		}
		//検索画面へ飛ぶ
		inst.ChangeBuySearch(true);
	}

	/// <summary>
	/// 画面が表示された際に、全広告のカテゴリを表示するように修正
	/// </summary>
	private void OnEnable() {
		// On first activation this runs before Start, so CreateSubBar returns early. On later
		// activations it rebuilds the sub bars for the current m_MainSelect, which OnEnable leaves
		// unchanged.
		CreateSubBar();
		//描画時カテゴリは初期化し非表示にしておく
		this.m_MainTwScl.Reset(false);
		this.m_MainTwScl.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		this.m_MainCatFocus.enabled = false;
		this.m_SubTwScl.Reset(false);
		this.m_SubTwScl.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		this.m_SubCatFocus.enabled = false;

		this.m_EquipLvTwScl.Reset(false);
		this.m_EquipLvTwScl.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		this.m_LvCatFocus.enabled = false;

		this.m_ItemRankTwScl.Reset(false);
		this.m_ItemRankTwScl.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		this.m_ItemRankFocus.enabled = false;

		m_OpenState = OPEN_STATE.CLOSE;
		CreateSubBar();
	}

	/// <summary>
	/// EQLv・アイテムランクのボタンが押下を切り替えるﾌﾗｸﾞ(true押下可, false押下不可)
	/// </summary>
	/// <returns></returns>
	private bool isEQLvButton() {
		//現在選択しているのが武器か防具で
		if (m_MainSelect == MAIN_SELECT.WEAPON &&
			(byte)m_SubSelect != (byte)SUB_SEL_WEAPON.ALL)
		{
			// Any specific weapon sub category allows the level and rank filters.
			return true;
		}
		//「シールド」は装備Lvの設定ができない。
		if (m_MainSelect == MAIN_SELECT.ARMOR &&
			((byte)m_SubSelect != (byte)SUB_SEL_ARMOR.ALL) &&
			((byte)m_SubSelect != (byte)SUB_SEL_ARMOR.SHIELD))
		{
			// For armor, head, top, bottom and accessory allow the filters, while ALL and SHIELD
			// do not.
			return true;
		}
		return false;
	}

	/// <summary>
	/// EQLevボタンの操作方法を切り替える
	/// </summary>
	/// <param name="flag"></param>
	private void EQLvButtonOnOff(bool flag)
	{
		if (flag)
		{
			m_EquipLvButton.isEnabled = true;
			m_EquipLvButtonLabel.color = Color.white;
			m_EquipLvLabel.color = Color.white;
		}
		else
		{
			m_EquipLvButton.isEnabled = false;
			m_EquipLvButtonLabel.color = Color.gray;
			m_EquipLvLabel.color = Color.gray;
			// Disabling resets the level choice to none and the button label to the placeholder,
			// so the next enable starts blank.
			m_NowMinMax.min = 0;
			m_NowMinMax.max = 0;
			m_EquipLvButtonLabel.text =
				StringTable.GetStringTable(
				StringTable.TableData.PLSEL);
		}
	}
	/// <summary>
	/// アイテムランクボタンの操作方法を切り替える
	/// </summary>
	/// <param name="flag"></param>
	private void ItemRankButtonOnOff(bool flag)
	{
		if (flag)
		{
			m_ItemRankButton.isEnabled = true;
			m_ItemRankButtonLabel.color = Color.white;
			m_ItemRankLabel.color = Color.white;
		}
		else
		{
			m_ItemRankButton.isEnabled = false;
			m_ItemRankButtonLabel.color = Color.gray;
			m_ItemRankLabel.color = Color.gray;
			// Applies the same reset to the rank, where 0 means no rank.
			m_NowItemRank = 0;
			m_ItemRankButtonLabel.text =
				StringTable.GetStringTable(
				StringTable.TableData.PLSEL);
		}
	}

	/// <summary>
	/// スケールアニメーションが終わった際に呼ばれる処理
	/// </summary>
	private void ScaleAnimationFinish(){
		//モーダルコライダーを非アクティブにする
		this.m_ModalCol.enabled = false;
	}

	/// <summary>
	/// フォーカスをつくってセットしておく
	/// </summary>
	private void SetFocus()
	{
		// This is called from Awake, so the bar-based lists are still empty at this point; Start
		// fills them later through SetParts.
		m_MainFocus = UIFocusableComponent.CreateAndSetFocus(
			this.GetMainFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		m_MainCatFocus = UIFocusableComponent.CreateAndSetFocus(
			this.GetMainCatFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		m_SubCatFocus = UIFocusableComponent.CreateAndSetFocus(
			this.GetSubCatFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		m_LvCatFocus = UIFocusableComponent.CreateAndSetFocus(
			this.GetLvCatFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		m_ItemRankFocus = UIFocusableComponent.CreateAndSetFocus(
			this.GetItemRankFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		//メインフォーカスに登録されたオブジェクトが押された際の関数を登録する
		m_MainFocus.onSubmitKeyAction =
			(obj) =>
			{
				//何かしら押されている
				if (obj != null)
				{
					// Submitting a list button from the main focus turns on the focus of the list
					// that button opens.
					switch (obj.name)
					{
						case "MainCategoryListButton":
							m_MainCatFocus.enabled = true;
							break;
						case "SubCategoryListButton":
							m_SubCatFocus.enabled = true;
							break;
						case "EquipLvListButton":
							m_LvCatFocus.enabled = true;
							break;
						case "ItemRankListButton":
							m_ItemRankFocus.enabled = true;
							break;
					}
				}
			};
		//メインカテゴリフォーカスに登録されたオブジェクトが押された際の関数を登録する
		m_MainCatFocus.onSubmitKeyAction =
			(obj) =>
			{
				//何かしら押されている
				if (obj != null)
				{
					// Submitting a bar ends that list's focus, and the other list handlers below
					// do the same.
					m_MainCatFocus.enabled = false;
				}
			};
		//サブカテゴリフォーカスに登録されたオブジェクトが押された際の関数を登録する
		m_SubCatFocus.onSubmitKeyAction =
			(obj) =>
			{
				//何かしら押されている
				if (obj != null)
				{
					m_SubCatFocus.enabled = false;
				}
			};
		//装備Lvフォーカスに登録されたオブジェクトが押された際の関数を登録する
		m_LvCatFocus.onSubmitKeyAction =
			(obj) =>
			{
				//何かしら押されている
				if (obj != null)
				{
					m_LvCatFocus.enabled = false;
				}
			};
		//デフォルト仕様にはなかったので処理を停止する
		m_LvCatFocus.enabled = false;


		//アイテムランクフォーカスに登録されたオブジェクトが押された際の関数を登録する
		m_ItemRankFocus.onSubmitKeyAction =
			(obj) =>
			{
				//何かしら押されている
				if (obj != null)
				{
					m_ItemRankFocus.enabled = false;
				}
			};
		//デフォルト仕様にはなかったので処理を停止する
		m_ItemRankFocus.enabled = false;
	}

	/// <summary>
	/// メインフォーカスに登録するオブジェクトのリストを返す
	/// </summary>
	private List<GameObject> GetMainFocusObjList()
	{
		// This order is the order handed to the main focus component.
		List<GameObject> mainObj = new List<GameObject>();
		mainObj.Add(m_MainCatLabel.transform.parent.gameObject);
		mainObj.Add(m_SubCatLabel.transform.parent.gameObject);
		mainObj.Add(m_EquipLvButtonLabel.transform.parent.gameObject);
		mainObj.Add(m_ItemRankButtonLabel.transform.parent.gameObject);
		mainObj.Add(m_SearchButtonLabel.transform.parent.gameObject);
		mainObj.Add(m_BackButtonLabel.transform.parent.gameObject);
		return mainObj;
	}
	/// <summary>
	/// メインカテゴリフォーカスに登録するオブジェクトのリストを返す
	/// </summary>
	private List<GameObject> GetMainCatFocusObjList()
	{
		List<GameObject> mainCatObj = new List<GameObject>();
		// Reads m_MainBarList at call time, so the result is empty before CreateBar has filled it.
		foreach (StStallCatBar obj in m_MainBarList)
		{
			mainCatObj.Add(obj.gameObject);
		}
		return mainCatObj;
	}
	/// <summary>
	/// サブカテゴリフォーカスに登録するオブジェクトのリストを返す
	/// </summary>
	private List<GameObject> GetSubCatFocusObjList()
	{
		List<GameObject> subObjList = new List<GameObject>();
		foreach (StStallCatBar obj in m_SubBarList)
		{
			subObjList.Add(obj.gameObject);
		}
		return subObjList;
	}
	/// <summary>
	/// 装備Lvフォーカスに登録するオブジェクトのリストを返す
	/// </summary>
	private List<GameObject> GetLvCatFocusObjList()
	{
		// Also built from the current contents of its bar list, so it is empty when called from
		// Awake.
		List<GameObject> countryObjList = new List<GameObject>();
		foreach (StStallCatBar obj in m_LvCatBarList)
		{
			countryObjList.Add(obj.gameObject);
		}
		return countryObjList;
	}
	/// <summary>
	/// アイテムランクフォーカスに登録するオブジェクトのリストを返す
	/// </summary>
	private List<GameObject> GetItemRankFocusObjList()
	{
		List<GameObject> countryObjList = new List<GameObject>();
		foreach (StStallCatBar obj in m_ItemRankBarList)
		{
			countryObjList.Add(obj.gameObject);
		}
		return countryObjList;
	}
}
