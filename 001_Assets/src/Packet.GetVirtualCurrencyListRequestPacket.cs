/// <summary>
/// Builds the PACKET_TYPE_VIRTUAL_CURRENCY_LIST request, whose body is the shop number passed to
/// the constructor, written as one int.
/// </summary>
public class GetVirtualCurrencyListRequestPacket : RequestPacket
{
	public GetVirtualCurrencyListRequestPacket(int _shopNo)
	{
		this.shopNo = _shopNo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.shopNo);
	}

	private int shopNo;
}
