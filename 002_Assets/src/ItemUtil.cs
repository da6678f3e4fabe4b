using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アイテム(武器)の分類判定ユーティリティ.
/// </summary>
public static class ItemUtil {

	#region 初期外装の武器番号(分類ごとの最小アイテム番号)

	public static int WEAPON_NO_DEFAULT_SWORD { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_SWORD); } }
	public static int WEAPON_NO_DEFAULT_TACHI { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_TACHI); } }
	public static int WEAPON_NO_DEFAULT_SPEAR { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_SPEAR); } }
	public static int WEAPON_NO_DEFAULT_KATANA { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_KATANA); } }
	public static int WEAPON_NO_DEFAULT_STAFF { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_STAFF); } }
	public static int WEAPON_NO_DEFAULT_AXE { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_AXE); } }
	public static int WEAPON_NO_DEFAULT_MACE { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_MACE); } }
	public static int WEAPON_NO_DEFAULT_OFUDA { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_OFUDA); } }
	public static int WEAPON_NO_DEFAULT_ONMYO { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_ONMYO); } }
	public static int WEAPON_NO_DEFAULT_OFUDA_2 { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_OFUDA_2); } }
	public static int WEAPON_NO_DEFAULT_ONMYO_2 { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_ONMYO_2); } }
	public static int WEAPON_NO_DEFAULT_STAFF_2 { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_STAFF_2); } }
	public static int WEAPON_NO_DEFAULT_SHIELD { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_SHIELD); } }
	public static int WEAPON_NO_DEFAULT_HELMET { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_HELMET); } }
	public static int WEAPON_NO_DEFAULT_ARMOR { get { return GetFirstItemNo(ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_ARMOR); } }

	#endregion

	/// <summary>
	/// 両手持ちの武器分類.
	/// </summary>
	private static readonly HashSet<byte> twoHandCategories = new HashSet<byte> {
		(byte)ItemElementBase.NewItemSubKind.TWO_HAND_SWORD,
		(byte)ItemElementBase.NewItemSubKind.TWO_HAND_BOW,
		(byte)ItemElementBase.NewItemSubKind.TWO_HAND_GUN,
		(byte)ItemElementBase.NewItemSubKind.TWO_HAND_BLUNT,
		(byte)ItemElementBase.NewItemSubKind.TWO_HAND_AX,
		(byte)ItemElementBase.NewItemSubKind.TWO_HAND_SPEAR,
		(byte)ItemElementBase.NewItemSubKind.TWO_HAND_KATANA,
	};

	/// <summary>
	/// 武器分類と二刀流の種類の対応.
	/// </summary>
	private static readonly Dictionary<byte, SkillItemElement.DualWeaponType> dualTypeTable = new Dictionary<byte, SkillItemElement.DualWeaponType> {
		{ (byte)ItemElementBase.NewItemSubKind.SHORT_SWORD, SkillItemElement.DualWeaponType.SHORT_SWORD },
		{ (byte)ItemElementBase.NewItemSubKind.SWORD, SkillItemElement.DualWeaponType.SWORD },
		{ (byte)ItemElementBase.NewItemSubKind.AX, SkillItemElement.DualWeaponType.AX },
		{ (byte)ItemElementBase.NewItemSubKind.BLUNT, SkillItemElement.DualWeaponType.BLUNT },
		{ (byte)ItemElementBase.NewItemSubKind.GUN, SkillItemElement.DualWeaponType.GUN },
		{ (byte)ItemElementBase.NewItemSubKind.KNUCKLE, SkillItemElement.DualWeaponType.KNUCKLE },
		{ (byte)ItemElementBase.NewItemSubKind.MAGIC_TOOL, SkillItemElement.DualWeaponType.MAGIC_TOOL },
		{ (byte)ItemElementBase.NewItemSubKind.SPEAR, SkillItemElement.DualWeaponType.SPEAR },
		{ (byte)ItemElementBase.NewItemSubKind.ONE_HAND_CANE, SkillItemElement.DualWeaponType.ONE_HANDED_CANE },
	};

	/// <summary>
	/// 右手の武器分類を返す(武器がなければ素手の分類).
	/// </summary>
	/// <param name="itemNo">アイテム番号.</param>
	public static byte GetWeaponCategory(int itemNo)
	{
		byte weaponCategory = GlobalResources.instance.weaponCategoryData.elements[0].weaponCategoryNo;
		ItemElement item = GlobalResources.instance.itemData.find(itemNo);
		if (item != null) {
			weaponCategory = item.itemsubKind;
		}
		return weaponCategory;
	}

	/// <summary>
	/// 左手の武器分類を返す(武器・盾がなければ0).
	/// </summary>
	/// <param name="itemNo">アイテム番号.</param>
	public static byte GetLeftWeaponCategory(int itemNo)
	{
		ItemElement item = (itemNo != 0) ? GlobalResources.instance.itemData.find(itemNo) : null;
		if (item == null || !(item.isWeaponCategory || item.isShield)) {
			return 0;
		}
		return item.itemsubKind;
	}

	/// <summary>
	/// 二刀流の種類を返す(二刀流でなければ0).
	/// </summary>
	/// <param name="rightItemNo">右手のアイテム番号.</param>
	/// <param name="leftItemNo">左手のアイテム番号.</param>
	public static byte GetDualType(int rightItemNo, int leftItemNo)
	{
		if (rightItemNo == 0 || leftItemNo == 0) {
			return (byte)SkillItemElement.DualWeaponType.NONE;
		}
		ItemElement right = GlobalResources.instance.itemData.find(rightItemNo);
		ItemElement left = GlobalResources.instance.itemData.find(leftItemNo);
		if (right == null || left == null || !right.isWeaponCategory || !left.isWeaponCategory || !right.dualEquip || !left.dualEquip) {
			return (byte)SkillItemElement.DualWeaponType.NONE;
		}

		// 同じ分類の二刀流はその種類、違う分類の組み合わせはその他.
		SkillItemElement.DualWeaponType dualType;
		if (right.itemsubKind == left.itemsubKind && dualTypeTable.TryGetValue(right.itemsubKind, out dualType)) {
			return (byte)dualType;
		}
		return (byte)SkillItemElement.DualWeaponType.ETC;
	}

	/// <summary>
	/// 両手持ちの武器分類か.
	/// </summary>
	/// <param name="weaponCategory">武器分類.</param>
	public static bool IsTwoHandWeapon(byte weaponCategory)
	{
		return twoHandCategories.Contains(weaponCategory);
	}

	/// <summary>
	/// 回復アイテムが使えるか調べ、回復する余地がなければ知らせる.
	/// </summary>
	/// <returns>使えるならtrue.</returns>
	public static bool UseCheckRecoveryItemWithPopUp(ItemElement item, bool isHPMax, bool isSPMax)
	{
		if (item == null || !item.isRecoveryItem) {
			return true;
		}

		bool recoverSP = item.spAutoRepairAmount > 0;
		bool recoverHP = item.hpAutoRepairAmount > 0 || !recoverSP;
		if ((recoverHP && !isHPMax) || (recoverSP && !isSPMax)) {
			return true;
		}

		OkWindowExec.Create(null,
			StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_INVENTORY_ITEM_USE),
			StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_NG_Message_3));
		return false;
	}

	/// <summary>
	/// 指定分類のうち最も小さいアイテム番号を返す(なければ0).
	/// </summary>
	private static int GetFirstItemNo(ItemElementBase.NewItemSubKind subKind)
	{
		int result = 0;
		List<ItemElement> list = GlobalResources.instance.itemData.FindAll(item => item.itemsubKind == (byte)subKind);
		for (int i = 0; i < list.Count; i++) {
			if (result == 0 || list[i].itemNo < result) {
				result = list[i].itemNo;
			}
		}
		return result;
	}
}
