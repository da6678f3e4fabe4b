/*
 * Reads collection book items from a versioned master file. Only item_id and category_id are kept;
 * the other fields are read only to move past them. find returns the last item with a given id.
 * Each element turns its category_id into display names when the names are first read.
 */
using UnityEngine;

/// <summary>
/// プロパティデータ
/// </summary>
public class CollectBookItemData : MasterData<CollectBookItemElement>
{
	/// <summary>
	/// This gives read-only access to the base elements array; Create writes to base.elements
	/// directly.
	/// </summary>
	public CollectBookItemElement[] elements
	{
		get
		{
			return base.elements;
		}
	}

	protected override void Create (FileDataInputStream dis, short version, int element_count)
	{
		var items = base.elements = new CollectBookItemElement[element_count];

		for (int i = 0; i < element_count; i++)
		{
			// The seek happens before each record, so newer versions can add trailing fields
			// without breaking older readers.
			dis.seekElementAt(i);
			var item = items[i] = new CollectBookItemElement();
			item.item_id = dis.readInt();			// アイテムＩＤ	
			// These values are read and thrown away to move the stream to the fields that follow.
			dis.readByte();							// タブ
			dis.readByte();							// 項目
			dis.readUtf8Len1();						// 名前
			dis.readInt();							// 白銀円演算
			dis.readInt();							// 金貨演算
			dis.readInt();							// アイテムのデータへのID
			dis.readInt();							// 装備のデータへのID
			dis.readInt();							// キャラクターのデータへのID
			
			// Version gates match the file layout. Below version 2, category_id stays 0, which has
			// no category name.
			if (1 <= version)
			{
				dis.readUtf8Len1();					// コンプリート称号名称											
				dis.readUtf8Len1();					// コンプリート称号名称
			}
			if(2 <= version)
			{
				item.category_id = dis.readShort();	// アイテム系統別カテゴリーID
			}
			if(3 <= version)
			{
				dis.readUtf8Len2();	//説明文
			}
		}
	}

	/// <summary>
	/// アイテムをＩＤより検索
	/// </summary>
	public CollectBookItemElement find(int id)
	{
		// The search runs from the end, so when two records share an id, the later one in the file
		// wins. It returns null when nothing is loaded.
		var items = base.elements;

		if (items == null)
		{
			return null;
		}

		// 後ろのデータを優先
		for (int i = items.Length - 1; i >= 0; --i)
		{
			if (items[i].item_id == id)
			{
				return items[i];
			}
		}

		return null;
	}
}

/// <summary>プロパティデータの各要素</summary>
public class CollectBookItemElement
{
	/// <summary>アイテムＩＤ</summary>
	int _item_id;

	/// <summary>アイテム系統別カテゴリーID</summary>
	short _category_id;

	/// <summary>メインカテゴリ名</summary>
	string mainCategory;

	/// <summary>サブカテゴリ名</summary>
	string subCategory;

	
	/// <summary>アイテムＩＤ</summary>
	public int item_id
	{
		get {
			return _item_id;
		}
		set {
			_item_id = value;
		}
	}

	/// <summary>アイテム系統別カテゴリーID</summary>
	public short category_id
	{
		get {
			return _category_id;
		}
		set {
			_category_id = value;
		}
	}

	/// <summary>メインカテゴリ表示名</summary>
	public string cat1_name
	{
		get {
			// The names load lazily. If LoadCategory leaves mainCategory empty, for example when
			// the category has no match, every get calls it again.
			if (string.IsNullOrEmpty(mainCategory))
			{
				LoadCategory();
			}
			return mainCategory;
		}
	}

	/// <summary>サブカテゴリ表示名</summary>
	public string cat2_name
	{
		get {
			if (string.IsNullOrEmpty(subCategory))
			{
				LoadCategory();
			}
			return subCategory;
		}
	}

	/// <summary>
	/// カテゴリ名読み込み
	/// </summary>
	void LoadCategory()
	{
		// The thousands part selects the main category. For example, 2005 / 1000 = 2 gives the
		// weapon name.
		var catNo = _category_id / 1000;
		switch (catNo)
		{
		case 1:// 防具
			mainCategory = StringTable.GetStringTable(StringTable.TableData.CollectBookUI15);
			break;
		case 2:// 武器
			mainCategory = StringTable.GetStringTable(StringTable.TableData.CollectBookUI16);
			break;
		case 3:// 家具
			mainCategory = StringTable.GetStringTable(StringTable.TableData.CollectBookUI60);
			break;
		case 4:// 素材
			mainCategory = StringTable.GetStringTable(StringTable.TableData.CollectBookUI17);
			break;
		default:
			break;
		}

		// Only the last two digits select the subcategory, so the hundreds digit is ignored. For
		// example, 2005 % 100 = 5 gives the rebirth name.
		int subCatNo = _category_id % 100;
		// Every category except 4, including unmatched ones such as 0, uses the armor and weapon
		// subcategory names.
		if (catNo != 4)
		{ // 防具、武器
			switch (subCatNo)
			{
			case 1:// 一般
				subCategory = StringTable.GetStringTable(StringTable.TableData.CollectBookUI1);
				break;
			case 2:// 特殊
				subCategory = StringTable.GetStringTable(StringTable.TableData.CollectBookUI2);
				break;
			case 3:// 名工
				subCategory = StringTable.GetStringTable(StringTable.TableData.CollectBookUI3);
				break;
			case 4:// 伝説
				subCategory = StringTable.GetStringTable(StringTable.TableData.CollectBookUI4);
				break;
			case 5:// 転生
				subCategory = StringTable.GetStringTable(StringTable.TableData.ItemDetailUI16);
				break;
			case 6:// 幻獣
				subCategory = StringTable.GetStringTable(StringTable.TableData.CollectBookUI7);
				break;
			default:
				break;
			}
		}
		else
		{ // 素材
			// For materials, only subcategories 1 to 3 have a name, and any other value leaves
			// subCategory unset.
			switch (subCatNo)
			{
			case 1:// 依頼
				subCategory = StringTable.GetStringTable(StringTable.TableData.CollectBookUI14);
				break;
			case 2:// モンスター
				subCategory = StringTable.GetStringTable(StringTable.TableData.CollectBookUI13);
				break;
			case 3:// 採取・調合
				subCategory = StringTable.GetStringTable(StringTable.TableData.CollectBookUI6);
				break;
			default:
				break;
			}
		}
	}
}
