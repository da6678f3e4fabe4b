/// <summary>
/// Sends a character status request with an empty body, so only the packet type is transmitted.
/// </summary>
public class ChrStatRequestPacket : RequestPacket
{
	public ChrStatRequestPacket() {}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_CHRSTAT; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
