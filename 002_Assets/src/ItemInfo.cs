/*
 * Holds one bag item's identity, count, display fields and optional weapon or armor detail
 * packets. SlotCap and SlotItemNo read from whichever packet is present, preferring the weapon
 * one. GetSlotStateType classifies a slot index from capacity, unlocked and attached counts.
 */
using UnityEngine;


/// <summary>
/// アイテム詳細情報
/// </summary>
public class ItemInfo
{
	// スロット状態
	public enum SlotStateType
	{
		// スロットのみ
		NoneSlot,
		// スロット（使用中）
		AttachedSlot,
		// スロット（空き）
		SpaceSlot,
		// スロット（未開放）
		LockedSlot,
	}

	public long m_itemUniqueID;		//ユニークＩＤ
	public int m_itemNo;			//アイテムＩＤ
	public int m_itemNum;			//アイテム個数
	public string m_itemName;		//アイテム名
	public string m_itemTexture;	//画像のパス
	public byte m_itemKind;			//アイテムの分別
	public int m_released_character_no;  //他者装備したキャラNO
	public int m_uneven_reduce;	  // ばらつき減少属性
	public ElementType m_elementType = ElementType.Unattributed1;  // 属性
	/// <summary>
	/// Defaults to true, so the three-argument constructor leaves the item locked.
	/// </summary>
	public bool m_isLock = true;    //チェックバッグの有無
	public ItemInfoWeaponResponsePacket weoinResPacket = null;	// 武器詳細
	public ItemInfoClothingResponsePacket clothResPacket = null;	// 防具詳細

	/// <summary>
	/// スロット状態を取得
	/// </summary>
	/// <returns>スロット状態</returns>
	/// <param name="slotNo">確認するスロット番号</param>
	/// <param name="slotCapacityNum">最大スロット数</param>
	/// <param name="slotUnLockNum">解放済みスロット数</param>
	/// <param name="slotAttachedItemNum">装着済みアイテム数</param>
	public static SlotStateType GetSlotStateType (int slotNo, int slotCapacityNum, int slotUnLockNum, int slotAttachedItemNum)
	{
		// スロットなし
		if (slotNo >= slotCapacityNum) {
			// Example with capacity 4, 3 unlocked and 1 attached: slot 0 is Attached, slots 1 and
			// 2 are Space, slot 3 is Locked, and slot 4 and above are None. The attached check
			// comes before the unlock check, so slots below the attached count are always reported
			// as attached.
			return SlotStateType.NoneSlot;
		}
		// スロットに装着済みアイテムあり
		if (slotNo < slotAttachedItemNum) {
			return SlotStateType.AttachedSlot;
		}
		// スロット使用可能（アイテム未装着）
		if (slotNo < slotUnLockNum) {
			return SlotStateType.SpaceSlot;
		}
		// スロットロック
		return SlotStateType.LockedSlot;
	}

	public ItemInfo(long in_itemUniqueID, int in_itemNo, int in_itemNum)
	{
		m_itemUniqueID = in_itemUniqueID;
		m_itemNo = in_itemNo;
		m_itemNum = in_itemNum;
	}

	public ItemInfo(long in_itemUniqueID, int in_itemNo, int in_itemNum, bool in_isLock)
	{
		m_itemUniqueID = in_itemUniqueID;
		m_itemNo = in_itemNo;
		m_itemNum = in_itemNum;
		m_isLock = in_isLock;
	}
	//アイテムエレメントから変数に内容を設定
	public void SetInfo(ItemElement ele)
	{
		// Copies only the name, icon path and kind; the count, lock and packet fields are left as
		// they were.
		m_itemName = ele.jpName;
		m_itemTexture = ele.iconPath;
		m_itemKind = ele.itemKind;
	}

	/// <summary>
	/// スロット情報
	/// エンチャント済データから取得
	/// </summary>
	/// <value>スロット</value>
	public int SlotCap
	{
		get
		{
			// When both packets are set the weapon packet wins; when neither is set the result is
			// 0.
			if( weoinResPacket != null)
			{
				return weoinResPacket.slot_cap;
			}

			if( clothResPacket != null)
			{
				return clothResPacket.slot_cap;
			}
			return 0;
		}
	}

	/// <summary>
	/// スロット情報
	/// エンチャント済データから取得
	/// </summary>
	/// <value>スロット</value>
	public int[] SlotItemNo
	{
		get
		{
			if( weoinResPacket != null)
			{
				return weoinResPacket.slot_item_no;
			}
			
			if( clothResPacket != null)
			{
				return clothResPacket.slot_item_no;
			}
			// Callers get null, not an empty array, when no detail packet has been attached.
			return null;
		}
	}

	int _tradeState = 0;

	public int tradeState
	{
		get
		{
			return _tradeState;
		}
		set
		{
			_tradeState = value;
		}
	}
}
