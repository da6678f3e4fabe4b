/*
 * Reads the exchange lineup master table and offers lookup by lineup id or by category. Both
 * searches scan the loaded array linearly and return nothing when Create has not filled it.
 */
using System;
using UnityEngine;

/// <summary>
/// アイテム交換ラインナップのマスタデータ
/// </summary>
public class ItemExchangeLineupData : MasterData<ItemExchangeLineupElement>
{
	public ItemExchangeLineupData() : base() { }
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		ItemExchangeLineupElement[] ar = this.elements = new ItemExchangeLineupElement[element_count];
		for (int idx = 0; idx < element_count; ++idx)
		{
			// Each record is read as id, category, item, cost item and cost count, and reordering
			// these reads would misparse every field.
			dis.seekElementAt(idx);
			ItemExchangeLineupElement e = ar[idx] = new ItemExchangeLineupElement();
			e.id = dis.readInt();
			e.category_id = dis.readInt();
			e.item_id = dis.readInt();
			e.cost_item_id = dis.readInt();
			e.cost_item_count = dis.readInt();
		}
	}

	/// <summary>
	/// 指定IDのラインナップを検索
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public ItemExchangeLineupElement Find(int id)
	{
		ItemExchangeLineupElement[] ar = this.elements;
		if(ar == null) return null;

		// Takes the first record whose id matches, or returns null when none does.
		int index = Array.FindIndex<ItemExchangeLineupElement>(ar, (element) => element.id == id);
		if(0 <= index)
			return ar[index];
		return null;
	}

	/// <summary>
	/// 指定カテゴリーのラインナップを検索
	/// </summary>
	/// <param name="category_id"></param>
	/// <returns></returns>
	public ItemExchangeLineupElement[] FindAll(int category_id)
	{
		ItemExchangeLineupElement[] ar = this.elements;
		// Returns an empty array rather than null, so callers can iterate without a null check.
		if(ar == null) return new ItemExchangeLineupElement[]{};
		
		return Array.FindAll<ItemExchangeLineupElement>(ar, (element) => element.category_id == category_id);
	}
}

public class ItemExchangeLineupElement
{
	public int id;
	public int category_id;
	public int item_id;
	public int cost_item_id;
	public int cost_item_count;
}
