/*
 * Holds one skill row plus constants for its byte-coded fields, and offers helpers that walk from
 * skills to the data they need. skill_motion_by_weapon lazily resolves skill_motion_nos through
 * the global skill motion table. get_skill_motion_by_weapon picks one of those motions for the
 * equipped weapon. The static helpers expand skill IDs with their derivation chains, then gather
 * the distinct effect IDs reached through motions and hit groups and resolve them through the
 * global effect table.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// スキルデータテーブル要素クラス
/// </summary>
/// <see cref="SkillData" />
[System.Diagnostics.DebuggerDisplay("Id = {skill_no}, Name = {skill_id}")]
public class SkillElement
{
	/// <summary>
	/// スキル種別】通常スキル
	/// </summary>
	public const byte SKILL_TYPE_NORMAL			= 1;
	/// <summary>
	/// スキル種別】トゥ・ザ・グランド(地上に降下して固定化する移動系スキル)
	/// </summary>
	public const byte SKILL_TYPE_AIR_TO_GROUND	= 2;
	/// <summary>
	/// スキル種別】ホバークラフト(地上から浮揚した状態で固定化する移動系スキル)
	/// </summary>
	public const byte SKILL_TYPE_HOVER			= 3;
	/// <summary>
	/// スキル種別】持続型(継続して効果を発動する)
	/// </summary>
	public const byte SKILL_TYPE_LONGTIME		= 4;
	/// <summary>
	/// スキル種別】罠・設置(効果範囲・対象範囲が固定化される)
	/// </summary>
	public const byte SKILL_TYPE_TRAP			= 5;
	/// <summary>
	/// スキル種別】発動モーションのみが使用されるスキル
	/// </summary>
	public const byte SKILL_TYPE_CREATE			= 6;
	/// <summary>
	/// 派生系スキル派生タイプ】存在しない
	/// </summary>
	public const byte DERIVATION_TYPE_EMPTY		= 0;
	/// <summary>
	/// 派生系スキル派生タイプ】継続技
	/// </summary>
	public const byte DERIVATION_TYPE_CONTINUOUS= 1;
	/// <summary>
	///】短縮技
	/// </summary>
	public const byte DERIVATION_TYPE_COMBINATION = 2;
	/// <summary>
	/// 派生系スキル派生タイプ】物理カウンター技
	/// </summary>
	public const byte DERIVATION_TYPE_COUNTER_PHYSICAL = 3;
	/// <summary>
	/// 派生系スキル派生タイプ】魔法カウンター技
	/// </summary>
	public const byte DERIVATION_TYPE_COUNTER_MAGIC = 4;
	/// <summary>
	/// 補正方法】No
	/// </summary>
	public const byte ADJUSTMENT_TARGET_EMPTY		= 0;
	/// <summary>
	/// 補正方法】敵専用
	/// </summary>
	public const byte ADJUSTMENT_TARGET_ENEMY		= 1;
	/// <summary>
	/// 補正方法】仲間専用
	/// </summary>
	public const byte ADJUSTMENT_TARGET_FRIEND		= 2;
	/// <summary>
	/// 補正方法】敵味方専用
	/// </summary>
	public const byte ADJUSTMENT_TARGET_ENEMY_FRIEND= 3;
	//スキル種別】ターゲットモード　フラグ
	public const byte ADJUSTMENT_TARGET_COORDINATE_SELECTING = 4;
	/// <summary>
	/// 補正タイプ】No
	/// </summary>
	public const byte ADJUSTMENT_TYPE_NO = 0;
	/// <summary>
	/// 補正タイプ】近接
	/// </summary>
	public const byte ADJUSTMENT_TYPE_MELEE = 1;
	/// <summary>
	/// 補正タイプ】遠隔
	/// </summary>
	public const byte ADJUSTMENT_TYPE_RANGED		= 2;
	/// <summary>
	/// 自動スキルスロット】補正タイプ
	/// </summary>
	public const byte AUTO_SKILL_TYPE_NO			= 0;
	public const byte AUTO_SKILL_TYPE_ATK			= 1;
	public const byte AUTO_SKILL_TYPE_HEAL			= 2;
	public const byte AUTO_SKILL_TYPE_BUFF			= 3;
	public const byte AUTO_SKILL_RANGE_NO			= 0;
	public const byte AUTO_SKILL_RANGE_MELEE		= 1;
	public const byte AUTO_SKILL_RANGE_RANGE		= 2;
	public const byte AUTO_SKILL_TARGET_NO			= 0;
	public const byte AUTO_SKILL_TARGET_PLAYER		= 1;
	public const byte AUTO_SKILL_TARGET_ENEMY		= 2;
	public const byte AUTO_SKILL_TARGET_SELF		= 3;
	public const byte AUTO_SKILL_TARGET_PLSLF		= 4;

	/// <summary>
	/// Sizes of hit_group_no and skill_motion_nos, and the loop counts SkillData.ReadElement uses
	/// to read them.
	/// </summary>
	public const int HIT_GROUP_ELEMENT_MAX			= 10;
	public const int SKILL_MOTION_ELEMENT_MAX		= 10;

	public int			skill_no;								//	  1	スキル番号
	public string		skill_id;								//	  2	スキルＩＤ
	public byte			skill_type;								//	  3	スキル種別
	public byte			derivation_type;						//	  4	派生系タイプ
	public string		derivation_skill_id;					//	  5	派生系スキルＩＤ
	public short		consume_skill_point;					//	  6	コンボポイント
	public bool			coordinate_selecting;					//	  7	スキル種別
	public byte			adjustment_target;						//	  8	調整方法
	public byte			adjustment_type;						//	  9　調整タイプ
	public float		adjustment_length;						//	 10	調整距離
	public float		spellcasting_time;						//	 11	発動拘束時間
	public float		invoke_time;							//	 12	発動時間
	public float		stiffen_time;							//	 13	硬直時間
	public float		cool_time;								//	 14	クールタイム
	public int[]		hit_group_no = new int[HIT_GROUP_ELEMENT_MAX];		//15		ヒットグループ番号
	public int[] skill_motion_nos = new int[SKILL_MOTION_ELEMENT_MAX];
	public string		script;									//	 35	スキル発動スクリプト
	public bool			ignore_user_collision;					//	 36	スキル使用時使用者がなぎ倒しを受けないか
	public byte			auto_skill_type;						//	 37	スキル種別
	public byte			auto_skill_range;						//	 38	スキル範囲
	public byte			auto_skill_target;						//	 39	スキル対象
	/// <summary>
	/// 255 is the value SkillData.find accepts for either hand, and ReadElement overwrites this
	/// default.
	/// </summary>
	public byte			weapon_category = 255;					//	 40	武器種類
	public float		min_range;								//	 41 最低レンジ
	public float		max_range;								//	 42 最大レンジ

	//	not to be saved
	private SkillMotionElement[]	m_skill_motion_by_weapon;

	/// <summary>
	/// Read only when the record still has data; otherwise SkillData sets this to 0.
	/// </summary>
	public float		black_out_time;							// 39 フォーカス時黒塗りになる時間
	public int			camera_zoom_id;							// 40 フォーカス時ズーム倍率のカメラアニメシーケンスID
	public int			camera_shake_id;						// 41 フォーカス時シェイクのカメラアニメシーケンスID

	public SkillElement()
	{
	}

	public SkillMotionElement[] skill_motion_by_weapon
	{
		get
		{
			// Built once on first access; a later reload of the skill motion table does not reach
			// an already built array.
			if (this.m_skill_motion_by_weapon == null)
			{
				this.m_skill_motion_by_weapon = new SkillMotionElement[SkillElement.SKILL_MOTION_ELEMENT_MAX];
				for (int i = 0; i < SkillElement.SKILL_MOTION_ELEMENT_MAX; i++)
				{
					// A slot stays null when its number is not found, so every caller checks for
					// null.
					this.m_skill_motion_by_weapon[i] = GlobalResources.instance.skillMotionData.find(this.skill_motion_nos[i]);
				}
			}
			return this.m_skill_motion_by_weapon;
		}
	}

	/// <summary>
	/// 利用者が装備している武器の種別を表す数値に該当するSkillMotionDataElementを返す。
	/// </summary>
	/// <param name="equip_weapon_category">武器種別(SkillMotionDataElement.WEAPON_CATEGORY_or DUAL_TYPE+DUAL_TYPE_OFFSET )</param>
	/// <returns>SkillMotionElement.該当する種別が無い場合はnull.</returns>
	public SkillMotionElement get_skill_motion_by_weapon(byte equip_weapon_category,byte dual_type)
	{
		SkillMotionElement ret = null;
		// Slots are checked in order and the first one that matches either rule wins. Example:
		// with dual_type 2, slot 0 with category 255 is returned before slot 1 with category 152.
		for (int i = 0; i < this.skill_motion_by_weapon.Length; i++)
		{
			SkillMotionElement skill_motion_element = this.skill_motion_by_weapon[i];
			if (skill_motion_element != null)
			{
				if (dual_type > 0 && skill_motion_element.weapon_category == (dual_type + SkillMotionElement.DUAL_TYPE_OFFSET))
				{
					ret = skill_motion_element;
					break;
				}
				if (skill_motion_element.weapon_category == equip_weapon_category || skill_motion_element.weapon_category == SkillMotionElement.WEAPON_CATEGORY_ALL)
				{
					ret = skill_motion_element;
					break;
				}
			}
		}
		return ret;
	}

	public static List<SkillElement> GetSkillElementsAddDeriveSkills(List<string> skillIds, int right_weapon_type, int left_weapon_type)
	{
		List<SkillElement> retList = new List<SkillElement>();
		foreach (string skillId in skillIds)
		{
			SkillElement ele = GlobalResources.instance.skillData.find(skillId, right_weapon_type, left_weapon_type);
			// SkillElement does not override Equals, so this deduplicates by reference; an ID that
			// resolves to null adds a single null entry.
			if (retList.Contains(ele) == false)
			{
				retList.Add(ele);
			}
		}
		// A snapshot is taken so that derived skills can be appended to retList while the original
		// entries are walked.
		SkillElement[] elements = retList.ToArray();
		foreach (SkillElement skillEle in elements)
		{
			// A null entry yields an empty list here.
			List<SkillElement> derivedeles = GetDeriveSkills(skillEle, right_weapon_type, left_weapon_type);
			foreach (SkillElement derivedEle in derivedeles)
			{
				if (retList.Contains(derivedEle) == false)
				{
					retList.Add(derivedEle);
				}
			}
		}
		return retList;
	}

	private static List<SkillElement> GetDeriveSkills(SkillElement skillEle, int right_weapon_type, int left_weapon_type)
	{
		List<SkillElement> retList = new List<SkillElement>();
		if (skillEle != null)
		{
			if (string.IsNullOrEmpty(skillEle.derivation_skill_id) == false)
			{
				SkillElement deriveEle = GlobalResources.instance.skillData.find(skillEle.derivation_skill_id, right_weapon_type, left_weapon_type);
				if (deriveEle != null)
				{
					retList.Add(deriveEle);
					// Follows the derivation chain depth first, so the order is the direct
					// derivation followed by its own descendants.
					List<SkillElement> list = GetDeriveSkills(deriveEle, right_weapon_type, left_weapon_type);
					foreach (SkillElement deriveTempEle in list)
					{
						if (retList.Contains(deriveTempEle) == false)
						{
							retList.Add(deriveTempEle);
						}
					}
				}
			}
		}
		return retList;
	}

	public static List<SkillElement> GetSkillElementsAddDeriveSkills(List<string> skillIds)
	{
		// Weapon types 0 give the same rules as SkillData.find(string).
		return GetSkillElementsAddDeriveSkills(skillIds, 0, 0);
	}

	public static List<EffectElement> GetEffectsBySkills(List<SkillElement> skills)
	{
		List<string> effect_ids = new List<string>();
		List<int> hitGroupNos = new List<int>();

		foreach (SkillElement skillele in skills)
		{
			if (skillele != null)
			{
				// Goes through the lazy property, so each skill's motions are resolved here if
				// that has not happened yet.
				foreach (SkillMotionElement skillmotionele in skillele.skill_motion_by_weapon)
				{
					if (skillmotionele != null)
					{
						if (string.IsNullOrEmpty(skillmotionele.adjustment_effect_id) == false)
						{
							if (effect_ids.Contains(skillmotionele.adjustment_effect_id) == false)
							{
								effect_ids.Add(skillmotionele.adjustment_effect_id);
							}
						}
						if (string.IsNullOrEmpty(skillmotionele.spellcasting_effect_id) == false)
						{
							if (effect_ids.Contains(skillmotionele.spellcasting_effect_id) == false)
							{
								effect_ids.Add(skillmotionele.spellcasting_effect_id);
							}
						}
						if (string.IsNullOrEmpty(skillmotionele.invoke_effect_id) == false)
						{
							if (effect_ids.Contains(skillmotionele.invoke_effect_id) == false)
							{
								effect_ids.Add(skillmotionele.invoke_effect_id);
							}
						}
					}
				}

				foreach (int hitGroupNo in skillele.hit_group_no)
				{
					// Zero or negative entries mark unused hit group slots and are skipped.
					if (hitGroupNo > 0)
					{
						AttackCollisionGroupElement[] attackColGrpEles = GlobalResources.instance.attackCollisionGroupData.find(hitGroupNo);
						foreach (AttackCollisionGroupElement attackColGrpEle in attackColGrpEles)
						{
							if (hitGroupNos.Contains(attackColGrpEle.hit_area_no) == false)
							{
								hitGroupNos.Add(attackColGrpEle.hit_area_no);
							}
						}
					}
				}
			}
		}

		// Effects tied to collision areas are collected only after every skill has been scanned,
		// so each area is looked up once.
		foreach (int hit_area_no in hitGroupNos)
		{
			AttackCollisionElement atkColEle = GlobalResources.instance.attackCollisionData.find(hit_area_no);
			if (string.IsNullOrEmpty(atkColEle.display_effect_id) == false)
			{
				if (effect_ids.Contains(atkColEle.display_effect_id) == false)
				{
					effect_ids.Add(atkColEle.display_effect_id);
				}
			}
			if (string.IsNullOrEmpty(atkColEle.damage_effect_id) == false)
			{
				if (effect_ids.Contains(atkColEle.damage_effect_id) == false)
				{
					effect_ids.Add(atkColEle.damage_effect_id);
				}
			}
		}

		List<EffectElement> effects = new List<EffectElement>();

		// Effects come back in the order their IDs were first seen, one lookup result per distinct
		// ID.
		foreach (string effectId in effect_ids)
		{
			EffectElement effEle = GlobalResources.instance.effectData.find(effectId);
			effects.Add(effEle);
		}

		return effects;
	}
}
