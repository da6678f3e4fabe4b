/*
 * Loads pet food entries into a list-backed store in which several entries can share one item id.
 * The store answers two questions: which entry applies to a given item and pet, and which item ids
 * a pet can eat.
 */
using System.Collections.Generic;
using UnityEngine;
using Avabel;

public class PetFoodItemData : DataListAbstract<int, PetFoodItemElement>
{
	public PetFoodItemData()
	{
	}

	#region ソート済みかどうか判定しない
	public override bool Create(byte[] bytes)
	{
		return this.Create(bytes, this.ReadKey, this.ReadElement, this.KeyGet);
	}

	private int KeyGet(PetFoodItemElement element)
	{
		return element.item_id;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	private PetFoodItemElement ReadElement(BinaryStreamReader reader)
	{
		return new PetFoodItemElement()
		{
			item_id = reader.ReadInt(),
			pet_id = reader.ReadInt(),
			exp = reader.ReadInt()
		};
	}
	#endregion

	#region データ取得系
	public PetFoodItemElement Find(int item_no, int pet_id)
	{
		// FindInternal by key returns every entry with this item id.
		List<PetFoodItemElement> list = this.FindInternal(item_no);

		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].pet_id == pet_id)
			{
				return list[i];
			}
		}

		// When no entry names this pet, the first entry for the item is used instead. For example,
		// if item 100 has entries for pets 0 and 5, then Find(100, 7) returns the pet-0 entry. An
		// unknown item returns null.
		return (list.Count > 0) ? list[0] : null;
	}

	/// <summary>
	/// ペットが食べる素材を取得.
	/// </summary>
	public List<int> GetUseFoodList(int petId)
	{
		List<int> useFoodList = new List<int>();

		List<PetFoodItemElement> list = this.FindInternal((check) =>
		{
			// A pet_id of 0 marks food that any pet eats. An item listed both for this pet and for
			// pet 0 is added twice.
			return (petId == check.pet_id || check.pet_id == 0);
		});

		for (int i = 0; i < list.Count; i++)
		{
			useFoodList.Add(list[i].item_id);
		}

		return useFoodList;
	}

	#endregion
}
