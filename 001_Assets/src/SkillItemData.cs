/*
 * Loads skill item records from a binary table into the DataDicAbstract base, keyed by
 * skill_item_no, and answers lookups on them. Create hands three delegates to the base: one reads
 * the key, one reads a record and one reads the key back from a record. ReadElement pulls each
 * record field by field in file order and skips the columns it does not keep. When the language is
 * not Japanese, it replaces the name and description with entries from
 * StringTable.XlsDataDictionary. The values property caches a copy of the base values sorted by
 * number. The comparison helpers follow precondition chains down to a level-one skill to tell
 * whether two numbers belong to the same skill line.
 */
using System;
using System.Collections.Generic;
using static GenericDictionaryExtention;
using Avabel;

public class SkillItemData : DataDicAbstract<int, SkillItemElement>
{
	/// <summary>
	/// Sorted copy of base.values. The values getter fills it on first read while it is empty, and
	/// Clear empties it again.
	/// </summary>
	GenericDictionaryExtention.MyCollection<SkillItemElement> _values;
	public SkillItemData()
	{
	}

	// 武器種類
	byte[] leftWeaponTypes = new byte[]
	{
		1, 2, 4, 5, 6, 14, 18, 19, 52,
	};

	/// <summary>
	/// The base reads the table through these delegates: ReadKey for the leading key, ReadElement
	/// for each record, and KeyGet to index the record.
	/// </summary>
	public override bool Create(byte[] bytes)
	{
		return Create(bytes,
			(r) => ReadKey(r),
			(r) => ReadElement(r),
			(element) => KeyGet(element)
		);
	}

	/// <summary>
	/// Empties the sorted cache together with the base data, so the next values read takes a fresh
	/// copy and sorts it again.
	/// </summary>
	public override void Clear()
	{
		base.Clear();

		_values.Clear();
	}

	int KeyGet(SkillItemElement element)
	{
		return element.skill_item_no;
	}

	int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	/// <summary>
	/// Refills and sorts only while the cache holds no items. If the base is also empty, every read
	/// asks the base again.
	/// </summary>
	public override MyCollection<SkillItemElement> values
	{
		get
		{
			if (_values.Count <= 0)
			{
				_values = base.values;
				// ID順にソート
				_values.Sort((item1, item2) =>
				{
					// Ascending by skill_item_no. For example, items 300, 100 and 200 come out as
					// 100, 200, 300.
					return item1.skill_item_no - item2.skill_item_no;
				});
			}

			return _values;
		}
	}

	/// <summary>
	/// Every read and skip below must follow the table's column order exactly. One missed or extra
	/// read shifts all later fields, including the key of the next record.
	/// </summary>
	SkillItemElement ReadElement(BinaryStreamReader reader)
	{
		SkillItemElement element = new SkillItemElement();

		element.skill_item_no = reader.ReadInt();
		// Two string columns come before the name; they are skipped and not stored.
		reader.SkipShortString();
		reader.SkipShortString();
		element.japanese_name = reader.ReadShortString();
		element.japanese_description = reader.ReadShortString();
		element.skill_level = reader.ReadByte();
		element.trigger = reader.ReadByte();
		// Two byte columns are read and dropped.
		reader.ReadByte();
		reader.ReadByte();

		// Fills all three precondition slots that the constructor allocates.
		for (int i = 0; i < element.precondition_skill_item_no.Length; i++)
			element.precondition_skill_item_no[i] = reader.ReadInt();

		element.charge0_normal_skill_id = reader.ReadShortString();
		element.charge0_jumpping_skill_id = reader.ReadShortString();
		element.charge0_riding_skill_id = reader.ReadShortString();
		element.charge1_charge_time = reader.ReadFloat();
		element.charge1_normal_skill_id = reader.ReadShortString();
		element.charge1_jumpping_skill_id = reader.ReadShortString();
		element.charge1_riding_skill_id = reader.ReadShortString();
		element.charge2_charge_time = reader.ReadFloat();
		element.charge2_normal_skill_id = reader.ReadShortString();
		element.charge2_jumpping_skill_id = reader.ReadShortString();
		element.charge2_riding_skill_id = reader.ReadShortString();
		element.charge3_charge_time = reader.ReadFloat();
		element.charge3_normal_skill_id = reader.ReadShortString();
		element.charge3_jumpping_skill_id = reader.ReadShortString();
		element.charge3_riding_skill_id = reader.ReadShortString();
		element.icon_texture_name = reader.ReadShortString();

		// 使用武器
		for (int i = 0; i < 18; ++i)
			element.usedWeapons[i] = reader.ReadByte();

		// 習得に必要なポイント
		element.costPoint = reader.ReadInt();

		// 習得できる最低レベル
		element.limitLv = reader.ReadShort();
		// A string column after limitLv is read and discarded.
		reader.ReadShortString();

		// スキルブーストに必要なID
		element.skillboost_buff_id = reader.ReadInt();
		element.skillboost_cooldown_time = reader.ReadInt();
		element.skillboost_cost_jexp = reader.ReadInt();

		// マスター習得可否
		element.isMasterRegist = reader.ReadByte();

		// 分岐タイプ
		reader.SkipShortString();
		// The string column before it is skipped, and only the second one is kept as branchType.
		element.branchType = reader.ReadShortString();

		// 二刀の使用武器
		element.usedDualType[(int)SkillItemElement.DualWeaponType.SHORT_SWORD] = reader.ReadByte();
		// Together with the SHORT_SWORD byte above, this fills indices 1 to 8 in enum order. SPEAR
		// and ONE_HANDED_CANE (9 and 10) are read further down, and index 0 (NONE) is never
		// written, so it stays 0.
		element.usedDualType[(int)SkillItemElement.DualWeaponType.SWORD] = reader.ReadByte();
		element.usedDualType[(int)SkillItemElement.DualWeaponType.AX] = reader.ReadByte();
		element.usedDualType[(int)SkillItemElement.DualWeaponType.BLUNT] = reader.ReadByte();
		element.usedDualType[(int)SkillItemElement.DualWeaponType.GUN] = reader.ReadByte();
		element.usedDualType[(int)SkillItemElement.DualWeaponType.ETC] = reader.ReadByte();
		element.usedDualType[(int)SkillItemElement.DualWeaponType.KNUCKLE] = reader.ReadByte();
		element.usedDualType[(int)SkillItemElement.DualWeaponType.MAGIC_TOOL] = reader.ReadByte();
		// condition_display sits between the dual-weapon bytes in the file, so it has to be read
		// here.
		element.condition_display = reader.ReadByte();

		// 素手の使用可否
		element.usedWeapons[18] = reader.ReadByte();
		// 二刀素手の使用可否
		element.usedDualType[(int)SkillItemElement.DualWeaponType.SPEAR] = reader.ReadByte();
		// This is the last dual-weapon slot, index 10. usedWeapons[18], read just above, is the
		// 19th weapon slot, which the 18-byte loop leaves empty.
		element.usedDualType[(int)SkillItemElement.DualWeaponType.ONE_HANDED_CANE] = reader.ReadByte();

		// 必要クリアクエスト
		element.clear_quest_no = reader.ReadInt();

		// 左手
		for (int i = 0; i < 9; ++i)
		{
			// There are nine bool flags, one per entry of leftWeaponTypes, in order. Each true
			// flag adds that entry's type code. For example, if only the fourth flag is true,
			// needWeaponsLeft becomes [5].
			bool local;
			local = reader.ReadBool();
			if (local)
				element.needWeaponsLeft.Add(leftWeaponTypes[i]);
		}

		// ユニークフラグ
		element.unique_flg = reader.ReadBool();
		// 周回数制限
		element.limit_reincarnation_count_min = reader.ReadInt();

		// 言語別
		if (StringTable.languageType != LanguageType.Japanese)
		{
			// The key tries a seven-digit zero-padded number first. Skill 1234 looks up
			// "SkillItems0001234_1".
			string name = string.Empty;
			name = string.Format("SkillItems{0:0000000}_1", element.skill_item_no);
			if (StringTable.XlsDataDictionary.TryGetValue(name, out name))
				element.japanese_name = name;
			else
			{
				// If the padded key is absent, it tries the plain number, "SkillItems1234_1". If
				// neither key exists, the name read from the file stays.
				name = string.Format("SkillItems{0}_1", element.skill_item_no);
				if (StringTable.XlsDataDictionary.TryGetValue(name, out name))
					element.japanese_name = name;
			}

			string description = string.Empty;
			// The description uses the same padded-then-plain lookup with the suffix _2.
			description = string.Format("SkillItems{0:0000000}_2", element.skill_item_no);
			if (StringTable.XlsDataDictionary.TryGetValue(description, out description))
			{
				element.japanese_description = description;
			}
			else
			{
				description = string.Format("SkillItems{0}_2", element.skill_item_no);
				if (StringTable.XlsDataDictionary.TryGetValue(description, out description))
				{
					element.japanese_description = description;
				}
			}
		}

		// ロビー一覧では表示しない
		element.is_not_exec_lobby = reader.ReadBool();

		return element;
	}

	/// <summary>
	/// Looks up a record by its key, skill_item_no.
	/// </summary>
	public SkillItemElement find(int skill_item_no)
	{
		return FindInternal(skill_item_no);
	}

	public SkillItemElement FindByTriggerType(SkillItemElement.SkillTrigger triggerType)
	{
		// Returns the first record whose trigger byte equals the given trigger. FindSkill below
		// applies the same test.
		return FindInternal((item) => item.trigger == (byte)triggerType);
	}

	public List<SkillItemElement> FindDefaultSkill()
	{
		// Collects every record with an ATTACK, JUMP, STEP or SKILL_BOOST trigger.
		return FindAllInternal((item) => item.IsDefaultSKill);
	}

	public SkillItemElement FindSkill(SkillItemElement.SkillTrigger trigger)
	{
		return FindInternal((item) => item.trigger == (byte)trigger);
	}

	/// <summary>
	/// Follows the first precondition down until it reaches a skill of level 1 or lower. For
	/// example, 300 (level 3) needs 200 (level 2), which needs 100 (level 1), so the result is 100.
	/// It returns null if any number along the way has no record.
	/// </summary>
	public SkillItemElement GetLevelOneSkill(int skillItemNo)
	{
		SkillItemElement skillItem = this.find(skillItemNo);
		if (skillItem == null)
			return null;
		if (skillItem.skill_level <= 1)
			return skillItem;
		return GetLevelOneSkill(skillItem.precondition_skill_item_no[0]);
	}

	/// <summary>
	/// Two numbers count as the same skill line when they resolve to the same level-one skill.
	/// Equal numbers return true without a lookup. If either chain breaks, the result is false.
	/// </summary>
	public bool CompareSkill_Node(int skillItemNo1, int skillItemNo2)
	{
		if (skillItemNo1 == skillItemNo2)
			return true;

		SkillItemElement skillItem1 = GetLevelOneSkill(skillItemNo1);
		SkillItemElement skillItem2 = GetLevelOneSkill(skillItemNo2);
		if (skillItem1 == null || skillItem2 == null)
			return false;
		return skillItem1.skill_item_no == skillItem2.skill_item_no;
	}

	/// <summary>
	/// Adds a level check on top of CompareSkill_Node. In the example above, 200 and 300 share a
	/// line but differ in level, so the result is false.
	/// </summary>
	public bool CompareSkill_NodeLevel(int skillItemNo1, int skillItemNo2)
	{
		if (skillItemNo1 == skillItemNo2)
			return true;

		SkillItemElement skillItem1 = this.find(skillItemNo1);
		SkillItemElement skillItem2 = this.find(skillItemNo2);
		if (skillItem1 == null || skillItem2 == null)
			return false;
		if (skillItem1.skill_level != skillItem2.skill_level)
			return false;
		return CompareSkill_Node(skillItemNo1, skillItemNo2);
	}
}

/// <summary>
/// One skill item record. The constructor sizes the arrays that ReadElement fills by index, so
/// their lengths must keep matching the reader.
/// </summary>
public class SkillItemElement
{
	public int skill_item_no;
	public string japanese_name;
	public string japanese_description;
	public byte skill_level;
	public byte trigger;
	public int costPoint;
	public short limitLv;
	/// <summary>
	/// Three skill numbers. Only index 0 is followed by GetLevelOneSkill.
	/// </summary>
	public int[] precondition_skill_item_no;
	public byte condition_display;
	public string charge0_normal_skill_id;
	public string charge0_jumpping_skill_id;
	public string charge0_riding_skill_id;
	public float charge1_charge_time;
	public string charge1_normal_skill_id;
	public string charge1_jumpping_skill_id;
	public string charge1_riding_skill_id;
	public float charge2_charge_time;
	public string charge2_normal_skill_id;
	public string charge2_jumpping_skill_id;
	public string charge2_riding_skill_id;
	public float charge3_charge_time;
	public string charge3_normal_skill_id;
	public string charge3_jumpping_skill_id;
	public string charge3_riding_skill_id;
	public string icon_texture_name;
	/// <summary>
	/// Nineteen flag bytes indexed by weapon type minus one. IsUsedSkill tests for the value 1.
	/// </summary>
	public byte[] usedWeapons;
	/// <summary>
	/// One flag byte per DualWeaponType below TYPE_MAX, indexed by the enum value.
	/// </summary>
	public byte[] usedDualType;

	// スキルブーストに必要なID
	public int skillboost_buff_id;

	public int skillboost_cooldown_time;

	public int skillboost_cost_jexp;

	public byte isMasterRegist;
	public string branchType;

	public int clear_quest_no;

	// 片刀に必要な武器
	public System.Collections.Generic.List<byte> needWeaponsLeft;

	// ユニークスキルフラグ
	public bool unique_flg;

	public int limit_reincarnation_count_min;

	// ロビーでの表示対象外かフラグ
	public bool is_not_exec_lobby;

	/// <summary>
	/// Values from NONE to ONE_HANDED_CANE (0 to 10) index usedDualType. TYPE_MAX (11) is that
	/// array's length.
	/// </summary>
	public enum DualWeaponType : byte
	{
		NONE = 0,
		SHORT_SWORD,
		SWORD,
		AX,
		BLUNT,
		GUN,
		ETC,
		KNUCKLE,
		MAGIC_TOOL,
		SPEAR,
		ONE_HANDED_CANE,
		TYPE_MAX,

		/// <summary>
		/// These values lie outside usedDualType's range, so they must not be passed as the dual
		/// type to IsUsedSkill.
		/// </summary>
		INVALID = 255,
		LEFT_NONE = 12,
		LEFT_A = 13,
		LEFT_B = 14,
		LEFT_C = 15,
		LEFT_D = 16,
		LEFT_E = 17,
		LEFT_F = 18,
		LEFT_G = 19,
		LEFT_H = 20,
		LEFT_I = 21,
		LEFT_J = 22,
	}

	public enum Flags : byte
	{
		OK = 1,
		FAIL = 2,
        ASTERISK = 0x00,
	}

	/// <summary>
	/// The values match the trigger byte stored in each record. Values from AVATAR_SET (12) on are
	/// set explicitly, so the codes stay distinct.
	/// </summary>
	public enum SkillTrigger : byte
	{
		NONE = 0,		// 未設定
		ACTIVE,
		PASSIVE,
		HIT,
		BE_SHOT,
		HIT_BONUS,
		COUNTER,
		ATTACK,
		JUMP,
		STEP,
		MANUAL_PASSIVE,	// 常時：常時適用のパッシブ
		SKILL_BOOST,	// スキルブースト
        AVATAR_SET,
		/// <summary>
		/// Starts a separate run, 100 to 106, for the members that follow.
		/// </summary>
		SCHEDULE = 100,
		SUPERARMER,
		DAMAGE_DALC,
		DAMAGE_DALC_P,
		CRITICAL_CALC,
		SCHEDULE_60,
		SCHEDULE_10,
		/// <summary>
		/// Explicit numbers resume after the SCHEDULE run, leaving 13 and 14 without a name.
		/// </summary>
		REFRESH_SKILL = 15,
		NORMAL = 16,
		D_NORMAL = 17,
		SKILLBOOST_TRIGGER = 18,
		PartsSet = 19,
		CHARGE = 20,
		BUFF = 21,
		TOGGLE = 22,
		RIDE = 23,
		CONTINUED = 24,
		CONTINUED_B = 25,
		CONTINUED_C = 26,
		PassiveBuff = 27,
		Command = 28,
	}

	/// <summary>
	/// Starts every field at zero or an empty string, so anything ReadElement does not set stays at
	/// that default.
	/// </summary>
	public SkillItemElement()
	{
		skill_item_no = 0;
		japanese_name = string.Empty;
		japanese_description = string.Empty;
		skill_level = 0;
		trigger = 0;
		costPoint = 0;
		limitLv = 0;

		precondition_skill_item_no = new int[3];
		for (int i = 0; i < precondition_skill_item_no.Length; ++i)
			precondition_skill_item_no[i] = 0;

		charge0_normal_skill_id = string.Empty;
		charge0_jumpping_skill_id = string.Empty;
		charge0_riding_skill_id = string.Empty;
		charge1_charge_time = 0f;
		charge1_normal_skill_id = string.Empty;
		charge1_jumpping_skill_id = string.Empty;
		charge1_riding_skill_id = string.Empty;
		charge2_charge_time = 0f;
		charge2_normal_skill_id = string.Empty;
		charge2_jumpping_skill_id = string.Empty;
		charge2_riding_skill_id = string.Empty;
		charge3_charge_time = 0f;
		charge3_normal_skill_id = string.Empty;
		charge3_jumpping_skill_id = string.Empty;
		charge3_riding_skill_id = string.Empty;
		icon_texture_name = string.Empty;

		// Eighteen slots are filled in a loop and the last one separately, giving 19 in all.
		usedWeapons = new byte[18 + 1];
		for (int i = 0; i < 19; ++i)
			usedWeapons[i] = 0;

		// With TYPE_MAX at 11, the array holds indices 0 to 10.
		usedDualType = new byte[(int)DualWeaponType.TYPE_MAX];
		for (int i = 0; i < (int)DualWeaponType.TYPE_MAX; ++i)
			usedDualType[i] = 0;

		skillboost_buff_id = 0;

		skillboost_cooldown_time = 0;

		skillboost_cost_jexp = 0;

		condition_display = 0;
		branchType = string.Empty;

        clear_quest_no = 0;
		needWeaponsLeft = new System.Collections.Generic.List<byte>();
		unique_flg = false;
		limit_reincarnation_count_min = 0;
	}

	/// <summary>
	/// Used for ATTACK, JUMP, STEP, AVATAR_SET, ACTIVE, NORMAL and D_NORMAL triggers. Any other
	/// byte, including values outside the enum, gives false.
	/// </summary>
	public bool IsActiveSkill
	{
		get
		{
			switch ((SkillTrigger)trigger)
			{
				case SkillTrigger.ATTACK:
				case SkillTrigger.JUMP:
				case SkillTrigger.STEP:
				case SkillTrigger.AVATAR_SET:
				case SkillTrigger.ACTIVE:
				case SkillTrigger.NORMAL:
				case SkillTrigger.D_NORMAL:
					return true;
				default:
					return false;
			}
		}
	}

	public bool IsManualPassive
	{
		get
		{
			return this.trigger == (byte)SkillItemElement.SkillTrigger.MANUAL_PASSIVE;
		}
	}

	/// <summary>
	/// This set differs from IsActiveSkill. It includes SKILL_BOOST but not ACTIVE, AVATAR_SET,
	/// NORMAL or D_NORMAL.
	/// </summary>
	public bool IsDefaultSKill
	{
		get
		{
			switch ((SkillItemElement.SkillTrigger)this.trigger)
			{
				case SkillItemElement.SkillTrigger.ATTACK:
				case SkillItemElement.SkillTrigger.JUMP:
				case SkillItemElement.SkillTrigger.STEP:
				case SkillItemElement.SkillTrigger.SKILL_BOOST:
					return true;
				default:
					return false;
			}
		}
	}

	/// <summary>
	/// Gathers the twelve skill ids in charge order: normal, jumping, then riding for charges 0 to
	/// 3.
	/// </summary>
	public List<string> GetSkillIds()
	{
		string[] temp = new string[]{
			this.charge0_normal_skill_id,
			this.charge0_jumpping_skill_id,
			this.charge0_riding_skill_id,
			this.charge1_normal_skill_id,
			this.charge1_jumpping_skill_id,
			this.charge1_riding_skill_id,
			this.charge2_normal_skill_id,
			this.charge2_jumpping_skill_id,
			this.charge2_riding_skill_id,
			this.charge3_normal_skill_id,
			this.charge3_jumpping_skill_id,
			this.charge3_riding_skill_id,
		};

		List<string> skillIdList = new List<string>();

		foreach (string skillId in temp)
		{
			// Drops empty entries and repeats but keeps first-seen order. For example, "A", "A",
			// "" and "B" become ["A", "B"].
			if (!string.IsNullOrEmpty(skillId) && !skillIdList.Contains(skillId))
			{
				skillIdList.Add(skillId);
			}
		}

		return skillIdList;
	}

	/// <summary>
	/// right_weapon_type must be 1 to 19, because it indexes usedWeapons minus one.
	/// dual_weapon_type must be 0 to 10. For example, right type 2 with dual type 0 depends only on
	/// usedWeapons[1], since usedDualType[0] is never set to 1.
	/// </summary>
	public bool IsUsedSkill(byte right_weapon_type, byte dual_weapon_type, byte left_weapon_type)
	{
		// 両手に設定された武器か
		bool isUsed = (this.usedWeapons[right_weapon_type - 1] == 1 || this.usedDualType[dual_weapon_type] == 1);
		// Stays true when the skill lists no left-hand weapons, so only the right hand or dual
		// slot decides the result.
		bool isLeftMatching = true;

		// 左手の武器が必要なスキルか
		if (this.needWeaponsLeft.Count >= 1)
		{
			// 左の武器が設定と一致しているか
			isLeftMatching = (this.needWeaponsLeft.FindIndex(weapon_type => weapon_type == left_weapon_type) >= 0);
		}

		return isUsed && isLeftMatching;
	}

	public enum WeaponKind : byte
	{
		SHORT_SWORD = 1,
		SWORD,
		TWO_HAND_SWORD,
		BLUNT,
		AX,
		GUN,
		TWO_HAND_GUN,
		BOW,
		KNUCKLE,
        MAGIC_TOOL,
		ASTERISK = 0x00,
	}
}
