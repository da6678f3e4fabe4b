
/// <summary>
/// Relief list request that sends only its packet type and an empty body.
/// </summary>
public class ReliefListRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_RELIFE_LIST;
		}
	}

	public ReliefListRequestPacket()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
