/// <summary>
/// Sends PACKET_TYPE_MYTOWER_TRYSOLO with an empty body; it carries no fields at all.
/// </summary>
public class HairSalonStartRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MYTOWER_TRYSOLO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
