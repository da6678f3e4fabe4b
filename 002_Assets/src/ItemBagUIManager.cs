/*
 * Drives the item bag screen. Awake stores this instance in a static field, builds the bag panel
 * and hides the main UI; the bag window's callback later calls AllDelete, which shows the main UI
 * again and destroys both the panel and this object. In between, the object caches server data for
 * the screen: the equipment buff list from BuffUpdate, the item special-buff state from
 * UpdateItemSpecialBuff with the local time it arrived, and the weight and frame counts passed to
 * SerBagInfo, which CheckItemOver tests against the limits. The static helpers map item kinds to
 * equip sites and build description text, handing weapon and armor data to ItemDescription and
 * adding labels from StringTable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテムバッグ機能のUIコントロールクラス
/// </summary>
public class ItemBagUIManager : MonoBehaviour
{
	// 外見変更の確認フラグ
	bool avatarChangingFlag = false;

	// バフ効果一覧
	BuffExInfo[] m_EquipBuffInfos = null;
	/// <summary>
	/// Stays null until the callback in BuffUpdate has run.
	/// </summary>
	public BuffExInfo[] EquipBuffInfos { get { return m_EquipBuffInfos; } }

	// アイテム特殊効果有効化情報
	EnableItemSpecialBuffResponsePacket enableItemSpecialBuffRes = null;
	/// <summary>
	/// アイテム特殊効果有効化情報
	/// </summary>
	public EnableItemSpecialBuffResponsePacket EnableItemSpecialBuffRes { get { return enableItemSpecialBuffRes; } }

	/// <summary>
	/// アイテム特殊効果の残り時間情報を取得したローカル時間
	/// </summary>
	DateTime itemSpecialBuffInitTime;
	/// <summary>
	/// Set only after the packet exchange in UpdateItemSpecialBuff resumes, so it marks when the
	/// cached RemainingTime values were received.
	/// </summary>
	public DateTime ItemSpecialBuffInitTime { get { return itemSpecialBuffInitTime; } }

	// 重量
	int m_Wight = 0;
	// 所持フレーム
	int m_Frame = 0;
	// 所持フレーム上限
	int m_FrameMaxCount = 0;
	/// <summary>
	/// バッグ情報登録
	/// </summary>
	/// <param name="weight">重量</param>
	public void SerBagInfo( int weight, int frame, int frame_max)
	{
		// Stored exactly as given. CheckItemOver adds its proposed changes to these values, so its
		// answer reflects only the last call here.
		m_Wight = weight;
		m_Frame = frame;
		m_FrameMaxCount = frame_max;
	}


	/// <summary>
	/// バフ効果一覧を更新する
	/// </summary>
	/// <returns>The list coroutine.</returns>
	public IEnumerator BuffUpdate()
	{
		// The callback replaces the whole array rather than merging into it.
		yield return CommonApi.GetEquipBuffListStart ((arg1) => {
			m_EquipBuffInfos = arg1;
		});
	}

	/// <summary>
	/// アイテム特殊効果の有効化情報を更新する
	/// </summary>
	public IEnumerator UpdateItemSpecialBuff() {
		yield return NetManager.inst.ExchangePacket<EnableItemSpecialBuffResponsePacket>(
			res => enableItemSpecialBuffRes = res,
			new EnableItemSpecialBuffRequestPacket());
		
		// Taken after the yield so the timestamp follows the response rather than the request.
		itemSpecialBuffInitTime = DateTime.Now;
	}

	/// <summary>
	/// アイテムの特殊効果の期限が切れるまでの残り時間を返す
	/// </summary>
	public long GetItemSpecialBuffRemainingTime(long itemUid) {
		// Returns 0 both when nothing has been fetched and when the item has no entry, so a 0
		// result cannot tell an expired effect from unknown data.
		if( enableItemSpecialBuffRes == null) { return 0; }

		// FindIndex gives -1 when no entry matches; if several entries share the uid, only the
		// first is used.
		var index = enableItemSpecialBuffRes.InfoList.FindIndex( info => info.ItemUid == itemUid);
		if( index < 0) { return 0; }

		return enableItemSpecialBuffRes.InfoList[index].RemainingTime;
	}

	/// <summary>
	/// Reports through the callback instead of returning a value. The first buff that targets u_id
	/// and whose element passes CheckAttUpgrade wins, with duration end minus use: time_abs_use 100
	/// and time_abs_end 400 give 300. With no match it reports false, Unattributed1 and 0. It
	/// iterates m_EquipBuffInfos directly, so BuffUpdate must have filled the array first.
	/// </summary>
	public void GetElementUpgradeType(long u_id, Action<bool, ElementType , float> dst) 
	{
		foreach( var target in m_EquipBuffInfos)
		{
			if( target.target_item_uid.HasValue && (target.target_item_uid.Value == u_id))
			{
				ElementType buf_element = CommonUtil.GetElemntTypeByBuffID(target.id);
				if (ItemDescription.CheckAttUpgrade(buf_element)) 
				{
					dst(true, buf_element ,target.time_abs_end - target.time_abs_use);
					return;
				}
			}
		}
		dst(false, ElementType.Unattributed1, 0.0f);
	}

	/// <summary>
	/// アイテムが所持可能な個数を超えているかどうか
	/// 超えていなければtrue
	/// </summary>
	/// <param name="weight">重量</param>
	/// <param name="num">変化するアイテムの個数</param>
	/// <returns>超えていなければtrue</returns>
	public bool CheckItemOver(int weight, int num)
	{
		// Both limits use a strict greater-than, so reaching a limit exactly still passes.
		// Example: m_Wight 90, weight 15, maxWeight 100 gives 105 > 100, so it returns false. The
		// frame count is checked the same way against m_FrameMaxCount.
		int maxWeight = PlayerController.inst.playerStatus.maxWeight;
		int framMaxCount = m_FrameMaxCount;
		if( (m_Wight + weight) > maxWeight) { return false; }
		if ((m_Frame + num) > framMaxCount) { return false; }
		return true;
	}

	//アイテムバッグのパネルの参照
	private static GameObject m_itemBagPanel;

	//増えるかもしれない装備ステータスへの参照群	
		public EquipStatus m_equipStatus;

	/// <summary>
	/// item bag ui manager のインスタンスへの参照
	/// </summary>
	public static ItemBagUIManager m_inst;

	//消費アイテム種類(所持欄の表示に使用)
	public enum ItemCategory
	{
		All,		//全部
		USE,		//消費アイテム
		WEAPON,	//武器
		ARMOR,	//防具
		AVATAR_WEAPON,
		AVATAR_ARMOR,
		Collect,	//コレクト
		SLOT_SPACE,	//空スロット
		SLOT_ATTACHED,	//装着済みスロット
		SLOT_LOCKED,	//閉じているスロット
		Non,	//非表示
	}

	/// <summary>
	///アイテムバッグ装備ステータス各数値 
	/// </summary>
	public struct EquipStatus
	{
		public short minATK;
		public short maxATK;
		public short minMATK;
		public short maxMATK;
		public short DEF;
		public short MDEF;
		public short HIT;
		public short HP;
		public short SP;
		public short STR;
		public short INT;
		public short VIT;
		public short MEN;
		public short DEX;
	}

	/// <summary>
	/// m_inst is assigned before Create so the instance can be reached while the panel is being
	/// built. The main UI stays hidden until allDelete shows it again.
	/// </summary>
	void Awake()
	{
		m_inst = this;
		Create();
		UIManager.MainUIVisible = false;
	}

	//作成
	public void Create()
	{
		// The panel reference is static, so every instance shares it and each Create overwrites
		// it.
		m_itemBagPanel = CommonApiBase.CreateUi("UI Root (2D)", "ui/ItemBag/ItemBagPanel");
		// The result argument is ignored; any callback from the bag window starts teardown.
		ItemBagWindow.Create((res) => {
			AllDelete();
		});
	}

	/// <summary>
	/// all deleteのコルーチンを開始する
	/// </summary>
	/// <returns>all delete </returns>
	public Coroutine AllDelete()
	{
		// The coroutine runs on this component, which is the object it finally destroys.
		return StartCoroutine(this.allDelete());
	}

	/// <summary>
	/// 削除
	/// </summary>
	/// <returns>all delete </returns>
	IEnumerator allDelete()
	{
		// The main UI is restored and the panel removed at once; only the destruction of this
		// object waits while avatarChangingFlag is true.
		UIManager.MainUIVisible = true;
		if (m_itemBagPanel != null) {
			DestroyImmediate(m_itemBagPanel);
		}
		// 外見変更が終わるまで待つ
		while (avatarChangingFlag) {
			yield return null;
		}
		DestroyImmediate(this.gameObject);
	}

	/// <summary>
	/// 装備部位
	/// </summary>
	/// <param name="in_kind">アイテムの種類</param>
	/// <param name="in_subKind">アイテムのサブ種類</param>
	public static EquipSite EquipPartsCheck(byte in_kind, byte in_subKind)
	{
		EquipSite result;
		// Weapons and avatar weapons always map to RightHand, whatever their sub kind. For other
		// kinds the sub kind decides, and an unlisted sub kind also falls back to RightHand.
		if (in_kind == (byte)ItemElementBase.NewItemKind.WEAPON ||
			in_kind == (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON) {
			result = EquipSite.RightHand;
			return result;
		}
		switch (in_subKind) {
			case 1: result = EquipSite.Head; break;
			case 2: result = EquipSite.cloak; break;
			case 3: result = EquipSite.accessory; break;
			case 4: result = EquipSite.guard; break;
			case 42: result = EquipSite.avatar_head; break;
			case 52: result = EquipSite.avatar_accessory; break;
			default: result = EquipSite.RightHand; break;
		}
		return result;
	}

	/// <summary>
	///アイテム詳細文で使用する装備効果
	/// </summary>
	public static string ItemEffectGet(ItemInfo in_info)
	{
		// Text is produced only for weapon or armor items whose detail packet is present; any
		// other kind or a missing packet yields an empty string.
		string result = string.Empty;
		if (in_info.m_itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			if (in_info.weoinResPacket != null)
				result += CommonUtil.GetWeaponParamText(in_info.weoinResPacket, null);
		}
		else if (in_info.m_itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
		{
			if (in_info.clothResPacket != null)
				result += CommonUtil.GetClothParamText(in_info.clothResPacket, null);
		}
		return result;
	}

	/// <summary>
	/// アイテム詳細文で使用する装備効果（装備限界レベルの称号ボーナス分が加わります）
	/// </summary>
	/// <param name="ele">アイテム</param>
	/// <returns>表記</returns>
	public static string ItemEffectGet(ItemElement ele)
	{
		var result = string.Empty;
		// Passes a null packet so the text is built from the element's own values.
		if( ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON) {
			result += CommonUtil.GetWeaponParamText(null, ele);
		} else if ( ele.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR ) {
			result += CommonUtil.GetClothParamText(null, ele);
		}

		return result;
	}

	/// <summary>
	/// アイテム詳細文で使用する装備効果（称号補正効果による最大値を含めずにエンチャント効果込みの値を返す）
	/// </summary>
	/// <param name="ele">パラメータの参照すベース</param>
	/// <param name="detail">データサーバーから取得した武器防具情報。引数がNullでなければ、引数欠損時にこちらを参照する</param>
	/// <returns>パラメータの文言</returns>
	public static string ItemEffectGet<T>(ItemElement ele, T detail)
	{
		var result = string.Empty;
		if(ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON) {
			// The `as` cast yields null when detail is null or of the other packet type. In that
			// case the element's own stats are used: a clothing packet passed for a weapon falls
			// back to ele.minATK and the other element values.
			var wepPacket = detail as ItemInfoWeaponResponsePacket;
			if( wepPacket == null) {
				result += GetWeaponEffectString(ele.minATK, ele.maxATK, ele.minMATK, ele.maxMATK);
			} else {
				result += GetWeaponEffectString(wepPacket.inMinATK, wepPacket.inMaxATK, wepPacket.inMinMATK, wepPacket.inMaxMATK);
			}
		} else if(ele.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR) {
			var clothPacket = detail as ItemInfoClothingResponsePacket;
			if( clothPacket == null) {
				result += GetArmorEffectString(ele.DEF, ele.MDEF);
			} else {
				result += GetArmorEffectString(clothPacket.inDEF, clothPacket.inMDEF);
			}
		}
		return result;
	}

	//装備効果の文章を取得する
	private static string GetWeaponEffectString(int _minATK, int _maxATK, int _minMATK, int _maxMATK)
	{
		string result = string.Empty;

		// A line appears only when both bounds are positive, so min 0 and max 10 produces no ATK
		// line. Only the ATK line ends with a newline.
		if (_minATK > 0 && _maxATK > 0) {
			result += StringTable.GetStringTable(StringTable.TableData.IN_GAME_1300) + ":" + _minATK + "～" + _maxATK +"\n";
		}
		if (_minMATK > 0 && _maxMATK > 0) {
			result += StringTable.GetStringTable(StringTable.TableData.IN_GAME_1301) + ":" + _minMATK + "～" + _maxMATK;
		}
		return result;
	}

	//防具の効果文を取得する
	private static string GetArmorEffectString(int _DEF, int _MDEF)
	{

		string result = string.Empty;
		// Each value is shown only when it is positive; the DEF line alone gets a trailing
		// newline.
		if (_DEF > 0)
		{
			result += StringTable.GetStringTable(StringTable.TableData.IN_GAME_1302) + ":" + _DEF + "\n";
		}
		if (_MDEF > 0)
		{
			result += StringTable.GetStringTable(StringTable.TableData.IN_GAME_1303) + ":" + _MDEF;
		}
		return result;
	}

	//アイテムステータスのテキスト
	public static string ItemStatusText(ItemElement in_Element, ItemInfo in_info, EquipStatus? in_equipStatus, EquipElementData[] in_equipElementData, GetItemStatusResponse itemStatus, byte arousalCount = 0)
	{
		ItemDescription.ItemDescInfo desc_info;
		desc_info = new ItemDescription.ItemDescInfo();
		// The description info built here is discarded. This overload forwards arousalCount, while
		// the ref overload always passes 0.
		return ItemStatusTextImpl(in_Element, in_info, in_equipStatus, in_equipElementData, ref desc_info, itemStatus, arousalCount);
	}

	public static string ItemStatusText(ItemElement in_Element, ItemInfo in_info, EquipStatus? in_equipStatus, EquipElementData[] in_equipElementData, ref ItemDescription.ItemDescInfo _desc_info, GetItemStatusResponse itemStatus)
	{
		return ItemStatusTextImpl(in_Element, in_info, in_equipStatus, in_equipElementData, ref _desc_info, itemStatus, 0);
	}

	private static string ItemStatusTextImpl(ItemElement in_Element, ItemInfo in_info, EquipStatus? in_equipStatus, EquipElementData[] in_equipElementData, ref ItemDescription.ItemDescInfo _desc_info, GetItemStatusResponse itemStatus, byte arousalCount)
	{
		string result = string.Empty;
		int equipElementDataIndex = -1;

		if (in_equipElementData != null &&
			in_equipElementData.Length > 0)
		{
			// Finds the equipped item on the same equip site as in_Element. The loop keeps going
			// after a match, so the last matching index wins.
			for (int i = 0; i < in_equipElementData.Length; i++)
			{
				ItemElement element = in_equipElementData[i].equipElement;
				if (in_equipElementData[i].itemInfo != null && element != null && EquipPartsCheck(element.itemKind, element.itemsubKind) == EquipPartsCheck(in_Element.itemKind, in_Element.itemsubKind))
				{
					equipElementDataIndex = i;
				}
			}
		}
		
		ItemDescription.EQItemDesc? eq_desc = null;
		// Defaults to 1 unless in_info carries the matching weapon or armor packet. The same value
		// is later copied into the bag record.
		int uneven_reduce = 1;
		// Kinds other than weapon and armor leave eq_desc null.
		switch (in_Element.itemKind)
		{
			case (byte)ItemElementBase.NewItemKind.WEAPON:
				uneven_reduce = in_info != null && in_info.weoinResPacket != null ? in_info.m_uneven_reduce : 1;
				var weaponResponse = in_info != null ? in_info.weoinResPacket : null;
				var equipWeaponElement = equipElementDataIndex >= 0 ? in_equipElementData[equipElementDataIndex].equipElement : null;
				// A non-negative index implies itemInfo was non-null during the search, so
				// dereferencing it is guarded by that loop.
				var equipWeaponResponsePacket= equipElementDataIndex >= 0 ? in_equipElementData[equipElementDataIndex].itemInfo.weoinResPacket : null;
				ItemDescription.SetWeaponDescImpl(
					desc => eq_desc = desc,
					weaponResponse,
					in_Element,
					uneven_reduce,
					equipWeaponElement,
					equipWeaponResponsePacket, 
					arousalCount
				);
				break;
			case (byte)ItemElementBase.NewItemKind.ARMOR:
				uneven_reduce = in_info != null && in_info.clothResPacket != null ? in_info.m_uneven_reduce : 1;
				var clothingResponse = in_info != null ? in_info.clothResPacket : null;
				var equipClothElement = equipElementDataIndex >= 0 ? in_equipElementData[equipElementDataIndex].equipElement : null;
				var equipClothingElement = equipElementDataIndex >= 0 ? in_equipElementData[equipElementDataIndex].itemInfo.clothResPacket : null;
				ItemDescription.SetArmorDescImpl(
					desc => eq_desc = desc,
					clothingResponse,
					in_Element,
					uneven_reduce,
					equipClothElement,
					equipClothingElement, 
					arousalCount
				);

				break;
		}

		// Without in_info the record has only itemNo, taken from the element, and zero or false
		// for every other field.
		var bag = new InventoryListResponsePacket.Bag();
		bag.itemUniqueNo = in_info != null ? in_info.m_itemUniqueID : 0;
		bag.itemNo = in_info != null ? in_info.m_itemNo : in_Element.itemNo;
		bag.itemCount = in_info != null ? in_info.m_itemNum : 0;
		bag.locked = in_info != null ? in_info.m_isLock : false;
		bag.released_character_no = in_info != null ? in_info.m_released_character_no : 0;
		bag.uneven_reduce = uneven_reduce;

		ItemDescription.ItemDescInfo desc_info;
		desc_info = new ItemDescription.ItemDescInfo();
		desc_info.Init();
		// The player's current level and featureNo from PlayerController feed the status text.
		ItemDescription.ItemStatusText(in_Element, PlayerController.inst.playerStatus.level, PlayerController.inst.playerStatus.featureNo, eq_desc, bag, ref desc_info, itemStatus);
		result += desc_info.desc;
		// Copies the filled info back through the ref parameter for callers of the ref overload.
		_desc_info = desc_info;

		if (in_info != null )
		{
			if ( in_info.m_itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || in_info.m_itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
			{
				// The element suffix is added only for weapon or armor info whose element is none
				// of the four excluded values.
				if( in_info.m_elementType != ElementType.Unattributed1 && 
					in_info.m_elementType != ElementType.TYPE_ERR &&
					in_info.m_elementType != ElementType.EQUIPITEM &&
					in_info.m_elementType != ElementType.SP )
				{
					result += StringTable.GetStringTable(StringTable.TableData.IN_GAME_269) + CommonUtil.GetElementTypeName(in_info.m_elementType, true);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// アイテムスロットへのアイテム詳細
	/// </summary>
	/// <param name="bag">アイテム詳細取得用（必須）</param>
	/// <param name="dst">取得するアイテム詳細</param>
	/// <param name="eq_desc">装着時の情報</param>
	/// <param name="isAuctionItem">オークション依頼用アイテムか</param>
	/// <param name="isEquipWindow">装備ウィンドウでの利用か</param>
	public static IEnumerator SetDescription(InventoryListResponsePacket.Bag bag, Action<ItemDescription.ItemDescInfo> dst, ItemDescription.EQItemDesc? eq_desc, bool isAuctionItem ,bool isEquipWindow)
	{
		// Initialized first so dst still receives a valid value if the callback never fires. The
		// callback copies into it, and dst is called once after the coroutine, which runs on
		// GameSystem.inst, has finished.
		ItemDescription.ItemDescInfo info = default(ItemDescription.ItemDescInfo);
		info.Init();
		yield return GameSystem.inst.StartCoroutine(ItemDescription.SetDescriptionImpl(
			_dst_info => info.copy(ref _dst_info),
			bag,
			eq_desc, isAuctionItem, isEquipWindow
		));

		dst(info);
	}

	/// <summary>
	/// 武器のアイテム詳細
	/// </summary>
	/// <param name="dst">取得するアイテム詳細</param>
	/// <param name="selectItem">アイテム参照、nullの場合はitem_eleを参照する</param>
	/// <param name="item_ele">選択しているアイテムの元データ</param>
	/// <param name="type">ばらつき減少属性</param>
	/// <param name="compare">比較対象のアイテム</param>
	/// <param name="compare_wep_packet">比較対象の情報</param>
	public static void SetWeaponDesc(Action<ItemDescription.EQItemDesc> dst, ItemInfoWeaponResponsePacket selectItem, ItemElement item_ele, int type, ItemElement compare, ItemInfoWeaponResponsePacket compare_wep_packet, byte arousalCount)
	{
		// A thin pass-through; the armor variant below has the same shape.
		ItemDescription.SetWeaponDescImpl(
			arg1 => dst(arg1),
			selectItem,
			item_ele,type,compare,
			compare_wep_packet, 
			arousalCount
		);
	}

	/// <summary>
	/// 防具のアイテム詳細
	/// </summary>
	public static void SetArmorDesc(Action<ItemDescription.EQItemDesc> dst, ItemInfoClothingResponsePacket selectItem, ItemElement item_ele, int type, ItemElement compare, ItemInfoClothingResponsePacket compare_cloth_packet, byte arousalCount)
	{
		ItemDescription.SetArmorDescImpl(
			arg1 => dst(arg1),
			selectItem,
			item_ele, type, compare,
			compare_cloth_packet, 
			arousalCount
		);
	}
}
