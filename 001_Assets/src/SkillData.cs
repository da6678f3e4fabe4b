/*
 * Skill table keyed by skill_no, loaded through DataDicAbstract.Create with ReadKey, ReadElement
 * and KeyGet callbacks. While keys are read, ReadKey also records every skill_no under its
 * skill_id string, because one skill_id can cover several numbered rows. Finding by number goes
 * straight to the table. Finding by skill_id walks those numbers and, for the four DETC_ attack
 * IDs, picks the row whose weapon_category fits the right or left weapon. Clear empties both the
 * table and this name index.
 */
using System.Collections.Generic;
using Avabel;

/// <summary>
/// スキルデータテーブル
/// key - skill_no
/// </summary>
public class SkillData : DataDicAbstract<int, SkillElement>
{
	private readonly string DUAL_ETC_ID1 = "DETC_ATTACK01";	//通常攻撃1
	private readonly string DUAL_ETC_ID2 = "DETC_ATTACK02";	//通常攻撃2
	private readonly string DUAL_ETC_ID3 = "DETC_ATTACK03";	//通常攻撃3
	private readonly string DUAL_ETC_JUMP_ID1 = "DETC_JATTACK01";  //通常ジャンプ攻撃

	/// <summary>
	/// keyをskill_id文字列にして値はskill_noの配列になる
	/// </summary>
	/// <value>The key match dictionary.</value>
	private CompactDictionary<string, List<int>> _keyMatchDictionary = new CompactDictionary<string, List<int>>();

	public SkillData()
	{
	}

	private CompactDictionary<string, List<int>> keyMatchDictionary
	{
		get
		{
			return this._keyMatchDictionary;
		}
	}

	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}

	private int KeyGet(SkillElement element)
	{
		return element.skill_no;
	}
	private int ReadKey(BinaryStreamReader reader)
	{
		// The key record carries both the number and the ID string, and both must be read in this
		// order.
		int skill_no = reader.ReadInt();
		string skill_id = reader.ReadShortString();

		if (!keyMatchDictionary.ContainsKey(skill_id))
		{
			keyMatchDictionary[skill_id] = new List<int>();
		}

		// Numbers are appended in read order, and the lookup by ID walks them in that same order.
		keyMatchDictionary[skill_id].Add(skill_no);

		return skill_no;
	}

	private SkillElement ReadElement(BinaryStreamReader reader)
	{
		SkillElement element = new SkillElement();
		element.skill_no		= reader.ReadInt();
		element.skill_id		= reader.ReadShortString();
		element.skill_type		= reader.ReadByte();
		element.derivation_type = reader.ReadByte();
		element.derivation_skill_id = reader.ReadShortString();
		element.consume_skill_point = reader.ReadShort();
		// This float and the next byte are consumed without being stored, which keeps the later
		// fields aligned.
		reader.Skip(sizeof(float)); // class_bonus_ratio
		reader.ReadByte(); // この値が使われる下りが無いので黙殺
		element.coordinate_selecting = reader.ReadBool();
		element.adjustment_target = reader.ReadByte();
		element.adjustment_type = reader.ReadByte();
		element.adjustment_length = reader.ReadFloat();
		element.spellcasting_time = reader.ReadFloat();
		element.invoke_time = reader.ReadFloat();
		element.stiffen_time = reader.ReadFloat();
		element.cool_time = reader.ReadFloat();

		// The loop reads ten hit group numbers and then ten motion numbers, matching the array
		// sizes in SkillElement.
		for(int loop=0; loop<SkillElement.HIT_GROUP_ELEMENT_MAX; loop++)
		{
			element.hit_group_no[loop] = reader.ReadInt();
		}
		for(int loop = 0; loop < SkillElement.SKILL_MOTION_ELEMENT_MAX; loop++)
		{
			element.skill_motion_nos[loop] = reader.ReadInt();
		}

		element.script = reader.ReadShortString();
		element.ignore_user_collision = reader.ReadBool();
		element.auto_skill_type = reader.ReadByte();
		element.auto_skill_range = reader.ReadByte();
		element.auto_skill_target = reader.ReadByte();
		element.weapon_category = reader.ReadByte();
		reader.Skip(sizeof(float));		// dash_attack_motion_skip_rate
		reader.ReadShortString();		// 特殊チェック使われてないので予備を追加
		reader.ReadShortString();
		reader.ReadShortString();
		element.black_out_time = 0f;
		element.camera_zoom_id = 0;
		element.camera_zoom_id = 0;

		// These trailing fields are read only while the stream has data; when they are absent,
		// black_out_time and camera_zoom_id stay 0.
		if (!reader.endOfStream)
		{
			element.black_out_time = reader.ReadFloat();
		}
		if (!reader.endOfStream)
		{
			element.camera_zoom_id = reader.ReadInt();
		}
		if (!reader.endOfStream)
		{
			element.camera_shake_id = reader.ReadInt();
		}

		element.min_range	= reader.ReadFloat();
		element.max_range	= reader.ReadFloat();

		return element;
	}
	public override void Clear()
	{
		base.Clear();
		// Clears the ID index together with the table, so the two never disagree.
		this.keyMatchDictionary.Clear();
	}
	public SkillElement find(int skill_no)
	{
		return FindInternal(skill_no);
	}
	public SkillElement find(string skill_id)
	{
		List<int> list;
		if (!this.keyMatchDictionary.TryGetValue(skill_id,out list))
		{
			return null;
		}
		// Passing weapon types 0 means a DETC_ ID matches only rows whose weapon_category is 0 or
		// 255.
		return this.find(skill_id, list, 0, 0);
	}
	public SkillElement find(string skill_id,int right_weapon_type,int left_weapon_type)
	{
		List<int> list;
		if (!this.keyMatchDictionary.TryGetValue(skill_id,out list))
		{
			return null;
		}
		return this.find(skill_id, list, right_weapon_type, left_weapon_type);
	}
	/// <summary>
	/// skill_noが複数あるスキルを取得スキルを取得
	/// skil_no
	/// </summary>
	/// <returns>The skill.</returns>
	public SkillElement find(string skill_id, List<int> skill_nos, int right_weapon_type, int left_weapon_type)
	{
		// Example: for DETC_ATTACK01 with numbers [10,11] and right weapon 3, row 10 with category
		// 2 is passed over and row 11 with category 3 is returned.
		foreach (int no in skill_nos)
		{
			SkillElement ele = this.find(no);
			if (ele == null)
			{
				// A number missing from the table ends the search with null, even when a later
				// number would match.
				return null;
			}

			if ((skill_id != DUAL_ETC_ID1)  && 
			    (skill_id != DUAL_ETC_ID2)  && 
			    (skill_id != DUAL_ETC_ID3) && 
				(skill_id != DUAL_ETC_JUMP_ID1))
			{
				// Any ID other than the four DETC_ IDs takes its first listed row, whatever the
				// weapon.
				return ele;
			}
			// 通常攻撃１、３ 通常ジャンプ攻撃なら共通
			if (skill_id == DUAL_ETC_ID1 || skill_id == DUAL_ETC_ID3 || skill_id == DUAL_ETC_JUMP_ID1)
			{
				if (ele.weapon_category == (byte)right_weapon_type || ele.weapon_category == 255)
				{
					return ele;
				}
			}
			// 通常攻撃２は左武器
			if (skill_id == DUAL_ETC_ID2)
			{
				if (ele.weapon_category == (byte)left_weapon_type || ele.weapon_category == 255)
				{
					return ele;
				}
			}
		}
		// Reached when no listed row fits the weapon, or when the list is empty.
		return null;
	}
}
