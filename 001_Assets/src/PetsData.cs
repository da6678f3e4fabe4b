/*
 * Loads pet master records keyed by pet number. Each record is localized as it is read. Pets can
 * be found by number, listed in full, or stepped to the next rank within the same base pet line.
 */
using System.Collections.Generic;
using UnityEngine;
using Avabel;

public class PetsData : DataDicAbstract<int, PetsElement>
{
	public PetsData()
	{
	}

	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}

	private int KeyGet(PetsElement element)
	{
		return element.pet_no;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	private PetsElement ReadElement(BinaryStreamReader reader)
	{
		PetsElement element = new PetsElement();

		element.pet_no           = reader.ReadInt();
		element.pet_name         = reader.ReadShortString();
		element.pet_desc         = reader.ReadShortString();
		element.base_pet_no      = reader.ReadInt();
		element.rare             = reader.ReadByte();
		element.rank             = reader.ReadByte();
		element.max_lv           = reader.ReadShort();
		element.exp_table_no     = reader.ReadInt();
		element.material_exp     = reader.ReadInt();
		element.sell_price       = reader.ReadInt();
		element.script           = reader.ReadShortString();
		element.model_path       = reader.ReadShortString();
		// Exactly 5 evolution item slots are read, matching the array length set in the
		// PetsElement constructor.
		for (int i = 0; i < element.evo_items.Length; i++ )
		{
			element.evo_items[i].evo_item_no = reader.ReadInt();
			element.evo_items[i].need_cnt    = reader.ReadShort();
		}
		element.icon_path        = reader.ReadShortString();
		element.evo_cost         = reader.ReadInt();
		element.preview_setting  = reader.ReadInt();
		// For example, pet 42 looks up "Pets42_1" for the name and "Pets42_2" for the description.
		// A missing key keeps the binary text.
		if (StringTable.languageType != LanguageType.Japanese)
		{
			string value;
			if (StringTable.XlsDataDictionary.TryGetValue("Pets" + element.pet_no + "_1", out value))
			{
				element.pet_name = value;
			}
			if (StringTable.XlsDataDictionary.TryGetValue("Pets" + element.pet_no + "_2", out value))
			{
				element.pet_desc = value;
			}
		}

		return element;
	}

	/// <summary>
	/// ペットを検索するメソッド.
	/// pet_noで検索する.
	/// </summary>
	public PetsElement find(int pet_no)
	{
		return this.FindInternal(pet_no);
	}

	// 次のランクのペットを検索する.
	public PetsElement FindNextRankPet(PetsElement in_ele)
	{
		// Looks for the pet with the same base_pet_no and a rank one higher. For example, base 200
		// at rank 2 matches base 200 at rank 3. Because the addition is done in int, rank 255
		// looks for 256 and finds no match.
		return this.FindInternal((check) =>
		{
			return (in_ele.base_pet_no == check.base_pet_no && in_ele.rank + 1 == check.rank);
		});
	}

	public List<PetsElement> AllData()
	{
		// The predicate accepts every entry, so the result holds all pets.
		return this.FindAllInternal((check) =>
		{
			return true;
		});
	}
}
