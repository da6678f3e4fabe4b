/*
 * Builds the colored rich-text description, display name, equip flag, attribute and slot data for
 * an inventory item, then hands the result to a callback as an ItemDescInfo. SetDescription picks
 * the weapon or armor coroutine. That coroutine fetches the item's server detail packet and the
 * currently equipped counterpart, and SetWeaponDescImpl or SetArmorDescImpl turns them into an
 * EQItemDesc whose stat lines are colored against that counterpart. SetDescriptionImpl then
 * gathers character stats, arousal status, copy-paper registration and equip buffs, and
 * CreateDescriptionImpl merges everything through ItemStatusText. Static state links the calls:
 * CompareEquipSite must be set before a description starts and is used only once, and
 * AttributeTimeUpdate redraws the text that the last built description saved in nowDesc and
 * randamStatusText. Synchronous overloads build the text from data already in hand, and
 * CreateDescription(ItemElement) builds a shorter text from master data alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 説明文処理
/// </summary>
public static class ItemDescription
{
	/// <summary>
	/// ItemDescInfo
	/// </summary>
	public struct ItemDescInfo
	{
		/// <summary>
		/// 説明文
		/// </summary>
		public string desc;
		/// <summary>
		/// パラメータ
		/// </summary>
		public string param;
		/// <summary>
		/// 名前
		/// </summary>
		public string name;
		/// <summary>
		/// 今の強化値
		/// </summary>
		public int upgradeCnt;
		/// <summary>
		/// 使用可能か
		/// </summary>
		public bool isEquip;
		/// <summary>
		/// アイコン
		/// </summary>
		public string iconPath;
		/// <summary>
		/// 枠のアイコン
		/// </summary>
		public string iconwakuName;
		/// <summary>
		/// 武器のレア度
		/// </summary>
		public int itemRank;
		/// <summary>
		/// 属性値
		/// </summary>
		public ElementType attribute;
		/// <summary>
		/// 防具インジケーター属性のデフォルト
		/// </summary>
		public ElementType defaultAttribute;
		/// <summary>
		/// 残り時間
		/// </summary>
		public TimeSpan attRemainTime;
		/// <summary>
		/// Display name of the attribute, taken from CommonUtil.GetElementTypeName;
		/// AttributeTimeUpdate swaps it for the default attribute's name when a timed attribute
		/// runs out.
		/// </summary>
		public string attName;
		/// <summary>
		/// Icon name for the current attribute, empty when unattributed; for fixed-element items
		/// with a non-empty fix icon path, that path is stored here instead.
		/// </summary>
		public string attIconName;
		/// <summary>
		/// スロットキャパシティ
		/// </summary>
		public int slotCap;
		/// <summary>
		/// スロット個数
		/// </summary>
		public int slotCnt;
		/// <summary>
		/// スロットアイテムID
		/// </summary>
		public List<int> slotInfo;
		/// <summary>
		/// 武器強化経験値％
		/// </summary>
		public int exp_per;
		/// <summary>
		/// Arousal count from the item status response, set only in ItemStatusText's unlock-message
		/// branch; null there when no status response was fetched, which SetDescriptionImpl skips
		/// unless the bag's arousal count is above zero.
		/// </summary>
		public byte? arosalCount;

		/// <summary>
		/// Id of the monster race element found for an enhanced-type bag; stays 0 when the bag is
		/// not that type or the race lookup returns null.
		/// </summary>
		public byte raceType;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			// Gives a fresh struct empty strings, zeros, an unattributed element and an empty slot
			// list instead of nulls; callers run it right after construction so later string
			// appends and slot loops have valid values.
			this.desc = string.Empty;
			this.param = string.Empty;
			this.name = string.Empty;
			this.upgradeCnt = 0;
			this.isEquip = false;
			this.iconPath = string.Empty;
			this.iconwakuName = string.Empty;
			this.itemRank = 0;
			this.attribute = ElementType.Unattributed1;
			this.defaultAttribute = ElementType.Unattributed1;
			this.attRemainTime = TimeSpan.FromSeconds(0);
			this.attName = string.Empty;
			this.attIconName = string.Empty;
			this.slotCap = 0;
			this.slotCnt = 0;
			this.slotInfo = new List<int>();
			this.exp_per = 0;
			this.arosalCount = null;
			this.raceType = 0;
		}

		/// <summary>
		/// Struct assignment copies every field, but slotInfo is a reference, so the next line
		/// gives this copy its own list; without it both structs would read and modify the same
		/// List instance.
		/// </summary>
		public void copy(ref ItemDescInfo _src)
		{
			this = _src;
			slotInfo = new List<int>(_src.slotInfo);
		}
	}

	/// <summary>
	/// Intermediate result of the weapon or armor pass: colored stat text, uncolored param text,
	/// upgrade count, attribute, slot data and experience percent. ItemStatusText copies it into
	/// the ItemDescInfo; exp_per stays 0 when no upgrade count is known.
	/// </summary>
	public struct EQItemDesc
	{
		public string desc;
		public string param;
		public int upg_cnt;
		public ElementType attribute;
		public string attName;
		public string attIconName;
		public int slotCap;
		public int slotCnt;
		public List<int> slotInfo;
		public int exp_per;
	}

	/// <summary>
	/// Tag put before a stat that is higher than the compared item's value; GetCompareParamColor is
	/// its only reader.
	/// </summary>
	private const string BLUE_COLOR = "[4CCCFF]";
	/// <summary>
	/// Equip-list index picked by the caller for comparison in the equip window, -1 meaning none.
	/// SetWeaponDesc and SetArmorDesc read it and reset it to -1, so it affects only the next
	/// description started.
	/// </summary>
	private static int m_compareEquipSite = -1;
	/// <summary>
	/// Description text as it stood right after ItemStatusText, before any attribute line;
	/// AttributeTimeUpdate rebuilds the label from it each frame.
	/// </summary>
	private static string nowDesc;
	/// <summary>
	/// Random status lines kept apart from the description when CreateDescriptionImpl runs with
	/// isFrontRandomValue false on an item with an upgraded attribute; AttributeTimeUpdate appends
	/// them after the attribute line.
	/// </summary>
	private static string randamStatusText;

	/// <summary>
	/// SetWeaponDescImpl uses this type to shift master attack ranges when no detail packet exists;
	/// the type-name checks elsewhere compare against the literal 1 instead.
	/// </summary>
	public static readonly int WEP_TYPE_WEAK = 1;	// 弱い武器タイプのID

	/// <summary>
	/// Exposes the shared nowDesc text, which always holds the most recently built description,
	/// whatever window built it.
	/// </summary>
	public static string Desc
	{
		get
		{
			return nowDesc;
		}
		set
		{
			nowDesc = value;
		}
	}

	/// <summary>
	/// Write-only; set it before starting SetDescription with isEquipWindow true to choose which
	/// equip-list entry the item is compared with.
	/// </summary>
	public static int CompareEquipSite
	{
		set
		{
			m_compareEquipSite = value;
		}
	}

	/// <summary>
	/// Intended to be called each frame while a description with a timed upgraded attribute is
	/// shown. deltaTime is the caller's running total of elapsed seconds, and descInfo is updated
	/// in place, so both must survive between calls. The method returns without touching the label
	/// when the attribute already equals the default or is not upgraded.
	/// </summary>
	public static void AttributeTimeUpdate(ref ItemDescInfo descInfo, ref float deltaTime, UILabel descLabel)
	{
		if (descInfo.attribute == descInfo.defaultAttribute)
		{
			return;
		}

		if (!CheckAttUpgrade(descInfo.attribute))
		{
			return;
		}

		// Adds this frame's time to the running total; the remaining time is always attRemainTime
		// minus the total, and attRemainTime itself never shrinks.
		deltaTime += Time.deltaTime;

		// 残り時間が負になる際は属性値を初期状態にもどし文字列テーブルにデフォルト属性名を格納しておく
		if (descInfo.attRemainTime.TotalSeconds - deltaTime < 0)
		{
			// Once the total passes the limit, the attribute falls back to its default and the
			// total is clamped to attRemainTime, so the span below is exactly zero. Example:
			// attRemainTime 90 s, total 89.5 s and frame 0.7 s give 90.2 s, which is past the
			// limit, so the total becomes 90 and the plain attribute line is drawn.
			descInfo.attribute = descInfo.defaultAttribute;
			descInfo.attName = CommonUtil.GetElementTypeName(descInfo.defaultAttribute, true);
			deltaTime = (float)descInfo.attRemainTime.TotalSeconds;
		}

		// Only the Hours, Minutes and Seconds components are printed, without zero padding, so
		// 3725 seconds shows as 1:2:5 and whole days are not shown.
		TimeSpan remainSpan = TimeSpan.FromSeconds(descInfo.attRemainTime.TotalSeconds - deltaTime);

		if (descInfo.attribute != descInfo.defaultAttribute)
		{
			// Timed line: attribute label and name, then the time-limit label and the h:m:s
			// countdown inside a color tag.
			string addtext = string.Format("{0}{1}[FF0000]{2} {3}:{4}:{5}[FFFFFF]\n",
				StringTable.GetStringTable(StringTable.TableData.ELEMENT_NAME),
				descInfo.attName,
				StringTable.GetStringTable(StringTable.TableData.ELEMENT_TIMELIMIT),
				remainSpan.Hours,
				remainSpan.Minutes,
				remainSpan.Seconds);
			// The label is rebuilt from the saved base text every time, so the attribute line
			// never accumulates; random status text always goes last.
			descLabel.text = Desc + addtext + randamStatusText;
		}
		else
		{
			// Reached on the frame the timer runs out; on the next call the first check returns
			// early because the attribute now equals the default.
			string addtext = string.Format("{0}{1}\n",
				StringTable.GetStringTable(StringTable.TableData.ELEMENT_NAME),
				descInfo.attName);
			descLabel.text = Desc + addtext + randamStatusText;
		}
	}

	/// <summary>
	/// Maps an element to its level-1 form through CommonUtil; ItemStatusText uses the same call to
	/// derive the default attribute.
	/// </summary>
	public static ElementType AttLvDown(ElementType eleType)
	{
		return CommonUtil.GetElementLevel1(eleType);
	}

	/// <summary>
	/// True only when CommonUtil reports an element level above 1; the countdown, the buff scan and
	/// the placement of random status text all depend on this test.
	/// </summary>
	public static bool CheckAttUpgrade(ElementType eleType)
	{
		return CommonUtil.GetElementLevel(eleType) > 1;	// 属性レベルが1より上がアップグレード状態
	}

	/// <summary>
	/// 引数のアイテム情報から説明文などを作る
	/// </summary>
	public static IEnumerator SetDescription(InventoryListResponsePacket.Bag bag, int compareItemNo, Action<ItemDescInfo> dst)
	{
		// The shorter overloads only fill the missing flags with false and forward to the full
		// SetDescription.
		return SetDescription(bag, compareItemNo, dst, false, false, false);
	}

	/// <summary>
	/// 引数のアイテム情報から説明文などを作る
	/// </summary>
	public static IEnumerator SetDescription(InventoryListResponsePacket.Bag bag, int compareItemNo, Action<ItemDescInfo> dst, bool isAuctionItem)
	{
		return SetDescription(bag, compareItemNo, dst, isAuctionItem, false, false);
	}

	/// <summary>
	/// 引数のアイテム情報から説明文などを作る
	/// </summary>
	public static IEnumerator SetDescription(InventoryListResponsePacket.Bag bag, int compareItemNo, Action<ItemDescInfo> dst, bool isAuctionItem, bool isEquipWindow)
	{
		return SetDescription(bag, compareItemNo, dst, isAuctionItem, isEquipWindow, false);
	}

	/// <summary>
	/// 引数のアイテム情報から説明文などを作る
	/// </summary>
	public static IEnumerator SetDescription(InventoryListResponsePacket.Bag bag, int compareItemNo, Action<ItemDescInfo> dst, bool isAuctionItem, bool isEquipWindow, bool isShopBuyWindow)
	{
		// Stays null for every item kind other than WEAPON and ARMOR, which makes ItemStatusText
		// fall back to parameter text from master data.
		EQItemDesc? _eq_desc = null;
		ItemDescInfo info = new ItemDescInfo();
		info.Init();

		ItemElement item_ele = GlobalResources.instance.itemData.find(bag.itemNo);
		_eq_desc = null;

		switch (item_ele.itemKind)
		{
		case (byte)ItemElementBase.NewItemKind.WEAPON: // 武器
		{
			// Runs the weapon pass as its own coroutine and waits for it; the lambda captures the
			// resulting EQItemDesc. A missing arousal count is passed as 0.
			yield return GameSystem.inst.StartCoroutine(SetWeaponDesc((EQItemDesc _dst_eq_desc) =>
			{
				_eq_desc = _dst_eq_desc;
			}
			, bag.itemUniqueNo, bag.itemNo, compareItemNo, bag.uneven_reduce, isAuctionItem, isShopBuyWindow, isEquipWindow
			, bag.arousal_count ?? 0));	// arousal_countはnullableになったけど値がなかったら0でいいってspecのインビジブルルール的にあったので入れる
		}
		break;

		case (byte)ItemElementBase.NewItemKind.ARMOR: // 防具
		{
			// Same as the weapon case, except that SetArmorDesc takes no weapon type argument.
			yield return GameSystem.inst.StartCoroutine(SetArmorDesc((EQItemDesc _dst_eq_desc) =>
			{
				_eq_desc = _dst_eq_desc;
			}
			, bag.itemUniqueNo, bag.itemNo, compareItemNo, isAuctionItem, isShopBuyWindow, isEquipWindow
			, bag.arousal_count ?? 0));	// arousal_countはnullableになったけど値がなかったら0でいいってspecのインビジブルルール的にあったので入れる
		}
		break;

		default:
			break;
		}

		// The second stage waits for more server data and merges it; the result goes through
		// ItemDescInfo.copy, so info gets its own slotInfo list.
		yield return GameSystem.inst.StartCoroutine(SetDescriptionImpl(
			(ItemDescInfo _dst_info) =>
			{
				info.copy(ref _dst_info);
			}
			, bag
			, _eq_desc
			,isAuctionItem
			,isEquipWindow
			));

		// dst receives the finished struct only after both coroutine stages have completed.
		dst(info);
	}

	/// <summary>
	/// 引数のアイテム情報から説明文などを作る Normalに戻します
	/// </summary>
	public static ItemDescInfo CreateDescription(FullItemInfo item_info, ChrStatResponsePacket chrStatPacket, GetItemStatusInfoListResponse itemStatusList, bool isFrontRandomValue)
	{
		// Synchronous path. Weapon and armor detail packets are built here from item_info and the
		// battle power calculation instead of being requested, and no comparison item is given, so
		// compared values are 0 and any positive stat gets the BLUE_COLOR tag.
		EQItemDesc? eq_desc = null;
		ItemElement item_ele = GlobalResources.instance.itemData.find(item_info.item_no);

		if (item_ele.isWeapon)
		{
			ItemInfoWeaponResponsePacket wepInfo = new ItemInfoWeaponResponsePacket();
			wepInfo.inUniqueNo = item_info.item_uid;
			wepInfo.inUpgradeCount = item_info.build_lv;
			wepInfo.adjusted_exp = item_info.build_exp;
			wepInfo.element_no = item_info.element_item_no;
			wepInfo.Exp = item_info.build_exp;
			CommonUtil.BattleCalcWeaponPower(out wepInfo.inMinATK, out wepInfo.inMaxATK, out wepInfo.inMinMATK, out wepInfo.inMaxMATK, item_ele, item_info);
			// Slot data is copied only when the item has slots; the array is cloned so the packet
			// does not share item_info's array.
			if (item_info.slot_amount > 0)
			{
				wepInfo.slot_cnt = item_info.slot_amount;
				wepInfo.slot_cap = item_info.slot_capcity;
				wepInfo.slot_item_no = (int[])item_info.extend_item_noS.Clone();
			}

			// SetWeaponDescImpl runs its callback before returning, so eq_desc is already set when
			// the next statement runs.
			SetWeaponDescImpl((obj) => { eq_desc = obj; }
				, wepInfo
				, item_ele
				, item_info.uneven_reduce
				, null
				, null
				, item_info.arousal_count ?? 0);	// arousal_countはnullableになったけど値がなかったら0でいいってspecのインビジブルルール的にあったので入れる
		}
		else if (item_ele.isArmor)
		{
			// Mirrors the weapon branch with defense values; items that are neither weapon nor
			// armor leave eq_desc null.
			ItemInfoClothingResponsePacket armorInfo = new ItemInfoClothingResponsePacket();

			armorInfo.inUniqueNo = item_info.item_uid;
			armorInfo.inUpgradeCount = item_info.build_lv;
			armorInfo.adjusted_exp = item_info.build_exp;
			armorInfo.element_no = item_info.element_item_no;
			armorInfo.Exp = item_info.build_exp;
			CommonUtil.BattleCalcArmorPower(out armorInfo.inDEF, out armorInfo.inMDEF, item_ele, item_info);
			if (item_info.slot_amount > 0)
			{
				armorInfo.slot_cnt = item_info.slot_amount;
				armorInfo.slot_cap = item_info.slot_capcity;
				armorInfo.slot_item_no = (int[])item_info.extend_item_noS.Clone();
			}

			SetArmorDescImpl((obj) => { eq_desc = obj; }
							, armorInfo
							, item_ele
							, item_info.uneven_reduce
							, null
							, null
							, item_info.arousal_count ?? 0);	// arousal_countはnullableになったけど値がなかったら0でいいってspecのインビジブルルール的にあったので入れる
		}

		// The item status is assembled from the supplied list instead of a per-item request; only
		// entries whose item_uid matches this item are kept.
		GetItemStatusResponse packet_itemStatus = new GetItemStatusResponse();
		packet_itemStatus.arosal_count = item_info.arousal_count ?? 0;	// arousal_countはnullableになったけど値がなかったら0でいいってspecのインビジブルルール的にあったので入れる
		packet_itemStatus.item_uid = item_info.item_uid;
		packet_itemStatus.owner_player_no = item_info.released_character_no;
		packet_itemStatus.statusup_infoS = Array.FindAll(itemStatusList.infoS, (ItemStatusInfo obj) => { return obj.item_uid == item_info.item_uid; });

		int registItemNo = 0;
		// No equip buffs are passed, so the buff scan in CreateDescriptionImpl never changes the
		// attribute on this path.
		BuffExInfo[] buffInfos = new BuffExInfo[0];

		// isFrontRandomValue is forwarded, so the caller decides whether random status text is put
		// in front or held for the attribute countdown.
		return CreateDescriptionImpl(item_info.ToBagItem(), eq_desc, false, false, chrStatPacket, packet_itemStatus, buffInfos, registItemNo, isFrontRandomValue);
	}

	/// <summary>
	/// 引数のアイテム情報から説明文などを作る
	/// </summary>
	public static IEnumerator SetDescriptionImpl(Action<ItemDescInfo> dst, InventoryListResponsePacket.Bag bag, EQItemDesc? eq_desc, bool isAuctionItem, bool isEquipWindow)
	{
		// Each request below is awaited in turn before CreateDescriptionImpl runs; the character
		// stats supply the level and job that decide the equip flag.
		ChrStatResponsePacket chrStatPacket = null;
		yield return NetManager.inst.ExchangePacket((ChrStatResponsePacket obj) => { chrStatPacket = obj; }, new ChrStatRequestPacket());

		GetItemStatusResponse itemStatus = null;
		// Item status is requested only for items with an arousal count above zero; otherwise
		// itemStatus stays null, which ItemStatusText treats as having no arousal data.
		if(bag.arousal_count != null && bag.arousal_count.Value > 0)
		{
			yield return CommonApi.GetItemStatusStart((GetItemStatusResponse getItemStatusResponse) => { itemStatus = getItemStatusResponse; }, bag.itemUniqueNo);
		}

		int registItemNo = 0;
		// The registered id matters only for the copy-paper item, whose description names the
		// registered item; if the constant is missing, the comparison uses 0.
		if(bag.itemNo == (GlobalResources.instance.constData.GetIntValueTry(GameConstants.COLLECT_BOOK_COPY_PAPER_ITEM_ID) ?? 0))
		{
			yield return CommonApi.CollectBookGetPaperRegisteredId((ServerApiResult res, int id) => { registItemNo = id; }, bag.itemUniqueNo);
		}

		BuffExInfo[] buffInfos = new BuffExInfo[0];
		// The buff list lets CreateDescriptionImpl replace the attribute with an upgraded one and
		// read its remaining time.
		yield return CommonApi.GetEquipBuffListStart((BuffExInfo[] arg1) => { buffInfos = arg1; });	//装備バフリスト取得

		// isFrontRandomValue keeps its default of true here, so random status lines go at the top
		// of the description.
		ItemDescInfo info = CreateDescriptionImpl(bag, eq_desc, isAuctionItem, isEquipWindow, chrStatPacket, itemStatus, buffInfos, registItemNo);

		dst(info);

	}


	/// <summary>
	/// 引数のアイテム情報から説明文などを作る
	/// </summary>
	public static void SetDescriptionImpl(Action<ItemDescInfo> dst, InventoryListResponsePacket.Bag bag, EQItemDesc? eq_desc, bool isAuctionItem, bool isEquipWindow, ChrStatResponsePacket chrStatPacket, GetItemStatusInfoListResponse itemStatusList, int registItemNo, BuffExInfo[] buffInfos)
	{
		// Synchronous variant for callers that already hold the character stats, status list,
		// buffs and registered id; it builds the item status the same way CreateDescription does
		// and runs dst before returning.
		GetItemStatusResponse packet_itemStatus = new GetItemStatusResponse();

		packet_itemStatus.arosal_count = bag.arousal_count ?? 0;	// arousal_countはnullableになったけど値がなかったら0でいいってspecのインビジブルルール的にあったので入れる
		packet_itemStatus.item_uid = bag.itemUniqueNo;
		packet_itemStatus.owner_player_no = bag.released_character_no;
		// Keeps only the status entries of this bag's unique number, so a list covering many items
		// can be passed in.
		packet_itemStatus.statusup_infoS = Array.FindAll(itemStatusList.infoS, (ItemStatusInfo obj) => { return obj.item_uid == bag.itemUniqueNo; });

		ItemDescInfo info = CreateDescriptionImpl(bag, eq_desc, isAuctionItem, isEquipWindow, chrStatPacket, packet_itemStatus, buffInfos, registItemNo);

		dst(info);
	}

	/// <summary>
	/// 引数のアイテム情報から説明文などを作る
	/// </summary>
	private static ItemDescInfo CreateDescriptionImpl(InventoryListResponsePacket.Bag bag, EQItemDesc? eq_desc, bool isAuctionItem, bool isEquipWindow, ChrStatResponsePacket chrStatPacket, GetItemStatusResponse itemStatus, BuffExInfo[] buffInfos, int registItemNo, bool isFrontRandomValue = true)
	{
		// Builds the result in a fixed order: base text, ItemStatusText, a snapshot into nowDesc,
		// the attribute line and buff override, then random status. The snapshot must sit between
		// ItemStatusText and the attribute line, because AttributeTimeUpdate adds its own
		// attribute line to it.
		ItemDescInfo info = new ItemDescInfo();
		info.Init();

		ItemElement item_ele = GlobalResources.instance.itemData.find(bag.itemNo);
		string desc = string.Empty;

		// コピー書類状態はベース説明文前に「効果」を表示
		if(bag.itemNo == (GlobalResources.instance.constData.GetIntValueTry(GameConstants.COLLECT_BOOK_COPY_PAPER_ITEM_ID) ?? 0))
		{
			// For the copy paper, the item description is a format string whose {0} receives the
			// registered item's name in a color tag, plus a ★ level for weapons and armor that are
			// not accessories; a registered item named N with itemLv 5 gives N★5. If the
			// registered id finds no item, desc stays empty.
			ItemElement itemEle = GlobalResources.instance.itemData.find(registItemNo);
			if(itemEle != null)
			{
				string addLv = ((itemEle.isWeapon || itemEle.isArmor) && itemEle.isAccessory == false) ? "★" + itemEle.itemLv : string.Empty;
				desc += string.Format("{0}\n\n", string.Format(item_ele.jpDescription, "[00FFFF]" + itemEle.jpName + addLv + "[FFFFFF]"));
			}
		}
		else if(item_ele.isNameChangeItem)
		{
			// Falls back to 2592000 seconds when the constant is missing.
			int now_chg_interval = GlobalResources.instance.constData.GetIntValueTry("CharacterNameChangeInterval") ?? 2592000;
			// Seconds are converted to days and rounded up: 2592000 s gives exactly 30 days, while
			// 90000 s gives 1.04, which becomes 2 days.
			int day_interval = Mathf.CeilToInt(now_chg_interval / 60f / 60f / 24f);	// mathf.Ceilを浮動小数点で行いたいのでchange_intervalが32bitをint floatのままで計算する

			StringBuilder generated_sb = new StringBuilder();

			generated_sb.Append(item_ele.jpDescription);
			generated_sb.Append("\n\n");
			// The day count is the format argument of the nickname-info text.
			generated_sb.AppendFormat(StringTable.GetStringTable(StringTable.TableData.NICKNAME_INFO_DESCRIPTION), day_interval);
			desc = generated_sb.ToString();
		}
		else
		{
			// Ordinary items get their master description followed by a blank line.
			desc += string.Format("{0}\n\n", item_ele.jpDescription);
		}

		info.desc = desc;

		// ItemStatusText appends restrictions, requirements and stats to info.desc and sets the
		// name, icon, attribute and slot fields through the ref parameter.
		ItemStatusText(
			  item_ele
			, chrStatPacket.inBaseLv
			, chrStatPacket.inJobNo
			, eq_desc
			, bag
			, ref info
			, itemStatus
			);

		nowDesc = info.desc;

		// 属性説明文を作ります
		if (item_ele.isWeapon || item_ele.isArmor && item_ele.isAccessory == false && item_ele.isJewel == false)
		{
			// In the enclosing test && binds tighter than ||, so every weapon enters this block,
			// while armor enters only when it is neither accessory nor jewel. Unattributed items
			// get no attribute line and no buff scan.
			if (info.attribute != ElementType.Unattributed1)
			{
				info.desc += string.Format("{0}{1}\n", StringTable.GetStringTable(StringTable.TableData.ELEMENT_NAME), info.attName);
			}

			// タイムリミットまで属性を変更できるのは武装（
			if (info.attribute != ElementType.Unattributed1)
			{
				BuffExInfo buffInfo;

				// Scans every equip buff that targets this item's unique number. The loop does not
				// stop at a match, so when several upgrade buffs match, the last one decides the
				// attribute and time.
				foreach (BuffExInfo iter_buffInfo in buffInfos)
				{
					buffInfo = iter_buffInfo;
					if (buffInfo.target_item_uid != null && buffInfo.target_item_uid.Value == bag.itemUniqueNo)
					{
						// 属性アップグレードバフ
						ElementType eType = CommonUtil.GetElemntTypeByBuffID(buffInfo.id);
						if (CheckAttUpgrade(eType))	// 属性をアップグレードするのは、属性ID値が0～3以下は通常状態
						{
							info.attribute = eType;
							info.attName = CommonUtil.GetElementTypeName(eType, true);

							// The remaining time is the larger of the two differences; for
							// example, 100 s from time_end and 120 s from time_abs_end give 120 s.
							int sub_seconds = buffInfo.time_end - buffInfo.time_use;
							int verify_seconds = buffInfo.time_abs_end - buffInfo.time_abs_use;
							if(sub_seconds < verify_seconds)
							{
								sub_seconds = verify_seconds;
							}

							info.attRemainTime = TimeSpan.FromSeconds(sub_seconds);  // 残り時間
						}
					}
				}
			}
		}

		// ランダムステータス描画
		if (bag.itemUniqueNo != 0)
		{
			// Random status lines are drawn only for real items with a unique number. When
			// isFrontRandomValue is true they go in front. Otherwise, an upgraded attribute holds
			// them in randamStatusText so they can follow the countdown line; in every other case
			// they are appended.
			if(isFrontRandomValue)
			{
				string frontStr = SetRandomStatusDesc(bag.additional_status_array);
				if(!string.IsNullOrEmpty(frontStr))
				{
					// A separating newline is added only when there is text to put in front.
					info.desc = frontStr + "\n" + info.desc;
				}
			}
			else
			{
				if(CheckAttUpgrade(info.attribute))
				{
					randamStatusText = string.Empty;
					randamStatusText = SetRandomStatusDesc(bag.additional_status_array);
				}
				else
				{
					info.desc += SetRandomStatusDesc(bag.additional_status_array);
				}
			}
		}
		return info;
	}

	/// <summary>
	/// アイテムステータス文の生成
	/// </summary>
	public static void ItemStatusText(ItemElement item_ele, int pl_level, int pl_job, EQItemDesc? eq_desc, InventoryListResponsePacket.Bag bag, ref ItemDescInfo info, GetItemStatusResponse itemStatus)
	{
		// Works on a local copy of info.desc and writes it back at the end, together with param,
		// upgrade count, equip flag, icon and attribute. equipable starts true, and any failed
		// level, job or gender check clears it. eq_desc supplies the weapon or armor stat text;
		// when it is null, master data is used.
		string desc = info.desc;

		bool equipable = true;
		string param = string.Empty;
		int upgradeCnt = 0;
		ElementType attribute = ElementType.Unattributed1;
		string attName = string.Empty;
		string attIconName = string.Empty;

		// スロット装着品の交換不能
		if (item_ele.isSlotAttachItem)
		{
			// Slot attachments get a notice only for trade states 3 and 2; other states add
			// nothing.
			switch (bag.tradeState)
			{
			case 3:
				desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.UL_EXT_IS_NO_TRADE_SLOT_03) + "[FFFFFF]\n\n";
				break;
			case 2:
				desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.UL_EXT_IS_NO_TRADE_SLOT_02) + "[FFFFFF]\n\n";
				break;
			default:
				break;
			}
		}
		else
		{
			// 交換不能処理
			int judgeState = (item_ele.isTradeMaster) ? (item_ele.isTrade == 1 ? 2 : 1) : 3;

			// judgeState is 3 for items that are not trade masters, 2 for trade masters with
			// isTrade 1 and 1 for other trade masters. A bag state above it shows the bag's own
			// notice; otherwise the notice follows judgeState. Example: a trade master with
			// isTrade 0 and bag state 2 gives 2 > 1, so UL_EXT_IS_NO_TRADE_02; with bag state 1,
			// no notice is added.
			if (bag.tradeState > judgeState)
			{
				switch (bag.tradeState)
				{
				case 3:
					desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.UL_EXT_IS_NO_TRADE_03) + "[FFFFFF]\n\n";
					break;
				case 2:
					desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.UL_EXT_IS_NO_TRADE_02) + "[FFFFFF]\n\n";
					break;
				default:
					break;
				}
			}
			else
			{
				// A judgeState of 1 adds no notice.
				switch (judgeState)
				{
				case 3:
					desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.EXCHANGE_IMPOSSIBLE) + "[FFFFFF]\n\n";
					break;
				case 2:
					desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.CONFIRM_IMPOSSIBLE) + "[FFFFFF]\n\n";
					break;
				default:
					break;
				}

			}

		}

		// 分解不能
		if (item_ele.isRecycle)
		{
			// Each restriction below is an independent flag, so an item can collect several
			// highlighted notices, each followed by a blank line.
			desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.RECYC_IMPOSSIBLE) + "[FFFFFF]\n\n";
		}

		// 属性固定装備
		if (item_ele.IsElementFixEquip())
		{
			desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.ELEMENT_FIXED_EQ) + "[FFFFFF]\n\n";
		}

		// 二刀流
		if (item_ele.dualEquip == true)
		{
			desc = desc + StringTable.GetStringTable(StringTable.TableData.DUAL_WIELD) + "\n\n";
		}

		if (item_ele.equipLv != 0)
		{
			// Below the required level, the value is colored and the item is marked not equipable;
			// a level of 0 means no requirement and prints nothing.
			if (pl_level < item_ele.equipLv)
			{
				equipable = false;
				desc = desc + StringTable.GetStringTable(StringTable.TableData.EQUIP_LV) + ":[FF0000]" + item_ele.equipLv + "[FFFFFF]\n";
			}
			else
			{
				desc = desc + StringTable.GetStringTable(StringTable.TableData.EQUIP_LV) + ":" + item_ele.equipLv + "\n";
			}
		}

		// 装備可能職名を文字列にして追加
		string add_text = string.Format("{0}\n", StringTable.GetStringTable(StringTable.TableData.SUMMARY_EQUIPPED_JOB));
		bool isJobLimit = false;	// 制限されてるかどうか
		bool isEmptyJob = true;     // 装備可能リスト
		int count_job = 0;
		int select_job_id = pl_job;
		string job_format = StringTable.GetStringTable(StringTable.TableData.SUMMARY_EQUIPPED_JOB_FORMATION);
		string split = StringTable.GetStringTable(StringTable.TableData.SUMMARY_JOB_SPLIT);

		// Builds the header plus each equippable job's short name followed by split, skipping job
		// ids with no features entry. Jobs in a job tree are formatted with job_format instead of
		// the bare name.
		List<int> equip_jobs = item_ele.GetEquipJobID();
		foreach (int id in equip_jobs)
		{
			FeaturesElement job_ele = GlobalResources.instance.featuresData.FindByJobID(id);   //ItemElementのequipJobは職業idで登録する事
			if (job_ele == null)
			{
				continue;
			}

			// 階層表記をさせる
			if (GlobalResources.instance.featuresData.CheckJobTree(id))
			{
				add_text += string.Format(job_format, job_ele.shortname) + split;
			}
			else
			{
				add_text += job_ele.shortname + split;
			}

			isJobLimit = true;
			count_job++;
		}

		// Drops one trailing character when it equals split. The check looks at a single
		// character, so it trims the last separator only when split is one character long.
		if (add_text.Length >= 1)
		{
			if (add_text[add_text.Length - 1].ToString() == split)
			{
				add_text = add_text.Remove(add_text.Length - 1);
			}
		}

		// The equip check uses the full tree list: the player's job must appear in it. Otherwise,
		// including when the list is empty, the item is not equipable. The shorter list above is
		// only for display.
		List<int> equip_jobs_all = item_ele.GetEquipJobIDAllTree();     //階層も含めたリスト作る
		foreach (int id in equip_jobs_all)
		{
			FeaturesElement job_ele = GlobalResources.instance.featuresData.FindByJobID(id);   //ItemElementのequipJobは職業idで登録する事
			if (job_ele != null)
			{
				if (job_ele.id == select_job_id)
				{
					isEmptyJob = false;
					break;
				}
			}
		}

		if (isEmptyJob == true)
		{
			equipable = false;
		}

		add_text += "\n";
		// 説明文に追加
		if (isJobLimit)
		{
			// The job line is added only when at least one job resolved; otherwise the header
			// built above is dropped.
			desc += add_text;
		}

		int plyer_gen = NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no;

		// 性別制限
		if (item_ele.gender != (int)ItemGenderFlag.Unisex && plyer_gen != item_ele.gender - 1)
		{
			// A non-unisex gender value g requires avatar sex_no g - 1, so gender 2 needs sex_no
			// 1.
			equipable = false;
		}
		// The gender line is printed for values 1 and 2 only, separately from the equip check.
		switch (item_ele.gender)
		{
		case 1:
			desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.GENDER), StringTable.GetStringTable(StringTable.TableData.SUMMARY_GENDER_TYPE_MAIL));
			break;
		case 2:
			desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.GENDER), StringTable.GetStringTable(StringTable.TableData.SUMMARY_GENDER_TYPE_FEMALE));
			break;
		}

		switch (item_ele.itemKind)
		{
		case (byte)ItemElementBase.NewItemKind.WEAPON: // 武器
		case (byte)ItemElementBase.NewItemKind.ARMOR: // 防具
			// When eq_desc is present, its text and fields replace master data. slotCap is forced
			// to 0 when the master slot_cap is 0, even if the packet reports a capacity.
			if (eq_desc != null)
			{
				desc += eq_desc.Value.desc;
				param = eq_desc.Value.param;
				upgradeCnt = eq_desc.Value.upg_cnt;
				attribute = eq_desc.Value.attribute;
				attName = eq_desc.Value.attName;
				attIconName = eq_desc.Value.attIconName;
				info.slotInfo = eq_desc.Value.slotInfo;
				info.slotCnt = eq_desc.Value.slotCnt;
				info.slotCap = (item_ele.slot_cap == 0) ? 0 : eq_desc.Value.slotCap;
				info.exp_per = eq_desc.Value.exp_per;
			}
			else
			{
				// No detail pass ran, so the generic parameter text is built from master data
				// alone.
				desc += CommonUtil.GetAllParamText(null, item_ele);
			}
			break;
		case (byte)ItemElementBase.NewItemKind.USE: // コンシューマブル
			desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE), StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE_CONSUMABLE));	//アイテムタイプ
			break;
		case (byte)ItemElementBase.NewItemKind.COLLECTION: // 交換
			desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE), StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE_EXCHANGE));	//アイテムタイプ
			break;
		case (byte)ItemElementBase.NewItemKind.QUEST: // 原料
			desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE), StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE_MATERIAL));	//アイテムタイプ
			break;
		case (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON: // 武器種
			desc += string.Format("{0}:{1} ", StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE), StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE_WEAPON));	//アイテムタイプ

			// The category name is looked up by itemsubKind.
			desc += (GlobalResources.instance.weaponCategoryData.find(item_ele.itemsubKind).weaponCategoryName) + "\n";
			break;
		case (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR: // 防具種
			desc += string.Format("{0}:{1} ", StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE), StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE_ARMOR));	//アイテムタイプ
			// Sub kinds 1, 2 and 3 print a kind name; any other value leaves only the line break.
			if (item_ele.itemsubKind == 1)
			{
				desc += StringTable.GetStringTable(StringTable.TableData.KIND_ARMOR);
			}
			else if (item_ele.itemsubKind == 2)
			{
				desc += StringTable.GetStringTable(StringTable.TableData.KIND_SHIELD);
			}
			else if (item_ele.itemsubKind == 3)
			{
				desc += StringTable.GetStringTable(StringTable.TableData.KIND_HAT);
			}
			desc += "\n";
			break;
		default:
			break;
		}

		// 全アイテム共通
		desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.WEIGHT), item_ele.weight);

		//重さ ＋ 所持数
		if (1 < item_ele.maxStack)
		{
			// The stack line is shown only for stackable items (maxStack above 1), and the course
			// bonus is added only from 99 up. Example: maxStack 99 with a bonus of 100 shows 199
			// inside the highlight tag, while maxStack 50 shows 50 plain.
			int maxStackAdd = item_ele.maxStack;

			if (item_ele.maxStack >= 99)
			{
				//コース加算値の追加
				maxStackAdd += MyPageCourseInfo.GetBagItemStackAddValue(AccountInfo.inst.user_course_types);
			}


			if (maxStackAdd > item_ele.maxStack)
			{
				desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.MAX_STACK), "[00FF00]" + maxStackAdd.ToString());
			}
			else
			{
				desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.MAX_STACK), maxStackAdd);
			}
		}

		// 名前
		if (item_ele.isWeapon)
		{
			// Weapon names get the weapon type name unless uneven_reduce is 1, followed by the
			// upgrade count; master name N with type name T and upgrade 3 gives NT Lv3.
			string wepTypeName = string.Empty;
			if (bag.uneven_reduce != 1)
			{
				WeaponTypeElement wType = GlobalResources.instance.wepTypeData.find(bag.uneven_reduce);
				wepTypeName = wType.name;
			}
			info.name = string.Format("{0}{1} Lv{2}", item_ele.jpName, wepTypeName, upgradeCnt);
		}
		else if (item_ele.isArmor && item_ele.isAccessory == false && item_ele.isJewel == false)
		{
			// Armor that is neither accessory nor jewel shows Lv as well; accessories, jewels and
			// non-equipment show the bare name.
			info.name = string.Format("{0} Lv{1}", item_ele.jpName, upgradeCnt);
		}
		else
		{
			info.name = string.Format("{0}", item_ele.jpName);
		}

		// 種族表示
		if (CommonUtil.GetItemTypeEnhanced(bag))
		{
			// Enhanced-type bags add a race line and store the race id; a missing race entry adds
			// nothing.
			MonsterRaceElement raceEle = GlobalResources.instance.monsterRaceData.find((byte)bag.monster_type);
			if (raceEle != null)
			{
				desc = desc + StringTable.GetStringTable(StringTable.TableData.MONSTER_RACE) + ":" + raceEle.name + "\n";
				info.raceType = raceEle.id;
			}
		}

		// An unlock character name takes priority over a type-release name; an empty string from
		// either helper means that case does not apply.
		string unlock_message_name = CommonUtil.GetUnlockEquipLvItemCharaName(bag);	// 賞与装備グレードアップ版
		string type_release_message_name = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(bag.type_release_character_no);	// 賞与装備通常版
		if(unlock_message_name != string.Empty)
		{
			string character_no_explanation = string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_DESCRIPTION_TYPE_CSTOM_CHARACTER_ID), bag.released_character_no);
			string message = string.Format("\"{0}\"\n\"{1}\"", unlock_message_name, character_no_explanation);

			// An aroused display needs both a status response and a count above zero.
			info.arosalCount = itemStatus == null ? null : (byte?)itemStatus.arosal_count;
			if(itemStatus != null && itemStatus.arosal_count > 0)
			{
				info.name = "[00FF00]" + info.name + "[FFFFFF]";
				StatusUpDefsElement totalStatus = new StatusUpDefsElement() ;
				// Sums the status-up definitions, applying each one amount times; an entry with
				// amount 3 adds its element three times.
				foreach(ItemStatusInfo info_status in itemStatus.statusup_infoS)
				{
					StatusUpDefsElement element = GlobalResources.instance.statusUpDefsData.Find(info_status.statusup_no);
					for (int i = 0; i < info_status.amount; ++i)
					{
						totalStatus.AddState(element);
					}
				}

				string totalele = string.Empty;
				// Walks each status type from Str up to ENUM_COUNT and lists only positive totals,
				// each as name, value and a space.
				for(StatusUpDefsElement.StatusUpType iter_type = StatusUpDefsElement.StatusUpType.Str; iter_type < StatusUpDefsElement.StatusUpType.ENUM_COUNT; iter_type++)
				{
					int totalValue = totalStatus.GetStateValue(iter_type);
					if(totalValue > 0)
					{
						totalele += StatusUpDefsElement.GetStateName(iter_type) + totalValue + " ";
					}
				}

				// The arousal-count header comes first, then the total list, all inside the
				// highlight tag.
				string unlock_test = string.Format(StringTable.GetStringTable(StringTable.TableData.ARROUSAL_DESC_PREBONUS_LIST), itemStatus.arosal_count);

				desc += string.Format("[00FF00]{0}\n{1}{2}[FFFFFF]\n", message, unlock_test, totalele);
			}
			else if (item_ele.fixing_owner_flg)		// 賞与装備武具強化説明文処理
			{
				// Not aroused but fixed to an owner: the bonus-equip text follows the message on
				// the same line.
				info.name = "[00FF00]" + info.name + "[FFFFFF]";
				desc += string.Format("[00FF00]{0}{1}\n[FFFFFF]", message, StringTable.GetStringTable(StringTable.TableData.TELL_BONUS_EQUIP_UP));
			}
			else
			{
				// The remaining unlock case shows the arousal-limit text.
				info.name = "[00FF00]" + info.name + "[FFFFFF]";
				desc += string.Format("[00FF00]{0}\n{1}[FFFFFF]\n", message, StringTable.GetStringTable(StringTable.TableData.ARROUSAL_LIMIT));
			}
		}
		else if(type_release_message_name != string.Empty)
		{
			// Type-release items show the releasing character and the special-item text, but their
			// name is not changed.
			string character_no_explanation = string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_DESCRIPTION_TYPE_CSTOM_CHARACTER_ID), bag.type_release_character_no);
			string message = string.Format("\"{0}\"\n\"{1}\"", type_release_message_name, character_no_explanation);

			desc += string.Format("[00FF00]{0}\n{1}[FFFFFF]\n", message, StringTable.GetStringTable(StringTable.TableData.SPECIAL_ITEM_TYPE));
		}

		if (CommonUtil.GetItemTypeEnhanced(bag))
		{
			// Enhanced-type bags get their name wrapped in a color tag; an unlock item that is
			// also enhanced ends up wrapped twice.
			info.name = "[00FF00]" + info.name + "[FFFFFF]";
		}

		// Writes the local results back; the attribute values come from eq_desc and stay
		// unattributed when it was null.
		info.desc = desc;
		info.param = param;
		info.upgradeCnt = upgradeCnt;
		info.isEquip = equipable;
		info.iconPath = item_ele.iconPath;
		info.attName = attName;
		info.attIconName = attIconName;
		info.attribute = attribute;

		// The default attribute, which AttributeTimeUpdate reverts to, is the fixed element for
		// fixed-element items and otherwise the level-1 form of the current attribute.
		ItemElementFixEquipElement element_fix = item_ele.GetElementFixEquipElement();
		if (element_fix != null)
		{
			info.defaultAttribute = element_fix.GetElementType();
		}
		else
		{
			info.defaultAttribute = CommonUtil.GetElementLevel1(attribute);
		}

		// Avatar weapons and avatar armor get a different frame icon name.
		if (item_ele.isAvatarWeapon || item_ele.isAvatarArmor)
		{
			info.iconwakuName = "waku_blue";
		}
		else
		{
			info.iconwakuName = "waku";
		}

		//レアリティ
		if (item_ele.isWeapon)
		{
			// Rarity comes from itemLv only for weapons and for armor that is neither accessory
			// nor jewel; everything else uses 0.
			info.itemRank = item_ele.itemLv;
		}
		else if (item_ele.isArmor && item_ele.isAccessory == false && item_ele.isJewel == false)
		{
			info.itemRank = item_ele.itemLv;
		}
		else
		{
			info.itemRank = 0;
		}

		//セットスロットのアイテム
		for (int iter_cntS = 0; iter_cntS < info.slotInfo.Count; iter_cntS++)
		{
			// Each non-empty slot adds a line numbered from 1, with the inserted item's name and
			// the buff text found through its generalValue1; slots whose buff lookup fails add
			// nothing.
			int slotItemNo = info.slotInfo[iter_cntS];
			if (slotItemNo != 0)
			{
				ItemElement slotItem = GlobalResources.instance.itemData.find(slotItemNo);

				SlotBuffElement element = GlobalResources.instance.slotBuffData.find(slotItem.generalValue1);
				if (element != null)
				{
					info.desc += string.Format("{0}{1}:{2}\n", StringTable.GetStringTable(StringTable.TableData.SLOT), iter_cntS + 1, (slotItem.jpName + "\n" + element.buff_info_text));
				}
			}
		}
	}

	/// <summary>
	/// 武器パラメーターの文字列を取得し str に格納
	/// </summary>
	private static IEnumerator SetWeaponDesc(Action<EQItemDesc> dst, long item_uid, int itemNo, int compareItemNo, int type, bool isAuctionItem, bool isShopBuyWindow, bool isEquipWindow, byte arousalCount)
	{
		// Gathers the weapon's detail packet and the equipped item to compare with, then runs
		// SetWeaponDescImpl and forwards its result to dst. It reads the shared m_compareEquipSite
		// and always resets it.
		ItemElement item_ele = GlobalResources.instance.itemData.find(itemNo);

		ItemInfoWeaponResponsePacket selectItem = null;
		if (item_uid != 0)
		{
			// Auction items use a different request, but the weapon reply is expected as
			// ItemInfoWeaponResponsePacket either way.
			if (isAuctionItem)
			{
				NetManager.inst.SendPacket(new AuctionItemDetailRequest(item_uid), true);
			}
			else
			{
				NetManager.inst.SendPacket(new ItemInfoRequestPacket(item_uid), true);
			}

			// The handler keeps only a weapon packet whose unique number matches, so unrelated
			// packets received meanwhile are ignored.
			PacketRecieveHandler handler = (packetType, packet) =>
			{
				if (packet is ItemInfoWeaponResponsePacket && (packet as ItemInfoWeaponResponsePacket).inUniqueNo == item_uid)
				{
					selectItem = packet as ItemInfoWeaponResponsePacket;
				}
			};

			NetManager.inst.packetRecieveEvent += handler;

			// Yields one frame at a time until the matching packet has arrived, then unsubscribes
			// the handler.
			while (selectItem == null)
			{
				yield return null;
			}
			NetManager.inst.packetRecieveEvent -= handler;
		}
		else if (item_uid == 0 && isShopBuyWindow)
		{
			//弱点補正を通す
			WeaponTypeElement weaponElement = GlobalResources.instance.wepTypeData.find(type);
			// Shop items with no unique number get a packet built here. Each bound is moved by the
			// weapon type's percentage of the range, truncated toward zero. Example: ATK 100~150
			// with adjustments 20 and -10 gives sub 50, then +10 and -5, so 110~145.
			int randAdjATKMin = 0;
			int randAdjATKMax = 0;
			int sub = 0;
			sub = item_ele.maxATK - item_ele.minATK;
			randAdjATKMin = (int)(sub * (weaponElement.minATKAdj / 100d));
			randAdjATKMax = (int)(sub * (weaponElement.maxATKAdj / 100d));
			//補正を足して物理攻撃力の幅を出す
			int baseminAtk = (item_ele.minATK + randAdjATKMin);
			int basemaxAtk = (item_ele.maxATK + randAdjATKMax);
			//魔法攻撃力でも同じ事をする
			sub = item_ele.maxMATK - item_ele.minMATK;
			int randAdjATKMinM = (int)(sub * (weaponElement.minMATKAdj / 100d));
			int randAdjATKMaxM = (int)(sub * (weaponElement.maxMATKAdj / 100d));
			//補正を足して魔法攻撃力の幅を出す
			int baseminAtkM = (item_ele.minMATK + randAdjATKMinM);
			int basemaxAtkM = (item_ele.maxMATK + randAdjATKMaxM);

			//比較対象を設定
			selectItem = new ItemInfoWeaponResponsePacket();
			// Only the attack fields are set; the upgrade count, element and slots keep their
			// default values.
			selectItem.inMinATK = baseminAtk;
			selectItem.inMaxATK = basemaxAtk;
			selectItem.inMinMATK = baseminAtkM;
			selectItem.inMaxMATK = basemaxAtkM;
		}

		EquipListResponsePacket eqres = null;
		// The equip list supplies the unique number of the item at the comparison index.
		yield return NetManager.inst.ExchangePacket((EquipListResponsePacket obj) => { eqres = obj; }, new EquipListRequestPacket());

		// Weapons compare with index 0 unless the equip window set another index through
		// CompareEquipSite.
		int idx = 0;

		if(isEquipWindow && m_compareEquipSite >= 0)
		{
			idx = m_compareEquipSite;
		}

		// Reset every time, so an index chosen for one description never carries over to the next.
		m_compareEquipSite = -1;

		// GetCompareEquip replaces compareItemNo with the item number of the equipped item found
		// in the inventory; when no bag matches, compareItemNo keeps the value passed in.
		yield return GameSystem.inst.StartCoroutine(GetCompareEquip( (int num) => { compareItemNo = num; }, item_uid, eqres.inEquipItemList[idx], isAuctionItem));

		ItemInfoWeaponResponsePacket wpPacket = null;
		if (eqres.inEquipItemList[idx] != 0)
		{
			bool _getWeaponPacket = true;
			// At index 1 the detail packet is fetched only when the compared item is a weapon;
			// otherwise wpPacket stays null and attack values are compared with 0.
			if (idx == 1)
			{
				ItemElement wk_item_ele = GlobalResources.instance.itemData.find(compareItemNo);
				if (wk_item_ele == null || (wk_item_ele != null && wk_item_ele.isWeapon == false))
				{
					_getWeaponPacket = false;
				}
			}

			if (_getWeaponPacket)
			{
				yield return NetManager.inst.ExchangePacket((ItemInfoWeaponResponsePacket obj) => { wpPacket = obj; }, new ItemInfoRequestPacket(eqres.inEquipItemList[idx]));
			}
		}


		// 比較対象IDから、比較対象アイテムを取得
		ItemElement compare = null;
		// The compared item's master record supplies defense, hit and status values; a
		// compareItemNo of 0 means no comparison.
		if (compareItemNo != 0)
		{
			compare = GlobalResources.instance.itemData.find(compareItemNo);
		}

		SetWeaponDescImpl( (obj) => { dst(obj); }
							, selectItem
							, item_ele, type, compare, wpPacket
							, arousalCount);
	}

	/// <summary>
	/// 武器パラメーターの文字列を取得し str に格納
	/// </summary>
	public static void SetWeaponDescImpl(Action<EQItemDesc> dst, ItemInfoWeaponResponsePacket selectItem, ItemElement item_ele, int type, ItemElement compare, ItemInfoWeaponResponsePacket compare_wep_packet, byte arousalCount)
	{
		// Formats the weapon stat text with each value colored against the compared item, plus an
		// uncolored copy of the attack lines in param. It calls dst before returning. A null
		// selectItem means master values are used, and a null comparison means values are compared
		// with 0.
		EQItemDesc desc = new EQItemDesc();

		string param = string.Empty;
		string str = string.Empty;
		int upgCnt = 0;
		WeaponCategoryData weaponz = GlobalResources.instance.weaponCategoryData;

		if (selectItem != null)
		{
			if (selectItem.inUpgradeCount != 0)
			{
				upgCnt = selectItem.inUpgradeCount;
			}
		}

		int _compare_upgCnt = 0;
		if (compare_wep_packet != null)
		{
			if (compare_wep_packet.inUpgradeCount != 0)
			{
				_compare_upgCnt = compare_wep_packet.inUpgradeCount;
			}
		}

		// 武器種族表示チェック
		if (type != 1)
		{
			// The weapon type line is shown unless type is 1.
			WeaponTypeElement wType = GlobalResources.instance.wepTypeData.find(type);
			str += string.Format(StringTable.GetStringTable(StringTable.TableData.WEP_TYPE) + "\n", wType.name);
		}

		//武器強化経験値
		if (selectItem != null)
		{
			if (selectItem.inUpgradeCount != 0)
			{
				int exp_par = 0;
				// Progress toward the next upgrade. The needed exp is the difference between the
				// next and current level rows, multiplied by 1.2 per arousal. Example: rows of
				// 1000 and 1600 give 600; arousal 2 raises it to 864; Exp 432 then gives 50%. When
				// no next-level row exists, the percent stays 0.
				ItemLevelElement itemLevel = GlobalResources.instance.itemLevelData.find(selectItem.inUpgradeCount + 1);
				if (itemLevel != null)
				{
					int needExp = GlobalResources.instance.itemLevelData.find(selectItem.inUpgradeCount + 1).exp - GlobalResources.instance.itemLevelData.find(selectItem.inUpgradeCount).exp;
					if(arousalCount > 0)
					{
						needExp = (int)(needExp * Mathf.Pow(1.2f, arousalCount));
					}
					exp_par = Mathf.FloorToInt(selectItem.Exp / (float)needExp * 100.0f);
				}
				
				// At or above the max level, astra items show their stock exp percent instead.
				if(selectItem.inUpgradeCount >= item_ele.upgMaxLv)
				{
					if(item_ele.isAstra)
					{
						exp_par = GlobalResources.instance.itemAstraStockExpData.GetStockExpPercent(item_ele.itemLv, selectItem.Exp);
					}
				}

				desc.exp_per = exp_par;

				str += string.Format("{0}:{1}%\n", StringTable.GetStringTable(StringTable.TableData.WEP_LEVEL), exp_par);
			}
		}

		//アイテム強化上限
		if (item_ele.upgMaxLv != 0)
		{
			// The upgrade limit line appears only for items with a nonzero limit.
			str += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.UP_LIMIT), item_ele.upgMaxLv);
		}

		str += string.Format("{0}:{1} ", StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE), StringTable.GetStringTable(StringTable.TableData.SUMMARY_WEAPON_CATEGORY));	//アイテムタイプ

		str += (weaponz.find(item_ele.itemsubKind).weaponCategoryName) + "\n";

		int minAtk = 0;
		int maxAtk = 0;
		int minMatk = 0;
		int maxMatk = 0;
		if (selectItem != null)
		{
			minAtk = selectItem.inMinATK;
			maxAtk = selectItem.inMaxATK;
			minMatk = selectItem.inMinMATK;
			maxMatk = selectItem.inMaxMATK;
		}
		else
		{
			// Without a detail packet, the master range is shifted by the WEP_TYPE_WEAK type's
			// percentages, the same way as the shop calculation in SetWeaponDesc.
			minAtk = item_ele.minATK;
			maxAtk = item_ele.maxATK;
			minMatk = item_ele.minMATK;
			maxMatk = item_ele.maxMATK;

			WeaponTypeElement weaponElement = GlobalResources.instance.wepTypeData.find(WEP_TYPE_WEAK);

			int sub = maxAtk - minAtk;
			minAtk += (int)(sub * (weaponElement.minATKAdj / 100d));
			maxAtk += (int)(sub * (weaponElement.maxATKAdj / 100d));
			sub = maxMatk - minMatk;
			minMatk += (int)(sub * (weaponElement.minMATKAdj / 100d));
			maxMatk += (int)(sub * (weaponElement.maxMATKAdj / 100d));
		}

		//比較対象のアイテムがあるならパラメーターを取る ないなら0この場合色も無しで
		int compare_minAtk = compare_wep_packet != null ? compare_wep_packet.inMinATK : 0;
		int compare_maxAtk = compare_wep_packet != null ? compare_wep_packet.inMaxATK : 0;
		int compare_minMatk = compare_wep_packet != null ? compare_wep_packet.inMinMATK : 0;
		int compare_maxMatk = compare_wep_packet != null ? compare_wep_packet.inMaxMATK : 0;

		// Attack lines appear only when the max is nonzero. Min and max are colored separately:
		// 110 against 120 gets the lower-value tag, and 145 against 140 gets BLUE_COLOR.
		if (maxAtk != 0)
		{
			string color_min = GetCompareParamColor(minAtk, compare_minAtk);
			string color_max = GetCompareParamColor(maxAtk, compare_maxAtk);

			string showString = StringTable.GetStringTable(StringTable.TableData.PARAM_ATK) + ":";	//攻撃力:
			str += showString + color_min + minAtk + "[FFFFFF]～" + color_max + maxAtk + "[FFFFFF]\n";
			// param receives the same line without color tags.
			param += showString + minAtk + "～" + maxAtk + "\n";
		}

		if (maxMatk != 0)
		{
			string color_min = GetCompareParamColor(minMatk, compare_minMatk);
			string color_max = GetCompareParamColor(maxMatk, compare_maxMatk);

			string showString = StringTable.GetStringTable(StringTable.TableData.PARAM_MATK) + ":";	//魔法攻撃力:
			str += showString + color_min + minMatk + "[FFFFFF]～" + color_max + maxMatk + "[FFFFFF]\n";
			param += showString + minMatk + "～" + maxMatk + "\n";
		}

		// Defense, magic defense and hit come from master data for both items, and SetNormalParam
		// omits zero values; the additional defense lines appear only when this weapon has them.
		short selectDef = item_ele.DEF;
		int compareDef = compare != null ? compare.DEF : 0;
		SetNormalParam(selectDef, compareDef, StringTable.GetStringTable(StringTable.TableData.DEFENSE) + ":", ref str);

		// 防御力追加分
		if (item_ele.adddef != 0)
		{
			short selectAdddef = item_ele.adddef;
			int compareAdddef = compare != null ? compare.adddef : 0;
			SetNormalParam(selectAdddef, compareAdddef, StringTable.GetStringTable(StringTable.TableData.ADD_DEFENSE) + ":", ref str);
		}

		short selectMDef = item_ele.MDEF;
		int compareMDef = compare != null ? compare.MDEF : 0;
		SetNormalParam(selectMDef, compareMDef, StringTable.GetStringTable(StringTable.TableData.DEFENSE_M) + ":", ref str);

		// 防御力追加分
		if (item_ele.addmagdef != 0)
		{
			short selectAddmagdef = item_ele.addmagdef;
			int compareAddmagdef = compare != null ? compare.addmagdef : 0;
			SetNormalParam(selectAddmagdef, compareAddmagdef, StringTable.GetStringTable(StringTable.TableData.ADD_DEFENSE_M) + ":", ref str);
		}

		short selectHit = item_ele.HIT;
		int compareHit = compare != null ? compare.HIT : 0;
		SetNormalParam(selectHit, compareHit, StringTable.GetStringTable(StringTable.TableData.HIT) + ":", ref str);

		// The status section follows the combat values, with HP and SP scaled by the two upgrade
		// counts.
		SetAddStatusDesc(item_ele, compare, upgCnt, _compare_upgCnt, ref str);

		// ステータス加算予想文作成
		desc.desc = str;
		desc.param = param;
		desc.upg_cnt = upgCnt;
		if (selectItem != null)
		{
			// Element from the packet; unattributed items get an empty icon but still a name.
			ElementType selectType = CommonUtil.GetElemntType(selectItem.element_no);
			if (selectType != ElementType.Unattributed1)
			{
				desc.attribute = CommonUtil.GetElemntType(selectItem.element_no);
				desc.attIconName = CommonUtil.GetElementIconName(desc.attribute);
				desc.attName = CommonUtil.GetElementTypeName(desc.attribute, true);
			}
			else
			{
				desc.attribute = ElementType.Unattributed1;
				desc.attIconName = string.Empty;
				desc.attName = CommonUtil.GetElementTypeName(desc.attribute, true);
			}

			// A fixed element overrides the packet's attribute; its icon path replaces the icon
			// only if the path is non-empty.
			ItemElementFixEquipElement eleFix = item_ele.GetElementFixEquipElement();
			if (eleFix != null)
			{
				desc.attribute = eleFix.GetElementType();
				desc.attName = CommonUtil.GetElementTypeName(desc.attribute, true);
				string fixIconPath = item_ele.GetFixElementIconPath();
				if(!string.IsNullOrEmpty(fixIconPath))
				{
					desc.attIconName = fixIconPath;
				}
  			}
		}

		// Slot ids are copied only when the capacity is positive; without a packet, the slot data
		// is empty and zero.
		if (selectItem != null)
		{
			desc.slotInfo = new List<int>();
			if (0 < selectItem.slot_cap)
			{
				foreach (int itemNo in selectItem.slot_item_no)
				{
					desc.slotInfo.Add(itemNo);
				}
			}

			desc.slotCnt = selectItem.slot_cnt;
			desc.slotCap = selectItem.slot_cap;
		}
		else
		{
			desc.slotInfo = new List<int>();
			desc.slotCnt = 0;
			desc.slotCap = 0;
		}

		dst(desc);
	}


	/// <summary>
	/// ステータス文の生成
	/// </summary>
	private static IEnumerator SetArmorDesc(Action<EQItemDesc> dst, long item_uid, int itemNo, int compareItemNo, bool isAuctionItem, bool isShopBuyWindow, bool isEquipWindow, byte arousalCount)
	{
		// Armor counterpart of SetWeaponDesc. Jewels never request a detail packet, and the
		// comparison slot comes from the armor sub kind.
		ItemElement item_ele = GlobalResources.instance.itemData.find(itemNo);

		ItemInfoClothingResponsePacket selectItem = null;
		if (item_uid != 0 && item_ele.isJewel == false)
		{
			if (isAuctionItem)
			{
				NetManager.inst.SendPacket(new AuctionItemDetailRequest(item_uid), true);
			}
			else
			{
				NetManager.inst.SendPacket(new ItemInfoRequestPacket(item_uid), true);
			}

			PacketRecieveHandler handler = (packetType, packet) =>
			{
				if (packet is ItemInfoClothingResponsePacket && (packet as ItemInfoClothingResponsePacket).inUniqueNo == item_uid)
				{
					selectItem = packet as ItemInfoClothingResponsePacket;
				}
			};

			NetManager.inst.packetRecieveEvent += handler;

			while (selectItem == null)
			{
				yield return null;
			}
			NetManager.inst.packetRecieveEvent -= handler;
		}

		EquipListResponsePacket eqres = null;
		yield return NetManager.inst.ExchangePacket((EquipListResponsePacket obj) => { eqres = obj; }, new EquipListRequestPacket());

		int idx = 0;
		// Sub kinds 1 to 4 map to equip indexes 2 to 5. Kind 42, and kind 52 outside the shop buy
		// window, use 100, meaning no comparison; kind 52 in the shop compares with index 1. Any
		// other sub kind uses index 0.
		switch (item_ele.itemsubKind)
		{
		case 1:
			idx = 2;
			break;
		case 2:
			idx = 3;
			break;
		case 3:
			idx = 4;
			break;
		case 4:
			idx = 5;
			break;
		case 42: // マフラー 装着不可
			idx = 100;
			break;
		case 52: // ブローチ 装着不可
			if(isShopBuyWindow == true)
			{
				idx = 1;
			}
			else
			{
				idx = 100;
			}
			break;
		default:
			break;
		}

		// The caller's CompareEquipSite index applies only to accessories and shields.
		if(isEquipWindow && m_compareEquipSite >= 0)
		{
			if(item_ele.isAccessory || item_ele.isShield)
			{
				idx = m_compareEquipSite;
			}
		}

		m_compareEquipSite = -1;

		// Index 100 skips both the inventory lookup and the detail request, so clothPacket stays
		// null and compare is set only if compareItemNo came in nonzero.
		if (idx != 100)
		{
			yield return GameSystem.inst.StartCoroutine(GetCompareEquip((int num) => { compareItemNo = num; }, item_uid, eqres.inEquipItemList[idx], isAuctionItem));
		}

		ItemInfoClothingResponsePacket clothPacket = null;
		if (idx != 100 && eqres.inEquipItemList[idx] != 0)
		{
			bool _getClothPacket = true;
			// Shields fetch the compared packet only when the compared item is also a shield.
			if (item_ele.isShield)
			{
				ItemElement wk_item_ele = GlobalResources.instance.itemData.find(compareItemNo);
				if (wk_item_ele == null || (wk_item_ele != null && wk_item_ele.isShield == false))
				{
					_getClothPacket = false;
				}
			}

			if (_getClothPacket)
			{
				yield return NetManager.inst.ExchangePacket((ItemInfoClothingResponsePacket obj) => { clothPacket = obj; }, new ItemInfoRequestPacket(eqres.inEquipItemList[idx]));
			}
		}

		// 比較対象IDから、比較対象アイテムを取得
		ItemElement compare = null;
		if (compareItemNo != 0)
		{
			compare = GlobalResources.instance.itemData.find(compareItemNo);
		}

		// The type argument is always 0 from this path.
		SetArmorDescImpl(
			(EQItemDesc arg1) => { dst(arg1); }
			, selectItem
			, item_ele
			, 0
			, compare
			, clothPacket
			, arousalCount);
	}

	/// <summary>
	/// ステータス文の生成
	/// </summary>
	public static void SetArmorDescImpl(Action<EQItemDesc> dst, ItemInfoClothingResponsePacket selectItem, ItemElement item_ele, int type, ItemElement compare, ItemInfoClothingResponsePacket compare_cloth_packet, byte arousalCount)
	{
		// Armor counterpart of SetWeaponDescImpl. Accessories and jewels skip the upgrade count,
		// exp percent and upgrade limit. Attack values come from master data with a plus sign,
		// while defense uses the detail packet and falls back to master values.
		EQItemDesc desc = new EQItemDesc() ;

		string param = string.Empty;
		string str = string.Empty;
		int upgCnt = 0;

		if (selectItem != null)
		{
			// The upgrade count is ignored for accessories and jewels on both sides, so their HP
			// and SP bonuses are never scaled.
			if (selectItem.inUpgradeCount != 0 && item_ele.isAccessory == false && item_ele.isJewel == false)
			{
				upgCnt = selectItem.inUpgradeCount;
			}
		}

		int _compare_upgCnt = 0;
		if (compare_cloth_packet != null)
		{
			if (compare_cloth_packet.inUpgradeCount != 0 && compare != null && compare.isAccessory == false && compare.isJewel == false)
			{
				_compare_upgCnt = compare_cloth_packet.inUpgradeCount;
			}
		}

		// アクセサリー・宝石は除外
		if (item_ele.isAccessory == false && item_ele.isJewel == false)
		{
			//武器強化経験値
			if (selectItem != null)
			{
				if(selectItem.inUpgradeCount != 0)
				{
					int exp_par = 0;
					ItemLevelElement itemLevel = GlobalResources.instance.itemLevelData.find(selectItem.inUpgradeCount + 1);
					if (itemLevel != null)
					{
						// Same experience formula as the weapon pass, here using Math.Pow.
						int needExp = GlobalResources.instance.itemLevelData.find(selectItem.inUpgradeCount + 1).exp - GlobalResources.instance.itemLevelData.find(selectItem.inUpgradeCount).exp;
						if(arousalCount > 0)
						{
							needExp = (int)(needExp * Math.Pow(1.2f, arousalCount));
						}
						exp_par = Mathf.FloorToInt(selectItem.Exp / (float)needExp * 100.0f);
					}

					if(selectItem.inUpgradeCount >= item_ele.upgMaxLv)
					{
						if(item_ele.isAstra)
						{
							exp_par = GlobalResources.instance.itemAstraStockExpData.GetStockExpPercent(item_ele.itemLv, selectItem.Exp);
						}
					}

					desc.exp_per = exp_par;

					str += string.Format("{0}:{1}%\n", StringTable.GetStringTable(StringTable.TableData.WEP_LEVEL), exp_par);
				}
			}

			//アイテム強化上限
			if (item_ele.upgMaxLv != 0)
			{
				str += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.UP_LIMIT), item_ele.upgMaxLv);
			}
		}

		str += string.Format("{0}:{1} ", StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE), StringTable.GetStringTable(StringTable.TableData.ARMOR));	//アイテムタイプ

		// Sub kinds 1, 2, 3, 4, 42 and 52 print their kind name; any other sub kind prints nothing
		// after the type label.
		switch (item_ele.itemsubKind)
		{
		case 1:
			str += StringTable.GetStringTable(StringTable.TableData.KIND_ARMOR) + "\n";
			break;
		case 2:
			str += StringTable.GetStringTable(StringTable.TableData.KIND_SHIELD) + "\n";
			break;
		case 3:
			str += StringTable.GetStringTable(StringTable.TableData.KIND_HAT) + "\n";
			break;
		case 4:
			str += StringTable.GetStringTable(StringTable.TableData.KIND_ACCESSORY) + "\n";
			break;
		case 42:
			str += StringTable.GetStringTable(StringTable.TableData.KIND_MUFLER) + "\n";
			break;
		case 52:
			str += StringTable.GetStringTable(StringTable.TableData.KIND_BROOCH) + "\n";
			break;
		default:
			break;
		}

		int compare_minAtk = compare != null ? compare.minATK : 0;
		int compare_maxAtk = compare != null ? compare.maxATK : 0;
		int compare_minMatk = compare != null ? compare.minMATK : 0;
		int compare_maxMatk = compare != null ? compare.maxMATK : 0;

		// Attack lines appear when either item has a nonzero attack value, except for brooches
		// (sub kind 52). The colors are chosen before the compared values are raised.
		if ((item_ele.minATK != 0 ||
			item_ele.maxATK != 0 ||
			compare_minAtk != 0 ||
			compare_maxAtk != 0) &&
			item_ele.itemsubKind != 52 // 52 ブローチは比較表示させない
			)
		{
			string color_min = GetCompareParamColor(item_ele.minATK, compare_minAtk);
			string color_max = GetCompareParamColor(item_ele.maxATK, compare_maxAtk);

			if (compare_minAtk < item_ele.minATK)
			{
				compare_minAtk = item_ele.minATK;
			}

			if (compare_maxAtk < item_ele.maxATK)
			{
				compare_maxAtk = item_ele.maxATK;
			}

			str += StringTable.GetStringTable(StringTable.TableData.PARAM_ATK) + ":" + color_min + "+" + item_ele.minATK + "[FFFFFF]～" + color_max + "+" + item_ele.maxATK + "[FFFFFF]\n";
		}

		if ((item_ele.minMATK != 0 ||
			item_ele.maxMATK != 0 ||
			compare_minMatk != 0 ||
			compare_maxMatk != 0) &&
			item_ele.itemsubKind != 52 // 52 ブローチは比較表示させない
			)
		{
			string color_min = GetCompareParamColor(item_ele.minMATK, compare_minMatk);
			string color_max = GetCompareParamColor(item_ele.maxMATK, compare_maxMatk);

			if (compare_minMatk < item_ele.minMATK)
			{
				compare_minMatk = item_ele.minMATK;
			}

			if (compare_maxMatk < item_ele.maxMATK)
			{
				compare_maxMatk = item_ele.maxMATK;
			}

			str += StringTable.GetStringTable(StringTable.TableData.PARAM_MATK) + ":" + color_min + "+" + item_ele.minMATK + "[FFFFFF]～" + color_max + "+" + item_ele.maxMATK + "[FFFFFF]\n";
		}

		// The shown defense is the server value when a packet exists; the comparison uses the
		// compared item's packet, or 0.
		int selectDef = selectItem != null ? selectItem.inDEF : item_ele.DEF;
		int selectMDef = selectItem != null ? selectItem.inMDEF : item_ele.MDEF;

		int compare_defold = compare_cloth_packet != null ? compare_cloth_packet.inDEF : 0;		//比較対象のdef
		int compare_Mdefold = compare_cloth_packet != null ? compare_cloth_packet.inMDEF : 0;	//比較対象のMdef

		// Only nonzero defense is shown: 40 against 35 gets BLUE_COLOR, and param receives the
		// same line without color.
		if (selectDef != 0)
		{
			string color_def = string.Empty;
			color_def = GetCompareParamColor(selectDef, compare_defold);

			string showString = StringTable.GetStringTable(StringTable.TableData.DEFENSE) + ":";	//防御力:
			str += showString + color_def + selectDef + "[FFFFFF]\n";
			param += showString + selectDef + "\n";
		}

		// 防御力追加分
		if (item_ele.adddef != 0)
		{
			short selectAdddef = item_ele.adddef;
			int compareAdddef = compare != null ? compare.adddef : 0;
			SetNormalParam(selectAdddef, compareAdddef, StringTable.GetStringTable(StringTable.TableData.ADD_DEFENSE) + ":", ref str);
		}

		if (selectMDef != 0)
		{
			string color_def = string.Empty;
			color_def = GetCompareParamColor(selectMDef, compare_Mdefold);

			string showString = StringTable.GetStringTable(StringTable.TableData.DEFENSE_M) + ":";	//防御力:
			str += showString + color_def + selectMDef + "[FFFFFF]\n";
			param += showString + selectMDef + "\n";
		}

		// 魔法防御力追加分
		if (item_ele.addmagdef != 0)
		{
			short selectAddmagdef = item_ele.addmagdef;
			int compareAddmagdef = compare != null ? compare.addmagdef : 0;
			SetNormalParam(selectAddmagdef, compareAddmagdef, StringTable.GetStringTable(StringTable.TableData.ADD_DEFENSE_M) + ":", ref str);
		}

		short selectHit = item_ele.HIT;
		int compareHit = compare != null ? compare.HIT : 0;
		SetNormalParam(selectHit, compareHit, StringTable.GetStringTable(StringTable.TableData.HIT) + ":", ref str);

		SetAddStatusDesc(item_ele, compare, upgCnt, _compare_upgCnt, ref str);

		// ステータス文言追加
		desc.desc = str;
		desc.param = param;
		desc.upg_cnt = upgCnt;
		// Attribute handling matches the weapon pass, except that the icon is looked up from
		// element_no, and items without a packet get an explicit unattributed state with an empty
		// name.
		if (selectItem != null)
		{
			ElementType selectType = CommonUtil.GetElemntType(selectItem.element_no);
			if (selectType != ElementType.Unattributed1)
			{
				desc.attribute = selectType;
				desc.attIconName = CommonUtil.GetElementIconName(selectItem.element_no);
				desc.attName = CommonUtil.GetElementTypeName(desc.attribute, true);
			}
			else
			{
				desc.attribute = ElementType.Unattributed1;
				desc.attIconName = string.Empty;
				desc.attName = CommonUtil.GetElementTypeName(desc.attribute, true);
			}

			ItemElementFixEquipElement eleFix = item_ele.GetElementFixEquipElement();
			if (eleFix != null)
			{
				desc.attribute = eleFix.GetElementType();
				desc.attName = CommonUtil.GetElementTypeName(desc.attribute , true);
				string fixIconPath = item_ele.GetFixElementIconPath();
				if (!string.IsNullOrEmpty(fixIconPath))
				{
					desc.attIconName = fixIconPath;
				}
			}
		}
		else
		{
			desc.attribute = ElementType.Unattributed1;
			desc.attIconName = string.Empty;
			desc.attName = string.Empty;
		}

		if (selectItem != null)
		{
			desc.slotInfo = new List<int>();
			if (0 < selectItem.slot_cap)
			{
				foreach (int itemNo in selectItem.slot_item_no)
				{
					desc.slotInfo.Add(itemNo);
				}
			}

			desc.slotCnt = selectItem.slot_cnt;
			desc.slotCap = selectItem.slot_cap;
		}
		else
		{
			desc.slotInfo = new List<int>();
			desc.slotCnt = 0;
			desc.slotCap = 0;
		}

		dst(desc);
	}

	/// <summary>
	/// ステータス文言追加
	/// </summary>
	private static void SetAddStatusDesc(ItemElement item_ele, ItemElement compare, int lv, int compare_lv, ref string desc)
	{
		// The upgrade level scales only HP and SP: each level above 1 adds upgHpUpVal or
		// upgSpUpVal. Example: adjustHP 50, upgHpUpVal 10 and lv 4 give 50 + 10 × 3 = 80, while lv
		// 0 or 1 gives 50. The other stats are plain master values.
		string status = string.Empty;
		//基礎値
		//武器はadjustATK
		//防具はadjustDEF,adjustMDEF,adjustHIT
		//ステータス上昇
		//adjustHP,adjustSP,adjustSTR,adjustVIT,adjustINT,adjustMEN,adjustDEX,adjustAGI
		//強化により上昇する値
		//upgHpUpVal,upgSpUpVal

		//lvが1・・・無凹 0・・・強化したことが無い

		int adj_pow = Mathf.Max(lv - 1, 0);
		// The cast truncates a fractional scaled bonus toward zero.
		int selectHP = item_ele.adjustHP + (int)(item_ele.upgHpUpVal * adj_pow);
		int selectSP = item_ele.adjustSP + (int)(item_ele.upgSpUpVal * adj_pow);
		int selectSTR = item_ele.adjustSTR;
		int selectVIT = item_ele.adjustVIT;
		int selectINT = item_ele.adjustINT;
		int selectMEN = item_ele.adjustMEN;
		int selectDEX = item_ele.adjustDEX;

		int compare_adj_pow = Mathf.Max(compare_lv - 1, 0);
		// A missing comparison compares every stat with 0, so any positive value gets BLUE_COLOR.
		int compare_HP = compare != null ? compare.adjustHP + (int)(compare.upgHpUpVal * compare_adj_pow) : 0;
		int compare_SP = compare != null ? compare.adjustSP + (int)(compare.upgSpUpVal * compare_adj_pow) : 0;
		int compare_STR = compare != null ? compare.adjustSTR : 0;
		int compare_VIT = compare != null ? compare.adjustVIT : 0;
		int compare_INT = compare != null ? compare.adjustINT : 0;
		int compare_MEN = compare != null ? compare.adjustMEN : 0;
		int compare_DEX = compare != null ? compare.adjustDEX : 0;

		SetNormalParam(selectHP, compare_HP, StringTable.GetStringTable(StringTable.TableData.ITEM_MAX_HP) + ":", ref status);
		SetNormalParam(selectSP, compare_SP, StringTable.GetStringTable(StringTable.TableData.ITEM_MAX_SP) + ":", ref status);
		SetNormalParam(selectSTR, compare_STR, StringTable.GetStringTable(StringTable.TableData.STATUS_STR) + ":", ref status);
		SetNormalParam(selectVIT, compare_VIT, StringTable.GetStringTable(StringTable.TableData.STATUS_VIT) + ":", ref status);
		SetNormalParam(selectINT, compare_INT, StringTable.GetStringTable(StringTable.TableData.STATUS_INT) + ":", ref status);
		SetNormalParam(selectMEN, compare_MEN, StringTable.GetStringTable(StringTable.TableData.STATUS_MEN) + ":", ref status);
		SetNormalParam(selectDEX, compare_DEX, StringTable.GetStringTable(StringTable.TableData.STATUS_DEX) + ":", ref status);

		// All status lines are built in a separate string and appended at once.
		desc += status;
	}


	/// <summary>
	/// Turns rolled bonus stats into lines of label plus signed value; null input returns an empty
	/// string. Positive values get a + sign, negatives keep their own minus and zero values add
	/// nothing. Example: an HP entry of 15 becomes the HP label followed by +15 inside a color tag.
	/// </summary>
	public static string SetRandomStatusDesc(InventoryListResponsePacket.AdditionalStatus_New[] status_array)
	{
		string randomStatusString = string.Empty;
		if (status_array != null)
		{
			string randomColor;

			foreach (InventoryListResponsePacket.AdditionalStatus_New info in status_array)
			{
				randomColor = string.Empty;	// add params control

				if(info.status_value > 0)
				{
					randomColor += "+";
				}

				// Unknown status types keep only the sign, so their line shows just the value.
				switch (info.status_type)
				{
				case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_HP:
					randomColor = StringTable.GetStringTable(StringTable.TableData.ITEM_MAX_HP) + randomColor;
					break;
				case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_SP:
					randomColor = StringTable.GetStringTable(StringTable.TableData.ITEM_MAX_SP) + randomColor;
					break;
				case InventoryListResponsePacket.RandomStatusType.HP_POWER:
					randomColor = StringTable.GetStringTable(StringTable.TableData.GU_RANDOM_STATUS_HP) + randomColor;
					break;
				case InventoryListResponsePacket.RandomStatusType.SP_POWER:
					randomColor = StringTable.GetStringTable(StringTable.TableData.GU_RANDOM_STATUS_SP) + randomColor;
					break;
				case InventoryListResponsePacket.RandomStatusType.ACTIVE_RATIO:
					randomColor = StringTable.GetStringTable(StringTable.TableData.GU_RANDOM_STATUS_QUICK_TP) + randomColor;
					break;
				case InventoryListResponsePacket.RandomStatusType.MOVE_SPEED:
					randomColor = StringTable.GetStringTable(StringTable.TableData.GU_RANDOM_STATUS_MOVE_SPEED) + randomColor;
					break;
				case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_DEF:
					randomColor = StringTable.GetStringTable(StringTable.TableData.DEFENSE) + randomColor;
					break;
				case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_MDEF:
					randomColor = StringTable.GetStringTable(StringTable.TableData.DEFENSE_M) + randomColor;
					break;
				case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_STR:
					randomColor = StringTable.GetStringTable(StringTable.TableData.STATUS_STR) + randomColor;
					break;
				case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_VIT:
					randomColor = StringTable.GetStringTable(StringTable.TableData.STATUS_VIT) + randomColor;
					break;
				case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_INT:
					randomColor = StringTable.GetStringTable(StringTable.TableData.STATUS_INT) + randomColor;
					break;
				case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_MEN:
					randomColor = StringTable.GetStringTable(StringTable.TableData.STATUS_MEN) + randomColor;
					break;
				case InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_DEX:
					randomColor = StringTable.GetStringTable(StringTable.TableData.STATUS_DEX) + randomColor;
					break;
				default:
					break;
				}

				SetRandomParam(info.status_value, randomColor, ref randomStatusString);
			}
		}

		return randomStatusString;
	}

	/// <summary>
	/// 比較対象情報を取得
	/// </summary>
	private static IEnumerator GetCompareEquip(Action<int> result, long select_uid, long compare_uid, bool isAuctionItem)
	{
		// バッグ情報取得
		yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) =>
		{
			// Loads the inventory list and reports the item number whose unique number equals
			// compare_uid. result is called at most once, and never when no bag matches.
			foreach (var bag in obj.inBag)
			{
				if (bag.itemUniqueNo == compare_uid)
				{
					result(bag.itemNo);
					break;
				}
			}
		}
		);
	}

	/// <summary>
	/// 通常ステータス用（色つき
	/// </summary>
	/// <param name="selectParam"></param>
	/// <param name="compairParam"></param>
	/// <param name="ParamName"></param>
	/// <param name="str"></param>
	private static void SetNormalParam(int selectParam, int compairParam, string ParamName, ref string str)
	{
		// Zero values print no line at all.
		if (selectParam != 0)
		{
			string color = GetCompareParamColor(selectParam, compairParam);
			str += ParamName + color + selectParam + "[FFFFFF]\n";
		}
	}

	/// <summary>
	/// ランダムステータスステータス用（色つき
	/// </summary>
	/// <param name="selectParam"></param>
	/// <param name="ParamName"></param>
	/// <param name="str"></param>
	private static void SetRandomParam(int selectParam, string ParamName, ref string str)
	{
		if (selectParam != 0)
		{
			string color = "[FFFF00]";
			// Random status lines always use the same color tag, with no comparison.
			str += color + ParamName + selectParam + "[FFFFFF]" + "\n";
		}
	}

	private static string GetCompareParamColor(int selectParam, int compareParam)
	{
		// Returns BLUE_COLOR when the selected value is higher, a neutral tag when equal and
		// another tag when lower; 10 against 0 gives BLUE_COLOR.
		string color = string.Empty;
		if (compareParam < selectParam)
		{
			color = BLUE_COLOR;
		}
		else if (compareParam == selectParam)
		{
			color = "[FFFFFF]";
		}
		else if (compareParam > selectParam)
		{
			color = "[FF0000]";
		}

		return color;
	}

	/// <summary>
	/// Master-data-only description for an item with no instance. Bag-dependent sections read a
	/// freshly constructed Bag, so trade state and character numbers take that type's initial
	/// values. No comparison colors, equip-level coloring or equip flag are produced, and the fixed
	/// element, if any, is appended at the end.
	/// </summary>
	public static string CreateDescription(ItemElement itemElement)
	{
		string desc;

		desc = itemElement.jpDescription + "\n\n";
		InventoryListResponsePacket.Bag bag = new InventoryListResponsePacket.Bag();

		//セットスロットアタッチ可能品
		if (itemElement.isSlotAttachItem)
		{
			switch (bag.tradeState)
			{
			case 3:
				desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.UL_EXT_IS_NO_TRADE_SLOT_03) + "[FFFFFF]\n\n";
				break;
			case 2:
				desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.UL_EXT_IS_NO_TRADE_SLOT_02) + "[FFFFFF]\n\n";
				break;
			default:
				break;
			}
		}
		else
		{
			//交換不能処理
			int judgeState = (itemElement.isTradeMaster) ? (itemElement.isTrade == 1 ? 2 : 1) : 3;

			if (bag.tradeState > judgeState)
			{
				switch (bag.tradeState)
				{
				case 3:
					desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.UL_EXT_IS_NO_TRADE_03) + "[FFFFFF]\n\n";
					break;
				case 2:
					desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.UL_EXT_IS_NO_TRADE_02) + "[FFFFFF]\n\n";
					break;
				default:
					break;
				}
			}
			else
			{
				switch (judgeState)
				{
				case 3:
					desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.EXCHANGE_IMPOSSIBLE) + "[FFFFFF]\n\n";
					break;
				case 2:
					desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.CONFIRM_IMPOSSIBLE) + "[FFFFFF]\n\n";
					break;
				default:
					break;
				}
			}
		}

		//分解不能品
		if (itemElement.isRecycle)
		{
			desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.RECYC_IMPOSSIBLE) + "[FFFFFF]\n\n";
		}

		//属性固定装備
		if (itemElement.IsElementFixEquip())
		{
			desc = desc + "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.ELEMENT_FIXED_EQ) + "[FFFFFF]\n\n";
		}

		//二刀流
		if (itemElement.dualEquip == true)
		{
			desc = desc + StringTable.GetStringTable(StringTable.TableData.DUAL_WIELD) + "\n\n";
		}

		// The equip level is shown only for equipment and is never colored, since no player level
		// is checked here.
		if (itemElement.isEquipItem && itemElement.equipLv != 0)
		{
			desc += StringTable.GetStringTable(StringTable.TableData.EQUIP_LV) + ":" + itemElement.equipLv + "\n";
		}

		// 装備可能職名を文字列にして追加
		string add_text = string.Format("{0}\n", StringTable.GetStringTable(StringTable.TableData.SUMMARY_EQUIPPED_JOB));
		bool isJobLimit = false;	// 制限されてるかどうか
		int count_job = 0;
		string job_format = StringTable.GetStringTable(StringTable.TableData.SUMMARY_EQUIPPED_JOB_FORMATION);
		string split = StringTable.GetStringTable(StringTable.TableData.SUMMARY_JOB_SPLIT);

		List<int> equip_jobs = itemElement.GetEquipJobID();
		foreach (int id in equip_jobs)
		{
			FeaturesElement job_ele = GlobalResources.instance.featuresData.FindByJobID(id);   //ItemElementのequipJobは職業idで登録する事
			if (job_ele == null)
			{
				continue;
			}

			// 階層表記をさせる
			if (GlobalResources.instance.featuresData.CheckJobTree(id))
			{
				add_text += string.Format(job_format, job_ele.shortname) + split;
			}
			else
			{
				add_text += job_ele.shortname + split;
			}

			isJobLimit = true;
			count_job++;
		}

		if (add_text.Length >= 1)
		{
			if (add_text[add_text.Length - 1].ToString() == split)
			{
				add_text = add_text.Remove(add_text.Length - 1);
			}
		}

		List<int> equip_jobs_all = itemElement.GetEquipJobIDAllTree();     //階層も含めたリスト作る

		// 説明文に追加
		add_text += "\n";
		if (isJobLimit)
		{
			desc += add_text;
		}

		//アイテム強化上限
		if (itemElement.upgMaxLv != 0)
		{
			// The upgrade limit is printed here for any item that has one, not only for weapons
			// and armor.
			desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.UP_LIMIT), itemElement.upgMaxLv);
		}

		// Weapon category items also get the category line.
		if (itemElement.isWeaponCategory)
		{
			WeaponCategoryData weaponz = GlobalResources.instance.weaponCategoryData;
			desc += string.Format("{0}:{1} ", StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE), StringTable.GetStringTable(StringTable.TableData.SUMMARY_WEAPON_CATEGORY));	//アイテムタイプ

			desc += (weaponz.find(itemElement.itemsubKind).weaponCategoryName) + "\n";
		}

		int plyer_gen = NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no;

		switch (itemElement.gender)
		{
		case 1:
			desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.GENDER), StringTable.GetStringTable(StringTable.TableData.SUMMARY_GENDER_TYPE_MAIL));
			break;
		case 2:
			desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.GENDER), StringTable.GetStringTable(StringTable.TableData.SUMMARY_GENDER_TYPE_FEMALE));
			break;
		}

		switch (itemElement.itemKind)
		{
		case (byte)ItemElementBase.NewItemKind.WEAPON: // 武器
		case (byte)ItemElementBase.NewItemKind.ARMOR: // 防具
			// Weapon and armor parameters come from master data.
			desc += CommonUtil.GetAllParamText(null, itemElement);
			break;
		case (byte)ItemElementBase.NewItemKind.USE: // コンシューマブル
			desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE), StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE_CONSUMABLE));	//アイテムタイプ
			break;
		case (byte)ItemElementBase.NewItemKind.COLLECTION: // 交換
			desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE), StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE_EXCHANGE));	//アイテムタイプ
			break;
		case (byte)ItemElementBase.NewItemKind.QUEST: // 原料
			desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE), StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE_MATERIAL));	//アイテムタイプ
			break;
		case (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON: // 武器種
			desc += string.Format("{0}:{1} ", StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE), StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE_WEAPON));	//アイテムタイプ

			desc += (GlobalResources.instance.weaponCategoryData.find(itemElement.itemsubKind).weaponCategoryName) + "\n";
			break;
		case (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR: // 防具種
			desc += string.Format("{0}:{1} ", StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE), StringTable.GetStringTable(StringTable.TableData.ITEM_TYPE_ARMOR));	//アイテムタイプ
			switch (itemElement.itemsubKind)
			{
			case 1:
				desc += StringTable.GetStringTable(StringTable.TableData.KIND_ARMOR);
				break;
			case 2:
				desc += StringTable.GetStringTable(StringTable.TableData.KIND_SHIELD);
				break;
			case 3:
				desc += StringTable.GetStringTable(StringTable.TableData.KIND_HAT);
				break;
			}
			desc += "\n";
			break;
		default:
			break;
		}

		// 全アイテム共通
		desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.WEIGHT), itemElement.weight);

		//重さ ＋ 所持数
		if (1 < itemElement.maxStack)
		{
			int maxStackAdd = itemElement.maxStack;

			if (itemElement.maxStack >= 99)
			{
				//コース加算値の追加
				maxStackAdd += MyPageCourseInfo.GetBagItemStackAddValue(AccountInfo.inst.user_course_types);
			}

			if (maxStackAdd > itemElement.maxStack)
			{
				desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.MAX_STACK), "[00FF00]" + maxStackAdd.ToString());
			}
			else
			{
				desc += string.Format("{0}:{1}\n", StringTable.GetStringTable(StringTable.TableData.MAX_STACK), maxStackAdd);
			}
		}

		string unlock_message_name = CommonUtil.GetUnlockEquipLvItemCharaName(bag);	// 賞与専用装備新アンロックシステム
		string type_release_message_name = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(bag.type_release_character_no);	// 賞与装備通常処理
		// Same priority as in ItemStatusText, but with no arousal branch because no item status is
		// available.
		if(unlock_message_name != string.Empty)
		{
			string character_no_explanation = string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_DESCRIPTION_TYPE_CSTOM_CHARACTER_ID), bag.released_character_no);
			string message = string.Format("\"{0}\"\n\"{1}\"", unlock_message_name, character_no_explanation);
			if (itemElement.fixing_owner_flg)	// 説明文もここの分岐で出さないとグレード◯◯と出す処理と武具強化ができない説明文が同時に出る式になる
			{
				desc += string.Format("[00FF00]{0}{1}[FFFFFF]\n", message, StringTable.GetStringTable(StringTable.TableData.TELL_BONUS_EQUIP_UP));
			}
			else
			{
				desc += string.Format("[00FF00]{0}\n{1}[FFFFFF]\n", message, StringTable.GetStringTable(StringTable.TableData.ARROUSAL_LIMIT));
			}
		}
		else if(type_release_message_name != string.Empty)
		{
			string character_no_explanation = string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_DESCRIPTION_TYPE_CSTOM_CHARACTER_ID), bag.type_release_character_no);
			string message = string.Format("\"{0}\"\n\"{1}\"", type_release_message_name, character_no_explanation);

			desc += string.Format("[00FF00]{0}\n{1}[FFFFFF]\n", message, StringTable.GetStringTable(StringTable.TableData.SPECIAL_ITEM_TYPE));
		}

		// Fixed-element items end with the element name line.
		ItemElementFixEquipElement eleFix = itemElement.GetElementFixEquipElement();
		if (eleFix != null)
		{
			desc += string.Format("{0}{1}\n", StringTable.GetStringTable(StringTable.TableData.ELEMENT_NAME), CommonUtil.GetElementTypeName(eleFix.GetElementType(), true));
		}

		return desc;
	}
}
