/// <summary>
/// Requests the list of guild styles; the request body is left empty.
/// </summary>
public class GuildStyleListRequest : RequestPacket
{
	public GuildStyleListRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_STYLE_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
