/*
 * Builds the request that takes an amount of an auction listing into the garage or elsewhere,
 * chosen by to_garage. It optionally carries a password and a premium ticket uid, and
 * WriteRequestBody writes them in one fixed order.
 */
using UnityEngine;

public class AuctionDownloadRequest : RequestPacket
{
	private AuctionDisplayNo auction_display_no;

	private int amount;

	private bool to_garage;

	private string password;

	private long premiumticket_uid;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_AUCTION_DOWNLOAD_KBN;
		}
	}

	public AuctionDownloadRequest(AuctionDisplayNo auction_display_no, int amount, bool to_garage, string password)
	{
		this.auction_display_no = auction_display_no;
		this.amount = amount;
		this.to_garage = to_garage;
		this.password = password;
		// Without a ticket argument the uid is 0, and 0 is what goes on the wire in that case.
		premiumticket_uid = 0L;
	}

	public AuctionDownloadRequest(AuctionDisplayNo auction_display_no, int amount, bool to_garage, string password, long premiumticket_uid)
	{
		this.auction_display_no = auction_display_no;
		this.amount = amount;
		this.to_garage = to_garage;
		this.password = password;
		this.premiumticket_uid = premiumticket_uid;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong((long)auction_display_no);
		request.WriteInt(amount);
		request.WriteBool(to_garage);
		// A null password is sent as an empty string, so the stream always gets a string field
		// here.
		request.WriteStdString(password ?? string.Empty, false);
		request.WriteLongLong(premiumticket_uid);
	}
}
