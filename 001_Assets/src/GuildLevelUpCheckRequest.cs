/// <summary>
/// Asks the server to check a guild level-up; the body is one fixed byte.
/// </summary>
public class GuildLevelUpCheckRequest : RequestPacket
{
	public GuildLevelUpCheckRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_LEVEL_UP_CHECK;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte(2);
	}
}
