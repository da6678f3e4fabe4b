/*
 * Reads challenge dungeon floor records from a versioned master file into the elements array. It
 * can look up one floor by dungeon and floor id, or list all of a dungeon's floors sorted by floor
 * id, leaving out the reward floor.
 */
using UnityEngine;
using System.Collections.Generic;
using Avabel;

/// <summary>
/// 挑戦者のダンジョン
/// </summary>
public class ChallengeDungeonFloorData : MasterData<ChallengeDungeonFloorElement>
{
	/// <summary>
	/// Find(d_id) uses this floor id to exclude the reward floor from its result.
	/// </summary>
	public const int REWARD_FLOOR_NO = 999;

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		// The new array is stored in the base elements field at the same time, so both Find
		// methods see these records.
		var items = elements = new ChallengeDungeonFloorElement[element_count];

		for (int i = 0; i < element_count; i++)
		{
			// Each record is read from its own seek position, so a field skipped at the end of a
			// record does not shift the next one.
			dis.seekElementAt(i);
			var item = items[i] = new ChallengeDungeonFloorElement();
			item.dungeon_id = dis.readInt();
			item.floor_id = dis.readInt();
			item.field_no = dis.readInt();
			item.mobFieldNos = new int[4];
			item.mobFieldNos[0] = dis.readInt();
			item.mobFieldNos[1] = dis.readInt();
			item.mobFieldNos[2] = dis.readInt();
			item.mobFieldNos[3] = dis.readInt();
			// dest_floors always has three entries from the constructor. Because DestFloor is a
			// struct, indexing the array writes into the stored element itself.
			for (int j = 0; j < item.dest_floors.Length; j++)
			{
				item.dest_floors[j].floor_id = dis.readInt();	//移動先フロア
				item.dest_floors[j].enable_sec = dis.readInt();	//OPEN時間
			}
			// This value is read only to move past it and is then discarded.
			dis.readInt();	//アイテム干渉
			// Older file versions lack these fields, so for version 0 level stays 0 and limit_time
			// stays 0.
			if (1   <= version)
			{
				item.level = dis.readShort();
			}
			if(2 <= version)
			{
				item.limit_time = dis.readInt();
			}
		}
	}

	/// <summary>
	/// ダンジョンと床タイプより要素を検索
	/// </summary>
	public ChallengeDungeonFloorElement Find(int d_id, int f_id)
	{
		// The search is linear and returns the first record matching both ids, or null when
		// nothing is loaded or nothing matches.
		var items = elements;

		if (items == null)
		{
			return null;
		}

		for (int i = 0; i < items.Length; ++i)
		{
			var item = items[i];
			if (item.dungeon_id == d_id &&
				item.floor_id == f_id)
			{
				return item;
			}
		}

		return null;
	}

	/// <summary>
	/// ダンジョンより全要素を検索
	/// </summary>
	public ChallengeDungeonFloorElement[] Find(int d_id)
	{
		List<ChallengeDungeonFloorElement> lists = new List<ChallengeDungeonFloorElement>();

		var items = elements;
		if (items != null)
		{
			for (int i = 0; i < items.Length; ++i)
			{
				var item = items[i];
				if (item.dungeon_id == d_id &&
					item.floor_id != REWARD_FLOOR_NO)
				{
					lists.Add(item);
				}
			}
			// 床IDを小さい順に並び替え
			lists.Sort((ChallengeDungeonFloorElement item1, ChallengeDungeonFloorElement item2) =>
			{
				// A negative result puts item1 first. For example, floors 2 and 5 give 2 - 5 = -3,
				// so floor 2 sorts first.
				return item1.floor_id - item2.floor_id;
			});
		}

		// This returns an empty array when elements is null or no floor matches.
		return lists.ToArray();
	}
}

/// <summary>挑戦者のダンジョンのデータ</summary>
public class ChallengeDungeonFloorElement
{
	public int dungeon_id;
	public int floor_id;
	public int field_no;
	public int[] mobFieldNos;
	public DestFloor[] dest_floors;
	public short level;
    public int limit_time;

	public ChallengeDungeonFloorElement()
	{
		dungeon_id = 0;
		floor_id = 0;
		level = 0;
		dest_floors = new DestFloor[3];
	}

	public struct DestFloor
	{
		public int floor_id;
		public int enable_sec;
	}
}
