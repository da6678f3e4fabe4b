/*
 * Holds one item's master-data record as public fields and derives categories, model paths and
 * display text from them. Most boolean properties test itemKind, itemsubKind or both against
 * NewItemKind and NewItemSubKind. Because sub-kind codes repeat across kinds, the weapon and armor
 * checks pair the sub-kind with isWeaponCategory or isArmorCategory. Element-fix lookups and
 * description text read shared tables through GlobalResources.instance and StringTable on each
 * call, with no caching. Reading jpDescription rebuilds the stored text plus fixed sentences that
 * AddFixedDesc picks from the item's flags and sub-kind.
 */
using System;
using System.Text;
using UnityEngine;

public class ItemElementBase
{
	public ItemElementBase()
	{
	}

	/// <summary>
	/// Key that GetElementFixEquipElement uses to find this item's entry in
	/// itemElementFixEquipData.
	/// </summary>
	public int itemNo;
	/// <summary>
	/// ItemElement.GetEquipJobID parses this field as a comma-separated list of job IDs.
	/// </summary>
	public string enDescription;
	public string jpName;
	/// <summary>
	/// Raw description as assigned. Only the jpDescription setter writes it, and the getter appends
	/// fixed text to a copy, so this value itself never gains that text.
	/// </summary>
	private string _jpDescription; 
	public string hurigana;
	public byte itemKind;
	public byte itemsubKind;
	public byte isTrade;
	public byte isSale;
	public byte isDeposit;
	public byte isShortCut;
	public byte maxStack;
	public byte itemLv;
	public short weight;
	public int buyPrice;			// ゴールドの指定（ゴールド以外はデジタルコード）
	public int sellPrice;
	public byte hpAutoRepairInterval;
	public byte hpAutoRepairAmount;
	public byte spAutoRepairInterval;
	public byte spAutoRepairAmount;
	public short minATK;
	public short maxATK;
	public short minMATK;
	public short maxMATK;
	public short DEF;
	public short MDEF;
	public short HIT;
	public short adjustHP;
	public short adjustSP;
	public short adjustSTR;
	public short adjustINT;
	public short adjustVIT;
	public short adjustMEN;
	public short adjustDEX;
	public short equipLv;
	public bool[] equipJobs;
	public byte gender; //性別
	public string modelPath;
	public string modelPathMan;
	public string modelPathWoman;
	public string iconPath;
	/// <summary>
	/// Only the value 1 has an effect in GetModelPath: for head armor it puts the shared modelPath
	/// ahead of the sex-specific paths.
	/// </summary>
	public byte isHairDisp;
	public bool isFaceDisp;
	public int upgExp; //強化に何EXP必要か
	public short upgMaxLv; //強化限界値。状態異常回復武器は回数。
	public float upgPhysicUpVal;
	public float upgMagicUpVal;
	public float upgHpUpVal;
	public float upgSpUpVal;
	/// <summary>
	/// For slot-attach items, AddFixedDescForSlotAttachItem looks this value up as a slot buff ID.
	/// </summary>
	public int generalValue1;
	public int generalValue2;
	public int paymentValue;
	public string script;
	public float cooltime;
	public short atk_critical;
	/// <summary>
	/// When false, any weapon-category item counts as two-handed in isTwoHandWeapon.
	/// </summary>
	public bool dualEquip;
	/// <summary>
	/// Second-slot counterparts of the three model paths. ItemElement's array GetModelPath returns
	/// one next to its first-slot partner, and FindPath matches against them too.
	/// </summary>
	public string modelPath2;
	public string modelPathMan2;
	public string modelPathWoman2;
	public int modelGroupID;
	public bool isRecycle;
	public bool isTradeMaster;
	public byte rare;
	public int randomstatus_id;	// ランダムステータス付与アイテムID
	public bool isAstra;
	
	public bool isHairWigDisp = true; // マスタ外（装備中の男ウィッグ判定用）

	public bool fixing_owner_flg; // 自分固定スキルアイテムフラグ

	//■スロット
	public bool isRune;
	public int recyclePoint;
	public int cost;
	public short adddef;
	public short addmagdef;
	public short slot_cap;
	
	#region アスビマーケットデータ
	public bool syvodex_enable;			// アスビマーケットで取り引き可能かどうかのフラグ
	public int syvodex_default_price;	// アスビマーケット価格(初期値)
	public int syvodex_lower_price;		// アスビマーケット価格(最小)
	public int syvodex_upper_price;		// アスビマーケット価格(最大)
	#endregion アスビマーケットデータ
	
	/// <summary>
	/// Values are explicit wherever they jump. EQUIPMENT = 20 sits out of order in the list but
	/// clashes with no other member, and 13 has no member, so a byte cast to this type may land
	/// outside the named values.
	/// </summary>
	public enum NewItemKind : byte
	{
		ASTERISK = 0,
		USE,
		WEAPON,
		ARMOR,
		COLLECTION,
		QUEST,
		AVATAR_WEAPON,
		AVATAR_ARMOR,
		EQUIP = 8,
		ACCESSORIES = 9,
		CHARGE = 10,
		POTENTIAL_UNSEAL = 11,
		WEAPON_UNSEAL = 12,
		Avatar = 14,
		AvatarInvalid = 15,
		ACCESSORY = 16,
		EQUIP_ACCESSORY = 17,
		LAVEL3 = 18,
		COOK = 19,
		MAGIC = 21,
		SKILL = 22,
		GEAR = 23,
		VISION = 24,
		MASK = 25,
		COLOR = 26,
		EQUIPMENT = 20,
		EQUIPMENT_000 = 27,
		EQUIPMENT_PARTS = 28,
		EVOLUTION = 29,
		SOUL_CHIP = 30,
		SKILLSCROLL = 31,
		ITEMSCROLL = 32,
		CHARACTER = 33,
		ENEMY = 34,
	};

	/// <summary>
	/// Many numbers repeat here: HEAD, TOP_BODY, UNDER_BODY and ACCESSORY share 1–4 with the first
	/// weapon types, and RECOVERY = 13 and STATUS_RESET = 15 share values with TWO_HAND_SPEAR and
	/// KATANA. A sub-kind's meaning therefore depends on itemKind. Switches and equality tests on a
	/// cast value match by number, not by name.
	/// </summary>
	public enum NewItemSubKind : byte
	{
		ASTERISK = 0,
		SHORT_SWORD = 1,            // 短剣
		SWORD = 2,                  // 片手剣
		TWO_HAND_SWORD = 3,         // 両手剣
		BLUNT = 4,                  // 片手鈍器
		AX = 5,                     // 長物
		GUN = 6,                    // 銃
		TWO_HAND_BOW = 7,           // 両手弓
		CANE = 8,                   // 杖
		BOW = 9,                    // 弓
		TWO_HAND_GUN = 10,          // 両手銃
		TWO_HAND_BLUNT = 11,        // 両手鈍器
		TWO_HAND_AX = 12,           // 両手斧
		TWO_HAND_SPEAR = 13,        // 両手槍
		SPEAR = 14,                 // 槍
		KATANA = 15,                // 片手刀
		TWO_HAND_KATANA = 16,       // 両手刀
		MAGIC_TOOL = 17,            // 楽器
		KNUCKLE = 18,				// 素手
		ONE_HAND_CANE = 19,			// 片手杖
		HEAD = 1,                   // 頭
		TOP_BODY = 2,               // 体
		UNDER_BODY = 3,             // 足
		ACCESSORY = 4,              // １・２枠
		RECOVERY = 13,              // HP回復
		STATUS_RESET = 15,          // ステータスポイントリセット
		BAG_LIMIT_EXPAND = 22,      // 手荷物増加
		GARAGE_LIMIT_EXPAND = 23,   // アイテム倉庫増加
		REVIVAL = 24,               // 蘇生
		WEIGHT_LIMIT_EXPAND = 25,   // 重量増加
		DROP_UP = 33,               // アイテムドロップ率増加
		SKILL_RESET = 34,           // スキルリセット
		RANDOM_BOX = 35,            // ランダムボックス
		SETS_BOX = 36,              // 商品セットボックス
		BILLING_BUFF = 37,          // 課金バフ
		ELEMENT_GRANR = 39,			// エレメントグラナール
		ELEMENT_STRENGTHENING = 40,	// 属性装備強化
		EQ_LV_RELEASE = 41,			// 装備Lv制限解除
		JEWEL = 42,					// 保護
		SLOT_DETACH = 43,			// スロット解除（武器）
		SLOT_UNLOCK = 44,			// スロット解除（防具）
		SLOT_ATTACH_WEAPON = 45,	// スロット殴りキャラ
		SLOT_ATTACH_HEAD = 46,		// スロット頭
		SLOT_ATTACH_TOP_BODY = 47,	// スロット上体
		SLOT_ATTACH_UNDER_BODY = 48,// スロット下半身
		SLOT_ATTACH_ARMOR = 49,		// スロット体装備
		SLOT_ATTACH_ALL = 50,		// スロットオール
		SLOT_ATTACH_BODY = 51,		// スロット体殴り
		SHIELD = 52,				// 盾
		SLOT_ATTACH_SHIELD = 53,	// スロット盾
		COLLECT_BOOK_COPY_PAPER = 54,// 写し図のページ
		EQUIP_EVO_SUCCESS_ITEM = 55,	// 武器防具進化の阻止
		PET_ITEM = 56,				// ペット
		PET_FOOD = 57,				// ペットの餌
		USER_RAID_START = 58,		// レギオンレイド開始
		EQUIP_AROUSAL_SUCCESS_ITEM = 60, // 武器、防具、装飾の覚醒成功率アップ
		COMPOSITE_HEAD_TOP_UNDER = 61,	// 合成素材頭、上体、下半身
		COMPOSITE_HEAD_TOP = 62,			// 合成素材頭、上体
		COMPOSITE_TOP_UNDER = 63,		// 合成素材上体、下半身
		CRYSTALCASE_FRAME_EXPAND = 64,	// クリスタルケース枠拡張
		LEAGUE_STAMINA_RECOVER = 66,	// リーグ用リーグ参加数回復
		VOICE = 67,						// 称号ボイス
		EMOTION = 68,					// エモーション
		HOUSING_MATERIAL = 69,			// 村作成素材
		GUILD_FURNITURE = 70,			// 家具
		GUILD_ROOM_SHORT_TIME = 71,		// 村部屋短縮チケット
		COMPOSITE_ALL = 72,						// 合成素材全部
		ELEMENT_STRENGTHENING2 = 74,	// 属性装備強化2
		CHANGE_REINCARNATION_BONUS_SKILL = 75,	// 転生スキル変更
		ELEMENTCASE_FRAME_EXPAND = 77,	// 属性ケース枠拡張
		CHARACTER_NAME_CHANGE = 80,		// キャラクター名変更
		RESTORATION_DELETED_CHARACTER = 81,	// 削除されたキャラクターの復旧
		SELL_ITEM = 85,					// 売却エクスチェンジアイテム
		ENHANCE_STONE = 86,					// 強化石
		GP_EXCHANGE = 87,					// GP交換アイテム
		GENDER_CHANGE = 88,					// 性別チェンジアイテム
		DEFENSE_STAMINA_RECOVER = 89,		// 防衛戦用リーグ参加数回復
		TOTAL_POINT_RANKING_EVENT_STAMINA_RECOVER = 90,	// 総合ポイントランキングイベント参加数回復
		OTHER = 99,
		Avatar_Composite = 20,
		Avatar_AllInOne = 21,
		Avatar_Dress = 26,
		Avatar_DressUnder = 27,
		EQUIP_HEAD = 28,
		EQUIP_TOP = 29,
		EQUIP_BOTTOM = 30,
		CLOTH_SPECIAL = 31,
		ORGAN = 32,
		MANIA = 38,
		EXTRA = 59,
		CLOTH_EVENT = 65,
		SLOT_COPY = 73,
		SLOT_OPEN = 76,
		NEW_ITEM_SUB_KIND_SHIELD = 78,
		CLOTH_JEWELS = 79,
		WORN_ITEM_N = 82,
		ROBE = 83,
		WORN_ITEM_C = 84,
		WORN_ITEM_B = 91,
		Avatar_Shield = 92,
		Avatar_Accessory = 93,
		Avatar_Face = 94,
		Avatar_Tops = 95,
		Avatar_Under = 96,
		FUKUPPER = 97,
		FUKUUNDER = 98,
		MAGIC_STONE = 100,
		SUB = 101,
		BUFFEX_MIX_CATEGORY = 102,
		BUFFEX_ABILITY = 103,
		MUTATION_SCROLL = 104,
		DUNGEON_KEY = 105,
		ICON_CHANGE_1 = 106,
		SET_EQUIPMENT_PACKED2 = 107,
		GENOMU_DROP_UP = 108,
		NEW_ITEM_SUB_KIND_SWORD = 109,
		NEW_ITEM_SUB_KIND_TACHI = 110,
		NEW_ITEM_SUB_KIND_SPEAR = 111,
		NEW_ITEM_SUB_KIND_KATANA = 112,
		NEW_ITEM_SUB_KIND_STAFF = 113,
		NEW_ITEM_SUB_KIND_AXE = 114,
		NEW_ITEM_SUB_KIND_MACE = 115,
		NEW_ITEM_SUB_KIND_OFUDA = 116,
		NEW_ITEM_SUB_KIND_ONMYO = 117,
		NEW_ITEM_SUB_KIND_OFUDA_2 = 118,
		NEW_ITEM_SUB_KIND_ONMYO_2 = 119,
		NEW_ITEM_SUB_KIND_STAFF_2 = 120,
		NEW_ITEM_SUB_KIND_HELMET = 121,
		NEW_ITEM_SUB_KIND_ARMOR = 122,
		Gem = 123,
		LevelStone = 124,
		SHIELDEVOLUTION = 125,
		FRAME_SMALL = 126,
		FRAME_LARGE = 127,
		IworkEquipment = 128,
		Cloak = 129,
		MasterCloak = 130,
		Gem_LvStone = 134,				// スロットレベルストーン
	};

	// 可否
	public enum Propriety : byte
	{
		MARU = 0,	// ○
		BATSU = 1,	// ×
	};

	// Is this an equip item?
	public bool isEquipItem
	{
		get {
			if (isWeaponCategory || isArmorCategory) {
				return true;
			}
			return false;
		}
	}

	// Is this a weapon?
	public bool isWeapon
	{
		get {
			if (itemKind == (int)ItemElementBase.NewItemKind.WEAPON) {
				return true;
			}
			return false;
		}
	}

	// Is this an armor?
	public bool isArmor
	{
		get {
			if (itemKind == (int)ItemElementBase.NewItemKind.ARMOR) {
				return true;
			}
			return false;
		}
	}

	// Is this an avatar weapon?
	public bool isAvatarWeapon
	{
		get {
			if (itemKind == (int)ItemElementBase.NewItemKind.AVATAR_WEAPON) {
				return true;
			}
			return false;
		}
	}

	// Is this avatar armor?
	public bool isAvatarArmor
	{
		get {
			if (itemKind == (int)ItemElementBase.NewItemKind.AVATAR_ARMOR) {
				return true;
			}
			return false;
		}
	}

	public bool isAvatar
	{
		get {
			if (isAvatarWeapon || isAvatarArmor) {
				return true;
			}
			return false;
		}
	}

	// Is this an use item?
	public bool isUseItem
	{
		get {
			if (itemKind == (int)ItemElementBase.NewItemKind.USE)
				return true;
			return false;
		}
	}

	// Is this an collect item?
	public bool isCollectItem
	{
		get {
			if (itemKind == (int)ItemElementBase.NewItemKind.COLLECTION) {
				return true;
			}
			return false;
		}
	}

	// Is this an regular or avatar weapon?
	public bool isWeaponCategory
	{
		get {
			if (isWeapon || isAvatarWeapon)
				return true;
			return false;
		}
	}

	// Is this an regular or avatar armor?
	public bool isArmorCategory
	{
		get {
			if (isArmor || isAvatarArmor) {
				return true;
			}
			return false;
		}
	}

	// Is this a short sword?
	public bool isShortSword
	{
		get {
			// The weapon-type checks need isWeaponCategory because the same codes name armor
			// slots: sub-kind 1 is SHORT_SWORD for a weapon but HEAD for armor.
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.SHORT_SWORD) {
				return true;
			}
			return false;
		}
	}

	// Is this a sword?
	public bool isSword
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.SWORD) {
				return true;
			}
			return false;
		}
	}

	// Is this a two handed sword?
	public bool isTwoHandSword
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.TWO_HAND_SWORD) {
				return true;
			}
			return false;
		}
	}

	// Is this a blunt?
	public bool isBlunt
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.BLUNT) {
				return true;
			}
			return false;
		}
	}

	// Is this a two handed blunt?
	public bool isTwoHandBlunt
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.TWO_HAND_BLUNT) {
				return true;
			}
			return false;
		}
	}

	// Is this a axe?
	public bool isAxe
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.AX) {
				return true;
			}
			return false;
		}
	}

	// Is this a two two handed axe?
	public bool isTwoHandAxe
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.TWO_HAND_AX) {
				return true;
			}
			return false;
		}
	}

	// Is this a gun?
	public bool isGun
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.GUN) {
				return true;
			}
			return false;
		}
	}

	// Is this a two handed gun?
	public bool isTwoHandGun
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.TWO_HAND_GUN) {
				return true;
			}
			return false;
		}
	}

	// Is this a bow?
	public bool isBow
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.BOW) {
				return true;
			}
			return false;
		}
	}

	// Is this a two handed bow?
	public bool isTwoHandBow
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.TWO_HAND_BOW) {
				return true;
			}
			return false;
		}
	}

	// Is this a cane?
	public bool isCane
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.CANE) {
				return true;
			}
			return false;
		}
	}

	// Is this a spear?
	public bool isSpear
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.SPEAR) {
				return true;
			}
			return false;
		}
	}

	// Is this a two handed spear?
	public bool isTwoHandSpear
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.TWO_HAND_SPEAR) {
				return true;
			}
			return false;
		}
	}

	// Is this a Katana?
	public bool isKatana
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.KATANA) {
				return true;
			}
			return false;
		}
	}

	// Is this a two handed Katana?
	public bool isTwoHandKatana
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.TWO_HAND_KATANA) {
				return true;
			}
			return false;
		}
	}

	// Is this a Magic Tool?
	public bool isMagicTool
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.MAGIC_TOOL) {
				return true;
			}
			return false;
		}
	}

	// Is this a knuckle?
	public bool isKnuckle
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.KNUCKLE) {
				return true;
			}
			return false;
		}
	}
	
	// Is this a OneHandCane?
	public bool isOneHandCane
	{
		get {
			if (isWeaponCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.ONE_HAND_CANE) {
				return true;
			}
			return false;
		}
	}

	// Is this a two handed weapon?
	public bool isTwoHandWeapon
	{
		get {
			// Decided by dualEquip alone, not by sub-kind: a SWORD with dualEquip false counts as
			// two-handed, and a TWO_HAND_SWORD with dualEquip true does not.
			if (isWeaponCategory && !dualEquip) {
				return true;
			}
			return false;
		}
	}

	// Is this a head equip?
	public bool isHead
	{
		get {
			// Armor counterpart of the weapon checks. Sub-kinds 1–4 mean head, top, bottom and
			// accessory only under an armor or avatar-armor kind.
			if (isArmorCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.HEAD) {
				return true;
			}
			return false;
		}
	}

	// Is this a body equip?
	public bool isTop
	{
		get {
			if (isArmorCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.TOP_BODY) {
				return true;
			}
			return false;
		}
	}

	// Is this a pants equip?
	public bool isBottom
	{
		get {
			if (isArmorCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.UNDER_BODY) {
				return true;
			}
			return false;
		}
	}

	// Is this an accessory?
	public bool isAccessory
	{
		get {
			if (isArmorCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.ACCESSORY) {
				return true;
			}
			return false;
		}
	}

	// Is this a shield?
	public bool isShield
	{
		get {
			if (isArmorCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.SHIELD) {
				return true;
			}
			return false;
		}
	}

	// Is this a jewel
	public bool isJewel
	{
		get {
			if (isArmorCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.JEWEL) {
				return true;
			}
			return false;
		}
	}

	// Is this a Composite Armor HTU
	public bool isCompositeHTU
	{
		get {
			if (isArmorCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.COMPOSITE_HEAD_TOP_UNDER) {
				return true;
			}
			return false;
		}
	}

	// Is this a Composite Armor HT
	public bool isCompositeHT
	{
		get {
			if (isArmorCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.COMPOSITE_HEAD_TOP) {
				return true;
			}
			return false;
		}
	}

	// Is this a Composite Armor TU
	public bool isCompositeTU
	{
		get {
			if (isArmorCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.COMPOSITE_TOP_UNDER) {
				return true;
			}
			return false;
		}
	}
	
	// Is this a Composite Armor ALL
	public bool isCompositeALL
	{
		get {
			if (isArmorCategory && itemsubKind == (int)ItemElementBase.NewItemSubKind.COMPOSITE_ALL) {
				return true;
			}
			return false;
		}
	}
	
	// Is this a Composited Armor?
	public bool isCompositeArmor
	{
		get {
			// True for armor-category items with sub-kind 61, 62, 63 or 72. Each part check adds
			// the armor-category condition on its own.
			if (isCompositeHTU || isCompositeHT || isCompositeTU || isCompositeALL) {
				return true;
			}
			return false;
		}
	}

	// Is this a Pet?
	public bool isPet 
	{
		get {
			// This and the sub-kind tests that follow, except isFurniture, ignore itemKind. Any
			// item with the matching sub-kind number returns true.
			if (itemsubKind == (int)ItemElementBase.NewItemSubKind.PET_ITEM) {
				return true;
			}
			return false;
		}
	}
	
	// レギオンレイド開始アイテムか？
	public bool isUserRaidStart 
	{
		get {
			return (itemsubKind == (int)ItemElementBase.NewItemSubKind.USER_RAID_START);
		}
	}

	//称号ボイス
	public bool isVoice {
		get {
			return (itemsubKind == (int)ItemElementBase.NewItemSubKind.VOICE);
		}
	}

	//エモーション
	public bool isEmotion {
		get {
			return (itemsubKind == (int)ItemElementBase.NewItemSubKind.EMOTION);
		}
	}

	// 家具か
	public bool isFurniture {
		get {
			// Needs both the COLLECTION kind and the furniture sub-kind (70), so sub-kind 70 under
			// another kind is not furniture.
			return (itemKind == (int)ItemElementBase.NewItemKind.COLLECTION && itemsubKind == (int)ItemElementBase.NewItemSubKind.GUILD_FURNITURE);
		}
	}

	// Is this a Element Strengthening Equipment?
	public bool isElementStrengtheningCategory 
	{
		get {
			// Covers both element-strengthening codes, 40 and 74.
			return (itemsubKind == (int)ItemElementBase.NewItemSubKind.ELEMENT_STRENGTHENING || isElementStrengthening2); 
		}
	}

	// Is this a Element Strengthening Equipment?
	public bool isElementStrengthening2
	{
		get {
			return (itemsubKind == (int)ItemElementBase.NewItemSubKind.ELEMENT_STRENGTHENING2);
		}
	}

	//転生スキル変更アイテムか
	public bool isChangeReincarnationBonusSkill
	{
		get {
			return (itemsubKind == (int)ItemElementBase.NewItemSubKind.CHANGE_REINCARNATION_BONUS_SKILL);
		}
	}

	// キャラクター名変更アイテム
	public bool isNameChangeItem
	{
		get {
			return (itemsubKind == (int)ItemElementBase.NewItemSubKind.CHARACTER_NAME_CHANGE);
		}
	}
	
	// 削除されたキャラクターの復旧
	public bool isRestorationCharaItem
	{
		get {
			return (itemsubKind == (int)ItemElementBase.NewItemSubKind.RESTORATION_DELETED_CHARACTER);
		}
	}

	// 売却エクスチェンジアイテム
	public bool isSellItem
	{
		get {
			return (itemsubKind == (int)ItemElementBase.NewItemSubKind.SELL_ITEM);
		}
	}

	// GP交換アイテム
	public bool isGpExcahngeItem
	{
		get {
			return (itemsubKind == (int)ItemElementBase.NewItemSubKind.GP_EXCHANGE);
		}
	}

	// 強化石エクスチェンジアイテム
	public bool isEnhanceStoneItem
	{
		get {
			return (itemsubKind == (int)ItemElementBase.NewItemSubKind.ENHANCE_STONE);
		}
	}
	
	// 性別チェンジアイテム
	public bool isGenderChangeItem
	{
		get {
			return (itemsubKind == (int)ItemElementBase.NewItemSubKind.GENDER_CHANGE);
		}
	}
	
	// HP回復アイテムか
	public bool isRecoveryItem
	{
		get {
			return (itemsubKind == (int)ItemElementBase.NewItemSubKind.RECOVERY);
		}
	}
	
	// スロットに装着するアイテム
	public bool isSlotAttachItem
	{
		get {
			// Accepts sub-kinds 45–51 and 53. SHIELD (52), which sits between them, is excluded,
			// as is every other value.
			switch ((ItemElementBase.NewItemSubKind)itemsubKind) {
			case NewItemSubKind.SLOT_ATTACH_WEAPON:	// スロット殴りキャラ
			case NewItemSubKind.SLOT_ATTACH_HEAD:	// スロット頭
			case NewItemSubKind.SLOT_ATTACH_TOP_BODY:	// スロット上体
			case NewItemSubKind.SLOT_ATTACH_UNDER_BODY:	// スロット下半身
			case NewItemSubKind.SLOT_ATTACH_ARMOR:	// スロット体装備
			case NewItemSubKind.SLOT_ATTACH_ALL:	// スロットオール
			case NewItemSubKind.SLOT_ATTACH_BODY:	// スロット体殴り
			case NewItemSubKind.SLOT_ATTACH_SHIELD:	// スロット盾
				return true;
			default:
				return false;
			}
		}
	}
	
	// 装着 or 解除できるのか(立ち絵で適切な解像度を決める事ができるものだけ)
	public bool isPrev
	{
		// Weapons and both avatar kinds always qualify. Plain armor qualifies unless its sub-kind
		// is ACCESSORY (4) or JEWEL (42). Every other kind returns false.
		get {
			// 武器とアバター装備は対象
			if(itemKind == (int)NewItemKind.WEAPON
				|| itemKind == (int)NewItemKind.AVATAR_ARMOR
				|| itemKind == (int)NewItemKind.AVATAR_WEAPON) {
				return true;
			}
			
			// 防具でアクセサリーとジュエルは対象外
			if(itemKind == (int)NewItemKind.ARMOR
				&& itemsubKind != (int)NewItemSubKind.ACCESSORY
				&& itemsubKind != (int)NewItemSubKind.JEWEL) {
				return true;
			}
			
			return false;
		}
	}

	//装備固有情報を表示する内容が入っているか
	//現在は 武器と鎧でアクセサリー、ジュエル以外が該当
	public bool isEquipUniqueInfo {
		get {
			// 武器は表示対象
			if(isWeapon) {
				return true;
			}
			
			// 防具でアクセサリーとジュエル以外は表示対象
			if(isArmor && !isAccessory && !isJewel) {
				return true;
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// Numbered 1 and 2 for man and woman. GetModelPath's sex argument uses 0 and 1 instead, so
	/// these values can't be passed to it directly.
	/// </summary>
	public enum EquipGender :byte
	{
		ASTERISK = 0,
		MAN = 1,
		WOMAN = 2,
	};
	
	public string GetModelPath(int sex)
	{
		// The non-empty check on modelPath is part of the head-armor test. A head item with an
		// empty modelPath falls through to the sex-specific paths. For example, sex 1 with a
		// non-empty modelPathWoman returns modelPathWoman. A sex other than 0 or 1 returns
		// modelPath, which may be null.
		if(itemKind == (int)ItemElementBase.NewItemKind.ARMOR && itemsubKind == (int)ItemElementBase.NewItemSubKind.HEAD
			&& isHairDisp == 1
			&& modelPath != null && modelPath != string.Empty) {
			return this.modelPath;
		}
		if(sex == 0 && modelPathMan != null && modelPathMan != string.Empty) {
			return this.modelPathMan;
		}
		if(sex == 1 && modelPathWoman != null && modelPathWoman != string.Empty) {
			return this.modelPathWoman;
		}
		return this.modelPath;
	}

	// Is this Random Status Item?
	public bool isRandomStatusItem
	{
		get {
			// ランダムIDを持っているかどうかで判定
			return (randomstatus_id > 0);
		}
	}

	// アイテム種と武器防具の掛け算の値を取得
	public int ItemKindId
	{
		get {
			// Packs both codes into one number. For example, ARMOR (3) with HEAD (1) gives 3001.
			// Since itemsubKind is a byte and stays below 1000, distinct pairs never collide.
			return itemKind * 1000 + itemsubKind;
		}
	}

	// 武器防具の掛け算の値を取得
	public int ItemSubKindId
	{
		get {
			return itemsubKind;
		}
	}
	
	public ItemElementFixEquipElement GetElementFixEquipElement ()
	{
		// Looks up the shared table on each call. The helpers below call this again rather than
		// keeping the result.
		return GlobalResources.instance.itemElementFixEquipData.Find (this.itemNo);
	}
	
	public bool IsElementFixEquip ()
	{
		return !(GetElementFixEquipElement () == null);
	}
	
	public bool IsSameGroupElementFixEquip (ElementType element_type)
	{
		// Stays false when the item has no element-fix entry.
		bool is_same = false;
		ItemElementFixEquipElement elem = GetElementFixEquipElement ();
		if (elem != null) {
			is_same = elem.IsSameGroupElement(element_type);
		}
		
		return is_same;
	}
	
	public string GetFixElementIconPath ()
	{
		// Items without an element-fix entry get string.Empty rather than null.
		string icon_path = string.Empty;
		ItemElementFixEquipElement elem = GetElementFixEquipElement ();
		if (elem != null) {
			icon_path = elem.GetElementIconPath ();
		}
		
		return icon_path;
	}
	
	public string JpNameWithColor {
		get {
			if (fixing_owner_flg) {
				// Wraps the name in bracketed hex color tags, green and then back to white, when
				// the owner-fixed flag is set. Other items get the plain name.
				return "[00FF00]" + jpName + "[FFFFFF]";
			}
			return jpName;
		}
	}
	
	public string jpDescription {
		get {
			// Builds a new string on every read. Assigning a value read from this getter stores
			// the fixed text in _jpDescription, and the next read appends it again.
			StringBuilder strBuilder = new StringBuilder(this._jpDescription);
			AddFixedDesc(ref strBuilder);
			return strBuilder.ToString();
		}
		set {
			this._jpDescription = value;
		}
	}

	// 説明文の固定説明部分を戻り値のstring型ではなく出力値として受け取る
	private void AddFixedDesc(ref StringBuilder strBuilder)
	{
		// アイテムの種類から説明を組み立てる
		if(isAstra)	// アストラアイテム
		{
			// Several pieces can stack, in this order: the Astra text, then the random-status
			// text, then either the slot-attach text or one sub-kind text.
			this.AddFixedDescForAstra(ref strBuilder);
		}

		if(isRandomStatusItem)	// ランダム値付与アイテム
		{
			this.AddFixedDescForRandomStatusItem(ref strBuilder);
		}

		// アイテムの種類に応じて説明を組み立てる
		// スロットに付与するタグが類似している箇所に関してはここで確認する
		if(isSlotAttachItem) {
			this.AddFixedDescForSlotAttachItem(ref strBuilder);
		} else {
			// Chooses by itemsubKind alone. Sub-kinds not listed here add nothing.
			switch((NewItemSubKind)itemsubKind) {
			case NewItemSubKind.WEIGHT_LIMIT_EXPAND:	// 重量増加
				this.AddFixedDescForWeightLimitExpandItem(ref strBuilder);
				break;

			case NewItemSubKind.BAG_LIMIT_EXPAND:	// 所持増加
				this.AddFixedDescForBagLimitExpandItem(ref strBuilder);
				break;
				
			case NewItemSubKind.GARAGE_LIMIT_EXPAND:	// 倉庫増加
				this.AddFixedDescForGarageLimitExpandItem(ref strBuilder);
				break;

			case NewItemSubKind.CRYSTALCASE_FRAME_EXPAND:	// クリスタルケース枠拡張
				this.AddFixedDescForCrystalCaseExpandItem(ref strBuilder);
				break;

			case NewItemSubKind.ELEMENTCASE_FRAME_EXPAND:	// 属性ケース枠拡張
				this.AddFixedDescForElementCaseExpandItem(ref strBuilder);
				break;
				
			case NewItemSubKind.BILLING_BUFF:			// パワーアップ課金バフ
				this.AddFixedDescForBillingBuffItem(ref strBuilder);
				break;
			}
		}
	}

	// アストラに関する固定部分説明文
	private void AddFixedDescForAstra(ref StringBuilder strBuilder)
	{
		strBuilder.Append(StringTable.GetStringTable(StringTable.TableData.ItemDataUI1));
	}

	private void AddFixedDescForRandomStatusItem(ref StringBuilder strBuilder)
	{
		strBuilder.Append(StringTable.GetStringTable(StringTable.TableData.ItemDataUI4));
	}

	private void AddFixedDescForSlotAttachItem(ref StringBuilder strBuilder)
	{
		// A missing slot buff entry adds no text. Otherwise both notes below can be appended, and
		// each is added when its flag is false.
		SlotBuffElement slotBuffElement = GlobalResources.instance.slotBuffData.find(this.generalValue1);
		if(slotBuffElement == null) {
			return;
		}
		
		if(!slotBuffElement.isOverlap) {
			strBuilder.Append(StringTable.GetStringTable(StringTable.TableData.SlotBuffDataUI2));
		}
		
		if(!slotBuffElement.isReflectedCrystalCase) {
			strBuilder.Append(StringTable.GetStringTable(StringTable.TableData.SlotBuffDataUI3));
		}
	}

	// 重量増加に関する固定部分の説明文
	private void AddFixedDescForWeightLimitExpandItem(ref StringBuilder strBuilder)
	{
		int? weightLimit = GlobalResources.instance.constData.GetIntValueTry(GameConstants.WEIGHT_LIMIT_BASE);
		if(!weightLimit.HasValue) {
			weightLimit = 0;
		}
		int? weightLimitExtend = GlobalResources.instance.constData.GetIntValueTry(GameConstants.WEIGHT_EXTEND_MAX);
		if(!weightLimitExtend.HasValue) {
			weightLimitExtend = 0;
		}
		// A missing constant counts as 0. With a base of 500 and an extension maximum of 300, the
		// number formatted into ItemDataUI2 is 800.
		strBuilder.AppendFormat(StringTable.GetStringTable(StringTable.TableData.ItemDataUI2), weightLimit.Value + weightLimitExtend.Value);
	}
	
	// 所持増加に関する固定部分の説明文
	private void AddFixedDescForBagLimitExpandItem(ref StringBuilder strBuilder)
	{
		int? bagLimit = GlobalResources.instance.constData.GetIntValueTry(GameConstants.BAG_LIMIT_BASE);
		if(!bagLimit.HasValue) {
			bagLimit = 0;
		}
		int? bagLimitExtend = GlobalResources.instance.constData.GetIntValueTry(GameConstants.BAG_LIMIT_EXTEND_MAX);
		if(!bagLimitExtend.HasValue) {
			bagLimitExtend = 0;
		}
		// Uses the same ItemDataUI3 template as the garage and case-expansion texts. Only the
		// number differs.
		strBuilder.AppendFormat(StringTable.GetStringTable(StringTable.TableData.ItemDataUI3), bagLimit.Value + bagLimitExtend.Value);
	}
	
	// 倉庫増加に関する固定部分の説明文
	private void AddFixedDescForGarageLimitExpandItem(ref StringBuilder strBuilder)
	{
		int? garageLimit = GlobalResources.instance.constData.GetIntValueTry(GameConstants.GARAGE_LIMIT_BASE);
		if(!garageLimit.HasValue) {
			// Unlike the bag and weight cases, a missing base falls back to 40. With no extension
			// entry either, the text shows 40.
			garageLimit = 40;
		}
		int? garageLimitExtend = GlobalResources.instance.constData.GetIntValueTry(GameConstants.GARAGE_LIMIT_EXTEND_MAX);
		if(!garageLimitExtend.HasValue) {
			garageLimitExtend = 0;
		}
		strBuilder.AppendFormat(StringTable.GetStringTable(StringTable.TableData.ItemDataUI3), garageLimit.Value + garageLimitExtend.Value);
	}
	
	// クリスタル枠拡張に関する固定部分の説明文
	private void AddFixedDescForCrystalCaseExpandItem(ref StringBuilder strBuilder)
	{
		int? crystalCaseLimitExtend = GlobalResources.instance.constData.GetIntValueTry(GameConstants.CRYSTALCASE_LIMIT_EXTEND_MAX);
		if(!crystalCaseLimitExtend.HasValue) {
			crystalCaseLimitExtend = 0;
		}
		// There is no base constant here. The number shown is the extension maximum alone, or 0
		// when it is missing.
		strBuilder.AppendFormat(StringTable.GetStringTable(StringTable.TableData.ItemDataUI3), crystalCaseLimitExtend.Value);
	}

	// 属性ケース枠拡張に関する固定部分の説明文
	private void AddFixedDescForElementCaseExpandItem(ref StringBuilder strBuilder)
	{
		int? elementCaseLimitExtend = GlobalResources.instance.constData.GetIntValueTry(GameConstants.ELEMENTCASE_LIMIT_EXTEND_MAX);
		if(!elementCaseLimitExtend.HasValue) {
			elementCaseLimitExtend = 0;
		}
		strBuilder.AppendFormat(StringTable.GetStringTable(StringTable.TableData.ItemDataUI3), elementCaseLimitExtend.Value);
	}

	// パワーアップ課金に関する固定部分の説明文
	private void AddFixedDescForBillingBuffItem(ref StringBuilder strBuilder)
	{
		int? itemBuyNumMax = GlobalResources.instance.constData.GetIntValueTry(GameConstants.BUFFEX_ITEM_USE_LIMIT);
		if(!itemBuyNumMax.HasValue) {
			// A missing use-limit constant falls back to 10, which is formatted into ItemDataUI5.
			itemBuyNumMax = 10;
		}
		strBuilder.AppendFormat(StringTable.GetStringTable(StringTable.TableData.ItemDataUI5), itemBuyNumMax.Value);
	}
}
