/*
 * Loads item exchange categories and returns the categories of a given shop. Each category has an
 * id, a UI title, a category name and an owning shop number. Create reads all records first. Then,
 * for non-Japanese languages, a second pass replaces the title and name from the string table.
 */
using System;
using UnityEngine;

/// <summary>
/// アイテム交換カテゴリーのマスタデータ
/// </summary>
public class ItemExchangeCategoryData : MasterData<ItemExchangeCategoryElement>
{
	public ItemExchangeCategoryData() : base() { }
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		ItemExchangeCategoryElement[] ar = this.elements = new ItemExchangeCategoryElement[element_count];
		for (int idx = 0; idx < element_count; ++idx)
		{
			dis.seekElementAt(idx);
			ItemExchangeCategoryElement e = ar[idx] = new ItemExchangeCategoryElement();
			e.id = dis.readInt();
			e.ui_title_name = dis.readUtf8Len1();
			e.category_name = dis.readUtf8Len1();
			e.shop_no = dis.readInt();
		}

		if (StringTable.languageType != LanguageType.Japanese)
		{
			for (int i = 0; i < element_count; i++)
			{
				ItemExchangeCategoryElement elm = ar[i];
				string strValue;
				// Padded nine-digit keys are tried before plain ones: id 7 tries
				// ItemExchangeCategory000000007_1, then ItemExchangeCategory7_1; _1 supplies the
				// title and _2 the name.
				if (StringTable.XlsDataDictionary.TryGetValue("ItemExchangeCategory" + string.Format("{0:000000000}", elm.id) + "_1", out strValue) || 
				    StringTable.XlsDataDictionary.TryGetValue("ItemExchangeCategory"+elm.id + "_1", out strValue))
				{
					elm.ui_title_name = strValue;
				}
				if (StringTable.XlsDataDictionary.TryGetValue("ItemExchangeCategory" + string.Format("{0:000000000}", elm.id) + "_2", out strValue) || 
				    StringTable.XlsDataDictionary.TryGetValue("ItemExchangeCategory"+elm.id + "_2", out strValue))
				{
					elm.category_name = strValue;
				}
            }
		}
	}

	/// <summary>
	/// 指定ショップのカテゴリを検索
	/// </summary>
	/// <param name="shop_no"></param>
	/// <returns></returns>
	public ItemExchangeCategoryElement[] FindAll(int shop_no)
	{
		ItemExchangeCategoryElement[] ar = this.elements;
		// Returns an empty array rather than null when nothing is loaded, so callers can loop over
		// the result without a null check.
		if(ar == null) return new ItemExchangeCategoryElement[]{};
		
		// Matches keep their load order.
		return Array.FindAll<ItemExchangeCategoryElement>(ar, element => element.shop_no == shop_no);
	}
}

public class ItemExchangeCategoryElement
{
	public int id;
	public string ui_title_name;
	public string category_name;
	public int shop_no;
}
