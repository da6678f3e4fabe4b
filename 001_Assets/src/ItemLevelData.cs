/*
 * Builds item level rows from raw bytes and lets callers fetch a row by its level.
 */
using UnityEngine;
using Avabel;

public class ItemLevelData : DataDicAbstract<int, ItemLevelElement>
{
	public ItemLevelData() : base() { }

	public override bool Create(byte[] bytes)
	{
		// Each row is a short level, an int exp and an int needExp, and the level selector
		// supplies the int key.
		return Create(bytes,
		              reader => reader.ReadShort(),
		              reader => new ItemLevelElement
		              {
			              level = reader.ReadShort(),
			              exp = reader.ReadInt(),
			              needExp = reader.ReadInt()
		              },
		              element => element.level);
	}

	public ItemLevelElement find(int level)
	{
		return FindInternal(level);
	}
}

public class ItemLevelElement
{
	public short level;
	public int exp;
	public int needExp;
}
