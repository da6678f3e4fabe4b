
/// <summary>
/// Sends an item-type enhancement request: the target item's 64-bit unique id, then the enhance
/// type id as an int.
/// </summary>
public class ItemTypeEnhancesRequest : RequestPacket
{
	private long targetItemUniqueID;

	private int enhanceTypeID;

	public PacketType packetType => PacketType.PACKET_TYPE_ITEM_TYPE_ENHANCES;

	public ItemTypeEnhancesRequest(long targetItemUniqueID, int enhanceTypeID)
	{
		this.targetItemUniqueID = targetItemUniqueID;
		this.enhanceTypeID = enhanceTypeID;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(targetItemUniqueID);
		request.WriteInt(enhanceTypeID);
	}
}
