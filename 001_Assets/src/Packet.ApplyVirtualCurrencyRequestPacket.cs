/// <summary>
/// Builds the PACKET_TYPE_VIRTUAL_CURRENCY_APPLY request, whose body is the event number as an int,
/// the item uid as a 64-bit WriteLongLong value, then the lot as an int, in that order.
/// </summary>
public class ApplyVirtualCurrencyRequestPacket : RequestPacket
{
	public ApplyVirtualCurrencyRequestPacket(int _eventNo, long _itemUid, int _lot)
	{
		this.eventNo = _eventNo;
		this.itemUid = _itemUid;
		this.lot = _lot;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_APPLY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.eventNo);
		request.WriteLongLong(this.itemUid);
		request.WriteInt(this.lot);
	}

	private int eventNo;

	private long itemUid;

	private int lot;
}
