/*
 * Builds the request that moves an amount of an item from the inventory named by type to the one
 * named by to_type.
 */
using UnityEngine;

public class GarageMovetoBagRequest : RequestPacket
{
	public long item_uid;

	public int amount;

	public InventoryType type;

	/// <summary>
	/// The destination defaults to BAG both here and in the constructor parameter.
	/// </summary>
	public InventoryType to_type = InventoryType.BAG;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GARAGE_MOVE_TOBAG_KBN;
		}
	}

	/// <summary>
	/// The body writes the source type and then the destination type, each cast to one byte.
	/// </summary>
	public GarageMovetoBagRequest(InventoryType type, long item_uid, int amount, InventoryType to_type = InventoryType.BAG)
	{
		this.item_uid = item_uid;
		this.amount = amount;
		this.type = type;
		this.to_type = to_type;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
		request.WriteByte((byte)type);
		request.WriteByte((byte)to_type);
	}
}
