/// <summary>
/// Builds the PACKET_TYPE_WORLD_REGION_CHAT_COOL_TIME request, whose body is empty.
/// </summary>
public class WorldRegionChatCoolTimeRequestPacket : RequestPacket
{
	public WorldRegionChatCoolTimeRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_WORLD_REGION_CHAT_COOL_TIME;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
