/// <summary>
/// Sends PACKET_TYPE_RANDOM_CHAR_LOAD with an empty body; it carries no fields at all.
/// </summary>
public class RandomCharaListGetRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_RANDOM_CHAR_LOAD;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
