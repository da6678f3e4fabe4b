/*
 * Filters and sorts item lists for several inventory screens and stores each screen's filter and
 * sort choices in PlayerPrefs. A screen enum value maps to a key prefix, and load and save build
 * the same prefix-plus-suffix keys, so settings saved for one screen are read back only by that
 * screen. ExecFilterSort first removes entries the settings reject, then passes the list to
 * ExecItemSort, which picks a comparer from the sort mode. Bag lists and upgrade containers have
 * their own ExecSortItem overloads. The upgrade comparers reuse the bag category comparer and then
 * break ties by upgrade count and unique number.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ソート・フィルタ機能のユーティリティクラス
/// </summary>
public sealed class SortFilterUtil
{
	/// <summary>
	/// ソートアイテム情報
	/// </summary>
	public class SortItemInfo
	{
		/// <summary>
		/// Original position of the entry; the None order and name ties in the alphabet orders fall
		/// back to it.
		/// </summary>
		public int index;
		public ItemElement element;
		/// <summary>
		/// The Older order unboxes this as a nullable InventoryListResponsePacket.Bag, so a value
		/// of any other type gives HasValue false for that entry.
		/// </summary>
		public object metaData;

		public SortItemInfo()
		{
			this.index = 0;
			this.element = null;
			this.metaData = null;
		}
		public SortItemInfo(int index, ItemElement element, object metaData)
		{
			this.index = index;
			this.element = element;
			this.metaData = metaData;
		}
	}


	/// <summary>
	/// Selects whose settings are loaded or saved; None has no PlayerPrefs prefix, so loading
	/// returns defaults and saving writes nothing.
	/// </summary>
	public enum ItemSortFilterUI
	{
		None = 0,
		/// <summary>ショップ画面のボックス</summary>
		ShopBox,
		/// <summary>鞄</summary>
		Bag,
		/// <summary>格納庫の引き出し</summary>
		GarageDrawer,
		/// <summary>精晶変換の精晶スロット選択</summary>
		CrystalCase_Crystallize,
		/// <summary>精晶変換の精晶引き出し</summary>
		CrystalCase_CostBag,
		/// <summary>精霊変換の精霊スロット選択</summary>
		ElementCase_Element,
		/// <summary>精霊変換の精霊引き出し</summary>
		ElementCase_CostBag,
	}

	/// <summary>
	/// Sort modes for the bag screen, dispatched by the Bag overload of ExecSortItem.
	/// </summary>
	public enum SortKind
	{
		/// <summary>入手順</summary>
		OLDER = 0,

		/// <summary>カテゴリー順</summary>
		CATEGORY = 1,

		/// <summary>アルファベット順（昇順）</summary>
		ALPHABET_ASC = 2,
	}

	/// <summary>
	/// Sort modes for the upgrade screen; SETTING has no case in ExecSortItem, so passing it leaves
	/// the list in its current order.
	/// </summary>
	public enum UpgradeSortKind
	{
		/// <summary>入手順</summary>
		OLDER = 0,

		/// <summary>カテゴリー順</summary>
		CATEGORY = 1,

		/// <summary>Rank順（昇順）</summary>
		RANK_ASC = 2,

		/// <summary>Rank順（降順）</summary>
		RANK_DESC = 3,

		/// <summary>Level順（昇順）</summary>
		LEVEL_ASC = 4 ,

		/// <summary>Level順（降順）</summary>
		LEVEL_DESC = 5,

		/// <summary>並び順設定</summary>
		SETTING = 6,
	}


	/// <summary>
	/// The first value string of the named constant entry is parsed as an integer, and any positive
	/// value enables the feature; a missing entry counts as 0 and gives false.
	/// </summary>
	public static bool IsEnableUseNewFilterSort(string constString)
	{
		ConstElement constElement = GlobalResources.instance.constData.Find(constString);
		int isEnable = (constElement != null) ? int.Parse(constElement.value[0]) : 0;

		return (isEnable > 0);
	}


	#region ソート・フィルタ設定の保存・読込関連処理

	/// <summary>
	/// PlayerPrefs保存値のプレフィックス文字列取得
	/// </summary>
	private static string GetItemSortFilterUIString(ItemSortFilterUI ui)
	{
		// Stays empty for None or any unmapped value, and both load and save test for empty to
		// skip PlayerPrefs entirely.
		string playerPrefsKeyPrefix = string.Empty;

		switch (ui)
		{
		case ItemSortFilterUI.ShopBox: playerPrefsKeyPrefix = "ItemSrtFltShopBox"; break;
		case ItemSortFilterUI.Bag: playerPrefsKeyPrefix = "ItemSrtFltBag"; break;
		case ItemSortFilterUI.GarageDrawer: playerPrefsKeyPrefix = "ItemSrtFltGrgDrw"; break;
		case ItemSortFilterUI.CrystalCase_Crystallize: playerPrefsKeyPrefix = "ItemSrtCryCaseCrystal"; break;
		case ItemSortFilterUI.CrystalCase_CostBag: playerPrefsKeyPrefix = "ItemSrtCryCaseCostBag"; break;
		case ItemSortFilterUI.ElementCase_Element: playerPrefsKeyPrefix = "ItemSrtEleCaseElement"; break;
		case ItemSortFilterUI.ElementCase_CostBag: playerPrefsKeyPrefix = "ItemSrtEleCaseCostBag"; break;
		}

		return playerPrefsKeyPrefix;
	}

	/// <summary>
	/// フィルタ・ソート設定をPlayerPrefsから読込み
	/// </summary>
	/// <param name="ui">UI種別</param>
	public static ItemSortFilterWindow.SortFilterSettings LoadItemSortFilterSettings(ItemSortFilterUI ui)
	{
		string playerPrefKeyPrefix = GetItemSortFilterUIString(ui);

		ItemSortFilterWindow.SortFilterSettings sortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();

		if (playerPrefKeyPrefix != string.Empty)
		{
			// Each filter key defaults to 1 when absent, so a screen with nothing saved starts
			// with every filter on; any stored value of 1 or more reads as true.
			sortFilterSettings.WeaponFilterFlg = (UnityEngine.PlayerPrefs.GetInt(playerPrefKeyPrefix + "-WepFlt", 1) >= 1) ? true : false;
			sortFilterSettings.AvaWeaponFilterFlg = (UnityEngine.PlayerPrefs.GetInt(playerPrefKeyPrefix + "-AvaWepFlt", 1) >= 1) ? true : false;
			sortFilterSettings.ClothFilterFlg = (UnityEngine.PlayerPrefs.GetInt(playerPrefKeyPrefix + "-CltFlt", 1) >= 1) ? true : false;
			sortFilterSettings.AvaClothFilterFlg = (UnityEngine.PlayerPrefs.GetInt(playerPrefKeyPrefix + "-AvaCltFlt", 1) >= 1) ? true : false;
			sortFilterSettings.UseFilterFlg = (UnityEngine.PlayerPrefs.GetInt(playerPrefKeyPrefix + "-UseFlt", 1) >= 1) ? true : false;
			sortFilterSettings.CollectFilterFlg = (UnityEngine.PlayerPrefs.GetInt(playerPrefKeyPrefix + "-ColFlt", 1) >= 1) ? true : false;

			// A stored number that is not a defined SortKind member falls back to 0, so an
			// out-of-range value such as 99 never reaches the sort switch.
			int sortMode = UnityEngine.PlayerPrefs.GetInt(playerPrefKeyPrefix + "-Sort", 0);
			sortFilterSettings.SortMode = (System.Enum.IsDefined(typeof(ItemSortFilterWindow.SortFilterSettings.SortKind), sortMode)) ? (ItemSortFilterWindow.SortFilterSettings.SortKind)sortMode : 0;
		}

		return sortFilterSettings;
	}

	/// <summary>
	/// フィルタ・ソート設定をPlayerPrefsへ保存
	/// </summary>
	/// <param name="ui">UI種別</param>
	public static void SaveItemSortFilterSettings(ItemSortFilterWindow.SortFilterSettings settings, ItemSortFilterUI ui)
	{
		string playerPrefKeyPrefix = GetItemSortFilterUIString(ui);

		// Writes the same key suffixes that LoadItemSortFilterSettings reads, with booleans as 1
		// or 0 and the sort mode as its enum integer.
		if (playerPrefKeyPrefix != string.Empty)
		{
			UnityEngine.PlayerPrefs.SetInt(playerPrefKeyPrefix + "-WepFlt", (settings.WeaponFilterFlg) ? 1 : 0);
			UnityEngine.PlayerPrefs.SetInt(playerPrefKeyPrefix + "-AvaWepFlt", (settings.AvaWeaponFilterFlg) ? 1 : 0);
			UnityEngine.PlayerPrefs.SetInt(playerPrefKeyPrefix + "-CltFlt", (settings.ClothFilterFlg) ? 1 : 0);
			UnityEngine.PlayerPrefs.SetInt(playerPrefKeyPrefix + "-AvaCltFlt", (settings.AvaClothFilterFlg) ? 1 : 0);
			UnityEngine.PlayerPrefs.SetInt(playerPrefKeyPrefix + "-UseFlt", (settings.UseFilterFlg) ? 1 : 0);
			UnityEngine.PlayerPrefs.SetInt(playerPrefKeyPrefix + "-ColFlt", (settings.CollectFilterFlg) ? 1 : 0);
			UnityEngine.PlayerPrefs.SetInt(playerPrefKeyPrefix + "-Sort", (int)settings.SortMode);
		}
	}

	#endregion


	#region アイテム一覧のフィルタ・ソート処理

	/// <summary>
	/// フィルタとソートを実行（引数に渡されたリストに対して直接処理を加える）
	/// </summary>
	/// <param name="sortWorkList">処理対象リスト（精霊・装備・エンブレム品のみ）</param>
	/// <param name="settings">フィルタ・ソート設定情報</param>
	public static void ExecFilterSort(ref List<SortItemInfo> sortWorkList, ItemSortFilterWindow.SortFilterSettings settings)
	{
		// まずフィルタから処理
		sortWorkList.RemoveAll(
			info => { return !settings.isEnableItemKindFilter(info.element); }
		);

		// ソート
		ExecItemSort(ref sortWorkList, settings.SortMode);
	}
	/// <summary>
	/// Sorts in place by the given mode, and a mode with no case leaves the list unchanged. The
	/// comparers dereference element without a null check, so every entry needs an element.
	/// </summary>
	public static void ExecItemSort(ref List<SortItemInfo> list, ItemSortFilterWindow.SortFilterSettings.SortKind sortKind)
	{
		switch (sortKind)
		{
		case ItemSortFilterWindow.SortFilterSettings.SortKind.None:
			// Restores the original order by index; for example, indices 3 and 1 compare as 2, so
			// index 1 comes first.
			list.Sort((obj1, obj2) => { return obj1.index - obj2.index; });
			break;
		case ItemSortFilterWindow.SortFilterSettings.SortKind.Alphabet_Asc:
			list.Sort((obj1, obj2) =>
			{
				// Uses hurigana when it is not empty and jpName otherwise; equal names are ordered
				// by index, so ties keep their original order.
				string name1 = (obj1.element.hurigana != string.Empty) ? obj1.element.hurigana : obj1.element.jpName;
				string name2 = (obj2.element.hurigana != string.Empty) ? obj2.element.hurigana : obj2.element.jpName;

				int sortResult = string.Compare(name1, name2);
				if (sortResult == 0)
					sortResult = obj1.index - obj2.index;

				return sortResult;
			});
			break;
		case ItemSortFilterWindow.SortFilterSettings.SortKind.Alphabet_Desc:
			list.Sort((obj1, obj2) =>
			{
				string name1 = (obj1.element.hurigana != string.Empty) ? obj1.element.hurigana : obj1.element.jpName;
				string name2 = (obj2.element.hurigana != string.Empty) ? obj2.element.hurigana : obj2.element.jpName;

				// The arguments are swapped here for descending name order, while the index
				// tiebreak below stays ascending.
				int sortResult = string.Compare(name2, name1);
				if (sortResult == 0)
					sortResult = obj1.index - obj2.index;

				return sortResult;
			});
			break;
		case ItemSortFilterWindow.SortFilterSettings.SortKind.Category:
			list.Sort((obj1, obj2) =>
			{
				// Within one itemKind, items are ordered by itemNo ascending.
				if (obj1.element.itemKind == obj2.element.itemKind)
				{
					return obj1.element.itemNo - obj2.element.itemNo;
				}
				else
				{
					// カテゴリがCollectItemの物は最後尾に並び変える。
					// if文でも統合できない事はないが、非常に見通しが悪くなるので、この位置に書く事にした。
					if (obj1.element.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION)
						return 1;

					// Together with the check above, COLLECTION items are placed after every other
					// kind; other kinds compare by their numeric itemKind value.
					if (obj2.element.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION)
						return -1;

					return (obj1.element.itemKind - obj2.element.itemKind);
				}
			});
			break;
		case ItemSortFilterWindow.SortFilterSettings.SortKind.Older:
			list.Sort((obj1, obj2) =>
			{
				// When both metaData values are Bags, they are ordered by the Bag index.
				var bag1 = obj1.metaData as InventoryListResponsePacket.Bag?;
				var bag2 = obj2.metaData as InventoryListResponsePacket.Bag?;

				if (bag1.HasValue && bag2.HasValue)
				{
					return bag1.Value.index - bag2.Value.index;
				}
				
				return 1;
			});
			break;
		case ItemSortFilterWindow.SortFilterSettings.SortKind.FixElement_Asc:
			list.Sort((obj1, obj2) =>
			{
				// An item without a fixed element is treated as Fire1, so it sorts among Fire1
				// items; the order follows the ElementType integer values.
				ItemElementFixEquipElement elem1 = obj1.element.GetElementFixEquipElement();
				ItemElementFixEquipElement elem2 = obj2.element.GetElementFixEquipElement();

				ElementType type1 = (elem1 != null) ? elem1.GetElementType() : ElementType.Fire1;
				ElementType type2 = (elem2 != null) ? elem2.GetElementType() : ElementType.Fire1;

				return (int)type1 - (int)type2;
			});
			break;
		}
	}

	#endregion


	#region 鞄画面のフィルタ・ソート処理

	/// <summary>
	/// 並び替え実行
	/// </summary>
	public static void ExecSortItem(ref List<InventoryListResponsePacket.Bag> itemList, SortKind sortType)
	{
		// Bag-screen overload that delegates to the private comparers below; a sortType with no
		// case leaves the list unchanged.
		switch (sortType)
		{
		case SortKind.ALPHABET_ASC:
			itemList.Sort((obj1, obj2) => { return SortExec_ALPHABET_ASC(ref obj1, ref obj2); });
			break;
		case SortKind.CATEGORY:
			itemList.Sort((obj1, obj2) => { return SortExec_CATEGORY(ref obj1, ref obj2); });
			break;
		case SortKind.OLDER:
			itemList.Sort((obj1, obj2) => { return SortExec_OLDER(ref obj1, ref obj2); });
			break;
		}
	}

	/// <summary>
	/// カテゴリーラベルの表示文字列取得
	/// </summary>
	public static string GetCategoryLabelText(ItemSortFilterWindow.SortFilterSettings sortFilterSettings)
	{
		string labelText = string.Empty;

		// FilterAllON selects the "all" category label from StringTable, and any other state
		// selects the "custom" label.
		if (sortFilterSettings.FilterAllON)
		{
			labelText = StringTable.GetStringTable(StringTable.TableData.ItemSortFilter_CategoryAll);
		}
		else
		{
			labelText = StringTable.GetStringTable(StringTable.TableData.ItemSortFilter_CategoryCustom);
		}

		return labelText;
	}

	private static int SortExec_ALPHABET_ASC(ref InventoryListResponsePacket.Bag obj1, ref InventoryListResponsePacket.Bag obj2)
	{
		// When only one entry has an itemElement, the entry without one is ordered first.
		if (obj1.itemElement == null || obj2.itemElement == null)
		{
			return ((obj1.itemElement == null)) ? (-1) : 1;
		}

		// Uses the same hurigana-or-jpName rule as the list sort, but without an index tiebreak,
		// so equal names compare as 0.
		string compareStr1 = (obj1.itemElement.hurigana != string.Empty) ? obj1.itemElement.hurigana : obj1.itemElement.jpName;
		string compareStr2 = (obj2.itemElement.hurigana != string.Empty) ? obj2.itemElement.hurigana : obj2.itemElement.jpName;

		int comp = string.Compare(compareStr1, compareStr2);

		return comp;
	}

	private static int SortExec_CATEGORY(ref InventoryListResponsePacket.Bag obj1, ref InventoryListResponsePacket.Bag obj2)
	{
		if (obj1.itemElement == null || obj2.itemElement == null)
		{
			return ((obj1.itemElement == null)) ? (-1) : 1;
		}

		// 両オブジェクトのカテゴリーが同じ場合
		if (obj1.itemElement.itemKind == obj2.itemElement.itemKind)
		{
			// 装備品、アバターの武器、防具の場合はサブカテゴリーまで比較
			if (obj1.itemElement.itemsubKind != obj2.itemElement.itemsubKind)
			{
				// The sub-kind decides only when obj1 is a weapon, armor or avatar item; other
				// kinds with differing sub-kinds fall through to itemNo.
				if (obj1.itemElement.isWeapon || obj1.itemElement.isArmor || obj1.itemElement.isAvatar)
				{
					return obj1.itemElement.itemsubKind - obj2.itemElement.itemsubKind;
				}
			}

			// Same kind, and either the same sub-kind or a kind that ignores it: ordered by itemNo
			// ascending.
			return obj1.itemNo - obj2.itemNo;
		}
		else
		{
			// カテゴリがCollectItemの物は最後尾に並び変える。
			// if文でも統合できない事はないが、非常に見通しが悪くなるので、この位置に書く事にした。
			if (obj1.itemElement.isCollectItem)
				return 1;

			// Mirrors the obj1 check above, so items with isCollectItem set go after all others
			// when the kinds differ.
			if (obj2.itemElement.isCollectItem)
				return -1;

			// ここまで到達していればサブカテゴリを無視してカテゴリを比較
			return obj1.itemElement.itemKind - obj2.itemElement.itemKind;
		}
	}

	private static int SortExec_OLDER(ref InventoryListResponsePacket.Bag obj1, ref InventoryListResponsePacket.Bag obj2)
	{
		// Orders by Bag index ascending; the upgrade OLDER mode also uses this, comparing each
		// container's itemInfo.
		return obj1.index - obj2.index;
	}
	#endregion


	#region 強化・昇華画面のフィルタ・ソート処理
	/// <summary>
	/// 処理対象強化アイテムリストに対してソート処理をかける。
	/// </summary>
	/// <param name="itemList">処理対象強化アイテムリスト</param>
	/// <param name="kind">ソートの種類</param>
	public static void ExecSortItem(ref List<UpgradeItemContainer> itemList, UpgradeSortKind kind)
	{
		// OLDER and CATEGORY apply the bag comparers to each container's itemInfo, and the rank
		// and level modes use the container comparers below.
		switch (kind)
		{
		case UpgradeSortKind.OLDER:
			itemList.Sort((obj1, obj2) => { return SortExec_OLDER(ref obj1.itemInfo, ref obj2.itemInfo); });
			break;
		case UpgradeSortKind.CATEGORY:
			itemList.Sort((obj1, obj2) => { return SortExec_CATEGORY(ref obj1.itemInfo, ref obj2.itemInfo); });
			break;
		case UpgradeSortKind.RANK_ASC:
			itemList.Sort((obj1, obj2) => { return SortExec_Rank_ASC(ref obj1, ref obj2); });
			break;
		case UpgradeSortKind.RANK_DESC:
			itemList.Sort((obj1, obj2) => { return SortExec_Rank_DESC(ref obj1, ref obj2); });
			break;
		case UpgradeSortKind.LEVEL_ASC:
			itemList.Sort((obj1, obj2) => { return SortExec_LEVEL_ASC(ref obj1, ref obj2); });
			break;
		case UpgradeSortKind.LEVEL_DESC:
			itemList.Sort((obj1, obj2) => { return SortExec_LEVEL_DESC(ref obj1, ref obj2); });
			break;
		}
	}

	/// <summary>
	/// 並び順の設定パターンの比較処理（共用部分）
	/// </summary>
	private static int SortExec_Upgrade_Common(ref UpgradeItemContainer obj1, ref UpgradeItemContainer obj2)
	{
		// カテゴリー順
		int ret = SortExec_CATEGORY(ref obj1.itemInfo, ref obj2.itemInfo);
		// Category decides first, and only items in the same category reach the upgrade-count and
		// unique-number tiebreaks.
		if (ret != 0)
		{
			return ret;
		}
		// 強化回数順
		if (obj1.UpgradeCnt != obj2.UpgradeCnt)
		{
			// Upgrade count ascending, read from whichever weapon or clothing info the container
			// holds.
			return obj1.UpgradeCnt - obj2.UpgradeCnt;
		}

		// The last tiebreak is the unique number ascending, with the long difference cast to int.
		return (int)(obj1.UniqueNo - obj2.UniqueNo);
	}
	/// <summary>
	/// 並び順の設定パターンの比較処理（Rank順（昇順））
	/// </summary>
	private static int SortExec_Rank_ASC(ref UpgradeItemContainer obj1, ref UpgradeItemContainer obj2)
	{
		// Lv順
		if (obj1.itemElement.itemLv != obj2.itemElement.itemLv)
		{
			// Rank modes compare itemLv; for example, 3 against 5 gives -2, so the level 3 item
			// comes first. Equal levels fall through to the common chain.
			return obj1.itemElement.itemLv - obj2.itemElement.itemLv;
		}
		return SortExec_Upgrade_Common(ref obj1, ref obj2);
	}
	/// <summary>
	/// 並び順の設定パターンの比較処理（Rank順（降順））
	/// </summary>
	private static int SortExec_Rank_DESC(ref UpgradeItemContainer obj1, ref UpgradeItemContainer obj2)
	{
		// Lv順
		if (obj1.itemElement.itemLv != obj2.itemElement.itemLv)
		{
			// The operands are swapped for descending itemLv, while the common tiebreak chain
			// stays ascending.
			return obj2.itemElement.itemLv - obj1.itemElement.itemLv;
		}
		return SortExec_Upgrade_Common(ref obj1, ref obj2);
	}
	/// <summary>
	/// 並び順の設定パターンの比較処理（Lv順（昇順））
	/// </summary>
	private static int SortExec_LEVEL_ASC(ref UpgradeItemContainer obj1, ref UpgradeItemContainer obj2)
	{
		// 強化回数順
		if (obj1.UpgradeCnt != obj2.UpgradeCnt)
		{
			// Level modes compare UpgradeCnt first, ascending here; equal counts go to the common
			// chain, which compares the counts again after category.
			return obj1.UpgradeCnt - obj2.UpgradeCnt;
		}
		return SortExec_Upgrade_Common(ref obj1, ref obj2);
	}
	/// <summary>
	/// 並び順の設定パターンの比較処理（Lv順（降順））
	/// </summary>
	private static int SortExec_LEVEL_DESC(ref UpgradeItemContainer obj1, ref UpgradeItemContainer obj2)
	{
		// 強化回数順
		if (obj1.UpgradeCnt != obj2.UpgradeCnt)
		{
			// Swapped operands give descending UpgradeCnt; ties still use the ascending common
			// chain.
			return obj2.UpgradeCnt - obj1.UpgradeCnt;
		}
		return SortExec_Upgrade_Common(ref obj1, ref obj2);
	}

	#endregion
}
