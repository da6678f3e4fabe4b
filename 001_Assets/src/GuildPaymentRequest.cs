/*
 * Sends one guild payment of an amount of an item, with is_garage telling where it is taken from.
 */
using UnityEngine;

public class GuildPaymentRequest : RequestPacket
{
	private long item_uid;

	private int amount;

	private bool is_garage;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_PAYMENT_KBN;
		}
	}

	public GuildPaymentRequest(long item_uid, int amount, bool is_garage)
	{
		this.item_uid = item_uid;
		this.amount = amount;
		this.is_garage = is_garage;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The body starts with a constant int 0, then the uid, the amount and the flag.
		request.WriteInt(0);
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
		request.WriteBool(is_garage);
	}
}
