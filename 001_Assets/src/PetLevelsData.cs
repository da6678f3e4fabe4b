/*
 * Loads pet level rows into a list-backed store keyed by level. Several exp tables can share one
 * level, so find narrows the match by table number.
 */
using System.Collections.Generic;
using Avabel;
using UnityEngine;

public class PetLevelsData : DataListAbstract<int, PetLevelsElement>
{
	public PetLevelsData()
	{
	}

	public override bool Create(byte[] bytes)
	{
		return Create(bytes, this.ReadKey, this.ReadElement, this.KeyGet);
	}

	private int KeyGet(PetLevelsElement element)
	{
		return element.level;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		// The key is stored as a short and widened to int.
		return reader.ReadShort();
	}

	private PetLevelsElement ReadElement(BinaryStreamReader reader)
	{
		return new PetLevelsElement()
		{
			level = reader.ReadShort(),
			total_exp = reader.ReadInt(),
			point = reader.ReadInt(),
			table_no = reader.ReadInt()
		};
	}

	/// <summary>
	/// All rows of the given level are fetched first, and the first row with a matching table_no is
	/// returned. When none matches, the result is null.
	/// </summary>
	public PetLevelsElement find(int table_no, short lv)
	{
		List<PetLevelsElement> list = this.FindInternal(lv);

		for (int i = 0; i < list.Count; i++)
		{
			if (table_no == list[i].table_no)
			{
				return list[i];
			}
		}

		return null;
	}
}
