/*
 * Reads avatar set records, each a set id, a name and seven item numbers, and searches them by set
 * id or by an item number they contain. Create fills elements in file order and stores each
 * position in index. When the language is not Japanese it swaps in a localized name. The
 * FindAllFromItemNo overloads return, or append, every set that lists the item.
 */
using System;
using System.Collections.Generic;

public class ItemAvatarSetsData : MasterData<ItemAvatarSetsElement>
{
	public ItemAvatarSetsData() : base()
	{}

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		elements = new ItemAvatarSetsElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			ItemAvatarSetsElement element = elements[i] = new ItemAvatarSetsElement();
			element.index = i;
			element.setId = dis.readInt();
			element.setName = dis.readUtf8Len1();
			for (int j = 0; j < ItemAvatarSetsElement.ITEM_NO_MAX; j++)
			{
				element.itemNo[j] = dis.readInt();
			}

			if (StringTable.languageType != LanguageType.Japanese)
			{
				string strValue;
				// The zero-padded nine-digit key is tried before the plain one: set id 42 tries
				// ItemAvatarSets000000042_1, then ItemAvatarSets42_1.
				if (StringTable.XlsDataDictionary.TryGetValue("ItemAvatarSets" + string.Format("{0:000000000}", element.setId) + "_1", out strValue) || 
				    StringTable.XlsDataDictionary.TryGetValue("ItemAvatarSets"+element.setId + "_1", out strValue))
				{
					element.setName = strValue;
				}
            }
		}
	}

	public ItemAvatarSetsElement FindFromId(int id)
	{
		return Find(set => set.setId == id);
	}

	public ItemAvatarSetsElement FindFromItemNo(int item_no)
	{
		return Find(set =>
		{
			for (int i = 0; i < set.itemNo.Length; i++)
			{
				if (set.itemNo[i] == item_no)
				{
					return true;
				}
			}

			return false;
		});
	}

	/// <summary>
	/// This scratch list is shared by all instances, and FindAllFromItemNo empties it before
	/// returning.
	/// </summary>
	private static List<ItemAvatarSetsElement> tempList = new List<ItemAvatarSetsElement>();

	public ItemAvatarSetsElement[] FindAllFromItemNo(int item_no)
	{
		ItemAvatarSetsElement[] result = elements;
		if (result != null)
		{
			for (int c = 0; c < result.Length; c++)
			{
				for (int i = 0; i < result[c].itemNo.Length; i++)
				{
					if (result[c].itemNo[i] == item_no)
					{
						tempList.Add(result[c]);
						// The search stops at the first matching slot, so a set that lists the
						// item twice is added only once.
						break;
					}
				}
			}
		}

		ItemAvatarSetsElement[] ret = tempList.ToArray();
		tempList.Clear();
		return ret;
	}
	/// <summary>
	/// 指定アイテム番号で検索しlistに格納する
	/// </summary>
	/// <param name="destList">格納対象のリストクラス</param>
	/// <param name="item_no">Item no.</param>
	/// <param name="containCheck">追加対象に同じものが無いかチェックする場合はtrue</param>
	public int FindAllFromItemNo(List<ItemAvatarSetsElement> destList, int item_no, bool containCheck)
	{
		ItemAvatarSetsElement[] result = elements;

		int num = 0;
		if (result != null)
		{
			for (int elementNo = 0; elementNo < result.Length; elementNo++)
			{
				for (int itemNoIndex = 0; itemNoIndex < result[elementNo].itemNo.Length; itemNoIndex++)
				{
					if (result[elementNo].itemNo[itemNoIndex] == item_no)
					{
						// With containCheck, a set already in destList is skipped and not counted,
						// so the return value is only the number added by this call.
						if (containCheck && destList.Contains(result[elementNo]))
						{
							break;
						}
						destList.Add(result[elementNo]);
						++num;
						break;
					}
				}
			}
		}

		return num;
	}
}

public class ItemAvatarSetsElement
{
	public static readonly int ITEM_NO_MAX = 7;
	public int setId;
	public string setName;
	public int[] itemNo;
	public int index;

	public ItemAvatarSetsElement()
	{
		setId = 0;
		setName = string.Empty;
		itemNo = new int[ITEM_NO_MAX];
		index = 0;
	}
}
