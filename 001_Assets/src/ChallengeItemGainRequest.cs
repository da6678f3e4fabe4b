/// <summary>
/// Packs a PACKET_TYPE_CHALLENGEITEM_GAIN request from the floor, garage flag, catalog item and
/// amount given to the constructor. The body order differs from the field order: floor_id as an
/// int, to_garage, amount as a short, then the item's item_no, uneven_reduce and slot_amount;
/// request_item must be non-null by the time the body is written.
/// </summary>
public class ChallengeItemGainRequest : RequestPacket
{
	private int floor_id;

	private bool to_garage;

	private CatalogItemInfo request_item;

	private short amount;

	public ChallengeItemGainRequest(int floor_id, bool to_garage, CatalogItemInfo request_item, short amount)
	{
		this.floor_id = floor_id;
		this.to_garage = to_garage;
		this.request_item = request_item;
		this.amount = amount;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHALLENGEITEM_GAIN;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(floor_id);
		request.WriteBool(to_garage);
		request.WriteShort(amount);
		request.WriteInt(request_item.item_no);
		request.WriteByte(request_item.uneven_reduce);
		request.WriteByte(request_item.slot_amount);
	}
}
