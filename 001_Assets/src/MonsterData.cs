/*
 * Reads monster records from a binary table into a dictionary keyed by monster number, and looks
 * monsters up by number or by mesh name. Create hands ReadKey, ReadElement and KeyGet to the base
 * class's Create. ReadElement reads each field in a fixed order, skipping fields it does not keep,
 * and reads some fields only when the table's version is high enough. For languages other than
 * Japanese, the name read from the table is replaced by one from the string table when a matching
 * entry exists.
 */
using Avabel;
using System.Collections.Generic;

/// <summary>
/// Monsterデータ
/// </summary>
public class MonsterData : DataDicAbstract<int, Monster>
{
	public MonsterData()
	{
	}

	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}
	int KeyGet(Monster element)
	{
		return element.monster_no;
	}

	int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	Monster ReadElement(BinaryStreamReader reader)
	{
		// Every read or skip moves the reader forward, so the order and sizes here must match the
		// file layout exactly. One wrong step misreads every field after it.
		Monster	element							= new Monster();

		element.monster_no						= reader.ReadInt();
		reader.SkipShortString();	// monster_jname
		element.monster_jname					= reader.ReadShortString();
		element.msh_name						= reader.ReadShortString();
		reader.SkipShortString();	// mtl_name
		reader.SkipShortString();	// mos_name
		reader.SkipShortString();	// face
		reader.SkipShortString();	// make
		reader.SkipShortString();	// foot
		element.scale							= reader.ReadByte();
		element.tall							= reader.ReadFloat();
		element.monstertype_no					= reader.ReadSByte();
		element.monsteraction_no				= reader.ReadByte();
		element.level_no						= reader.ReadShort();
		element.status_mhp						= reader.ReadInt();
		element.status_mspd						= reader.ReadFloat();
		element.atk_element_no					= reader.ReadSByte();
		element.def_element_no					= reader.ReadSByte();
		element.status_exp						= reader.ReadInt();
		element.status_money					= reader.ReadInt();
		element.invalid_range					= reader.ReadShort();
		element.attack_length					= reader.ReadShort();
		// The value takes two bytes in the file but is stored in a signed byte, so only its low
		// byte is kept.
		element.cost							= (sbyte)reader.ReadShort();
		element.race							= reader.ReadByte();

		// The number of damage areas read is the length of the array that a new Monster already
		// holds. The file has no count of its own here.
		foreach (var damageArea in element.damage_area)
		{
			damageArea.damage_radius			= reader.ReadFloat();
			damageArea.bone_name				= reader.ReadShortString();
			damageArea.position_x				= reader.ReadFloat();
			damageArea.position_y				= reader.ReadFloat();
			damageArea.position_z				= reader.ReadFloat();
		}

		// The glow object is created here so that the glow reads further down have an object to
		// fill.
		element.glow						= new MobGlowInfo();

		element.status_str						= reader.ReadShort();
		element.status_vit						= reader.ReadShort();
		element.status_men						= reader.ReadShort();
		element.status_dex						= reader.ReadShort();
		element.status_int						= reader.ReadShort();
		element.weapon_min_atk					= reader.ReadInt();
		element.weapon_max_atk					= reader.ReadInt();
		element.weapon_min_magatk				= reader.ReadInt();
		element.weapon_max_magatk				= reader.ReadInt();
		element.protector_phydef				= reader.ReadInt();
		element.protector_magdef				= reader.ReadInt();
		element.glow.glow_hp					= reader.ReadFloat();
		element.glow.glow_str					= reader.ReadFloat();
		element.glow.glow_int					= reader.ReadFloat();
		element.glow.glow_vit					= reader.ReadFloat();
		element.glow.glow_men					= reader.ReadFloat();
		element.glow.glow_dex					= reader.ReadFloat();
		element.glow.glow_min_atk				= reader.ReadFloat();
		element.glow.glow_max_atk				= reader.ReadFloat();
		element.glow.glow_min_magatk			= reader.ReadFloat();
		element.glow.glow_max_magatk			= reader.ReadFloat();
		element.glow.glow_phydef				= reader.ReadFloat();
		element.glow.glow_magdef				= reader.ReadFloat();

		reader.Skip(sizeof(int));	// passive_skill_set_id0

		element.ai_skill_set_id					= reader.ReadShortString();
		element.hit_motion_enabled				= reader.ReadByte();

		reader.Skip(sizeof(int));	// status_hprcv
		reader.Skip(sizeof(int));	// status_mprcv
		reader.Skip(sizeof(int));	// weapon_critical
		reader.Skip(sizeof(int));	// weapon_hit
		reader.Skip(sizeof(int));	// amulet_phydef
		element.model_scale						= reader.ReadFloat();
		element.hp_bar_type						= reader.ReadByte();
		element.is_reincarnation_mob			= reader.ReadBool();
		element.not_slip_through_by_skill		= reader.ReadBool();
		// Reads whose values are discarded still have to happen, so the reader stays aligned with
		// the next field.
		reader.ReadBool();	// ha_walk_sound_volume_rate
		// Tables of version 10 or later hold one extra float per damage area. It is read and
		// discarded.
		if (version >= 10)
		{
			for (int i = 0; i < element.damage_area.Length; ++i)
			{
				reader.ReadFloat();	// damage_fly_over の廃止
			}
		}

		reader.ReadInt();	// turn_rotation_speed
		reader.ReadBool();	// ai_target_aggro
		reader.ReadBool();	// ai_attack_protect

		// 攻撃判定ID
		if (version >= 13)
		{
			element.collision_id				= reader.ReadInt();
		}

		if (StringTable.languageType != LanguageType.Japanese) {
			string name;
			//IDを7桁にした古いフォーマットがいるかもしれないので確認する
			if (StringTable.XlsDataDictionary.TryGetValue(string.Format("Monsters{0:000000}_1", element.monster_no), out name)) {
				element.monster_jname = name;
			} else if (StringTable.XlsDataDictionary.TryGetValue(string.Format("Monsters{0}_1", element.monster_no), out name)) {
				element.monster_jname = name;
			}
		}

		return element;
	}

	public Monster find(int monster_no)
	{
		return FindInternal(monster_no);
	}

	/// <summary>
	/// Returns the numbers of all monsters whose mesh name matches any given name, grouped in the
	/// order of the names in the list. A name that appears twice in the list adds its monsters
	/// twice.
	/// </summary>
	public List<int> findDropMob(List<string> meshNameList)
	{
		var monsters = new List<int>();
		for (var meshIdx=0; meshIdx<meshNameList.Count; ++meshIdx) {
			var findList = FindAllInternal(check => check.msh_name == meshNameList[meshIdx]);
			if (0 >= findList.Count) {
				continue;
			}

			for (var idx=0; idx<findList.Count; ++idx) {
				monsters.Add(findList[idx].monster_no);
			}
		}

		return monsters;
	}
}
