/*
 * Builds the request for a page of auction bids: the constructor stores the paging start, the
 * item, buyer and seller filters and the display number, and WriteRequestBody serializes them in
 * one fixed order.
 */
using UnityEngine;

public class AuctionBidListRequest : RequestPacket
{
	private byte limit;

	private AuctionBidNo start_bid_no;

	private int target_item_no;

	private int buyer_no;

	private int seller_no;

	private AuctionDisplayNo display_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_AUCTION_BID_LIST_KBN;
		}
	}

	public AuctionBidListRequest(byte limit, AuctionBidNo start_bid_no, int target_item_no, int buyer_no, int seller_no, AuctionDisplayNo display_no)
	{
		this.limit = limit;
		this.start_bid_no = start_bid_no;
		this.target_item_no = target_item_no;
		this.buyer_no = buyer_no;
		this.seller_no = seller_no;
		this.display_no = display_no;
	}

	/// <summary>
	/// The write order is the wire layout. Both number wrapper types are cast to long and sent
	/// through WriteLongLong, so moving or resizing any field shifts every field after it.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte(limit);
		request.WriteLongLong((long)start_bid_no);
		request.WriteInt(target_item_no);
		request.WriteInt(buyer_no);
		request.WriteInt(seller_no);
		request.WriteLongLong((long)display_no);
	}
}
