/*
 * Moves an amount of one item from the guild garage into the bag.
 */
using UnityEngine;

public class GuildGarageMovetoBagRequest : RequestPacket
{
	private long item_uid;

	private int amount;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_GARAGE_MOVE_TOBAG_KBN;
		}
	}

	public GuildGarageMovetoBagRequest(long item_uid, int amount)
	{
		this.item_uid = item_uid;
		this.amount = amount;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// A constant int 0 comes before the item uid and amount.
		request.WriteInt(0);
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
	}
}
