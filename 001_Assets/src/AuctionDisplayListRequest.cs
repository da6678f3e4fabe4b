/*
 * Builds the auction listing search request. Three constructors fill different subsets of the
 * filter fields: an item-number list, a full-category range, or a count-based query. Every field
 * not set keeps its initializer or default value. WriteRequestBody then writes every field in one
 * fixed order, whichever constructor was used, so the receiver always sees the same layout.
 */
using UnityEngine;

public class AuctionDisplayListRequest : RequestPacket
{
	private byte limit;

	/// <summary>
	/// Starts as an empty array rather than null, so WriteRequestBody can always read Length and
	/// loop over it.
	/// </summary>
	private int[] search_item_noS = new int[0];

	private bool only_own;

	private AuctionDisplayNo start_auction_display_no;

	/// <summary>
	/// No constructor sets start_auction_display_no, min_item_no or max_item_no, so the body always
	/// carries their default values for them.
	/// </summary>
	private byte need_recnt_count;

	private int min_item_no;

	private int max_item_no;

	private AuctionOrder order = AuctionOrder.DisplayNoAsc;

	private int fullcategory_min;

	private int fullcategory_max;

	private int order_start_index;

	private bool exclude_premium_buyer;

	private bool exclude_password_product;

	private int min_money;

	/// <summary>
	/// This upper bound is used only by the parameterless constructor; every other constructor
	/// overwrites it with its max_money argument.
	/// </summary>
	private int max_money = 999999999;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_AUCTION_DISPLAY_LIST_KBN;
		}
	}

	/// <summary>
	/// Only this constructor turns on only_own. It keeps the DisplayNoAsc order, a zero start index
	/// and the full money range from the field initializers.
	/// </summary>
	public AuctionDisplayListRequest()
	{
		limit = 50;
		only_own = true;
	}

	public AuctionDisplayListRequest(byte limit, int[] search_item_noS, AuctionOrder order, int order_start_index, int min_money, int max_money, bool exclude_premium_buyer = false, bool exclude_password_product = false)
	{
		this.limit = limit;
		// A null item list is replaced by an empty one, which then goes out as a zero count
		// followed by no item numbers.
		this.search_item_noS = (search_item_noS ?? new int[0]);
		this.order = order;
		this.order_start_index = order_start_index;
		this.min_money = min_money;
		this.max_money = max_money;
		this.exclude_premium_buyer = exclude_premium_buyer;
		this.exclude_password_product = exclude_password_product;
	}

	/// <summary>
	/// The ushort bounds are widened into int fields and narrowed again to short on write. For
	/// example, 40000 becomes -25536 as a short, which has the same 16 bits.
	/// </summary>
	public AuctionDisplayListRequest(byte limit, ushort fullcategory_min, ushort fullcategory_max, AuctionOrder order, int order_start_index, int min_money, int max_money, bool exclude_premium_buyer = false, bool exclude_password_product = false)
	{
		this.limit = limit;
		this.fullcategory_min = fullcategory_min;
		this.fullcategory_max = fullcategory_max;
		this.order = order;
		this.order_start_index = order_start_index;
		this.min_money = min_money;
		this.max_money = max_money;
		this.exclude_premium_buyer = exclude_premium_buyer;
		this.exclude_password_product = exclude_password_product;
	}

	/// <summary>
	/// Forces DisplayNoDesc order and leaves the item list empty and the category bounds at 0.
	/// </summary>
	public AuctionDisplayListRequest(byte limit, byte need_recnt_count, int order_start_index, int min_money, int max_money, bool exclude_premium_buyer = false, bool exclude_password_product = false)
	{
		this.limit = limit;
		this.need_recnt_count = need_recnt_count;
		order = AuctionOrder.DisplayNoDesc;
		this.order_start_index = order_start_index;
		this.min_money = min_money;
		this.max_money = max_money;
		this.exclude_premium_buyer = exclude_premium_buyer;
		this.exclude_password_product = exclude_password_product;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte(limit);
		request.WriteBool(only_own);
		request.WriteLongLong((long)start_auction_display_no);
		request.WriteByte(need_recnt_count);
		request.WriteInt(min_item_no);
		request.WriteInt(max_item_no);
		// The item list goes out as a one-byte count followed by one int per entry, in array
		// order.
		request.WriteByte((byte)search_item_noS.Length);
		for (int i = 0; i < search_item_noS.Length; i++)
		{
			request.WriteInt(search_item_noS[i]);
		}
		request.WriteShort((short)fullcategory_min);
		request.WriteShort((short)fullcategory_max);
		request.WriteByte((byte)order);
		request.WriteInt(order_start_index);
		request.WriteBool(exclude_premium_buyer);
		request.WriteBool(exclude_password_product);
		request.WriteInt(min_money);
		request.WriteInt(max_money);
	}
}
