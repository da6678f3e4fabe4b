/*
 * Builds the auction item detail request: an item uid and a display number, both written as long
 * values in that order.
 */
using UnityEngine;

public class AuctionItemDetailRequest : RequestPacket
{
	public long item_uid;

	public long display_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_AUCTION_ITEM_DETAIL_KBN;
		}
	}

	public AuctionItemDetailRequest(long item_uid)
	{
		// With this constructor display_no stays 0, and that 0 is still written after the uid.
		this.item_uid = item_uid;
	}

	public AuctionItemDetailRequest(long item_uid, long display_no)
	{
		this.item_uid = item_uid;
		this.display_no = display_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
		request.WriteLongLong(display_no);
	}
}
