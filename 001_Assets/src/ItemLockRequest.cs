/// <summary>
/// Sets the lock on one inventory item: the 64-bit item uid, then one byte, 1 when locked and 0
/// when not.
/// </summary>
public class ItemLockRequest : RequestPacket
{
	public ItemLockRequest(long item_uid, bool locked)
	{
		this.item_uid = item_uid;
		this.locked = locked;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVENTORY_LOCK;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(this.item_uid);
		request.WriteByte((byte)((!this.locked) ? 0 : 1));
	}

	private long item_uid;

	private bool locked;
}
