/*
 * Reads a binary list of monster placements through DataListAbstract, where each field number
 * looks up a list of placements, and answers queries by field and by monster number. Create hands
 * the base the key reader, the element reader and the key getter. ReadElement's reads must match
 * the record layout byte for byte, including the skipped values. GetMobsInField and find search
 * one field's list, while GetFieldListInMobNo and FindFromMobNo walk every field through
 * GetEnumerable.
 */
using UnityEngine;
using Avabel;
using System;
using System.Collections.Generic;

/// <summary>
/// モブ位置データ
/// </summary>
public class FieldMonster
{
	public int			field_no;
	public int			monster_no;
	public Vector3		respawn_begin;
	public Vector3		respawn_end;

	public FieldMonster() {}
}

public class FieldMonsterData : DataListAbstract<int, FieldMonster>
{
	public FieldMonsterData()
	{
	}

	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}
	int KeyGet(FieldMonster element)
	{
		return element.field_no;
	}

	int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	FieldMonster ReadElement(BinaryStreamReader reader)
	{
		var element							= new FieldMonster();

		element.field_no							= reader.ReadInt();
		element.monster_no					= reader.ReadInt();

		// The three skipped values take 2 + 4 + 2 = 8 bytes, which keeps the respawn floats read
		// from their own offsets.
		reader.Skip(sizeof(short));	// skill_set_id_1
		reader.Skip(sizeof(int));	// sukill_set_percentage_1
		reader.Skip(sizeof(short));	// skill_set_id_2
		
		element.respawn_begin.x				= reader.ReadFloat();
		element.respawn_begin.y				= reader.ReadFloat();
		element.respawn_begin.z				= reader.ReadFloat();
		element.respawn_end.x				= reader.ReadFloat();
		element.respawn_end.y				= reader.ReadFloat();
		element.respawn_end.z				= reader.ReadFloat();

		return element;
	}

	public List<FieldMonster> GetMobsInField(int field_no)
	{
		return FindInternal(field_no);
	}

	/// <summary>
	/// Keeps monster numbers in first-seen order without duplicates; for example, monsters 5, 3, 5
	/// give [5, 3].
	/// </summary>
	public List<int> GetMobNoListInField(int field_no)
	{
		List<FieldMonster> mobFieldList = FindInternal(field_no);

		List<int> mobNoList = new List<int>();

		foreach (FieldMonster element in mobFieldList)
		{
			bool isContain = mobNoList.Exists(item => element.monster_no == item);

			if (isContain)
			{
				continue;
			}
			
			mobNoList.Add(element.monster_no);
		}

		return mobNoList;
	}

	/// <summary>
	/// A field key is added once if any placement in its list has the monster, in enumeration
	/// order.
	/// </summary>
	public List<int> GetFieldListInMobNo(int mobNo)
	{
		var filedNoList = new List<int>();
		Predicate<FieldMonster> match = (check) => check.monster_no == mobNo;
		foreach (var fieldNoMobElementPair in GetEnumerable()) {
			if (0 > fieldNoMobElementPair.Value.FindIndex(match)) {
				continue;
			}

			filedNoList.Add(fieldNoMobElementPair.Key);
		}

		return filedNoList;
	}


	public FieldMonster find(int field_no, int mobNo)
	{
		List<FieldMonster> mobList = FindInternal(field_no);

		foreach (FieldMonster mob in mobList)
		{
			if (mob.monster_no == mobNo)
			{
				return mob;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first placement found across fields, so when several fields hold the monster the
	/// result depends on enumeration order.
	/// </summary>
	public FieldMonster FindFromMobNo(int mobNo)
	{
		foreach (var pair in GetEnumerable())
		{
			var mobList = pair.Value;

			var mob = mobList.Find(item => item.monster_no == mobNo);

			if (mob != null)
			{
				return mob;
			}
		}

		return null;
	}

}
