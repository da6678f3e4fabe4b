/*
 * Data holders for monster definitions. Monster carries identity, model settings, combat stats and
 * a MobGlowInfo of per-stat float values. DamageArea holds a radius and an offset tied to a bone
 * name. FieldMobStatus holds stats and rewards for a field monster. Monster's constructor sets a
 * default state that includes ten blank damage areas, and its two helpers turn stored numbers into
 * an element type and a race entry from the global race table.
 */
using UnityEngine;
using Avabel;
using System.Diagnostics;

public class DamageArea
{
public float	damage_radius;
public string	bone_name;
public float	position_x;
public float	position_y;
public float	position_z;

public DamageArea()
{
}
}

[DebuggerDisplay("Id = {monster_no}, Name = {monster_jname}")]
public class Monster
{
/// <summary>
/// Monster number for an unset entry; the constructor starts every instance with it.
/// </summary>
public const int	MONSTERNO_EMPTY		= 0;

public const byte	SCALE_SMALL			= 0;
public const byte	SCALE_BIG			= 1;

public int			monster_no;
public string		monster_jname;
public string		msh_name;
public byte			scale; // スケール(0:小 1:大)
public float		tall;
public sbyte		monstertype_no;
public byte			monsteraction_no;
public byte			hit_motion_enabled;
public short		level_no;
/// <summary>
/// Starts at 1 rather than 0, unlike the other stats, so an instance whose HP is never assigned
/// still has a positive maximum.
/// </summary>
public int			status_mhp		= 1; // HP
public float		status_mspd;
public sbyte		atk_element_no; // 攻撃属性ID
public sbyte		def_element_no; // 防御属性ID
public int			status_exp;
public int			status_money;
public short		invalid_range;  // デバック位置範囲
public short		attack_length;
public sbyte		cost;
public byte			race; // 種族
public DamageArea[]	damage_area;
public string		ai_skill_set_id; // 敵AIスキルセットID
public int			status_msp;  // MP
public int			status_str;  // 腕力
public int			status_int;  // 知力
public int			status_vit;  // 体力
public int			status_men;  // 精神力
public int			status_dex;  // 器用さ
public int			weapon_min_atk; // 最小武器攻撃力
public int			weapon_max_atk; // 最大武器攻撃力
public int			weapon_min_magatk;  // 最小武器攻撃力（魔法）
public int			weapon_max_magatk;  // 最大武器攻撃力（魔法）
public int			weapon_critical;  // 武器クリティカル
public int			weapon_hit;  // 武器命中力
public int			protector_phydef;  // 物理防御
public int			protector_magdef;  // 魔法防御
/// <summary>
/// Not created by the constructor, so it stays null until assigned.
/// </summary>
public MobGlowInfo	glow;
public float		model_scale;
public byte			hp_bar_type;    // HPバータイプ
public bool		    is_reincarnation_mob;    // 転生モブフラグ
public bool     	not_slip_through_by_skill; // スキルで、すり抜けを行えない
public int			collision_id; // 攻撃判定ID (クエストスライム以外は使用していない)

public enum HitMotionFlag : byte
{
	HIT_MOTION_FALSE = 0,
	HIT_MOTION_TRUE  = 1,
}

public enum IconType : byte
{
	MOB = 0,
	BOSS = 1,
	MOB_R = 2,
	CORE = 3,
}

public Monster()
{
	monster_no = MONSTERNO_EMPTY;
	monster_jname = string.Empty;
	msh_name = string.Empty;
	scale = SCALE_SMALL;
	tall = 2f;

	// Always ten slots, each filled with a zeroed DamageArea, so indices 0 to 9 can be read
	// without null checks.
	damage_area = new DamageArea[10];

	for (int	i=0; i < damage_area.Length; ++i)
	{
		damage_area[i] = new DamageArea();
		damage_area[i].damage_radius	= 0;
		damage_area[i].bone_name		= string.Empty;
		damage_area[i].position_x			= 0;
		damage_area[i].position_y			= 0;
		damage_area[i].position_z			= 0;
	}

	// New instances react to hits unless loaded data sets the flag to HIT_MOTION_FALSE.
	hit_motion_enabled = (byte)HitMotionFlag.HIT_MOTION_TRUE;
	is_reincarnation_mob = false;
}

/// <summary>
/// Casts the defense element id, not the attack one, so the stored numbers must line up with
/// ElementType's underlying values.
/// </summary>
public ElementType GetElementType()
{
	return (ElementType)def_element_no;
}

/// <summary>
/// Looks up race in the global table on every call, so that table must be loaded before this is
/// used.
/// </summary>
public MonsterRaceElement GetRaceElement()
{
	return GlobalResources.instance.monsterRaceData.find(race);
}
}

public class MobGlowInfo
{
public float	glow_hp;
public float	glow_str;  // 腕力
public float	glow_int;  // 知力
public float	glow_vit;  // 体力
public float	glow_men;  // 精神力
public float	glow_dex;  // 器用さ
public float	glow_min_atk; // 最小武器攻撃力
public float	glow_max_atk; // 最大武器攻撃力
public float	glow_min_magatk;  // 最小武器攻撃力（魔法）
public float	glow_max_magatk;  // 最大武器攻撃力（魔法）
public float	glow_phydef;  // 物理防御
public float	glow_magdef;  // 魔法防御

public MobGlowInfo()
{
}
}

public class FieldMobStatus
{
public int	no;

public byte	mobaction_no;  // Action_No
public short	status_level;  // レベル
public int	status_mhp;  // HP
public int	status_str;  // 腕力
public int	status_int;  // 知力
public int	status_vit;  // 体力
public int	status_men;  // 精神力
public int	status_dex;  // 器用さ
public int	weapon_min_atk;  // 最小武器攻撃力
public int	weapon_max_atk;  // 最大武器攻撃力
public int	weapon_min_magatk;  // 最小武器攻撃力（魔法）
public int	weapon_max_magatk;  // 最大武器攻撃力（魔法）
public int	protector_phydef;  // 物理防御
public int	protector_magdef;  // 魔法防御
public int	drop_exp;  // 取得経験値
public int	drop_jobexp;  // 取得ジョブ経験値
public int	drop_money;  // 取得お金

public FieldMobStatus()
{
}
}
