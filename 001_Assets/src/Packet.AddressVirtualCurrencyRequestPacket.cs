/// <summary>
/// Builds the PACKET_TYPE_VIRTUAL_CURRENCY_ADDRESS request, whose body holds only the address
/// string given to the constructor, written with WriteStdString.
/// </summary>
public class AddressVirtualCurrencyRequestPacket : RequestPacket
{
	public AddressVirtualCurrencyRequestPacket(string _address)
	{
		this.address = _address;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_ADDRESS;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(this.address, false);
	}

	private string address;
}
