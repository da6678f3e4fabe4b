/// <summary>
/// Builds the PACKET_TYPE_VIRTUAL_CURRENCY_REGISTERED_ADDRESS request, which has no body since the
/// constructor takes no data.
/// </summary>
public class RegisteredAddressVirtualCurrencyRequestPacket : RequestPacket
{
	public RegisteredAddressVirtualCurrencyRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_REGISTERED_ADDRESS;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
