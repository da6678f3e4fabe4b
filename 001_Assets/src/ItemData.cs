/*
 * Builds the item master table from a binary file and answers item queries over it. Create reads
 * each record field by field in a fixed layout, skips bytes that go into no field, and derives the
 * slot capacity. For non-Japanese languages it replaces the name, description and reading from the
 * string table. Lookups wrap the base FindInternal and FindAllInternal, and the element type comes
 * from the buff data held by GlobalResources.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Avabel;

public class ItemData : DataDicAbstract<int, ItemElement>
{
	private List<int> _removeNos = new List<int>();

	/// <summary>
	/// item_no is looked up first, and that element, which is null when not found, is passed to
	/// match together with each candidate.
	/// </summary>
	private List<ItemElement> FindAllInternal(int item_no, Func<ItemElement, ItemElement, bool> match)
	{
		ItemElement element = find(item_no);
		return FindAllInternal(item => match(element, item));
	}

	public ItemData() : base() { }

	public override bool Create(byte[] bytes)
	{
		return Create(bytes,
		              reader => reader.ReadInt(),
		              reader =>
		              {
						  ItemElement element = new ItemElement();
						  element.itemNo				= reader.ReadInt();

						  // 余計な情報が入っているのでスキップ
						  reader.SkipShortString();

						  element.enDescription			= reader.ReadString();
						  element.jpName				= reader.ReadShortString();
						  element.jpDescription			= reader.ReadString();
						  element.itemKind				= reader.ReadByte();
						  element.itemsubKind			= reader.ReadByte();
						  element.isTrade				= reader.ReadByte();
						  element.isSale				= reader.ReadByte();
						  element.isDeposit				= reader.ReadByte();
						  element.isShortCut			= reader.ReadByte();
						  element.maxStack				= reader.ReadByte();
						  element.itemLv				= reader.ReadByte();
						  element.weight				= reader.ReadShort();
						  element.buyPrice				= reader.ReadInt();
						  element.sellPrice				= reader.ReadInt();
						  element.hpAutoRepairInterval	= reader.ReadByte();
						  element.hpAutoRepairAmount	= reader.ReadByte();
						  element.spAutoRepairInterval	= reader.ReadByte();
						  element.spAutoRepairAmount	= reader.ReadByte();
						  element.minATK				= reader.ReadShort();
						  element.maxATK				= reader.ReadShort();
						  element.minMATK				= reader.ReadShort();
						  element.maxMATK				= reader.ReadShort();
						  element.DEF					= reader.ReadShort();
						  element.MDEF					= reader.ReadShort();
						  element.HIT					= reader.ReadShort();
						  element.adjustHP				= reader.ReadShort();
						  element.adjustSP				= reader.ReadShort();
						  element.adjustSTR				= reader.ReadShort();
						  element.adjustINT				= reader.ReadShort();
						  element.adjustVIT				= reader.ReadShort();
						  element.adjustMEN				= reader.ReadShort();
						  element.adjustDEX				= reader.ReadShort();
						  element.equipLv				= reader.ReadShort();

						  // The skips keep the read position in line with the file layout; each
						  // count must equal the size of the unread fields, or every later field
						  // shifts.
						  reader.Skip(4);

						  element.gender				= reader.ReadByte();
						  element.modelPath				= reader.ReadShortString();
						  element.modelPathMan			= reader.ReadShortString();
						  element.modelPathWoman		= reader.ReadShortString();
						  element.iconPath				= reader.ReadShortString();
						  element.generalValue1			= reader.ReadInt();
						  element.generalValue2			= reader.ReadInt();


						  reader.Skip(5);

						  // Jobs are not read from this file and stay null.
						  element.equipJobs				= null;
						  element.paymentValue			= reader.ReadInt();
						  element.script				= reader.ReadString();
						  element.isHairDisp			= reader.ReadByte();
						  element.upgExp				= reader.ReadInt();
						  element.upgMaxLv				= reader.ReadShort();

						  reader.Skip(8);
						  element.cooltime              = reader.ReadFloat();
						  element.upgPhysicUpVal        = reader.ReadFloat();
						  element.upgMagicUpVal         = reader.ReadFloat();
						  element.upgHpUpVal            = reader.ReadFloat();
						  element.upgSpUpVal            = reader.ReadFloat();
						  element.dualEquip				= reader.ReadBool();

						  element.modelPath2			= reader.ReadShortString();
						  element.modelPathMan2			= reader.ReadShortString();
						  element.modelPathWoman2		= reader.ReadShortString();

						  element.modelGroupID = reader.ReadInt();

						  element.isRecycle = reader.ReadByte() == 1;
						  element.rare = reader.ReadByte();

						  element.isTradeMaster = true;
						  element.isTradeMaster = reader.ReadBool();

						  reader.SkipShortString();
						  reader.SkipShortString();
						  reader.SkipShortString();
						  reader.SkipShortString();

						  element.randomstatus_id = reader.ReadInt();

						  element.hurigana = string.Empty;
						  element.hurigana = reader.ReadShortString();

						  element.isFaceDisp = true;
						  element.isFaceDisp = reader.ReadBool();

						  element.isAstra               = reader.ReadBool();

						  reader.Skip(1);

						  element.fixing_owner_flg		= reader.ReadBool();

						  element.recyclePoint			= reader.ReadInt();

						  element.isHairWigDisp			= reader.ReadByte() == 1;

						  element.cost					= reader.ReadInt();
						  element.adddef				= reader.ReadShort();
						  element.addmagdef				= reader.ReadShort();

						  bool fixSlot					= reader.ReadBool();

						  reader.Skip(1);
						  // Slot capacity defaults to SLOT_CAP, a non-zero stored count replaces
						  // it, and the fix flag forces 0 last: count 0 gives SLOT_CAP, count 3
						  // gives 3, and the flag set gives 0 whatever the count.
						  element.slot_cap				= (short)GameConstants.SLOT_CAP;
						  short count					= reader.ReadShort();
						  if(count != 0) element.slot_cap = count;
						  if(fixSlot) element.slot_cap = 0;

						  element.isRune                = reader.ReadBool();

						  string format_text = string.Empty;
						  // Each text tries the nine-digit zero-padded key before the plain one:
						  // item 1234 tries Items000001234_1, then Items1234_1; if neither exists,
						  // the file's text stays.
						  if (StringTable.languageType != LanguageType.Japanese)
						  {
							  if (StringTable.XlsDataDictionary.TryGetValue(string.Format("Items{0:000000000}_1", element.itemNo), out format_text))
							  {
								  element.jpName = format_text;
							  }
							  else
							  {
								  if (StringTable.XlsDataDictionary.TryGetValue(string.Format("Items{0}_1", element.itemNo), out format_text))
								  {
									  element.jpName = format_text;
								  }
							  }

							  if (StringTable.XlsDataDictionary.TryGetValue(string.Format("Items{0:000000000}_2", element.itemNo), out format_text))
							  {
								  element.jpDescription = format_text;
							  }
							  else
							  {
								  if (StringTable.XlsDataDictionary.TryGetValue(string.Format("Items{0}_2", element.itemNo), out format_text))
								  {
									  element.jpDescription = format_text;
								  }
							  }

							  // Unlike the name and description, the reading is cleared first, so
							  // without a localized entry it ends up empty rather than keeping the
							  // file's value.
							  element.hurigana = string.Empty;
							  if (StringTable.XlsDataDictionary.TryGetValue(string.Format("Items{0:000000000}_3", element.itemNo), out format_text))
							  {
								  element.hurigana = format_text;
							  }
							  else
							  {
								  if (StringTable.XlsDataDictionary.TryGetValue(string.Format("Items{0}_3", element.itemNo), out format_text))
								  {
									  element.hurigana = format_text;
								  }
							  }
						  }

						  return element;
		              },
		              element => element.itemNo);
	}

	public virtual void Dispose()
	{
		Clear();
	}

	protected virtual List<int> removeNos
	{
		get { return _removeNos; }
	}

	public ItemElement find(int itemNo)
	{
		return FindInternal(itemNo);
	}

	public List<ItemElement> FindAll(Predicate<ItemElement> match)
	{
		return FindAllInternal(match);
	}

	public List<ItemElement> findAll(int item_no, Func<ItemElement, ItemElement, bool> match)
	{
		return FindAllInternal(item_no, match);
	}

	/// <summary>
	/// Returns true when the names match and a's itemLv is at most b's; jpName may already be
	/// localized, so names compare in the loaded language.
	/// </summary>
	public bool hasUpperItemsLevel(ItemElement a, ItemElement b)
	{
		// アイテム名が同じで装備レベルが低い場合はapplyする
		if (a.jpName == b.jpName && a.itemLv <= b.itemLv)
		{
			// 既存アイテムより装備Lvが高い場合はLv合わせのapplyを行う.
			return true;
		}
		return false;
	}

	/// <summary>
	/// 属性タイプの取得
	/// </summary>
	/// <param name="itemNo"></param>
	/// <returns></returns>
	public ElementType GetElementType(int itemNo)
	{
		// A missing item, a missing buff entry or an empty one all give Unattributed1; otherwise
		// the first entry's effect_value, truncated to a byte, is the element type.
		ItemElement elem = this.find(itemNo);
		if(elem == null) return ElementType.Unattributed1;

		BuffExElementList list = GlobalResources.instance.buffExData.find(elem.generalValue1);
		if(list != null && 0 < list.list.Count)
		{
			return (ElementType)(byte)list.list[0].effect_value;
		}

		return ElementType.Unattributed1;
	}
	/// <summary>
	/// Resolves the type the same way as the instance overload but for an element already in hand;
	/// ele must not be null.
	/// </summary>
	public static ElementType GetElementType(ItemElement ele)
	{
		BuffExElementList list = GlobalResources.instance.buffExData.find(ele.generalValue1);
		if(list != null && 0 < list.list.Count)
		{
			return (ElementType)(byte)list.list[0].effect_value;
		}
		
		return ElementType.Unattributed1;
	}
	
	/// <summary>
	/// There is one icon per block of LankDispMax ranks, and ranks past the last block reuse the
	/// last icon.
	/// </summary>
	public static readonly string[] LankIconName = { "StarIcon", "StarIcon2", "StarIcon3", "StarIcon4" };
	public static readonly int LankDispMax = 5;
	/// <summary>
	/// ランクアイコンのインデックスを計算して返す
	/// </summary>
	/// <returns>The rank icon index.</returns>
	/// <param name="rank">Rank.</param>
	public static int CalcRankIconIndex(int rank)
	{
		if (rank <= 0) return 0;
		// This is rank/5 rounded up, minus one: ranks 1-5 give 0, 6-10 give 1 and 11-15 give 2.
		// Rank 20 gives 3, and rank 25 gives 4, which is clamped to 3. Zero or negative ranks give
		// 0.
		int result = (rank / LankDispMax) + ((rank % LankDispMax) == 0 ? -1 : 0);
		result = result >= LankIconName.Length ? LankIconName.Length - 1 : result;
		return result;
	}

	/// <summary> モデル名を取得 </summary>
	/// <param name="sex">0：male、1：female</param>
	/// <returns>0：武器、1：左シールド、2：画像、3：左シールド画像</returns>
	public string[] GetModelName(int itemNo, int sex)
	{
		ItemElement item = find(itemNo);
		if (item == null)
		{
			return null;
		}
		// Returns null when itemNo is unknown; otherwise the element picks the names from sex.
		return item.GetModelName(sex);
	}

	/// <summary>
	/// 両手の装備かどうか判定
	/// </summary>
	/// <param name="ele"></param>
	/// <returns></returns>
	public static bool IsTwoHanded(ItemElement ele)
	{
		// Any item not flagged for dual equip counts as two-handed.
		return !ele.dualEquip;
	}

	public List<int> GetItemListByEquipLv(int min, int max, int itemRank, ItemElementBase.NewItemKind mainKind, ItemElementBase.NewItemSubKind subKind)
	{
		List<int> items = new List<int>();

		// A rank of 11 or more also accepts items above it, so 12 matches itemLv 12, 13 and
		// higher, while 5 matches only 5; rank 0 matches any.
		bool isExtendRankd = itemRank >= 11;

		List<ItemElement> result = FindAllInternal(
			item => {
				if (item.itemKind == (byte)mainKind)
				{
						// 装備条件で絞る
						if (subKind == ItemElementBase.NewItemSubKind.ASTERISK || item.itemsubKind == (byte)subKind)
						{
							if (min <= item.equipLv && item.equipLv <= max)
							{
								if (itemRank == 0 || item.itemLv == itemRank || (isExtendRankd && item.itemLv >= itemRank))
								{
									return true;
								}
							}
						}
				}
				return false;
			}
		);
		// Only item numbers are returned, in the order FindAllInternal yields the items.
		return result.ConvertAll<int>(item => item.itemNo);
	}
}
