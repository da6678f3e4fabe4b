/*
 * Builds the request that lists an item for auction from the bag or the garage, chosen by
 * from_garage. It carries the amount, the unit price, optional guild and character limits, a
 * password and a premium uid. Nullable values are turned into 0, and a null password into an empty
 * string, so the body layout is the same whatever is given.
 */
using UnityEngine;

public class AuctionUploadRequest : RequestPacket
{
	private bool from_garage;

	private long item_uid;

	private int amount;

	private int unitprice;

	/// <summary>
	/// Null means no guild or character limit. Either one is written as 0 in that case.
	/// </summary>
	private int? limit_guild_no;

	private int? limit_chara_no;

	private string password;

	/// <summary>
	/// Null when the first constructor gets no premium uid. The second constructor always stores a
	/// concrete value here.
	/// </summary>
	private long? premium_uid;

	private bool is_premium_buyer;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_AUCTION_UPLOAD_KBN;
		}
	}

	/// <summary>
	/// Leaves is_premium_buyer false, so the final bool on the wire is false.
	/// </summary>
	public AuctionUploadRequest(bool from_garage, long item_uid, int amount, int unitprice, int? limit_guild_no, int? limit_chara_no, string password, long? premium_uid)
	{
		this.from_garage = from_garage;
		this.item_uid = item_uid;
		this.amount = amount;
		this.unitprice = unitprice;
		this.limit_guild_no = limit_guild_no;
		this.limit_chara_no = limit_chara_no;
		this.password = password;
		this.premium_uid = premium_uid;
		is_premium_buyer = false;
	}

	/// <summary>
	/// Takes a non-nullable premium uid, which is stored as a nullable that always has a value,
	/// plus an explicit premium-buyer flag.
	/// </summary>
	public AuctionUploadRequest(bool from_garage, long item_uid, int amount, int unitprice, int? limit_guild_no, int? limit_chara_no, string password, long premium_uid, bool is_premium_buyer)
	{
		this.from_garage = from_garage;
		this.item_uid = item_uid;
		this.amount = amount;
		this.unitprice = unitprice;
		this.limit_guild_no = limit_guild_no;
		this.limit_chara_no = limit_chara_no;
		this.password = password;
		this.premium_uid = premium_uid;
		this.is_premium_buyer = is_premium_buyer;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteBool(from_garage);
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
		request.WriteInt(unitprice);
		// An absent limit is sent as 0. A present limit of 0 is therefore written the same way as
		// an absent one.
		request.WriteInt((!limit_guild_no.HasValue) ? 0 : limit_guild_no.Value);
		request.WriteInt((!limit_chara_no.HasValue) ? 0 : limit_chara_no.Value);
		request.WriteStdString(password ?? string.Empty, false);
		// An absent premium uid is written as 0L in the long slot.
		request.WriteLongLong((!premium_uid.HasValue) ? 0 : premium_uid.Value);
		request.WriteBool(is_premium_buyer);
	}
}
