/*
 * Parses the furniture crafting status: a result code, then the active slots as slot index, recipe
 * id and time left, then a list of empty slot indexes. Each list has its own count in front, and
 * both lists are read whatever the result code is.
 */
using UnityEngine;

///<summary>
///マイルーム家具作成情報取得レスポンス
///</summary>
public class MyRoomGetCreateInfoResponsePacket : ResponsePacket
{
	ServerApiResult result;
	MyRoomCreateSlotInfo[] active_slot_array;
	int[] empty_slot_index_array;

	public ServerApiResult Result {
		get {
			return result;
		}
	}

	public MyRoomCreateSlotInfo[] ActiveSlotArray {
		get {
			return active_slot_array;
		}
	}

	public int[] EmptySlotIndexArray {
		get {
			return empty_slot_index_array;
		}
	}

	/// <summary>
	/// レスポンス読み込み.
	/// </summary>
	/// <param name="response">返ってきた情報</param>
	public override bool ReadResponse( BinaryInputStream response )
	{
		this.result = (ServerApiResult)response.ReadInt();
		int activeSlotCount = response.ReadInt();
		// A count of 0 gives an empty array rather than null, so once ReadResponse has run,
		// callers can loop without a null check.
		this.active_slot_array = new MyRoomCreateSlotInfo[activeSlotCount];
		for ( int i = 0; i < active_slot_array.Length; i++) {
			int	slotIndex	    = response.ReadInt();
			int	recipeId	    = response.ReadInt();
			int	leftTime	    = response.ReadInt();
			this.active_slot_array[i] = new MyRoomCreateSlotInfo( slotIndex, recipeId, leftTime);
		}

		// The empty-slot count comes right after the last active slot triple; one missing or extra
		// read would shift every value after it.
		int emptySlotCount = response.ReadInt();
		this.empty_slot_index_array = new int[emptySlotCount];
		for (int i = 0; i < empty_slot_index_array.Length; i++) {
			this.empty_slot_index_array[i] = response.ReadInt();
		}

		return true;
	}
}

/// <summary>
/// マイルーム家具製作スロット情報.
/// </summary>
public class MyRoomCreateSlotInfo
{
	private int slot_index;
	private int recipe_id;
	private int left_time;

	/// <summary>
	/// Holds one active slot. The values are set only at construction.
	/// </summary>
	public MyRoomCreateSlotInfo(int slot_index, int recipe_id, int left_time)
	{
		this.slot_index		= slot_index;
		this.recipe_id		= recipe_id;
		this.left_time		= left_time;
	}

	public int SlotIndex {
		get {
			return slot_index;
		}
	}

	public int RecipeId {
		get {
			return recipe_id;
		}
	}

	public int LeftTime {
		get {
			return left_time;
		}
	}

	public string ToStringMember {
		get {
			return "SlotIndex:" + SlotIndex +
					" RecipeId:" +  RecipeId +
					" LeftTime:" + LeftTime;
		}
	}
}
