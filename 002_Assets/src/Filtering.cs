/// <summary>
/// Holds equipment filter settings (main category, weapon or armor sub-category, equip-level range
/// and item level) and tests an ItemElement against them. CheckEnableFiltering runs four private
/// checks in a fixed order and rejects the item at the first failure. For each criterion, ALL or
/// zero means no restriction. The copy constructor copies every field, and each field is a value
/// type, so the copy changes independently of its source.
/// </summary>
public class UpgradeFilteringSetting
{
    /// <summary>
    /// 絞込みの検査処理デリゲート
    /// </summary>
    /// <param name="item">絞込み対象の装備情報</param>
    /// <returns>指定条件に合致するならば、true</returns>
	public delegate bool CheckExec(ItemElement item);
	/// <summary>
	/// 装備品の大分類定義
	/// </summary>
	public enum MAIN_CATEGORY
	{
		ALL,
		WEAPON,
		CLOTH
	};
	/// <summary>
	/// 武器の小分類定義
	/// </summary>
	public enum SUB_WEAPON_CATEGORY
	{
		/// <summary>
		/// ALL is 0 and means any weapon; every other value is compared directly with
		/// ItemSubKindId, so each value must equal that id and they need not be contiguous.
		/// </summary>
		ALL 				= 0,
		SHORT_SWORD			= 0x01,
		SWORD				= 0x02,
		TWO_HAND_SWORD 		= 0x03,
		BLUNT				= 0x04,
		AX					= 0x05,
		GUN					= 0x06,
		TWO_HAND_BOW		= 0x07,
		CANE				= 0x08,
		TWO_HAND_GUN		= 0x0a,
		KNUCKLE				= 0x12,
		TWO_HAND_SPEAR		= 0x0d,
		SPEAR				= 0x0e,
		ONE_HAND_CANE		= 0x13,
		MAGIC_TOOL			= 0x11,
	};
	/// <summary>
	/// 防具の小分類定義
	/// </summary>
	public enum SUB_CLOTH_CATEGORY
	{
		/// <summary>
		/// As with weapons, 0 disables the check and other values must equal the armor's
		/// ItemSubKindId.
		/// </summary>
		ALL					= 0,
		HEAD				= 0x1,
		TOP					= 0x2,			// ボディ（上半身）
		BOTTOM				= 0x3,			// ズボン（下半身）
		SHIELD				= 0x34,
	}

	/// <summary>
	/// 絞込み対象装備レベルの範囲定義
	/// </summary>
    public struct MinMaxSet
    {
        public int min; //!< 装備レベルの最小値
        public int max; //!< 装備レベルの最大値
        /// <summary>
        /// 装備レベル範囲指定のインスタンスを生成
        /// </summary>
        /// <param name="min">指定条件となる最小値</param>
        /// <param name="max">指定条件となる最大値</param>
        public MinMaxSet(int min, int max) { this.min = min; this.max = max; }
    }

	/// <summary>
	/// 絞込み条件設定インスタンスを作成する
	/// </summary>
	public UpgradeFilteringSetting()
	{
		this.mainCategory = UpgradeFilteringSetting.MAIN_CATEGORY.ALL;
		this.weaponSubCategory = UpgradeFilteringSetting.SUB_WEAPON_CATEGORY.ALL;
		this.clothSubCategory  = UpgradeFilteringSetting.SUB_CLOTH_CATEGORY.ALL;
        // A max of 0 makes CheckEquipLevel accept every level, whatever min holds.
        this.equipLv.min = 0;
		this.equipLv.max = 0;
        // An itemLv of 0 makes CheckItemLevel accept every item.
        this.itemLv = 0;
	}
	/// <summary>
	/// 装備条件設定インスタンスを複写して作成する
	/// </summary>
	/// <param name="set">装備条件設定項目</param>
	public UpgradeFilteringSetting(UpgradeFilteringSetting set)
	{
		this.mainCategory = set.mainCategory;
		this.weaponSubCategory = set.weaponSubCategory;
		this.clothSubCategory = set.clothSubCategory;
        this.equipLv.min = set.equipLv.min;
		this.equipLv.max = set.equipLv.max;
		this.itemLv = set.itemLv;
	}

    /// <summary>
    /// 絞込み：装備の大分類
    /// </summary>
    public MAIN_CATEGORY mainCategory { get; set; }
    /// <summary>
    /// 絞込み：武器種類
    /// </summary>
    public SUB_WEAPON_CATEGORY weaponSubCategory { get; set; }
    /// <summary>
    /// 絞込み：防具種類
    /// </summary>
    public SUB_CLOTH_CATEGORY clothSubCategory { get; set; }

	/// <summary>
	/// 絞込み：装備レベルの最大値
	/// </summary>
	public int equipMaxLevel
    {
        get { return equipLv.max; }
		set { equipLv.max = value; }
	}
	/// <summary>
	/// 絞込み：装備レベルの最小値
	/// </summary>
	public int equipMinLevel
    {
        get { return equipLv.min; }
		set { equipLv.min = value; }
	}
	/// <summary>
	/// 絞込み：装備レベルの範囲
	/// </summary>
	public MinMaxSet equipLevel
    {
        // MinMaxSet is a struct, so the getter returns a copy; change the range through this
        // setter or through equipMinLevel and equipMaxLevel.
        get { return equipLv; }
        set { equipLv = value; }
	}
    private MinMaxSet equipLv;

	/// <summary>
	/// 絞込み：装備アイテム進化前後
	/// </summary>
	public int itemLv { get; set; }

	/// <summary>
	/// 設定済みの絞込み条件を指定の装備に適用した結果が、絞込み対象になるかを検査する
	/// </summary>
	/// <param name="item">絞込みを検査する装備情報</param>
	/// <returns>絞込みに合致するならばtrue</returns>
	public bool CheckEnableFiltering(ItemElement item)
	{
        if (CheckMainCategory(item) == false) return false;

		// Even with every setting at its default, an item that is neither weapon nor armor fails
		// here.
		if (CheckSubCategory(item) == false) return false;

		if (CheckEquipLevel(item) == false) return false;

		if (CheckItemLevel(item) == false) return false;

		return true;
    }

	/// <summary>
	/// 大分類に合致する装備であるかを検査する
	/// </summary>
	/// <param name="item">絞り込み対象の装備情報</param>
	/// <returns>指定の大分類であればtrue</returns>
    private bool CheckMainCategory(ItemElement item)
    {
		// 設定は「すべて」だから、全部の装備がOK
		if (mainCategory == UpgradeFilteringSetting.MAIN_CATEGORY.ALL)
        {
			return true;
        }

		// 予め設定されていた絞込み条件から、武器一覧を絞込みたい
		if (mainCategory == UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON && item.isWeapon)
        {
			return true;
        }
		
		// 予め設定されていた絞込み条件から、防具一覧を絞込みたい
		if (mainCategory == UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH && item.isArmor)
        {
			return true;
		}

		// 絞込み条件に属さない
		return false;
	}

	/// <summary>
	/// 小分類に合致する装備であるかを検査する
	/// </summary>
	/// <param name="item">絞り込み対象の装備情報</param>
	/// <returns>指定の小分類であればtrue</returns>
	private bool CheckSubCategory(ItemElement item)
	{
		// 装備が武器なら
		if (item.isWeapon)
		{
			// 全種なので武器は絞り込めます
			if (weaponSubCategory == UpgradeFilteringSetting.SUB_WEAPON_CATEGORY.ALL)
			{
				return true;
			}
			
			// 種類が指定武器種と同じなら絞り込める
			return ((int)weaponSubCategory == item.ItemSubKindId);
		}

		// 装備が防具なら
		if (item.isArmor)
		{
			// 全種なので防具は絞り込めます
			if (clothSubCategory == UpgradeFilteringSetting.SUB_CLOTH_CATEGORY.ALL)
			{
				return true;
			}
			
			// 種類が指定防具種と同じなら絞り込める
			return ((int)clothSubCategory == item.ItemSubKindId);
		}

		// 装備でない場合は、絞り込まれる
		return false;
	}

	/// <summary>
	/// 装備レベル値の範囲に合致する装備であるかを検査する
	/// </summary>
	/// <param name="item">絞り込み対象の装備情報</param>
	/// <returns>指定のレベル値であればtrue</returns>
	private bool CheckEquipLevel(ItemElement item)
	{
		// 装備レベルが0「すべて」なら、すべて絞り込めます
		if (equipLv.max == 0)
		{
			return true;
		}

		// 最大レベルのみ
		if (equipLevel.min == equipLevel.max)
		{
            // When min equals max, only the upper bound applies: min = max = 20 accepts levels 1
            // through 20.
            return item.equipLv <= equipLevel.max;
		}

		// 範囲指定
		return (equipLv.min <= item.equipLv && equipLv.max >= item.equipLv);
	}
	/// <summary>
	/// 0 accepts any item, 11 or more accepts any item at level 11 or above, and 1 to 10 needs an
	/// exact match; for example, a setting of 12 still accepts an item at 11.
	/// </summary>
	private bool CheckItemLevel(ItemElement item)
	{
		// 絞込み：指定無しなので、進化後フィルタ項目は「すべて」として扱う
		if (itemLv == 0)
		{
			return true;
		}

		// 絞込み：進化後なので、条件「進化後」を満たす物だけ取得する
		if (itemLv >= 11)
		{
			return item.itemLv >= 11;
		}

		// 絞込み：指定レベルの装備のみ
		return item.itemLv == itemLv;
	}

}
